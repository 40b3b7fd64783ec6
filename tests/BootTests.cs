using System.IO;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void FirstRunMakesAGuestProfileAndTheSecondStartContinuesIt()
		{
			string prefs;
			string userId;
			using (Session game = new Session())
			{
				string screen = game.Screen();
				Assert.Contains("[mainMenu] Profile", screen);
				Assert.Contains("[mainMenu] Market", screen);
				Assert.DoesNotContain("[Splash]", screen);
				// 100 coins less the prices of the default sword (1) and shield (150), both owned.
				Assert.Equal(100 - 20 - 20, game.Coins);
				Assert.Equal("1-1-all&150-2-all", game.Pref("HeroInventory"));
				Assert.Equal("Player", game.Pref("HeroName"));
				Assert.Contains("RunCounter-1", game.Pref("HeroSettings"));
				userId = game.Pref("HeroUserId");
				// The prefs file outlives the first session so the second can start from it; it is
				// deleted at the end.
				prefs = game.PrefsFile;
			}
			using (Session again = new Session(prefs))
			{
				// The run counter goes up by one at each start.
				Assert.Contains("RunCounter-2", again.Pref("HeroSettings"));
				Assert.Equal(userId, again.Pref("HeroUserId"));
				// The second start charges nothing again for the default items.
				Assert.Equal(60, again.Coins);
				Assert.Contains("[mainMenu] Profile", again.Screen());
			}
			File.Delete(prefs);
		}
	}
}
