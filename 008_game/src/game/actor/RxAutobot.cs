/*
 * Drives the local hero automatically. Each enabled Update picks one target by a fixed priority
 * order, selects a usable special ability for combat targets, and sends input by pointing the
 * camera target at a nav node and setting the controller's action flag. Target choice first queues
 * pickup requests for matching items, then tries enemies, destructibles, non-combat NPCs, quest
 * NPCs and finally waypoints. Within a tier it keeps the current target rather than switching to a
 * nearer one. Candidates are filtered by squared straight-line distance, sorted nearest first and
 * accepted only if an A* path exists from the hero's nav node. Waypoints are loaded into a list
 * sorted by the number at the end of their entity ids, and forward progress is judged against that
 * order.
 */
using System.Linq;
using System.Text;
using PlayScript;
using _root;
using PlayScript.Expando;
using game.core;

namespace game.actor
{
public class RxAutobot : _root.Object
{
	/// <summary>
	/// Squared distances are compared directly against DistanceSquared3 results, so no square roots
	/// are taken. All radii are static and the constructor may overwrite them, so a launch override
	/// applies to every instance for the rest of the run.
	/// </summary>
	static double ENEMY_TARGETING_RADIUS_SQUARED = 2000 * 2000;

	/// <summary>
	/// Lower bound: enemies, destructibles and non-combat NPCs closer than this are not picked as
	/// new targets. Quest NPC searches apply no lower bound.
	/// </summary>
	static double MINIMUM_TARGETING_RADIUS_SQUARED = 50 * 50;

	static double DESTRUCTIBLE_TARGETING_RADIUS_SQUARED = 2000 * 2000;

	static double QUEST_NPC_TARGETING_RADIUS_SQUARED = 2000 * 2000;

	static double NON_COMBAT_TARGETING_RADIUS_SQUARED = 2000 * 2000;

	/// <summary>
	/// Used by GetWaypointForGuiding. Inside this radius the hero counts as being at a waypoint,
	/// which advances the guide to the following waypoint.
	/// </summary>
	static double WAYPOINT_GUIDE_EXCLUSION_RADIUS_SQUARED = 250 * 250;

	/// <summary>
	/// Inside this radius of the target waypoint's nav node, the waypoint target is cleared. The
	/// same radius is used for the backtracking checks while choosing a pathable waypoint.
	/// </summary>
	static double WAYPOINT_REACHED_RADIUS_SQUARED = 250 * 250;

	/// <summary>
	/// Seconds that must pass since the last click, with the hero still on the same nav node,
	/// before a waypoint click is repeated.
	/// </summary>
	const double RETRY_MOVEMENT_CLICK_INTERVAL = 0.5;

	const int PATHING_INCREMENT = 10;

	/// <summary>
	/// When false, destructibles are attacked with no special ability selected.
	/// </summary>
	static bool USE_SKILLS_ON_DESTRUCTIBLES = false;

	/// <summary>
	/// m_state starts at STATE_INIT, which has no case in Update's switch, so nothing is clicked
	/// until a new target sets one of the other two states.
	/// </summary>
	const int STATE_INIT = 0;

	const int STATE_TARGETING_WAYPOINT = 1;

	const int STATE_TARGETING_NPC = 2;

	int m_state;

	/// <summary>
	/// Target chosen on the latest Update. It is compared by reference with the next frame's choice
	/// to detect a change.
	/// </summary>
	RxActor m_targetActor;

	_root.Vector<int> m_targetPath;

	int m_targetPathIndex;

	/// <summary>
	/// Nav node last clicked toward, or -1 when there is no target; exposed through GetTargetNode.
	/// </summary>
	int m_targetNode;

	/// <summary>
	/// Waypoint actors sorted ascending by the number at the end of their entity ids. The index in
	/// this list is the route order used by every forward and backtracking check.
	/// </summary>
	_root.Vector<RxActorState> m_waypoints;

	_root.Vector<int> m_waypointsVisited;

	RxHeroLocal m_heroLocal;

	game.scene.RxGameCamera m_gameCamera;

	/// <summary>
	/// Hero's closest nav node on the previous Update. It starts at -1, so the first frame always
	/// counts as movement.
	/// </summary>
	int m_heroPrevNode;

	/// <summary>
	/// Seconds since the last click; reset by ClickOnTarget and when a waypoint target is chosen.
	/// </summary>
	double m_timeSinceMoveClick;

	int m_queuedAbilityIndex;

	bool m_enabled;

	game.pathfinding.RxNavMesh m_nav;

	/// <summary>
	/// Ability names, taken as the part before '*', that are never selected. Names in
	/// m_ignoredAbilities are not picked as new choices but may stay selected if already chosen.
	/// </summary>
	Array m_incompatibleAbilities;

	Array m_ignoredAbilities;

	/// <summary>
	/// Last waypoint returned by the priority search. It lets the guide keep pointing at the
	/// autobot's current waypoint target instead of recomputing.
	/// </summary>
	RxActorState m_mostRecentlyTargetedWaypoint;

	/// <summary>
	/// A null hero or camera is only logged: construction continues, and Update returns early each
	/// frame while either is null. Each launch parameter that is present replaces its static radius
	/// with its square; for example, enemyTargetingRadius 300 becomes 90000.
	/// </summary>
	public RxAutobot (RxHeroLocal heroLocal, game.scene.RxGameCamera camera, game.pathfinding.RxNavMesh nav)
	{
		this.m_targetNode = -1;
		this.m_heroPrevNode = -1;
		this.m_queuedAbilityIndex = -1;
		this.m_nav = nav;
		if ((heroLocal == null))
		{
			engine.core.RxLog.Error("RxAutobot constructed with null hero", null);
		}
		if ((camera == null))
		{
			engine.core.RxLog.Error("RxAutobot constructed with null camera", null);
		}
		this.m_heroLocal = heroLocal;
		this.m_gameCamera = camera;
		if (engine.core.RxLaunchParameters.Exists("enemyTargetingRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("enemyTargetingRadius");
			RxAutobot.ENEMY_TARGETING_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("minimumTargetingRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("minimumTargetingRadius");
			RxAutobot.MINIMUM_TARGETING_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("destructibleTargetingRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("destructibleTargetingRadius");
			RxAutobot.DESTRUCTIBLE_TARGETING_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("questNPCTargetingRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("questNPCTargetingRadius");
			RxAutobot.QUEST_NPC_TARGETING_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("nonCombatTargetingRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("nonCombatTargetingRadius");
			RxAutobot.NON_COMBAT_TARGETING_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("waypointReachedRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("waypointReachedRadius");
			RxAutobot.WAYPOINT_REACHED_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("waypointGuideExclusionRadius"))
		{
			double radius = engine.core.RxLaunchParameters.GetNumber("waypointGuideExclusionRadius");
			RxAutobot.WAYPOINT_GUIDE_EXCLUSION_RADIUS_SQUARED = (radius * radius);
		}
		if (engine.core.RxLaunchParameters.Exists("autoplayUseSkillsOnDestructibles"))
		{
			RxAutobot.USE_SKILLS_ON_DESTRUCTIBLES = engine.core.RxLaunchParameters.GetBoolean("autoplayUseSkillsOnDestructibles");
		}
		// m_waypoints is null in a fresh instance, so waypoints are gathered here. If none exist
		// yet, Update retries every frame.
		if (((this.m_waypoints == null) || (this.m_waypoints.length == 0)))
		{
			this.GetAllWaypoints();
		}
		// If the parameter exists but is empty, m_incompatibleAbilities stays empty. Later indexOf
		// calls on it assume it is non-null.
		this.m_incompatibleAbilities = new _root.Array();
		if (engine.core.RxLaunchParameters.Exists("autoplayIncompatibleAbilities"))
		{
			string incompatibleAbilities = engine.core.RxLaunchParameters.GetString("autoplayIncompatibleAbilities");
			if (((incompatibleAbilities != null) && (_root.String.get_length(incompatibleAbilities) > 0)))
			{
				// Comma-separated names, split without trimming, so spaces around commas become
				// part of a name.
				this.m_incompatibleAbilities = _root.String.split(incompatibleAbilities, (object)",", int.MaxValue);
			}
		}
		else
		{
			this.m_incompatibleAbilities = new _root.Array();
		}
		// If the parameter is missing or empty, an empty array is used; otherwise its
		// comma-separated names fill the array.
		if ((!string.IsNullOrEmpty(engine.core.RxLaunchParameters.GetString("autoplayIgnoredAbilities"))))
		{
			string ignoredAbilities = engine.core.RxLaunchParameters.GetString("autoplayIgnoredAbilities");
			if (((ignoredAbilities != null) && (_root.String.get_length(ignoredAbilities) > 0)))
			{
				this.m_ignoredAbilities = _root.String.split(ignoredAbilities, (object)",", int.MaxValue);
			}
		}
		else
		{
			this.m_ignoredAbilities = new _root.Array();
		}
	}

	/// <summary>
	/// Both directions forget the last targeted waypoint. Enabling deselects an incompatible
	/// special ability and clears every item's pickup-attempted flag, so each item can get one more
	/// request. Disabling drops the current target and its nav node.
	/// </summary>
	public virtual void Enable (bool enable)
	{
		this.m_enabled = enable;
		this.m_mostRecentlyTargetedWaypoint = null;
		if ((this.m_enabled))
		{
			this.ClearIncompatibleAbilitySelection();
			this.ClearItemCollectAttemptedFlags();
		}
		else
		{
			this.ClearCurrentTarget();
		}
	}

	/// <summary>
	/// Only indices 4 to 13 are checked. The stored name is cut at the first '*', and the selection
	/// is cleared when the cut name is empty or listed as incompatible.
	/// </summary>
	void ClearIncompatibleAbilitySelection ()
	{
		int selectedAbilityIndex = this.m_heroLocal.GetSelectedAbilityIndex();
		if (((selectedAbilityIndex >= 4)) && ((selectedAbilityIndex < 14)))
		{
			Array currentSpecialAbilities = this.m_heroLocal.GetSpecialAbilities();
			string currentAbilityName = (string)(currentSpecialAbilities[selectedAbilityIndex]);
			if (((currentAbilityName != null) && (_root.String.get_length(currentAbilityName) > 0)))
			{
				currentAbilityName = _root.String.substring(currentAbilityName, 0, _root.String.indexOf(currentAbilityName, "*", 0));
				if (((currentAbilityName == null) || (_root.String.get_length(currentAbilityName) == 0) || ((this.m_incompatibleAbilities.indexOf((object)currentAbilityName, 0) >= 0))))
				{
					this.m_heroLocal.SetSelectedAbilityIndex(-1);
				}
			}
		}
	}

	public virtual bool IsEnabled ()
	{
		return this.m_enabled;
	}

	private void SetState (int newState)
	{
		this.m_state = newState;
	}

	/// <summary>
	/// Called each frame with the current nav mesh, which replaces the one given at construction.
	/// It returns false only when enabled and no target of any tier was found. Every other path
	/// returns true, including when disabled or when the hero, camera, path mover or waypoints are
	/// missing.
	/// </summary>
	public virtual bool Update (RxController controller, away3d.View3D view, game.pathfinding.RxNavMesh nav, double deltaTime)
	{
		this.m_nav = nav;
		if ((this.m_enabled == false))
		{
			return true;
		}
		if (((this.m_waypoints == null) || (this.m_waypoints.length == 0)))
		{
			this.GetAllWaypoints();
			if (((this.m_waypoints == null) || (this.m_waypoints.length == 0)))
			{
				return true;
			}
		}
		// Time accumulates before the hero checks, so a frame that returns early still counts
		// toward the retry interval.
		this.m_timeSinceMoveClick += deltaTime;
		if ((((this.m_heroLocal == null) || (this.m_gameCamera == null)) || (this.m_heroLocal.m_pathMover == null)))
		{
			return true;
		}
		engine.math.RxVector4 clickWorldPos = this.m_heroLocal.m_pathMover.GetPos();
		if ((clickWorldPos == null))
		{
			return true;
		}
		// heroHasMoved compares nav nodes, not positions, so movement within one node counts as
		// standing still.
		int heroNode = this.m_heroLocal.m_pathMover.GetClosestNode();
		bool heroHasMoved = !(((this.m_heroPrevNode == heroNode)));
		this.m_heroPrevNode = heroNode;
		// Queues item pickups as a side effect before choosing.
		RxActor newTargetActor = GetHighestPriorityTarget();
		bool stateChanged = this.m_targetActor != newTargetActor;
		this.m_targetActor = newTargetActor;
		if ((this.m_targetActor == null))
		{
			return false;
		}
		this.ClearIncompatibleAbilitySelection();
		// On a new target, a waypoint is clicked immediately and the retry timer restarts. For any
		// other actor, the ability selection is cleared unless the actor is a valid enemy, or a
		// destructible while skills on destructibles are enabled.
		if ((stateChanged))
		{
			if ((this.m_targetActor.GetActorType() == game.messages.simulation.RxSimulation_ActorType.waypoint))
			{
				this.m_targetNode = this.m_targetActor.m_pathMover.GetClosestNode();
				this.m_timeSinceMoveClick = 0;
				controller.SetActionFlag(true);
				this.m_gameCamera.SetTargetPosition(nav.GetNodePos(this.m_targetNode));
				SetState(STATE_TARGETING_WAYPOINT);
			}
			else
			{
				// A valid enemy keeps the current selection; the ability loop below validates it.
				if ((this.EnemyIsValidTarget(this.m_targetActor)))
				{
				}
				else
				{
					if ((this.DestructibleIsValidTarget(this.m_targetActor)))
					{
						if ((RxAutobot.USE_SKILLS_ON_DESTRUCTIBLES == false))
						{
							this.m_heroLocal.SetSelectedAbilityIndex(-1);
						}
					}
					else
					{
						this.m_heroLocal.SetSelectedAbilityIndex(-1);
					}
				}
				SetState(STATE_TARGETING_NPC);
			}
		}
		switch (this.m_state) 
		{
			case STATE_TARGETING_WAYPOINT:
			{
				// Distance is measured to the waypoint's nav node position, not to the actor
				// itself. Once the hero is within the reached radius, clearing the target makes
				// the next frame's priority search choose a waypoint again from scratch.
				double distToTarget = engine.math.RxVector4.DistanceSquared3(nav.GetNodePos(this.m_targetNode), clickWorldPos);
				if ((distToTarget < WAYPOINT_REACHED_RADIUS_SQUARED))
				{
					this.ClearCurrentTarget();
				}
				else
				{
					// Re-clicks only if the hero stayed on the same nav node since the previous
					// frame and more than 0.5 seconds have passed. For example, a click at t=0 is
					// repeated on the first still frame after t=0.5.
					if (((heroHasMoved == false) && ((this.m_timeSinceMoveClick > RxAutobot.RETRY_MOVEMENT_CLICK_INTERVAL))))
					{
						this.ClickOnTarget(controller, nav);
					}
				}
				break;
			}
			case STATE_TARGETING_NPC:
			{
				string heroState = this.m_heroLocal.GetStateMachine().CurrentState.Name;
				int targetEntityType = this.m_targetActor.GetEntityType();
				int targetActorType = this.m_targetActor.GetActorType();
				// Ability selection runs only for enemies, and for destructibles when skills on
				// destructibles are enabled. Other targets go straight to the click check.
				if (((this.EnemyIsValidTarget(this.m_targetActor)) || ((this.DestructibleIsValidTarget(this.m_targetActor) && RxAutobot.USE_SKILLS_ON_DESTRUCTIBLES))))
				{
					Array specialAbilities = this.m_heroLocal.GetSpecialAbilities();
					RxAbilitiesForPlayer abilityManager = RxHeroLocal.GetAbilities();
					// Candidate order puts the current selection first, if it is still valid, so
					// it wins whenever usable. Then come indices 4 to 13 in ascending order,
					// skipping the current one.
					Array indicesToTest = new _root.Array();
					int currentAbilityIndex = this.m_heroLocal.GetSelectedAbilityIndex();
					if ((((currentAbilityIndex >= 4)) && ((currentAbilityIndex < 14))))
					{
						string currentAbilityName = (string)(specialAbilities[currentAbilityIndex]);
						if (((currentAbilityName == null) || (_root.String.get_length(currentAbilityName) == 0)))
						{
							this.m_heroLocal.SetSelectedAbilityIndex(-1);
							currentAbilityIndex = -1;
						}
						else
						{
							currentAbilityName = _root.String.substring(currentAbilityName, 0, _root.String.indexOf(currentAbilityName, "*", 0));
							if (((currentAbilityName == null) || (_root.String.get_length(currentAbilityName) == 0) || ((this.m_incompatibleAbilities.indexOf((object)currentAbilityName, 0) >= 0))))
							{
								this.m_heroLocal.SetSelectedAbilityIndex(-1);
								currentAbilityIndex = -1;
							}
							else
							{
								indicesToTest.push((object)currentAbilityIndex);
							}
						}
					}
					else
					{
						currentAbilityIndex = -1;
					}
					for (int i = 4; ((i < 14)); i++)
					{
						if ((i != currentAbilityIndex))
						{
							indicesToTest.push((object)i);
						}
					}
					int bestAbilityChoice = -1;
					// The first candidate that passes every filter wins and the loop stops. If
					// none pass, bestAbilityChoice stays -1 and the selection is cleared below.
					for (int i = 0; ((i < indicesToTest.length)); i++)
					{
						int testIndex = (int)(indicesToTest[i]);
						if (((testIndex < 0) || ((testIndex >= specialAbilities.length))))
						{
							continue;
						}
						string potentialChoiceFullName = (string)(specialAbilities[testIndex]);
						if (((potentialChoiceFullName != null) && ((_root.String.get_length(potentialChoiceFullName) > 0))))
						{
							string potentialChoiceName = _root.String.substring(potentialChoiceFullName, 0, _root.String.indexOf(potentialChoiceFullName, "*", 0));
							if (((potentialChoiceName == null) || (_root.String.get_length(potentialChoiceName) == 0)))
							{
								continue;
							}
							if ((this.m_incompatibleAbilities.indexOf((object)potentialChoiceName, 0) >= 0))
							{
								continue;
							}
							// Ignored names are skipped only as new choices; a currently selected
							// ignored ability can remain.
							if ((((testIndex != currentAbilityIndex) && ((this.m_ignoredAbilities.indexOf((object)potentialChoiceName, 0) >= 0)))))
							{
								continue;
							}
							// Cooldown and energy are checked with the full name, including the
							// part after '*'.
							bool offCD = this.m_heroLocal.GetRemainingCooldown(potentialChoiceFullName) <= 0.0;
							bool enoughEnergy = this.m_heroLocal.HasEnoughEnergyToUseAbility(potentialChoiceFullName);
							if (((offCD == false) || (enoughEnergy == false)))
							{
								continue;
							}
							string attackType = RxActor.GetStringFromAbilitiesData("attackType", potentialChoiceFullName);
							string pickType = RxActor.GetStringFromAbilitiesData("pickType", potentialChoiceFullName);
							int rangeRadius = RxActor.GetIntFromAbilitiesData("rangeRadius", potentialChoiceFullName, 0);
							// A radius attack is not chosen while the hero is already in the
							// radiusattack state. With a positive rangeRadius it also needs a
							// valid enemy, or a destructible if enabled, within that radius of the
							// hero. A rangeRadius of 0 skips the range check.
							if ((attackType == "radiusattack") && (pickType == "select"))
							{
								if ((heroState == "radiusattack"))
								{
									continue;
								}
								if (((rangeRadius > 0) && (this.ValidTargetWithinRange(rangeRadius) == false)))
								{
									continue;
								}
							}
							else if ((attackType == "radiusattack") && (pickType == "pick"))
							{
								if ((heroState == "radiusattack"))
								{
									continue;
								}
								if (((rangeRadius > 0) && (this.ValidTargetWithinRange(rangeRadius) == false)))
								{
									continue;
								}
							}
							bestAbilityChoice = testIndex;
							// A helpful ability is aimed at the hero itself. The method returns at
							// once, so the action bar sync and the target click below do not run
							// this frame.
							if ((attackType == "helpfriendly"))
							{
								this.m_heroLocal.SetSelectedAbilityIndex(bestAbilityChoice);
								this.ClickOnHero(controller, nav);
								return true;
							}
							break;
						}
					}
					// For index 9 or above with the bar untoggled, the bar is toggled and given
					// the index minus 5; for example, 11 becomes 6. With the bar already toggled,
					// the index is passed unchanged. Below 9, including -1, a toggled bar is
					// switched back.
					if ((bestAbilityChoice != currentAbilityIndex))
					{
						this.m_heroLocal.SetSelectedAbilityIndex(bestAbilityChoice);
						game.ui3d.skills.RxActionBar actionBar = game.ui3d.core.RxUI3DStage.instance.GetActionBar();
						if (((actionBar != null) && (abilityManager != null)))
						{
							int selectedAbilityIndex = bestAbilityChoice;
							if ((selectedAbilityIndex >= 9))
							{
								if ((abilityManager.IsSkillBarToggled() == false))
								{
									selectedAbilityIndex -= 5;
									actionBar.SetSkillsToggled(true);
								}
							}
							else if (((selectedAbilityIndex < 9) && ((abilityManager.IsSkillBarToggled() == true))))
							{
								actionBar.SetSkillsToggled(false);
							}
							actionBar.SetSelectedAbilityIndex(selectedAbilityIndex);
						}
					}
				}
				// Read again so the click check uses the hero's state after any selection change
				// above. A click is sent only while idle, running or picking.
				heroState = this.m_heroLocal.GetStateMachine().CurrentState.Name;
				if ((((heroState == "idle") || (heroState == "run") || (heroState == "pick"))))
				{
					this.ClickOnTarget(controller, nav);
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// Marks the hero itself as the targeted actor and aims at the hero's own closest nav node,
	/// which also overwrites m_targetNode.
	/// </summary>
	void ClickOnHero (RxController controller, game.pathfinding.RxNavMesh nav)
	{
		RxBound.SetTargetedActor(this.m_heroLocal);
		controller.SetActionFlag(true);
		this.m_targetNode = this.m_heroLocal.m_pathMover.GetClosestNode();
		this.m_gameCamera.SetTargetPosition(nav.GetNodePos(this.m_targetNode));
	}

	/// <summary>
	/// Waypoints are not set as the targeted actor; only the camera target position moves. A target
	/// without a path mover still raises the action flag but leaves m_targetNode and the camera
	/// target unchanged.
	/// </summary>
	void ClickOnTarget (RxController controller, game.pathfinding.RxNavMesh nav)
	{
		if ((this.m_targetActor == null))
		{
			return;
		}
		if ((this.m_targetActor.GetActorType() != game.messages.simulation.RxSimulation_ActorType.waypoint))
		{
			RxBound.SetTargetedActor(this.m_targetActor);
		}
		if ((this.m_targetActor.m_pathMover != null))
		{
			this.m_targetNode = this.m_targetActor.m_pathMover.GetClosestNode();
			this.m_gameCamera.SetTargetPosition(nav.GetNodePos(this.m_targetNode));
		}
		this.m_timeSinceMoveClick = 0;
		controller.SetActionFlag(true);
	}

	bool HasTarget ()
	{
		return ((this.m_targetActor != null));
	}

	/// <summary>
	/// m_state is left as is. Any later non-null target differs from null, so the state is set
	/// again when one arrives.
	/// </summary>
	void ClearCurrentTarget ()
	{
		this.m_targetNode = -1;
		this.m_targetPath = null;
		this.m_targetActor = null;
		this.m_targetPathIndex = 0;
	}

	/// <summary>
	/// Tiers are checked in order and the first hit returns. The "don't skip" checks keep the
	/// current target while it still passes its tier's validity test, with no distance or path
	/// check, so a nearer candidate of the same tier does not replace it. A higher tier still
	/// overrides: an enemy coming into range replaces a current destructible.
	/// </summary>
	RxActor GetHighestPriorityTarget ()
	{
		// Priority 0: Collect items
		AttemptCollectItems();
		// Priority 1: Keep current combat target if valid
		int currentEntityType = ((this.m_targetActor == null) ? -1 : this.m_targetActor.GetEntityType());
		int currentActorType = ((this.m_targetActor == null) ? -1 : this.m_targetActor.GetActorType());
		if (((currentEntityType == (int)(RxActor.RxEntityTypeId.COMBATANT))) && ((this.EnemyIsValidTarget(this.m_targetActor))))
		{
			return this.m_targetActor;
		}
		// Priority 2: Nearest enemy
		RxActor newTargetActor = this.GetNearestEnemyInRange();
		if ((newTargetActor != null))
		{
			return newTargetActor;
		}
		// Priority 3a: Current destructible, don't skip.
		if ((this.DestructibleIsValidTarget(this.m_targetActor)))
		{
			return this.m_targetActor;
		}
		// Priority 3b: Nearest destructible
		newTargetActor = this.GetNearestDestructibleInRange();
		if ((newTargetActor != null))
		{
			return newTargetActor;
		}
		// Priority 4a: Non-combat NPC don't skip.
		if (((currentEntityType == (int)(RxActor.RxEntityTypeId.COMBATANT))) && ((this.NonCombatNPCIsValidTarget(this.m_targetActor))))
		{
			return this.m_targetActor;
		}
		// Priority 4b: Non-combat NPC
		newTargetActor = this.GetNearestNonCombatNPCInRange();
		if ((newTargetActor != null))
		{
			return newTargetActor;
		}

		// Priority 5a: Quest NPC don't skip.
		if (((currentEntityType == (int)(RxActor.RxEntityTypeId.ACTOR_STATE))) && ((this.QuestNPCIsValidTarget(this.m_targetActor))))
		{
			return this.m_targetActor;
		}
		// Priority 5b: Quest NPC
		newTargetActor = this.GetNearestQuestNPC();
		if ((newTargetActor != null))
		{
			return newTargetActor;
		}
		// Priority 6: Waypoint, don't skip.
		if (((currentActorType == game.messages.simulation.RxSimulation_ActorType.waypoint)))
		{
			return this.m_targetActor;
		}
		// Priority 6b: Waypoint
		newTargetActor = this.GetBestTargetWaypoint(WAYPOINT_REACHED_RADIUS_SQUARED, true);
		if ((newTargetActor != null))
		{
			this.m_mostRecentlyTargetedWaypoint = (newTargetActor as RxActorState);
			return newTargetActor;
		}
		return null;
	}

	/// <summary>
	/// Accepts only combatant-type entities that are alive, awake, not dying, clickable,
	/// targetable, visible and not destructible, and whose actor type is not noncombat.
	/// </summary>
	bool EnemyIsValidTarget (RxActor actor)
	{
		if ((actor == null))
		{
			return false;
		}
		int actorEntityType = actor.GetEntityType();
		if ((actorEntityType != (int)(RxActor.RxEntityTypeId.COMBATANT)))
		{
			return false;
		}
		int actorType = actor.GetActorType();
		if ((actorType == game.messages.simulation.RxSimulation_ActorType.noncombat))
		{
			return false;
		}
		if ((actor.GetHealth() <= 0))
		{
			return false;
		}
		if ((actor.IsAsleep()))
		{
			return false;
		}
		if ((actor.isDying()))
		{
			return false;
		}
		if ((actor.IsClickEnabled() == false))
		{
			return false;
		}
		if ((actor.IsTargetable() == false))
		{
			return false;
		}
		if ((actor.isVisible() == false))
		{
			return false;
		}
		if ((actor.IsDestructible() == true))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies the same liveness and visibility checks as EnemyIsValidTarget, but requires the
	/// noncombat actor type within the combatant entity type.
	/// </summary>
	bool NonCombatNPCIsValidTarget (RxActor actor)
	{
		if ((actor == null))
		{
			return false;
		}
		if ((actor.GetHealth() <= 0))
		{
			return false;
		}
		if ((actor.IsAsleep()))
		{
			return false;
		}
		if ((actor.isDying()))
		{
			return false;
		}
		if ((actor.IsClickEnabled() == false))
		{
			return false;
		}
		if ((actor.IsTargetable() == false))
		{
			return false;
		}
		if ((actor.isVisible() == false))
		{
			return false;
		}
		if ((actor.IsDestructible() == true))
		{
			return false;
		}
		if ((actor.GetActorType() != game.messages.simulation.RxSimulation_ActorType.noncombat))
		{
			return false;
		}
		if ((actor.GetEntityType() != (int)(RxActor.RxEntityTypeId.COMBATANT)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true at the first enemy strictly inside the given radius of the hero, or
	/// destructible when skills on destructibles are enabled. No minimum radius applies; for a
	/// radius of 40, the cutoff is a squared distance of 1600.
	/// </summary>
	bool ValidTargetWithinRange (double radius)
	{
		double rangeRadiusSq = radius * radius;
		var possibleEnemies = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.COMBATANT));
		var breakables = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ACTOR_STATE));
		var possibleTargets = new Vector<RxEntity>();
		possibleTargets = possibleTargets.concat(breakables);
		possibleTargets = possibleTargets.concat(possibleEnemies);
		foreach (var e in possibleTargets)
		{
			var actor = e as RxActor;
			if ((actor != null))
			{
				if ((EnemyIsValidTarget(actor) == false) && (DestructibleIsValidTarget(actor) == false || RxAutobot.USE_SKILLS_ON_DESTRUCTIBLES == false))
				{
					continue;
				}
				double dist_sq = engine.math.RxVector4.DistanceSquared3(actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if ((dist_sq < rangeRadiusSq))
				{
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// Collects valid enemies strictly between the minimum and enemy radii and sorts them nearest
	/// first by straight-line distance. It returns the first one A* can reach, so each candidate
	/// tried costs one path search.
	/// </summary>
	RxActor GetNearestEnemyInRange ()
	{
		var possibleEntities = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.COMBATANT));
		Vector<RxAutobotTarget> possibleTargets = new Vector<RxAutobotTarget>();
		foreach (var e in possibleEntities)
		{
			var actor = e as RxActor;
			if ((actor != null))
			{
				if ((EnemyIsValidTarget(actor) == false))
				{
					continue;
				}
				double dist_sq = engine.math.RxVector4.DistanceSquared3(actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if (((dist_sq < RxAutobot.ENEMY_TARGETING_RADIUS_SQUARED)) && ((dist_sq > MINIMUM_TARGETING_RADIUS_SQUARED)))
				{
					RxAutobotTarget at = new RxAutobotTarget(actor);
					at.lineDistanceSq = dist_sq;
					possibleTargets.push(at);
				}
			}
		}
		possibleTargets.sort(new System.Func<RxAutobotTarget, RxAutobotTarget, int>(RxAutobotTarget.lineDistanceSort));
		for (int i = 0; ((i < possibleTargets.length)); i++)
		{
			if ((this.CanPathToTarget(possibleTargets[i].actor)))
			{
				return possibleTargets[i].actor;
			}
		}
		return null;
	}

	/// <summary>
	/// Same nearest-reachable search as GetNearestEnemyInRange, using the non-combat test and
	/// radius.
	/// </summary>
	RxActor GetNearestNonCombatNPCInRange ()
	{
		var possibleEntities = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.COMBATANT));
		Vector<RxAutobotTarget> possibleTargets = new Vector<RxAutobotTarget>();
		foreach (var e in possibleEntities)
		{
			var actor = e as RxActor;
			if ((actor != null))
			{
				if ((NonCombatNPCIsValidTarget(actor) == false))
				{
					continue;
				}
				double dist_sq = engine.math.RxVector4.DistanceSquared3(actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if (((dist_sq < RxAutobot.NON_COMBAT_TARGETING_RADIUS_SQUARED)) && ((dist_sq > MINIMUM_TARGETING_RADIUS_SQUARED)))
				{
					RxAutobotTarget at = new RxAutobotTarget(actor);
					at.lineDistanceSq = dist_sq;
					possibleTargets.push(at);
				}
			}
		}
		possibleTargets.sort(new System.Func<RxAutobotTarget, RxAutobotTarget, int>(RxAutobotTarget.lineDistanceSort));
		for (int i = 0; ((i < possibleTargets.length)); i++)
		{
			if ((this.CanPathToTarget(possibleTargets[i].actor)))
			{
				return possibleTargets[i].actor;
			}
		}
		return null;
	}

	/// <summary>
	/// Rejects any actor whose class name contains Treasure, then requires a living, awake,
	/// clickable, targetable, destructible, visible actor. Entity type is not checked, so callers
	/// pass both combatant and actor-state entities.
	/// </summary>
	bool DestructibleIsValidTarget (RxActor actor)
	{
		if ((actor == null))
		{
			return false;
		}
		if ((_root.String.indexOf(actor.GetClass(), "Treasure", 0) != -1))
		{
			return false;
		}
		if ((actor.GetHealth() <= 0))
		{
			return false;
		}
		if ((actor.IsAsleep()))
		{
			return false;
		}
		if ((actor.isDying()))
		{
			return false;
		}
		if ((actor.IsClickEnabled() == false))
		{
			return false;
		}
		if ((actor.IsTargetable() == false))
		{
			return false;
		}
		if ((actor.IsDestructible() == false))
		{
			return false;
		}
		if ((actor.isVisible() == false))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Searches actor-state and combatant entities together, with actor-state entities listed
	/// first. Otherwise it is the same nearest-reachable search, using the destructible radius.
	/// </summary>
	RxActor GetNearestDestructibleInRange ()
	{
		var possibleEnemies = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.COMBATANT));
		var possibleDestructibles = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ACTOR_STATE));
		var possibleTargets = new Vector<RxEntity>();
		possibleTargets = possibleTargets.concat(possibleDestructibles);
		possibleTargets = possibleTargets.concat(possibleEnemies);
		Vector<RxAutobotTarget> inRange = new Vector<RxAutobotTarget>();
		foreach (var e in possibleTargets)
		{
			var actor = e as RxActor;
			if ((actor != null))
			{
				if ((DestructibleIsValidTarget(actor) == false))
				{
					continue;
				}
				double dist_sq = engine.math.RxVector4.DistanceSquared3(actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if (((dist_sq < RxAutobot.DESTRUCTIBLE_TARGETING_RADIUS_SQUARED)) && ((dist_sq > MINIMUM_TARGETING_RADIUS_SQUARED)))
				{
					RxAutobotTarget at = new RxAutobotTarget(actor);
					at.lineDistanceSq = dist_sq;
					inRange.push(at);
				}
			}
		}
		inRange.sort(new System.Func<RxAutobotTarget, RxAutobotTarget, int>(RxAutobotTarget.lineDistanceSort));
		for (int i = 0; ((i < inRange.length)); i++)
		{
			if ((this.CanPathToTarget(inRange[i].actor)))
			{
				return inRange[i].actor;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other tests, this one checks no health, sleep or dying state.
	/// </summary>
	bool QuestNPCIsValidTarget (RxActor actor)
	{
		if ((actor == null))
		{
			return false;
		}
		if ((_root.String.indexOf(actor.GetClass(), "Treasure", 0) != -1))
		{
			return false;
		}
		if ((actor.IsQuestNPC() == false))
		{
			return false;
		}
		if ((actor.IsClickEnabled() == false))
		{
			return false;
		}
		if ((actor.IsTargetable() == false))
		{
			return false;
		}
		if ((actor.isVisible() == false))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Searches actor-state and reward entities. Any valid quest NPC below the quest radius
	/// qualifies, however close to the hero, since no minimum radius applies.
	/// </summary>
	RxActor GetNearestQuestNPC ()
	{
		var possibleEnemies = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ACTOR_STATE));
		var possibleQuestRewards = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.REWARD));
		var possibleTargets = new Vector<RxEntity>();
		possibleTargets = possibleTargets.concat(possibleEnemies);
		possibleTargets = possibleTargets.concat(possibleQuestRewards);
		Vector<RxAutobotTarget> inRange = new Vector<RxAutobotTarget>();
		foreach (var e in possibleTargets)
		{
			var actor = e as RxActor;
			if ((actor != null))
			{
				if ((QuestNPCIsValidTarget(actor) == false))
				{
					continue;
				}
				double dist_sq = engine.math.RxVector4.DistanceSquared3(actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if ((dist_sq < RxAutobot.QUEST_NPC_TARGETING_RADIUS_SQUARED))
				{
					RxAutobotTarget at = new RxAutobotTarget(actor);
					at.lineDistanceSq = dist_sq;
					inRange.push(at);
				}
			}
		}
		inRange.sort(new System.Func<RxAutobotTarget, RxAutobotTarget, int>(RxAutobotTarget.lineDistanceSort));
		for (int i = 0; ((i < inRange.length)); i++)
		{
			if ((this.CanPathToTarget(inRange[i].actor)))
			{
				return inRange[i].actor;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs on every priority search. Each matching, valid item gets one pickup request; the
	/// per-item flag stops repeats until Enable(true) clears all flags, so a failed pickup is not
	/// retried in between.
	/// </summary>
	void AttemptCollectItems ()
	{
		Vector<RxEntity> items = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ITEM));
		foreach (RxItem item in items)
		{
			if (ItemMatchesCollectionOptions(item))
			{
				if (((IsItemValidTarget(item)) && (!item.autobotPickupAttempted)))
				{
					RxMessage_PickupRequested msg = new RxMessage_PickupRequested();
					item.QueueMessage(msg);
					item.autobotPickupAttempted = true;
				}
			}
		}
	}

	void ClearItemCollectAttemptedFlags ()
	{
		Vector<RxEntity> items = RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ITEM));
		foreach (RxItem item in items)
		{
			item.autobotPickupAttempted = false;
		}
	}

	bool IsItemValidTarget (RxItem item)
	{
		if ((item.IsAsleep()) || (item.isDying()))
		{
			return false;
		}
		if ((item.IsClickEnabled() == false))
		{
			return false;
		}
		if ((item.IsTargetable() == false))
		{
			return false;
		}
		if ((item.isVisible() == false))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks up the item type in the consumable, equipment and material lists, in that order,
	/// reading each from launch parameters on every call. The first list containing the type
	/// decides, and the matching local setting gives the answer. A null type, or one in no list, is
	/// not collected.
	/// </summary>
	bool ItemMatchesCollectionOptions (RxItem item)
	{
		bool match = false;
		Array consumables = engine.core.RxLaunchParameters.GetArray("item_consumable_types", false, false, ",");
		Array equipment = engine.core.RxLaunchParameters.GetArray("item_equipment_types", false, false, ",");
		Array materials = engine.core.RxLaunchParameters.GetArray("item_material_types", false, false, ",");
		string itemType = item.GetItemType();
		if (itemType != null)
		{
			if ((consumables != null) && (consumables.indexOf((object)itemType, 0) != -1))
			{
				match = RxLocalSettings.GetBoolean("autoplayCollectConsumables");
			}
			else if ((equipment != null) && (equipment.indexOf((object)itemType, 0) != -1))
			{
				match = RxLocalSettings.GetBoolean("autoplayCollectEquipment");
			}
			else if ((materials != null) && (materials.indexOf((object)itemType, 0) != -1))
			{
				match = RxLocalSettings.GetBoolean("autoplayCollectMaterials");
			}
		}
		return match;
	}

	/// <summary>
	/// Rebuilds the list from all actor-state entities with the waypoint actor type, resets the
	/// visited list, and sorts by trailing id number when there is more than one.
	/// </summary>
	void GetAllWaypoints ()
	{
		this.m_waypoints = new _root.Vector<RxActorState>();
		this.m_waypointsVisited = new _root.Vector<int>();
		_root.Vector<game.core.RxEntity> states = game.core.RxEntity.FindByType((int)(RxActor.RxEntityTypeId.ACTOR_STATE));
		foreach (game.core.RxEntity e in states)
		{
			RxActorState state = e as RxActorState;
			if ((state != null) && (state.GetActorType() == game.messages.simulation.RxSimulation_ActorType.waypoint))
			{
				this.m_waypoints.push(state);
			}
		}
		if ((this.m_waypoints.length > 1))
		{
			this.m_waypoints.sort(new System.Func<RxActorState, RxActorState, int>(WaypointCompareByEntityIdNumbering));
		}
	}

	/// <summary>
	/// Returns null for an empty list or for an index outside 0 to length-1.
	/// </summary>
	RxActorState GetWaypointByIndex (int index)
	{
		if (((this.m_waypoints == null) || (this.m_waypoints.length <= 0)))
		{
			return null;
		}
		if (((index < 0) || (index > (this.m_waypoints.length - 1))))
		{
			return null;
		}
		return this.m_waypoints[index];
	}


	/// <summary>
	/// requirePathable selects the A*-checked search used for autoplay targeting; without it, a
	/// straight-line search serves the guide.
	/// </summary>
	RxActorState GetNearestForwardWaypoint (double exclusionRadiusSq, bool requirePathable)
	{
		if ((requirePathable))
		{
			return this.GetBestWaypointForHeroToTarget(exclusionRadiusSq);
		}
		// Optimization: If we're auto-playing and mostRecentlyTargetedWaypoint is the
		// same as our current target, don't recalculate since it's more important for
		// the waypoint guide to remain stable than to point to the absolutely
		// shortest path or the most recently-reached/passed waypoint.
		if ((this.m_enabled) &&
			(this.m_mostRecentlyTargetedWaypoint != null) &&
			(this.m_targetActor != null) &&
			(this.m_targetActor == this.m_mostRecentlyTargetedWaypoint))
		{
			return this.m_mostRecentlyTargetedWaypoint;
		}

		return this.GetBestWaypointForWayfinding(exclusionRadiusSq);
	}

	public virtual RxActorState GetWaypointForGuiding ()
	{
		// Guide entry point: uses the exclusion radius, makes no path checks, and takes the
		// shortcut that keeps returning the autoplay's current waypoint target.
		return this.GetBestTargetWaypoint(WAYPOINT_GUIDE_EXCLUSION_RADIUS_SQUARED, false);
	}

	RxActorState GetBestTargetWaypoint (double exclusionRadiusSq, bool requirePathable)
	{
		if (((this.m_waypoints == null) || (this.m_waypoints.length <= 0)))
		{
			return null;
		}
		var chosenWaypoint = GetNearestForwardWaypoint(exclusionRadiusSq, requirePathable); //facing-based, then position-based
		return chosenWaypoint;
	}

	/// <summary>
	/// Linear scan by reference; returns -1 when the waypoint is absent or the list is empty.
	/// </summary>
	int GetIndexOfWaypoint (RxActorState waypoint)
	{
		if (((this.m_waypoints == null) || (this.m_waypoints.length <= 0)))
		{
			return -1;
		}
		for (int i = 0; ((i < this.m_waypoints.length)); i++)
		{
			if ((waypoint == this.m_waypoints[i]))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A null waypoint counts as backtracking; the last waypoint in the list never does. A waypoint
	/// inside the radius counts as already reached. Otherwise u (hero to waypoint) is compared with
	/// v (waypoint to next waypoint), and an angle over 90 degrees means backtracking. Example on
	/// one axis with waypoints at 0 and 100: a hero at 50 gives u=-50, v=100 and an angle of 180,
	/// so backtracking. A hero at -50 gives u=50 and an angle of 0, so not backtracking.
	/// </summary>
	bool IsGoingToWaypointBacktracking (RxActorState waypoint, double exclusionRadiusSq)
	{
		if ((waypoint == null))
		{
			return true;
		}
		int waypointIndex = this.GetIndexOfWaypoint(waypoint);
		if ((waypointIndex >= (this.m_waypoints.length - 1)))
		{
			return false;
		}
		double distSq = engine.math.RxVector4.DistanceSquared3(waypoint.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
		if ((distSq < exclusionRadiusSq))
		{
			return true;
		}
		var nextWaypoint = this.GetWaypointByIndex(waypointIndex + 1);
		if ((nextWaypoint == null))
		{
			return false;
		}
		// is hero between wayPointIndex and waypointIndex + 1?
		engine.math.RxVector4 u = this.GetVectorBetweenActors(this.m_heroLocal, waypoint);
		engine.math.RxVector4 v = this.GetVectorBetweenActors(waypoint, nextWaypoint);
		double angle = this.GetAngleBetweenVectors(u, v);
		if ((angle > (System.Math.PI / 2)))
		{
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// Walks waypoints in route order. The first one within the radius of the hero ends the search
	/// at once: its successor is returned, or null if it is the last. Otherwise the nearest
	/// non-backtracking waypoint by straight-line distance wins, with no path checks.
	/// </summary>
	RxActorState GetBestWaypointForWayfinding (double exclusionRadiusSq)
	{
		if (((this.m_waypoints == null) || (this.m_waypoints.length <= 0)))
		{
			return null;
		}
		RxActorState bestWaypoint = null;
		double bestDistSq = double.MaxValue;
		for (int i = 0; ((i < this.m_waypoints.length)); i++)
		{
			var waypoint = this.m_waypoints[i];
			if ((waypoint != null))
			{
				double distSq = engine.math.RxVector4.DistanceSquared3(waypoint.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if ((distSq < exclusionRadiusSq))
				{
					if ((i < (this.m_waypoints.length - 1)))
					{
						return this.m_waypoints[i + 1];
					}
					else
					{
						return null;
					}
				}
				if ((this.IsGoingToWaypointBacktracking(waypoint, exclusionRadiusSq)))
				{
					continue;
				}
				if ((distSq < bestDistSq))
				{
					bestDistSq = distSq;
					bestWaypoint = waypoint;
				}
			}
		}
		return bestWaypoint;
	}

	/// <summary>
	/// A waypoint inside the radius returns its successor when A* can reach it. If not, the error
	/// is logged and all earlier candidates are discarded, so only later waypoints can still be
	/// chosen. Being inside the radius of the last waypoint returns null.
	/// </summary>
	RxActorState GetBestWaypointForHeroToTarget (double exclusionRadiusSq)
	{
		if ((((this.m_waypoints == null) || (this.m_waypoints.length <= 0)) ||
			(this.m_nav == null) ||
			(this.m_heroLocal == null) ||
			(this.m_heroLocal.m_pathMover == null)))
		{
			return null;
		}
		Vector<RxAutobotTarget> inRange = new Vector<RxAutobotTarget>();
		for (int i = 0; ((i < this.m_waypoints.length)); i++)
		{
			RxAutobotTarget at = new RxAutobotTarget(this.m_waypoints[i]);
			at.index = i;
			double distSq = engine.math.RxVector4.DistanceSquared3(at.actor.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
			if ((distSq < exclusionRadiusSq))
			{
				if ((i < (this.m_waypoints.length - 1)))
				{
					var nextWaypoint = this.m_waypoints[i + 1];
					if ((this.CanPathToTarget(nextWaypoint)))
					{
						return nextWaypoint;
					}
					else
					{
						dynamic metadataMap = _root.Object_fn.Object();
						metadataMap.mapName = RxMaster.GetMapName();
						metadataMap.atWaypoint = at.actor.GetEntityId();
						metadataMap.nextWaypoint = nextWaypoint.GetEntityId();
						engine.core.RxLog.Error("RxAutobot encountered waypoints that are too far apart.", metadataMap);
						inRange = new Vector<RxAutobotTarget>(); // can't reach the next waypoint ahead of us, so ignore the ones in range and get targets from our position
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				at.lineDistanceSq = distSq;
				inRange.push(at);
			}
		}
		if ((inRange.length == 0))
		{
			return null;
		}
		// The nearest reachable, non-backtracking waypoint wins. If the nearest reachable one is
		// backtracking, later waypoints are tried in route order from it until one is unreachable.
		// If none of those qualify, the next candidate by distance is tried.
		inRange.sort(new System.Func<RxAutobotTarget, RxAutobotTarget, int>(RxAutobotTarget.lineDistanceSort));
		int heroNode = this.m_heroLocal.m_pathMover.GetClosestNode();

		for (int i = 0; ((i < inRange.length)); i++)
		{
			RxAutobotTarget at = inRange[i];
			RxActorState state = at.actor as RxActorState;
			if ((this.CanPathToTarget(state)))
			{
				if ((this.IsGoingToWaypointBacktracking(state, WAYPOINT_REACHED_RADIUS_SQUARED) == false))
				{
					return state;
				}
				for (int j = (at.index + 1); ((j < this.m_waypoints.length)); j++)
				{
					RxActorState nextForwardWaypoint = this.m_waypoints[j];
					if ((this.CanPathToTarget(nextForwardWaypoint)))
					{
						if ((this.IsGoingToWaypointBacktracking(nextForwardWaypoint, WAYPOINT_REACHED_RADIUS_SQUARED) == false))
						{
							return nextForwardWaypoint;
						}
					}
					else
					{
						break;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the target's path mover node when it has one, otherwise the nav node nearest its
	/// position; -1 means no node and gives false. The generated A* path is discarded and only its
	/// success is returned. The target must not be null.
	/// </summary>
	bool CanPathToTarget (RxActor target)
	{
		int heroNode = -1;
		int targetNode = -1;
		heroNode = this.m_heroLocal.m_pathMover.GetClosestNode();
		if ((target.m_pathMover != null))
		{
			targetNode = target.m_pathMover.GetClosestNode();
		}
		else
		{
			targetNode = game.pathfinding.RxPath2.GetNearestNode(this.m_nav, target.GetPos());
		}
		if ((targetNode == -1))
		{
			return false;
		}
		_root.Vector<int> path = new _root.Vector<int>();
		bool result = game.pathfinding.RxPath2.GeneratePathAstar(path, this.m_nav, heroNode, targetNode, true);
		return result;
	}

	/// <summary>
	/// Ranks by walked path length: it sums the node-to-node distances of the unsimplified path and
	/// squares the total, which keeps the order; node steps of 3 and 4 give 7, compared as 49.
	/// Entering a waypoint's radius resets the best so far, so only waypoints after the last one
	/// the hero is inside can win. Waypoints with a null path are skipped.
	/// </summary>
	RxActorState GetClosestFowardWaypointByPathLength (double exclusionRadiusSq)
	{
		if (((this.m_waypoints == null) || (this.m_waypoints.length <= 0)))
		{
			return null;
		}
		RxActorState bestWaypoint = null;
		double bestDistSq = double.MaxValue;
		for (int i = 0; ((i < this.m_waypoints.length)); i++)
		{
			var waypoint = this.m_waypoints[i];
			if ((waypoint != null))
			{
				double distSq = engine.math.RxVector4.DistanceSquared3(waypoint.GetPos(), this.m_heroLocal.m_pathMover.GetPos());
				if ((distSq < exclusionRadiusSq))
				{
					bestWaypoint = null;
					bestDistSq = double.MaxValue;
				}
				else
				{
					int heroNode = this.m_heroLocal.m_pathMover.GetClosestNode();
					int waypointNode = game.pathfinding.RxPath.GetNearestNode(this.m_nav, waypoint.GetPos());
					_root.Vector<int> path = game.pathfinding.RxPath.CreateNoSimplify(this.m_nav, heroNode, waypointNode);
					if ((path == null))
					{
						continue;
					}
					double pathDist = 0.0;
					for (int j = 0; ((j < (path.length - 1.0))); j++)
					{
						pathDist += engine.math.RxVector4.Distance3(this.m_nav.GetNodePos(path[j]), this.m_nav.GetNodePos(path[j + 1]));
					}
					var pathDistSq = pathDist * pathDist;
					if ((pathDistSq < bestDistSq))
					{
						bestDistSq = pathDistSq;
						bestWaypoint = waypoint;
					}
				}
			}
		}
		return bestWaypoint;
	}

	/// <summary>
	/// Orders by the trailing number of each entity id. Equal numbers return 0 and log a warning.
	/// </summary>
	static int WaypointCompareByEntityIdNumbering (RxActorState waypoint1, RxActorState waypoint2)
	{
		int i1 = WaypointNumberFromWaypointName(waypoint1.GetEntityId());
		int i2 = WaypointNumberFromWaypointName(waypoint2.GetEntityId());
		if ((i1 < i2))
		{
			return -1;
		}
		else if ((i1 > i2))
		{
			return 1;
		}
		engine.core.RxLog.Warning("RxAutobot loaded map with waypoints with duplicate or invalid numbering", null);
		return 0;
	}

	/// <summary>
	/// Takes the text after the last underscore, or the whole name if there is none, skips leading
	/// zero characters and converts the rest. For example, 'waypoint_012' gives '12' and then 12.
	/// </summary>
	static int WaypointNumberFromWaypointName (string name)
	{
		Array arr = _root.String.split(name, "_", int.MaxValue);
		string numberString = (string)(arr[(int)(arr.length - 1)]);
		// trim leading zeroes
		int i = 0;
		for (; ((i < _root.String.get_length(numberString))); i++)
		{
			string currChar = _root.String.charAt(numberString, i);
			if ((currChar != "0"))
			{
				break;
			}
		}
		return PlayScript.DynamicRuntime.PSConverter.ToInt(_root.String.substr(numberString, i, int.MaxValue));
	}


	/// <summary>
	/// Returns toActor's position minus fromActor's, or a zero vector when either position is null.
	/// </summary>
	engine.math.RxVector4 GetVectorBetweenActors (RxActor fromActor, RxActor toActor)
	{
		engine.math.RxVector4 vector = new engine.math.RxVector4();
		engine.math.RxVector4 actorPos = fromActor.GetPos();
		engine.math.RxVector4 targetPos = toActor.GetPos();
		if (((actorPos != null) && (targetPos != null)))
		{
			engine.math.RxVector4.Sub(vector, targetPos, actorPos);
		}
		return vector;
	}

	/// <summary>
	/// Angle in radians from the cosine: the dot product divided by the product of the magnitudes.
	/// A zero-length vector is logged and gives 0, which the backtracking test treats as not
	/// backtracking. For example, (1,0,0) and (0,1,0) give a cosine of 0 and an angle of pi/2.
	/// </summary>
	double GetAngleBetweenVectors (engine.math.RxVector4 u, engine.math.RxVector4 v)
	{
		double dp = engine.math.RxVector4.DotProduct3(u, v);
		double mu = u.Magnitude3() * v.Magnitude3();
		if ((mu == 0))
		{
			engine.core.RxLog.Error("RxAutobot::GetAngleBetweenVectors called with zero-length vector", null);
			return 0;
		}
		var result = dp / mu;
		var angle = _root.Math.abs(_root.Math.acos(result));
		return angle;
	}
	
	public virtual int GetTargetNode ()
	{
		return this.m_targetNode;
	}
}
}
