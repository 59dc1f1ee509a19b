/*
 * Plays timed, data-driven event lists on one actor. Parse fills a static table that maps each
 * sequence name to its variants, and each variant holds enter, body and exit event lists read from
 * XML. Play picks a variant and runs its enter events, puts the body in time order, then calls
 * Update(0); each later Update advances scaled time and dispatches the body events that are due
 * through the command table built in the constructor. When the body is spent and the end time is
 * reached, the sequence loops or calls EndSequence, which runs the exit events; CheckForRemoval
 * then detaches the sequence from its actor. The static LoadOrUnload methods walk the same table
 * to load or release the assets that events name.
 */
using System;
using System.Text;
using PlayScript;
using PlayScript.DynamicRuntime;
namespace game.core
{	
	/// <summary>
	/// Each instance plays one sequence at a time on one actor (m_currentTarget), while the parsed
	/// sequence table and the default interrupt rules are static and shared by all instances.
	/// </summary>
	public class RxSequence : _root.Object
	{
		/// <summary>
		/// Elapsed sequence time in scaled units; only Update advances it, and the looping step
		/// rewinds it by subtracting m_endTime.
		/// </summary>
		internal double m_time = Double.NaN;
		
		/// <summary>
		/// Time at which a sequence whose body events have all fired may loop or end; PlayInternal
		/// resets it to 0, so unless it is raised again the sequence finishes on the frame its last
		/// body event fires.
		/// </summary>
		internal double m_endTime = Double.NaN;
		
		/// <summary>
		/// Both scales multiply each Update delta: m_timeScaleSize is set from outside through
		/// SetTimeScaleSize, m_timeScaleAbility is recomputed from haste in PlayInternal. Example:
		/// a delta of 0.1 with scales 1 and 1.25 advances everything by 0.125.
		/// </summary>
		internal double m_timeScaleSize = Double.NaN;
		
		internal double m_timeScaleAbility = Double.NaN;
		
		/// <summary>
		/// Names recorded during the current pass of the body; EndSequence skips exit kill events
		/// whose name is listed here, and each loop clears the list.
		/// </summary>
		public _root.Vector<string> m_killedVFX;
		
		/// <summary>
		/// Command name to handler, filled by AddFunc in the constructor; Update, PlayInternal and
		/// EndSequence dispatch through it, and a command with no entry is silently skipped.
		/// </summary>
		private object m_events = _root.Object_fn.Object();
		
		/// <summary>
		/// The subset of m_events registered as instant, and the only handlers PlayInstant calls.
		/// </summary>
		private object m_instantEvents = _root.Object_fn.Object();
		
		/// <summary>
		/// Events waiting on something outside this sequence; while any remain, CheckForRemoval
		/// keeps an ended sequence attached, and Update drops those that report IsPastDue.
		/// </summary>
		private _root.Vector<RxPendingSequenceEvent> m_pendingSequenceEvents = new _root.Vector<RxPendingSequenceEvent>(0, false);
		
		/// <summary>
		/// Per-instance interrupt settings that take precedence over s_defaultInterruptibleBy in
		/// ConsiderInterrupt.
		/// </summary>
		private object m_interruptibleBy = _root.Object_fn.Object();
		
		/// <summary>
		/// Origin falls back to the constructor's actor and source falls back to the origin; owner
		/// and target are refreshed from the origin on each PlayInternal.
		/// </summary>
		internal game.actor.RxActor m_origin;
		
		internal game.actor.RxActor m_source;
		
		/// <summary>
		/// PlayInternal takes the owner from the origin, while PlayInstant takes it from the
		/// current target and restores the previous value afterwards.
		/// </summary>
		internal game.actor.RxActor m_owner;
		
		internal game.actor.RxActor m_target;
		
		/// <summary>
		/// Closest path node of the target, or -1; it is copied from the parent sequence's target
		/// at construction, otherwise the first PlayInternal that finds a target with a path mover
		/// fills it, and later plays keep it.
		/// </summary>
		internal int m_targetNode;
		
		internal engine.math.RxVector4 m_targetPos;
		
		/// <summary>
		/// The actor this sequence plays on: CheckForRemoval removes the sequence from it and
		/// EndSequence unlocks its rotation.
		/// </summary>
		internal game.actor.RxActor m_currentTarget;
		
		internal string m_ability;
		
		internal int m_abilityIndex;
		
		/// <summary>
		/// Name of the playing sequence and the key into s_sequences; null means idle or already
		/// removed.
		/// </summary>
		internal string m_sequence;
		
		/// <summary>
		/// Selects which variant of m_sequence every lookup uses; SetGroup chooses it.
		/// </summary>
		internal string m_group;
		
		/// <summary>
		/// Position of the next body event to consider, counted in m_eventIndex order when that is
		/// active; EndSequence reuses it to count exit events.
		/// </summary>
		internal int m_index;
		
		/// <summary>
		/// Remaining repeats: a positive value counts down once per pass, a negative one repeats
		/// without end, and 0 ends at the next finish.
		/// </summary>
		internal int m_loop;
		
		internal bool m_checkForChain;
		
		internal game.actor.RxAnimation m_anim;
		
		internal game.graphics.RxModel m_trackedObject;
		
		/// <summary>
		/// Name of an event the body is waiting on; while it is set, Update freezes m_time until a
		/// pushed event of that name has run out its timer.
		/// </summary>
		internal string m_blocked;
		
		/// <summary>
		/// Map from animation name to override name, created lazily by SetAnimationOverride and
		/// dropped whole by ClearAnimationOverrides.
		/// </summary>
		internal object m_animMap;
		
		internal bool m_enableBaseAnims;
		
		/// <summary>
		/// When set, EndSequence calls CommitAttacks before it runs the exit events.
		/// </summary>
		internal bool m_hitOnExit;
		
		internal bool m_suppressSounds;
		
		/// <summary>
		/// Parallel lists filled by PushEvent: entry i names an event and holds its remaining time,
		/// which Update counts down while it is positive and which can release a block once it is 0
		/// or less.
		/// </summary>
		private _root.Vector<string> m_eventNames;
		
		private _root.Vector<double> m_eventTimes;
		
		/// <summary>
		/// Body event order by time; SortTimeEvents builds it only when the XML order is not
		/// already sorted, and Update uses it only when its length matches the body list.
		/// </summary>
		private _root.Vector<int> m_eventIndex;
		
		private string m_parentEventUniqueID;
		
		/// <summary>
		/// Set by EndSequence so that repeat calls do nothing; only PlayInternal clears it.
		/// </summary>
		private bool m_isEnded;
		
		private bool m_isChainSequence;
		
		/// <summary>
		/// Scaled time since EndSequence, which lets an interrupted sequence be removed after 0.5
		/// even though its body never finished.
		/// </summary>
		private double m_endedTimer;
		
		/// <summary>
		/// True once every body event has fired; time still runs toward m_endTime, but no further
		/// body events are dispatched.
		/// </summary>
		private bool m_isBodyDone;
		
		/// <summary>
		/// The parent sequence supplies only where its target stood, so a child sequence starts
		/// with the parent target's node and position.
		/// </summary>
		public RxSequence(game.actor.RxActor actor, game.actor.RxActor originActor, game.actor.RxActor sourceActor, string ability, string parentEventUniqueID, RxSequence parentSequence = null)
		{
			m_origin = ((object)originActor == null ? actor : originActor);
			m_source = ((object)sourceActor == null ? m_origin : sourceActor);
			m_owner = null;
			m_target = null;
			m_currentTarget = actor;
			m_ability = ability;
			m_abilityIndex = 0;
			m_anim = null;
			m_trackedObject = null;
			m_sequence = null;
			m_group = null;
			m_index = 0;
			m_time = 0;
			m_endTime = 0;
			m_loop = 0;
			m_checkForChain = false;
			m_timeScaleSize = 1;
			m_timeScaleAbility = 1;
			m_eventNames = new _root.Vector<string>(0, false);
			m_eventTimes = new _root.Vector<double>(0, false);
			m_killedVFX = new _root.Vector<string>(0, false);
			m_blocked = null;
			m_animMap = null;
			m_enableBaseAnims = false;
			m_parentEventUniqueID = parentEventUniqueID;
			m_targetNode = ((object)parentSequence == null || (object)parentSequence.m_target == null || (object)parentSequence.m_target.m_pathMover == null) ? -1 : parentSequence.m_target.m_pathMover.GetClosestNode();
			m_targetPos = ((object)parentSequence == null || (object)parentSequence.m_target == null) ? null : parentSequence.m_target.GetPos();
			// Each call maps a command string to a static handler, and a true last argument also
			// puts the command in m_instantEvents for PlayInstant. Keys must match the XML command
			// text exactly, including mixed case such as hideItem. Several commands share one
			// handler, for example the four vfx forms, and the handler receives the same params,
			// including their command field.
			AddFunc("anim", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventAnim(uinst, p0, p1)), false);
			AddFunc("override", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventOverride(uinst, p0, p1)), false);
			AddFunc("sound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSound(uinst, p0, p1)), true);
			AddFunc("othersound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSound(uinst, p0, p1)), true);
			AddFunc("killsound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillSound(uinst, p0, p1)), true);
			AddFunc("killothersound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillSound(uinst, p0, p1)), true);
			AddFunc("overridesound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventOverrideSound(uinst, p0, p1)), false);
			AddFunc("clearoverridesound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventClearOverrideSound(uinst, p0, p1)), false);
			AddFunc("vfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventVFX(uinst, p0, p1)), false);
			AddFunc("newvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventVFX(uinst, p0, p1)), false);
			AddFunc("ownervfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventVFX(uinst, p0, p1)), false);
			AddFunc("targetvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventVFX(uinst, p0, p1)), false);
			AddFunc("killvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillVFX(uinst, p0, p1)), false);
			AddFunc("killinfinitevfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillInfiniteVFX(uinst, p0, p1)), false);
			AddFunc("killinfiniteoverridesound", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillInfiniteOverrideSound(uinst, p0, p1)), false);
			AddFunc("killinfiniteoverridepartvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillInfiniteOverridePartVFX(uinst, p0, p1)), false);
			AddFunc("ownerkillvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillVFX(uinst, p0, p1)), false);
			AddFunc("targetkillvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillVFX(uinst, p0, p1)), false);
			AddFunc("overridepartvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventOverridePartVFX(uinst, p0, p1)), false);
			AddFunc("clearoverridepartvfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventClearOverridePartVFX(uinst, p0, p1)), false);
			AddFunc("hidechest", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHideChest(uinst, p0, p1)), false);
			AddFunc("shake", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventShake(uinst, p0, p1)), false);
			AddFunc("hitfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHitFX(uinst, p0, p1)), false);
			AddFunc("killhitfx", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventKillHitFX(uinst, p0, p1)), false);
			AddFunc("hit", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHit(uinst, p0, p1)), true);
			AddFunc("prehit", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventPreHit(uinst, p0, p1)), true);
			AddFunc("chain", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventChain(uinst, p0, p1)), true);
			AddFunc("setlength", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventLength(uinst, p0, p1)), false);
			AddFunc("allowchestinteraction", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventAllowChestInteraction(uinst, p0, p1)), false);
			AddFunc("hideItem", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHideItem(uinst, p0, p1)), false);
			AddFunc("showItem", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventShowItem(uinst, p0, p1)), false);
			AddFunc("hideModel", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHideModel(uinst, p0, p1)), false);
			AddFunc("showModel", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventShowModel(uinst, p0, p1)), false);
			AddFunc("delete", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventDelete(uinst, p0, p1)), true);
			AddFunc("colorflash", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventColorFlash(uinst, p0, p1)), false);
			AddFunc("targetcolorflash", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventColorFlash(uinst, p0, p1)), false);
			AddFunc("playontarget", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventPlayOnTarget(uinst, p0, p1)), true);
			AddFunc("ownerevent", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventOwnerEvent(uinst, p0, p1)), true);
			AddFunc("block", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventBlock(uinst, p0, p1)), false);
			AddFunc("say", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSay(uinst, p0, p1)), false);
			AddFunc("interact", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventInteract(uinst, p0, p1)), false);
			AddFunc("change", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventChange(uinst, p0, p1)), false);
			AddFunc("enableBaseAnims", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventEnableBaseAnims(uinst, p0, p1)), false);
			AddFunc("disableBaseAnims", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventDisableBaseAnims(uinst, p0, p1)), false);
			AddFunc("gamePanel", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventGamePanel(uinst, p0, p1)), false);
			AddFunc("interactResourceBuilding", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventInteractResourceBuilding(uinst, p0, p1)), false);
			AddFunc("travelToPetHub", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventTravelToPetHub(uinst, p0, p1)), false);
			AddFunc("locktarget", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventLockTarget(uinst, p0, p1)), false);
			AddFunc("lockrotation", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventLockRotation(uinst, p0, p1)), false);
			AddFunc("unlockrotation", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventUnlockRotation(uinst, p0, p1)), false);
			AddFunc("disableclick", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventDisableClick(uinst, p0, p1)), false);
			AddFunc("enableclick", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventEnableClick(uinst, p0, p1)), false);
			AddFunc("aoe", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventAOE(uinst, p0, p1)), true);
			AddFunc("aura", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventAura(uinst, p0, p1)), true);
			AddFunc("playsequence", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventPlaySeq(uinst, p0, p1)), true);
			AddFunc("timerplaysequence", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventTimerPlaySequence(uinst, p0, p1)), true);
			AddFunc("playsequenceonhit", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventPlaySequenceOnHit(uinst, p0, p1)), true);
			AddFunc("overridebasicability", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventOverrideBasicAbility(uinst, p0, p1)), true);
			AddFunc("hitreact", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHitReact(uinst, p0, p1)), true);
			AddFunc("knockback", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHitReact(uinst, p0, p1)), true);
			AddFunc("pull", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHitReact(uinst, p0, p1)), true);
			AddFunc("damage", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventDamage(uinst, p0, p1)), true);
			AddFunc("spawnprojectile", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSpawnProjectile(uinst, p0, p1)), true);
			AddFunc("stopsequence", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventStopSequence(uinst, p0, p1)), true);
			AddFunc("charge", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventCharge(uinst, p0, p1)), true);
			AddFunc("displaybufficon", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventDisplayBuffIcon(uinst, p0, p1)), true);
			AddFunc("hidebufficon", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventHideBuffIcon(uinst, p0, p1)), true);
			AddFunc("characterswap", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventCharacterSwap(uinst, p0, p1)), true);
			AddFunc("setabilitiesusable", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetAbilitiesUsable(uinst, p0, p1)), true);
			AddFunc("setitemsusable", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetItemsUsable(uinst, p0, p1)), true);
			AddFunc("setshadow", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetShadow(uinst, p0, p1)), false);
			AddFunc("setnamelabel", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetNameLabel(uinst, p0, p1)), true);
			AddFunc("setinterruptibleby", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetInterruptibleBy(uinst, p0, p1)), true);
			AddFunc("setrunsequence", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetRunSequence(uinst, p0, p1)), true);
			AddFunc("setinteractiveoverride", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetInteractiveOverride(uinst, p0, p1)), true);
			AddFunc("sethealthbaroverride", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetHealthBarOverride(uinst, p0, p1)), true);
			AddFunc("setabilityset", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetAbilitySet(uinst, p0, p1)), true);
			AddFunc("setangle", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventSetAngle(uinst, p0, p1)), true);
			AddFunc("uinotification", (System.Action<RxSequence, RxSequenceEventParams, uint>)((RxSequence uinst, RxSequenceEventParams p0, uint p1) => RxSequenceEvents.EventUINotification(uinst, p0, p1)), false);
		}

		/// <summary>
		/// Null whenever the sequence has ended, even before removal clears m_sequence; Play
		/// compares against this value, so an ended sequence can be restarted under the same name.
		/// </summary>
		public virtual string currentSequence
		{
			get
			{
				return IsRunning() ? m_sequence : null;
			}
		}

		public virtual double CurrentTime
		{
			get
			{
				return m_time;
			}
		}

		/// <summary>
		/// Reports m_endTime, the point at which the sequence may loop or end, rather than the time
		/// of the last body event.
		/// </summary>
		public virtual double CurrentLength
		{
			get
			{
				return m_endTime;
			}
		}

		public virtual bool CheckForChain
		{
			get
			{
				return m_checkForChain;
			}

			set
			{
				m_checkForChain = value;
			}
		}

		public virtual string animName
		{
			get
			{
				// Null when no animation model is set.
				return m_anim == null ? null : m_anim.name;
			}
		}

		public virtual int targetNode
		{
			get
			{
				return m_targetNode;
			}
		}

		public virtual engine.math.RxVector4 targetPos
		{
			get
			{
				return m_targetPos;
			}
		}

		/// <summary>
		/// Static table from sequence name to its list of variants, shared by every instance and
		/// filled only by Parse.
		/// </summary>
		private static object s_sequences = _root.Object_fn.Object();
		
		/// <summary>
		/// Conditions that end any sequence unless the instance overrides them; the only entry is
		/// specialHitReact, set to true.
		/// </summary>
		private static object s_defaultInterruptibleBy = _root.Object_fn.Object(new string[]{"specialHitReact"}, new object[]{true});
		/// <summary>
		/// Each child node becomes one variant appended under its name attribute, so nodes that
		/// share a name become alternative variants. The group comes from the group attribute
		/// unless a chain attribute replaces it, and the chain is stored as well.
		/// </summary>
		public static void Parse(engine.core.RxXMLNode root)
		{
			foreach (var rootChild in root.GetChildren() ?? new _root.Vector<engine.core.RxXMLNode>())
			{
				engine.core.RxXMLNode node = (engine.core.RxXMLNode)rootChild;
				object attributes = node.GetAttributes();
				// Maps the looping attribute to a repeat count: 1 becomes -1 (repeat forever), n
				// above 1 becomes n-1 extra passes, and 0 stays 0. Example: looping 3 stores 2, so
				// the body plays three times in all.
				int looping = (int)PlayScript.DynamicRuntime.PSConverter.ToInt(PlayScript.Dynamic.GetIndex(attributes, "looping"));
				if (looping == 1)
				{
					looping = (int)(-1);
				}
				if (looping > 1)
				{
					looping = (int)(looping - 1);
				}
				string group = (string)(string)(PlayScript.Dynamic.GetIndex(attributes, "group"));
				string chain = (string)(string)(PlayScript.Dynamic.GetIndex(attributes, "chain"));
				if (chain != null)
				{
					group = (string)chain;
				}
				string name = (string)(string)(PlayScript.Dynamic.GetIndex(attributes, "name"));
				_root.Vector<RxSequenceObject> objs = (_root.Vector<RxSequenceObject>)(_root.Vector<RxSequenceObject>)(PlayScript.Dynamic.GetIndex(s_sequences, name));
				if (objs == null)
				{
					objs = (_root.Vector<RxSequenceObject>)new _root.Vector<RxSequenceObject>(0, false);
					PlayScript.Dynamic.SetIndex(s_sequences, name, objs);
				}
				_root.Vector<RxSequenceEventParams> @params = new _root.Vector<RxSequenceEventParams>(0, false);
				_root.Vector<RxSequenceEventParams> enterParams = new _root.Vector<RxSequenceEventParams>(0, false);
				_root.Vector<RxSequenceEventParams> exitParams = new _root.Vector<RxSequenceEventParams>(0, false);
				foreach (var nodeChild in node.GetChildren())
				{
					engine.core.RxXMLNode child = (engine.core.RxXMLNode)nodeChild;
					RxSequenceEventParams p = new RxSequenceEventParams();
					p.Parse(child);
					// The tag is interned before the switch. Event children go to the body, enter
					// and exit children go to their own lists, and a child with any other tag is
					// parsed and then dropped.
					string tag = engine.core.RxString.Intern(child.GetTag());
					switch (tag)
					{
						case "event":
							@params.push(p);
							break;
						case "enter":
							enterParams.push(p);
							break;
						case "exit":
							exitParams.push(p);
							break;
					}
				}
				RxSequenceObject obj = new RxSequenceObject();
				obj.SetLooping(looping);
				obj.SetGroup(group);
				obj.SetChain(chain);
				// Slot 1, the body, is always set, even when empty, while slots 0 (enter) and 2
				// (exit) are set only when non-empty; these slot numbers are the event types used
				// by every lookup and handler call.
				obj.SetEventParamsArray(1, @params);
				if (enterParams.length > 0)
				{
					obj.SetEventParamsArray(0, enterParams);
				}
				if (exitParams.length > 0)
				{
					obj.SetEventParamsArray(2, exitParams);
				}
				objs.push(obj);
			}
		}
		
		/// <summary>
		/// With several variants it takes the first one whose group matches, and falls back to the
		/// last variant when none does; a single variant is used whatever the group, and an unknown
		/// name gives 0.
		/// </summary>
		public static int GetLooping(string name, string group)
		{
			_root.Vector<RxSequenceObject> arr = (_root.Vector<RxSequenceObject>)(_root.Vector<RxSequenceObject>)(PlayScript.Dynamic.GetIndex(s_sequences, name));
			RxSequenceObject seqObj = null;
			if (arr != null && arr.length > 0)
			{
				if (arr != null && arr.length > 1)
				{
					for (int i = 0;i < arr.length;i++)
					{
						seqObj = arr[i];
						if (seqObj.GetGroup() == group)
						{
							break;
						}
					}
				}
				else
				{
					seqObj = (RxSequenceObject)arr[0];
				}
			}
			if (seqObj != null)
			{
				return (int)seqObj.GetLooping();
			}
			return 0;
		}
		
		/// <summary>
		/// A null name is logged and gives null, and a name that starts with var: is skipped. Any
		/// other name maps to a lower-cased path, such as Fire to vfx/fire-vfx.xml. With loading
		/// false the method only looks the asset up and returns it.
		/// </summary>
		public static game.asset.RxAssetVFX LoadOrUnloadVFX(string name, engine.asset.RxAssetManager assetManager, bool loading)
		{
			if (name == null)
			{
				engine.core.RxLog.Error("RxSequence.LoadOrUnloadVFX null vfx name", null);
				return null;
			}
			if (_root.String.substr(name, 0, _root.String.get_length("var:")) == "var:")
			{
				return null;
			}
			string assetUrl = (string)("vfx/" + _root.String.toLowerCase(name) + "-vfx.xml");
			game.asset.RxAssetVFX asset = (game.asset.RxAssetVFX)(game.asset.RxAssetVFX)(assetManager.GetAsset(assetUrl));
			if (loading && asset == null)
			{
				asset = (game.asset.RxAssetVFX)(assetManager.LoadAsset(typeof(game.asset.RxAssetVFX), assetUrl, (uint)engine.asset.RxAssetManager.GAMEPLAY_DATA, null));
			}
			return asset;
		}
		
		/// <summary>
		/// Passes every body event of every variant of the named sequence to
		/// LoadOrUnloadSeqCallback, carrying the loading flag in the callback's m_data; nested
		/// sequence names come back through here recursively.
		/// </summary>
		public static void LoadOrUnloadSeq(string name, engine.asset.RxAssetManager assetManager, bool loading)
		{
			ProcessSequenceEvents(name, assetManager, new engine.core.RxCallback((System.Action<RxSequenceEventParams, engine.asset.RxAssetManager, engine.core.RxCallback>)LoadOrUnloadSeqCallback, null){m_data = loading});
		}
		
		/// <summary>
		/// Loading adds one asset reference per call, and the first call also loads the package and
		/// requests its game data; unloading releases one reference when the asset is present, so
		/// load and unload calls have to be paired.
		/// </summary>
		public static game.scene.RxItemPackageAsset LoadOrUnloadItemPackageAsset(string url, engine.asset.RxAssetManager assetManager, bool loading)
		{
			game.scene.RxItemPackageAsset asset = (object)assetManager.GetAsset(url) as game.scene.RxItemPackageAsset;
			if (loading)
			{
				if (asset == null)
				{
					asset = (object)assetManager.LoadAsset(typeof(game.scene.RxItemPackageAsset), url, 3, new object[]{true}) as game.scene.RxItemPackageAsset;
					if (asset != null)
					{
						((game.scene.RxItemPackageAsset)asset).RequestGameData();
					}
				}
				if (asset != null)
				{
					assetManager.AddAssetReference(asset);
				}
			}
			else
			{
				if (asset != null)
				{
					assetManager.ReleaseAssetReference(asset);
				}
			}
			return asset;
		}
		
		public static void LoadOrUnloadSpawner(string name, engine.asset.RxAssetManager assetManager, bool loading)
		{
			game.actor.RxSpawner.LoadOrUnloadSequences(name, assetManager, loading);
		}
		
		/// <summary>
		/// Chooses the variant the same way GetLooping does: the first group match among several,
		/// otherwise the last variant, or the only one. An unknown name gives null, and Update
		/// treats a null body as already finished.
		/// </summary>
		private static _root.Vector<RxSequenceEventParams> GetEventParamsArray(string name, string group, uint arrayType)
		{
			_root.Vector<RxSequenceObject> objs = (_root.Vector<RxSequenceObject>)(_root.Vector<RxSequenceObject>)(PlayScript.Dynamic.GetIndex(s_sequences, name));
			RxSequenceObject seqObj = null;
			if (objs != null)
			{
				if (objs.length > 1)
				{
					for (int i = 0;i < objs.length;i++)
					{
						seqObj = objs[i];
						if (seqObj.GetGroup() == group)
						{
							break;
						}
					}
				}
				else
				{
					seqObj = (RxSequenceObject)objs[0];
				}
			}
			if (seqObj != null)
			{
				return seqObj.GetEventParamsArray(arrayType);
			}
			return null;
		}
		
		/// <summary>
		/// Finds the asset names inside one body event by looking at its command, and loads or
		/// releases them. Checks against the empty string skip blank sequence names, and a null
		/// name that passes them does nothing, because ProcessSequenceEvents ignores null names.
		/// </summary>
		private static void LoadOrUnloadSeqCallback(RxSequenceEventParams eventParams, engine.asset.RxAssetManager assetManager, engine.core.RxCallback callback)
		{
			bool loading = (bool)(bool)(callback.m_data);
			string vfxName;
			string seqName;
			string itemPackageUrl;
			string spawnName;
			string command = eventParams.GetString("command", null);
			if (command == "vfx")
			{
				vfxName = eventParams.GetString("vfx", null);
				LoadOrUnloadVFX(vfxName, assetManager, loading);
			}
			else
			{
				if (command == "targetvfx")
				{
					vfxName = eventParams.GetString("targetvfx", null);
					LoadOrUnloadVFX(vfxName, assetManager, loading);
				}
				else
				{
					if (command == "ownervfx")
					{
						vfxName = eventParams.GetString("ownervfx", null);
						LoadOrUnloadVFX(vfxName, assetManager, loading);
					}
					else
					{
						if (command == "newvfx")
						{
							vfxName = eventParams.GetString("vfx", null);
							LoadOrUnloadVFX(vfxName, assetManager, loading);
						}
						else
						{
							if (command == "overridepartvfx")
							{
								vfxName = eventParams.GetString("vfx", null);
								LoadOrUnloadVFX(vfxName, assetManager, loading);
							}
							else
							{
								// goto, pushsequence and spawn are recognized here, although the
								// constructor registers no handler under those names.
								if (command == "goto")
								{
									seqName = eventParams.GetString("seq", null);
									LoadOrUnloadSeq(seqName, assetManager, loading);
								}
								else
								{
									if (command == "playontarget")
									{
										seqName = eventParams.GetString("playontarget", null);
										LoadOrUnloadSeq(seqName, assetManager, loading);
									}
									else
									{
										if (command == "pushsequence")
										{
											seqName = eventParams.GetString("sequence", null);
											LoadOrUnloadSeq(seqName, assetManager, loading);
										}
										else
										{
											if (command == "aoe")
											{
												seqName = eventParams.GetString("sequence", null);
												LoadOrUnloadSeq(seqName, assetManager, loading);
											}
											else
											{
												if (command == "aura")
												{
													seqName = eventParams.GetString("sequence", null);
													LoadOrUnloadSeq(seqName, assetManager, loading);
												}
												else
												{
													if (command == "playsequence")
													{
														// Handles both the main sequence and, when it is not
														// blank, the alternative one.
														seqName = eventParams.GetString("sequence", null);
														LoadOrUnloadSeq(seqName, assetManager, loading);
														seqName = eventParams.GetString("altsequence", null);
														if (seqName != "")
														{
															LoadOrUnloadSeq(seqName, assetManager, loading);
														}
													}
													else
													{
														if (command == "timerplaysequence")
														{
															seqName = eventParams.GetString("sequence", null);
															LoadOrUnloadSeq(seqName, assetManager, loading);
														}
														else
														{
															if (command == "playsequenceonhit")
															{
																seqName = eventParams.GetString("targetsequence", null);
																if (seqName != "")
																{
																	LoadOrUnloadSeq(seqName, assetManager, loading);
																}
																seqName = eventParams.GetString("attackersequence", null);
																if (seqName != "")
																{
																	LoadOrUnloadSeq(seqName, assetManager, loading);
																}
															}
															else
															{
																if (command == "spawn")
																{
																	// A spawner name held in a variable, whether flagged
																	// by IsVariable or by a var: prefix, is skipped.
																	if (!eventParams.IsVariable("spawnerName"))
																	{
																		spawnName = eventParams.GetString("spawnerName", null);
																		if (spawnName != null && _root.String.substr(spawnName, 0, 4) != "var:")
																		{
																			LoadOrUnloadSpawner(spawnName, assetManager, loading);
																		}
																	}
																}
																else
																{
																	if (command == "spawnprojectile")
																	{
																		seqName = eventParams.GetString("onSpawnSequence", null);
																		if (seqName != null)
																		{
																			LoadOrUnloadSeq(seqName, assetManager, loading);
																		}
																		seqName = eventParams.GetString("onHitSequence", null);
																		if (seqName != null)
																		{
																			LoadOrUnloadSeq(seqName, assetManager, loading);
																		}
																		seqName = eventParams.GetString("onDeathSequence", null);
																		if (seqName != null)
																		{
																			LoadOrUnloadSeq(seqName, assetManager, loading);
																		}
																		// The values leftHandItem and rightHandItem are
																		// skipped, and any other value is treated as an item
																		// package URL.
																		itemPackageUrl = eventParams.GetString("projectile", null);
																		if (itemPackageUrl != null && itemPackageUrl != "leftHandItem" && itemPackageUrl != "rightHandItem")
																		{
																			LoadOrUnloadItemPackageAsset(itemPackageUrl, assetManager, loading);
																		}
																	}
																	else
																	{
																		if (command == "hitreact")
																		{
																			seqName = eventParams.GetString("overrideSequence", null);
																			if (seqName != null)
																			{
																				LoadOrUnloadSeq(seqName, assetManager, loading);
																			}
																		}
																		else
																		{
																			if (command == "charge")
																			{
																				seqName = eventParams.GetString("targetsequence", null);
																				if (seqName != "")
																				{
																					LoadOrUnloadSeq(seqName, assetManager, loading);
																				}
																				seqName = eventParams.GetString("attackersequence", null);
																				if (seqName != "")
																				{
																					LoadOrUnloadSeq(seqName, assetManager, loading);
																				}
																				seqName = eventParams.GetString("onEndSequence", null);
																				if (seqName != null)
																				{
																					LoadOrUnloadSeq(seqName, assetManager, loading);
																				}
																			}
																			else
																			{
																				if (command == "characterswap")
																				{
																					string heroName = eventParams.GetString("name", null);
																					if (heroName != null)
																					{
																						// The hero load is queued whatever the loading flag
																						// is; this branch has no unload step.
																						game.actor.RxActorLoad.instance.QueueCharacterLoad(heroName);
																					}
																				}
																				else
																				{
																					if (command == "chain")
																					{
																						seqName = eventParams.GetString("sequence", null);
																						if (seqName != null)
																						{
																							LoadOrUnloadSeq(seqName, assetManager, loading);
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Visits only body events (slot 1), so names that appear only in enter or exit events are
		/// never preloaded; a null name, callback or callback function makes the call do nothing.
		/// </summary>
		private static void ProcessSequenceEvents(string name, engine.asset.RxAssetManager assetManager, engine.core.RxCallback callback)
		{
			if (name != null && callback != null && callback.m_function != null)
			{
				_root.Vector<RxSequenceObject> objs = (_root.Vector<RxSequenceObject>)(_root.Vector<RxSequenceObject>)(PlayScript.Dynamic.GetIndex(s_sequences, name));
				if (objs != null)
				{
					_root.Vector<RxSequenceEventParams> @params;
					for (int i = 0;i < objs.length;i++)
					{
						RxSequenceObject obj = objs[i];
						@params = (_root.Vector<RxSequenceEventParams>)obj.GetEventParamsArray(1);
						if (@params != null)
						{
							foreach (var paramsItem in @params)
							{
								RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
								((System.Action<RxSequenceEventParams, engine.asset.RxAssetManager, engine.core.RxCallback>)(object)callback.m_function)(p, assetManager, callback);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A null model clears the animation, which also makes animName null.
		/// </summary>
		public virtual void SetAnimModel(game.graphics.RxModel animModel, string animSuite)
		{
			if (animModel != null)
			{
				m_anim = new game.actor.RxAnimation(animModel, animSuite);
			}
			else
			{
				m_anim = null;
			}
		}
		
		/// <summary>
		/// Creates the map on first use; a second call for the same animation name replaces the
		/// earlier override.
		/// </summary>
		public virtual void SetAnimationOverride(string animationName, string @override)
		{
			if (m_animMap == null)
			{
				m_animMap = _root.Object_fn.Object();
			}
			PlayScript.Dynamic.SetIndex(m_animMap, animationName, @override);
		}
		
		public virtual void ClearAnimationOverrides()
		{
			m_animMap = null;
		}
		
		public virtual void SetTrackedObject(game.graphics.RxModel trackedObject)
		{
			m_trackedObject = trackedObject;
		}
		
		public virtual game.graphics.RxModel GetTrackedObject()
		{
			return m_trackedObject;
		}
		
		/// <summary>
		/// Called once per frame. After pruning pending events it does nothing more once m_sequence
		/// is null. The scaled delta drives the sequence time, blocked waits and the ended timer
		/// alike.
		/// </summary>
		public virtual void Update(double deltaTime)
		{
			int i = 0;
			// Removes pending events that report IsPastDue; the index advances only when nothing
			// was removed, because splice shifts the next entry into slot i.
			while (i < m_pendingSequenceEvents.length)
			{
				RxPendingSequenceEvent pendingEvent = (RxPendingSequenceEvent)m_pendingSequenceEvents[i];
				if (pendingEvent.IsPastDue())
				{
					m_pendingSequenceEvents.splice(i, 1);
				}
				else
				{
					i++;
				}
			}
			// An ended sequence may be removed here, which sets m_sequence to null and stops the
			// rest of the update.
			if (m_isEnded)
			{
				CheckForRemoval();
			}
			if (m_sequence == null)
			{
				return;
			}
			// Example: with scales 1 and 1.25, a frame delta of 0.1 becomes 0.125 for everything
			// below.
			deltaTime *= m_timeScaleSize * m_timeScaleAbility;
			if (m_isEnded)
			{
				m_endedTimer += deltaTime;
			}
			// A block pauses the body. The first pushed event with the blocked name and a spent
			// timer clears the block and is removed from both lists; until then only the other
			// timers count down and m_time does not move.
			if (m_isBodyDone == false && m_blocked != null)
			{
				for (i = 0;i < m_eventNames.length;i++)
				{
					if (m_eventNames[i] == m_blocked && m_eventTimes[i] <= 0)
					{
						m_blocked = null;
						m_eventNames.splice(i, 1);
						m_eventTimes.splice(i, 1);
						break;
					}
				}
				if (m_blocked != null)
				{
					for (i = 0;i < m_eventTimes.length;i++)
					{
						if (m_eventTimes[i] > 0)
						{
							m_eventTimes[i] = m_eventTimes[i] - deltaTime;
						}
					}
					return;
				}
			}
			m_time += deltaTime;
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			// m_eventIndex is used only when its length equals the body's length; otherwise events
			// run in XML order.
			bool hasModifiedTimeParams = m_eventIndex != null && @params != null && m_eventIndex.length == @params.length;
			if (m_isBodyDone == false)
			{
				if (@params != null)
				{
					// Fires every event whose time has been reached, in order. Example: with
					// events at 0, 0.5 and 1.2 and m_time at 0.6, the first two fire this frame
					// and m_index stops at 2.
					while (m_index < @params.length)
					{
						RxSequenceEventParams p = (RxSequenceEventParams)(!hasModifiedTimeParams ? @params[m_index] : @params[(int)m_eventIndex[m_index]]);
						double time = (double)p.GetNumber("time", (double)0);
						// A NaN time is logged but left as it is; because m_time < NaN is false,
						// such an event fires at once.
						if (_root.isNaN_fn.isNaN(time))
						{
							engine.core.RxLog.Error("sequence event time is not a number", _root.Object_fn.Object(new string[]{"sequenceName"}, new object[]{m_sequence}));
						}
						if (m_time < time)
						{
							break;
						}
						string command = (string)p.GetString("command", null);
						string currentSequence = (string)m_sequence;
						if (PlayScript.Dynamic.hasOwnProperty(m_events, command))
						{
							((System.Action<RxSequence, RxSequenceEventParams, uint>)PlayScript.Dynamic.GetIndex(m_events, command))(this, p, 1);
						}
						// A handler that starts another sequence on this object changes
						// m_sequence, and the rest of the frame then belongs to the new sequence,
						// so the loop stops without touching m_index.
						if (m_sequence != currentSequence)
						{
							return;
						}
						// The index moves past a blocking event before the loop breaks, so that
						// event does not fire again when the block lifts.
						m_index++;
						if (m_blocked != null)
						{
							break;
						}
					}
				}
				// Timers tick only while the body is running and only while they are positive.
				for (i = 0;i < m_eventTimes.length;i++)
				{
					if (m_eventTimes[i] > 0)
					{
						m_eventTimes[i] = m_eventTimes[i] - deltaTime;
					}
				}
			}
			// With no body list, or with all of it fired, the body is done; once m_time also
			// reaches m_endTime, the sequence loops or ends.
			if (@params == null || m_index >= @params.length)
			{
				m_isBodyDone = true;
				if (m_time >= m_endTime)
				{
					// Looping keeps the overshoot: m_time 2.3 with m_endTime 2.0 restarts the body
					// at 0.3. A positive count drops by one per pass, and a negative one never
					// changes.
					if (m_loop != 0)
					{
						m_index = 0;
						m_isBodyDone = false;
						m_time -= m_endTime;
						m_killedVFX.length = 0;
						if (m_loop > 0)
						{
							m_loop--;
						}
					}
					else
					{
						EndSequence();
					}
				}
			}
		}
		
		/// <summary>
		/// Runs the instant handlers of every enter, body and exit event of the named sequence at
		/// once, with event types 0, 1 and 2, without playing the sequence. The owner, target and
		/// ability fields are swapped in for the calls and restored afterwards, but the group
		/// chosen by SetGroup stays in m_group.
		/// </summary>
		public virtual void PlayInstant(string name)
		{
			game.actor.RxActor owner = (game.actor.RxActor)m_owner;
			game.actor.RxActor target = (game.actor.RxActor)m_target;
			string ability = (string)m_ability;
			int abilityIndex = (int)m_abilityIndex;
			m_owner = m_currentTarget.m_owner;
			m_target = m_origin.GetTarget();
			// The origin's executing ability is adopted when this is the actor's animation
			// sequence or when no ability has been set yet.
			if (this == m_currentTarget.GetAnimSequence() || m_ability == null)
			{
				m_ability = m_origin.GetExecutingAbility();
			}
			m_abilityIndex = (int)m_origin.GetExecutingAbilityIndex();
			SetGroup(name);
			for (uint eventType = 0;eventType < 3;eventType++)
			{
				_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(name, m_group, eventType);
				if (@params != null)
				{
					foreach (var paramsItem in @params)
					{
						RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
						string command = (string)p.GetString("command", null);
						if (PlayScript.Dynamic.hasOwnProperty(m_instantEvents, command))
						{
							((System.Action<RxSequence, RxSequenceEventParams, uint>)PlayScript.Dynamic.GetIndex(m_instantEvents, command))(this, p, eventType);
						}
					}
				}
			}
			m_owner = owner;
			m_target = target;
			m_ability = ability;
			m_abilityIndex = (int)abilityIndex;
		}
		
		/// <summary>
		/// Only the first call after a play has any effect, until PlayInternal clears m_isEnded.
		/// </summary>
		public virtual void EndSequence()
		{
			if (m_isEnded)
			{
				return;
			}
			m_isEnded = true;
			m_endedTimer = 0;
			if (m_hitOnExit)
			{
				CommitAttacks();
			}
			// From here m_index counts the exit events that have a handler.
			m_index = 0;
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 2);
			if (@params != null)
			{
				foreach (var paramsItem in @params)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
					string command = (string)p.GetString("command", null);
					if (PlayScript.Dynamic.hasOwnProperty(m_events, command))
					{
						bool exec = (bool)true;
						// A kill event in the exit list is skipped when the name it kills is
						// already in m_killedVFX.
						if ((p.GetString("killvfx", null) != null && m_killedVFX.indexOf(p.GetString("killvfx", null)) != -1) || (p.GetString("killhitfx", null) != null && m_killedVFX.indexOf(p.GetString("killhitfx", null)) != -1) || (p.GetString("ownerkillvfx", null) != null && m_killedVFX.indexOf(p.GetString("ownerkillvfx", null)) != -1) || (p.GetString("targetkillvfx", null) != null && m_killedVFX.indexOf(p.GetString("targetkillvfx", null)) != -1))
						{
							exec = false;
						}
						if (exec)
						{
							((System.Action<RxSequence, RxSequenceEventParams, uint>)PlayScript.Dynamic.GetIndex(m_events, command))(this, p, 2);
						}
						m_index++;
					}
				}
			}
			// Rotation is unlocked and removal is tried only after the exit events, because those
			// events still read m_sequence and m_group, and CheckForRemoval can set m_sequence to
			// null.
			m_currentTarget.LockRotation(false);
			CheckForRemoval();
			m_loop = 0;
			m_eventNames.length = 0;
			m_eventTimes.length = 0;
			m_blocked = null;
			m_enableBaseAnims = false;
		}
		
		public virtual void ResetAnim()
		{
			if (m_anim != null)
			{
				m_anim.ResetName();
			}
		}
		
		/// <summary>
		/// Removal needs an ended sequence with no pending events, and then either a finished body
		/// or more than 0.5 of scaled time since the end. Example: a sequence interrupted mid-body
		/// stays attached until Update has added more than 0.5 to m_endedTimer.
		/// </summary>
		public virtual void CheckForRemoval()
		{
			if (m_isEnded && !(m_pendingSequenceEvents.length > 0))
			{
				if (m_isBodyDone || m_endedTimer > 0.5f)
				{
					m_sequence = null;
					m_currentTarget.RemoveAbilitySequence(this);
				}
			}
		}
		
		/// <summary>
		/// A negative index gives null. For a local hero playing a chain sequence, the hero's
		/// sequence for the ability replaces the sequence name.
		/// </summary>
		public virtual string GetSequenceEventUniqueID(int index, uint eventType)
		{
			if (index < 0)
			{
				return null;
			}
			string uniqueName = (string)m_sequence;
			if (m_currentTarget is game.actor.RxHeroLocal)
			{
				game.actor.RxHeroLocal localHero = (game.actor.RxHeroLocal)(m_currentTarget as game.actor.RxHeroLocal);
				if (m_isChainSequence)
				{
					uniqueName = (string)localHero.GetAbilitySequence(m_ability);
				}
			}
			// Example: parent ID p1, sequence attack and index 3 give p1_attack-3-0 for enter or
			// body events and p1_attack-exit-3-0 for exit events; without a parent the p1_ prefix
			// is left out.
			string id = (string)(m_parentEventUniqueID == null ? "" : m_parentEventUniqueID + "_");
			id = _root.String.concat(id, new object[]{uniqueName + (eventType != 2 ? "-" : "-exit-") + index + "-" + "0"});
			return id;
		}
		
		/// <summary>
		/// An empty parent ID is stored as null. Replaying the sequence that is already running is
		/// ignored unless force is set; an ended sequence reports no current name, so any name
		/// restarts it.
		/// </summary>
		public virtual void Play(string name, bool suppressSounds = default(bool), bool force = default(bool), string parentEventUniqueID = default(string))
		{
			m_parentEventUniqueID = parentEventUniqueID != null && _root.String.get_length(parentEventUniqueID) > 0 ? parentEventUniqueID : null;
			if (force || currentSequence != name)
			{
				PlayInternal(name, suppressSounds);
			}
		}
		
		public virtual bool IsRunning()
		{
			return m_isEnded == false && m_sequence != null;
		}
		
		public virtual game.actor.RxActor GetOrigin()
		{
			return m_origin;
		}
		
		public virtual game.actor.RxActor GetCurrentTarget()
		{
			return m_currentTarget;
		}
		
		public virtual game.actor.RxActor GetTarget()
		{
			return m_target;
		}
		
		public virtual game.actor.RxActor GetOwner()
		{
			return m_owner;
		}
		
		public virtual game.actor.RxActor GetSource()
		{
			return m_source;
		}

		public virtual double GetTime()
		{
			return m_time;
		}
		
		public virtual string GetAbility()
		{
			return m_ability;
		}
		
		public virtual string GetParentEventUniqueID()
		{
			return m_parentEventUniqueID;
		}
		
		public virtual void SetCurrentTime(double timeElapsed)
		{
			m_time = timeElapsed;
		}
		
		public virtual void SetAbility(string ability)
		{
			m_ability = ability;
		}
		
		public virtual game.actor.RxAnimation GetAnim()
		{
			return m_anim;
		}
		
		public virtual void SetTimeScaleSize(double timeScale)
		{
			m_timeScaleSize = timeScale;
		}
		
		public virtual double GetTimeScaleSize()
		{
			return m_timeScaleSize;
		}
		
		public virtual double GetTimeScaleAbility()
		{
			return m_timeScaleAbility;
		}

		/// <summary>
		/// Adds a named timer to the parallel lists that Update counts down and checks against
		/// m_blocked.
		/// </summary>
		public virtual void PushEvent(string eventName, double time)
		{
			m_eventNames.push(eventName);
			m_eventTimes.push(time);
		}
		
		public virtual bool BaseAnimsEnabled()
		{
			return m_enableBaseAnims;
		}
		
		public virtual int GetIndex()
		{
			return m_index;
		}
		
		public virtual void AddPendingSequenceEvent(RxPendingSequenceEvent pendingEvent)
		{
			m_pendingSequenceEvents.push(pendingEvent);
		}
		
		/// <summary>
		/// Matches by reference and removes only the first match, then runs CheckForRemoval so that
		/// an ended sequence waiting on this event can detach at once.
		/// </summary>
		public virtual bool RemovePendingSequenceEvent(RxPendingSequenceEvent pendingEvent)
		{
			int index = (int)0;
			bool found = (bool)false;
			for (;index < m_pendingSequenceEvents.length;index++)
			{
				RxPendingSequenceEvent evt = (RxPendingSequenceEvent)m_pendingSequenceEvents[index];
				if (evt == pendingEvent)
				{
					found = (bool)true;
					break;
				}
			}
			if (found)
			{
				m_pendingSequenceEvents.splice(index, 1);
				CheckForRemoval();
			}
			return found;
		}
		
		/// <summary>
		/// Returns the first pending event that matches all three keys, or null when none does.
		/// </summary>
		public virtual RxPendingSequenceEvent GetPendingSequenceEvent(int originActorId, uint abilityId, string eventUniqueId)
		{
			foreach (var m_pendingSequenceEventsItem in m_pendingSequenceEvents)
			{
				RxPendingSequenceEvent evt = (RxPendingSequenceEvent)m_pendingSequenceEventsItem;
				if (evt.m_originActorId == originActorId && evt.m_abilityId == abilityId && evt.m_uniqueId == eventUniqueId)
				{
					return evt;
				}
			}
			return null;
		}
		
		public virtual _root.Vector<RxPendingSequenceEvent> GetPendingSequenceEvents()
		{
			return m_pendingSequenceEvents;
		}
		
		/// <summary>
		/// Either an anim or a setlength event in the chosen body variant counts.
		/// </summary>
		public virtual bool HasAnimation()
		{
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			if (@params == null)
			{
				return false;
			}
			foreach (var paramsItem in @params)
			{
				RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
				if (p.GetString("command", null) == "anim" || p.GetString("command", null) == "setlength")
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Looks only at the first charge event in XML order and is true once its time has been
		/// reached; a NaN time is logged and gives false.
		/// </summary>
		public virtual bool HasChargeRun()
		{
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			if (@params != null)
			{
				foreach (var paramsItem in @params)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
					if (p.GetString("command", null) == "charge")
					{
						double time = (double)p.GetNumber("time", (double)0);
						if (_root.isNaN_fn.isNaN(time))
						{
							engine.core.RxLog.Error("sequence event time is not a number", _root.Object_fn.Object(new string[]{"sequenceName"}, new object[]{m_sequence}));
						}
						return time <= m_time;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the position in the XML order of the body list, not in m_eventIndex order, or -1
		/// when there is no charge event.
		/// </summary>
		public virtual int GetChargeIndex()
		{
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			if (@params != null)
			{
				for (int i = 0;i < @params.length;i++)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)@params[i];
					if (p.GetString("command", null) == "charge")
					{
						return i;
					}
				}
			}
			return -1;
		}
		
		public virtual RxSequenceEventParams GetChargeEventParams()
		{
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			if (@params != null)
			{
				foreach (var paramsItem in @params)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
					if (p.GetString("command", null) == "charge")
					{
						return p;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Every event in all three lists is processed even after a failure, and a single error is
		/// logged for the whole sequence.
		/// </summary>
		public virtual void LookupAbilitySequenceParameters()
		{
			bool success = (bool)true;
			for (uint eventType = 0;eventType < 3;eventType++)
			{
				_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, eventType);
				if (@params != null)
				{
					foreach (var paramsItem in @params)
					{
						RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
						if (p.LookupAbilitySequenceParameters(m_ability, m_origin) == false)
						{
							success = (bool)false;
						}
					}
				}
			}
			if (success == false)
			{
				engine.core.RxLog.Error("failed to look up ability sequence parameters", _root.Object_fn.Object(new string[]{"sequence", "ability", "originSpawnerName"}, new object[]{m_sequence, m_ability, m_origin.m_spawnerName}));
			}
		}
		
		public virtual double GetEndTime()
		{
			return m_endTime;
		}
		
		public virtual void SetEndTime(double endTime)
		{
			m_endTime = endTime;
		}
		
		/// <summary>
		/// The value is stored per instance and takes precedence over the static default for the
		/// same condition.
		/// </summary>
		public virtual void SetInterruptibleBy(string condition, bool interruptible)
		{
			PlayScript.Dynamic.SetIndex(m_interruptibleBy, condition, interruptible);
		}
		
		/// <summary>
		/// The instance setting takes precedence over the default, and an unknown condition never
		/// interrupts. Example: specialHitReact ends the sequence unless SetInterruptibleBy has set
		/// it to false.
		/// </summary>
		public virtual void ConsiderInterrupt(string condition)
		{
			bool canInterrupt = (bool)false;
			if (PlayScript.Dynamic.hasOwnProperty(s_defaultInterruptibleBy, condition))
			{
				canInterrupt = (bool)(PlayScript.Dynamic.GetIndex(s_defaultInterruptibleBy, condition));
			}
			if (PlayScript.Dynamic.hasOwnProperty(m_interruptibleBy, condition))
			{
				canInterrupt = (bool)(PlayScript.Dynamic.GetIndex(m_interruptibleBy, condition));
			}
			if (canInterrupt)
			{
				EndSequence();
			}
		}
		
		public virtual void SetChainSequence(bool isChain)
		{
			m_isChainSequence = isChain;
		}
		
		/// <summary>
		/// Turns off queued attacks on the origin and, when present, on the origin's owner.
		/// </summary>
		internal virtual void CommitAttacks()
		{
			m_origin.EnableQueueAttacks(false);
			if (m_origin.m_owner != null)
			{
				m_origin.m_owner.EnableQueueAttacks(false);
			}
		}
		
		/// <summary>
		/// Every handler goes into m_events; the instant flag also adds it to m_instantEvents.
		/// </summary>
		private void AddFunc(string name, System.Delegate func, bool instant)
		{
			PlayScript.Dynamic.SetIndex(m_events, name, func);
			if (instant)
			{
				PlayScript.Dynamic.SetIndex(m_instantEvents, name, func);
			}
		}
		
		/// <summary>
		/// Leaves m_group unchanged when the name has no variants.
		/// </summary>
		private void SetGroup(string name)
		{
			_root.Vector<RxSequenceObject> objs = (_root.Vector<RxSequenceObject>)(_root.Vector<RxSequenceObject>)(PlayScript.Dynamic.GetIndex(s_sequences, name));
			if (objs != null && objs.length > 0)
			{
				RxSequenceObject obj = (RxSequenceObject)objs[0];
				// Without a current group, or when the first variant has no chain, several
				// variants lead to a random pick and a single variant clears the group.
				if (m_group == null || obj.GetChain() == null)
				{
					if (objs.length > 1)
					{
						int index = (int)engine.math.RxRandomNumber.GetRandomIntegerInRange(0, PlayScript.DynamicRuntime.PSConverter.ToInt((double)(objs.length - 1)));
						obj = (RxSequenceObject)objs[index];
						m_group = (string)obj.GetGroup();
					}
					else
					{
						m_group = null;
					}
				}
				else
				{
					// With a group set and a chained first variant, the current group carries
					// over, so lookups pick the variant whose group, taken from its chain
					// attribute by Parse, equals it.
					string chain = (string)m_group;
					for (int i = 0;i < objs.length;i++)
					{
						obj = (RxSequenceObject)objs[i];
						if (obj.GetChain() == m_group)
						{
							m_group = (string)chain;
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Ends any running sequence first, so its exit events run before the new sequence's state
		/// is set.
		/// </summary>
		private void PlayInternal(string name, bool suppressSounds)
		{
			if (m_sequence != null)
			{
				EndSequence();
			}
			m_sequence = (string)name;
			SetGroup(m_sequence);
			// A null name marks the sequence ended and its body done, so the closing Update(0)
			// removes it from the current target at once when no pending events remain.
			m_isEnded = (bool)(m_sequence == null);
			m_isBodyDone = (bool)(m_sequence == null);
			m_endedTimer = 0;
			// The repeat count comes from the chosen variant, so the group must be set first.
			m_loop = (int)GetLooping(m_sequence, m_group);
			m_index = 0;
			m_time = 0;
			m_checkForChain = false;
			m_suppressSounds = (bool)suppressSounds;
			m_owner = m_origin.m_owner;
			m_target = m_origin.GetTarget();
			// The target node is filled only while it is still negative, so the first captured
			// node is kept across replays.
			if (0 > m_targetNode && m_target != null && m_target.m_pathMover != null)
			{
				m_targetNode = m_target.m_pathMover.GetClosestNode();
				m_targetPos = m_target.GetPos();
			}
			if (this == m_currentTarget.GetAnimSequence() || m_ability == null)
			{
				m_ability = m_origin.GetExecutingAbility();
			}
			m_abilityIndex = (int)m_origin.GetExecutingAbilityIndex();
			m_enableBaseAnims = (bool)false;
			m_endTime = 0;
			m_timeScaleAbility = 1;
			// Only the origin's basic ability gets faster, and only when this sequence is that
			// ability's sequence or a chain. The scale rises by GetStat(27) above the map's
			// hasteModifier floor, capped by hasteCap when that is positive and scaled by
			// hastePercentage when that is above 0.0001. Example: floor 0.1, stat 0.5 and cap 0.3
			// give 0.4, capped to 0.3, and a scale of 1.3.
			game.actor.RxActorState os = (game.actor.RxActorState)(m_origin is game.actor.RxActorState ? m_origin : null);
			if (os != null)
			{
				string basicAbility = (string)os.GetBasicAbility();
				if (basicAbility != null && m_ability != null && basicAbility == m_ability)
				{
					string sequence = (string)(os.GetAbilitySequence(m_ability) == null ? os.GetAttackSequence(m_ability, m_abilityIndex) : os.GetAbilitySequence(m_ability));
					if (sequence != null && m_sequence != null)
					{
						if (sequence == m_sequence || m_isChainSequence)
						{
							double minHaste = (double)game.asset.RxGlobalAssets.s_levelsCSV.GetMappedNumber("hasteModifier", game.RxMaster.GetMapName(), (double)0);
							// The floor drops to the stat itself when the stat is smaller, so the
							// difference is never negative.
							if (minHaste > m_origin.GetStat(27))
							{
								minHaste = (double)m_origin.GetStat(27);
							}
							double hasteCap = (double)game.asset.RxGlobalAssets.s_levelsCSV.GetMappedNumber("hasteCap", game.RxMaster.GetMapName(), (double)0);
							double hasteHaste = (double)(m_origin.GetStat(27) - minHaste);
							if (hasteCap > 0 && hasteHaste > hasteCap)
							{
								hasteHaste = (double)hasteCap;
							}
							double overrideHastePercentage = (double)game.asset.RxGlobalAssets.s_levelsCSV.GetMappedNumber("hastePercentage", game.RxMaster.GetMapName(), (double)0);
							if (overrideHastePercentage > 0.0001)
							{
								hasteHaste *= overrideHastePercentage;
							}
							m_timeScaleAbility += (double)hasteHaste;
							double hasteMod = (double)(m_origin.GetStat(27) - minHaste);
							if (hasteCap > 0 && hasteMod > hasteCap)
							{
								hasteMod = (double)hasteCap;
							}
							if (overrideHastePercentage > 0.0001)
							{
								hasteMod *= overrideHastePercentage;
							}
							double scaleMod = (double)(1.0f + hasteMod);
							// The same value is computed a second time; if the two results differ
							// by more than 0.0001, the event is logged through RxLog.Cheat and the
							// scale falls back to 1.
							if (engine.core.RxUtilities.IsEqual(m_timeScaleAbility, scaleMod, 0.0001) == false)
							{
								engine.core.RxLog.Cheat("hasteMod", null);
								m_timeScaleAbility = 1;
							}
						}
					}
				}
			}
			// Parameters are resolved before any event runs. Then the enter events fire with type
			// 0, the body order is fixed, and Update(0) fires the events due at time 0 within the
			// same call.
			LookupAbilitySequenceParameters();
			_root.Vector<RxSequenceEventParams> @params = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 0);
			if (@params != null)
			{
				foreach (var paramsItem in @params)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsItem;
					string command = (string)p.GetString("command", null);
					if (PlayScript.Dynamic.hasOwnProperty(m_events, command))
					{
						((System.Action<RxSequence, RxSequenceEventParams, uint>)PlayScript.Dynamic.GetIndex(m_events, command))(this, p, 0);
					}
				}
			}
			SortTimeEvents();
			Update(0);
		}
		
		/// <summary>
		/// Rewrites synced event times first, then builds m_eventIndex only when the body list is
		/// not already in time order.
		/// </summary>
		private void SortTimeEvents()
		{
			bool isDone = (bool)true;
			double lastTime = (double)0;
			_root.Vector<RxSequenceEventParams> paramsArray = (_root.Vector<RxSequenceEventParams>)(_root.Vector<RxSequenceEventParams>)GetEventParamsArray(m_sequence, m_group, 1);
			if (paramsArray != null)
			{
				// An event that carries a duplicateGroupId becomes the anchor for that ID; when
				// the ID repeats, the later event wins.
				object anchorObject = _root.Object_fn.Object();
				foreach (var paramsArrayItem in paramsArray)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsArrayItem;
					string duplicateGroupId = (string)p.GetString("duplicateGroupId", null);
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(duplicateGroupId) && duplicateGroupId != string.Empty)
					{
						PlayScript.Dynamic.SetIndex(anchorObject, duplicateGroupId, p);
					}
				}
				foreach (var paramsArrayItem in paramsArray)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsArrayItem;
					// An event that names an anchor through syncEventId gets the anchor's time
					// plus its duration, for example 0.5 + 1.2 = 1.7. The params written here are
					// the same objects held in s_sequences.
					string eventId = (string)p.GetString("syncEventId", null);
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(eventId) && eventId != string.Empty && PlayScript.Dynamic.hasOwnProperty(anchorObject, eventId))
					{
						RxSequenceEventParams anchorSequenceEventParams = (RxSequenceEventParams)(PlayScript.Dynamic.GetIndex(anchorObject, eventId));
						if (anchorSequenceEventParams != null)
						{
							double anchorDuration = (double)(anchorSequenceEventParams.GetNumber("time", (double)0) + anchorSequenceEventParams.GetNumber("duration", (double)0));
							p.OverwriteParam("time", _root.Number.toString(anchorDuration));
						}
					}
				}
				foreach (var paramsArrayItem in paramsArray)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsArrayItem;
					double currentTime = (double)p.GetNumber("time", (double)0);
					if (_root.isNaN_fn.isNaN(currentTime))
					{
						engine.core.RxLog.Error("sequence event time is not a number", _root.Object_fn.Object(new string[]{"sequenceName"}, new object[]{m_sequence}));
					}
					// The first decrease in time is enough to require a sort. An already ordered
					// array clears m_eventIndex.
					if (currentTime < lastTime)
					{
						isDone = (bool)false;
						break;
					}
					lastTime = (double)currentTime;
				}
			}
			if (isDone && m_eventIndex != null)
			{
				m_eventIndex.length = 0;
			}
			// Example: times 0, 1.0 and 0.5 give m_eventIndex 0, 2, 1, so Update fires the third
			// event second.
			if (isDone == false)
			{
				int paramsSize = (int)paramsArray.length;
				_root.Array sortArray = new _root.Array();
				for (int i = 0;i < paramsSize;i++)
				{
					RxSequenceEventParams p = (RxSequenceEventParams)paramsArray[i];
					sortArray.push(_root.Object_fn.Object(new string[]{"index", "time"}, new object[]{i, (double)p.GetNumber("time", (double)0)}));
				}
				sortArray.sortOn("time", null);
				if (m_eventIndex == null)
				{
					m_eventIndex = new _root.Vector<int>(0, false);
				}
				m_eventIndex.length = sortArray.length;
				for (int i = 0;i < paramsSize;i++)
				{
					m_eventIndex[i] = (int)PlayScript.DynamicRuntime.PSConverter.ToInt(PlayScript.Dynamic.GetIndex(sortArray[i], "index"));
				}
			}
		}
	}
}
