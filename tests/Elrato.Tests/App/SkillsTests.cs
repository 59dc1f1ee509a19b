using Xunit;

namespace Elrato.Tests.App
{
	public class SkillsTests
	{
		// The HUD's skills button opens the skills panel (tablet/skillspanel_3d.json, 420x720 at 6,24 of the 432x768 stage)
		// with the knight's skill at rank 1 and no skill point (the server's abilities state in the town). Its buy button opens
		// the skill point offers (purchase_dialogs mc/skillPointDialog): the offer's row buys a point for 30 gems. The skill's
		// slot selects it, and the assign button (enabled with a point) buys its next rank: the server's state then holds rank 2
		// and no point.
		[Fact]
		public void SkillsPanel_APointBought_BuysTheSkillsNextRank()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("playerIndex=0 actionBar= points=0 ranks=knightSlam 1");
				run.WaitForAny("firstLoad=true");
				AccountTests.TapUntil(run, "tap 447 350", "panelId=skills"); // the HUD's skills button
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 527 1107", "panelId=buySkillPoints"); // the panel's buy skill points button
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 200 640", "offerId=special_skillPoint_1 response=RESPONSE_SUCCESS"); // the offer's row
				run.WaitForAny("points=1 ranks=knightSlam 1");
				Assert.Single(run.Lines("gold=1000 platinum=20"));
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 90 310"); // the skill's slot
				System.Threading.Thread.Sleep(1000);
				AccountTests.TapUntil(run, "tap 193 907", "server: [game] <- 34603 message (1 bytes) skill=1 knightSlam rank=2 points=0"); // assign
				Assert.Single(run.Lines("playerIndex=0 actionBar= points=0 ranks=knightSlam 2"));
				Assert.Empty(run.Errors);
			}
		}
	

		// A second point is refused for too few gems (20 of 30: the client sends no purchase and opens the buy-gems dialog);
		// the reset (10 gems) gives the rank back as a point and takes the skill off the action bar. With points unspent the
		// map travel stops at the alert, whose go-to-skills opens the panel; the first rank bought there puts the skill back
		// on the bar (the client's own assignment), the second makes it rank 2, and in the dungeon the bar's skill strikes
		// with the rank's ability (abilities.csv knightSlam*02: 120 damage).
		[Fact]
		public void SkillsReset_UnspentPointsStopTheTravel_TheSkillComesBackToTheBar()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				AccountTests.TapUntil(run, "tap 447 350", "panelId=skills");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 527 1107", "panelId=buySkillPoints");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 200 640", "offerId=special_skillPoint_1 response=RESPONSE_SUCCESS");
				System.Threading.Thread.Sleep(3000);
				CombatTests.TapUntilMore(run, "tap 527 1107", "panelId=buySkillPoints");
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 200 640", "panelId=buyPlatinum"); // 20 gems: the buy-gems dialog, no purchase
				Assert.Single(run.Lines("<- 45377 message (72 bytes) offerId=special_skillPoint_1"));
				run.Input("back");
				System.Threading.Thread.Sleep(2000);
				run.Input("back");
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 193 1107", "panelId=resetSkills"); // the panel's reset button
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 327 807", "offerId=special_resetSkillPoints response=RESPONSE_SUCCESS");
				Assert.Single(run.Lines("playerIndex=0 actionBar= points=2 ranks=knightSlam 0"));
				System.Threading.Thread.Sleep(3000); // the reset dialog closes
				run.Input("tap 668 82"); // the panel's close
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 623 350", "panelId=achievements");
				AccountTests.TapUntil(run, "tap 667 650", "panelId=mappanel");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 533");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 567 1167"); // the travel: the unspent points' alert
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 160 969", "panelId=skills elementId= vendorId= offerId="); // go to skills
				Assert.Empty(run.Lines("mapName=b01m001"));
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 90 310");
				System.Threading.Thread.Sleep(1000);
				AccountTests.TapUntil(run, "tap 193 907", "skill=1 knightSlam rank=1 points=1");
				run.WaitForAny("barIndex=4 type=1 actionName=knightSlam");
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 193 907", "skill=1 knightSlam rank=2 points=0");
				run.Input("tap 668 82");
				System.Threading.Thread.Sleep(2000);
				CombatTests.TapUntilMore(run, "tap 623 350", "panelId=achievements");
				CombatTests.TapUntilMore(run, "tap 667 650", "panelId=mappanel");
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 533");
				System.Threading.Thread.Sleep(2000);
				run.Input("tap 567 1167");
				run.WaitFor("GameState = rendering", 60);
				run.WaitForAny("-> 58974 message (66 bytes) playerIndex=0 actionBar=knightSlam*02 points=0 ranks=knightSlam 2");
				System.Threading.Thread.Sleep(6000); // the slot lays out its skill
				run.Input("tap 610 1230");
				AccountTests.TapUntil(run, "tap 384 1055", "buttonName=2 actorId=100 abilityId=8");
				run.WaitForAny("actorId=1 strikes actorId=100 damage=120", 10);
				Assert.Empty(run.Errors);
			}
		}

		// A potion bought goes on the action bar by itself (package_info.xml's autoFillItemsToActionBar: the bar's first
		// consumable slot, skillBarSlot1, right of the skill slot); in the dungeon a tap on the slot uses it.
		[Fact]
		public void APotionBought_GoesOnTheActionBar_AndIsUsedFromItsSlotInTheDungeon()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				AccountTests.TapUntil(run, "tap 270 350", "panelId=shop_bestsellers");
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 188 567", "offerId=bestsellers_potion_1 response=RESPONSE_SUCCESS");
				run.WaitForAny("<- 48643 message (9 bytes) barIndex=0 type=2 actionName=potion", 10);
				run.WaitForAny("playerIndex=0 actionBar=potion points=0", 10);
				run.Input("tap 650 45"); // the shop's close button
				System.Threading.Thread.Sleep(3000);
				run.ToTheDungeon();
				run.WaitForAny("actionBar=potion,knightSlam*01", 30);
				System.Threading.Thread.Sleep(6000); // the slots lay out
				AccountTests.TapUntil(run, "tap 660 1230", "action=ACTION_USE id=1002");
				run.WaitForAny("itemId=1002 item=potion response=success", 10);
				Assert.Empty(run.Errors);
			}
		}

		// The skill runes event's announcement (server --special-event runes_event) sends the hero to the skill detail view
		// (RxSkillsDetailDialog on web/skillspanel_rune_3d.json) of the knight's skill: its slot's icon loads, the runes tab
		// switches the view, and the close button brings the skills panel back.
		[Fact]
		public void SkillDetail_OpenedByTheRunesEvent_ClosesToTheSkillsPanel()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "runes_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("id=runes_event isHudToaster=False count=1", 120);
				System.Threading.Thread.Sleep(3000);
				AccountTests.TapUntil(run, "tap 360 550", "skillspanel_rune_3d.bjson"); // the announcement's accept button
				run.WaitForAny("icon_knight_slam", 20); // the skill slot's icon
				System.Threading.Thread.Sleep(3000);
				run.Input("tap 360 357"); // the runes tab
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 668 82", "panelId=skills elementId= vendorId=hud_skills"); // the view's close
				Assert.Empty(run.Errors);
			}
		}

		// With the debug account's grant of the knight's rune (the console's inv debuggrant), the runes view of the skill detail
		// view (the event's announcement, again after resetMap) lists it with its Equip button: Equip sends the rune to the
		// skill's rune slot (skills.csv knightSlam's inventorySlot 32, RxEquipmentInventory.EquipItem's swap), and the same
		// row's Unequip then takes it back to the bag.
		[Fact]
		public void SkillRune_EquippedFromTheDetailView_IsTakenOffAgain()
		{
			using (var run = ToTheRunesView("rune_knightSlam_power 1"))
			{
				AccountTests.TapUntil(run, "tap 560 490", "source=general,2 destination=knightEquipment,32"); // the rune's Equip
				run.WaitFor("inventoryType=knightEquipment inventory=1002 (61 slots)");
				System.Threading.Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 560 490", "source=knightEquipment,32 destination=general,2"); // its Unequip
				run.WaitFor("inventoryType=general inventory=1000,1001,1002 (30 slots)");
				Assert.Empty(run.Errors);
			}
		}

		// Ten of the rune's fragments (the price of its skillRunes offer) enable the fragment row's Craft: the purchase takes the
		// ten and gives the rune.
		[Fact]
		public void SkillRune_CraftedFromItsFragments()
		{
			using (var run = ToTheRunesView("rune_knightSlam_power_fragment 10"))
			{
				AccountTests.TapUntil(run, "tap 560 640", "offerId=skillRunes_rune_knightSlam_power response=RESPONSE_SUCCESS"); // Craft
				Assert.Single(run.Lines("gukey=1002 quantity=1"));
				run.WaitFor("inventoryType=general inventory=1000,1001,1003 (30 slots)"); // the crafted rune in the bag
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>The debug account in the town with the runes event, the item granted by the console, and the announcement
		/// after resetMap accepted: the skill detail view's runes tab.</summary>
		static HostRun ToTheRunesView(string grant)
		{
			var run = HostRun.ToTheConsole(out _, "runes_event", r =>
			{
				r.WaitFor("id=runes_event isHudToaster=False count=1", 60);
				System.Threading.Thread.Sleep(3000);
				r.Input("back"); // the announcement closes
				System.Threading.Thread.Sleep(2000);
			});
			run.Input("text inv debuggrant " + grant);
			run.WaitFor("item=" + grant.Replace(" ", " quantity="));
			run.Input("text resetMap");
			run.WaitFor("id=runes_event isHudToaster=False count=2", 120);
			System.Threading.Thread.Sleep(3000);
			AccountTests.TapUntil(run, "tap 360 550", "skillspanel_rune_3d.bjson"); // the announcement's accept button
			run.WaitForAny("icon_knight_slam", 20);
			System.Threading.Thread.Sleep(3000);
			run.Input("tap 360 357"); // the runes tab
			System.Threading.Thread.Sleep(2000);
			return run;
		}
	}
}
