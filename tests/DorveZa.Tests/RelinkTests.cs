/*
 * Tests relinking album entries whose movies have moved, and the debug dialog. Register writes an
 * entry with AppHost.FileEntry using the hash from Compare.getHash and returns its body path.
 * SelectFolder refreshes the folder list and selects one album folder. Relink answers the
 * DirPicker from a timer while btnReLink's click is in progress. The first test also renames the
 * movie, so the match cannot rest on its name. Results are checked in the new album folder, the
 * old entry and the tbDrag log.
 */
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	/// <summary>Relinking moved movies (btnReLink, DirPicker, findFolder) and the Debug dialog.</summary>
	public class RelinkTests
	{

		/// <summary>Files an album entry for movie as the program does: xml, two captures, ama-folder.xml.</summary>
		static string Register(Start s, string movie)
		{
			// The returned body path is the album path without extension: body + ".xml" is the
			// entry, body + "00.jpg" a capture, and its directory is the album folder.
			return AppHost.FileEntry(movie, 2, 2, Color.Gray, new Compare(s).getHash(movie));
		}

		static void SelectFolder(Start s, string albumDir)
		{
			// refreshFolders(0) reloads dtDirName so a folder written after Open is listed before
			// selection.
			s.refreshFolders(0);
			DataGrid dg = AppHost.Field<DataGrid>(s, "dgLocalFolder");
			DataTable dirs = AppHost.Field<DataTable>(s, "dtDirName");
			// Selects only the row whose first column equals albumDir and unselects every other
			// row, so showMergeList shows that folder alone.
			for (int i = 0; i < dirs.Rows.Count; i++)
				if ((string)dg[i, 0] == albumDir) dg.Select(i); else dg.UnSelect(i);
			s.showMergeList();
		}

		/// <summary>Clicks btnReLink and answers its DirPicker with target and the copy box.</summary>
		static void Relink(AppHost h, string target, bool copy)
		{
			Timer closer = AppHost.Field<Timer>(h, "closer");
			// AppHost's closer timer is stopped for the click and restarted after it, which leaves
			// the windows the click opens to this timer.
			closer.Stop();
			Timer t = new Timer();
			t.Interval = 100;
			// Every 100 ms: if a DirPicker is open, set its TextBox to target and its CheckBox to
			// copy, click its OK button and stop. With no picker open, close whatever dialogs h
			// tracks. Only the picker's top-level controls are searched.
			t.Tick += delegate {
				foreach (Form f in AppHost.EnumForms())
				{
					if (!(f is DirPicker)) continue;
					foreach (Control c in f.Controls)
					{
						if (c is TextBox) c.Text = target;
						if (c is CheckBox) ((CheckBox)c).Checked = copy;
					}
					foreach (Control c in f.Controls)
						if (c is Button && ((Button)c).DialogResult == DialogResult.OK) ((Button)c).PerformClick();
					return;
				}
				h.CloseDialogs();
			};
			t.Start();
			AppHost.Field<Button>(h.Start, "btnReLink").PerformClick();
			t.Stop();
			closer.Start();
		}

		[Fact]
		public void RelinkMovesEntryOfMovedMovieToItsNewFolder()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				string org = h.Path2("mv", "old", "a.mpg");
				AppHost.MakeMovie(org, 2);
				string oldBody = Register(s, org);
				// The movie is moved into a subfolder of the target and renamed to b.mpg.
				// Relinking must therefore search below mv/new and cannot match by name.
				string moved = h.Path2("mv", "new", "sub", "b.mpg");
				Directory.CreateDirectory(Path.GetDirectoryName(moved));
				File.Move(org, moved);
				SelectFolder(s, Path.GetDirectoryName(oldBody));

				Relink(h, h.Path2("mv", "new"), false);

				string newDir = A_MV_ALBUM.getAlbumFolder(moved);
				FileEval fe = FileEval.ReadFileEval(Path.Combine(newDir, "b.xml"));
				Assert.Equal(moved, fe.movieFile);
				Assert.True(File.Exists(Path.Combine(newDir, "b00.jpg")) && File.Exists(Path.Combine(newDir, "b01.jpg")));
				// Without copy, the old xml and both captures are gone, and the new folder's list
				// holds one row naming the moved movie.
				Assert.False(File.Exists(oldBody + ".xml") || File.Exists(oldBody + "00.jpg") || File.Exists(oldBody + "01.jpg"));
				SelectFolder(s, newDir);
				DataTable merge = AppHost.Field<DataTable>(s, "dtMerge");
				Assert.Equal(1, merge.Rows.Count);
				Assert.Equal(moved, (string)merge.Rows[0]["ColMovieFile"]);
			}
		}

		[Fact]
		public void RelinkWithCopyKeepsOldEntryAndReportsMovieNotFound()
		{
			using (AppHost h = new AppHost())
			{
				Start s = h.Open();
				string a = h.Path2("mv", "old", "a.mpg"), c = h.Path2("mv", "old", "c.mpg");
				AppHost.MakeMovie(a, 2);
				AppHost.MakeMovie(c, 3);
				string aBody = Register(s, a), cBody = Register(s, c);
				string moved = h.Path2("mv", "new", "a.mpg");
				Directory.CreateDirectory(Path.GetDirectoryName(moved));
				File.Move(a, moved);
				// c is deleted, not moved, so relinking has no file to find for it.
				File.Delete(c);
				SelectFolder(s, Path.GetDirectoryName(aBody));
				// c's xml text is kept so the end can show relinking left it unchanged.
				string cXml = File.ReadAllText(cBody + ".xml");

				Relink(h, h.Path2("mv", "new"), true);

				string newDir = A_MV_ALBUM.getAlbumFolder(moved);
				Assert.Equal(moved, FileEval.ReadFileEval(Path.Combine(newDir, "a.xml")).movieFile);
				Assert.True(File.Exists(Path.Combine(newDir, "a00.jpg")) && File.Exists(Path.Combine(newDir, "a01.jpg")));
				// With copy, a's old entry and captures stay as they were, still naming the old
				// path, beside the new entry.
				Assert.Equal(a, FileEval.ReadFileEval(aBody + ".xml").movieFile);
				Assert.True(File.Exists(aBody + "00.jpg") && File.Exists(aBody + "01.jpg"));
				Assert.False(File.Exists(Path.Combine(newDir, "c.xml")));
				Assert.Equal(cXml, File.ReadAllText(cBody + ".xml"));
				string log = AppHost.Field<TextBox>(s, "tbDrag").Text;
				// The log names c.mpg after the TH_SM_ERR_CANT_FIND_FILE resource text.
				Assert.Contains(RM.l.GetString("TH_SM_ERR_CANT_FIND_FILE") + "c.mpg", log);
			}
		}

		[Fact]
		public void DebugTabOpensDialogShowingSettings()
		{
			using (AppHost h = new AppHost())
			{
				// The test expects that an empty DorveZa.dbg written before Open makes tpDebug one
				// of tcMain's tabs.
				File.WriteAllText(h.Path2("DorveZa.dbg"), "");
				Start s = h.Open();
				TabControl tc = AppHost.Field<TabControl>(s, "tcMain");
				TabPage tp = AppHost.Field<TabPage>(s, "tpDebug");
				Assert.Contains(tp, tc.TabPages.Cast<TabPage>());
				tc.SelectedTab = tp;
				AppHost.Pump(200);
				h.Dialogs.Clear();
				AppHost.Field<Button>(s, "btnDbg").PerformClick();
				// btnDbg's dialog is found by "<ConfigData". isRegisted is false because this test
				// opens Start without setting it.
				string shown = h.Dialogs.Find(d => d.Contains("<ConfigData"));
				Assert.NotNull(shown);
				Assert.Contains(s.getSettingPath(), shown);
				Assert.Contains("<isRegisted>false</isRegisted>", shown);
			}
		}
	}
}
