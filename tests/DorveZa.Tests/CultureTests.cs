/*
 * Opens the main window with the culture set to "en" and checks the English texts, then resets it
 * and reopens the window to check the default resources answer "JP".
 */
using System.Windows.Forms;
using Xunit;

namespace DorveZa.Tests
{
	public class CultureTests
	{
		[Fact]
		public void CultureArgumentGivesEnglishResourcesAndNoneJapanese()
		{
			using (AppHost h = new AppHost())
			{
				try
				{
					A_MV_ALBUM.culture = "en";
					Start s = h.Open();
					Assert.Equal("EN", RM.l.GetString("LANG"));
					Assert.Equal("Exit", AppHost.Field<Button>(s, "btnExit").Text);
				}
				finally
				{
					// This runs in finally so a failed assertion cannot leave English for the
					// reopen below or for later tests.
					A_MV_ALBUM.culture = "";
					System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
				}
				h.Start.Close();
				h.Open();
				Assert.Equal("JP", RM.l.GetString("LANG"));
				Assert.Equal("終了", AppHost.Field<Button>(h.Start, "btnExit").Text);
			}
		}
	}
}
