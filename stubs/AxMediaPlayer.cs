// Compile-only shell: filled by the play issue (the stand-in for the media player ActiveX control).
namespace AxMediaPlayer
{
	public class AxMediaPlayer : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
	{
		public System.Windows.Forms.AxHost.State OcxState;
		// Setting it opens the movie (an exception when it cannot be opened); "" closes it.
		public string FileName;
		// Seconds.
		public double CurrentPosition;
		public double Duration;
		public MediaPlayer.MPPlayStateConstants PlayState;
		public int Volume;
		public void BeginInit() {}
		public void EndInit() {}
		public void Play() {}
		public void Pause() {}
		public void Stop() {}
	}
}
