/*
 * A fixed-size dialog in which the user types a folder or picks one with the folder browser, and
 * may tick the copy option. The caller reads DirectoryPath and isCopy after the dialog closes with
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorveZa
{
	/// <summary>
	/// 再整理で動画を検索するフォルダを選ぶダイアログ
	/// </summary>
	public class DirPicker : System.Windows.Forms.Form
	{
		// 選ばれたフォルダ
		public string DirectoryPath;
		// trueなら、アルバムデータを移動せずにコピーする
		public bool isCopy;

		private Label lblDescription = new Label();
		private TextBox tbDir = new TextBox();
		private Button btnBrowse = new Button();
		private CheckBox cbxCopy = new CheckBox();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();

		public DirPicker(string description)
		{
			this.Text = "フォルダの選択";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(440, 136);

			lblDescription.Text = description;
			lblDescription.SetBounds(8, 8, 424, 36);
			tbDir.SetBounds(8, 48, 344, 20);
			btnBrowse.Text = "参照...";
			btnBrowse.SetBounds(360, 46, 72, 24);
			btnBrowse.Click += new EventHandler(btnBrowse_Click);
			cbxCopy.Text = "移動せずにコピーする";
			cbxCopy.SetBounds(8, 76, 424, 24);
			btnOK.Text = "OK";
			// Because this DialogResult is set, a click (or Enter, via AcceptButton) runs
			// btnOK_Click first and then closes the dialog with OK.
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(272, 104, 76, 24);
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.Text = "キャンセル";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(356, 104, 76, 24);

			this.Controls.AddRange(new Control[] {lblDescription, tbDir, btnBrowse, cbxCopy, btnOK, btnCancel});
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.Description = lblDescription.Text;
			// The browser opens at whatever is typed in the box.
			fbd.SelectedPath = tbDir.Text;
			if (fbd.ShowDialog(this) == DialogResult.OK)
			{
				tbDir.Text = fbd.SelectedPath;
			}
		}

		/// <summary>
		/// Both fields are set only here, so after Cancel they keep their previous values. The text
		/// is taken as typed, an empty string included.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			DirectoryPath = tbDir.Text;
			isCopy = cbxCopy.Checked;
		}
	}
}
