using Xunit;

namespace Elrato.Tests.App
{
	public class PromotionTests
	{
		// The promotion event of the server's schedule: its announcement's accept button opens the class promotion panel
		// (tablet/class_promotion_3d.json: Promote at 156,600 of the 432x768 stage), its first cost row the 100 gold of the
		// _special_promote offer that promotioncosts.csv's currencycost names (a tap: gold's tooltip). Promote buys the first
		// promotion (promotioncosts.csv: 100 gold), which the server confirms in the knight's class status; the success view's
		// button leads back to the panel, where the second promotion (5000 gold) is refused for too little gold and the
		// failure view shows.
		[Fact]
		public void PromotionEvent_BuysTheNextPromotion_ThenTooLittleGold()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "promotion_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("server: [game] <- 32535 message (20 bytes) id=promotion_event isHudToaster=False count=1");
				run.WaitForAny("special_event_dialog_3d.bjson");
				System.Threading.Thread.Sleep(2000); // its show animation
				run.Input("tap 360 550"); // the special event dialog's accept button
				run.WaitForAny("class_promotion_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 93 783"); // the first cost row (the level's _special_promote offer: 100 gold): gold's tooltip
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 1040", "level=1 gold=100 platinum=0"); // Promote (the first tap may close the tooltip)
				run.WaitForAny("server: [game] <- 17290 message (0 bytes) level=1 gold=100 platinum=0"); // logged after its answer
				Assert.Single(run.Lines("currentClass=knight level=1 promotions=1"));
				Assert.Single(run.Lines("failureFlags=0 newPromotionLevel=1 titleEarned=title_knight_squire"));
				Assert.Single(run.Lines("gold=900 platinum=50"));
				run.WaitForAny("promotion succeeded! new promotion level is 1");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 840"); // the success view's button: back to the panel
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 1040"); // Promote
				run.WaitForAny("server: [game] <- 17290 message (0 bytes) level=2 gold=5000 platinum=0");
				Assert.Single(run.Lines("failureFlags=4 newPromotionLevel=1 titleEarned="));
				run.WaitForAny("Promotion failed with code: 4");
				Assert.Empty(run.Errors);
			}
		}

		// While an event runs (the promotion event: its announcement closed), killing the dungeon's grunt scores for it: the
		// server's RxSimulation_HeroAwardedEventScore, shown as the event score's combat text at the grunt. The grunt kills
		// the hero at its second strike: the revive dialog's button gives the hero its health back (as CombatTests).
		[Fact]
		public void EventRunning_AKillScoresForTheEvent()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "promotion_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("server: [game] <- 32535 message (20 bytes) id=promotion_event isHudToaster=False count=1");
				run.WaitForAny("special_event_dialog_3d.bjson");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 883"); // the special event dialog's close button
				System.Threading.Thread.Sleep(3000);
				run.ToTheDungeon();
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				AccountTests.TapUntil(run, "tap 384 1055", "buttonName=7 actorId=100");
				run.WaitForAny("actorId=100 strikes actorId=1 health=0/100", 30);
				run.WaitForAny("revive screen on show buttons anim complete", 20);
				run.Input("tap 360 640"); // the revive button
				run.WaitForAny("actorId=1 health=100/100", 20);
				AccountTests.TapUntil(run, "tap 384 1055", "actorId=100 health=0/100");
				run.WaitForAny("server: [game] -> 24939 message (8 bytes) actorId=100 score=10 (promotion_event)", 10);
				System.Threading.Thread.Sleep(2000); // the combat text
				Assert.Empty(run.Errors);
			}
		}

		// The event currency display (RxHud.InitializeEventCurrencyDisplay) needs an event naming its currency (currency_event:
		// special_event_currency) and main_090_beat_b01m03b completed: the console's mission commands complete it, and the town
		// reloaded brings the schedule to the HUD with the mission in the completed list. The display shows below the gold
		// display (the phone's stage is narrow); with the console and the chat window closed, its tap opens the shop.
		[Fact]
		public void CurrencyEvent_MainMissionCompleted_TheDisplayOpensTheShop()
		{
			using (var run = HostRun.ToTheConsole(out string gukey, specialEvent: "currency_event"))
			{
				run.Input("text mission advanceto main_090_beat_b01m03b");
				run.WaitFor("slot=0 missionId=main_090_beat_b01m03b state=1", 10);
				run.Input("text mission advance 0");
				run.WaitFor("slot=0 missionId=main_090_beat_b01m03b state=3", 10);
				run.Input("text mission complete 0");
				run.WaitFor("slot=0 missionId= state=0", 10);
				run.Input("text resetMap");
				run.WaitFor("events=currency_event", 60);
				Assert.Single(run.Lines("unlock_shop,main_090_beat_b01m03b (with the shop's"));
				run.WaitFor("GameState = rendering", 60);
				AccountTests.TapUntil(run, "tap 270 863", "Lost Focus"); // the console closed
				run.Input("back"); // the chat window
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 212 125", "vendorId=hud_event_currency");
				Assert.Single(run.Lines("panelId=shop_bestsellers"));
				Assert.Empty(run.Errors);
			}
		}

		// The champions event: its announcement's accept button opens the event champions panel (web/event_champions_3d.json),
		// which reads the three champions and their scores from tournamentconfig.csv's statueChampions.
		[Fact]
		public void ChampionsEvent_ShowsTheEventChampions()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "champions_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("server: [game] <- 32535 message (20 bytes) id=champions_event isHudToaster=False count=1");
				run.WaitForAny("special_event_dialog_3d.bjson");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 550"); // the special event dialog's accept button
				run.WaitForAny("event_champions_3d.bjson");
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// The battle wings from the PvP panel (console "dialog pvp_main", its wings button): the wings panel
		// (web/wings_panel_3d.json) puts 10 of the player's 30 evolution tokens into the wings' power (a stat level: the
		// server variable wingStatContributionLevelCost) and twice 10 appearance tokens into their look (wingskins.csv: 20
		// to appearance 2); the first wing of wings.csv is unlocked (its free _special_wing offer) and equipped, then the
		// wing list's next arrow chooses the second (wingView's list pod at the foot of the content view's 432x340), which
		// appearance 2 lets the hero unlock and wear.
		[Fact]
		public void BattleWings_LevelledAndAWingEquipped()
		{
			string gukey;
			using (var run = HostRun.ToTheConsole(out gukey))
			{
				run.Input("text dialog pvp_main");
				run.WaitForAny("panelId=pvp ", 30);
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 542", "wings_panel_3d.bjson"); // the PvP panel's wings button
				run.WaitForAny("panelId=battlewings", 30);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 593 758"); // the evolution tokens' add button
				run.WaitForAny("tokenType=pvpWingStatToken tokenAmount=10 milestone=1 statLevel=1 skinLevel=1", 30);
				run.WaitForAny("statContributed=10 skinContributed=0");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 593 1042"); // the appearance tokens' add button
				run.WaitForAny("tokenType=pvpWingSkinToken tokenAmount=10 milestone=1 statLevel=1 skinLevel=1", 30);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 593 1042");
				run.WaitForAny("tokenType=pvpWingSkinToken tokenAmount=10 milestone=1 statLevel=1 skinLevel=2", 30);
				Assert.Single(run.Lines("tokens=battlepet_skill_upgrade_resource 10,pvpWingStatToken 20,pvpWingSkinToken 10"));
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 458"); // the selected wing's buy button (free)
				run.WaitForAny("operation=0 wingId=wing_feather unlocked", 30);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 458"); // its equip button
				run.WaitForAny("operation=1 wingId=wing_feather equipped", 30);
				run.WaitForAny("unlocked=wing_feather equipped=wing_feather");
				run.WaitForAny("items/wing_feather/wing_feather.rum"); // the wing's model, on the hero
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 662 592"); // the wing list's next arrow: the second wing (appearance 2), previewed on the hero
				run.WaitForAny("items/wing_dragon/wing_dragon.rum", 30);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 458"); // its buy button
				run.WaitForAny("operation=0 wingId=wing_dragon unlocked", 30);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 360 458"); // its equip button
				run.WaitForAny("unlocked=wing_feather,wing_dragon equipped=wing_dragon", 30);
				run.Input("tap 633 42"); // the panel's close: back to the PvP panel, the hero in the town wearing the wings
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}

		// Vanity skins in the shop's vanity aisle (the Best Sellers category's second aisle; combined_shop's mc/viewSkins): the
		// aisle selects its first skin, which the hero shows (its model loaded); a tap on the second chooses that one, and a tap
		// on the preview buys it (300 gold): the server unlocks it and the hero wears it.
		[Fact]
		public void VanitySkins_ChosenInTheShopAndWorn()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 270 350"); // the HUD's shop button
				run.WaitFor("panelId=shop_bestsellers");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 133 200"); // the Best Sellers category: its aisles drop down
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 233 333"); // its aisle Skins
				run.WaitFor("items/skin_knight_gold/skin_knight_gold.rum", 30);
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 532 517"); // the second skin
				run.WaitFor("items/skin_knight_shadow/skin_knight_shadow.rum", 30);
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 188 767"); // the preview: buy
				run.WaitFor("offerId=vanity_skin_knight_shadow response=RESPONSE_SUCCESS", 30);
				Assert.Single(run.Lines("unlocked=special_unlockVanitySkin_knight_shadow current=special_unlockVanitySkin_knight_shadow"));
				Assert.Single(run.Lines("gold=700 platinum=50"));
				System.Threading.Thread.Sleep(3000);
				Assert.Empty(run.Errors);
			}
		}
	}
}
