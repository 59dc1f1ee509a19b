// Stands in for the game server's schedule of the skill runes event (game.messages.specialevents): with --special-event
// runes_event it holds, sent when the hero enters a map, the event running from an hour ago for a day, whose announcement
// (announcement_id runes_event, the showpaneltimes.csv row the client's timed dialogs show in the town) sends the player to the
// skill detail view (announcedialog_id skillsDetail) of the knight's skill: its context the JSON the view reads (skillName).
using System;
using game.messages.specialevents;

namespace Server.Game
{
	internal sealed partial class GameSession
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterSkillRunes()
		{
			HeroEntered += session =>
			{
				if (SpecialEvent != "runes_event")
					return;
				double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				var update = new RxSpecialEvents_EventScheduleUpdate();
				update.events.push(new RxSpecialEvent_EventScheduleData
				{
					eventId = SpecialEvent, startDate = now - 3600000, endDate = now + 86400000, announcement_id = SpecialEvent,
					announceheader_id = "special_event_runes_title", announcedetail_id = "special_event_runes_description", announceimage = "",
					announceaccept_id = "special_event_runes_accept", announceclose_id = "special_event_close",
					announcedialog_id = "skillsDetail", announcedialog_context = "{\"skillName\":\"knightSlam\"}", eventTags = "", notificationGroup = "",
					feature_dialog_bonusid = "", statusMessageId = "", gate_mission = "", eventCurrency = "", faqtitle = "", faqdescription = "",
					toasterIcon = "", toasterType = ""
				});
				session.Send(update, "events=" + SpecialEvent + " (skillsDetail/knightSlam)");
			};
		}
	}
}
