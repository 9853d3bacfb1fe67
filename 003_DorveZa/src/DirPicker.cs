using System;
using System.Windows.Forms;

namespace DorveZa
{
	// Compile-only shell: filled by the relink issue.
	public class DirPicker : System.Windows.Forms.Form
	{
		public string DirectoryPath;
		public bool isCopy;
		public DirPicker(string description) {}
	}
}
