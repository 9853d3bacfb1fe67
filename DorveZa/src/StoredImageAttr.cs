/*
 * Plain field holder grouping a PictureBox with string and integer values.
 */
using System.Windows.Forms;

namespace DorveZa {
    public class StoredImageAttr {
        public PictureBox pbx;
        public string fn;
        public string dest;
        public int pos;
        public int sec;
    }

}
