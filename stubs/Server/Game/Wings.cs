// Stands in for the game server's battle wings (game.wings): the player's wing tokens (the token currencies
// pvpWingStatToken and pvpWingSkinToken of Player.Tokens) contributed to the wings (RxSimulation_PlayerWingContributeToken)
// raise their power and their appearance. Power: each WingStatLevelCost tokens (the server variable
// wingStatContributionLevelCost, Pets.cs's tuning variables) is a stat level of wingstats.csv, and a full bar (its last level)
// is the next milestone of wingmilestones.csv, where the bar starts again. Appearance: the tokenToNextLevel of the skin level's
// wingskins.csv row is the next skin level. A wing of wings.csv whose milestone and skin requirements are met is unlocked
// (RxSimulation_PlayerWingOperationRequest operation 0: the client's purchase of the wing's free _special_wing offer) and then
// equipped (operation 1; no wing takes it off). The wings' state (RxSimulation_PlayerWingsStateMessage, Console.cs's SendWings)
// and the player's wing status (RxSimulation_PlayerWingStatus) are sent when the hero enters a map and after each change.
using System.Collections.Generic;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The tokens in the wings' power bar (this milestone's) and toward the next appearance.</summary>
		public int WingStatContributed, WingSkinContributed;
		public readonly List<string> UnlockedWings = new List<string>();
		/// <summary>The wing the hero wears, or "".</summary>
		public string EquippedWing = "";
	}

	internal sealed partial class GameSession
	{
		/// <summary>The tokens of one stat level (the server variable wingStatContributionLevelCost).</summary>
		public const int WingStatLevelCost = 10;
		private const string WingStatToken = "pvpWingStatToken", WingSkinToken = "pvpWingSkinToken";

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterWings()
		{
			HeroEntered += session =>
			{
				session.SendWings(session.Player.WingMilestoneLevel, session.Player.WingPowerLevel, session.Player.WingAppearanceLevel);
				session.SendWingStatus();
			};

			On<RxSimulation_PlayerWingContributeToken>((session, request) =>
			{
				var player = session.Player;
				int held;
				player.Tokens.TryGetValue(request.tokenType, out held);
				string result;
				if (request.tokenAmount <= 0 || held < request.tokenAmount || (request.tokenType != WingStatToken && request.tokenType != WingSkinToken))
					result = "refused: " + held + " held";
				else
				{
					player.Tokens[request.tokenType] = held - request.tokenAmount;
					if (request.tokenType == WingStatToken)
						session.ContributeToWingStats(request.tokenAmount);
					else
						session.ContributeToWingSkin(request.tokenAmount);
					session.SendTokens();
					result = "milestone=" + player.WingMilestoneLevel + " statLevel=" + player.WingPowerLevel + " skinLevel=" + player.WingAppearanceLevel;
				}
				// The client's panel waits for the wings' state, refused or not.
				session.SendWings(player.WingMilestoneLevel, player.WingPowerLevel, player.WingAppearanceLevel);
				return "tokenType=" + request.tokenType + " tokenAmount=" + request.tokenAmount + " " + result;
			});

			On<RxSimulation_PlayerWingOperationRequest>((session, request) =>
			{
				var player = session.Player;
				var wing = Tables.Rows("wings.csv").Find(row => row["wingId"] == request.wingId);
				string result;
				if (request.operation == 0)
				{
					if (wing == null)
						result = "no such wing";
					else if (int.Parse(wing["milestoneLevelRequirement"]) > player.WingMilestoneLevel || int.Parse(wing["skinLevelRequirement"]) > player.WingAppearanceLevel)
						result = "locked";
					else
					{
						if (!player.UnlockedWings.Contains(request.wingId))
							player.UnlockedWings.Add(request.wingId);
						result = "unlocked";
					}
				}
				else if (string.IsNullOrEmpty(request.wingId))
				{
					player.EquippedWing = "";
					result = "taken off";
				}
				else if (!player.UnlockedWings.Contains(request.wingId))
					result = "not unlocked";
				else
				{
					player.EquippedWing = request.wingId;
					result = "equipped";
				}
				session.SendWingStatus();
				return "operation=" + request.operation + " wingId=" + request.wingId + " " + result;
			});
		}

		/// <summary>Tokens into the power bar: a stat level each WingStatLevelCost, the next milestone when the bar is full.</summary>
		private void ContributeToWingStats(int amount)
		{
			int maxLevel = Tables.Rows("wingstats.csv").Count - 1, milestones = Tables.Rows("wingmilestones.csv").Count;
			Player.WingStatContributed += amount;
			while (Player.WingStatContributed >= WingStatLevelCost * maxLevel && Player.WingMilestoneLevel < milestones)
			{
				Player.WingStatContributed -= WingStatLevelCost * maxLevel;
				Player.WingMilestoneLevel++;
			}
			Player.WingPowerLevel = System.Math.Min(Player.WingStatContributed / WingStatLevelCost, maxLevel);
		}

		/// <summary>Tokens toward the next appearance: the skin level's tokenToNextLevel, while a level follows it.</summary>
		private void ContributeToWingSkin(int amount)
		{
			var skins = Tables.Rows("wingskins.csv");
			Player.WingSkinContributed += amount;
			for (;;)
			{
				var level = skins.Find(row => row["id"] == "wing_skinLevel*" + Player.WingAppearanceLevel);
				int cost = level == null ? 0 : int.Parse(level["tokenToNextLevel"]);
				if (cost <= 0 || Player.WingSkinContributed < cost || !skins.Exists(row => row["id"] == "wing_skinLevel*" + (Player.WingAppearanceLevel + 1)))
					break;
				Player.WingSkinContributed -= cost;
				Player.WingAppearanceLevel++;
			}
		}

		private void SendWingStatus()
		{
			var status = new RxSimulation_PlayerWingStatus { playerIndex = PlayerIndex, currentClassWingId = Player.EquippedWing };
			foreach (string wing in Player.UnlockedWings)
				status.unlockedWingIds.push(wing);
			Send(status, "playerIndex=" + PlayerIndex + " unlocked=" + string.Join(",", Player.UnlockedWings) + " equipped=" + Player.EquippedWing);
		}
	}
}
