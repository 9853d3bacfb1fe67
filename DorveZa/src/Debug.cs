/*
 * Shows the settings file named by start.getSettingPath() as read-only, unwrapped lines filling
 * the window, with the path in the title; start must be set before the form loads, because
 * Debug_Load reads it. If reading fails, the text box shows the exception message.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DorveZa
{
	/// <summary>
	/// デバッグタブの詳細表示：startが保存している設定(WriteSettingのXML)を読み取り専用で表示する
	/// </summary>
	public class Debug : System.Windows.Forms.Form
	{
		public Start start;

		private TextBox tbSetting = new TextBox();

		public Debug()
		{
			this.Text = "デバッグ";
			this.ClientSize = new Size(640, 480);
			tbSetting.Multiline = true;
			tbSetting.ReadOnly = true;
			tbSetting.ScrollBars = ScrollBars.Both;
			tbSetting.WordWrap = false;
			tbSetting.Dock = DockStyle.Fill;
			this.Controls.Add(tbSetting);
			this.Load += new EventHandler(Debug_Load);
		}

		private void Debug_Load(object sender, EventArgs e)
		{
			string path = start.getSettingPath();
			this.Text = "デバッグ : " + path;
			try
			{
				tbSetting.Lines = File.ReadAllLines(path);
			}
			catch (Exception err)
			{
				tbSetting.Text = err.Message;
			}
		}
	}
}
