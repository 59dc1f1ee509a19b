/*
 * Sets up the state of a spawned actor and its visuals. Two entry points, one reading entity XML
 * and one reading a create-actor message, both feed InitializeActorState. That method reads
 * spawner CSV columns, resolves a mimicked character, and builds the idle path, path mover,
 * animation sequences, script listeners and bars. InitializeActorVisuals runs separately: it loads
 * the character model, which may arrive later through the OnModelLoaded callback into SetModel,
 * then plays aura and faction VFX and restarts stored VFX. An active character swap replaces the
 * character name everywhere GetCharacter is read. Stance and idle-sequence changes replay the idle
 * sequence only while the state machine is in "idle".
 */
using away3d;
using away3d.primitives;
using engine.asset;
using engine.core;
using engine.graphics.material;
using engine.math;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.utils;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.graphics.vfx;
using game.inventory;
using game.messages.simulation;
using game.network;
using game.npcscripting;
using game.pathfinding;
using game.scene;
using game.ui3d.hud;
using game.ui;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;

namespace game.actor
{
    /// <summary>
    /// RxActorState
    /// </summary>
    public partial class RxActorState:RxActor
    {
        /// <summary>
        /// Six column names indexed by position; the last three entries are all abilitySetDungeon,
        /// so indices 3, 4 and 5 name the same column.
        /// </summary>
        private static readonly Array ABILITY_SET_COLUMN_NAMES =
            Array_fn.Array(new object[]
                {"abilitySet", "abilitySetHeroic", "abilitySetSuperHeroic", "abilitySetDungeon", "abilitySetDungeon", "abilitySetDungeon"});

        /// <summary>
        /// Color flash multipliers, one per channel; R, G, B and A all start at 1.0.
        /// </summary>
        protected double m_colorFlashR = 1.0;

        protected double m_colorFlashG = 1.0;

        protected double m_colorFlashB = 1.0;

        protected double m_colorFlashA = 1.0;

        protected double m_reactFlashTime;

        protected double m_colorFlashTime;

        private int m_questVFXState;

        private Vector<string> m_linkedQuests;

        private bool m_tutorialTarget;

        private RxNPCScript m_npcScript;

        private bool m_reevaluateNPCScript = true;

        protected bool m_hiddenDueToScript;

        private RxApprenticeLabel m_contextualLabel;

        protected bool m_reevaluateContextualScript = true;

        protected RxActorHealthBar m_healthBar3D;

        protected bool m_healthBarOverride;

        protected bool m_noHealthBarOverride;

        protected RxActorLifetimeBar m_lifetimeBar3D;

        /// <summary>
        /// Channel indices 0 to 2 select a slot in m_desiredVFXNames and m_vfxChains, which are
        /// both created with VFX_CHANNEL_COUNT entries. InitializeActorVisualsBasic plays the
        /// spawner aura on the aura channel and the battle pet raid VFX on the contextual channel,
        /// and InitializeFactionVFX also uses the aura channel.
        /// </summary>
        protected const int VFX_CHANNEL_CONTEXTUAL = 0;

        protected const int VFX_CHANNEL_BUFF = 1;

        protected const int VFX_CHANNEL_AURA = 2;

        protected const int VFX_CHANNEL_COUNT = 3;

        private RxWorldFXChain m_loadingVFXChain;

        /// <summary>
        /// One desired VFX name per channel; the vector is created with VFX_CHANNEL_COUNT (3)
        /// entries.
        /// </summary>
        private Vector<string> m_desiredVFXNames = new Vector<string>(VFX_CHANNEL_COUNT);

        private Vector<RxWorldFXChain> m_vfxChains = new Vector<RxWorldFXChain>(VFX_CHANNEL_COUNT);

        /// <summary>
        /// Default idle sequence. InitializeActorState replaces it with a non-empty
        /// idleOverrideSequence from the spawner CSV, and SetIdleSequence can change it later.
        /// </summary>
        protected string m_idleSequenceName = "seqIdle";

        /// <summary>
        /// Default run sequence; only SetRunSequence changes it in this code.
        /// </summary>
        protected string m_runSequenceName = "seqRun";

        protected double m_footStepTime;

        protected int m_footStepIndex;

        protected double m_moveDelay = double.NaN;

        protected double m_heldTimer = 0;

        protected int m_newPathDest;

        private bool m_actorVisualsInitialized;

        protected double m_attackTimer;

        protected double m_stunTimer;

        private bool m_critDeath;

        protected double m_origShadowPlaneX;

        protected double m_origShadowPlaneZ;

        /// <summary>
        /// Set from the dead argument of InitializeActorState (any nonzero value means dead);
        /// SetInitialState starts in "death" when it is true.
        /// </summary>
        protected bool m_dead;

        protected double m_silenceTimeRemaining;

        /// <summary>
        /// Read from the spawner CSV auraRadius column in InitializeActorVisualsBasic; stays 0
        /// until then.
        /// </summary>
        private double m_auraRadius = 0;

        /// <summary>
        /// Recorded only by SetInitialState when the actor starts dead, together with
        /// m_lastTransition set to "death".
        /// </summary>
        protected RxState m_lastState;

        protected string m_lastTransition;

        protected double m_pathDelta;

        /// <summary>
        /// Both sim vectors are allocated fresh in InitializeActorState.
        /// </summary>
        protected RxVector4 m_simPosition;

        protected bool m_requestPath = true;

        protected RxActor m_simTarget;

        protected RxVector4 m_simTargetPosition;

        protected Sprite m_simNodeDebugSprite;

        protected Sprite m_simDebugSprite;

        private Sprite m_debugSpot;

        /// <summary>
        /// The pick model and pick sequence are created only when the controller type is "mouse",
        /// so they stay null for other controllers.
        /// </summary>
        private RxModel m_pickObject;

        private RxSequence m_pickSequence;

        private bool m_pickOn;

        // how many instances of RxModels have asked that this object be hidden?
        private uint m_hideModelCount;

        protected bool m_local = true;

        private dynamic m_baseCharPartSlotToModelUrlMap;

        private RxEquipmentInventory m_npcEquipmentInventory;

        private bool m_refreshEquipmentModels;

        protected string m_sequenceAnimation;

        protected string m_attackAnimation;

        protected string m_attackTransition;

        protected bool m_movable;

        protected int m_immovable;

        private object m_coolDown = Object_fn.Object();

        protected object m_available = Object_fn.Object();

        protected object m_buffs = Object_fn.Object();

        protected int m_simNode = -1;

        private RxVector4 m_lastAnimationPos = new RxVector4(0, 0, 0, 0);

        private RxVector4 m_lastRealPos = new RxVector4(0, 0, 0, 0);

        protected int m_chargeEndNode = -1;

        /// <summary>
        /// Target and current angle both start at the spawn angle passed to InitializeActorState.
        /// </summary>
        protected double m_targetAngle;

        protected double m_currentAngle;

        protected RxVector4 m_targetOffset = new RxVector4(0, 0, 0, 0);

        protected RxVector4 m_currentOffset = new RxVector4(0, 0, 0, 0);

        protected RxActor m_actorToMimic;

        public const int TOOLTIP_Y_OFFSET = 20;

        public const int TOOLTIP_Y_OFFSET_WITH_NAME_PLATE = 45;

        /// <summary>
        /// Stays -1 until InitializeActorState queues the spawner load; m_animLoadHandle then
        /// receives the same handle.
        /// </summary>
        private int m_loadHandle = -1;

        private int m_animLoadHandle = -1;

        /// <summary>
        /// RestartAllVFX skips any VFX entry found in this list.
        /// </summary>
        private Vector<RxVFXData> m_pendingVFX = new Vector<RxVFXData>();

        /// <summary>
        /// Last animation played; PlayLastAnimation replays it onto model 0 once a mesh exists.
        /// </summary>
        protected RxAnimData m_lastAnim = new RxAnimData();

        private int m_playVFXCount;

        protected RxMaterial m_editorNeglectedMaterial;

        protected RxHeroNamePlate m_namePlate3D;

        protected RxLocalHeroNamePlate m_localnamePlate3D;

        /// <summary>
        /// Ordered swap list; only the first non-null entry counts, and it overrides the character
        /// name, spawner-scale use and attachment hiding.
        /// </summary>
        public Vector<RxCharacterSwapData> m_characterSwaps = new Vector<RxCharacterSwapData>();

        protected int m_receivedRunToNode = -1;

        protected bool m_receivedRunToNodeEvent;

        protected double m_receivedRunToNodeSpeed;

        protected int m_receivedRunToNodeInputSequenceNumber;

        protected bool m_receivedRunActorEvent;

        protected RxActor m_receivedRunActor;

        protected int m_receivedRunActorNode0;

        protected int m_receivedRunActorNode1;

        protected int m_receivedRunActorAttackNodeIndex;

        protected string m_receivedRunActorAbility;

        protected int m_receivedRunActorAbilityIndex;

        protected double m_receivedRunActorSpeed = double.NaN;

        protected int m_receivedRunActorNodeInputSequenceNumber;

        protected bool m_receivedXPEvent;

        protected uint m_receivedXP;

        protected uint m_receivedAdditionalSkillXP;

        protected uint m_receivedLevel;

        protected uint m_receivedXPIncrementLevel;

        protected bool m_receivedAttackActorEvent;

        protected RxActor m_receivedAttackActor;

        protected string m_receivedAttackActorAbility;

        protected int m_receivedAttackActorAbilityIndex;

        protected double m_receivedAttackActorSpeed = double.NaN;

        protected int m_receivedAttackActorInputSequenceNumber;

        protected int m_receivedAttackActorAttackNodeIndex;

        protected bool m_receivedPlaySequenceEvent;

        protected string m_receivedSequence;

        protected int m_receivedSequenceAbilityId = -1;

        protected RxActor m_receivedSequenceInteractor;

        /// <summary>
        /// When the character equals this name and ownerId is not -1, InitializeActorState adopts
        /// the owner actor's character. IsCharacterValid returns false while this name is still the
        /// character.
        /// </summary>
        public const string CHARACTER_MIMIC_OWNER = "mimicowner";

        /// <summary>
        /// Sparse table keyed by inventory location; the static constructor fills only indices 2 to
        /// 6, 13 and 61.
        /// </summary>
        private static readonly Array s_inventoryLocationToCharacterPartSlot = new Array();

        private Vector<RxWorldFXChain> m_vfxSpawnedByNameList;

        private Dictionary m_queuedVFXs;

        private const int NUM_PATH_REQUESTS_PER_FRAME = 1;

        private static int s_requestsRemaining = 0;

        private static Array s_requestQueue = new Array();

        public static int s_targetPathTime = 0;

        private const double RUN_SPEED_EPSILON = 0.05;

        /// <summary>
        /// Hit interrupt type names by index; indices 0, 1 and 2 all name normal, so any of them
        /// gives the same type.
        /// </summary>
        private static Vector<string> s_hitInterruptTypes = Vector_fn.Vector<string>(new string[] {
            "normal",
            "normal",
            "normal",
            "knockback",
            "down",
            "backdown",
            "stun",
            "flee",
            "polymorph",
            "poison",
            "silence"});

        private static double s_knockbackDeltaAngleLimitDeg = 30;

        /// <summary>
        /// Fills the location-to-slot table once before first use: locations 2 to 6 map to slot
        /// names 0 to 4, location 13 to slot name 5 and location 61 to slot name 6. For example,
        /// location 13 yields CHARACTER_SLOT_NAMES[5]. Every other index stays unset.
        /// </summary>
        static RxActorState()
        {
            s_inventoryLocationToCharacterPartSlot[2] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[0];
            s_inventoryLocationToCharacterPartSlot[3] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[1];
            s_inventoryLocationToCharacterPartSlot[4] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[2];
            s_inventoryLocationToCharacterPartSlot[5] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[3];
            s_inventoryLocationToCharacterPartSlot[6] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[4];
            s_inventoryLocationToCharacterPartSlot[13] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[5];
            s_inventoryLocationToCharacterPartSlot[61] = RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[6];
        }

        public RxActorState(int phase, int type, string entityId, RxActor owner, int spawnedAbilityId)
            : base(phase, type, entityId, 65280, owner, spawnedAbilityId)
        {
            // m_specialAbility starts as an array of four null entries.
            m_specialAbility = new Array(null, new object[] {null, null, null, null});
        }

        public virtual bool healthBarOverride
        {
            get
            {
                return m_healthBarOverride;
            }
        }

        public virtual bool noHealthBarOverride
        {
            get
            {
                return m_noHealthBarOverride;
            }
        }

        /// <summary>
        /// Reads position, lifetime, owner, angle, optional trigger point and idle path nodes from
        /// the entity XML, then hands everything to InitializeActorState. The XML is stored in
        /// m_entityXML before any reading.
        /// </summary>
        public virtual void InitializeActorStateFromXML(View3D view, RxGameCamera gameCamera, XML entityXML,
            string spawnerName, int team, int faction, int level, int xpIncrementLevel, int spawnNode, int dead,
            string controllerName)
        {
            m_entityXML = entityXML;
            // A missing triggerx or triggery attribute becomes NaN, which InitializeActorState
            // turns into a trigger index of -1.
            double triggerX = PSConverter.ToNumber(
                                  !entityXML.hasOwnProperty("@triggerx")
                                      ? (object) double.NaN
                                      : entityXML[E4X.Elements(E4X.Attribute("triggerx"))]);
            double triggerY = PSConverter.ToNumber(
                                  !entityXML.hasOwnProperty("@triggery")
                                      ? (object) double.NaN
                                      : entityXML[E4X.Elements(E4X.Attribute("triggery"))]);
            Vector<uint> idlePath = new Vector<uint>();
            // One pooled vector is reused for every path node and returned to the pool after the
            // loop; the reference is then nulled so it cannot be touched after release.
            RxVector4 nodePos = RxVector4.PoolAlloc();
            int nodeIndex;
            XML node;
            var pathNodes = entityXML["path"];
            foreach (object pathNode in pathNodes)
            {
                node = (XML) pathNode;
                // The node's XML y goes into the vector's z component, with y fixed at 0 and w at
                // 1, matching the x/z ground plane used by the nav lookup.
                nodePos.Set(PSConverter.ToNumber(node[E4X.Elements(E4X.Attribute("x"))]), 0f,
                    PSConverter.ToNumber(node[E4X.Elements(E4X.Attribute("y"))]), 1f);
                nodeIndex = (RxPath.GetNearestNode(RxActor.s_nav, nodePos));
                // GetNearestNode returns -1 when no nav node is found; that case is only logged
                // here and marked with uint.MaxValue below.
                if (nodeIndex == -1)
                {
                    RxLog.Warning("Idle path has bad node", Object_fn.Object(new[] {"spawnerName", "nodePosX","nodePosZ"}, new object[] {spawnerName, nodePos.x, nodePos.z}));
                }
                // Each idle path entry is the nearest node found; a bad node is pushed as
                // uint.MaxValue, which InitializeActorState swaps for the spawn node.
                idlePath.push(nodeIndex == -1 ? uint.MaxValue : (uint) nodeIndex);
            }
            RxVector4.PoolFree(nodePos);
            nodePos = null;
            // ownerId is parsed as an int, while maxlifetime stays a number until
            // InitializeActorState truncates it.
            InitializeActorState(
                view, gameCamera, PSConverter.ToNumber(entityXML[E4X.Elements(E4X.Attribute("x"))]),
                PSConverter.ToNumber(entityXML[E4X.Elements(E4X.Attribute("y"))]),
                PSConverter.ToNumber(entityXML[E4X.Elements(E4X.Attribute("maxlifetime"))]), triggerX, triggerY,
                PSConverter.ToInt(entityXML[E4X.Elements(E4X.Attribute("ownerId"))]),
                PSConverter.ToNumber(entityXML[E4X.Elements(E4X.Attribute("angle"))]), idlePath, spawnerName, team,
                faction, level, xpIncrementLevel, spawnNode, dead, controllerName);
        }


        /// <summary>
        /// Builds entity XML from the message so m_entityXML is set on this path too. Trigger
        /// coordinates are passed as NaN, so an actor created this way gets no trigger node.
        /// </summary>
        public virtual void InitializeActorStateFromCreateActorMessage(View3D view, RxGameCamera gameCamera,
            RxSimulation_CreateActorMessage createActor, string spawnerName, int team, int faction, int level,
            int xpIncrementLevel, int spawnNode, int dead, string controllerName)
        {
            m_entityXML = RxActor.BuildEntityXMLFromCreateActorMessage(createActor);

            InitializeActorState(view, gameCamera, createActor.entityX, createActor.entityY,
                createActor.maxLifetime, double.NaN, double.NaN, createActor.ownerId,
                createActor.entityAngle, createActor.idlePath, spawnerName, team, faction, level, xpIncrementLevel,
                spawnNode, dead, controllerName);
        }

        /// <summary>
        /// Main setup shared by both entry points. Its steps depend on order: base initialization
        /// first, then mimic resolution before character data, CSV speeds before the path mover,
        /// and the sequence before the load queue and health bar.
        /// </summary>
        protected virtual void InitializeActorState(View3D view, RxGameCamera gameCamera, double x, double y,
            double maxLifetime, double triggerX, double triggerY, int ownerId, double angle, Vector<uint> idlePath,
            string spawnerName, int team, int faction, int level, int xpIncrementLevel, int spawnNode, int dead,
            string controllerName)
        {
            // Any nonzero dead value counts as dead.
            m_dead = !(dead == 0);
            // Base initialization runs before everything else here; maxLifetime is cast to int,
            // truncating toward zero, so 12.7 becomes 12.
            InitializeActor(view, gameCamera, team, faction, x, y, (int) maxLifetime, spawnerName, level,
                xpIncrementLevel, spawnNode, controllerName);

			// Both trigger coordinates must be numbers. The trigger y is placed in the vector's z
			// component and snapped to the nearest nav node, which can itself be -1.
			if (!double.IsNaN(triggerX) && !double.IsNaN(triggerY))
			{
                var pos = new RxVector4(triggerX, 0, triggerY, 0);
                m_triggerIndex = RxPath.GetNearestNode(s_nav, pos);
			}
			else
			{
				m_triggerIndex = -1;
			}

			// Fallback name when no spawner name was set: "Hero" for the viewer's hero, otherwise
			// "NPC". The CSV lookups below use the spawnerName parameter, while the load queue and
			// visuals use m_spawnerName.
			if (m_spawnerName == null)
            {
                if (IsViewerHero())
                    m_spawnerName = "Hero";
                else
                    m_spawnerName = "NPC";
            }

            m_debugSpot = null;

            RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();


            // Mimicking needs an owner id. If the owner actor is not found, an error is logged and
            // the character stays the mimic name, so IsCharacterValid reports false and the bound
            // setup is skipped.
            if ((m_character == CHARACTER_MIMIC_OWNER) && (ownerId != -1))
            {
                int mimicActorID = ownerId;
                m_actorToMimic = RxSimulation.GetRxActorForActorId(mimicActorID);
                if (null != m_actorToMimic)
                {
                    m_character = m_actorToMimic.GetCharacter();
                }
                else
                {
                    RxLog.Error("can not find actor to mimic");
                }
            }

            // Runs after mimic resolution so the model name and anim suite come from the mimicked
            // character.
            InitializeCharacterData();
            SetStanceName("normal");

            m_attackRate = spawnerCSV.GetMappedNumber("attackRate", spawnerName);
            m_immovable = spawnerCSV.GetMappedInt("immovable", spawnerName);
            string idleOverrideSequence = spawnerCSV.GetMappedString("idleOverrideSequence", spawnerName);
            // An empty or missing idleOverrideSequence keeps the current idle sequence name.
            if (idleOverrideSequence != null && idleOverrideSequence.Length > 0)
            {
                m_idleSequenceName = idleOverrideSequence;
            }

            LoadOrUnloadAbilities(true);

            m_controller.Debounce();
            SetTarget(null);

            // The rotation mover starts at the spawn angle and turns at the spawner's rotSpeed.
            m_rotMover = new RxRotMover(angle, spawnerCSV.GetMappedNumber("rotSpeed", spawnerName));
            m_targetAngle = angle;
            m_currentAngle = angle;

            m_debugSprite = null;

            m_debugPath = null;
            m_debugCurrentPath = null;

            m_simPosition = new RxVector4(0, 0, 0, 0);
            m_simTargetPosition = new RxVector4(0, 0, 0, 0);

            if (m_controller.type == "mouse")
            {
                m_pickObject = new RxModel();
                m_pickSequence = new RxSequence(this, null, null, null, null, null);
                m_pickSequence.SetTrackedObject(m_pickObject);
                m_pickOn = false;
            }

			// The idle path starts with the actor's own node, followed by each given node, with
			// uint.MaxValue entries replaced by that node. For example, m_nodeIndex 9 and input
			// [5, MaxValue] give [9, 5, 9].
			m_idlePath = new Array();
			m_idlePath.push(m_nodeIndex);
			foreach (uint pathNode in idlePath)
			{
				uint node = pathNode;
				if (node == uint.MaxValue)
				{
					node = (uint)m_nodeIndex;
				}
				m_idlePath.push(node);
			}

            if (IsCharacterValid())
            {
                // The argument is true only when an actor to mimic was found.
                SetUpBound(null != (object) m_actorToMimic);
            }

            // The path starts and ends at the current node. Walk and run speeds are read from the
            // CSV before the mover is built with GetWalkSpeed(), and the mover is updated once
            // with zero elapsed time.
            m_path = RxPath2.Create2(m_nodeIndex, m_nodeIndex);
            m_baseWalkSpeed = spawnerCSV.GetMappedNumber("walkSpeed", spawnerName);
            m_baseRunSpeed = spawnerCSV.GetMappedNumber("runSpeed", spawnerName);
            m_pathMover = new RxPathMover(m_path, GetWalkSpeed(), this);
            m_pathMover.Update(0);

            // Script-related message listeners are registered only when the spawner names a script
            // that FindScript returns.
            m_npcScript = RxNPCScriptManager.FindScript(spawnerCSV.GetMappedString("npcScript", spawnerName));
            if ((object) m_npcScript != null)
            {
                AddMessageListener((uint) (RxEntityMessage.EVENT), this);
                AddMessageListener((uint) (RxEntityMessage.DESTROY), this);
                AddMessageListener((uint) (RxEntityMessage.UPDATE_FACTION), this);
                AddMessageListener((uint) (RxEntityMessage.SPAWN), this);
                AddMessageListener((uint) (RxEntityMessage.TARGET_SET), this);
            }
            // The sequence comes from the item models when they exist, otherwise a new one is
            // created; m_animSequence refers to the same object.
            if (m_itemModels != null)
            {
                m_sequence = m_itemModels.GetSequence();
            }
            else
            {
                m_sequence = new RxSequence(this, null, null, null, null, null);
            }
            m_animSequence = m_sequence;
            // Actors with an owner are parented under the owner's model.
            if (m_owner != null)
            {
                SetParentObject(m_owner.GetModel());
            }
            // The spawner load is queued under m_spawnerName, which may be the "Hero" or "NPC"
            // fallback; both handles share the returned value.
            m_loadHandle = RxActorLoad.instance.QueueSpawnerLoad(m_spawnerName);
            m_animLoadHandle = m_loadHandle;
            if (m_itemModels != null)
            {
                RxModel model0 = m_itemModels.GetModel(0);
                m_animSequence.SetTrackedObject(model0);
            }

            InitHealthBar();

            // Every actor listens for PLAY_VFX, whether or not it has an NPC script.
            AddMessageListener((uint) RxEntityMessage.PLAY_VFX, this);

            // initialize Lifetime Bar
            if (GetMaxLifetime() >= 0 && RxLaunchParameters.GetNumber("actorlifetimebar") == 1)
            {
                // Created only when the maximum lifetime is zero or more and the actorlifetimebar
                // launch parameter equals 1.
                m_lifetimeBar3D = new RxActorLifetimeBar();
                m_lifetimeBar3D.SetActor(this);
                m_lifetimeBar3D.Show();
            }


            // Battle pets get a name plate anchored to themselves, with the owner as friend actor.
            // The owner is cast with as, so hero is null when the owner is not an RxHero. The
            // plate is created only if none exists yet.
            if (IsBattlePetClass(m_class))
            {
                var hero = m_owner as RxHero;
                if (m_namePlate3D == null)
                {
                    m_namePlate3D = new RxHeroNamePlate();
                    m_namePlate3D.Show();
                }
                m_namePlate3D.visible = true;
                m_namePlate3D.SetShowLabels(true, false, false);
                m_namePlate3D.SetAnchorActor((RxActor)this);
                m_namePlate3D.SetFriendActor(hero);
            }

        }

        /// <summary>
        /// Adds this class's states on top of the base ones; "flag" reuses the idle handler.
        /// </summary>
        protected override void AddStateMachineStates()
        {
            base.AddStateMachineStates();
            m_stateMachine.AddState("editor", _editorState);
            m_stateMachine.AddState("idle", _idleState);
            m_stateMachine.AddState("flag", _idleState);
            m_stateMachine.AddState("knockdown", _knockdownState, true);
            m_stateMachine.AddState("death", _deathState);
        }

        /// <summary>
        /// Picks the first state by priority: death when dead, editor under the layoutEditor launch
        /// flag, otherwise the default state for the actor type.
        /// </summary>
        protected override void SetInitialState()
        {
            string name;
            if (m_dead)
            {
                name = "death";
                // Captured before ChangeState, so it holds whatever state was current at this
                // point.
                m_lastState = m_stateMachine.CurrentState;
                m_lastTransition = "death";
            }
            else if (RxLaunchParameters.GetBoolean("layoutEditor"))
            {
                name = "editor";
            }
            else
            {
                name = RxTransition.GetDefaultState(m_type);
            }
            m_stateMachine.ChangeState(name);
        }

        /// <summary>
        /// Fills the model name and anim suite from the character CSV only when they are unset. A
        /// CHARACTER_NONE character gets CHARACTER_NONE as its suite. m_large is reset to false on
        /// every call and set only when the CSV large column equals 1.
        /// </summary>
        public virtual void InitializeCharacterData()
        {
            if (m_modelName == null && IsCharacterValid())
            {
                m_modelName = RxGlobalAssets.s_characterCSV.GetMappedString("model", GetCharacter());
            }
            if (m_animSuite == null)
            {
                if (IsCharacterValid())
                {
                    m_animSuite = RxGlobalAssets.s_characterCSV.GetMappedString("animSuite", GetCharacter());
                }
                else if (CHARACTER_NONE == GetCharacter())
                {
                    m_animSuite = CHARACTER_NONE;
                }
            }
            m_large = false;
            if (IsCharacterValid() && 1 == RxGlobalAssets.s_characterCSV.GetMappedInt("large", GetCharacter()))
            {
                m_large = true;
            }
        }

        /// <summary>
        /// Runs the basic model setup, then faction VFX, then restarts stored VFX; the initialized
        /// flag is set only after all three.
        /// </summary>
        private void InitializeActorVisuals()
        {
            InitializeActorVisualsBasic();
            InitializeFactionVFX();
            RestartAllVFX(GetCharacter());

            m_actorVisualsInitialized = true;
        }

        /// <summary>
        /// Prepares equipment, then the model. Without a character asset it uses an empty
        /// placeholder model, plus a 48-unit editor cube and bound under the layout editor. With an
        /// asset it uses a ready instance or waits for OnModelLoaded. It then replays the last
        /// animation, plays the spawner aura and adds the battle pet rank effects.
        /// </summary>
        protected virtual void InitializeActorVisualsBasic()
        {
            InitializeEquipment();

            RxAssetCharacter characterAsset = RxAssetCharacter.GetByName(m_modelName);
            RxModel model = null;
            if (null == characterAsset)
            {
                // Placeholder path: the empty model takes slot 0, is positioned at the path mover,
                // gets scale 1 and is added to the scene.
                model = new RxModel();
                if (RxLaunchParameters.GetBoolean("layoutEditor"))
                {
                    RxRenderer renderer = (RxRenderer) m_view.renderer;
                    m_editorMaterial = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR);
                    RxMaterialPass pass = m_editorMaterial.GetPass(0);
                    pass.SetColorRGBA(1, 1, 1, 0.9);
                    m_editorModel = new RxModel();
                    m_editorModel.SetMeshAsChild(new Cube(m_editorMaterial, 48, 48, 48));
                    m_editorModel.x = m_pathMover.GetPos().x;
                    m_editorModel.y = 48;
                    m_editorModel.z = m_pathMover.GetPos().z;
                    m_scene.AddModel(m_editorModel);
                    m_editorModel.CreateGPUResources(renderer.GetStage3DProxy());
                    m_bound = new RxBound(100, 150, 25, 1, m_pathMover.GetPos(), 0, this, null);
                }
                m_itemModels.SetModel(0, model);
                SetPosition(m_pathMover.GetPos());
                m_globalScale = 1;
                m_attachmentScale = 1.0;
                SetGlobalScale(m_globalScale);
                m_scene.AddModel(model);
            }
            else
            {
                model = characterAsset.GetInstance();
                if (null == model)
                {
                    // The instance is not ready yet, so SetModel runs later through OnModelLoaded.
                    characterAsset.AddCallback(OnModelLoaded);
                }
                else
                {
                    SetModel(characterAsset, model);
                }
            }

            if (m_itemModels != null)
            {
                RxModel model0 = m_itemModels.GetModel(0);
                if (model0 != null)
                {
                    if (model0.mesh != null)
                    {
                        // this animation was paused in the middle, play it to its end
                        PlayLastAnimation();
                        // The mesh is shown only when no model has asked for it to be hidden.
                        model0.mesh.visible = m_hideModelCount == 0;
                    }
                }
            }

            RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
            // Both aura lookups use m_spawnerName, which may be the fallback name set during
            // InitializeActorState.
            m_auraRadius = spawnerCSV.GetMappedNumber("auraRadius", m_spawnerName);
            PlayVFXOnChannel(VFX_CHANNEL_AURA, spawnerCSV.GetMappedString("auraVFX", m_spawnerName));

            // rank VFX
            if (IsBattlePetClass(m_class) && m_team == 0)
            {
                if (m_highlightMaterial != null)
                {
                    // The team-effect highlight pass is applied only to battle pets on team 0, and
                    // only when a highlight material exists.
                    SetMaterialPass(RxModel.TEAM_EFFECT, m_highlightMaterial.GetPass(0), true, 2147483648u);
                }
                string connectorVFX = RxLaunchParameters.GetString("raidEnemyVFXName");
                PlayVFXOnChannel(VFX_CHANNEL_CONTEXTUAL, connectorVFX, true, false);
            }
        }

        /// <summary>
        /// Plays the ally VFX when the local hero shares this actor's faction, otherwise the
        /// opponent VFX. Nothing happens unless a local hero exists, both factions are above 0 and
        /// the named VFX is non-empty. It plays on the aura channel after the spawner aura from
        /// InitializeActorVisualsBasic.
        /// </summary>
        protected virtual void InitializeFactionVFX()
        {
            RxHeroLocal localHero = RxHeroLocal.FindPlayer();
            if (localHero != null && localHero.GetFaction() > 0 && GetFaction() > 0)
            {
                // Set auraVFX for friend or enemy
                string connectorVFX = null;
                if (localHero.GetFaction() == GetFaction())
                {
                    connectorVFX = RxLaunchParameters.GetString("allyVFXName");
                }
                else
                {
                    connectorVFX = RxLaunchParameters.GetString("opponentVFXName");
                }
                if (connectorVFX != null && connectorVFX.Length > 0)
                {
                    PlayVFXOnChannel(VFX_CHANNEL_AURA, connectorVFX, false, true);
                }
            }
        }

        /// <summary>
        /// Copies every VFX set from m_vfxData into vfxToRestart first, then stops and replays each
        /// entry from that copy. Entries that are still pending, or that have a part swap type
        /// other than -1, are left untouched.
        /// </summary>
        public virtual void RestartAllVFX(string character)
        {
            Vector<Vector<RxVFXData>> vfxToRestart = new Vector<Vector<RxVFXData>>();
            Vector<RxVFXData> vfxSet;
            System.Collections.IEnumerator currentVFX = PlayScript.Dynamic.GetValueEnumerator(m_vfxData);
            while (currentVFX.MoveNext())
            {
                vfxSet = (Vector<RxVFXData>) PSConverter.UntypedToObject(currentVFX.Current);
                vfxToRestart.push(vfxSet);
            }
            foreach (Vector<RxVFXData> vfxToRestartCurrent in vfxToRestart)
            {
                vfxSet = vfxToRestartCurrent;
                RxVFXData vfx;
                foreach (RxVFXData vfxCurrent in vfxSet)
                {
                    vfx = vfxCurrent;
                    // indexOf returns -1 when the VFX is not in the pending list.
                    double pendingVFXIndex = m_pendingVFX.indexOf(vfx);
                    if (pendingVFXIndex == -1 && vfx.GetPartSwapType() == -1)
                    {
                        StopSequenceVFX(vfx);
                        PlaySequenceVFX(vfx);
                    }
                }
            }
        }

        /// <summary>
        /// When enabled, loads the immune material once, caches a private instance, hides the base
        /// pass and shows the material as the imprint pass. If the asset or material is missing,
        /// enabling changes nothing. Disabling restores the base pass and turns the imprint pass
        /// off without dropping the cached material.
        /// </summary>
        public virtual void SetEditorNeglectedMaterial(bool enabled)
        {
            if (enabled)
            {
                if (m_editorNeglectedMaterial == null)
                {
                    RxAssetMaterial immuneAsset = RxAssetMaterial.Lookup("materials/immune.xml");
                    if (immuneAsset != null)
                    {
                        m_editorNeglectedMaterial = immuneAsset.GetMaterial();
                        if (m_editorNeglectedMaterial != null)
                        {
                            m_editorNeglectedMaterial = m_editorNeglectedMaterial.Instance(false);
                        }
                    }
                }
                if (m_editorNeglectedMaterial != null)
                {
                    this.EnableMaterialPass(RxModel.BASE_PASS, false, uint.MaxValue);
                    SetMaterialPass(RxModel.IMPRINT_EFFECT, m_editorNeglectedMaterial.GetPass(0), true, uint.MaxValue);
                }
            }
            else
            {
                EnableMaterialPass(RxModel.BASE_PASS, true, uint.MaxValue);
                EnableMaterialPass(RxModel.IMPRINT_EFFECT, false, uint.MaxValue);
            }
        }

        public override void OnCreated()
        {
            base.OnCreated();
        }

        /// <summary>
        /// Rebinds the stored sequence to model 0 and the anim suite, force-plays the stored
        /// animation with the origin's stance, and extends the sequence end time if needed. For
        /// example, time 2, duration 3 and end 4 give a new end time of 5.
        /// </summary>
        private void PlayLastAnimation()
        {
            if (m_itemModels != null)
            {
                RxModel model0 = m_itemModels.GetModel(0);
                if (model0 != null && model0.mesh != null && m_lastAnim.m_sequence != null &&
                    m_lastAnim.m_sequence.currentSequence != null)
                {
                    m_lastAnim.m_sequence.SetTrackedObject(model0);
                    m_lastAnim.m_sequence.SetAnimModel(model0, m_animSuite);
                    string stateName = m_lastAnim.m_sequence.GetOrigin() == null
                        ? null
                        : m_lastAnim.m_sequence.GetOrigin().GetStanceName();
                    double duration = m_lastAnim.m_sequence.GetAnim().ForcePlay(m_lastAnim.m_name, stateName,
                        m_lastAnim.m_blend, m_lastAnim.m_timeScale);
                    if (duration + m_lastAnim.m_sequence.GetTime() > m_lastAnim.m_sequence.GetEndTime())
                    {
                        m_lastAnim.m_sequence.SetEndTime(duration + m_lastAnim.m_sequence.GetTime());
                    }
                }
            }
        }

        /// <summary>
        /// Callback for a deferred character load. It uses a new instance of the asset, or null
        /// when none exists, and hands it to SetModel either way.
        /// </summary>
        private void OnModelLoaded(RxAssetCharacter character)
        {
            RxModel model = character.GetAsset();
            if (model != null)
            {
                model = model.instance();
            }
            SetModel(character, model);
        }

        /// <summary>
        /// Keeps pass 0 and clears every later pass of the material; a material with 3 passes loses
        /// passes 1 and 2. A null material is ignored.
        /// </summary>
        private void ClearSecondaryMaterialPasses(RxCallback callback, RxMaterial material)
        {
            if (material == null)
            {
                return;
            }
            for (int i = 1; i < material.GetNumPasses(); i++)
            {
                RxMaterialPass pass = material.GetPass((uint) (i));
                if (pass != null)
                {
                    material.SetPass((uint) (i), null);
                }
            }
        }

        /// <summary>
        /// Strips secondary passes from the new model. Model slot 0 is replaced, with the shadow
        /// deleted first, only when the model name differs from m_oldModelName. A non-null model is
        /// positioned, gets a shadow and equipment, and has its highlight, team and imprint passes
        /// cleared. The attachment scale is refreshed and the global scale reapplied even when the
        /// model is null.
        /// </summary>
        private void SetModel(RxAssetCharacter character, RxModel model)
        {
            if (character == null)
            {
                return;
            }
            if (model != null)
            {
                model.ForAllMaterials(new RxCallback(new System.Action<RxCallback, RxMaterial>(ClearSecondaryMaterialPasses), null), uint.MaxValue,
                    uint.MaxValue);
            }
            RxCharacterPartsAssembler partsAssembler = character.GetPartsAssembler();
            if (m_itemModels != null && m_modelName != m_oldModelName)
            {
                DeleteShadow();
                m_itemModels.SetPartsAssembler(partsAssembler);
                m_itemModels.SetModel(0, model);
            }
            if (model != null)
            {
                SetPosition(m_pathMover.GetPos());
                model.addChild(AttachShadow());

                UpdateEquipmentModels(true);

                // remove the highlighting and imprint material from new model
                SetMaterialPass(RxModel.HIGHLIGHT_EFFECT, null, false);
                SetMaterialPass(RxModel.TEAM_EFFECT, null, false);
                SetMaterialPass(RxModel.IMPRINT_EFFECT, null, false);
            }
            m_attachmentScale = character.GetAttachmentScale();
            SetGlobalScale(m_globalScale);
        }

        /// <summary>
        /// Returns the first non-null swap entry, or null when the list is empty or holds only
        /// nulls.
        /// </summary>
        private RxCharacterSwapData GetCharacterSwapData()
        {
            RxCharacterSwapData data = null;
            for (int i = 0; i < m_characterSwaps.length; i++)
            {
                if (m_characterSwaps[i] != null)
                {
                    data = m_characterSwaps[i];
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// An active character swap takes priority over the base character name.
        /// </summary>
        public override string GetCharacter()
        {
            RxCharacterSwapData characterSwapData = GetCharacterSwapData();
            if (characterSwapData != null)
            {
                return characterSwapData.m_character;
            }
            return base.GetCharacter();
        }

        /// <summary>
        /// Adds one rule to the base check: the mimic placeholder name is never a valid character.
        /// </summary>
        public override bool IsCharacterValid()
        {
            if (!base.IsCharacterValid())
            {
                return false;
            }
            string characterName = GetCharacter();
            return ((RxActorState.CHARACTER_MIMIC_OWNER != characterName));
        }

        /// <summary>
        /// Returns the active swap's flag, or false when no swap is active.
        /// </summary>
        protected virtual bool UseSpawnerScaleForCharacterSwap()
        {
            bool useSpawnerScale = false;
            RxCharacterSwapData characterSwapData = GetCharacterSwapData();
            if (characterSwapData != null)
            {
                useSpawnerScale = characterSwapData.m_useSpawnerScale;
            }
            return useSpawnerScale;
        }

        public virtual bool IsCharacterSwapped()
        {
            return (GetCharacterSwapData() != null);
        }

        public override bool IsFullySwapped()
        {
            return base.IsFullySwapped() || IsCharacterSwapped();
        }

        /// <summary>
        /// True only when an active swap asks for attachments to be hidden.
        /// </summary>
        public virtual bool IsCharacterSwapHidingAttachments()
        {
            RxCharacterSwapData data = GetCharacterSwapData();
            return (data != null && data.m_hideAttachments == true);
        }

        /// <summary>
        /// The contextual script is invalidated only when the base call reports a change.
        /// </summary>
        public override bool SetIsTargeted(bool t)
        {
            bool changed = base.SetIsTargeted(t);
            if (changed)
            {
                InvalidateContextualScript();
            }
            return changed;
        }

        /// <summary>
        /// After a successful stance change, the idle sequence is replayed only if the current
        /// state is "idle".
        /// </summary>
        protected override bool SetStanceName(string stanceName)
        {
            bool result = base.SetStanceName(stanceName);
            if (result)
            {
                if ((m_stateMachine != null) && (m_stateMachine.CurrentState != null) && (m_stateMachine.CurrentState.Name == "idle"))
                {
                    PlaySequence(GetIdleSequence(), false, true, false);
                }
            }
            return result;
        }

        /// <summary>
        /// Null or unchanged names are ignored; a new name is replayed right away only while in
        /// "idle".
        /// </summary>
        public virtual void SetIdleSequence(string sequence)
        {
            if (sequence != null && m_idleSequenceName != sequence)
            {
                m_idleSequenceName = sequence;
                if ((m_stateMachine != null) && (m_stateMachine.CurrentState != null) &&
                    (m_stateMachine.CurrentState.Name == "idle"))
                {
                    PlaySequence(GetIdleSequence(), false, false, false);
                }
            }
        }

        /// <summary>
        /// Only stores the new name; unlike SetIdleSequence, nothing is replayed.
        /// </summary>
        public virtual void SetRunSequence(string sequence)
        {
            if (sequence != null && m_runSequenceName != sequence)
            {
                m_runSequenceName = sequence;
            }
        }

        private static uint s_meleeCount = 0;

        private static uint s_meleeTracker = 0;
    }
}
