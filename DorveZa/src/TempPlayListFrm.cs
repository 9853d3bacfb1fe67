/*
 * A top-most playlist window that keeps an ordered list of movie entries and can save it to and
 * load it from .ply XML files. Each row of dtList holds a path, a FileEval, an optional PlayPart
 * and the UcPlItem control that shows the entry. updateList rebuilds the panel from the rows, so
 * the row order is both the display order and the play order that playFileInList steps through.
 * Dragging an item reorders the rows. The didModify flag tracks unsaved changes and is checked by
 * the close button.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml.Serialization;

namespace DorveZa
{
	public class TempPlayListFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the owner before the form is shown; Load and addPlayPart use it without a null
		/// check.
		/// </summary>
		public Start startFrm;
		/// <summary>
		/// Row index of the item pressed at the start of a drag, or -1 if the sender was not found
		/// among the rows.
		/// </summary>
		int dragFromIndex;
		bool isDragging = false;

		/// <summary>
		/// The last chosen .ply path; it pre-fills both file dialogs and appears in the title.
		/// </summary>
		string saveFl = "";

		/// <summary>
		/// Set by add, remove and drag, and cleared after a successful save or open.
		/// </summary>
		public bool didModify = false;


		private System.Data.DataSet dsList;
		private System.Data.DataTable dtList;
		private System.Data.DataColumn dcPath;
		private System.Data.DataColumn dcPlayPart;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlList;
		private System.Windows.Forms.DataGrid dgList;
		private System.Windows.Forms.Button btnSave;
		private System.Data.DataColumn dcFe;
		private System.Data.DataColumn dcPlItem;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Splitter splitter1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TempPlayListFrm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.dtList = new System.Data.DataTable();
			this.dcPath = new System.Data.DataColumn();
			this.dcPlayPart = new System.Data.DataColumn();
			this.dcFe = new System.Data.DataColumn();
			this.dcPlItem = new System.Data.DataColumn();
			this.dsList = new System.Data.DataSet();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.pnlList = new System.Windows.Forms.Panel();
			this.dgList = new System.Windows.Forms.DataGrid();
			this.splitter1 = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.dtList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsList)).BeginInit();
			this.pnlTop.SuspendLayout();
			this.pnlList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgList)).BeginInit();
			this.SuspendLayout();
			// 
			// dtList
			// 
			this.dtList.Columns.AddRange(new System.Data.DataColumn[] {
																		this.dcPath,
																		this.dcPlayPart,
																		this.dcFe,
																		this.dcPlItem});
			this.dtList.TableName = "dtList";
			// 
			// dcPath
			// 
			this.dcPath.AllowDBNull = false;
			this.dcPath.ColumnName = "dcPath";
			// 
			// dcPlayPart
			// 
			this.dcPlayPart.ColumnName = "dcPlayPart";
			this.dcPlayPart.DataType = typeof(object);
			// 
			// dcFe
			// 
			this.dcFe.ColumnName = "dcFe";
			this.dcFe.DataType = typeof(object);
			// 
			// dcPlItem
			// 
			this.dcPlItem.Caption = "dcPlItem";
			this.dcPlItem.ColumnName = "dcPlItem";
			this.dcPlItem.DataType = typeof(object);
			// 
			// dsList
			// 
			this.dsList.DataSetName = "dsList";
			this.dsList.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsList.Tables.AddRange(new System.Data.DataTable[] {
																		this.dtList});
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label1,
																				 this.btnClose,
																				 this.btnOpen,
																				 this.btnSave});
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(856, 40);
			this.pnlTop.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(200, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(456, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "お好みシーンの変更はこのリストに記憶され、主の動画ファイルリスト側には影響しませんので、お好み部分を変えたプレイリストを多数作成できます。";
			// 
			// btnClose
			// 
			this.btnClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnClose.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnClose.Location = new System.Drawing.Point(781, 0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 40);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "X";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(8, 8);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.TabIndex = 1;
			this.btnOpen.Text = "開く";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(96, 8);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "保存";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// pnlList
			// 
			this.pnlList.AutoScroll = true;
			this.pnlList.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.dgList,
																				  this.splitter1});
			this.pnlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlList.Location = new System.Drawing.Point(0, 40);
			this.pnlList.Name = "pnlList";
			this.pnlList.Size = new System.Drawing.Size(856, 317);
			this.pnlList.TabIndex = 2;
			// 
			// dgList
			// 
			this.dgList.DataMember = "";
			this.dgList.DataSource = this.dtList;
			this.dgList.Dock = System.Windows.Forms.DockStyle.Top;
			this.dgList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgList.Location = new System.Drawing.Point(0, 3);
			this.dgList.Name = "dgList";
			this.dgList.Size = new System.Drawing.Size(856, 144);
			this.dgList.TabIndex = 1;
			this.dgList.Visible = false;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(856, 3);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// TempPlayListFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(856, 357);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnlList,
																		  this.pnlTop});
			this.Name = "TempPlayListFrm";
			this.Text = "プレイリスト";
			this.TopMost = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TempPlayListFrm_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TempPlayListFrm_Closing);
			this.Load += new System.EventHandler(this.TempPlayListFrm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dtList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsList)).EndInit();
			this.pnlTop.ResumeLayout(false);
			this.pnlList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgList)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// プレイリストへ追加する
		/// </summary>
		public void addPlayPart(string path, FileEval fe, PlayPart pp, bool doUpdateList)
		{
			// Entries whose file is missing are rejected with a status message, so loading a list
			// also drops entries whose files have gone.
			if (!File.Exists(path))
			{
				startFrm.StatusPrint(2, "サムネイル化した動画のみプレイリスト追加できます。");
				return;
			}

			DataRow dr = dtList.NewRow();
			dr["dcPath"] = path;
			dr["dcFe"] = fe;
			// A missing PlayPart is stored as DBNull, and btnSave_Click maps DBNull back to null.
			if (pp == null)
			{
				dr["dcPlayPart"] = DBNull.Value;
			}
			else
			{
				dr["dcPlayPart"] = pp;
			}

			// Each row owns its own UcPlItem; the mouse handlers wired here implement drag
			// reordering.
			UcPlItem ucPlItm = new UcPlItem(path, fe, pp, startFrm);
			ucPlItm.MouseUp += new System.Windows.Forms.MouseEventHandler(ucPlItem_MouseUp);
			ucPlItm.MouseMove += new System.Windows.Forms.MouseEventHandler(ucPlItem_MouseMove);
			ucPlItm.MouseDown += new System.Windows.Forms.MouseEventHandler(ucPlItem_MouseDown);
			ucPlItm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));

			dr["dcPlItem"] = ucPlItm;
			dtList.Rows.Add(dr);
			// Bulk callers such as btnOpen_Click pass false and then rebuild the view once at the
			// end.
			if (doUpdateList) updateList();
            TopMost = true;
            didModify = true;

		}
		/// <summary>
		/// リストからビューを構築する
		/// </summary>
		private void updateList()
		{

			int nextLocY = 0;
			// The whole panel is rebuilt from the rows, stacking the items top to bottom; with
			// items 60 pixels high they land at y = 0, 60 and 120.
			pnlList.Controls.Clear();

			// The grid is hidden by the designer; when it is shown, it sits above the items with a
			// 5 pixel gap.
			if (dgList.Visible)
			{
				pnlList.Controls.Add(dgList);
				nextLocY += dgList.Height + 5;
				dgList.Refresh();
			}
			// listview更新
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				UcPlItem ucPlItem = (UcPlItem)dtList.Rows[i]["dcPlItem"];

				pnlList.Controls.Add(ucPlItem);
				ucPlItem.Location = new Point(0, nextLocY);
				nextLocY += ucPlItem.Size.Height;

			}
		}

		/// <summary>
		/// プレイリストから削除する
		/// </summary>
		public void removePlayPart(UcPlItem plitm)
		{
			pnlList.Controls.Remove(plitm);
			// The row is found by control reference; CloseImage runs only if a matching row
			// exists.
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				if (plitm == (UcPlItem)dtList.Rows[i]["dcPlItem"])
				{
					// データセットからも削除
					dtList.Rows.RemoveAt(i);
					plitm.CloseImage();
					break;
				}
			}
			updateList();
			didModify = true;
		}

		/// <summary>
		/// リスト上のあるコマを再生させる
		/// </summary>
		public void playFileInList(UcPlItem curItm, int mode)
		{
			// 再生中のコマを探す

			int playItmInx = -1;
			// Modes 0 and 2 step back to row i-1 and mode 1 steps forward to i+1. With 5 rows,
			// mode 1 from row 3 picks row 4, while from row 4 the index stays -1 and the
			// end-of-list status is shown. An item not in the list also leaves -1.
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				if (curItm == (UcPlItem)dtList.Rows[i]["dcPlItem"])
				{
					if (mode == 0 || mode == 2)
					{
						if (0 <= (i - 1))
						{
							playItmInx = i - 1;
						}
					}
					if (mode == 1)
					{
						if ((i + 1) < dtList.Rows.Count)
						{
							playItmInx = i + 1;
						}
					}
					break;
				}
			}


			if (playItmInx != -1)
			{
				UcPlItem nextPlayItem = (UcPlItem)dtList.Rows[playItmInx]["dcPlItem"];

				//画面表示をそれに合わせる。
				Point scrPos = new Point(0, playItmInx * nextPlayItem.Size.Height);
				pnlList.AutoScrollPosition = scrPos;
				pnlList.Refresh();

				// 値に従って個々のコマに再生させる
				if (mode == 2)
				{
					// お好みシーン再生
					nextPlayItem.playMovie(1);
				}
				else
				{
					// 全曲再生
					nextPlayItem.playMovie(0);
				}
			}
			else
			{
				startFrm.StatusPrint(2, RM.l.GetString("START_SM_LIST_END"));

			}
		}


		/// <summary>
		/// リストの保存
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			StreamWriter sw = null;
			string fullpath;
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Play List (*.ply)|*.ply";
			dlg.DefaultExt = ".ply";
			dlg.Title = "保存。将来プレイリストファイルをリスト選択する予定ですので、PlayListフォルダ以下に保存することを推奨。";

			// A relative folder name, resolved against the current directory.
			dlg.InitialDirectory = "PlayList";

			dlg.FileName = saveFl;
			dlg.RestoreDirectory = true;
			if (dlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			fullpath = dlg.FileName;
			// saveFl is updated before the write, so even after a failed save the dialog offers
			// this name next time.
			saveFl = dlg.FileName;

			// Only the path and the PlayPart of each row are written; FileEval and the control are
			// rebuilt on open.
			PlayListItem[] objItem = new PlayListItem[dtList.Rows.Count];

			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				objItem[i] = new PlayListItem();
				objItem[i].xmlPath = (string)dtList.Rows[i]["dcPath"];
				if (dtList.Rows[i]["dcPlayPart"] != DBNull.Value)
				{
					objItem[i].pp = (PlayPart)dtList.Rows[i]["dcPlayPart"];
				}
				else
				{
					objItem[i].pp = null;
				}
			}
			try
			{
				// objItemをシリアライズ
				XmlSerializer xs1 = new XmlSerializer(typeof(PlayListItem[]));
				sw = new StreamWriter(fullpath);
				xs1.Serialize(sw, objItem);
				sw.Close();
			}
			catch (Exception ex)
			{
				// On a failed write the partial file is closed and deleted, and the list stays
				// unsaved.
				if (sw != null) sw.Close();
				File.Delete(fullpath);
				MessageBox.Show(ex + ":プレイリストの書き込みが出来ません。", null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			// The title and the saved flag change only once the write succeeded.
			this.Text = "プレイリスト - " + saveFl;
			didModify = false;
		}

		/// <summary>
		/// リストを開く
		/// </summary>
		private void btnOpen_Click(object sender, System.EventArgs e)
		{

			string fullpath;
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Play List (*.ply)|*.ply";
			dlg.DefaultExt = ".ply";

			dlg.InitialDirectory = "PlayList";

			dlg.FileName = saveFl;
			dlg.RestoreDirectory = true;
			if (dlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			fullpath = dlg.FileName;
			saveFl = dlg.FileName;

			// A file that vanished after selection ends the open silently.
			if (!File.Exists(fullpath))
			{
				return;
			}

			FileStream fs = null;
			PlayListItem[] objItem;
			try
			{
				// objItemをxmlからLoad
				XmlSerializer xs1 = new XmlSerializer(typeof(PlayListItem[]));
				fs = new FileStream(fullpath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				objItem = (PlayListItem[])xs1.Deserialize(fs);
				fs.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show("" + ex + ":設定ファイルの読み込みが出来ません。", null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				if (fs != null) fs.Close();
				return;
			}

			// The old rows are cleared, their items released, before the loaded items are added.
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				((UcPlItem)dtList.Rows[i]["dcPlItem"]).CloseImage();
				((UcPlItem)dtList.Rows[i]["dcPlItem"]).Dispose();
			}
			dtList.Clear();

			for (int i = 0; i < objItem.Length; i++)
			{
				// FileEval is re-read from each entry's path, and addPlayPart skips entries whose
				// file no longer exists.
				FileEval fe = FileEval.ReadFileEval(objItem[i].xmlPath);
				addPlayPart(objItem[i].xmlPath, fe, objItem[i].pp, false);

			}

			// addPlayPart set didModify for each item, which the following line resets.
			updateList();
			this.Text = "プレイリスト - " + saveFl;
			didModify = false; // 開いたままのリストは保存済
		}

		/// <summary>
		/// プレビューコマのドラッグ開始
		/// </summary>
		private void ucPlItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any press on an item starts a drag; the source row is found by control reference.
			isDragging = true;
			dragFromIndex = -1;
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				if(sender==(UcPlItem)dtList.Rows[i]["dcPlItem"])
				{
					dragFromIndex = i; 
					break;
				}
			}
		}

		/// <summary>
		/// プレビューコマのドラッグ中
		/// </summary>
		private void ucPlItem_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (isDragging)
			{
				this.Cursor = Cursors.Hand;
			}
		}

		/// <summary>
		/// プレビューコマのドラッグ終了
		/// </summary>
		private void ucPlItem_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (isDragging)
			{
				isDragging = false;

				this.Cursor = Cursors.Default;

				// マウスアップされた座標からドロップ先のコマを割り出す
				UcPlItem ucPlItm = (UcPlItem)sender;
				// The event point is in the item's own coordinates; it is converted to screen and
				// then panel coordinates, so GetChildAtPoint can find the item under the cursor.
				Point scrPos = ucPlItm.PointToScreen(new Point(e.X, e.Y));
				Point frmPos = pnlList.PointToClient(scrPos);

				Control chCtrl = pnlList.GetChildAtPoint(frmPos);
				int dragToIndex = -1;
				for (int i = 0; i < dtList.Rows.Count; i++)
				{
					if (chCtrl == (UcPlItem)dtList.Rows[i]["dcPlItem"])
					{
						System.Console.WriteLine("from={0}, to={1}", dragFromIndex, i);
						dragToIndex = i;
						break;
					}
				}


				// The source row's values are copied into a new row, the old row is removed, and
				// the new one is inserted at the target index. With rows A B C D E, dragging B to
				// D gives A C D B E, and dragging D to B gives A D B C E.
				if (dragFromIndex >= 0 && dragToIndex>=0  && dragFromIndex != dragToIndex)
				{
					
					DataRow newDr = dtList.NewRow();
					DataRow curDr = dtList.Rows[dragFromIndex];
					newDr["dcPath"] = curDr["dcPath"];
					newDr["dcFe"] = curDr["dcFe"];
					newDr["dcPlayPart"] = curDr["dcPlayPart"];
					newDr["dcPlItem"] = curDr["dcPlItem"];

					dtList.Rows.Remove(curDr);
					dtList.Rows.InsertAt(newDr, dragToIndex);
					updateList();
				}
				didModify = true;

			}
		}

		private void TempPlayListFrm_Load(object sender, System.EventArgs e)
		{
			// Position and size come from the bounds that Start stored when this window last
			// closed.
			this.Location = startFrm.GetTempPlayListRect().Location;
			this.Size = startFrm.GetTempPlayListRect().Size;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			if (didModify)
			{
				// The default button is No, so pressing Enter keeps the window open.
				DialogResult res = MessageBox.Show("変更後保存をしていません。閉じますか？", RM.l.GetString("MSGBOX_TITLEBAR_WARN"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if(DialogResult.No==res) return;
			}
			this.Close();
		}

		private void TempPlayListFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			if (startFrm != null)
			{
				// Bounds are handed back to Start so the next Load restores them.
				startFrm.SetTempPlayListRect(this.Left, this.Top, this.Width, this.Height);
			}


			// Each item's image is released here, whatever way the form is closed.
			for (int i = 0; i < dtList.Rows.Count; i++)
			{
				UcPlItem ucPlItem = (UcPlItem)dtList.Rows[i]["dcPlItem"];
				ucPlItem.CloseImage();
			}
		}

		private void TempPlayListFrm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Escape closes directly, without the unsaved-changes prompt in btnClose_Click.
			if (e.KeyCode == Keys.Escape)
			{
				this.Close();
			}
		}

	}
}
