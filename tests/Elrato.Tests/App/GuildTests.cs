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
				Assert.Contains(":2", run.WaitForAny("-> 62791"));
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

		// The guild leaderboard: with the guild event's board in the schedule (the guild score, launch parameter useGuildScore),
		// the guild panel's first tab, the ranking tab, asks for the guild's place on the board (RxGuild_Search of guild
		// entities), answered from the run's guilds, and shows its rank and that place's rewards (leaderboardrewards.csv's
		// row of the event); its leaderboard button opens the combined leaderboard panel on the guild board, the run's guilds
		// by their score. With the guild event the player's guild has last week's guild board to collect from (a row of type 1
		// in the panel's rewards tab, sent as the player joins the guild), whose collect gives its guild's place's reward.
		[Fact]
		public void TheRankingTab_ShowsTheGuildsPlaceAndItsBoard_AndItsFinishedBoardIsCollected()
		{
			using (var run = HostRun.ToWelcomeScreen(specialEvent: "guild_event"))
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				run.WaitForAny("events=guild_event leaderboards=weeklyGuildScoreSum (guild)");
				CreateAGuild(run, "Ash Ravens");
				Thread.Sleep(4000);
				run.Input("tap 360 965"); // the "guild created" alert's OK: the invite dialog
				Thread.Sleep(3000);
				run.Input("back");
				Thread.Sleep(2000);
				run.Input("tap 68 240"); // the ranking tab
				run.WaitForAny("panelId=guildRanking");
				Assert.Contains("entries=\"Ash Ravens\":0 of", run.WaitForAny("leaderboard=weeklyGuildScoreSum type=2 offset="));
				Thread.Sleep(3000);
				run.Input("tap 177 873"); // its leaderboard button
				run.WaitForAny("panelId=combinedLeaderboard_leaderboard.guild");
				Assert.Contains("\"Ash Ravens\":0", run.WaitForAny("leaderboard=weeklyGuildScoreSum type=0 offset=0 entries="));
				run.WaitForAny("participating=1 (last week's guild board ended)");
				Thread.Sleep(3000);
				run.Input("tap 393 133"); // the rewards tab
				Thread.Sleep(3000);
				run.Input("tap 593 358"); // the row's collect
				Assert.Contains("leaderboardName=weeklyGuildScoreSum rank=", run.WaitFor("<- 15224"));
				run.WaitForAny("participating=0");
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
				CreateAGuild(run, "Elm Hawks");
				Thread.Sleep(4000);
				run.Input("tap 360 965"); // the "guild created" alert's OK: the invite dialog
				Thread.Sleep(3000);
				run.Input("back");
				Thread.Sleep(2000);
				run.Input("tap 68 240"); // the ranking tab (the contribute tab, the default, is chosen again below)
				Thread.Sleep(2000);
				run.Input("tap 185 240"); // the contribute tab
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

		// The guild inspector from the friends panel: Bob, a friend whom the game server holds in its guild, gets his player
		// stats (RxPlayerStats: his guild) from the game server, so his row's "inspect guild" opens the guild inspector with
		// its join button (isShowJoinButton true), whose tap asks to join (RxGuild_RequestInvite): the hero is let in.
		[Fact]
		public void AFriendsGuild_InspectedFromTheFriendsPanel_IsJoined()
		{
			Server.Game.Guild elms = BobsGuild("Elm Hares");
			using (var run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				FriendsTests.BefriendBob(run, platform);
				Thread.Sleep(3000);
				run.Input("tap 618 407"); // the add-friend dialog's close
				Thread.Sleep(3000);
				run.Input("tap 445 500"); // Bob's row: its menu
				Assert.Contains("-> 60905", run.WaitForAny(FriendsTests.Bob + ":" + elms.Id)); // his stats name his guild
				Thread.Sleep(3000);
				run.Input("tap 633 740"); // inspect guild
				run.WaitForAny("<- 16786 ");
				Thread.Sleep(3000);
				run.Input("tap 276 1090"); // the inspector's join button
				Assert.Contains("guild=" + elms.Id + " joined", run.WaitForAny("<- 34590"));
				run.WaitForAny("isJoin=1");
				Assert.Empty(run.Errors);
			}
		}

		// The friends' guilds: Bob, a friend whom the game server holds in his guild, is listed by the find panel's friends
		// button (RxGuildFriendSearchPanel: the hero's friends in a guild by their player stats, each row his guild) and kept
		// by a search typed in its field; his row's menu offers to join the open guild, which asks to join
		// (RxGuild_RequestInvite): the hero is let in.
		[Fact]
		public void AFriendsGuild_FoundByTheFriendSearch_IsJoined()
		{
			Server.Game.Guild pines = BobsGuild("Pine Foxes");
			using (var run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				FriendsTests.BefriendBob(run, platform);
				Thread.Sleep(3000);
				run.Input("back"); // the add-friend dialog
				Thread.Sleep(2000);
				run.Input("back"); // the friends panel
				AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson");
				Thread.Sleep(3000);
				run.Input("tap 527 357"); // the preview's find button
				Thread.Sleep(2000);
				run.Input("tap 527 357"); // the find panel's friends button
				// The search field, tapped until it has the focus: "Bo" keeps Bob's row (RxIncrementalFriendSearch).
				int focus = run.Lines("GotFocus").Count;
				for (int i = 0; i < 5 && run.Lines("GotFocus").Count == focus; i++)
				{
					Thread.Sleep(3000);
					run.Input("tap 260 240");
				}
				run.Input("text Bo");
				run.WaitFor("OnEditorAction");
				// Bob's row opens its menu, whose first item is join: tapped until the hero asks to join.
				for (int i = 0; i < 5 && run.Lines("<- 34590").Count == 0; i++)
				{
					Thread.Sleep(3000);
					run.Input("tap 360 407");
					Thread.Sleep(2000);
					run.Input("tap 360 557");
				}
				Assert.Contains("guild=" + pines.Id + " joined", run.WaitForAny("<- 34590"));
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
			lock (Server.Game.Guild.All) // Bob in no guild (the other tests of the run put him in theirs): his stats let him be invited
				Server.Game.Guild.All.ForEach(g => g.Grades.Remove(Bob));
			using (var run = HostRun.ToWelcomeScreen())
			using (var platform = new HttpClient())
			{
				string hero = FriendsTests.BefriendBob(run, platform);
				Thread.Sleep(4000);
				run.Input("back"); // the add-friend dialog, then the friends panel
				Thread.Sleep(2000);
				run.Input("back");
				Thread.Sleep(2000);
				CreateAGuild(run, "Stone Bears");
				Thread.Sleep(4000);
				run.Input("tap 460 1098"); // invite friends: the listed friends come ticked (Bob)
				Thread.Sleep(3000);
				run.Input("tap 177 873"); // send
				run.WaitForAny("joined=" + Bob);
				Assert.Contains(Bob + ":0", run.Lines("-> 62791")[^1]);
				Thread.Sleep(5000);
				run.Input("tap 535 240"); // the members tab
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

		// A guild raid (the game server with --guild-raids: the guild panel's raids tab, first of its tabs): the free
		// contribution gives the guild 10 raid keys, with which the owner activates the raid (RxGuild_ActivateRaidRequest);
		// its battle button, for one raid energy, sends the hero to the raid's map, where the grunt's death puts the hero's
		// damage on the raid's boss: the raid is completed and the hero gets the first place's reward. Back in the town the
		// raids tab's leaderboard button opens the raid's leaderboard (ShowSimpleLeaderboardDialog) and its rewards button the
		// rewards dialog (ShowGuildRaidRewardsDialog), whose collect gives the reward's items (leaderboardrewards.csv).
		[Fact]
		public void AGuildRaid_ActivatedPlayedAndCompleted_RewardsItsPlayers()
		{
			using (var run = HostRun.ToWelcomeScreen(guildRaids: true))
			{
				run.Input("tap 420 980");
				run.WaitFor("firstLoad=true", 90);
				CreateAGuild(run, "Ash Bears");
				Thread.Sleep(4000);
				run.Input("tap 360 965"); // the "guild created" alert's OK: the invite dialog
				Thread.Sleep(3000);
				run.Input("back");
				Thread.Sleep(2000);
				run.Input("tap 302 240"); // the contribute tab, third after the ranking and raids tabs
				run.WaitForAny("panelId=guildContribute");
				Thread.Sleep(3000);
				run.Input("tap 610 531"); // the free contribution: 10 raid keys
				run.WaitForAny("<- 21497");
				run.Input("tap 185 240"); // the raids tab
				run.WaitForAny("panelId=guildRaids");
				Thread.Sleep(3000);
				run.Input("tap 93 898"); // activate: its confirmation
				Thread.Sleep(2000);
				run.Input("tap 235 969");
				Assert.Contains("activated, keys=0", run.WaitForAny("<- 26663"));
				Thread.Sleep(2000);
				run.Input("tap 93 898"); // battle
				run.WaitFor("the guild raid on guildraid001", 20);
				run.WaitFor("GameState = rendering", 90);
				run.WaitForAny("spawner=Grunt character=grunt health=100");
				QuestTests.Fight(run);
				run.WaitForAny("/100 completed keys=0"); // the boss's health reached
				run.WaitForAny("rewards=guild_raid_grunt:1");
				int rendered = run.Lines("GameState = rendering").Count;
				CombatTests.TapUntilMore(run, "tap 360 1120", "mapName=b01mhub"); // the level complete dialog's close: the town
				for (int i = 0; i < 90 && run.Lines("GameState = rendering").Count == rendered; i++)
					Thread.Sleep(1000);
				CombatTests.TapUntilMore(run, "tap 93 423", "panelId=guildContribute"); // the guild panel on its default tab
				run.Input("tap 185 240"); // the raids tab
				Thread.Sleep(3000);
				run.Input("tap 443 898"); // the leaderboard button of the completed raid
				run.WaitFor("type=6 offset=0 entries=");
				Thread.Sleep(2000);
				run.Input("back");
				Thread.Sleep(2000);
				run.Input("tap 618 898"); // the rewards button
				run.WaitForAny("<- 41269");
				Thread.Sleep(3000);
				run.Input("tap 610 348"); // the reward's collect
				Assert.Contains("collected 2 potion", run.WaitForAny("<- 9650"));
				Assert.EndsWith("rewards=", run.Lines("-> 41875")[^1]);
				Assert.Empty(run.Errors);
			}
		}

		/// <summary>From the town: the HUD's guild button, the panel's create button, the name typed, next (the emblems), create;
		/// waits for the guild's join.</summary>
		internal static void CreateAGuild(HostRun run, string name)
		{
			AccountTests.TapUntil(run, "tap 93 423", "guildpanel_3d.bjson");
			Thread.Sleep(3000);
			run.Input("tap 93 998");
			Thread.Sleep(3000);
			run.Input("tap 260 548");
			run.WaitFor("GotFocus");
			run.Input("text " + name);
			run.WaitFor("Lost Focus");
			run.Input("tap 177 873");
			Thread.Sleep(1500);
			run.Input("tap 177 873");
			run.WaitForAny("isJoin=1");
		}

		/// <summary>The guild that the game server holds Bob in: found, else made with him as its owner.</summary>
		static Server.Game.Guild BobsGuild(string name)
		{
			Server.Game.Guild guild;
			lock (Server.Game.Guild.All)
				if ((guild = Server.Game.Guild.All.Find(g => g.Grades.ContainsKey(FriendsTests.Bob))) == null)
				{
					guild = new Server.Game.Guild { Id = System.Guid.NewGuid().ToString("N"), Name = name, Motto = "", Motd = "", MaxMembers = 20 };
					guild.Grades[FriendsTests.Bob] = 2; // the owner
					Server.Game.Guild.All.Add(guild);
				}
			return guild;
		}
	}
}
