// Stands in for the game server's special events (game.messages.specialevents) and the panel times it keeps
// (game.messages.persist). The server's schedule holds, when --special-event forge_event (enchanting_event) names it, the forge
// (enchanting) event, running from an hour ago for a day; its announcement (announcement_id the event's, the showpaneltimes.csv
// row the client's timed dialogs show in the town) sends the player to the forge (announcedialog_id inventory, context forge;
// the enchanting table: context enchanting; the promotion event, --special-event promotion_event, to the class
// promotion panel: announcedialog_id classPromo; champions_event to the event champions panel, event_champions). When the hero enters a map the player's panel
// times (RxPersist_ShowPanelTimes: when each timed dialog was last shown, kept from RxPersist_PanelShown) and the schedule
// (RxSpecialEvents_EventScheduleUpdate) are sent; while the event runs, each kill is scored for it
// (RxSimulation_HeroAwardedEventScore: the kill's experience).
using System;
using game.messages.persist;
using game.messages.specialevents;

namespace Server.Game
{
	public sealed partial class Player
	{
		/// <summary>The player's timed dialogs and toasters shown, with their count and last date.</summary>
		public readonly RxPersist_ShowPanelTimes PanelTimes = new RxPersist_ShowPanelTimes { creationDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastResetDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
	}

	internal sealed partial class GameSession
	{
		/// <summary>The special event the schedule runs (Settings.SpecialEvent): the forge or the enchanting event, or none.</summary>
		public static string SpecialEvent;

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSpecialEvents()
		{
			On<RxPersist_PanelShown>((session, request) =>
			{
				var times = session.Player.PanelTimes.panelTimes;
				RxPersist_ShowPanelTime time = null;
				for (int i = 0; i < times.length; i++)
					if (times[i].id == request.id && times[i].isHudToaster == request.isHudToaster)
						time = times[i];
				if (time == null)
					times.push(time = new RxPersist_ShowPanelTime { id = request.id, isHudToaster = request.isHudToaster });
				time.count++;
				time.lastShownDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				return "id=" + request.id + " isHudToaster=" + request.isHudToaster + " count=" + time.count;
			});

			// While an event runs, a kill scores for it: the kill's experience, shown at the monster (RxSimulation_HeroAwardedEventScore).
			MonsterKilled += (session, actorId) =>
			{
				if (SpecialEvent != null)
					session.Send(new game.messages.simulation.RxSimulation_HeroAwardedEventScore { actorId = actorId, score = MonsterXp },
						"actorId=" + actorId + " score=" + MonsterXp + " (" + SpecialEvent + ")");
			};

			HeroEntered += session =>
			{
				session.Send(session.Player.PanelTimes, "panelTimes=" + session.Player.PanelTimes.panelTimes.length);
				string context = SpecialEvent == "forge_event" ? "forge" : SpecialEvent == "enchanting_event" ? "enchanting" : SpecialEvent == "promotion_event" ? "promotion"
					: SpecialEvent == "champions_event" ? "champions" : null;
				string dialog = context == "promotion" ? "classPromo" : context == "champions" ? "event_champions" : "inventory";
				if (context == null)
					return;
				double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				var update = new RxSpecialEvents_EventScheduleUpdate();
				update.events.push(new RxSpecialEvent_EventScheduleData
				{
					eventId = SpecialEvent, startDate = now - 3600000, endDate = now + 86400000, announcement_id = SpecialEvent,
					announceheader_id = "special_event_" + context + "_title", announcedetail_id = "special_event_" + context + "_description", announceimage = "",
					announceaccept_id = "special_event_" + context + "_accept", announceclose_id = "special_event_close",
					announcedialog_id = dialog, announcedialog_context = dialog == "inventory" ? context : "", eventTags = "", notificationGroup = "",
					feature_dialog_bonusid = "", statusMessageId = "", gate_mission = "", eventCurrency = "", faqtitle = "", faqdescription = "",
					toasterIcon = "", toasterType = ""
				});
				session.Send(update, "events=" + SpecialEvent + " (" + dialog + "/" + context + ")");
			};
		}
	}
}
