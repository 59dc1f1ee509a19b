using Xunit;

namespace Elrato.Tests.App
{
	public class CombatTests
	{
		// In the dungeon b01m001 a tap on the grunt (its spawner.csv row, placed by layout.xml) runs the hero to it and
		// attacks it with the basic ability (abilities.csv abilitySword: basicattack, melee, the sequence knightSwordAttack):
		// each BUTTON_ATTACK takes the ability's damage off its health, and the grunt strikes back at the hero. The hero
		// dies at the second strike: the revive dialog's button (a paid revive, in gold) gives it its health back; the
		// next attack kills the grunt, the hero is awarded its experience (level 2 of experience.csv: the level-up dialog),
		// and the level is complete: the level complete dialog's close button leads to the town. No error on the way.
		// The grunt's death drops the stand-in's loot (a potion) at the hero's feet, where the hero fought it (node 2, on
		// screen at about 128 1010): a tap on it picks it up (RxSimulation_ItemPickupRequest), and the server puts it in the bag.
		// The kill completes the quest kill_grunt, which starts the tutorial script "nanigans" (tutorials.csv): its telemetry
		// step tracks the tutorial's completion (Adjust token he6d31).
		// The hero reaches the dungeon through the map panel (HostRun.PlayToTheDungeon): the achievements panel's go-to button
		// opens the map panel, whose dungeon flag and normal banner take the hero to b01m001: the server sends it on
		// (RxProgression_SetMapName), the map loads and renders.
		[Fact]
		public void TappingTheGrunt_FightsItToItsDeath_ThroughTheHerosDeathAndRevive()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.PlayToTheDungeon();
				run.WaitForAny("server: [game] <- 20030 message (9 bytes) mapName=b01m001");
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				// The grunt takes taps once its model is up: the tap is repeated until the hero targets it (BUTTON_NOTIFY_TARGET).
				AccountTests.TapUntil(run, "tap 384 1055", "buttonName=7 actorId=100");
				// The hero's hit: the attack with its damage (abilities.csv abilitySword: 40; the client's combat text), then the health.
				run.WaitForAny("actorId=1 strikes actorId=100 damage=40", 30);
				run.WaitForAny("server: [game] -> 37553 message (22 bytes) actorId=100 health=60/100", 10);
				run.WaitForAny("server: [game] -> 62779 message (87 bytes) actorId=100 strikes actorId=1 health=0/100", 30);
				run.WaitForAny("revive screen on show buttons anim complete", 20);
				run.Input("tap 360 640"); // the revive button
				run.WaitForAny("expectedPrice=50", 20);
				run.WaitForAny("actorId=1 health=100/100", 10);
				int storeRequests = run.Lines("RxStore: Request store from server.").Count;
				AccountTests.TapUntil(run, "tap 384 1055", "actorId=100 health=0/100");
				run.WaitForAny("actorId=1000 item=potion dropped at node 2", 10);
				AccountTests.TapUntil(run, "tap 128 1010", "-> 54776 message (5 bytes) actorId=1000 response=0");
				run.WaitForAny("inventoryType=general inventory=1000,1001,1002 ", 5);
				run.WaitForAny("tutorialId=nanigans", 20);
				run.WaitForAny("I/Adjust: trackEvent he6d31", 20);
				run.WaitForAny("server: [game] -> 56148 message (9 bytes) actorId=100 xp=10 (hero experience 10)", 10);
				run.WaitForAny("playerIndex=0 newLevel=2", 10);
				run.WaitForAny("actorId=1 xpEvent xp=10 level=2", 10);
				// The client's level-up (RxHeroLocal.SetXP: the store asked again, then RxUI.OnHeroLevelUp's dialog, whose
				// headline "Level 2!" logs no error).
				for (int i = 0; i < 20 && run.Lines("RxStore: Request store from server.").Count == storeRequests; i++)
					System.Threading.Thread.Sleep(500);
				Assert.NotEqual(storeRequests, run.Lines("RxStore: Request store from server.").Count);
				run.WaitForAny("map=b01m001 complete", 10);
				// The level complete dialog shows its close button after 2.5 s; the town then loads.
				int rendered = run.Lines("GameState = rendering").Count;
				AccountTests.TapUntil(run, "tap 360 1120", "<- 20030 message (9 bytes) mapName=b01mhub");
				for (int i = 0; i < 60 && run.Lines("GameState = rendering").Count == rendered; i++)
					System.Threading.Thread.Sleep(1000);
				Assert.NotEqual(rendered, run.Lines("GameState = rendering").Count);
				Assert.Empty(run.Errors);
			}
		}

		// In the dungeon the hero's action bar holds its class's skill (skills.csv knightSlam, on the bar as abilities.csv
		// knightSlam*01): a tap on its slot (the bar's first skill slot) selects it, and the next attack on the grunt uses it
		// with its damage (100: the grunt dies at the first hit). The skill's buff goes on the hero: its icon in the HUD's
		// buff bar (RxBuffIcon, whose tooltip reads the ability's description) logs no error, and goes when the buff runs out.
		[Fact]
		public void TheActionBarsSkill_Selected_StrikesTheGruntWithItsDamage()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.PlayToTheDungeon();
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				run.WaitForAny("-> 58974 message (66 bytes) playerIndex=0 actionBar=knightSlam*01");
				System.Threading.Thread.Sleep(6000); // the slot lays out its skill (no log line tells)
				run.Input("tap 610 1230");
				AccountTests.TapUntil(run, "tap 384 1055", "buttonName=2 actorId=100 abilityId=5");
				run.WaitForAny("actorId=1 strikes actorId=100 damage=100", 10);
				run.WaitForAny("actorId=1 buff Ability*knightSlam*01 for 30 s", 10);
				run.WaitForAny("actorId=100 health=0/100", 10);
				// The buff runs out after its 30 s: the server removes it, and the buff bar its icon.
				run.WaitForAny("actorId=1 buff Ability*knightSlam*01 ran out", 40);
				System.Threading.Thread.Sleep(3000); // the buff bar takes its icon away (no log line tells)
				Assert.Empty(run.Errors);
			}
		}

		// The second level map, b01m002 (the map panel's third flag): the grunt killed with the skill, the server sends the
		// level's statistics and score (its experience, kept as the map's mastery: its first mastery level awards 10 gems), and
		// the level complete dialog's close opens the end-of-level score panel (on b01m001 the code skips it): its mastery bar fills
		// to the new mastery and the gem reward dialog shows; its stat tabs switch views, and its continue button leads to the
		// town. Back on the map, autoplay: with the options panel's consumables toggle on, the autobot picks up the potion.
		[Fact]
		public void TheSecondMap_Cleared_ShowsTheScorePanel_ThenPlaysOnAutoplay()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				run.ToTheDungeon("b01m002", "tap 360 700");
				run.WaitForAny("spawner=Nemesis character=grunt (waypoint)");
				run.WaitForAny("-> 58974 message (66 bytes) playerIndex=0 actionBar=knightSlam*01");
				System.Threading.Thread.Sleep(6000); // the slot lays out its skill (no log line tells)
				run.Input("tap 610 1230");
				AccountTests.TapUntil(run, "tap 384 1055", "actorId=100 health=0/100");
				run.WaitForAny("-> 34379 message (21 bytes) map=b01m002 score=10 mastery=10 platinum=10", 10);
				run.WaitForAny(" platinum=60", 5);
				AccountTests.TapUntil(run, "tap 360 1120", "ui/json/web/scorepanel_3d.bjson");
				System.Threading.Thread.Sleep(8000); // the bar fills and the gem reward dialog shows and hides (no log line tells)
				run.Input("tap 277 257"); // the kills tab
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 110 257"); // the results tab
				int rendered = run.Lines("GameState = rendering").Count;
				AccountTests.TapUntil(run, "tap 360 890", "<- 20030 message (9 bytes) mapName=b01mhub");
				WaitForMore(run, "GameState = rendering", rendered);
				// Its mastery met (levelscoring.csv masteryScore1) and its nemesis there, the map is autoplayable on the next
				// visit: the HUD's autoplay button (placed above the action bar on a level map) starts the autobot, which fights.
				TapUntilMore(run, "tap 623 350", "panelId=achievements");
				TapUntilMore(run, "tap 667 650", "panelId=mappanel");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 700");
				System.Threading.Thread.Sleep(2000);
				rendered = run.Lines("GameState = rendering").Count;
				run.Input("tap 567 1167");
				run.WaitFor("loading map: b01m002", 30);
				WaitForMore(run, "GameState = rendering", rendered);
				int attacks = run.Lines("buttonName=2 actorId=100").Count;
				AccountTests.TapUntil(run, "tap 628 1113", "<- 46402 message (8 bytes) mapId=b01m002"); // RxTelemetry_AutoplayStartedEvent
				System.Threading.Thread.Sleep(3000); // the options panel lays out its toggles
				run.Input("tap 437 1068"); // the options panel's consumables toggle
				WaitForMore(run, "buttonName=2 actorId=100", attacks);
				run.WaitForAny("-> 54776 message (5 bytes) actorId=1000 response=0", 60);
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>Taps until one more line holds text (the way taken a second time).</summary>
		internal static void TapUntilMore(HostRun run, string tap, string line)
		{
			int count = run.Lines(line).Count;
			for (int i = 0; i < 12 && run.Lines(line).Count == count; i++)
			{
				run.Input(tap);
				System.Threading.Thread.Sleep(3000);
			}
			Assert.NotEqual(count, run.Lines(line).Count);
		}

		internal static void WaitForMore(HostRun run, string line, int count)
		{
			for (int i = 0; i < 60 && run.Lines(line).Count == count; i++)
				System.Threading.Thread.Sleep(1000);
			Assert.NotEqual(count, run.Lines(line).Count);
		}
	}
}
