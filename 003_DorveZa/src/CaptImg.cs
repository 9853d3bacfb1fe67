using System;
using System.Windows.Forms;

namespace DorveZa
{
	// Compile-only shell: filled by the register issue.
	public class CaptImg : System.Windows.Forms.Form
	{
		public ConfigData config;
		public string movieFile;
		public string fileBody;
		public string msgFromOrigin;
		public Start startFrm;
		public string albumFolder;
		public RegImgAttr[] selImg;
		public static int movieFileSize;
		public static int movieFileSec;
		public void deleteImgs() {}
		public bool CaptImgPreLoad() { return false; }
		public void CaptImg_Load(object sender, System.EventArgs e) {}
		public void button1_Click(object sender, System.EventArgs e) {}
	}
}
