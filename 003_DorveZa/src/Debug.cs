using System;
using System.Windows.Forms;

namespace DorveZa
{
	// Compile-only shell: filled by the relink and Debug issue.
	public class Debug : System.Windows.Forms.Form
	{
		public Start start;
	}
}
