/*
 * Runs the startup and registration side of the main form. Start_Load migrates the old album
 * folder name, loads and re-saves settings, checks for the license-server file, may start a
 * background thread, logs in, localizes captions, restores layout and option values, and wires
 * change handlers last. A drop on tbDrag is routed by what was dropped: a folder is registered as
 * one album folder, as a recursive set of folders, or as a DVD. A single movie file is either
 * registered or played. Playback and registration are deferred through tmrCmd so they run after
 * the drop event has returned. clearMergeList and clearDirList dispose the thumbnail and folder
 * controls held in the data tables.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace DorveZa
{
	public partial class Start : System.Windows.Forms.Form
	{
		/// <summary>
		/// Start フォームの初期化時に呼ばれます。
		/// </summary>
		private void Start_Load(object sender, System.EventArgs e)
		{
			Console.WriteLine("Args : {0}", Application.ExecutablePath);

			// 自己参照代入
			A_MV_ALBUM.startFrm = this;
			// If "ALBUM" exists and "ALBUM-001" does not, it is renamed to "ALBUM-001". Otherwise
			// the same is tried for "ALBUM-標準". If neither applies, "ALBUM-001" is created, which
			// does nothing when it already exists.
			if (Directory.Exists("ALBUM") && !Directory.Exists("ALBUM-001"))
			{
				try
				{Directory.Move("ALBUM", "ALBUM-001");}
				catch
				{
					MessageBox.Show("ALBUM フォルダの名称変更が出来ませんでしたので終了します。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Application.Exit();
					// Application.Exit only asks the message loop to quit, so this return stops
					// the rest of the load from running against a missing album folder.
					return;
				}
			}
			else if (Directory.Exists("ALBUM-標準") && !Directory.Exists("ALBUM-001"))
			{
				try
				{Directory.Move("ALBUM-標準", "ALBUM-001");}
				catch
				{
					MessageBox.Show("\"ALBUM-標準\" フォルダの名称変更が出来ませんでしたので終了します。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Application.Exit();
					return;
				}
			}
			else
			{Directory.CreateDirectory("ALBUM-001");}

			// アルバムフォルダの検索
			A_MV_ALBUM.albumList.SearchAlbum();
			// SearchAlbum must fill albumFolder before this binding, and the binding must exist
			// before the saved album is selected further down.
			cbAlbum.DataSource = A_MV_ALBUM.albumList.albumFolder;

			isDebug = false;

			// config is created here with its defaults; ReadSetting later overwrites it from the
			// settings file.
			config = new ConfigData();
			// The debug tab is made visible here and is removed again near the end of the load
			// unless debug mode is on.
			tpDebug.Visible = true;

			long now, bdtk, myAddr;
			DateTime dt = DateTime.Now;
			// Ticks count 100 ns units, so dividing the difference from 1970-01-01 (both local
			// time) by 10,000,000 gives whole seconds. For example, a difference of 15,000,000,000
			// ticks becomes 1500.
			now = dt.Ticks;
			dt = DateTime.Parse("1/1/1970 00:00:00");
			bdtk = dt.Ticks;
			myAddr = (now - bdtk) / 10000000;
			DebugPrint("myaddr=12" + myAddr.ToString() + "34");

			// In the default unchecked context the cast keeps only the low 32 bits of the tick
			// count as the seed.
			rand = new Random((int) now);

			// Debug mode is switched on only by a file named DorveZa.dbg in the working directory.
			// That affects the login path and the tab and column setup below.
			if (File.Exists("DorveZa.dbg"))
			{isDebug = true;}

			ReadSetting();
			// The settings that were just read are written straight back.
			WriteSetting();

			// The version label is built from swVer's first character, then characters 1–2, so
			// "123" is shown as "1.23". swVer must hold at least three characters, or Substring
			// throws.
			lblVersion.Text = config.swVer.Substring(0, 1) + "." + config.swVer.Substring(1, 2);

			if (ReadLicenseSvr())
			{
				DebugPrint("LicenseServer=" + config.lcsSvrCgi);
			}
			else
			{
				// Without the server file, free mode exits. The full version keeps running with
				// isNet set to -1, the value tcMain_SelectedIndexChanged uses to skip its
				// P2P-change prompt.
				if (config.isFree)
				{
					// license サーバーからコンフィグを起動していない
					Close();
					MessageBox.Show("amasvrcgi.xmlファイルがありませんので終了します。", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Application.Exit();
					return;
				}
				else
				{
					Console.WriteLine("フル機能版で、amasvrcgi.xml ファイルがありません。");
					config.isNet = -1;
				}
			}

			// startServ runs on a thread-pool thread with this form as its state object, in
			// parallel with the rest of the load.
			if (config.isNetAccess)
			{System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(startServ), this);}

			// The return value is ignored here. login may replace config with the dialog's copy,
			// so every later line reads the post-login settings.
			login();

			// The saved album is selected only if it is still in the list. Otherwise SelectAlbum
			// gets whatever index the combo box currently has.
			if (cbAlbum.Items.Contains(config.curentAlbum))	// Mono は無い項目で SelectedIndex を -1 にする
			{cbAlbum.SelectedItem = config.curentAlbum;}
			A_MV_ALBUM.albumList.SelectAlbum(cbAlbum.SelectedIndex);

			tpLocal.Text = RM.l.GetString("START_TPLOCAL_TEXT");
			tpConfig.Text = RM.l.GetString("START_TPCONFIG_TEXT");
			tbQuickStart.Text = RM.l.GetString("START_QUICKST_TEXT");
			btnExit.Text = RM.l.GetString("START_BTNEXIT_TEXT");
			btnAlbum.Text = RM.l.GetString("START_BTNALBUM_TEXT");
			btnCaptAll.Text = RM.l.GetString("START_BTNCAPTALL_TEXT");
			btnImgView.Text = RM.l.GetString("START_BTNIMGVIEW_TEXT");
			btnReLink.Text = RM.l.GetString("START_BTNRELINK_TEXT");
			btnDelFolder.Text = RM.l.GetString("START_BTNDELFOLDER_TEXT");
			btnRefresh.Text = RM.l.GetString("START_BTNREFRESH_TEXT");
			dgtbcDirName.HeaderText = RM.l.GetString("START_DIRNAME_HDRTEXT");
			dgtbcNFiles.HeaderText = RM.l.GetString("START_NFILES_HDRTEXT");
			dgtbcComment.HeaderText = RM.l.GetString("START_COMMENT_HDRTEXT");
			cbxShowUnreg.Text = RM.l.GetString("START_CBXSHOWUNREG_TEXT");
			// The item order fixes the meaning of cbSort indices that showSortList relies on: 0
			// unsorted, 1 by file, 2 by size descending, 3 by rating descending, 4 by rating
			// ascending.
			cbSort.Items.AddRange(new Object[]
									{
										RM.l.GetString("START_CBSORT_NOSORT"),
										RM.l.GetString("START_CBSORT_FILE"),
										RM.l.GetString("START_CBSORT_FSIZE"),
										RM.l.GetString("START_CBSORT_EVAL"),
										RM.l.GetString("START_CBSORT_REVEVAL")});
			// The index of these items becomes UcThumb.format in showSortList and is stored as
			// config.thumbFormat.
			cbThumb.Items.AddRange(new Object[]
									{
										RM.l.GetString("START_CBTHUMB_NONE"),
										RM.l.GetString("START_CBTHUMB_SMALL"),
										RM.l.GetString("START_CBTHUMB_LARGE"),
										RM.l.GetString("START_CBTHUMB_ORG")});
			btnPageDn.Text = RM.l.GetString("BTNDN_TEXT");
			btnPageUp.Text = RM.l.GetString("BTNUP_TEXT");

			lblTimeout.Text = RM.l.GetString("START_LBLTIMEOUT_TEXT");
			lblNList.Text = RM.l.GetString("START_LBLNLIST_TEXT");
			cbxIsSepWmp.Text = RM.l.GetString("START_CBXISSEPWMP_TEXT");
			cbxShowCaptWin.Text = RM.l.GetString("START_CBXSHOWCAPTWIN_TEXT");
			cbxRecursive.Text = RM.l.GetString("START_CBXRECURSIVE_TEXT");
			cbxAutoPlayNext.Text = RM.l.GetString("START_CBXAUTOPLAYNEXT_TEXT");
			gbCompare.Text = RM.l.GetString("START_GBCOMPARE_TEXT");
			tbComp1.Text = RM.l.GetString("START_TBCOMP1_TEXT");
			tbComp2.Text = RM.l.GetString("START_TBCOMP2_TEXT");
			btnComp.Text = RM.l.GetString("START_BTNCOMP_TEXT");
			gbPathChg.Text = RM.l.GetString("START_GBPATHCHG_TEXT");
			lblPathChg.Text = RM.l.GetString("START_LBLPATHCHG_TEXT");
			lblFromTo1.Text = RM.l.GetString("START_LBLFROMTO_TEXT");
			lblFromTo2.Text = RM.l.GetString("START_LBLFROMTO_TEXT");
			lblFromTo3.Text = RM.l.GetString("START_LBLFROMTO_TEXT");

			// Builds the local folder table from the album folder into uUpload. The loop after it
			// only echoes the resulting rows to the console.
			createLocalList(A_MV_ALBUM.albumFolder, this.uUpload);
			StatusPrint(0, RM.l.GetString("START_FIN_LISTING"));

			foreach (DataRow dr in this.uUpload.dtFile.Rows)
			{
				Console.WriteLine("Up : '{0}', '{1}', '{2}'",
								  dr["ColAttrFile"],
								  dr["ColMovieFile"],
								  dr["ColComment"]);
			}

			// These buttons stay off until showMergeList finds a selected folder.
			btnCaptAll.Enabled = false;
			btnImgView.Enabled = false;
			btnReLink.Enabled = false;
			btnDelFolder.Enabled = false;
			cbSort.Enabled = false;

			// NumericUpDown.Value throws if a stored value lies outside the control's
			// Minimum..Maximum range.
			nudTimeout.Value = config.captTimeout;
			nudNList.Value = config.numInList;
			nudMaxUp.Value = config.numMaxUp;
			currentNumForOpLimit = config.numForOpLimit;

			tbFrom1.Text = config.chgFrom1;
			tbTo1.Text = config.chgTo1;
			tbFrom2.Text = config.chgFrom2;
			tbTo2.Text = config.chgTo2;
			tbFrom3.Text = config.chgFrom3;
			tbTo3.Text = config.chgTo3;

			// Clamps the saved window position and size. X above 1024 becomes 1020 and below 0
			// becomes 0; Y above 768 becomes 764. Width and height are raised to at least 640 and
			// 480. For example, StartX = 1500 restores at 1020.
			config.StartX = (config.StartX > 1024 ? 1020 : config.StartX);
			config.StartX = (config.StartX < 0 ? 0 : config.StartX);
			config.StartY = (config.StartY > 768 ? 764 : config.StartY);
			config.StartY = (config.StartY < 0  ? 0 : config.StartY);
			config.StartW = (config.StartW < 640 ? 640 : config.StartW);
			config.StartH = (config.StartH < 480 ? 480 : config.StartH);
			this.Left = config.StartX;
			this.Top = config.StartY;
			this.Width = config.StartW;
			this.Height = config.StartH;

			// A negative stored height keeps the panel's designer height.
			if (config.pnlTopH >= 0)
			{pnlTop.Height = config.pnlTopH;}
			if (config.pnlLocalFolderH >= 0)
			{pnlLocalFolder.Height = config.pnlLocalFolderH;}
			if (config.pnlOnlineH >= 0)
			{pnlOnline.Height = config.pnlOnlineH;}

			// This assignment runs before cbThumb's SelectedIndexChanged handler is attached, so
			// it does not trigger a list redraw.
			cbThumb.SelectedIndex = config.thumbFormat;
			// Invisible hides both the upload-list button and the network panel. Disabled only
			// greys out the button.
			if (config.netCtrl == visibleMode.Invisible)
			{
				btnUpList.Visible = false;
				pnlNetSetting.Visible = false;
			}
			else if (config.netCtrl == visibleMode.Disabled)
			{
				btnUpList.Enabled = false;
			}

			if (config.isFree)
			{this.Text = RM.l.GetString("START_FORM_TEXT_FREE");}
			else
			{this.Text = RM.l.GetString("START_FORM_TEXT_SHARE");}

			// Free mode always ends with isNet at 1 and the checkbox locked on, warning first if
			// it was 0. Otherwise only isNet == 1 checks the box, so both 0 and -1 leave it clear.
			if (config.isFree)
			{
				if (config.isNet == 0)
				{
					MessageBox.Show("フリーモードでisNet==0なので終了します。",
									null,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
					config.isNet = 1;
				}
				cbxIsNet.Checked = true;
				cbxIsNet.Enabled = false;
			}
			else
			{
				cbxIsNet.Checked = config.isNet == 1;
			}

			tbNickName.Text = config.nickName;
			tbMyProfile.Text = config.myProfile;
			// Nickname, profile and upload count can only be edited while the net option is
			// checked.
			tbNickName.Enabled = cbxIsNet.Checked;
			tbMyProfile.Enabled = cbxIsNet.Checked;
			nudMaxUp.Enabled = cbxIsNet.Checked;

			cbxIsSepWmp.Checked = config.isSeparateWmp;
			cbxShowCaptWin.Checked = config.showCaptWindow;
			cbxShowUnreg.Checked = config.doShowUnreg;
			cbxRecursive.Checked = config.searchRecursive;
			cbxAutoPlayNext.Checked = config.autoPlayNext;
			cbSort.SelectedIndex = config.sortType;
			cbxAutoDnload.Checked = config.isAutoDnload;
			dgtbcDirName.Width = config.dirNameWidth;
			dgtbcNFiles.Width = config.nFilesWidth;

			if (config.isNetConnected)
			{
				if (isDebug)
				{
					// In debug mode the refresh timer uses olRefreshToNormal, and numCurUp becomes
					// numMaxUp − 4 when numMaxUp exceeds 5. For example, 8 gives 4.
					tmrRfrshOl.Interval = A_MV_ALBUM.olRefreshToNormal;
					if (config.numMaxUp > 5)
					{
						config.numCurUp = config.numMaxUp - 4;
					}
				}
				else
				{
					// 非デバッグ時はP2P交換メンバー表でIP、CHK、UCDRを非表示にする
					dgtbcIP.Width = 0;
					// Setting these widths to zero hides the IP, checksum, online and folder-list
					// columns without removing them from the grid.
					dgtbcListCheckSum.Width = 0;
					dgtbcIsOl.Width = 0;
					dgtbcUcDirList.Width = 0;
				}
				if (config.currentUploads == 0)
				{
					MessageBox.Show("動画ファイルをネット公開しないと、P2P交換メンバーリストは参照できません。"
						+ "動画ファイルをアルバム登録し、ネット公開してください。",
						null,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
				// Queries the online list once right away, then leaves tmrRfrshOl to repeat it.
				AccessOnline(true);
				tmrRfrshOl.Start();
			}
			else
			{
				tmrRfrshOl.Stop();
				// Without a network connection the refresh timer is stopped and the P2P tab is
				// removed from the tab control.
				tcMain.Controls.Remove(tpNet);
			}

			if (isDebug == false)
			{tcMain.Controls.Remove(tpDebug);}

			tcMain.SelectedTab = this.tpLocal;
			btnDelP2P.Enabled = false;

			System.Windows.Forms.ToolTip toolTip1 = new ToolTip();
			toolTip1.ShowAlways = true;
			// AutoPopDelay is in milliseconds, so each tip stays up for 30 seconds.
			toolTip1.AutoPopDelay = 30000;
			toolTip1.SetToolTip(tbDrag, RM.l.GetString("START_TT_TBDRAG"));
			toolTip1.SetToolTip(tbQuickStart, RM.l.GetString("START_TT_TBQUICKSTART"));
			toolTip1.SetToolTip(btnExit, RM.l.GetString("START_TT_BTNEXIT"));
			toolTip1.SetToolTip(cbAlbum, RM.l.GetString("START_TT_CBALBUM"));
			toolTip1.SetToolTip(btnAlbum, RM.l.GetString("START_TT_BTNALBUM"));
			toolTip1.SetToolTip(btnCaptAll, RM.l.GetString("START_CAPTALLMSG"));
			toolTip1.SetToolTip(btnDelFolder, RM.l.GetString("START_TT_BTNDELFOLDER"));
			toolTip1.SetToolTip(btnImgView, RM.l.GetString("START_TT_BTNIMGVIEW"));
			toolTip1.SetToolTip(btnReLink, RM.l.GetString("START_TT_BTNRELINK"));
			toolTip1.SetToolTip(btnRefresh, RM.l.GetString("START_TT_BTNREFRESH"));
			toolTip1.SetToolTip(cbxShowUnreg, RM.l.GetString("START_TT_CBXSHOWUNREG"));
			toolTip1.SetToolTip(btnPageDn, RM.l.GetString("START_TT_BTNPAGEDN"));
			toolTip1.SetToolTip(btnPageUp, RM.l.GetString("START_TT_BTNPAGEUP"));
			toolTip1.SetToolTip(cbSort, RM.l.GetString("START_TT_CBSORT"));
			toolTip1.SetToolTip(cbThumb, RM.l.GetString("START_TT_CBTHUMB"));

			toolTip1.SetToolTip(lblTimeout, RM.l.GetString("START_TT_LBLTIMEOUT"));
			toolTip1.SetToolTip(nudTimeout, RM.l.GetString("START_TT_LBLTIMEOUT"));
			toolTip1.SetToolTip(lblNList, RM.l.GetString("START_TT_LBLNLIST"));
			toolTip1.SetToolTip(nudNList, RM.l.GetString("START_TT_LBLNLIST"));

			toolTip1.SetToolTip(nudNList, RM.l.GetString("START_TT_LBLNLIST"));
			toolTip1.SetToolTip(cbxIsSepWmp, RM.l.GetString("TT_NOTHING"));
			toolTip1.SetToolTip(cbxShowCaptWin, RM.l.GetString("TT_NOTHING"));
			toolTip1.SetToolTip(cbxRecursive, RM.l.GetString("TT_NOTHING"));
			toolTip1.SetToolTip(cbxAutoPlayNext, RM.l.GetString("TT_NOTHING"));

			string tt = RM.l.GetString("START_TT_TBCOMP");
			toolTip1.SetToolTip(gbCompare, tt);
			toolTip1.SetToolTip(tbComp1, tt);
			toolTip1.SetToolTip(tbComp2, tt);
			toolTip1.SetToolTip(btnComp, tt);

			tt = RM.l.GetString("START_TT_CHGPATHEXP");
			toolTip1.SetToolTip(gbPathChg, tt);
			toolTip1.SetToolTip(lblPathChg, tt);
			toolTip1.SetToolTip(tbFrom1, tt);
			toolTip1.SetToolTip(tbTo1, tt);
			toolTip1.SetToolTip(tbFrom2, tt);
			toolTip1.SetToolTip(tbTo2, tt);
			toolTip1.SetToolTip(tbFrom3, tt);
			toolTip1.SetToolTip(tbTo3, tt);

			// With btnExit as CancelButton, pressing Esc clicks the exit button.
			base.CancelButton = this.btnExit;

			HelpMsg();

			// イベント登録
			this.cbAlbum.SelectedIndexChanged += new System.EventHandler(this.cbAlbum_SelectedIndexChanged);
			// Handlers are attached only after every programmatic value above is set, so restoring
			// the album, thumbnail size, show-unregistered option and sort order does not trigger
			// them during load.
			this.cbThumb.SelectedIndexChanged += new System.EventHandler(this.cbThumb_SelectedIndexChanged);
			this.cbxShowUnreg.CheckedChanged += new System.EventHandler(this.cbxShowUnreg_CheckedChanged);
			this.cbSort.SelectedIndexChanged += new System.EventHandler(this.cbSort_SelectedIndexChanged);

			this.cbAlbum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbAlbum_MouseDown);

			// OnColumnChanging raises the static didCommentChanged flag, and OnColumnChanged
			// consumes it to save the edited comment.
			dtDirName.ColumnChanged += new System.Data.DataColumnChangeEventHandler(OnColumnChanged);
			dtDirName.ColumnChanging += new System.Data.DataColumnChangeEventHandler(OnColumnChanging);
		}

		private int login()
		{
			// The result is -1 unless a path below sets it. It becomes 0 when a registered copy
			// does not use net access; otherwise it is the dialog's isFail value.
			int ret = -1;
			bool DoNetLogin = true;

			if (isDebug && DoNetLogin == false)
			{
				config.lcsSvrCgi = "http://localhost/cgi-bin/";
				ret = 0;
			}
			else
			{
				theLogin = new Login();
				// The registration key is checked only while not yet registered; a good key marks
				// the copy registered.
				if (config.isRegisted == false)
				{
					if (theLogin.isGoodRegistKey(config.registKey))
					{config.isRegisted = true;}
				}
				if (config.isRegisted && (config.isNetAccess == false))
				{ret = 0;}	// 正規版でネット非接続の場合はOK
				else
				{
					// The dialog edits its own reference to config, which is copied back before
					// the settings are written.
					theLogin.config = config;
					theLogin.ShowMyDialog(this);
					ret = theLogin.isFail;
					config = theLogin.config;
					theLogin.Dispose();	// Mono は閉じたダイアログを終了時にファイナライザで破棄し、破棄済みの主窓で落ちる
					WriteSetting();
				}
			}
			return ret;
		}

		private void logoff()
		{
			// Only a connected session sends the logoff. The nickname is URL-encoded as Shift-JIS
			// before being placed in the request's id parameter.
			if (config.isNetConnected)
			{
				String url;
				System.Net.WebResponse response = null;
				int mode = -999;
				System.Text.Encoding enc = System.Text.Encoding.GetEncoding("shift-jis");
				String userId = System.Web.HttpUtility.UrlEncode(config.nickName, enc);

				url = config.lcsSvrCgi + "ama-online.cgi?id=" + userId + "&del=1";
				try
				{
					DebugPrint("AccessOnline-URL:" + url);
					Console.WriteLine("AccessOnline-URL:{0}", url);
					System.Net.WebRequest request = System.Net.WebRequest.Create(url);
					response = request.GetResponse();

					System.IO.Stream st = response.GetResponseStream();
					enc = System.Text.Encoding.GetEncoding("shift-jis");
					System.IO.StreamReader reader = new System.IO.StreamReader(st, enc);
					bool inResData = false;
					// Each VP-REP=n line sets mode, and a later one overrides an earlier one. Only
					// a final mode of 0 clears isNetConnected. A response with no such line leaves
					// mode at -999 and reports a logoff error.
					while (reader.Peek() > -1)
					{
						string line = reader.ReadLine();
						DebugPrint("AccessOnline-Resp:" + line);
						Console.WriteLine("AccessOnline-Resp:{0}", line);
						if (line.StartsWith("VP-REP=0"))
						{
							inResData = true;
							mode = 0;
						}
						else if (line.StartsWith("VP-REP=1"))
						{
							inResData = true;
							mode = 1;
						}
						else if (line.StartsWith("VP-REP=2"))
						{
							inResData = true;
							mode = 2;
						}
						else if (line.StartsWith("VP-END"))
						{inResData = false;}
					}
					if (mode == 0)
					{config.isNetConnected = false;}
					else
					{StatusPrint(2, "ログオフエラー。");}
				}
				catch (Exception)
				{
					// Any exception, including an HTTP error thrown by GetResponse, is reported in
					// the status bar instead of being thrown out of form closing.
					mode = -1;
					StatusPrint(2, "エラー。要求された URL は、見つからないか、形式が正しくありませんでした");
					DebugPrint("エラーURL:" + url);
					Console.WriteLine("エラーURL:" + url);
				}
				finally
				{
					// The response is closed in finally, so the connection is released on both the
					// success and the error path.
					if (response != null)
					{response.Close();}
				}
			}
		}

		private void btnDbg_Click(object sender, System.EventArgs e)
		{
			// The Debug dialog gets a reference to this form and is shown modally.
			Debug dbg = new Debug();
			dbg.start = this;
			dbg.ShowDialog(this);
		}

		public bool startMovie2(string mvFile, int drgmod)
		{
			// Drag mode 0 means a new movie to register; any other value means play the file.
			if (drgmod == 0)
			{
				// (メイン画面の)新動画追加ならばアルバム登録数を規制値と比較する
				if (currentRegFiles >= config.limitValue(false))
				{
					config.limitValue(true);
					return false;
				}

				// ファイル登録のためのフォーム呼び出し
				RegFile rfFrm = new RegFile();
				rfFrm.startFrm = this;
				rfFrm.movieFile = mvFile;
				rfFrm.config = config;

				// The RegFile form receives this form, the file and the shared config before
				// startRegister begins.
				rfFrm.startRegister();

				return true;
			}
			else
			{
				// The separate or embedded player is fetched through its lazy getter, so an
				// existing window is reused unless it has been disposed. The file path is passed
				// as both of setMovie's first two arguments, and the window is shown before
				// playback starts.
				if (config.isSeparateWmp)
				{
					WMCtrlSep wmFrm = getWMCtrlSep();
					wmFrm.clientPbx = null;
					wmFrm.secArry = null;
					wmFrm.startFrm = this;
					wmFrm.setMovie(mvFile, mvFile, -1, 0, false, null);
					wmFrm.Show();
					wmFrm.startMovie();
				}
				else
				{
					WMCtrl wmFrm = getWMCtrl();
					wmFrm.clientPbx = null;
					wmFrm.secArry = null;
					wmFrm.startFrm = this;
					wmFrm.setMovie(mvFile, mvFile, -1, 0, false, null);
					wmFrm.Show();
					wmFrm.startMovie();
				}
				return true;
			}
		}

		private void tmrCmd_Tick(object sender, System.EventArgs e)
		{
			// The timer is stopped first, so each start fires exactly one command. tmrCmdType is
			// not reset and keeps its last value.
			tmrCmd.Stop();
			if (tmrCmdType == "sm")
			{
				startMovie2(movieFile, dragMode);
			}
			if (tmrCmdType == "sml")
			{
				showMergeList(false);
			}
			if (tmrCmdType == "delp2p")
			{
				delP2PTab();
			}
		}

		public void startMovie(string mvFile, int drgmod)
		{
			startCheckParam sCP = new startCheckParam();
			sCP.movieFile = mvFile;
			sCP.st = this;
			sCP.config = config;

			// 非同期処理としてtimerに登録する
			movieFile = mvFile;
			dragMode = drgmod;

			tmrCmdType = "sm";
			tmrCmd.Interval = 100;
			tmrCmd.Start();
		}

		private bool regSingleDir(String dirPath)
		{
			// The album folder is created together with its ama-folder.xml only when the xml is
			// missing. Re-registering a folder therefore keeps its existing comment.
			String dvAlFr = A_MV_ALBUM.getAlbumFolder(dirPath, true);
			String ucXml =  dvAlFr + Path.DirectorySeparatorChar + "ama-folder.xml";

			if (File.Exists(ucXml) == false)
			{
				Directory.CreateDirectory(dvAlFr);
				UcDirList udlst = new UcDirList();
				udlst.startFrm = this;
				udlst.dirPath = dirPath;
				udlst.comment = "--";
				udlst.WriteFile(ucXml);
			}
			// Every call rebuilds the folder list through refreshFolders, so a recursive
			// registration refreshes once per registered folder.
			registeredFolder = dvAlFr;
			refreshFolders(0);
			this.Refresh();	// 画面更新したい時に使う
			return true;
		}

		private string regDvd(string dirPath)
		{
			// The stored path is "DVD_Video-" plus the source folder's creation time formatted as
			// yyMMdd-HHmmss, a dash, and the path. showMergeList checks for that prefix to skip
			// hashing.
			String dvAlFr = A_MV_ALBUM.getDvdAlbumFolder(dirPath);
			String ucXml =  dvAlFr + Path.DirectorySeparatorChar + "ama-folder.xml";

			if (File.Exists(ucXml) == false)
			{
				Directory.CreateDirectory(dvAlFr);
				UcDirList udlst = new UcDirList();
				udlst.startFrm = this;
				DateTime dt = Directory.GetCreationTime(dirPath);
				string dts = dt.ToString("yyMMdd-HHmmss");
				udlst.dirPath = "DVD_Video-" + dts + "-" + dirPath;
				udlst.comment = "－";
				udlst.WriteFile(ucXml);
			}
			// Unlike regSingleDir, this does not refresh the list; registerDvd does that after the
			// DVD view finishes.
			registeredFolder = dvAlFr;
			return dvAlFr;
		}

		private bool regSingleDirWhenItHasMov(String dirPath)
		{
			// Only files directly inside dirPath are checked, and the loop stops at the first
			// supported extension. If GetFiles throws, the exception reaches the caller.
			String[] flist = Directory.GetFiles(dirPath);
			bool found = false;
			foreach(String fileName in flist)
			{
				string extn = Path.GetExtension(fileName);
				if (A_MV_ALBUM.isSupportedExtension(extn))
				{
					found = true;
					break;
				}
			}
			if (found)
			{
				return regSingleDir(dirPath);
			}
			return false;
		}

		// dirPath の子フォルダに動画の在るフォルダがあっても登録する
		private void regRecursiveDir(String dirPath)
		{
			// Goes depth-first: each child is registered if it holds movies, then its own children
			// are visited. dirPath itself is not registered here, which is why the drop handler
			// registers the parent separately.
			try
			{
				String[] dlst = Directory.GetDirectories(dirPath);
				foreach(String dir in dlst)
				{
					// 登録できないフォルダがあっても、その下位と残りのフォルダは登録する
					try
					{
						// An exception for one child is only reported, and the loop still goes on
						// to that child's subfolders and its siblings.
						regSingleDirWhenItHasMov(dir);
					}
					catch(Exception e)
					{
						StatusPrint(2, "フォルダを登録できませんでした：" + dir + "\r\n" + e.Message);
					}
					regRecursiveDir(dir);
				}
			}
			catch(Exception e)
			{
				StatusPrint(2, "フォルダを読み込めませんでした：" + dirPath + "\r\n" + e.Message);
			}
		}

		private void registerDvd(String dvdFolder)
		{
			StatusPrint(0, RM.l.GetString("START_SM_LOADDVD"));
			DvdView dv = getDvdView();
			dv.startFrm = this;
			// Nothing is registered unless checkDvdDrive accepts the folder. Closing the shown
			// view disposes it, so the next getDvdView call creates a new one.
			if (dv.checkDvdDrive(dvdFolder))
			{
				String dvAlFr = regDvd(dvdFolder);
				dv.preShowForRegister();
				dv.Show();
				dv.registerDvd(dvdFolder, dvAlFr);
				dv.Close();
				refreshFolders(0);
				this.Refresh();	// 画面更新したい時に使う
			}
		}

		private void tbDrag_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// 登録数が規制値をオーバーしていた場合は処理しない
			if (currentRegFiles >= config.limitValue(false))
			{
				config.limitValue(true);
				return ;
			}

			base.OnDragDrop(e);

			if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				// D&D後のファイルパスのリストを取得する
				string[] filePaths = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
				// Only a single dropped path is accepted. It must be a directory or a file with a
				// supported extension.
				if (filePaths.Length > 1)
				{
					StatusPrint(2, RM.l.GetString("START_SM_NO_MULTI"));
					return;
				}
				string fileName = Path.GetFileName(filePaths[0]);
				string extn = Path.GetExtension(fileName);
				bool isDir = Directory.Exists(filePaths[0]);
				if (isDir == false && A_MV_ALBUM.isSupportedExtension(extn) == false)
				{
					StatusPrint(2, RM.l.GetString("START_SM_ILL_EXT") + fileName, true);
					return;
				}
				if (sender == this.tbDrag)
				{
					if (isDir)
					{
						// Turning on show-unregistered fires its handler, because that handler is
						// attached at the end of Start_Load.
						if (cbxShowUnreg.Checked == false)
						{
							StatusPrint(2, RM.l.GetString("START_SM_ON_SHOW_UNREG"));
							cbxShowUnreg.Checked = true;
						}
						// A non-null result from getDvdFolder means the drop is a DVD and is
						// registered through the DVD view. Any other folder is registered
						// recursively or alone, depending on searchRecursive, and then
						// btnCaptAll_Click runs.
						String dvd =  A_MV_ALBUM.getDvdFolder(filePaths[0]);
						if (dvd != null)
						{
							this.registerDvd(dvd);
						}
						else
						{
							if (config.searchRecursive)
							{
								regSingleDirWhenItHasMov(filePaths[0]);	// 親フォルダを登録
								regRecursiveDir(filePaths[0]);	// 全下位フォルダを登録
							}
							else
							{
								regSingleDir(filePaths[0]);
							}

							this.btnCaptAll_Click(null, null);
						}
					}
					else
					{
						// registeredFolder is set to the file's album folder before the deferred
						// registration runs.
						registeredFolder = A_MV_ALBUM.getAlbumFolder(filePaths[0], false);
						
						// フォルダでない場合は、動画ファイルを登録する
						this.startMovie(filePaths[0], 0);
					}
					return;
				}

				// 処理規制値を超えたならメッセージを表示させ、この処理を破棄させる
				if (showMsgWhenOverOpLimit())
				{return;}

				// それ以外のドラッグである場合はそのまま動画ファイルを再生する
				registeredFolder = A_MV_ALBUM.getAlbumFolder(filePaths[0], false);
				this.startMovie(filePaths[0], 1);
			}
		}

		private void tbDrag_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragEnter(e);
			// Only file drops get an effect. Any other data keeps the default effect, so the drop
			// is refused.
			if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
			{
				e.Effect = System.Windows.Forms.DragDropEffects.All;
			}
		}

		private void btnLoginDbg_Click(object sender, System.EventArgs e)
		{
			isLoginFail = login();
		}

		private void clearMergeList()
		{
			// Rows that hold a thumbnail control are unhooked, removed from the panel, closed,
			// disposed and deleted. --i re-checks the same index because the rows shift down.
			// Clear then drops any rows without a control.
			for (int i = 0; i < dtMerge.Rows.Count; i++)
			{
				if (dtMerge.Rows[i]["ColUcThumb"] != System.DBNull.Value)
				{
					UcThumb uc = (UcThumb)dtMerge.Rows[i]["ColUcThumb"];
					uc.MyEvent -= new EventHandler(this.ucThumb_MyEvent);
					uc.LevelChanged -= new LevelChangedEventHandler(this.ucThumb_LevelChanged);
					pnlMerge.Controls.Remove(uc);
					uc.CloseFiles();
					uc.Dispose();
					dtMerge.Rows.RemoveAt(i);
					--i;
				}
			}
			dtMerge.Clear();
			pnlMerge.Controls.Clear();
		}

		private void clearDirList()
		{
			clearMergeList();
			// i is never incremented; RemoveAt(0) shifts the next row to index 0 until the table
			// is empty. Every row must hold a UcDirList, or the cast throws.
			for (int i = 0; i < dtDirName.Rows.Count; )
			{
				UcDirList ctrl = (UcDirList)dtDirName.Rows[i]["ColUcDirList"];
				ctrl.Dispose();
				dtDirName.Rows.RemoveAt(i);
			}
		}
	}
}
