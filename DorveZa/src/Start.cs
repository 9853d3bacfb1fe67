/*
 * Defines the state and start-up of the main application window, as one part of the Start form
 * class. The fields hold player and DVD controller references, configuration, login and
 * online-list state, and three locks for shared access, followed by the controls and data tables
 * the designer builds. The constructor must run its steps in order: first it applies the
 * configured interface language to the current thread, then it builds the controls, then it loads
 * the string resources and caches the three log headers. Dispose releases the designer's component
 * container and then hands off to the base form.
 */
using System;
using System.Web;
using System.Web.Mail;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.ComponentModel;
using AxMediaPlayer;
using MediaPlayer;
using System.Data;
using Microsoft.Win32;

namespace DorveZa
{
	public partial class Start : System.Windows.Forms.Form
	{
		public bool isDebug = false;
		private string movieFile;
		private int dragMode = 0;
		System.Data.DataView dtMergeView; //DVD待行リストのView
		/// <summary>
		/// Prefixes for normal, warning and error log lines. The constructor reads them once from
		/// the string resources, so they follow the UI culture chosen there; a key missing from the
		/// resources leaves its header null.
		/// </summary>
		string nrmlHeader;
		string wrnHeader;
		string errHeader;
		/// <summary>
		/// These player and DVD controller references, together with wmcSep and dvdc below, start
		/// as null and are not created by the constructor, so any code that uses them must allow
		/// for null.
		/// </summary>
		WMCtrl wmc = null;
		ConfigData config;
		WMCtrlSep wmcSep = null;
		DvdView dvdc = null;

		/// <summary>
		/// Created together with the form, unlike the player controllers, so it is never null.
		/// </summary>
		UcDirList uUpload = new UcDirList(); //オンラインアップロード待機リスト
		public int currentRegFiles = 0;
		int isLoginFail = -1;

		int nStartInList = 0;
		string tmrCmdType = "";
		Login theLogin = null;
		System.Random rand;
		string registeredFolder = "";
		bool showUploadLonly = false; //オンラインではアップロードリストを出す

		/// <summary>
		/// rwlDbgprn, rwlStatus and p2pSema4 are created with the form and live as long as it does.
		/// A ReaderWriterLock admits many readers or one writer at a time, and each acquire must be
		/// paired with a release on the same thread, or other threads block on it.
		/// </summary>
		System.Threading.ReaderWriterLock rwlDbgprn = new ReaderWriterLock();
		System.Threading.ReaderWriterLock rwlStatus = new ReaderWriterLock();
		System.Threading.ReaderWriterLock p2pSema4 = new ReaderWriterLock();
		/// <summary>
		/// From here down are the controls, grids and DataSet parts that InitializeComponent
		/// creates and wires together; they hold no value until it has run.
		/// </summary>
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlButtom;
		private System.Windows.Forms.TabControl tcMain;
		private System.Windows.Forms.TabPage tpConfig;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.TabPage tpDebug;
		private System.Windows.Forms.Button btnDbg;
		private System.Windows.Forms.Button btnLoginDbg;
		private System.Windows.Forms.TextBox tbDebug;
		private System.Windows.Forms.TextBox tbDrag;
		private System.Windows.Forms.TabPage tpLocal;
		private System.Data.DataSet dsDirList;
		private System.Data.DataTable dtDirName;
		private System.Windows.Forms.Splitter spltMain;
		private System.Windows.Forms.DataGrid dgLocalFolder;
		private System.Windows.Forms.DataGridTableStyle dgtsLocalDir;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcDirName;
		private System.Windows.Forms.Splitter spltLocal;
		private System.Data.DataColumn dcUcDirlist;
		private System.Data.DataColumn dcDirName;
		private System.Data.DataColumn dcComment;
		private System.Data.DataSet dsMerge;
		private System.Data.DataTable dtMerge;
		private System.Data.DataColumn dcMovieFile;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcComment;
		private System.Windows.Forms.Panel pnlLocalFolder;
		private System.Windows.Forms.Panel pnlMerge;
		private System.Data.DataColumn dcFileEval;
		private System.Data.DataColumn dcOrgDirName;
		private System.Data.DataColumn dcCheck;
		private System.Data.DataColumn dcUcThumb;
		private System.Data.DataColumn dcNFiles;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcNFiles;
		private System.Data.DataColumn dcUpload;
		private System.Windows.Forms.NumericUpDown nudTimeout;
		private System.Data.DataColumn dcNUploads;
		private System.Data.DataSet dsOnline;
		private System.Data.DataTable dtOnline;
		private System.Data.DataColumn dcNickName;
		private System.Data.DataColumn dcNumTitle;
		private System.Data.DataColumn dcListCheckSum;
		private System.Data.DataColumn dcOlComment;
		private System.Data.DataColumn dcIp;
		private System.Windows.Forms.TabPage tpNet;
		private System.Data.DataColumn dcStatus;
		private System.Data.DataColumn dcIsOl;
		private System.Windows.Forms.Panel pnlOnline;
		private System.Windows.Forms.DataGrid dgOnline;
		private System.Windows.Forms.Splitter spltOnline;
		private System.Windows.Forms.Panel pnlOlCmd;
		private System.Windows.Forms.Button btnOlRefresh;
		private System.Data.DataColumn dcUcDirLst;
		private System.Windows.Forms.CheckBox cbxIsSepWmp;
		private System.Windows.Forms.Label lblTimeout;
		private System.Windows.Forms.TextBox tbQuickStart;
		private System.Windows.Forms.Panel pnlNetSetting;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbMyProfile;
		private System.Windows.Forms.TextBox tbNickName;
		private System.Windows.Forms.CheckBox cbxIsNet;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Data.DataColumn dcFSize;
		private System.Data.DataColumn dcLevel;
		private System.Windows.Forms.Label lblNList;
		private System.Windows.Forms.NumericUpDown nudNList;
		private System.Windows.Forms.Timer tmrCmd;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.TextBox tbComp1;
		private System.Windows.Forms.TextBox tbComp2;
		private System.Windows.Forms.Button btnComp;
		private System.Windows.Forms.Timer tmrRfrshOl;
		private System.Windows.Forms.TabControl tcP2P;
		private System.Windows.Forms.Button btnDelP2P;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblQStatus;
		private System.Windows.Forms.NumericUpDown nudMaxUp;
		private System.Data.DataColumn dcNumDl;
		private System.Data.DataColumn dcAliveMin;
		private System.Windows.Forms.DataGridTableStyle dgtbsOnline;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcNickName;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcNumTitle;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcStatus;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcNumDl;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcOlComment;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcIP;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcAliveMin;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcListCheckSum;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcIsOl;
		private System.Windows.Forms.DataGridTextBoxColumn dgtbcUcDirList;
		private System.Windows.Forms.CheckBox cbxAutoDnload;
		private System.Windows.Forms.Panel pnlCommandBot;
		private System.Windows.Forms.Label lblPage;
		private System.Windows.Forms.Button btnPageDn;
		private System.Windows.Forms.Button btnPageUp;
		private System.Windows.Forms.DataGrid dgList;
		private System.Windows.Forms.ComboBox cbSort;
		private System.Windows.Forms.CheckBox cbxShowUnreg;
		private System.Windows.Forms.ComboBox cbThumb;
		private System.Data.DataColumn dcIsSel;
		private System.Windows.Forms.TextBox tbFrom1;
		private System.Windows.Forms.TextBox tbTo1;
		private System.Windows.Forms.TextBox tbFrom2;
		private System.Windows.Forms.TextBox tbTo2;
		private System.Windows.Forms.TextBox tbTo3;
		private System.Windows.Forms.TextBox tbFrom3;
		private System.Windows.Forms.ComboBox cbAlbum;
		private System.Windows.Forms.Button btnAlbum;
		private System.Windows.Forms.Button btnCaptAll;
		private System.Windows.Forms.Button btnDelFolder;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Button btnUpList;
		private System.Windows.Forms.Panel pnlCmd;
		private System.Windows.Forms.CheckBox cbxShowCaptWin;
		private System.Windows.Forms.CheckBox cbxRecursive;
		private System.Windows.Forms.CheckBox cbxAutoPlayNext;
		System.Data.DataView dvDirName;
		private System.Windows.Forms.Button btnImgView;
		private System.Windows.Forms.Label lblVer;
		private System.Windows.Forms.GroupBox gbCompare;
		private System.Windows.Forms.GroupBox gbPathChg;
		private System.Windows.Forms.Label lblPathChg;
		private System.Windows.Forms.Label lblFromTo3;
		private System.Windows.Forms.Label lblFromTo2;
		private System.Windows.Forms.Label lblFromTo1;
		private System.Data.DataColumn dcHash;
		private System.Windows.Forms.Button btnReLink;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The steps run in this order because the UI culture has to be set before any localized
		/// controls or strings are loaded. The log headers are read after the resource manager is
		/// created.
		/// </summary>
		public Start()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//

			//カルチャーを変更する
			if(A_MV_ALBUM.culture != "")
			{
				// An unknown culture name makes the CultureInfo constructor throw. The empty catch
				// drops that error, so the window starts in the default UI culture instead of
				// failing.
				try
				{
					// Only CurrentUICulture is changed, and only on the thread building the form,
					// so it picks which resources load while number and date formatting keep the
					// system culture.
					System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(A_MV_ALBUM.culture);
				}
				catch
				{
				}
			}

			// Runs after the culture change, so every localized designer resource it loads is read
			// in the chosen language.
			InitializeComponent();
			//リソースの宣言
			RM.l = new System.Resources.ResourceManager("DorveZa.Strings", typeof(Start).Assembly);
			// GetString without a culture argument uses the thread's CurrentUICulture, which is
			// the culture set above, falling back to the neutral resources when that culture has
			// no entry.
			nrmlHeader = RM.l.GetString("LOG_NORMAL_HDR");
			wrnHeader = RM.l.GetString("LOG_WARNL_HDR");
			errHeader = RM.l.GetString("LOG_ERRL_HDR");
		}

		/// <summary>
		/// 使用されているリソースに，後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only when Dispose is called explicitly; on the finalizer path
			// other managed objects may already be gone, so they are not touched.
			if( disposing )
			{
				// The designer may not have created a container, so components can still be null
				// at this point.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Always called, on both paths, so the base form releases its window handle and
			// controls even when there is no container.
			base.Dispose( disposing );
		}
	}
}
