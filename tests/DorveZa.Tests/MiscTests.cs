/*
 * Drives the main window through the capture viewer, albums, folder compare, path replacement and
 * settings kept across restarts. Entry makes a one-second movie and files its album entry with
 * plain-coloured captures. SelectFolder lists that album as a folder click would. Answer lets a
 * test work inside one modal dialog while the host's closer shuts every other. Each test opens its
 * own host in a fresh working folder, so albums and movies from one test never reach another.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>Image viewer, albums, folder compare, path replacement and settings on exit.</summary>
	public class MiscTests
	{
		/// <summary>Makes a movie with ffmpeg and files its album entry as the program does, with captures of one colour.</summary>
		static void Entry(string movie, int nImgs, Color color)
		{
			// The captures are 32 x 24 of one colour, so a pixel read later tells which movie's
			// capture is on screen.
			AppHost.FileEntry(AppHost.MakeMovie(movie, 1), 1, nImgs, color, "");
		}

		/// <summary>Lists the album again and selects its only folder, as a click on the folder grid does.</summary>
		static void SelectFolder(Start s)
		{
			// Refreshing first makes a freshly filed entry's folder appear as row 0 of the grid.
			s.refreshFolders(0);
			AppHost.Field<DataGrid>(s, "dgLocalFolder").Select(0);
			s.showMergeList();
		}

		/// <summary>Runs open and lets act answer the first T dialog it shows; the host closes any other.</summary>
		static void Answer<T>(AppHost h, Action open, Action<T> act) where T : Form
		{
			// The host's closer would shut the T dialog too, so it is paused while a 50 ms timer
			// of this method watches the open forms.
			Timer closer = AppHost.Field<Timer>(h, "closer"), t = new Timer();
			closer.Stop();
			t.Interval = 50;
			t.Tick += delegate {
				foreach (Form f in AppHost.EnumForms())
					if (f is T && f.Visible) { t.Stop(); closer.Start(); act((T)f); return; }
				// Until T appears, other modal dialogs are closed and recorded as the host would.
				h.CloseDialogs();
			};
			t.Start();
			// When open shows a modal dialog it returns only after that dialog closes, and both
			// timers tick inside its message loop.
			open();
			t.Stop();
			// Restarting the closer here covers a run in which no T ever appeared.
			closer.Start();
		}

		static T F<T>(object o, string name) { return AppHost.Field<T>(o, name); }

		[Fact]
		public void ViewerStepsThroughCapturesOfTwoMoviesAndWritesRatingAndComment()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				// Three red captures for a.mpg and two blue ones for b.mpg in one folder, so the
				// viewer walks through both movies.
				Entry(h.Path2("mv", "a.mpg"), 3, Color.Red);
				Entry(h.Path2("mv", "b.mpg"), 2, Color.Blue);
				SelectFolder(s);
				F<ComboBox>(s, "cbSort").SelectedIndex = 1; // file name order
				string seen = "";
				bool kept = false;	// an image shown before a step is still held open
				Answer<ImgView>(h, F<Button>(s, "btnImgView").PerformClick, v => {
					TrackBar tb = F<TrackBar>(v, "tbChange");
					for (int i = tb.Minimum; i <= tb.Maximum; i++)
					{
						Image before = F<PictureBox>(v, "pbxImg").Image;
						tb.Value = i;
						// Setting Value raises no Scroll, so the handler is called directly.
						AppHost.Call(v, "tbChange_Scroll", tb, EventArgs.Empty);
						// Width on a disposed Image throws ArgumentException; a readable width
						// means the previous image is still held.
						try { kept |= before.Width > 0; } catch (ArgumentException) { }
						// (16, 12) is the centre of a 32 x 24 capture.
						Color c = ((Bitmap)F<PictureBox>(v, "pbxImg").Image).GetPixel(16, 12);
						seen += F<LinkLabel>(v, "lnkMovieFile").Text + (c.R > 200 ? " red " : c.B > 200 ? " blue " : " ? ") + F<Label>(v, "lblOrder").Text + "|";
					}
					F<ComboBox>(v, "cbLevel").SelectedIndex = 4;
					F<TextBox>(v, "tbComment").Text = "good";
					v.Close();
				});
				// Each step gives the movie, its colour, the movie's place among the movies, and
				// the capture's place within that movie; e.g. the fourth step is b.mpg, movie 2 of
				// 2, capture 1 of 2.
				Assert.Equal("a.mpg red 1/2 , 1/3|a.mpg red 1/2 , 2/3|a.mpg red 1/2 , 3/3|b.mpg blue 2/2 , 1/2|b.mpg blue 2/2 , 2/2|", seen);
				Assert.False(kept);
				// Rating and comment go only to the movie shown when the viewer closed, b.mpg;
				// a.mpg keeps -1.
				string albumDir = A_MV_ALBUM.getAlbumFolder(h.Path2("mv", "b.mpg"));
				FileEval b = FileEval.ReadFileEval(Path.Combine(albumDir, "b.xml"));
				Assert.Equal(4, b.level);
				Assert.Equal("good", b.comment);
				Assert.Equal(-1, FileEval.ReadFileEval(Path.Combine(albumDir, "a.xml")).level);
			}
		}

		[Fact]
		public void AlbumsAreLicenceLimitedAndAddAlbumRenamesAndRefusesBlankOrExistingTitle()
		{
			using (AppHost h = new AppHost())
			{
				// A second album folder for the duplicate-title check below.
				Directory.CreateDirectory(h.Path2("ALBUM-other"));
				Start s = h.Open();
				string limit = RM.l.GetString("MSG_FUNC_LIMIT");
				h.Dialogs.Clear();
				F<Button>(s, "btnAlbum").PerformClick();
				AppHost.Call(s, "cbAlbum_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				// Without a licence, both the album button and a mouse-down on the album list show
				// the limit message and open no AddAlbum form.
				Assert.Equal(2, h.Dialogs.FindAll(d => d.Contains(limit)).Count);
				Assert.False(h.Dialogs.Exists(d => d.StartsWith(RM.l.GetString("AA_FORM_TEXT"))));

				F<ConfigData>(s, "config").isRegisted = true; // behind the licence check
				Answer<AddAlbum>(h, F<Button>(s, "btnAlbum").PerformClick, a => {
					F<TextBox>(a, "tbNewTitle").Text = "trip";
					F<Button>(a, "btnUpdate").PerformClick();
				});
				// The new title renames the current ALBUM-001 folder rather than adding a folder,
				// and the program switches to it.
				Assert.True(Directory.Exists(h.Path2("ALBUM-trip")));
				Assert.False(Directory.Exists(h.Path2("ALBUM-001")));
				Assert.Equal("ALBUM-trip", A_MV_ALBUM.albumFolder);
				Assert.Equal("ALBUM-trip", F<ComboBox>(s, "cbAlbum").Text);

				// A blank title and an existing album's title each get their own refusal, and the
				// current album stays ALBUM-trip.
				foreach (string title in new string[] { "", "other" })
				{
					h.Dialogs.Clear();
					Answer<AddAlbum>(h, F<Button>(s, "btnAlbum").PerformClick, a => {
						F<TextBox>(a, "tbNewTitle").Text = title;
						F<Button>(a, "btnUpdate").PerformClick();
					});
					Assert.Contains(RM.l.GetString(title == "" ? "AA_NO_BLANK_MSG" : "AA_EXIST_MSG"), string.Join("\n", h.Dialogs));
					Assert.True(Directory.Exists(h.Path2("ALBUM-trip")));
					Assert.Equal("ALBUM-trip", A_MV_ALBUM.albumFolder);
				}
				// Both album folders are listed, in this order.
				Assert.Equal(new string[] { "ALBUM-other", "ALBUM-trip" }, A_MV_ALBUM.albumList.albumFolder);
			}
		}

		[Fact]
		public void CompareReportsMissingAndDifferingFilesOnly()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				string c1 = h.Path2("c1"), c2 = h.Path2("c2");
				Directory.CreateDirectory(Path.Combine(c1, "sub"));
				Directory.CreateDirectory(Path.Combine(c2, "sub"));
				// same.bin is equal in both folders, sub/diff.bin differs only in its first byte,
				// size.bin differs in length, and only1.bin exists only under c1.
				File.WriteAllText(Path.Combine(c1, "same.bin"), "0123456789abcdef");
				File.WriteAllText(Path.Combine(c2, "same.bin"), "0123456789abcdef");
				File.WriteAllText(Path.Combine(c1, "sub", "diff.bin"), "AAAAAAAAAAAAAAAA");
				File.WriteAllText(Path.Combine(c2, "sub", "diff.bin"), "BAAAAAAAAAAAAAAA");
				File.WriteAllText(Path.Combine(c1, "size.bin"), "12345");
				File.WriteAllText(Path.Combine(c2, "size.bin"), "123456");
				File.WriteAllText(Path.Combine(c1, "only1.bin"), "x");
				F<TabControl>(s, "tcMain").SelectedTab = F<TabPage>(s, "tpConfig");
				TextBox tb1 = F<TextBox>(s, "tbComp1"), tb2 = F<TextBox>(s, "tbComp2");
				// Drops c1 on the first box and c2 on the second, then a file on the second, which
				// must leave c2 in it.
				foreach (object[] drop in new object[][] { new object[] { tb1, c1 }, new object[] { tb2, c2 }, new object[] { tb2, Path.Combine(c1, "only1.bin") } })
				{
					DataObject d = new DataObject(DataFormats.FileDrop, new string[] { (string)drop[1] });
					AppHost.Call(s, "tbComp_DragDrop", drop[0], new DragEventArgs(d, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
				}
				Assert.Equal(c2, tb2.Text); // a file is refused
				// The compare writes its report into tbDrag; it is cleared so only this run's
				// lines are checked.
				TextBox status = F<TextBox>(s, "tbDrag");
				status.Clear();
				F<Button>(s, "btnComp").PerformClick();

				string text = status.Text;
				Assert.Contains(RM.l.GetString("SB_SM_NOT_EXIST") + Path.Combine(c1, "only1.bin") + ", " + Path.Combine(c2, "only1.bin"), text);
				// diff.bin is the pair that differs at its first byte, and the expected text
				// carries 0 before its path.
				Assert.Contains(RM.l.GetString("SB_SM_DIFF_CONT") + "0)：" + Path.Combine(c1, "sub", "diff.bin"), text);
				Assert.Contains(RM.l.GetString("SB_SM_DIFF_SIZE") + Path.Combine(c1, "size.bin"), text);
				// Files equal in size and content are not reported.
				Assert.DoesNotContain("same.bin", text);
				Assert.Contains(RM.l.GetString("SB_SM_COMP_END"), text);
			}
		}

		[Fact]
		public void MovedMovieIsFoundThroughPathReplacementAndInTheViewer()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				string old = h.Path2("Movies", "Old", "m.mpg"), moved = h.Path2("Movies", "New", "m.mpg");
				Entry(old, 1, Color.Red);
				Directory.CreateDirectory(h.Path2("Movies", "New"));
				// The entry is filed under Old and the movie then moved to New, so only a path
				// replacement can find it.
				File.Move(old, moved);
				foreach (string n in new string[] { "1", "2", "3" })
					F<TextBox>(s, "tbFrom" + n).Text = F<TextBox>(s, "tbTo" + n).Text = "";
				// With all three replacement pairs empty, the old path cannot be resolved.
				Assert.Null(s.FileExistWithReplaceString(old));

				F<TextBox>(s, "tbFrom2").Text = "OLD";	// the match ignores case
				F<TextBox>(s, "tbTo2").Text = "New";
				// Old to New resolves the filed path, and a path that already exists comes back
				// unchanged.
				Assert.Equal(moved, s.FileExistWithReplaceString(old));
				Assert.Equal(moved, s.FileExistWithReplaceString(moved));
				// Resolving a path leaves the boxes' texts as typed.
				Assert.Equal("OLD", F<TextBox>(s, "tbFrom2").Text);
				Assert.Equal("New", F<TextBox>(s, "tbTo2").Text);

				SelectFolder(s);
				string tip = null;
				Answer<ImgView>(h, F<Button>(s, "btnImgView").PerformClick, v => {
					tip = F<ToolTip>(v, "toolTip1").GetToolTip(F<LinkLabel>(v, "lnkMovieFile"));
					v.Close();
				});
				// The viewer's link tooltip names the replacement and the moved path it found.
				Assert.Equal(RM.l.GetString("TT_FILE_FOUND_REPLACEPATH") + moved, tip);
			}
		}

		[Fact]
		public void ConfigValuesWindowPlaceAndAlbumSurviveExitAndStart()
		{
			using (AppHost h = new AppHost())
			{
				// A second album to select, so the saved album choice can be checked on the next
				// start.
				Directory.CreateDirectory(h.Path2("ALBUM-two"));
				Start s = h.Open();
				F<TabControl>(s, "tcMain").SelectedTab = F<TabPage>(s, "tpConfig");
				F<NumericUpDown>(s, "nudNList").Value = 7;
				F<TextBox>(s, "tbFrom3").Text = "/media/a/";
				F<TextBox>(s, "tbTo3").Text = "/media/b/";
				F<ComboBox>(s, "cbAlbum").SelectedItem = "ALBUM-two";
				s.Left = 40;
				s.Top = 30;
				// Closing saves the settings; the next Open reads them back.
				s.Close();

				s = h.Open();
				Assert.Equal(7, F<NumericUpDown>(s, "nudNList").Value);
				Assert.Equal("/media/a/", F<TextBox>(s, "tbFrom3").Text);
				Assert.Equal("/media/b/", F<TextBox>(s, "tbTo3").Text);
				Assert.Equal("ALBUM-two", F<ComboBox>(s, "cbAlbum").Text);
				Assert.Equal("ALBUM-two", A_MV_ALBUM.albumFolder);
				Assert.Equal(new Point(40, 30), s.Location);
				s.Close();

				Directory.Delete(h.Path2("ALBUM-two")); // removed by hand, as AddAlbum tells
				s = h.Open();
				// With the saved album's folder gone, the start falls back to ALBUM-001.
				Assert.Equal("ALBUM-001", A_MV_ALBUM.albumFolder);
				Assert.Equal("ALBUM-001", F<ComboBox>(s, "cbAlbum").Text);
				s.Close();
				File.Delete(s.getSettingPath()); // back to the program's defaults
			}
		}
	}
}
