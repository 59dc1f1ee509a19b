/*
 * Holds the client's copy of the special-event schedule the server sends. It tracks active events
 * by id and in server order, their currencies, their leaderboards and upcoming events, and
 * HandleSpecialEventScheduleUpdate rebuilds all of it at once. After each rebuild it refreshes hub
 * characters' speech bubbles, the debug panel and the store, dispatches "scheduleUpdate" and picks
 * up the guild leaderboard id. Lookups split comma-separated event or mission lists and query
 * RxMissionManager states to work out leaderboard scoring for a mission awaiting completion. The
 * bounty board actor is kept so that guild manager events can redraw its top-three standings
 * bubble.
 */
using engine.core;
using engine.social;
using game.events;
using game.messages.specialevents;
using game.messages.guild;
using game.messages.login;
using game.mission;
using game.network;
using engine.network;
using game.actor;
using game.ui3d.core;

using System;
using System.Collections.Generic;
using System.Linq;

using _root;
using flash.events;
using PlayScript;




using game.store;




using flash.utils;

using Array = _root.Array;
using Boolean = System.Boolean;
using Date = _root.Date;
using Error = _root.Error;
using Events = _root.Events;
using Function = _root.Function;
using Math = _root.Math;
using Namespace = _root.Namespace;
using Number = System.Double;
using Object = System.Object;
using QName = _root.QName;
using RegExp = _root.RegExp;
using String = System.String;
using XML = _root.XML;
using XMLList = _root.XMLList;


namespace game.specialevents{
	/// <summary>
	/// Dispatches "scheduleUpdate" and "participatedLeaderboardsUpdate", each only when a listener
	/// for it is registered.
	/// </summary>
	public class RxSpecialEventsManager : EventDispatcher {

		/// <summary>
		/// Mission state compared against RxMissionManager.GetStateForMission to find leaderboard
		/// missions in the state this constant names.
		/// </summary>
		private const int MISSION_STATE_WAITING_FOR_COMPLETION_NOTIFICATION = 3;

		/// <summary>
		/// Assigned in the constructor, so instance returns the most recently constructed manager
		/// and is null before any is built.
		/// </summary>
		private static RxSpecialEventsManager s_instance;
		public static RxSpecialEventsManager instance {
			get { return s_instance; }
		}

		/// <summary>
		/// Event id to RxSpecialEvent_EventScheduleData for active events; each schedule update
		/// replaces it with a new dictionary rather than clearing it.
		/// </summary>
		private Dictionary m_activeEventsData;
		/// <summary>
		/// Active event ids in the order the server message listed them; the tag, toaster and
		/// speech bubble lookups walk this list so the first listed match wins.
		/// </summary>
		private Array m_activeEventList;
		/// <summary>
		/// One entry per active event with a currency, so a currency shared by two events appears
		/// twice; callers only test membership.
		/// </summary>
		private Vector<string> m_activeEventCurrencies;
		private Vector<RxSpecialEvent_LeaderboardData> m_activeLeaderboardData;
		/// <summary>
		/// Dynamic object from currency name to the Vector of event ids using it; rebuilt on each
		/// schedule update and stays null until the first one.
		/// </summary>
		private object m_eventToCurrencyMap;
		/// <summary>
		/// Upcoming events by id, used as the fallback source by the tag value getters and searched
		/// by GetUpcomingEventDataForTag.
		/// </summary>
		private Dictionary m_upcomingEventsData;
		/// <summary>
		/// Replaced wholesale by HandleUpdateClientLeaderboardData and null until that message
		/// first arrives.
		/// </summary>
		private Vector<RxSpecialEvents_ClientLeaderboardData> m_participatingLeaderboards;
		/// <summary>
		/// Platform id of the first "guild" leaderboard; a schedule without one leaves the previous
		/// value in place. It gates both the top-guild request and the standings bubble.
		/// </summary>
		private string m_leaderboardId;
		/// <summary>
		/// The actor spawned as "hub_bountyBoardGuard_01", captured in ProcessCharacterAddition;
		/// null until that actor is processed.
		/// </summary>
		private RxActor m_leaderboardActor;
		
		
		/// <summary>
		/// Uses RxGuildManager.instance, so the guild manager must already exist when this runs.
		/// </summary>
		public RxSpecialEventsManager() {
			RxSpecialEventsManager.s_instance = this;
			
			m_activeEventsData = new Dictionary(false);
			m_activeEventList = new Array();
			m_activeEventCurrencies = new Vector<string> (0, false);
			m_upcomingEventsData = new Dictionary(false);
			this.m_activeLeaderboardData = new Vector<RxSpecialEvent_LeaderboardData> (0, false);
			
			this.m_leaderboardActor = null;
			
			// listen for guild leaderboard and guild info updates to refresh the leaderboard speech bubble
			engine.social.RxGuildManager.instance.addEventListener("leaderboardUpdate", new Action<Event>(this.UpdateGuildEventDisplay), false, 0, false);
			engine.social.RxGuildManager.instance.addEventListener("onGuildInfoResponse", new Action<Event>(this.UpdateGuildEventDisplay), false, 0, false);
		}
		/// <summary>
		/// The default argument lets it be called directly as well as serving as the guild manager
		/// event handler.
		/// </summary>
		protected virtual void UpdateGuildEventDisplay (Event e = null) {
			if (RxMain.InHub()) {
				// we only show guild event stuff if they player finished the first town quests
				if (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b"))
				{
					// When the launch parameter is absent the bubble is shown; it is suppressed
					// only when the parameter exists and reads false.
					if (!RxLaunchParameters.Exists("leaderboard_speech_bubble_enabled") || RxLaunchParameters.GetBoolean("leaderboard_speech_bubble_enabled")) {
						this.UpdateLeaderboardActorSpeechBubble();	
					}
				}
			}
		}
		/// <summary>
		/// Hides the current bubble first, so when the leaderboard has no records, or returns null,
		/// the actor is left with no bubble at all. Example: two records give rank 1 and rank 2
		/// names and scores, and the "_2" label gets those four values.
		/// </summary>
		private void UpdateLeaderboardActorSpeechBubble()
		{
			if (this.IsLeaderboardEventActive() && this.m_leaderboardActor != null && this.m_leaderboardId != null)
			{
				this.m_leaderboardActor.HideSpeechBubble(false);
				
				Vector<RxGuild_LeaderboardRecord> records = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				RxGuildData guild;
				string rank1GuildName = null;
				int rank1GuildScore = 0;
				string rank2GuildName = null;
				int rank2GuildScore = 0;
				string rank3GuildName = null;
				int rank3GuildScore = 0;
				
				if (records != null)
				{
					if (records.length > 0)
					{
						// request guild data
						guild = RxGuildData.Request(records[0].guild);
						rank1GuildName = guild.GetName();
						rank1GuildScore = records[0].score;
					}
					if (records.length > 1)
					{
						// request guild data
						guild = RxGuildData.Request(records[1].guild);
						rank2GuildName = guild.GetName();
						rank2GuildScore = records[1].score;
					}
					if (records.length > 2)
					{
						// request guild data
						guild = RxGuildData.Request(records[2].guild);
						rank3GuildName = guild.GetName();
						rank3GuildScore = records[2].score;
					}
					
					// These branches test the same length thresholds as the fills above, so each
					// label receives only rank slots that were filled.
					if (records.length > 2)
					{
						// 3 guilds ranked
						this.m_leaderboardActor.ShowSpeechBubble( 
							"label_guild_leaderboard_standings_3",
							new Array( rank1GuildName, rank1GuildScore, rank2GuildName, rank2GuildScore, rank3GuildName, rank3GuildScore ),
							400,
							true,
							false,
							null,
							null,
							true,
							true
						);							
					}
					else if (records.length > 1)
					{
						// two guilds ranked
						this.m_leaderboardActor.ShowSpeechBubble( 
							"label_guild_leaderboard_standings_2",
							new Array( rank1GuildName, rank1GuildScore, rank2GuildName, rank2GuildScore ),
							400,
							true,
							false,
							null,
							null,
							true,
							true
						);
					}
					else if (records.length > 0)
					{
						// one guild ranked
						this.m_leaderboardActor.ShowSpeechBubble( 
							"label_guild_leaderboard_standings_1",
							new Array( rank1GuildName, rank1GuildScore ),
							400,
							true,
							false,
							null,
							null,
							true,
							true
						);
					}
				}
			}
		}
		
		/// <summary>
		/// Resets every collection before refilling, so events dropped from the schedule vanish.
		/// The active list and currency vector are emptied in place, and references already handed
		/// out by GetActiveEvents or GetActiveCurrencies see that. The dictionaries and leaderboard
		/// vector are new objects instead.
		/// </summary>
		public virtual void HandleSpecialEventScheduleUpdate( RxSpecialEvents_EventScheduleUpdate msg ) {	
			// Removes every element from index 0, as uint.MaxValue exceeds any length.
			this.m_activeEventList.splice(0, uint.MaxValue);
			this.m_activeEventsData = new Dictionary(false);
			this.m_activeEventCurrencies.length = 0;
			m_eventToCurrencyMap = _root.Object_fn.Object();
			m_upcomingEventsData = new Dictionary(false);
			m_activeLeaderboardData = new Vector<RxSpecialEvent_LeaderboardData>(0, false);

			// An event with a null or empty currency is still recorded as active but adds nothing
			// to the currency collections.
			for (int iteratoractiveevents = 0; iteratoractiveevents < msg.events.length; iteratoractiveevents++) {
				RxSpecialEvent_EventScheduleData eventdata = msg.events[iteratoractiveevents];
				this.m_activeEventList.push(eventdata.eventId);
				this.m_activeEventsData[eventdata.eventId] = eventdata;
				if (eventdata.eventCurrency != null && eventdata.eventCurrency.Length > 0) {
					// The first time a currency appears, no Vector is stored under it, so a new
					// list is created and stored before the id is added.
					Vector<string> eventsForCurrency = ((dynamic)this.m_eventToCurrencyMap)[eventdata.eventCurrency] as Vector<string>;
					if (eventsForCurrency == null) {
						eventsForCurrency = new Vector<string>(0, false);
						((dynamic)this.m_eventToCurrencyMap)[eventdata.eventCurrency] = eventsForCurrency;
					}
					eventsForCurrency.push(eventdata.eventId);
					// Pushed once per event, so duplicates are kept.
					this.m_activeEventCurrencies.push(eventdata.eventCurrency);
				}

			}

			// add leaderboards from msg to m_activeLeaderboardData
			for (int iteratoractiveleaderboards = 0; iteratoractiveleaderboards < msg.leaderboards.length; iteratoractiveleaderboards++) {
				RxSpecialEvent_LeaderboardData leaderboard = msg.leaderboards[iteratoractiveleaderboards];

				m_activeLeaderboardData.push(leaderboard);
			}

			// Keyed by event id, so a repeated id keeps the last entry.
			for (int iteratorupcomingevents = 0; iteratorupcomingevents < msg.upcomingEvents.length; iteratorupcomingevents++) {
				RxSpecialEvent_EventScheduleData upcomingEvent = msg.upcomingEvents[iteratorupcomingevents];
				m_upcomingEventsData[upcomingEvent.eventId] = upcomingEvent;
			}
			// Runs before m_leaderboardId is refreshed below. The bounty board request in
			// ProcessCharacterAddition therefore uses the id from the previous update, and is
			// skipped on the first update.
			UpdateCharacterSurfacing();
			UpdateDebugInfo();
			// update store
			RxStore.instance.RetrieveStoreFromServer(false, false);
			if (this.hasEventListener("scheduleUpdate")) {
				this.dispatchEvent(new RxMissionEvent("scheduleUpdate"));
			}

			// Takes the first leaderboard of type "guild" in server order.
			RxSpecialEvent_LeaderboardData leaderboardData = this.GetLeaderboardDataForType("guild");
			if (leaderboardData != null) {
				m_leaderboardId = leaderboardData.platformLeaderboardId;
			}
		}

		public virtual void HandleUpdateClientLeaderboardData(RxSpecialEvents_UpdateClientLeaderboardData msg) {
			// Replaces the previous list outright; the dispatched event lets listeners re-read it
			// through GetParticipatingLeaderboards.
			this.m_participatingLeaderboards = msg.data;
			if (this.hasEventListener("participatedLeaderboardsUpdate")) {
				this.dispatchEvent(new RxMissionEvent("participatedLeaderboardsUpdate"));
			}
		}

		public virtual Vector<RxSpecialEvents_ClientLeaderboardData> GetParticipatingLeaderboards() {
			return m_participatingLeaderboards;
		}

		/// <summary>
		/// Exact string match against the active currencies.
		/// </summary>
		public virtual Boolean IsEventCurrency(string itemName) {
			return m_activeEventCurrencies.indexOf(itemName) != -1;
		}


		/// <summary>
		/// Returns the live list, which the next schedule update empties and refills in place.
		/// </summary>
		public virtual Array GetActiveEvents() {
			return this.m_activeEventList;
		}

		public virtual Vector<string> GetActiveCurrencies() {
			return m_activeEventCurrencies;
		}

		/// <summary>
		/// Returns one event per distinct platform leaderboard id. Example: active leaderboards for
		/// events A and B that share id "X" give only A's data. A leaderboard whose event is not
		/// active does not mark its id, so a later one with the same id can still be added.
		/// </summary>
		public virtual Vector<RxSpecialEvent_EventScheduleData> GetEventsWithActiveLeaderboards() {
			object processedLeaderboards = _root.Object_fn.Object();
			var validEvents = new Vector<RxSpecialEvent_EventScheduleData>(0, false);

			foreach (RxSpecialEvent_LeaderboardData leaderboard in m_activeLeaderboardData)
			{
				// check if leaderboard event is active to filter out never preview leaderbaords
				if (leaderboard.isLeaderboardEventActive != 0)
				{
					string id = leaderboard.platformLeaderboardId;
					
					// if this event hasn't have it's leaderboard processed yet, grab the event schedule data
					if (id != null && id != String.Empty && !Dynamic.hasOwnProperty(processedLeaderboards, id))
					{
						RxSpecialEvent_EventScheduleData leaderboardEventData = m_activeEventsData[leaderboard.eventId] as RxSpecialEvent_EventScheduleData;
						
						if (leaderboardEventData != null) {
							validEvents.push(leaderboardEventData);
							((dynamic)processedLeaderboards)[leaderboard.platformLeaderboardId] = true;
						}
					}
				}
			}

			return validEvents;
		}
		
		public virtual RxSpecialEvent_EventScheduleData GetEventData( string eventId ) {
			// Accepts a comma-separated list and returns the first id that is active. Example:
			// "a,b" with only b active returns b's data.
			Array ids = eventId.split(",");
			for (int i = 0; i < ids.length; i++) {
				if (m_activeEventsData[ ids[i] ] != null) {
					return m_activeEventsData[ ids[i] ] as RxSpecialEvent_EventScheduleData;
				}
			}
		
			return null;
		}
		
		public virtual RxSpecialEvent_LeaderboardData GetLeaderboardData( string eventId ) {
			// First leaderboard in server order whose eventId matches exactly.
			foreach (RxSpecialEvent_LeaderboardData data in m_activeLeaderboardData) {
				if (data.eventId == eventId) {
					return data;
				}
			}
			return null;
		}
		
		public virtual RxSpecialEvent_EventScheduleData GetLeaderboardEventData( string leaderboardType ) {
			// Skips leaderboards of the right type whose event is not active and returns the first
			// whose event is.
			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData) {
				if (leaderboardData.leaderboardType == leaderboardType && m_activeEventsData[ leaderboardData.eventId ] != null) {
					return m_activeEventsData[ leaderboardData.eventId ] as RxSpecialEvent_EventScheduleData;
				}
			}
			return null;
		}
		
		public virtual RxSpecialEvent_LeaderboardData GetLeaderboardDataForType( string leaderboardType ) {
			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData) {
				if (leaderboardData.leaderboardType == leaderboardType) {
					return leaderboardData;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks leaderboards in server order and returns the first one with any comma-separated
		/// mission in the pending state; leaderboards with null missions are skipped. The next
		/// three getters all build on this.
		/// </summary>
		public virtual RxSpecialEvent_LeaderboardData GetPendingCompletionLeaderboard() {
			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData) {
				if (leaderboardData.leaderboardMissions != null) {
					Array missionIds = leaderboardData.leaderboardMissions.split(",");
					for (int i = 0; i < missionIds.length; i++) {
						if (RxMissionManager.instance.GetStateForMission(missionIds[i] as String) == MISSION_STATE_WAITING_FOR_COMPLETION_NOTIFICATION) {
							return leaderboardData;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the other lookups this keeps the last match, and it requires
		/// isLeaderboardEventActive to be exactly 1, whereas IsLeaderboardEventActive accepts any
		/// nonzero value.
		/// </summary>
		public virtual RxSpecialEvent_LeaderboardData GetActiveLeaderboardOfType(String type) {
			RxSpecialEvent_LeaderboardData activeData = null;

			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData)
			{
				if (leaderboardData.isLeaderboardEventActive == 1 && leaderboardData.leaderboardType == type)
				{
					activeData = leaderboardData;
				}
			}

			return activeData;
		}

		public virtual Boolean IsLeaderboardMissionPendingCompletion() {
			return GetPendingCompletionLeaderboard() != null;
		}

		public virtual String GetMissionLeaderboardType() {
			RxSpecialEvent_LeaderboardData data = GetPendingCompletionLeaderboard();
			// Defaults to "event" when no leaderboard mission is pending.
			return data == null ? "event" : data.leaderboardType;
		}

		public virtual int GetBaseMissionLeaderboardScore() {
			RxSpecialEvent_LeaderboardData data = GetPendingCompletionLeaderboard();
			return data == null ? 0 : data.leaderboardBaseScore;
		}

		/// <summary>
		/// Finds the pending leaderboard's type, then returns the multiplier stat of the active
		/// leaderboard of that type; null if either step finds nothing.
		/// </summary>
		public virtual String GetLeaderboardEventScoreMultiplierStat() {
			String multiplierStat = null;

			RxSpecialEvent_LeaderboardData data = GetPendingCompletionLeaderboard();
			if (data != null)
			{
				RxSpecialEvent_LeaderboardData activeData = GetActiveLeaderboardOfType(data.leaderboardType);
				if (activeData != null)
				{
					multiplierStat = activeData.leaderboardScoreMultStat;
				}
			}

			return multiplierStat;
		}

		/// <summary>
		/// For each leaderboard, only the first mission in the pending state is checked, and the
		/// break leaves that leaderboard's mission loop. If its completed quests contain
		/// leaderboardBonusObjectives as a whole entry, the leaderboard's bonus score is taken.
		/// Bonuses overwrite rather than add: qualifying leaderboards worth 50 and 100, in that
		/// order, yield 100.
		/// </summary>
		public virtual int GetBonusLeaderboardScoreEarned() {
			int bonusEarned = 0;

			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData)
			{
				if (leaderboardData.leaderboardMissions != null) {
					Array missionIds = leaderboardData.leaderboardMissions.split(",");
					for (int i = 0; i < missionIds.length; i++) {
						if (RxMissionManager.instance.GetStateForMission(missionIds[i] as String) == MISSION_STATE_WAITING_FOR_COMPLETION_NOTIFICATION) {
							Vector<String> bonusObjsCompleted = RxMissionManager.instance.GetCompletedQuests(missionIds[i] as String);
							if (bonusObjsCompleted.indexOf(leaderboardData.leaderboardBonusObjectives) != -1)
							{
								bonusEarned = leaderboardData.leaderboardBonusScore;
							}
							break;
						}
					}
				}
			}

			return bonusEarned;
		}

		/// <summary>
		/// eventTags is a single string, so this is a substring test: tag "box" matches tags
		/// "box:5" and "lunchbox". The first active event in list order wins.
		/// </summary>
		public virtual RxSpecialEvent_EventScheduleData GetEventDataForTag( string eventValueTag ) {
			RxSpecialEvent_EventScheduleData foundEvent = null;

			for (int i = 0; i < m_activeEventList.length; i++) {
				String currentEventId = m_activeEventList[i] as String;
				RxSpecialEvent_EventScheduleData curr = m_activeEventsData[currentEventId] as RxSpecialEvent_EventScheduleData;
				if (curr != null && curr.eventTags.indexOf(eventValueTag) > -1) {
					foundEvent = curr;
					break;
				}
			}
			return foundEvent;
		}

		/// <summary>
		/// Keeps the upcoming event with the smallest startDate among those whose tags contain the
		/// value; on equal start dates the first one enumerated stays.
		/// </summary>
		public virtual RxSpecialEvent_EventScheduleData GetUpcomingEventDataForTag( string eventValueTag ) {
			RxSpecialEvent_EventScheduleData foundEvent = null;

			// find newest event with tag
			var upcomingEvents = Dictionary.GetValueEnumerator(m_upcomingEventsData);
			while (upcomingEvents.MoveNext())
			{
				RxSpecialEvent_EventScheduleData upcomingEvent = upcomingEvents.Current as RxSpecialEvent_EventScheduleData;
				if (upcomingEvent != null && upcomingEvent.eventTags.indexOf(eventValueTag) > -1 ) {
					if (foundEvent == null || foundEvent.startDate > upcomingEvent.startDate) {
						foundEvent = upcomingEvent;
					}
				}
			}
			return foundEvent;
		}

		/// <summary>
		/// Exact toasterType match, first active event in list order.
		/// </summary>
		public virtual RxSpecialEvent_EventScheduleData GetEventDataForToasterType( string toasterType ) {
			RxSpecialEvent_EventScheduleData foundEvent = null;
			
			for (int i = 0; i < m_activeEventList.length; i++) {
				String currentEventId = m_activeEventList[i] as String;
				RxSpecialEvent_EventScheduleData curr = m_activeEventsData[currentEventId] as RxSpecialEvent_EventScheduleData;
				if (curr != null && curr.toasterType == toasterType ) {
					foundEvent = curr;
					break;
				}
			}
			return foundEvent;
		}

		/// <summary>
		/// True when any leaderboard has a nonzero active flag, including ones that
		/// GetActiveLeaderboardOfType would skip for not being exactly 1.
		/// </summary>
		public virtual Boolean IsLeaderboardEventActive()
		{
			foreach (RxSpecialEvent_LeaderboardData leaderboardData in m_activeLeaderboardData)
			{
				if (leaderboardData.isLeaderboardEventActive != 0)
				{
					return true;
				}
			}

			return false;
		}

		public virtual Boolean IsEventActive ( String eventNameToCheck) {
			Boolean isActive = false;

			// "special_leaderboard" is not an event id; it is answered by leaderboard activity
			// instead.
			if (eventNameToCheck == "special_leaderboard")
			{
				return this.IsLeaderboardEventActive();
			}
			
			for (int i = 0; i < m_activeEventList.length; i++) {
				String currentEventId = m_activeEventList[i] as String;
				if (eventNameToCheck == currentEventId) {
					isActive = true;
					break;
				}
			}

			return isActive;
		}

		/// <summary>
		/// Looks up five hub actors by spawner name; ProcessCharacterAddition ignores null, so
		/// actors not currently spawned are skipped.
		/// </summary>
		private void UpdateCharacterSurfacing() {
			RxActor forgeActor = RxSimulation.GetRxActorWithSpawnerName("hub_forge");
			ProcessCharacterAddition(forgeActor);

			RxActor enchanterActor = RxSimulation.GetRxActorWithSpawnerName("hub_alchemist");
			ProcessCharacterAddition(enchanterActor);

			RxActor bountyActor = RxSimulation.GetRxActorWithSpawnerName("hub_bountyBoardGuard_01");
			ProcessCharacterAddition(bountyActor);

			RxActor dungeonMaster = RxSimulation.GetRxActorWithSpawnerName("hub_dungeonMaster");
			ProcessCharacterAddition(dungeonMaster);

			RxActor mapDude = RxSimulation.GetRxActorWithSpawnerName("hub_townguard");
			ProcessCharacterAddition(mapDude);
		}
		private void UpdateDebugInfo() {
			Rx3DDialogManager.instance.UpdateDebugPanelEventInfo();
		}

		/// <summary>
		/// Picks behaviour by spawner name; other names do nothing. Forge and alchemist match
		/// announcedialog_context, while dungeon master and town guard match announcedialog_id. The
		/// first visible match in list order shows the shared label with its
		/// feature_dialog_bonusid. Each bubble is hidden first, so an actor with no match ends up
		/// with none.
		/// </summary>
		public virtual void ProcessCharacterAddition( RxActor actor) {
			int index = 0;
			if(actor != null) {
				if (actor.GetSpawnerName() == "hub_forge") {
					actor.HideSpeechBubble(false);
					index = 0;
					for( ; index < m_activeEventList.length; index++) {
						RxSpecialEvent_EventScheduleData eventData = null;
						String currentEventId = m_activeEventList[index] as String;
						eventData = m_activeEventsData[currentEventId] as RxSpecialEvent_EventScheduleData;
						if (eventData.announcedialog_context == "forge" && IsEventVisible( currentEventId )) {
							actor.ShowSpeechBubble("label_forge_daily_event_description", new Array(eventData.feature_dialog_bonusid), 200,true,false,null,null,true, true);
							break;
						}
					}
				} else if (actor.GetSpawnerName() == "hub_alchemist") {
					actor.HideSpeechBubble(false);
					index = 0;
					for( ; index < m_activeEventList.length; index++) {
						RxSpecialEvent_EventScheduleData eventData2 = null;
						String currentEventId2 = m_activeEventList[index] as String;
						eventData2 = m_activeEventsData[currentEventId2] as RxSpecialEvent_EventScheduleData;
						if (eventData2.announcedialog_context == "enchanting" && IsEventVisible( currentEventId2 )) {
							actor.ShowSpeechBubble("label_forge_daily_event_description", new Array(eventData2.feature_dialog_bonusid), 200,true,false,null,null,true, true);
							break;
						}
					}
				} else if (actor.GetSpawnerName() == "hub_dungeonMaster") {
					actor.HideSpeechBubble(false);
					index = 0;
					for( ; index < m_activeEventList.length; index++) {
						RxSpecialEvent_EventScheduleData eventData3 = null;
						String currentEventId3 = m_activeEventList[index] as String;
						eventData3 = m_activeEventsData[currentEventId3] as RxSpecialEvent_EventScheduleData;
						if (eventData3.announcedialog_id == "dungeon" && IsEventVisible( currentEventId3 )) {
							actor.ShowSpeechBubble("label_forge_daily_event_description", new Array(eventData3.feature_dialog_bonusid), 200,true,false,null,null,true, true);
							break;
						}
					}
				} else if (actor.GetSpawnerName() == "hub_townguard") {
					actor.HideSpeechBubble(false);
					index = 0;
					for( ; index < m_activeEventList.length; index++) {
						RxSpecialEvent_EventScheduleData eventData4 = null;
						String currentEventId4 = m_activeEventList[index] as String;
						eventData4 = m_activeEventsData[currentEventId4] as RxSpecialEvent_EventScheduleData;
						if (eventData4.announcedialog_id == "map" && IsEventVisible( currentEventId4 )) {
							actor.ShowSpeechBubble("label_forge_daily_event_description", new Array(eventData4.feature_dialog_bonusid), 200,true,false,null,null,true, true);
							break;
						}
					}

				} else if (actor.GetSpawnerName() == "hub_bountyBoardGuard_01") {
					// Only stores the actor and requests the top guilds; the standings bubble is
					// drawn by UpdateLeaderboardActorSpeechBubble on the guild manager events
					// registered in the constructor.
					m_leaderboardActor = actor;
					if (m_leaderboardId != null)
					{
						engine.social.RxGuildLeaderboardManager.instance.RequestTopGuilds(0u, m_leaderboardId, true);
					}
				}
			}
		}

		/// <summary>
		/// Reads a "name:value" tag from the active event, or failing that from the upcoming one.
		/// Example: "bonus:1.5" gives 1.5; "bonus", "a:b:c", an empty tag or an unknown id give 0.
		/// </summary>
		public virtual Number GetEventTagValueNumber(string eventId) {
			Number value = 0;
			RxSpecialEvent_EventScheduleData data = m_activeEventsData[eventId] as RxSpecialEvent_EventScheduleData;
			if (data == null) {
				data = m_upcomingEventsData[eventId] as RxSpecialEvent_EventScheduleData;
			}
			
			
			string tagString = data == null ? null : data.eventTags;
			Array tags = !string.IsNullOrEmpty(tagString) ? tagString.split(":") : null;
			if (tags != null && tags.length == 2)
			{
				value = PlayScript.DynamicRuntime.PSConverter.ToNumber(tags[1]);
			}
			
			return value;
		}

		/// <summary>
		/// String form of the same lookup. Example: "bonus:gold" gives "gold". An empty tag string
		/// splits into one element, so it gives string.Empty, as does any part count other than
		/// two.
		/// </summary>
		public virtual String GetEventTagValueString(string eventId) {
			RxSpecialEvent_EventScheduleData data = m_activeEventsData[eventId] as RxSpecialEvent_EventScheduleData;
			if (data == null) {
				data = m_upcomingEventsData[eventId] as RxSpecialEvent_EventScheduleData;
			}

			String value = string.Empty;
			string tagString = data == null ? null : data.eventTags;
			
			Array tags = tagString != null ? tagString.split(":") : null;
			if (tags != null && tags.length == 2)
			{
				value = tags[1] as String;
			}
			
			return value;
		}
		
		
		/// <summary>
		/// Expects an id present in the active events, as every caller in ProcessCharacterAddition
		/// passes. Visible when there is no gate mission or the gate mission is completed.
		/// </summary>
		public virtual Boolean IsEventVisible( string eventId ) {
			RxSpecialEvent_EventScheduleData data = m_activeEventsData[ eventId ] as RxSpecialEvent_EventScheduleData;
			if (data.gate_mission == null || data.gate_mission == string.Empty || RxMissionManager.instance.IsMissionCompleted(data.gate_mission )) {
				return true;
			}
			return false;
		}

		public static Boolean IsEventRunning( RxSpecialEvent_EventScheduleData eventData ) {
			// Both ends are inclusive, and startDate and endDate must be in the same units as
			// RxDate.Now(true).
			Number timestamp = RxDate.Now(true);
			return timestamp >= eventData.startDate && timestamp <= eventData.endDate;
		}

		/// <summary>
		/// Only recurring events are changed: both the recurrence count and the interval must be
		/// positive. The suffix after the last underscore is then dropped. Example: "fest_a_2"
		/// gives "fest_a". A recurring id without an underscore logs an error and is returned
		/// whole.
		/// </summary>
		public static string GetBaseEventId( RxSpecialEvent_EventScheduleData eventData ) {
			string baseId = eventData.eventId;
			if (eventData.numberOfRecurrences > 0 && eventData.recurInterval > 0) {
				int lastUnderScoreIndex = eventData.eventId.lastIndexOf("_", int.MaxValue);

				if (lastUnderScoreIndex != -1) {
					baseId = eventData.eventId.slice(0, lastUnderScoreIndex);
				} else {
					RxLog.Error("invalid recurrent event id", _root.Object_fn.Object(new string[] { "eventId" }, new object[] { eventData.eventId }));
				}
			}
			return baseId;
		}
		public virtual string GetGuildScoreLeaderboardId () {
			// Same lookup the schedule update uses for m_leaderboardId, reached through the static
			// instance; null when no "guild" leaderboard exists.
			RxSpecialEvent_LeaderboardData leaderboardData = instance.GetLeaderboardDataForType("guild");
			if (leaderboardData != null) {
				return leaderboardData.platformLeaderboardId;
			}
			return null;
		}
		public virtual string GetGuildActivityLeaderboardId () {
			// Like the guild score id, but for the first leaderboard of type "guild_activity".
			RxSpecialEvent_LeaderboardData leaderboardData = this.GetLeaderboardDataForType("guild_activity");
			if (leaderboardData != null) {
				return leaderboardData.platformLeaderboardId;
			}
			return null;
		}
	}
}
