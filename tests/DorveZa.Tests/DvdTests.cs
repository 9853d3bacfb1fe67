/*
 * Builds a DVD folder with ffmpeg and drops it on the main window, checking that each title gets
 * exactly one album entry and that a second drop does not rewrite it. It then loads title entries
 * into the DVD view as a row click would, checking pause, a seek, and that the rating chosen is
 * written back when the view closes.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	public class DvdTests
	{
		// A DVD folder named VIDEO_TS, as on real discs, with one title a length.
		static string MakeDvd(AppHost h, params int[] secs)
		{
			string dir = h.Path2("Disc", "VIDEO_TS");
			Directory.CreateDirectory(dir);
			for (int i = 1; i <= secs.Length; i++)
			{
				// Title i (from 1) gets a placeholder IFO and VTS_0i_1.VOB holding secs[i - 1]
				// seconds of MPEG-2 test picture; e.g. secs {4, 8} gives VTS_01 of 4 s and VTS_02
				// of 8 s.
				File.WriteAllText(Path.Combine(dir, "VTS_0" + i + "_0.IFO"), "ifo");
				Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i testsrc=duration=" + secs[i - 1]
					+ ":size=64x48:rate=25 -c:v mpeg2video -f vob " + Path.Combine(dir, "VTS_0" + i + "_1.VOB")) { UseShellExecute = false });
				p.WaitForExit();
			}
			return dir;
		}


		/// <summary>
		/// Every entry xml under the album's DVD_Video folder except the folder's ama-folder.xml,
		/// sorted by path so two calls compare element by element.
		/// </summary>
		static string[] TitleXmls(AppHost h)
		{
			string[] xmls = Array.FindAll(Directory.GetFiles(h.Path2("ALBUM-001", "DVD_Video"), "*.xml", SearchOption.AllDirectories),
				delegate(string f) { return Path.GetFileName(f) != "ama-folder.xml"; });
			Array.Sort(xmls);
			return xmls;
		}

		[Fact]
		public void DroppedDvdFolderRegistersEachTitleOnce()
		{
			using (AppHost h = new AppHost())
			{
				string dvd = MakeDvd(h, 4, 8);
				Start s = h.Open();
				AppHost.Drop(s, "tbDrag", dvd);

				string[] xmls = TitleXmls(h);
				// One entry per title, each with its own length read from its VOB.
				Assert.Equal(2, xmls.Length);
				FileEval t1 = FileEval.ReadFileEval(xmls[0]), t2 = FileEval.ReadFileEval(xmls[1]);
				Assert.Equal(4, t1.movieFileSec);
				Assert.Equal(8, t2.movieFileSec);
				Assert.StartsWith("DVD_Video-", t1.movieFile);
				// The entry's movie name ends with the DVD folder, the localized title word and a
				// two-digit title number.
				Assert.EndsWith(dvd + Path.DirectorySeparatorChar + RM.l.GetString("DVD_TITLE") + "01", t1.movieFile);
				Assert.Equal(2, AppHost.Field<DataTable>(s, "dtMerge").Rows.Count);

				// Dropped again: the entries are already registered and are not written over.
				t1.level = 3;
				// The changed level shows whether the second drop writes the xml again.
				FileEval.WriteFileEval(xmls[0], t1);
				AppHost.Drop(s, "tbDrag", dvd);
				Assert.Equal(xmls, TitleXmls(h));
				Assert.Equal(3, FileEval.ReadFileEval(xmls[0]).level);
			}
		}

		[Fact]
		public void DvdTitleEntryPlaysItsTitleAndKeepsTheRating()
		{
			using (AppHost h = new AppHost())
			{
				string dvd = MakeDvd(h, 8, 8);
				Start s = h.Open();
				AppHost.Drop(s, "tbDrag", dvd);
				// The sorted order makes index 0 title 1 and index 1 title 2.
				string xml1 = TitleXmls(h)[0], xml = TitleXmls(h)[1];
				FileEval fe1 = FileEval.ReadFileEval(xml1), fe = FileEval.ReadFileEval(xml);

				// As a row's click does; an entry without its rating record first turns rating and comment off.
				DvdView dv = s.getDvdView();
				dv.startFrm = s;
				ListBox level = AppHost.Field<ListBox>(dv, "lbLevel");
				// Appending .gone gives a path with no rating record, so the level list is
				// disabled.
				dv.setMovie(s.FileExistWithReplaceString(fe1.movieFile), fe1.movieFile, fe1.movieFileSec, 0, false, xml1 + ".gone");
				Assert.False(level.Enabled);
				dv.setMovie(s.FileExistWithReplaceString(fe.movieFile), fe.movieFile, fe.movieFileSec, 0, false, xml);
				// The second entry points the view at title 2 of the same disc.
				Assert.Equal(2, AppHost.Field<int>(dv, "title"));
				Assert.True(level.Enabled && AppHost.Field<TextBox>(dv, "tbComment").Enabled);
				dv.Show();
				dv.startMovie();
				TrackBar pos = AppHost.Field<TrackBar>(dv, "tbPos");
				// The track bar follows playback; this waits up to 5 s for it to pass 2 s.
				Assert.True(AppHost.Until(delegate { return pos.Value >= 2; }, 5000));

				AppHost.Call(dv, "btnPause_Click", null, EventArgs.Empty);
				AppHost.Pump(1100);
				int paused = pos.Value;
				AppHost.Pump(1500);
				// Once paused, the bar must not move over the next 1.5 s.
				Assert.Equal(paused, pos.Value);

				// the next entry started after the pause plays on through a seek
				dv.setMovie(s.FileExistWithReplaceString(fe1.movieFile), fe1.movieFile, fe1.movieFileSec, 0, false, xml1);
				dv.startMovie();
				// Setting the bar does not raise Scroll, so the handler is called as a drag would;
				// playback must then carry on to 3 s.
				pos.Value = 1;
				AppHost.Call(dv, "tbPos_Scroll", null, EventArgs.Empty);
				Assert.True(AppHost.Until(delegate { return pos.Value >= 3; }, 5000));

				// Index 4 is saved as level 4 to title 1's xml when the view closes.
				level.SelectedIndex = 4;
				dv.Close();
				Assert.Equal(4, FileEval.ReadFileEval(xml1).level);
			}
		}
	}
}
