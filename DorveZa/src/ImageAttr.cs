/*
 * Groups a string, a picture box and a checkbox for one image.
 */
using System.Windows.Forms;

namespace DorveZa
{
	public class ImageAttr
	{
		public string fn;
		public PictureBox pbx;
		public CheckBox cbxLocal;

		public ImageAttr()
		{
		}
	}
}
