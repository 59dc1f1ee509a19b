/*
 * Models a world actor on the client, linking server-driven simulation state to its models,
 * sequences and effects. Each frame, Update steps the controller and state machine, drains
 * incoming attack messages and runs spawn callbacks. It then plays due queued sequences, applies
 * deferred sequence removals and advances ability sequences and VFX data. The static CommitAttack
 * applies an attack at once, or the attack waits in m_queuedAttacks while queuing is on and is
 * released by time, by distance or when queuing ends. Health passes through UpdateFromHealthState,
 * which accepts only newer state ids and then fires health callbacks.
 */
using System;
using System.Collections.Generic;
using flash.display;
using flash.events;
using flash.geom;
using flash.system;
using flash.utils;
using PlayScript;
using _root;
using engine.asset;
using engine.core;
using engine.graphics;
using engine.graphics.material;
using engine.loader;
using engine.math;
using engine.social;
using engine.sound;
using game.asset;
using game.battlepets;
using game.core;
using game.graphics;
using game.graphics.away3d;
using game.graphics.vfx;
using game.graphics.shader;
using game.inventory;
using game.messages.simulation;
using game.network;
using game.pathfinding;
using game.scene;
using game.specialevents;
using game.ui;
using game.ui.combattext;
using game.ui.core;
using game.ui3d.controls;
using away3d;
using away3d.primitives;
using Array = _root.Array;
using String = System.String;

namespace game.actor
{
/// <summary>
/// Subclasses supply the state machine states, the initial state, the basic ability, stats and
/// equipment. The base versions here are empty or return neutral values such as null, -1 or 0.
/// </summary>
public class RxActor : RxEntity
{
	/// <summary>
	/// Entity types by the autobot's targeting tiers (see RxEntityType): combatants are the
	/// simulation's actors of the default faction, actor states the neutral ones (team neutral),
	/// rewards the friendly ones.
	/// </summary>
	public enum RxEntityTypeId
	{
		COMBATANT = RxEntityType.ENTITY_TYPE_ENEMY,
		ACTOR_STATE = RxEntityType.ENTITY_TYPE_NEUTRAL,
		REWARD = RxEntityType.ENTITY_TYPE_FRIENDLY,
		ITEM = RxEntityType.ENTITY_TYPE_ITEM
	}

	/// <summary>
	/// Actor state actions, as the simulation's state messages number them
	/// (RxSimulation_ActorStateAction); snapping to a node is the teleport event.
	/// </summary>
	protected const int kActState_Attack = RxSimulation_ActorStateAction.attackActorEvent;
	protected const int kActState_BreakCombo = RxSimulation_ActorStateAction.breakCombo;
	protected const int kActState_BreakStreak = RxSimulation_ActorStateAction.breakStreak;
	protected const int kActState_Delete = RxSimulation_ActorStateAction.deleteEvent;
	protected const int kActState_Interaction = RxSimulation_ActorStateAction.interactionEvent;
	protected const int kActState_PlaySequence = RxSimulation_ActorStateAction.playSeq;
	protected const int kActState_RunActor = RxSimulation_ActorStateAction.runActorEvent;
	protected const int kActState_RunNode = RxSimulation_ActorStateAction.runEvent;
	protected const int kActState_Sleep = RxSimulation_ActorStateAction.sleepEvent;
	protected const int kActState_SetSpeed = RxSimulation_ActorStateAction.speedEvent;
	protected const int kActState_AllowMovementEvent = RxSimulation_ActorStateAction.setAllowMovementEvent;
	protected const int kActState_SetCurrentNode = RxSimulation_ActorStateAction.teleportEvent;
	protected const int kActState_Wake = RxSimulation_ActorStateAction.wakeEvent;
	protected const int kActState_SendXP = RxSimulation_ActorStateAction.xpEvent;
	/// <summary>
	/// The death value of a delete event: the delete flag sends the actor through its death.
	/// </summary>
	protected enum kActDeadFlags { kActDeadFlagNone = 0, kActDeadFlagDelete = 1 }
	/// <summary>
	/// Stats the actor reads by name (server stat numbers).
	/// </summary>
	protected enum kActStatEnums { kActStat_MoveSpeedMult = game.messages.abilities.RxAbilities_StatType.moveSpeed }
	/// <summary>
	/// Click priority values. GetClickPriority takes one from a spawner override or from type and
	/// team. The none value also tells it to fall back from the override to the team-based choice.
	/// </summary>
	public const int CLICK_PRIORITY_NONE = 0;
	public const int CLICK_PRIORITY_BARREL = 9;
	public const int CLICK_PRIORITY_FRIENDLY = 10;
	public const int CLICK_PRIORITY_LOOT = 11;
	public const int CLICK_PRIORITY_GOLD = 12;
	public const int CLICK_PRIORITY_ENEMY = 20;
	public const int CLICK_PRIORITY_VENDOR = 30;
	
	/// <summary>
	/// Material pass slots passed to SetMaterialPass. Highlight and x-ray share slot 2, so setting
	/// one replaces the other if their pass ids differ. Slot 0 is each material's base pass, and
	/// the callbacks take the shader family from it.
	/// </summary>
	public const uint MATERIAL_PASS_BASE = 0;
	public const uint MATERIAL_PASS_VFX = 1;
	public const uint MATERIAL_PASS_HIGHLIGHT = 2;
	public const uint MATERIAL_PASS_XRAY = 2;
	public const uint MATERIAL_PASS_IMMUNE = 3;
	
	/// <summary>
	/// Body swap kinds reported by VFX data. IsFullySwapped treats the three full kinds, 3, 4 and
	/// 5, as a full swap, and NUM_TYPES is the count of kinds.
	/// </summary>
	public const int BODY_SWAP_INVALID = -1;
	public const int BODY_SWAP_EQUIPMENT = 0;
	public const int BODY_SWAP_PARTIAL_SELF = 1;
	public const int BODY_SWAP_PARTIAL_HARMFUL = 2;
	public const int BODY_SWAP_FULL_VANITY = 3;
	public const int BODY_SWAP_FULL_SELF = 4;
	public const int BODY_SWAP_FULL_HARMFUL = 5;
	public const int BODY_SWAP_NUM_TYPES = 6;
	
	public const int MATERIAL_FX_INVALID = -1;
	public const int MATERIAL_FX_DEFAULT = 0;
	public const int MATERIAL_FX_PART_SWAPS = 1;
	public const int MATERIAL_FX_BUFFS = 2;
	public const int MATERIAL_FX_HARMFUL = 3;
	public const int MATERIAL_FX_NUM_TYPES = 4;
	
	public const string CHARACTER_NONE = "none"; 	// Used for entities with no character, such as barrels!
	
	/// <summary>
	/// Shared counter that gives each speech bubble a distinct name. ShowSpeechBubble3D
	/// post-increments it.
	/// </summary>
	protected static uint s_speechBubbleId = 0;
	/// <summary>
	/// Navigation mesh shared by all actors. SetNavMesh sets it and Reset clears it.
	/// </summary>
	protected static RxNavMesh s_nav = null;
	
	public static bool s_disableAnimation = false;
	/// <summary>
	/// Map from entity id to the delegates waiting for an actor with that id. WaitForEntityToSpawn
	/// creates it on first use, and ExecuteSpawnCallbacks drains each id's list once.
	/// </summary>
	public static dynamic s_entitySpawnCallbacks = null;
	
	/// <summary>
	/// The sequence the actor reports as playing. PlaySequence points it at m_animSequence, and
	/// PlayAbilitySequence points it at a new ability sequence that has animation.
	/// </summary>
	protected RxSequence m_sequence;
	
	protected RxSequence m_animSequence;
	/// <summary>
	/// Live ability sequences, each stored with itself as key. Entries leave the dictionary only in
	/// CommitSequenceRemovals.
	/// </summary>
	protected Dictionary m_abilitySequences = new Dictionary();
	/// <summary>
	/// Sequences marked by RemoveAbilitySequence, deleted from m_abilitySequences at the next
	/// CommitSequenceRemovals.
	/// </summary>
	protected Vector<RxSequence> m_sequencesMarkedForRemoval = new Vector<RxSequence>();
	protected Dictionary m_vfxPartOverrides = new Dictionary();
	protected Dictionary m_soundOverrides = new Dictionary();
	protected int m_spawnedAbilityId = -1; 	// Only used by network monster (projectiles at the moment)
	
	protected RxQueuedSequence m_queuedHitTimeSequence;
	/// <summary>
	/// Sequences scheduled by simulation messages. Update plays each one and removes it once
	/// IsPastDue reports it due.
	/// </summary>
	protected Vector<RxQueuedSequence> m_queuedSequences = new Vector<RxQueuedSequence>();
	protected RxActor m_target;
	public RxActor m_owner;
	protected string m_character;
	public double m_attackRate = Double.NaN; // cached for use as a RxActorState for the attack animation.
	public string m_spawnerName;
	public string m_modelName;
	public string m_oldModelName; 	// used by local hero system to poke model names if we need to revert back
	public Array m_attackEntities = new Array();
	public string m_animSuite;
	public RxPathMover m_pathMover;
	/// <summary>
	/// 0 for an explicit speed, 1 for walk, 2 for run. UpdateSpeed uses it to recompute walk or run
	/// speed when stats change.
	/// </summary>
	private int m_speedType = 0;
	protected dynamic m_spawnerOverrides;
	protected bool m_large;
	protected string m_basicAbility;
	protected string m_basicAbilityOverride = String.Empty;
	protected Array m_specialAbility;
	protected RxAttackNode m_attackNode;
	protected int m_nodeIndex;
	protected Vector<int> m_path;
	protected RxRotMover m_rotMover;
	
	/// <summary>
	/// Last accepted health state id. 0 means none has been received yet, which lets
	/// InitializeHealth apply and makes the next non-zero state id accepted unconditionally.
	/// </summary>
	protected int m_healthStateId;
	protected bool m_dying = false;
	
	protected bool m_allowMovement = true;
	
	protected double m_baseWalkSpeed = Double.NaN;
	protected double m_baseRunSpeed = Double.NaN;
	
	protected int m_level = 0;
	protected int m_xpIncrementLevel = 0;
	protected double m_aggroRadius = Double.NaN;
	protected double m_tetherRadius = Double.NaN;
	protected double m_helpRadius = Double.NaN;
	protected string m_class;
	protected uint m_xp = 0;
	protected uint m_additionalXP = 0;
	
	public int m_currentAbilityPackage = -1; 	// -1 means none
	protected double m_radius = Double.NaN;
	public int m_triggerIndex = -1;
	/// <summary>
	/// Stays -1 until a lifetime update message arrives.
	/// </summary>
	protected double m_lifetimeRemaining = -1.0;
	protected double m_maxLifetime = -1.0;
	
	protected double m_health = 1.0;
	protected double m_healthMax = 1.0;
	protected RxActor m_killedBy;
	
	/// <summary>
	/// Nesting depth of EnableQueueAttacks(true) calls. Attacks are held while it is above zero.
	/// </summary>
	private uint m_queuingAttackCount = 0;
	protected double m_hitTime = Double.NaN;
	protected double m_hitPercent = Double.NaN;
	
	/// <summary>
	/// Attack messages received since the last Update. ProcessQueueAttackMessages empties it each
	/// frame.
	/// </summary>
	private Vector<RxSimulation_QueueAttackMessage> m_incomingQueueAttackMessages = new Vector<RxSimulation_QueueAttackMessage>();
	/// <summary>
	/// Held attacks, committed when queuing ends or released early by time or distance. Released
	/// slots are nulled and then removed by CompressQueuedHits.
	/// </summary>
	private Vector<RxSimulation_QueueAttackMessage> m_queuedAttacks = new Vector<RxSimulation_QueueAttackMessage>();
	public int m_actorTypeFromMessage_DEBUG = 15; 	// DEBUGGING ONLY: tells us which ActorType we got passed from the message
	
	protected int m_team;
	protected int m_faction = -1;
	protected int m_type;
	protected bool m_isInteractiveOverride;
	private bool m_targetable = true;
	
	protected RxVector4 m_debugPos;
	
	protected RxStateMachine m_stateMachine;
	protected bool m_stateVerboseDebug;
	
	protected away3d.View3D m_view;
	protected RxGameCamera m_gameCamera;
	protected RxScene m_scene;
	protected double m_globalScale = Double.NaN;
	protected double m_attachmentScale = Double.NaN;
	protected int m_leftHandSlot = -1;
	protected int m_rightHandSlot = -1;
	private string m_stance;
	protected RxCharacterModels m_itemModels;
	protected string m_leftHandItem;
	protected string m_rightHandItem;
	
	protected EventDispatcher m_eventDispatcher;

	protected Vector<RxCallback> m_itemChangeCallbacks;
	protected Vector<RxCallback> m_itemUpdateCallbacks;
	protected Vector<RxCallback> m_deathCallbacks;
	protected Vector<RxCallback> m_mouseInteractCallbacks;
	
	protected Vector<Delegate> m_healthEventCallbacks;
	
	protected RxModel m_shadowplane;
	protected RxMaterial m_editorMaterial;
	protected RxModel m_editorModel;
	public RxModel m_debugTriggerCube;
	
	private bool m_targeted = false;
	protected RxVector4 m_colorScale;
	protected RxMaterial m_highlightMaterial;
	
	/// <summary>
	/// Knockback state that CommitAttack writes into the victim. Path, speed and height come from
	/// the hit, the start is fixed at 0.1, and the stun comes from server vars or ability data.
	/// </summary>
	protected Vector<int> m_knockPath;
	protected bool m_knockActive;
	protected double m_knockSpeed = Double.NaN;
	protected double m_knockStart = Double.NaN;
	protected double m_knockStun = Double.NaN;
	protected string m_knockSequence;
	protected double m_knockHeight = Double.NaN;
	protected double m_knockTime = Double.NaN;
	protected double m_knockAngle = 180.0;
	protected bool m_knockTimeActive = false;
	
	protected int m_currentAttackIndex = 0;
	private string m_currentChainAttack;
	
	protected Sprite m_debugPath;
	protected Vector<int> m_debugCurrentPath;
	
	public uint m_creationID;
	protected RxController m_controller;
	
	protected XML m_entityXML;
	protected Array m_idlePath;
	protected int m_debugPathIndex = 0;
	
	protected RxBound m_bound;
	

	/// <summary>
	/// Screen rectangle stored by Set2DBounds, already divided by the UI root scale.
	/// </summary>
	protected flash.geom.Rectangle m_bound2D;
	protected Vector<int> m_runAbilityPath;
	protected bool m_runAbilityCheck;
	
	private RxModel m_attackerObject = null;
	private RxModel m_parentObject = null;
	private RxModel m_targetObject = null;
	
	protected RxTooltip m_speechBubble3D;
	protected bool m_hideSpeechBubbleOnDeath = true;
	public dynamic m_spawnedHitFX;
	
	protected static RxModel s_shadowPlane = null; 	// shared plane that the shadow uses
	
	//locked mode - when entity starts playing a sequencing that requires locked rotation
	protected RxVector4 m_lockTarget = null;
	//locked actor - to track actor target as they move
	protected RxActor m_lockActor = null;
	
	/// <summary>
	/// Map from VFX name to the list of RxVFXData entries playing under that name.
	/// </summary>
	protected dynamic m_vfxData;
	
	/// <summary>
	/// One list of material FX per priority index. The highest priority that holds an entry decides
	/// which FX is applied.
	/// </summary>
	protected Array m_materialFX;
	/// <summary>
	/// The FX applied last, which lets ApplyMaterialFX skip reapplying the same FX on the same
	/// model.
	/// </summary>
	private RxWorldMaterialFX m_currentMaterialFX = null;
	
	/// <summary>
	/// Animation name overrides. While it is null, GetAnimationOverride returns names unchanged.
	/// </summary>
	internal dynamic m_animMap = null;
	/// <summary>
	/// Map from sound name to the channels playing it. AddPlayingSound creates it on first use.
	/// </summary>
	internal dynamic m_playingSounds = null;
	
	protected string m_serverDebugInfo = null;
	
	protected RxActor m_lastQueuedHitActor = null;
	
	/// <summary>
	/// Key and value map printed by GetCounterDebugText.
	/// </summary>
	protected dynamic m_counters = null;

	// Public interface
	
	public virtual string modelName {get {return m_modelName;}}
	public virtual XML entityXML {set {m_entityXML = value;} get {return m_entityXML;}}
	public virtual int debugPathIndex {set {m_debugPathIndex = value;} get {return m_debugPathIndex;}}
	public virtual double speed {get {return m_pathMover.GetSpeed();}}
	public virtual RxAttackNode attackNode {get {return m_attackNode;}}
	public virtual bool interactiveOverride {set {m_isInteractiveOverride = value;}}
	
	// Implementation
	
	public static void Initialize(int numTypes)
	{
	}
	
	/// <summary>
	/// Sets defaults only. View, scene, models, controller, node and state machine come later from
	/// InitializeActor, so IsInitialized stays false until then.
	/// </summary>
	public RxActor(int phase, int type, string entityId = null, int color = 0x808080, RxActor owner = null, int spawnedAbilityId = -1) : base(phase, type, entityId, color)
	{
		// Pre-incrementing the shared simulation counter gives each actor a creation id one above
		// the previous one.
		m_creationID = ++RxSimulation.s_sequenceNumber;
		m_colorScale = new RxVector4(1.0,1.0,1.0,1.0);
		m_highlightMaterial = null;
		m_globalScale = 1.0;
		m_attachmentScale = 1.0;
		
		m_itemChangeCallbacks = null;
		m_itemUpdateCallbacks = null;
		
		m_xp = 0;
		m_additionalXP = 0;
		m_baseWalkSpeed = 0;
		m_baseRunSpeed = 0;		
		
		m_owner = owner;
		m_spawnedAbilityId = spawnedAbilityId;
		
		// Empty dynamic objects keyed by name, filled later by AddSpawnedHitFX and AddVFXData.
		m_spawnedHitFX = Object_fn.Object();
		m_vfxData = Object_fn.Object();
		m_materialFX = new Array();
		
		m_basicAbilityOverride = String.Empty; // initialize so we know there hasn't been an override
		m_spawnerOverrides = Object_fn.Object();
	}

	/// <summary>
	/// Drops the shared navigation mesh. Until SetNavMesh runs again, Update warns every frame,
	/// SetUpBound and spawnProjectile give up, and SetLockTargetNode does nothing.
	/// </summary>
	static public void Reset()
	{
		s_nav = null;
	}
	
	static public void SetNavMesh(RxNavMesh navmesh)
	{
		s_nav = navmesh;
	}
	
	/// <summary>
	/// Reads the actor's type and radii from spawner data, with overrides first, and picks a random
	/// scale. It then wires view, scene, camera, models and controller, resolves the spawn node and
	/// builds the state machine. m_spawnerName, m_character and m_class are assigned only after
	/// AddStateMachineStates and SetInitialState run, so overrides of those methods still see the
	/// earlier values.
	/// </summary>
	protected virtual void InitializeActor(View3D view, RxGameCamera gameCamera, int team, int faction, double x, double y, int maxLifetime, string spawnerName, int level, int xpIncrementLevel, int nodeIndex, string controllerName = null)
	{
		string actorType = GetSpawnerValue(spawnerName, "type");
		LogInvalidActorType(spawnerName, actorType);
		// An unknown type string is logged by LogInvalidActorType and still passed to valueOf.
		m_type = RxSimulation_ActorType.valueOf(actorType);
		// Missing or unreadable radii become 0.0 through the default given to ConvertToNumber.
		m_radius = RxString.ConvertToNumber(GetSpawnerValue(spawnerName, "spawnRadius"), 0.0);
		m_aggroRadius = RxString.ConvertToNumber(GetSpawnerValue(spawnerName, "aggroRadius"), 0.0);
		m_helpRadius = RxString.ConvertToNumber(GetSpawnerValue(spawnerName, "helpRadius"), 0.0);
		m_tetherRadius = RxString.ConvertToNumber(GetSpawnerValue(spawnerName, "tetherRadius"), 0.0);

		CalcGlobalScale(spawnerName);
		
		m_view = view;
		m_scene = RxMain.instance.GetScene();
		m_gameCamera = gameCamera;
		m_itemModels = new RxCharacterModels(this);
		m_editorModel = null;
		m_debugTriggerCube = null;
		
		// SetFaction and SetTeam each rebuild the highlight material. The material built by the
		// second call, with the new team, is the one that remains.
		SetFaction(faction);
		SetTeam(team);
		
		m_debugPos = new RxVector4(0,0,0,0);
		
		m_dying = false;
		m_controller = new RxController(controllerName, m_gameCamera, this);
		
		// A node index of -1 means place by position. The spawn x and y map to world x and z, and
		// the nearest navigation node is used. If none is found, it falls back to node 0 with a
		// warning.
		if(nodeIndex == -1)
		{
			RxVector4 pos = RxVector4.PoolAlloc();
			pos.Set(x, 0, y, 1.0);
			m_nodeIndex = RxPath.GetNearestNode(s_nav, pos);
			if (m_nodeIndex == -1)
			{
				RxLog.Warning("Could not find a spawn node", Object_fn.Object(new string[] {"spawnerName", "x", "y"}, new object[] {spawnerName, x, y}));
				m_nodeIndex = 0;
			}
			RxVector4.PoolFree(pos);
		}
		else
		{
			m_nodeIndex = nodeIndex;
		}
		
		m_stateMachine = new RxStateMachine();
		AddStateMachineStates();
		SetInitialState();
		m_spawnerName = spawnerName;
		m_character = GetSpawnerValue(spawnerName, "character");
		m_level = level;
		// A class already set before this call is kept instead of being read from the spawner.
		if (m_class == null)
		{
			m_class = GetSpawnerValue(spawnerName, "class");
		}
		m_xpIncrementLevel = xpIncrementLevel;
		
		// Special events process the actor before its level is clamped below.
		RxSpecialEventsManager.instance.ProcessCharacterAddition(this);
		
		// Clamps the level to 1..100: a level of 0 or less becomes 1, and 250 becomes 100.
		if(m_level < 1) m_level = 1;
		if(m_level > 100) m_level = 100;
		
		m_bound2D=new flash.geom.Rectangle(0,0,0,0); // set to something because rendering may request this rectangle before the bounds are initialized
		
		m_target = null;
		
		m_attackerObject = null;
		m_parentObject = null;
		m_targetObject = null;

		m_maxLifetime = maxLifetime;
		
		// Allow for visual debugging of bounding boxes, in which the tangible ones are clickable
		
		if ((RxLaunchParameters.GetInt("showVFX") == 1) ||
			(RxLaunchParameters.GetInt("showSequences") == 1) ||
			(RxLaunchParameters.GetInt("showCounters") == 1))
		{
			// Any of these debug launch flags builds a bound at once, forced clickable whatever
			// the character's clickable column says.
			SetUpBound(true);
		}
		
		// A battle pet owned by the local hero registers with the pet manager. Delete unregisters
		// it under the same test.
		if (IsBattlePetClass(m_class) && m_owner is RxHeroLocal)
		{
			RxBattlePetsManager.instance.RegisterPetActor(this);
		}
	}
	
	protected virtual void AddStateMachineStates()
	{
	}
	
	protected virtual void SetInitialState()
	{
	}
	
	/// <summary>
	/// Applies starting health only before any health state has been accepted, and only for
	/// non-negative values. A starting health of zero or less queues a death message at once.
	/// </summary>
	public virtual void InitializeHealth(double health, double healthMax)
	{
		if(m_healthStateId == 0 && health >= 0.0 && healthMax >= 0.0)
		{
			m_health = health;
			m_healthMax = healthMax;
			if(health <= 0.0)
			{
				QueueMessage(new RxMessage_Died(this));
			}
		}
	}
	
	public virtual void AddSpawnerOverride(string overrideAttribute, string overrideValue)
	{
		m_spawnerOverrides[overrideAttribute] = overrideValue;
	}
	
	/// <summary>
	/// Returns null when the attribute was never overridden, which makes GetSpawnerValue fall back
	/// to the spawner CSV.
	/// </summary>
	public virtual string GetSpawnerOverride(string overrideAttribute)
	{
		if (Support.DynamicIn((object)m_spawnerOverrides, overrideAttribute))
		{
			return m_spawnerOverrides[overrideAttribute];
		}
		
		return null;
	}
	
	/// <summary>
	/// Override values win over the spawner CSV. With no override and a null spawner name, the
	/// result is null.
	/// </summary>
	public virtual string GetSpawnerValue(string spawnerName, string attributeName)
	{
		string value = null;
		string spawnerOverride = GetSpawnerOverride(attributeName);
		if (spawnerOverride != null)
		{
			value = spawnerOverride;
		}
		else if (spawnerName != null)
		{
			RxAssetCSV csv = RxMaster.GetSpawnerCSV();
			value = csv.GetMappedString(attributeName, spawnerName);
		}
		
		return value;
	}
	
	/// <summary>
	/// An actor counts as initialized once InitializeActor has stored a view.
	/// </summary>
	public virtual bool IsInitialized()
	{
		if(m_view != null) 	
		{
			return true;
		}
		return false;
	}
	
	public virtual bool IsCharacterValid()
	{
		return IsCharacterValid(GetCharacter());
	}
	
	/// <summary>
	/// Null and the literal CHARACTER_NONE both mean the actor has no character.
	/// </summary>
	static public bool IsCharacterValid(string character)
	{
		return character != null && CHARACTER_NONE != character;
	}
	
	/// <summary>
	/// Outside PvP, battle pets are made unclickable. In PvP, a non-hero actor with a positive
	/// faction equal to the local player's positive faction is made unclickable. Factions of zero
	/// or below leave clicking unchanged.
	/// </summary>
	public virtual void OnCreated()
	{
		if(RxPartyManager.instance.GetPvPMode() == PartyMode.NONE)
		{
			if (IsBattlePetClass(m_class)) 	//now that we can have enemy battle pets with who we are partied
			{
				EnableClick(false);	
			}
		}
		else
		{
			if (!(this is RxHero))
			{
				int pvpFaction = RxHeroLocal.FindPlayer().GetFaction();
				if (pvpFaction > 0 && GetFaction() > 0)
				{
					if (GetFaction() == pvpFaction)
					{
						EnableClick(false); //npcs in pvp are not clikable if they are the same team
					}
				}
			}
		}
	}
	
	public virtual void SetBasicAbility()
	{
	}
	
	public virtual string GetBasicAbility()
	{
		return null;
	}
	
	public virtual void SetOverrideBasicAbility(string basicAbilityOverride)
	{
		m_basicAbilityOverride = basicAbilityOverride;
	}
	
	public virtual void SetXP(uint xp, uint additionalSkillXP, uint level, uint xpIncrementLevel)
	{
		m_xp = xp;
		m_additionalXP = additionalSkillXP;
		m_level = (int)(level);
		m_xpIncrementLevel = (int)(xpIncrementLevel);
	}
	
	/// <summary>
	/// Neutral-team actors are interactive by default, and interactiveOverride makes any other
	/// actor interactive too.
	/// </summary>
	public virtual bool IsInteractive()
	{
		return m_team == RxSimulation_ActorTeam.neutral || m_isInteractiveOverride;
	}
	
	/// <summary>
	/// Visibility follows the body model in slot 0. An actor with no model set or no body reports
	/// invisible.
	/// </summary>
	public virtual bool isVisible()
	{
		bool visible = false;
		
		if (m_itemModels != null)
		{
			RxModel model = m_itemModels.GetModel(0);
			if (model != null)
			{
				visible = model.IsVisible();
			}
		}
		
		return visible;
	}
	
	public virtual RxActor GetKilledBy()
	{
		return m_killedBy;
	}
	
	public virtual string GetItemCSVModelColumn()
	{
		return "model_base";
	}
	
	/// <summary>
	/// A material counts as the shared shadow when it uses the same texture as the shared shadow
	/// plane. The result is false while that plane has not been created.
	/// </summary>
	protected virtual bool IsShadowMaterial(RxMaterial material)
	{
		bool isStandardShadow = false;
		
		if (s_shadowPlane != null && s_shadowPlane.mesh != null)
		{
			RxMaterial shadowMaterial = s_shadowPlane.mesh.material;
			if (shadowMaterial != null && material.GetTexture() == shadowMaterial.GetTexture())
			{
				isStandardShadow = true;
			}
		}
		
		return isStandardShadow;
	}
	
	/// <summary>
	/// Installs or toggles a pass on every body material selected by nodeIDsMask, through
	/// SetMaterialPassCallback with the arguments packed into the callback data. Nothing happens
	/// when the body model or its mesh is missing, and a null pass removes the pass at that index.
	/// </summary>
	public virtual void SetMaterialPass(uint passIndex, RxMaterialPass materialPass, bool enable = true, uint nodeIDsMask = uint.MaxValue)
	{
		if (m_itemModels != null)
		{
			RxModel itemModel = m_itemModels.GetModel(0);
			if (itemModel != null && itemModel.mesh != null)
			{
				RxCallback callback = new RxCallback(new Action<RxCallback, RxMaterial>(SetMaterialPassCallback));
				callback.m_data = Object_fn.Object();
				
				callback.m_data.passIndex = passIndex;
				callback.m_data.materialPass = materialPass;
				callback.m_data.enable = enable;
				
				itemModel.ForAllMaterials(callback, nodeIDsMask);
			}
		}
	}
	
	/// <summary>
	/// Only toggles passes that already exist. Materials with no pass at that index are left alone.
	/// </summary>
	public virtual void EnableMaterialPass(uint passIndex, bool enable, uint nodeIDsMask = uint.MaxValue)
	{
		if (m_itemModels != null)
		{
			RxModel itemModel = m_itemModels.GetModel(0);
			if (itemModel != null && itemModel.mesh != null)
			{
				RxCallback callback = new RxCallback(new Action<RxCallback, RxMaterial>(EnableMaterialPassCallback));
				callback.m_data = Object_fn.Object();
				
				callback.m_data.passIndex = passIndex;
				callback.m_data.enable = enable;
				
				itemModel.ForAllMaterials(callback, nodeIDsMask);
			}
		}
	}
	
	// apply the specified material pass
	private void SetMaterialPassCallback(RxCallback callback, RxMaterial material)
	{
		// Null materials, materials with no base pass at index 0 and the shared shadow's material
		// are skipped before the callback data is read.
		if (material == null)
		{
			return;
		}
		
		RxMaterialPass pass = material.GetPass(0);
		if (pass == null)
		{
			return;
		}
		
		if (IsShadowMaterial(material))
		{
			return;
		}
		
		dynamic data = callback.m_data;
		
		if (data == null)
		{
			return;
		}
		
		uint passIndex = data.passIndex;
		RxMaterialPass materialPass = data.materialPass;
		bool enable = data.enable;
		
		// A null pass clears the slot instead of disabling it.
		if (materialPass == null)
		{
			material.SetPass(passIndex, null);
			return;
		}
		
		// If the slot already holds a pass with the same id, only its enabled flag changes.
		// Otherwise the new pass is installed and given the base pass's world-object shader
		// family, which is null when pass 0 uses another family.
		RxMaterialPass existingPass = material.GetPass(passIndex);
		if (existingPass == null || existingPass.GetID() != materialPass.GetID())
		{
			RxShaderFamilyWorldObject shaderFamily = pass.GetShaderFamily() as RxShaderFamilyWorldObject;
			material.SetPass(passIndex, materialPass);
			materialPass.SetShaderFamily(shaderFamily);
			materialPass.Enable(enable);
		}
		else
		{
			existingPass.Enable(enable);
		}
	}
	
	// enable or disable the specified material pass
	private void EnableMaterialPassCallback(RxCallback callback, RxMaterial material)
	{
		// Shadow materials keep their passes untouched.
		if (IsShadowMaterial(material))
		{
			return;
		}
		
		uint passIndex = callback.m_data.passIndex;
		bool enable = callback.m_data.enable;
		
		RxMaterialPass pass = material.GetPass(passIndex);
		if (pass != null)
		{
			pass.Enable(enable);
		}
	}
	
	public virtual bool GetIsTargeted()
	{
		return m_targeted;
	}

	/// <summary>
	/// Returns true only when the flag changed. It toggles the highlight pass on nodes matched by a
	/// mask with only the top bit set, using the team material from SetupHighlightMaterial.
	/// </summary>
	public virtual bool SetIsTargeted(bool t)
	{
		if(m_targeted != t)
		{
			m_targeted = t;
			
			if (m_highlightMaterial != null)
			{
				SetMaterialPass(MATERIAL_PASS_HIGHLIGHT, m_highlightMaterial.GetPass(0), m_targeted, 0x80000000);
			}
			
			return true;
		}
		
		return false;
	}
	
	public virtual void SetTargetable(bool val)
	{
		m_targetable = val;
	}
	
	public virtual bool IsTargetable()
	{
		return m_targetable;
	}

	/// <summary>
	/// Stored as floats and later handed to the attachments by UpdateAttachments.
	/// </summary>
	public virtual void SetColorScale(double r, double g, double b, double a)
	{
		m_colorScale.x=(float)r;
		m_colorScale.y=(float)g;
		m_colorScale.z=(float)b;
		m_colorScale.w=(float)a;
	}
	
	public virtual RxVector4 GetColorScale()
	{
		return m_colorScale;
	}
	
	/// <summary>
	/// Picks a uniform random scale between the spawner's minScale and maxScale; for example, min
	/// 0.8, max 1.2 and a random 0.5 give 1.0. If either column is missing or either value is 0,
	/// the scale keeps its prior value, the constructor's 1.0 during InitializeActor.
	/// </summary>
	public virtual void CalcGlobalScale(string spawnerName)
	{
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		if(spawnerCSV.ColExists("minScale") && spawnerCSV.ColExists("maxScale"))
		{
			double scaleMin = spawnerCSV.GetMappedNumber("minScale", spawnerName);
			double scaleMax = spawnerCSV.GetMappedNumber("maxScale", spawnerName);
			if (scaleMin != 0.0 && scaleMax != 0.0)
			{
				m_globalScale = scaleMin + _root.Math.random() * (scaleMax - scaleMin);
			}
		}
	}
	
	/// <summary>
	/// Scales the body uniformly and slows its skeletal animation in proportion, so a scale of 2.0
	/// gives an animation time scale of 0.5. A scale of 0 produces an infinite time scale.
	/// </summary>
	public virtual void SetGlobalScale(double scale)
	{
		m_globalScale = scale;
		double animationScale = 1.0 / m_globalScale;
		
		RxModel itemModel = null;
		
		if (m_itemModels != null)
		{
			itemModel = m_itemModels.GetModel(0);
		}
		
		if (itemModel != null)
		{
			itemModel.scaleX=m_globalScale;
			itemModel.scaleY=m_globalScale;
			itemModel.scaleZ=m_globalScale;
			
			if (itemModel.skelAnimator != null)
			{
				itemModel.skelAnimator.timeScale = animationScale;
			}
		}
	}
	
	public virtual double GetGlobalScale()
	{
		return m_globalScale;
	}
	
	public virtual double GetAttachmentScale()
	{
		return m_attachmentScale;
	}
	
	public virtual string GetAnimationSuiteName()
	{
		return m_animSuite;
	}
	
	public virtual string GetStanceName()
	{
		return m_stance;
	}
	
	/// <summary>
	/// Returns true only when the stance name actually changed.
	/// </summary>
	protected virtual bool SetStanceName(string stanceName)
	{
		if (m_stance != stanceName)
		{
			m_stance = stanceName;
			return true;
		}
		
		return false;
	}
	
	//Public Functions used for certain entities
	public virtual EventDispatcher GetEventDispatcher()
	{
		// This method and addEventListener both create the dispatcher on first use, so this getter
		// never returns null.
		if(m_eventDispatcher == null)
		{
			m_eventDispatcher = new EventDispatcher();
		}
		
		return m_eventDispatcher;
	}
	
	public virtual void addEventListener(string type, Delegate callback)
	{
		if (m_eventDispatcher == null)
		{
			m_eventDispatcher = new EventDispatcher();
		}
		m_eventDispatcher.addEventListener(type, callback, false, 0, true); 	// weakly referenced, so don't need to remove
	}
	
	public virtual void removeEventListener(string type, Delegate callback)
	{
		if (m_eventDispatcher != null)
		{
			m_eventDispatcher.removeEventListener(type, callback, false);
		}
	}
	
	public virtual bool hasEventListener(string type)
	{
		return m_eventDispatcher != null && m_eventDispatcher.hasEventListener(type);
	}
	
	/// <summary>
	/// Events with no listener are dropped, and no dispatcher is created for them.
	/// </summary>
	public virtual void dispatchEvent(Event e)
	{
		if(m_eventDispatcher != null && m_eventDispatcher.hasEventListener(e.type))
		{
			m_eventDispatcher.dispatchEvent(e);
		}
	}
	
	/// <summary>
	/// Logs and ignores null callbacks and callbacks without a function. The list is created on
	/// first add, and duplicates are allowed.
	/// </summary>
	public virtual void AddItemChangeCallback(RxCallback cb)
	{
		if (cb == null)
		{
			RxLog.Error("Ignoring AddItemChangeCallback call with null RxCallback!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		if (cb.m_function == null)
		{
			RxLog.Error("Ignoring AddItemChangeCallback call with RxCallback with no function!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		
		if (m_itemChangeCallbacks == null)
		{
			m_itemChangeCallbacks = new Vector<RxCallback>();
		}
		
		m_itemChangeCallbacks.push(cb);
	}
	
	public virtual void RemoveItemChangeCallback(RxCallback cb)
	{
		if (m_itemChangeCallbacks != null)
		{
			// Removes by moving the last entry into the freed slot, so order is not kept: removing
			// a from [a, b, c] leaves [c, b], and removing c leaves [a, b].
			int index = m_itemChangeCallbacks.indexOf(cb);
			if (index != -1)
			{
				RxCallback temp = m_itemChangeCallbacks.pop();
				if (index < m_itemChangeCallbacks.length)
				{
					m_itemChangeCallbacks[index] = temp;
				}
			}
		}
	}
	
	/// <summary>
	/// Each item-change function receives the actor itself.
	/// </summary>
	protected virtual void ExecuteItemChangeCallbacks()
	{
		if (m_itemChangeCallbacks != null)
		{
			foreach (RxCallback cb in m_itemChangeCallbacks)
			{
				((dynamic)cb.m_function)(this);
			}
		}
	}
	
	public virtual void AddMouseInteractCallback(RxCallback cb)
	{
		if (cb == null)
		{
			RxLog.Error("Ignoring AddMouseInteractCallback call with null RxCallback!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		if (cb.m_function == null)
		{
			RxLog.Error("Ignoring AddMouseInteractCallback call with RxCallback with no function!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		
		if (m_mouseInteractCallbacks == null)
		{
			m_mouseInteractCallbacks = new Vector<RxCallback>();
		}
		
		m_mouseInteractCallbacks.push(cb);
	}
	
	/// <summary>
	/// Mouse and death callbacks are removed with splice, which keeps the order of the remaining
	/// entries.
	/// </summary>
	public virtual void RemoveMouseInteractCallback(RxCallback cb)
	{
		if (m_mouseInteractCallbacks != null)
		{
			int index = m_mouseInteractCallbacks.indexOf(cb);
			if (index != -1)
			{
				m_mouseInteractCallbacks.splice(index, 1);
			}
		}
	}
	
	/// <summary>
	/// Mouse interact functions receive their own RxCallback, so any data they need travels in that
	/// callback.
	/// </summary>
	protected virtual void ExecuteMouseInteractCallbacks()
	{
		if (m_mouseInteractCallbacks != null)
		{
			foreach (RxCallback cb in m_mouseInteractCallbacks)
			{
				((dynamic)cb.m_function)(cb);
			}
		}
	}
	
	public virtual void OnMouseInteract()
	{
		ExecuteMouseInteractCallbacks();
	}
	
	public virtual void AddDeathEventCallback(RxCallback cb)
	{
		if (cb == null)
		{
			RxLog.Error("Ignoring AddDeathEventCallback call with null RxCallback!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		if (cb.m_function == null)
		{
			RxLog.Error("Ignoring AddDeathEventCallback call with RxCallback with no function!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		
		if (m_deathCallbacks == null)
		{
			m_deathCallbacks = new Vector<RxCallback>();
		}
		
		m_deathCallbacks.push(cb);
	}
	
	public virtual void RemoveDeathEventCallback(RxCallback cb)
	{
		if (m_deathCallbacks != null)
		{
			int index = m_deathCallbacks.indexOf(cb);
			if (index != -1)
			{
				m_deathCallbacks.splice(index, 1);
			}
		}
	}
	
	/// <summary>
	/// Death functions also receive their own RxCallback. The info log only marks the local hero's
	/// case.
	/// </summary>
	protected virtual void ExecuteDeathEventCallbacks()
	{
		if (this is RxHeroLocal)
			RxLog.Info("execute death event callbacks for hero local");
		
		if (m_deathCallbacks != null)
		{
			foreach (RxCallback cb in m_deathCallbacks)
			{
				((dynamic)cb.m_function)(cb);
			}
		}
	}
	
	public virtual void OnActorTriggeredQuest()
	{
	}
	
	public virtual void AddItemUpdateCallback(RxCallback cb)
	{
		if (cb == null)
		{
			RxLog.Error("Ignoring AddItemUpdateCallback call with null RxCallback!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		if (cb.m_function == null)
		{
			RxLog.Error("Ignoring AddItemUpdateCallback call with RxCallback with no function!", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
			return;
		}
		
		if (m_itemUpdateCallbacks == null)
		{
			m_itemUpdateCallbacks = new Vector<RxCallback>();
		}
		
		m_itemUpdateCallbacks.push(cb);
	}
	
	/// <summary>
	/// Uses the same swap-with-last removal as the item change list, so the order of update
	/// callbacks can change.
	/// </summary>
	public virtual void RemoveItemUpdateCallback(RxCallback cb)
	{
		if (m_itemUpdateCallbacks != null)
		{
			int index = m_itemUpdateCallbacks.indexOf(cb);
			if (index != -1)
			{
				RxCallback temp = m_itemUpdateCallbacks.pop();
				if (index < m_itemUpdateCallbacks.length)
				{
					m_itemUpdateCallbacks[index] = temp;
				}
			}
		}
	}
	
	/// <summary>
	/// Update functions get the actor and the frame's deltaTime. They run from UpdateAttachments,
	/// not from Update.
	/// </summary>
	protected virtual void ExecuteUpdateCallbacks(double deltaTime)
	{
		if (m_itemUpdateCallbacks != null)
		{
			foreach (RxCallback cb in m_itemUpdateCallbacks)
			{
				((dynamic)cb.m_function)(this, deltaTime);
			}
		}
	}
		
	/// <summary>
	/// Registers a delegate to run, with the actor as argument, when an actor with a matching
	/// entity id next runs Update. Several delegates for one id run in registration order.
	/// </summary>
	static public void WaitForEntityToSpawn(string entityId, Delegate callback)
	{
		Vector<Delegate> callbackVector = null;
		if(s_entitySpawnCallbacks != null)
		{
			callbackVector = s_entitySpawnCallbacks[entityId];
		}
		else
		{
			s_entitySpawnCallbacks = Object_fn.Object();
		}
		
		if(callbackVector == null)
		{
			callbackVector = new Vector<Delegate>();
			s_entitySpawnCallbacks[entityId] = callbackVector;
		}
		
		callbackVector.push(callback);
	}
	
	/// <summary>
	/// Removes one registration of the delegate if present. The id's entry stays even when its list
	/// becomes empty.
	/// </summary>
	static public void RemoveEntitySpawnCallback(string entityId, Delegate callback)
	{
		if (s_entitySpawnCallbacks != null && Dynamic.hasOwnProperty((object)s_entitySpawnCallbacks, entityId))
		{
			Vector<Delegate> vector = s_entitySpawnCallbacks[entityId];
			if (vector != null)
			{
				int index = vector.indexOf(callback);
				if (index != -1)
				{
					vector.splice(index, 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every waiting delegate for this actor's id, then deletes the id's entry, so each
	/// registration fires once.
	/// </summary>
	protected virtual void ExecuteSpawnCallbacks()
	{
		//make sure all spawns are cleared out;
		if(!String.IsNullOrEmpty(m_entityId) && s_entitySpawnCallbacks != null)
		{
			Vector<Delegate> callbackVector = s_entitySpawnCallbacks[m_entityId];
			if(callbackVector != null)
			{
				foreach (Delegate del in callbackVector)
				{
					((dynamic)del)(this);
				}
				s_entitySpawnCallbacks[m_entityId] = null;
				Support.Delete((object)s_entitySpawnCallbacks, m_entityId);
			}
		}
	}
	
	/// <summary>
	/// Per-frame step, in this order: controller and state machine, attack messages, spawn
	/// callbacks, due queued sequences, deferred sequence removals, ability sequences, then VFX
	/// data.
	/// </summary>
	protected override void Update(double deltaTime)
	{
		// Only logs. The frame continues, and the null navigation mesh is passed to the
		// controller.
		if (s_nav == null) {
			RxLog.Warning("s_nav is null for actor", Object_fn.Object(
				new string[] {"location", "actorId", "spawnerName"},
				new object[] {"update", m_character == null ? "UNKNOWN ACTOR" : m_character, m_spawnerName}));
		}
		
		if (m_stateMachine != null)
		{
			RxState currentState = m_stateMachine.CurrentState;
			
			// The controller is skipped when there is no current state or the frame has no elapsed
			// time.
			if (currentState != null && deltaTime > 0.0)
			{
				m_controller.Update(m_view, s_nav, this, deltaTime, currentState.Name);
			}
			
			// A non-null result means the state changed. The loop below gives each new state an
			// extra zero-time update, so chained transitions settle within this frame.
			RxState newState = m_stateMachine.Update(deltaTime);
			
			// allow up to 5 state changes in a single frame, with the remaining (0.0) delta time
			int safetyIndexCounter = 0;
			string stateTrace = currentState == null ? "" : currentState.Name;
			// The counter is pre-incremented, so at most five extra updates run. The loop ends
			// with the counter at 6 only when a sixth transition is still pending, as in A to G
			// within one frame, and that case triggers the warning with the trace.
			while (newState != null && ++safetyIndexCounter < 6)
			{
				// From the third extra update on, the local hero's state machine is flagged
				// verbose, and the flag is cleared after the loop.
				if (this is RxHeroLocal && safetyIndexCounter > 2)
				{
					//make stateMachine verbose for hero
					m_stateVerboseDebug = true;
				}
				
				stateTrace += ", " + newState.Name;

				newState = m_stateMachine.Update(0.0);
			}
			m_stateVerboseDebug = false;
			
			if (safetyIndexCounter == 6)
			{
				RxLog.Warning("RxActor: excessive loop in state machine", Object_fn.Object(
					new string[] {"spawnerName", "stateTrace", "health"},
					new object[] {m_spawnerName, stateTrace, m_health}));
			}
		}
		
		// Attack messages are drained after the state machine, so queuing that this frame's states
		// turned on or off already applies.
		ProcessQueueAttackMessages();
		
		// The hasOwnProperty check means spawn callbacks run only when this id has a registration.
		if (m_entityId != null && s_entitySpawnCallbacks != null && Dynamic.hasOwnProperty((object)s_entitySpawnCallbacks, m_entityId))
		{
			ExecuteSpawnCallbacks();
		}
		
		int i = 0;
		RxActor hitActor = null;
		RxActor deathActor = null;
		i = 0;
		// Due sequences are played by message kind and spliced out without advancing i, so the
		// next entry shifts into the same index. Entries that are not yet due stay in the queue.
		while(i < m_queuedSequences.length)
		{
			RxQueuedSequence sequence = m_queuedSequences[i];
			if(sequence.IsPastDue())
			{
				if(sequence.m_message is RxSimulation_QueueSequenceOnTargets)
				{
					// Sequences on targets play on the origin actor looked up by id, while hit
					// reactions and damage use the target actor. A due entry whose actor can no
					// longer be found is still removed.
					hitActor = RxSimulation.GetRxActorForActorId(sequence.m_baseMessage.originActorId);
					if (hitActor != null)
					{
						//if dying, then speed it up... so VO doesn't interrupt
						double timeScale = (this.isDying() ?
											0.001 * (RxDate.Now() - sequence.m_timestamp) :
											3.0);
						// The time scale is 0.001 times the time since queuing while this actor is
						// dying, so older entries play faster; otherwise it is a fixed 3.0.
						sequence.PlayQueuedSequence(hitActor, timeScale);
					}
				}
				else if (sequence.m_message is RxSimulation_QueueHitReactionOnTarget)
				{
					deathActor = RxSimulation.GetRxActorForActorId(sequence.m_baseMessage.targetActorId);
					if (deathActor != null)
					{
						sequence.PlayHitReaction(deathActor);
					}
				}
				else if (sequence.m_message is RxSimulation_QueueDamageOnTarget)
				{
					deathActor = RxSimulation.GetRxActorForActorId(sequence.m_baseMessage.targetActorId);
					if (deathActor != null)
					{
						sequence.PlayDamageEvent(deathActor);
					}
				}
				m_queuedSequences.splice(i, 1);
			}
			else
			{
				i++;
			}
		}
		
		// Removals marked since the last frame are applied before ability sequences are stepped.
		if (m_sequencesMarkedForRemoval.length > 0)
		{
			CommitSequenceRemovals();
		}
		
		// AbilitySequences returns a copy, so sequences removed during their Update do not change
		// the list being walked.
		foreach (RxSequence seq in AbilitySequences())
		{
			seq.Update(deltaTime);
		}
		
		// VFX data is stepped list by list, with one list per name in m_vfxData.
		foreach (Vector<RxVFXData> vfxVector in m_vfxData)
		{
			foreach (RxVFXData vfxData in vfxVector)
			{
				vfxData.Update(deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Attachments follow the body only while it is visible. Update callbacks run in either case.
	/// </summary>
	public virtual void UpdateAttachments(double deltaTime)
	{
		if (m_itemModels != null)
		{
			RxModel bodyModel = m_itemModels.GetModel(0);
			if (bodyModel != null && bodyModel.IsVisible())
			{
				m_itemModels.UpdateAttachments(m_colorScale, m_attachmentScale);
			}
		}
		
		ExecuteUpdateCallbacks(deltaTime);
	}
	
	/// <summary>
	/// Tears down in order. It ends every ability sequence and commits removals, then ends the
	/// animation sequence and drops the highlight material and its passes. It then removes shadow
	/// and models from the scene, clears bounds, unregisters a local battle pet, and finally drops
	/// callbacks and targets.
	/// </summary>
	protected override void Delete()
	{
		// Every ability sequence is ended first, and CommitSequenceRemovals then applies any
		// removals marked so far.
		foreach (RxSequence sequence in RxUtilities.GetDictionaryKeys(m_abilitySequences))
		{
			sequence.EndSequence();
		}
		CommitSequenceRemovals();
		
		if(m_animSequence != null)
		{
			m_animSequence.EndSequence();
		}
		
		if (m_highlightMaterial != null)
		{
			m_highlightMaterial.Delete();
			m_highlightMaterial = null;
		}
		// Null passes clear the VFX and highlight slots on the top-bit nodes while the body model
		// still exists, which is why this runs before the models are deleted.
		SetMaterialPass(MATERIAL_PASS_VFX, null, false, 0x80000000);
		SetMaterialPass(MATERIAL_PASS_HIGHLIGHT, null, false, 0x80000000);

		DeleteShadow();
		
		if (m_itemModels != null)
		{
			RxModel bodyModel = m_itemModels.GetModel(0);
			if (bodyModel != null)
			{
				// The body leaves the scene before the model set itself is deleted.
				m_scene.RemoveModel(bodyModel);
			}
			
			m_itemModels.Delete();
			m_itemModels = null;
		}
		
		ClearBounds();

		if (IsBattlePetClass(m_class) && m_owner is RxHeroLocal)
		{
			RxBattlePetsManager.instance.UnregisterPetActor(this);
		}

		m_deathCallbacks = null;
		m_mouseInteractCallbacks = null;
		m_itemUpdateCallbacks = null;
		
		m_attackNode = null;
		m_attackEntities = null;
		
		m_target = null;
	}
	
	/// <summary>
	/// Spawns into this actor's own scene.
	/// </summary>
	public virtual RxWorldFXChain SpawnVFX(string name, RxModel trackedObject, RxModel targetedObject = null, RxVector4 offset = null, RxVector4 targetOffset = null, double depthBias = 0, double timeScale = 1, double timeOffset = 0, int priority = -1, int materialType = 0)
	{
		return SpawnVFXInScene(m_scene, name, trackedObject, targetedObject, offset, targetOffset, depthBias, timeScale, timeOffset, priority, materialType);
	}
	
	/// <summary>
	/// Looks up a named chain and spawns a pooled copy that tracks the given objects. Returns null
	/// when the name is unknown.
	/// </summary>
	public virtual RxWorldFXChain SpawnVFXInScene(RxScene scene, string name, RxModel trackedObject = null, RxModel targetedObject = null, RxVector4 offset = null, RxVector4 targetOffset = null, double depthBias = 0, double timeScale = 1, double timeOffset = 0, int priority = -1, int materialType = 0)
	{
		RxWorldFXManager manager = RxWorldFXManager.instance;
		
		// If the character is smaller than normal, play the VFX faster
		timeScale *= (1.0 / m_globalScale);
		
		// For example, a global scale of 0.5 turns a passed time scale of 1 into 2.
		RxWorldFXChain sourceChain = manager.LookupChain(name);
		RxWorldFXChain spawnedChain = null;
		if (sourceChain != null)
		{
			RxWorldFXSpawnParams spawnParams = new RxWorldFXSpawnParams();
			spawnParams.m_usePool = true;
			spawnParams.m_ownerType = "actor";
			spawnParams.m_trackedObject = trackedObject;
			spawnParams.m_targetedObject = targetedObject;
			spawnParams.m_targetOffset = targetOffset;
			spawnParams.m_offset = offset;
			spawnParams.m_actor = this;
			spawnParams.m_priority = priority;
			spawnParams.m_materialType = materialType;
			spawnParams.m_depthBias = depthBias;
			spawnParams.m_timeScale = timeScale;
			spawnParams.m_timeOffset = timeOffset;
			
			spawnedChain = sourceChain.Spawn(scene, spawnParams);
		}
		
		return spawnedChain;
	}

	/// <summary>
	/// The base version spawns nothing and returns null.
	/// </summary>
	public virtual RxWorldFXChain SpawnVFXInActorViewport(string name, RxModel trackedObject, RxModel targetedObject, RxVector4 offset, RxVector4 targetOffset, double depthBias, double timeScale, double timeOffset, int priority, int materialType)
	{
		return null;
	}
	
	public virtual void KillVFX(RxWorldFXChain chain)
	{
		chain.Kill();
	}
	
	public virtual RxModel GetModel()
	{
		if (m_itemModels == null)
		{
			return null;
		}
		
		return m_itemModels.GetModel(0);
	}
	
	public virtual RxCharacterModels GetCharacterModels()
	{
		return m_itemModels;
	}
	
	//=============================================
	// projectiles
	//=============================================
	
	/**
	 * Spawns a projectile in the scene (Motion trail, missile, etc).
	 * Right now a network requirement is the target is an actor and not a position
	 */
	
	public virtual RxProjectile spawnProjectile(string projectileName, RxActor target, double speed, string abilityName, string eventUniqueID, RxSequenceEventParams eventParams, RxSequence sequence)
	{
		// Both actors need path movers. A sequence is required because a missing target falls back
		// to the sequence's stored target node and position.
		if (m_pathMover == null || (target != null && target.m_pathMover == null))
		{
			RxLog.Error("missing pathMover in spawnProjectile()");
			return null;
		}
		
		if (sequence == null)
		{
			RxLog.Error("missing sequence in spawnProjectile()");
			return null;
		}
		
		int targetNode = -1;
		RxVector4 targetPos = null;
		
		// A missing or dying target aborts the shot unless the event sets shootAtMissingTarget. In
		// that case the sequence's remembered node and position are used.
		if (target == null || target.isDying())
		{
			if (eventParams == null || !eventParams.GetBoolean("shootAtMissingTarget", false))
			{
				return null;
			}
			
			targetNode = sequence.targetNode;
			targetPos = sequence.targetPos;
		}
		else
		{
			targetNode = target.m_pathMover.GetClosestNode();
			targetPos = target.GetPos();
		}

		// targetString only labels the log entries below: null, dying, or unknown for a live
		// target.
		string targetString = "unknown";
		if (target == null)
		{
			targetString = "null";
		}
		else if (target.isDying())
		{
			targetString = "dying";
		}
		
		if (targetNode < 0)
		{
			RxLog.Error("Bad value for targetNode in projectile", Object_fn.Object(
				new string[] {"target", "targetNode", "targetPos", "projectileName", "abilityName", "eventUniqueID", "sequence"},
				new object[] {targetString, targetNode, targetPos, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
			return null;
		}

		if (targetPos == null)
		{
			RxLog.Error("Null targetPos in projectile", Object_fn.Object(
				new string[] {"target", "targetNode", "projectileName", "abilityName", "eventUniqueID", "sequence"},
				new object[] {targetString, targetNode, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
			return null;
		}

		// A missing abilities table is logged, but the shot still goes ahead.
		if (RxGlobalAssets.s_abilitiesCSV == null)
		{
			RxLog.Error("null abilityData for projectile", Object_fn.Object(
				new string[] {"target", "projectileName", "abilityName", "eventUniqueID", "sequence"},
				new object[] {targetString, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
		}
		
		// pathranges::target, means we find target
		// pathranges::rangeradius, means we find something within X range
		string stopAt = eventParams == null ? GetStringFromAbilitiesData("stopAt", abilityName) : eventParams.GetString("stopAt", null);
		
		// stopAt comes from the event parameters when given, otherwise from the ability data. Only
		// target and rangeRadius are handled; any other value aborts with a log.
		Vector<int> path = null;
		if (stopAt == "target")
		{
			//currently from the current node we have to target
			path = RxPath2.Create2(m_pathMover.GetClosestNode(), targetNode);
		}
		else if (stopAt == "rangeRadius")
		{
			//make a path that we go forward in the direction we are facing until the ability range is hit
			RxVector4 start = RxVector4.PoolAlloc();
			// start holds the vector from this actor to the target, and its length is the distance
			// already covered toward the range.
			RxVector4.Sub(start, targetPos, GetPos());
			double startDist = start.Magnitude3();
			
			double rangeRadius = GetNumberFromAbilitiesData("rangeRadius", abilityName);
			// The range grows by the stat as a fraction: range 100 with a stat of 0.2 gives 120,
			// and with the target 30 units away the remaining length passed on is 90.
			rangeRadius += rangeRadius * GetStat(344);
			
			path = RxPath.GenerateProjectilePath(s_nav, targetNode, start, (rangeRadius - startDist), -1);
			if (path == null)
			{
				RxLog.Error("null path returned to spawnProjectile", Object_fn.Object(
					new string[] {"target", "projectileName", "abilityName", "eventUniqueID", "sequence"},
					new object[] {targetString, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
				return null;
			}
			
			// The first node is replaced with this actor's closest node, whose position becomes
			// the projectile's start below.
			path[0] = m_pathMover.GetClosestNode();
			
			RxVector4.PoolFree(start);
		}
		else
		{
			RxLog.Error("Bad value for stopAt in projectile", Object_fn.Object(
				new string[] {"stopAt", "projectileName", "abilityName", "eventUniqueID", "sequence"},
				new object[] {stopAt, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
			return null;
		}
		
		if (s_nav == null) {
			string actorId = m_character == null ? "UNKNOWN ACTOR" : m_character;
			RxLog.Warning("s_nav is null for actor", Object_fn.Object(
				new string[] {"location", "actorId", "spawnerName"},
				new object[] {"spawnProjectile", actorId, m_spawnerName}));
				
			return null;
		}
		// the final path has to be valid
		RxVector4 pos = s_nav.GetNodePos(path[0]);
		if (pos == null)
		{
			RxLog.Error("Null path pos in projectile", Object_fn.Object(
				new string[] {"target", "targetNode", "projectileName", "abilityName", "eventUniqueID", "sequence"},
				new object[] {targetString, targetNode, projectileName, abilityName, eventUniqueID, sequence.currentSequence}));
			return null;
		}
		
		string projectile = projectileName;
		// These keywords stand for the item currently held in the named hand.
		if (projectileName == "leftHandItem")
		{
			projectile = m_leftHandItem;
		}
		if (projectileName == "rightHandItem")
		{
			projectile = m_rightHandItem;
		}
		
		RxProjectile spawnedProjectile = new RxProjectile();
		// The projectile starts at the first path node's y and z and carries the path, speed,
		// target, shooter, ability, event and this actor's class and faction.
		spawnedProjectile.InitializeProjectile(m_view, m_gameCamera, pos.y, pos.z, projectile, path, speed, target, this, abilityName, eventUniqueID, eventParams, m_class, path[0], m_faction);
		
		// Any stored run-ability path is cleared once a projectile is spawned.
		m_runAbilityPath = null;
		
		return spawnedProjectile;
	}
	
	//=============================================
	// queries
	//=============================================
	public virtual int GetDestNode()
	{
		// Returns -1 without a path, otherwise the last node of the current path.
		if(m_path == null)
		{
			return -1;
		}
		return m_path[m_path.length-1];
	}
	
	public virtual int AreWeAtPathEnd()
	{
		return m_pathMover.AtPathEnd();
	}
	
	public virtual RxVector4 GetStartPos()
	{
		return s_nav.GetNodePos(m_pathMover.GetStartNode());
	}
	
	public virtual RxVector4 GetEndPos()
	{
		return s_nav.GetNodePos(m_pathMover.GetEndNode());
	}
	
	static public RxVector4 GetNodePos(int index)
	{
		return s_nav.GetNodePos(index);
	}
	
	static public RxNavMesh GetNav()
	{
		return s_nav;
	}
	
	public virtual int GetStartNode()
	{
		return m_pathMover.GetStartNode();
	}
	
	public virtual int GetEndNode()
	{
		return m_pathMover.GetEndNode();
	}
	
	/// <summary>
	/// Logs and returns null when there is no path mover.
	/// </summary>
	public virtual RxVector4 GetPos()
	{
		if (m_pathMover != null)
		{
			return m_pathMover.GetPos();
		}
		
		RxLog.Error("Asked to get pos on actor with no pathmover", Object_fn.Object(new string[] {"spawnerName"}, new object[] {m_spawnerName}));
		return null;
	}
	
	/// <summary>
	/// Uses the bound's top center when a bound exists. Otherwise it starts from the actor position
	/// and adds boundHeight plus boundY from character data; a position at y 0 with 40 and 5 gives
	/// y 45. Returns false only for an invalid non-item character, and a null position leaves
	/// topPos unchanged but still returns true.
	/// </summary>
	public virtual bool GetTopCenterWorldPos(RxVector4 topPos)
	{
		if (m_bound != null)
		{
			topPos.Copy(m_bound.GetTopCenter());
		}
		else
		{
			RxVector4 pos = GetPos();
			if (pos != null)
			{
				topPos.Copy(pos);
				
				// Non-dynamic items don't have CSV entries
				if (m_character != "item")
				{
					// STUB: Weak protection against non-valid characters
					
					if (!IsCharacterValid())
					{
						return false;
					}
					
					// Assumes the bound's inside the model, and adjusts the string from bottom center
					
					double topHeight = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundHeight", m_character);				// Height at max point of box
					double bottomHeight = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundY", m_character);					// Depth at minimum point of box (0 is ground)
					topPos.y = (float)(topPos.y + (topHeight + bottomHeight));
				}
			}
		}

		return true;
	}
		
	/// <summary>
	/// Returns 0 when there is no rotation mover.
	/// </summary>
	public virtual double GetAngle()
	{
		if(m_rotMover != null)
		{
			return m_rotMover.GetRotation();
		}
		return 0.0;
	}

	public virtual void SetAngle(double angle)
	{
		if(m_rotMover != null)
		{	
			m_rotMover.SetCurrentRotation(angle);
		}
	}
	
	/// <summary>
	/// Teleports by giving the mover a one-node path and a zero-time update, then copies the new x
	/// and z onto the body and editor models. Both models are updated only when the model set
	/// exists.
	/// </summary>
	public virtual void SetNode(int index)
	{
		m_path = RxPath2.Create2(index, index);

		m_pathMover.SetPos(s_nav.GetNodePos(index));
		m_pathMover.NewPath(m_path);
		m_pathMover.Update(0.0);
		
		if (m_itemModels != null)
		{
			RxModel itemModel = m_itemModels.GetModel(0);
			if (itemModel != null)
			{
				itemModel.x = m_pathMover.GetPos().x;
				itemModel.z = m_pathMover.GetPos().z;
			}
			
			if (m_editorModel != null)
			{
				m_editorModel.x = m_pathMover.GetPos().x;
				m_editorModel.z = m_pathMover.GetPos().z;
			}
		}
	}
	
	/// <summary>
	/// With on equal to 1, creates a small filled circle once and moves it to the debug position,
	/// mapping world x and z to sprite x and y. Any other value removes the sprite.
	/// </summary>
	public override void DebugRender(Sprite sprite, int on)
	{
		if(on == 1)
		{
			if(m_debugSprite == null)
			{
				m_debugParent = sprite;
				m_debugSprite = new Sprite();
				m_debugSprite.graphics.beginFill((uint)m_debugColor, 1.0);
				m_debugSprite.graphics.drawCircle(0,0,2.5);
				m_debugSprite.graphics.endFill();
				sprite.addChild(m_debugSprite);
			}

			RxVector4 temp = RxVector4.PoolAlloc();
			DebugConvert(temp, DebugGetPos());
			m_debugSprite.x = temp.x;
			m_debugSprite.y = temp.z;
			RxVector4.PoolFree(temp);
			temp = null;
		}
		else
		{
			if(m_debugSprite != null)
			{
				m_debugParent.removeChild(m_debugSprite);
				m_debugSprite = null;
			}
		}
	}
	
	// ===========================================================================
	
	public virtual RxModel AttachShadow(double size = 1, double yOffset = 0.0)
	{
		// The shared shadow plane is built once, as an unlit 75 by 75 plane with the dot shadow
		// texture. Its destination-color and zero blend multiplies it with what is already drawn.
		// Each call makes a new instance of it at height 6 plus yOffset, scaled in x and z.
		RxRenderer renderer = (RxRenderer)m_view.renderer;
		
		if(s_shadowPlane == null)
		{
			string fname = RxFilePath.GetGpuTextureUrl("engine/dot_shadow.atf", null);
			RxAssetImage image = RxAssetImage.Lookup(fname);
			RxMaterial material = renderer.MakeWorldObjectMaterial(image, RxShaderFamilyWorldObject.FEATURE_UNLIT);
			RxMaterialPass materialPass = material.GetPass(0);
			materialPass.SetBlendMode(Stage3DProxy.BLEND_FACTOR_DESTINATION_COLOR, Stage3DProxy.BLEND_FACTOR_ZERO);
			Plane plane = new Plane(material, 75, 75, 1, 1);
			
			s_shadowPlane = new RxModel();
			s_shadowPlane.SetMeshAsChild(plane);
			s_shadowPlane.CreateGPUResources(renderer.GetStage3DProxy());
		}
		
		if (s_shadowPlane != null)
		{
			m_shadowplane = s_shadowPlane.instance();
			m_shadowplane.y = 6 + yOffset;
			m_shadowplane.scaleX=size;
			m_shadowplane.scaleZ=size;
		}
		
		return m_shadowplane;
	}
	
	/// <summary>
	/// Removes this actor's shadow instance from the scene and deletes it. The shared plane stays
	/// for other actors.
	/// </summary>
	public virtual void DeleteShadow()
	{
		if (m_shadowplane != null)
		{
			if (m_scene != null)
			{
				m_scene.RemoveModel(m_shadowplane);
			}
			
			m_shadowplane.Delete();
			m_shadowplane = null;
		}
	}
	
	protected virtual void SetDying(bool dying)
	{
		m_dying=dying;
	}
	
	public virtual bool isDying()
	{
		return m_dying;
	}
	
	public virtual string GetCharacter()
	{
		return GetDefaultCharacter();
	}
	
	public virtual string GetDefaultCharacter()
	{
		return m_character;
	}
	
	public virtual Vector<int> GetPath()
	{
		return m_path;
	}
	
	public virtual Array GetIdlePath()
	{
		return m_idlePath;
	}
	
	/// <summary>
	/// The mover reports travel as a fraction of the path, so a 100-unit path at 0.25 has 75 units
	/// left.
	/// </summary>
	public virtual double GetDistanceToTarget()
	{
		double distTotal = m_pathMover.GetTotalDistance();
		double distTravelled = distTotal * m_pathMover.GetDistanceTravelled();
		
		return distTotal - distTravelled;
	}
	
	/// <summary>
	/// The travelled fraction times the total, which is 25 in the same example.
	/// </summary>
	public virtual double GetDistanceTravelled()
	{
		double distTotal = m_pathMover.GetTotalDistance();
		double distTravelled = distTotal * m_pathMover.GetDistanceTravelled();
		
		return distTravelled;
	}
	
	public virtual RxVector4 GetDirection()
	{
		if (m_rotMover != null)
		{
			return m_rotMover.GetDirection();
		}
		
		return null;
	}
	
	public virtual int GetLevel()
	{
		return m_level;
	}
	
	public virtual int GetXPIncrementLevel()
	{
		return m_xpIncrementLevel;
	}
	
	public virtual string GetClass()
	{
		return m_class;
	}
	
	/// <summary>
	/// Class tests compare name prefixes, so any class name starting with classBoss counts as a
	/// boss.
	/// </summary>
	static public bool IsBarrelClass(string className)
	{
		return RxString.BeginsWith(className, "classBarrel");
	}
	
	static public bool IsBossClass(string className)
	{
		return RxString.BeginsWith(className, "classBoss");
	}
	
	static public bool IsChampionClass(string className)
	{
		return RxString.BeginsWith(className, "classChamp");
	}
	
	static public bool IsLieutenantClass(string className)
	{
		return RxString.BeginsWith(className, "classLt");
	}
	
	static public bool IsBattlePetClass(string className)
	{
		return RxString.BeginsWith(className, "classBattlePet");
	}
	
	public virtual double GetHealth()
	{
		return m_health;
	}
	
	public virtual double GetMaxHealth()
	{
		return m_healthMax;
	}
	
	/// <summary>
	/// Returns null when the spawner table isn't available. Otherwise a spawner-level displayName
	/// wins over the character's.
	/// </summary>
	public virtual string GetDisplayNameLocaleId()
	{
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		if (spawnerCSV == null)
		{
			return null;
		}

		string displayName = GetSpawnerValue(m_spawnerName, "displayName");
		if (displayName != null)
		{
			return displayName;
		}

		return RxGlobalAssets.s_characterCSV.GetMappedString("displayName", m_character);		
	}

	public virtual string GetHealthBarInfoLabelId()
	{
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		if (spawnerCSV != null)
		{
			return GetSpawnerValue(m_spawnerName, "healthBarLabel");
		}

		return null;
	}
	
	public virtual string GetEnemyTagTypes()
	{
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		if (spawnerCSV != null)
		{
			return GetSpawnerValue(m_spawnerName, "enemyTypeTags");
		}

		return null;
	}
	
	/// <summary>
	/// Health as a fraction of max. With the constructor defaults of 1.0 and 1.0 it is 1.
	/// </summary>
	public virtual double GetHealthNormalized()
	{
		return m_health / m_healthMax;
	}
	
	public virtual void SetAggroRadius(double radius)
	{
		m_aggroRadius = radius;
	}
	
	public virtual double GetActiveRadius()
	{
		return m_aggroRadius;
	}
	
	public virtual double GetHelpRadius()
	{
		return m_helpRadius;
	}
	
	/// <summary>
	/// Shows the character, the current state, the current sequence, and any server info set by
	/// SetServerDebugInfo.
	/// </summary>
	public virtual string GetDebugText()
	{
		string text = m_character + "\n";
		if (m_stateMachine != null && m_stateMachine.CurrentState != null)
		{
			text += "State: " + m_stateMachine.CurrentState.Name + "\n";
		}
		if (m_sequence != null)
		{
			text += "Sequence: " + (m_sequence.currentSequence == null ? "N/A" : m_sequence.currentSequence) + "\n";
		}
		
		if(m_serverDebugInfo != null)
		{
			text += "--Server--";
			text += m_serverDebugInfo;
		}
		
		return text;
	}
	
	/// <summary>
	/// Lists the animation sequence with its pending events, then every ability sequence, tagging
	/// the one that is also m_sequence, then the unique ids of queued sequences.
	/// </summary>
	public virtual string GetSequenceDebugText()
	{
		string debugText = String.Empty;
		
		if (m_sequence != null)
		{
			debugText += "AnimSequence: " + (m_sequence.currentSequence == null ? "N/A" : m_sequence.currentSequence) + "\n";
			
			foreach (RxPendingSequenceEvent pendingEvent in m_sequence.GetPendingSequenceEvents())
			{
				debugText += "  -pendingEventID(" + pendingEvent.m_uniqueId + ")\n";
			}
		}
		
		debugText += "--ABILITY SEQUENCES--\n";
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			debugText += (seq == m_sequence ? "(AnimSequence) " : String.Empty) + 
						"name(" + (!String.IsNullOrEmpty(seq.currentSequence) ? seq.currentSequence : "[ended]") + ") " +
						"parentEventID(" + seq.GetParentEventUniqueID() + ")\n";
			
			foreach (RxPendingSequenceEvent pendingEvent in seq.GetPendingSequenceEvents())
			{
				debugText += "  -pendingEventID(" + pendingEvent.m_uniqueId + ")\n";
			}
		}
		
		debugText += "--QUEUED SEQUENCES--\n";
		foreach(RxQueuedSequence seq in m_queuedSequences)
		{
			debugText += seq.m_baseMessage.eventUniqueId + "\n";
		}
		
		return debugText;
	}
	
	public virtual string GetCounterDebugText()
	{
		string debugText = String.Empty;
		
		if (m_counters != null)
		{
			// The first enumerator only checks that a key exists, so the header is written only
			// when there are counters.
			bool hasKey = Dynamic.GetKeyEnumerator((object)m_counters).MoveNext();
			
			if (hasKey)
			{
				debugText += "--COUNTERS--\n";
				
				System.Collections.IEnumerator keys = Dynamic.GetKeyEnumerator((object)m_counters);
				while (keys.MoveNext())
				{
					string key = keys.Current.ToString();
					string value = m_counters[key];
					debugText += value + "  " + key + "\n";
				}
			}
		}
		
		return debugText;
	}
	
	/// <summary>
	/// Entries whose chain is gone get an OFF prefix. Spawned hit FX lists skip null slots.
	/// </summary>
	public virtual string GetVFXDebugText()
	{
		string vfxText = String.Empty;
		
		foreach (Vector<RxVFXData> partVector in m_vfxData)
		{
			foreach (RxVFXData data in partVector)
			{
				// Differentiates between supposedly alive and have been removed
				if (data.GetWorldFXChain() == null)
				{
					vfxText += "OFF - ";
				}
				vfxText += data.GetName() + " " + data.GetTimeElapsed() + "\n";
			}
		}

		foreach (Array vector in m_spawnedHitFX)
		{
			foreach (RxWorldFXChain chain in vector)
			{
				if (chain == null)
				{
					continue;
				}
				vfxText += chain.GetName() + "\n";
			}
		}
		
		return vfxText;
	}

	public virtual bool IsLarge()
	{
		return m_large;
	}
	
	/**
	 * 
	 * This currently returns the name of the last executed ability.
	 * Used only to track chaining of abilities for innerstrength.
	 * 
	 * @return String
	 */
	public virtual string GetCurrentAbility()
	{
		return m_currentChainAttack;
	}
	
	public virtual void SetCurrentAbility(string ability)
	{
		m_currentChainAttack = ability;
	}
	
	public virtual int GetCurrentAbilityId()
	{
		return GetAbilityId(GetCurrentAbility());
	}
	
	/// <summary>
	/// Row number of the ability name in the abilities table. For an unknown name, -1 is logged and
	/// returned.
	/// </summary>
	static public int GetAbilityId(string ability)
	{
		int id = RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(ability);
		if (id == -1)
		{
			RxLog.Error("Unknown ability", Object_fn.Object(new string[] {"abilityId", "abilityName"}, new object[] {id, ability}));
		}
		return id;
	}
	
	/// <summary>
	/// Returns null while the abilities table isn't loaded.
	/// </summary>
	static public string GetCurrentAbilityFromId(int id)
	{
		if (RxGlobalAssets.s_abilitiesCSV != null)
		{
			return GetStringFromAbilitiesDataById("name", id);
		}
		
		return null;
	}
	
	public virtual int GetCurrentAbilityIndex()
	{
		return m_currentAttackIndex;
	}
	
	/// <summary>
	/// In this class the executing-ability getters forward to the current-ability ones.
	/// </summary>
	public virtual string GetExecutingAbility()
	{
		return GetCurrentAbility();
	}
	
	public virtual int GetExecutingAbilityId()
	{
		return GetCurrentAbilityId();
	}
	
	public virtual int GetExecutingAbilityIndex()
	{
		return GetCurrentAbilityIndex();
	}
	
	public virtual int GetPlayerIndex() 	// returns -1 if not set
	{
		return -1;
	}
	
	public virtual string GetSpawnerName()
	{
		return m_spawnerName;
	}
	
	public virtual RxSequence GetSequence()
	{
		return m_sequence;
	}
	
	public virtual RxSequence GetAnimSequence()
	{
		return m_animSequence;
	}
	
	public virtual int GetActorType()
	{
		return m_type;
	}
	
	public virtual int GetTeam()
	{
		return m_team;
	}
	
	public virtual int GetFaction()
	{
		return m_faction;
	}
	
	/// <summary>
	/// Tag checks are substring searches in enemyTypeTags, so destructible also matches inside a
	/// longer tag.
	/// </summary>
	public virtual bool IsDestructible()
	{
		return !String.IsNullOrEmpty(GetEnemyTagTypes()) && GetEnemyTagTypes().indexOf("destructible", 0) != -1;
	}
	
	public virtual bool IsQuestNPC()
	{
		return !String.IsNullOrEmpty(GetEnemyTagTypes()) && GetEnemyTagTypes().indexOf("questnpc", 0) != -1;
	}
	
	public virtual bool IsMustVisitWaypoint()
	{
		return !String.IsNullOrEmpty(GetEnemyTagTypes()) && GetEnemyTagTypes().indexOf("mustvisit", 0) != -1;
	}
	
	/// <summary>
	/// Changing faction rebuilds the highlight material, because a friendly actor gets the enemy
	/// highlight when the local hero counts it as an opponent.
	/// </summary>
	public virtual void SetFaction(int faction)
	{
		m_faction = faction;
		SetupHighlightMaterial();
	}
	
	/// <summary>
	/// When the team actually changes and this actor is the targeted one, the target is cleared
	/// first.
	/// </summary>
	public virtual void SetTeam(int team)
	{
		if(m_team != team)
		{
			if (RxBound.GetTargetedActor() == this)
			{
				RxBound.SetTargetedActor(null);
			}
		}
		m_team = team;
		SetupHighlightMaterial();
	}
	
	/// <summary>
	/// Picks the highlight file by team and stores an instance of the found material from
	/// Instance(false). If the lookup fails, the previous material is kept.
	/// </summary>
	public virtual void SetupHighlightMaterial()
	{
		string highlightPath = null;
		switch (m_team)
		{
			case RxSimulation_ActorTeam.enemy:
				highlightPath = "materials/highlight_enemy.xml";
				break;
			
			case RxSimulation_ActorTeam.friendly:
				RxHeroLocal localHero = RxHeroLocal.FindPlayer();
				if (localHero != null && localHero.IsOpponent(this))
				{
					highlightPath = "materials/highlight_enemy.xml";
				}
				else
				{
					highlightPath = "materials/highlight_friendly.xml";
				}
				break;
			
			case RxSimulation_ActorTeam.spawner:
				highlightPath = "materials/highlight_spawner.xml";
				break;
			
			case RxSimulation_ActorTeam.neutral:
			default:
				highlightPath = "materials/highlight_neutral.xml";
				break;
		}
		
		if (highlightPath != null)
		{
			RxAssetMaterial assetMaterial = RxAssetMaterial.Lookup(highlightPath);
			if (assetMaterial != null)
			{
				m_highlightMaterial = assetMaterial.GetMaterial();
				if (m_highlightMaterial != null)
				{
					m_highlightMaterial = m_highlightMaterial.Instance(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps the spawner's clickPriorityOverride text to a constant. Unknown text maps to none,
	/// which sends GetClickPriority on to type and team.
	/// </summary>
	private int GetClickPriorityForOverride(string clickPriority)
	{
		switch (clickPriority)
		{
			case "barrel":
				return CLICK_PRIORITY_BARREL;
			
			case "friendly":
				return CLICK_PRIORITY_FRIENDLY;
			
			case "loot":
				return CLICK_PRIORITY_LOOT;
			
			case "gold":
				return CLICK_PRIORITY_GOLD;
			
			case "enemy":
				return CLICK_PRIORITY_ENEMY;
			
			case "vendor":
				return CLICK_PRIORITY_VENDOR;
		}
		
		return CLICK_PRIORITY_NONE;
	}
	
	/**
	 * Get the priority for how important it is to be clickable over other bounds - important for overlap
	 */	
	public virtual int GetClickPriority()
	{
		// Explosives and buildings rank as barrels. Otherwise enemies get 20, friendlies 10, and
		// spawner and neutral actors none.
		int clickPriority = CLICK_PRIORITY_NONE;
		
		// Check for priority overrides
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		string clickPriorityOverride = spawnerCSV.GetMappedString("clickPriorityOverride", m_spawnerName);
		if (!String.IsNullOrEmpty(clickPriorityOverride))
		{
			clickPriority = GetClickPriorityForOverride(clickPriorityOverride);
		}
		
		// Assume priority by team
		if (clickPriority == CLICK_PRIORITY_NONE)
		{
			if (m_type == RxSimulation_ActorType.explosive || m_type == RxSimulation_ActorType.building)
			{
				clickPriority = CLICK_PRIORITY_BARREL;
			}
			else
			{
				switch (m_team)
				{
					case RxSimulation_ActorTeam.enemy:
						clickPriority = CLICK_PRIORITY_ENEMY;		//super high, this is primarily meant for targeting
						break;
					
					case RxSimulation_ActorTeam.friendly:				// Friendly and space are the lowest priority
						clickPriority =  CLICK_PRIORITY_FRIENDLY;	//low
						break;
					
					case RxSimulation_ActorTeam.spawner:
					case RxSimulation_ActorTeam.neutral:
					default:
						clickPriority =  CLICK_PRIORITY_NONE;
						break;
				}
			}
		}
		
		return clickPriority;
	}
	
	public virtual RxScene GetScene()
	{
		return m_scene;
	}
	
	public virtual bool IsQueuingAttacks()
	{
		return m_queuingAttackCount != 0;
	}
	
	/// <summary>
	/// Calls nest like a counter: each true adds one, and each false removes one, with extra falses
	/// at zero ignored. When the last false brings it to zero, held attacks are committed in
	/// arrival order and the list is emptied. So true, true, false keeps holding, and a second
	/// false releases.
	/// </summary>
	public virtual void EnableQueueAttacks(bool state)
	{
		if(state)
		{
			m_queuingAttackCount++;
		}
		else if(m_queuingAttackCount > 0)
		{
			m_queuingAttackCount--;
			if(m_queuingAttackCount == 0)
			{
				for(int i = 0; i < m_queuedAttacks.length; i++)
				{
					RxSimulation_QueueAttackMessage queuedAttack = m_queuedAttacks[i];
					
					if (queuedAttack != null)
					{
						CommitAttack(queuedAttack);
					}

					m_queuedAttacks[i] = null;
				}
				m_queuedAttacks.length = 0;
			}
			
		}
	}
	
	/// <summary>
	/// Ends queuing whatever the nesting depth and commits all held attacks at once.
	/// </summary>
	protected virtual void ForceDisableQueueAttacks()
	{
		if (m_queuingAttackCount > 0)
		{
			m_queuingAttackCount = 0;
			
			for(int i = 0; i < m_queuedAttacks.length; i++)
			{
				RxSimulation_QueueAttackMessage queuedAttack = m_queuedAttacks[i];
				
				if (queuedAttack != null)
				{
					CommitAttack(queuedAttack);
				}
				
				m_queuedAttacks[i] = null;
			}
			m_queuedAttacks.length = 0;
		}
	}
	
	/**
	 * Attacks from the network come in as messages. If we're queuing attack, queue this up with the others
	 * @param msg 
	 * 
	 */
	public virtual void ReceiveQueueAttackMessage(RxSimulation_QueueAttackMessage msg)
	{
		if (msg != null)
		{
			if (msg.attackAbilityId == 829) // Conjure forbidden DISTORTION
			{
				RxLog.Debug("received attack");
			}
			
			// Messages are only collected here, and the next Update passes them to
			// ProcessQueueAttackMessages. Null messages are ignored.
			m_incomingQueueAttackMessages.push(msg);
		}
	}
	
	/// <summary>
	/// Drains the incoming list. While queuing, each message is held and its target added to
	/// m_attackEntities; otherwise it is committed at once. Slots are nulled as they are read, and
	/// the list is emptied at the end.
	/// </summary>
	public virtual void ProcessQueueAttackMessages()
	{
		for (int i = 0; i < m_incomingQueueAttackMessages.length; i++)
		{
			RxSimulation_QueueAttackMessage msg = m_incomingQueueAttackMessages[i];
			m_incomingQueueAttackMessages[i] = null;
			
			if(IsQueuingAttacks())
			{
				if (msg.attackAbilityId == 829) // Conjure forbidden DISTORTION
				{
					RxLog.Debug("queued attack");
				}
				
				m_queuedAttacks.push(msg);
				RxActor attackedEntity = RxSimulation.GetRxActorForActorId(msg.targetActorId);
				
				if (attackedEntity != null)
				{
					m_attackEntities.push(attackedEntity);
				}
			}
			else
			{
				CommitAttack(msg);
			}
		}
		
		m_incomingQueueAttackMessages.length = 0;
	}
	
	/// <summary>
	/// Only these five names count as melee. Anything else, null included, does not.
	/// </summary>
	public virtual bool IsMeleeWeapon(string weaponType)
	{
		switch(weaponType)
		{
			case "mace":
			case "sword":
			case "club":
			case "axe":
			case "hammer":
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// wasDead is read before the update, so only a change from alive to dead queues a death
	/// message, flagged true. A living RxHero ignores updates that would bring it to zero or below.
	/// </summary>
	public virtual void ReceiveActorHealthUpdateMessage(RxSimulation_ActorHealthUpdateMessage msg)
	{
		bool wasDead = m_health <= 0.0;
		
		//pay attention to local heros death messages only
		if (this is RxHero && !wasDead && msg.healthState.health <= 0.0)
		{
			return;
		}
		
		if (UpdateFromHealthState(msg.healthState, null))
		{
			if (!wasDead && m_health <= 0.0)
			{
				QueueMessage(new RxMessage_Died(this, true));
			}
		}
	}
	
	public virtual void ReceiveActorLifetimeUpdateMessage(RxSimulation_LifetimeUpdateMessage msg)
	{
		m_lifetimeRemaining = msg.lifetimeRemaining;
	}
	
	public virtual double GetMaxLifetime()
	{
		return m_maxLifetime;
	}
	
	public virtual double GetRemainingLifetime()
	{
		return m_lifetimeRemaining;
	}
	
	/// <summary>
	/// Accepts a non-zero state id that is either the first one seen or newer within a window of
	/// 32767 ids. With a last id of 100 the window is 101 to 32867. With 40000 it wraps, so ids
	/// above 40000 or up to 7231 pass. On acceptance it records the killer, copies health and max
	/// and fires health callbacks.
	/// </summary>
	public virtual bool UpdateFromHealthState(RxSimulation_ActorHealthState state, RxActor attacker)
	{
		bool updated = false;
		
		if (state != null && state.stateId != 0)
		{
			updated = m_healthStateId == 0;
			if (!updated)
			{
				uint cycleStateId = (uint)(m_healthStateId + 32767) & 0xFFFF;
				if (m_healthStateId < cycleStateId)
				{
					updated = state.stateId > m_healthStateId && state.stateId <= cycleStateId;
				}
				else
				{
					updated = state.stateId > m_healthStateId || state.stateId <= cycleStateId;
				}
			}
		}

		if (updated)
		{
			double diff = state.health - m_health;
			// A drop that leaves health above zero clears the killer. A drop from alive to zero or
			// below records the passed actor, which may be null.
			if (diff < 0.0)
			{
				if (state.health > 0)
				{
					m_killedBy = null;
				}
				else if (m_health > 0)
				{
					m_killedBy = attacker;
				}
				
			}

			m_healthStateId = (int) state.stateId;
			m_health = state.health;
			m_healthMax = state.healthMax;

			ExecuteHealthEventCallbacks();
		}
		
		return updated;
	}
	
	/// <summary>
	/// Each delegate is added at most once.
	/// </summary>
	public virtual void AddHealthEventCallback(Delegate callback)
	{
		if (m_healthEventCallbacks == null)
		{
			m_healthEventCallbacks = new Vector<Delegate>();
		}
		
		if (m_healthEventCallbacks.indexOf(callback) == -1)
		{
			m_healthEventCallbacks.push(callback);
		}
	}
	
	public virtual void RemoveHealthEventCallback(Delegate callback)
	{
		if (m_healthEventCallbacks == null)
		{
			return;
		}
		
		int index = m_healthEventCallbacks.indexOf(callback);
		
		if (index != -1)
		{
			m_healthEventCallbacks.splice(index, 1);
		}
	}

	protected virtual void ExecuteHealthEventCallbacks()
	{
		if (m_healthEventCallbacks != null && m_healthEventCallbacks.length > 0)
		{
			foreach(Delegate callback in m_healthEventCallbacks)
			{
				((dynamic)callback)(this);
			}
		}
	}
	
	/// <summary>
	/// Plays on the animation sequence, which must already exist. Nothing plays when health is zero
	/// or below, unless playIfDead is set.
	/// </summary>
	public virtual void PlaySequence(string seqName, bool suppressSounds=false, bool force=false, bool playIfDead = false)
	{
		if (!playIfDead && 0.0 >= m_health)
		{
			return;
		}
		
		m_sequence = m_animSequence;
		m_sequence.Play(seqName, suppressSounds, force, null);
	}
	
	/// <summary>
	/// Creates a sequence bound to origin, source and ability, keys it by itself and points it at
	/// the body model and anim suite. It starts the sequence at timeElapsed and steps it once at
	/// zero time so its first frame applies. If the sequence drives animation, the animation
	/// sequence is ended and reset and m_sequence switches to the new one. Returns null when dead
	/// unless playIfDead is set.
	/// </summary>
	public virtual RxSequence PlayAbilitySequence(string seqName, RxActor originActor, RxActor sourceActor, string ability, string parentEventUniqueID = null, double timeElapsed = 0, RxSequence parentSequence = null, bool playIfDead = false)
	{
		if (!playIfDead && 0.0 >= m_health)
		{
			return null;
		}
		
		RxSequence seq = new RxSequence(this, originActor, sourceActor, ability, parentEventUniqueID, parentSequence);
		
		if (seqName != null && this is RxHeroLocal)
		{
			RxHeroLocal heroSelf = (RxHeroLocal) this;
			// For the local hero, the sequence is flagged as a chain sequence when its name
			// matches the hero's chain sequence.
			if (seqName == heroSelf.GetChainSequence())
			{
				seq.SetChainSequence(true);
			}
		}
		
		m_abilitySequences[seq] = seq;

		if(m_itemModels != null)
		{
			RxModel bodyModel = m_itemModels.GetModel(0);
			if (bodyModel != null)
			{
				if (m_animSuite == null)
				{
					RxLog.Warning("null anim suite in actor", Object_fn.Object(new string[] {"spawnerName", "character"}, new object[] {m_spawnerName, GetCharacter()}));
				}
				
				seq.SetAnimModel(bodyModel, m_animSuite);
				seq.SetTrackedObject(bodyModel);
			}
		}
		
		seq.Play(seqName, false, false, parentEventUniqueID);
		seq.SetCurrentTime(timeElapsed);

		// update the sequence to apply it to the actor
		seq.Update(0.0);

		if (seq.HasAnimation())
		{
			if (m_animSequence != null)
			{
				m_animSequence.EndSequence();
				m_animSequence.ResetAnim();
			}
			
			m_sequence = seq;
		}
		
		return seq;
	}

	public virtual bool IsRunningAbility(RxActor originActor, string ability)
	{
		bool isRunning = false;
		
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			if (seq.GetOrigin() == originActor && seq.GetAbility() == ability)
			{
				isRunning = true;
				break;
			}
		}
		
		return isRunning;
	}
	
	/// <summary>
	/// Stops only the first match. Removal is only marked here, so the dictionary being enumerated
	/// does not change.
	/// </summary>
	public virtual void StopAbility(RxActor originActor, string ability)
	{
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			if (seq.GetOrigin() == originActor && seq.GetAbility() == ability)
			{
				seq.EndSequence();
				RemoveAbilitySequence(seq);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same as StopAbility, but the sequence name and parent event id must also match.
	/// </summary>
	public virtual void StopAbilitySequence(string seqName, RxActor originActor, string ability, string parentEventUniqueID)
	{
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			if (seq.currentSequence == seqName && seq.GetOrigin() == originActor && seq.GetAbility() == ability && seq.GetParentEventUniqueID() == parentEventUniqueID)
			{
				seq.EndSequence();
				RemoveAbilitySequence(seq);
				break;
			}
		}
	}
	
	public virtual void StopAbilitySequences(string seqName)
	{
		// we have to do this instead of just calling RemoveAbilitySequence 
		// during iteration so that we aren't modifying the vector we're 
		// iterating over
		Vector<RxSequence> seqs = new Vector<RxSequence>();
		
		foreach (RxSequence seq in GetAbilitySequences().Values)
		{
			if (seq.currentSequence == seqName)
			{
				seq.EndSequence();
				seqs.push(seq);
			}
		}
		
		foreach (RxSequence seq in seqs)
		{
			RemoveAbilitySequence(seq);
		}
	}
	
	public virtual void RemoveAbilitySequence(RxSequence sequence)
	{
		m_sequencesMarkedForRemoval.push(sequence);
	}
	
	/// <summary>
	/// Deletes each marked sequence from the dictionary by key, then clears the marks.
	/// </summary>
	protected virtual void CommitSequenceRemovals()
	{
		foreach (RxSequence seq in m_sequencesMarkedForRemoval)
		{
			Support.Delete(m_abilitySequences, seq);
		}
		m_sequencesMarkedForRemoval.length = 0;
	}
	
	public virtual void AddPartVFXOverride(string partName, string vfxName)
	{
		m_vfxPartOverrides[partName] = vfxName;
	}
	
	/// <summary>
	/// Clears the override only when it still holds the given VFX name, so a newer override for the
	/// part survives. A cleared entry holds an empty string instead of being removed.
	/// </summary>
	public virtual bool RemovePartVFXOverride(string partName, string vfxName)
	{
		if(m_vfxPartOverrides[partName] != null && (string)m_vfxPartOverrides[partName] == vfxName)
		{
			m_vfxPartOverrides[partName] = String.Empty;
			return true;
		}
		
		return false;
	}
	
	public virtual string GetPartVFXOverride(string partName)
	{
		return (string)m_vfxPartOverrides[partName];
	}
	
	public virtual void AddSoundOverride(string partName, string soundName)
	{
		m_soundOverrides[partName] = soundName;
	}
	
	/// <summary>
	/// Same rule as RemovePartVFXOverride, applied to sound overrides.
	/// </summary>
	public virtual bool RemoveSoundOverride(string partName, string soundName)
	{
		if(m_soundOverrides[partName] != null && (string)m_soundOverrides[partName] == soundName)
		{
			m_soundOverrides[partName] = String.Empty;
			return true;
		}
		
		return false;
	}
	
	public virtual string GetSoundOverride(string partName)
	{
		return (string)m_soundOverrides[partName];
	}

	public virtual void QueueSequence(RxQueuedSequence message)
	{
		m_queuedSequences.push(message);
	}
	
	public virtual void RemovePendingSequenceEvent(RxPendingSequenceEvent pendingEvent)
	{
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			if (seq.RemovePendingSequenceEvent(pendingEvent))
			{
				break;
			}
		}
	}
	
	public virtual RxPendingSequenceEvent GetPendingSequenceEvent(int originActorId, uint abilityId, string eventUniqueId)
	{
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			RxPendingSequenceEvent pendingEvent = seq.GetPendingSequenceEvent(originActorId, abilityId, eventUniqueId);
			if (pendingEvent != null)
			{
				return pendingEvent;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the queued sequence matching the pending event's origin actor, ability and unique id,
	/// removes it from the queue and returns it. Returns null when none matches.
	/// </summary>
	public virtual RxQueuedSequence GetQueuedSequence(RxPendingSequenceEvent pendingEvent)
	{
		RxQueuedSequence retVal = null;
		int i = 0;
		
		for(i = 0; i < m_queuedSequences.length; i++)
		{
			RxQueuedSequence sequence = m_queuedSequences[i];
			if(sequence.m_baseMessage.originActorId == pendingEvent.m_originActorId &&
				sequence.m_baseMessage.abilityId == pendingEvent.m_abilityId &&
				sequence.m_baseMessage.eventUniqueId == pendingEvent.m_uniqueId)
			{
				retVal = sequence;
				break;
			}
		}
		
		if(retVal != null)
		{
			m_queuedSequences.splice(i, 1);
		}
		
		return retVal;
	}	
	
	/// <summary>
	/// Replaces any earlier hit-time sequence. A length mismatch between hit times and actor ids is
	/// only logged.
	/// </summary>
	public virtual void AddQueuedHitTimeSequence(RxQueuedSequence qs)
	{
		m_queuedHitTimeSequence = qs;
		
		if(m_queuedHitTimeSequence != null)
		{	
			RxSimulation_QueueSequenceOnTargets qsm = m_queuedHitTimeSequence.m_message as RxSimulation_QueueSequenceOnTargets;
			if(qsm != null && qsm.hitTimes.length != qsm.actorIds.length)
			{
				RxLog.Error("hitTimes length does not match actorIds length", Object_fn.Object(
					new string[] {"hitTimesLength", "actorIdsLength"},
					new object[] {qsm.hitTimes.length, qsm.actorIds.length}));
			}
		}
	}
	
	/// <summary>
	/// Plays the target sequence on each actor whose hit time falls after the last processed point
	/// and at or before percentTraveled, already advanced by the overshoot. With last point 0.2,
	/// percentTraveled 0.5 and hit times 0.1, 0.3 and 0.6, only the second target plays, 0.2 in.
	/// The point then moves to 0.5, so a hit time is not processed twice.
	/// </summary>
	public virtual bool PlayQueuedHitTimeSequence(double percentTraveled, string attackerSequence = null)
	{
		if(m_queuedHitTimeSequence == null)
		{
			return false;
		}
		
		RxSimulation_QueueSequenceOnTargets qsm = m_queuedHitTimeSequence.m_message as RxSimulation_QueueSequenceOnTargets;
		if(qsm == null)
		{
			return false;
		}
		
		bool retVal = false;
		RxActor originActor = RxSimulation.GetRxActorForActorId(qsm.originActorId);
		for(int i = 0; i < qsm.actorIds.length; i++)
		{
			double checkTime = qsm.hitTimes[i];
			if(checkTime > m_queuedHitTimeSequence.m_lastHitTime && checkTime <= percentTraveled)
			{
				RxActor targetActor = RxSimulation.GetRxActorForActorId(qsm.actorIds[i]);
				if (targetActor != null)
				{
					targetActor.PlayAbilitySequence(qsm.seqName, originActor, this, GetStringFromAbilitiesDataById("name", (int)qsm.abilityId),
						qsm.eventUniqueId, percentTraveled - checkTime, null);
				}
				
				retVal = true;
				if(attackerSequence != null)
				{
					PlayAbilitySequence(attackerSequence, originActor, this, GetStringFromAbilitiesDataById("name", (int)qsm.abilityId), 
						qsm.eventUniqueId, percentTraveled - checkTime, null);
				}
				// Set even when the target actor wasn't found, in which case it becomes null and
				// lastHit VFX targeting then returns early.
				m_lastQueuedHitActor = targetActor;
			}
		}
		
		m_queuedHitTimeSequence.m_lastHitTime = percentTraveled;
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the first entity with that id that is an RxActor. The loop's increment clause casts
	/// entry i and then advances, and the condition stops once a cast succeeds.
	/// </summary>
	static public RxActor GetFirstActorWithEntityId(string entityId)
	{
		RxActor actor = null;
		Vector<RxEntity> entities = RxEntity.GetEntitiesById(entityId);
		if (entities != null)
		{
			for (int i = 0; i < entities.length && actor == null; actor = entities[i] as RxActor, ++i) {}
		}
		return actor;
	}
	
	public virtual RxEquipmentInventory GetEquipmentInventory()
	{
		return null;
	}
	
	/// <summary>
	/// Picks combat text by who was hit. For the local hero, the first set bit among 8, 16, 4 and
	/// 65536 picks the type, and nothing shows if none is set. A friendly attacking actor on a
	/// non-barrel victim always shows text, checking bits 1 and 2 only for the local hero's battle
	/// pet. A victim that is the local hero's pet checks bits 8, 16 and 4, with type 0 as default.
	/// </summary>
	protected virtual void HandleCommittedAttack(RxSimulation_QueueAttackMessage msg, RxActor victim)
	{
		if (victim == null)
		{
			return;
		}
		
		RxHeroLocal localHero = RxHeroLocal.FindPlayer();
		int flags = 0;
		if (victim == localHero)
		{
			flags = -1;
			
			if ((msg.flags & 8) != 0)
			{
				flags = 3;
			}
			else if ((msg.flags & 16) != 0)
			{
				flags = 5;
			}
			else if ((msg.flags & 4) != 0)
			{
				flags = 4;
			}
			else if((msg.flags & 65536) != 0)
			{
				flags = 22;
			}
			
			if (flags != -1)
			{
				RxUICombatTextManager.ShowCombatTextAtActorPosition(victim, (uint)flags, msg.baseDamageToTarget, true);
			}
		}
		else if (GetTeam() == RxSimulation_ActorTeam.friendly && !IsBarrelClass(victim.GetClass()))
		{
			flags = 0;
			
			bool isBattlePetLocal = IsBattlePetClass(m_class) && m_owner is RxHeroLocal;
			if (isBattlePetLocal)
			{
				if ((msg.flags & 1) != 0)
				{
					flags = 1;
				}
				else if ((msg.flags & 2) != 0)
				{
					flags = 2;
				}
			}
			
			RxUICombatTextManager.ShowCombatTextAtActorPosition(victim, (uint)flags, msg.baseDamageToTarget, true);
		}
		else if (IsBattlePetClass(victim.GetClass()) && victim.m_owner is RxHeroLocal)
		{
			flags = 0;
			
			if ((msg.flags & 8) != 0)
			{
				flags = 3;
			}
			else if ((msg.flags & 16) != 0)
			{
				flags = 5;
			}
			else if ((msg.flags & 4) != 0)
			{
				flags = 4;
			}
			
			RxUICombatTextManager.ShowCombatTextAtActorPosition(victim, (uint)flags, msg.baseDamageToTarget, true);
		}
	}
	
	/// <summary>
	/// Bit 128 of the attack flags takes precedence over bit 64. Each maps the original reaction
	/// types 4, 6, 7 and 8 to its own text type, and any other combination shows nothing.
	/// </summary>
	public virtual void HandleHitReactionText(int reactionType, int originalReactionType, int attackFlags)
	{
		int flags = -1;
		
		if ((attackFlags & 128) != 0)
		{
			switch (originalReactionType)
			{
				case 4:
					flags = 16;
					break;
					
				case 6:
					flags = 18;
					break;
					
				case 7:
					flags = 20;
					break;
					
				case 8:
					flags = 24;
					break;
			}
		}
		else if((attackFlags & 64) != 0)
		{
			switch (originalReactionType)
			{
				case 4:
					flags = 15;
					break;
					
				case 6:
					flags = 17;
					break;
					
				case 7:
					flags = 19;
					break;
					
				case 8:
					flags = 23;
					break;
			}
		}
		
		if (flags != -1)
		{
			RxUICombatTextManager.ShowCombatTextAtActorPosition(this, (uint)flags, null, true);
		}
	}
	
	public virtual void HandleArenaText(uint flags, double damage, RxActor target, string damageType)
	{
	}
	
	
	/// <summary>
	/// Follows the same branching as HandleCommittedAttack, with two differences. When the local
	/// hero is hit and no listed bit is set, plain text still shows unless damageType equals
	/// CHARACTER_NONE. For a friendly attacking actor, text is suppressed for heroes and remote
	/// players' pets unless that actor is the local hero.
	/// </summary>
	public virtual void HandleCombatText(uint flags, double damage, RxActor target, string damageType, int elementalBonus = 0)
	{
		RxHeroLocal localHero = RxHeroLocal.FindPlayer();
		if (target == localHero)
		{
			int flyingCritType = -1;
			
			if ((flags & 8) != 0)
			{
				flyingCritType = 3;
			}
			else if ((flags & 16) != 0)
			{
				flyingCritType = 5;
			}
			else if ((flags & 4) != 0)
			{
				flyingCritType = 4;
			}
			else if ((flags & 65536) != 0)
			{
				flyingCritType = 22;
			}
			
			if (flyingCritType != -1)
			{
				RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)flyingCritType, damage, true, damageType, elementalBonus);
			}
			else if (damageType != CHARACTER_NONE)
			{
				RxUICombatTextManager.ShowCombatTextAtActorPosition(target, 0, damage, true, damageType, elementalBonus);
			}
		}
		else if (GetTeam() == RxSimulation_ActorTeam.friendly && !IsBarrelClass(target.GetClass()))		// Client attacker
		{
			int flyingCritType = 0;
			
			bool isBattlePet = IsBattlePetClass(m_class);
			bool isBattlePetLocal = isBattlePet && m_owner is RxHeroLocal;
			bool isBattlePetRemote = isBattlePet && !isBattlePetLocal && m_owner is RxHero;
			
			if (isBattlePetLocal)
			{
				if ((flags & 1) != 0)
				{
					flyingCritType = 1;
				}
				else if ((flags & 2) != 0)
				{
					flyingCritType = 2;
				}
			}
			
			// Text for friendly attackers is shown when the entity type is not hero and the
			// attacker is not a remote player's pet, or when the attacker is the local hero.
			if ((GetEntityType() != RxEntityType.ENTITY_TYPE_HERO && !isBattlePetRemote) || RxJoin.GetLocalHero() == this)
			{
				RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)flyingCritType, damage, true, damageType, elementalBonus);
			}
		}
		else if (IsBattlePetClass(target.GetClass()) && target.m_owner is RxHeroLocal)
		{
			int flyingCritType = 0;
			
			if ((flags & 8) != 0)
			{
				flyingCritType = 3;
			}
			else if ((flags & 16) != 0)
			{
				flyingCritType = 5;
			}
			else if ((flags & 4) != 0)
			{
				flyingCritType = 4;
			}
			
			RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)flyingCritType, damage, true, damageType, elementalBonus);
		}
	}

	/// <summary>
	/// Applies one attack to both sides. The attacking actor gets hit tracking if it is this
	/// client's hero, its post-attack health, a message when bit 256 is set, and combat text. The
	/// victim gets tracking and an auto-counter target if it is this client's player, then new
	/// health, knockback fields, hit percent and an attack message. A missing side is skipped.
	/// </summary>
	static public void CommitAttack(RxSimulation_QueueAttackMessage msg)
	{
		if(msg != null)
		{
			RxActor attackingActor = RxSimulation.GetRxActorForActorId(msg.attackingActorId);
			RxActor victim = RxSimulation.GetRxActorForActorId(msg.targetActorId);
			
			if(attackingActor != null)
			{
				if(attackingActor.GetPlayerIndex() == RxSimulation.GetPlayerIndex())
				{
					RxHeroLocal heroLocal = attackingActor as RxHeroLocal;
					if(heroLocal != null)
					{
						//hit confirmed
						string abilityName = GetStringFromAbilitiesDataById("name", (int)msg.attackAbilityId);
						heroLocal.TrackAttack(abilityName);
					}
				}
			
				attackingActor.UpdateFromHealthState(msg.attackerHealthStateAfterAttack, victim);
				// these are for cancel special abilities,
				// in the future we might need to expand this to cover other counters,
				// look out for this, they will probably be in the wrong place
				if((msg.flags & 256) != 0)
				{
					attackingActor.QueueMessage(new RxMessage_Attack(0, (uint)msg.flags, uint.MaxValue, (int)msg.streakCount, (int)msg.comboCount, victim));
				}

				attackingActor.HandleCommittedAttack(msg, victim);
			}
			
			if(victim != null)
			{
				if(victim.GetPlayerIndex() == RxSimulation.GetPlayerIndex())
				{
					if (attackingActor != null)
					{
						if (attackingActor.GetCharacterModels() == null || attackingActor.GetCharacterModels().GetModel(0) == null)
						{
							// An attacking actor with no body model makes the simulation record an
							// invisible attack.
							RxSimulation.InvisibleAttack(attackingActor, victim);
						}
						
						RxSimulation.TrackAttackDistance(attackingActor, msg.attackingNode);
					}
					
					RxHeroLocal heroLocal = victim as RxHeroLocal;
					if(heroLocal != null)
					{
						string abilityName = GetStringFromAbilitiesDataById("name", (int)msg.attackAbilityId);
						heroLocal.TrackHit(abilityName);
						heroLocal.SetAutoCounterAttackTarget(attackingActor);
					}
				}
				
				// Health before the update feeds the hit percent: 80 before and 60 after with a
				// max of 200 gives 10.
				double health = victim.m_health;
				
				victim.UpdateFromHealthState(msg.targetHealthStateAfterAttack, attackingActor);
				// Knockback fields are reset on every attack. Bit 2048 takes the stun time from
				// server vars, otherwise from the ability's knockStun.
				victim.m_knockPath = null;
				victim.m_knockSpeed = 0;
				victim.m_knockStart = 0.1;
				if((msg.flags & 2048) != 0)
				{
					victim.m_knockStun = RxServerVars.instance.GetServerVars().itemAttributeStunTime;
				}
				else
				{
					victim.m_knockStun = GetIntFromAbilitiesDataById("knockStun", (int)msg.attackAbilityId);
				}
				victim.m_hitPercent = ((health - victim.m_health) / victim.m_healthMax) * 100;
				switch(msg.hitType)
				{
					case 3:
						// Only hit type 3 builds a knock path, from the victim's closest node to
						// the message's destination node. Bit 1024 takes the speed from server
						// vars with zero height; otherwise speed and height come from the ability
						// data.
						victim.m_knockPath = RxPath2.Create2(victim.m_pathMover.GetClosestNode(), (int)msg.knockbackDestNode);
						
						if((msg.flags & 1024) != 0)
						{
							victim.m_knockSpeed = RxServerVars.instance.GetServerVars().itemAttributeKnockSpeed;
							victim.m_knockHeight = 0;
						}
						else
						{
							victim.m_knockSpeed = GetNumberFromAbilitiesDataById("knockSpeed", (int)msg.attackAbilityId);
							victim.m_knockHeight = GetNumberFromAbilitiesDataById("knockHeight", (int)msg.attackAbilityId);
						}
						break;
				}
				
				// The victim is told of the hit last, after its health and knockback fields are in
				// place.
				victim.QueueMessage(new RxMessage_Attack(msg.hitType, (uint)msg.flags, msg.attackAbilityId, (int)msg.streakCount, (int)msg.comboCount, attackingActor));
			}
		}
	}
	
	/// <summary>
	/// Shifts non-null attacks down in order and truncates, so [A, null, B, null] becomes [A, B]
	/// with length 2.
	/// </summary>
	private void CompressQueuedHits()
	{
		int index = 0;
		
		for(int i = 0; i < m_queuedAttacks.length; i++)
		{
			RxSimulation_QueueAttackMessage queuedAttack = m_queuedAttacks[i];
			
			if (queuedAttack != null)
			{
				if(i != index) // never copy an item to itself
				{
					m_queuedAttacks[index] = queuedAttack;
					m_queuedAttacks[i] = null;
				}
			
				index++;
			}
		}
		m_queuedAttacks.length = (uint)index;
	}
	
	/// <summary>
	/// True when any held attack targets the given actor.
	/// </summary>
	public virtual bool IsQueued(RxActor actor)
	{
		bool retVal = false;
		for (int i = 0; i < m_queuedAttacks.length; i++)
		{
			RxActor qActor = RxSimulation.GetRxActorForActorId(m_queuedAttacks[i].targetActorId);
			if (actor == qActor)
			{
				retVal = true;
				break;
			}
		}
		return retVal;
	}
	
	// releases attacks that have been queued and exist ON or BEFORE the time that's passed in
	public virtual bool ReleaseHitsAfterTime(double time)
	{
		// Commits every held attack whose pathHitTime is at or before time, in list order, then
		// compacts the list. Returns whether any attack was released.
		bool retVal = false;
		
		for(int i = 0; i < m_queuedAttacks.length; i++)
		{
			if(m_queuedAttacks[i].pathHitTime <= time)
			{
				CommitAttack(m_queuedAttacks[i]);
				m_queuedAttacks[i] = null;
				retVal = true;
			}
		}
		
		CompressQueuedHits();
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the smallest pathHitTime among held attacks, or -1 when none are held.
	/// </summary>
	public virtual double GetNextHitTimeAfterTime(double time)
	{
		double retVal = -1;
		
		for(int i = 0; i < m_queuedAttacks.length; i++)
		{
			if(retVal < 0 || m_queuedAttacks[i].pathHitTime < retVal)
			{
				retVal = m_queuedAttacks[i].pathHitTime;
			}
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the target actor of the held attack with the smallest pathHitTime. On a tie the
	/// earlier entry wins, and with no held attacks the result is null.
	/// </summary>
	public virtual RxActor GetNextHitActorAfterTime(double time)
	{
		double nextHitTime = double.NaN;
		int targeti = -1;
		for(int i = 0; i < m_queuedAttacks.length; i++)
		{
			if(targeti == -1 || m_queuedAttacks[i].pathHitTime < nextHitTime)
			{
				nextHitTime = m_queuedAttacks[i].pathHitTime;
				targeti = i;
			}
		}
		
		if (targeti == -1)
		{
			return null;
		}
		
		return RxSimulation.GetRxActorForActorId(m_queuedAttacks[targeti].targetActorId);
	}
	
	public virtual int GetRemainingHits()
	{
		return (int)m_queuedAttacks.length;
	}
	
	// releases only attacks that are going to hit an entity that is within the radius
	public virtual bool ReleaseHitsIfColliding(RxVector4 attacker, double radiusSqr)
	{
		// Compares squared distances, so callers pass the radius squared: a radius of 10 means
		// 100. Attacks whose target can't be found are kept.
		double distance;
		bool retVal = false;
		
		for(int i = 0; i < m_queuedAttacks.length; i++)
		{
			RxActor targetedActor = RxSimulation.GetRxActorForActorId(m_queuedAttacks[i].targetActorId);
			if (targetedActor == null)
			{
				continue;
			}
			
			distance = RxVector4.DistanceSquared3(attacker, targetedActor.GetPos());
			if(distance <= radiusSqr)
			{
				CommitAttack(m_queuedAttacks[i]);
				m_queuedAttacks[i] = null;
				retVal = true;
			}
		}
		
		CompressQueuedHits();
		
		return retVal;
	}
	
	/// <summary>
	/// Builds the click bound once, only when the nav mesh is loaded, the boundCollision flag is 1
	/// and the character is clickable, forced or in the layout editor. Size comes from character
	/// data, and boundScale defaults to 1.0 when the column is absent. It sits at the spawn node's
	/// x and z at height 20, at the origin for a bad node, with a per-team depth bias.
	/// </summary>
	public virtual void SetUpBound(bool forceClickable = false)
	{
		if (s_nav == null)
		{
			RxLog.Error("SetUpBound() failure due to s_nav == null");
			return;
		}
		
		if (s_nav.Loaded == false)
		{
			RxLog.Info("SetUpBound() ends early: s_nav is not loaded");
			return;
		}
		
		if (m_bound == null)
		{
			if (RxLaunchParameters.GetInt("boundCollision") == 1)
			{
				int clickable = (int)RxGlobalAssets.s_characterCSV.GetMappedNumber("clickable", GetCharacter());
				if (forceClickable || clickable == 1 || RxLaunchParameters.GetBoolean("layoutEditor"))
				{
					// Use character bound if found
					double boundWidth = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundWidth", GetCharacter());
					double boundHeight = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundHeight", GetCharacter());
					double boundY = RxGlobalAssets.s_characterCSV.GetMappedNumber("boundY", GetCharacter());
					double boundScale = RxGlobalAssets.s_characterCSV.ColExists("boundScale") ? RxGlobalAssets.s_characterCSV.GetMappedNumber("boundScale", GetCharacter()) : 1.0;
					RxVector4 pos = RxVector4.PoolAlloc();
					RxVector4 nodePos = s_nav.GetNodePos(m_nodeIndex);
					if (nodePos == null)
					{
						RxLog.Error("passed bad nodeIndex", Object_fn.Object(new string[] {"nodeIndex", "character"}, new object[] {m_nodeIndex, GetCharacter()}));
						pos.Set(0.0, 20.0, 0.0, 1.0);
					}
					else
					{
						pos.Set(nodePos.x, 20.0, nodePos.z, 1.0);
					}

					double depthBias = RxLaunchParameters.GetNumber("depthBias_" + RxSimulation_ActorTeam.toString(m_team));
					m_bound = new RxBound(boundWidth, boundHeight, boundY, boundScale, pos, depthBias, this);
					
					RxVector4.PoolFree(pos);
					pos = null;
				}
			}
		}
	}

	/// <summary>
	/// Calls Remove on the bound and forgets it, so SetUpBound can build a new one.
	/// </summary>
	public virtual void ClearBounds()
	{
		if(m_bound != null)
		{
			m_bound.Remove();
			m_bound = null;
		}
	}
	
	/// <summary>
	/// Stores screen bounds divided by the UI root scale: with a factor of 2, x 100 and width 40
	/// become 50 and 20.
	/// </summary>
	public virtual void Set2DBounds(int x, int y, int width, int height)
	{
		if(m_bound2D == null)
		{
			m_bound2D = new flash.geom.Rectangle(0,0,0,0);
		}
		
		if(RxUI.rootScaleFactor != 1.0)
		{
			double invScale = 1.0 / RxUI.rootScaleFactor;
			m_bound2D.setTo(x * invScale, y * invScale, width * invScale, height * invScale);
		}
		else
		{
			m_bound2D.setTo(x, y, width, height);
		}
	}
	
	public virtual flash.geom.Rectangle Get2DBounds()
	{
		return m_bound2D;
	}
	
	public virtual RxController GetController()
	{
		return m_controller;
	}
	
	/// <summary>
	/// True when this actor's player index equals the simulation's. With the base -1, that holds
	/// only if the simulation's index is also -1.
	/// </summary>
	protected virtual bool IsViewerLocalHero()
	{
		if(RxSimulation.GetPlayerIndex() == GetPlayerIndex())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Decided only by the controller's type being mouse.
	/// </summary>
	protected virtual bool IsViewerHero()
	{
		if(m_controller.type == "mouse") // might make more sense to set this here in rxactor instead of pulling it from the controller
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The base actor has no stats and returns 0 for every type, so walk and run speeds use a
	/// multiplier of 1.
	/// </summary>
	public virtual double GetStat(uint statType)
	{
		return 0;
	}
	
	public virtual RxStateMachine GetStateMachine()
	{
		return m_stateMachine;
	}
	
	/// <summary>
	/// The multiplier is 1 plus the stat, raised to the server minimum if below it; base 100 with a
	/// stat of 0.2 gives 120. If a second reading of the stat gives a different value, it is logged
	/// through RxLog.Cheat and the multiplier falls back to 1.
	/// </summary>
	public virtual double GetWalkSpeed()
	{
		double mod = 1 + GetStat(32);
		if (mod < RxServerVars.instance.GetServerVars().minStatMoveSpeed)
		{
			mod = RxServerVars.instance.GetServerVars().minStatMoveSpeed;
		}
		else if (mod != 1 + GetStat(32))
		{
			// if mod is set thru client variable, ie. cheated, turn off mod stat
			RxLog.Cheat("walkMod");
			mod = 1.0;
		}
		
		return m_baseWalkSpeed * mod;
	}
	
	/// <summary>
	/// Applies the same rule as GetWalkSpeed to the base run speed.
	/// </summary>
	public virtual double GetRunSpeed()
	{
		double mod = 1 + GetStat(32);
		if (mod < RxServerVars.instance.GetServerVars().minStatMoveSpeed)
		{
			mod = RxServerVars.instance.GetServerVars().minStatMoveSpeed;
		}
		else if (mod != 1 + GetStat(32))
		{
			// if mod is set thru client variable, ie. cheated, turn off mod stat
			RxLog.Cheat("runMod");
			mod = 1.0;
		}
		
		return m_baseRunSpeed * mod;
	}
	
	/**
	 * Used to move slower, does not take prisoner into account
	 * @return double
	 * 
	 */
	public virtual double GetSlowDown()
	{
		// The slow is reduced by its modifier as a fraction and then inverted: a slow of 0.4 with
		// a modifier of 0.5 becomes 0.2, and the result is 0.8.
		double moveSlow = GetStat(33);
		double moveSlowMod = GetStat(34);
		moveSlow -= moveSlow * moveSlowMod;
		return 1.0 - moveSlow;
	}

	/// <summary>
	/// An existing bubble is hidden without animation and replaced when overrideCurrentBubble is
	/// set; otherwise the new one is dropped. Strings become locale title ids with parameters, and
	/// anything else is passed as data. The bubble anchors to the actor unless a world position is
	/// given, auto-hides after duration, and a weak REMOVED_FROM_STAGE listener clears the
	/// reference.
	/// </summary>
	public virtual void ShowSpeechBubble3D(object tooltipData, Array tooltipParams, double duration = 5.0, bool animate = true, bool chatStyle = false, RxVector4 worldLoc = null, Point offset = null, bool overrideCurrentBubble = true)
	{
		if (m_speechBubble3D != null)
		{
			if (overrideCurrentBubble)
			{
				HideSpeechBubble(false);
			}
			else
			{
				return;
			}
		}
		
		m_speechBubble3D = new RxTooltip("globals", chatStyle ? "tooltips/chatBubble" : "tooltips/npcSpeechBubble", false);
		m_speechBubble3D.transformCenter = "center";
		m_speechBubble3D.name = "speechBubble_" + (s_speechBubbleId++);
		
		if (tooltipData is string)
		{
			m_speechBubble3D.SetTitleId(tooltipData as string, tooltipParams);
		}
		else
		{
			m_speechBubble3D.SetData(tooltipData);
		}
		
		if (offset != null)
		{
			m_speechBubble3D.SetPositionOffset(offset);
		}
		
		if (worldLoc == null)
		{
			m_speechBubble3D.AnchorToActor(this);
		}
		else
		{
			m_speechBubble3D.AnchorToWorldPosition(worldLoc);
		}
		
		m_speechBubble3D.SetAutoHideDuration(duration);
		m_speechBubble3D.SetAnimationsEnabled(true);
		m_speechBubble3D.addEventListener(Event.REMOVED_FROM_STAGE, new Action<Event>(OnSpeechBubbleHidden), false, 0, true);

		m_speechBubble3D.Show(animate);
	}
	
	/// <summary>
	/// Records whether the bubble should hide on death, then shows it. Replacing an existing bubble
	/// follows ShowSpeechBubble3D's default of true.
	/// </summary>
	public virtual void ShowSpeechBubble(object tooltipData, Array tooltipParams, double duration = 5.0, bool animate = true, bool chatStyle = false, RxVector4 worldLoc = null, Point offset = null, bool hideOnDeath = true, bool overrideCurrentBubble = true)
	{
		m_hideSpeechBubbleOnDeath = hideOnDeath;
		ShowSpeechBubble3D(tooltipData, tooltipParams, duration, animate, chatStyle, worldLoc, offset);
	}
	
	private void OnSpeechBubbleHidden(Event @event = null)
	{
		m_speechBubble3D = null;
	}

	/// <summary>
	/// Clears the reference at once instead of waiting for the removal event.
	/// </summary>
	public virtual void HideSpeechBubble(bool animate = true)
	{
		if (m_speechBubble3D != null)
		{
			m_speechBubble3D.Hide(animate);
			m_speechBubble3D = null;
		}
	}
	
	/// <summary>
	/// Turns the actor toward the locked position. It snaps at once when the rotation speed is 0
	/// and otherwise turns through SetRotation. A null position only clears the lock.
	/// </summary>
	public virtual void SetLockTarget(RxVector4 pos)
	{
		m_lockTarget = pos;
		if (pos != null && m_rotMover != null)
		{
			if (m_rotMover.GetRotationSpeed() == 0.0)
			{
				m_rotMover.SetCurrentRotation(RxPathMover.GetAngle(m_pathMover.GetPos(), m_lockTarget));
			}
			else
			{
				m_rotMover.SetRotation(RxPathMover.GetAngle(m_pathMover.GetPos(), m_lockTarget));
			}
		}
	}
	
	public virtual void SetLockActor(RxActor actor)
	{
		m_lockActor = actor;
	}
	
	/// <summary>
	/// Ignored while no navigation mesh is set.
	/// </summary>
	public virtual void SetLockTargetNode(int node)
	{
		if(s_nav != null)
		{
			SetLockTarget(s_nav.GetNodePos(node));
		}
	}
	
	public virtual void SetAttackerObject(RxModel attackerObject)
	{
		m_attackerObject = attackerObject;
	}
	
	public virtual void SetParentObject(RxModel parentObject)
	{
		m_parentObject = parentObject;
	}
	
	public virtual void SetTargetObject(RxModel targetObject)
	{
		m_targetObject = targetObject;
	}
	
	public virtual RxModel GetAttackerObject()
	{
		return m_attackerObject;
	}
	
	public virtual RxModel GetParentObject()
	{
		return m_parentObject;
	}
	
	/// <summary>
	/// Comes from m_target's model, and is null when there is no target.
	/// </summary>
	public virtual RxModel GetTargetObject()
	{
		if (m_target != null)
		{
			return m_target.GetModel();
		}
		
		return null;
	}
	
	public virtual RxActor GetLockActor()
	{
		return m_lockActor;
	}
    
    /*
     *  Method: GetTarget
     *
     *  Description: gets the current target of the hero
     * 
     */     
    [Inline]	
    public virtual RxActor GetTarget(){ return m_target;}
    
    /*
     *  Method: SetTarget
     *
     *  Description: sets the current target of the hero
     * 
     */     
    [Inline]	
    public virtual void SetTarget(RxActor target){ m_target  = target;} 
	 
	public virtual void LockRotation(bool @lock)
	{
		if (m_rotMover != null)
		{
			m_rotMover.LockRotation(@lock);
		}
	}
	
	public virtual void LockRotationTime(double time)
	{
		if (m_rotMover != null)
		{
			m_rotMover.LockRotationTime(time);
		}
	}
	
	/// <summary>
	/// Does nothing without a bound. Disabling clicks also breaks any attack lock on this actor.
	/// </summary>
	public virtual void EnableClick(bool click)
	{
		if(m_bound != null)
		{
			m_bound.Enable(click);
			
			if (!click)
			{
				RxBound.BreakAttackLockForActor(this);
			}
		}
	}
	
	public virtual bool IsClickEnabled()
	{
		bool enabled = false;
		
		if(m_bound != null)
		{
			enabled = m_bound.IsEnabled();
		}
		
		return enabled;
	}
	
	/// <summary>
	/// An explicit speed sets type 0, so UpdateSpeed leaves it alone.
	/// </summary>
	public virtual void SetSpeed(double speed)
	{
		m_speedType = 0;
		m_pathMover.SetSpeed(speed);
	}
	
	public virtual void SetWalkSpeed()
	{
		m_speedType = 1;
		m_pathMover.SetSpeed(GetWalkSpeed());
	}
	
	public virtual void SetRunSpeed()
	{
		m_speedType = 2;
		m_pathMover.SetSpeed(GetRunSpeed());
	}
	
	/// <summary>
	/// Reapplies walk or run speed when the stat-adjusted value differs from the mover's current
	/// speed. Explicit speeds are left alone.
	/// </summary>
	public virtual void UpdateSpeed()
	{
		double currentCalculatedSpeed;
		if (m_speedType == 1)
		{
			currentCalculatedSpeed = GetWalkSpeed();
			if (currentCalculatedSpeed != m_pathMover.GetSpeed())
			{
				SetWalkSpeed();
			}
		}
		else if (m_speedType == 2)
		{
			currentCalculatedSpeed = GetRunSpeed();
			if (currentCalculatedSpeed != m_pathMover.GetSpeed())
			{
				SetRunSpeed();
			}
		}
	}
	
	/// <summary>
	/// Sends the event to every ability sequence and to m_sequence. When m_sequence is also an
	/// ability sequence, it receives the event twice.
	/// </summary>
	public virtual void PushEvent(string name)
	{
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			seq.PushEvent(name, -1.0);
		}
		
		if (m_sequence != null)
		{
			m_sequence.PushEvent(name, -1.0);
		}
	}
	
	/// <summary>
	/// Channels are grouped by name so that StopPlayingSounds can stop them together.
	/// </summary>
	public virtual void AddPlayingSound(string name, RxSoundChannel channel)
	{
		if (m_playingSounds == null)
		{
			m_playingSounds = Object_fn.Object();
		}
		
		Vector<RxSoundChannel> channels = m_playingSounds[name];
		if (channels == null)
		{
			channels = new Vector<RxSoundChannel>();
			m_playingSounds[name] = channels;
		}
		
		channels.push(channel);
	}
	/// <summary>
	/// An emptied group is set to null instead of being deleted.
	/// </summary>
	public virtual void RemovePlayingSound(string name, RxSoundChannel channel)
	{
		if (m_playingSounds != null)
		{
			Vector<RxSoundChannel> channels = m_playingSounds[name];
			if (channels != null)
			{
				int index = channels.indexOf(channel);
				
				if (index != -1)
				{
					channels.splice(index, 1);
					
					if (channels.length == 0)
					{
						m_playingSounds[name] = null;
					}
				}
			}
		}
	}
	
	public virtual void StopPlayingSounds(string name)
	{
		if (m_playingSounds != null)
		{
			Vector<RxSoundChannel> channels = m_playingSounds[name];
			if (channels != null)
			{
				foreach (RxSoundChannel channel in channels)
				{
					channel.Stop();
				}
				
				m_playingSounds[name] = null;
			}
		}
	}
	
	/// <summary>
	/// Files the data under its name and plays it at once.
	/// </summary>
	public virtual void AddVFXData(RxVFXData vfxData)
	{
		Vector<RxVFXData> vfxVector = m_vfxData[vfxData.GetName()];
		if (vfxVector == null)
		{
			vfxVector = new Vector<RxVFXData>();
			m_vfxData[vfxData.GetName()] = vfxVector;
		}	
		vfxVector.push(vfxData);
		
		PlaySequenceVFX(vfxData);
	}
	
	/// <summary>
	/// Resolves what the effect aims at from the event's target parameter and applies the character
	/// and visibility filters. It spawns the chain through the source actor, scaled by the
	/// sequence's size and ability time scales, continuing from the data's elapsed time. For an
	/// unloaded RxActorState source, or when spawning fails, the data stays pending instead. The
	/// chain, possibly null, is stored on the data.
	/// </summary>
	public virtual void PlaySequenceVFX(RxVFXData vfxData)
	{
		// Preconditions first
		if (!vfxData.CanPlayOnCharacter(GetCharacter()))
		{
			return;
		}
		
		// Read settings
		RxSequence sourceSequence = vfxData.GetSequence();
		RxSequenceEventParams eventParams = vfxData.GetEventParams();
		RxActor sourceActor = vfxData.GetActor();
		string command = eventParams.GetString("command");
		string target = eventParams.GetString("target");
		RxWorldFXChain worldFXChain = null;
		// The effect follows this actor's body, or nothing when the actor has no model set.
		RxModel trackedObject = (m_itemModels == null) ? null : m_itemModels.GetModel(0);
		RxModel targetedObject = null;
		double radius = eventParams.GetNumber("radius", 0.0);
		bool charactersOnly = eventParams.GetBoolean("charactersOnly", false);
		bool onlyIfVisible = eventParams.GetBoolean("onlyIfVisible", false);
		
		// Configure target
		if (target != null)
		{
			// Most targets resolve through the sequence origin and leave targetedObject null when
			// it is missing. entityTarget and lastHit cancel the effect instead.
			switch (target)
			{
				case "attacker":
					if (sourceSequence.GetOrigin() != null)
					{
						targetedObject = sourceSequence.GetOrigin().GetAttackerObject();
					}
					break;
					
				case "parent":
					if (sourceSequence.GetOrigin() != null)
					{
						targetedObject = sourceSequence.GetOrigin().GetParentObject();
					}
					break;
					
				case "target":
					if (sourceSequence.GetOrigin() != null)
					{
						targetedObject = sourceSequence.GetOrigin().GetTargetObject();
					}
					break;
					
				case "lockTarget":
					if (sourceSequence.GetOrigin() != null)
					{
						if (sourceSequence.GetOrigin().GetLockActor() == null)
						{
							RxLog.Warning("Lock Target null", Object_fn.Object(new string[] {"sequence"}, new object[] {sourceSequence.currentSequence}));
						}
						else
						{
							targetedObject = sourceSequence.GetOrigin().GetLockActor().GetModel();
						}
					}
					break;
					
				case "origin":
					if (sourceSequence.GetOrigin() != null)
					{
						targetedObject = sourceSequence.GetOrigin().GetModel();
					}
					break;
					
				case "entityTarget":			// Useful for entity-tracking effects
					if (sourceSequence.GetCurrentTarget() != null && sourceSequence.GetCurrentTarget().m_target != null)
					{
						targetedObject = sourceSequence.GetCurrentTarget().m_target.GetModel();
					}
					else
					{
						return;
					}
					break;
					
				case "originTarget":			// Useful for entity-tracking effects
					if (sourceSequence.GetOrigin() != null && sourceSequence.GetOrigin().m_target != null)
					{
						targetedObject = sourceSequence.GetOrigin().m_target.GetModel();
					}
					break;
					
				case "lastHit":
					// Needs a last hit actor on the source that differs from the sequence's
					// current target.
					if (sourceSequence.GetSource() != null && sourceSequence.GetSource().GetLastQueuedHitActor() != null && sourceSequence.GetCurrentTarget() != sourceSequence.GetSource().GetLastQueuedHitActor())
					{
						targetedObject = sourceSequence.GetSource().GetLastQueuedHitActor().GetModel();
					}
					else
					{
						return;
					}
					break;
					
				case "entityId":
				{
					string entityId = eventParams.GetString("entityId", null);
					// Takes the first actor in list order that lies within radius of the origin.
					// Without a radius or origin it takes the first one.
					if (!String.IsNullOrEmpty(entityId))
					{
						Vector<RxEntity> entityVector = RxEntity.GetEntitiesById(entityId);
						if (entityVector != null)
						{
							// Grab the closest target with the wanted entity id
							foreach (RxActor returnedActor in entityVector)
							{
								if (radius > 0.0 && sourceSequence.GetOrigin() != null)
								{
									double dist = RxVector4.DistanceSquared3(returnedActor.GetPos(), sourceSequence.GetOrigin().GetPos());
									double radiusSqr = radius * radius;
									if (dist <= radiusSqr)
									{
										targetedObject = returnedActor.GetModel();
										break;
									}
								}
								else 
								{
									targetedObject = returnedActor.GetModel();
									break;
								}
							}
						}
					}
					break;
				}
			}
		}

		RxActorState actorState = sourceActor as RxActorState;
		
		// Only supposed to play on normal friendly NPCs
		if (charactersOnly)
		{
			// charactersOnly needs an RxActorState source that is not a barrel. The effect is also
			// skipped when the clothing_main slot applies and the item at inventory index 22 has a
			// visible model.
			if (actorState == null)
			{
				return;
			}
			if (RxActor.IsBarrelClass(actorState.GetClass()))
			{
				return;
			}
			string slotName = vfxData.GetHideIfClothingSlotVisible();
			if (slotName != String.Empty)
			{
				RxEquipmentInventory inventory = GetEquipmentInventory();
				RxItemRecord item = inventory.GetItemAtIndex(22);
				if (slotName == "clothing_main" && item != null && item.IsModelVisible())
				{
					return;
				}
			}
		}
		
		// Not supposed to be visible
		if (onlyIfVisible && actorState != null && !actorState.isVisible())
		{
			return;
		}
		
		RxVector4 offset = null;
		double height = eventParams.GetNumber("height", 0.0);
		// A non-zero, non-NaN height becomes an upward offset, which SpawnVFX receives as the
		// target offset.
		if (height != 0.0 && !Double.IsNaN(height))
		{
			offset = new RxVector4(0.0, height, 0.0, 0.0);
		}
		
		if (sourceActor != null)
		{
			// newvfx commands take their time scale from the source sequence, and other commands
			// from the source actor's current sequence.
			RxSequence sequence = (command == "newvfx") ? sourceSequence : sourceActor.GetSequence();
			
			if (sequence != null)
			{
				double timeScale = sequence.GetTimeScaleSize() * sequence.GetTimeScaleAbility();
				
				if (actorState != null)
				{
					// If the actor isn't loaded yet, then add the VFX as pending
					if ((actorState.GetLoadHandle() >= 0 && !RxActorLoad.instance.IsLoaded(actorState.GetLoadHandle())) ||
						actorState.GetModel() == null)
					{
						actorState.AddPendingSequenceVFX(vfxData);
					}
					else
					{
						// The data's part swap type goes in as the spawn priority.
						worldFXChain = sourceActor.SpawnVFX(vfxData.GetName(), trackedObject, targetedObject, null, offset, 0.0, timeScale, vfxData.GetTimeElapsed(), vfxData.GetPartSwapType(), vfxData.GetMaterialType());
						
						// If the VFX didn't spawn, then add it as pending
						if (worldFXChain == null)
						{
							actorState.AddPendingSequenceVFX(vfxData);
						}
					}
				}
				else
				{
					worldFXChain = sourceActor.SpawnVFX(vfxData.GetName(), trackedObject, targetedObject, null, offset, 0.0, timeScale, vfxData.GetTimeElapsed(), vfxData.GetPartSwapType(), vfxData.GetMaterialType());
				}
			}
		}

		if (worldFXChain != null)
		{
			// Once an equipment effect has spawned, equipment VFX are refreshed.
			worldFXChain.SetKillCallback(new Action<RxWorldFXChain>(OnVFXChainKilled));
			if (vfxData.IsEquipmentVFX())
			{
				UpdateEquipmentVFX();
			}
		}
		
		vfxData.SetWorldFXChain(worldFXChain);
	}
	
	/// <summary>
	/// The kill callback is removed before the kill, so OnVFXChainKilled doesn't run and the data
	/// stays listed in m_vfxData. Data without a chain is treated as pending.
	/// </summary>
	public virtual void StopSequenceVFX(RxVFXData vfxData)
	{
		if (vfxData.GetWorldFXChain() != null)
		{
			vfxData.GetWorldFXChain().SetKillCallback(null);
			KillVFX(vfxData.GetWorldFXChain());
			vfxData.SetWorldFXChain(null);
		}
		else
		{
			RemovePendingSequenceVFX(vfxData);
		}
	}
	
	/// <summary>
	/// Removes the first data entry that owns the killed chain, and drops the name's entry when its
	/// list is empty.
	/// </summary>
	private void OnVFXChainKilled(RxWorldFXChain chain)
	{
		Vector<RxVFXData> vector = m_vfxData[chain.GetName()];
		if (vector == null)
		{
			return;
		}
		
		for (int i = 0; i < vector.length; i++)
		{
			RxVFXData data = vector[i];
			if (data.GetWorldFXChain() == chain)
			{
				vector.splice(i, 1);
				break;
			}
		}
		
		if (vector != null && vector.length == 0)
		{
			Support.Delete((object)m_vfxData, chain.GetName());
		}
	}
	
	/// <summary>
	/// Stops the most recently added effect with that name. The name's entry is deleted once its
	/// list is empty.
	/// </summary>
	public virtual void KillSequenceVFXByName(string name)
	{
		Vector<RxVFXData> vector = m_vfxData[name];
		if (vector != null)
		{
			if (vector.length > 0)
			{
				RxVFXData vfxData = vector.pop();
				if (vfxData.GetWorldFXChain() != null)
				{
					KillVFX(vfxData.GetWorldFXChain());
					if (vfxData.IsEquipmentVFX())
					{
						UpdateEquipmentVFX();
					}
				}
				else
				{
					RemovePendingSequenceVFX(vfxData);
				}
				
				if (vector != null && vector.length == 0)
				{
					Support.Delete((object)m_vfxData, vfxData.GetName());
				}
			}
		}
	}
	
	public virtual void RemovePendingSequenceVFX(RxVFXData vfxData)
	{
	}
	
	public virtual void UpdateEquipmentVFX()
	{
	}
	
	public virtual object GetVFXData()
	{
		return m_vfxData;
	}
	
	/// <summary>
	/// True when any playing VFX data has a full swap type: vanity, self or harmful.
	/// </summary>
	public virtual bool IsFullySwapped()
	{
		foreach (Vector<RxVFXData> partVector in m_vfxData)
		{
			foreach (RxVFXData data in partVector)
			{
				if (data.GetPartSwapType() == RxActor.BODY_SWAP_FULL_HARMFUL ||
					data.GetPartSwapType() == RxActor.BODY_SWAP_FULL_SELF ||
					data.GetPartSwapType() == RxActor.BODY_SWAP_FULL_VANITY)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Hit effects are kept per name, and KillSpawnedHitFX kills the most recent one first.
	/// </summary>
	public virtual void AddSpawnedHitFX(string name, RxWorldFXChain chain)
	{
		Array arr = m_spawnedHitFX[name];
		if (arr == null)
		{
			arr = new Array();
			m_spawnedHitFX[name] = arr;
		}
		
		arr.push(chain);
	}
	
	public virtual void KillSpawnedHitFX(string name)
	{
		Array arr = m_spawnedHitFX[name];
		if (arr != null)
		{
			if (arr.length > 0)
			{
				RxWorldFXChain chain = arr.pop() as RxWorldFXChain;
				KillVFX(chain);
			}
		}
	}
	
	/// <summary>
	/// Grows the per-priority lists until the priority index exists, then adds the FX and
	/// reapplies. With no lists and priority 2, the loop runs for i = -1, 0 and 1 and creates three
	/// lists, so index 2 is valid.
	/// </summary>
	public virtual void SetMaterialFX(RxWorldMaterialFX materialFX, int priority)
	{
		if (m_materialFX.length <= priority)
		{
			for (int i = (int)m_materialFX.length - 1; i < priority; i++)
			{
				m_materialFX.push(new Vector<RxWorldMaterialFX>());
			}
		}
		
		Vector<RxWorldMaterialFX> fxVector = m_materialFX[priority];
		fxVector.push(materialFX);
		
		ApplyMaterialFX(materialFX);
	}
	
	/// <summary>
	/// Removes the FX from its priority list and forgets the current FX, which forces
	/// ApplyMaterialFX to apply again. That happens only if this list still has entries.
	/// </summary>
	public virtual void ClearMaterialFX(RxWorldMaterialFX materialFX, int priority)
	{
		if (m_materialFX.length <= priority)
		{
			RxLog.Error("Trying to clear a material FX at a priority we haven't created yet", priority);
			return;
		}
		
		Vector<RxWorldMaterialFX> fxVector = m_materialFX[priority];
		for (int i = 0; i < fxVector.length; i++)
		{
			if (fxVector[i] == materialFX)
			{
				fxVector.splice(i, 1);
				m_currentMaterialFX = null;
				
				if (fxVector.length > 0)
				{
					ApplyMaterialFX(fxVector[fxVector.length - 1]);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Applies the last-added FX of the highest priority that has one, using the argument only for
	/// its model. With priorities 0 = [A] and 2 = [B, C], C is applied. It is reapplied only when
	/// it differs from the current FX or from its model. A null model applies nothing but still
	/// stops at the first entry found.
	/// </summary>
	protected virtual void ApplyMaterialFX(RxWorldMaterialFX materialFX)
	{
		RxModelBase model = materialFX.GetModel();
		
		for (int priority = (int)m_materialFX.length - 1; priority >= 0; priority--)
		{
			Vector<RxWorldMaterialFX> fxVector = m_materialFX[priority];
			for (int i = (int)fxVector.length - 1; i >= 0; i--)
			{
				if (fxVector[i] != null)
				{
					if (model != null && (fxVector[i] != m_currentMaterialFX || model != fxVector[i].GetModel()))
					{
						m_currentMaterialFX = fxVector[i];
						m_currentMaterialFX.Apply();
					}
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// A later call for the same name replaces the earlier override.
	/// </summary>
	public virtual void SetAnimationOverride(string animationName, string @override)
	{
		if (m_animMap == null)
		{
			m_animMap = Object_fn.Object();
		}
		
		m_animMap[animationName] = @override;
	}
	
	/// <summary>
	/// Falls back to the given name, so the result is a usable animation name even with no
	/// overrides.
	/// </summary>
	public virtual string GetAnimationOverride(string animationName)
	{
		if (m_animMap != null && Support.DynamicIn((object)m_animMap, animationName))
		{
			return m_animMap[animationName];
		}
		
		return animationName;
	}
	
	public virtual void ClearAnimationOverrides()
	{
		m_animMap = null;
	}
	
	public virtual void SetServerDebugInfo(string info)
	{
		m_serverDebugInfo = info;
	}
	
	// Should this be private to avoid being overridden?  Does it need to be overridden?
	public virtual bool CanMove()
	{
		// Movement needs the allow flag, a path mover and the mover's own permission.
		return m_allowMovement && m_pathMover != null && m_pathMover.CanMove();
	}
	
	public virtual void SetHitPercent(double percent)
	{
		m_hitPercent = percent;
	}
	
	public virtual int GetSpawnedAbilityId()
	{
		return m_spawnedAbilityId;
	}
	
	public virtual RxActor GetLastQueuedHitActor()
	{
		return m_lastQueuedHitActor;
	}
	
	public virtual Dictionary GetAbilitySequences()
	{
		return m_abilitySequences;
	}
	
	// -- PROTECTED ----------------------------------------------------------------------------------------------
	
	protected static XML BuildEntityXMLFromCreateActorMessage(RxSimulation_CreateActorMessage createActor)
	{
		// Copies spawner, position, owner, angle, lifetime and idle path from the create message.
		return BuildEntityXML(createActor.entitySpawner, createActor.entityX, createActor.entityY, createActor.ownerId, createActor.entityAngle, createActor.maxLifetime, createActor.idlePath);
	}
	
	/// <summary>
	/// Builds the entity element as text and parses it. Spawner s at 1, 2 with owner 3, angle 0,
	/// lifetime 10 and idle path 5, 7 gives &lt;entity spawner="s" x="1" y="2" ownerid="3"
	/// angle="0" maxlifetime="10"&gt;&lt;path node="5"/&gt;&lt;path node="7"/&gt;&lt;/entity&gt;.
	/// An empty idle path self-closes the element.
	/// </summary>
	protected static XML BuildEntityXML(string spawnerName, double x, double y, int ownerId, double angle, double maxLifetime, Vector<uint> idlePath)
	{
		Array entityArray;
		
		// Custom NPC path through map
		string theRest = idlePath.length != 0 ? ">" : "/>";

		entityArray = new Array();
		entityArray.push(
			"<entity spawner=\"", 
				spawnerName,
			"\" x=\"", 
				x,
			"\" y=\"", 
				y,
			"\" ownerid=\"", 
				ownerId, 
			"\" angle=\"", 
				angle,
			"\" maxlifetime=\"", 
				maxLifetime,
			"\"", 
				theRest);
		
		if (idlePath.length > 0)
		{
			for (int i = 0; i < idlePath.length; i++)
			{
				// Individually set each node's index
				entityArray.push(
					"<path node=\"", 
						idlePath[i], 
					"\"/>");
			}
			
			entityArray.push("</entity>");
		}
		
		string entityString = entityArray.join(String.Empty);
		
		XML entityXML = new XML(entityString);

		return entityXML;
	}
	
	/// <summary>
	/// Returns silently for the known type names. Anything else, null included, is logged along
	/// with the spawner table's state, the spawner overrides and the type number recorded from the
	/// message.
	/// </summary>
	private void LogInvalidActorType(string spawnerName, string actorType)
	{
		switch (actorType)
		{
			case "grunt":
			case "range":
			case "flag":
			case "petMoveable":
			case "petFixed":
			case "hero":
			case "heroSpawn":
			case "noncombat":
			case "portal":
			case "explosive":
			case "item":
			case "projectile":
			case "building":
			case "petRaidSpawn":
			case "waypoint":
				return;
		}
		
		RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
		bool hasSpawnerData = spawnerCSV != null;
		bool spawnerDataLoaded = hasSpawnerData && spawnerCSV.IsLoaded();
		bool spawnerDataLoading = hasSpawnerData && spawnerCSV.IsLoading();
		bool spawnerDataCorrupt = hasSpawnerData && spawnerCSV.IsCorrupt();
		string spawnerDataURL = hasSpawnerData ? spawnerCSV.GetURL() : null;
		int rowNumber = hasSpawnerData ? spawnerCSV.GetRowNumberFromFirstColumnMapping(spawnerName) : -1;
		
		RxLog.Error("unknown type for actor", Object_fn.Object(
			new string[] {"spawnerName", "type", "spawnerOverrides", "hasSpawnerData", "spawnerDataLoaded", "spawnerDataLoading", "spawnerDataCorrupt", "spawnerDataURL", "rowNumber", "actorTypeFromMessage"},
			new object[] {spawnerName, actorType, (object)m_spawnerOverrides, hasSpawnerData, spawnerDataLoaded, spawnerDataLoading, spawnerDataCorrupt, spawnerDataURL, rowNumber, m_actorTypeFromMessage_DEBUG}));
	}
	
	/// <summary>
	/// In PvP, the PvP abilities table is used when it has a row for the ability. Every other case
	/// reads the main table, and defaultValue is passed through to either lookup.
	/// </summary>
	static public double GetNumberFromAbilitiesData(string colName, string abilityName, double defaultValue = 0.0)
	{
		if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
		{
			return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedNumber(colName, abilityName, defaultValue);
		}
		else
		{
			return RxGlobalAssets.s_abilitiesCSV.GetMappedNumber(colName, abilityName, defaultValue);
		}
	}
	
	/// <summary>
	/// The id is first resolved to a name through the main table, since the PvP table is looked up
	/// by name.
	/// </summary>
	static public double GetNumberFromAbilitiesDataById(string colName, int abilityId)
	{
		if (RxMaster.IsPVP())
		{
			string abilityName = RxGlobalAssets.s_abilitiesCSV.GetColString("name", abilityId);
			if (RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
			{
				return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedNumber(colName, abilityName);
			}
		}
		
		return RxGlobalAssets.s_abilitiesCSV.GetColNumber(colName, abilityId);
	}
	
	static public string GetStringFromAbilitiesData(string colName, string abilityName)
	{
		if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
		{
			return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedString(colName, abilityName);
		}
		else
		{
			return RxGlobalAssets.s_abilitiesCSV.GetMappedString(colName, abilityName);
		}
	}
	
	/// <summary>
	/// The name column always comes from the main table, even in PvP.
	/// </summary>
	static public string GetStringFromAbilitiesDataById(string colName, int abilityId)
	{
		string abilityName = RxGlobalAssets.s_abilitiesCSV.GetColString("name", abilityId);
		if (colName == "name")
		{
			return abilityName;
		}
		
		if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
		{
			return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedString(colName, abilityName);
		}
		else
		{
			return RxGlobalAssets.s_abilitiesCSV.GetColString(colName, abilityId);
		}
	}
	
	static public int GetIntFromAbilitiesData(string colName, string abilityName, int defaultValue = 0)
	{
		if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
		{
			return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedInt(colName, abilityName, defaultValue);
		}
		else
		{
			return RxGlobalAssets.s_abilitiesCSV.GetMappedInt(colName, abilityName, defaultValue);
		}
	}
	
	static public int GetIntFromAbilitiesDataById(string colName, int abilityId)
	{
		if (RxMaster.IsPVP())
		{
			string abilityName = RxGlobalAssets.s_abilitiesCSV.GetColString("name", abilityId);
			if (RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
			{
				return RxGlobalAssets.s_pvpabilitiesCSV.GetMappedInt(colName, abilityName);
			}
		}
		
		return RxGlobalAssets.s_abilitiesCSV.GetColInt(colName, abilityId);
	}
	
	/// <summary>
	/// Copies the dictionary's values into a vector of exactly that size, so callers can step
	/// sequences while the dictionary changes. Returns null when no dictionary exists.
	/// </summary>
	protected virtual Vector<RxSequence> AbilitySequences()
	{
		if (m_abilitySequences == null)
		{
			return null;
		}
		
		Vector<RxSequence> sequences = new Vector<RxSequence>((uint)m_abilitySequences.Count);
		int i = 0;
		
		foreach (RxSequence seq in m_abilitySequences.Values)
		{
			sequences[i++] = seq;
		}
		
		return sequences;
	}
}
}
