using System.Collections;
using System.Collections.Generic;
using PlayScript;

using PlayScript.DynamicRuntime;

using flash.display;
using flash.events;
using flash.geom;
using flash.ui;
using _root;
using engine.core;
using game.actor;
using game.asset;
using game.core;
using game.localization;
using game.messages.quest;
using game.messages.simulation;
using game.network;
using game.ui;
using game.ui.core;

namespace game.quest
{	
	public class RxQuestManager : Object
	{
		public RxQuestManager()
		{
			Reset();
		}

        public static void addEventListener(string type, System.Delegate listener)
        {
            // Listeners are held by weak reference, so a listener with no other reference can be
            // collected and stop receiving events.
            s_eventDispatcher.addEventListener(type, listener, false, 0, true);
        }

        public static void removeEventListener(string type, System.Delegate listener)
        {
            s_eventDispatcher.removeEventListener(type, listener, false);
        }

        protected static bool s_levelComplete = false;
        protected static bool s_levelFailed = false;

        protected static RxQuest_MapInitialized s_mapInitMessage = null;

        protected static RxSimulation_PlayerContinueDataMessage s_continueDataMessage = null;

		/// <summary>
		/// Maps each quest ID to the array of quests IDs that need to be completed
		/// before it.
		/// 
		/// This information comes from the quests.csv data.
		/// </summary>
        private static object s_preReqInfo = Object_fn.Object();
		
        protected static int s_queuedInitGameDataRequests = 0;
        protected static object s_questStates = Object_fn.Object();
        protected static Vector<string> s_activeQuests = new Vector<string>(0u, false);

        /// <summary>
        /// When an actor spawns, it can be linked to quests. This is how we
        /// display information about the spawn bar (e.g. heath, name, etc). The
        /// mapping is keyed by spawner name (e.g. 'spawner_cultist') and each value is an
        /// array of related quest ids.
        /// </summary>
        protected static object s_spawnerToQuestIdMap = Object_fn.Object();

        /// <summary>
        /// For each quest that requires the user to interact with an NPC, track
        /// which ones are triggered (so that they "complete" automatically). We
        /// key this mapping with RxActor -> Vector<questId>
        /// </summary>
        protected static flash.utils.Dictionary s_npcInteractTracker = new flash.utils.Dictionary(false);
        private static flash.events.EventDispatcher s_eventDispatcher = new flash.events.EventDispatcher();

        // Dynamic index accessors for the untyped lookup tables above.
        private static readonly PSGetIndex s_preReqsMetSite = new PSGetIndex();
        private static readonly PSGetIndex s_preReqsForQuestSite = new PSGetIndex();
        private static readonly PSGetIndex s_questsWithPreReqSite = new PSGetIndex();
        private static readonly PSSetIndex s_preReqInfoSetSite = new PSSetIndex();
        private static readonly PSGetIndex s_questStateSite = new PSGetIndex();
        private static readonly PSGetIndex s_questCompletedSite = new PSGetIndex();
        private static readonly PSGetIndex s_questFailedSite = new PSGetIndex();
        private static readonly PSGetIndex s_questInProgressSite = new PSGetIndex();
        private static readonly PSGetIndex s_questProgressSite = new PSGetIndex();
        private static readonly PSGetIndex s_spawnerQuestsSite = new PSGetIndex();
        private static readonly PSGetIndex s_entityQuestsSite = new PSGetIndex();
        private static readonly PSGetIndex s_oldStateSite = new PSGetIndex();
        private static readonly PSGetIndex s_currentStateSite = new PSGetIndex();
        private static readonly PSSetIndex s_questStateSetSite = new PSSetIndex();
        private static readonly PSSetIndex s_targetBucketSetSite = new PSSetIndex();
        private static readonly PSGetIndex s_targetBucketGetSite = new PSGetIndex();
        private static readonly PSSetIndex s_targetNameSetSite = new PSSetIndex();
        private static readonly PSGetIndex s_debugCompleteSite = new PSGetIndex();
        private static readonly PSGetIndex s_debugStatusSite = new PSGetIndex();

        /// <summary>
        /// Called once at boot
        /// </summary>
        public static void Reset()
        {
            // Every table is replaced rather than cleared. s_continueDataMessage is kept, and so
            // are the listeners.
            s_preReqInfo = Object_fn.Object();
            s_questStates = Object_fn.Object();
            s_spawnerToQuestIdMap = Object_fn.Object();
            s_levelComplete = false;
            s_levelFailed = false;
            s_activeQuests.length = 0;
            s_queuedInitGameDataRequests = 0;
            s_mapInitMessage = null;
            s_npcInteractTracker = new flash.utils.Dictionary(false);
        }

		public static string GetQuestType(string questId)
		{
			if (RxGlobalAssets.s_questCSV.RowExists(questId))
			{
				return RxGlobalAssets.s_questCSV.GetMappedString("type", questId);
			}
			
			return null;
		}
		
		public static string GetQuestEvent(string questId)
		{
			if (RxGlobalAssets.s_questCSV.RowExists(questId))
			{
				return RxGlobalAssets.s_questCSV.GetMappedString("events", questId);
			}
			
			return null;
		}

        public static Vector<string> GetActiveQuests()
        {
            // A copy is returned, so callers can't change the active list.
            return s_activeQuests.concat();
        }

        /// <summary>
        /// Returns a main deathLimitHero+ quest Id that is active. Typically, there should
        /// be just one death limit quest that is active. Additional deathLimit quests that
        /// are added on top of the active one do not track progress anymore.
        /// 
        /// If there is no active deathLimit quest, returns null
        /// </summary>
        /// <returns>The active death limit quest identifier, null if none active</returns>
        public static string GetActiveMaxDeathQuestId()
        {
            foreach (string questId in s_activeQuests)
            {
                // The quest must be an event quest whose events include "playerDeath" and that is
                // marked required. The first match in active order wins.
                if (GetQuestType(questId) == "event" && GetQuestEvent(questId) != null
                    && GetQuestEvent(questId).IndexOf("playerDeath") != -1
                    && IsQuestRequired(questId))
                {
                    return questId;
                }
            }

            return null;
        }

		public static bool AreQuestPreReqsMet(string questId)
		{
			// This version assumes each quest has a sub-array of quests that need to be completed 
			// to unlock.
			
			if (PlayScript.Dynamic.hasOwnProperty(s_preReqInfo, questId))
			{
                // The prerequisites are split strings from the preReqQuests column. A prerequisite
                // with no state yet counts as not completed. A quest with no entry has no
                // prerequisites and returns true.
                Array prereqs = s_preReqsMetSite.GetIndexToReference<Array>(s_preReqInfo, questId);
                foreach (var prereq in prereqs)
				{
					string prereqName = prereq as string;

                    if (!IsQuestCompleted(prereqName))
                    {
                        return false;
                    }
                }
			}
			
			return true;
		}

        public static Array GetPreReqsForQuest(string questId)
        {
            if (PlayScript.Dynamic.hasOwnProperty(s_preReqInfo, questId))
            {
                return s_preReqsForQuestSite.GetIndexToReference<Array>(s_preReqInfo, questId);
            }

            return null;
        }

        public static Vector<string> GetQuestsWithPreReq(string preReqQuestId)
        {
            Vector<string> ret = null;
            // This is a linear scan over every quest that has prerequisites. It returns null, not
            // an empty vector, when nothing matches.
            IEnumerator ids = PlayScript.Dynamic.GetKeyEnumerator(s_preReqInfo);
            while (ids.MoveNext())
            {
                string id = PlayScript.DynamicRuntime.PSConverter.ToString(ids.Current);
                Array prereqs = s_questsWithPreReqSite.GetIndexToReference<Array>(s_preReqInfo, id);
                if (prereqs.indexOf(preReqQuestId, 0) != -1)
                {
                    if (ret == null)
                    {
                        ret = new Vector<string>(0u, false);
                    }
                    ret.push(id);
                }
            }
            return ret;
        }

        public static int GetQuestState(string questId)
        {
            RxQuest_QuestStateChanged questState = s_questStateSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
            if (questState != null)
            {
                return (int)questState.state;
            }
            // With no stored state, 0 is returned. Callers cannot tell this apart from a state
            // whose numeric value is 0.
            return 0;
        }

        /// <summary>
        /// Returns true if the quest was marked as required in the CSV data.
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest was marked as required in the CSV data, false if not or the quest doesn't exist.</returns>
		public static bool IsQuestRequired(string questId)
		{
            if (!RxGlobalAssets.s_questCSV.RowExists(questId))
			{
                return false;
			}

            Array categories = RxGlobalAssets.s_questCSV.GetMappedStringArray("category", questId);
            return (categories != null && categories.indexOf("required", 0) >= 0);
		}

        /// <summary>
        /// Returns true if the quest was marked as bonus in the CSV data.
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest was marked as bonus in the CSV data, false if not or the quest doesn't exist.</returns>
        public static bool IsQuestBonus(string questId)
        {
            if (!RxGlobalAssets.s_questCSV.RowExists(questId))
            {
                return false;
            }

            Array categories = RxGlobalAssets.s_questCSV.GetMappedStringArray("category", questId);
            return (categories != null && categories.indexOf("bonus", 0) >= 0);
        }

        /// <summary>
        /// Returns true if the quest was marked as hidden in the CSV data.
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest was marked as hidden in the CSV data, false if not or the quest doesn't exist.</returns>
        public static bool IsQuestHidden(string questId)
        {
            if (!RxGlobalAssets.s_questCSV.RowExists(questId))
            {
                return false;
            }

            Array categories = RxGlobalAssets.s_questCSV.GetMappedStringArray("category", questId);
            return (categories != null && categories.indexOf("hidden", 0) >= 0);
        }

        /// <summary>
        /// Returns true if the quest was marked as completed.
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest was marked as completed, false if not or the quest doesn't exist.</returns>
        public static bool IsQuestCompleted(string questId)
        {
            RxQuest_QuestStateChanged questState = s_questCompletedSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
            return (questState != null && questState.state == RxQuest_QuestState.COMPLETED);
        }

        /// <summary>
        /// Returns true if the quest is a 'failure' type quest (counts down
        /// instead of up).
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest is a 'failure' count type in data, false if not.</returns>
        public static bool IsQuestFailureType(string questId)
        {
            return RxGlobalAssets.s_questCSV.RowExists(questId) && (RxGlobalAssets.s_questCSV.GetMappedString("counterType", questId) == "failure");
        }

        /// <summary>
        /// Returns true if the quest has failed.
        /// </summary>
        /// <param name="questId">The specified quest</param>
        /// <returns>True if the quest has failed, false otherwise.</returns>
        public static bool IsQuestFailed(string questId)
        {
            RxQuest_QuestStateChanged questState = s_questFailedSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
            return (questState != null && questState.state == RxQuest_QuestState.FAILED);
        }

		public static bool IsQuestInProgress(string questId)
		{
			// 0 == hidden, 1 == in progress, 2 == complete
			RxQuest_QuestStateChanged questState = s_questInProgressSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);

            return (questState != null && questState.state == RxQuest_QuestState.IN_PROGRESS);
		}
		
		/// <summary>
		/// Gets the amount currently completed for this quest.
		/// </summary>
		/// <returns>How much of the required task of the specified quest has been completed.</returns>
		/// <param name="questId">The specified quest</param>
		public static int GetQuestProgress(string questId)
		{
            if (PlayScript.Dynamic.hasOwnProperty(s_questStates, questId))
            {
                RxQuest_QuestStateChanged questState = s_questProgressSite.GetIndexToUntyped(s_questStates, questId) as RxQuest_QuestStateChanged;
				if (questState != null)
				{
					return questState.taskProgess;
                }
			}

            // -1 means no state message has been stored for this quest. 0 is real progress.
            return -1;
		}       

		/// <summary>
		/// Gets the amount required until completion for this quest. 
		/// </summary>
		/// <returns>How much of the task of the specified quest needs to be completed until complete.</returns>
		/// <param name="questId">The specified quest</param>
		public static int GetQuestRequiredProgress(string questId)
		{
			// The default is 1 when the quantity is missing, so a quest with no quantity needs one
			// unit of progress.
			return RxGlobalAssets.s_questCSV.GetMappedInt("quantity", questId, 1);
		}
		
		/// <summary>
		/// Gets the descriptionId for the quest that can be used with the
		/// <see cref="RxLocalizationManager"/> to get the localized description.
		/// </summary>
		/// <returns>The descriptionId for the specified quest.</returns>
		/// <param name="questId">The specified quest Id.</param>
		public static string GetQuestDescriptionId(string questId)
		{
			return RxGlobalAssets.s_questCSV.GetMappedString("descriptionTextId", questId);
		}

        /// <summary>
        /// Gets the 'classified' reward list. There are two columns, 'rewardItems'
        /// and classNameRewardItems. The entry of this vector determines
        /// which one to choose.
        /// </summary>
        /// <returns>The reward items column CSV, depending on the class identifier of
        /// the local player</returns>
        /// <param name="questId">The quest id</param>
        public static string GetQuestPreviewReward(string questId)
        {
            string rewardItems = RxGlobalAssets.s_questCSV.GetMappedString("rewardItems", questId);

            RxHero player = RxHero.FindPlayer();
            if (player != null)
            {
                // A class-specific column, for example "<classId>RewardItems", replaces the
                // generic rewardItems only when it is non-empty. Otherwise the generic list is
                // kept.
                string classId = RxPlayerClassUtils.GetIdentifierForPlayerClass(player.GetPlayerClass());
                if (!string.IsNullOrEmpty(classId))
                {
                    // This reward list is playerClass specific, see if any preview items
                    // exist for this class
                    string potentialColumnName = classId + "RewardItems";
                    string classifiedRewardItems = RxGlobalAssets.s_questCSV.GetMappedString(potentialColumnName, questId);
                    // An empty cell counts the same as a missing one, so the generic rewards are
                    // used.
                    if (classifiedRewardItems != null && classifiedRewardItems != string.Empty)
                    {
                        rewardItems = classifiedRewardItems;
                    }
                }
            }

            return rewardItems;
        }

        /// <summary>
        /// Returns true if this quests vfx are disabled.  The CSV column in the quest csv that this
        /// is based on is 'disableQuestVfx'.  Bool will be true if the value is nonzero.
        /// </summary>
        /// <param name="questId">The quest id</param>
        public static bool IsVFXDisabledForQuest(string questId)
        {
            return RxGlobalAssets.s_questCSV.GetMappedInt("disableQuestVfx", questId, 0) != 0;
        }

        /// <summary>
        /// Returns the name of the dialog sequence associated to the quest with the specified quest id.
        /// </summary>
        /// <remarks>
        /// The quest spreadsheet can have a column named 'startDialogSequence' that contains the name of a dialog sequence.
        /// If the column doesn't exist, or the value in the column is empty, then this returns null.
        /// </remarks>
        /// <param name="questId">The quest id.</param>
        /// <returns>The name of the dialog sequence associated to the quest with the specified quest id, null if the data doesn't exist or the value is empty.</returns>
        public static string GetQuestStartDialogSequence(string questId)
        {
            string startDialogSequence = RxGlobalAssets.s_questCSV.GetMappedString("startDialogSequence", questId);
            if (startDialogSequence != null && startDialogSequence.Length > 0)
            {
                RxLog.Info(questId + " has the following startDialogSequence: " + startDialogSequence);
                return startDialogSequence;
            }
            return null;
        }
        
        /// <summary>
        /// Called by the UI when a dialog associated to a quest is closed.
        /// </summary>
        /// <param name="questId">The related quest that is being completed (e.g. "return_to_uncle_milo") </param>
        public static void HandleConversationDialogClose(string questId)
        {
            SendTalkTaskCompleteMessage(questId);
        }

        /// <summary>
        /// Called via <see cref="RxUI"/> when a task (related to talking to an NPC)
        /// is completed e.g. talking to an angel after killing 50 vipers.
        /// </summary>
        /// <param name="questId">The related quest that is being completed (e.g. "return_to_uncle_milo") </param>
        private static void SendTalkTaskCompleteMessage(string questId)
        {
            RxQuest_TalkTaskCompletedMessage message = new RxQuest_TalkTaskCompletedMessage();
            message.questId = questId;

            RxTransactionServer.instance.SendMessage(message);
        }

        /// <summary>
        /// Called when a quest state changes (e.g. progress). This will handle cases
        /// where the quest csv hasn't loaded yet, as it needs to load the data
        /// from the server for the spawner to quest mapping, etc. 
        /// </summary>
        /// <param name="msg">The quest state message from the server</param>
        public static void OnQuestStateChanged(RxQuest_QuestStateChanged msg)
        {
            string questId = msg.questId;
            if (RxGlobalAssets.s_questCSV.RowExists(questId))
            {
                if(questId.IndexOf("deathLimit") != -1)
                {
                    RxLog.Info("quest manager quest state changed '" + questId + "'  row exists");
                }
                HandleQuestStateChangeMessage(msg);
            }
            else
            {
                if(questId.IndexOf("deathLimit") != -1)
                {
                    RxLog.Info("quest manager quest state changed '" + questId + "'  row does not exist");
                }
                string nameSpace = "quest";
                string name = questId;
                // The row isn't loaded yet, so the message is handed to the server data request
                // and handled later by OnQuestRowDataLoaded. Until then the state is not stored,
                // so queries for this quest still report no state.
                RxServerHostedTabularGameData.Request(nameSpace, name, new System.Action<string, string, RxQuest_QuestStateChanged>(OnQuestRowDataLoaded), Array_fn.Array((object)new RxQuest_QuestStateChanged[] { msg })); 
            }
        }

        /// <summary>
        /// Called when the core simulation thread notifies us that an actor
        /// has spawned.
        /// </summary>
        /// <param name="actor">The actor that was spawned ('actor' added notification).</param>
        /// <param name="triggeredQuests">The quests the actor has already triggered.</param>
        public static void OnActorCreated(RxActorState actor, Vector<string> triggeredQuests)
        {
            if (IsActorLinkedToAQuest(actor))
            {
                NotifyActorLinkedQuestsUpdated(actor);
            }

            if (triggeredQuests != null && triggeredQuests.length > 0)
            {
                // This replaces any triggered-quest list already tracked for this actor rather
                // than merging into it.
                s_npcInteractTracker[actor] = triggeredQuests;
            }
        }

        /// <summary>
        /// </summary>
        /// <returns><c>true</c>, if the level is complete, <c>false</c> otherwise.</returns>
		public static bool IsLevelComplete()
		{
			return s_levelComplete;
        }

        /// <summary>
        /// </summary>
        /// <returns><c>true</c>, if the level has failed, <c>false</c> otherwise.</returns>
        public static bool IsLevelFailed()
        {
            return s_levelFailed;
        }

        /// <summary>
        /// </summary>
        /// <returns>The latest continue data, or null if none was received.</returns>
        public static RxSimulation_PlayerContinueDataMessage GetContinueData()
        {
            return s_continueDataMessage;
        }

        /// <summary>
        /// Called when a message arrives from the server telling the client that
        /// the level is complete (e.g. region complete quest).
        /// </summary>
        /// <param name="msg">The message from the server</param>
        public static void OnLevelComplete(RxQuest_LevelComplete msg)
        {
            RxQuestEvent e = null;

            // A status that is neither FAILED nor SUCCESS leaves every flag unchanged and notifies
            // no one.
            if (msg.status == RxQuest_LevelComplete.STATUS_FAILED)
            {
                s_levelFailed = true;

                RxUI.OnLevelComplete(msg.failedQuest);

                // Dispatch the level failed event
                if(s_eventDispatcher.hasEventListener("levelFailed"))
                {
                    e = new RxQuestEvent("levelFailed");
                    s_eventDispatcher.dispatchEvent(e);
                }
            }
            else if(msg.status == RxQuest_LevelComplete.STATUS_SUCCESS)
            {
                s_levelComplete = true;

                RxUI.OnLevelComplete(null);

                // Dispatch the level completed event
                if(s_eventDispatcher.hasEventListener("levelComplete"))
                {
                    e = new RxQuestEvent("levelComplete");
                    s_eventDispatcher.dispatchEvent(e);
                }
            }
        }

        /// <summary>
        /// Called when a message arrives from the server telling the client that
        /// the level was continued due to player unlocking the continue quest item 
        /// </summary>
        /// <param name="msg">The message from the server</param>
        public static void OnLevelContinue(RxQuest_LevelContinue msg)
        {
            // Both flags are cleared before the UI and listeners run, so they see the level as
            // ongoing.
            s_levelComplete = false;
            s_levelFailed = false;

            RxUI.OnLevelContinue(msg);
            

            // Dispatch the level continued event
            if (s_eventDispatcher.hasEventListener("levelContinued"))
            {
                RxQuestEvent e = new RxQuestEvent("levelContinued");
                e.levelContinueData = msg;
                s_eventDispatcher.dispatchEvent(e);
            }
        }

        /// <summary>
        /// Receive continue data for this player. Replaces any previous continue data with the latest message.
        /// </summary>
        /// <param name="msg">The continue data from the server</param>
        public static void OnPlayerContinueData(RxSimulation_PlayerContinueDataMessage msg)
        {
            s_continueDataMessage = msg;
            RxUI.OnPlayerContinueData(msg);
        }

        /// <summary>
        /// Check to see if an npc interaction quest was completed. If it was,
        /// return true.
        /// </summary>
        public static bool HasActorTriggeredQuest(RxActor actor, string questId)
        {
            Vector<string> triggeredQuests = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(s_npcInteractTracker[actor]) as Vector<string>;
            return (triggeredQuests != null && triggeredQuests.indexOf(questId) != -1);
        }

        public static void OnMapInitialized(RxQuest_MapInitialized msg)
        {
            s_mapInitMessage = msg;
            // The counter is set to the number of quest ids requested. Each load callback lowers
            // it, and 0 means all have arrived.
            s_queuedInitGameDataRequests = (int)s_mapInitMessage.relatedQuestIds.length; 

            RxLog.Info("RxQuestManager: Received map init message. " + s_mapInitMessage.relatedQuestIds.join(",") );

            foreach (var id in s_mapInitMessage.relatedQuestIds)
            {
                string nameSpace = "quest";
                string name = id;
                RxServerHostedTabularGameData.Request(nameSpace, name, new System.Action<string, string>(OnInitialQuestLoaded), null); 
            }            
        }
		/**
		 * Called when the first batch of quests we care about (from the map init message)
		 * have loaded. 
		 * 
		 * @param Namespace The provided namespace for the query (i.e. 'quest')
		 * @param Row The provided row for the query (i.e. the quest Id)
		 */
        private static void OnInitialQuestLoaded(string nameSpace, string name)
        {
            // A callback arriving after Reset, which zeroes the counter, drives it below zero, so
            // the "all loaded" log never fires.
            s_queuedInitGameDataRequests--;

            // Map prereq quests for quick lookup
            ParseQuestPrereqs(name);

            // All loaded, send map loaded message
            if (s_queuedInitGameDataRequests == 0)
            {
                RxLog.Info("RxQuestManager: Initial quests loaded.");
            }
        }
		
		/**
		 * Parses the prereqs for the quest.
		 */
        private static void ParseQuestPrereqs(string questId)
        {
            // Parse prereqs
            string prereqs = RxGlobalAssets.s_questCSV.GetMappedString("preReqQuests", questId);
            if (prereqs != null && prereqs.Length > 0)
            {
                // An id listed in preReqQuests is stored exactly as split, including any
                // surrounding spaces. Such an id only matches a quest with the same spaces.
                Array prereqData = _root.String.split(prereqs, ",", int.MaxValue);
                if (prereqData.length > 0)
                {
                    // Prerequisites are recorded only here, for the quests named in the map init
                    // message. Quests loaded later through OnQuestStateChanged have no entry, so
                    // their prerequisites count as met.
                    s_preReqInfoSetSite.SetIndexToReference<Array>(s_preReqInfo, questId, prereqData);
                }
            }
            
            RxLog.Info("RxQuestManager: Loading prereq for " + questId);
        }
		
		/**
		 * Received when the server notifies us that a particular actor triggered a particular
		 * quest.
		 * 
		 * @param msg The message
		 */
		public static void OnActorTriggeredQuest(RxSimulation_ActorTriggeredQuest msg)
		{
            RxActor actor = RxSimulation.GetRxActorForActorId( msg.actorId );
			if (actor != null)
			{
				// The dictionary is keyed by the actor, so the existing vector is looked up by the
				// actor itself and a fresh one is created only when none is tracked yet.
				if ((PlayScript.DynamicRuntime.PSConverter.UntypedToObject(s_npcInteractTracker[actor]) as Vector<string>) == null)
				{
					s_npcInteractTracker[actor] = new Vector<string>(0u, false); 
				}
				Vector<string> triggeredQuests = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(s_npcInteractTracker[actor]) as Vector<string>;
				triggeredQuests.push(msg.questId);
							
				actor.OnActorTriggeredQuest();
			}
		}
		
		/**
		 * Determines if the actor is linked to any quest based on spawner name. 
		 * 
		 * @param actor The actor.
		 * @return True if the linked to a quest, false otherwise
		 */
        private static bool IsActorLinkedToAQuest(RxActorState actor)
        {
            return PlayScript.Dynamic.hasOwnProperty(s_spawnerToQuestIdMap, actor.GetSpawnerName()) || PlayScript.Dynamic.hasOwnProperty(s_spawnerToQuestIdMap, actor.GetEntityId());
        }
		
		/**
		 * Creates the linked quest list based on presence of actor's
		 * spawn name and quest name.
		 *  
		 * @param actor The actor.
		 */
        private static void NotifyActorLinkedQuestsUpdated(RxActorState actor)
        {
            Vector<string> linkedQuests = null;
            string spawnerName = actor.GetSpawnerName();
            string entityId = actor.GetEntityId();

            if (PlayScript.Dynamic.hasOwnProperty(s_spawnerToQuestIdMap, spawnerName))
            {
                // A copy is taken so that adding entity-linked quests below doesn't change the
                // shared spawner bucket.
                linkedQuests = (s_spawnerQuestsSite.GetIndexToUntyped(s_spawnerToQuestIdMap, spawnerName) as Vector<string>).concat();
            }
            
            if (PlayScript.Dynamic.hasOwnProperty(s_spawnerToQuestIdMap, entityId))
            {
                // Spawner and entity ids share one map, so a spawner name equal to an entity id
                // merges both lists.
                Vector<string> questsForEntityId = s_entityQuestsSite.GetIndexToReference<Vector<string>>(s_spawnerToQuestIdMap, entityId);
                if (linkedQuests == null)
                {
                    linkedQuests = questsForEntityId.concat();
                }
                else
                {
                    // add the quest if it doesn't already exist in the linkedQuests array.
                    foreach (string questId in questsForEntityId)
                    {
                        // Duplicates are skipped, so a quest linked by both spawner and entity
                        // appears once.
                        if (linkedQuests.indexOf(questId) == -1)
                        {
                            linkedQuests.push(questId);
                        }
                    }  
                }
            }
            
            actor.LinkedQuestsChanged(linkedQuests);
        }
		
		/**
		 * Forwards the message to <see cref="HandleQuestStateChangeMessage"/>.
		 * 
		 *  @param Namespace This is the primary index of Game Data, View, Quest, User, and Unit.
		 *  @param Row Each row queried for.
		 *  @param msg If we queried for a row that doesn't exist yet, we remember the message and
		 *             queue it to be handled when the row has been loaded. 
		 */
        private static void OnQuestRowDataLoaded(string nameSpace, string row, RxQuest_QuestStateChanged msg)
        {
            HandleQuestStateChangeMessage(msg);
        }
		
        /**
		 * Called when a quest changes (e.g. progress or completion), this will 
         * handle the case where the quest csv hasn't loaded.
		 *  
		 * @param msg The loaded message from the server
		 */
        private static void HandleQuestStateChangeMessage(RxQuest_QuestStateChanged msg)
        {
            string questId = msg.questId;

            // Read the previous state before it is overwritten below. Both change flags and the
            // event's oldState depend on this order.
            RxQuest_QuestStateChanged oldState = s_oldStateSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
            // With no previous state, both flags are true, so the first message always counts as a
            // state change and a progress change.
            bool isStateChanged = (oldState == null || oldState.state != msg.state);
            bool isProgressChanged = (oldState == null || oldState.taskProgess != msg.taskProgess);

            // see if we need to handle the related spawner data for quests 
            // linked to spawners. 
            if (!PlayScript.Dynamic.hasOwnProperty(s_questStates, questId) || PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(s_currentStateSite.GetIndexToUntyped(s_questStates, questId)))
            {
                // First time getting a message from quests that are involved in the spawners
                // parse the spawners out.
                // This is used for displaying health, name, spawnbar, etc in
                // the client for special spawns (e.g. Azime on world 1)

                ParseQuestSpawnerData(questId);
            }

            // The active list only changes on a state transition. A repeated IN_PROGRESS message
            // with new progress does not push the id twice.
            if (isStateChanged)
            {
				if (msg.state == RxQuest_QuestState.IN_PROGRESS)
				{
					// Add the state for this quest to the 'active' quests list
					s_activeQuests.push(questId);
				}
				else 
				{
					// Remove the state for this quest from the active quests list
					int index = s_activeQuests.indexOf(questId);
					if (index != -1)
					{
						s_activeQuests.splice(index, 1);	
					}
				}
            }

            // The message object itself is stored as the quest's state, so later queries read its
            // state and taskProgess fields.
            s_questStateSetSite.SetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId, msg);

            // Dispatch message, to whom it may concern
            RxMessage_QuestUpdated message = new RxMessage_QuestUpdated(questId, isStateChanged, isProgressChanged);
            RxEntity.BroadcastMessage( message );

            // Dispatch event
            if (s_eventDispatcher.hasEventListener("questStateChanged"))
            {
                RxQuestEvent e = new RxQuestEvent("questStateChanged");
                e.questId = questId;
                // A quest seen for the first time reports HIDDEN as its old state.
                e.oldState = oldState != null ? oldState.state : RxQuest_QuestState.HIDDEN;
                e.newState = msg.state;
                e.taskProgressChanged = isProgressChanged;
                s_eventDispatcher.dispatchEvent(e);
            }
        }
		
		/**
		 * Called by when a quest message arrives whose state we haven't seen
		 * before; and parses the 'spawnerTargets' and 'entityTargets' columns
		 * of the questId.
		 * 
		 * @param The quest Id.
		 */
        private static void ParseQuestSpawnerData(string questId)
        {
            // These start empty, so when the row is missing no actors match and nothing is
            // notified.
            object spawnerTargets = Object_fn.Object();
            object entityIdTargets = Object_fn.Object();

            if (RxGlobalAssets.s_questCSV.RowExists(questId))
            {
				spawnerTargets = ParseQuestCSVColumnForQuestTargets(questId, "spawnerTargets", s_spawnerToQuestIdMap);
				entityIdTargets = ParseQuestCSVColumnForQuestTargets(questId, "entityTargets", s_spawnerToQuestIdMap);
				
				// A quest state arrived for a quest that targets either an existing entityId or spawner 
				// that has already spawned. This is expected mostly for explore quests
				// e.g. l3_q0007_ruin_survey
				Vector<RxEntity> players = RxEntity.FindByType( EntityTypeId.PLAYER );
				// Actors that already exist never pass through OnActorCreated again, so they are
				// relinked here when the quest first becomes known.
				foreach (RxActorState player in players)
				{
					if (PlayScript.Dynamic.hasOwnProperty(spawnerTargets, player.m_spawnerName) ||
						PlayScript.Dynamic.hasOwnProperty(entityIdTargets, player.GetEntityId())) {
						NotifyActorLinkedQuestsUpdated(player);
					}
				}
				
				Vector<RxEntity> npcs = RxEntity.FindByType( EntityTypeId.ACTOR );
				foreach (RxActorState npc in npcs)
				{
					if (PlayScript.Dynamic.hasOwnProperty(spawnerTargets, npc.m_spawnerName) ||
						PlayScript.Dynamic.hasOwnProperty(entityIdTargets, npc.GetEntityId())) {
						NotifyActorLinkedQuestsUpdated(npc);
					}
				}
            }
            else
            {
				RxLog.Error("ParseQuestSpawnerData called before the quest row has loaded.", Object_fn.Object(new string[] { "questId" }, new object[] { questId }));
            }
        }
		
		/**
		 * Parses a CSV column for quest data.
		 * 
		 * @param questId The related quest Id
		 * @param columnName The column name to parse
		 * @param map The map to dump the data to
		 */
		private static object ParseQuestCSVColumnForQuestTargets(string questId, string columnName, object map)
		{
			
			Vector<string> questsForSpawner;
			object spawnerNames = Object_fn.Object();
			
			if(RxGlobalAssets.s_questCSV.RowExists(questId))
			{
				string spawnersCSV = RxGlobalAssets.s_questCSV.GetMappedString(columnName, questId);
				if(spawnersCSV != null && spawnersCSV.Length > 0)
				{
					Array spawnerArray = _root.String.split(spawnersCSV, ",", int.MaxValue);
					
					foreach (var spawnerEntry in spawnerArray) 
					{
						string spawnerName = PlayScript.DynamicRuntime.PSConverter.ToString(spawnerEntry);

						// Create bucket for quests mapped to this spawner if it doesn't exist
						if (!PlayScript.Dynamic.hasOwnProperty(map, spawnerName)) {
							// A shared bucket is created for each target the first time it
							// appears. Buckets only grow, and Reset drops them all.
							s_targetBucketSetSite.SetIndexToReference<Vector<string>>(map, spawnerName, new Vector<string>(0u, false));
						}
						
						// Does our spawner -> quests map contain this quest? Add it if not.
						questsForSpawner = s_targetBucketGetSite.GetIndexToUntyped(map, spawnerName) as Vector<string>;
						if (questsForSpawner.indexOf(questId) == -1) {
							questsForSpawner.push(questId);
						}
						
						// The set of names parsed from this quest only. The caller uses it to find
						// actors whose links changed.
						s_targetNameSetSite.SetIndexToInt(spawnerNames, spawnerName, 1);
					}
				}
			}
			
			return spawnerNames;
		}
		
		/**
		 * Debug function 
		 */
		public static void Debug_PrintQuestStates()
		{
			if (s_activeQuests.length == 0)
			{
				RxLog.Info("No active quests");
			}
			else
			{
				RxQuest_QuestStateChanged questStateMessage;
				string questString = "";
				
				// Lists every stored state, including completed ones, but prints only when at
				// least one quest is active.
				IEnumerator questStates = PlayScript.Dynamic.GetValueEnumerator(s_questStates);
				while (questStates.MoveNext()) 
				{
					questStateMessage = PlayScript.DynamicRuntime.PSConverter.UntypedToObject(questStates.Current) as RxQuest_QuestStateChanged;
					if (questStateMessage != null)
					{
						questString += Debug_GetQuestStatusString(questStateMessage.questId) + "\n";
					}
				}
				
				RxLog.Info("Quest status:\n" + questString);
			}
			
		}
		
		/**
		 * Debug function
		 * 
		 *  
		 * @param questId The quest id
		 * @param incrAmount The amount to add to the quest progress
		 */
		public static void Debug_IncrementQuestProgress(string questId, int incrAmount)
		{	
			// Only quests in the active list qualify. An active quest not in progress is skipped
			// without logging.
			if (s_activeQuests.indexOf(questId) != -1) {
				if (IsQuestInProgress(questId))
				{
					RxQuest_DebugRequest message = new RxQuest_DebugRequest();
					message.questId = questId;
					message.incrAmount = incrAmount;
					message.operation = RxQuest_DebugRequest.OP_INCREMENT_TASK;

					RxTransactionServer.instance.SendMessage(message);
				}
			}
			else {
			   RxLog.Info("RxQuestManager: '" + questId + "' doesn't exist or has not loaded yet.");
			}
		}
		
		/**
		 * Debug function
		 * 
		 * @param questId The quest id to complete 
		 */
		public static void Debug_CompleteQuest(string questId)
		{
			if (!RxGlobalAssets.s_questCSV.RowExists(questId))
			{
				RxLog.Info("'" + questId + "' hasn't been loaded by the client yet.");
				return;
			}

			// Failure-type quests count down, so filling them up to the quantity would not
			// complete them. They are skipped.
			if (IsQuestCompleted(questId) || IsQuestFailureType(questId)) 
				return;

			RxQuest_QuestStateChanged questState = s_debugCompleteSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
			if (questState != null)
			{
				int questQuantity = RxGlobalAssets.s_questCSV.GetMappedInt("quantity", questId, 1);
				// For example, a quantity of 10 with progress 4 sends an increment of 6. At or
				// above the quantity, nothing is sent.
				int progressToComplete = questQuantity - questState.taskProgess;
				if (progressToComplete > 0)
				{
					Debug_IncrementQuestProgress(questId, progressToComplete);
				}
			}
		}
		
		/**
		 * Debug function
		 */
		public static void Debug_CompleteAllActiveQuests()
		{	
			// Only a request is sent to the server and the active list doesn't change here, so
			// iterating over it is unaffected.
			foreach (string questId in s_activeQuests) 
			{
				Debug_CompleteQuest(questId);
			}
		}
		
		/**
		 * Debugging, local function.
		 * 
		 * @param questId The quest Id.
		 * @return A status line (completed, in progress, hidden). 
		 */
		private static string Debug_GetQuestStatusString(string questId)
		{
			string outString = "" + questId + " : ";
			if(!PlayScript.Dynamic.hasOwnProperty(s_questStates, questId))
			{
				outString += " not active";
			}
			else
			{
				RxQuest_QuestStateChanged questState = s_debugStatusSite.GetIndexToReference<RxQuest_QuestStateChanged>(s_questStates, questId);
				if(questState == null)
				{
					outString += " State hasn't been received";
				}
				else
				{
					int quantity = RxGlobalAssets.s_questCSV.GetMappedInt("quantity", questId, 1);
					outString += GetDebugStringForState(questState.state) + " (progress: " + questState.taskProgess + "/" + quantity + ")  '" + RxLocalizationManager.GetStringByName (GetQuestDescriptionId(questId)) + "'" ;
				}
			}
			return outString;
		}
		
		/**
		 * Debugging function, local. 
		 * 
		 * @param state The state of the quest
		 * @return A literal string of the state of the quest. 
		 */
		private static string GetDebugStringForState(uint state)
		{
            if (state == RxQuest_QuestState.COMPLETED)
				return "comp";
            else if (state == RxQuest_QuestState.IN_PROGRESS)
				return "prog";
			
			// FAILED and every other state print as "hidden".
			return "hidden";
		}
		
	}
}
