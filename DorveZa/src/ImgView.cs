/*
 * Steps through every still captured from every video listed in dvMerge as one flat sequence
 * driven by the trackbar. ImgView_Load builds imgList from dvMerge, and showImageAndAttr then
 * loads the image at the trackbar position. It refreshes rating, name, folder, size, length,
 * comment and link state only when that image belongs to a different video from the last one
 * shown. Edits to rating or comment are written straight back to the video's FileEval and its xml
 * file, and didChanged is set. startFrm and dvMerge must be assigned before the form loads,
 * because Load reads them and also restores the window's location and size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml.Serialization;

namespace DorveZa
{
	/// <summary>
	/// ImgAttr の概要の説明です。
	/// </summary>
	public class ImgAttr
	{
		/// <summary>
		/// imgPath is the capture's jpg, listPos is the row index in dvMerge that owns it, and
		/// captPos is the capture's index within that video.
		/// </summary>
		public String imgPath;
		public int listPos; // 0 ～
		public int captPos; // 0 ～
		public ImgAttr(){
		}
	}
	public class ImgView : System.Windows.Forms.Form
	{
		public Start startFrm;
		public bool isSeparateWmp;
		public DataView dvMerge; // ImageFolderData.FileEvalMerge.ToDataView() による
		/// <summary>
		/// One entry per capture, ordered by dvMerge row and then by capture; entry i is shown when
		/// tbChange.Value is i+1.
		/// </summary>
		private ImgAttr[] imgList;
		public bool didChanged = false;

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox pbxImg;
		private System.Windows.Forms.TrackBar tbChange;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.LinkLabel lnkMovieFile;
		private System.Windows.Forms.ComboBox cbLevel;
		private System.Windows.Forms.TextBox tbComment;
		private System.Windows.Forms.Label lblAttr;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ProgressBar pbCapt;
		private System.Windows.Forms.Label lblOrder;

		private int nImgs = 0;
		/// <summary>
		/// Starts at -1 so the first showImageAndAttr always fills in the per-video fields.
		/// </summary>
		private int curListPos = -1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ImgView()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// タイトル文字列の再設定
			Text = RM.l.GetString("IV_FORM_TEXT");

			// マウスホイールでページめくりできるようにする
			tbChange.MouseWheel += new MouseEventHandler(tbChange_MouseWheel);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.pbxImg = new System.Windows.Forms.PictureBox();
			this.tbChange = new System.Windows.Forms.TrackBar();
			this.lblFolder = new System.Windows.Forms.Label();
			this.lnkMovieFile = new System.Windows.Forms.LinkLabel();
			this.cbLevel = new System.Windows.Forms.ComboBox();
			this.tbComment = new System.Windows.Forms.TextBox();
			this.lblAttr = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.pbCapt = new System.Windows.Forms.ProgressBar();
			this.lblOrder = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.tbChange)).BeginInit();
			this.SuspendLayout();
			// 
			// pbxImg
			// 
			this.pbxImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pbxImg.Location = new System.Drawing.Point(8, 8);
			this.pbxImg.Name = "pbxImg";
			this.pbxImg.Size = new System.Drawing.Size(480, 344);
			this.pbxImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbxImg.TabIndex = 1;
			this.pbxImg.TabStop = false;
			// 
			// tbChange
			// 
			this.tbChange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbChange.Location = new System.Drawing.Point(0, 432);
			this.tbChange.Name = "tbChange";
			this.tbChange.Size = new System.Drawing.Size(672, 42);
			this.tbChange.TabIndex = 2;
			this.tbChange.Scroll += new System.EventHandler(this.tbChange_Scroll);
			// 
			// lblFolder
			// 
			this.lblFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblFolder.Location = new System.Drawing.Point(136, 392);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new System.Drawing.Size(536, 16);
			this.lblFolder.TabIndex = 77;
			this.lblFolder.Text = "lblFolder";
			// 
			// lnkMovieFile
			// 
			this.lnkMovieFile.AllowDrop = true;
			this.lnkMovieFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lnkMovieFile.BackColor = System.Drawing.SystemColors.Control;
			this.lnkMovieFile.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lnkMovieFile.Location = new System.Drawing.Point(112, 376);
			this.lnkMovieFile.Name = "lnkMovieFile";
			this.lnkMovieFile.Size = new System.Drawing.Size(560, 16);
			this.lnkMovieFile.TabIndex = 76;
			this.lnkMovieFile.TabStop = true;
			this.lnkMovieFile.Text = "lnkMovieFile";
			this.lnkMovieFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMovieFile_LinkClicked);
			// 
			// cbLevel
			// 
			this.cbLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbLevel.Items.AddRange(new object[] {
														 "",
														 "★",
														 "★★",
														 "★★★",
														 "★★★★",
														 "★★★★★"});
			this.cbLevel.Location = new System.Drawing.Point(8, 376);
			this.cbLevel.Name = "cbLevel";
			this.cbLevel.Size = new System.Drawing.Size(96, 20);
			this.cbLevel.TabIndex = 75;
			this.cbLevel.SelectedIndexChanged += new System.EventHandler(this.cbLevel_SelectedIndexChanged);
			// 
			// tbComment
			// 
			this.tbComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbComment.Location = new System.Drawing.Point(208, 408);
			this.tbComment.MaxLength = 256;
			this.tbComment.Name = "tbComment";
			this.tbComment.Size = new System.Drawing.Size(464, 19);
			this.tbComment.TabIndex = 74;
			this.tbComment.Text = "";
			this.tbComment.TextChanged += new System.EventHandler(this.tbComment_TextChanged);
			this.tbComment.MouseLeave += new System.EventHandler(this.tbComment_MouseLeave);
			// 
			// lblAttr
			// 
			this.lblAttr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblAttr.Location = new System.Drawing.Point(8, 408);
			this.lblAttr.Name = "lblAttr";
			this.lblAttr.Size = new System.Drawing.Size(200, 16);
			this.lblAttr.TabIndex = 73;
			this.lblAttr.Text = "lblAttr";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(656, 360);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(24, 40);
			this.btnClose.TabIndex = 78;
			this.btnClose.Text = "X";
			// 
			// pbCapt
			// 
			this.pbCapt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pbCapt.Location = new System.Drawing.Point(112, 356);
			this.pbCapt.Maximum = 8;
			this.pbCapt.Minimum = 1;
			this.pbCapt.Name = "pbCapt";
			this.pbCapt.Size = new System.Drawing.Size(528, 16);
			this.pbCapt.Step = 1;
			this.pbCapt.TabIndex = 79;
			this.pbCapt.Value = 1;
			// 
			// lblOrder
			// 
			this.lblOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblOrder.Location = new System.Drawing.Point(8, 356);
			this.lblOrder.Name = "lblOrder";
			this.lblOrder.Size = new System.Drawing.Size(96, 16);
			this.lblOrder.TabIndex = 80;
			this.lblOrder.Text = "lblOrder";
			// 
			// ImgView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(680, 477);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblOrder,
																		  this.pbCapt,
																		  this.btnClose,
																		  this.lblFolder,
																		  this.lnkMovieFile,
																		  this.cbLevel,
																		  this.tbComment,
																		  this.lblAttr,
																		  this.tbChange,
																		  this.pbxImg});
			this.Name = "ImgView";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "ImgView";
			this.Resize += new System.EventHandler(this.ImgView_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ImgView_Closing);
			this.Load += new System.EventHandler(this.ImgView_Load);
			((System.ComponentModel.ISupportInitialize)(this.tbChange)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void ImgView_Load(object sender, System.EventArgs e)
		{
			FileEval fe;
			// imgList を、dvMerge を参照しつつ作る
			nImgs = 0;
			// The first pass only totals the captures so imgList can be sized exactly; the second
			// pass fills it.
			for(int j=0; j<dvMerge.Count; j++){
				fe = (FileEval)dvMerge[j]["ColFileEval"];
				nImgs += fe.nImgs;
			}

			imgList = new ImgAttr[nImgs];
			int ct = 0;
			for(int j=0; j<dvMerge.Count; j++){
				fe = (FileEval)dvMerge[j]["ColFileEval"];
				for(int m=0; m<fe.nImgs; m++){
					imgList[ct] = new ImgAttr();
					// D2 pads the index to two digits, so movie "clip.avi" with m=3 maps to
					// "<ColOrgDirName>\clip03.jpg".
					string mm = m.ToString("D2");
					imgList[ct].imgPath = (String)dvMerge[j]["ColOrgDirName"] + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fe.movieFile) + mm + ".jpg";
					imgList[ct].listPos = j;
					imgList[ct].captPos = m;
					ct++;
				}
			}

			// trackbar の準備
			tbChange.Minimum = 1;
			tbChange.Maximum = nImgs;
			tbChange.Value = tbChange.Minimum; // Mono の TrackBar は Minimum で Value を上げない

			// lblOrder の Text
			lblOrder.Text = "1/" + dvMerge.Count;

			// tootip の準備
			toolTip1 = new ToolTip();
			toolTip1.ShowAlways = true;
			toolTip1.AutoPopDelay = 30000; // maximum for ToolTip
			toolTip1.SetToolTip(tbComment, RM.l.GetString("TT_TBCOMMENT"));
			toolTip1.SetToolTip(cbLevel, RM.l.GetString("TT_CBLEVEL"));
			toolTip1.SetToolTip(tbChange, RM.l.GetString("IV_TT_TBCHANGE"));

			// 画像とattr表示
			if(nImgs >= 1) {
				showImageAndAttr();
			}

			// location, size の設定
			this.Location = startFrm.GetImgViewLocation();
			this.Size = startFrm.GetImgViewSize();

			// esc を押すと閉じるように
			this.CancelButton = btnClose;

		}
	
		private void showImageAndAttr(){
			if(nImgs <= 0) {
				return;
			}
			// The handlers are detached while the fields are loaded from fe. Otherwise setting
			// cbLevel would run saveFileEval while tbComment still holds the previous video's
			// comment, and that comment would be written into this video's file.
			cbLevel.SelectedIndexChanged -= new System.EventHandler(this.cbLevel_SelectedIndexChanged);
			tbComment.TextChanged -= new System.EventHandler(this.tbComment_TextChanged);
			try{
				// source image file をロード (前の画像は破棄)
				Image oldImg = pbxImg.Image;
				pbxImg.Image = Image.FromFile(imgList[tbChange.Value-1].imgPath);
				if(oldImg != null) oldImg.Dispose();
				// はみ出し部分が黒く表示されないようにする
				pbxImg.Width = pbxImg.Height * pbxImg.Image.Width / pbxImg.Image.Height;
				pbxImg.Left = (this.Width - pbxImg.Width) / 2;

				FileEval fe = (FileEval)dvMerge[imgList[tbChange.Value-1].listPos]["ColFileEval"];

				// Per-video fields are reloaded only on a change of video, so stepping between
				// captures of the same video leaves the rating and comment controls alone.
				if(curListPos != imgList[tbChange.Value-1].listPos){ // 同じなら何もしない
					curListPos = imgList[tbChange.Value-1].listPos;
					cbLevel.SelectedIndex = fe.level;
					lnkMovieFile.Text = Path.GetFileName(fe.movieFile);
					lblFolder.Text = Path.GetDirectoryName(fe.movieFile);
					// "N2" gives two decimals in any locale, so dropping the last three characters
					// turns 1234567 into "1,234,567.00" and then "1,234,567".
					string sz = fe.movieFileSize.ToString("N2"); // ','区切りで文字列化
					sz = sz.Substring(0, sz.Length-3); // 小数点以下は除く
					if(fe.movieFileSec >= 0){
						// For example, 125 seconds shows as 2 min 5 sec. When movieFileSec is
						// negative, lblAttr keeps whatever text it had.
						int min = fe.movieFileSec / 60;
						int sec = fe.movieFileSec % 60;
						if(RM.l.GetString("LANG") == "JP"){
							lblAttr.Text = sz + "バイト, " + min + "分" + sec + "秒";
						}else{
							lblAttr.Text = sz + "bytes, " + min + "min" + sec + "sec";
						}
					}
					tbComment.Text = fe.comment;

					// A null result means the file was not found. A result equal to movieFile means it
					// was found at its stored path, and any other result is the path it was found at
					// instead, which the tooltip shows.
					string readablePath = startFrm.FileExistWithReplaceString(fe.movieFile);
					if(readablePath == null){ // 動画が見つからない
						lnkMovieFile.Font = new Font("MS UI Gothic", 9, FontStyle.Regular);
						lnkMovieFile.LinkColor = Color.Red;
						lnkMovieFile.LinkBehavior = LinkBehavior.NeverUnderline;
						lnkMovieFile.BackColor = Color.FromArgb(192, 192, 255);
						toolTip1.SetToolTip(lnkMovieFile, RM.l.GetString("TT_FILE_NOTFOUND"));
					}else{ // 動画がある -> 再生リンクを活性化
						lnkMovieFile.Font = new Font("MS UI Gothic", 9, FontStyle.Bold);
						lnkMovieFile.LinkColor = Color.Blue;
						lnkMovieFile.LinkBehavior = LinkBehavior.SystemDefault;
						lnkMovieFile.Enabled = true;
						if(readablePath == fe.movieFile){
							lnkMovieFile.BackColor = Color.FromName("Control"); 
							toolTip1.SetToolTip(lnkMovieFile, RM.l.GetString("TT_LINKCLICK"));
						}else{
							lnkMovieFile.BackColor = Color.FromArgb(192, 192, 255); 
							toolTip1.SetToolTip(lnkMovieFile, RM.l.GetString("TT_FILE_FOUND_REPLACEPATH")+readablePath);
						}
					}
					lnkMovieFile.LinkVisited = false; // to recover the link color
				}
				// The dark background marks the last capture of a video, where the next entry belongs
				// to another row. The Value < nImgs test keeps the look-ahead within imgList on the
				// final capture.
				if(tbChange.Value < nImgs && curListPos != imgList[tbChange.Value].listPos){ // 最後（画像が１つも表示されない）の時は BackColor を元に戻す
					this.BackColor = Color.FromName("ControlDark"); // ページ区切り
				}else{
					this.BackColor = Color.FromName("Control"); 
				}
				// For example, "2/5 , 3/8" means video 2 of 5, capture 3 of 8.
				lblOrder.Text = (curListPos+1) + "/" + dvMerge.Count + " , " + (imgList[tbChange.Value-1].captPos+1)  + "/" + fe.nImgs;

				// pbCapt
				pbCapt.Minimum = 1;
				// The range is reset for each video because each video can have a different number of
				// captures.
				pbCapt.Maximum = fe.nImgs;
				pbCapt.Value = imgList[tbChange.Value-1].captPos+1;

			}finally{ // 画像が読めなくても評価とコメントの保存は戻す
				cbLevel.SelectedIndexChanged += new System.EventHandler(this.cbLevel_SelectedIndexChanged);
				tbComment.TextChanged += new System.EventHandler(this.tbComment_TextChanged);
			}
		}

		private void tbChange_Scroll(object sender, System.EventArgs e)
		{
			showImageAndAttr();
		}
		private void tbChange_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// scroll イベントによって、別模模様（Format の一部だけ再描画など）になったときの
			// imgfolder と filelist の排他制御がむつかしいので、try で囲んでエラーつぶしする。
			try{
				showImageAndAttr();
			}catch{
			}
		}

		private void saveFileEval(){
			// The xml path is built like the image path, as ColOrgDirName\<movie base name>.xml.
			FileEval fe = (FileEval)dvMerge[imgList[tbChange.Value-1].listPos]["ColFileEval"];
			string revBName = Path.GetFileNameWithoutExtension(fe.movieFile);
			string revFileName = (string)dvMerge[imgList[tbChange.Value-1].listPos]["ColOrgDirName"] + Path.DirectorySeparatorChar + revBName + ".xml";
			// Each field is compared before writing, so the file is rewritten only for a real
			// change, and the whole fe is saved each time.
			if(fe.level != cbLevel.SelectedIndex){
				fe.level = cbLevel.SelectedIndex;
				FileEval.WriteFileEval(revFileName, fe);
				didChanged = true;
			}
			if(fe.comment != tbComment.Text){
				fe.comment = tbComment.Text;
				FileEval.WriteFileEval(revFileName, fe);
				didChanged = true;
			}
		}
		
		private void cbLevel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// save FileEval
			saveFileEval();
			// トラックバーにフォーカスを戻す（マウスホールでページめくりできるように）
			tbChange.Focus();
		}

		private void tbComment_TextChanged(object sender, System.EventArgs e)
		{
			// This runs on every keystroke, so each edit to the comment is written at once.
			saveFileEval();
		}

		private void ImgView_Resize(object sender, System.EventArgs e)
		{
			showImageAndAttr();
		}

		private void tbComment_MouseLeave(object sender, System.EventArgs e)
		{
			tbChange.Focus(); // マウスホールでページめくりできるように
		}

		private void lnkMovieFile_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			FileEval fe = (FileEval)dvMerge[imgList[tbChange.Value-1].listPos]["ColFileEval"];
			string readablePath = startFrm.FileExistWithReplaceString(fe.movieFile);
			if(readablePath == null){
				startFrm.StatusPrint(2, RM.l.GetString("TT_FILE_NOTFOUND") + ":" + fe.movieFile);
				return;
			}

			// Both branches drive a different player object in the same way: the found path and
			// the stored path are passed, then the window is shown and playback starts.
			if(isSeparateWmp){
				WMCtrlSep wm = startFrm.getWMCtrlSep();
				wm.startFrm = startFrm;
				wm.secArry = null;
				wm.setMovie(readablePath, fe.movieFile, fe.movieFileSec, 0, false, null);
				wm.Show();  // 本来は、setMovieの最後でやるほうが良いと思われるが、型判別で面倒なので
				wm.startMovie();
			}else{
				WMCtrl wm = startFrm.getWMCtrl();
				wm.startFrm = startFrm;
				wm.secArry = null;
				wm.setMovie(readablePath, fe.movieFile, fe.movieFileSec, 0, false, null);
				wm.Show();  // 本来は、setMovieの最後でやるほうが良いと思われるが、型判別で面倒なので
				wm.startMovie();
			}

			lnkMovieFile.LinkVisited = true; // リンクの色を赤くして、既読っぽい表示に
		}

		private void ImgView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// These are stored back in startFrm, where ImgView_Load reads them when the viewer
			// next opens.
			startFrm.SetImgViewLocation(this.Left, this.Top);
			startFrm.SetImgViewSize(this.Size.Width, this.Size.Height);
		}

	}
}
