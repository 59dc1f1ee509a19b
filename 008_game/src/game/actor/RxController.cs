using System;
using away3d;
using away3d.containers;
using engine.core;
using engine.math;
using flash.ui;
using game.core;
using game.data;
using game.events;
using game.graphics.vfx;
using game.messages.gamedata;
using game.network;
using game.network.routines;
using game.pathfinding;
using game.quest;
using game.scene;
using game.ui.core;
using game.ui3d.skills;
using game.ui3d.core;
using engine.sound;
using game.pvp;
using PlayScript;
using _root;
using _AS3_RxController_302;

namespace game.actor
{
	/// <summary>
	/// Per-actor input controller. Only the actor whose player index matches the simulation's
	/// player index is updated, and only the "mouse" controller name drives MouseUpdate.
	/// </summary>
	public class RxController : _root.Object
	{
		
		private string m_controllerName;
		private string m_state;
		private bool m_debounce;
		private bool m_envNav;
		private bool m_targetNav;
		private bool m_action;
		public int m_hold;
		private int m_node;
		public bool m_teleport;
		public RxVector4 m_mousePos3D;
        public string m_ability;
        public int m_abilityIndex;
        public int m_held;
        public bool m_ignoreTargets;
        private int m_clicked;

        private RxGameCamera m_gameCamera;

        private int m_cachedNode;
        private RxNavMesh m_cachedNav;
        private RxVector4 m_cachedPos;

        /// <summary>
        /// The auto attack object can choose to bind to the target selected by mouse click.
        /// </summary>
        private bool m_useAutoAttack;
        private bool m_autoCounterAttackEnabled;
        private bool m_useAutoGoldPickup;
        
        private double m_cursorDeadZoneStartSqr;
        private double m_cursorDeadZoneActiveSqr;

        private ControlValues m_controlValues;

        // Movement indicator members
        private bool m_movementIndicatorTimerRunning;
        private double m_movementIndicatorAccumulator;
        private double m_movementIndicatorTimeSinceFire;

        // Special condition for movement VFX: fire when mouse move has stopped and has actually moved away from a target
        private bool m_movePending;
        private string m_movePendingForState;
        
        private bool m_autoplay;
        private RxAutobot m_autobot;

        private bool m_wayfindingArrowOn;
        private RxWorldFXChain m_arrowVfx;
        private double m_arrowUpdateTime;
        private RxActorState m_guideWaypoint;
        private RxActor m_actor;
        private RxHeroLocal m_heroLocal;

        private bool m_autoplayServerVarEnabled;
        private bool m_autoplayClientVarDisabled;
        private _root.Array m_incompatibleAbilities; // lowercase identifiers in CSV launch parameters

        public RxController( string controllerName, RxGameCamera gameCamera, RxActor actor )
		{
            // Allocated once and then overwritten each tick in MouseUpdate, so it is never
            // reallocated per frame.
            m_cachedPos = new RxVector4(0, 0, 0, 0);
            // NaN until the launch parameters are read below. Any comparison against NaN is false,
            // so a dead-zone check made before then would never pass.
            m_cursorDeadZoneStartSqr = Double.NaN; // squared!
            m_cursorDeadZoneActiveSqr = Double.NaN; // sqaured!

            m_movementIndicatorAccumulator = Double.NaN;
            // Starts at MaxValue so the first tick counts as "long since the last indicator
            // fired". Adding deltaTime to MaxValue stays at MaxValue and does not overflow to a
            // smaller number.
            m_movementIndicatorTimeSinceFire = Double.MaxValue;

            // Overwritten on every Update from the master flag and the server and client vars, so
            // this initial value only matters before the first Update.
            m_autoplay = true;

            m_actor = actor;
            if (actor is RxHeroLocal) {
                m_heroLocal = actor as RxHeroLocal;
            }

			m_controllerName = controllerName;
            SetActionFlagInternal(false);
			m_hold = 0;
            SetNode(-1);
			m_mousePos3D = new RxVector4( 0, 0, 0, 0);
			m_debounce = false;
			m_envNav = false;
			m_targetNav = false;
			m_teleport = false;
            // The options are set false and then set again below. Only the last call for each
            // option counts: auto attack and auto counter attack both end up true, and gold pickup
            // ends up true.
            SetAutoAttackOption(false);
            SetAutoCounterAttackOption(false);
            SetAutoGoldPickupOption(true);
            SetAutoAttackOption(true);
            SetAutoCounterAttackOption(true);

            m_held = 0;
			m_clicked = 0;

            m_gameCamera = gameCamera;

            double start = RxLaunchParameters.GetNumber("cursorDeadZoneStart");
            double active = RxLaunchParameters.GetNumber("cursorDeadZoneActive");
            // Stored squared so MouseUpdate can compare against DistanceSquared3 without a square
            // root. For example, a start radius of 30 is stored as 900.
            m_cursorDeadZoneStartSqr = start * start;
            m_cursorDeadZoneActiveSqr = active * active;

            m_controlValues = new ControlValues( true, true );

            m_wayfindingArrowOn = RxLocalSettings.GetBoolean("showWaypoints");
            if (RxGameEventDispatcher.instance != null) {
                // The listener is registered with weak reference true, so the dispatcher does not
                // keep this controller alive. The toggle re-reads the local setting rather than
                // flipping the flag.
                RxGameEventDispatcher.instance.addEventListener("toggleWayfindingArrow", new Action<RxGameEvent>(OnToggleWayfindingArrow), false, 0, true);
            }

            RxGameData_ServerTuningVariables autoplayVars = RxServerVars.instance.GetServerVars();
            // Any nonzero server value enables the feature. Only zero disables it.
            m_autoplayServerVarEnabled = !(autoplayVars.autoplayFeatureEnabled == 0);

            if (RxLaunchParameters.Exists("clientDisableAutoplay")) {
                m_autoplayClientVarDisabled = RxLaunchParameters.GetBoolean("clientDisableAutoplay");
            }

            if (RxLaunchParameters.Exists("autoplayIncompatibleAbilities")) {
                string incompatibleAbilityCsvString = RxLaunchParameters.GetString("autoplayIncompatibleAbilities");
                // The list is left null when the parameter exists but is empty.
                // IsAbilityIncompatibleWithAutoplay treats null the same as an empty list.
                if (!string.IsNullOrEmpty(incompatibleAbilityCsvString) && incompatibleAbilityCsvString.Length > 0) {
                    m_incompatibleAbilities = incompatibleAbilityCsvString.split(",");
                }
            } else {
                // By default empty
                m_incompatibleAbilities = new _root.Array();
            }
        }

        public virtual string type { get { return m_controllerName; } }

        /// <summary>
        /// Slots 4 to 8 are the only ones checked. Slots below 4 and slots 9 and above always
        /// return false.
        /// </summary>
        public virtual bool IsAbilityIncompatibleWithAutoplay(int slot)
        {
            if (m_heroLocal == null) {
                return false;
            }

            if ((m_incompatibleAbilities == null) || (m_incompatibleAbilities.length <= 0)) {
                return false;
            }

            if ((slot < 4) || (slot >= 9)) {
                // Basic attack and item abilities are not incompatible
                return false;
            }

            var specialAbilities = m_heroLocal.GetSpecialAbilities();
            // Guards against slots past the end of the hero's special ability list. The slot
            // number is used directly as the index into that list.
            if ((specialAbilities == null) || (slot > (specialAbilities.length - 1))) {
                return false;
            }

            // For special abilities (second bar), 1.0 is appended
            // In this case we need to trim it off for comparison with the list of incompatible abilities
            string lowerCaseAbilityId = specialAbilities[slot];

            if (lowerCaseAbilityId == null) {
                return false;
            }

            // Keeps the text before the first "*". If there is no "*", indexOf gives -1, so the
            // string is cut to nothing and the empty check below returns false.
            lowerCaseAbilityId = lowerCaseAbilityId.substring(0.0, lowerCaseAbilityId.indexOf("*"));

            if ( lowerCaseAbilityId.Length == 0) {
                return false;
            }

            // Exact, case-sensitive match. The launch parameter list is expected in lowercase, so
            // the id taken from the ability list must match that case as well.
            if (m_incompatibleAbilities.indexOf(lowerCaseAbilityId) >= 0) {
                return true;
            }

            return false;
        }

        private void OnToggleWayfindingArrow(RxGameEvent e = null)
        {
            m_wayfindingArrowOn = RxLocalSettings.GetBoolean("showWaypoints");
        }
        
        private void SetActionFlagInternal( bool value )
        { 
            m_action = value;
        } 

        /// <summary>
        /// Sets the action flag which is used by the actor to perform the actions corresponding to the currently selected ability.
        /// Do not call this from actor, only call this from the controller through the use of the SetActionFlagInternal property.
        /// This may be called externally for unit tests.
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetActionFlag( bool value )
        {
            // Same effect as SetActionFlagInternal. It is kept public so code outside the
            // controller can set the flag.
            m_action = value;
        } 

        public virtual bool IsAutoPlayEnabled()
        {
            if (m_autobot == null) {
                return false;
            }

            return m_autobot.IsEnabled();
        }
        
        public virtual bool IsActionFlagSet() { return m_action; }
        public virtual bool GetIsAutoplaying() { return m_autoplay; } 

        public virtual void OnAbilitySelect(int index)
        {
            // When autoplay is on, picking an incompatible ability clears the action bar selection
            // so the bot never sees it as the chosen ability.
            if (m_autoplay && IsAbilityIncompatibleWithAutoplay(index)) {
                RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
                if (actionBar != null)
                {
                    actionBar.SetSelectedAbilityIndex(-1);
                }
                return;
            }

            if (m_heroLocal != null)
            {
                // An index of -1 deselects. That is still allowed while stunned or silenced in
                // PvP, but selecting a real ability is not.
                if ( RxMaster.IsPVP() && (index != -1))
                {
                    if (m_heroLocal.IsStunned() || m_heroLocal.IsSilenced())
                    {
                        return;
                    }
                }

                m_heroLocal.OnAbilitySelect(index);
            }
        }

        /// <summary>
        /// Used by a human controlled character.
        /// </summary>
		public virtual void Update( View3D view, RxNavMesh nav, RxActor actor, double deltaTime, string state )
		{
            // Recomputed every tick. Once the level is complete, MouseUpdate clears the master
            // flag, so this expression stays false from then on.
            m_autoplay = RxMaster.GetIsAutoplayEnabled() && m_autoplayServerVarEnabled && !m_autoplayClientVarDisabled; // When AP gets turned off it should stay off

			if( m_state != state ) { m_state = state; }
			
            // The action flag and the hold are reset every tick. MouseUpdate must set them again
            // for an action to persist, so a skipped tick means no action.
            SetActionFlagInternal(false); 

			m_hold = 0;

            m_controlValues.doRespond = true;
            m_controlValues.doUpdate = true;

            // Overwrites both flags on the shared ControlValues instance. The values set just
            // above are only defaults.
            SetupController( actor, m_controlValues ); 

            if ( m_controlValues.doUpdate ) { 
                switch ( m_controllerName ) {
                    case "mouse" :
                        //--
                        //-- Call controller function to initialize or update member variables before responding.
                        //--
                        MouseUpdate( view, nav, actor, deltaTime, state, m_controlValues.doRespond );
                        break;
                }
            }
		}

        // This controller is created for each entity, but want only hero1 to recieve control inputs.
        private void SetupController( RxActor actor, ControlValues controlValues )
        {
            RxActorState actorState = actor as RxActorState;
            // A non-state actor, or one that belongs to a different player, gets neither an update
            // nor a response.
            if ( (actorState != null) && (RxSimulation.GetPlayerIndex() == actorState.GetPlayerIndex()) ) {
                controlValues.doUpdate = true;
                controlValues.doRespond = true;
            }
            else {
                controlValues.doUpdate = false;
                controlValues.doRespond = false;
            }
        }

        /// <summary>
        /// Empty on purpose. The debounce flag is only ever set directly in MouseUpdate, when a
        /// pickup is clicked.
        /// </summary>
        public virtual void Debounce() { }

        public virtual void UnDebounce()
        {
            m_debounce = false;
        }

        public virtual bool IsDebounced()
        { 
            return m_debounce;
        }

        public virtual void SetEnvNav( bool on )
        { 
            m_envNav = on;
        }
        public virtual void SetTargetNav( bool on )
        {
            m_targetNav = on;
        }
        public virtual bool IsEnvNav()
        {
            return m_envNav;
        } 
        public virtual bool IsTargetNav()
        {
            return m_targetNav; 
        }

        /// <summary>
        /// Sets whether the controller should automatically send the hero character into combat
        /// upon selecire a character, by clicking on the character.
        /// </summary>
        /// <param name="useAutoAttack">true to enable auto attacks upon character selection.</param>
        public virtual void SetAutoAttackOption( bool useAutoAttack )
        {
            m_useAutoAttack = useAutoAttack;
        }

        /// <summary>
        /// Gets whether the controller should automatically send the hero character into combat
        /// upon selecire a character, by clicking on the character.
        /// </summary>
        public virtual bool GetAutoAttackOption()
        {
            // Hub check comes first, so in the hub the stored option is ignored and false is
            // returned.
            bool isInHub = RxMain.InHub();
            if (isInHub) {
                // No auto attack behaviors in Hub!
                return false;
            }

            return m_useAutoAttack;
        }

        /// <summary>
        /// Sets whether the controller should automatically send the hero character into combat when 
        /// attacked.  This option is perpetual (always on once set to true) and can be turned off
        /// by setting it to false.
        /// </summary>
        /// <param name="autoCounterAttackEnabled">true to automatically attack when avatar is attacked.</param>
        public virtual void SetAutoCounterAttackOption( bool autoCounterAttackEnabled )
        {
            m_autoCounterAttackEnabled = autoCounterAttackEnabled;
        }

        /// <summary>
        /// Gets whether the controller should automatically send the hero character into combat when 
        /// attacked.  This option is perpetual (always on once set to true) and can be turned off
        /// by setting it to false.
        /// </summary>
        public virtual bool GetAutoCounterAttackOption()
        {
            bool isInHub = RxMain.InHub();
            if (isInHub) {
                // No auto attack behaviors in Hub!
                return false;
            }

            string currentState = null;
            RxHeroLocal hero = RxHeroLocal.FindPlayer();
            RxStateMachine stateMachine = hero == null ? null : hero.GetStateMachine();
            currentState = stateMachine == null ? null : stateMachine.CurrentState == null ? null : stateMachine.CurrentState.Name;

            // Counter attack only applies while the local hero's state machine is in "idle". With
            // no hero or no state, the result is false.
            return (m_autoCounterAttackEnabled && currentState == "idle");
        }

        /// <summary>
        /// Sets whether the controller should automatically pick up gold without 
        /// input from the human user.
        /// </summary>
        /// <param name="useAutoGoldPickup">true to enable picking up gold without user input.</param>
        public virtual void SetAutoGoldPickupOption( bool useAutoGoldPickup )
        {
            m_useAutoGoldPickup = useAutoGoldPickup;
        }

        /// <summary>
        /// Gets whether the controller should automatically pick up gold without 
        /// input from the human user.
        /// </summary>
        public virtual bool GetAutoGoldPickupOption()
        {
            return m_useAutoGoldPickup;
        }

        /// <summary>
        /// Handle attack case.
        /// </summary>
        private bool AttackClick( RxActor actor )
        {
            if (actor == null) {
                return (false);
            }

            RxSequence sequence = actor.GetSequence();

            // A chain is only considered once the current sequence has run past the
            // "chainWindowStart" time. Before that the method returns false and leaves
            // CheckForChain alone.
            double timeTilStop = RxLaunchParameters.GetNumber("chainWindowStart");
            if ((actor.GetTarget() != null) && (sequence != null) && ( sequence.CurrentTime >= timeTilStop )) {
                // A left click sets m_clicked to 1 on a bound target and to 0 on empty ground.
                // m_clicked keeps its value across ticks until the next click changes it.
                if (RxMouse.leftClicked && RxBound.GetTargetedActor() != null ) {
                    m_clicked = 1;
                }
                if (RxMouse.leftClicked && RxBound.GetTargetedActor() == null) {
                    m_clicked = 0;
                }
                if (!RxMouse.leftDown) {
                    m_held = 0;
                }

                // If no click or hold is recorded, the chain request is consumed by clearing
                // CheckForChain. A later click in the same sequence then cannot chain.
                if (sequence.CheckForChain) {
                    if (m_clicked == 1 || m_held == 1) {
                        return (true);
                    }
                    else {
                        sequence.CheckForChain = false;
                    }
                }
                else {
                    sequence.CheckForChain = false;
                }

            }
            return (false);
        }

        /// <summary>
        /// Handle the help case.
        /// </summary>
        private bool HelpClick( RxActor actor )
        {
            if (actor.GetTarget() != null) {

                if ( RxMouse.leftClicked && RxBound.GetTargetedActor() != null ) {
                    m_clicked = 1;
                }

                if ( RxMouse.leftClicked && RxBound.GetTargetedActor() == null ) {
                    m_clicked = 0;
                }

                if ( !RxMouse.leftDown ) {
                    m_held = 0;
                }

                if ( actor.GetSequence().CheckForChain ) {
                    if ( m_clicked == 1 || m_held == 1 ) {
                        return (true);
                    }
                    else {
                        actor.GetSequence().CheckForChain = false;
                    }
                }
                else {
                    actor.GetSequence().CheckForChain = false;
                }
            }
            return (false);
        }

		/// <summary>
		/// Call per tick
        /// Controlling function for input.  Establishes debounce values, cursor behavior and response options.
		/// </summary>
		/// <param name="view">Pointer to the main scene renderer.</param>
		/// <param name="nav">Pointer to the stage's environmental geometry navigation information.</param>
		/// <param name="respond">Whether to respond to the input</param> 
		public virtual void MouseUpdate( View3D view, RxNavMesh nav, RxActor actor, double deltaTime, string state, bool respond ) 
		{
            //-------------------------------------

            m_arrowUpdateTime += deltaTime;

            // In PvP, a stunned hero or a match that is not running returns before any input is
            // handled. The wayfinding arrow also does not update in that case.
            RxHeroLocal playerActor = null;
            if (actor is RxHeroLocal) {
                playerActor = actor as RxHeroLocal;

                // Block more actions in PvP when matchState is not running
                if (RxMaster.IsPVP())
                {
                    if (playerActor.IsStunned())
                    {
                        return;
                    }

                    if (!RxPvPManager.instance.GetMatchRunning())
                    {
                        return;
                    }
                }
            }

            RxActorState guideWaypoint;
            if (m_wayfindingArrowOn) {
                if (playerActor != null) {
                    // The guide waypoint is re-queried at most every 0.2 seconds, or straight away
                    // when no arrow exists yet.
                    if ( (m_arrowVfx == null) || m_arrowUpdateTime > .2 ) {
                        m_arrowUpdateTime = 0;
                        if (m_autobot == null) {
                            // The autobot is created lazily here for waypoint guidance even when
                            // autoplay is off. The autoplay branch below reuses the same instance.
                            m_autobot = new RxAutobot(playerActor, m_gameCamera, nav);
                        }
                        guideWaypoint = m_autobot.GetWaypointForGuiding();
                        if (guideWaypoint != null) {
                            // The arrow is tied to one waypoint model, so a change of waypoint
                            // needs a new VFX rather than a retarget.
                            if ((guideWaypoint != m_guideWaypoint) && (m_arrowVfx != null)) {
                                // Destroy the existing vfx first, we will create a new one below
                                playerActor.KillVFX(m_arrowVfx);
                                m_arrowVfx = null;
                            }
                            m_guideWaypoint = guideWaypoint;
                            if (m_arrowVfx == null) {
                                m_arrowVfx = playerActor.SpawnVFX("tutorial_quest_arrow_blue", playerActor.GetModel(), m_guideWaypoint.GetModel(), null, null, 0, 1, 0, -1, 0);
                            }
                        }
                        else if (m_guideWaypoint != null && m_arrowVfx == null)
                        {
                            m_arrowVfx = playerActor.SpawnVFX("tutorial_quest_arrow_blue", playerActor.GetModel(), m_guideWaypoint.GetModel(), null, null, 0, 1, 0, -1, 0);
                        }
                    }
                }
            } else if (m_arrowVfx != null) {
                // We turned off waypoint arrow and still have a lingering guide waypoint arrow on the screen.  Kill it!
                playerActor.KillVFX(m_arrowVfx);
                m_arrowVfx = null;
            }

            bool hasTarget;
            if (m_autoplay && (playerActor != null)) {
                m_ignoreTargets = false;

                if (m_autobot == null) {
                    m_autobot = new RxAutobot(playerActor, m_gameCamera, nav);
                }
                // Normally auto bot will call into update properly to turn on and off itself, but this is a edge case
                // which enables auto bot when it shouldn't be able to
                if (!m_autobot.IsEnabled()) {
                    // Forces the bot on. The shown code has no other place that enables it while
                    // autoplay is active.
                    m_autobot.Enable(true);
                }

                hasTarget = m_autobot.Update(this, view, nav, deltaTime);
                // While the bot has a target, it owns movement. Its node is stored for the later
                // move message, and all manual input below is skipped this tick.
                if (hasTarget) {
                    SetNode(m_autobot.GetTargetNode());
                    // hacking the following: needs to get the node the autobot wants to in order to pass it into a SendMoveInputAction call elsewhere in here
                    return;
                }

                if (RxQuestManager.IsLevelComplete()) {
                    // Turn AP off when a quest is complete, autoplay should not continue beyond a quest
                    RxMaster.SetAutoplayEnabled(false);
                    // The local flag is cleared as well as the master flag, so the rest of this
                    // tick runs as manual input.
                    m_autoplay = false;
                    RxGameEventDispatcher.instance.OnAutoplayChange();
                }
            }

            // If autobot is still enable we need to turn it off
            if ((m_autobot != null) && m_autobot.IsEnabled() && !m_autoplay) {
                m_autobot.Enable(false);
            }
            
            bool inPetRaid = RxMaster.IsInPetRaid();

            RxHeroLocal controllingHero = actor as RxHeroLocal;
            if (controllingHero != null)
            {
                // This stops movement but keeps the intended path. Shift pauses the hero, and
                // releasing it resumes the move without a new click.
                if (RxKeyboard.IsPressed((int)Keyboard.SHIFT) || inPetRaid)
                {
                    // Set acceleration to zero while keeping the direction vector (intended path) the same
                    // so that shift can momentarily stop character movement then allowing them to get movement back on without re-clicking on the ground themselves
                    controllingHero.StopMovement();
                }
            }

			// Control, or being in a pet raid, suppresses target selection. Only one of the
			// branches below enables selection again.
			if( RxKeyboard.IsDown( (int)Keyboard.CONTROL ) || inPetRaid )
			{
				m_ignoreTargets = true;
				RxBound.DisableSelection( true );
			}
			else
			{
				RxBound.DisableSelection( false );

				// If the right mouse bbutton is clicked and the left mouse button is not then 
				// we want to ignore targeted entities.  The right click is for zooming the camera.
				//
				if( RxMouse.rightDown == true )
				{
					// The right button takes priority over the left. With both held, targets are
					// ignored.
					m_ignoreTargets = true;
				}
				else if( RxMouse.leftDown == true )
				{
					m_ignoreTargets = false;
				}

                if (controllingHero != null && controllingHero.abilitiesUsable == false) {
                    m_ignoreTargets = true;
                }

                // In PvP a silenced hero cannot pick targets. Only a local hero is checked.
                if (RxMaster.IsPVP() && controllingHero != null && controllingHero.IsSilenced())
                {
                    m_ignoreTargets = true;
                }
			}

            // y is stored in z, following the x/z ground-plane use of RxVector4 elsewhere in this
            // class.
            m_cachedPos.x = RxMouse.x;
            m_cachedPos.z = RxMouse.y;
            m_cachedNav = nav;
            // The mouse is projected onto the nav mesh and snapped to its nearest node. That node
            // becomes m_node, which is the default move destination used later.
            RxNavMesh.Get3DFrom2D( m_mousePos3D, view, nav, RxMouse.x, RxMouse.y );
			m_cachedNode = RxPath.GetNearestNode( nav, m_mousePos3D );
            SetNode(m_cachedNode, true);

            // Determine if the controlled actor is targeting anyone at the moment.
            //
            int targetType     = -1;
            RxActor targetedActor  = RxBound.GetTargetedActor();
            uint targetedState = RxBound.GetState(); 

			if( targetedActor != null )
			{
				targetType = targetedActor.GetEntityType();

                if (targetedActor.GetPos() == null) {
                    RxLog.Error( "Bound actor has a null position", Object_fn.Object( new string[] { "entityId", "spawnerName" }, new object[] { targetedActor.GetEntityId(), targetedActor.GetSpawnerName() } ) );
                }
			}

            //
            // mouse dead zone
            // If the mouse cursor isn't within a threshold from the conrtolled character, 
            // we make collision checks with, or 'grab' things that we otherwise wouldn't.
            //
            if ( targetedActor == null ) {
                // With no target under the cursor, a click too near the hero is treated as "stay
                // here". A wider radius applies once env navigation is already active.
                double distanceToClickSq = RxVector4.DistanceSquared3(actor.GetPos(), m_mousePos3D); 
                double thresholdSq = m_envNav ? m_cursorDeadZoneActiveSqr : m_cursorDeadZoneStartSqr;
                // m_node of -1 means no usable node was found under the cursor. The hero's own
                // closest node is used instead, and the tick ends.
                if ( m_node == -1 || distanceToClickSq < thresholdSq ) {
                    SetNode( actor.m_pathMover.GetClosestNode() );
                    return;
                }
            }

			// Releasing both buttons clears all hold, click and navigation state, so the next
			// press starts a new interaction.
			if( !RxMouse.leftDown && !RxMouse.rightDown ) {
				SetActionFlagInternal(false);
				m_held = 0;
				m_clicked = 0;
				m_hold = 0;
				m_envNav = false;
				m_targetNav = false;
			}

            //-------------------
			// Click sounds.
            //

            if (RxMouse.leftClicked && targetedActor != null) {
                int entityType = targetedActor.GetEntityType();
                if (entityType == (int)game.data.eRxEntityType.PICKUP) {
				    RxSoundTable.Play("ui", "uiButtonClick");
                }
                else if (entityType == (int)game.data.eRxEntityType.GATEWAY && RxMain.InHub()) {
                    // In the hub, clicking a gateway interacts with it and clears mouse-down so
                    // the same click does not also start a move.
                    targetedActor.OnMouseInteract();
                    RxMouse.ClearMouseDown();
                    return;
                }
            }

            //-------------------
            // Movement Indicator Logic.
            //
            if (RxLaunchParameters.GetBoolean("movementIndicatorEnabled") && !inPetRaid) {
                double timeBetweenSnaps = RxLaunchParameters.GetNumber("movementIndicatorFireInterval");
                m_movementIndicatorTimeSinceFire += deltaTime;

                bool fireEvent = false;

                // A ground click or any right click fires the indicator and restarts the repeat
                // timer.
                if ((RxMouse.leftClicked && targetedActor == null) || RxMouse.rightClicked) {
                    fireEvent = true;
                    m_movementIndicatorTimerRunning = true;
                    m_movementIndicatorAccumulator = 0;
                }

                // add time to the accumulator if the timer is running
                if (m_movementIndicatorTimerRunning && RxLaunchParameters.GetBoolean("movementIndicatorFireWhileHeldEnabled")) {
                    m_movementIndicatorAccumulator += deltaTime;

                    // While held, a hover over a target suppresses the indicator. Otherwise it
                    // repeats once more than movementIndicatorFireInterval has built up, and the
                    // accumulator then resets to 0.
                    if (targetedActor != null) {
                        fireEvent = false;
                    } else if (m_movementIndicatorAccumulator > timeBetweenSnaps) {
                        fireEvent = true;
                        m_movementIndicatorAccumulator = 0;
                    }

                    // Kill the timer whenever we are not holding down a button
                    if (!RxMouse.leftDown && !RxMouse.rightDown) {
                        m_movementIndicatorTimerRunning = false;
                        fireEvent = false;
                    }
                }

                if (fireEvent && !RxUI.IsSpotlightVisible() && playerActor != null && playerActor.GetScene() != null) {
                    playerActor.SpawnVFXInScene(playerActor.GetScene(), RxLaunchParameters.GetString("movementIndicatorVFX"), null, null, m_mousePos3D);

                    m_movementIndicatorTimeSinceFire = 0;
                }
            }


			#region state: idle, run, radiusattack, helpfriendly, targetradiusattack   -- (pick, patrol, delay, death, attacknode, react, spawning, waiting, chainattack, projectileattack, basicattack)
	
			int node;
    		switch( state )
			{
				case "helpfriendly":
				{
					if( HelpClick( actor ) )
					{
						// m_hold is only set when respond is true, but Debounce runs either way.
						if( respond ) { m_hold = 1; }
                        Debounce();

						if( respond )
						{
							m_held = 1;
							m_clicked = 0;
                            SetActionFlagInternal(true);

                            m_ability = actor.GetCurrentAbility();
                            m_abilityIndex = actor.GetCurrentAbilityIndex();
						}
					}
				} break;

                //attackclick
				case "sequencewait":
                case "attacknode":        
				case "basicattack":       
				case "radiusattack":
                case "targetradiusattack":
                case "projectileattack":  
                case "chargeattack":
                case "buff":
				case "react":
				{
					if(AttackClick( actor ) == true )
					{
						if( respond ) { m_hold = 1; }
                        Debounce();
						
						if( respond )
						{
							m_held = 1;
							m_clicked = 0;
                            SetActionFlagInternal(true);

                            m_ability = actor.GetCurrentAbility();
                            m_abilityIndex = actor.GetCurrentAbilityIndex();
						}
					}
				} break; 

                default:
                {
                    if ( RxMouse.leftDown || RxMouse.leftClicked ) {
                        //-- Attack target if we're not targeting the env, we're using a target, and the target isn't a corpse.
                        if ( m_envNav == false && m_ignoreTargets == false && targetedActor != null && targetType != (int)RxEntityType.CORPSE ) {
                            if ( respond ) { m_hold = 1; }

                            // The action flag fires only on the first tick of a target engagement.
                            // While m_targetNav stays true, holding the button keeps the hold
                            // without sending a new action.
                            if ( m_targetNav == false ) {
                                SetActionFlagInternal(true);
                                m_targetNav = true;
                                Debounce();
                            }

                            if( respond )
                            {
                                m_held = 1;
                                m_clicked = 0;

                                m_ability = actor.GetCurrentAbility();
                                m_abilityIndex = actor.GetCurrentAbilityIndex();
                                m_gameCamera.SetTargetPosition( targetedActor.GetPos() );
                            }
                        }
                    }

                    //-------------------
                    // Auto attack.
                    //
                    if (GetAutoAttackOption() && !IsActionFlagSet()) {
                        // While targets are ignored, the hero's target is set to whatever is bound
                        // under the cursor, and that may be null. That clears the current target.
                        if (m_ignoreTargets && playerActor != null) {
                            playerActor.SetTarget( targetedActor );
                        }
                        else if (targetedActor != null && playerActor != null && playerActor.IsOpponent(targetedActor) && !RxUI.IsSpotlightVisible()) {
                            // Set ourself as attacking!
                            playerActor.SetTarget(targetedActor);

                            SetActionFlagInternal(true);
                            m_held      = 1;
                            m_hold      = 1;
                            m_clicked   = 0;
                            m_targetNav = true;
                            m_envNav    = false;

                            m_ability = actor.GetCurrentAbility ();
                            m_abilityIndex = actor.GetCurrentAbilityIndex ();
                            m_gameCamera.SetTargetPosition (targetedActor.GetPos());
                        }
                    }
                } break; 
            }
			
			#endregion

            // While debounced and the button is still down, input is skipped unless the cursor is
            // firmly bound to an actor. Releasing the button clears the debounce.
            if ( m_debounce ) {
                if ( !RxMouse.leftDown ) {
                    m_debounce = false;
                }
                else if ( targetedState != RxBound.STATE_LOCK_MOVE ) {
                    return;
                }
            }


            #region state: basicattack, helpfriendly, idle

            if (!m_ignoreTargets && targetedActor != null && targetType == (int)RxEntityType.ENTITY_TYPE_ITEM)
            {
                // Clicking a pickup stops the hero and debounces. Moving to the pickup is left to
                // other code, and this tick does not start a move.
                if(RxMouse.leftClicked)
                {
                    m_debounce = true;
                    if (playerActor != null)
                    {
                        playerActor.StopMovement();
                    }
                    return;
                }
            }
        

			#endregion


			#region state: idle, run, delay, pick, patrol, spawning, waiting

			int d = 0;

            //Movement key code system:  VideoCapture
            uint videoCaptureSetup = (uint) RxLaunchParameters.GetInt( "videoCaptureSetup" );
			switch( state )
			{
                case "idle":        
                case "run":        
                case "radiusattack":    
                case "helpfriendly":    
                case "targetradiusattack":
                case "pick":
                    {
                        RxVector4 p = null;
                        RxVector4 nodePos = null;
                        // When "keyboardMove" is 1, an arrow key picks a point 50 units from the
                        // hero's closest node. The key-to-axis mapping is the one coded here.
                        if( RxLaunchParameters.GetInt( "keyboardMove" ) == 1 )
                        {
                            if( RxKeyboard.IsDown( (int)Keyboard.DOWN ) )
                            {
                                //Requested movement to right.
                                p = RxVector4.PoolAlloc();
                                p.Copy( nav.GetNodePos( actor.m_pathMover.GetClosestNode() ));
                                p.x += 50;
                            }
                            else if( RxKeyboard.IsDown( (int)Keyboard.UP ) )
                            {
                                //Requested movement to left.
                                p = RxVector4.PoolAlloc() ;
                                p.Copy( nav.GetNodePos( actor.m_pathMover.GetClosestNode() ) );
                                p.x -= 50;
                            }
                            else if( RxKeyboard.IsDown( (int)Keyboard.LEFT ) )
                            {
                                //Requested movement to top.
                                p = RxVector4.PoolAlloc();
                                p.Copy( nav.GetNodePos( actor.m_pathMover.GetClosestNode() ) );
                                p.z += 50;
                            }
                            else if( RxKeyboard.IsDown( (int)Keyboard.RIGHT ) )
                            {
                                //Requested movement to bottom.
                                p = RxVector4.PoolAlloc();
                                p.Copy( nav.GetNodePos( actor.m_pathMover.GetClosestNode() ) );
                                p.z -= 50;
                            }
                        }

                        if ( !inPetRaid ) {
                            // don't move if in a pet raid!!
                            if ( RxMouse.leftDown || RxMouse.rightDown || p != null) {
                                if (targetedActor != null && !m_ignoreTargets) { // virtual environment
                                    m_envNav    = false;
                                    m_targetNav = true;
                                    SetActionFlagInternal(true);

                                    // A corpse clears the action flag and turns off respond for
                                    // the rest of this tick. That stops the hold and keeps the
                                    // camera from following it.
                                    if ( targetType == (int)RxEntityType.CORPSE ) {
                                        SetActionFlagInternal(false);
                                        respond = false;
                                    }

                                    if ( respond ) {
                                        m_held = 1;
                                        m_clicked = 0;

                                        m_ability = actor.GetCurrentAbility();
                                        m_abilityIndex = actor.GetCurrentAbilityIndex();
                                        m_gameCamera.SetTargetPosition( targetedActor.GetPos() );
                                    }
                                
                                } else if (RxMaster.IsInPetHub()) { // HACKS: draggin for the pet hub
                                    if (RxMouse.leftDown) {
                                        m_envNav = true; 
                                        SetActionFlagInternal(false);
                                    }
                                
                                } else if ((RxMouse.rightDown && RxUI3DStage.instance.rightMouseDownTarget == null) || 
                                           (RxMouse.leftDown && RxKeyboard.IsDown( (int)Keyboard.SHIFT ) == false)) {
                                    if (actor.CanMove()) {
                                        m_envNav = true;
                                        m_targetNav = false;

                                        if (p != null)
                                        {
                                            // This should set the node closest to where we pressed the arrow button
                                            node = actor.m_pathMover.GetClosestNode();
                                            // Takes the first neighbour of the hero's node whose
                                            // squared distance to the key point is under 25,
                                            // meaning within 5 units. If none qualifies, the
                                            // hero's own node is used.
                                            for (d = 0; d < nav.GetNodeNumConnect(node); d++)
                                            {
                                                int n = nav.GetNodeConnect(node, d);
                                                double dist = RxVector4.DistanceSquared3(p, nav.GetNodePos(n));

                                                if (dist < 25)
                                                {
                                                    node = n;
                                                    break;
                                                }
                                            }
                                        }
                                        else if (videoCaptureSetup > 0 )
                                        {
                                            if ( RxKeyboard.IsDown( (int)Keyboard.V ) )
                                            {
                                                node = RxNavMesh.GetNodeIndex( view, nav, RxMouse.x, RxMouse.y );
                                                // A cursor off the mesh falls back to the hero's own
                                                // node, so the move is a no-op.
                                                if( node == -1 ) {
                                                    node = actor.m_pathMover.GetClosestNode();
                                                }
                                                nodePos = nav.GetNodePos( node );
                                                if ( nodePos == null ) {
                                                    RxLog.Error( "Node position is null", Object_fn.Object( new string[] { "nodeIndex" }, new object[] { node } ) );
                                                }
                                                m_gameCamera.SetTargetPosition( nodePos );
                                            }
                                            else {
                                                node = actor.m_pathMover.GetClosestNode();
                                            }
                                        } 
                                        else {
                                            // Normal case, move to 3d point we created for the actor in this update call
                                            node = m_node;
                                            nodePos = nav.GetNodePos( node );
                                            m_gameCamera.SetTargetPosition( nodePos );
                                        }

                                        // With the spotlight UI up, no move is issued, though env
                                        // navigation has already been marked.
                                        if (respond && !RxUI.IsSpotlightVisible()) {
                                            SetActionFlagInternal(true);
                                            SetNode( node );
                                        }
                                    }
                                }

                                if (p != null) {
                                    // Pooled vectors must be returned. Every path that allocated p
                                    // reaches this point, because p != null is part of the
                                    // enclosing condition.
                                    RxVector4.PoolFree(p);
                                    p = null;
                                }
                            }
                        }
                    } break;

                default:
                    {
                        // Only process MoveVFXClick when we know we have a pending move
                        // This generally means the mouse was clicked when our controlling actor was unable to
                        // process the click in it's current state
                        if ( (RxMouse.leftClicked && (targetedActor == null || m_ignoreTargets)) 
                              || RxMouse.rightClicked)
                        {
                            // A click during a busy state is remembered and replayed as a move
                            // once that state's sequence stops. If the state changes first, the
                            // pending move is dropped.
                            m_movePending = true;
                            m_movePendingForState = state;
                        }

                        RxSequence sequence = actor.GetSequence();
                        if (m_movePending && m_movePendingForState == state) {
                            if (sequence == null || sequence.IsRunning() == false) {
                                // Reset the state of the input controller -> similar to SetActionFlag(true) + m_envNav = true;
                                SetActionFlagInternal(true);
                                m_envNav = true;
                                m_movePending = false;
                            }
                        }
                    } break;
				}

			#endregion
		}

        public virtual void ResetNode()
        {
            SetNode( -1 );
        }

        public virtual int GetNode()
        {
            return m_node;
        }

        /// <summary>
        /// cachedNodeSet is accepted but not used by this method.
        /// </summary>
        public virtual void SetNode( int node, bool cachedNodeSet = false )
        {
            m_node = node;
        }

        public virtual void BreakAttackLock()
        {
            // Only an attack lock is released. Other bound states are left as they are.
            if ( RxBound.GetState() == RxBound.STATE_LOCK_ATTACK ) {
                RxBound.SetState( RxBound.STATE_LOCK_NONE );
            }
        }

        /// <summary>
        /// Method sends the attack node message to the network by calling the desired routine.
        /// </summary>
        /// <param name="node">the node in the navmesh</param>
        public virtual uint SendAttackInputAction( RxActor source, RxActor target, int node, int abilityId, int abilityIndex) 
		{
            // Every message includes the hero's current closest node to snap to, or -1 when there
            // is no local hero or path mover.
            int nodeToSnapTo = -1;
            if (m_heroLocal != null && m_heroLocal.m_pathMover != null)
            {
                nodeToSnapTo = m_heroLocal.m_pathMover.GetClosestNode();
            }

            uint value = RxSimulation.SendInputMessage(RxInputRoutine.ATTACK_TARGET, target, nodeToSnapTo, node, abilityId, abilityIndex);

            if (target != null) {
                target.OnMouseInteract();
            }
            
            return  value;
        }

        /// <summary>
        /// Send a buff input message
        /// </summary>
        public virtual uint SendBuffInputAction(int buffAbilityId, int buffAbilityIndex)
        {
            int nodeToSnapTo = -1;
            if (m_heroLocal != null && m_heroLocal.m_pathMover != null)
            {
                nodeToSnapTo = m_heroLocal.m_pathMover.GetClosestNode();
            }

            RxActor target = null;
            // Buff messages carry no target and node 0.
            int node = 0;

            uint value = RxSimulation.SendInputMessage(RxInputRoutine.INPUT_BUFF, target, nodeToSnapTo, node, buffAbilityId, buffAbilityIndex);

            return value;
        }

        /// <summary>
        /// Send a buff off input message
        /// </summary>
        public virtual uint SendBuffOffInputAction(int buffAbilityId, int buffAbilityIndex)
        {
            int nodeToSnapTo = -1;
            if (m_heroLocal != null && m_heroLocal.m_pathMover != null)
            {
                nodeToSnapTo = m_heroLocal.m_pathMover.GetClosestNode();
            }

            RxActor target = null;
            int node = 0;

            uint value = RxSimulation.SendInputMessage(RxInputRoutine.INPUT_BUFF_OFF, target, nodeToSnapTo, node, buffAbilityId, buffAbilityIndex);

            return value;
        }

		/// <summary>
		/// Method sends the move node message to the network by calling the desired routine.
		/// </summary>
		/// <param name="node">the node in the navmesh</param>
		public virtual void SendMoveInputAction( int node, RxActor actor )
		{
            // Negative nodes, including the -1 "no node" marker, are rejected before anything is
            // sent.
            if ( node < 0 ) {
                RxLog.Warning( "requesting run to invalid node.  Ignoring request", Object_fn.Object( new string[] { "node" }, new object[] { node } ) );
                return;
            }

            // When the actor cannot move, nothing is sent and nothing is logged.
            if ( actor.CanMove() == false ) {
                return;
            }

            int nodeToSnapTo = -1;
            if (m_heroLocal != null && m_heroLocal.m_pathMover != null)
            {
                nodeToSnapTo = m_heroLocal.m_pathMover.GetClosestNode();
            }

            RxSimulation.SendInputMessage( RxInputRoutine.RUN, null, nodeToSnapTo, node );
        }

        public virtual uint SendNotifyTargetMessage( RxActor target )
        {
            int nodeToSnapTo = -1;
            if (m_heroLocal != null && m_heroLocal.m_pathMover != null)
            {
                nodeToSnapTo = m_heroLocal.m_pathMover.GetClosestNode();
            }

            return RxSimulation.SendInputMessage(RxInputRoutine.NOTIFY_TARGET, target, nodeToSnapTo);
        }

		/// <summary>
		/// Has no body, so teleport requests have no effect.
		/// </summary>
		public virtual void SendTeleportInputAction( int node )
		{
		}

        public virtual void FakeUserCommand( int command )
        {
        }

        private static RxActor FindNearestQuest( RxActor actor )
        {
            RxActor found = null;
            return found;
        }

        private static void BotFirstTime()
        {

        }

        private static RxActor FindNearestEnemy( RxActor actor )
        {
            RxActor found = null;
            return found;
        }

        private bool IgnoreActor( RxActor target )
        { 
            return false;
        }

        private RxActor FindRandomPerson( RxActor me )
        {
            return null;
        }

        private RxActor FindRandomSpawner( RxActor me )
        {
            return null;
        }

        private void UpdateConsumables( double deltaTime, RxActor actor )
        { 
        }

        private void UpdateInventory( double deltaTime, RxActor actor )
        {
        }

        private bool AcceptMissions( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool AcceptDungeonRewards( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool AcceptActivateBounty( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool AssignSkillPoints( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool AcceptQuests( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool AttackEnemies( RxNavMesh nav, RxActor actor )
        {
            return false;
        }

        private bool CompleteLevel()
        {
            return false;
        }

		/// <summary>
		/// Call per tick
        /// Controlling function for bot AI.
		/// </summary>
		/// <param name="view">Pointer to the main scene renderer.</param>
		/// <param name="nav">Pointer to the stage's environmental geometry navigation information.</param>
		/// <param name="respond">Whether to respond to the bot behavior hooks</param> 
        public virtual void BotUpdate(View3D view, RxNavMesh nav, RxActor actor, double deltaTime, string state, bool respond ) 
        {
            
        }

        private void ResetProgress( RxActor actor )
        {
        }

		private bool CheckProgress( double deltaTime, RxActor actor )
		{
			return false;
		}

        private static Vector<int> CreateBotPath( RxNavMesh nav, RxAttackNode attackNode, int actorNode, int npcNode )
        {
            Vector<int> path = null;
            return path;
        }
	}

}
