/*
 * Records marked play ranges of a video and drives a timed, illustrated help window. PlayPart
 * keeps a list of PlayItem ranges built from pairs of setTime calls: the first call stores a
 * pending start, the second closes the range, and calls that land on or near existing ranges
 * shorten, remove or extend them instead. nextEndSec, prefSecSum and the remove methods read and
 * edit that same list. Splash loads a set of pictures from the manual folder for each help topic,
 * and a 700 ms timer advances a step counter that the paint handler uses to choose the picture and
 * the blinking red overlay. The remaining small classes hold plain public fields.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;

namespace DorveZa
{
	public class ChosenThumb {
		public double sec;
		public ChosenThumb() {
		}
	}
	public class PlayListItem {
		public string xmlPath;
		public PlayPart pp;
		public PlayListItem() {
		}

	}

	public class PlayItem {
		public double start;
		public double end;
		public PlayItem() {
		}
	}

	public class NoPlayBand {
		public double	end;
		public double	start;
	}

	public class PlayPart {
		/// <summary>
		/// Holds the PlayItem ranges, kept sorted by start when built through setTime. It is left
		/// out of XML serialization, so the public read/write playItemArray property carries the
		/// ranges instead.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ArrayList	al = null;
		/// <summary>
		/// Pending range start in seconds; any negative value means no start is pending.
		/// </summary>
		double		start = -1;
		/// <summary>
		/// Range most recently closed or extended by setTime. It feeds the two-second extension
		/// rule and the full-play reset, and the remove methods set it to null.
		/// </summary>
		PlayItem	lastItem = null;

		public PlayPart() {
			al = new ArrayList();
		}

		// 終端を短くする
		bool shortenExistingPart(double sec) {
			// Only works when no start is pending, so the first mark of a new range is never taken
			// as a shorten. Example: with range 10–31 and no pending start, setTime(20) makes it
			// 10–20; setTime(10) does not match because the start bound is exclusive.
			if (0 <= start)
				return false;
			foreach (PlayItem p in al) {
				if (p.start < sec && sec <= p.end) {
					p.end = sec;
					return true;
				}
			}
			return false;
		}

		// その秒が含まれる既設レンジの消去
		bool cancelExistingPart(double sec) {
			// Both bounds are inclusive here, unlike shortenExistingPart. Removing inside the
			// foreach is only workable because the loop returns at once; a further MoveNext on the
			// changed list would throw.
			foreach (PlayItem p in al) {
				if (p.start <= sec && sec <= p.end) {
					al.Remove(p);
					return true;
				}
			}
			return false;
		}

		// range削除
		void cancelExistingPart(double start, double end) {
			// Drops only ranges lying wholly inside [start, end]. A range that only partly
			// overlaps stays in the list.
			for (int i = 0; i < al.Count; i++) {
				PlayItem p = (PlayItem)al[i];
				if (start <= p.start && p.start <= end &&
					start <= p.end && p.end <= end) {
					al.Remove(p);
					// Steps back so the element that shifted into slot i after Remove is still
					// checked.
					i--;
				}
			}
		}

		/// <summary>
		/// Example with totalSec 100 and an empty list: setTime(10) stores start 10. setTime(30)
		/// closes range 10–30 and clears start. setTime(31) is 1 s past lastItem's end, so the
		/// range becomes 10–31. setTime(20) then shortens it to 10–20.
		/// </summary>
		public void setTime(double curSec,int totalSec) {
			// 全再生ならば、未登録化
			if (lastItem != null && lastItem.start == 0 &&
				lastItem.end == totalSec && al.Count == 1) {
					// There is no return after this reset, so the code goes on and the same curSec
					// becomes the new pending start.
					start = -1;
					al.Clear();
					lastItem = null;
			}
			// 既設レンジの終端を短くした場合、終了
			else if (shortenExistingPart(curSec))
					return;

			// cur.sec が他の既設レンジに含まれている場合は、そのレンジを削除
			cancelExistingPart(curSec);

			// 直前PlayItemの終了後２秒以内ならば新設でない
			if (lastItem != null &&
					0 <= curSec - lastItem.end && curSec - lastItem.end <= 2) {
				// Runs whether or not a start is pending; a pending start stays set, because this
				// return skips the clearing at the end.
				lastItem.end = curSec;
				return;
			}


			// 未登録ならば、登録
			if (start < 0) {
				start = curSec;
				return;
			}

			// 登録済み start/endを確定
			if (start < curSec) {
				// Ranges wholly inside the new span are removed first, so the list never holds a
				// range nested inside another one built here.
				cancelExistingPart(start, curSec);
				lastItem = new PlayItem();
				lastItem.start = start;
				lastItem.end = curSec;
				// startの小さい順にする
				int i;
				// Inserts before the first range with a larger start. A range with an equal start
				// goes after the existing one.
				for (i = 0; i < al.Count; i++) {
					PlayItem p = (PlayItem)al[i];
					if (lastItem.start < p.start) {
						al.Insert(i, lastItem);
						break;
					}
				}
				// The loop ran to the end without inserting, so the new range has the largest
				// start and is appended.
				if (i == al.Count)
					al.Add(lastItem);
			}

			// Also reached when the pending start is at or after curSec. No range is made, and
			// that start is dropped.
			start = -1;		// クリア
		}
		
		public double lastStartTime() {
			return start;
		}

		/// <summary>
		/// Getter copies the list into a new array; setter replaces the list contents in the given
		/// order and does not re-sort them.
		/// </summary>
		public PlayItem[] playItemArray {
			get {
				PlayItem[] pia = new PlayItem[al.Count];
				int i = 0;
				foreach (PlayItem p in al)
					pia[i++] = p;
				return pia;
			}
			set {
				PlayItem[] pia = value;
				al.Clear();
				for (int i = 0; i < pia.Length; i++)
					al.Add(pia[i]);
			}
		}

		// 直近PlayItem削除
		public bool removeLatestPlayItem(int sec) {
			// 開始位置の場合、登録値リセット
			if (0 <= start && start < sec) {
				// Only a pending start earlier than sec is discarded, and the ranges are left
				// alone. A pending start at or after sec falls through to range removal below.
				start = -1;
				lastItem = null;
				return true;
			}

			// 直近PlayItemを取得
			PlayItem latestPlayItem = null;
			// Keeps the last match in list order. In a start-sorted list this is the range with
			// the greatest start not after sec. Example: ranges 10–20 and 40–50 with sec 45 select
			// 40–50; sec 5 selects none.
			foreach (PlayItem p in al) {
				if (p.start <= sec)
					latestPlayItem = p;
			}
			// ない時は終了
			if (latestPlayItem == null)
				return false;
			// 直近の１つを削除
			al.Remove(latestPlayItem);
			// lastItem is cleared so the next setTime cannot extend a range that was just removed.
			lastItem = null;
			return true;
		}

		// PlayItem削除
		public bool removePlayItem(int sec) {
			// 次の位置を探す
			foreach (PlayItem p in al) {
				// Bounds are inclusive at both ends. Removing inside the foreach is only workable
				// because the method returns right after.
				if (p.start <= sec && sec <= p.end) {
					al.Remove(p);
					lastItem = null;
					return true;
				}
			}
			// When no range contains sec, this falls back to the pending start or to the nearest
			// earlier range.
			return removeLatestPlayItem(sec);

		}

		// PlayItemの合計秒を求める
		public int prefSecSum() {
			int sec = 0;
			foreach (PlayItem p in al)
				sec += (int)(p.end - p.start);
			return sec;
		}

		// 現在位置からの再生ue区間シーク
		// 非再生域は、endを-1にして返す
		public NoPlayBand nextEndSec(int curSec) {
			// -1 in either field means nothing was found.
			NoPlayBand ret = new NoPlayBand();
			ret.end = ret.start = -1;
			int nearestStart = curSec;

			// curSecを含む、再生域のendを返す
			foreach (PlayItem p in al) {
				// end takes the first range in list order whose end is at or after curSec, even
				// when curSec lies before that range's start.
				if (nearestStart <= p.end) {
					ret.end = p.end;
					break;
				}
			}
			// start takes the first range ending after the found end. Example with ranges 10–20
			// and 40–50: curSec 15 gives end 20 and start 40; curSec 45 gives end 50 and start -1;
			// curSec 60 leaves end -1, so the first range with an end above -1 is used and start
			// becomes 10.
			foreach (PlayItem p in al) {
				if (ret.end < p.end) {
					ret.start = p.start;
					break;
				}
			}
			return ret;
		}
	}
	
	/// <summary>
	/// Help window. One of four topics selects a picture set, and the timer steps through that set
	/// while the trackbar shows and sets the position.
	/// </summary>
	public class Splash : System.Windows.Forms.Form {
		/// <summary>
		/// Topic index: 0 registration, 1 two-screen delayed play, 2 favourite scenes, 3 playlist.
		/// The button handlers set it, and pbxImage_Paint switches on it.
		/// </summary>
		int							menu = 0;
		/// <summary>
		/// Step counter advanced once per timer tick. Each run of 12 steps shows one picture.
		/// </summary>
		int							showLevel = 0;
		/// <summary>
		/// Picture slots filled by the button handlers. Topics that use fewer pictures leave the
		/// other slots holding images from an earlier topic.
		/// </summary>
		System.Drawing.Bitmap		bmp101;
		System.Drawing.Bitmap		bmp102;
		System.Drawing.Bitmap		bmp103;
		System.Drawing.Bitmap		bmp104;
		System.Drawing.Bitmap		bmp105;
		System.Drawing.Bitmap		bmp106;
		System.Drawing.Bitmap		bmp107;
		System.Drawing.Bitmap		bmp108;
		System.Drawing.Bitmap		bmp109;
		System.Drawing.Bitmap		bmp110;

		System.Drawing.Font			font;
		System.Drawing.Imaging.ImageAttributes imgAttr;
		/// <summary>
		/// Small white image that drawString stretches behind each caption.
		/// </summary>
		System.Drawing.Bitmap		bmpBack = new System.Drawing.Bitmap(10, 10);
		/// <summary>
		/// Switches to DX in Splash_Load. Only when it is not DX do the topic captions get the
		/// extra sentence about the optional module.
		/// </summary>
		ExecMode					execMode = ExecMode.Share;

		private System.Windows.Forms.Timer tmrPage;
		private System.Windows.Forms.PictureBox pbxImage;
		private System.Windows.Forms.TrackBar tbRest;
		private System.Windows.Forms.Button btnHelp1;
		private System.Windows.Forms.Button btnHelp3;
		private System.Windows.Forms.Button btnHelp4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button btnHelp2;
		private System.ComponentModel.IContainer components;
	
		public Splash() {
			InitializeComponent();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tmrPage = new System.Windows.Forms.Timer(this.components);
			this.pbxImage = new System.Windows.Forms.PictureBox();
			this.tbRest = new System.Windows.Forms.TrackBar();
			this.btnHelp1 = new System.Windows.Forms.Button();
			this.btnHelp3 = new System.Windows.Forms.Button();
			this.btnHelp4 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnHelp2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.tbRest)).BeginInit();
			this.SuspendLayout();
			// 
			// tmrPage
			// 
			this.tmrPage.Interval = 700;
			this.tmrPage.Tick += new System.EventHandler(this.tmrPage_Tick);
			// 
			// pbxImage
			// 
			this.pbxImage.Location = new System.Drawing.Point(8, 8);
			this.pbxImage.Name = "pbxImage";
			this.pbxImage.Size = new System.Drawing.Size(488, 352);
			this.pbxImage.TabIndex = 0;
			this.pbxImage.TabStop = false;
			this.pbxImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxImage_Paint);
			// 
			// tbRest
			// 
			this.tbRest.Location = new System.Drawing.Point(8, 368);
			this.tbRest.Name = "tbRest";
			this.tbRest.Size = new System.Drawing.Size(480, 42);
			this.tbRest.TabIndex = 3;
			this.tbRest.TickFrequency = 5;
			this.tbRest.ValueChanged += new System.EventHandler(this.tbRest_ValueChanged);
			this.tbRest.Scroll += new System.EventHandler(this.tbRest_Scroll);
			// 
			// btnHelp1
			// 
			this.btnHelp1.Location = new System.Drawing.Point(16, 416);
			this.btnHelp1.Name = "btnHelp1";
			this.btnHelp1.Size = new System.Drawing.Size(152, 23);
			this.btnHelp1.TabIndex = 4;
			this.btnHelp1.Text = "動画の登録、再生方法";
			this.btnHelp1.Click += new System.EventHandler(this.btnHelp1_Click);
			// 
			// btnHelp3
			// 
			this.btnHelp3.Location = new System.Drawing.Point(16, 448);
			this.btnHelp3.Name = "btnHelp3";
			this.btnHelp3.Size = new System.Drawing.Size(152, 23);
			this.btnHelp3.TabIndex = 5;
			this.btnHelp3.Text = "お好みｼｰﾝ指定・再生方法";
			this.btnHelp3.Click += new System.EventHandler(this.btnHelp3_Click);
			// 
			// btnHelp4
			// 
			this.btnHelp4.Location = new System.Drawing.Point(176, 448);
			this.btnHelp4.Name = "btnHelp4";
			this.btnHelp4.Size = new System.Drawing.Size(152, 23);
			this.btnHelp4.TabIndex = 6;
			this.btnHelp4.Text = "ﾌﾟﾚｲﾘｽﾄ作成方法";
			this.btnHelp4.Click += new System.EventHandler(this.btnHelp4_Click);
			// 
			// button1
			// 
			this.button1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.button1.Location = new System.Drawing.Point(456, 424);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(32, 40);
			this.button1.TabIndex = 7;
			this.button1.Text = "X";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnHelp2
			// 
			this.btnHelp2.Location = new System.Drawing.Point(176, 416);
			this.btnHelp2.Name = "btnHelp2";
			this.btnHelp2.Size = new System.Drawing.Size(152, 23);
			this.btnHelp2.TabIndex = 8;
			this.btnHelp2.Text = "動画２面時差再生";
			this.btnHelp2.Click += new System.EventHandler(this.btnHelp2_Click);
			// 
			// Splash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(504, 477);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnHelp2,
																		  this.button1,
																		  this.btnHelp4,
																		  this.btnHelp3,
																		  this.btnHelp1,
																		  this.pbxImage,
																		  this.tbRest});
			this.Name = "Splash";
			this.Text = "使用方法のヒント - 設定により非表示可能";
			this.Load += new System.EventHandler(this.Splash_Load);
			((System.ComponentModel.ISupportInitialize)(this.tbRest)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The colour matrix leaves RGB unchanged and scales alpha by 0.8. Bitmaps drawn with
		/// imgAttr therefore come out partly see-through, which lets the white caption box show the
		/// screenshot faintly beneath it.
		/// </summary>
		private void Splash_Load(object sender, System.EventArgs e) {
			// 白色を透過色に変える
			float[][]	matrix = {
				new float[]{1, 0, 0, 0, 0},
				new float[]{0, 1, 0, 0, 0},
				new float[]{0, 0, 1, 0, 0},
				new float[]{0, 0, 0, 0.8F, 0},
				new float[]{0, 0, 0, 0, 1},
			};
			System.Drawing.Imaging.ColorMatrix newColorMatrix =
					new System.Drawing.Imaging.ColorMatrix(matrix);
			imgAttr = new System.Drawing.Imaging.ImageAttributes();
			imgAttr.SetColorMatrix(newColorMatrix,
							System.Drawing.Imaging.ColorMatrixFlag.Default,
							System.Drawing.Imaging.ColorAdjustType.Bitmap);

			// 背景用bmpへ白を書く
			System.Drawing.Graphics	g = System.Drawing.Graphics.FromImage(bmpBack);
			g.FillRectangle(Brushes.White, 0, 0, bmpBack.Width, bmpBack.Height);
			g.Dispose();
			font = new Font("ＭＳゴシック", 16);

			// The check ignores case because the file name is lower-cased before the prefix test.
			if (System.IO.Path.GetFileName(
					System.Windows.Forms.Application.ExecutablePath).ToLower().
					StartsWith("amfplayer"))
				execMode = ExecMode.DX;

			// Loads topic 0 before the timer starts, so the first paint has pictures to draw.
			btnHelp1_Click(null, null);
			tmrPage.Start();
		}

		/// <summary>
		/// Advances one step every 700 ms and repaints.
		/// </summary>
		private void tmrPage_Tick(object sender, System.EventArgs e) {
			showLevel++;
			// The equality check shows the hint only once, when the counter reaches the trackbar
			// maximum.
			if (showLevel == tbRest.Maximum)
				System.Windows.Forms.MessageBox.Show(
				"この起動時ヘルプを非表示にするには、この後表示されるウインドの" +
				"「設定・ツール」タブ内右上にある設定をOFFにします。",
							RM.l.GetString("MSGBOX_TITLEBAR_INFO"),
							MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			
			// TrackBar.Value may not exceed Maximum, so the bar stops at the end. The counter
			// keeps growing, and the paint handler stays on its last branch.
			if (showLevel <= tbRest.Maximum)
				tbRest.Value = showLevel;
			pbxImage.Invalidate();
		}

		// 透過色も加味した部分図示
		private void drawString(Graphics g, string str,
											int x, int y, int w, int h) {
			// Copies the region from (3,3) of the 10×10 white bitmap, skipping its edge pixels. It
			// stretches that region over rect with the alpha attributes, then wraps red text
			// inside the same rect.
			Rectangle rect = new Rectangle(x, y, w, h);
			g.DrawImage(bmpBack, rect, 3, 3,
				bmpBack.Width - 3, bmpBack.Height - 3,
				System.Drawing.GraphicsUnit.Pixel, imgAttr);
			g.DrawString(str, font, Brushes.Red, rect);
		}

		/// <summary>
		/// Picks the branch by menu and by which 12-step band showLevel falls in. Each branch draws
		/// the screenshot, a caption, and then red marks that blink.
		/// </summary>
		private void pbxImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			// Nothing has been loaded yet if the first topic's pictures failed or the form is not
			// yet loaded.
			if (bmp101 == null)
				return;
			System.Drawing.Graphics g = e.Graphics;
			Pen pen = new Pen(Color.Red, 10);
			// This local font hides the field of the same name. The local one is disposed at the
			// end of this method, while drawString keeps using the field.
			Font font = new Font("ＭＳゴシック", 16);

			if (menu == 0) {
				if (showLevel <= 12) {
					g.DrawImage(bmp101, 0, 0);
					drawString(g, "動画が入ったフォルダをここへドラッグインします。",
											10, 200, 180, 100);
					// Steps 1, 5, 9 and so on skip the red marks, which makes them blink once
					// every four ticks.
					if (showLevel % 4 != 1) {
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
						pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 236, 276, 152,32);
						g.DrawRectangle(pen, 10, 10, 360, 50);
					}
				}
				else if (showLevel <= 24) {
					g.DrawImage(bmp102, 0, 0);
					drawString(g, "アルバム登録するかの問いに『はい』を選択します。",
										130, 250, 200, 70);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 180, 210, 60, 40);
					}
				}

				else if (showLevel <= 36) {
					g.DrawImage(bmp103, 0, 0);
					drawString(g, "すると、サムネイル静止画が連続的に次々表示されます。",
										130, 220, 180, 90);
					if (showLevel % 4 != 1) {
						string s = "実際はココにサムネイルが次々表示されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(75, 55, 150, 100));
					}
				}

				else if (showLevel <= 48) {
					g.DrawImage(bmp104, 0, 0);
					drawString(g, "そして動画がアルバム登録されました。次に、" +
						"再生したい動画のサムネイルをクリックします。",
										130, 20, 180, 150);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 160, 290, 130, 260);
						g.DrawString("クリック！", font,
										Brushes.Red, 160,290);
					}
				}

				else if (showLevel <= 60) {
					g.DrawImage(bmp105, 0, 0);
					drawString(g, "すると、好みの動画が再生されます。" +
						"終えれば次の再生が始まります。キャプチャにエラーする時は、" +
						"トラブルシューティングをお読みください。",
										20, 10, 180, 250);
					if (showLevel % 4 != 1) {
						string s = "実際はココに動画が表示されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(240, 40, 150, 100));
					}
				}

				else {
					g.DrawImage(bmp106, 0, 0);
					if (showLevel % 4 != 1) {
						string s = "便利操作の一部紹介です。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(40, 300, 350, 40));
					}
				}
			}

			// オプション③ソース 1,2
			else if (menu == 1) {
				if (showLevel <= 12) {
					g.DrawImage(bmp101, 0, 0);
					string s = "登録した動画の最初からプレイし、動画２面時差再生を行います。";
					if (execMode != ExecMode.DX)
						s += "なお、この機能はオプション『A! お好みシーン・プレイリスト" +
							"拡張モジュール』が必要となります。";

					drawString(g, s, 10, 250, 420, 120);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 110, 250, 80, 220);
					}
				}
				else {
					g.DrawImage(bmp102, 0, 0);
					drawString(g, "右側に先行動画が時差再生されます。" +
						"時差は矢印部で変更可能です。0設定は動画を１面再生します。",
											10, 250, 420, 120);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 420, 240, 390, 210);
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
						g.DrawRectangle(pen, 300, 25, 160, 130);
					}
				}
			}

			// オプション④ソース ３
			else if (menu == 2) {
				// Shared row and size for the ellipses in this topic. Each later step moves the
				// ellipse to the right along the same row.
				int y = 210, h = 40;
				if (showLevel <= 12) {
					g.DrawImage(bmp101, 0, 0);
					string s = "登録した動画を再生します。";
					if (execMode != ExecMode.DX)
					s += "なお、この機能はオプション『A! お好みシーン・プレイリスト" +
										"拡張モジュール』が必要となります。";
					drawString(g, s, 10, 100, 200, 240);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 220, 310, 250, 340);
					}
				}
				else if (showLevel <= 24) {
					g.DrawImage(bmp102, 0, 0);
					drawString(g, "動画のリンク（青文字）をクリックし、" +
								"動画の最初からプレイします。",
											130, 200, 200, 120);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 110, 250, 80, 220);
					}
				}
				else if (showLevel <= 36) {
					g.DrawImage(bmp103, 0, 0);
					drawString(g, "すると動画が初めより再生されます。",
											30, 20, 180, 100);
					if (showLevel % 4 != 1) {
						string s = "実際はココで動画が再生されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 220, y, h, h);
					}
				}
				else if (showLevel <= 48) {
					g.DrawImage(bmp104, 0, 0);
					drawString(g, "スペースを押下すると、" +
						"お好み指定の開始指示となります。",
											30, 20, 180, 100);
					if (showLevel % 4 != 1) {
						g.DrawString("スペース押し下げ！", font,
										Brushes.Red, 160,290);
						string s = "実際はココで動画が再生されています。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 260, y, h, h);
					}
				}	
				else if (showLevel <= 60) {
					g.DrawImage(bmp105, 0, 0);
					drawString(g, "再度のスペースで、お好み指定の終了指示となります。",
													30, 20, 180, 100);
					if (showLevel % 4 != 1) {
						g.DrawString("スペース押し下げ！", font,
										Brushes.Red, 160,290);
						string s = "実際はココで動画が再生されています。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 270, y, 60, h);
					}
				}

				else if (showLevel <= 72) {
					g.DrawImage(bmp106, 0, 0);
					drawString(g, "再びお好みシーンがあれば、スペース押下します。",
													30, 20, 180, 100);
					if (showLevel % 4 != 1) {
						g.DrawString("スペース押し下げ！", font,
										Brushes.Red, 160,290);
						string s = "実際はココで動画が再生されています。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 340, y, h, h);
					}
				}

				else if (showLevel <= 84) {
					g.DrawImage(bmp107, 0, 0);
					drawString(g, "またまたスペースで、" +
						"お好み指定の終了指示となります。",
												50, 10, 150, 120);
					if (showLevel % 4 != 1) {
						string s = "実際はココに動画が表示されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 350, y, 80, h);
					}
				}

				else if (showLevel <= 96) {
					g.DrawImage(bmp108, 0, 0);
					drawString(g, "ウインドを閉じます",
												50, 10, 150, 120);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 180, 190, 50, 50);
					}
				}

				else if (showLevel <= 108) {
					g.DrawImage(bmp109, 0, 0);
					drawString(g, "お好みシーン再生には" +
						"『好次』を指定し、お好み再生モードにします。" +
						"そして動画のリンク（青文字）をクリックし再生します。",
													200, 120, 250, 160);
					if (showLevel % 4 != 1) {
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 220, 310, 250, 340);
						pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
						g.DrawLine(pen, 110, 250, 80, 220);
					}
				}

				else {
					g.DrawImage(bmp110, 0, 0);
					drawString(g, "するとお好みシーンのみ再生されます。",
													20, 120, 150, 120);
					if (showLevel % 4 != 1) {
						string s = "実際はココに動画が表示されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(275, 50, 150, 100));
						g.DrawEllipse(pen, 250, y, 180, h);
					}
				}
			}

			// オプション⑤ソース ４
			else if (menu == 3) {
				if (showLevel <= 12) {
					g.DrawImage(bmp101, 0, 0);
					string s = "プレイリストへの登録は⇒を押下します。";
					if (execMode != ExecMode.DX)
						s += "なお、この機能はオプション『A! お好みシーン・プレイリスト" +
							"拡張モジュール』が必要となります。";
					drawString(g, s, 200, 120, 200, 220);

					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 35, 210, 50, 50);
					}
				}
				else if (showLevel <= 24) {
					g.DrawImage(bmp102, 0, 0);
					drawString(g, "⇒押下で、この動画がプレイリストに登録されます。",
													200, 120, 150, 120);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 165, 30, 300, 50);
					}
				}

				else if (showLevel <= 36) {
					g.DrawImage(bmp103, 0, 0);
					drawString(g, "次に登録したい動画も⇒を押下すと、" +
						"これもプレイリストに登録されます。",
													200, 120, 150, 120);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 35, 140, 50, 50);
						g.DrawEllipse(pen, 170, 65, 300, 50);
					}
				}

				else if (showLevel <= 48) {
					g.DrawImage(bmp104, 0, 0);
					drawString(g, "⇒を押下すと、次々プレイリストに登録されます。",
													200, 220, 150, 120);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 35, 210, 50, 50);
						g.DrawEllipse(pen, 165, 100, 300, 50);
					}
				}

				else {
					g.DrawImage(bmp105, 0, 0);
					drawString(g, "動画のリンク（青文字）をクリックすると、" +
					"プレイリスト順にお好み再生します。また、このリストは保存可能です。",
													20, 20, 150, 220);
					if (showLevel % 4 != 1) {
						g.DrawEllipse(pen, 190, 10, 120, 50);
						string s = "実際はココに動画が表示されます。";
						g.DrawString(s, font, Brushes.Red, new Rectangle(220, 150, 200, 100));
					}
				}
			}			// if menu == 3
			// A new pen and font are made on every paint, so both are disposed here.
			pen.Dispose();
			font.Dispose();
		}				// pbxImage_Paint

		/// <summary>
		/// A user drag jumps the step counter, and the timer then continues from the new position.
		/// </summary>
		private void tbRest_Scroll(object sender, System.EventArgs e) {
			showLevel = tbRest.Value;
		}

		private void tbRest_ValueChanged(object sender, System.EventArgs e) {
		
		}

		/// <summary>
		/// Maximum 72 gives six 12-step bands, which match the five explicit branches plus the
		/// final else in topic 0. A failure to load any picture closes the form.
		/// </summary>
		private void btnHelp1_Click(object sender, System.EventArgs e) {
			try {
				bmp101 = new Bitmap("manual\\sp1-01.JPG");
				bmp102 = new Bitmap("manual\\sp1-02.JPG");
				bmp103 = new Bitmap("manual\\sp1-03.JPG");
				bmp104 = new Bitmap("manual\\sp1-04.JPG");
				bmp105 = new Bitmap("manual\\sp1-05.JPG");
				bmp106 = new Bitmap("manual\\sp1-06.JPG");
				menu = 0;
				showLevel = 0;
				tbRest.Maximum = 72;
				tbRest.Minimum = 0;
			} catch {
				System.Windows.Forms.MessageBox.Show(
					"必要なファイルがmanualフォルダ内に見つかりません。" +
					"manualフォルダもコピーしてください。",
											null, MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.Close();
			}
		}

		private void btnHelp2_Click(object sender, System.EventArgs e) {
			try {
				bmp101 = new Bitmap("manual\\sp3-02.JPG");
				bmp102 = new Bitmap("manual\\sp2-01.JPG");
				// Maximum 24 covers the two bands of topic 1. Its first picture reuses a topic 3
				// screenshot.
				menu = 1;
				showLevel = 0;
				tbRest.Maximum = 24;
				tbRest.Minimum = 0;
			} catch {
				System.Windows.Forms.MessageBox.Show(
					"必要なファイルがmanualフォルダ内に見つかりません。" +
					"manualフォルダもコピーしてください。",
					null, MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.Close();
			}
		}

		private void btnHelp3_Click(object sender, System.EventArgs e) {
			try {
				bmp101 = new Bitmap("manual\\sp3-01.JPG");
				bmp102 = new Bitmap("manual\\sp3-02.JPG");
				bmp103 = new Bitmap("manual\\sp3-03.JPG");
				bmp104 = new Bitmap("manual\\sp3-04.JPG");
				bmp105 = new Bitmap("manual\\sp3-05.JPG");
				bmp106 = new Bitmap("manual\\sp3-06.JPG");
				bmp107 = new Bitmap("manual\\sp3-07.JPG");
				// Steps 85–96 show the same picture as steps 73–84 and differ only in their
				// caption and marks.
				bmp108 = bmp107;
				bmp109 = new Bitmap("manual\\sp3-09.JPG");
				bmp110 = new Bitmap("manual\\sp3-10.JPG");
				showLevel = 0;
				menu = 2;
				// 120 steps give ten bands of 12, one for each branch of topic 2.
				tbRest.Maximum = 120;
				tbRest.Minimum = 0;
			} catch {
				System.Windows.Forms.MessageBox.Show(
				"必要なファイルがmanualフォルダ内に見つかりません。" +
				"manualフォルダもコピーしてください。",
												null, MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.Close();
			}
		}

		private void btnHelp4_Click(object sender, System.EventArgs e) {
			try {
				bmp101 = new Bitmap("manual\\sp3-09.JPG");
				bmp102 = new Bitmap("manual\\sp3-12.JPG");
				bmp103 = new Bitmap("manual\\sp3-13.JPG");
				bmp104 = new Bitmap("manual\\sp3-14.JPG");
				bmp105 = new Bitmap("manual\\sp3-15.JPG");
				showLevel = 0;
				menu = 3;
				// 60 steps give five bands of 12, one for each branch of topic 3.
				tbRest.Maximum = 60;
				tbRest.Minimum = 0;
			} catch {
				System.Windows.Forms.MessageBox.Show(
				"必要なファイルがmanualフォルダ内に見つかりません。" +
				"manualフォルダもコピーしてください。",
												null, MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.Close();
			}
		}

		private void button1_Click(object sender, System.EventArgs e) {
			Close();
		}
	} // Splash class

	public class MoveMovie {
		public string from = null;
		public string to = null;
	}

}
