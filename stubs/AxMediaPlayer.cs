// Stand-in for the media player ActiveX control (AxMediaPlayer.AxMediaPlayer) that WMCtrl and CaptImg host.
// Only the members they call. Through Debian's ffmpeg: FileName opens the movie and takes its length from
// ffprobe (a file ffprobe cannot read throws, as the control would); the control paints the frame at
// CurrentPosition (ffmpeg -ss POS -i FILE -frames:v 1), and while it plays a timer advances the position.
// Volume is only kept: the stand-in plays no sound.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using MediaPlayer;

namespace AxMediaPlayer
{
	public class AxMediaPlayer : Control, System.ComponentModel.ISupportInitialize
	{
		public AxHost.State OcxState;
		public int Volume;
		string fileName = "";
		double duration, position, playedFrom;
		DateTime playedAt;
		MPPlayStateConstants state = MPPlayStateConstants.mpClosed;
		Bitmap frame;
		bool fetching;
		Timer timer = new Timer();

		public AxMediaPlayer()
		{
			BackColor = Color.Black;
			timer.Interval = 200;
			timer.Tick += delegate { tick(); };
		}

		public void BeginInit() {}
		public void EndInit() {}

		// Setting it opens the movie (an exception when it cannot be opened); "" closes it.
		public string FileName
		{
			get { return fileName; }
			set {
				Stop();
				fileName = "";
				duration = position = 0;
				state = MPPlayStateConstants.mpClosed;
				setFrame(null);
				if (value == null || value == "")
					return;
				string err;
				string outp = run("ffprobe", "-v error -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + value + "\"", out err);
				if (!double.TryParse(outp.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out duration) || duration <= 0)
					throw new System.Runtime.InteropServices.COMException(err.Trim() != "" ? err.Trim() : value + ": no duration");
				fileName = value;
				state = MPPlayStateConstants.mpStopped;
				setFrame(grab(0));
			}
		}

		// Seconds.
		public double Duration { get { return duration; } }

		public double CurrentPosition
		{
			get {
				if (state == MPPlayStateConstants.mpPlaying)
					position = Math.Min(duration, playedFrom + (DateTime.Now - playedAt).TotalSeconds);
				return position;
			}
			set {
				position = playedFrom = Math.Max(0, Math.Min(duration, value));
				playedAt = DateTime.Now;
				// Not playing: the frame is fetched now, so a paint (or DrawToBitmap) right after shows it.
				if (state != MPPlayStateConstants.mpPlaying && fileName != "")
					setFrame(grab(position));
			}
		}

		public MPPlayStateConstants PlayState { get { return state; } }

		public void Play()
		{
			if (fileName == "")
				throw new System.Runtime.InteropServices.COMException("no file");
			if (state == MPPlayStateConstants.mpPlaying)
				return;
			playedFrom = position >= duration ? 0 : position;
			playedAt = DateTime.Now;
			state = MPPlayStateConstants.mpPlaying;
			timer.Start();
		}

		public void Pause()
		{
			if (state != MPPlayStateConstants.mpPlaying)
				return;
			position = CurrentPosition;
			timer.Stop();
			state = MPPlayStateConstants.mpPaused;
		}

		public void Stop()
		{
			if (state == MPPlayStateConstants.mpPlaying)
				position = CurrentPosition;
			timer.Stop();
			if (fileName != "")
				state = MPPlayStateConstants.mpStopped;
		}

		// While playing: at the end it stops; otherwise the frame at the position is fetched on a worker.
		void tick()
		{
			double pos = CurrentPosition;
			if (pos >= duration) {
				Stop();
				return;
			}
			if (fetching)
				return;
			fetching = true;
			string f = fileName;
			new System.Threading.Thread(delegate() {
				Bitmap b = grab(f, pos);
				fetching = false;
				if (f == fileName)
					setFrame(b);
			}) { IsBackground = true }.Start();
		}

		Bitmap grab(double sec)
		{
			return grab(fileName, sec);
		}

		static Bitmap grab(string file, double sec)
		{
			try {
				ProcessStartInfo psi = new ProcessStartInfo("ffmpeg", "-v error -nostdin -ss " + sec.ToString("0.###", CultureInfo.InvariantCulture)
					+ " -i \"" + file + "\" -frames:v 1 -f image2pipe -vcodec bmp -");
				psi.UseShellExecute = false;
				psi.RedirectStandardOutput = true;
				MemoryStream ms = new MemoryStream();
				using (Process p = Process.Start(psi)) {
					p.StandardOutput.BaseStream.CopyTo(ms);
					p.WaitForExit();
				}
				if (ms.Length == 0)
					return null;	// past the last frame: the last one stays
				using (Image i = Image.FromStream(ms))
					return new Bitmap(i);
			}
			catch (Exception) {
				return null;
			}
		}

		static string run(string exe, string args, out string err)
		{
			ProcessStartInfo psi = new ProcessStartInfo(exe, args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			using (Process p = Process.Start(psi)) {
				System.Threading.Tasks.Task<string> e = p.StandardError.ReadToEndAsync();
				string o = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				err = e.Result;
				return o;
			}
		}

		void setFrame(Bitmap b)
		{
			if (b == null && fileName != "")
				return;
			lock (this) {
				if (frame != null)
					frame.Dispose();
				frame = b;
			}
			try {
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(Invalidate));
			}
			catch (Exception) {}	// closed meanwhile
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			lock (this) {
				if (frame == null)
					return;
				// Fitted to the control, keeping the picture's proportions.
				float k = Math.Min((float)Width / frame.Width, (float)Height / frame.Height);
				int w = (int)(frame.Width * k), h = (int)(frame.Height * k);
				e.Graphics.DrawImage(frame, (Width - w) / 2, (Height - h) / 2, w, h);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
