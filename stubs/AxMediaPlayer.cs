namespace AxMediaPlayer { public class AxMediaPlayer : System.Windows.Forms.Control {} }
