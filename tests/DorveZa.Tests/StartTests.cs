/*
 * Checks a first start: with no settings file, opening Start writes one, creates ALBUM-001, lists
 * a folder made beforehand with the comment from its ama-folder.xml, and shows an information
 * dialog that a second opening does not show again.
 */
using System.Data;
using System.IO;
using Xunit;

namespace DorveZa.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartMakesAlbumWritesSettingsAndListsFolders()
		{
			using (AppHost h = new AppHost())
			{
				Directory.CreateDirectory(h.Path2("ALBUM-001", "x"));
				UcDirList made = new UcDirList();
				made.comment = "folder x";
				made.WriteFile(h.Path2("ALBUM-001", "x", "ama-folder.xml"));
				// A separate Start supplies the settings path so it can be deleted first, making
				// the next Open a first start.
				string settings = new Start().getSettingPath();
				File.Delete(settings);

				Start s = h.Open();
				Assert.True(File.Exists(settings));
				Assert.True(Directory.Exists(h.Path2("ALBUM-001")));
				DataTable dirs = AppHost.Field<DataTable>(s, "dtDirName");
				Assert.Equal(1, dirs.Rows.Count);
				Assert.Equal(Path.Combine("ALBUM-001", "x"), (string)dirs.Rows[0]["ColDirName"]);
				Assert.Equal("folder x", (string)dirs.Rows[0]["ColComment"]);
				string info = RM.l.GetString("MSGBOX_TITLEBAR_INFO") + "|";
				Assert.Contains(h.Dialogs, d => d.StartsWith(info));
				s.Close();

				h.Dialogs.Clear();
				h.Open();
				Assert.DoesNotContain(h.Dialogs, d => d.StartsWith(info));
			}
		}
	}
}
