/*
 * Plays one movie file in the media player control; the twin of DvdView for files, with the same
 * layout, strings and settings. Callers set startFrm (and the calling row's clientPbx/secArry),
 * then call setMovie, Show and startMovie. A one-second timer copies the player's position into
 * tbPos and marks the row's capture that playback last passed; wheel, click, scroll and key input
 * on that bar seek. Rating and comment edits are written back to the entry file when the window
 * moves to another movie or closes. WMCtrlSep only keeps its geometry elsewhere (loadPlace,
 * savePlace).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using MediaPlayer;

namespace DorveZa
{
	public class WMCtrl : System.Windows.Forms.Form
	{
		private string 	file    		     = "";
		private string 	orgFile    		     = "";
		/// <summary>
		/// Second to seek to in startMovie; setMovie sets it both for a new file and for a repeat
		/// request on the same file.
		/// </summary>
		private double 	startSec    		 = 0;
		private double 	totalSec             = 0;
		/// <summary>
		/// Formatted once per movie in setMovie, so each timer tick only formats the current
		/// position.
		/// </summary>
		private string 	totalSecString       = "";
		/// <summary>
		/// Counts setSpeed calls. Only its value mod 4 matters: 0 to 3 give slow, mid, fast, mid.
		/// It always holds one more than the mode now shown.
		/// </summary>
		private int 	speedLevel   		 = 0;
		private bool    autoPlayNext  		 = false;
		private string 	titleString          = "";

		private FileEval aFe 			     = null;
		private string   aFePath 		     = null;

		/// <summary>
		/// Pause clears it, and so does the tick that sees the player stopped, so auto-advance
		/// fires once per end of playback.
		/// </summary>
		private bool 	isPlaying      		 = true;
		/// <summary>
		/// Set by any write in saveFileEval; Closing reads it to refresh the folder view once, then
		/// clears it.
		/// </summary>
		private bool    didChangeEval  		 = false;
		private ToolTip tt                   = null;
		/// <summary>
		/// Countdown of ticks before the timer starts refocusing tbPos; see startMovie.
		/// </summary>
		private int     tmWatchCommandSec    = 1;
		/// <summary>
		/// Bar steps per small and large change in the slow mode, derived from the movie length in
		/// setMovie.
		/// </summary>
		private int     baseSmallSpeed 	  	 = 0;
		private int     baseLargeSpeed 	  	 = 0;

		public  Start   startFrm             = null;
		// 呼び出し元の行のキャプチャ画像とその秒数。再生が最後に通過したものに印を付ける
		public PictureBox[] clientPbx        = null;
		public int[]    secArry              = null;
		/// <summary>
		/// Capture now drawn with the single border, kept so the next mark can restore its 3D
		/// border.
		/// </summary>
		private PictureBox markedPbx         = null;

		#region 自動生成

		private AxMediaPlayer.AxMediaPlayer axMediaPlayer1;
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
		private System.ComponentModel.IContainer components;

		public WMCtrl()
		{
			InitializeComponent();

			// The item index is the rating level stored in FileEval, and index 0 is the empty
			// entry.
			if (RM.l.GetString("LANG") =="JP")
				lbLevel.Items.AddRange(new object[] {"", "★", "★★", "★★★", "★★★★", "★★★★★"});
			else
				lbLevel.Items.AddRange(new object[] {"", "++", "++++", "++++++", "++++++++", "++++++++++"});

			btnPause.Text			       = RM.l.GetString("WC_BTNPAUSE_TEXT");
			btnUp.Text   			       = RM.l.GetString("BTNDN_TEXT");
			btnNext.Text   			       = RM.l.GetString("BTNUP_TEXT");
			cbxTop.Text 		           = RM.l.GetString("WC_CBXTOP_TEXT");

			// The designer code does not wire MouseWheel, so the wheel seek is hooked up here.
			tbPos.MouseWheel += new MouseEventHandler(this.tbPos_MouseWheel);
			// Esc acts as a click on btnClose.
			this.CancelButton = btnClose;
		}
		#endregion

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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.axMediaPlayer1 = new AxMediaPlayer.AxMediaPlayer();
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
			((System.ComponentModel.ISupportInitialize)(this.axMediaPlayer1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVolume)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPos)).BeginInit();
			this.SuspendLayout();
			// 
			// axMediaPlayer1
			// 
			this.axMediaPlayer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.axMediaPlayer1.Name = "axMediaPlayer1";
			this.axMediaPlayer1.Size = new System.Drawing.Size(720, 480);
			this.axMediaPlayer1.TabIndex = 3;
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
			this.btnNext.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.btnClose.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.tbVolume.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.cbxTop.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.btnUp.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.btnSkip.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.tbPos.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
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
			this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
			this.btnPause.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
			// 
			// WMCtrl
			// 
			this.ClientSize = new System.Drawing.Size(720, 597);
			this.Controls.Add(this.tbComment);
			this.Controls.Add(this.lbLevel);
			this.Controls.Add(this.btnPause);
			this.Controls.Add(this.btnSkip);
			this.Controls.Add(this.tbPos);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.axMediaPlayer1);
			this.Controls.Add(this.tbVolume);
			this.Controls.Add(this.cbxTop);
			this.Name = "WMCtrl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "マウススクロール、←、→、PgUp、pgDnキーでザッピングします。再生状態でもメインウインド内リンクをクリックすれば直ぐに再生を始められます。";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WMCtrl_Closing);
			this.SizeChanged += new System.EventHandler(this.WMCtrl_Move);
			this.MouseEnter += new System.EventHandler(this.WMCtrl_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this.axMediaPlayer1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbVolume)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPos)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// 窓の位置と大きさ (WMCtrlSep は別の設定に持つ)
		protected virtual void loadPlace()
		{
			Location          = startFrm.GetWMCtrlLocation();
			Size              = startFrm.GetWMCtrlSize();
		}

		protected virtual void savePlace()
		{
			startFrm.SetWMCtrlLocation(Left, Top);
			startFrm.SetWMCtrlSize(Size.Width, Size.Height);
		}

		private void saveFileEval()
		{
			// With no entry file loaded, nothing is written. Otherwise the file is rewritten only
			// when the text or level differs from the stored values.
			if (aFe != null && aFePath != null) {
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
			// Example with baseSmallSpeed 2 and baseLargeSpeed 6: mode 0 gives steps 2/6, modes 1
			// and 3 give 6/18, and mode 2 gives 18/54.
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

			// Incremented after the mode is applied, so the next call from btnSkip moves on to the
			// following mode.
			speedLevel++;
		}

		// メインウインドから要求
		// totalSec -1: 長さ不明 (プレイヤーの長さを使う)
		public void setMovie(string playFile, string orgFile, int totalSec, int startSec, bool autoPlayNext, string fePath)
		{
			// Stopped first so that no tick reads the player or the bar while they switch to the
			// new file.
			tmWatch.Stop();
			titleString = Path.GetFileName(playFile);
			this.Text	 = titleString;

			// Everything up to the else runs only for a different file; repeating the same file
			// only changes the start second.
			if (file != playFile) {
				saveFileEval(); // 前の動画の評価を書き戻す
				loadPlace();
				try {
					axMediaPlayer1.FileName = playFile;
				}
				catch (System.Exception e) {
					file = ""; // startMovieで閉じる
					startFrm.StatusPrint(2, "動画ファイルを開けません：" + titleString + "\r\n" + e.Message, true);
					return;
				}

				file                  = playFile;
				this.orgFile          = orgFile;
				this.autoPlayNext     = autoPlayNext;
				this.startSec         = startSec;
				// -1 means the length is unknown, so the player's Duration is used, truncated to
				// whole seconds.
				if (totalSec < 0)
					totalSec          = (int)axMediaPlayer1.Duration;
				this.totalSec         = totalSec;
				this.totalSecString   = changeSecToTimeStr(totalSec);

				aFePath               = fePath;
				// A null result disables the rating and comment controls, which keep their
				// previous contents.
				aFe                   = (fePath == null) ? null : FileEval.ReadFileEval(fePath);
				lbLevel.Enabled       = (aFe != null);
				tbComment.Enabled     = (aFe != null);
				if (aFe != null) {
					// The stored level must lie within the six list items, 0 to 5.
					lbLevel.SelectedIndex  = aFe.level;
					tbComment.Text         = aFe.comment;
				}

				tbPos.Maximum     = totalSec;
				// Gives about 50 ticks across the bar; for example, 3000 s gives 60.5, truncated
				// to 60.
				tbPos.TickFrequency = (int)(tbPos.Maximum / 50.0 + 0.5);
				tbPos.Value       = startSec;

				// One four-hundredth of the length, rounded: 600 s gives 2, 3000 s gives 8
				// (clamped to 6), and 100 s gives 0 (raised to 1).
				baseSmallSpeed    = (int)(tbPos.Maximum / 400.0 + 0.5); // tracBarの単位移動量の基本値

				if (baseSmallSpeed < 1) baseSmallSpeed = 1;	// これ以上はおちる
				if (baseSmallSpeed > 6) baseSmallSpeed = 6; // 最速でも約5倍速

				baseLargeSpeed    = baseSmallSpeed * 3;

				// Stepping back one and letting setSpeed step forward reapplies the current mode
				// with the new base values; the first movie starts in mode 0.
				if (speedLevel > 0)
					speedLevel--;
				setSpeed();

				if (tt != null) tt.Dispose(); // 前の動画のツールチップ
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

			// Volume and the always-on-top flag come from startFrm on every call, including a
			// repeat of the same file.
			tbVolume.Value    = startFrm.GetVolume();
			cbxTop.Checked    = startFrm.GetWMCtrlTopFlag();
			TopMost           = cbxTop.Checked;
			tbPos.Focus();
			// Removing before adding keeps a single Move subscription however many times setMovie
			// runs.
			this.Move -= new System.EventHandler(this.WMCtrl_Move);
			this.Move += new System.EventHandler(this.WMCtrl_Move);
		}

		// メインウインドから要求
		public void startMovie()
		{
			if (file == "") { // 開けなかった
				Close();
				return;
			}
			// A seek or play failure is only reported; the volume, the flag and the timer below
			// are set anyway.
			try { 
				axMediaPlayer1.CurrentPosition = startSec;
				axMediaPlayer1.Play();
			} 
			catch (System.Exception e) {
				startFrm.StatusPrint(2, e.ToString());
			}
			isPlaying             = true;
			axMediaPlayer1.Volume = tbVolume.Value;
			tbPos.Focus();

			// The tick tests the value before decrementing it. The first tick sees 1 and skips.
			// From the second tick on, the value is 0 or less, so tbPos is refocused every second.
			tmWatchCommandSec = 1; // tbPosへフォーカスするのタイミング

			tmWatch.Start();
		}

		// 秒を時刻(時:分:秒)へ変換
		private string changeSecToTimeStr (int s)
		{
			// Example: 3725 gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, which format as
			// 01:02:05.
			int h  = s / 60 / 60;
			int m  = s / 60 % 60;
			s      %= 60;

			return h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2");
		}

		private int saturatedSec(int sec)
		{
			// Keeps a seek target within 0 to Maximum - 1; with Maximum 3000, 3100 becomes 2999
			// and -5 becomes 0.
			if (sec < 0)
				return 0;
			else if (sec >= tbPos.Maximum - 1)
				return tbPos.Maximum - 1;
			else
				return sec;
		}

		// 再生が最後に通過したキャプチャ画像に印を付ける (前の印は外す。sec -1 で印なし)
		private void markCapture(int sec)
		{
			PictureBox pb = null;
			// Picks the highest index whose second is at or before sec. With secArry {0, 60, 120}
			// and sec 90, that is index 1. Only indexes present in both arrays are read.
			if (clientPbx != null && secArry != null)
				for (int i = 0; i < clientPbx.Length && i < secArry.Length; i++)
					if (secArry[i] <= sec) pb = clientPbx[i];
			// The old mark goes back to Fixed3D unless it is the same box; the IsDisposed checks
			// skip row controls that have been disposed.
			if (markedPbx != null && markedPbx != pb && !markedPbx.IsDisposed)
				markedPbx.BorderStyle = BorderStyle.Fixed3D;
			if (pb != null && !pb.IsDisposed)
				pb.BorderStyle = BorderStyle.FixedSingle;
			markedPbx = pb;
		}

		private void tbPos_MouseWheel(object sender, MouseEventArgs e)
		{
			try { 
				// A true result from startFrm's check drops the wheel event without seeking.
				if (startFrm.showMsgWhenOverOpLimitWithoutDecr())
					return;

				// One wheel notch is a Delta of 120, and wheeling forward moves back: SmallChange
				// 6 at value 300 gives 294.
				int sec = (int)(-1.0 * tbPos.SmallChange * e.Delta / 120.0 + tbPos.Value);
				tbPos.Value = saturatedSec(sec);
				changePos();
			} 
			catch {} // ignore  エラー原因：未調査...SearchBar外でスクールすると発生
		}

		private void WMCtrl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer stops first, so no tick re-marks a capture after markCapture(-1) clears
			// the row's highlight.
			tmWatch.Stop();
			axMediaPlayer1.Stop();
			markCapture(-1);
			savePlace();
			startFrm.SetWMCtrlTopFlag(cbxTop.Checked);

			// The last edits are written before the refresh, which runs only if some write
			// happened while the window was open.
			saveFileEval();
			if (didChangeEval) {
				didChangeEval = false;
				startFrm.refreshFolders(1);
			}
		}

		private void tmWatch_Tick(object sender, System.EventArgs e)
		{
			try { 
				int cur = (int)axMediaPlayer1.CurrentPosition;
				// Capped at Maximum because a TrackBar throws on a larger Value, which can happen
				// when the caller supplied the length.
				tbPos.Value = Math.Min(cur, tbPos.Maximum);
				this.Text = titleString + " - " + changeSecToTimeStr(cur) + "/" + totalSecString;
				markCapture(cur);
				if (tmWatchCommandSec-- <= 0)
					tbPos.Focus();
				// 最後まで再生してプレイヤーが止まった
				if (isPlaying && axMediaPlayer1.PlayState == MPPlayStateConstants.mpStopped) {
					// Cleared before advancing, so a later tick that still sees mpStopped does not
					// advance again.
					isPlaying   = false;
					if (autoPlayNext)
						btnNext_Click(null, null);
				}
			} 
			catch {}
		}

		private void btnPause_Click(object sender, System.EventArgs e)
		{
			// Stopped counts as resumable, so this also replays a movie that has reached its end.
			if (axMediaPlayer1.PlayState == MPPlayStateConstants.mpPlaying) {
				axMediaPlayer1.Pause();
				isPlaying   = false;
			}
			else if (axMediaPlayer1.PlayState == MPPlayStateConstants.mpPaused ||
						axMediaPlayer1.PlayState == MPPlayStateConstants.mpStopped) {
				axMediaPlayer1.Play();
				isPlaying   = true;
			}

			tbPos.Focus();
		}

		private void changePos() 
		{
			try {
				// Shared by the scroll and wheel handlers; a player error is ignored, and the next
				// tick sets the bar to the player's real position.
				axMediaPlayer1.CurrentPosition = saturatedSec(tbPos.Value);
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
			axMediaPlayer1.Stop();
			Close();
		}

		private void tbVolume_Scroll(object sender, System.EventArgs e)
		{
			// tbVolume runs from -10000 to 0 and is passed to the player unchanged, then saved on
			// startFrm for the next setMovie.
			axMediaPlayer1.Volume    = tbVolume.Value;
			startFrm.SetVolume(tbVolume.Value);
			startFrm.SetWMCtrlTopFlag(cbxTop.Checked);
			tbPos.Focus();
		}

		private void cbxTop_CheckedChanged(object sender, System.EventArgs e)
		{
			TopMost = cbxTop.Checked;
		}

		private void WMCtrl_MouseEnter(object sender, System.EventArgs e)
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
				// Maps the click's x against the bar width minus 16 px on each side: Maximum 3000,
				// Width 640 and X 336 give 3000 * 320 / 608 = 1578 after integer division.
				int sec = tbPos.Maximum * (e.X - mergine) / (tbPos.Width - mergine - mergine);
				axMediaPlayer1.CurrentPosition = saturatedSec(sec);
			}
			catch {} // tbPos_MouseWheelと同じエラー原因
		}

		// ↑､↓キーでPrev/次のビューへ移動 (←→PgUp/PgDnはバー自身が動き、Scrollで頭出し)
		private void tbPos_KeyDown(object sender, KeyEventArgs e)
		{
			// The handlers are called with null arguments, which they do not read.
			if (e.KeyCode == Keys.Down)
				btnNext_Click(null,null);
			else if (e.KeyCode == Keys.Up)
				btnUp_Click(null,null);
		}

		private void WMCtrl_Move(object sender, System.EventArgs e)
		{
			// SizeChanged is wired in InitializeComponent and Move in setMovie; the null test
			// skips saving until a caller has set startFrm.
			if (startFrm != null)
				savePlace();
		}

		private void btnUp_Click(object sender, System.EventArgs e)
		{
			// Stops playback and writes the rating before asking startFrm for the neighbouring
			// entry of orgFile, with direction 0 here and 1 in btnNext_Click.
			axMediaPlayer1.Stop();
			saveFileEval();
			startFrm.playFileInList(orgFile, 0);
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Also reached from the timer at end of playback when autoPlayNext is set.
			axMediaPlayer1.Stop();
			saveFileEval();
			startFrm.playFileInList(orgFile, 1);
		}
	} // end class
} // end namespace
