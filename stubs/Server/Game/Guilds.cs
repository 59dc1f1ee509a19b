// Stands in for the game server's guilds (game.messages.guild): the guilds of the run, in memory. A guild is created
// at the price guildconfig.xml names (the file the client reads), with its creator as owner; the guild's info and
// member list are sent to its members as they change (create, leave, member actions, contributions, info updates such as
// the emblem) and when asked, and to each player as the hero enters a map. A contribution raises the guild's skill XP and
// the contributor's share of it; the player's guild skill ranks (guildcontributionskills.csv) reach the hero's abilities.
// Guild raids (the server var guildRaidsEnabled, Settings.GuildRaids): the raids on offer, a guild's raid activated with its
// raid keys, played on the raid's map for the player's raid energy, its boss's damage on the raid's player leaderboard, and
// on its completion each player's reward by place (leaderboardrewards.csv's row of the raid), collected at will.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using game.messages.abilities;
using game.messages.guild;
using game.messages.simulation;
using PlayScript;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The guild the player is in, or null.</summary>
		public Guild Guild;
		/// <summary>How many guilds the player has joined (created ones included).</summary>
		public uint GuildsJoined;
		/// <summary>Guild contribution offer id to the times the player has made it (the day is the run) and when last.</summary>
		public readonly Dictionary<string, (int Count, double At)> Contributions = new Dictionary<string, (int Count, double At)>();
		/// <summary>Guild skill (guildcontributionskills.csv's buff before its `*`) to the rank the player has of it.</summary>
		public readonly Dictionary<string, uint> GuildSkills = new Dictionary<string, uint>();
		/// <summary>The player's guild raid energy (full at item.csv's guildRaidEnergy inventoryMax), one more at RaidEnergyRefillAt.</summary>
		public int RaidEnergy = -1;
		public double RaidEnergyRefillAt = double.NaN;
		/// <summary>The player's rewards of completed guild raids, not collected yet.</summary>
		public readonly List<RxGuild_RaidRewardData> RaidRewards = new List<RxGuild_RaidRewardData>();
	}

	/// <summary>A guild's raid: the raid activated, its player leaderboard, its times (ms) and the damage done to its boss.</summary>
	public sealed class GuildRaid
	{
		public RxGuild_RaidData Data;
		public string LeaderboardId;
		public double StartedAt, ExpiresAt, CompletedAt, NextReadyAt, TotalDamage;
	}

	public sealed class Guild
	{
		public static readonly List<Guild> All = new List<Guild>();

		public string Id, Name, Motto, Motd;
		public uint Icon, InvitePermissions, MaxMembers;
		/// <summary>The guild's skill level (guildcontributionlevels.csv's level_N) and its XP toward the next.</summary>
		public uint SkillLevel = 1;
		public int SkillXp;
		/// <summary>Member gukey to grade (RxGuild_Grade).</summary>
		public readonly Dictionary<string, uint> Grades = new Dictionary<string, uint>();
		/// <summary>Member gukey to the guild skill XP the member has contributed (RxGuild_Member.skillXp).</summary>
		public readonly Dictionary<string, int> SkillXps = new Dictionary<string, int>();
		/// <summary>The guild's raid keys (special_guild_raid_cash), its raid (null: none activated yet) and how many it has activated.</summary>
		public int RaidCurrency, RaidsActivated;
		public GuildRaid Raid;

		public RxGuild_Summary Summary()
		{
			return new RxGuild_Summary { id = Id, name = Name, motto = Motto, motd = Motd, icon = Icon, invitePermissions = InvitePermissions,
				nMembers = (uint)Grades.Count, nMaxMembers = MaxMembers, level = 1, skillLevel = SkillLevel, skillXp = SkillXp, raidId = Raid?.Data.raidId ?? "",
				raidLeaderboardId = Raid?.LeaderboardId ?? "", raidCurrency = RaidCurrency };
		}
	}

	internal sealed partial class GameSession
	{
		/// <summary>An option of guildconfig.xml: the attribute of the option of that name.</summary>
		private static string GuildConfig(string option, string attribute)
		{
			return (string)XDocument.Load(System.IO.Path.Combine(Tables.Folder, "guildconfig.xml")).Descendants("option")
				.FirstOrDefault(o => (string)o.Attribute("name") == option)?.Attribute(attribute);
		}

		/// <summary>The player's guild info (none when the player has left), then the guild's members. Its flags put the
		/// client on the guild panel's new flow (a player without a guild is offered to create one or to find one).</summary>
		private void SendGuildInfo()
		{
			Guild guild = Player.Guild;
			var info = new RxGuild_InfoResponse { player = Player.Gukey, info = guild?.Summary() ?? new RxGuild_Summary(), grade = guild == null ? 0u : guild.Grades[Player.Gukey],
				flags = 1u << RxGuild_PersistedFlags.USING_NEW_FLOW };
			Send(info, "player=" + info.player + (guild == null ? " guild=none" : " guild=" + guild.Id + " name=\"" + guild.Name + "\" grade=" + info.grade + " icon=" + guild.Icon));
			if (guild == null)
				return;
			var members = new RxGuild_MembersResponse();
			foreach (var m in guild.Grades)
				members.members.push(new RxGuild_Member { player = m.Key, grade = m.Value, skillXp = guild.SkillXps.GetValueOrDefault(m.Key) });
			Send(members, "members=" + string.Join(",", guild.Grades.Select(m => m.Key + ":" + m.Value)));
		}

		/// <summary>The guild contributions: offers of the store's _special aisle (their price, guild skill XP and contribution
		/// points) and how many times a day a player may make each.</summary>
		private static readonly (string Offer, int NumPerDay)[] GuildContributions = { ("guild_contribution_free", 1), ("guild_contribution_gold", 3) };

		private void SendGuildContributions()
		{
			var list = new RxGuild_ContributionListMessage();
			foreach (var c in GuildContributions)
			{
				(int Count, double At) made;
				Player.Contributions.TryGetValue(c.Offer, out made);
				list.contributions.push(new RxGuild_ContributionData { offerId = c.Offer, numPerDay = c.NumPerDay, count = made.Count, cooldownDelay = 0,
					lastPurchaseAt = made.Count > 0 ? made.At : double.NaN });
			}
			Send(list, "contributions=" + string.Join(",", GuildContributions.Select(c => c.Offer)));
		}

		/// <summary>The player's guild skill ranks, for the hero's abilities (each skill's stat from its buffType).</summary>
		private _root.Vector<RxAbilities_GuildSkillLevel> GuildSkillLevels()
		{
			var levels = new _root.Vector<RxAbilities_GuildSkillLevel>();
			foreach (var skill in Player.GuildSkills)
				levels.push(new RxAbilities_GuildSkillLevel { buffId = skill.Key, level = skill.Value,
					skillType = Tables.Rows("guildcontributionskills.csv").First(r => r["buff"].Split('*')[0] == skill.Key)["buffType"] });
			return levels;
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterGuilds()
		{
			HeroEntered += session => session.SendGuildInfo();

			On<RxGuild_Create>((session, request) =>
			{
				string name = (request.name ?? "").Trim();
				int cost = int.Parse(GuildConfig("cost", "amount") ?? "0");
				int currency = GuildConfig("cost", "currency") == "gold" ? RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD : RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM;
				int result = -1;
				lock (Guild.All)
				{
					if (session.Player.Guild != null)
						result = RxGuild_CreateResult.FAIL_OWNER;
					else if (name.Length < 3)
						result = RxGuild_CreateResult.FAIL_NAME;
					else if (Guild.All.Any(g => string.Equals(g.Name, name, System.StringComparison.OrdinalIgnoreCase)))
						result = RxGuild_CreateResult.FAIL_NAME_TAKEN;
					else if (session.Player.Balances[currency] < cost)
						result = RxGuild_CreateResult.FAIL_MONEY;
					else
					{
						var guild = new Guild { Id = System.Guid.NewGuid().ToString("N"), Name = name, Motto = request.motto, Motd = request.motd, Icon = request.icon,
							InvitePermissions = request.invitePermissions, MaxMembers = uint.Parse(GuildConfig("startingValues", "memberCap") ?? "20") };
						guild.Grades[session.Player.Gukey] = RxGuild_Grade.OWNER;
						Guild.All.Add(guild);
						session.Player.Guild = guild;
						session.Player.GuildsJoined++;
						session.Player.Balances[currency] -= cost;
					}
				}
				if (result >= 0)
				{
					session.Send(new RxGuild_CreateResponse { result = (uint)result }, "result=" + RxGuild_CreateResult.toString(result));
					return "name=\"" + request.name + "\"";
				}
				session.SendBalances();
				session.SendGuildInfo();
				session.Send(new RxGuild_NumGuildsJoined { nGuildsJoined = session.Player.GuildsJoined }, "nGuildsJoined=" + session.Player.GuildsJoined);
				session.Send(new RxGuild_MembershipChange { isJoin = 1 }, "isJoin=1");
				session.SendGuildBoards();
				return "name=\"" + request.name + "\" icon=" + request.icon;
			});

			On<RxGuild_Action>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				// Info and members: what the stand-in holds of the player's guild. Invites: the stand-in's invites are
				// accepted as they are made, so the full list (type 0) holds none.
				if (request.action == RxGuild_ActionType.INFO || request.action == RxGuild_ActionType.MEMBER_REQUEST)
					session.SendGuildInfo();
				else if (request.action == RxGuild_ClientAction.INVITES)
					session.Send(new RxGuild_InviteInfoResponse { type = 0 }, "invites=none");
				if (request.action != RxGuild_ActionType.LEAVE || guild == null)
					return "action=" + request.action;
				lock (Guild.All)
				{
					guild.Grades.Remove(session.Player.Gukey);
					if (guild.Grades.Count == 0)
						Guild.All.Remove(guild);
					else if (!guild.Grades.ContainsValue(RxGuild_Grade.OWNER))
						guild.Grades[guild.Grades.OrderByDescending(m => m.Value).First().Key] = RxGuild_Grade.OWNER;
					session.Player.Guild = null;
				}
				session.SendGuildInfo();
				session.Send(new RxGuild_MembershipChange { isJoin = 0 }, "isJoin=0");
				return "leave guild=" + guild.Id;
			});

			On<RxGuild_ContributionListRequest>((session, request) =>
			{
				session.SendGuildContributions();
				return "";
			});
			// A contribution: paid for at its offer's price, its guild skill XP to the guild (which levels up by
			// guildcontributionlevels.csv's xpToNext) and its points to the player's contribution points.
			On<RxGuild_ContributionRequest>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				Store.Offer offer = Store.Offers.FirstOrDefault(o => o.Id == request.offerId);
				int perDay = GuildContributions.FirstOrDefault(c => c.Offer == request.offerId).NumPerDay;
				(int Count, double At) made;
				session.Player.Contributions.TryGetValue(request.offerId ?? "", out made);
				bool refused = guild == null || offer == null || made.Count >= perDay || session.Player.Balances[offer.Currency] < offer.Price;
				if (!refused)
				{
					session.Player.Balances[offer.Currency] -= (int)offer.Price;
					session.Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GUILD_CONTRIBUTION_POINTS] += (int)offer.Items.FirstOrDefault(i => i.Item == "guildContributionPoints").Quantity;
					made = (made.Count + 1, System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
					session.Player.Contributions[request.offerId] = made;
					lock (Guild.All)
					{
						int xp = (int)offer.Items.FirstOrDefault(i => i.Item == "special_guild_skill_xp").Quantity;
						guild.SkillXps[session.Player.Gukey] = guild.SkillXps.GetValueOrDefault(session.Player.Gukey) + xp;
						guild.RaidCurrency += (int)offer.Items.FirstOrDefault(i => i.Item == "special_guild_raid_cash").Quantity;
						guild.SkillXp += xp;
						for (int next; (next = int.Parse(Tables.Rows("guildcontributionlevels.csv").FirstOrDefault(r => r["id"] == "level_" + guild.SkillLevel)?["xpToNext"] ?? "0")) > 0 && guild.SkillXp >= next; guild.SkillLevel++)
							guild.SkillXp -= next;
					}
				}
				session.Send(new RxGuild_ContributionResponse { result = refused ? 1u : 0u, offerId = request.offerId, purchaseCount = made.Count, lastPurchaseAt = made.Count > 0 ? made.At : double.NaN },
					"offerId=" + request.offerId + " result=" + (refused ? "refused" : "0 count=" + made.Count + " skillLevel=" + guild.SkillLevel + " skillXp=" + guild.SkillXp + " memberSkillXp=" + guild.SkillXps[session.Player.Gukey]));
				if (!refused)
				{
					session.SendBalances();
					session.SendGuildInfo();
				}
				return "offerId=" + request.offerId;
			});

			// The next rank of a guild skill, while the guild's skill level reaches the rank's reqLevel in
			// guildcontributionskills.csv (row `<skill>*<rank>`); `<skill> reset` takes the skill back to rank 0.
			On<RxAbilities_BuyNextGuildSkillRankRequest>((session, request) =>
			{
				string[] words = (request.skill ?? "").Split(' ');
				uint rank = session.Player.GuildSkills.GetValueOrDefault(words[0]);
				uint next = words.Length > 1 && words[1] == "reset" ? 0 : rank + 1;
				var row = Tables.Rows("guildcontributionskills.csv").FirstOrDefault(r => r["buff"] == words[0] + "*" + next);
				if (session.Player.Guild == null || (next > 0 && (row == null || session.Player.Guild.SkillLevel < uint.Parse(row["reqLevel"]))))
					return "skill=\"" + request.skill + "\" refused";
				if (next > 0)
					session.Player.GuildSkills[words[0]] = next;
				else
					session.Player.GuildSkills.Remove(words[0]);
				session.Send(new RxAbilities_BuyNextGuildSkillRankResponse { skill = words[0], level = next }, "skill=" + words[0] + " level=" + next);
				if (session.Player.Monsters.Count > 0)
					session.SendAbilities();
				return "skill=\"" + request.skill + "\"";
			});

			// A change of the guild's motto, message of the day, icon (its list index) or invite permissions (its
			// name), sent back as the guild's info.
			On<RxGuild_InfoUpdate>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				string text = "field=" + request.field + " value=\"" + request.value + "\"";
				if (guild == null)
					return text + " refused";
				lock (Guild.All)
					switch (request.field)
					{
						case RxGuild_Info.MOTTO: guild.Motto = request.value; break;
						case RxGuild_Info.MOTD: guild.Motd = request.value; break;
						case RxGuild_Info.ICON: guild.Icon = uint.Parse(request.value); break;
						case RxGuild_Info.INVITE_PERMISSIONS: guild.InvitePermissions = (uint)RxGuild_InvitePermissions.valueOf(request.value); break;
					}
				session.SendGuildInfo();
				return text;
			});

			// Recommendations: the guilds of the run the player is not in that have room and take requests.
			On<RxGuild_Search>((session, request) =>
			{
				if (request.type != RxGuild_SearchType.SEARCH_RECOMMENDATION)
					return "";
				var response = new RxGuild_RecommendationResponse();
				lock (Guild.All)
					foreach (Guild g in Guild.All.Where(g => g != session.Player.Guild && g.Grades.Count < g.MaxMembers && g.InvitePermissions != RxGuild_InvitePermissions.PRIVATE))
						response.results.push(g.Id);
				session.Send(response, "results=" + string.Join(",", response.results));
				return "type=" + request.type;
			});
			On<RxGuild_GuildInfoRequest>((session, request) =>
			{
				Guild guild;
				lock (Guild.All)
					guild = Guild.All.FirstOrDefault(g => g.Id == request.guildGukey);
				var response = new RxGuild_GuildInfoResponse { guild = guild?.Summary() ?? new RxGuild_Summary() };
				session.Send(response, "guild=" + request.guildGukey + (guild == null ? " none" : " name=\"" + guild.Name + "\" members=" + guild.Grades.Count));
				return "guildGukey=" + request.guildGukey;
			});
			// A guild's members, for the guild inspector.
			On<RxGuild_GuildMembersRequest>((session, request) =>
			{
				var response = new RxGuild_GuildMembersResponse { guildGukey = request.guildGukey };
				lock (Guild.All)
					foreach (var m in Guild.All.FirstOrDefault(g => g.Id == request.guildGukey)?.Grades ?? new Dictionary<string, uint>())
						response.members.push(new RxGuild_Member { player = m.Key, grade = m.Value });
				session.Send(response, "guild=" + request.guildGukey + " members=" + string.Join(",", response.members.Select(m => m.player + ":" + m.grade)));
				return "guildGukey=" + request.guildGukey;
			});
			// Players' stats (a friend's guild, for the friends panel's "inspect guild"): each player of the run, its level,
			// avatar and the guild that holds it as a member.
			On<game.messages.playerStats.RxPlayerStats_RequestMessage>((session, request) =>
			{
				var response = new game.messages.playerStats.RxPlayerStats_ResponseMessage();
				lock (Guild.All)
					foreach (string id in request.ids)
					{
						Player player = Player.Get(id);
						response.data.push(new game.messages.playerStats.RxPlayerStats_Data { playerId = id, avatarId = player.AvatarId,
							playerLevel = (uint)player.HeroLevel, guildId = Guild.All.FirstOrDefault(g => g.Grades.ContainsKey(id))?.Id });
					}
				session.Send(response, "stats=" + string.Join(",", response.data.Select(d => d.playerId + ":" + (d.guildId ?? "none"))));
				return "ids=" + string.Join(",", request.ids);
			});
			// A request to join: the guild's officers stand in for themselves and let a player in no guild in at once while
			// the guild has room and is not private.
			On<RxGuild_RequestInvite>((session, request) =>
			{
				Guild guild;
				lock (Guild.All)
				{
					guild = Guild.All.FirstOrDefault(g => g.Id == request.guild);
					if (guild == null || session.Player.Guild != null || guild.Grades.Count >= guild.MaxMembers || guild.InvitePermissions == RxGuild_InvitePermissions.PRIVATE)
						return "guild=" + request.guild + " refused";
					guild.Grades[session.Player.Gukey] = RxGuild_Grade.MEMBER;
					session.Player.Guild = guild;
					session.Player.GuildsJoined++;
				}
				session.SendGuildInfo();
				session.Send(new RxGuild_NumGuildsJoined { nGuildsJoined = session.Player.GuildsJoined }, "nGuildsJoined=" + session.Player.GuildsJoined);
				session.Send(new RxGuild_MembershipChange { isJoin = 1 }, "isJoin=1");
				session.SendGuildBoards();
				return "guild=" + request.guild + " joined";
			});

			// The players invited stand in for themselves: each one in no guild accepts at once while the guild has room. The
			// inviter is told of each invite made (a change list of invites sent, type 1), then of its removal once accepted.
			On<RxGuild_InviteToGuild>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				var joined = new List<string>();
				var made = new RxGuild_InviteInfoResponse { type = 1 };
				lock (Guild.All)
				{
					foreach (string gukey in request.players)
					{
						Player invited = Player.Get(gukey);
						if (guild == null || invited.Guild != null || guild.Grades.Count >= guild.MaxMembers)
							continue;
						guild.Grades[gukey] = RxGuild_Grade.MEMBER;
						invited.Guild = guild;
						invited.GuildsJoined++;
						joined.Add(gukey);
						made.invites.push(new RxGuild_Invite { id = System.Guid.NewGuid().ToString("N"), guild = guild.Id, player = gukey, type = RxGuild_InviteType.GUILD_TO_PLAYER });
					}
				}
				if (joined.Count > 0)
				{
					made.guilds.push(guild.Summary());
					session.Send(made, "invites=" + string.Join(",", made.invites.Select(i => i.player)));
					session.SendGuildInfo();
					var accepted = new RxGuild_InviteInfoResponse { type = 1 };
					foreach (RxGuild_Invite invite in made.invites)
						accepted.removed.push(invite.id);
					session.Send(accepted, "removed=" + string.Join(",", accepted.removed));
				}
				return "players=" + string.Join(",", request.players) + " joined=" + string.Join(",", joined);
			});

			// A member's grade changed or the member kicked, as the client's grade allows (RxGuildManager.ChangeGrade):
			// the owner does all, an officer makes members officers; a new owner makes the old one an officer.
			On<RxGuild_MemberAction>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				string text = "player=" + request.player + " action=" + request.action;
				uint target;
				if (guild == null || request.player == session.Player.Gukey || !guild.Grades.TryGetValue(request.player ?? "", out target))
					return text + " refused";
				uint grade = guild.Grades[session.Player.Gukey];
				bool allowed = grade == RxGuild_Grade.OWNER || (grade == RxGuild_Grade.OFFICER && request.action == RxGuild_ClientMemberAction.MAKE_OFFICER && target == RxGuild_Grade.MEMBER);
				if (!allowed)
					return text + " refused";
				lock (Guild.All)
				{
					switch ((int)request.action)
					{
						case RxGuild_ClientMemberAction.KICK:
							guild.Grades.Remove(request.player);
							Player.Get(request.player).Guild = null;
							break;
						case RxGuild_ClientMemberAction.MAKE_MEMBER:
							guild.Grades[request.player] = RxGuild_Grade.MEMBER;
							break;
						case RxGuild_ClientMemberAction.MAKE_OFFICER:
							guild.Grades[request.player] = RxGuild_Grade.OFFICER;
							break;
						case RxGuild_ClientMemberAction.MAKE_OWNER:
							guild.Grades[request.player] = RxGuild_Grade.OWNER;
							guild.Grades[session.Player.Gukey] = RxGuild_Grade.OFFICER;
							break;
					}
				}
				session.SendGuildInfo();
				return text;
			});
		}

		/// <summary>Whether the game server offers guild raids (the server var guildRaidsEnabled: the guild panel's raids tab).</summary>
		public static bool GuildRaids;
		/// <summary>How long after its completion or end a raid's results stand before the next raid may be activated.</summary>
		private const double RaidGraceMs = 10 * 60000, RaidEnergyRefillMs = 60 * 60000;

		/// <summary>The guild raids on offer: a raid's boss on its guild raid map (levels.csv, type guildRaid), its price in raid
		/// keys, its play cost in raid energy, its boss's health (the damage its players must do) and time limit.</summary>
		private static RxGuild_RaidData[] GuildRaidOptions()
		{
			return new[] { new RxGuild_RaidData { raidId = "guild_raid_grunt", titleId = "guild_raid_grunt_title", descriptionId = "guild_raid_grunt_description",
				activateCost = 10, mapName = "guildraid001", difficultyTier = 1, frameTier = 1, timeLimitMin = 1440, dmgPerPoint = 1, totalBossHealth = 100, playCost = 1 } };
		}

		/// <summary>The player's raid energy now: one more for each refill time passed, up to item.csv's inventoryMax.</summary>
		private int RaidEnergy()
		{
			int max = Tables.InventoryMax("guildRaidEnergy");
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (Player.RaidEnergy < 0)
				Player.RaidEnergy = max;
			for (; Player.RaidEnergy < max && now >= Player.RaidEnergyRefillAt; Player.RaidEnergyRefillAt += RaidEnergyRefillMs)
				Player.RaidEnergy++;
			if (Player.RaidEnergy >= max)
				Player.RaidEnergyRefillAt = double.NaN;
			return Player.RaidEnergy;
		}

		/// <summary>The player's guild's raid state (no raid: an empty raid id), the player's raid energy.</summary>
		private void SendRaidState()
		{
			GuildRaid raid = Player.Guild?.Raid;
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			var state = new RxGuild_RaidStateMessage { raidCurrency = Player.Guild?.RaidCurrency ?? 0, eligibilityMsg = "" };
			if (raid != null)
			{
				state.raidInfo = raid.Data;
				state.startedAt = raid.StartedAt;
				state.expiresAt = raid.ExpiresAt;
				state.completedAt = raid.CompletedAt;
				state.nextRaidReadyAt = raid.NextReadyAt;
				state.totalDamage = raid.TotalDamage;
				state.totalBossHealth = raid.Data.totalBossHealth;
				state.playEligibility = RxGuild_RaidPlayEligibility.PLAY_ELIGIBLE;
			}
			string text = raid == null ? "raid=none" : "raid=" + raid.Data.raidId + " damage=" + raid.TotalDamage + "/" + raid.Data.totalBossHealth
				+ (raid.CompletedAt > raid.StartedAt ? " completed" : raid.ExpiresAt > now ? " active" : " ended");
			Send(state, text + " keys=" + state.raidCurrency);
			int energy = RaidEnergy();
			Send(new RxGuild_RaidEnergyUpdate { guildRaidEnergy = energy, refillAt = Player.RaidEnergyRefillAt }, "guildRaidEnergy=" + energy);
		}

		private void SendRaidRewards()
		{
			var rewards = new RxGuild_RaidRewardsMessage();
			foreach (RxGuild_RaidRewardData reward in Player.RaidRewards)
				rewards.rewards.push(reward);
			Send(rewards, "rewards=" + string.Join(",", Player.RaidRewards.Select(r => r.raidId + ":" + r.place)));
		}

		/// <summary>A raid's reward for a place on a leaderboard, to collect within a week.</summary>
		private static RxGuild_RaidRewardData RaidReward(RxGuild_RaidData data, string leaderboardId, int place)
		{
			return new RxGuild_RaidRewardData { raidId = data.raidId, leaderboardId = leaderboardId, place = place,
				expiresAt = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 7 * 86400000.0, raidImagePath = data.image, raidTitleId = data.titleId, rewards = "" };
		}

		/// <summary>Activates a raid for the player's guild: from now until its time limit, its boss unharmed, on a new leaderboard.</summary>
		private void ActivateRaid(RxGuild_RaidData data)
		{
			Guild guild = Player.Guild;
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			// Dates go as whole seconds from now, 0 standing for none: the start lies just before now, "not completed" before the start.
			guild.Raid = new GuildRaid { Data = data, LeaderboardId = "guildraid_" + guild.Id + "_" + ++guild.RaidsActivated, StartedAt = now - 2000,
				CompletedAt = now - 3000, ExpiresAt = now + data.timeLimitMin * 60000.0 };
			guild.Raid.NextReadyAt = guild.Raid.ExpiresAt + RaidGraceMs;
		}

		/// <summary>Damage to the guild's raid boss: the player's score on the raid's leaderboard; the raid completed once the boss's
		/// health is reached, each player on its leaderboard given the reward of its place.</summary>
		private void AddRaidDamage(double damage)
		{
			GuildRaid raid = Player.Guild?.Raid;
			double now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (raid == null || raid.CompletedAt > raid.StartedAt || raid.ExpiresAt <= now)
				return;
			lock (Guild.All)
			{
				raid.TotalDamage += damage;
				Player.LeaderboardScores[raid.LeaderboardId] = Player.LeaderboardScores.GetValueOrDefault(raid.LeaderboardId) + (int)(damage / raid.Data.dmgPerPoint);
				if (raid.TotalDamage >= raid.Data.totalBossHealth)
				{
					raid.CompletedAt = now - 1000;
					raid.NextReadyAt = now + RaidGraceMs;
					List<Player> players = Player.Leaderboard(raid.LeaderboardId).Where(p => p.LeaderboardScores.ContainsKey(raid.LeaderboardId)).ToList();
					for (int place = 1; place <= players.Count; place++)
						players[place - 1].RaidRewards.Add(RaidReward(raid.Data, raid.LeaderboardId, place));
				}
			}
			SendRaidState();
			if (raid.CompletedAt > raid.StartedAt)
				SendRaidRewards();
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterGuildRaids()
		{
			On<RxGuild_RaidOptionsRequest>((session, request) =>
			{
				var options = new RxGuild_RaidOptionsMessage();
				foreach (RxGuild_RaidData data in GuildRaidOptions())
					options.raidOptions.push(data);
				session.Send(options, "raids=" + string.Join(",", options.raidOptions.Select(r => r.raidId)));
				return "";
			});
			On<RxGuild_RaidStateRequest>((session, request) =>
			{
				session.SendRaidState();
				return "";
			});
			On<RxGuild_RaidRewardsRequest>((session, request) =>
			{
				session.SendRaidRewards();
				return "";
			});
			// An officer or the owner activates a raid with the guild's raid keys, once the last raid's results have stood.
			On<RxGuild_ActivateRaidRequest>((session, request) =>
			{
				Guild guild = session.Player.Guild;
				RxGuild_RaidData data = GuildRaidOptions().FirstOrDefault(r => r.raidId == request.raidId);
				string text = "raidId=" + request.raidId;
				lock (Guild.All)
				{
					if (guild == null || data == null || guild.Grades[session.Player.Gukey] == RxGuild_Grade.MEMBER || guild.RaidCurrency < data.activateCost
						|| guild.Raid != null && guild.Raid.NextReadyAt > System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
						return text + " refused";
					guild.RaidCurrency -= data.activateCost;
					session.ActivateRaid(data);
				}
				session.SendRaidState();
				session.SendGuildInfo();
				return text + " activated, keys=" + guild.RaidCurrency;
			});
			// Playing the guild's raid: its play cost in raid energy, then the raid's map.
			On<RxGuild_PlayRaidRequest>((session, request) =>
			{
				GuildRaid raid = session.Player.Guild?.Raid;
				if (raid == null || raid.CompletedAt > raid.StartedAt || raid.ExpiresAt <= System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() || session.RaidEnergy() < raid.Data.playCost)
					return "play refused";
				if (session.Player.RaidEnergy == Tables.InventoryMax("guildRaidEnergy"))
					session.Player.RaidEnergyRefillAt = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + RaidEnergyRefillMs;
				session.Player.RaidEnergy -= raid.Data.playCost;
				session.Send(new RxGuild_RaidEnergyUpdate { guildRaidEnergy = session.Player.RaidEnergy, refillAt = session.Player.RaidEnergyRefillAt }, "guildRaidEnergy=" + session.Player.RaidEnergy);
				session.Player.Map = raid.Data.mapName;
				session.SendNextServer("the guild raid on " + raid.Data.mapName);
				return "play raid=" + raid.Data.raidId;
			});
			// The raid map's last monster dead: the damage the hero did on the map is the boss's.
			MonsterKilled += (session, actorId) =>
			{
				GuildRaid raid = session.Player.Guild?.Raid;
				if (raid != null && raid.Data.mapName == session.Player.Map && session.Player.Monsters.Count == 0)
					session.AddRaidDamage(session.Player.LevelStats.GetValueOrDefault("damageDealt"));
			};
			On<RxGuild_CollectRaidRewardRequest>((session, request) =>
			{
				RxGuild_RaidRewardData reward = session.Player.RaidRewards.FirstOrDefault(r => r.leaderboardId == request.raidLeaderboardId);
				if (reward == null)
					return "raidLeaderboardId=" + request.raidLeaderboardId + " refused";
				string items = LeaderboardReward(reward.raidId, reward.place);
				session.GiveItems(items);
				session.Player.RaidRewards.Remove(reward);
				session.SendBalances();
				session.SendRaidRewards();
				return "raidLeaderboardId=" + request.raidLeaderboardId + " collected " + items;
			});

			// The console's debug commands (guild raid activate, currency, dmg, reset, addreward).
			On<RxGuild_DEBUG_ForceActivateRaidMessage>((session, request) =>
			{
				RxGuild_RaidData data = GuildRaidOptions().FirstOrDefault(r => r.raidId == request.raidId);
				if (session.Player.Guild == null || data == null)
					return "raidId=" + request.raidId + " refused";
				lock (Guild.All)
					session.ActivateRaid(data);
				session.SendRaidState();
				session.SendGuildInfo();
				return "raidId=" + request.raidId + " activated";
			});
			On<RxGuild_DEBUG_SetRaidCurrencyMessage>((session, request) =>
			{
				if (session.Player.Guild == null)
					return "amount=" + request.amount + " refused";
				session.Player.Guild.RaidCurrency = request.amount;
				session.SendRaidState();
				session.SendGuildInfo();
				return "amount=" + request.amount;
			});
			On<RxGuild_DEBUG_AddRaidDamageMessage>((session, request) =>
			{
				session.AddRaidDamage(request.amount);
				return "amount=" + request.amount;
			});
			On<RxGuild_DEBUG_ResetRaidStateMessage>((session, request) =>
			{
				if (session.Player.Guild == null)
					return "refused";
				session.Player.Guild.Raid = null;
				session.SendRaidState();
				session.SendGuildInfo();
				return "raid reset";
			});
			On<RxGuild_DEBUG_AddRaidRewardMessage>((session, request) =>
			{
				RxGuild_RaidData data = GuildRaidOptions().FirstOrDefault(r => r.raidId == request.raidId);
				if (data == null)
					return "raidId=" + request.raidId + " refused";
				session.Player.RaidRewards.Add(RaidReward(data, "guildraid_debug_" + System.Guid.NewGuid().ToString("N"), request.place));
				session.SendRaidRewards();
				return "raidId=" + request.raidId + " place=" + request.place;
			});
		}
	}
}
