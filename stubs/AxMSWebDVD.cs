// Stand-in for the DVD ActiveX control (AxMSWEBDVDLib.AxMSWebDVD, MSWebDVD) and the two enums of its
// type library that DvdView reads (MSWEBDVDLib.DVDDomainConstants, DVDFilterState); only the members
// DvdView calls. The disc is the folder set in DVDDirectory: its titles are the VTS_nn_0.IFO files
// there in name order, a title's length is the sum of its VTS_nn_k.VOB lengths (k >= 1, their frames
// counted by Debian's ffprobe). Play from the stop domain goes to the disc menu; PlayChapterInTitle (chapters are not
// read: a chapter starts at the title's start) and PlayAtTimeInTitle go to the title domain at that
// time and play; Pause and Stop change the state. Times are "hh:mm:ss:ff" strings (ff: frames, 30 a
// second). While a title plays its time runs, and the control shows the VOB's frame at the current
// second (ffmpeg).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MSWEBDVDLib;

namespace AxMSWEBDVDLib
{
	public class AxMSWebDVD : Control, System.ComponentModel.ISupportInitialize
	{
		public AxHost.State OcxState;	// the designer's saved state; nothing in it is used
		public int Volume;				// kept only: the stand-in plays no sound

		string dir;
		List<string> titles = new List<string>();	// "nn" of each VTS_nn_0.IFO
		Dictionary<string, double> vobSec = new Dictionary<string, double>();
		int domain = (int)DVDDomainConstants.dvdDomain_Stop;
		DVDFilterState state = DVDFilterState.dvdState_Stopped;
		int title;
		double pos;			// seconds into the title when the state last changed
		DateTime since;		// when it last began running
		Timer repaint = new Timer();
		Bitmap frame;
		int frameSec = -1;

		public AxMSWebDVD()
		{
			BackColor = Color.Black;
			repaint.Interval = 500;
			repaint.Tick += delegate { if (domain == (int)DVDDomainConstants.dvdDomain_Title && (int)Position != frameSec) Invalidate(); };
			repaint.Start();
		}

		public void BeginInit() {}
		public void EndInit() {}

		// null or "": the real control then looks for a disc in a drive; here the folder set last stays.
		public string DVDDirectory
		{
			get { return dir; }
			set
			{
				if (string.IsNullOrEmpty(value))
					return;
				List<string> found = new List<string>();
				foreach (string f in Directory.GetFiles(value)) {
					Match m = Regex.Match(Path.GetFileName(f), @"^VTS_(\d\d)_0\.IFO$", RegexOptions.IgnoreCase);
					if (m.Success)
						found.Add(m.Groups[1].Value);
				}
				found.Sort();
				Stop();
				dir = value;
				titles = found;
			}
		}

		public int CurrentDomain { get { return domain; } }
		public DVDFilterState PlayState { get { return state; } }
		public int TitlesAvailable { get { return titles.Count; } }
		public string TotalTitleTime { get { return TimeStr(TitleSec(title)); } }
		public string CurrentTime { get { return TimeStr(Position); } }

		public void Play()
		{
			if (domain == (int)DVDDomainConstants.dvdDomain_Stop)
				domain = (int)DVDDomainConstants.dvdDomain_VideoManagerMenu;
			if (state != DVDFilterState.dvdState_Running) {
				since = DateTime.Now;
				state = DVDFilterState.dvdState_Running;
			}
		}

		public void Pause()
		{
			pos = Position;
			state = DVDFilterState.dvdState_Paused;
		}

		public void Stop()
		{
			domain = (int)DVDDomainConstants.dvdDomain_Stop;
			state = DVDFilterState.dvdState_Stopped;
			pos = 0;
			Invalidate();
		}

		public void PlayChapterInTitle(int title, int chapter)
		{
			PlayAtTimeInTitle(title, "00:00:00:00");
		}

		public void PlayAtTimeInTitle(int title, string time)
		{
			if (title < 1 || title > titles.Count)
				throw new ArgumentException("no title " + title + " in " + dir);
			string[] t = time.Split(':');
			this.title = title;
			domain = (int)DVDDomainConstants.dvdDomain_Title;
			pos = Math.Min(int.Parse(t[0]) * 3600 + int.Parse(t[1]) * 60 + int.Parse(t[2]) + int.Parse(t[3]) / 30.0, TitleSec(title));
			since = DateTime.Now;
			state = DVDFilterState.dvdState_Running;
			Invalidate();
		}

		double Position
		{
			get
			{
				if (domain != (int)DVDDomainConstants.dvdDomain_Title || state != DVDFilterState.dvdState_Running)
					return pos;
				return Math.Min(pos + (DateTime.Now - since).TotalSeconds, TitleSec(title));
			}
		}

		static string TimeStr(double sec)
		{
			int s = (int)sec;
			return (s / 3600).ToString("D2") + ":" + (s / 60 % 60).ToString("D2") + ":" + (s % 60).ToString("D2") + ":" + ((int)((sec - s) * 30)).ToString("D2");
		}

		// The title's VOBs (VTS_nn_1.VOB, VTS_nn_2.VOB, ...) in order.
		List<string> Vobs(int title)
		{
			List<string> vobs = new List<string>();
			if (title < 1 || title > titles.Count)
				return vobs;
			foreach (string f in Directory.GetFiles(dir))
				if (Regex.IsMatch(Path.GetFileName(f), @"^VTS_" + titles[title - 1] + @"_[1-9]\.VOB$", RegexOptions.IgnoreCase))
					vobs.Add(f);
			vobs.Sort(StringComparer.OrdinalIgnoreCase);
			return vobs;
		}

		double TitleSec(int title)
		{
			double sum = 0;
			foreach (string vob in Vobs(title))
				sum += VobSec(vob);
			return sum;
		}

		double VobSec(string vob)
		{
			double sec;
			if (!vobSec.TryGetValue(vob, out sec)) {
				// Frames counted over the frame rate: ffprobe's own duration of a VOB leaves out its last frames.
				string[] o = Run("ffprobe", "-v error -select_streams v:0 -count_packets -show_entries stream=r_frame_rate,nb_read_packets -of default=nw=1:nk=1 \"" + vob + "\"").Trim().Split('/', '\n');
				sec = o.Length == 3 ? double.Parse(o[2]) * double.Parse(o[1]) / double.Parse(o[0]) : 0;
				vobSec[vob] = sec;
			}
			return sec;
		}

		static string Run(string exe, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(exe, args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi)) {
				string o = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return o;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (domain != (int)DVDDomainConstants.dvdDomain_Title)
				return;
			int sec = (int)Position;
			if (sec != frameSec) {
				frameSec = sec;
				if (frame != null)
					frame.Dispose();
				frame = null;
				double at = sec;
				foreach (string vob in Vobs(title)) {
					if (at < VobSec(vob)) {
						frame = Frame(vob, at);
						break;
					}
					at -= VobSec(vob);
				}
			}
			if (frame != null)
				e.Graphics.DrawImage(frame, ClientRectangle);
		}

		static Bitmap Frame(string vob, double at)
		{
			ProcessStartInfo psi = new ProcessStartInfo("ffmpeg", "-v error -ss " + at.ToString(System.Globalization.CultureInfo.InvariantCulture)
				+ " -i \"" + vob + "\" -frames:v 1 -f image2pipe -vcodec bmp -");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardInput = true;
			using (Process p = Process.Start(psi)) {
				MemoryStream ms = new MemoryStream();
				p.StandardOutput.BaseStream.CopyTo(ms);
				p.WaitForExit();
				if (ms.Length == 0)
					return null;
				ms.Position = 0;
				return new Bitmap(ms);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				repaint.Dispose();
				if (frame != null)
					frame.Dispose();
			}
			base.Dispose(disposing);
		}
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
