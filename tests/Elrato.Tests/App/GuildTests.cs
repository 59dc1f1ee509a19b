using System.Net.Http;
using System.Threading;
using Xunit;

namespace Elrato.Tests.App
{
	public class GuildTests
	{
		// Creating a guild through the app: in the town the HUD's guild button opens the guild panel
		// (cdn/ui/json/web/guildpanel_3d.json), its create button the create dialog; a name of two letters leaves the
		// create button disabled (its tooltip tells why) and sends nothing; a valid name, the second emblem and the
		// create button send RxGuild_Create, and the game server makes the hero the owner (grade 2) of the new guild;
		// the first guild joined goes to the ad trackers (RxAdTracking's joinedguild event, Adjust token 4zziw7); the owner's
		// change-emblem button opens the emblem dialog, whose first emblem becomes the guild's (RxGuild_InfoUpdate).
		[Fact]
		public void CreateGuild_MakesTheHeroItsLeader()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("GameState = rendering", 60);
				run.WaitFor("firstLoad=true");
				run.Input("tap 93 423"); // the HUD's guild button
				run.WaitFor("guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 93 998"); // the panel's create button
				Thread.Sleep(3000);
				run.Input("tap 260 548"); // the name input
				run.WaitFor("GotFocus");
				run.Input("text Ab");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873"); // next: the emblems
				Thread.Sleep(1500);
				run.Input("tap 177 873"); // create, disabled: a name of two letters
				Thread.Sleep(2000);
				run.Input("tap 93 398"); // back to the name
				Thread.Sleep(1500);
				run.Input("tap 260 548");
				run.WaitFor("GotFocus");
				run.Input("text Iron Wolves");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873");
				Thread.Sleep(1500);
				run.Input("tap 177 507"); // the second emblem
				Thread.Sleep(1500);
				run.Input("tap 177 873");
				Assert.Contains("name=\"AbIron Wolves\" grade=2", run.WaitFor("-> 38497"));
				Assert.Contains(":2", run.WaitFor("-> 62791"));
				run.WaitForAny("<- 40862");
				Assert.Single(run.Lines("<- 40862"));
				Assert.Contains("gold=500", run.Lines("-> 19469")[^1]);
				run.WaitForAny("I/Adjust: trackEvent 4zziw7");
				Thread.Sleep(3000);
				run.Input("tap 277 1098"); // the owner's change-emblem button: ShowGuildEmblemDialog
				Thread.Sleep(3000);
				run.Input("tap 68 515"); // the first emblem
				Thread.Sleep(1500);
				run.Input("tap 177 873"); // submit
				Assert.Contains("field=3 value=\"1\"", run.WaitForAny("<- 5960"));
				Assert.Contains("icon=1", run.Lines("-> 38497")[^1]);
				Assert.Empty(run.Errors);
			}
		}

		// A contribution to the guild: with the server var guildContributionEnabled the guild panel has the contribute and
		// skills tabs; the contribute tab lists the contributions the game server sends (RxGuild_ContributionListMessage) with
		// the prices and rewards of their store offers; the free one's button (RxGuild_ContributionRequest) gives the guild its
		// skill XP, 100, which is level_1's xpToNext in guildcontributionlevels.csv: the guild reaches skill level 2; the gold
		// one (its row under the "guild created" alert until its OK) costs 100 gold and gives 250 more: level 3, and the
		// contributor's share of the guild's skill XP (the member's skillXp) is 350.
		[Fact]
		public void Contributions_LevelUpTheGuildsSkills()
		{
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 93 998");
				Thread.Sleep(3000);
				run.Input("tap 260 548");
				run.WaitFor("GotFocus");
				run.Input("text Elm Hawks");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873");
				Thread.Sleep(1500);
				run.Input("tap 177 873");
				run.WaitForAny("isJoin=1");
				Thread.Sleep(4000);
				run.Input("tap 360 965"); // the "guild created" alert's OK: the invite dialog
				Thread.Sleep(3000);
				run.Input("back");
				Thread.Sleep(2000);
				run.Input("tap 68 240"); // the contribute tab
				run.WaitForAny("panelId=guildContribute");
				Thread.Sleep(3000);
				run.Input("tap 610 531"); // the free contribution's button
				Assert.Contains("result=0 count=1 skillLevel=2 skillXp=0", run.WaitForAny("-> 38281"));
				run.WaitForAny("<- 21497");
				Thread.Sleep(3000);
				run.Input("tap 610 698"); // the gold contribution's button
				Assert.Contains("offerId=guild_contribution_gold result=0 count=1 skillLevel=3 skillXp=0 memberSkillXp=350", run.WaitFor("-> 38281"));
				run.WaitForAny("gold=400");
				Assert.Empty(run.Errors);
			}
		}

		// Finding and joining a guild: on a server that holds Bob's guild, a fresh hero's guild panel offers to create or
		// find one (the game server puts the client on the panel's new flow); find, then the recommended guilds, lists
		// the guilds that have room (RxGuild_Search, each guild's info asked for), and a row's join button asks to join
		// (RxGuild_RequestInvite): the game server lets the hero in as a member (grade 0). Before, the row's inspect button
		// opens the guild inspector (its members asked for), whose members tab and close button take their taps.
		[Fact]
		public void AHeroWithoutAGuild_FindsOneAndJoinsIt()
		{
			var owls = new Server.Game.Guild { Id = System.Guid.NewGuid().ToString("N"), Name = "Oak Owls", Motto = "", Motd = "", MaxMembers = 20 };
			owls.Grades[FriendsTests.Bob] = 2; // the owner
			lock (Server.Game.Guild.All)
				Server.Game.Guild.All.Add(owls);
			using (var run = HostRun.ToWelcomeScreen())
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 527 357"); // the preview's find button
				Thread.Sleep(2000);
				run.Input("tap 160 357"); // the find panel's recommended guilds
				run.WaitForAny("-> 50647");
				Thread.Sleep(3000);
				run.Input("tap 610 248"); // the first row's inspect button: ShowGuildInspector
				run.WaitForAny("<- 16786");
				Thread.Sleep(3000);
				run.Input("tap 272 240"); // the inspector's members tab
				Thread.Sleep(1500);
				run.Input("tap 585 148"); // its close
				Thread.Sleep(2000);
				run.Input("tap 610 331"); // the first row's join button
				Assert.Contains(" joined", run.WaitForAny("<- 34590"));
				Assert.Contains("grade=0", run.Lines("-> 38497")[^1]);
				run.WaitForAny("isJoin=1");
				Assert.Empty(run.Errors);
			}
		}

		// Invites, ranks, promote, kick and leave: Bob, a player the platform holds, becomes the hero's friend (as in
		// FriendsTests); the guild panel's invite dialog lists him and the game server lets him in at once (member, grade 0);
		// his row's menu in the members tab makes him an officer (grade 1), then removes him; invited again, he is made the
		// owner through the menu's caution dialog (the hero an officer); the leave button and its caution dialog take the
		// hero out of the guild.
		[Fact]
		public void AnInvitedFriend_IsPromotedKickedAndMadeOwner_AndTheHeroLeaves()
		{
			const string Bob = FriendsTests.Bob;
			using (var run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				string hero = FriendsTests.BefriendBob(run, platform);
				Thread.Sleep(4000);
				run.Input("back"); // the add-friend dialog, then the friends panel
				Thread.Sleep(2000);
				run.Input("back");
				Thread.Sleep(2000);
				AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 93 998");
				Thread.Sleep(3000);
				run.Input("tap 260 548");
				run.WaitFor("GotFocus");
				run.Input("text Stone Bears");
				run.WaitFor("Lost Focus");
				run.Input("tap 177 873");
				Thread.Sleep(1500);
				run.Input("tap 177 873");
				run.WaitForAny("isJoin=1");
				Thread.Sleep(4000);
				run.Input("tap 460 1098"); // invite friends
				Thread.Sleep(3000);
				run.Input("tap 360 430"); // Bob's row
				Thread.Sleep(1500);
				run.Input("tap 177 873"); // send
				run.WaitForAny("joined=" + Bob);
				Assert.Contains(Bob + ":0", run.Lines("-> 62791")[^1]);
				Thread.Sleep(5000);
				run.Input("tap 418 240"); // the members tab
				Thread.Sleep(4000);
				run.Input("tap 360 480"); // Bob's row: its menu
				Thread.Sleep(3000);
				run.Input("tap 650 480"); // make officer
				run.WaitForAny(Bob + ":1");
				Thread.Sleep(2000);
				run.Input("tap 360 480");
				Thread.Sleep(3000);
				run.Input("tap 650 314"); // remove
				run.WaitForAny("action=0");
				Thread.Sleep(2000);
				Assert.DoesNotContain(Bob, run.Lines("-> 62791")[^1]);
				run.Input("tap 460 1098"); // Bob invited again
				Thread.Sleep(3000);
				run.Input("tap 360 430");
				Thread.Sleep(1500);
				run.Input("tap 177 873");
				run.WaitFor("joined=" + Bob);
				Thread.Sleep(4000);
				run.Input("tap 360 480");
				Thread.Sleep(3000);
				run.Input("tap 650 397"); // make owner: its caution dialog
				Thread.Sleep(2000);
				run.Input("tap 235 969");
				run.WaitForAny("action=3");
				Assert.Contains(hero + ":1," + Bob + ":2", run.Lines("-> 62791")[^1]);
				Thread.Sleep(2000);
				run.Input("tap 93 1090"); // leave
				Thread.Sleep(2000);
				run.Input("tap 235 969"); // the caution dialog's accept
				Assert.Contains("guild=none", run.WaitForAny("player=" + hero + " guild=none"));
				run.WaitForAny("isJoin=0");
				Assert.Empty(run.Errors);
			}
		}
	}
}
