using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class ClassesTests
	{
		// The console's "class switch arc" (RxHeroLocal.SwitchToClass): the server's class status names the archer, with the
		// archer's own level; the hero walks on in the town as an archer. The debug panel's Knight button (its Player group's
		// class row) runs "class switch kni": the knight again.
		[Fact]
		public void ClassSwitch_TheConsoleLine_ThenTheDebugPanelsButton()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text class switch arc");
				run.WaitForAny("server: [game] <- 15926 message (2 bytes) operation=0 playerClass=classArcher");
				Assert.Single(run.Lines("currentClass=archer level=1 promotions=0"));
				run.Input("tap 270 863"); // the console closes
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 360 1000", "actorId=1 runEvent node=6");
				AccountTests.TapUntil(run, "tap 93 863", "debug_panel_3d.bjson"); // the HUD's debug button
				Thread.Sleep(3000);
				run.Input("tap 478 225"); // the Player group opens
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 440 491", "playerClass=classKnight"); // Knight
				Assert.Contains("currentClass=knight level=1 promotions=0", run.Lines("currentClass=")[^1]);
				Assert.Empty(run.Errors);
			}
		}

		// After a promotion (the console's "promote 1") the knight holds the promotion's title, title_knight_squire: the update
		// avatar dialog's title dropdown lists it, and chosen there and updated it is the knight's title (the server's class
		// status, which the hero's name plate shows).
		[Fact]
		public void Title_ChosenInTheUpdateAvatarDialog()
		{
			using (var run = HostRun.ToTheConsole(out _))
			{
				run.Input("text promote 1");
				run.WaitForAny("promotions=1 titles=title_knight_squire activeTitle=label_no_title");
				run.Input("tap 270 863"); // the console closes
				Thread.Sleep(2000);
				for (int i = 0; run.Lines("title=title_knight_squire").Count == 0; i++)
				{
					Assert.True(i < 4, "no title chosen");
					run.Input("tap 713 333"); // the hero's party portrait: its menu
					Thread.Sleep(2000);
					run.Input("tap 550 313"); // "edit info": the update avatar dialog
					Thread.Sleep(3000);
					run.Input("tap 535 430"); // the title dropdown opens
					Thread.Sleep(2000);
					run.Input("tap 548 510"); // its first row: the squire
					Thread.Sleep(1000);
					run.Input("tap 577 998"); // update
					Thread.Sleep(3000);
				}
				run.WaitForAny("server: [game] <- 31211 message (20 bytes) title=title_knight_squire");
				Assert.Single(run.Lines("currentClass=knight level=1 promotions=1 titles=title_knight_squire activeTitle=title_knight_squire"));
				Assert.Empty(run.Errors);
			}
		}

		// The town's tavern (an NPC whose script's response plays the sequence event gamePanel "tavern") opens the class
		// selection panel: modal, its close off, until the select-class mission is done. The archer's row switches the hero
		// (and completes the mission), the knight's row switches back; closed and opened again, the panel's promote button
		// opens the class promotion panel.
		[Fact]
		public void ClassSelection_TheTavernsPanel_AClassChosen()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("actorId=81 spawner=Tavern npcScript=tavern", 60);
				run.WaitForAny("GameState = rendering", 60);
				run.WaitForAny("RxTextInputProxy", 60);
				AccountTests.TapUntil(run, "tap 247 1055", "binary/ui/json/web/class_selector_3d.bjson"); // the tavern
				Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 233", "playerClass=classArcher"); // the archer's row
				run.WaitForAny("completedMissions=tutorial_shop,tutorial_daily_login,tutorial_apprentice,tutorial_pets,tut_item_enchanting,tut_talkTo_tavern");
				Assert.Single(run.Lines("currentClass=archer level=1 promotions=0"));
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 360 500", "playerClass=classKnight"); // the knight's row
				Assert.Contains("currentClass=knight level=1", run.Lines("currentClass=")[^1]);
				Thread.Sleep(2000);
				run.Input("tap 617 50"); // close
				Thread.Sleep(2000);
				CombatTests.TapUntilMore(run, "tap 247 1055", "panelId=classselectionpanel");
				Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 975", "binary/ui/json/tablet/class_promotion_3d.bjson"); // promote
				Assert.Empty(run.Errors);
			}
		}
	}
}
