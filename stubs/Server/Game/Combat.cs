// Stands in for the game server: combat in a dungeon. When the hero enters a map of type "level", "arena", "dungeon" or "bounty" (levels.csv), the
// map's monsters (every row of maps/<map>/spawner.csv of team enemy) are created
// (RxSimulation_CreateActorMessage), at full health, where the map's layout.xml places their spawner (the client takes
// the nearest node). The hero's attack on one (RxSimulation_PlayerInputMessage, BUTTON_ATTACK) takes the damage of the
// ability it used (its abilities.csv row's damage) off its health: the attack (RxSimulation_QueueAttackMessage, whose
// damage the client shows as combat text over the monster; a skill's ability also puts its buff on the hero,
// RxSimulation_ActorBuffUpdate, removed when it runs out), then the health (RxSimulation_ActorHealthUpdateMessage,
// which alone carries a health state); at no health it dies (the client reads its death from that update) and the hero is
// awarded its experience (RxSimulation_HeroAwardedXP), then the hero's experience and level (RxSimulation_ActorStateMessage
// xpEvent; a new level of experience.csv first gets RxSimulation_PlayerLevelUpMessage). A monster that lives on strikes back at the hero
// (RxSimulation_QueueAttackMessage with the hero's health after it); at no health the hero dies and gets the paid
// revive's data (RxSimulation_PlayerReviveDataMessage: gold, on a click); the revive request
// (RxSimulation_PlayerRequestPaidRevive) takes its gold and gives the hero back its health. A monster's death drops the
// stand-in's loot at the hero's feet (an item actor, RxSimulation_CreateActorMessage of type item, on the node the killing
// input names); its pickup request (RxSimulation_ItemPickupRequestMessage) puts it in the bag (Store.cs's Give) and is
// answered with RxSimulation_ItemPickupResponseMessage. The death of the map's last monster completes the level
// (RxQuest_LevelComplete), after its score on a level map (RxStatistics_LevelScoringResults: the experience the map awarded, kept as the
// map's mastery when higher; the mastery scores are sent on entering a map, RxProgression_InitialLevelMasteryStatus). A
// map's waypoint rows of spawner.csv (its nemesis) are created too, as actors of the neutral team.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using game.messages.abilities;
using game.messages.progression;
using game.messages.quest;
using game.messages.simulation;
using game.messages.statistics;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The monsters alive on the player's map, by actor id: their health.</summary>
		public readonly Dictionary<int, double> Monsters = new Dictionary<int, double>();
		/// <summary>The experience the hero has gained.</summary>
		public int Experience;
		/// <summary>The hero's health on the map, and its level (experience.csv: the rows whose experience it has).</summary>
		public double HeroHealth;
		public int HeroLevel = 1;
		/// <summary>The items dropped on the player's map and not picked up yet, by actor id.</summary>
		public readonly Dictionary<int, string> Loot = new Dictionary<int, string>();
		/// <summary>The experience awarded on the player's map so far, and the best score of each level map (its mastery).</summary>
		public int LevelScore;
		public readonly Dictionary<string, uint> Mastery = new Dictionary<string, uint>();
		/// <summary>The hero's statistics on the player's map (the score panel's tabs), by the client's statistic names.</summary>
		public readonly Dictionary<string, double> LevelStats = new Dictionary<string, double>();
	}

	internal sealed partial class GameSession
	{
		/// <summary>Monster actor ids follow the hero's (1).</summary>
		private const int FirstMonsterId = 100;
		/// <summary>The stand-in's monster: its health and the experience its death awards (no table holds them).</summary>
		private const double MonsterHealth = 100;
		private const int MonsterXp = 10;
		/// <summary>The damage of a monster's strike back (the hero's comes from abilities.csv).</summary>
		private const double MonsterDamage = 50;
		/// <summary>The hero's health at creation (its actor: Maps.cs's HeroActorId) and the gold its revive costs.</summary>
		private const double HeroHealthMax = 100;
		private const int ReviveGold = 50;
		/// <summary>What a monster's death drops (no client table holds loot), where the dropped items' actor ids start, and
		/// the height and speed of the drop's arc.</summary>
		private const string LootItem = "potion";
		private const int FirstLootId = 1000;
		private const double LootHeight = 40, LootSpeed = 300;
		/// <summary>How long a skill's buff lasts on the hero (no table holds it).</summary>
		private const double BuffSeconds = 30;
		private uint m_healthStateId;
		/// <summary>How many times each buff group has been put on the hero on this connection.</summary>
		private readonly Dictionary<string, int> m_buffsApplied = new Dictionary<string, int>();
		private int m_lootDropped;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterCombat()
		{
			HeroEntered += session =>
			{
				session.Player.HeroHealth = HeroHealthMax;
				var mastery = new RxProgression_InitialLevelMasteryStatus();
				foreach (var map in session.Player.Mastery)
					mastery.levelMasteryData.push(new RxProgression_LevelMasteryData { baseMapName = map.Key, masteryScore = map.Value });
				session.Send(mastery, "mastery=" + string.Join(",", session.Player.Mastery.Select(map => map.Key + ":" + map.Value)));
				session.CreateMonsters();
				session.SendAbilities();
			};
			On<RxSimulation_PlayerInputMessage>((session, input) =>
			{
				if (input.buttonName == RxSimulation_PlayerInputMessage.BUTTON_ATTACK)
					session.Attack(input.actorId, (int)input.localHeroNode, input.abilityId);
				return "buttonName=" + input.buttonName + " actorId=" + input.actorId + " abilityId=" + input.abilityId;
			});
			On<RxSimulation_ItemPickupRequestMessage>((session, request) =>
			{
				string item;
				uint response = RxSimulation_ItemPickupResponseMessage.RESPONSE_INVALID_ITEM;
				if (session.Player.Loot.TryGetValue(request.actorId, out item))
				{
					response = session.Give(item, 1) ? RxSimulation_ItemPickupResponseMessage.RESPONSE_SUCCESS : RxSimulation_ItemPickupResponseMessage.RESPONSE_INVENTORY_FULL;
					if (response == RxSimulation_ItemPickupResponseMessage.RESPONSE_SUCCESS)
						session.Player.Loot.Remove(request.actorId);
				}
				session.Send(new RxSimulation_ItemPickupResponseMessage { actorId = request.actorId, response = response }, "actorId=" + request.actorId + " response=" + response);
				return "actorId=" + request.actorId + " item=" + item;
			});
			On<RxSimulation_PlayerRequestPaidRevive>((session, request) =>
			{
				var balances = session.Player.Balances;
				if (session.Player.HeroHealth > 0 || balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] < ReviveGold)
				{
					session.Send(new RxSimulation_PlayerPaidReviveFailureResponse(), "");
					return "expectedPrice=" + request.expectedPrice + " (refused)";
				}
				balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD] -= ReviveGold;
				session.SendBalances();
				session.Send(new RxSimulation_PlayerPaidReviveSuccessResponse(), "");
				session.Player.HeroHealth = HeroHealthMax;
				session.SendHealth(HeroActorId, HeroHealthMax, HeroHealthMax);
				return "expectedPrice=" + request.expectedPrice;
			});
		}

		private void CreateMonsters()
		{
			Player.Monsters.Clear();
			Player.Loot.Clear();
			Player.LevelScore = 0;
			Player.LevelStats.Clear();
			var level = Tables.Rows("levels.csv").Find(row => row["identifier"] == Player.Map);
			if (level == null || level["type"] != "level" && level["type"] != "arena" && level["type"] != "guildRaid" && level["type"] != "dungeon" && level["type"] != "bounty")
				return;
			int actorId = FirstMonsterId;
			foreach (var spawner in Tables.Rows("maps/" + Player.Map + "/spawner.csv"))
			{
				if (spawner["team"] != "enemy")
					continue;
				SendSpawnerActor(actorId, (uint)RxSimulation_ActorType.grunt, spawner["name"], MonsterHealth, (uint)RxSimulation_ActorTeam.enemy,
					"spawner=" + spawner["name"] + " character=" + spawner["character"] + " health=" + MonsterHealth, 1);
				Player.Monsters[actorId++] = MonsterHealth;
			}
			foreach (var spawner in Tables.Rows("maps/" + Player.Map + "/spawner.csv").Where(row => row["type"] == "waypoint"))
				SendSpawnerActor(actorId++, (uint)RxSimulation_ActorType.waypoint, spawner["name"], MonsterHealth, (uint)RxSimulation_ActorTeam.neutral,
					"spawner=" + spawner["name"] + " character=" + spawner["character"] + " (waypoint)", 1);
		}

		/// <summary>Creates the actor of the player's map's spawner (its spawner.csv row's name) where the map's layout.xml puts
		/// the spawner (the client takes the nearest node); Combat.cs's monsters, Quests.cs's NPCs, Buildings.cs's buildings.</summary>
		private void SendSpawnerActor(int actorId, uint type, string spawner, double health, uint team, string fields, int faction = 0)
		{
			var entity = XElement.Load(Path.Combine(Tables.Folder, "maps", Tables.MapFolder(Player.Map), "layout.xml")).Elements("entity").FirstOrDefault(e => (string)e.Attribute("spawner") == spawner);
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = actorId, actorType = type, entitySpawner = spawner, entityId = spawner, entityItem = string.Empty,
				abilityName = string.Empty, className = string.Empty, playerIndex = -1, targetId = -1, ownerId = -1, level = 1, health = health,
				healthMax = health, entityX = (double?)entity?.Attribute("x") ?? 0, entityY = (double?)entity?.Attribute("y") ?? 0, spawnNode = -1,
				entityAngle = 0, entitySpeed = 0, lifetimeRemaining = 0, maxLifetime = 0, clickable = 1, faction = faction, team = team,
			}, "actorId=" + actorId + " " + fields);
		}

		private void Attack(int actorId, int heroNode, uint abilityId)
		{
			double health;
			if (!Player.Monsters.TryGetValue(actorId, out health))
				return;
			// Ability ids count abilities.csv's rows from 1.
			var ability = Tables.Rows("abilities.csv")[(int)abilityId - 1];
			double damage = double.Parse(ability["damage"]);
			health = System.Math.Max(0, health - damage);
			AddLevelStat("damageDealt", damage);
			Player.LevelStats["damageSingleHitMax"] = System.Math.Max(damage, Player.LevelStats.GetValueOrDefault("damageSingleHitMax"));
			Send(HeroAttack(actorId, abilityId, damage), "actorId=" + HeroActorId + " strikes actorId=" + actorId + " damage=" + damage);
			// A skill's ability (a rank of skills.csv's skill: `name*01`) puts its buff on the hero.
			if (ability["name"].Contains('*'))
				SendHeroBuff("Ability*" + ability["name"], ability["name"], RxAbilities_StatType.damageDealt, BuffSeconds, 0,
					"actorId=" + HeroActorId + " buff Ability*" + ability["name"] + " for " + BuffSeconds + " s");
			SendHealth(actorId, health, MonsterHealth);
			Player.Monsters[actorId] = health;
			if (health > 0)
			{
				StrikeBack(actorId);
				return;
			}
			Player.Monsters.Remove(actorId);
			MonsterKilled?.Invoke(this, actorId);
			AddLevelStat("killsEnemyNPC", 1);
			int xp = MonsterXp;
			Player.Experience += xp;
			Player.LevelScore += xp;
			Send(new RxSimulation_HeroAwardedXP { actorId = actorId, xp = xp, type = RxSimulation_HeroAwardedXP.XP_TYPE_ACTOR_KILLED },
				"actorId=" + actorId + " xp=" + xp + " (hero experience " + Player.Experience + ")");
			int level = Tables.Rows("experience.csv").Count(row => int.Parse(row["experience"]) <= Player.Experience);
			if (level > Player.HeroLevel)
			{
				Player.HeroLevel = level;
				Send(new RxSimulation_PlayerLevelUpMessage { playerIndex = PlayerIndex, newLevel = (uint)level },
					"playerIndex=" + PlayerIndex + " newLevel=" + level);
			}
			SendHeroXp();
			DropLoot(heroNode);
			if (Player.Monsters.Count == 0)
			{
				SendLevelScore();
				Send(new RxQuest_LevelComplete { status = RxQuest_LevelComplete.STATUS_SUCCESS, failedQuest = string.Empty },
					"map=" + Player.Map + " complete (its last monster dead)");
				Player.CompletedMaps.Add(Player.Map);
				SendMapsUnlocked();
			}
		}

		/// <summary>The hero's attack with an ability on an actor (a monster, the deathmatch's opponent), its damage the ability's.</summary>
		private static RxSimulation_QueueAttackMessage HeroAttack(int actorId, uint abilityId, double damage)
		{
			return new RxSimulation_QueueAttackMessage
			{
				attackingActorId = HeroActorId, targetActorId = actorId, hitType = RxSimulation_HitType.HIT_TYPE_DEFAULT,
				originalHitType = RxSimulation_HitType.HIT_TYPE_DEFAULT, pathHitTime = 0, baseDamageToTarget = damage,
				actualDamageToTarget = damage, actualThornsDamageToAttacker = 0, attackAbilityId = abilityId,
			};
		}

		private void AddLevelStat(string name, double value)
		{
			Player.LevelStats[name] = Player.LevelStats.GetValueOrDefault(name) + value;
		}

		/// <summary>The hero's experience and level (the xpEvent, from which the client raises its level-up).</summary>
		internal void SendHeroXp()
		{
			Send(new RxSimulation_ActorStateMessage
			{
				actorId = HeroActorId, action = RxSimulation_ActorStateAction.xpEvent, node0 = RxSimulation_ActorStateMessage.INVALID_NODE,
				node1 = RxSimulation_ActorStateMessage.INVALID_NODE, xp = (uint)Player.Experience, level = (uint)Player.HeroLevel,
			}, "actorId=" + HeroActorId + " xpEvent xp=" + Player.Experience + " level=" + Player.HeroLevel);
		}

		/// <summary>The level's score (the player's alone: first place), and the map's mastery, its best score; on a level map
		/// only (an arena's score is its own, Arena.cs).</summary>
		private void SendLevelScore()
		{
			var level = Tables.Rows("levels.csv").Find(row => row["identifier"] == Player.Map);
			if (level["type"] != "level")
				return;
			string map = level["groupIdentifier"];
			uint mastery, before;
			Player.Mastery.TryGetValue(map, out before);
			Player.Mastery[map] = mastery = System.Math.Max(before, (uint)Player.LevelScore);
			var stats = new RxStatistics_PlayerDataResults { playerIndex = PlayerIndex };
			foreach (var stat in Player.LevelStats)
				stats.data.stats.push(new RxStatistics_Statistic { name = stat.Key, value = stat.Value });
			var update = new RxStatistics_PlayerStatisticsUpdate();
			update.results.push(stats);
			Send(update, string.Join(" ", Player.LevelStats.Select(stat => stat.Key + "=" + stat.Value)));
			// The mastery levels the score reached for the first time (levelscoring.csv masteryScore1-5) award their platinum.
			var scoring = Tables.Rows("levelscoring.csv").Find(row => row["id"] == map);
			uint platinum = 0;
			for (int i = 1; scoring != null && i <= 5; i++)
			{
				uint masteryScore = uint.Parse(scoring["masteryScore" + i]);
				if (masteryScore > before && masteryScore <= mastery)
					platinum += uint.Parse(scoring["masteryPlatinumReward" + i]);
			}
			if (platinum > 0)
			{
				Player.Balances[RxSimulation_CurrencyUpdateMessage.CURRENCY_PLATINUM] += (int)platinum;
				SendBalances();
			}
			var results = new RxStatistics_LevelScoringResults { platinumAwarded = platinum };
			var score = new RxStatistics_PlayerLevelScore { playerIndex = PlayerIndex, place = 1, awardedXP = (uint)Player.LevelScore, timePlayedMultiplier = 1 };
			score.scores.push((uint)Player.LevelScore);
			results.playerScores.push(score);
			results.updatedLevelMastery = new RxProgression_LevelMasteryData { baseMapName = map, masteryScore = mastery };
			Send(results, "map=" + map + " score=" + Player.LevelScore + " mastery=" + mastery + " platinum=" + platinum);
		}

		/// <summary>Puts a buff on the hero, its icon shown (a skill's, a timed bonus's); when it runs out (unless applied again
		/// since), it is removed on the connection it was sent on.</summary>
		private void SendHeroBuff(string group, string source, uint stat, double seconds, double bonus, string fields)
		{
			int applied;
			m_buffsApplied.TryGetValue(group, out applied);
			m_buffsApplied[group] = ++applied;
			Send(new RxSimulation_ActorBuffUpdate
			{
				operation = RxSimulation_ActorBuffUpdate.OP_APPLY, actorId = HeroActorId, buffGroupId = group, sourceName = source, stat = stat,
				basicAttackOverride = string.Empty, duplicateGroupId = string.Empty, remainingDuration = seconds, statBonus = bonus, showIcon = 1,
			}, fields);
			System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
			{
				lock (m_stream)
					if (m_buffsApplied[group] == applied && m_client.Connected)
						Send(new RxSimulation_ActorBuffUpdate
						{
							operation = RxSimulation_ActorBuffUpdate.OP_REMOVE, actorId = HeroActorId, buffGroupId = group, sourceName = source, stat = stat,
							basicAttackOverride = string.Empty, duplicateGroupId = string.Empty, showIcon = 1,
						}, "actorId=" + HeroActorId + " buff " + group + " ran out");
			});
		}

		/// <summary>Drops the stand-in's loot at the hero's feet: an item actor on the hero's node (its amount in level).</summary>
		private void DropLoot(int node)
		{
			int lootId = FirstLootId + m_lootDropped++;
			Player.Loot[lootId] = LootItem;
			Send(new RxSimulation_CreateActorMessage
			{
				actorId = lootId, actorType = (uint)RxSimulation_ActorType.item, entitySpawner = string.Empty, entityId = string.Empty, entityItem = LootItem,
				abilityName = string.Empty, className = string.Empty, playerIndex = -1, targetId = -1, ownerId = -1, level = 1, health = 0, healthMax = 0,
				entityX = 0, entityY = 0, entityNode0 = node, entityNode1 = node, spawnNode = -1, entityAngle = LootHeight, entitySpeed = LootSpeed,
				lifetimeRemaining = 0, maxLifetime = 0, clickable = 1,
			}, "actorId=" + lootId + " item=" + LootItem + " dropped at node " + node);
		}

		private void SendHealth(int actorId, double health, double healthMax)
		{
			var update = new RxSimulation_ActorHealthUpdateMessage { actorId = actorId };
			update.healthState.stateId = ++m_healthStateId & RxSimulation_ActorHealthState.STATE_ID_MASK;
			update.healthState.health = health;
			update.healthState.healthMax = healthMax;
			Send(update, "actorId=" + actorId + " health=" + health + "/" + healthMax);
		}

		private void StrikeBack(int monsterId)
		{
			if (Player.HeroHealth <= 0 || Player.Immune)
				return;
			Player.HeroHealth = System.Math.Max(0, Player.HeroHealth - MonsterDamage);
			AddLevelStat("damageReceived", MonsterDamage);
			var attack = new RxSimulation_QueueAttackMessage
			{
				attackingActorId = monsterId, targetActorId = HeroActorId, hitType = RxSimulation_HitType.HIT_TYPE_DEFAULT,
				originalHitType = RxSimulation_HitType.HIT_TYPE_DEFAULT, pathHitTime = 0, baseDamageToTarget = MonsterDamage,
				actualDamageToTarget = MonsterDamage, actualThornsDamageToAttacker = 0,
				// The stand-in's monster strikes with the basic ability: its abilities.csv row (ids count rows from 1).
				attackAbilityId = (uint)Tables.Rows("abilities.csv").FindIndex(row => row["name"] == "abilitySword") + 1,
			};
			attack.targetHealthStateAfterAttack.stateId = ++m_healthStateId & RxSimulation_ActorHealthState.STATE_ID_MASK;
			attack.targetHealthStateAfterAttack.health = Player.HeroHealth;
			attack.targetHealthStateAfterAttack.healthMax = HeroHealthMax;
			attack.attackerHealthStateAfterAttack.health = Player.Monsters[monsterId];
			attack.attackerHealthStateAfterAttack.healthMax = MonsterHealth;
			Send(attack, "actorId=" + monsterId + " strikes actorId=" + HeroActorId + " health=" + Player.HeroHealth + "/" + HeroHealthMax);
			if (Player.HeroHealth > 0)
				return;
			AddLevelStat("deaths", 1);
			Send(new RxSimulation_PlayerReviveDataMessage
			{
				reviveDate = 0, isReviveDateValid = 0, reviveDelayStartType = "click",
				paidReviveCurrency = RxSimulation_CurrencyUpdateMessage.CURRENCY_GOLD, paidRevivePrice = ReviveGold,
			}, "actorId=" + HeroActorId + " dead, revive for " + ReviveGold + " gold");
		}
	}
}
