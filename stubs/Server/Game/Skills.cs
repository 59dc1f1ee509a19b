// Stands in for the game server: the hero's skills (game.messages.abilities). Each class of the player keeps its own skills
// (ClassSkills): the ranks bought with skill points of its skills.csv rows (a fresh class has rank 1 of each of its skills),
// its unspent skill points and its action bar (RxAbilities_StateMessage.NUM_ABILITY_SLOTS entries: the consumable slots 0-3
// hold items, the skill slots from 4 skills; a fresh class has its skills in the skill slots). The hero's abilities
// (RxAbilities_StateMessage) are sent on entering a map: the ranks (skills.csv's rows by id, from 1; a skill above the
// hero's level is locked), the points, and the action bar: its consumable slots on every map (the client fills an empty one
// with a consumable of the bag itself, autoFillItemsToActionBar), its skill slots where the hero fights (a map with monsters:
// a skill slot holds the ability of the skill's rank, abilities.csv `name*NN`); in the town they are sent empty, so the HUD
// parts laid out above the bar keep their places. RxAbilities_BuyNextSkillRankRequest buys the next rank of a skill of the class for a point (the
// cost the client shows, RxAbilities.GetNextRankUpgradeCost) up to its max (levelcap, as the client's GetMaxSkillRank);
// RxAbilities_ActionBarAssignmentRequest puts a skill of the class or a consumable item (item.csv kind consumable or
// multiclick, as the client's CanAssignActionForType) in a slot; the store's special_skillPoint items add points and
// special_resetSkillPoints gives the ranks back as points and takes the skills off the bar (Store.cs's Give; the client puts
// a skill's first rank back on the bar itself, RxAbilityElement.ProcessClick with autoFillSkillsToActionBar). Each answer is the new abilities state; a
// request refused leaves it as it was. No table holds the points a level-up grants: it grants none.
using System.Collections.Generic;
using System.Linq;
using game.messages.abilities;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The skills of each class the player has played, by skills.csv className.</summary>
		public readonly Dictionary<string, ClassSkills> Skills = new Dictionary<string, ClassSkills>();
	}

	/// <summary>A class's skills: ranks bought by skill name, unspent points, and the action bar (a skill or item name a slot, or null).</summary>
	public sealed class ClassSkills
	{
		public readonly Dictionary<string, int> Ranks = new Dictionary<string, int>();
		public int Points;
		public readonly string[] ActionBar = new string[RxAbilities_StateMessage.NUM_ABILITY_SLOTS];

		/// <summary>A fresh class: rank 1 of each of its skills, in the action bar's skill slots from 4.</summary>
		public static ClassSkills Fresh(string className)
		{
			var skills = new ClassSkills();
			int slot = GameSession.FirstSkillSlot;
			foreach (var row in Tables.Rows("skills.csv").Where(row => row["className"] == className))
			{
				skills.Ranks[row["name"]] = 1;
				if (slot < skills.ActionBar.Length)
					skills.ActionBar[slot++] = row["name"];
			}
			return skills;
		}
	}

	internal sealed partial class GameSession
	{
		/// <summary>The action bar's first skill slot (0-3 are the consumable slots).</summary>
		public const int FirstSkillSlot = 4;
		/// <summary>The hero's class (skills.csv className), as the class status names it (Classes.cs).</summary>
		private string SkillClass
		{
			get { return new[] { "knight", "archer", "wizard" }[Player.PlayerClass]; }
		}
		private const string SkillPointItem = "special_skillPoint", ResetSkillPointsItem = "special_resetSkillPoints";

		/// <summary>The skills of the hero's class.</summary>
		private ClassSkills HeroSkills
		{
			get
			{
				ClassSkills skills;
				if (!Player.Skills.TryGetValue(SkillClass, out skills))
					Player.Skills[SkillClass] = skills = ClassSkills.Fresh(SkillClass);
				return skills;
			}
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSkills()
		{
			On<RxAbilities_BuyNextSkillRankRequest>((session, request) =>
			{
				var rows = Tables.Rows("skills.csv");
				var row = request.skill >= 1 && request.skill <= rows.Count ? rows[(int)request.skill - 1] : null;
				ClassSkills skills = session.HeroSkills;
				int rank = row == null ? 0 : skills.Ranks.GetValueOrDefault(row["name"]);
				string refused = row == null || row["className"] != session.SkillClass ? "not a skill of the class"
					: Number(row, "reqLevel") > session.Player.HeroLevel ? "above the hero's level"
					: rank >= MaxRank(row) ? "at its top rank" : skills.Points < 1 ? "no skill point" : null;
				if (refused == null)
				{
					skills.Ranks[row["name"]] = ++rank;
					skills.Points--;
				}
				session.SendAbilities();
				return "skill=" + request.skill + " " + (row == null ? "" : row["name"]) + (refused == null ? " rank=" + rank + " points=" + skills.Points : " (refused: " + refused + ")");
			});
			On<RxAbilities_ActionBarAssignmentRequest>((session, request) =>
			{
				ClassSkills skills = session.HeroSkills;
				string name = (request.actionName ?? "").Split('*')[0];
				bool valid = request.barIndex >= 0 && request.barIndex < skills.ActionBar.Length && (name == ""
					|| request.type == RxAbilities_ActionType.TYPE_SKILL_OR_ABILITY && request.barIndex >= FirstSkillSlot && skills.Ranks.ContainsKey(name)
					|| request.type == RxAbilities_ActionType.TYPE_CONSUMABLE_ITEM && request.barIndex < FirstSkillSlot
						&& Tables.Rows("item.csv").Any(row => row["name"] == name && (row["kind"] == "consumable" || row["kind"] == "multiclick")));
				if (valid)
					skills.ActionBar[request.barIndex] = name == "" ? null : name;
				session.SendAbilities();
				return "barIndex=" + request.barIndex + " type=" + request.type + " actionName=" + request.actionName + (valid ? "" : " (refused)");
			});
		}

		/// <summary>Whether an item is one of the skill points' (points bought, or the ranks given back); if so, gives it.</summary>
		private bool GiveSkillItem(string item, uint quantity)
		{
			ClassSkills skills = HeroSkills;
			if (item == SkillPointItem)
				skills.Points += (int)quantity;
			else if (item == ResetSkillPointsItem)
			{
				skills.Points += skills.Ranks.Values.Sum();
				foreach (string skill in skills.Ranks.Keys.ToList())
					skills.Ranks[skill] = 0;
				for (int slot = FirstSkillSlot; slot < skills.ActionBar.Length; slot++)
					skills.ActionBar[slot] = null;
			}
			else
				return false;
			SendAbilities();
			return true;
		}

		/// <summary>The hero's abilities: the ranks bought of each skill of skills.csv (those of another class 0, those above the hero's
		/// level locked), the unspent points and the action bar (its skill slots where the hero fights: a skill slot the ability of the skill's rank).</summary>
		private void SendAbilities()
		{
			ClassSkills skills = HeroSkills;
			var message = new RxAbilities_StateMessage { playerIndex = PlayerIndex, availablePoints = (uint)skills.Points, guildSkillLevels = GuildSkillLevels() };
			message.rankFromPoints.push(0);
			message.rankFromItems.push(0);
			foreach (var skill in Tables.Rows("skills.csv"))
			{
				message.rankFromPoints.push(skill["className"] != SkillClass ? 0 : Number(skill, "reqLevel") > Player.HeroLevel ? SkillRankLockedDueToLevel
					: skills.Ranks.GetValueOrDefault(skill["name"]));
				message.rankFromItems.push(0);
			}
			var bar = new List<string>();
			for (int slot = 0; slot < skills.ActionBar.Length; slot++)
			{
				string action = Player.Monsters.Count > 0 || slot < FirstSkillSlot ? skills.ActionBar[slot] : null;
				bool skill = action != null && slot >= FirstSkillSlot;
				int rank = skill ? skills.Ranks.GetValueOrDefault(action) : 0;
				if (skill)
					action = rank > 0 ? action + "*" + rank.ToString("00") : null;
				message.actionBar.push(new RxAbilities_ActionBarEntry
				{
					type = action == null ? RxAbilities_ActionBarEntry.TYPE_INVALID : skill ? RxAbilities_ActionBarEntry.TYPE_ABILITY : RxAbilities_ActionBarEntry.TYPE_ITEM,
					flags = action == null ? 0 : RxAbilities_ActionBarEntry.FLAG_EQUIPMENT_PREREQUISITES_MET, actionName = action ?? string.Empty,
				});
				if (action != null)
					bar.Add(action);
			}
			Send(message, "playerIndex=" + PlayerIndex + " actionBar=" + string.Join(",", bar) + " points=" + skills.Points
				+ " ranks=" + string.Join(",", skills.Ranks.Select(rank => rank.Key + " " + rank.Value)));
		}

		/// <summary>A skill's rank locked by the hero's level (RxAbilities' RX_ABILITIES_LOCKED_DUE_TO_LEVEL).</summary>
		private const int SkillRankLockedDueToLevel = -1;

		/// <summary>A skill's top rank: its levelcap, unless that is not within 0 and maxLevel (the client's GetMaxSkillRank).</summary>
		private static int MaxRank(Dictionary<string, string> skill)
		{
			int max = Number(skill, "maxLevel"), cap = Number(skill, "levelcap");
			return cap >= 0 && cap <= max ? cap : max;
		}

		private static int Number(Dictionary<string, string> row, string column)
		{
			int value;
			return int.TryParse(row[column], out value) ? value : 0;
		}
	}
}
