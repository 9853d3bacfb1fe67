/*
 * Exercises the UcThumb rows in pnlMerge. MakeAlbum builds one folder with three registered
 * entries copied from a single ffmpeg-made movie, plus one unregistered movie. SelectFolder opens
 * it through the grid's MouseUp handler, and Rows reads rows back in on-screen order. The tests
 * cover sorting, paging by numInList, capture size per cbThumb, folder comments, unreadable
 * entries, a size over 2 GB, row edits reaching the xml, and deleting a folder only after Yes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>Jobs 7, 8 and 13: the album list's UcThumb rows, their edits, deleting a folder.</summary>
	public class ThumbTests
	{
		// movies/alpha, beta, gamma registered (levels 1, 3, 2; 8 captures each), delta not.
		static string MakeAlbum(AppHost h)
		{
			string mv = h.Path2("movies");
			Directory.CreateDirectory(mv);
			// ffmpeg's testsrc writes a 1-second 160x120 movie at 25 fps. WaitForExit makes sure
			// the file exists before it is copied; ffmpeg must be found on PATH.
			Process.Start("ffmpeg", "-loglevel error -f lavfi -i testsrc=duration=1:size=160x120:rate=25 " + Path.Combine(mv, "delta.mpg")).WaitForExit();
			string alb = h.Path2("ALBUM-001", mv.TrimStart('/'));
			Directory.CreateDirectory(alb);
			string[] names = { "alpha", "beta", "gamma" };
			for (int k = 0; k < 3; k++) {
				FileEval fe = new FileEval();
				fe.movieFile = Path.Combine(mv, names[k] + ".mpg");
				// alpha, beta and gamma are byte copies of delta, so only their names and levels
				// (1, 3, 2) tell them apart. delta gets no xml and stays unregistered.
				File.Copy(Path.Combine(mv, "delta.mpg"), fe.movieFile);
				fe.movieFileSize = (int)new FileInfo(fe.movieFile).Length;
				fe.movieFileSec = 1;
				fe.level = new int[] { 1, 3, 2 }[k];
				fe.nImgs = 8;
				// Eight blank captures per entry, named name00.jpg to name07.jpg.
				for (int i = 0; i < 8; i++)
					using (Bitmap b = new Bitmap(160, 120))
						b.Save(Path.Combine(alb, names[k] + i.ToString("D2") + ".jpg"), ImageFormat.Jpeg);
				FileEval.WriteFileEval(Path.Combine(alb, names[k] + ".xml"), fe);
			}
			return alb;
		}

		// Selects the folder as a click on its row does (dgLocalFolder_MouseUp).
		static void SelectFolder(Start s)
		{
			AppHost.Field<DataGrid>(s, "dgLocalFolder").Select(0);
			// After Select, calling the MouseUp handler with a left-button event shows the
			// folder's rows as a click would.
			AppHost.Call(s, "dgLocalFolder_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		}

		static List<UcThumb> Rows(Start s)
		{
			List<UcThumb> rows = new List<UcThumb>();
			foreach (Control c in AppHost.Field<Panel>(s, "pnlMerge").Controls)
				if (c is UcThumb) rows.Add((UcThumb)c);
			// Sorting by Top makes index 0 the top row whatever order Controls holds.
			rows.Sort((a, b) => a.Top.CompareTo(b.Top));
			return rows;
		}

		static string Names(Start s)
		{
			string n = "";
			// Each name is followed by a space, e.g. "beta gamma ".
			foreach (UcThumb r in Rows(s)) n += Path.GetFileNameWithoutExtension(r.fe.movieFile) + " ";
			return n;
		}

		[Fact]
		public void BrowseListsRowsSortedPagedAndSizedByThumbSetting()
		{
			using (AppHost h = new AppHost())
			{
				string alb = MakeAlbum(h);
				Start s = h.Open();
				// A page of two rows over the four movies (unregistered shown) gives "1-2/4".
				AppHost.Field<ConfigData>(s, "config").numInList = 2;
				AppHost.Field<CheckBox>(s, "cbxShowUnreg").Checked = true;
				AppHost.Field<ComboBox>(s, "cbThumb").SelectedIndex = 1;
				// The expected order, beta, gamma, then alpha and delta, matches levels descending
				// with the unregistered delta last.
				AppHost.Field<ComboBox>(s, "cbSort").SelectedIndex = 3;
				SelectFolder(s);
				Assert.Equal("beta gamma ", Names(s));
				Assert.Equal("1-2/4", AppHost.Field<Label>(s, "lblPage").Text);
				AppHost.Call(s, "btnPageUp_Click", null, EventArgs.Empty);
				Assert.Equal("alpha delta ", Names(s));
				// cbThumb 1 gives 64-high captures. pictureBox8 shows for alpha, which has eight
				// captures, but not for delta, which has none.
				Assert.Equal(64, Rows(s)[0].pictureBox8.Height);
				Assert.True(Rows(s)[0].pictureBox8.Visible);
				Assert.False(Rows(s)[1].pictureBox8.Visible);

				AppHost.Field<ComboBox>(s, "cbThumb").SelectedIndex = 2;
				Assert.Equal(124, Rows(s)[0].pictureBox8.Height);
				AppHost.Field<ComboBox>(s, "cbThumb").SelectedIndex = 0;
				Assert.False(Rows(s)[0].pictureBox8.Visible);
				// Index 2 gives 124-high captures. Index 0 hides them and shrinks the row to 72.
				Assert.Equal(72, Rows(s)[0].Height);

				AppHost.Field<DataTable>(s, "dtDirName").Rows[0]["ColComment"] = "my folder";
				// Editing the comment cell is written straight to the folder's ama-folder.xml.
				Assert.Contains("my folder", File.ReadAllText(Path.Combine(alb, "ama-folder.xml")));
			}
		}

		[Fact]
		public void BrowseKeepsAFolderWithUnreadableEntriesAndSizesAMovieOver2GB()
		{
			using (AppHost h = new AppHost())
			{
				string alb = MakeAlbum(h);
				File.WriteAllText(Path.Combine(alb, "broken.xml"), "not an entry");
				using (FileStream big = File.Create(h.Path2("movies", "huge.mpg")))
					big.SetLength(3L << 30);	// sparse
				Start s = h.Open();
				DataTable dirs = AppHost.Field<DataTable>(s, "dtDirName");
				// broken.xml is not counted, so the folder shows 3 entries from 4 xml files.
				Assert.Equal(3, (int)dirs.Rows[0]["ColNFiles"]);
				// a listed entry that turns unreadable drops out at the next refresh
				File.WriteAllText(Path.Combine(alb, "beta.xml"), "not an entry");
				// Moving beta.xml's write time a minute ahead lets the refresh see it as changed
				// and drop it, leaving 2.
				File.SetLastWriteTime(Path.Combine(alb, "beta.xml"), DateTime.Now.AddMinutes(1));
				s.refreshFolders(0);
				Assert.Equal(2, (int)dirs.Rows[0]["ColNFiles"]);

				AppHost.Field<CheckBox>(s, "cbxShowUnreg").Checked = true;
				AppHost.Field<ComboBox>(s, "cbSort").SelectedIndex = 2;	// largest first
				SelectFolder(s);
				// Sort 2 puts the 3 GiB huge.mpg first. The rest are equal-size copies and appear
				// in name order, with beta and delta listed as unregistered.
				Assert.Equal("huge alpha beta delta gamma ", Names(s));	// beta now unregistered
				// lblAttr begins with 3L << 30 = 3221225472 bytes formatted N0, i.e. with the
				// current culture's group separators.
				Assert.StartsWith((3L << 30).ToString("N0"), AppHost.Field<Label>(Rows(s)[0], "lblAttr").Text);
			}
		}

		[Fact]
		public void RowEditsReachTheXmlAndTheList()
		{
			using (AppHost h = new AppHost())
			{
				string alb = MakeAlbum(h);
				Start s = h.Open();
				// Sort 1 puts alpha in the top row, which the test takes as Rows(s)[0].
				AppHost.Field<ComboBox>(s, "cbSort").SelectedIndex = 1;
				SelectFolder(s);
				UcThumb alpha = Rows(s)[0];
				// Level index 5 reads back as level 5, and both edits are in alpha.xml and dtMerge
				// at once, with no save step.
				AppHost.Field<ComboBox>(alpha, "cbLevel").SelectedIndex = 5;
				AppHost.Field<TextBox>(alpha, "tbComment").Text = "new comment";
				FileEval fe = FileEval.ReadFileEval(Path.Combine(alb, "alpha.xml"));
				Assert.Equal(5, fe.level);
				Assert.Equal("new comment", fe.comment);
				Assert.Equal(5, (int)AppHost.Field<DataTable>(s, "dtMerge").Select("ColMovieFile = '" + alpha.fe.movieFile + "'")[0]["ColLevel"]);

				// the upload flag is written and the list refreshes from the xml
				AppHost.Field<CheckBox>(alpha, "cbxUpload").Checked = true;
				Assert.True(FileEval.ReadFileEval(Path.Combine(alb, "alpha.xml")).upload);
				// The list is rebuilt with new row objects, yet the new top row still has the
				// level and comment read from the xml.
				Assert.NotSame(alpha, Rows(s)[0]);
				Assert.Equal(5, Rows(s)[0].fe.level);
				Assert.Equal("new comment", Rows(s)[0].fe.comment);
			}
		}

		[Fact]
		public void DeleteFolderRemovesItsEntriesOnlyAfterYes()
		{
			using (AppHost h = new AppHost())
			{
				string alb = MakeAlbum(h);
				Start s = h.Open();
				SelectFolder(s);
				// The first click, with the default answer, must leave the captures in place. Only
				// the second, answered Yes, removes the album folder, its dtDirName row and all
				// rows.
				AppHost.Call(s, "btnDelFolder_Click", null, EventArgs.Empty);
				Assert.True(File.Exists(Path.Combine(alb, "alpha00.jpg")));
				h.Answer = DialogResult.Yes;
				AppHost.Call(s, "btnDelFolder_Click", null, EventArgs.Empty);
				Assert.False(Directory.Exists(alb));
				Assert.Equal(0, AppHost.Field<DataTable>(s, "dtDirName").Rows.Count);
				Assert.Empty(Rows(s));
			}
		}
	}
}
