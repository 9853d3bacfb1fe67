/*
 * Lets the user rename the current album folder or create a new one, each named "ALBUM-" plus a
 * title of at most 16 characters. Both handlers first point selectedFolder at the current folder.
 * They reject bad input with a localized error and a Cancel result. Otherwise they rename or
 * create through the shared album list and point selectedFolder at the new name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace DorveZa
{
	public class AddAlbum : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by both button handlers to the current folder first, then replaced by the target
		/// name once the checks pass.
		/// </summary>
		public string selectedFolder;
		private System.Windows.Forms.Label lblCurFolder;
		private System.Windows.Forms.TextBox tbCurTitle;
		private System.Windows.Forms.TextBox tbNewTitle;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.GroupBox gbModify;
		private System.Windows.Forms.GroupBox gbNew;
		private System.Windows.Forms.TextBox tbNew;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Label lblNewFolder;
		private System.Windows.Forms.Label lblNote;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddAlbum()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Captions come from localized strings at run time, replacing the fixed designer texts
			// set in InitializeComponent.
			this.Text				= RM.l.GetString("AA_FORM_TEXT");
			gbModify.Text			= RM.l.GetString("AA_GBMODIFY_TEXT");
			lblCurFolder.Text		= RM.l.GetString("AA_LBLCURFOLDER_TEXT");
			lblNewFolder.Text		= RM.l.GetString("AA_LBLNEWFOLDER_TEXT");
			btnUpdate.Text			= RM.l.GetString("AA_BTNUPDATE_TEXT");
			gbNew.Text				= RM.l.GetString("AA_GBNEW_TEXT");
			btnNew.Text				= RM.l.GetString("AA_BTNNEW_TEXT");
			lblNote.Text			= RM.l.GetString("AA_LBLNOTE_TEXT");

		}

		/// <summary>
		/// 使用されているリソースに対してクリーンアップを実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.gbModify = new System.Windows.Forms.GroupBox();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.tbNewTitle = new System.Windows.Forms.TextBox();
			this.lblNewFolder = new System.Windows.Forms.Label();
			this.tbCurTitle = new System.Windows.Forms.TextBox();
			this.lblCurFolder = new System.Windows.Forms.Label();
			this.gbNew = new System.Windows.Forms.GroupBox();
			this.btnNew = new System.Windows.Forms.Button();
			this.tbNew = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblNote = new System.Windows.Forms.Label();
			this.gbModify.SuspendLayout();
			this.gbNew.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbModify
			// 
			this.gbModify.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.btnUpdate,
																				   this.tbNewTitle,
																				   this.lblNewFolder,
																				   this.tbCurTitle,
																				   this.lblCurFolder});
			this.gbModify.Location = new System.Drawing.Point(8, 8);
			this.gbModify.Name = "gbModify";
			this.gbModify.Size = new System.Drawing.Size(440, 72);
			this.gbModify.TabIndex = 1;
			this.gbModify.TabStop = false;
			this.gbModify.Text = "名称変更";
			// 
			// btnUpdate
			// 
			this.btnUpdate.BackColor = System.Drawing.Color.LightBlue;
			this.btnUpdate.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUpdate.Location = new System.Drawing.Point(344, 32);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(88, 32);
			this.btnUpdate.TabIndex = 5;
			this.btnUpdate.Text = "名称変更";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// tbNewTitle
			// 
			this.tbNewTitle.Location = new System.Drawing.Point(152, 40);
			this.tbNewTitle.MaxLength = 16;
			this.tbNewTitle.Name = "tbNewTitle";
			this.tbNewTitle.Size = new System.Drawing.Size(176, 19);
			this.tbNewTitle.TabIndex = 4;
			this.tbNewTitle.Text = "";
			// 
			// lblNewFolder
			// 
			this.lblNewFolder.Location = new System.Drawing.Point(16, 40);
			this.lblNewFolder.Name = "lblNewFolder";
			this.lblNewFolder.Size = new System.Drawing.Size(136, 23);
			this.lblNewFolder.TabIndex = 3;
			this.lblNewFolder.Text = "⇒ 新：ALBUM-";
			this.lblNewFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbCurTitle
			// 
			this.tbCurTitle.Enabled = false;
			this.tbCurTitle.Location = new System.Drawing.Point(152, 16);
			this.tbCurTitle.MaxLength = 16;
			this.tbCurTitle.Name = "tbCurTitle";
			this.tbCurTitle.Size = new System.Drawing.Size(176, 19);
			this.tbCurTitle.TabIndex = 2;
			this.tbCurTitle.Text = "";
			// 
			// lblCurFolder
			// 
			this.lblCurFolder.Location = new System.Drawing.Point(16, 16);
			this.lblCurFolder.Name = "lblCurFolder";
			this.lblCurFolder.Size = new System.Drawing.Size(136, 23);
			this.lblCurFolder.TabIndex = 1;
			this.lblCurFolder.Text = "旧：ALBUM-";
			this.lblCurFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbNew
			// 
			this.gbNew.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.btnNew,
																				this.tbNew,
																				this.label2});
			this.gbNew.Location = new System.Drawing.Point(8, 88);
			this.gbNew.Name = "gbNew";
			this.gbNew.Size = new System.Drawing.Size(440, 56);
			this.gbNew.TabIndex = 2;
			this.gbNew.TabStop = false;
			this.gbNew.Text = "新規アルバムフォルダ追加";
			// 
			// btnNew
			// 
			this.btnNew.BackColor = System.Drawing.Color.LightBlue;
			this.btnNew.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnNew.Location = new System.Drawing.Point(344, 16);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(88, 32);
			this.btnNew.TabIndex = 6;
			this.btnNew.Text = "新規作成";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// tbNew
			// 
			this.tbNew.Location = new System.Drawing.Point(152, 25);
			this.tbNew.MaxLength = 16;
			this.tbNew.Name = "tbNew";
			this.tbNew.Size = new System.Drawing.Size(176, 19);
			this.tbNew.TabIndex = 4;
			this.tbNew.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "ALBUM-";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblNote
			// 
			this.lblNote.Location = new System.Drawing.Point(16, 152);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(408, 40);
			this.lblNote.TabIndex = 4;
			this.lblNote.Text = "アルバムの削除はエクスプローラなどを用い手動でフォルダ削除してください。";
			// 
			// AddAlbum
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(456, 197);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblNote,
																		  this.gbNew,
																		  this.gbModify});
			this.Name = "AddAlbum";
			this.Text = "アルバム新規追加・名称変更";
			this.Load += new System.EventHandler(this.AddAlbum_Load);
			this.gbModify.ResumeLayout(false);
			this.gbNew.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void AddAlbum_Load(object sender, System.EventArgs e)
		{
			// Takes the text after the first hyphen, so "ALBUM-Trip" gives "Trip". With no hyphen,
			// IndexOf returns -1, so the whole name is kept.
			tbCurTitle.Text = A_MV_ALBUM.albumFolder.Substring(A_MV_ALBUM.albumFolder.IndexOf("-") + 1);
			// Prefilled with the same title, so the unchanged check in btnUpdate_Click fails until
			// the user edits it.
			tbNewTitle.Text = A_MV_ALBUM.albumFolder.Substring(A_MV_ALBUM.albumFolder.IndexOf("-") + 1);
		}

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			selectedFolder = A_MV_ALBUM.albumFolder;
			if(tbCurTitle.Text == tbNewTitle.Text)
			{
				MessageBox.Show(RM.l.GetString("AA_NO_CHG_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				// The button's OK result is set on the form before Click runs, so setting Cancel
				// here stops the dialog from reporting success.
				this.DialogResult = DialogResult.Cancel;
				return;
			}
			if(tbNewTitle.Text.Length == 0)
			{
				MessageBox.Show(RM.l.GetString("AA_NO_BLANK_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			string strAlbumName = "ALBUM-" + tbNewTitle.Text;
			// This is a relative path, so the check runs against the process's current directory.
			if(Directory.Exists(strAlbumName))
			{
				MessageBox.Show(RM.l.GetString("AA_EXIST_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			// A false result from Update shows an error and cancels the dialog.
			if(!A_MV_ALBUM.albumList.Update(A_MV_ALBUM.albumFolder, strAlbumName))
			{
				MessageBox.Show(RM.l.GetString("AA_NO_MDFY_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}
			selectedFolder = strAlbumName;
		}

		private void btnNew_Click(object sender, System.EventArgs e)
		{
			selectedFolder = A_MV_ALBUM.albumFolder;
			// Unlike renaming, there is no unchanged check here; an empty title is the first
			// rejection.
			if(tbNew.Text.Length == 0)
			{
				MessageBox.Show(RM.l.GetString("AA_NO_BLANK_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			string strNewAlbumName = "ALBUM-" + tbNew.Text;
			if(Directory.Exists(strNewAlbumName))
			{
				MessageBox.Show(RM.l.GetString("AA_EXIST_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			if(!A_MV_ALBUM.albumList.New(strNewAlbumName))
			{
				MessageBox.Show(RM.l.GetString("AA_NO_CREAT_MSG")
					, null
					, MessageBoxButtons.OK
					, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.Cancel;
				return;
			}
			selectedFolder = strNewAlbumName;
		}
	}
}
