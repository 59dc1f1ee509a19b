/*
 * Runs an actor's per-frame upkeep: cooldown records, timed stat buffs, character and animation
 * load polling, path and rotation movement, pending sequence VFX, per-channel VFX and VFX spawned
 * by name with on-demand asset loading. Cooldowns live in m_coolDown and buffs in m_buffs, both
 * keyed by name; SetCooldown and ReceiveBuffUpdateMessage write them, Update and UpdateBuff count
 * them down, and GetStat and the VFX code read them. Channel VFX work in two steps:
 * PlayVFXOnChannel only records a desired name, and UpdateVFXChannels at the end of Update spawns
 * or kills chains to match it. UpdateChargePathDelta leaves a scaled step in m_pathDelta, which
 * the next Update uses for the path mover before putting the plain frame time back.
 */
using System;
using engine.asset;
using engine.core;
using engine.graphics.animation;
using engine.graphics.vfx;
using engine.math;
using flash.utils;
using game.asset;
using game.core;
using game.graphics;
using game.graphics.vfx;
using game.managers;
using game.messages.simulation;
using _AS3_RxActorState_288;

namespace game.actor
{
	public partial class RxActorState : RxActor
	{
		/// <summary>
		/// Stores a fresh record under the name from GetCooldownNameForAbility, replacing any
		/// record already there, so abilities that map to the same cooldown name share one record.
		/// A null name or a negative time is ignored, while zero is accepted.
		/// </summary>
		public virtual void SetCooldown(string abilityName, double timeSeconds, bool clearOnDeath, uint inputId = 0)
		{
			if (abilityName == null || timeSeconds < 0) return;
			((dynamic)m_coolDown)[GetCooldownNameForAbility(abilityName)] = new CooldownRecord(timeSeconds, clearOnDeath, inputId);
		}
		public virtual void ResetCooldownOnAbilityFailure(string abilityName, uint inputId)
		{
			// inputId is unsigned, so this only rejects 0, the SetCooldown default; records stored
			// without an input id can never be reset here.
			if (abilityName == null || inputId <= 0) return;
			
			string cdName = GetCooldownNameForAbility(abilityName);
			if (PlayScript.Dynamic.hasOwnProperty(m_coolDown, cdName))
			{
				CooldownRecord record = ((dynamic)m_coolDown)[cdName] as CooldownRecord;
				// Only the use that started this cooldown can cancel it, so a failure report for
				// an older input leaves a newer cooldown running.
				if (record != null && record.m_inputId == inputId)
				{
					record.m_wasCancelled = true;
					record.m_timeRemaining = 0;
				}
			}
		}
		public virtual void ClearCooldowns(bool revive)
		{
			// Every record's cancelled flag is reset, but only records made with clearOnDeath have
			// their time zeroed; the others keep counting down in Update.
			foreach (string key in RxUtilities.GetKeys(m_coolDown))
			{
				CooldownRecord record = ((dynamic)m_coolDown)[key] as CooldownRecord;
				record.m_wasCancelled = false;
				if (record.m_clearOnDeath)
					record.m_timeRemaining = 0;
			}
		}
		
		// override since we need to include buff stats
		public override double GetStat(uint statType)
		{
			// Adds the bonus of every buff for this stat whose duration is non-zero, so expired
			// buffs (0) drop out; for example base 10 with active +5 and +3 buffs and one expired
			// +4 buff gives 18.
			double stat = base.GetStat(statType);
			System.Collections.IEnumerator buffs = PlayScript.Dynamic.GetValueEnumerator(m_buffs);
			while (buffs.MoveNext())
			{
				RxActorStateBuffData buffData = (RxActorStateBuffData)buffs.Current;
				if (buffData.m_stat == statType && buffData.m_remainingDuration != 0)
				{
					stat += buffData.m_statBonus;
				}
			}
			return stat;
		}
		/// <summary>
		/// Moves only model 0 and pins its height to 20 whatever pos.y holds; without item models
		/// or a model 0 nothing happens.
		/// </summary>
		public virtual void SetPosition(RxVector4 pos)
		{
			if(m_itemModels != null) {
				RxModel model = m_itemModels.GetModel(0);
				if(model != null) {
					model.x = pos.x;
					model.y = 20;
					model.z = pos.z;
				}
			}
		}
		
		/// <summary>
		/// Unlike SetPosition, this needs m_itemModels to be set; it returns the model's position,
		/// or null when there is no model 0.
		/// </summary>
		public virtual RxVector4 GetPosition()
		{
			RxModel model = m_itemModels.GetModel(0);
			return (model == null) ? null : model.position;
		}
		
		// update the data for how much to adjust the speed of the object's path mover
		// slower at beginning and end; faster in the middle
		public virtual void UpdateChargePathDelta(double deltaTime, string ability)
		{
			// Before 0.5 seconds of sequence time m_pathDelta is 0, so Update moves the path mover
			// by nothing; after that the step is scaled by distance travelled in three zones:
			// speed-up, cruise and slow-down.
			if(m_sequence.CurrentTime >= 0.5) {
				double originalDeltaTime = deltaTime;
				double dist = m_pathMover.GetDistanceTravelled();
				RxSequenceEventParams eventParams = m_sequence.GetChargeEventParams();
				double speedUpStart = (eventParams == null) ? 0 : eventParams.GetNumber("speedUpStart", 0);
				double speedUpAmount = (eventParams == null) ? 0 : eventParams.GetNumber("speedUpAmount", 0);
				double slowDownStart = (eventParams == null) ? 0 : eventParams.GetNumber("slowDownStart", 0);
				double factor;
				
				// Shipping Qa says:
				// seeing some erroneous instances of NaN and Infinity in the game
				// if they can't help in the moment, maybe we can reserve the error logging and rely on the Debug helper swf to print out the warning?
				if(dist < speedUpStart) {
					// A zero or NaN boundary is logged and leaves deltaTime unscaled, which avoids
					// dividing by zero in the next branch.
					if(speedUpStart == 0 || double.IsNaN(speedUpStart)) {
						RxLog.Error("UpdateChargePathDelta: speedUpStart is invalid!", _root.Object_fn.Object(
							new string[] { "speedUpStart", "dist", "spawnerName", "pathDist", "sequenceIsRunning", "sequenceName", "chargeEventParams", "sequeceCurrentTime" },
							new object[] { speedUpStart, dist, m_spawnerName, m_pathMover.GetDistanceTravelledDebugString(), m_sequence.IsRunning(), m_sequence.currentSequence, eventParams, m_sequence.CurrentTime }));
					} else {
						// Speed grows linearly toward speedUpAmount: with speedUpStart 10, dist 5,
						// speedUpAmount 3 and deltaTime 0.016, factor is 0.5 and the step becomes
						// 0.024.
						factor = dist/speedUpStart;
						deltaTime = deltaTime*factor*speedUpAmount;
					}
				} else if(dist > slowDownStart) {
					if(slowDownStart == 0 || double.IsNaN(slowDownStart)) {
						RxLog.Error("UpdateChargePathDelta: slowDownStart is invalid!", _root.Object_fn.Object(
							new string[] { "slowDownStart", "dist", "spawnerName", "pathDist", "sequenceIsRunning", "sequenceName", "chargeEventParams", "sequeceCurrentTime" },
							new object[] { slowDownStart, dist, m_spawnerName, m_pathMover.GetDistanceTravelledDebugString(), m_sequence.IsRunning(), m_sequence.currentSequence, eventParams, m_sequence.CurrentTime }));
					} else {
						// Speed falls as the distance passes slowDownStart: with slowDownStart 20,
						// dist 25 and speedUpAmount 3, factor is 0.25 and the step becomes
						// deltaTime minus 0.75 of it; farther along the result goes to zero or
						// below, which the floor below catches.
						factor = (dist - slowDownStart)/slowDownStart;
						deltaTime = deltaTime - deltaTime*(factor*speedUpAmount);
					}
				} else {
					if(speedUpAmount == 0 || double.IsNaN(speedUpAmount)) {
						RxLog.Error("UpdateChargePathDelta: speedUpAmount is invalid!", _root.Object_fn.Object(new string[] { "speedUpAmount" }, new object[] { speedUpAmount }));
					} else {
						// Between the two boundaries the step is the frame time times
						// speedUpAmount.
						deltaTime = deltaTime * speedUpAmount;
					}
				}
				
				// Floor of 0.02 so the mover still advances once the slow-down factor drives the
				// step to zero or below.
				if(deltaTime < 0.02) {
					deltaTime = 0.02;
				}
				
				// This check comes after the floor because NaN < 0.02 is false, so a NaN step
				// passes the clamp and must be replaced with the unscaled frame time here.
				if(double.IsNaN(deltaTime)) {
					RxLog.Error("dt is NaN", null);
					deltaTime = originalDeltaTime;
				}
				
				m_pathDelta = deltaTime;
			} else {
				m_pathDelta = 0;
			}
		}
		
		protected override void Update(double deltaTime)
		{
			if(m_healthBar3D != null) {
				m_healthBar3D.UpdateDisplay();
			}
			if(m_lifetimeBar3D != null) {
				m_lifetimeBar3D.UpdateDisplay();
			}
			
			// Silence counts down by unscaled frame time and stops at 0.
			if(m_silenceTimeRemaining > 0)
			{
				m_silenceTimeRemaining -= deltaTime;
				if(m_silenceTimeRemaining < 0)
				{
					m_silenceTimeRemaining = 0;
				}
			}
			
			RxModel characterModel = null;
			if(m_itemModels != null) {
				characterModel = m_itemModels.GetModel(0);
			}
			// A non-negative m_loadHandle means the character load is still pending; it is set to
			// -1 once visuals are initialized, so initialization runs only once.
			if(m_loadHandle >= 0) {
				bool loaded = RxActorLoad.instance.IsLoaded(m_loadHandle);
				// Dead actors, and actors whose character is invalid or has 0 in the "clickable"
				// column, also wait for their animation load before counting as loaded.
				bool deadOrUnclickable = m_dead;
				if(!deadOrUnclickable) {
					int clickable = IsCharacterValid() ? (int)RxGlobalAssets.s_characterCSV.GetMappedNumber("clickable", GetCharacter(), 0) : 0;
					deadOrUnclickable = clickable == 0;
				}
				if(deadOrUnclickable && m_animLoadHandle >= 0) {
					loaded = loaded && RxActorLoad.instance.IsAnimLoaded(m_animLoadHandle);
				}
				if(loaded) {
					m_loadHandle = -1;
					InitializeActorVisuals();
					if(m_itemModels != null) {
						// Read the model again because InitializeActorVisuals has just run and may
						// have created it.
						characterModel = m_itemModels.GetModel(0);
					}
					if(m_stateMachine != null && m_stateMachine.CurrentState != null) {
						((dynamic)m_stateMachine.CurrentState.Func)("onvisual", deltaTime);
					}
				}
				// The loading VFX starts at most once, and only for a live, clickable, awake actor
				// that already has a model; it is killed when the animation load completes, not
				// when the character load does.
				if(m_loadingVFXChain == null && !m_dead && characterModel != null && !deadOrUnclickable && !IsAsleep()) {
					m_loadingVFXChain = SpawnVFX("character_loading", characterModel);
				}
			}
			// On animation load the last requested animation is played and the current state
			// function gets "onvisual" again.
			if(m_animLoadHandle >= 0 && RxActorLoad.instance.IsAnimLoaded(m_animLoadHandle)) {
				m_animLoadHandle = -1;
				PlayLastAnimation();
				if(m_stateMachine != null && m_stateMachine.CurrentState != null) {
					((dynamic)m_stateMachine.CurrentState.Func)("onvisual", deltaTime);
				}
				if(m_loadingVFXChain != null) {
					KillVFX(m_loadingVFXChain);
					m_loadingVFXChain = null;
				}
			}
			
			if(m_itemModels != null) {
				RxModel characterItemModel = m_itemModels.GetModel(0);
				if(characterItemModel != null) {
					// Each pending entry is attached to the character model; entries whose
					// sequence has a target are played and set to null if they produced a world
					// chain. The list is emptied only if no played entry is left without a chain,
					// so entries without a target are dropped then: with A played with a chain and
					// B untargeted the list is cleared; add C played without a chain and the list
					// stays as (null, B, C).
					if(m_pendingVFX!= null && m_pendingVFX.length > 0) {
						bool stillUnhandledVFX = false;
						for(int pendingVFXNum = 0; pendingVFXNum < m_pendingVFX.length; pendingVFXNum++) {
							RxVFXData vfxData = m_pendingVFX[pendingVFXNum];
							if(vfxData != null && vfxData.GetSequence() != null) {
								vfxData.GetSequence().SetTrackedObject(characterItemModel);
								// Consistency check only; a pending VFX missing from m_vfxData is
								// logged and still played.
								if(m_vfxData != null) {
									_root.Vector<RxVFXData> vfxDataArray = ((dynamic)m_vfxData)[vfxData.GetName()] as _root.Vector<RxVFXData>;
									if(vfxDataArray == null || vfxDataArray.length == 0) {
										RxLog.Error("Had a pending VFX that wasn't being tracked in m_vfxData", _root.Object_fn.Object(
											new string[] { "name", "actorSpawnerName", "sequenceName", "abilityName" },
											new object[] { vfxData.GetName(),
															((vfxData.GetActor() == null) ? "null" : vfxData.GetActor().GetSpawnerName()),
															((vfxData.GetSequence() == null) ? "null" : vfxData.GetSequence().currentSequence),
															((vfxData.GetSequence() == null) ? "null" : vfxData.GetSequence().GetAbility()) }));
									}
								}
								if(vfxData.GetSequence().GetCurrentTarget() != null) {
									PlaySequenceVFX(vfxData);
									if(vfxData.GetWorldFXChain() != null) {
										m_pendingVFX[pendingVFXNum] = null;
									}
									else {
										stillUnhandledVFX = true;
									}
								}
							}

						}
						if(!stillUnhandledVFX) {
							m_pendingVFX.length = 0;
						}
					}
				}
			}
			
			// The flag is cleared before the call, so the equipment refresh runs once per request.
			if(m_refreshEquipmentModels) {
				m_refreshEquipmentModels = false;
				UpdateEquipmentModels(false);
			}

			
			RxVector4.Add(m_lastAnimationPos, GetPos(), m_currentOffset);

			if(m_lastRealPos != null) {
				m_lastRealPos.Copy(GetPos());
			}
			
			double dt = deltaTime;
			// The attack timer advances by frame time scaled by GetSlowDown, so slowed actors
			// attack less often.
			m_attackTimer += dt*GetSlowDown();
			UpdateSpeed();
			// The path mover uses the step from UpdateChargePathDelta, not dt; m_pathDelta is then
			// reset to dt, so a later Update with no new charge update moves by this frame's time.
			double deltaTimeForPath = m_pathDelta;
			RxVector4 pos = null;
			if(m_pathMover != null) {
				m_pathMover.Update(deltaTimeForPath*GetSlowDown());
				pos = m_pathMover.GetPos();
				if(characterModel != null) {
					// Only x and z follow the path; the model's height is left as is.
					characterModel.x = pos.x;
					characterModel.z = pos.z;
				}
				m_pathDelta = dt;
			}
			if(m_rotMover != null) {
				m_rotMover.Update(dt*GetSlowDown());
				if(characterModel != null) {
					// Degrees are offset by 180 and converted to radians: a rotation of 90 gives
					// 270 degrees, about 4.712 radians.
					characterModel.rotationY = ((m_rotMover.GetRotation() + 180)) * (Math.PI/180.0);
				}
			}
			if(m_bound != null) {
				// pos stays null when there is no path mover.
				m_bound.UpdatePosition(pos);
			}
			
			base.Update(dt);
			
			// cooldown
			if(m_coolDown != null)
			{
				// Cooldowns and availability times count down by unscaled frame time, so slow-down
				// does not stretch them, and both stop at 0.
				foreach (string key in RxUtilities.GetKeys(m_coolDown))
				{
					CooldownRecord record = ((dynamic)m_coolDown)[key] as CooldownRecord;
					double cooldownTime = record.m_timeRemaining;
					cooldownTime -= deltaTime;
					if(cooldownTime < 0)
					{
						cooldownTime = 0;
					}
					record.m_timeRemaining = cooldownTime;
				}
			}
			
			if(m_available != null) {
				foreach (string availableKey in RxUtilities.GetKeys(m_available))
				{
					double availableTime = ((dynamic)m_available)[availableKey];
					availableTime -= deltaTime;
					if(availableTime < 0)
					{
						availableTime = 0;
					}
					((dynamic)m_available)[availableKey] = availableTime;
				}
			}
			
			// This is probably pretty expensive, the way it is handled, so try to do
			// something smarter if we know character swapping is going to break first
			if(m_characterSwaps != null)
			{
				// A dead actor loses all swaps first, so nothing expires; each past-due slot is
				// cleared on its own, but the character is reloaded only once after the loop.
				ClearCharacterSwapsIfDead();
				bool shouldReload = false;
				for(int i = 0; i < m_characterSwaps.length; i++)
				{
					if(m_characterSwaps[i] != null && m_characterSwaps[i].IsPastDue(deltaTime))
					{
						ClearCharacter(i);
						shouldReload = true;
					}
				}
				if(shouldReload)
				{
					ReloadCharacter();
				}
			}

			if(m_animSequence != null) {
				m_animSequence.Update(deltaTime);
			}
			
			//
			// pick updates
			//
			// track the mouse drag for movement
			if (m_target == null && m_controller != null && m_controller.type == "mouse") 
			{
				// While the mouse is held, the pick object jumps to the nav node of m_newPathDest
				// only on the first held frame, when m_pickOn is still false; releasing resets it.
				if (m_controller.m_hold == 1) 
				{
					if (!m_pickOn && RxActor.s_nav != null) 
					{
						pos = RxActor.s_nav.GetNodePos(m_newPathDest);
						if (pos != null && m_pickObject != null) 
						{
							m_pickObject.x = pos.x;
							m_pickObject.y = pos.y;
							m_pickObject.z = pos.z;
							
							pos = null;
						}
					}
					m_pickOn = true;
				} 
				else 
				{
					m_pickOn = false;
				}
			}
			// React flash takes priority over colour flash, and neither means neutral scale 1.
			// Both timers drop every frame without a floor, so they go negative, which the > 0
			// checks read as off.
			if(m_reactFlashTime > 0) {
				double value = RxLaunchParameters.GetNumber("reactFlashScale");
				SetColorScale(value, value, value, value);
			} else if(m_colorFlashTime > 0) {
				SetColorScale(m_colorFlashR, m_colorFlashG, m_colorFlashB, m_colorFlashA);
			} else {
				SetColorScale(1, 1, 1, 1);
			}
			m_reactFlashTime -= deltaTime;
			m_colorFlashTime -= deltaTime;

			// Runs last so channel requests made during this update are applied in the same frame.
			UpdateVFXChannels();
		}


		protected virtual void ClearCharacterSwapsIfDead()
		{
			if(m_dead || GetHealth() <= 0)
			{
				// Health at or below zero counts as dead here even if m_dead is not yet set.
				m_characterSwaps.length = 0;
			}
		}

		/// <summary>
		/// The colour applies while the time stays above zero; Update counts it down and restores
		/// scale 1 afterwards.
		/// </summary>
		public virtual void SetColorFlash(double time, double r, double g, double b, double a)
		{
			m_colorFlashTime = time;
			m_colorFlashR = r;
			m_colorFlashG = g;
			m_colorFlashB = b;
			m_colorFlashA = a;
		}
		
		protected override void PostUpdate(double deltaTime)
		{
			// A received XP event is applied once and then cleared.
			if(m_receivedXPEvent) 
			{
				SetXP(m_receivedXP, m_receivedAdditionalSkillXP, m_receivedLevel, m_receivedXPIncrementLevel);
				ClearXPEvent();
			}
			
			UpdateBuff(deltaTime);
			UpdateBuffVFX();
			
			if(m_reevaluateNPCScript && m_npcScript != null) {
				bool hideModel = !m_npcScript.CheckVisibility(this);
				// The model is hidden or shown, and the contextual script invalidated, only when
				// the script's visibility result changes.
				if(hideModel != m_hiddenDueToScript) {
					m_hiddenDueToScript = hideModel;
					setModelVisible(!hideModel);
					InvalidateContextualScript();
				}
			}
			if(m_reevaluateContextualScript || m_reevaluateNPCScript) {
				UpdateContextualScript();
			}
			// Both flags are cleared on every call, so each re-evaluation request is handled in
			// the PostUpdate that follows it.
			m_reevaluateContextualScript = false;
			m_reevaluateNPCScript = false;
		}
		
		
		
		/// <summary>
		/// Only records the wanted name; UpdateVFXChannels spawns it. An existing chain is killed
		/// at once when forceRestart is set, or when autoKillVFX is set and the name differs.
		/// Without either, a running chain with another name stays, because UpdateVFXChannels kills
		/// only when the wanted name is null or the actor is hidden.
		/// </summary>
		protected virtual void PlayVFXOnChannel(int channel, string vfxName, bool autoKillVFX = false, bool forceRestart = false)
		{
			if(channel >= 0 && channel <= 3)
			{
				m_desiredVFXNames[channel] = vfxName;
				if(m_vfxChains[channel] != null && (forceRestart || (autoKillVFX && m_desiredVFXNames[channel] != m_vfxChains[channel].GetName())))
				{
					KillVFXOnChannel(channel);
				}
				// A chain unknown to the world FX manager starts loading its "vfx/<name>-vfx.xml"
				// asset; UpdateVFXChannels keeps trying to spawn on later frames while the channel
				// has no chain.
				if(vfxName != null && RxWorldFXManager.instance.LookupChain(vfxName) == null)
				{	
					RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();
					RxAssetVFX assetVFX = assetManager.LoadAsset(typeof(RxAssetVFX), "vfx/"+vfxName+"-vfx.xml") as RxAssetVFX;
				}
			}
		}
		
		protected virtual void KillVFXOnChannel(int channel)
		{
			KillVFX(m_vfxChains[channel]);
			m_vfxChains[channel] = null;
		}
		
		private void UpdateVFXChannels()
		{
			// While the actor is not visible, chains are killed but the wanted names are kept, so
			// the effects spawn again once the actor is visible.
			bool visible = m_actorVisualsInitialized && !isDying() && m_hideModelCount == 0;
			RxModel m = (m_itemModels == null) ? null : m_itemModels.GetModel(0);
			for(int i = 0; i < 3; ++i)
			{
				if(m_vfxChains[i] != null && (!visible || m_desiredVFXNames[i] == null)) {
					KillVFXOnChannel(i);
				}
				if(visible && m_vfxChains[i] == null && m_desiredVFXNames[i] != null) {
					m_vfxChains[i] = SpawnVFX(m_desiredVFXNames[i], m);
					// For the aura channel the scale is m_auraRadius divided by auraVFXBaseRadius,
					// so radius 300 on a base of 150 gives 2; an animated scale gets that constant
					// value, otherwise the scale is set directly.
					if(m_vfxChains[i] != null && i == 2) 
					{
						RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
						if(spawnerCSV.GetMappedString("scaleAuraVFXByRadius", m_spawnerName) == "1") {
							foreach(RxWorldBaseFX worldFX in m_vfxChains[i].GetVFXArray()) {
								RxAnimatedParamScalar animScale = worldFX.GetAnimScale();
								if(animScale != null) {
									animScale.SetConstantValue(m_auraRadius/RxLaunchParameters.GetNumber("auraVFXBaseRadius"));
								} else {
									worldFX.SetScale(m_auraRadius/RxLaunchParameters.GetNumber("auraVFXBaseRadius"));
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns null for a null name, a deleted actor, or, by default, when a chain of that name
		/// is already tracked. An asset still loading is queued and replayed through OnVFXLoaded,
		/// but spawning is attempted right away too; any chain that spawns is tracked for
		/// GetVFXByName and KillVFXByName.
		/// </summary>
		public virtual RxWorldFXChain PlayVFXByName(string vfxName, bool ignoreIfPlaying = true)
		{
			if(vfxName == null) {
				return null;
			}
			if(IsDeleted()) {
				return null;
			}
			
			if(ignoreIfPlaying && GetVFXByName(vfxName) != null) {
				return null;
			}
			
			if(m_vfxSpawnedByNameList == null) {
				m_vfxSpawnedByNameList = new _root.Vector<RxWorldFXChain>();
			}
			
			RxWorldFXChain vfxChain;
			// load this vfx xml asset if wasn't at loadtime
			RxAssetVFX assetVFX = null;
			
			if(vfxName != null && RxWorldFXManager.instance.LookupChain(vfxName) == null) {	
				RxAssetManager assetManager = RxMain.instance.GetAssetManagerCurrentMap();
				assetVFX = assetManager.LoadAsset(typeof(RxAssetVFX), "vfx/"+vfxName+"-vfx.xml") as RxAssetVFX;
			}
			
			if(assetVFX != null && !assetVFX.IsLoaded())
			{
				if(m_queuedVFXs == null) {
					m_queuedVFXs = new Dictionary();
				}
				// A second call for the same name replaces the queue entry and adds another
				// callback; if both callbacks run, the first removes the entry and the second
				// finds nothing to do.
				m_queuedVFXs[vfxName] = assetVFX;
				
				assetVFX.OnReady(new Action(() =>
				{
					OnVFXLoaded(vfxName);
				}));
			}
			
			RxModel m = (m_itemModels == null) ? null : m_itemModels.GetModel(0);
			
			vfxChain = SpawnVFX(vfxName, m);
			if(vfxChain != null)
			{
				m_vfxSpawnedByNameList.push(vfxChain);
			}
			
			return vfxChain;
		}
		
		private void OnVFXLoaded(string vfxName)
		{
			// was not killed while we were loading
			if(m_queuedVFXs != null && m_queuedVFXs.hasOwnProperty(vfxName))
			{
				dynamic queuedAsset = m_queuedVFXs[vfxName];
				bool isCorrupt = queuedAsset.IsCorrupt();
				RemoveQueuedVFX(vfxName);
				
				// guard against infinite loop
				m_playVFXCount++;
				if(RxLaunchParameters.Exists("ActorStatePlayVFXLoopLimit") && m_playVFXCount == RxLaunchParameters.GetInt("ActorStatePlayVFXLoopLimit"))
				{
					RxLog.Warning("large play vfx count at increment", _root.Object_fn.Object(
						new string[] { "vfxName", "playVFXCount", "spawnerName", "isDeleted", "isCorrupt" },
						new object[] { vfxName, m_playVFXCount, m_spawnerName, IsDeleted(), isCorrupt }));
				}
				
				// Actually spawn the VFX now that it's loaded
				PlayVFXByName(vfxName);
				
				if(m_playVFXCount > 0)
				{
					m_playVFXCount--;
				}
				else
				{
					RxLog.Warning("invalid play vfx count at decrement", _root.Object_fn.Object(
						new string[] { "vfxName", "playVFXCount", "spawnerName", "isDeleted", "isCorrupt" },
						new object[] { vfxName, m_playVFXCount, m_spawnerName, IsDeleted(), isCorrupt }));
				}
			}
		}
		
		/// <summary>
		/// Returns the first tracked chain with this name, or null.
		/// </summary>
		private RxWorldFXChain GetVFXByName(string vfxName)
		{
			RxWorldFXChain vfxChain = null;
			if(m_vfxSpawnedByNameList != null)
			{
				foreach(RxWorldFXChain chain in m_vfxSpawnedByNameList)
				{
					if(chain.GetName() == vfxName)
					{
						vfxChain = chain;
						break;
					}
				}
			}
			return vfxChain;
		}
		
		private int GetIndexOfSpawnedVFXByName(string vfxName)
		{
			if(m_vfxSpawnedByNameList != null)
			{
				for(int i = 0; i < m_vfxSpawnedByNameList.length; ++i)
				{
					RxWorldFXChain chain = m_vfxSpawnedByNameList[i];
					if(chain.GetName() == vfxName)
					{
						return i;
					}
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Kills the first tracked chain with this name; only when none is tracked does it drop a
		/// queued load, so a name that is both spawned and queued keeps its queue entry and can
		/// spawn again when loading finishes.
		/// </summary>
		public virtual void KillVFXByName(string vfxName)
		{
			int index = GetIndexOfSpawnedVFXByName(vfxName);
			if (index != -1)
			{
				RxWorldFXChain vfxChain = m_vfxSpawnedByNameList[index];
				KillVFXChain(vfxChain);
			} 
			else if(m_queuedVFXs != null && m_queuedVFXs.hasOwnProperty(vfxName))
			{
				RemoveQueuedVFX(vfxName);
			}
		}
		
		private void RemoveQueuedVFX(string vfxName)
		{
			PlayScript.Support.Delete(m_queuedVFXs, vfxName);
		}
		
		/// <summary>
		/// Only chains in the by-name list are killed; the result says whether one was removed.
		/// </summary>
		private bool KillVFXChain(RxWorldFXChain vfxChain)
		{
			if(m_vfxSpawnedByNameList != null)
			{
				int index = m_vfxSpawnedByNameList.indexOf(vfxChain);
				if(index != -1)
				{
					KillVFX(vfxChain);
					m_vfxSpawnedByNameList.splice(index, 1);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Drops the whole list after killing each chain; queued loads in m_queuedVFXs are left
		/// alone.
		/// </summary>
		private void KillAllVFXsSpawnedByName()
		{
			if(m_vfxSpawnedByNameList != null)
			{
				for(int i = 0; i < m_vfxSpawnedByNameList.length; ++i)
				{
					RxWorldFXChain vfxChain = m_vfxSpawnedByNameList[i];
					KillVFX(vfxChain);
				}
				m_vfxSpawnedByNameList = null;
			}
		}
		
	    // buff VFX
		protected virtual void UpdateBuffVFX()
		{
			// Stays null unless an active "Aura*" buff is found whose source is a spawner row with
			// an auraSubjectVFX value; null clears channel 1 on the next UpdateVFXChannels.
			string vfx = null;

		  	if(!isDying() && m_itemModels != null && m_itemModels.GetModel(0) != null)
			{
				System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_buffs);
				while (keys.MoveNext())
				{
					string key = Convert.ToString(keys.Current);
					// The first match in dictionary enumeration order wins when several auras are
					// active.
					if(RxString.BeginsWith(key, "Aura*"))
					{
						RxActorStateBuffData buffData = ((dynamic)m_buffs)[key] as RxActorStateBuffData;
						if(buffData.m_remainingDuration != 0)
						{
							if(RxMaster.GetSpawnerCSV().RowExists(buffData.m_sourceName)) // not in test suite
								vfx = RxMaster.GetSpawnerCSV().GetMappedString("auraSubjectVFX", buffData.m_sourceName);
							if (vfx != null)
								break;
						}
					}
				}
			}
			
			// Arguably, we should just pass in null if RxActor.getCharacterModel() fails. Shows poor error messages, pushing complexity off onto the function? Well-designed UNTIL it fails.
			// I'm actually removing the ignoreIfSet recently; this appears to be causing some occasions when the target gets an aura vfx that is unwanted, but is still visible since it is locked in
			// It was originally put in to prevet an "an aura vfx from 2 sources on same target from two different players will make the 2nd player not see particle effects for 2nd player" issue, which we've addressed.
			// But it appears to have caused problems with other things. I think it should be fine now to just change it to passing false to this function.
			PlayVFXOnChannel(1, vfx, false, false);
		}
		
		public virtual bool ReceiveBuffUpdateMessage(RxSimulation_ActorBuffUpdate msg)
		{
			// The aura check uses the group id from the message, before any rewrite.
			bool isAura = RxString.BeginsWith(msg.buffGroupId, "Aura*");
			
			string newBuffGroupId = msg.buffGroupId;
			// "Ability*" is 8 characters; stripping it and adding the stat gives one key per
			// ability and stat, for example "Ability*X" with stat 3 becomes
			// AbilityNameToSkillName("X") + "_3", so a remove message must carry the same stat to
			// find it.
			if(RxString.BeginsWith(newBuffGroupId, "Ability*"))
			{
				// add the stat type onto the abilities buff
				// since we want to allow different abilities to provide the same buff group according to different stats
				// while retaining the ability based buff group in the buff tooltip, etc. 
				newBuffGroupId = newBuffGroupId.Substring(8);
				newBuffGroupId = RxAbilities.AbilityNameToSkillName(newBuffGroupId) + "_" + msg.stat;
			}
			
			// Remove deletes the key; add creates or updates a buff only for a stat below
			// STATTYPE_NUMTYPES; any other message changes nothing, and every path returns true.
			if(msg.operation == RxSimulation_ActorBuffUpdate.OPERATION_REMOVE)
			{
				PlayScript.Support.Delete(m_buffs, newBuffGroupId);
			}
			else if(msg.operation == RxSimulation_ActorBuffUpdate.OPERATION_ADD && msg.stat < RxSimulation_ActorBuffUpdate.STATTYPE_NUMTYPES)
			{
				// check if there is already an existing buff with this groudID that we should override
				RxActorStateBuffData existingBuff = ((dynamic)m_buffs)[newBuffGroupId] as RxActorStateBuffData;
				// if there isn't then create the new buff object
				if(existingBuff == null)
				{
					existingBuff = new RxActorStateBuffData();
				}
				// now set all the references (need to do this for ones already existing)
				existingBuff.m_sourceName = msg.sourceName;
				// An existing buff is updated in place, so a repeated add resets its duration and
				// bonus rather than stacking.
				existingBuff.m_remainingDuration = msg.remainingDuration;
				existingBuff.m_stat = (int)msg.stat;
				existingBuff.m_statBonus = msg.statBonus;
				existingBuff.m_basicAttackOverride = msg.basicAttackOverride;
				existingBuff.m_duplicateGroupId = msg.duplicateGroupId;
				// store the buff
				((dynamic)m_buffs)[newBuffGroupId] = existingBuff;
				
				// need to check if we should load ability VFX because of the buff
				// since in PVE map, there's no need to load ability's VFX since ability execution is done on server done.
				if (RxMaster.IsPVP() && !isAura && GetEntityType() == RxMaster.PLAYER){
					// check whether the source must be an active ability, not a talent or something else
					RxAssetCSV heroAbilityCSV = RxGlobalAssets.s_abilitiesCSV;
					// Ability VFX are loaded only in PvP, for player entities, when a buff that is
					// not an aura comes from a row in either ability table.
					RxAssetCSV pvpAbilityCSV = RxGlobalAssets.s_pvpabilitiesCSV;
					if((pvpAbilityCSV != null && pvpAbilityCSV.RowExists(msg.sourceName)) || 
					   (heroAbilityCSV != null && heroAbilityCSV.RowExists(msg.sourceName))){
						RxAbilities.LoadOrUnloadAbilityVFX(msg.sourceName, true);
					}
				}
			}
			return true;
		}
		
		private void UpdateBuff(double deltaTime)
		{
			// Check if in hub
			bool inHub = RxMain.InHub();
			// In the hub, PvP, empty maps and pet raid maps only buffs whose source starts with
			// "ability", "Ability", "RetBonus*" or "TimedBonus*" count down; other buffs there
			// stay frozen and keep applying in GetStat. Buffs with a null source always count
			// down.
			bool inEmptyMap = RxMain.IsEmptyMap();
			bool inPvP = RxMain.IsPvPMap();
			bool inPetRaidMap = RxProgressionManager.IsInPetRaidMap();
			
			System.Collections.IEnumerator buffs = PlayScript.Dynamic.GetValueEnumerator(m_buffs);
			while (buffs.MoveNext())
			{
				RxActorStateBuffData data = (RxActorStateBuffData)buffs.Current;
				string sourceName = data.m_sourceName;
				
				// If in hub, only update if it is an Ability buff, not a Player buff 
				if((inHub || inPvP || inEmptyMap || inPetRaidMap) && sourceName != null)
				{
					bool beginsWithAbility = RxString.BeginsWith(sourceName, "ability");
					bool beginsWithAbilityUpper = RxString.BeginsWith(sourceName, "Ability");
					bool beginsWithAbilities = RxString.BeginsWith(sourceName, "RetBonus*");
					bool beginsWithTimedBonus = RxString.BeginsWith(sourceName, "TimedBonus*");
					if (!beginsWithAbility && !beginsWithAbilityUpper && !beginsWithAbilities && !beginsWithTimedBonus)
					{
						continue;
					}
				}
				
				
				// Only positive durations tick and stop at 0, which GetStat treats as expired; a
				// negative duration never changes, so that buff stays active.
				if(data.m_remainingDuration > 0)
				{
					data.m_remainingDuration -= deltaTime;
					if(data.m_remainingDuration < 0)
					{
						data.m_remainingDuration = 0;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the override of the first active buff, in enumeration order, that has a
		/// non-empty one, or null.
		/// </summary>
		public virtual string GetBuffBasicAttackOverride()
		{
			System.Collections.IEnumerator buffs = PlayScript.Dynamic.GetValueEnumerator(m_buffs);
			while (buffs.MoveNext())
			{
				RxActorStateBuffData data = (RxActorStateBuffData)buffs.Current;
				if(data.m_basicAttackOverride != null && data.m_basicAttackOverride.Length > 0 && data.m_remainingDuration != 0)
				{
					return data.m_basicAttackOverride;
				}
			}
			return null;
		}
		
	}
}
