using System;
using System.Windows.Forms;

namespace DorveZa
{
	// Compile-only shell: filled by the play issue.
	public class WMCtrlSep : System.Windows.Forms.Form
	{
		public PictureBox[] clientPbx;
		public int[] secArry;
		public Start startFrm;
		public void setMovie(string playFile, string orgFile, int totalSec, int startSec, bool autoPlayNext, string fePath) {}
		public void startMovie() {}
	}
}
