/*
 * Points the player toward a ground position or an actor found by entity id, and ends the tutorial
 * step when the hero comes within a trigger radius or, in interact mode, when the actor is
 * clicked. Execute resolves the target. If the actor is missing or its model is not loaded, it
 * defers and runs again from a spawn or model-load callback. After that, the UI update queue calls
 * Update, which measures the x-z distance and spawns or kills a guiding arrow as the hero crosses
 * the radius. End releases every callback, the glow, the tooltip, the arrow and the three pooled
 * vectors.
 */
using System;
using engine.core;
using engine.graphics.camera;
using engine.math;
using game.actor;
using game.asset;
using game.core;
using game.graphics.vfx;
using game.ui.core;
using game.ui.tutorial;
using game.ui3d.core;
using game.ui3d.controls;
using PlayScript;
using PlayScript.DynamicRuntime;

using away3d;
using flash.events;
namespace game.ui3d.tutorial.commands{
	public class RxRequestMoveCommand3D : RxUICommand3D, RxIUpdatableElement{
		protected RxActorState m_actor;
		/// <summary>
		/// Distance in world units at which the hero counts as arrived: 400 unless the
		/// triggerradius attribute sets it, and a parsed value of 0 becomes 300.
		/// </summary>
		protected double m_triggerRadius;
		/// <summary>
		/// True when no entity id is given, so the fixed target position is used and is never
		/// overwritten from an actor.
		/// </summary>
		protected Boolean m_directToLocation;
		protected String m_entityId;
		protected Boolean m_hideArrow;
		protected String m_textId;
		protected String m_horizontalAlign;
		protected String m_verticalAlign;
		protected Boolean m_showGlow;
		/// <summary>
		/// Either "distance", where reaching the radius ends the step, or "interact", where only a
		/// click on the actor ends it and reaching the radius just removes the arrow.
		/// </summary>
		protected String m_hideCondition;
		protected RxWorldFXChain m_arrowVfx;
		/// <summary>
		/// Kept so the model-load wait is registered only once and can be detached in OnModelLoaded
		/// or End.
		/// </summary>
		protected RxCallback m_modelLoadCallback;
		protected RxTooltip m_tooltip3d;
		public RxRequestMoveCommand3D (RxXMLNode xmlData, RxUITutorialRunner scriptRunner) : base(xmlData, scriptRunner){
			this.m_triggerRadius = double.NaN;
			// These pooled vectors are freed and set to null in End; DoUpdate and OnMouseInteract
			// treat null as "step already ended".
			this.m_targetPosition = RxVector4.PoolAlloc();
			this.m_heroPosition = RxVector4.PoolAlloc();
			this.m_unitVector = RxVector4.PoolAlloc();
			this.m_triggerRadius = 400;
			this.m_hideArrow = false;
			this.m_showGlow = true;
			this.m_hideCondition = "distance";
			this.m_completed = true;
		}
		override protected Boolean LoadAttribute(String name, String value, RxXMLNode xmlData){
			Boolean val = base.LoadAttribute(name, value, xmlData);
			if (val){
				return true;
			}
			if (name == "entityid"){
				this.m_entityId = value;
			}else if (name == "hidearrow"){
				this.m_hideArrow = value == "true";
			}else if (name == "triggerradius"){
				this.m_triggerRadius = PSConverter.ToNumber(value);
				if (this.m_triggerRadius == 0){
					this.m_triggerRadius = 300;
				}
			}else if (name == "x"){
				// The y attribute is stored in z because targets lie on the ground plane and
				// distances use only x and z.
				this.m_targetPosition.x = (float)PSConverter.ToNumber(value);
			}else if (name == "y"){
				this.m_targetPosition.z = (float)PSConverter.ToNumber(value);
			}else if (name == "text"){
				this.m_textId = value;
			}else if (name == "horizontalalign"){
				if (value == "left" || value == "middle" || value == "right"){
					this.m_horizontalAlign = value;
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else if (name == "verticalalign"){
				if (value == "top" || value == "middle" || value == "bottom"){
					this.m_verticalAlign = value;
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else if (name == "showglow"){
				this.m_showGlow = value == "true";
			}else if (name == "hidecondition"){
				if (value == "interact" || value == "distance"){
					this.m_hideCondition = value;
				}else{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
			}else{
				this.PrintAttributeError(name, xmlData);
				return false;
			}
			return true;
		}
		override public void Execute(){
			// With no entity id the step heads for the fixed position, and updating can start at
			// once.
			if (this.m_entityId == String.Empty || this.m_entityId == null){
				this.m_directToLocation = true;
				RxUI.AddElementToUpdateQueue(this);
			}else{
				this.m_directToLocation = false;
				RxActorState actor = RxActor.GetFirstActorWithEntityId(this.m_entityId) as RxActorState;
				if (actor != null){
					// The actor exists but has no model yet. The item change callback re-runs
					// Execute later, while the tooltip is still shown now.
					if (actor.GetModel() == null){
						if (this.m_modelLoadCallback == null){
							this.m_modelLoadCallback = new RxCallback(new Action<RxActor>(OnModelLoaded), null);
							actor.AddItemChangeCallback(this.m_modelLoadCallback);
						}
					}else{
						this.m_actor = actor;
						if (this.m_showGlow){
							this.m_actor.SetAsTutorialTarget(true);
						}
						if (!this.m_hideArrow){
							this.CreateArrowVFX();
						}
						if (this.m_hideCondition == "interact"){
							this.m_actor.AddMouseInteractCallback(new RxCallback(new Action<RxCallback>(OnMouseInteract), null));
						}
						RxUI.AddElementToUpdateQueue(this);
					}
				}else{
					// The actor has not spawned. Execute runs again from OnEntitySpawned, and the
					// tooltip waits until then.
					RxActor.WaitForEntityToSpawn(this.m_entityId, new Action<RxActor>(OnEntitySpawned));
					return;
				}
			}
			this.ShowTooltip();
		}
		virtual protected void ShowTooltip(){
			// This guard stops a re-run of Execute from showing a second tooltip. Inside the pet
			// hub no tooltip is created, but the listeners are still added so that leaving the hub
			// shows it.
			if (PSConverter.ToBoolean(this.m_textId) && this.m_tooltip3d == null){
				if (!RxMaster.IsInPetHub()){
					this.m_tooltip3d = Rx3DDialogManager.instance.ShowBasicNotification(this.m_textId, 1, double.NaN, this.m_horizontalAlign, this.m_verticalAlign, null, null, null);
				}
				// The last argument registers weak listeners, and End removes them.
				RxGameEventDispatcher.instance.addEventListener("enterPetHub", new Action<Event>(OnEnteredOrExitedPetHub), false, 0, true);
				RxGameEventDispatcher.instance.addEventListener("exitPetHub", new Action<Event>(OnEnteredOrExitedPetHub), false, 0, true);
			}
		}
		virtual protected void OnEnteredOrExitedPetHub(Event @event){
			Boolean inPetHub = RxMaster.IsInPetHub();
			if (this.m_tooltip3d != null){
				// An existing tooltip is only hidden or shown. A missing one is created on leaving
				// the hub.
				this.m_tooltip3d.visible = !inPetHub;
			}else{
				if (inPetHub == false){
					this.ShowTooltip();
				}
			}
		}
		virtual public void Update(double delta){
			this.DoUpdate();
		}
		private RxVector4 m_unitVector;
		private RxVector4 m_targetPosition;
		private RxVector4 m_heroPosition;
		/// <summary>
		/// Returns true only when the step ended during this call; Update ignores the result.
		/// </summary>
		private Boolean DoUpdate(){
			if (this.m_targetPosition == null || this.m_heroPosition == null){
				return false;
			}
			View3D view = RxUI.GetView3D();
			RxCamera3D camera3d = view.camera;
			RxVector4 pos;
			if (this.m_directToLocation == false){
				// Returns early while the actor is still unresolved, that is, while waiting for a
				// spawn or a model load.
				if (this.m_actor == null){
					return false;
				}
				pos = this.m_actor.GetPos();
				if (pos != null){
					this.m_targetPosition.Copy(pos);
					// Height is flattened to 0 so that only horizontal separation counts toward
					// the radius.
					this.m_targetPosition.y = 0f;
					this.m_targetPosition.w = 1f;
				}
			}
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null){
				pos = player.GetPos();
				if (pos != null){
					this.m_heroPosition.Copy(pos);
					this.m_heroPosition.y = 0f;
					this.m_heroPosition.w = 1f;
				}
			}
			// Example: a target at (300, 0, 400) with the hero at the origin gives dx 300 and dz
			// 400. The length returned by Normalize3 is 500, which is above the default 400, so
			// the arrow stays up.
			double dx = this.m_targetPosition.x - this.m_heroPosition.x;
			double dz = this.m_targetPosition.z - this.m_heroPosition.z;
			// dz goes in the second component so that Normalize3 measures the x-z distance. Its
			// return value is used as that distance.
			this.m_unitVector.Set(dx, dz, 0, 1);
			double distance = RxVector4.Normalize3(this.m_unitVector, this.m_unitVector);
			if (distance <= this.m_triggerRadius){
				if (this.m_hideCondition == "distance"){
					this.OnTrigger();
					return true;
				}
				// In interact mode inside the radius, the arrow is removed but the step keeps
				// waiting for a click.
				if (this.m_arrowVfx != null){
					this.KillArrowVFX();
				}
			}else{
				// Outside the radius the arrow is recreated, so it comes back if the hero walks
				// away again, unless hidearrow is set.
				if (this.m_arrowVfx == null && this.m_hideArrow == false){
					this.CreateArrowVFX();
				}
			}
			return false;
		}
		private void CreateArrowVFX(){
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null){
				if (this.m_actor != null){
					// With an actor, the arrow aims at the actor's model. Otherwise it aims at the
					// fixed target vector.
					this.m_arrowVfx = player.SpawnVFX("tutorial_quest_arrow", player.GetModel(), this.m_actor.GetModel(), null, null, 0, 1, 0, -1, 0);
				}else{
					this.m_arrowVfx = player.SpawnVFX("tutorial_quest_arrow", player.GetModel(), null, null, this.m_targetPosition, 0, 1, 0, -1, 0);
				}
			}
		}
		private void KillArrowVFX(){
			if (this.m_arrowVfx != null){
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null){
					player.KillVFX(this.m_arrowVfx);
					// The field is cleared only when the player was found, so a later call can try
					// the kill again.
					this.m_arrowVfx = null;
				}
			}
		}
		private void OnEntitySpawned(RxActor actor){
			this.Execute();
		}
		private void OnModelLoaded(RxActor actor){
			// The one-shot callback is detached and cleared before Execute re-runs. That run now
			// finds the model and takes the loaded-actor path.
			actor.RemoveItemChangeCallback(this.m_modelLoadCallback);
			this.m_modelLoadCallback = null;
			this.Execute();
		}
		private void OnMouseInteract(RxCallback cb){
			// The pooled vectors are null once End has run, so a late click does nothing.
			if (this.m_targetPosition == null){
				return;
			}
			this.OnTrigger();
		}
		private void OnTrigger(){
			this.End(true);
		}
		override public void End(Boolean markComplete){
			// Every wait Execute may have set up is undone here, whichever path it took.
			RxActor.RemoveEntitySpawnCallback(this.m_entityId, new Action<RxActor>(OnEntitySpawned));
			RxGameEventDispatcher.instance.removeEventListener("enterPetHub", new Action<Event>(OnEnteredOrExitedPetHub), false);
			RxGameEventDispatcher.instance.removeEventListener("exitPetHub", new Action<Event>(OnEnteredOrExitedPetHub), false);
			if (this.m_modelLoadCallback != null){
				// The model-load callback hangs on the actor, so the actor is looked up again by
				// entity id to detach it.
				RxActorState waitingActor = RxActor.GetFirstActorWithEntityId(this.m_entityId) as RxActorState;
				if (waitingActor != null){
					waitingActor.RemoveItemChangeCallback(this.m_modelLoadCallback);
				}
				this.m_modelLoadCallback = null;
			}
			if (this.m_showGlow && this.m_actor != null){
				this.m_actor.SetAsTutorialTarget(false);
			}
			if (this.m_tooltip3d != null){
				this.m_tooltip3d.Hide(true);
			}
			// Freeing and nulling the vectors makes any late DoUpdate or click return without
			// touching them.
			if (this.m_targetPosition != null){
				RxVector4.PoolFree(this.m_targetPosition);
				this.m_targetPosition = null;
			}
			if (this.m_heroPosition != null){
				RxVector4.PoolFree(this.m_heroPosition);
				this.m_heroPosition = null;
			}
			if (this.m_unitVector != null){
				RxVector4.PoolFree(this.m_unitVector);
				this.m_unitVector = null;
			}
			RxUI.RemoveElementFromUpdateQueue(this);
			this.KillArrowVFX();
			base.End(markComplete);
		}
	}
}
