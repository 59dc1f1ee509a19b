// Stands in for the game server's timed bonuses (game.messages.platform's RxPlatform_TimedBonus*): one bonus, dragon_roar
// (the console's default "timedbonus" group: an hour's damage buff, then an hour's cooldown). Its state
// (RxPlatform_TimedBonusStateMessage, which RxTimedBonusManager reads) is sent when the hero enters a map; activating it
// (RxPlatform_TimedBonusActivateMessage) puts it on for its duration from the player's clock (Console.cs's Now), sends
// the state with its expiry and gives the hero its buff (RxSimulation_ActorBuffUpdate, source "TimedBonus*<id>*<stat>",
// which the buff icons and the buff panel read, with the state's icon, title and description strings). An unknown bonus,
// or one still on or cooling down, changes nothing.
using System.Collections.Generic;
using game.messages.abilities;
using game.messages.platform;
using game.messages.simulation;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>When each activated timed bonus expires (milliseconds since 1970, on the player's clock).</summary>
		public readonly Dictionary<string, double> TimedBonusExpiry = new Dictionary<string, double>();
	}

	internal sealed partial class GameSession
	{
		/// <summary>The bonus: its id, duration and cooldown (seconds), its buff ("stat:amount") and the buff's stat.</summary>
		private const string TimedBonusId = "dragon_roar", TimedBonusBuffs = "damage:10";
		private const int TimedBonusDuration = 3600, TimedBonusCooldown = 3600;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterTimedBonuses()
		{
			HeroEntered += session => session.SendTimedBonuses();
			On<RxPlatform_TimedBonusActivateMessage>((session, request) =>
			{
				double expiry;
				if (request.id != TimedBonusId)
					return "id=" + request.id + " (no such bonus)";
				if (session.Player.TimedBonusExpiry.TryGetValue(request.id, out expiry) && session.Now() < expiry + TimedBonusCooldown * 1000.0)
					return "id=" + request.id + " (on or cooling down)";
				session.Player.TimedBonusExpiry[request.id] = session.Now() + TimedBonusDuration * 1000.0;
				session.SendTimedBonuses();
				string source = "TimedBonus*" + request.id + "*damage";
				session.SendHeroBuff(source, source, RxAbilities_StatType.damage, TimedBonusDuration, 10,
					"actorId=" + HeroActorId + " buff=" + source + " for " + TimedBonusDuration + " s");
				return "id=" + request.id;
			});
		}

		private void SendTimedBonuses()
		{
			double expiry;
			if (!Player.TimedBonusExpiry.TryGetValue(TimedBonusId, out expiry))
				expiry = double.NaN;
			var state = new RxPlatform_TimedBonusStateMessage();
			state.bonuses.push(new RxPlatform_TimedBonusState { id = TimedBonusId, duration = TimedBonusDuration, cooldown = TimedBonusCooldown,
				buffs = TimedBonusBuffs, nextBuffs = string.Empty, requirement = string.Empty, requirementParam = string.Empty, expiresAt = expiry,
				icon = "icons/icon_timedbonus_" + TimedBonusId + ".jxr", titleStringId = "timedbonus_" + TimedBonusId + "_title", descriptionStringId = "timedbonus_" + TimedBonusId + "_description" });
			Send(state, "bonuses=" + TimedBonusId + " expiresAt=" + (double.IsNaN(expiry) ? "none" : System.DateTimeOffset.FromUnixTimeMilliseconds((long)expiry).ToString("u")));
		}
	}
}
