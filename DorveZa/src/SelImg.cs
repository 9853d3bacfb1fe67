/*
 * Shows up to eight captured frames of one video clip, four at a time, and files them with a
 * rating and comment in an album folder. The caller fills the public fields (selImg, albumFolder,
 * movieFile, fileBody, size, length, startFrm) before the form loads. The load handler then copies
 * each frame's path, position and time into stordImgAttr and shows them. That array is the state
 * that paging, layout, saving and cleanup all share: a slot is on screen only while its pbx is
 * set. Saving copies the frames beside an XML description file, and dropping a folder on the
 * folder box moves the clip there.
 */
namespace DorveZa
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;

	public class SelImg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Eight slots, one per possible frame; fn, pos and sec come from selImg, dest is set on
		/// save, and pbx points at one of the four picture boxes only for the page on screen.
		/// </summary>
		private StoredImageAttr[] stordImgAttr;
		private string msg1to4;
		private string msg5to8;
		private const int STS_GOOD = 1;
		private const int STS_ERROR = 2;
		/// <summary>
		/// Static, so the publication warning in btnSave_Click appears at most once per application
		/// run, across all instances of the dialog.
		/// </summary>
		private static bool isFirstChkUpload = true;
		/// <summary>
		/// Stays -1 when the dialog ends through saving; becomes 1 when the user asks to reselect
		/// frames.
		/// </summary>
		public  int cmdType = -1;
		public RegImgAttr[] selImg;
		public string albumFolder;
		public Start startFrm;
		public string movieFile;
		public string fileBody; // file name body.
		public long movieFileSize;
		public int movieFileSec;
		public bool isRegisted;
		public visibleMode netCtrl;
		private System.Windows.Forms.Button btnSelectImg;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.Panel pnlComment;
		private System.Windows.Forms.TextBox tbComment;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnOthers;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Panel pnlImages;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListBox lbLevel;
		private System.Windows.Forms.Label lblMovieAttr;
		private System.Windows.Forms.Label lblcaptFolder;
		private System.Windows.Forms.TextBox tbFolder;
		private System.Windows.Forms.Label lblMovFolder;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.Label lblLevel;

		public SelImg()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			
			// Slots 0 to 3 start bound to the picture boxes, so the first page shows frames 1 to
			// 4; slots 4 to 7 stay hidden until btnOthers swaps them in.
			stordImgAttr = new StoredImageAttr[8];
			stordImgAttr[0] = new StoredImageAttr();
			stordImgAttr[0].pbx  = pictureBox1;
			
			stordImgAttr[1] = new StoredImageAttr();
			stordImgAttr[1].pbx  = pictureBox2;
			
			stordImgAttr[2] = new StoredImageAttr();
			stordImgAttr[2].pbx  = pictureBox3;
			
			stordImgAttr[3] = new StoredImageAttr();
			stordImgAttr[3].pbx  = pictureBox4;
			
			stordImgAttr[4] = new StoredImageAttr();
			stordImgAttr[4].pbx  = null;
			
			stordImgAttr[5] = new StoredImageAttr();
			stordImgAttr[5].pbx  = null;
			
			stordImgAttr[6] = new StoredImageAttr();
			stordImgAttr[6].pbx  = null;

			stordImgAttr[7] = new StoredImageAttr();
			stordImgAttr[7].pbx  = null;
			
			// Item index is the rating level: index 0 is the blank entry, and indexes 1 to 5 add
			// one mark each. The index is saved and restored as FileEval.level.
			if (RM.l.GetString("LANG") == "JP") {
				lbLevel.Items.AddRange(new object[]{
														"",
														"★",
														"★★",
														"★★★",
														"★★★★",
														"★★★★★" });
			} else {
				lbLevel.Items.AddRange(new object[]{
														"",
														"++",
														"++++",
														"++++++",
														"++++++++",
														"++++++++++" });
			}
			
			msg1to4 = RM.l.GetString("SI_MSG1TO4_TEXT");
			msg5to8 = RM.l.GetString("SI_MSG5TO8_TEXT");
			btnSelectImg.Text	= RM.l.GetString("SI_BTNSELECTIMG_TEXT");
			lblMovFolder.Text	= RM.l.GetString("SI_LBLMOVFOLDER_TEXT");
			lblcaptFolder.Text	= RM.l.GetString("SI_LBLCAPTFOLDER_TEXT");
			lblLevel.Text		= RM.l.GetString("SI_LBLLEVEL_TEXT");
			lblComment.Text		= RM.l.GetString("SI_LBLCOMMENT_TEXT");
			// Starts with the "frames 5 to 8" caption. arrangeControl and btnOthers_Click compare
			// this text with msg1to4 and msg5to8 to tell which page is showing.
			btnOthers.Text		= RM.l.GetString("SI_MSG5TO8_TEXT");
			btnSave.Text		= RM.l.GetString("SI_BTNSAVE_TEXT");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Disposes every shown image before disposing the form, so the frame files opened with
		/// Image.FromFile are no longer held open.
		/// </summary>
		public void Close()
		{
			for (int i = 0; i < stordImgAttr.Length; i++) {
				if (stordImgAttr[i].pbx != null) {
					if (stordImgAttr[i].pbx.Image != null) {
						stordImgAttr[i].pbx.Image.Dispose();
						stordImgAttr[i].pbx.Image=null;
					}
				}
			}
			Dispose();
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSelectImg = new System.Windows.Forms.Button();
			this.lblMsg = new System.Windows.Forms.Label();
			this.pnlComment = new System.Windows.Forms.Panel();
			this.tbFolder = new System.Windows.Forms.TextBox();
			this.lblMovFolder = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.lblMovieAttr = new System.Windows.Forms.Label();
			this.lblFolder = new System.Windows.Forms.Label();
			this.lblcaptFolder = new System.Windows.Forms.Label();
			this.btnOthers = new System.Windows.Forms.Button();
			this.lblLevel = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.tbComment = new System.Windows.Forms.TextBox();
			this.lbLevel = new System.Windows.Forms.ListBox();
			this.pnlImages = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pnlComment.SuspendLayout();
			this.pnlImages.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSelectImg
			// 
			this.btnSelectImg.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnSelectImg.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnSelectImg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSelectImg.Location = new System.Drawing.Point(568, 0);
			this.btnSelectImg.Name = "btnSelectImg";
			this.btnSelectImg.Size = new System.Drawing.Size(160, 32);
			this.btnSelectImg.TabIndex = 100;
			this.btnSelectImg.Text = "キャプチャ画像の再選択";
			this.btnSelectImg.Click += new System.EventHandler(this.btnSelectImg_Click);
			// 
			// lblMsg
			// 
			this.lblMsg.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMsg.Location = new System.Drawing.Point(16, 8);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(524, 16);
			this.lblMsg.TabIndex = 101;
			// 
			// pnlComment
			// 
			this.pnlComment.Controls.Add(this.tbFolder);
			this.pnlComment.Controls.Add(this.lblMovFolder);
			this.pnlComment.Controls.Add(this.lblComment);
			this.pnlComment.Controls.Add(this.lblMovieAttr);
			this.pnlComment.Controls.Add(this.lblFolder);
			this.pnlComment.Controls.Add(this.lblcaptFolder);
			this.pnlComment.Controls.Add(this.btnOthers);
			this.pnlComment.Controls.Add(this.lblLevel);
			this.pnlComment.Controls.Add(this.btnSave);
			this.pnlComment.Controls.Add(this.tbComment);
			this.pnlComment.Controls.Add(this.lbLevel);
			this.pnlComment.Location = new System.Drawing.Point(0, 32);
			this.pnlComment.Name = "pnlComment";
			this.pnlComment.Size = new System.Drawing.Size(736, 160);
			this.pnlComment.TabIndex = 99;
			// 
			// tbFolder
			// 
			this.tbFolder.AllowDrop = true;
			this.tbFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tbFolder.BackColor = System.Drawing.Color.FromArgb(((System.Byte)192), ((System.Byte)192), ((System.Byte)255));
			this.tbFolder.Location = new System.Drawing.Point(176, 16);
			this.tbFolder.MaxLength = 256;
			this.tbFolder.Name = "tbFolder";
			this.tbFolder.ReadOnly = true;
			this.tbFolder.Size = new System.Drawing.Size(552, 19);
			this.tbFolder.TabIndex = 111;
			this.tbFolder.Text = "";
			this.tbFolder.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbFolder_DragEnter);
			this.tbFolder.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbFolder_DragDrop);
			// 
			// lblMovFolder
			// 
			this.lblMovFolder.Location = new System.Drawing.Point(8, 16);
			this.lblMovFolder.Name = "lblMovFolder";
			this.lblMovFolder.Size = new System.Drawing.Size(152, 16);
			this.lblMovFolder.TabIndex = 108;
			this.lblMovFolder.Text = "動画フォルダ(D&&Dで移動可)：";
			this.lblMovFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblComment
			// 
			this.lblComment.Location = new System.Drawing.Point(88, 64);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(112, 16);
			this.lblComment.TabIndex = 107;
			this.lblComment.Text = "コメント";
			this.lblComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMovieAttr
			// 
			this.lblMovieAttr.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMovieAttr.Location = new System.Drawing.Point(16, 0);
			this.lblMovieAttr.Name = "lblMovieAttr";
			this.lblMovieAttr.Size = new System.Drawing.Size(712, 16);
			this.lblMovieAttr.TabIndex = 106;
			this.lblMovieAttr.Text = "ファイル情報";
			this.lblMovieAttr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFolder
			// 
			this.lblFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblFolder.Location = new System.Drawing.Point(152, 48);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new System.Drawing.Size(576, 16);
			this.lblFolder.TabIndex = 105;
			this.lblFolder.Text = "lblFolder";
			// 
			// lblcaptFolder
			// 
			this.lblcaptFolder.Location = new System.Drawing.Point(8, 48);
			this.lblcaptFolder.Name = "lblcaptFolder";
			this.lblcaptFolder.Size = new System.Drawing.Size(144, 16);
			this.lblcaptFolder.TabIndex = 104;
			this.lblcaptFolder.Text = "キャプチャ画像保存フォルダ：";
			this.lblcaptFolder.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnOthers
			// 
			this.btnOthers.Location = new System.Drawing.Point(88, 120);
			this.btnOthers.Name = "btnOthers";
			this.btnOthers.Size = new System.Drawing.Size(144, 32);
			this.btnOthers.TabIndex = 103;
			this.btnOthers.Text = "５枚目以降の画像";
			this.btnOthers.Click += new System.EventHandler(this.btnOthers_Click);
			// 
			// lblLevel
			// 
			this.lblLevel.Location = new System.Drawing.Point(8, 64);
			this.lblLevel.Name = "lblLevel";
			this.lblLevel.Size = new System.Drawing.Size(64, 16);
			this.lblLevel.TabIndex = 62;
			this.lblLevel.Text = "評価レベル";
			this.lblLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSave
			// 
			this.btnSave.BackColor = System.Drawing.Color.LightBlue;
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.Location = new System.Drawing.Point(240, 120);
			this.btnSave.Name = "btnSave";
			this.btnSave.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnSave.Size = new System.Drawing.Size(144, 32);
			this.btnSave.TabIndex = 58;
			this.btnSave.Text = "ローカル保存する";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// tbComment
			// 
			this.tbComment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tbComment.Location = new System.Drawing.Point(88, 80);
			this.tbComment.MaxLength = 256;
			this.tbComment.Name = "tbComment";
			this.tbComment.Size = new System.Drawing.Size(640, 19);
			this.tbComment.TabIndex = 57;
			this.tbComment.Text = "";
			// 
			// lbLevel
			// 
			this.lbLevel.ItemHeight = 12;
			this.lbLevel.Location = new System.Drawing.Point(8, 80);
			this.lbLevel.Name = "lbLevel";
			this.lbLevel.Size = new System.Drawing.Size(72, 76);
			this.lbLevel.TabIndex = 52;
			// 
			// pnlImages
			// 
			this.pnlImages.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlImages.AutoScroll = true;
			this.pnlImages.Controls.Add(this.pictureBox2);
			this.pnlImages.Controls.Add(this.pictureBox1);
			this.pnlImages.Controls.Add(this.pictureBox4);
			this.pnlImages.Controls.Add(this.pictureBox3);
			this.pnlImages.Location = new System.Drawing.Point(0, 192);
			this.pnlImages.Name = "pnlImages";
			this.pnlImages.Size = new System.Drawing.Size(736, 488);
			this.pnlImages.TabIndex = 102;
			this.pnlImages.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlImages_Paint);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox2.Location = new System.Drawing.Point(120, 16);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(96, 64);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 100;
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Location = new System.Drawing.Point(16, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(96, 64);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 99;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox4
			// 
			this.pictureBox4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox4.Location = new System.Drawing.Point(120, 88);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(96, 64);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox4.TabIndex = 102;
			this.pictureBox4.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox3.Location = new System.Drawing.Point(16, 88);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(96, 64);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox3.TabIndex = 101;
			this.pictureBox3.TabStop = false;
			// 
			// SelImg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(736, 717);
			this.Controls.Add(this.pnlImages);
			this.Controls.Add(this.btnSelectImg);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.pnlComment);
			this.Name = "SelImg";
			this.Text = "SelImg";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SelImg_Closing);
			this.Load += new System.EventHandler(this.SelImg_Load);
			this.pnlComment.ResumeLayout(false);
			this.pnlImages.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lays the four visible boxes out as a 2 by 2 grid, sized by the first visible frame. For
		/// example, 160x120 frames put the boxes at (2,0), (164,0), (2,122) and (164,122).
		/// </summary>
		private void arrangeControl()
		{
			int nColumn = 2; // columns of the sample image grid
			int nRaw    = 2; // raws of ......
			int thumbH  = 2; // horazontal space between thumbnails
			int thumbV  = 2; // vertical space between thumbnails
			int poY     = 0; // the top of the thumnail area.
			int poX     = 2; // the left of the thumnail area.
			int startNo = 0;
			
			// When the button offers frames 1 to 4, the second page is showing, so slots 4 to 7
			// hold the picture boxes.
			if (btnOthers.Text == msg1to4) {
				startNo = 4;
			} else {
				startNo = 0;
			}
			int row = 0;
			int col = 0;
			int xs = stordImgAttr[startNo].pbx.Image.Width;
			int ys = stordImgAttr[startNo].pbx.Image.Height;

			for (row = 0; row < nRaw; row++) {
				for (col = 0; col < nColumn; col++) {
					int x = poX + col * (xs + thumbH);
					int y = poY + row * (ys + thumbV);
					stordImgAttr[row * nColumn + col + startNo].pbx.Location = new Point(x, y);
				}
			}
		}
		
		public void SelImg_Load(object sender, System.EventArgs e)
		{
			lblFolder.Text = albumFolder;
			// Splits the clip length for display; 125 seconds gives 2 minutes 5 seconds.
			int minute = (movieFileSec / 60);
			int second = (movieFileSec % 60);
			// The "N2" format adds group separators and two decimals in any culture, and the cut
			// drops the last three characters. In an English culture 1234567 becomes
			// "1,234,567.00" and then "1,234,567".
			String size = movieFileSize.ToString("N2");
			size = size.Substring(0, size.Length - 3);

			if (RM.l.GetString("LANG") == "JP") {
				lblMovieAttr.Text = Path.GetFileName(movieFile) + ", (" + size + "バイト, " + minute.ToString() + "分" + second.ToString() + "秒)";
			} else {
				lblMovieAttr.Text = Path.GetFileName(movieFile) + ", (" + size + "bytes, " + minute.ToString() + "min" + second.ToString() + "sec)";
			}

			// Every selected frame gets its slot data, but only slots that have a picture box load
			// an image. This assumes selImg holds at most eight entries.
			for (int i = 0; i < selImg.Length; i++) {
				stordImgAttr[i].fn = selImg[i].org;
				stordImgAttr[i].pos = selImg[i].pos;
				stordImgAttr[i].sec = selImg[i].sec;
				if (stordImgAttr[i].pbx != null) {
					stordImgAttr[i].pbx.Image = Image.FromFile(selImg[i].org);
				}
			}
			
			if (selImg.Length > 4) {
				lblMsg.Text = selImg.Length.ToString() + RM.l.GetString("SI_LBLMSG_OVER4");
				btnOthers.Enabled = true;
			} else {
				lblMsg.Text = selImg.Length.ToString() + RM.l.GetString("SI_LBLMSG_UNDER4");
				btnOthers.Enabled = false;
			}

			arrangeControl();
			tbFolder.Text = Path.GetDirectoryName(movieFile);
			this.Location = startFrm.GetSelImgLocation();
			// Esc acts like the reselect button, which also closes the dialog with OK and sets
			// cmdType to 1.
			this.CancelButton = btnSelectImg;

			System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip();
			toolTip1.ShowAlways = true;
			toolTip1.AutoPopDelay = 30000;
			toolTip1.SetToolTip(this.tbFolder,   RM.l.GetString("SI_TT_TBFOLDER"));
			toolTip1.SetToolTip(this.tbComment,  RM.l.GetString("TT_TBCOMMENT"));
			toolTip1.SetToolTip(this.lbLevel,    RM.l.GetString("TT_CBLEVEL"));

			// 既に登録済の場合の情報取得
			String filetitle = albumFolder + Path.DirectorySeparatorChar + fileBody + ".xml";
			if (File.Exists(filetitle)) {
				FileEval fei = FileEval.ReadFileEval(filetitle);
				if (fei != null) {
					lbLevel.SelectedIndex = fei.level;
					tbComment.Text		  = fei.comment;
				}
			}
		}

		private void btnSelectImg_Click(object sender, System.EventArgs e)
		{
			cmdType = 1;
		}

		private void btnOthers_Click(object sender, System.EventArgs e)
		{
			// Releases the current page's images before the slots are rebound, so their files are
			// not left open.
			for (int i = 0; i < stordImgAttr.Length; i++) {
				if (stordImgAttr[i].pbx != null) {
					if (stordImgAttr[i].pbx.Image != null) {
						stordImgAttr[i].pbx.Image.Dispose();
						stordImgAttr[i].pbx.Image=null;
					}
				}
			}

			if (btnOthers.Text == msg1to4) {
				btnOthers.Text = msg5to8;
				stordImgAttr[0].pbx  = pictureBox1;
				stordImgAttr[1].pbx  = pictureBox2;
				stordImgAttr[2].pbx  = pictureBox3;
				stordImgAttr[3].pbx  = pictureBox4;
				stordImgAttr[4].pbx  = null;
				stordImgAttr[5].pbx  = null;
				stordImgAttr[6].pbx  = null;
				stordImgAttr[7].pbx  = null;
			} else {
				btnOthers.Text = msg1to4;
				stordImgAttr[0].pbx  = null;
				stordImgAttr[1].pbx  = null;
				stordImgAttr[2].pbx  = null;
				stordImgAttr[3].pbx  = null;
				stordImgAttr[4].pbx  = pictureBox1;
				stordImgAttr[5].pbx  = pictureBox2;
				stordImgAttr[6].pbx  = pictureBox3;
				stordImgAttr[7].pbx  = pictureBox4;
			}

			// Loads images only for slots that now have a box and a frame. Boxes past the last
			// frame are cleared, so a clip with 6 frames shows two empty places on the second
			// page.
			for (int i = 0; i < stordImgAttr.Length; i++) {
				if (i < selImg.Length) {
					if (stordImgAttr[i].pbx != null) {
						if (selImg[i].org != null) {
							stordImgAttr[i].pbx.Image = Image.FromFile(selImg[i].org);
						}
					}
				} else {
					if (stordImgAttr[i].pbx != null) {
						stordImgAttr[i].pbx.Image = null;
					}
				}
				if (stordImgAttr[i].pbx != null) {
					stordImgAttr[i].pbx.Invalidate();
				}
			}
			arrangeControl();
		}
		
		public void btnSave_Click(object sender, System.EventArgs e)
		{
			// Creates the album folder if needed, so the copies and the XML file below have a
			// place to go.
			Directory.CreateDirectory(albumFolder);
			FileEval fev = new FileEval();
			fev.movieFile = movieFile;

			// キャプチャ画像を格納する前に、リスト情報を構築
			// キャプチャ画像のファイル名用captionNoを求める
			int captionNo = 0;
			// Frames are numbered in the order they are copied, in two digits: with fileBody
			// "clip", three frames become clip00.jpg, clip01.jpg and clip02.jpg. Any old file of
			// that name is replaced.
			for (int i = 0; i < stordImgAttr.Length; i++) {
				if (stordImgAttr[i].fn != null) {
					// キャプチャ画像をコピーする
					String no = captionNo.ToString("D2");
					stordImgAttr[i].dest = albumFolder + Path.DirectorySeparatorChar + fileBody+no + ".jpg";
					fev.img[i].pos = stordImgAttr[i].pos;
					fev.img[i].sec = stordImgAttr[i].sec;
					if (File.Exists(stordImgAttr[i].dest)) {
						File.Delete(stordImgAttr[i].dest);
					}
					File.Copy(stordImgAttr[i].fn,stordImgAttr[i].dest,true);
					captionNo++;
				}
			}
			fev.nImgs	  = captionNo;
			fev.movieFileSize = movieFileSize;
			fev.movieFileSec  = movieFileSec;
			fev.level	  = lbLevel.SelectedIndex;
			fev.comment   = tbComment.Text;

			// Hashes the clip through Compare and stores the hash in the description.
			Compare cmp = new Compare(startFrm);
			fev.hash = cmp.getHash(movieFile);

			// A clip not yet registered is marked for upload, and in Normal network mode the first
			// such save shows a warning.
			if (!isRegisted) {
				fev.upload = true;
				if (isFirstChkUpload) {
					isFirstChkUpload = false;
					if (netCtrl == visibleMode.Normal) {
						MessageBox.Show("このファイルはネット公開されます。公開中止には、『公開』チェックボックスをオフにしてください。なお、ファイル公開はあなたの責任のもので行ってください。サーバはあなたの公開ファイルやその付帯情報は一切管理していません。P2Pメンバーは、あなたのPCから直接ファイル、サムネイルをダウンロードします。（このメッセージはアプリ終了まで再度出ません）", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}

			String filetitle = albumFolder + Path.DirectorySeparatorChar + fileBody + ".xml";
			// If the description cannot be written, the frame copies just made are deleted again
			// and the dialog stays open, with no success message and no OK result.
			if (!FileEval.WriteFileEval(filetitle, fev)) {
				// 失敗したら、ファイルを削除する
				for (int i = 0; i < stordImgAttr.Length; i++) {
					if (stordImgAttr[i].fn != null) {
						File.Delete(stordImgAttr[i].dest);
					}
				}
				return;
			}
			
			startFrm.StatusPrint(0, Path.GetFileName(movieFile) + RM.l.GetString("SI_SM_REGALBUM"));
			// Setting DialogResult closes the modal dialog and leaves cmdType at -1.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Repainting the panel also invalidates each visible picture box, so the boxes redraw
		/// together with it.
		/// </summary>
		private void pnlImages_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			for (int i = 0; i < stordImgAttr.Length; i++) {
				if (stordImgAttr[i].pbx != null) {
					stordImgAttr[i].pbx.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Saves the window position so that the next SelImg_Load can open the dialog in the same
		/// place.
		/// </summary>
		private void SelImg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			startFrm.SetSelImgLocation(this.Left, this.Top);
		}

		/// <summary>
		/// Accepts a single folder that differs from the clip's current folder. It moves the clip
		/// file there and recomputes albumFolder from the new path. Each rejected case reports an
		/// error and leaves the clip where it was.
		/// </summary>
		private void tbFolder_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			OnDragDrop(e);
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				string [] drags = (string[])e.Data.GetData(DataFormats.FileDrop);
				string s = drags[0];
				if (drags.Length > 1) {
					startFrm.StatusPrint(STS_ERROR, RM.l.GetString("SI_SM_ERR_MULTI"));
					return;
				}
				if (!Directory.Exists(s)) {
					startFrm.StatusPrint(STS_ERROR, RM.l.GetString("SI_SM_ERR_FILE"));
					return;
				}
				// This is a plain string comparison, so the same folder written differently
				// (another case, or a trailing backslash) is not treated as the same folder.
				if (s == tbFolder.Text) {
					startFrm.StatusPrint(STS_ERROR, RM.l.GetString("SI_SM_SAME_FILE"));
					return;
				}

				try {
					string dstmv = s + Path.DirectorySeparatorChar + Path.GetFileName(movieFile);
					File.Move(movieFile, dstmv);
					tbFolder.Text = s;
					// movieFile and albumFolder are updated only after File.Move succeeds, so a
					// later save files the clip under its new place.
					movieFile = dstmv;
					albumFolder = A_MV_ALBUM.getAlbumFolder(dstmv);
					lblFolder.Text = albumFolder;
					startFrm.StatusPrint(STS_GOOD, "\"" + s + RM.l.GetString("SI_SM_MOVE_FILE"));
				}
				catch(Exception err) {
					System.Windows.Forms.MessageBox.Show(err.ToString() + RM.l.GetString("SI_SM_ERR_MOVE"), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Allowing Copy and Move when files are dragged is what lets the DragDrop handler above
		/// run; other kinds of data are refused.
		/// </summary>
		private void tbFolder_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			//ドラッグされているデータがFileDropならば、コピー効果を指定する
			//（コピーのカーソルになる）
			OnDragEnter(e);
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
				e.Effect = DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move;
			}
		}
	}
	
}
