/*
 * Plays one DVD title at a time in an ActiveX DVD control, and also registers every title of a
 * disc as an XML entry file. The main window first calls checkDvdDrive to point the control at a
 * disc folder. For registration it then calls preShowForRegister and registerDvd; for playback it
 * calls setMovie and then startMovie. While a title plays, a one-second timer copies the control's
 * current time into the tbPos track bar, and wheel, click, scroll and key input on that bar jump
 * the control to the chosen second. Rating and comment edits are written back to the entry file
 * when the window moves to another entry or closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Management;
using MSWEBDVDLib;

namespace DorveZa
{
	public class DvdView : System.Windows.Forms.Form
	{
		/// <summary>
		/// Last playFile given to setMovie; a call with the same value only updates startSec and
		/// skips the full setup.
		/// </summary>
		private string 	file    		     = "";
		/// <summary>
		/// Passed back to startFrm.playFileInList by the up and next buttons to pick the
		/// neighbouring entry.
		/// </summary>
		private string 	orgFile    		     = "";
		private double 	startSec    		 = 0;
		private double 	totalSec             = 0;
		/// <summary>
		/// Formatted once in setMovie and appended to the title bar on every timer tick.
		/// </summary>
		private string 	totalSecString       = "";
		/// <summary>
		/// Counts skip-button presses; only its value modulo 4 picks the step size, so the steps
		/// cycle slow, mid, fast, mid.
		/// </summary>
		private int 	speedLevel   		 = 0;
		private bool    autoPlayNext  		 = false;

		/// <summary>
		/// File name part of playFile; setMovie parses the DVD title number from it.
		/// </summary>
		private string 	titleString          = "";

		/// <summary>
		/// Rating and comment record read from aFePath; while it is null, lbLevel and tbComment are
		/// disabled and saveFileEval writes nothing.
		/// </summary>
		private FileEval aFe 			     = null;
		private string   aFePath 		     = null;

		/// <summary>
		/// PlayAtTimeInTitle resumes playback, so every jump pauses again when this is false to
		/// keep the paused state.
		/// </summary>
		private bool 	isPlaying      		 = true;
		private bool    didChangeEval  		 = false;
		private ToolTip tt                   = null;
		/// <summary>
		/// startMovie sets this to 1, so tmWatch_Tick refocuses tbPos from the second tick onward,
		/// on every tick.
		/// </summary>
		private int     tmWatchCommandSec    = 1;

		/// <summary>
		/// Seconds per small step at the slowest speed; setMovie derives it from the bar length and
		/// clamps it to 1..6.
		/// </summary>
		private int     baseSmallSpeed 	  	 = 0;

		private int     baseLargeSpeed 	  	 = 0;

		private int     title          	  	 = 0;

		/// <summary>
		/// checkDomain leaves its wait loop early when this is true; preShowForRegister resets it
		/// to false.
		/// </summary>
		private bool    skipFirstPlay 		 = false; // 先頭３０秒スキップ禁止フラグ

		/// <summary>
		/// All status output, window geometry, volume and entry navigation go through this form, so
		/// it must be set before any public method is called.
		/// </summary>
		public  Start   startFrm             = null;

		#region 自動生成

		private AxMSWEBDVDLib.AxMSWebDVD axMSWebDVD1;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TrackBar tbVolume;
		private System.Windows.Forms.CheckBox cbxTop;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Timer tmWatch;
		private System.Windows.Forms.Button btnSkip;
		private System.Windows.Forms.TrackBar tbPos;
		private System.Windows.Forms.TextBox tbComment;
		private System.Windows.Forms.ListBox lbLevel;
		private System.Windows.Forms.Button btnPause;
		private System.Windows.Forms.Label lblFirsPlay;
		private System.ComponentModel.IContainer components;

		public DvdView()
		{
			InitializeComponent();

			// Six entries in either language, so SelectedIndex 0..5 matches the stored level, with
			// index 0 being an empty entry.
			if (RM.l.GetString("LANG") =="JP")
				lbLevel.Items.AddRange(new object[] {
														"",
														"★",
														"★★",
														"★★★",
														"★★★★",
														"★★★★★"});
			else
				lbLevel.Items.AddRange(new object[] {
														"",
														"++",
														"++++",
														"++++++",
														"++++++++",
														"++++++++++"});


			this.Text	                   = RM.l.GetString("LOGIN_FORM_TEXT");

			btnPause.Text			       = RM.l.GetString("WC_BTNPAUSE_TEXT");
			btnUp.Text   			       = RM.l.GetString("BTNDN_TEXT");
			btnNext.Text   			       = RM.l.GetString("BTNUP_TEXT");
			cbxTop.Text 		           = RM.l.GetString("WC_CBXTOP_TEXT");
			lblFirsPlay.Text               = RM.l.GetString("DV_LBLFIRSPLAY_TEXT");

			// The wheel handler is attached here rather than in InitializeComponent.
			tbPos.MouseWheel += new MouseEventHandler(this.tbPos_MouseWheel);
			// Escape clicks btnClose, which stops the disc before closing.
			this.CancelButton = btnClose;
		}
		#endregion

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DvdView));
			this.axMSWebDVD1 = new AxMSWEBDVDLib.AxMSWebDVD();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.tbVolume = new System.Windows.Forms.TrackBar();
			this.cbxTop = new System.Windows.Forms.CheckBox();
			this.btnUp = new System.Windows.Forms.Button();
			this.tmWatch = new System.Windows.Forms.Timer(this.components);
			this.btnSkip = new System.Windows.Forms.Button();
			this.tbPos = new System.Windows.Forms.TrackBar();
			this.tbComment = new System.Windows.Forms.TextBox();
			this.lbLevel = new System.Windows.Forms.ListBox();
			this.btnPause = new System.Windows.Forms.Button();
			this.lblFirsPlay = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.axMSWebDVD1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVolume)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPos)).BeginInit();
			this.SuspendLayout();
			// 
			// axMSWebDVD1
			// 
			this.axMSWebDVD1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.axMSWebDVD1.Enabled = true;
			this.axMSWebDVD1.Name = "axMSWebDVD1";
			this.axMSWebDVD1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSWebDVD1.OcxState")));
			this.axMSWebDVD1.Size = new System.Drawing.Size(720, 480);
			this.axMSWebDVD1.TabIndex = 3;
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNext.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnNext.Location = new System.Drawing.Point(32, 504);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(48, 24);
			this.btnNext.TabIndex = 89;
			this.btnNext.Text = "▼";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			this.btnNext.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnClose.Location = new System.Drawing.Point(0, 480);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(32, 48);
			this.btnClose.TabIndex = 85;
			this.btnClose.Text = "X";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			// 
			// tbVolume
			// 
			this.tbVolume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.tbVolume.AutoSize = false;
			this.tbVolume.LargeChange = 100;
			this.tbVolume.Location = new System.Drawing.Point(648, 576);
			this.tbVolume.Maximum = 0;
			this.tbVolume.Minimum = -10000;
			this.tbVolume.Name = "tbVolume";
			this.tbVolume.Size = new System.Drawing.Size(72, 42);
			this.tbVolume.SmallChange = 100;
			this.tbVolume.TabIndex = 86;
			this.tbVolume.TickFrequency = 2000;
			this.tbVolume.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			this.tbVolume.Scroll += new System.EventHandler(this.tbVolume_Scroll);
			// 
			// cbxTop
			// 
			this.cbxTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxTop.Location = new System.Drawing.Point(576, 576);
			this.cbxTop.Name = "cbxTop";
			this.cbxTop.Size = new System.Drawing.Size(64, 24);
			this.cbxTop.TabIndex = 87;
			this.cbxTop.Text = "トップ窓";
			this.cbxTop.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			this.cbxTop.CheckedChanged += new System.EventHandler(this.cbxTop_CheckedChanged);
			// 
			// btnUp
			// 
			this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnUp.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnUp.Location = new System.Drawing.Point(32, 480);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(48, 24);
			this.btnUp.TabIndex = 88;
			this.btnUp.Text = "▲";
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			this.btnUp.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			// 
			// tmWatch
			// 
			this.tmWatch.Interval = 1000;
			this.tmWatch.Tick += new System.EventHandler(this.tmWatch_Tick);
			// 
			// btnSkip
			// 
			this.btnSkip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnSkip.BackColor = System.Drawing.SystemColors.Control;
			this.btnSkip.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnSkip.Location = new System.Drawing.Point(88, 504);
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.Size = new System.Drawing.Size(624, 23);
			this.btnSkip.TabIndex = 91;
			this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
			this.btnSkip.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			// 
			// tbPos
			// 
			this.tbPos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbPos.AutoSize = false;
			this.tbPos.Location = new System.Drawing.Point(80, 528);
			this.tbPos.Maximum = 100;
			this.tbPos.Name = "tbPos";
			this.tbPos.Size = new System.Drawing.Size(640, 42);
			this.tbPos.TabIndex = 90;
			this.tbPos.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			this.tbPos.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbPos_KeyDown);
			this.tbPos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbPos_MouseDown);
			this.tbPos.Scroll += new System.EventHandler(this.tbPos_Scroll);
			// 
			// tbComment
			// 
			this.tbComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbComment.Location = new System.Drawing.Point(88, 576);
			this.tbComment.MaxLength = 256;
			this.tbComment.Name = "tbComment";
			this.tbComment.Size = new System.Drawing.Size(472, 19);
			this.tbComment.TabIndex = 94;
			this.tbComment.Text = "";
			// 
			// lbLevel
			// 
			this.lbLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbLevel.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lbLevel.ItemHeight = 11;
			this.lbLevel.Location = new System.Drawing.Point(0, 528);
			this.lbLevel.Name = "lbLevel";
			this.lbLevel.Size = new System.Drawing.Size(80, 70);
			this.lbLevel.TabIndex = 93;
			// 
			// btnPause
			// 
			this.btnPause.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.btnPause.BackColor = System.Drawing.SystemColors.Control;
			this.btnPause.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnPause.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnPause.Location = new System.Drawing.Point(88, 480);
			this.btnPause.Name = "btnPause";
			this.btnPause.Size = new System.Drawing.Size(624, 23);
			this.btnPause.TabIndex = 92;
			this.btnPause.Text = "  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート  ポーズ  スタート";
			this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
			this.btnPause.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			// 
			// lblFirsPlay
			// 
			this.lblFirsPlay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFirsPlay.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblFirsPlay.Location = new System.Drawing.Point(16, 520);
			this.lblFirsPlay.Name = "lblFirsPlay";
			this.lblFirsPlay.Size = new System.Drawing.Size(680, 64);
			this.lblFirsPlay.TabIndex = 96;
			this.lblFirsPlay.Text = "著作権表示、ＦＢＩ警告などをスキップすると、タイトル時間などのタイトル情報を取得できない場合があります。したがって、この画面で始めの３０秒間、必須で起動画面を表示します。ただし、メニューに入ると、表示を停止し、タイトル情報を取得します。";
			this.lblFirsPlay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DvdView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(720, 597);
			this.Controls.Add(this.lblFirsPlay);
			this.Controls.Add(this.tbComment);
			this.Controls.Add(this.lbLevel);
			this.Controls.Add(this.btnPause);
			this.Controls.Add(this.btnSkip);
			this.Controls.Add(this.tbPos);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.axMSWebDVD1);
			this.Controls.Add(this.tbVolume);
			this.Controls.Add(this.cbxTop);
			this.Name = "DvdView";
			this.Text = "マウススクロール、←、→、PgUp、pgDnキーでザッピングします。再生状態でもメインウインド内リンクをクリックすれば直ぐに再生を始められます。";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DvdView_Closing);
			this.SizeChanged += new System.EventHandler(this.DvdView_SizeChanged);
			this.Load += new System.EventHandler(this.DvdView_Load);
			this.MouseEnter += new System.EventHandler(this.DvdView_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this.axMSWebDVD1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVolume)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPos)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// DVDプレイヤービューのオープン時(メインウインドから要求)
		// return   成否
		public bool checkDvdDrive(string dvdDir)
		{
			try  {
				// Stops the timer so no tick reads the current time while the disc folder changes.
				tmWatch.Stop();

				startFrm.StatusPrint(0, RM.l.GetString("DV_SM_MEDIA") + dvdDir + ")...");

				//再生中にDVDDirectoryを変更すると、再生が停止する?
				if (axMSWebDVD1.CurrentDomain != (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Stop)
					axMSWebDVD1.Stop();

				// The control is stopped both before and after the folder change, so it is left in
				// the stop domain. Any exception is reported and makes the method return false.
				axMSWebDVD1.DVDDirectory = dvdDir;

				if (axMSWebDVD1.CurrentDomain != (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Stop) 
					axMSWebDVD1.Stop();
			}
			catch (System.Exception ex) {
				startFrm.StatusPrint(2, ex.ToString() + "\r\n" + RM.l.GetString("DV_SM_TROUBLE"));
				return false;
			}
			return true;
		}

		// 登録モード時、27秒以内ならスキップされるかもしれないので
		// 再生へ戻してループする処理
		// return   なし
		private void checkDomain()
		{
			startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CHK_DOM") + axMSWebDVD1.CurrentDomain);

 			// The loop runs at most 31 times: after the thirty-first pass time_out is -1 and the
 			// loop breaks, so the wait is about 31 seconds.
 			int time_out = 30;

			while (axMSWebDVD1.CurrentDomain == (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_FirstPlay
				|| axMSWebDVD1.CurrentDomain == (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Title) {

				// Sleeps on the UI thread, so only the explicit Refresh calls repaint the notice
				// while waiting.
				System.Threading.Thread.Sleep(1000);
				lblFirsPlay.Refresh();
 				startFrm.StatusPrint(0, RM.l.GetString("DV_SM_SKIP_FIRSTPLAY")
							 + axMSWebDVD1.CurrentDomain + " タイムアウト:" + time_out); 
				time_out--;
				if (time_out < 0) // 登録モード画面に入らない可能性についても常にチェック
					break;
				if (skipFirstPlay)
					break;
			}

 			startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CHK_DOM") + axMSWebDVD1.CurrentDomain);
		}

		/// <summary>
		/// Hides the player controls and shows the notice; registerDvd shows them again at its end.
		/// </summary>
		public void preShowForRegister()
		{
			// 登録モードの表示
			Location		= startFrm.GetWMCtrlLocation();
			Size            = startFrm.GetWMCtrlSize();
			Text			= RM.l.GetString("DV_PRE_FORM_TEXT");
			lblFirsPlay.Visible  = true;

			// 通常のプレイヤー用の画面部品の非表示
			btnNext.Visible    =false;
			btnUp.Visible      =false;
			btnClose.Visible   =false;
			btnPause.Visible   =false;
			btnSkip.Visible    =false;
			tbPos.Visible      =false;
			tbVolume.Visible   =false;
			lbLevel.Visible         =false;
			tbComment.Visible       =false;
			cbxTop.Visible     =false;

			skipFirstPlay     = false;
		}


		// dvdDir 例 C://Video_TS
		public void registerDvd(string dvdDir,string amaFolder)
		{
			// Painted now because the rest of registerDvd blocks the UI thread with sleeps.
			lblFirsPlay.Refresh();
			this.Refresh();

			try {
				tmWatch.Stop();

				// Starts the disc from its first-play content; a failure is only logged and
				// registration goes on.
				try { axMSWebDVD1.Play(); } 
				catch (System.Exception e) {startFrm.StatusPrint(2, e.ToString());
					startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CHK_DOM") + "(#1):" + axMSWebDVD1.CurrentDomain);}

				checkDomain(); // 登録モード画面に入らない可能性の考慮

				// 登録モード画面でもここでfalidする可能性についても考慮
				if (axMSWebDVD1.CurrentDomain != (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Title) 
				{
					try { axMSWebDVD1.PlayChapterInTitle(1,1); }
					catch (System.Exception e) {startFrm.StatusPrint(2, e.ToString());
						startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CHK_DOM") + "(#2):" + axMSWebDVD1.CurrentDomain);}
				}
				axMSWebDVD1.Pause();
				int titles = axMSWebDVD1.TitlesAvailable;
				Console.WriteLine("TitlesAvailable={0}", titles);

				startFrm.StatusPrint(0, RM.l.GetString("DV_SM_REG_TITLE"));

				for(int i=1;i <= titles; i++) {

					startFrm.StatusPrint(0, RM.l.GetString("DV_SM_PROC_TITLE") + i + "/" + titles);
					lblFirsPlay.Refresh();

					// For example i = 3 gives the title prefix plus "03"; setMovie later parses
					// the number back from this name.
					string titleStr        = RM.l.GetString("DVD_TITLE") + i.ToString("D2");
					try {
						axMSWebDVD1.PlayChapterInTitle(i, 1);
						axMSWebDVD1.Pause();
						string totalTimeStr = axMSWebDVD1.TotalTitleTime;
						// Only hours, minutes and seconds are counted, as changeTimeStrToSec
						// ignores the last field.
						int totalTimeInt    = changeTimeStrToSec(totalTimeStr);

						// Pause/PlayAtTimeの繰返しは、タイトル情報を取得できない場合があること、および、
						// PlayAtTimeはその場の最初に再生されるJumpにより、停止を聞かないためで、
						// ここでは、全体の中央へジャンプし、Pauseで停止させる運用とした。
						axMSWebDVD1.Play();
						// Example: a total of 5400 s jumps to 2700 s, passed as "00:45:00:00".
						axMSWebDVD1.PlayAtTimeInTitle(i, changeSecToTimeStr(totalTimeInt/2));
						System.Threading.Thread.Sleep(1000);
						axMSWebDVD1.Pause();

						startFrm.StatusPrint(0, RM.l.GetString("DV_SM_DURATION") + totalTimeStr);

						string targetFile = amaFolder + Path.DirectorySeparatorChar + titleStr + ".xml";

						// An existing entry file is never overwritten; it is only reported as
						// already registered.
						if (!File.Exists(targetFile)) { 

							FileEval aFe = new FileEval();
							DateTime dt        = Directory.GetCreationTime(dvdDir);
							string dtstr       = dt.ToString("yyMMdd-HHmmss");

							// Format "DVD_Video-" + yyMMdd-HHmmss + "-" + dvdDir + separator + titleStr;
							// setMovie strips a prefix of exactly that fixed length to recover
							// dvdDir, so both places must keep the same layout.
							aFe.movieFile      = "DVD_Video-" + dtstr + "-" + dvdDir + Path.DirectorySeparatorChar + titleStr;
							aFe.nImgs          = 0;
							aFe.movieFileSize  = changeTimeStrToSec(totalTimeStr);
							aFe.movieFileSec   = changeTimeStrToSec(totalTimeStr);
							
							//xmlにシリアライズ
							FileEval.WriteFileEval(targetFile, aFe);

							startFrm.StatusPrint(0, aFe.movieFile + RM.l.GetString("DV_SM_FIN_REG"));
						}
						else
							startFrm.StatusPrint(1, titleStr + RM.l.GetString("DV_SM_ALREADY_REG"));
					}
					catch (System.Exception e) {
						// A failure on one title is logged and the loop continues with the next
						// title.
						startFrm.StatusPrint(2, e.ToString());
						startFrm.StatusPrint(2, titleStr + RM.l.GetString("DV_SM_CANT_REG"));
					}
					GC.Collect(0);
				}
				axMSWebDVD1.Stop();
			}
			catch (System.Exception e) {
				startFrm.StatusPrint(2, e.ToString());
			}

			// 登録モードの解除
			lblFirsPlay.Visible  = false;

			// 通常のプレイヤー用の画面部品の表示
			btnNext.Visible    =true;
			btnUp.Visible      =true;
			btnClose.Visible   =true;
			btnPause.Visible   =true;
			btnSkip.Visible    =true;
			tbPos.Visible      =true;
			tbVolume.Visible   =true;
			lbLevel.Visible         =true;
			tbComment.Visible       =true;
			cbxTop.Visible     =true;
		}

		private void saveFileEval()
		{
			if (aFe != null && aFePath != null) {
				// Writes only when the comment or the level differs from the record, and marks
				// didChangeEval so closing refreshes the folders.
				if (aFe.comment != tbComment.Text || aFe.level != lbLevel.SelectedIndex) {
					aFe.comment = tbComment.Text;
					aFe.level   = lbLevel.SelectedIndex;
					didChangeEval = true;
					FileEval.WriteFileEval(aFePath, aFe);
				}
			}
		}

		private void setSpeed()
		{
			// Applies the current level, then increments. Example with small 2 and large 6: level
			// 0 gives 2/6, 1 gives 6/18, 2 gives 18/54 and 3 gives 6/18 again.
			if ((speedLevel % 4) == 0) { 

				tbPos.LargeChange  = baseLargeSpeed;
				tbPos.SmallChange  = baseSmallSpeed;
				btnSkip.Text       = RM.l.GetString("WC_SLOW");
				btnSkip.ForeColor = Color.FromName("ControlDark");
			}
			else if ((speedLevel % 4) == 1 || (speedLevel % 4) == 3) {
				tbPos.LargeChange  = baseLargeSpeed * 3;
				tbPos.SmallChange  = baseSmallSpeed * 3;
				btnSkip.Text     = RM.l.GetString("WC_MID");
				btnSkip.ForeColor = Color.Green;
			}
			else if ((speedLevel % 4) == 2) { 
				tbPos.LargeChange = baseLargeSpeed * 3 * 3;
				tbPos.SmallChange = baseSmallSpeed * 3 * 3;
				btnSkip.Text      = RM.l.GetString("WC_FAST");
				btnSkip.ForeColor = Color.Blue;
			}

			speedLevel++;
		}

		// メインウインドから要求
        public void setMovie(string playFile, string orgFile, int totalSec, int startSec, bool autoPlayNext, string fePath)
		{
			tmWatch.Stop();
			titleString = Path.GetFileName(playFile);
			lblFirsPlay.Visible = false;

			this.Text	 = titleString;

			// The window text must be the title prefix followed by a number, or Convert throws.
			title = Convert.ToInt32(this.Text.Substring(RM.l.GetString("DVD_TITLE").Length));
			// Drops the fixed-length "DVD_Video-" + timestamp prefix that registerDvd writes, then
			// takes the directory part.
			string dvdDir = playFile.Substring("DVD_Video-yyMMdd-HHmmss-".Length);
			dvdDir = System.IO.Path.GetDirectoryName(dvdDir);

			startFrm.StatusPrint(0, RM.l.GetString("DV_SM_MEDIA") + dvdDir + ")...");
			// DVDのドメインタイプが停止の場合のみ、
			// DVDドライブを変更する。
			if (file != playFile) {
				// The disc folder is changed only while the control is stopped.
				if (axMSWebDVD1.CurrentDomain == (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Stop) {
					axMSWebDVD1.DVDDirectory = dvdDir;
				}

				file                = playFile;
				this.orgFile          = orgFile;
				this.autoPlayNext     = autoPlayNext;
				this.startSec         = startSec;
				this.totalSec         = totalSec;
				this.totalSecString   = changeSecToTimeStr(totalSec);

				aFePath               = fePath;
				if (fePath == null) { 
					aFe = null; 
					lbLevel.Enabled  = false;
					tbComment.Enabled = false;
				}
				else {
					aFe = FileEval.ReadFileEval(fePath);
					if (aFe == null) {
						aFe = null; 
						lbLevel.Enabled  = false;
						tbComment.Enabled = false;
					}
					else {
						lbLevel.Enabled  = true;
						tbComment.Enabled = true;
						lbLevel.SelectedIndex  = aFe.level;
						tbComment.Text         = aFe.comment;
					}
				}

				// Example: totalSec 3600 gives Maximum 3597, TickFrequency 72, and baseSmallSpeed
				// 9, clamped to 6 and giving a large step of 18. startSec must lie within
				// 0..Maximum, or the TrackBar setter throws.
				tbPos.Maximum     = totalSec - 3; // tracBarの上限
				tbPos.TickFrequency = (int)(tbPos.Maximum / 50.0 + 0.5);
				tbPos.Value       = startSec;

				baseSmallSpeed    = (int)(tbPos.Maximum / 400.0 + 0.5); // tracBarの単位移動量の基本値

				if (baseSmallSpeed < 1) baseSmallSpeed = 1;	// これ以上はおちる
				if (baseSmallSpeed > 6) baseSmallSpeed = 6; // 最速でも約5倍速

				baseLargeSpeed    = baseSmallSpeed * 3;

				// Stepping back one level and calling setSpeed re-applies the current step and
				// restores the counter, so the chosen speed carries over between entries.
				if (speedLevel > 0)
					speedLevel--;
				setSpeed();

				Location          = startFrm.GetWMCtrlLocation();
				Size              = startFrm.GetWMCtrlSize();

				if (aFe != null) {
					lbLevel.SelectedIndex  = aFe.level;
					tbComment.Text         = aFe.comment;
				}

				if (tt != null) tt.Dispose(); // 前のエントリのツールチップ
				tt  = new ToolTip();
				tt.ShowAlways          = true;
				tt.AutoPopDelay        = 30000;
				tt.SetToolTip(btnPause, RM.l.GetString("WC_TT_BTNPAUSE"));
				tt.SetToolTip(btnSkip,  RM.l.GetString("WC_TT_BTNSKIP"));
				tt.SetToolTip(tbPos,    RM.l.GetString("WC_TT_TBPOS"));
				tt.SetToolTip(btnUp,    RM.l.GetString("WC_TT_BTNUP"));
				tt.SetToolTip(btnNext,  RM.l.GetString("WC_TT_BTNNEXT"));
				tt.SetToolTip(btnClose, RM.l.GetString("WC_TT_BTNCLOSE"));
				tt.SetToolTip(cbxTop,   RM.l.GetString("WC_TT_CBXTOP"));
				tt.SetToolTip(tbComment, RM.l.GetString("TT_TBCOMMENT"));
				tt.SetToolTip(lbLevel,   RM.l.GetString("TT_CBLEVEL"));
			}
			else { // 同じポップアップを表示中
				this.startSec     = startSec;  // 再生開始時刻を秒で指定
			}

			// Volume and topmost state are restored from startFrm on every call, even for the same
			// file.
			tbVolume.Value    = startFrm.GetVolume();
			cbxTop.Checked    = startFrm.GetWMCtrlTopFlag();
			TopMost           = cbxTop.Checked;
			tbPos.Focus();
			// Window moves are saved back to startFrm only after setMovie has attached this
			// handler, once however many entries are opened.
			this.Move -= new System.EventHandler(this.DvdView_Move);
			this.Move += new System.EventHandler(this.DvdView_Move);
		}

		// メインウインドから要求
		public void startMovie()
		{
			// 再生開始位置をjumpする。ここで区切る前にStop操作を割込むとダメだった。
			try { 
				axMSWebDVD1.PlayAtTimeInTitle(title, changeSecToTimeStr((int)startSec)); 
			} 
			catch (System.Exception e) {
				startFrm.StatusPrint(2, e.ToString());
				startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CURDOM") + axMSWebDVD1.CurrentDomain);}
			
			// Retries the jump once if the first attempt did not land in the title domain.
			if (axMSWebDVD1.CurrentDomain != (int)MSWEBDVDLib.DVDDomainConstants.dvdDomain_Title) 
			{
				try { axMSWebDVD1.PlayAtTimeInTitle(title, changeSecToTimeStr((int)startSec)); }
				catch (System.Exception e) {
					startFrm.StatusPrint(2, e.ToString());
					startFrm.StatusPrint(0, RM.l.GetString("DV_SM_CURDOM") + axMSWebDVD1.CurrentDomain);}
			}
			isPlaying             = true;
			axMSWebDVD1.Volume    = tbVolume.Value;
			tbPos.Focus();

			tmWatchCommandSec = 1; // tbPosへフォーカスするのタイミング

			tmWatch.Start();
		}

		private void DvdView_Load(object sender, System.EventArgs e)
		{
			Console.WriteLine("DvdView_Load");
			// Clears the disc folder and the change flag each time the form loads.
			axMSWebDVD1.DVDDirectory = null;
			didChangeEval = false;
		}

		// 時刻(分:秒:ミリ秒)を秒へ変換
		// timeStr 時刻文字列 hh:mm:ss:ttt hhは時、mmは分、ssは秒、tttは微小数秒
		// return  秒数        sec
		private int changeTimeStrToSec(string timeStr)
		{
			// Example: "01:02:03:15" gives 3600 + 120 + 3 = 3723; the fourth field is ignored, and
			// fewer than three fields throws.
			string[] tt	= timeStr.Split( new char[]{':'} );

			int hh		= Convert.ToInt32(tt[0]);
			int mm		= Convert.ToInt32(tt[1]);
			int ss		= Convert.ToInt32(tt[2]);

			return hh * 60 * 60 + mm * 60 + ss;
		}

		// 秒を時刻(分:秒:ミリ秒)へ変換
		// s    秒         sec
		// return timeStr  時刻文字列 hh:mm:ss:ttt
		private string changeSecToTimeStr (int s)
		{
			// Example: 3723 gives "01:02:03:00"; the last field is always "00".
			int h  = s / 60 / 60;
			int m  = s / 60 % 60;
			s      %= 60;

			return h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2") + ":00"; // ミリ秒は０運用
		}

		private void btnDebug_Click(object sender, System.EventArgs e)
		{
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			try { 
				axMSWebDVD1.Play(); 
			} 
			catch (System.Exception e1) {System.Windows.Forms.MessageBox.Show(e1.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.Error);}	
		}

		private int saturatedSec(int sec)
		{
			// Keeps the second within 0..Maximum-1, the same point tmWatch_Tick treats as the end.
			// Example: with Maximum 3597, 4000 becomes 3596.
			if (sec < 0)
				return 0;
			else if (sec >= tbPos.Maximum - 1)
				return tbPos.Maximum - 1;
			else
				return sec;
		}

		private void tbPos_MouseWheel(object sender, MouseEventArgs e)
		{
			try { 
				// When startFrm reports the operation limit is reached, the wheel is ignored.
				if (startFrm.showMsgWhenOverOpLimitWithoutDecr())
					return;

				// One notch has a Delta of 120. Scrolling up moves back and scrolling down moves
				// forward. Example: SmallChange 6, Value 100, Delta +120 gives 94.
				int sec = (int)(-1.0 * tbPos.SmallChange * e.Delta / 120.0 + tbPos.Value);
				tbPos.Value = saturatedSec(sec);
				changePos();
			} 
			catch {} // ignore  エラー原因：未調査...SearchBar外でスクールすると発生
		}

		private void DvdView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Geometry and topmost state are handed to startFrm before the evaluation is saved;
			// folders are refreshed only if saveFileEval wrote.
			axMSWebDVD1.Stop();
			startFrm.SetWMCtrlLocation(Left, Top);
			startFrm.SetWMCtrlSize(Size.Width, Size.Height);
			startFrm.SetWMCtrlTopFlag(cbxTop.Checked);

			saveFileEval();
			if (didChangeEval) {
				didChangeEval = false;
				startFrm.refreshFolders(1);
			}
		}

		private void tmWatch_Tick(object sender, System.EventArgs e)
		{
			try { 
				string curTimeStr = axMSWebDVD1.CurrentTime;
				// Mirrors the playback time on the bar; any exception from the control or the bar
				// is swallowed by the catch below.
				tbPos.Value = changeTimeStrToSec(curTimeStr);
				this.Text = titleString + " - " + curTimeStr + "/" + totalSecString;
				if (tmWatchCommandSec-- <= 0)
					tbPos.Focus();
				// The end is Maximum-1. At that point the window either moves to the next entry or
				// pauses and clears isPlaying.
				if (tbPos.Value >= (tbPos.Maximum - 1)) {
					if (autoPlayNext) {
						btnNext_Click(null, null);
					}
					else {
						axMSWebDVD1.Pause();
						isPlaying   = false;
					}
				}

			} 
			catch {} // IDVDEvent を実装しているオブジェクトはサポートされていません。
		}

		private void btnPause_Click(object sender, System.EventArgs e)
		{
			// Toggles on the control's state; any state other than running, paused or stopped is
			// left unchanged.
			if (axMSWebDVD1.PlayState == MSWEBDVDLib.DVDFilterState.dvdState_Running) {
				axMSWebDVD1.Pause();
				isPlaying   = false;
			}
			else if (axMSWebDVD1.PlayState == MSWEBDVDLib.DVDFilterState.dvdState_Paused ||
						axMSWebDVD1.PlayState == MSWEBDVDLib.DVDFilterState.dvdState_Stopped) {
				axMSWebDVD1.Play();
				isPlaying   = true;
			}

			tbPos.Focus();
		}

		private void changePos() 
		{
			try {
				// Clamped first, so a bar value at Maximum jumps to Maximum-1.
				int sec = saturatedSec(tbPos.Value);
				axMSWebDVD1.PlayAtTimeInTitle(title, changeSecToTimeStr(sec));
				if (!isPlaying) {
					axMSWebDVD1.Pause();
				} 
			}
			catch {}
		}

		private void tbPos_Scroll(object sender, System.EventArgs e)
		{
			changePos();
		}

		private void btnSkip_Click(object sender, System.EventArgs e)
		{
			setSpeed();
			tbPos.Focus();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			axMSWebDVD1.Stop();
			Close();
		}

		private void tbVolume_Scroll(object sender, System.EventArgs e)
		{
			axMSWebDVD1.Volume    = tbVolume.Value;
			startFrm.SetVolume(tbVolume.Value);
			startFrm.SetWMCtrlTopFlag(cbxTop.Checked);
			tbPos.Focus();
		}

		private void cbxTop_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbxTop.Checked)
				TopMost = true;
			else
				TopMost = false;
		}

		private void DvdView_MouseEnter(object sender, System.EventArgs e)
		{
			tbPos.Focus();
		}

		// このウインド内でクリック時、Posiバーのそのクリック位置へジャンプ
		private void tbPos_MouseDown(object sender, MouseEventArgs e)
		{
			if (startFrm.showMsgWhenOverOpLimit())
				return;

			try { 
				const int mergine = 16; // TrackBar前後の余白４個。理屈は分からない...
				// Maps the click X to a second, with 16 px left out at each end. Example: Width
				// 640, Maximum 3597, X 320 gives 3597*304/608 = 1798. Multiplying first keeps
				// integer precision.
				int sec = tbPos.Maximum * (e.X - mergine) / (tbPos.Width - mergine - mergine);
				sec     = saturatedSec(sec);
				axMSWebDVD1.PlayAtTimeInTitle(title, changeSecToTimeStr(sec));
				if (!isPlaying) {
					axMSWebDVD1.Pause();
				} 
			}
			catch {} // tbPos_MouseWheelと同じエラー原因
		}


		// ↑､↓キーでPrev/次のビューへ移動
		private void tbPos_KeyDown(object sender, KeyEventArgs e)
		{
			// Up and Down change entry. The arrow and page keys only sleep 50 ms here; the bar
			// moves on them by itself, and its Scroll event calls changePos.
			if (e.KeyCode == Keys.Down) {
				btnNext_Click(null,null);
				return;
			}
			else if (e.KeyCode == Keys.Up) { 
				btnUp_Click(null,null);
				return;
			}
			else if (e.KeyCode == Keys.Right) { 
				System.Threading.Thread.Sleep(50);
				return;
			}
			else if (e.KeyCode == Keys.Left) { 
				System.Threading.Thread.Sleep(50);
				return;
			}
			else if (e.KeyCode == Keys.PageUp) { 
				System.Threading.Thread.Sleep(50);
				return;
			}
			else if (e.KeyCode == Keys.PageDown) { 
				System.Threading.Thread.Sleep(50);
				return;
			}
		}

		private void DvdView_SizeChanged(object sender, System.EventArgs e)
		{
			// Size and position are copied to startFrm on every change, so the next setMovie
			// reopens the window in the same place.
			startFrm.SetWMCtrlLocation(Left, Top);
			startFrm.SetWMCtrlSize(Size.Width, Size.Height);
		}

		private void DvdView_Move(object sender, System.EventArgs e)
		{
			startFrm.SetWMCtrlLocation(Left, Top);
			startFrm.SetWMCtrlSize(Size.Width, Size.Height);
		}

		private void btnUp_Click(object sender, System.EventArgs e)
		{
			// The disc is stopped and the evaluation saved before startFrm switches entries; 0
			// selects the previous entry and btnNext passes 1.
			axMSWebDVD1.Stop();
			saveFileEval();
			startFrm.playFileInList(orgFile, 0);
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			axMSWebDVD1.Stop();
			saveFileEval();
			startFrm.playFileInList(orgFile, 1);

		}
	} // end class
} // end namespace
