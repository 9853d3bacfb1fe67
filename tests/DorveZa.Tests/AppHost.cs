using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DorveZa.Tests
{
	/// <summary>
	/// Starts the program's main window as Main does, in a working folder of the test's own, and
	/// closes every dialog that opens on the way (the licence dialog, message boxes), keeping
	/// their texts in Dialogs. Private members of the forms are reached through Call and Field.
	/// </summary>
	public class AppHost : IDisposable
	{
		public string Dir;
		public Start Start;
		public List<string> Dialogs = new List<string>();
		/// <summary>The answer CloseDialogs gives the dialogs it closes.</summary>
		public DialogResult Answer = DialogResult.Cancel;
		Timer closer = new Timer();

		public AppHost()
		{
			Dir = Path.Combine(Path.GetTempPath(), "dz-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Dir);
			Environment.CurrentDirectory = Dir;
			closer.Interval = 200;
			closer.Tick += delegate { CloseDialogs(); };
			closer.Start();
		}

		public string Path2(params string[] parts)
		{
			return Path.Combine(Dir, Path.Combine(parts));
		}

		public Start Open()
		{
			Start = new Start();
			Start.Show();
			Pump(300);
			return Start;
		}

		/// <summary>Closes the open modal dialogs, keeping their title and texts.</summary>
		public void CloseDialogs()
		{
			foreach (Form f in new List<Form>(EnumForms()))
			{
				if (f == Start || !f.Modal)
					continue;
				FieldInfo msg = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance); // Mono's MessageBox draws its text
				Dialogs.Add(f.Text + "|" + (msg != null ? msg.GetValue(f) + "|" : "") + Texts(f));
				f.DialogResult = Answer;
				f.Close();
			}
		}

		public static IEnumerable<Form> EnumForms()
		{
			foreach (Form f in Application.OpenForms)
				yield return f;
		}

		public static string Texts(Control c)
		{
			string s = "";
			foreach (Control k in c.Controls)
				s += k.Text + "|" + Texts(k);
			return s;
		}

		/// <summary>Lets the window's messages and timers run for ms milliseconds.</summary>
		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		/// <summary>Pumps until cond holds or ms milliseconds pass; returns cond.</summary>
		public static bool Until(Func<bool> cond, int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!cond() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return cond();
		}

		/// <summary>Makes a movie of sec seconds with ffmpeg (its folder too); returns its path.</summary>
		public static string MakeMovie(string path, int sec)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + sec + ":size=160x120:rate=25 \"" + path + "\"");
			psi.UseShellExecute = false;
			System.Diagnostics.Process.Start(psi).WaitForExit();
			return path;
		}

		/// <summary>
		/// Files an album entry for movie as the program does: its xml (with hash), nImgs captures of
		/// one colour and the folder's ama-folder.xml. Returns the entry's path without extension.
		/// </summary>
		public static string FileEntry(string movie, int sec, int nImgs, System.Drawing.Color color, string hash)
		{
			string dir = A_MV_ALBUM.getAlbumFolder(movie);
			Directory.CreateDirectory(dir);
			string body = Path.Combine(dir, Path.GetFileNameWithoutExtension(movie));
			FileEval fe = new FileEval();
			fe.movieFile = movie;
			fe.movieFileSize = (int)new FileInfo(movie).Length;
			fe.movieFileSec = sec;
			fe.hash = hash;
			fe.nImgs = nImgs;
			FileEval.WriteFileEval(body + ".xml", fe);
			for (int i = 0; i < nImgs; i++)
				using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(32, 24))
				{
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b)) g.Clear(color);
					b.Save(body + i.ToString("D2") + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
				}
			UcDirList udl = new UcDirList();
			udl.dirPath = Path.GetDirectoryName(movie);
			udl.comment = "--";
			udl.WriteFile(Path.Combine(dir, "ama-folder.xml"));
			return body;
		}

		/// <summary>Drops path on the main window's box (tbDrag or tbQuickStart) through its drop handler.</summary>
		public static void Drop(Start s, string box, string path)
		{
			DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			Call(s, "tbDrag_DragDrop", Field<TextBox>(s, box), e);
			Pump(300);
		}

		public static object Call(object o, string name, params object[] args)
		{
			Type t = o as Type ?? o.GetType();
			MethodInfo m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			return m.Invoke(o is Type ? null : o, args);
		}

		public static T Field<T>(object o, string name)
		{
			Type t = o as Type ?? o.GetType();
			return (T)t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o is Type ? null : o);
		}

		public static void SetField(object o, string name, object value)
		{
			Type t = o as Type ?? o.GetType();
			t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).SetValue(o is Type ? null : o, value);
		}

		public void Dispose()
		{
			closer.Stop();
			if (Start != null && !Start.IsDisposed)
				Start.Dispose();
			Environment.CurrentDirectory = Path.GetTempPath();
			try { Directory.Delete(Dir, true); } catch { }
		}
	}
}
