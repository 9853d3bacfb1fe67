/*
 * Captures up to eight frames spread over one movie through the media player control and lets the
 * user choose which to keep. RegFile fills config, movieFile, fileBody, msgFromOrigin, startFrm and
 * albumFolder, calls CaptImgPreLoad (opens the movie, sets movieFileSize and movieFileSec), then
 * shows the window (its Load captures) or, in the batch, calls CaptImg_Load and button1_Click
 * directly. Each frame goes to a capture file of its own (captimgNN.jpg in the working folder);
 * SelImg later copies the kept ones to albumFolder\<fileBody>NN.jpg.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DorveZa
{
	public class CaptImg : System.Windows.Forms.Form
	{
		public ConfigData config;
		public string movieFile;
		public string fileBody;
		public string msgFromOrigin;
		public Start startFrm;
		public string albumFolder;
		public RegImgAttr[] selImg;
		/// <summary>
		/// These are static, so values left by the last CaptImgPreLoad are seen by every instance.
		/// CaptImg_Load reads movieFileSec to space its captures.
		/// </summary>
		public static long movieFileSize;
		public static int movieFileSec;

		private const int MAX_IMGS = 8;
		private const string CAPT_PREFIX = "captimg";
		private ImageAttr[] myImageAttr = new ImageAttr[MAX_IMGS];
		/// <summary>
		/// The second each slot was captured at, copied into selImg by button1_Click.
		/// </summary>
		private int[] captSec = new int[MAX_IMGS];
		/// <summary>
		/// Counts the frames actually captured, and button1_Click only looks at slots below it.
		/// </summary>
		private int nImgs = 0;
		private CaptOpParam captParam;
		/// <summary>
		/// Handed to the seek thread through a field, because ThreadStart passes no arguments. It
		/// must be set before the thread starts.
		/// </summary>
		private int seekSec;
		private AxMediaPlayer.AxMediaPlayer axMediaPlayer1;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel pnlImages;

		public CaptImg()
		{
			InitializeComponent();

			// 8枚分の画像枠と「保存」チェックボックス (4列2行)
			for (int i = 0; i < MAX_IMGS; i++) {
				myImageAttr[i] = new ImageAttr();
				myImageAttr[i].pbx = new PictureBox();
				myImageAttr[i].pbx.BorderStyle = BorderStyle.Fixed3D;
				myImageAttr[i].pbx.SizeMode = PictureBoxSizeMode.Zoom;
				// Four columns 168 px apart and rows 152 px apart; i = 5 lands in column 1, row 1
				// at (176, 160). The check box at y 130 sits just below the 120-high picture.
				myImageAttr[i].pbx.Location = new Point(8 + (i % 4) * 168, 8 + (i / 4) * 152);
				myImageAttr[i].pbx.Size = new Size(160, 120);
				myImageAttr[i].cbxLocal = new CheckBox();
				myImageAttr[i].cbxLocal.Text = "保存する";
				myImageAttr[i].cbxLocal.Location = new Point(8 + (i % 4) * 168, 130 + (i / 4) * 152);
				myImageAttr[i].cbxLocal.Size = new Size(160, 20);
				pnlImages.Controls.Add(myImageAttr[i].pbx);
				pnlImages.Controls.Add(myImageAttr[i].cbxLocal);
			}
		}

		private void InitializeComponent()
		{
			this.axMediaPlayer1 = new AxMediaPlayer.AxMediaPlayer();
			this.lblMsg = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.pnlImages = new System.Windows.Forms.Panel();
			this.axMediaPlayer1.BeginInit();
			this.SuspendLayout();
			// 
			// axMediaPlayer1 (DrawToBitmap で画像を取るので左上に置く)
			// 
			this.axMediaPlayer1.Location = new System.Drawing.Point(0, 0);
			this.axMediaPlayer1.Name = "axMediaPlayer1";
			this.axMediaPlayer1.Size = new System.Drawing.Size(320, 240);
			// 
			// lblMsg
			// 
			this.lblMsg.Location = new System.Drawing.Point(328, 8);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(520, 32);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.LightBlue;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(328, 48);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(144, 32);
			this.button1.Text = "保存して閉じる";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// pnlImages
			// 
			this.pnlImages.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.pnlImages.AutoScroll = true;
			this.pnlImages.Location = new System.Drawing.Point(0, 248);
			this.pnlImages.Name = "pnlImages";
			this.pnlImages.Size = new System.Drawing.Size(864, 488);
			// 
			// CaptImg
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new System.Drawing.Size(864, 736);
			this.Controls.Add(this.axMediaPlayer1);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.pnlImages);
			this.Name = "CaptImg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "キャプチャ画像の選択";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CaptImg_Closing);
			this.Load += new System.EventHandler(this.CaptImg_Load);
			this.axMediaPlayer1.EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 前回のキャプチャで作った画像ファイルを消す。
		/// </summary>
		public void deleteImgs()
		{
			// Clears leftovers from the working folder, the same folder CaptImg_Load writes to.
			foreach (string f in Directory.GetFiles(".", CAPT_PREFIX + "*.jpg")) {
				File.Delete(f);
			}
		}

		/// <summary>
		/// 動画を開いてサイズと長さを求める。開けない、または長さがない場合は false。
		/// </summary>
		public bool CaptImgPreLoad()
		{
			// If any step throws, duration stays 0, so a failure to open takes the false path.
			double duration = 0;
			try {
				axMediaPlayer1.FileName = movieFile;
				duration = axMediaPlayer1.Duration;
				movieFileSize = new FileInfo(movieFile).Length;
			}
			catch (Exception e) {
				Console.WriteLine(e.Message);
			}
			if (duration <= 0) {
				startFrm.StatusPrint(2, "動画ファイルを開けません：" + Path.GetFileName(movieFile));
				return false;
			}
			// Truncates the seconds, so 59.9 becomes 59.
			movieFileSec = (int)duration;
			return true;
		}

		/// <summary>
		/// 動画を等分した各区間の中ほどで最大8枚キャプチャし、それぞれ別名の画像ファイルに保存する。
		/// 1枚ごとに config.captTimeout (ミリ秒) まで待ち、超えたらそこで打ち切る。
		/// </summary>
		public void CaptImg_Load(object sender, System.EventArgs e)
		{
			this.Bounds = startFrm.GetCaptImgRect();
			lblMsg.Text = msgFromOrigin;

			captParam = new CaptOpParam();
			captParam.autoResetEv = new AutoResetEvent(false);
			captParam.movieFile = movieFile;
			captParam.tout = config.captTimeout;
			captParam.myImageAttr = myImageAttr;
			captParam.startFrm = startFrm;
			captParam.isFirst = true;
			// Limits the count to 1..8; a 3-second movie gives 3 captures, and a 0.5-second one
			// (movieFileSec 0) still gives one capture at second 0.
			captParam.sum = Math.Max(1, Math.Min(MAX_IMGS, movieFileSec));
			captParam.result = 0;

			for (nImgs = 0; nImgs < captParam.sum; nImgs++) {
				// Takes the middle of each of sum equal intervals with integer division; with 100
				// s and 8 captures, slot 0 is 100*1/16 = 6 and slot 7 is 100*15/16 = 93.
				captSec[nImgs] = movieFileSec * (2 * nImgs + 1) / (2 * captParam.sum);
				// 頭出し (フレームのデコード) は別スレッドで行い、タイムアウトを監視する
				seekSec = captSec[nImgs];
				Thread th = new Thread(new ThreadStart(seek));
				th.IsBackground = true;
				th.Start();
				// On a timeout or a failed seek the loop stops, but the frames already taken are
				// kept and shown.
				if (!captParam.autoResetEv.WaitOne(captParam.tout, false) || captParam.result < 0) {
					startFrm.StatusPrint(1, "キャプチャできませんでした(" + seekSec + "秒)：" + Path.GetFileName(movieFile));
					break;
				}
				captParam.isFirst = false;

				// Renders the player control at its own size. The bitmap stays alive as the
				// picture box image.
				Bitmap bmp = new Bitmap(axMediaPlayer1.Width, axMediaPlayer1.Height);
				axMediaPlayer1.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
				// Gives names such as captimg03.jpg, relative to the working folder.
				myImageAttr[nImgs].fn = CAPT_PREFIX + nImgs.ToString("D2") + ".jpg";
				bmp.Save(myImageAttr[nImgs].fn, ImageFormat.Jpeg);
				myImageAttr[nImgs].pbx.Image = bmp;
				myImageAttr[nImgs].cbxLocal.Checked = true;
			}
			// result ends up holding the number of frames captured.
			captParam.result = nImgs;
			// Hides the unused slots so that only captured frames can be picked.
			for (int i = nImgs; i < MAX_IMGS; i++) {
				myImageAttr[i].pbx.Visible = false;
				myImageAttr[i].cbxLocal.Visible = false;
			}
		}

		/// <summary>
		/// Runs on the worker thread. It sets the event whether or not the seek throws, so the
		/// waiting loop wakes at once instead of timing out, and it reads the failure from result.
		/// </summary>
		private void seek()
		{
			try {
				axMediaPlayer1.CurrentPosition = seekSec;
			}
			catch (Exception e) {
				Console.WriteLine(e.Message);
				captParam.result = -1;
			}
			captParam.autoResetEv.Set();
		}

		/// <summary>
		/// 「保存して閉じる」: チェックされた画像を selImg に入れて OK で閉じる。
		/// </summary>
		public void button1_Click(object sender, System.EventArgs e)
		{
			// The first pass counts the checked boxes so that selImg can be made exactly that
			// size.
			int n = 0;
			for (int i = 0; i < nImgs; i++) {
				if (myImageAttr[i].cbxLocal.Checked) n++;
			}
			// With nothing checked the window stays open and selImg is left as it was.
			if (n == 0) {
				lblMsg.Text = "保存する画像を1枚以上選んでください。";
				return;
			}
			selImg = new RegImgAttr[n];
			n = 0;
			for (int i = 0; i < nImgs; i++) {
				if (myImageAttr[i].cbxLocal.Checked) {
					selImg[n] = new RegImgAttr();
					selImg[n].pos = i;
					selImg[n].org = myImageAttr[i].fn;
					selImg[n].sec = captSec[i];
					n++;
				}
			}
			// Setting DialogResult closes the window when it is shown modally.
			DialogResult = DialogResult.OK;
		}

		private void CaptImg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saves the bounds so that the next CaptImg_Load can restore them through
			// GetCaptImgRect.
			startFrm.SetCaptImgRect(this.Left, this.Top, this.Width, this.Height);
		}
	}
}
