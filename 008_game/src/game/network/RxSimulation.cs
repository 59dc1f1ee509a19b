/*
 * Connects the transaction server to the local 3D game world on the client. Most incoming
 * simulation messages are queued on arrival and replayed during Update through a distributor, with
 * actor-creation messages handled first. A small set of listeners runs directly as messages
 * arrive. Two tables are kept: one maps server actor ids to local actors, the other maps local
 * creation ids back to server ids. The class also sends player input, keeping a 512-entry ring
 * history, sends periodic pings that feed a smoothed round-trip estimate and a lag histogram, and
 * reports client status. Initialize must run before Update or any handler, and
 * BeginLoading/EndLoading bracket loading a map.
 */
using _root;
using PlayScript.DynamicRuntime;
using flash.utils;
using away3d;
using engine.core;
using engine.math;
using engine.network;
using engine.profile;
using engine.social;
using game.actor;
using game.arena;
using game.core;
using game.crafting;
using game.inventory;
using game.localization;
using game.managers;
using game.messages.inventory;
using game.messages.mission;
using game.messages.petraiding;
using game.messages.progression;
using game.messages.quest;
using game.messages.simulation;
using game.messages.specialevents;
using game.mission;
using game.offlineprogression;
using game.pathfinding;
using game.pvp;
using game.quest;
using game.scene;
using game.specialevents;
using game.store;
using game.telemetry;
using game.tournament;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.store;
using game.vanityskin;

namespace game.network
{
	public class RxSimulation : Object
	{
		/// <summary>
		/// Ring buffer of sent input messages, fixed at 512 slots by Initialize.
		/// s_historyWriteIndex is the next slot to overwrite. s_historyLength counts the valid
		/// entries and stops growing at the vector length.
		/// </summary>
		static Vector<RxSimulation_PlayerInputMessage> s_sentHistory;
		static uint s_historyLength;
		static uint s_historyWriteIndex;
		static bool s_simulationStarted;
		/// <summary>
		/// Sparse array indexed by server actor id. It holds heroes, actor states, items and
		/// portals. Ids that were never filled read as empty, so every lookup must tolerate a
		/// missing actor.
		/// </summary>
		static Array s_actorLookup;
		/// <summary>
		/// Indexed by an actor's local m_creationID and yields its server actor id. Each create
		/// method writes this together with s_actorLookup, and LookupActorId reads it for outgoing
		/// messages.
		/// </summary>
		static Array s_actorIdReverseLookup;
		/// <summary>
		/// Filled by QueueViewerMessage and emptied at the end of every started Update. The
		/// deferred queue holds sequence messages that arrived before the local hero was ready.
		/// </summary>
		static Vector<RxNetMessageBase> s_viewerMessageQueue;
		static Vector<RxNetMessageBase> s_deferredViewerMessageQueue;
		/// <summary>
		/// Maps a message id to the typed handler for queued messages. It only runs handlers when
		/// Update calls Distribute.
		/// </summary>
		static RxNetMessageDistributor s_distributor;
		/// <summary>
		/// Set only while Update distributes messages and null otherwise. The create methods read
		/// these, so actor creation is expected to happen inside that window.
		/// </summary>
		static View3D s_view;
		static RxGameCamera s_gameCamera;
		/// <summary>
		/// playerIndex stays -1 until OnJoinedSimulation stores the server's join data. Input sends
		/// and idle pings are gated on it.
		/// </summary>
		static RxSimulation_JoinResponse s_joinData;
		public static uint s_sequenceNumber;
		/// <summary>
		/// Incremented before use and masked to 16 bits. The first inputId is therefore 1, and the
		/// value after 65535 is 0.
		/// </summary>
		static uint s_inputSequenceNumber;
		/// <summary>
		/// Remote heroes created but not yet initialized. Update initializes each one once it is
		/// configured and the game is in state 3.
		/// </summary>
		static Vector<RxHeroInitData> s_heroInitData;
		static System.Delegate s_mapSelectedCallback;
		static RxTransactionServer s_server;
		static System.Delegate s_loginCallback;
		/// <summary>
		/// getTimer value in milliseconds at which the next ping is due.
		/// </summary>
		static int s_pingTimer;
		/// <summary>
		/// Counts pings sent. The low 16 bits go on the wire and the low 4 bits pick a slot in
		/// s_gotPing.
		/// </summary>
		static uint s_pingId;
		static int s_pingSendTime;
		/// <summary>
		/// Reported in the status message: s_invisibleAttacks counts InvisibleAttack calls, and the
		/// node and position record where the last widely separated one happened.
		/// </summary>
		static uint s_invisibleAttacks;
		static uint s_invisibleAttackNode;
		static RxVector4 s_invisibleAttackPos;
		static RxVector4 s_attackDistancePos;
		/// <summary>
		/// An Update deltaTime at or above this value counts as one lagged frame in
		/// s_frameLagCount.
		/// </summary>
		const double s_frameLagThreshold = 0.2;
		static uint s_frameLagCount;
		/// <summary>
		/// A round trip of 1000 getTimer milliseconds or more counts as ping lag.
		/// GetLastReceiveTime also divides by it, turning milliseconds into seconds.
		/// </summary>
		const double s_pingLagThreshold = 1000;
		static uint s_pingLagCount;
		public static uint s_sequenceEventPastDueCount;
		public static uint s_sequencePastDueCount;
		/// <summary>
		/// 65535 marks "no node". It also serves as the 16-bit mask for node fields, input nodes
		/// and ping bucket counts, so -1 masks to exactly this value.
		/// </summary>
		const int s_undefinedNode = 65535;
		/// <summary>
		/// Return codes of RequestMapChange.
		/// </summary>
		public const int REQUEST_MAP_CHANGE_RESULT_ALREADY_CHANGING_MAP = 0;
		public const int REQUEST_MAP_CHANGE_RESULT_NEXT_MAP_SET = 1;
		public const int REQUEST_MAP_CHANGE_RESULT_PARTY_VOTE_INITIATED = 2;
		public const int REQUEST_MAP_CHANGE_RESULT_PARTY_VOTE_ALREADY_IN_PROGRESS = 3;
		/// <summary>
		/// PlayScript dynamic-call and index helpers, each created lazily on first use and then
		/// reused.
		/// </summary>
		static PSInvoke s_loginCallbackInvoker;
		static PSInvoke s_mapSelectedCallbackInvoker;
		static PSGetIndex s_lootDifficultyGetter;
		static PSGetIndex s_lootLevelGetter;
		static PSSetIndex s_lootDifficultySetter;
		static PSGetIndex s_lootDifficultyUpdateGetter;
		static PSSetIndex s_lootLevelSetter;

		public RxSimulation()
		{
		}
		/// <summary>
		/// Indexes the lookup directly. The result is null when the slot is empty or holds
		/// something other than an RxActor.
		/// </summary>
		public static RxActor GetRxActorForActorId (int actorId) 
		{
			return s_actorLookup [actorId] as RxActor;
		}
		/// <summary>
		/// Linear scan of the lookup for a slot equal to the actor, returning the first matching
		/// index or -1. GetRxActorIdForActor is O(n) where LookupActorId uses the reverse table in
		/// one step.
		/// </summary>
		public static int GetRxActorIdForActor (RxActor actor) 
		{
			var actorId = -1;
			for (var i = 0; i < s_actorLookup.length; i++) 
			{
				if (PSBinaryOperation.EqualityObjObj (actor, s_actorLookup [i])) 
				{
					actorId = i;
					break;
				}
			}
			return actorId;
		}
		/// <summary>
		/// Returns the first registered actor whose spawner name matches, or null. Empty slots
		/// convert to null and are skipped.
		/// </summary>
		public static RxActor GetRxActorWithSpawnerName (string spawnerName) 
		{
			RxActor actor = null;
			for (var i = 0; i < s_actorLookup.length; i++) 
			{
				var tmp_actor = (RxActor)PSConverter.UntypedToObject (s_actorLookup [i]);
				if (tmp_actor != null && tmp_actor.GetSpawnerName () == spawnerName) 
				{
					actor = tmp_actor;
					break;
				}
			}
			return actor;
		}
		/// <summary>
		/// Collects every registered actor of the given type into a new array. Empty slots are
		/// skipped because they convert to false.
		/// </summary>
		public static Array GetRxActorsByType (int typeToCheck) 
		{
			var actors = new Array ();
			for (var i = 0; i < s_actorLookup.length; i++) 
			{
				if (PSConverter.ToBoolean (s_actorLookup [i])) 
				{
					var actorType = (s_actorLookup [i] as RxActor).GetActorType ();
					if (actorType == typeToCheck) 
					{
						actors.push (s_actorLookup [i]);
					}
				}
			}
			return actors;
		}
		/// <summary>
		/// s_server and s_distributor must be assigned before the listener registrations below,
		/// because QueuedMessageListener uses both. Every piece of state is reset here, so calling
		/// Initialize again starts a fresh session with empty actor tables and queues.
		/// </summary>
		public static void Initialize (RxTransactionServer server) 
		{
			s_server = server;
			s_distributor = new RxNetMessageDistributor ();

			// Each QueuedMessageListener registration sends the raw message to QueueViewerMessage
			// and binds the typed handler on the distributor. These handlers therefore run only
			// inside Update, in arrival order.
			QueuedMessageListener (59420u, new System.Action<RxInventory_UseInventoryItemResponse> (OnUseInventoryItemResponse));
			QueuedMessageListener (47676u, new System.Action<RxQuest_QuestStateChanged> (OnQuestStateChanged));
			QueuedMessageListener (3136u, new System.Action<RxQuest_MapInitialized> (RxQuestManager.OnMapInitialized));
			QueuedMessageListener (60051u, new System.Action<RxSimulation_ActorTriggeredQuest> (RxQuestManager.OnActorTriggeredQuest));
			QueuedMessageListener (22840u, new System.Action<RxQuest_LevelComplete> (OnLevelComplete));
			QueuedMessageListener (54057u, new System.Action<RxQuest_LevelContinue> (OnLevelContinue));

			QueuedMessageListener (9218u, new System.Action<RxMission_BountiesGranted> (RxMissionManager.instance.HandleBountiesGrantedMessage));
			QueuedMessageListener (28048u, new System.Action<RxMission_CompletedMissionsUpdate> (RxMissionManager.instance.HandleCompletedMissionsMessage));
			QueuedMessageListener (6028u, new System.Action<RxMission_SlotStateUpdateMessage> (RxMissionManager.instance.HandleSlotStateUpdateMessage));
			QueuedMessageListener (61151u, new System.Action<RxMission_MissionScheduleUpdate> (RxMissionManager.instance.HandleMissionScheduleUpdate));
			QueuedMessageListener (50916u, new System.Action<RxSpecialEvents_EventScheduleUpdate> (RxSpecialEventsManager.instance.HandleSpecialEventScheduleUpdate));
			QueuedMessageListener (27248u, new System.Action<RxSpecialEvents_UpdateClientLeaderboardData> (RxSpecialEventsManager.instance.HandleUpdateClientLeaderboardData));
			QueuedMessageListener (45711u, new System.Action<RxOfflineProgression_QuestState> (RxOfflineProgressionManager.instance.HandleQuestStateUpdate));
			QueuedMessageListener (40786u, new System.Action<RxOfflineProgression_ApprenticeLevelUp> (RxOfflineProgressionManager.instance.HandleApprenticeLevelUp));
			QueuedMessageListener (23806u, new System.Action<RxTournament_EnergyRegenUpdate> (RxTournamentManager.instance.HandleEnergyRegenUpdate));
			QueuedMessageListener (4826u, new System.Action<RxTournament_TurnInUpdate> (RxTournamentManager.instance.HandleTurnInUpdate));
			QueuedMessageListener (11180u, new System.Action<RxArena_EnergyRegenUpdate> (RxArenaManager.instance.HandleEnergyRegenUpdate));
			QueuedMessageListener (12004u, new System.Action<RxPetRaiding_RaidEnergyUpdate> (game.battlepets.RxBattlePetsManager.instance.HandleRaidEnergyUpdate));
			QueuedMessageListener (60810u, new System.Action<RxArena_CrownUpdate> (RxArenaManager.instance.HandleCrownUpdate));
			QueuedMessageListener (49066u, new System.Action<RxArena_LastArenaRankUpdate> (RxArenaManager.instance.HandleArenaRankUpdate));
			QueuedMessageListener (51731u, new System.Action<RxArena_StartMatch> (RxArenaManager.instance.StartMatchReceived));
			QueuedMessageListener (7541u, new System.Action<RxArena_ReadyTimeSync> (RxArenaManager.instance.HandleReadyTimeSync));
			QueuedMessageListener (31327u, new System.Action<RxPvP_EnergyRegenUpdate> (RxPvPManager.instance.HandleEnergyRegenUpdate));
			QueuedMessageListener (4461u, new System.Action<RxPvP_LastPvPRankUpdate> (RxPvPManager.instance.HandleRankUpdate));
			QueuedMessageListener (6898u, new System.Action<RxPvP_StartMatch> (RxPvPManager.instance.StartMatchReceived));
			QueuedMessageListener (12420u, new System.Action<RxPvP_ReadyTimeSync> (RxPvPManager.instance.HandleReadyTimeSync));
			QueuedMessageListener (43136u, new System.Action<RxMission_OperationResult> (RxMissionManager.instance.HandleMissionOperationResult));

			QueuedMessageListener (13988u, new System.Action<RxSimulation_ActivatePortalMessage> (OnActivatePortalMessage));
			QueuedMessageListener (50326u, new System.Action<RxSimulation_ActorBuffUpdate> (OnActorBuffUpdate));
			QueuedMessageListener (49573u, new System.Action<RxSimulation_ActorCounterUpdate> (OnActorCounterUpdate));
			QueuedMessageListener (37553u, new System.Action<RxSimulation_ActorHealthUpdateMessage> (OnActorHealthUpdateMessage));
			QueuedMessageListener (21468u, new System.Action<RxSimulation_LifetimeUpdateMessage> (OnActorLifetimeUpdateMessage));
			QueuedMessageListener (16588u, new System.Action<RxSimulation_EquipmentAbilityMessage> (OnEquipmentAbilityMessage));
			QueuedMessageListener (23275u, new System.Action<RxSimulation_ArenaScoreMessage> (OnArenaScoreUpdateMessage));
			QueuedMessageListener (23833u, new System.Action<RxSimulation_ActorStateMessage> (OnActorStateMessage));
			QueuedMessageListener (51330u, new System.Action<RxSimulation_ActorTeamChangeMessage> (OnActorTeamChangeMessage));
			QueuedMessageListener (21980u, new System.Action<RxSimulation_CreateActorMessage> (OnCreateActorMessage));
			QueuedMessageListener (54776u, new System.Action<RxSimulation_ItemPickupResponseMessage> (OnItemPickupResponseMessage));
			QueuedMessageListener (64500u, new System.Action<RxSimulation_PlayerEnergyUpdateMessage> (OnPlayerEnergyUpdateMessage));
			QueuedMessageListener (759u, new System.Action<RxSimulation_PlayerImmunityTimerMessage> (OnPlayerImmunityTimerMessage));
			QueuedMessageListener (48232u, new System.Action<RxSimulation_PlayerLeftMessage> (OnPlayerLeftMessage));
			QueuedMessageListener (41894u, new System.Action<RxSimulation_PlayerConnectionStatus> (OnPlayerConnectionStatus));
			QueuedMessageListener (9232u, new System.Action<RxSimulation_PlayerContinueDataMessage> (OnPlayerContinueData));
			QueuedMessageListener (57659u, new System.Action<RxSimulation_PlayerLevelUpMessage> (OnPlayerLevelUpMessage));
			QueuedMessageListener (44753u, new System.Action<RxSimulation_PlayerLevelLootInformation> (OnPlayerLevelLootInformationMessage));
			QueuedMessageListener (48283u, new System.Action<RxSimulation_PlayerAdditionalSkillLevelUpMessage> (OnPlayerAdditionalSkillLevelUpMessage));
			QueuedMessageListener (48770u, new System.Action<RxSimulation_PlayerReviveDataMessage> (OnPlayerReviveDataMessage));
			QueuedMessageListener (61217u, new System.Action<RxSimulation_PlayerPaidContinueFailureResponse> (OnPaidContinueFailed));
			QueuedMessageListener (5975u, new System.Action<RxSimulation_PlayerPaidReviveFailureResponse> (OnPaidReviveFailed));
			QueuedMessageListener (57671u, new System.Action<RxSimulation_PlayerPaidReviveSuccessResponse> (OnPaidReviveSucceeded));
			QueuedMessageListener (62779u, new System.Action<RxSimulation_QueueAttackMessage> (OnQueueAttackMessage));
			QueuedMessageListener (49404u, new System.Action<RxSimulation_QueueSequenceOnTargets> (OnQueueSequenceOnTargets));
			QueuedMessageListener (1766u, new System.Action<RxSimulation_QueueBasicAbilityOverride> (OnQueueBasicAbilityOverride));
			QueuedMessageListener (18727u, new System.Action<RxSimulation_QueueStopInfiniteVFX> (OnQueueStopInfiniteVFX));
			QueuedMessageListener (55900u, new System.Action<RxSimulation_QueueStopInfiniteOverridePartVFX> (OnQueueStopInfiniteOverridePartVFX));
			QueuedMessageListener (10u, new System.Action<RxSimulation_QueueStopInfiniteOverrideSound> (OnQueueStopInfiniteOverrideSound));
			QueuedMessageListener (62525u, new System.Action<RxSimulation_QueueHitReactionOnTarget> (OnQueueHitReactionOnTarget));
			QueuedMessageListener (37834u, new System.Action<RxSimulation_QueueDamageOnTarget> (OnQueueDamageOnTarget));
			QueuedMessageListener (56148u, new System.Action<RxSimulation_HeroAwardedXP> (OnHeroAwardedXp));
			QueuedMessageListener (24939u, new System.Action<RxSimulation_HeroAwardedEventScore> (OnHeroAwardedEventScore));
			QueuedMessageListener (25642u, new System.Action<RxSimulation_HeroAwardedTournamentScore> (OnHeroAwardedTournamentScore));
			QueuedMessageListener (22810u, new System.Action<RxSimulation_HeroAwardedGuildScore> (OnHeroAwardedGuildScore));
			QueuedMessageListener (50148u, new System.Action<RxSimulation_ActorTargetableUpdate> (OnActorTargetableUpdated));
			QueuedMessageListener (23744u, new System.Action<RxSimulation_SendDebugInfo> (OnReceiveDebugInfo));

			// These listeners bypass the queue and run as soon as the server delivers the message.
			// They do not wait for the simulation to start or for Update.
			s_server.AddListener (21344u, new System.Action<RxSimulation_PlayerClassStatus> (OnPlayerClassStatus));
			s_server.AddListener (19469u, new System.Action<RxSimulation_CurrencyUpdateMessage> (OnCurrencyUpdate));
			s_server.AddListener (61409u, new System.Action<RxSimulation_TokenCurrencyUpdateMessage> (OnTokenCurrencyUpdate));
			s_server.AddListener (19395u, new System.Action<RxNetMessageBase> (OnServerStatus));
			s_server.AddListener (36161u, new System.Action<RxNetMessageBase> (OnPong));
			s_server.AddListener (28970u, new System.Action<RxProgression_NextServer> (OnNextServer));
			s_server.AddListener (37914u, new System.Action<RxSimulation_PurchaseInteractFailed> (OnPurchaseInteractFailed));

			// Fixed length of 512. GetSentMessage and SendInputMessage wrap around this length.
			s_sentHistory = new Vector<RxSimulation_PlayerInputMessage> (512, true);
			s_historyWriteIndex = 0;
			s_historyLength = 0;
			s_simulationStarted  = false;
			s_actorLookup = new Array ();
			s_actorIdReverseLookup = new Array ();
			s_viewerMessageQueue = new Vector<RxNetMessageBase> (0, false);
			s_deferredViewerMessageQueue = new Vector<RxNetMessageBase> (0, false);
			s_viewerGameTime = 0;
			s_viewerSimGameTime = 0;
			s_joinData = new RxSimulation_JoinResponse ();
			s_joinData.playerIndex = -1;
			s_sequenceNumber = 0;
			s_inputSequenceNumber = 0;
			s_heroInitData = new Vector<RxHeroInitData> (0, false);
			s_mapSelectedCallback = null;
			s_lastReceiveTime = getTimer_fn.getTimer ();
			s_idleTimer = 0;
			s_pingFirst = true;
			s_pingTimer = 0;
			s_pingId = 0;
			s_pingSendTime = 0;
			s_pingResponseTime = 0;
			s_pingResponseTimeError = 0;
			// Sixteen slots, one per low-4-bit ping id. A slot holds the id of the last pong, or
			// the last missed ping, recorded there.
			for (var i = 0; i < 16; i++) {
				s_gotPing [i] = 0;
			}
			s_invisibleAttacks = 0;
			s_invisibleAttackNode = 0;
			s_invisibleAttackPos = new RxVector4 (0, 0, 0, 0);
			s_attackDistance = 0;
			s_attackDistancePos = new RxVector4 (0, 0, 0, 0);
			s_frameLagCount = 0;
			s_pingLagCount = 0;
			// Clears the 11 round-trip buckets that SendStatusMessage reports.
			for (var i = 0; i < s_pingBucketCount.length; i++) {
				s_pingBucketCount [i] = 0;
			}
			s_sequenceEventPastDueCount = 0;
			s_sequencePastDueCount = 0;
			s_statusTimer = 0;
			RxLogin.Initialize (s_server);
			// Set last, so Update and OnCreateActorMessage treat the simulation as ready only
			// after all state above exists.
			s_simulationInitialized = true;
		}
		/// <summary>
		/// Two-step registration. The server pushes the message into the viewer queue, and the
		/// distributor later calls func for the same id during Update.
		/// </summary>
		static void QueuedMessageListener (uint messageId, System.Delegate func) 
		{
			s_server.AddListener (messageId, new System.Action<RxNetMessageBase> (QueueViewerMessage));
			s_distributor.AddListener (messageId, func);
		}
		/// <summary>
		/// Read and cleared by SendMapSelected to tag the first map request of a session.
		/// </summary>
		public static void SetFirstMapInSessionFlag (bool value) 
		{
			s_firstMapInSession = value;
		}
		/// <summary>
		/// Sends a last status report, then drops both queues and the distributor's handlers.
		/// Initialize has to run again before queued messages can be handled.
		/// </summary>
		public static void Shutdown () 
		{
			SendStatusMessage ();
			if (s_viewerMessageQueue != null) 
			{
				s_viewerMessageQueue.length = 0;
				s_viewerMessageQueue = null;
			}
			if (s_deferredViewerMessageQueue != null) 
			{
				s_deferredViewerMessageQueue.length = 0;
				s_deferredViewerMessageQueue = null;
			}
			s_distributor.ClearListeners ();
		}
		/// <summary>
		/// The callback is stored for OnLogin, which invokes it once. Manager listeners and the
		/// map-change listener are attached before RxLogin starts, so responses that arrive during
		/// login already have handlers.
		/// </summary>
		public static void BeginLoading (System.Delegate callback, bool firstTime, bool doLogin) 
		{
			s_loginCallback = callback;
			RxLocalNotificationManager.instance.AddTransactionServerListeners();
			RxInventoryManager.AddTransactionServerListeners();
			RxCraftingManager.ResetAndAddTransactionServerListeners();
			RxVanitySkinManager.AddTransactionServerListeners();
			RxReturnBonusManager.AddTransactionServerListeners();
			RxMissionManager.instance.Reset();
			RxQuestManager.Reset();
			RxTimedBonusManager.instance.AddMessageListeners();
			RxAvatarManager.instance.AddTransactionServerListeners();

			RxTransactionServer.instance.AddListener (5298u, new System.Action<RxSimulation_ChangeMapMessage> (OnMapChangeMessageReceived));
			RxLogin.BeginLoading (doLogin);
		}
		/// <summary>
		/// Marks the simulation as started so Update begins draining queued messages, then tells
		/// the server the map has loaded.
		/// </summary>
		public static void EndLoading () 
		{
			s_simulationStarted = true;
			s_server.SendMessage (new RxSimulation_MapLoaded ());
		}
		/// <summary>
		/// Starts a new frame-lag count for the map being rendered. RequestMapChange logs that
		/// count.
		/// </summary>
		public static void BeginRendering () 
		{
			s_frameLagCount = 0;
		}
		/// <summary>
		/// Returns early while logging in, before Initialize, and before the simulation starts. In
		/// those states queued messages simply accumulate.
		/// </summary>
		public static void Update (double deltaTime, View3D view, RxGameCamera gameCamera) 
		{
			if (RxLogin.IsLoggingIn ()) 
			{
				RxLogin.Update (deltaTime);
				return;
			}
			if (!s_simulationInitialized) 
			{
				return;
			}
			if (!s_simulationStarted) 
			{
				return;
			}
			s_view = view;
			s_gameCamera = gameCamera;
			// Creation messages are distributed in a first pass. Later messages in the same batch
			// can then find their actors in s_actorLookup even if they arrived earlier.
			foreach (var message in s_viewerMessageQueue) 
			{
				if (message is RxSimulation_CreateActorMessage) 
				{
					s_distributor.Distribute (message);
				}
			}
			// heroReady is computed after the creation pass, so a local hero created and
			// initialized in this frame already counts.
			var hero = RxHeroLocal.FindPlayer ();
			var heroReady = hero != null && hero.IsInitialized ();
			foreach (var message in s_viewerMessageQueue) 
			{
				if (message is RxSimulation_CreateActorMessage)
				{
					continue;
				}
				var shouldDistribute = true;
				// Only QueueSequenceOnTargets waits for the local hero. Any other message id is
				// distributed at once.
				switch (message.GetId()) 
				{
				case 49404 : //RxSimulation_QueueSequenceOnTargets
					if (!heroReady) 
					{
						shouldDistribute = false;
					}
					break;
				}
				if (shouldDistribute) 
				{
					s_distributor.Distribute (message);
				} 
				else if (s_deferredViewerMessageQueue != null) 
				{
					s_deferredViewerMessageQueue.push (message);
				}
			}
			s_view = null;
			s_gameCamera = null;
			s_viewerMessageQueue.length = 0;
			// When the hero is ready, the deferred messages become the next frame's main queue and
			// the emptied main queue becomes the deferred one. For example, a sequence deferred in
			// frame 1 is swapped in at the end of frame 2 and distributed in frame 3, ahead of
			// anything that arrives after the swap.
			if (heroReady && s_deferredViewerMessageQueue != null && 0 < s_deferredViewerMessageQueue.length) 
			{
				var emptiedQueue = s_viewerMessageQueue;
				s_viewerMessageQueue = s_deferredViewerMessageQueue;
				s_deferredViewerMessageQueue = emptiedQueue;
			}
			// Viewer time only advances once SetViewerSimulationTime has made it nonzero.
			if (s_viewerGameTime != 0) 
			{
				s_viewerGameTime += deltaTime;
			}
			// Remote heroes are initialized here with Update's own view and camera, because s_view
			// is already cleared at this point.
			for (uint i = 0; i < s_heroInitData.length; i++) 
			{
				var initData = s_heroInitData [i];
				var initHero = initData.m_hero;
				if (initHero != null && !initHero.IsInitialized () && initHero.IsConfigured () && RxMaster.GetGameState () == 3) 
				{
					var createActor = initData.m_createActor;
					RxLog.Trace ("hero", "configured and init hero " + createActor.playerIndex, null);
					s_heroInitData.splice ((int)i, 1);
					// Stepping i back after the splice keeps the next entry from being skipped. At
					// i = 0 the uint wraps to its maximum, and the loop increment wraps it back to
					// 0.
					i = PSConverter.ToUInt (i - 1d);
					initHero.InitializeHeroFromCreateActorMessage (view, gameCamera, createActor, createActor.entitySpawner, createActor.level, createActor.xpIncrementLevel, createActor.spawnNode);
					initHero.InitializeHealth (createActor.health, createActor.healthMax);
				}
			}
			// After the idle timer passes 4 without any input being sent, a button-10 input with
			// no actor goes out. SendInputMessage resets the timer, and nothing is sent before the
			// join.
			s_idleTimer += deltaTime;
			if (s_joinData.playerIndex != -1 && s_idleTimer > 4) 
			{
				s_idleTimer = 0;
				SendInputMessage (10, null, 0, 0, s_undefinedNode, 0);
			}
			// Pings are scheduled on getTimer milliseconds, using the server-provided
			// pingSendInterval.
			var currentTime = getTimer_fn.getTimer ();
			if (currentTime >= s_pingTimer) 
			{
				s_pingTimer = currentTime + RxServerVars.instance.GetServerVars ().pingSendInterval;
				SendPing ();
			}
			if (deltaTime >= s_frameLagThreshold) 
			{
				s_frameLagCount ++;
			}
			// A status report goes out once the accumulated deltaTime passes 10.
			s_statusTimer += deltaTime;
			if (s_statusTimer > 10) 
			{
				s_statusTimer = 0;
				SendStatusMessage ();
			}
		}
		/// <summary>
		/// Builds the client status report from the ping estimate, invisible-attack and
		/// attack-distance stats, and lag counters. Each counter is masked to 16 bits, so a
		/// frame-lag count of 70000 is sent as 4464.
		/// </summary>
		public static void SendStatusMessage () 
		{
			var messageToSimulation = new RxSimulation_ClientStatus ();
			messageToSimulation.pingTime = s_pingResponseTime;
			messageToSimulation.pingTimeError = s_pingResponseTimeError;
			messageToSimulation.invisibleHitNode = s_invisibleAttackNode;
			messageToSimulation.invisibleHits = s_invisibleAttacks;
			messageToSimulation.attackDistance = s_attackDistance;
			messageToSimulation.attackDistancePosX = s_attackDistancePos.x;
			messageToSimulation.attackDistancePosZ = s_attackDistancePos.z;
			messageToSimulation.frameLagCount = s_frameLagCount & 65535;
			messageToSimulation.pingLagCount = s_pingLagCount & 65535;
			messageToSimulation.sequencePastDueCount = s_sequencePastDueCount & 65535;
			messageToSimulation.sequenceEventPastDueCount = s_sequenceEventPastDueCount & 65535;
			// Copies the int buckets into a uint vector, each masked to 16 bits the same way as
			// the counters.
			var bucketCounts = new Vector<uint> (s_pingBucketCount.length, false);
			for (var i = 0; i < s_pingBucketCount.length; i++) 
			{
				bucketCounts [i] = (uint)(s_pingBucketCount [i] & s_undefinedNode);
			}
			messageToSimulation.pingBucketCount = bucketCounts;
			SendMessageToSimulation (messageToSimulation);
		}
		public static void OnLoginTimeout () 
		{
			s_server.Disconnect ();
		}
		/// <summary>
		/// Invokes the stored login callback once and then clears it, so a repeated login
		/// notification does nothing.
		/// </summary>
		public static void OnLogin () 
		{
			if (s_loginCallback != null) 
			{
				if (s_loginCallbackInvoker == null) 
				{
					s_loginCallbackInvoker = new PSInvoke (0);
				}
				s_loginCallbackInvoker.InvokeAction0 (s_loginCallback);
				s_loginCallback = null;
			}
		}
		public static void OnFailedLogin () 
		{
			RxClientError.OnFailedToConnectToServer ();
		}
		/// <summary>
		/// Storing the join data sets playerIndex, which enables SendInputMessage and the idle
		/// input in Update.
		/// </summary>
		public static void OnJoinedSimulation (RxSimulation_JoinResponse joinData) 
		{
			s_joinData = joinData;
			RxServerHostedTabularGameData.PrimeTable ("mission");
			RxServerHostedTabularGameData.PrimeTable("missionschedule");
			RxServerHostedTabularGameData.PrimeTable ("quest");
			RxMissionManager.PreloadInitMissionRows();
			RxStore.PreloadMissionRows();
			RxUI.OnLoginSucceeded ();
			RxLocalizationManager.SendSetLocaleMessage (null);
			RxSocial.instance.Open ();
		}
		public static int GetPlayerIndex () 
		{
			return s_joinData.playerIndex;
		}
		/// <summary>
		/// Every outgoing simulation message also marks the simulation as started, as a side
		/// effect.
		/// </summary>
		public static void SendMessageToSimulation (RxNetMessageBase message) 
		{
			s_simulationStarted = true;
			s_server.SendMessage (message);
		}
		/// <summary>
		/// Only queued messages refresh s_lastReceiveTime. Messages handled by direct listeners do
		/// not.
		/// </summary>
		static void QueueViewerMessage (RxNetMessageBase message) 
		{
			s_viewerMessageQueue.push (message);
			s_lastReceiveTime = getTimer_fn.getTimer ();
		}
		static void OnActivatePortalMessage(RxSimulation_ActivatePortalMessage message) 
		{
			var portal = s_actorLookup[message.actorId] as RxPortal;
			if (portal != null)
			{
				portal.SetActivated();
			}
		}
		/// <summary>
		/// Node ids of 65535 mean "no node" and reach the actor as -1. The target can be null when
		/// its id is not registered.
		/// </summary>
		static void OnActorStateMessage(RxSimulation_ActorStateMessage message) 
		{
			var actorState = s_actorLookup[message.actorId] as RxActorState;
			if (actorState != null)
			{
				var node0 = (message.node0 == 65535) ? -1 : (int)message.node0;
				var node1 = (message.node1 == 65535) ? -1 : (int)message.node1;
				var target = s_actorLookup[message.targetId] as RxActor;
				actorState.ReceiveState(message, node0, node1, target, (int)message.inputSequenceNumber);
			}
		}
		static void OnPurchaseInteractFailed (RxSimulation_PurchaseInteractFailed msg) 
		{
			RxPurchaseManager3D.HandlePurchaseInteractionFailed (msg);
		}
		static void OnPlayerClassStatus (RxSimulation_PlayerClassStatus message) 
		{
			var hero = RxHero.FindPlayerByIndex (message.playerIndex);
			if (hero != null) 
			{
				hero.HandlePlayerClassStatusMessage (message);
			}
		}
		static void OnPlayerReviveDataMessage (RxSimulation_PlayerReviveDataMessage message) 
		{
			var hero = RxHeroLocal.FindPlayer ();
			if (hero != null) 
			{
				hero.HandleReviveDateMessage (message);
			}
			Rx3DDialogManager.instance.OnReviveDateMessage ();
		}
		/// <summary>
		/// When the attacker is not registered locally, the attack is committed through RxActor's
		/// static path instead of being dropped.
		/// </summary>
		static void OnQueueAttackMessage (RxSimulation_QueueAttackMessage message) 
		{
			var attacker = s_actorLookup[message.attackingActorId] as RxActor;
			if (attacker != null)
			{
				attacker.ReceiveQueueAttackMessage(message);
			}
			else
			{
				RxActor.CommitAttack(message);
			}
		}
		/// <summary>
		/// The stop handlers wrap the message in an RxQueuedSequence, resolve its target from the
		/// base message, and do nothing if the target is unknown.
		/// </summary>
		static void OnQueueStopInfiniteVFX(RxSimulation_QueueStopInfiniteVFX message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup[queuedSeq.m_baseMessage.targetActorId]);
			if (target != null) 
			{
				queuedSeq.StopVFX (target);
			}
		}
		static void OnQueueStopInfiniteOverridePartVFX(RxSimulation_QueueStopInfiniteOverridePartVFX message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup[queuedSeq.m_baseMessage.targetActorId]);
			if (target != null) 
			{
				queuedSeq.ClearOverridePartVFX (target);
			}
		}
		static void OnQueueStopInfiniteOverrideSound(RxSimulation_QueueStopInfiniteOverrideSound message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup[queuedSeq.m_baseMessage.targetActorId]);
			if (target != null) 
			{
				queuedSeq.ClearOverrideSound (target);
			}
		}
		/// <summary>
		/// An empty ability name applies the override at once. Otherwise the override is matched to
		/// the target's pending event by origin, ability and event unique id. With a match it
		/// applies now and the pending event is removed once it has stopped running. Without a
		/// match it is queued on the target.
		/// </summary>
		static void OnQueueBasicAbilityOverride(RxSimulation_QueueBasicAbilityOverride message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup[queuedSeq.m_baseMessage.targetActorId]);
			if (target != null) 
			{
				if (String.get_length (message.abilityName) == 0) 
				{
					queuedSeq.OverrideBasicAbility (target);
				} 
				else 
				{
					var pendingSequenceEvent = target.GetPendingSequenceEvent (queuedSeq.m_baseMessage.originActorId, queuedSeq.m_baseMessage.abilityId, queuedSeq.m_baseMessage.eventUniqueId);
					if (pendingSequenceEvent != null) 
					{
						queuedSeq.OverrideBasicAbility (target);
						var overrideMessage = queuedSeq.m_message as RxSimulation_QueueBasicAbilityOverride;
						if (!pendingSequenceEvent.IsRunning () || overrideMessage.abilityName == "") 
						{
							target.RemovePendingSequenceEvent (pendingSequenceEvent);
						}
					} 
					else 
					{
						target.QueueSequence (queuedSeq);
					}
				}
			}
		}
		/// <summary>
		/// start == 1 plays a sequence and any other value stops it on the origin. Playing depends
		/// on whether the target exists, whether the message is immediate, and whether the target
		/// already holds a matching pending event, keyed by origin, ability and event unique id.
		/// </summary>
		static void OnQueueSequenceOnTargets(RxSimulation_QueueSequenceOnTargets message) 
		{
			if (message == null) 
			{
				RxLog.Error("input message is null", null);
				return;
			}
			var queuedSeq = new RxQueuedSequence (message);
			if (queuedSeq.m_baseMessage == null) 
			{
				RxLog.Error("inconceivable error!  newly constructed data is null", null);
				return;
			}
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup [queuedSeq.m_baseMessage.targetActorId]);
			var origin = (RxActor)PSConverter.UntypedToObject (s_actorLookup [queuedSeq.m_baseMessage.originActorId]);
			var time = 0.0;
			var sequenceMessage = queuedSeq.m_message as RxSimulation_QueueSequenceOnTargets;
			if (sequenceMessage.start == 1) 
			{
				if (target != null) 
				{
					// Immediate sequences play on the origin from time 0. When interactorId is not
					// -1, the origin is also pointed at that interactor as its target.
					if (sequenceMessage.isImmediate == 1) 
					{
						if (origin != null) 
						{
							queuedSeq.PlayQueuedSequence (origin, 0, null);
						}
						RxActor onBehalfOf = null;
						if (sequenceMessage.interactorId != -1) 
						{
							onBehalfOf = (RxActor)PSConverter.UntypedToObject (s_actorLookup [sequenceMessage.interactorId]);
						}
						if (onBehalfOf != null && origin != null) 
						{
							var originState = origin as RxActorState;
							originState.SetTarget (onBehalfOf);
						}
					} 
					else 
					{
						var pendingSequenceEvent = target.GetPendingSequenceEvent (queuedSeq.m_baseMessage.originActorId, queuedSeq.m_baseMessage.abilityId, queuedSeq.m_baseMessage.eventUniqueId);
						if (pendingSequenceEvent != null) 
						{
							// For a projectile event, the sequence waits on the live projectile's
							// hit times. If the projectile is gone, it plays on the origin under
							// the event's parent sequence.
							if (pendingSequenceEvent.m_isProjectile) 
							{
								if (pendingSequenceEvent.m_projectile != null) 
								{
									pendingSequenceEvent.m_projectile.AddQueuedHitTimeSequence (queuedSeq);
								} 
								else if (origin != null) 
								{
									queuedSeq.PlayQueuedSequence (origin, 0, pendingSequenceEvent.m_parentSequence);
								}
							} 
							else 
							{
								if (sequenceMessage.hitTimes != null && sequenceMessage.hitTimes.length > 0) 
								{
									// A target in the "chargeattack" state keeps the sequence for
									// later. Otherwise the sequence starts part-way in, offset by
									// the time since the pending event was stamped.
									if (target.GetStateMachine () == null || target.GetStateMachine ().CurrentState == null || target.GetStateMachine ().CurrentState.Name != "chargeattack") 
									{
										// Converts milliseconds to seconds: 250 ms since the
										// event's timestamp gives a start offset of 0.25.
										time = 0.001 * (RxDate.Now (false) - pendingSequenceEvent.m_timestamp);
										if (origin != null) 
										{
											queuedSeq.PlayQueuedSequence (origin, time, null);
										}
									} 
									else 
									{
										target.AddQueuedHitTimeSequence (queuedSeq);
									}
								} 
								else 
								{
									// The flag on the pending event decides between that elapsed
									// offset and starting at 0.
									time = pendingSequenceEvent.m_buildElapsedTimeFromTimestamp ? 0.001 * (RxDate.Now (false) - pendingSequenceEvent.m_timestamp) : 0;
									if (origin != null) 
									{
										queuedSeq.PlayQueuedSequence (origin, time, null);
									}
								}
							}
							// A pending event is removed only once it has stopped running, so
							// later messages for a running event can still match it.
							if (!pendingSequenceEvent.IsRunning ()) 
							{
								target.RemovePendingSequenceEvent (pendingSequenceEvent);
							}
						} 
						else 
						{
							// Without a matching pending event, the target stores the sequence
							// until the event appears.
							target.QueueSequence (queuedSeq);
						}
					}
				} 
				else if (origin != null) 
				{
					// With no registered target, the sequence still plays on the origin from time
					// 0.
					queuedSeq.PlayQueuedSequence (origin, 0, null);
				}
			} 
			else if (origin != null) 
			{
				// The stop path names the sequence, ability and event to stop on the origin.
				var stopMessage = queuedSeq.m_message as RxSimulation_QueueSequenceOnTargets;
				queuedSeq.StopAbilitySequence(stopMessage.seqName, origin, (int)queuedSeq.m_baseMessage.abilityId, queuedSeq.m_baseMessage.eventUniqueId);
			}
		}
		/// <summary>
		/// Same matching rule as damage: a matching pending event plays the reaction now and is
		/// removed; otherwise the target queues it.
		/// </summary>
		static void OnQueueHitReactionOnTarget(RxSimulation_QueueHitReactionOnTarget message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = (RxActor)PSConverter.UntypedToObject (s_actorLookup[queuedSeq.m_baseMessage.targetActorId]);
			if (target != null) 
			{
				var pendingSequenceEvent = target.GetPendingSequenceEvent (queuedSeq.m_baseMessage.originActorId, queuedSeq.m_baseMessage.abilityId, queuedSeq.m_baseMessage.eventUniqueId);
				if (pendingSequenceEvent != null) 
				{
					queuedSeq.PlayHitReaction (target);
					target.RemovePendingSequenceEvent (pendingSequenceEvent);
				} 
				else 
				{
					target.QueueSequence (queuedSeq);
				}
			}
		}
		/// <summary>
		/// A matching pending event applies the damage now and is removed. Otherwise the damage
		/// waits on the target until the event appears.
		/// </summary>
		static void OnQueueDamageOnTarget(RxSimulation_QueueDamageOnTarget message) 
		{
			var queuedSeq = new RxQueuedSequence (message);
			var target = s_actorLookup[queuedSeq.m_baseMessage.targetActorId] as RxActor;
			if (target != null) 
			{
				var pendingSequenceEvent = target.GetPendingSequenceEvent (queuedSeq.m_baseMessage.originActorId, queuedSeq.m_baseMessage.abilityId, queuedSeq.m_baseMessage.eventUniqueId);
				if (pendingSequenceEvent != null) 
				{
					queuedSeq.PlayDamageEvent (target);
					target.RemovePendingSequenceEvent (pendingSequenceEvent);
				} 
				else 
				{
					target.QueueSequence (queuedSeq);
				}
			}
		}
		/// <summary>
		/// The award handlers pass the message straight to the UI, with no actor lookup.
		/// </summary>
		static void OnHeroAwardedXp(RxSimulation_HeroAwardedXP message) 
		{
			RxUI.OnLocalHeroAwardedXp (message);
		}
		static void OnHeroAwardedEventScore(RxSimulation_HeroAwardedEventScore message) 
		{
			RxUI.OnLocalHeroAwardedEventScore (message);
		}
		static void OnHeroAwardedTournamentScore(RxSimulation_HeroAwardedTournamentScore message) 
		{
			RxUI.OnLocalHeroAwardedTournamentScore (message);
		}
		static void OnHeroAwardedGuildScore(RxSimulation_HeroAwardedGuildScore message) 
		{
			RxUI.OnLocalHeroAwardedGuildScore (message);
		}
		/// <summary>
		/// If the currently selected actor becomes untargetable, both the global selection and the
		/// local hero's target are cleared.
		/// </summary>
		static void OnActorTargetableUpdated(RxSimulation_ActorTargetableUpdate message) 
		{
			var target = s_actorLookup[message.actorId] as RxActor;
			if (target != null) 
			{
				target.SetTargetable (message.isTargetable != 0);
				if (!target.IsTargetable () && RxBound.GetTargetedActor () == target) 
				{
					RxBound.SetTargetedActor (null);
					var hero = RxHeroLocal.FindPlayer ();
					if (hero != null) 
					{
						hero.SetTarget (null);
					}
				}
			}
		}
		/// <summary>
		/// Stores server debug data on the actor. Actor states also get the node, position and
		/// target data.
		/// </summary>
		static void OnReceiveDebugInfo(RxSimulation_SendDebugInfo message) 
		{
			var target = s_actorLookup[message.actorId] as RxActor;
			if (target != null) 
			{
				target.SetServerDebugInfo (message.debugInfo);
				if (target is RxActorState) 
				{
					var actorState = target as RxActorState;
					actorState.SetDebugNode (message.nodeId);
					actorState.SetDebugPos (message.x, message.z);
					var actorTarget = s_actorLookup[message.targetActorId] as RxActor;
					actorState.SetDebugTargetActor (actorTarget);
					actorState.SetDebugTargetPos (message.xTarget, message.zTarget);
				}
			}
		}
		static void OnActorHealthUpdateMessage(RxSimulation_ActorHealthUpdateMessage message) 
		{
			var target = s_actorLookup[message.actorId] as RxActor;
			if (target != null) 
			{
				target.ReceiveActorHealthUpdateMessage (message);
			}
		}
		static void OnActorLifetimeUpdateMessage(RxSimulation_LifetimeUpdateMessage message) 
		{
			var target = s_actorLookup[message.actorId] as RxActor;
			if (target != null) 
			{
				target.ReceiveActorLifetimeUpdateMessage (message);
			}
		}
		/// <summary>
		/// Only heroes with a positive score are affected. The floating text goes on the target
		/// when it is known and on the hero otherwise, and the score is added to the hero's running
		/// total.
		/// </summary>
		static void OnArenaScoreUpdateMessage(RxSimulation_ArenaScoreMessage message) 
		{
			var actor = GetRxActorForActorId(message.actorId);
			var target = GetRxActorForActorId(message.targetActorId);
			if (actor != null && actor is RxHero && message.scoreValue > 0) 
			{
				var hero = actor as RxHero;
				var textTarget = actor;
				if (target != null) 
				{
					textTarget = target;
				}
				hero.HandleArenaText (8u, message.scoreValue, textTarget, "none");
				hero.m_totalScore += message.scoreValue;
			}
		}
		/// <summary>
		/// Active equipment abilities load their VFX and play their sequence on the actor itself.
		/// Inactive ones stop the sequences with that name.
		/// </summary>
		static void OnEquipmentAbilityMessage (RxSimulation_EquipmentAbilityMessage message) 
		{
			var playerActor = s_actorLookup[message.actorId] as RxActorState;
			if (playerActor != null) 
			{
				var abilityId = RxActor.GetAbilityId (message.equipmentAbility);
				var abilitySequence = RxActor.GetStringFromAbilitiesDataById ("abilitySeq", abilityId);
				if (message.isActive != 0) 
				{
					RxAbilities.LoadOrUnloadAbilityVFX (message.equipmentAbility, true, playerActor);
					playerActor.PlayAbilitySequence (abilitySequence, playerActor, null, message.equipmentAbility, null, 0, null, false);
				}
				else 
				{
					playerActor.StopAbilitySequences (abilitySequence);
				}
			}
		}
		static void OnActorTeamChangeMessage (RxSimulation_ActorTeamChangeMessage message) 
		{
			var target = s_actorLookup[message.actorId] as RxActor;
			if (target != null) 
			{
				target.SetFaction (message.faction);
				target.SetTeam ((int)message.team);
			}
		}
		static void OnActorBuffUpdate (RxSimulation_ActorBuffUpdate message) 
		{
			var target = s_actorLookup[message.actorId] as RxActorState;
			if (target != null)
			{
				target.ReceiveBuffUpdateMessage(message);
			}
		}
		static void OnActorCounterUpdate (RxSimulation_ActorCounterUpdate message) 
		{
			var target = s_actorLookup[message.actorId] as RxActorState;
			if (target != null)
			{
				target.ReceiveCounterUpdateMessage(message);
			}
		}
		static void OnPlayerEnergyUpdateMessage (RxSimulation_PlayerEnergyUpdateMessage message) 
		{
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null) 
			{
				hero.HandleEnergyUpdateMessage(message);
			}
		}
		/// <summary>
		/// The pickup result is queued on the item as a message, not applied inside this handler.
		/// </summary>
		static void OnItemPickupResponseMessage(RxSimulation_ItemPickupResponseMessage message) 
		{
			var target = s_actorLookup[message.actorId] as RxItem;
			if (target != null) 
			{
				var pickupResponse = new RxMessage_PickupResponse(message.response);
				target.QueueMessage(pickupResponse);
			}
		}
		static void OnQuestStateChanged(RxQuest_QuestStateChanged message) 
		{
			RxQuestManager.OnQuestStateChanged(message);
			// Quest state 2 also notifies every item entity.
			if (message.state == 2) 
			{
				var entities = RxEntity.FindByType(RxEntityType.ENTITY_TYPE_ITEM);
				foreach (RxItem entity in entities)
				{
					entity.OnQuestCompleted(message.questId);
				}
			}
		}
		static void OnLevelComplete(RxQuest_LevelComplete message) 
		{
			RxQuestManager.OnLevelComplete(message);
		}
		static void OnLevelContinue(RxQuest_LevelContinue message) 
		{
			RxQuestManager.OnLevelContinue (message);
		}
		static void OnPlayerContinueData(RxSimulation_PlayerContinueDataMessage message) 
		{
			RxQuestManager.OnPlayerContinueData (message);
		}
		static void OnUseInventoryItemResponse(RxInventory_UseInventoryItemResponse message) 
		{
			var hero = RxHero.FindPlayerByIndex (message.playerIndex);
			if (hero != null) 
			{
				hero.HandleUseInventoryItemResponse (message);
			}
		}
		static void OnPlayerImmunityTimerMessage (RxSimulation_PlayerImmunityTimerMessage message) 
		{
			var hero = RxHero.FindPlayerByIndex (message.playerIndex);
			if (hero != null) 
			{
				hero.HandleImmunityTimerMessage (message);
			}
		}
		static void OnPlayerLevelUpMessage (RxSimulation_PlayerLevelUpMessage message) 
		{
			var hero = RxHero.FindPlayerByIndex (message.playerIndex);
			if (hero != null) 
			{
				hero.HandleLevelUpMessage (message);
			}
		}
		/// <summary>
		/// Reads a two-level table, keyed by difficulty and then level, that
		/// OnPlayerLevelLootInformationMessage fills. The result is null when either key is
		/// missing.
		/// </summary>
		public static RxSimulation_PlayerLevelLootInformation GetPlayerLevelLootInformation (int level, string difficulty) 
		{
			if (PlayScript.Dynamic.hasOwnProperty (s_lootLevelInfo, difficulty)) 
			{
				if (s_lootDifficultyGetter == null) 
				{
					s_lootDifficultyGetter = new PSGetIndex ();
				}
				var value = s_lootDifficultyGetter.GetIndexImplicitToObject (s_lootLevelInfo, difficulty);
				if (PlayScript.Dynamic.hasOwnProperty (value, level)) 
				{
					if (s_lootLevelGetter == null) 
					{
						s_lootLevelGetter = new PSGetIndex ();
					}
					return s_lootLevelGetter.GetIndexToReference<RxSimulation_PlayerLevelLootInformation> (value, level);
				}
			}
			return null;
		}
		/// <summary>
		/// Creates the difficulty bucket the first time that difficulty is seen, then stores the
		/// message under its level. A repeated difficulty and level pair overwrites the earlier
		/// message.
		/// </summary>
		static void OnPlayerLevelLootInformationMessage (RxSimulation_PlayerLevelLootInformation message) 
		{
			if (!PlayScript.Dynamic.hasOwnProperty (s_lootLevelInfo, message.difficulty)) 
			{
				if (s_lootDifficultySetter == null) 
				{
					s_lootDifficultySetter = new PSSetIndex ();
				}
				s_lootDifficultySetter.SetIndexToObject (s_lootLevelInfo, message.difficulty, Object_fn.Object ());
			}
			if (s_lootDifficultyUpdateGetter == null) 
			{
				s_lootDifficultyUpdateGetter = new PSGetIndex ();
			}
			var value = s_lootDifficultyUpdateGetter.GetIndexImplicitToObject (s_lootLevelInfo, message.difficulty);
			if (s_lootLevelSetter == null) 
			{
				s_lootLevelSetter = new PSSetIndex ();
			}
			s_lootLevelSetter.SetIndexToReference<RxSimulation_PlayerLevelLootInformation> (value, s_lootLevelSetter.ConvertIndex (value, message.level), message);
		}
		static void OnPlayerAdditionalSkillLevelUpMessage (RxSimulation_PlayerAdditionalSkillLevelUpMessage message) 
		{
			var hero = RxHero.FindPlayerByIndex (message.playerIndex);
			if (hero != null) 
			{
				hero.HandleAdditionalSkillLevelUpMessage (message);
			}
		}
		static void OnPlayerConnectionStatus(RxSimulation_PlayerConnectionStatus connectionStatus) 
		{
		}
		/// <summary>
		/// The hero is only queued for removal here, and the hero handles the actual removal.
		/// </summary>
		static void OnPlayerLeftMessage(RxSimulation_PlayerLeftMessage playerLeft) 
		{
			var hero = RxHero.GetHero (playerLeft.playerIndex);
			if (hero != null) 
			{
				hero.QueueRemove ();
			}
		}
		static void OnPaidContinueFailed (RxSimulation_PlayerPaidContinueFailureResponse msg) 
		{
			Rx3DDialogManager.instance.OnPaidContinueFailed();
		}
		static void OnPaidReviveFailed (RxSimulation_PlayerPaidReviveFailureResponse msg) 
		{
			Rx3DDialogManager.instance.OnPaidReviveFailed();
		}
		static void OnPaidReviveSucceeded (RxSimulation_PlayerPaidReviveSuccessResponse msg) 
		{
			Rx3DDialogManager.instance.OnPaidReviveSucceeded();
		}
		/// <summary>
		/// Walks backwards from the most recent entry, wrapping from slot 0 to slot 511, for at
		/// most s_historyLength steps. For example, with the write index at 0 the first slot
		/// checked is 511. Ids are 16-bit and only 512 are kept, so a match is unique. The result
		/// is null once an input has aged out.
		/// </summary>
		public static RxSimulation_PlayerInputMessage GetSentMessage (uint inputId) 
		{
			var index = s_historyWriteIndex;
			for (uint i = 0; i < s_historyLength; i++) 
			{
				if (index == 0)
				{
					index = PSConverter.ToUInt (s_sentHistory.length - 1d);
				} 
				else
				{
					index = PSConverter.ToUInt (index - 1d);
				}
				var rxSimulation_PlayerInputMessage = s_sentHistory [index];
				if (rxSimulation_PlayerInputMessage.inputId == inputId)
				{
					return rxSimulation_PlayerInputMessage;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the time since the last queued message, in seconds: a gap of 2500 getTimer
		/// milliseconds gives 2.5.
		/// </summary>
		public static double GetLastReceiveTime () 
		{
			var timer = getTimer_fn.getTimer ();
			var result = (timer - s_lastReceiveTime) / s_pingLagThreshold;
			return result;
		}
		static void OnCurrencyUpdate(RxSimulation_CurrencyUpdateMessage msg) 
		{
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null) 
			{
				hero.OnCurrencyUpdate(msg);
			}
		}
		static void OnTokenCurrencyUpdate(RxSimulation_TokenCurrencyUpdateMessage msg) 
		{
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null) 
			{
				hero.OnTokenCurrencyUpdate(msg);
			}
		}
		/// <summary>
		/// Returns 0 if a change is already in progress, 1 when there is no party and the map is
		/// set directly, 2 when a vote request was sent, and 3 when it was not. Returning to
		/// "b01mhub" after a completed level shortens the vote to 20000 ms.
		/// </summary>
		public static int RequestMapChange (string mapId, int voteType = -1, uint voteTimeInMs = 60000) 
		{
			if (s_changingMap) 
			{
				return 0;
			}
			RxLog.Info("MapPerformance: " + s_frameLagCount + " " + Number.toFixed (RxPerformanceTelemetry.GetMapFrameRate (), 2), null);
			if (RxPartyManager.instance.IsPartyEmpty()) 
			{
				SetNextMap(mapId);
				return 1;
			}
			if (voteType == -1) 
			{
				voteType = 1;
			}
			if (RxQuestManager.IsLevelComplete() && mapId == "b01mhub")
			{
				voteTimeInMs = 20000;
			}
			return RxPartyManager.instance.SendMapChangeVoteRequest (voteType, mapId, 0, (int)voteTimeInMs) ? 2 : 3;
		}
		/// <summary>
		/// Matchmaking is cancelled before the map name is sent. s_changingMap stays true until
		/// OnMapSelected clears it.
		/// </summary>
		public static void SetNextMap (string mapId) 
		{
			RxLog.Info ("set next map: " + mapId, null);
			if (RxPartyManager.instance.IsMatchmaking()) 
			{
				RxPartyManager.instance.CancelMatchmaking();
			}
			var message = new RxProgression_SetMapName();
			message.mapName = mapId;
			RxTransactionServer.instance.SendMessage(message);
			s_changingMap = true;
			RxUI.OnSimulationStateChanged (s_changingMap);
		}
		public static void SetWarmRefreshFlag (bool warmRefresh) 
		{
			s_warmRefresh = warmRefresh;
		}
		/// <summary>
		/// The listener is added before the "default" request goes out, so the response cannot
		/// arrive unhandled.
		/// </summary>
		public static void WaitMapSelected (System.Delegate callback) 
		{
			RxLog.Info ("wait map selected", null);
			s_mapSelectedCallback = callback;
			s_server.AddListener (25224u, new System.Action<RxNetMessageBase> (OnMapSelected));
			SendMapSelected ("default");
		}
		/// <summary>
		/// The callback gets the map name, reason and flags once, and the listener is then removed.
		/// s_changingMap is cleared even when no callback is waiting.
		/// </summary>
		static void OnMapSelected (RxNetMessageBase msg) 
		{
			var message = msg as RxSimulation_MapSelectedResponse;
			RxLog.Info ("on map selected: " + message.mapName + ", reason: " + message.mapReason, null);
			if (s_mapSelectedCallback != null) 
			{
				if (s_mapSelectedCallbackInvoker == null) 
				{
					s_mapSelectedCallbackInvoker = new PSInvoke (3);
				}
				s_mapSelectedCallbackInvoker.InvokeAction3<string, string, uint> (s_mapSelectedCallback, message.mapName, message.mapReason, message.flags);
				s_mapSelectedCallback = null;
				s_server.RemoveListener (25224u, new System.Action<RxNetMessageBase> (OnMapSelected));
			}
			s_changingMap = false;
			RxUI.OnSimulationStateChanged (s_changingMap);
		}
		/// <summary>
		/// The first call of a session always clears s_firstMapInSession. Only a "default" first
		/// request gets mapExtra "first" or "firstNoWelcome". A warm refresh is tagged "refresh"
		/// only on a later call, and the flag is consumed.
		/// </summary>
		public static void SendMapSelected (string mapName) 
		{
			var message = new RxSimulation_MapSelected();
			message.mapName = mapName;
			if (s_firstMapInSession)
			{
				s_firstMapInSession = false;
				if (mapName == "default")
				{
					if (RxLaunchParameters.GetBoolean("showWelcomeScreen"))
					{
						message.mapExtra = "first";
					}
					else
					{
						message.mapExtra = "firstNoWelcome";
					}
				}
			}
			else if (s_warmRefresh)
			{
				s_warmRefresh = false;
				message.mapExtra = "refresh";
			}
			RxLogin.SendMapSelected(message);
		}
		static void OnNextServer(RxProgression_NextServer nextServer) 
		{
			var host = nextServer.server;
			var port = nextServer.port;
			// newConnection reflects whether the server sent a non-empty host, checked before "default"
			// is replaced.
			var newConnection = host != null && String.get_length (host) > 0;
			RxLog.Info("got next server: " + host + ":" + port, null);
			// A "default" host means the current server URL is kept.
			if (host == "default") 
			{
				host = s_server.GetURL();
			}
			RxMaster.ChangeMap(host, (int)port, newConnection, false);
		}
		static void OnServerStatus(RxNetMessageBase msg) 
		{
			var message = msg as RxSimulation_ServerStatus;
			if (message != null && message.isDraining != 0) 
			{
				RxLog.Info("server is draining", null);
			}
		}
		/// <summary>
		/// Before each ping after the first, checks whether the previous ping's pong arrived. For
		/// example, with s_pingId at 5 it checks slot 4 for id 4. If the pong is missing, pingMax
		/// is fed into the filter as that ping's time and the slot is marked so the miss is counted
		/// once.
		/// </summary>
		static void SendPing() 
		{
			if (!s_pingFirst) 
			{
				var lastPingId = PSConverter.ToUInt (s_pingId - 1d);
				if (s_gotPing [(int)lastPingId & 15] != lastPingId) 
				{
					double responseTime = RxServerVars.instance.GetServerVars().pingMax;
					UpdatePing(responseTime);
					s_gotPing[(int)lastPingId & 15] = lastPingId;
				}
			}
			s_pingSendTime = getTimer_fn.getTimer();
			var message = new RxSimulation_Ping();
			// The id is taken before the increment and masked to 16 bits, so OnPong expects
			// s_pingId - 1.
			message.pingId = (s_pingId++) & 65535;
			SendMessageToSimulation(message);
		}
		/// <summary>
		/// Only the pong for the most recent ping is timed. An older pong counts as ping lag and
		/// goes into the last bucket.
		/// </summary>
		static void OnPong(RxNetMessageBase msg) 
		{
			var rxSimulation_Pong = msg as RxSimulation_Pong;
			if (rxSimulation_Pong != null) 
			{
				s_gotPing[(int)rxSimulation_Pong.pingId & 15] = rxSimulation_Pong.pingId;
				var expectedPingId = PSConverter.ToUInt (s_pingId - 1d) & 65535;
				if (rxSimulation_Pong.pingId == expectedPingId) 
				{
					double roundTripTime = getTimer_fn.getTimer() - s_pingSendTime;
					if (roundTripTime >= s_pingLagThreshold) 
					{
						s_pingLagCount++;
					}
					// The 0.1 ms floor keeps the first estimate and later samples above zero.
					if (roundTripTime < 0.1) 
					{
						roundTripTime = 0.1;
					}
					// Buckets are 100 ms wide and clamped to the last one. A 1500 ms round trip
					// gives 15, which is clamped to bucket 10.
					var index = PSConverter.ToInt (roundTripTime / 100);
					if (index >= s_pingBucketCount.length) 
					{
						index = PSConverter.ToInt (s_pingBucketCount.length - 1d);
					}
					s_pingBucketCount[index] = s_pingBucketCount [index] + 1;
					// The first timed pong seeds the estimate directly, with an error of rtt /
					// pingFilterScale. Later pongs are smoothed through UpdatePing.
					if (s_pingFirst) 
					{
						s_pingFirst = false;
						s_pingResponseTime = roundTripTime;
						s_pingResponseTimeError = roundTripTime / RxServerVars.instance.GetServerVars().pingFilterScale;
					} 
					else
					{
						UpdatePing(roundTripTime);
					}
				} 
				else 
				{
					s_pingLagCount++;
					var index = PSConverter.ToInt (s_pingBucketCount.length - 1d);
					s_pingBucketCount[index] = s_pingBucketCount[index] + 1;
				}
			}
		}
		/// <summary>
		/// Moves the estimate toward the sample by 1 / pingFilterScale, and moves the error toward
		/// the absolute deviation from the old estimate in the same way. With an estimate of 100, a
		/// sample of 200 and a scale of 8, the estimate becomes 112.5 and an error of 0 becomes
		/// 12.5. The UI is told only when the estimate changes.
		/// </summary>
		static void UpdatePing(double responseTime) 
		{
			var pingResponseTime = s_pingResponseTime;
			var deviation = responseTime - s_pingResponseTime;
			if (deviation < 0) 
			{
				deviation = -deviation;
			}
			double pingFilterScale = RxServerVars.instance.GetServerVars().pingFilterScale;
			s_pingResponseTime += (responseTime - s_pingResponseTime) / pingFilterScale;
			s_pingResponseTimeError += (deviation - s_pingResponseTimeError) / pingFilterScale;
			if (s_pingResponseTime != pingResponseTime) 
			{
				RxUI.OnPingResponseTimeUpdated(s_pingResponseTime);
			}
		}
		/// <summary>
		/// Bit 1 of flags carries the enable request.
		/// </summary>
		public static void SendPlayerImmunityRequest(bool enable) 
		{
			var message = new RxSimulation_PlayerImmunityRequest();
			if (enable) 
			{
				message.flags |= 1;
			}
			SendMessageToSimulation(message);
		}
		/// <summary>
		/// Sent only when the server vars exist and enableImmunityRequest is nonzero.
		/// </summary>
		public static void OnSwfHide(bool enable) 
		{
			if (RxServerVars.instance.GetServerVars() != null && RxServerVars.instance.GetServerVars().enableImmunityRequest != 0) 
			{
				var message = new RxSimulation_OnSwfHide();
				if (enable)
				{
					message.flags |= 1;
				}
				SendMessageToSimulation(message);
			}
		}
		/// <summary>
		/// Node fields are masked to 16 bits, so a node of -1 is sent as 65535. The input id is
		/// incremented before the player index check, so a rejected call still uses up an id and
		/// returns 0. Accepted inputs are sent, stored in the ring history, and reset the idle
		/// timer.
		/// </summary>
		public static uint SendInputMessage (int buttonName, object actor, int localHeroNode, int node = -1, int abilityId = 0, int abilityIndex = 0) 
		{
			var message = new RxSimulation_PlayerInputMessage();
			message.playerIndex = GetPlayerIndex ();
			message.buttonName = (uint)buttonName;
			message.actorId = (int)LookupActorId (actor);
			message.localHeroNode = (uint)(localHeroNode & s_undefinedNode);
			message.node = (uint)(node & s_undefinedNode);
			message.inputId = ((++s_inputSequenceNumber) & 65535);
			message.abilityId = (uint)abilityId;
			message.abilityIndex = (uint)abilityIndex;
			if (message.playerIndex < 0) 
			{
				RxLog.Error("SendInputMessage - bad player index", null);
				return 0;
			}
			SendMessageToSimulation(message);
			s_sentHistory [s_historyWriteIndex++] = message;
			if (s_historyWriteIndex >= s_sentHistory.length) 
			{
				s_historyWriteIndex  = 0;
			}
			if (s_historyLength < s_sentHistory.length) 
			{
				s_historyLength ++;
			}
			s_idleTimer = 0;
			return message.inputId;
		}
		/// <summary>
		/// Sends button 9 with the hero's closest path node. A hero without a path mover sends -1,
		/// which goes out as 65535.
		/// </summary>
		public static void SendIdlePing() 
		{
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null) 
			{
				var posCmd = -1;
				if (hero.m_pathMover != null)
				{
					posCmd = hero.m_pathMover.GetClosestNode();
				}
				SendInputMessage(9, hero, posCmd, 0, 0, 0);
			}
		}
		public static void SendItemPickupRequest(RxItem item) 
		{
			if (item != null) 
			{
				var message = new RxSimulation_ItemPickupRequestMessage();
				message.actorId = (int)LookupActorId(item);
				SendMessageToSimulation(message);
			}
		}
		/// <summary>
		/// Ignores creation messages for ids already registered. It then dispatches on actor type,
		/// and any type not listed creates nothing.
		/// </summary>
		static void OnCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			if (!s_simulationInitialized) 
			{
				RxLog.Error("OnCreateActorMessage simulation is not initialized", Object_fn.Object(new string[]{"actorType","actorId"}, new object[]{createActor.actorType, createActor.actorId}));
				return;
			}
			if (!PSUnaryOperation.UntypedEqualsNull (s_actorLookup [createActor.actorId])) 
			{
				return;
			}
			RxProfiler.BeginSection("CreateActor");
			switch (createActor.actorType) 
			{
			case 0u:
			case 1u:
			case 2u:
			case 3u:
			case 4u:
			case 7u:
			case 9u:
			case 12u:
			case 14u:
				CreateActorStateFromCreateActorMessage(createActor);
				break;
			case 5:
				CreateHeroFromCreateActorMessage(createActor);
				break;
			case 10:
				CreateItemFromCreateActorMessage(createActor);
				break;
			case 11:
				CreateProjectileFromCreateActorMessage(createActor);
				break;
			case 8:
				CreatePortalFromCreateActorMessage(createActor);
				break;
			}
			RxProfiler.EndSection("CreateActor");
		}
		/// <summary>
		/// The local hero, found by matching gukey to the user id, is initialized at once and
		/// becomes the camera target. Other heroes are created now but only initialized later by
		/// Update. Both kinds are registered immediately, so later messages can find them.
		/// </summary>
		public static void CreateHeroFromCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			var view = s_view;
			var gameCamera = s_gameCamera;
			RxLog.Trace("hero", "create actor hero: " + createActor.playerIndex, null);
			var nodes = RxPath2.Create2(createActor.entityNode0, createActor.entityNode1);
			RxHero hero;
			if (createActor.playerGukey == RxUserCredentials.GetID())
			{
				hero = RxJoin.GetLocalHero();
				if (hero == null)
				{
					RxLog.Error("hero is null in OnCreateActorMessage", Object_fn.Object(new string[]{"requestedPlayer0", "playerIndex", "hasHeroLocalPLayer"}, new object[]{RxJoin.RequestedPlayer0(), createActor.playerIndex, RxHeroLocal.FindPlayer() != null}));
				}
				RxLog.Trace ("hero", "init hero and set camera target", null);
				hero.m_actorTypeFromMessage_DEBUG = (int)createActor.actorType;
				hero.InitializeHeroFromCreateActorMessage (view, gameCamera, createActor, createActor.entitySpawner, createActor.level, createActor.xpIncrementLevel, createActor.spawnNode);
				hero.InitializeHealth (createActor.health, createActor.healthMax);
				gameCamera.SetTarget (hero);
				RxMain.instance.ResetFrameSkip ();
			} 
			else
			{
				hero = new RxHero (createActor.playerGukey, createActor.playerIndex, createActor.spawnNode);
				var item = new RxHeroInitData (hero, createActor);
				s_heroInitData.push (item);
			}
			s_actorLookup [createActor.actorId] = hero;
			s_actorIdReverseLookup [hero.m_creationID] = createActor.actorId;
			hero.OnCreated ();
		}
		public static void CreateActorStateFromCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			var view = s_view;
			var gameCamera = s_gameCamera;
			var csv = RxMaster.GetSpawnerCSV();
			if (csv == null)
			{
				RxLog.Error("spawnerData is null in OnCreateActorMessage", null);
			}
			// The message's team is used only for movable pets. For other types the team starts at
			// 0, and the spawner CSV "team" column overrides it when present.
			var team = PSConverter.ToInt((createActor.actorType != RxSimulation_ActorType.petMoveable) ? (object)0 : (object)createActor.team);
			var mappedString = csv.GetMappedString("team", createActor.entitySpawner);
			if (mappedString != null && String.get_length(mappedString) > 0 && createActor.actorType != RxSimulation_ActorType.petMoveable)
			{
				try
				{
					// valueOf throws ArgumentError for an unknown team name, and the catch falls
					// back to team 0.
					team = RxSimulation_ActorTeam.valueOf(mappedString);
				}
				catch (ArgumentError)
				{
					team = 0;
					RxLog.Error("Unrecognized team name on spawner, defaulting to enemy", Object_fn.Object(new string[]{"teamName", "spawnerName"}, new object[]{mappedString, createActor.entitySpawner}));
				}
			}
			var faction = RxEntityType.ENTITY_TYPE_ENEMY;
			// Friendly and neutral teams get the friendly and neutral entity types; every other
			// team is an enemy.
			switch (team)
			{
			case RxSimulation_ActorTeam.friendly:
				faction = RxEntityType.ENTITY_TYPE_FRIENDLY;
				break;
			case RxSimulation_ActorTeam.neutral:
				faction = RxEntityType.ENTITY_TYPE_NEUTRAL;
				break;
			default:
				faction = RxEntityType.ENTITY_TYPE_ENEMY;
				break;
			}
			// An ownerId of 0 means no owner, and an unregistered owner id also yields null.
			var owner = (createActor.ownerId != 0) ? ((RxActor)PSConverter.UntypedToObject(s_actorLookup[createActor.ownerId])) : null;
			RxActorState rxActorState;
			// Buildings use RxBuildingActor, which is not given spawnedSeqAbilityId.
			if (createActor.actorType == RxSimulation_ActorType.building)
			{
				rxActorState = new RxBuildingActor(RxEntityPhase.ENTITY_PHASE_NPC, faction, createActor.entityId, owner);
			}
			else
			{
				rxActorState = new RxActorState(RxEntityPhase.ENTITY_PHASE_NPC, faction, createActor.entityId, owner, createActor.spawnedSeqAbilityId);
			}
			if (createActor.spawnerOverrides != null)
			{
				foreach (var current in createActor.spawnerOverrides)
				{
					rxActorState.AddSpawnerOverride(current.spawnerField, current.overrideValue);
				}
			}
			rxActorState.m_actorTypeFromMessage_DEBUG = (int)createActor.actorType;
			rxActorState.InitializeActorStateFromCreateActorMessage(view, gameCamera, createActor, createActor.entitySpawner, team, createActor.faction, createActor.level, createActor.xpIncrementLevel, createActor.spawnNode, createActor.dead, null);
			rxActorState.InitializeHealth(createActor.health, createActor.healthMax);
			rxActorState.EnableClick(createActor.clickable != 0);
			rxActorState.SetHealthBarOverride(createActor.healthBarOverride != 0, createActor.noHealthBarOverride != 0);
			if (createActor.isInteractiveOverride != 0)
			{
				rxActorState.interactiveOverride = true;
			}
			if (createActor.animationOverrides != null)
			{
				var sequence = rxActorState.GetSequence();
				if (sequence == null)
				{
					RxLog.Error("seq is null in OnCreateActorMessage", null);
				}
				foreach (RxSimulation_AnimationOverride current2 in createActor.animationOverrides)
				{
					sequence.SetAnimationOverride(current2.oldAnim, current2.newAnim);
				}
			}
			// Registration happens after initialization. The quest manager is notified last, with
			// the quests this actor triggers.
			s_actorLookup[createActor.actorId] = rxActorState;
			s_actorIdReverseLookup[rxActorState.m_creationID] = createActor.actorId;
			rxActorState.OnCreated();
			RxQuestManager.OnActorCreated(rxActorState, createActor.triggeredQuests);
		}
		public static void CreateItemFromCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			var view = s_view;
			var gameCamera = s_gameCamera;
			var nodes = RxPath2.Create2(createActor.entityNode0, createActor.entityNode1);
			string abilityName = null;
			var newItem = new RxItem ();
			// An empty ability name is passed on as null.
			if (createActor.abilityName != null && String.get_length (createActor.abilityName) > 0) 
			{
				abilityName = createActor.abilityName;
			}
			newItem.InitializeItemFromCreateActorMessage (view, gameCamera, createActor, nodes, createActor.entitySpeed, createActor.entityAngle, createActor.entityItem, createActor.spawnNode, createActor.level, abilityName);
			s_actorLookup [createActor.actorId] = newItem;
			s_actorIdReverseLookup [newItem.m_creationID] = createActor.actorId;
			newItem.OnCreated ();
		}
		/// <summary>
		/// Projectiles are not put in the lookup tables, so later messages that use their actor id
		/// do not find them. Target and owner ids of 0 mean none.
		/// </summary>
		public static void CreateProjectileFromCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			var view = s_view;
			var gameCamera = s_gameCamera;
			var nodes = RxPath2.Create2(createActor.entityNode0, createActor.entityNode1);
			var newProj = new RxProjectile ();
			var target = (RxActor)PSConverter.UntypedToObject (createActor.targetId == 0 ? null : (object)s_actorLookup [createActor.targetId]);
			var origin = (RxActor)PSConverter.UntypedToObject (createActor.ownerId == 0 ? null : (object)s_actorLookup [createActor.ownerId]);
			newProj.InitializeProjectileFromCreateActorMessage (view, gameCamera, createActor, createActor.entitySpawner, nodes, createActor.entitySpeed, target, origin, createActor.abilityName, null, null, createActor.className, createActor.spawnNode);
			newProj.OnCreated ();
		}
		public static void CreatePortalFromCreateActorMessage(RxSimulation_CreateActorMessage createActor) 
		{
			var view = s_view;
			var gameCamera = s_gameCamera;
			RxPortal portal = new RxPortal ();
			// A nonzero playerIndex in the message becomes the portal's boolean argument.
			portal.InitializePortalFromCreateActorMessage (view, gameCamera, createActor, createActor.entitySpawner, createActor.spawnNode, createActor.playerIndex != 0);
			s_actorLookup [createActor.actorId] = portal;
			s_actorIdReverseLookup [portal.m_creationID] = createActor.actorId;
			portal.OnCreated ();
		}
		/// <summary>
		/// A null object maps to id 0. Otherwise the server id is found through the actor's
		/// creation id in the reverse table.
		/// </summary>
		public static uint LookupActorId(object @object) 
		{
			if (@object == null)
			{
				return 0;
			}
			var rxActor = @object as RxActor;
			var creationId = rxActor.m_creationID;
			return PSConverter.ToUInt ((object)s_actorIdReverseLookup [creationId]);
		}
		/// <summary>
		/// Viewer time only moves forward and is otherwise advanced by Update, while sim time
		/// always takes the latest value. With a viewer time of 10.5 and a sim time of 10.2,
		/// GetViewerDeltaTime returns 0.3.
		/// </summary>
		public static void SetViewerSimulationTime(double simTime) 
		{
			if (simTime > s_viewerGameTime) 
			{
				s_viewerGameTime = simTime;
			}
			s_viewerSimGameTime = simTime;
		}
		public static double GetViewerDeltaTime() 
		{
			return s_viewerGameTime - s_viewerSimGameTime;
		}
		public static string GetStatsString () 
		{
			return null;
		}
		public static double GetPingResponseTime() 
		{
			return s_pingResponseTime;
		}
		public static double GetPingResponseTimeError() 
		{
			return s_pingResponseTimeError;
		}
		/// <summary>
		/// Every call increments the counter. The recorded node and position move only when the
		/// target is more than 500 units from the last recorded spot (squared distance 250000), so
		/// nearby repeats are not logged again.
		/// </summary>
		public static void InvisibleAttack(RxActor attacker, RxActor target) 
		{
			if (target.m_pathMover == null) 
			{
				return;
			}
			var pos = target.GetPos ();
			var distance = RxVector4.DistanceSquared3 (pos, s_invisibleAttackPos);
			if (distance > 250000)
			{
				var actorState = target as RxActorState;
				s_invisibleAttackNode = (uint)actorState.m_pathMover.GetClosestNode ();
				s_invisibleAttackPos = actorState.m_pathMover.GetPos ();
				RxLog.Warning("InvisibleAttack", Object_fn.Object(new string[]{"attacker", "target", "node", "pos"}, new object[]{attacker.m_spawnerName, target.m_spawnerName, s_invisibleAttackNode, s_invisibleAttackPos}));
			}
			s_invisibleAttacks++;
		}
		/// <summary>
		/// Skipped when there is no mover, the node is 0, or the node is the attacker's own closest
		/// node. Otherwise the node distance is averaged with weight 1/4: an average of 0 and a
		/// distance of 8 gives 2.
		/// </summary>
		public static void TrackAttackDistance(RxActor attacker, uint attackingNode) 
		{
			if (attacker.m_pathMover == null) 
			{
				return;
			}
			if (attackingNode == 0) 
			{
				return;
			}
			var closestNode = attacker.m_pathMover.GetClosestNode();
			if ((long)attackingNode == closestNode) 
			{
				return;
			}
			var nodePos = RxActor.GetNodePos(closestNode);
			var attackingNodePos = RxActor.GetNodePos((int)attackingNode);
			var distance = RxVector4.Distance3(nodePos, attackingNodePos);
			s_attackDistance += (distance - s_attackDistance) / 4;
			s_attackDistancePos = nodePos;
		}
		public static bool IsChangingMap() 
		{
			return s_changingMap;
		}
		/// <summary>
		/// Server-requested map changes follow the same path as local requests, with the default
		/// vote settings.
		/// </summary>
		static void OnMapChangeMessageReceived(RxSimulation_ChangeMapMessage msg) 
		{
			RequestMapChange (msg.mapName, -1, 60000);
		}
		/// <summary>
		/// The NaN and empty values are placeholders that Initialize overwrites before Update can
		/// read them.
		/// </summary>
		static bool s_simulationInitialized = false;
		static double s_viewerGameTime = double.NaN;
		static double s_viewerSimGameTime = double.NaN;
		static double s_lastReceiveTime = double.NaN;
		static double s_idleTimer = double.NaN;
		static bool s_pingFirst = false;
		static Vector<uint> s_gotPing = new Vector<uint> (0, false);
		static double s_pingResponseTime = 0;
		static double s_pingResponseTimeError = 0;
		static double s_attackDistance = double.NaN;
		/// <summary>
		/// Eleven buckets of 100 ms each; the last one also collects stale pongs and clamped long
		/// round trips.
		/// </summary>
		static Vector<int> s_pingBucketCount = new Vector<int> (11, false);
		static double s_statusTimer = double.NaN;
		static bool s_firstMapInSession = true;
		/// <summary>
		/// Set by SetNextMap and cleared by OnMapSelected. RequestMapChange refuses new requests
		/// while it is set.
		/// </summary>
		static bool s_changingMap = false;
		static bool s_warmRefresh = false;
		/// <summary>
		/// Dynamic object keyed by difficulty, then level, holding loot information messages.
		/// </summary>
		static object s_lootLevelInfo = Object_fn.Object();
	}
}
