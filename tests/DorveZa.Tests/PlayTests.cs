/*
 * Drives movie playback through the main window. Each test writes album entries on disk, opens
 * Start through Open with a forced config, and starts playback from a UcThumb row or a quick-start
 * drop. WMCtrl's private fields and handlers are reached by reflection through F and Call; a
 * WMCtrlSep is passed to them as a WMCtrl. Playback runs on its own timing, so assertions poll
 * with AppHost.Until or pump messages before checking positions, capture markers and the xml that
 * closing the player writes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>Job 9: playing a movie in WMCtrl / WMCtrlSep.</summary>
	public class PlayTests
	{

		// WMCtrl's private members (reflection on WMCtrlSep does not see them)
		const System.Reflection.BindingFlags Priv = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		/// <summary>
		/// Reads a private instance field of WMCtrl by name and casts it to T. A misspelt name
		/// makes GetField return null, so the call throws instead of returning a default.
		/// </summary>
		static T F<T>(WMCtrl w, string name)
		{
			return (T)typeof(WMCtrl).GetField(name, Priv).GetValue(w);
		}

		/// <summary>
		/// Invokes a private WMCtrl handler as the control would, with a null sender and e as its
		/// event args.
		/// </summary>
		static void Call(WMCtrl w, string name, EventArgs e)
		{
			typeof(WMCtrl).GetMethod(name, Priv).Invoke(w, new object[] { null, e });
		}

		/// <summary>
		/// Config is changed after Open and before any playback. isSeparateWmp false selects the
		/// embedded WMCtrl, and autoPlayNext true lets the first test see the next row start when a
		/// movie ends. The quick-start test switches isSeparateWmp back on afterwards.
		/// </summary>
		static Start Open(AppHost h)
		{
			Start s = h.Open();
			ConfigData config = AppHost.Field<ConfigData>(s, "config");
			config.isRegisted = true;
			config.isSeparateWmp = false;
			config.autoPlayNext = true;
			return s;
		}


		[Fact]
		public void RowPlaysToItsEndThenTheNextRowAndKeepsTheRating()
		{
			using (AppHost h = new AppHost())
			{
				// Both movies are in the same "mv" folder, so getAlbumFolder(a) is also b's album
				// folder and both entries land there.
				string a = AppHost.MakeMovie(h.Path2("mv", "a.mpg"), 2), b = AppHost.MakeMovie(h.Path2("mv", "b.mpg"), 2);
				string alb = A_MV_ALBUM.getAlbumFolder(a);
				Directory.CreateDirectory(alb);
				foreach (string m in new string[] { a, b }) {
					FileEval fe = new FileEval();
					fe.movieFile = m;
					fe.movieFileSec = 2;
					fe.nImgs = 2;
					// Each 2-second movie gets two captures, the second at 1 s, so playback
					// crosses it halfway. The jpgs are named body + "0" + i (a00.jpg, a01.jpg),
					// matching the two-digit capture index.
					fe.img[1].sec = 1;
					for (int i = 0; i < 2; i++)
						using (Bitmap bmp = new Bitmap(16, 12))
							bmp.Save(Path.Combine(alb, Path.GetFileNameWithoutExtension(m) + "0" + i + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
					// a's level is never set here, and the final assertion expects it to read back
					// as -1.
					FileEval.WriteFileEval(Path.Combine(alb, Path.GetFileNameWithoutExtension(m) + ".xml"), fe);
				}
				Start s = Open(h);
				// Which of the two rows comes first in pnlMerge is not relied on; the movieFile
				// check below picks a's row.
				AppHost.Field<ComboBox>(s, "cbSort").SelectedIndex = 1;
				AppHost.Field<DataGrid>(s, "dgLocalFolder").Select(0);
				s.showMergeList();
				Panel pnl = AppHost.Field<Panel>(s, "pnlMerge");
				UcThumb row = (UcThumb)pnl.Controls[0];
				if (row.fe.movieFile != a) row = (UcThumb)pnl.Controls[1];

				// playMovie opens WMCtrl on a. With autoPlayNext on, the player is expected to
				// switch to b once a's 2 seconds end.
				row.playMovie();
				WMCtrl wm = s.WMCtrlObj();
				Assert.True(wm.Visible);
				Assert.Equal(a, F<string>(wm, "file"));
				// the row's capture that playback passed is marked, then unmarked when the next movie plays
				PictureBox[] caps = AppHost.Field<PictureBox[]>(row, "pbxs");
				// The marker must reach capture 1 (sec 1) within 3000 ms, while capture 0 keeps
				// Fixed3D.
				Assert.True(AppHost.Until(delegate { return caps[1].BorderStyle == BorderStyle.FixedSingle; }, 3000));
				Assert.Equal(BorderStyle.Fixed3D, caps[0].BorderStyle);
				// 6000 ms covers the rest of a plus the switch to b. After the switch, capture 1
				// must lose its marker within 1500 ms.
				Assert.True(AppHost.Until(delegate { return F<string>(wm, "file") == b; }, 6000));
				Assert.True(AppHost.Until(delegate { return caps[1].BorderStyle == BorderStyle.Fixed3D; }, 1500));

				// Level and comment are set while b plays, so Close writes them to b.xml and
				// leaves a.xml unchanged.
				F<ListBox>(wm, "lbLevel").SelectedIndex = 4;
				F<TextBox>(wm, "tbComment").Text = "seen";
				wm.Close();
				FileEval fb = FileEval.ReadFileEval(Path.Combine(alb, "b.xml"));
				Assert.Equal(4, fb.level);
				Assert.Equal("seen", fb.comment);
				Assert.Equal(-1, FileEval.ReadFileEval(Path.Combine(alb, "a.xml")).level);
			}
		}

		[Fact]
		public void QuickStartOpensTheSeparatePlayerAtItsPlaceAndRefusesANonMovie()
		{
			using (AppHost h = new AppHost())
			{
				string a = AppHost.MakeMovie(h.Path2("mv", "a.mpg"), 6);
				string bad = h.Path2("mv", "bad.mpg");
				File.WriteAllText(bad, "not a movie");
				Start s = Open(h);
				ConfigData config = AppHost.Field<ConfigData>(s, "config");
				// The separate player is expected at WMCtrlSepX/Y. WMCtrlX is set to 5 so the end
				// of the test can show the embedded player's position is not touched.
				config.isSeparateWmp = true;
				config.WMCtrlSepX = 50;
				config.WMCtrlSepY = 60;
				config.WMCtrlX = 5;

				AppHost.Drop(s, "tbQuickStart", a);
				WMCtrlSep wm = s.WMCtrlSepObj();
				Assert.True(wm != null && wm.Visible);
				// A null WMCtrlObj shows the quick start created only the separate player.
				Assert.Null(s.WMCtrlObj());
				Assert.Equal(new Point(50, 60), wm.Location);
				// For this 6-second movie the test expects a Maximum of 5.
				Assert.Equal(5, F<TrackBar>(wm, "tbPos").Maximum);	// the player's length

				AxMediaPlayer.AxMediaPlayer mp = F<AxMediaPlayer.AxMediaPlayer>(wm, "axMediaPlayer1");
				// Pausing only after at least 1 s has played makes the paused position nonzero.
				Assert.True(AppHost.Until(delegate { return mp.CurrentPosition >= 1; }, 3000));
				Call(wm, "btnPause_Click", EventArgs.Empty);
				double paused = mp.CurrentPosition;
				// Pumping messages for 1200 ms with no change in position shows the pause holds.
				AppHost.Pump(1200);
				Assert.Equal(paused, mp.CurrentPosition);
				// A wheel delta of -240 is two notches of 120; the test expects a seek 2 s forward
				// from the paused position, compared in whole seconds.
				Call(wm, "tbPos_MouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -240));
				Assert.Equal((int)paused + 2, (int)mp.CurrentPosition);

				// Moving the player before the failed drop lets the end check that closing it
				// stores Left 70 in WMCtrlSepX while WMCtrlX stays 5.
				wm.Left = 70;
				// Dropping a file that is not a movie disposes the open separate player, writes a
				// refusal naming bad.mpg to tbDrag and records an error dialog whose entry starts
				// with the error title and "|".
				AppHost.Drop(s, "tbQuickStart", bad);
				Assert.Contains("動画ファイルを開けません：bad.mpg", AppHost.Field<TextBox>(s, "tbDrag").Text);
				Assert.Contains(h.Dialogs, d => d.StartsWith(RM.l.GetString("MSGBOX_TITLEBAR_ERR") + "|"));
				Assert.True(wm.IsDisposed);
				Assert.Equal(70, config.WMCtrlSepX);
				Assert.Equal(5, config.WMCtrlX);
			}
		}
	}
}
