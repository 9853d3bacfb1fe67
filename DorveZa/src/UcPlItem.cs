/*
 * A user control that shows one playlist entry: the movie's file name, folder, size and length, a
 * star rating, a comment, a middle capture thumbnail and a bar marking the played ranges and the
 * capture points. Clicking the file link resolves the movie path through the start form and plays
 * it in a DVD view, an external viewer or the built-in player, which also receives the capture
 * images and their seconds. Clicks on the bar edit or clear the play part, and the bar is
 * repainted from it. Mouse events on the thumbnail are passed on as this control's own.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace DorveZa
{
	/// <summary>
	/// UcPlItem の概要の説明です。
	/// </summary>
	public class UcPlItem : System.Windows.Forms.UserControl{
		private System.Windows.Forms.TextBox tbComment;
		private System.Windows.Forms.LinkLabel lnkMovieFile;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.Label lblAttr;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.PictureBox pbxPlayPart;
		private System.Windows.Forms.Label lblLevel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button btnDel;

		/// <summary>
		/// Folder of this path holds the capture jpgs; pp null means the whole movie is played.
		/// </summary>
		string xmlPath=null;
		FileEval fe=null;
		PlayPart pp=null;
		Start startFrm=null;

		/// <summary>
		/// "N2" gives two decimals whatever the culture, which are cut off; 1234567 becomes
		/// "1,234,567.00" and then "1,234,567".
		/// </summary>
		private string getMovieSize(ulong fsize){
			string work1=fsize.ToString("N2");
			work1=work1.Substring(0,work1.Length-3);
			return(work1);
		}
		/// <summary>
		/// Capture name is the movie's base name plus a two-digit index in the xml's folder;
		/// "C:\a\list.xml", movie "D:\v\clip.avi" and i=3 give "C:\a\clip03.jpg".
		/// </summary>
		private string getCaptImgPath(int i){
			string fno=i.ToString("D2");
			return(Path.GetDirectoryName(xmlPath)+"\\"+Path.GetFileNameWithoutExtension(fe.movieFile)
				+fno+".jpg");
		}

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UcPlItem(string xmlPth, FileEval flEv, PlayPart playPart, Start startForm){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			// Fields must be set before getCaptImgPath is used below.
			xmlPath=xmlPth;fe=flEv;pp=playPart;startFrm=startForm;

			this.lnkMovieFile.Text=Path.GetFileName(flEv.movieFile);
			this.lblFolder.Text=Path.GetDirectoryName(flEv.movieFile);
			this.tbComment.Text=flEv.comment;
			// Seconds split into minutes and remainder, 125 giving 2 and 5.
			int mm=flEv.movieFileSec/60;int ss=flEv.movieFileSec%60;
			this.lblAttr.Text=getMovieSize(flEv.movieFileSize)+"バイト, "+mm.ToString()+"分"+ss.ToString()+"秒";
			this.lblLevel.Text="";
			// One star per level; zero or a negative level leaves the label empty.
			for(int i=0;i<flEv.level;i++){
				this.lblLevel.Text+="★";
			}

			// Middle capture is the thumbnail, index 4 when nImgs is 8; a missing jpg leaves the
			// box empty.
			int imgIndex=flEv.nImgs/2;
			if(File.Exists(getCaptImgPath(imgIndex))){
				pictureBox1.Image=Image.FromFile(getCaptImgPath(imgIndex));//ファイルから画像を読み込む
			}
		}
		/// <summary>
		/// Disposing releases the jpg that Image.FromFile keeps open; null is then set so the box
		/// does not draw a disposed image.
		/// </summary>
		public void CloseImage(){
			if(pictureBox1.Image!=null){
				pictureBox1.Image.Dispose();
			}
			this.pictureBox1.Image=null;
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

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.tbComment = new System.Windows.Forms.TextBox();
			this.lnkMovieFile = new System.Windows.Forms.LinkLabel();
			this.lblFolder = new System.Windows.Forms.Label();
			this.lblAttr = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pbxPlayPart = new System.Windows.Forms.PictureBox();
			this.lblLevel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnDel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tbComment
			// 
			this.tbComment.Location = new System.Drawing.Point(304, 35);
			this.tbComment.MaxLength = 256;
			this.tbComment.Name = "tbComment";
			this.tbComment.ReadOnly = true;
			this.tbComment.Size = new System.Drawing.Size(552, 19);
			this.tbComment.TabIndex = 77;
			this.tbComment.Text = "";
			// 
			// lnkMovieFile
			// 
			this.lnkMovieFile.AllowDrop = true;
			this.lnkMovieFile.BackColor = System.Drawing.SystemColors.Control;
			this.lnkMovieFile.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lnkMovieFile.Location = new System.Drawing.Point(216, 5);
			this.lnkMovieFile.Name = "lnkMovieFile";
			this.lnkMovieFile.Size = new System.Drawing.Size(624, 16);
			this.lnkMovieFile.TabIndex = 78;
			this.lnkMovieFile.TabStop = true;
			this.lnkMovieFile.Text = "lnkMovieFile";
			this.lnkMovieFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMovieFile_LinkClicked);
			// 
			// lblFolder
			// 
			this.lblFolder.Location = new System.Drawing.Point(248, 21);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new System.Drawing.Size(592, 16);
			this.lblFolder.TabIndex = 80;
			this.lblFolder.Text = "lblFolder";
			// 
			// lblAttr
			// 
			this.lblAttr.Location = new System.Drawing.Point(128, 35);
			this.lblAttr.Name = "lblAttr";
			this.lblAttr.Size = new System.Drawing.Size(176, 16);
			this.lblAttr.TabIndex = 76;
			this.lblAttr.Text = "lblAttr";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Location = new System.Drawing.Point(88, -5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(744, 8);
			this.groupBox1.TabIndex = 79;
			this.groupBox1.TabStop = false;
			// 
			// pbxPlayPart
			// 
			this.pbxPlayPart.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pbxPlayPart.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbxPlayPart.Location = new System.Drawing.Point(128, 54);
			this.pbxPlayPart.Name = "pbxPlayPart";
			this.pbxPlayPart.Size = new System.Drawing.Size(728, 7);
			this.pbxPlayPart.TabIndex = 82;
			this.pbxPlayPart.TabStop = false;
			this.pbxPlayPart.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxPlayPart_Paint);
			this.pbxPlayPart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbxPlayPart_MouseDown);
			// 
			// lblLevel
			// 
			this.lblLevel.Location = new System.Drawing.Point(128, 8);
			this.lblLevel.Name = "lblLevel";
			this.lblLevel.Size = new System.Drawing.Size(80, 16);
			this.lblLevel.TabIndex = 76;
			this.lblLevel.Text = "lblLevel";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
			this.pictureBox1.Location = new System.Drawing.Point(8, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(76, 56);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 83;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// btnDel
			// 
			this.btnDel.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnDel.Location = new System.Drawing.Point(88, 8);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(40, 23);
			this.btnDel.TabIndex = 84;
			this.btnDel.Text = "削除";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// UcPlItem
			// 
			this.AllowDrop = true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnDel,
																		  this.pictureBox1,
																		  this.tbComment,
																		  this.lnkMovieFile,
																		  this.lblFolder,
																		  this.lblAttr,
																		  this.groupBox1,
																		  this.pbxPlayPart,
																		  this.lblLevel});
			this.Name = "UcPlItem";
			this.Size = new System.Drawing.Size(864, 64);
			this.Load += new System.EventHandler(this.UcPlItem_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Scales seconds to bar pixels; width 728, movie 600 s and sec 300 give 364. Zero length
		/// returns 0 instead of dividing.
		/// </summary>
		private int secToXPos(double sec){
			if(fe.movieFileSec > 0){
				return((int)(sec*pbxPlayPart.Width/fe.movieFileSec));
			}else{
				return 0;
			}
		}
		/// <summary>
		/// No play part paints the whole bar as played; otherwise each item's start-to-end range is
		/// filled, then capture ticks are drawn on the lower half.
		/// </summary>
		private void pbxPlayPart_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			int xPos;
			if(pp==null){
				e.Graphics.FillRectangle(Brushes.DarkOrange, 0, 0, pbxPlayPart.Width, pbxPlayPart.Height);//100%再生
			}else{
				foreach(PlayItem pi in pp.al){
					xPos=secToXPos(pi.start);
					e.Graphics.FillRectangle(Brushes.DarkOrange,
						xPos, 0,
						secToXPos(pi.end)-xPos, pbxPlayPart.Height);
				}
			}
			if(fe!=null){
				for(int i=0;i < fe.nImgs;i++){
					xPos=secToXPos(fe.img[i].sec);
					e.Graphics.DrawLine(Pens.Black,
						xPos, pbxPlayPart.Height/2,
						xPos, pbxPlayPart.Height);
				}
			}
		}

		/// <summary>
		/// Thumbnail mouse events are raised as the control's own, so handlers attached to the
		/// control also see them.
		/// </summary>
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			OnMouseDown(e);
		}

		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			OnMouseMove(e);
		}
		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			OnMouseUp(e);
		}

		/// <summary>
		/// The sender picks the mode: the link itself, this control (start index -1) or null (start
		/// index 0), the last two coming from playMovie.
		/// </summary>
		private void lnkMovieFile_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			try{
				// A null result means neither the stored path nor a replacement could be reached.
				string rpFileName=startFrm.FileExistWithReplaceString(fe.movieFile);
				if(rpFileName==null){
					startFrm.StatusPrint(2, "ファイルにアクセスでません："+fe.movieFile);
					return;
				}
				lnkMovieFile.LinkVisited=true;
				if(sender!=lnkMovieFile && sender!=this && sender!=null){
					PictureBox capPBx=(PictureBox)sender;
				}
				int[] capImgSecArry=new int[8];
				for(int j=0;j<fe.nImgs;j++){
					capImgSecArry[j]=fe.img[j].sec;
				}
				int argStartIndex;if(sender==this){
					argStartIndex=-1;//デフォルトそのまんま
				}else{
					argStartIndex=0; //最初から
				}

				// Names with this prefix always go to the DVD view, whatever the sender.
				if(fe.movieFile.StartsWith("DVD_Video-")){
					startFrm.StatusPrint(0, RM.l.GetString("TH_LOAD_DVD"));
					DvdView mWnd=startFrm.getDvdView();
					mWnd.startFrm=startFrm;
					mWnd.setMovie(
						rpFileName, fe.movieFile, fe.movieFileSec, 0,
						true, true, xmlPath
						);
					mWnd.Show();
					mWnd.startMovie();
				}else if(sender==lnkMovieFile && startFrm.cbxUseViewer.Checked){
					if(!File.Exists(startFrm.config.extViewer)){
						startFrm.StatusPrint(2, RM.l.GetString("START_SM_VIEWERNOTFOUND")+startFrm.config.extViewer);
						return;
					}
					// A true result stops the launch here.
					if(startFrm.showMsgWhenOverOpLimit()){
						return;  //P2P版のリミットチェック
					}

					System.Diagnostics.Process p=new System.Diagnostics.Process();
					p.StartInfo.FileName = startFrm.config.extViewer;
					// "%F" becomes the quoted path, so "-play %F" gives -play "D:\v\clip.avi".
					p.StartInfo.Arguments=startFrm.config.extArgs.Replace("%F", "\""+rpFileName+"\"");
					p.StartInfo.CreateNoWindow=false;
					p.StartInfo.UseShellExecute=false;
					p.StartInfo.WindowStyle=System.Diagnostics.ProcessWindowStyle.Hidden;
					p.StartInfo.RedirectStandardInput=false;
					p.StartInfo.RedirectStandardOutput = false;
					// A failed start is reported, and the link is marked visited only after a start.
					try{
						p.Start();
					}catch(Exception ex){
						startFrm.StatusPrint(2, ex.Message+"："+startFrm.config.extViewer);
						return;
					}finally{
						p.Dispose();
					}
					lnkMovieFile.LinkVisited=true;
				}else{
					// One box per capture; a box stays without an image when its jpg is missing.
					PictureBox[] pbxArry=new PictureBox[fe.nImgs];
					for(int j=0;j<fe.nImgs;j++){
						pbxArry[j]=new PictureBox();
						if(File.Exists(getCaptImgPath(j)) && !startFrm.config.isSeparateWmp){
							pbxArry[j].Image=Image.FromFile(getCaptImgPath(j));
						}
					}
					// When a separate player is configured, nothing is played here, so the capture
					// images are not loaded.
					if(!startFrm.config.isSeparateWmp){
						WMCtrl mWnd=startFrm.getWMCtrl();
						mWnd.clientPbx=pbxArry;
						mWnd.secArry=capImgSecArry;
						mWnd.startFrm=startFrm;
						mWnd.setMovie(rpFileName, fe.movieFile, fe.movieFileSec, argStartIndex, 
							/*forwardCapture*/true, /*backwardCapture*/true,
							xmlPath,
							pp, this);
						mWnd.Show();
						mWnd.startMovie();
					}
				}

			}catch(Exception ex){
				// Any failure above ends here; the message text depends on the separate-player
				// setting.
				if(startFrm.config.isSeparateWmp){
					MessageBox.Show(RM.l.GetString("TH_FILENOTFOUND2")+ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}else{
					MessageBox.Show(RM.l.GetString("TH_FILENOTFOUND")+ex.ToString(), null, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Hands this item and the mode to the playlist form, which picks what to play.
		/// </summary>
		public void playNextFile(int mode){//mode=0:自動スライド
			TempPlayListFrm playListFrm=A_MV_ALBUM.getTempPlayListFrm();
			playListFrm.playFileInList(this, mode);
		}

		/// <summary>
		/// Mode 0 sends null (start from the beginning), others send this; neither is the link, so
		/// the external viewer is never used from here.
		/// </summary>
		public void playMovie(int mode){//mode=0:自動スライド
			if(mode==0){
				lnkMovieFile_LinkClicked(null, null);
			}else{
				lnkMovieFile_LinkClicked(this, null);
			}
		}
		/// <summary>
		/// Removal is done by the playlist form, given this item.
		/// </summary>
		private void btnDel_Click(object sender, System.EventArgs e) {
			TempPlayListFrm playListFrm=A_MV_ALBUM.getTempPlayListFrm();
			playListFrm.removePlayPart(this);
		}

		/// <summary>
		/// Only pp is used: a non-null part replaces the current one, repaints the playlist form
		/// and marks it modified; null changes nothing.
		/// </summary>
		public void setAttr(string cmnt, int lvl, int mvTotalSec, PlayPart pp){
			if(pp!=null){
				this.pp=pp;
				TempPlayListFrm playListFrm=A_MV_ALBUM.getTempPlayListFrm();
				playListFrm.Refresh();
				playListFrm.didModify=true; //総計表示ルーチンが走ってしまうので別に実装
			}
		}

		/// <summary>
		/// The link look follows path resolution: unresolved gives red text on a lilac background,
		/// an identical path the default look, a replaced path lilac with the new path in the
		/// tooltip.
		/// </summary>
		private void UcPlItem_Load(object sender, System.EventArgs e) {
			ToolTip tt=new ToolTip();
			tt.ShowAlways = true;
			tt.AutoPopDelay =30000;
			tt.SetToolTip(pictureBox1, "画像を他の画像内へドラッグインすれば、\r\n順序変更が可能です。"); 
			tt.SetToolTip(pbxPlayPart, RM.l.GetString("TH_TT_PBXPLAYPART"));

			string rpFileName=startFrm.FileExistWithReplaceString(fe.movieFile);
			if(rpFileName==null){
				this.lnkMovieFile.Font=new Font("MS UI Gothic", 9F, FontStyle.Regular);
				this.lnkMovieFile.LinkColor=Color.Red;
				this.lnkMovieFile.LinkBehavior=System.Windows.Forms.LinkBehavior.NeverUnderline;
				this.lnkMovieFile.BackColor=Color.FromArgb(192,192,255);
				tt.SetToolTip(this.lnkMovieFile, "ファイルが見つかりません。");
			}else{
				this.lnkMovieFile.Enabled=true;
				if(rpFileName==fe.movieFile){
					this.lnkMovieFile.BackColor=Color.FromName("Control");
					tt.SetToolTip(this.lnkMovieFile, RM.l.GetString("TT_LINKCLICK"));
				}else{
					this.lnkMovieFile.BackColor=Color.FromArgb(192,192,255);
					tt.SetToolTip(this.lnkMovieFile, RM.l.GetString("TT_FILE_FOUND_REPLACEPATH")+rpFileName);
				}
			}
		}

		/// <summary>
		/// Inverse of secToXPos with integer division; x 364, width 728 and 600 s give 300. A
		/// negative length returns -1.
		/// </summary>
		private int xPosToSec(int x){
			if(fe.movieFileSec >= 0){
				return(fe.movieFileSec*x/pbxPlayPart.Width);
			}
			return(-1);
		}
		/// <summary>
		/// Right click creates a play part when none exists, otherwise removes the item at the
		/// clicked second; a left double click drops the part so the whole movie counts as played.
		/// </summary>
		private void pbxPlayPart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (e.Button == MouseButtons.Right){ //クリックされたのは右ボタンか?
				if(fe==null){return;}
				if(pp==null){
					pp=new PlayPart();
				}else{
				//x位置から秒数を計算
					int sec=xPosToSec(e.X);
					pp.removePlayItem(sec);
				}
				pbxPlayPart.Refresh();
			}
			if (e.Button == MouseButtons.Left  && (e.Clicks == 2)){
				if(fe==null){return;}
				pp=null;
				pbxPlayPart.Refresh();
			}
		}

	}
}
