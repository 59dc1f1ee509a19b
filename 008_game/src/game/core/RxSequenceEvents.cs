/*
 * Static handlers, each taking a sequence, its event parameters and an event type, read named
 * values from the parameters and apply them to whatever the sequence reaches: its origin, target
 * and current target actors, the animation player, sounds, VFX, the camera, UI dialogs and queued
 * sequences. Most handlers first call ShouldSimulate, so they act only while the sequence is
 * running or when the event type is 2. A second group builds an RxPendingSequenceEvent keyed by
 * ability row, origin actor id, timestamp and a unique id from the sequence index and event type.
 * It asks the current target for a matching queued sequence, plays it if one exists, and otherwise
 * stores the pending event on the sequence. Handlers also share state on the sequence: VFX spawns
 * remove names from m_killedVFX and kills add them, animation and length events move m_endTime,
 * and EventPreHit resets the origin's m_attackEntities list that the hit handlers later walk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PlayScript;
using _root;
using flash.display;
using flash.events;
using flash.geom;
using flash.media;
using flash.net;
using flash.system;
using engine.core;
using engine.math;
using engine.sound;
using game.actor;
using game.asset;
using game.core;
using game.events;
using game.graphics;
using game.graphics.vfx;
using game.localization;
using game.network;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
namespace game.core
{
	/// <summary>
	/// Holds only static members; the constructor creates no state, so every handler works purely
	/// through the sequence and parameters it is given.
	/// </summary>
	public class RxSequenceEvents : _root.Object
	{
		public RxSequenceEvents():base(){}
		/// <summary>
		/// Used both to look up the currently shown notification and to name the new one, so each
		/// notification first hides the previous one registered under this name.
		/// </summary>
		private const string TOOLTIP_NAME= "sequenceNotificationEventTooltip";
		
		private const double TOOLTIP_DEFAULT_DURATION= 5;
		/// <summary>
		/// Plays, restarts or stops an animation on the sequence's animation player and may
		/// lengthen the sequence so it lasts at least as long as the clip.
		/// </summary>
		public static void EventAnim(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			// With checkChestCriteria set to 1, the event is dropped only when the origin's target
			// is a hero that is not the local hero; a missing origin, a missing target or a
			// non-hero target lets it through.
			bool checkChestCriteria=eventParams.GetInt("checkChestCriteria",0) == 1;
			if(checkChestCriteria&&sequence.GetOrigin() != null&&sequence.GetOrigin().GetTarget() != null&&sequence.GetOrigin().GetTarget() is RxHero)
			{
				RxHero hero=sequence.GetOrigin().GetTarget() as RxHero;
				if(!hero.IsLocalHero()) {
					return;
				}
			}
			// The name passes through the sequence's anim map and then the origin's overrides;
			// "stop" is returned unchanged so it can be matched below.
			string animName=GetAnimNameFromSequence(eventParams,sequence);
			// A sequence without an origin plays with a null stance.
			string animStance=sequence.m_origin == null?null:sequence.m_origin.GetStanceName();
			double blend=eventParams.GetNumber("blend",0);
			// The base speed is the product of the size and ability scales, e.g. 1.0 × 1.2 = 1.2;
			// with scaleByMoveSpeed it is multiplied by 1 plus the origin's stat 32, so a stat of
			// 0.25 gives 1.2 × 1.25 = 1.5.
			double timeScale=sequence.m_timeScaleSize * sequence.m_timeScaleAbility;
			bool scaleByMoveSpeed=eventParams.GetInt("scaleByMoveSpeed",0) == 1;
			if(scaleByMoveSpeed)
			{
				timeScale *= (1 + sequence.m_origin.GetStat(32));
			}
			;
			// When the current target is an actor state, the play parameters are written into its
			// last-anim record before anything plays; this happens even if m_anim is null and
			// nothing is played.
			var animData=sequence.GetCurrentTarget() as RxActorState;
			if(animData != null)
			{
				RxAnimData lastAnim=animData.GetLastAnim();
				lastAnim.m_name = animName;
				lastAnim.m_timeScale = timeScale;
				lastAnim.m_blend = blend;
				lastAnim.m_sequence = sequence;
				lastAnim.m_scaleByMoveSpeed = scaleByMoveSpeed;
			}
			;
			if(sequence.m_anim != null)
			{
				// Stopping leaves m_endTime untouched.
				if(animName == "stop")
				{
					sequence.m_anim.Stop();
				}
				else {
					double animLength=0;
					// noRestart equal to 1 uses Play, any other value uses ForcePlay; either way
					// the returned clip length is added to the current sequence time to get the
					// clip's end time.
					if(eventParams.GetInt("noRestart",0) == 1)
					{
						animLength=sequence.m_time + sequence.m_anim.Play(animName,animStance,blend,timeScale);
					}
					else {
						animLength=sequence.m_time + sequence.m_anim.ForcePlay(animName,animStance,blend,timeScale);
					}
					;
					// m_endTime only grows here: with m_time 2 and a 3-second clip the end becomes
					// 5, but an existing end of 6 stays 6.
					if(animLength > sequence.m_endTime)
					{
						sequence.m_endTime=animLength;
					}
				}
			}
		}
		/// <summary>
		/// Sets or clears animation overrides on a collected list of sequences, either on the
		/// sequences themselves or on their origin actors when the override is persistent.
		/// </summary>
		public static void EventOverride(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxSequence overrideSequence=null;
			Vector<RxSequence> overrideSequences=new Vector<RxSequence>();
			// A non-empty entityId collects the animation sequence and every ability sequence of
			// each entity with that id, each entity being cast to RxActor; an id with no entities
			// leaves the list empty and nothing changes.
			string entityIdOverride=eventParams.GetString("entityId",null);
			if(!string.IsNullOrEmpty(entityIdOverride))
			{
				Vector<RxEntity> targetEntities=RxEntity.GetEntitiesById(entityIdOverride);
				if(targetEntities != null)
				{
					{Vector<RxEntity>.VectorEnumeratorStruct entityIter=Vector<RxEntity>.GetValueEnumerator(targetEntities);
					while(entityIter.MoveNext()){RxActor actor=(RxActor)entityIter.Current;overrideSequences.push(actor.GetAnimSequence());
						using (flash.utils.Dictionary<object,object>.ValueCollection.Enumerator abilityIter=(flash.utils.Dictionary<object,object>.ValueCollection.Enumerator)flash.utils.Dictionary.GetValueEnumerator(actor.GetAbilitySequences()))
						{while(abilityIter.MoveNext()){overrideSequence=(RxSequence)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(abilityIter.Current);overrideSequences.push(overrideSequence);}}
					}}
					;
				}
			}
			else {
				// Without an entityId, the current target's animation sequence and all of its
				// ability sequences are used.
				overrideSequences.push(sequence.m_currentTarget.GetAnimSequence());
				using (flash.utils.Dictionary<object,object>.ValueCollection.Enumerator abilityIter=(flash.utils.Dictionary<object,object>.ValueCollection.Enumerator)flash.utils.Dictionary.GetValueEnumerator(sequence.m_currentTarget.GetAbilitySequences()))
				{while(abilityIter.MoveNext()){overrideSequence=(RxSequence)PlayScript.DynamicRuntime.PSConverter.UntypedToObject(abilityIter.Current);overrideSequences.push(overrideSequence);}}
			}
			;
			// persistent chooses the target of the change: true goes to the owning actor via
			// m_origin, false to the individual sequence.
			bool persistentOverride=eventParams.GetBoolean("persistent",false);
			bool clear=eventParams.GetBoolean("clear",false);
			string animName=eventParams.GetString("override",null);
			string overrideName=eventParams.GetString("to",null);
			{Vector<RxSequence>.VectorEnumeratorStruct sequenceIter=Vector<RxSequence>.GetValueEnumerator(overrideSequences);
			// clear takes priority, so when it is set the override and to values are ignored.
			while(sequenceIter.MoveNext()){RxSequence seq=sequenceIter.Current;if(clear)
				{
					if(persistentOverride)
					{
						seq.m_origin.ClearAnimationOverrides();
					}
					else {
						seq.ClearAnimationOverrides();
					}
				}
				else if(persistentOverride)
				{
					seq.m_origin.SetAnimationOverride(animName,overrideName);
				}
				else {
					seq.SetAnimationOverride(animName,overrideName);
				}
			}}
		}
		/// <summary>
		/// Plays a sound from the character's sound suite, either for the origin or for the
		/// origin's target, and tracks the channel under an optional tag.
		/// </summary>
		public static void EventSound(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			// Suppression is tested before ShouldSimulate, so a suppressed sequence never plays
			// sounds, even for event type 2.
			if(sequence.m_suppressSounds)
			{
				return;
			}
			;
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxActor soundActor=null;
			string sound_fn=null;
			string command=eventParams.GetString("command",null);
			string part=eventParams.GetString("part",null);
			// The command "sound" plays the sound value on the origin; any other command plays the
			// othersound value on the origin's current target.
			if(command == "sound")
			{
				sound_fn=eventParams.GetString("sound",null);
				soundActor=sequence.m_origin;
			}
			else {
				sound_fn=eventParams.GetString("othersound",null);
				soundActor=sequence.m_origin.GetTarget();
			}
			;
			// A non-empty sound override registered on the origin for the given part replaces the
			// sound name, even when the sound plays on the target.
			if(part != null&&part != string.Empty&&sequence.m_origin != null)
			{
				string overrideSound=sequence.m_origin.GetSoundOverride(part);
				if(overrideSound != null&&overrideSound != string.Empty)
				{
					sound_fn=overrideSound;
				}
			}
			;
			// Actors that are uninitialized, whose character is "item" or whose character is
			// invalid play nothing.
			if(soundActor != null&&soundActor.IsInitialized()&&soundActor.GetCharacter() != "item"&&soundActor.IsCharacterValid())
			{
				// A character missing from the character table is only logged; the suite lookup
				// and playback still go ahead.
				if(!RxGlobalAssets.s_characterCSV.RowExists(soundActor.GetCharacter()))
				{
					RxLog.Error("character not found in sound event",Object_fn.Object(new string[]{ "spawner","character","sequence","command","sound" },new object[]{ soundActor.m_spawnerName,soundActor.GetCharacter(),sequence.m_sequence,command,sound_fn }));
				}
				string soundSuite=RxGlobalAssets.s_characterCSV.GetMappedString("soundSuite",soundActor.GetCharacter());
				// Without a path mover the position stays null and is passed to the sound table as
				// such.
				RxVector4 soundPos=null;
				if(soundActor != null&&soundActor.m_pathMover != null)
				{
					soundPos=soundActor.m_pathMover.GetPos();
				}
				;
				string tag=eventParams.GetString("tag",null);
				// The tag is captured by both callbacks: the start callback registers the channel
				// on the actor under the tag and the end callback removes it, so only tagged
				// sounds can later be stopped by EventKillSound.
				RxSoundTable.Play(soundSuite,sound_fn,0,soundPos,(RxSoundChannel channel) => {
						if(tag != null)
						{
							soundActor.AddPlayingSound(tag,channel);
						}
				}
				,(RxSoundChannel channel) => {
						if(tag != null)
						{
							soundActor.RemovePlayingSound(tag,channel);
						}
				}
				);
			}
		}
		/// <summary>
		/// Mirrors EventSound: "killsound" stops the origin's sounds with the killtag value, and
		/// any other command stops the origin target's sounds with killothertag.
		/// </summary>
		public static void EventKillSound(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxActor soundActor=null;
			string killTag_fn=null;
			string command=eventParams.GetString("command",null);
			if(command == "killsound")
			{
				killTag_fn=eventParams.GetString("killtag",null);
				soundActor=sequence.m_origin;
			}
			else {
				killTag_fn=eventParams.GetString("killothertag",null);
				soundActor=sequence.m_origin.GetTarget();
			}
			;
			if(soundActor != null&&soundActor.IsInitialized())
			{
				soundActor.StopPlayingSounds(killTag_fn);
			}
		}
		/// <summary>
		/// Records a part-to-VFX override on the origin; in this class it is read and consumed by
		/// EventKillVFX and copied onto projectiles for the "projectile" part.
		/// </summary>
		public static void EventOverridePartVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string part_fn=null;
			string vfx_fn=null;
			if(sequence.m_origin != null)
			{
				part_fn=eventParams.GetString("part",null);
				vfx_fn=eventParams.GetString("vfx",null);
				sequence.m_origin.AddPartVFXOverride(part_fn,vfx_fn);
			}
		}
		/// <summary>
		/// Removes the same part and VFX pairing that EventOverridePartVFX added; it does nothing
		/// when the sequence has no origin.
		/// </summary>
		public static void EventClearOverridePartVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string part_fn=null;
			string vfx_fn=null;
			if(sequence.m_origin != null)
			{
				part_fn=eventParams.GetString("part",null);
				vfx_fn=eventParams.GetString("vfx",null);
				sequence.m_origin.RemovePartVFXOverride(part_fn,vfx_fn);
			}
		}
		/// <summary>
		/// Records a part-to-sound override on the origin, which EventSound substitutes for the
		/// sound name and EventSpawnProjectile copies for the "projectile" part.
		/// </summary>
		public static void EventOverrideSound(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string part_fn=null;
			string sound_fn=null;
			if(sequence.m_origin != null)
			{
				part_fn=eventParams.GetString("part",null);
				sound_fn=eventParams.GetString("sound",null);
				sequence.m_origin.AddSoundOverride(part_fn,sound_fn);
			}
		}
		/// <summary>
		/// Removes a part and sound pairing from the origin; it does nothing without an origin.
		/// </summary>
		public static void EventClearOverrideSound(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string part_fn=null;
			string sound_fn=null;
			if(sequence.m_origin != null)
			{
				part_fn=eventParams.GetString("part",null);
				sound_fn=eventParams.GetString("sound",null);
				sequence.m_origin.RemoveSoundOverride(part_fn,sound_fn);
			}
		}
		/// <summary>
		/// Builds VFX data from the sequence and parameters and hands it to the actor the data
		/// resolves to.
		/// </summary>
		public static void EventVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxVFXData vfxData=new RxVFXData(sequence,eventParams);
			vfxData.GetActor().AddVFXData(vfxData);
			// Respawning an effect removes only the first matching name from m_killedVFX, e.g.
			// ["a","b","a"] becomes ["b","a"] when "a" spawns.
			int removalIndex=sequence.m_killedVFX.indexOf(vfxData.GetName());
			if(removalIndex != -1)
			{
				sequence.m_killedVFX.splice(removalIndex,1u);
			}
		}
		/// <summary>
		/// Kills a named sequence VFX on the current target and records the name in m_killedVFX.
		/// </summary>
		public static void EventKillVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string command=eventParams.GetString("command",null);
			string part=eventParams.GetString("part",null);
			// This uses the same local-hero test as EventAnim: only a non-local hero target drops
			// the event.
			bool checkChestCriteria=eventParams.GetInt("checkChestCriteria",0) == 1;
			if(checkChestCriteria&&sequence.GetOrigin() != null&&sequence.GetOrigin().GetTarget() != null&&sequence.GetOrigin().GetTarget() is RxHero)
			{
				RxHero hero=sequence.GetOrigin().GetTarget() as RxHero;
				if(!hero.IsLocalHero()) {
					return;
				}
			}
			;
			string vfx=null;
			// The command chooses which parameter holds the effect name; a command outside these
			// three leaves vfx null.
			if(command != null) {
				switch(command)
				{
					case "killvfx":
					vfx=eventParams.GetString("killvfx",null);
					break;
					case "ownerkillvfx":
					vfx=eventParams.GetString("ownerkillvfx",null);
					break;
					case "targetkillvfx":
					vfx=eventParams.GetString("targetkillvfx",null);
					break;
				}
			};
			// A part override replaces the name only if it exists and RemovePartVFXOverride
			// reports success, so each override is consumed by the kill that uses it.
			if(part != null&&part != string.Empty&&sequence.m_origin != null)
			{
				string overrideVfx=sequence.m_origin.GetPartVFXOverride(part);
				if(overrideVfx != null&&overrideVfx != string.Empty&&sequence.m_origin.RemovePartVFXOverride(part,overrideVfx))
				{
					vfx=overrideVfx;
				}
			}
			;
			// The kill acts on the current target rather than the origin, and the name is pushed
			// every time, so repeated kills add duplicates.
			sequence.m_currentTarget.KillSequenceVFXByName(vfx);
			sequence.m_killedVFX.push(vfx);
		}
		public static void EventKillInfiniteVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
		}
		public static void EventKillInfiniteOverrideSound(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
		}
		public static void EventKillInfiniteOverridePartVFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
		}
		/// <summary>
		/// Hides the origin's model only when the origin's target is the local hero; a non-hero
		/// target or a non-local hero leaves the model visible.
		/// </summary>
		public static void EventHideChest(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.GetOrigin() != null&&sequence.GetOrigin().GetTarget() != null&&sequence.GetOrigin().GetTarget() is RxHero)
			{
				RxHero hero=sequence.GetOrigin().GetTarget() as RxHero;
				if(hero.IsLocalHero())
				{
					var stateOrigin=sequence.m_origin as RxActorState;
					if(stateOrigin != null)
					{
						stateOrigin.setModelVisible(false);
					}
				}
			}
		}
		/// <summary>
		/// Shakes the shared game camera; only an origin that is a non-local hero is skipped, so
		/// non-hero origins always shake it.
		/// </summary>
		public static void EventShake(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin is RxHero)
			{
				RxHero hero=sequence.m_origin as RxHero;
				if(!hero.IsLocalHero()) {
					return;
				}
			}
			;
			// Missing shake or length values default to 0 and are passed through unchanged.
			double shake=eventParams.GetNumber("shake",0);
			double shakeLength=eventParams.GetNumber("length",0);
			RxGameCamera camera=RxGameCamera.instance;
			camera.SetShake(shake,shakeLength);
		}
		/// <summary>
		/// Spawns the hitfx effect on the model of each initialized actor in the origin's attack
		/// list and registers it so EventKillHitFX can remove it.
		/// </summary>
		public static void EventHitFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin == null)
			{
				return;
			}
			;
			// The list is null until EventPreHit creates it, and in that case nothing spawns.
			if(sequence.m_origin.m_attackEntities != null)
			{
				for(int i=0;i < sequence.m_origin.m_attackEntities.length;i++)
				{
					var hitActor=(RxActor)PlayScript.DynamicRuntime.PSConverter.UntypedToObject((object)sequence.m_origin.m_attackEntities[i]);
					if(hitActor == null||!hitActor.IsInitialized())
					{
						continue;
					}
					;
					RxModel model=hitActor.GetModel();
					string hitfxName=eventParams.GetString("hitfx",null);
					var vfx=sequence.m_origin.SpawnVFX(hitfxName,model,null,null,null,0,1,0,-1,0);
					if(vfx != null)
					{
						// An actor without a current sequence keeps the spawned effect
						// unregistered, and m_killedVFX is left unchanged for it.
						var hitSequence=hitActor.GetSequence();
						if(hitSequence == null)
						{
							continue;
						}
						;
						hitSequence.m_origin.AddSpawnedHitFX(hitfxName,vfx);
						// As in EventVFX, one earlier kill record of the same name is cleared once
						// the effect spawns again.
						int removalIndex=sequence.m_killedVFX.indexOf(hitfxName);
						if(removalIndex != -1)
						{
							sequence.m_killedVFX.splice(removalIndex,1u);
						}
					}
				}
			}
		}
		/// <summary>
		/// Kills the named hit effect on every actor in the origin's attack list and pushes the
		/// name once per actor, so three actors add three entries to m_killedVFX.
		/// </summary>
		public static void EventKillHitFX(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin.m_attackEntities != null)
			{
				for(int i=0;i < sequence.m_origin.m_attackEntities.length;i++)
				{
					var hitActor=(RxActor)PlayScript.DynamicRuntime.PSConverter.UntypedToObject((object)sequence.m_origin.m_attackEntities[i]);
					string hitFxName=eventParams.GetString("killhitfx",null);
					hitActor.KillSpawnedHitFX(hitFxName);
					sequence.m_killedVFX.push(hitFxName);
				}
			}
		}
		/// <summary>
		/// Starts an attack window: the origin queues attacks and its attack list is replaced with
		/// a fresh empty array, discarding actors gathered by an earlier hit.
		/// </summary>
		public static void EventPreHit(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_origin.EnableQueueAttacks(true);
			sequence.m_origin.m_attackEntities=null;
			sequence.m_origin.m_attackEntities=new _root.Array();
			if(sequence.m_ability != null)
			{
				// Any attack type other than "projectileattack" sets m_hitOnExit, which EventHit
				// clears again.
				string attackType=RxActor.GetStringFromAbilitiesData("attackType",sequence.m_ability);
				if(attackType != "projectileattack")
				{
					sequence.m_hitOnExit=true;
				}
			}
			else {
				// Without an ability the flag is left alone and the error log names each related
				// actor by spawner, using the text "null" for any that are missing.
				RxLog.Error("null sequence ability",Object_fn.Object(new string[]{ "sequence","abilityIndex","origin","source","owner","target" },new object[]{ sequence.m_sequence,sequence.m_abilityIndex,sequence.m_origin == null?"null":sequence.m_origin.m_spawnerName,sequence.m_source == null?"null":sequence.m_source.m_spawnerName,sequence.m_owner == null?"null":sequence.m_owner.m_spawnerName,sequence.m_target == null?"null":sequence.m_target.m_spawnerName }));
			}
		}
		/// <summary>
		/// Clears m_hitOnExit and the origin's lock target before committing the queued attacks, so
		/// a hit committed here does not also happen through the exit flag.
		/// </summary>
		public static void EventHit(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_hitOnExit=false;
			sequence.m_origin.SetLockTarget(null);
			sequence.CommitAttacks();
		}
		/// <summary>
		/// Only a local hero as current target receives the chain sequence name; the sequence then
		/// sets m_checkForChain.
		/// </summary>
		public static void EventChain(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(!(sequence.m_currentTarget is RxHeroLocal))
			{
				return;
			}
			;
			var target=sequence.m_currentTarget as RxHeroLocal;
			target.SetChainSequence(eventParams.GetString("sequence",null));
			sequence.m_checkForChain=true;
		}
		/// <summary>
		/// Sets the end time relative to now and, unlike EventAnim, can shorten it: with m_time 1.5
		/// and setlength 2 the end becomes 3.5, and a missing value ends the sequence at the
		/// current time.
		/// </summary>
		public static void EventLength(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			double length=eventParams.GetNumber("setlength",0);
			sequence.m_endTime=sequence.m_time + length;
		}
		public static void EventAllowChestInteraction(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
		}
		/// <summary>
		/// Hides the attached item named by hideItem, only when the origin is an actor state.
		/// </summary>
		public static void EventHideItem(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var stateOrigin=sequence.m_origin as RxActorState;
			if(stateOrigin != null)
			{
				stateOrigin.setItemVisible(eventParams.GetString("hideItem",null),false);
			}
		}
		/// <summary>
		/// Shows the attached item named by showItem, only when the origin is an actor state.
		/// </summary>
		public static void EventShowItem(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var stateOrigin=sequence.m_origin as RxActorState;
			if(stateOrigin != null)
			{
				stateOrigin.setItemVisible(eventParams.GetString("showItem",null),true);
			}
		}
		/// <summary>
		/// Hides a model chosen by entityId: "hero" means the local player, another non-empty id
		/// means the first actor with that id, and an empty or unmatched id falls back to the
		/// origin.
		/// </summary>
		public static void EventHideModel(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxActor actorToHide=null;
			string id=eventParams.GetString("entityId",null);
			if(id == "hero")
			{
				actorToHide=RxHeroLocal.FindPlayer();
			}
			else if(id != null&&_root.String.get_length(id) > 0)
			{
				actorToHide=RxActor.GetFirstActorWithEntityId(id);
			}
			;
			if(actorToHide == null)
			{
				actorToHide=sequence.m_origin;
			}
			;
			var origin=actorToHide as RxActorState;
			if(origin != null)
			{
				origin.setModelVisible(false);
			}
		}
		/// <summary>
		/// Unlike EventHideModel there is no entityId lookup here; only the origin's model is
		/// shown.
		/// </summary>
		public static void EventShowModel(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var stateOrigin=sequence.m_origin as RxActorState;
			if(stateOrigin != null)
			{
				stateOrigin.setModelVisible(true);
			}
		}
		/// <summary>
		/// Queues the origin for removal instead of removing it at once.
		/// </summary>
		public static void EventDelete(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_origin.QueueRemove();
		}
		/// <summary>
		/// Flashes a colour on the origin, or on the sequence target for the "targetcolorflash"
		/// command; missing length or channel values default to 0.
		/// </summary>
		public static void EventColorFlash(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var stateOrigin=sequence.m_origin as RxActorState;
			string command=eventParams.GetString("command",null);
			if(command == "targetcolorflash")
			{
				stateOrigin=sequence.m_target as RxActorState;
			}
			;
			if(stateOrigin != null)
			{
				double len=eventParams.GetNumber("len",0);
				double r=eventParams.GetNumber("r",0);
				double g=eventParams.GetNumber("g",0);
				double b=eventParams.GetNumber("b",0);
				double a=eventParams.GetNumber("a",0);
				stateOrigin.SetColorFlash(len,r,g,b,a);
			}
		}
		/// <summary>
		/// Starts the named ability sequence on each actor in the origin's attack list, with the
		/// actor as its own origin and this sequence passed along.
		/// </summary>
		public static void EventPlayOnTarget(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin.m_attackEntities != null)
			{
				for(int i=0;i < sequence.m_origin.m_attackEntities.length;i++)
				{
					string seqName=eventParams.GetString("playontarget",null);
					var hitActor=(RxActor)PlayScript.DynamicRuntime.PSConverter.UntypedToObject((object)sequence.m_origin.m_attackEntities[i]);
					hitActor.PlayAbilitySequence(seqName,hitActor,null,null,null,0,sequence,false);
				}
			}
		}
		/// <summary>
		/// Forwards the event string to the origin's owner; an origin without an owner drops the
		/// event.
		/// </summary>
		public static void EventOwnerEvent(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin.m_owner != null)
			{
				string eventString=eventParams.GetString("event",null);
				sequence.m_origin.m_owner.PushEvent(eventString);
			}
		}
		/// <summary>
		/// Stores the event string on the sequence as m_blocked, which becomes null when the
		/// parameter is absent.
		/// </summary>
		public static void EventBlock(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string eventString=eventParams.GetString("event",null);
			sequence.m_blocked=eventString;
		}
		/// <summary>
		/// Shows a speech bubble over one or more actors, with the text id, placement and duration
		/// taken from the parameters.
		/// </summary>
		public static void EventSay(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			double duration=eventParams.GetNumber("duration",0);
			// A missing, zero or NaN duration becomes 3.
			if(isNaN_fn.isNaN(duration) || duration == 0)
			{
				duration=3;
			}
			;
			var targetActors=new Vector<RxEntity>();
			string entityId=eventParams.GetString("entityId",null);
			// "hero" targets the local player, another non-empty id targets every entity with that
			// id (none found ends the event), and no id targets the origin.
			if(entityId == "hero")
			{
				targetActors.push(RxHeroLocal.FindPlayer());
			}
			else if(entityId != null&&_root.String.get_length(entityId) > 0)
			{
				targetActors=RxEntity.GetEntitiesById(entityId);
				if(targetActors == null) {
					return;
				}
			}
			else {
				targetActors.push(sequence.m_origin);
			}
			;
			string textId=eventParams.GetString("textid",null);
			bool hideOnDeath=eventParams.GetBoolean("hideOnDeath",true);
			bool overrideCurrent=eventParams.GetBoolean("overrideCurrent",true);
			{Vector<RxEntity>.VectorEnumeratorStruct entityIter=Vector<RxEntity>.GetValueEnumerator(targetActors);
			while(entityIter.MoveNext()){RxEntity actor=entityIter.Current;var actorState=actor as RxActor;
				// Entities that are not actors and actors that are not visible are skipped.
				if(actorState == null) {
					continue;
				}
				;
				if(!actorState.isVisible()) {
					continue;
				}
				;
				string overrideTextId=null;
				// A barkTextId spawner value is written back into textId, so later actors in the
				// same loop also use it unless they supply their own.
				if((overrideTextId=actorState.GetSpawnerValue(null,"barkTextId")) != null)
				{
					textId=overrideTextId;
				}
				;
				string text=textId;
				// A null or empty text id produces no bubble for that actor.
				if(text == null||(text != null&&text.Equals(string.Empty)))
				{
					continue;
				}
				;
				RxVector4 textWorldPos=null;
				Point textOffset=null;
				double texturePosX=eventParams.GetNumber("x",0);
				double texturePosZ=eventParams.GetNumber("z",0);
				// A world position is allocated only when x or z is non-zero, so a bubble at x 0
				// and z 0 keeps the default placement; the pooled vector is freed right after the
				// call.
				if(PlayScript.DynamicRuntime.PSConverter.ToBoolean(texturePosX) || PlayScript.DynamicRuntime.PSConverter.ToBoolean(texturePosZ))
				{
					textWorldPos=RxVector4.PoolAlloc();
					textWorldPos.Set(texturePosX,0,texturePosZ,1);
				}
				;
				double textOffsetX=eventParams.GetNumber("offsetX",0);
				double textOffsetY=eventParams.GetNumber("offsetY",0);
				// The screen offset, like the world position, is created only when one of its
				// values is non-zero.
				if(PlayScript.DynamicRuntime.PSConverter.ToBoolean(textOffsetX) || PlayScript.DynamicRuntime.PSConverter.ToBoolean(textOffsetY))
				{
					textOffset=new Point(0,0);
					textOffset.x=textOffsetX;
					textOffset.y=textOffsetY;
				}
				;
				actorState.ShowSpeechBubble(text,null,duration,true,false,textWorldPos,textOffset,hideOnDeath,overrideCurrent);
				RxVector4.PoolFree(textWorldPos);
			}}
		}
		/// <summary>
		/// Starts an interaction with no explicit target, only when the origin is the local hero.
		/// </summary>
		public static void EventInteract(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var hero=sequence.m_origin as RxHeroLocal;
			if(hero != null)
			{
				hero.AttemptInteraction(null);
			}
		}
		/// <summary>
		/// Changes a single actor-state property: "idle" sets the idle sequence and "aggroRadius"
		/// converts the value to an integer; any other property is ignored.
		/// </summary>
		public static void EventChange(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var actorState=sequence.m_origin as RxActorState;
			if(actorState != null&&eventParams.GetString("property",null) == "idle")
			{
				actorState.SetIdleSequence(eventParams.GetString("value",null));
			}
			else if(actorState != null&&eventParams.GetString("property",null) == "aggroRadius")
			{
				actorState.SetAggroRadius(PlayScript.DynamicRuntime.PSConverter.ToInt(eventParams.GetString("value",null)));
			}
		}
		/// <summary>
		/// Sets the sequence's base-animation flag; EventDisableBaseAnims clears it.
		/// </summary>
		public static void EventEnableBaseAnims(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_enableBaseAnims=true;
		}
		public static void EventDisableBaseAnims(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_enableBaseAnims=false;
		}
		/// <summary>
		/// Shows a localized notification without the ShouldSimulate check, replacing any
		/// notification already shown under TOOLTIP_NAME.
		/// </summary>
		public static void EventUINotification(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(Rx3DDialogManager.instance != null)
			{
				var existingToolTip=Rx3DDialogManager.instance.GetDialogByName(TOOLTIP_NAME) as RxTooltip;
				if(existingToolTip != null)
				{
					// The old notification is hidden even when the new text id turns out to be
					// invalid.
					existingToolTip.Hide(false);
				}
				;
				string textId=eventParams.GetString("textId",null);
				if(textId != null&&RxLocalizationManager.StringIdExists(textId))
				{
					// The duration defaults to 5 and any value at or below 0 is also replaced by
					// 5.
					int duration=PlayScript.DynamicRuntime.PSConverter.ToInt(eventParams.GetNumber("duration",5));
					if(duration <= 0)
					{
						duration=5;
					}
					;
					string name=null;
					string style=eventParams.GetString("style",null);
						// The "tutorial" style passes a null name, and every other style uses
						// "gameNotification".
						if (style == "tutorial") {
							name = null;
						} else {
							name = "gameNotification";
						}
					existingToolTip=Rx3DDialogManager.instance.ShowBasicNotification(textId,0,duration,"center","bottom",TOOLTIP_NAME,null,name);
				}
				else {
					RxLog.Error("Invalid text id passed to uinotification command",sequence.currentSequence);
				}
			}
		}
		/// <summary>
		/// Runs without ShouldSimulate and enters the pet hub only when the sequence target is the
		/// local hero.
		/// </summary>
		public static void EventTravelToPetHub(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(sequence.m_target is RxHero)
			{
				var hero=sequence.m_target as RxHero;
				if(!hero.IsLocalHero()) {
					return;
				}
			}
			else {
				return;
			}
			;
			RxMaster.EnterPetHub();
		}
		/// <summary>
		/// Runs without ShouldSimulate; it triggers the building's interaction only inside the pet
		/// hub, when the current target is the local hero and the sequence's target is a building
		/// actor.
		/// </summary>
		public static void EventInteractResourceBuilding(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(RxMaster.IsInPetHub()&&sequence.m_currentTarget is RxHeroLocal)
			{
				RxActor targetActor=sequence.GetTarget();
				if(targetActor != null&&targetActor is RxBuildingActor)
				{
					var building=targetActor as RxBuildingActor;
					building.OnBuildingInteract();
				}
			}
		}
		/// <summary>
		/// Opens a game panel for the local hero after clearing the targeting between the origin
		/// and its target.
		/// </summary>
		public static void EventGamePanel(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			// When clientvar is given, a launch parameter value of 0 cancels the event; without
			// clientvar no check is made.
			string clientVariable=eventParams.GetString("clientvar",null);
			if(clientVariable != null)
			{
				int result=RxLaunchParameters.GetInt(clientVariable);
				if(result == 0)
				{
					return;
				}
			}
			;
			if(sequence.m_target is RxHero)
			{
				var hero=sequence.m_target as RxHero;
				if(!hero.IsLocalHero()) {
					return;
				}
			}
			else {
				return;
			}
			;
			// The origin's target loses its own target first, then the origin loses its target, so
			// neither keeps pointing at the other.
			if(sequence.m_origin.GetTarget() != null)
			{
				sequence.m_origin.GetTarget().SetTarget(null);
				sequence.m_origin.SetTarget(null);
			}
			;
			string panelName=eventParams.GetString("panel",null);
			string optionalContext=null;
			if(!string.IsNullOrEmpty(panelName))
			{
				// Only the inventory, shop and achievements panels receive the context value.
				if(panelName == "inventory"||panelName == "shop"||panelName == "achievements")
				{
					optionalContext=eventParams.GetString("context",null);
				}
				;
				Rx3DDialogManager.instance.ShowGamePanel(panelName,optionalContext,sequence.m_origin.GetSpawnerName(),-1,true);
			}
		}
		/// <summary>
		/// Locks the origin onto a position, an actor or an idle-path node, chosen by the target
		/// parameter.
		/// </summary>
		public static void EventLockTarget(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string target=eventParams.GetString("target",null);
			if(target == "self")
			{
				sequence.m_origin.SetLockTarget(sequence.m_origin.GetPos());
				sequence.m_origin.SetLockActor(sequence.m_origin);
			}
			else if(target == "target")
			{
				if(sequence.m_origin.GetTarget() != null)
				{
					sequence.m_origin.SetLockTarget(sequence.m_origin.GetTarget().GetPos());
					sequence.m_origin.SetLockActor(sequence.m_origin.GetTarget());
				}
			}
			else if(target == "entityTarget")
			{
				if(sequence.m_origin.GetTarget() != null)
				{
					sequence.m_origin.SetLockTarget(sequence.m_origin.GetTarget().GetPos());
					sequence.m_origin.SetLockActor(sequence.m_origin.GetTarget());
				}
			}
			else if(_root.String.search(target,"path") != -1)
			{
				string nodeNumberString=_root.String.replace(target,"path",string.Empty);
				int nodeNumber=1;
				if(nodeNumberString != string.Empty)
				{
					nodeNumber=PlayScript.DynamicRuntime.PSConverter.ToInt(nodeNumberString);
				}
				;
				if(sequence.m_origin.GetIdlePath().length > nodeNumber)
				{
					sequence.m_origin.SetLockTargetNode(PlayScript.DynamicRuntime.PSConverter.ToInt((object)sequence.m_origin.GetIdlePath()[nodeNumber]));
				}
			}
		}
		/// <summary>
		/// A non-zero duration locks rotation for that time; 0 or a missing value locks it until
		/// EventUnlockRotation runs.
		/// </summary>
		public static void EventLockRotation(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			double duration=eventParams.GetNumber("duration",0);
			if(PlayScript.DynamicRuntime.PSConverter.ToBoolean(duration))
			{
				sequence.m_origin.LockRotationTime(duration);
			}
			else {
				sequence.m_origin.LockRotation(true);
			}
		}
		public static void EventUnlockRotation(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_origin.LockRotation(false);
		}
		/// <summary>
		/// Enables clicking on the origin; EventDisableClick turns it off again.
		/// </summary>
		public static void EventEnableClick(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_origin.EnableClick(true);
		}
		public static void EventDisableClick(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_origin.EnableClick(false);
		}
		/// <summary>
		/// Builds the pending-event key from ability row, origin id, timestamp and unique id with
		/// duration 0; a matching queued sequence on the current target plays once from the origin,
		/// otherwise the event is stored on the sequence.
		/// </summary>
		public static void EventAOE(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=0;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		/// <summary>
		/// Uses the same key as EventAOE, but a match plays a hit reaction on the current target
		/// instead of replaying the sequence.
		/// </summary>
		public static void EventHitReact(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=0;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				queuedSequence.PlayHitReaction(sequence.m_currentTarget);
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		/// <summary>
		/// Uses the same key with the duration parameter; for a local hero target the origin
		/// becomes the auto-counter-attack target unless triggerCounterAttack is false, and this
		/// happens whether or not a queued sequence matches.
		/// </summary>
		public static void EventDamage(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=eventParams.GetNumber("duration",0);
			var hero=sequence.m_currentTarget as RxHeroLocal;
			if(hero != null)
			{
				bool triggerCounterAttack=eventParams.GetBoolean("triggerCounterAttack",true);
				if(triggerCounterAttack)
				{
					hero.SetAutoCounterAttackTarget(sequence.m_origin);
				}
			}
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				queuedSequence.PlayDamageEvent(sequence.m_currentTarget);
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		/// <summary>
		/// With a duration defaulting to -1 and no elapsed time built from the timestamp, every
		/// matching queued sequence is played and the event is still stored afterward.
		/// </summary>
		public static void EventAura(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_buildElapsedTimeFromTimestamp=false;
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=eventParams.GetNumber("duration",-1);
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			// The loop ends only when the lookup returns null, so each play must remove that entry
			// from what GetQueuedSequence returns.
			while(queuedSequence != null)
			{
				queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
				queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			}
			sequence.AddPendingSequenceEvent(sequenceEvent);
		}
		/// <summary>
		/// Uses a duration of -1; each matching queued sequence overrides the origin's basic
		/// ability, and the event is then always stored.
		/// </summary>
		public static void EventOverrideBasicAbility(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=-1;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			while(queuedSequence != null)
			{
				queuedSequence.OverrideBasicAbility(sequence.m_origin);
				queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			}
			sequence.AddPendingSequenceEvent(sequenceEvent);
		}
		/// <summary>
		/// Handled the same way as EventAura: matching queued sequences are drained and the event
		/// is always added as pending.
		/// </summary>
		public static void EventPlaySequenceOnHit(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_buildElapsedTimeFromTimestamp=false;
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=eventParams.GetNumber("duration",-1);
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			while(queuedSequence != null)
			{
				queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
				queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			}
			sequence.AddPendingSequenceEvent(sequenceEvent);
		}
		/// <summary>
		/// Shows a buff icon for the origin hero, or for the found player when the origin is not a
		/// hero, and only for the local hero.
		/// </summary>
		public static void EventDisplayBuffIcon(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxHero sequenceHero=null;
			if(sequence.m_origin is RxHero)
			{
				sequenceHero=sequence.m_origin as RxHero;
			}
			else {
				sequenceHero=RxHero.FindPlayer();
			}
			;
			if(sequenceHero != null)
			{
				if(!sequenceHero.IsLocalHero()) {
					return;
				}
				;
				string buffName=eventParams.GetString("buffName",null);
				string buffIconName=eventParams.GetString("iconName",null);
				RxAbilities heroAbilities=sequenceHero.GetAbilities();
				// With useDynamicRank 1, the first 8 characters of buffName are dropped, the
				// remainder is mapped to a skill, and the name is rebuilt with a two-digit rank:
				// rank 7 gives "Ability*<skill>*07" and rank 12 gives "Ability*<skill>*12".
				if(heroAbilities != null&&eventParams.GetInt("useDynamicRank",0) == 1)
				{
					buffName=_root.String.substring(buffName,8,_root.String.get_length(buffName));
					string skillName=RxAbilities.AbilityNameToSkillName(buffName);
					int skillId=RxAbilities.SkillNameToId(skillName);
					int skillRank=heroAbilities.GetSkillRank(skillId,true,true,true);
					buffName="Ability*" + skillName + "*";
					if(skillRank < 10)
					{
						buffName += "0";
					}
					;
					buffName += PlayScript.DynamicRuntime.PSConverter.ImplicitToString((object)skillRank);
				}
				;
				var buffEvent=new RxBuffEvent("RxBuffAdded",buffName,buffIconName,null,true,true,false,false);
				sequenceHero.dispatchEvent(buffEvent);
			}
		}
		/// <summary>
		/// Dispatches the removal for the buffName exactly as given; no dynamic-rank rewriting is
		/// applied here.
		/// </summary>
		public static void EventHideBuffIcon(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			RxHero sequenceHero=null;
			if(sequence.m_origin is RxHero)
			{
				sequenceHero=sequence.m_origin as RxHero;
			}
			else {
				sequenceHero=RxHero.FindPlayer();
			}
			;
			if(sequenceHero != null)
			{
				if(!sequenceHero.IsLocalHero()) {
					return;
				}
				;
				var buffEvent=new RxBuffEvent("RxBuffRemoved",eventParams.GetString("buffName",null),null,null,true,true,false,false);
				sequenceHero.dispatchEvent(buffEvent);
			}
		}
		/// <summary>
		/// Swaps the current target's character for the given duration, skipping empty names,
		/// targets that are not actor states and barrel-class actors.
		/// </summary>
		public static void EventCharacterSwap(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string characterName=eventParams.GetString("name",null);
			if(characterName == null||_root.String.get_length(characterName) <= 0)
			{
				return;
			}
			;
			var actorState=sequence.m_currentTarget as RxActorState;
			if(actorState == null)
			{
				return;
			}
			;
			if(RxActor.IsBarrelClass(actorState.GetClass()))
			{
				return;
			}
			;
			var swapData=new RxCharacterSwapData();
			swapData.m_duration=eventParams.GetNumber("duration",0);
			swapData.m_character=characterName;
			swapData.m_hideAttachments=eventParams.GetBoolean("hideAttachments",false);
			bool harmful=eventParams.GetBoolean("harmful",false);
			// Passes 4 when harmful is false and 5 when it is true.
			actorState.SwapCharacter(swapData,!harmful?4:5);
			// After the swap, the sequence's animation model and tracked object are rebound to the
			// first model of the new character, when one exists.
			RxModel newModel=sequence.m_currentTarget.GetCharacterModels().GetModel(0u);
			if(newModel != null)
			{
				sequence.SetAnimModel(newModel,sequence.m_currentTarget.GetAnimationSuiteName());
				sequence.SetTrackedObject(newModel);
			}
		}
		/// <summary>
		/// Adds 5 to the duration, so 10 becomes 15 and a missing value becomes 5, then drains
		/// matching queued sequences and always stores the event.
		/// </summary>
		public static void EventTimerPlaySequence(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=eventParams.GetNumber("duration",0) + 5;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			while(queuedSequence != null)
			{
				queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
				queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			}
			sequence.AddPendingSequenceEvent(sequenceEvent);
		}
		/// <summary>
		/// Marks this sequence as the parent of the pending event, then plays a single match or
		/// stores the event.
		/// </summary>
		public static void EventPlaySeq(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=0;
			sequenceEvent.m_parentSequence=sequence;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		/// <summary>
		/// Spawns a projectile using the same unique id as the pending event, so its hit can be
		/// paired with a queued sequence now or later.
		/// </summary>
		public static void EventSpawnProjectile(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=0;
			sequenceEvent.m_isProjectile=true;
			RxProjectile projectile=sequence.m_origin.spawnProjectile(eventParams.GetString("projectile",null),sequence.m_target,eventParams.GetNumber("speed",0),sequence.m_ability,sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType),eventParams,sequence);
			if(projectile != null)
			{
				sequenceEvent.m_projectile=projectile;
				projectile.SetRotationValues(eventParams.GetNumber("xrot",0),eventParams.GetNumber("yrot",0),eventParams.GetNumber("zrot",0),eventParams.GetNumber("xinc",0),eventParams.GetNumber("yinc",0),eventParams.GetNumber("zinc",0));
				// Heights come from launch parameters unless the event supplies a non-zero value,
				// so an event value of 0 cannot force a height of 0; distance defaults to 0.
				double height=RxLaunchParameters.GetNumber("projectileY");
				double impactHeight=RxLaunchParameters.GetNumber("projectileImpactY");
				double distance=0;
				if(eventParams.GetNumber("height",0) != 0)
				{
					height=eventParams.GetNumber("height",0);
				}
				;
				if(eventParams.GetNumber("impactHeight",0) != 0)
				{
					impactHeight=eventParams.GetNumber("impactHeight",0);
				}
				;
				if(eventParams.GetNumber("dist",0) != 0)
				{
					distance=eventParams.GetNumber("dist",0);
				}
				;
				projectile.SetOffsetValues(height,impactHeight,distance);
				// The origin's "projectile" part VFX and sound overrides are copied onto the new
				// projectile.
				if(sequence.m_origin != null)
				{
					projectile.AddPartVFXOverride("projectile",sequence.m_origin.GetPartVFXOverride("projectile"));
					projectile.AddSoundOverride("projectile",sequence.m_origin.GetSoundOverride("projectile"));
				}
			}
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				// With a projectile, the queued sequence waits for its hit time; without one, it
				// plays immediately.
				if(projectile != null)
				{
					projectile.AddQueuedHitTimeSequence(queuedSequence);
				}
				else {
					queuedSequence.PlayQueuedSequence(sequence.m_origin,0,sequence);
				}
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		public static void EventStopSequence(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			sequence.m_currentTarget.StopAbilitySequences(eventParams.GetString("sequence",null));
		}
		/// <summary>
		/// Sets the end time 1000000 past now, far beyond lengths from EventAnim, so the charge
		/// continues until a later event sets a shorter length.
		/// </summary>
		public static void EventCharge(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			var sequenceEvent=new RxPendingSequenceEvent();
			sequenceEvent.m_abilityId=(uint)RxGlobalAssets.s_abilitiesCSV.GetRowNumberFromFirstColumnMapping(sequence.m_ability);
			sequenceEvent.m_originActorId=(int)RxSimulation.LookupActorId(sequence.m_origin);
			sequenceEvent.m_timestamp=RxDate.Now(false);
			sequenceEvent.m_uniqueId=sequence.GetSequenceEventUniqueID(sequence.GetIndex(),eventType);
			sequenceEvent.m_duration=0;
			sequence.m_endTime=sequence.m_time + 1000000;
			RxQueuedSequence queuedSequence=sequence.m_currentTarget.GetQueuedSequence(sequenceEvent);
			if(queuedSequence != null)
			{
				// A matching queued sequence waits on the current target for its hit time; it
				// fires immediately only when the target is already in "chargeattack", at its path
				// end, and charge parameters exist.
				sequence.m_currentTarget.AddQueuedHitTimeSequence(queuedSequence);
				if(sequence.m_currentTarget.GetStateMachine().CurrentState.Name == "chargeattack" && sequence.m_currentTarget.m_pathMover.AtPathEnd() != 0 && sequence.GetChargeEventParams() != null)
				{
					sequence.m_currentTarget.PlayQueuedHitTimeSequence(1,sequence.GetChargeEventParams().GetString("attackersequence",null));
				}
			}
			else {
				sequence.AddPendingSequenceEvent(sequenceEvent);
			}
		}
		/// <summary>
		/// Applies only when the current target is the local player; enabling abilities also clears
		/// the controller's m_ignoreTargets, while disabling leaves it unchanged.
		/// </summary>
		public static void EventSetAbilitiesUsable(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var player=RxHeroLocal.FindPlayer();
			if(player != null&&player == sequence.m_currentTarget)
			{
				bool usable=eventParams.GetBoolean("usable",false);
				player.abilitiesUsable=usable;
				if(usable)
				{
					player.GetController().m_ignoreTargets=false;
				}
			}
		}
		/// <summary>
		/// Sets item usability only when the current target is the local player; a missing value
		/// disables items.
		/// </summary>
		public static void EventSetItemsUsable(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var player=RxHeroLocal.FindPlayer();
			if(player != null&&player == sequence.m_currentTarget)
			{
				player.itemsUsable=eventParams.GetBoolean("usable",false);
			}
		}
		/// <summary>
		/// When enabled, a shadow of size 2 and y offset 0 by default is attached to the origin's
		/// model, and a missing model only logs a warning; when disabled, the shadow is deleted.
		/// </summary>
		public static void EventSetShadow(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			var enabled=eventParams.GetBoolean("enable",false);
			if(enabled)
			{
				RxModel model=sequence.m_origin.GetModel();
				if(model != null)
				{
					model.addChild(sequence.m_origin.AttachShadow(eventParams.GetNumber("size",2),eventParams.GetNumber("yoffset",0)));
				}
				else {
					RxLog.Warning("missing model for " + sequence.m_origin.GetDefaultCharacter(),null);
				}
			}
			else {
				sequence.m_origin.DeleteShadow();
			}
		}
		/// <summary>
		/// Unlike the other hero checks, this acts only on a hero that is not the local hero,
		/// showing or hiding its name label.
		/// </summary>
		public static void EventSetNameLabel(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_origin is RxHero)
			{
				RxHero oppsHero=sequence.m_origin as RxHero;
				if(!oppsHero.IsLocalHero())
				{
					var show=eventParams.GetBoolean("show",false);
					if(show)
					{
						oppsHero.ShowNameLabel();
					}
					else {
						oppsHero.HideNameLabel();
					}
				}
			}
		}
		/// <summary>
		/// Marks the sequence as interruptible or not for the named condition; missing values give
		/// a null condition and false.
		/// </summary>
		public static void EventSetInterruptibleBy(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			string condition=eventParams.GetString("condition",null);
			bool interruptible=eventParams.GetBoolean("interruptible",false);
			sequence.SetInterruptibleBy(condition,interruptible);
		}
		/// <summary>
		/// Sets the run sequence only when the current target is an actor state.
		/// </summary>
		public static void EventSetRunSequence(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_currentTarget is RxActorState)
			{
				(sequence.m_currentTarget as RxActorState).SetRunSequence(eventParams.GetString("sequence",null));
			}
		}
		/// <summary>
		/// Sets the current target's interactive override from the interactive parameter, which
		/// defaults to false.
		/// </summary>
		public static void EventSetInteractiveOverride(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_currentTarget != null)
			{
				sequence.m_currentTarget.interactiveOverride=eventParams.GetBoolean("interactive",false);
			}
		}
		/// <summary>
		/// Passes both health-bar flags to an actor-state current target; each defaults to false.
		/// </summary>
		public static void EventSetHealthBarOverride(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_currentTarget != null&&sequence.m_currentTarget is RxActorState)
			{
				(sequence.m_currentTarget as RxActorState).SetHealthBarOverride(eventParams.GetBoolean("hashealthbar",false),eventParams.GetBoolean("nohealthbar",false));
			}
		}
		/// <summary>
		/// Loads the VFX for the named ability set on an actor-state current target.
		/// </summary>
		public static void EventSetAbilitySet(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_currentTarget != null&&sequence.m_currentTarget is RxActorState)
			{
				(sequence.m_currentTarget as RxActorState).LoadOrUnloadAbilitySetVFX(eventParams.GetString("abilitySet",null),true);
			}
		}
		/// <summary>
		/// Sets the facing angle of an actor-state current target, defaulting to 0.
		/// </summary>
		public static void EventSetAngle(RxSequence sequence,RxSequenceEventParams eventParams,uint eventType)
		{
			if(!ShouldSimulate(sequence,eventType))
			{
				return;
			}
			;
			if(sequence.m_currentTarget != null&&sequence.m_currentTarget is RxActorState)
			{
				(sequence.m_currentTarget as RxActorState).SetAngle(eventParams.GetNumber("angle",0));
			}
		}
		/// <summary>
		/// The gate used by most handlers: an event is handled while the sequence runs, or at any
		/// time when its type is exactly 2.
		/// </summary>
		private static bool ShouldSimulate(RxSequence sequence,uint eventType)
		{
			return sequence.IsRunning()||eventType == 2u;
		}
		/// <summary>
		/// Resolves an animation name in two steps, e.g. "a" maps to "b" through m_animMap and the
		/// origin may then override "b" to "c"; "stop" skips both steps.
		/// </summary>
		private static string GetAnimNameFromSequence(RxSequenceEventParams eventParams,RxSequence sequence)
		{
			string animName=eventParams.GetString("anim",null);
			if(animName == "stop")
			{
				return animName;
			}
			;
			if(sequence.m_animMap != null&&PlayScript.Support.DynamicIn(sequence.m_animMap,animName))
			{
				animName = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(((dynamic)sequence.m_animMap)[animName]);
			}
			;
			if(sequence.m_origin != null)
			{
				animName=sequence.m_origin.GetAnimationOverride(animName);
			}
			;
			return animName;
		}
	}
}
