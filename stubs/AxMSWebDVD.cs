// Compile-only shell: filled by the DVD issue.
namespace AxMSWEBDVDLib
{
	public class AxMSWebDVD : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
	{
		public System.Windows.Forms.AxHost.State OcxState;
		public string DVDDirectory;
		public int CurrentDomain;
		public MSWEBDVDLib.DVDFilterState PlayState;
		public int TitlesAvailable;
		public string TotalTitleTime;
		public string CurrentTime;
		public int Volume;
		public void BeginInit() {}
		public void EndInit() {}
		public void Play() {}
		public void Pause() {}
		public void Stop() {}
		public void PlayChapterInTitle(int title, int chapter) {}
		public void PlayAtTimeInTitle(int title, string time) {}
	}
}

namespace MSWEBDVDLib
{
	public enum DVDDomainConstants
	{
		dvdDomain_FirstPlay = 1,
		dvdDomain_VideoManagerMenu = 2,
		dvdDomain_VideoTitleSetMenu = 3,
		dvdDomain_Title = 4,
		dvdDomain_Stop = 5,
	}

	public enum DVDFilterState
	{
		dvdState_Stopped = 0,
		dvdState_Paused = 1,
		dvdState_Running = 2,
	}
}
