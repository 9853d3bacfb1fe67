/*
 * Covers registering dropped movies and folders. A drop on tbDrag through AppHost.Drop lists the
 * folder and, depending on h.Answer, runs the batch that writes each movie's entry xml and capture
 * jpgs. The album path is ALBUM-001 plus the movie's directory with its leading '/' trimmed.
 * Results are read back with FileEval.ReadFileEval. The tests check capture seconds and files,
 * that a batch goes past a missing movie, that a tree goes past a blocked folder, and that
 * non-movies and drops past maxFreeMgmtLimit are refused.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	public class RegisterTests
	{


		[Fact]
		public void DroppedFolderIsRegisteredInBatchWithCaptures()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				ConfigData config = AppHost.Field<ConfigData>(s, "config");
				// searchRecursive brings sub/b.avi into the drop, and showCaptWindow selects the
				// capture-window path for the batch.
				config.searchRecursive = true;
				config.showCaptWindow = true;
				string dir = h.Path2("movies");
				Directory.CreateDirectory(Path.Combine(dir, "sub"));
				AppHost.MakeMovie(Path.Combine(dir, "a.mpg"), 3);
				AppHost.MakeMovie(Path.Combine(dir, "sub", "b.avi"), 10);

				// Nothing runs between this drop and the checks, so the drop alone must both list
				// and register both movies.
				AppHost.Drop(s, "tbDrag", dir);

				string[] names = { "a.mpg", Path.Combine("sub", "b.avi") };
				// The expected capture seconds per movie: 0, 1, 2 for the 3-second a, and eight
				// captures for the 10-second b, with 2 and 7 absent.
				int[][] secs = { new int[] { 0, 1, 2 }, new int[] { 0, 1, 3, 4, 5, 6, 8, 9 } };
				for (int m = 0; m < 2; m++)
				{
					string movie = Path.Combine(dir, names[m]);
					string body = Path.GetFileNameWithoutExtension(movie);
					// The album folder is a relative path, so it resolves against the current
					// directory the host runs in.
					string album = Path.Combine("ALBUM-001", Path.GetDirectoryName(movie).TrimStart('/'));
					FileEval fe = FileEval.ReadFileEval(Path.Combine(album, body + ".xml"));
					Assert.Equal(movie, fe.movieFile);
					// The file length is cast to int to match movieFileSize, so this comparison
					// only holds for movies under 2 GB.
					Assert.Equal((int)new FileInfo(movie).Length, fe.movieFileSize);
					Assert.Equal(m == 0 ? 3 : 10, fe.movieFileSec);
					Assert.NotEqual("", fe.hash);
					Assert.Equal(secs[m].Length, fe.nImgs);
					for (int i = 0; i < fe.nImgs; i++)
					{
						Assert.Equal(secs[m][i], fe.img[i].sec);
						// Captures are named body plus a two-digit index, e.g. b00.jpg to b07.jpg
						// for b's eight captures.
						using (Image img = Image.FromFile(Path.Combine(album, body + i.ToString("D2") + ".jpg")))
							Assert.True(img.Width > 0);
					}
					// No jpg exists at index nImgs, so the batch wrote no more captures than the
					// entry counts.
					Assert.False(File.Exists(Path.Combine(album, body + fe.nImgs.ToString("D2") + ".jpg")));
					// frames at other positions differ (the test source changes over time)
					Assert.NotEqual(File.ReadAllBytes(Path.Combine(album, body + "00.jpg")), File.ReadAllBytes(Path.Combine(album, body + "02.jpg")));
				}
			}
		}

		[Fact]
		public void BatchWithoutTheCaptureWindowSettingGoesOnPastAMovieThatIsGone()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				AppHost.Field<ConfigData>(s, "config").showCaptWindow = false;
				string dir = h.Path2("movies");
				foreach (string m in new string[] { "a", "b", "c" })
					AppHost.MakeMovie(Path.Combine(dir, m + ".mpg"), 1);
				h.Answer = DialogResult.No;	// the folder is listed, the batch not yet run
				AppHost.Drop(s, "tbDrag", dir);
				// The list is built while a.mpg still exists. Deleting it afterwards makes the
				// batch meet a listed movie that is gone.
				AppHost.Field<DataGrid>(s, "dgLocalFolder").Select(0);
				s.showMergeList();
				File.Delete(Path.Combine(dir, "a.mpg"));

				h.Answer = DialogResult.Yes;
				// With Answer Yes the batch's confirmation is accepted. b.xml and c.xml existing
				// afterwards proves the batch went on past a.
				AppHost.Call(s, "btnCaptAll_Click", null, EventArgs.Empty);

				string album = Path.Combine("ALBUM-001", dir.TrimStart('/'));
				Assert.True(File.Exists(Path.Combine(album, "b.xml")));
				Assert.True(File.Exists(Path.Combine(album, "c.xml")));
			}
		}

		[Fact]
		public void DroppedTreeGoesOnPastAFolderThatCannotBeRegistered()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				AppHost.Field<ConfigData>(s, "config").searchRecursive = true;
				h.Answer = DialogResult.No;	// folder entries only, no batch
				// in each tree one of x and y is blocked (a file where its album folder goes), so
				// whichever the listing gives first, one tree has a folder to go on to
				foreach (string tree in new string[] { "t1", "t2" })
				{
					foreach (string d in new string[] { "x", "y" })
						AppHost.MakeMovie(h.Path2(tree, d, "m.mpg"), 1);
					// blocked is the album-folder path of x in t1 and of y in t2. Writing a file
					// there after creating its parent makes that album folder impossible to
					// create.
					string blocked = h.Path2("ALBUM-001", h.Path2(tree, tree == "t1" ? "x" : "y").TrimStart('/'));
					Directory.CreateDirectory(Path.GetDirectoryName(blocked));
					File.WriteAllText(blocked, "");
					// Each tree is dropped on its own, so each tree's unblocked folder gets an
					// ama-folder.xml whatever order the listing gives.
					AppHost.Drop(s, "tbDrag", h.Path2(tree));
				}
				Assert.True(File.Exists(h.Path2("ALBUM-001", h.Path2("t1", "y").TrimStart('/'), "ama-folder.xml")));
				Assert.True(File.Exists(h.Path2("ALBUM-001", h.Path2("t2", "x").TrimStart('/'), "ama-folder.xml")));
				// The blocked folder t1/x is named in the status text.
				Assert.Contains("フォルダを登録できませんでした：" + h.Path2("t1", "x"), AppHost.Field<TextBox>(s, "tbDrag").Text);
			}
		}

		[Fact]
		public void NonMovieAndOverLimitAreRefused()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				TextBox status = AppHost.Field<TextBox>(s, "tbDrag");
				string fake = h.Path2("fake.mpg");
				File.WriteAllText(fake, "not a movie");
				AppHost.Drop(s, "tbDrag", fake);
				// The refusal text reaches tbDrag only after the file has been tried, so it is
				// polled for up to 10 s.
				Assert.True(AppHost.Until(() => status.Text.Contains("動画ファイルを開けません：fake.mpg"), 10000));

				// over the file count limit of an unregistered copy: refused with a message
				string movie = h.Path2("m.mpg");
				AppHost.MakeMovie(movie, 1);
				// Setting currentRegFiles to the limit puts the next registration over it.
				s.currentRegFiles = A_MV_ALBUM.maxFreeMgmtLimit;
				// Dialogs are cleared so that exactly one dialog, the refusal, is recorded after
				// the drop and the 500 ms pump.
				h.Dialogs.Clear();
				AppHost.Drop(s, "tbDrag", movie);
				AppHost.Pump(500);
				Assert.Single(h.Dialogs);
				Assert.DoesNotContain("保存して閉じる", h.Dialogs[0]);
				// No album folder exists for the host directory, so nothing of m.mpg was
				// registered.
				Assert.False(Directory.Exists(Path.Combine("ALBUM-001", h.Dir.TrimStart('/'))));
			}
		}
	}
}
