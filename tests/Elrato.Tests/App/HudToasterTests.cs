using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class HudToasterTests
	{
		// The HUD's toasters (clientvars.xml enableHudToasters): in the town, once the mission showHudReminderIconsPrereq
		// names is completed, the timed dialogs manager picks for each slot the hud_toasters.csv row whose trigger holds;
		// the achievement ready to collect (first_steps) shows achievement_collect in slot 1, and a tap on it opens its
		// dialog, the achievements panel, with the toaster as the vendor.
		[Fact]
		public void AnAchievementReadyToCollect_ShowsItsToaster_WhichOpensTheAchievements()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				for (int i = 0; i < 10 && run.Lines("panelId=achievements").Count == 0; i++)
				{
					run.Input("tap 372 1147"); // the toaster of slot 1, once the completed missions have come
					Thread.Sleep(2000);
				}
				Assert.Contains("vendorId=hub_toaster", run.WaitForAny("panelId=achievements"));
				Assert.Empty(run.Errors);
			}
		}
	}
}
