/*
 * Declares visibility, execution-mode and playlist enums and an event-handler delegate for level
 * changes.
 */
using System.Windows.Forms;

namespace DorveZa
{
    /// <summary>
    /// Visibility state enumeration
    /// </summary>
    public enum visibleMode
    {
        Invisible,
        Disabled,
        Normal,
    }

	/// <summary>
	/// Explicit values keep int casts stable if members are reordered.
	/// </summary>
	public enum ExecMode{
		P2P =0,
		Share =1,
		Lite=2,
		DX  =3
	}
	public enum ExecPlayList{
		NoLicense=0,
		NoUse=1,
		Use=2
	}
	public enum PlayListMode{
		Hide=0, No=1, Play=2
	}
    public delegate void LevelChangedEventHandler(object sender, LevelEventArgs e);
}
