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

    public delegate void LevelChangedEventHandler(object sender, LevelEventArgs e);
}
