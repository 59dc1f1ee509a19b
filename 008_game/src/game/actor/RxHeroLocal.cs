/*
 * Drives the player-controlled hero on this client. It turns mouse clicks and controller input
 * into state-machine transitions, runs each attack, movement, knockback, stun and pick state frame
 * by frame, and sends the matching input actions through the controller. The constructor and
 * InitializeHeroMembers register listeners and fill the ability slots, and Delete removes the
 * listeners. Server messages for energy, revive, level, currency, buffs and cooldowns update local
 * fields and raise hero events for the UI. A chosen ability goes from OnAbilitySelect into
 * ExecuteAbility or the current ability package. SetExecutingAbility latches it, the state
 * handlers run it, and AbilityUsed starts its cooldown.
 */
using System;
using System.Collections;
using engine.asset;
using engine.core;
using engine.math;
using engine.social;
using game.asset;
using game.battlepets;
using game.core;
using game.events;
using game.graphics;
using game.inventory;
using game.messages.abilities;
using game.messages.battlepets;
using game.messages.simulation;
using game.network;
using game.pathfinding;
using game.scene;
using game.store;
using game.ui.combattext;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.skills;
using game.ui3d.store;

namespace game.actor
{
	/// <summary>
	/// Extends RxHero. The static fields below are shared by all instances, so GetAbilities only
	/// reaches the abilities of the hero whose InitializeAbilities ran last.
	/// </summary>
	public class RxHeroLocal : RxHero
	{
		private const string INTERACT_ABILITY_NAME = "abilityInteractNPC";
		private const string PET_HUB_INTERACT_ABILITY_NAME = "abilityInteractNPCPetHub";

		/// <summary>
		/// Only Reset touches this counter, setting it back to zero.
		/// </summary>
		private static int s_heroNumber = 0;
		/// <summary>
		/// Set by InitializeAbilities and cleared in Delete. It is static so GetAbilities and
		/// CheckSkillPointsForMap can reach it without an instance.
		/// </summary>
		private static RxAbilitiesForPlayer s_playerAbilities = null;

		/// <summary>
		/// State names registered in AddStateMachineStates. Several also match attackType values
		/// read from the abilities data, which is how ExecuteAbility and CanAttack map an ability
		/// to a state.
		/// </summary>
		public const string STATE_NAME_BUFF						= "buff";
		public const string STATE_NAME_RUN						= "run";
		public const string STATE_NAME_CHARGE_ATTACK			= "chargeattack";

		public const string STATE_NAME_BASIC_ATTACK				= "basicattack";
		public const string STATE_NAME_RADIUS_ATTACK			= "radiusattack";

		//uses the same state as above, but different timings for "enter" and "exit"
		public const string STATE_NAME_TARGET_RADIUS_ATTACK		= "targetradiusattack";

		public const string STATE_NAME_PROJECTILE_ATTACK		= "projectileattack";
		public const string STATE_NAME_CHAIN_ATTACK				= "chainattack";
		public const string STATE_NAME_SEQUENCE_WAIT			= "sequencewait";
		public const string STATE_NAME_KNOCKBACK				= "knockback";
		public const string STATE_NAME_HELP_FRIENDLY			= "helpfriendly";
		public const string STATE_NAME_PICK						= "pick";
		public const string STATE_NAME_STUN						= "stun";


		/// <summary>
		/// Revive fields are copied from HandleReviveDateMessage and only read back through the
		/// getters. m_reviveDate starts at the current time and is reset to now when the revive
		/// state is entered.
		/// </summary>
		private bool m_isReviveDateValid = false;
		private double m_reviveDate = RxDate.Now();
		private string m_reviveDelayStartType;
		/// <summary>
		/// Stays uint.MaxValue until the first revive message arrives.
		/// </summary>
		private uint m_paidReviveCurrency = uint.MaxValue;
		private int m_paidRevivePrice = 0;

		// Level and Skill
		private RxSimulation_PlayerLevelUpMessage m_lastLevelUpMessage;
		/// <summary>
		/// Stored for GetLastAdditionalSkillLevelUpMessage, only when the message is for this
		/// player index.
		/// </summary>
		private RxSimulation_PlayerAdditionalSkillLevelUpMessage m_lastAdditionalSkillLevelUpMessage;

		// Energy
		private double m_energy;
		/// <summary>
		/// Both energy values come only from HandleEnergyUpdateMessage. HasEnoughEnergyToUseAbility
		/// compares costs against m_energy.
		/// </summary>
		private double m_energyMax;

		/// <summary>
		/// Deferred slot selection. It is set when an ability is chosen while the pick state is
		/// active, so the pick state is popped first. Update replays it through OnAbilitySelect on
		/// the next frame and resets it to -1.
		/// </summary>
		private int m_requestAbilityId = -1;
		/// <summary>
		/// Slot waiting for the player's pick click. _pickState executes it and resets it to -1.
		/// </summary>
		private int m_pickAbilityID = -1;
		/// <summary>
		/// Node captured when the pick click lands. The attack states send it with the attack
		/// input, and the charge state uses it as the destination when it is positive and there is
		/// no target.
		/// </summary>
		private int m_pickNode = -1;

		/// <summary>
		/// _chargeattackState sets m_chargeStop once the charge completes, so later updates chain
		/// out. m_chargeTime accumulates each update and ends the charge at 1.0 even if the path is
		/// not finished.
		/// </summary>
		private bool m_chargeStop = false;
		private double m_chargeTime = 0;

		/// <summary>
		/// Input id returned when the charge attack was sent. It is passed to AbilityUsed when the
		/// charge ends, so the cooldown carries that input.
		/// </summary>
		private uint m_lastChargeInputId = 0;

		/// <summary>
		/// Snapshot of the ability being run, taken by SetExecutingAbility or, for the revive
		/// ability, by Correct. The states read these instead of GetCurrentAbility, whose result
		/// depends on the target and the selected package and can change mid-state.
		/// </summary>
		private string m_executingAbility = null;
		private int m_executingAbilityId = 0;
		private int m_executingAbilityIndex = 0;

		/// <summary>
		/// Chain bookkeeping. _basicattackState opens a window of length chainWindow after each
		/// basic attack and Update counts it down. Repeating the same ability inside the window
		/// resumes from m_lastChainAttackIndex.
		/// </summary>
		private double m_lastChainAttackTimeWindow = 0;
		private int m_lastChainAttackIndex = 0;
		private string m_lastChainAttackAbility = null;

		/// <summary>
		/// True from SwitchToClass sending its request until HandlePlayerClassStatusMessage
		/// arrives.
		/// </summary>
		public bool waitForClassSwitch = false;

		/// <summary>
		/// CheckForAttack and GetMoveTransition read abilitiesUsable. The items flag is only
		/// exposed through its property here.
		/// </summary>
		private bool m_abilitiesUsable = true;
		private bool m_itemsUsable = true;

		/// <summary>
		/// One-shot flag set by Correct when the server forces a revive. The next
		/// SendAttackInputAction sends nothing and returns 0.
		/// </summary>
		private bool m_suppressNextFakeAttack = false;

		/// <summary>
		/// Sequence started on entering the radius-attack or help state. The radius-attack update
		/// only starts following the target once a different sequence is playing.
		/// </summary>
		private string m_initialSequence = null;

		/// <summary>
		/// Set by GoNaN. The next Update writes NaN into the model x, and the NaN check later in
		/// that same Update detects it and resets the position.
		/// </summary>
		private bool m_goNaN = false;

		/// <summary>
		/// Set through SetUseAbilityCallback. AbilityUsed invokes it with the ability name each
		/// time an ability is used.
		/// </summary>
		private Delegate m_tutorialAbilityCallback;

		/// <summary>
		/// Optional override sequence. _basicattackState plays it instead of the ability sequence
		/// when IsChainSequenceAvailable is true, and clears it after every basic-attack entry.
		/// </summary>
		private string m_chainSequence = null;

		/// <summary>
		/// Sequence returned when the charge starts. The charge state compares it with m_sequence
		/// to notice that the sequence was replaced.
		/// </summary>
		private RxSequence m_chargeSequence = null;

		/// <summary>
		/// Ring buffers of the last eight ability names passed to TrackHit and TrackAttack. The
		/// counters wrap with &amp; 0x07, and both arrays go into the NaN debug report in Update.
		/// </summary>
		private _root.Array m_trackedHit = new _root.Array();
		private uint m_trackedHits = 0;

		private _root.Array m_trackedAttack = new _root.Array();
		private uint m_trackedAttacks = 0;

		/// <summary>
		/// Links the local social friend to this player index, then registers the cooldown-state
		/// and ability-failure listeners that Delete removes again. The UI telemetry call and the
		/// name label are kept first and last as their comments require.
		/// </summary>
		public RxHeroLocal(string playerGukey, int playerIndex) : base(playerGukey, playerIndex)
		{
			RxFriend friend = RxSocial.instance.GetLocalFriend();
			if (friend != null)
			{
				friend.SetPlayerIndex(GetPlayerIndex());
			}

			RxUI.SendStageResizedTelemetryEvent(); //this must happen before any UI elements are created

			RxInventoryManager.OnHeroLocalCreated(this);

			RxTransactionServer.instance.AddListener(RxAbilities_CooldownStateMessage.messageId, new Action<RxAbilities_CooldownStateMessage>(OnCooldownStateMessage));
			RxTransactionServer.instance.AddListener(18597, new Action<RxAbilities_AbilityUseFailed>(OnAbilityUseFailed));

			ShowLocalNameLabel(); // must be last, to allow messages and events to process first
		}

		public virtual bool abilitiesUsable
		{
			get { return m_abilitiesUsable; }
			set { m_abilitiesUsable = value; }
		}

		public virtual bool itemsUsable
		{
			get { return m_itemsUsable; }
			set { m_itemsUsable = value; }
		}

		protected override bool HasMiniHealthBar()
		{
			return true;
		}

		protected override string GetPVELowHealthBarLocaleId()
		{
			return "label_hero_life_bar_low_health";
		}

		///////////////////////////////////////////////////////////////////////////

		public virtual bool IsOpponent(RxActor targetActor)
		{
			if (targetActor == this)
			{
				return false;
			}
			// The base rule makes a target on team 0 an opponent. PvP mode 1 also makes anything
			// not owned by this hero an opponent, judging summoned actors by their owner. PvP mode
			// 2 does the same for any actor of another faction. Other modes keep only the team
			// rule.
			bool opponent = targetActor.GetTeam() == 0;
			int pvpMode = RxPartyManager.instance.GetPvPMode();
			switch (pvpMode)
			{
				case 1:
					RxActor owner = targetActor.m_owner == null ? targetActor : targetActor.m_owner;
					if (owner != this)
						opponent = true;
					break;
				case 2:
					if (targetActor.GetFaction() != GetFaction())
						opponent = true;
					break;
			}
			return opponent;
		}

		/// <summary>
		/// Reads the item's useConfirmCondition column. Only activePet is recognised, and it asks
		/// for confirmation while at least one pet actor exists. Any other or missing condition
		/// returns false.
		/// </summary>
		public virtual bool CheckUseConfirmationCondition(RxItemRecord item)
		{
			RxAssetCSV itemCsv = RxGlobalAssets.s_itemCSV;

			string condition = itemCsv.GetMappedString("useConfirmCondition", item.GetBaseDefinition());
			if (condition == "activePet")
			{
				return RxBattlePetsManager.instance.GetNumPetActors() != 0;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the item is used at once without a dialog. When confirmation is
		/// needed, it shows an alert and returns false. The item is then used from the button
		/// callback, which also fires successCallback.
		/// </summary>
		public virtual bool UseItem(RxItemRecord item, Delegate successCallback = null)
		{
			if (item != null)
			{
				if (item.CanBeUsed())
				{
					if (CheckUseConfirmationCondition(item) == false)
					{
						if (DoUseItem(item))
						{
							if (successCallback != null) successCallback.DynamicInvoke();
							return true;
						}
					}
					else
					{
						RxAlert alert = new RxAlert(-1);
						RxAssetCSV itemCsv = RxGlobalAssets.s_itemCSV;

						string title = itemCsv.GetMappedString("useConfirmTitle", item.GetBaseDefinition());
						string desc = itemCsv.GetMappedString("useConfirmDesc", item.GetBaseDefinition());
						alert.SetTitleId(title);
						alert.SetMessageId(desc);
						alert.ConfigureButtonVisiblity(true, true, false, true, 1);
						alert.SetButtonClickCallback(new Action<RxAlert, uint>((RxAlert dialog, uint result) =>
						{
							// Only result 0 uses the item. Every result, accepted or not, hides
							// the dialog afterwards.
							if (result == 0)
							{
								if (DoUseItem(item) && successCallback != null)
								{
									successCallback.DynamicInvoke();
								}
							}

							if (dialog != null)
							{
								dialog.Hide();
							}
							else
							{
								RxLog.Error("missing dialog in confirm callback");
							}
						}));
						alert.Show(false, 6);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Asks the inventory manager to use one of the item. Only when that succeeds does it start
		/// the item's cooldown class, if one is mapped, for useCooldownTime (default 0) and mark
		/// the record dirty.
		/// </summary>
		public virtual bool DoUseItem(RxItemRecord item)
		{
			if (RxInventoryManager.RequestItemOperation(item, game.messages.inventory.RxInventory_ItemAction.ACTION_USE, null, 1))
			{
				RxAssetCSV itemCsv = RxGlobalAssets.s_itemCSV;

				string cooldownName = itemCsv.GetMappedString("useCooldownClass", item.GetBaseDefinition());
				if (cooldownName != null)
				{
					SetCooldown(cooldownName, itemCsv.GetMappedNumber("useCooldownTime", item.GetBaseDefinition(), 0), true, 0);
				}

				item.SetDirty(true);
				return true;
			}
			return false;
		}

		///////////////////////////////////////////////////////////////////////////

		public static void Reset()
		{
			s_heroNumber = 0;
		}

		///////////////////////////////////////////////////////////////////////////

		protected override void InitializeAbilities()
		{
			// The new abilities object is kept both in the static slot for GetAbilities and in
			// this instance's m_abilities.
			s_playerAbilities = new RxAbilitiesForPlayer(GetPlayerIndex());
			m_abilities = s_playerAbilities;
		}

		/// <summary>
		/// Clears the global targeted actor and removes the listeners added by the constructor and
		/// InitializeHeroMembers before the base teardown. Nulling the static slot makes
		/// GetAbilities return null afterwards.
		/// </summary>
		protected override void Delete()
		{
			RxBound.SetTargetedActor(null);
			RxEntity.RemoveMessageListener(9, this);

			RxTransactionServer.instance.RemoveListener(RxAbilities_CooldownStateMessage.messageId, new Action<RxAbilities_CooldownStateMessage>(OnCooldownStateMessage));
			RxTransactionServer.instance.RemoveListener(18597, new Action<RxAbilities_AbilityUseFailed>(OnAbilityUseFailed));

			s_playerAbilities = null;
			base.Delete();
		}

		///////////////////////////////////////////////////////////////////////////

		public static RxAbilitiesForPlayer GetAbilities()
		{
			return s_playerAbilities;
		}

		///////////////////////////////////////////////////////////////////////////

		public static bool CheckSkillPointsForMap(string mapName)
		{
			// Returns true when the map can be entered directly: there is no abilities object, no
			// available points, or every skill is maxed. Otherwise it shows a modal warning and
			// returns false, and the dialog then opens the skills panel or requests the map change
			// itself.
			bool haveUnspentSkillPoints = false;

			int points = 0;
			RxAbilitiesForPlayer abilities = GetAbilities();
			bool allSkillsMaxedOut = false;

			if (abilities != null)
			{
				points = abilities.GetAvailablePoints();
				allSkillsMaxedOut = abilities.AreAllSkillsMaxedOut();
			}
			if (points > 0 && !allSkillsMaxedOut)
			{
				haveUnspentSkillPoints = true;

				RxAlert alert = new RxAlert(0);
				alert.SetTitleId("dialog_title_unspent_skill_points_warning");
				alert.SetMessageId("dialog_message_unspent_skill_points_warning");
				alert.SetAcceptButtonLabel("button_label_goto_skills");
				alert.SetDeclineButtonLabel("button_label_play_map");
				alert.SetButtonClickCallback(new Action<RxAlert, uint>((RxAlert a, uint result) =>
				{
					// Result 0 opens the skills panel. Result 1 requests the change with a 60 000
					// ms timeout; if the request code is 1, the dialog stays up as a busy
					// "entering map" message with no close button. Any other request code or
					// result hides it.
					if (result == 0)
					{
						Rx3DDialogManager.instance.HideAll();
						Rx3DDialogManager.instance.ShowGamePanel("skills");
					}
					else
					{
						if (result == 1)
						{
							int rc = RxSimulation.RequestMapChange(mapName, -1, 60 * 1000);
							if (rc != 1)
								alert.Hide(false);
							else
							{
								RxAssetCSV csv = RxGlobalAssets.s_levelsCSV;
								// The display name uses the level's groupIdentifier when the
								// levels table has one, else the raw map name.
								string mapId = csv.GetMappedString("groupIdentifier", mapName);
								alert.SetMessageId("dialog_message_entering_map", new _root.Array(RxUI.GetMapDisplayNameStringId(mapId != null ? mapId : mapName)));
								alert.SetCloseButtonVisible(false);
								alert.ToggleBusyIndicator(true);
							}
						}
						else
							alert.Hide(false);
					}
				}));
				alert.ShowModal(true);
			}
			return !haveUnspentSkillPoints;
		}

		public static RxHeroLocal FindPlayer()
		{
			// A null result passes through the cast. A found hero of another type would make the
			// cast throw.
			return (RxHeroLocal)RxHero.FindPlayer();
		}

		/// <summary>
		/// Picks the basic ability and fills the special slots before listening for message type 9,
		/// which Message answers by refreshing the slots again.
		/// </summary>
		protected override void InitializeHeroMembers()
		{
			base.InitializeHeroMembers();

			SetBasicAbility();
			OnAbilityUpdate();
			RxEntity.AddMessageListener(9, this);
			// autoAttack is applied only if it was saved before. When counterAutoAttack is
			// missing, it defaults to whether the target is mobile, and that default is saved so
			// later runs read it back.
			if (RxLocalSettings.HasKey("autoAttack"))
			{
				GetController().SetAutoAttackOption(RxLocalSettings.GetBoolean("autoAttack"));
			}

			if (RxLocalSettings.HasKey("counterAutoAttack"))
			{
				GetController().SetAutoCounterAttackOption(RxLocalSettings.GetBoolean("counterAutoAttack"));
			}
			else
			{
				bool autoCounterDefault = RxTarget.IsMobile();
				GetController().SetAutoCounterAttackOption(autoCounterDefault);
				RxLocalSettings.SetBoolean("counterAutoAttack", autoCounterDefault);
			}
			GetController().SetAutoGoldPickupOption(true);
		}

		/// <summary>
		/// Both radius-attack names share one handler. Run and pick are the only states here added
		/// with false as the third argument.
		/// </summary>
		protected override void AddStateMachineStates()
		{
			base.AddStateMachineStates();
			m_stateMachine.AddState(STATE_NAME_BUFF,				_buffState);
			m_stateMachine.AddState(STATE_NAME_RUN,					_runState, false);
			m_stateMachine.AddState(STATE_NAME_CHARGE_ATTACK,		_chargeattackState);

			m_stateMachine.AddState(STATE_NAME_BASIC_ATTACK,		_basicattackState);
			m_stateMachine.AddState(STATE_NAME_RADIUS_ATTACK,		_radiusattackState);
			m_stateMachine.AddState(STATE_NAME_TARGET_RADIUS_ATTACK, _radiusattackState);
			m_stateMachine.AddState(STATE_NAME_PROJECTILE_ATTACK,	_projectileattackState);
			m_stateMachine.AddState(STATE_NAME_CHAIN_ATTACK,		_chainattackState);
			m_stateMachine.AddState(STATE_NAME_SEQUENCE_WAIT,		_sequencewaitState);
			m_stateMachine.AddState(STATE_NAME_KNOCKBACK,			_knockbackState);

			m_stateMachine.AddState(STATE_NAME_HELP_FRIENDLY,		_helpFriendlyState);
			m_stateMachine.AddState(STATE_NAME_PICK,				_pickState, false);

			m_stateMachine.AddState(STATE_NAME_STUN,				_stunState);
		}

		/// <summary>
		/// Raises RxLocalInitialized after the base hero dispatch has finished.
		/// </summary>
		protected override void DispatchHeroInitialization()
		{
			base.DispatchHeroInitialization();
			RxHero.DispatchHeroEvent(this, "RxLocalInitialized");
		}

		/// <summary>
		/// Per-frame work, in order: item pickup on left click, replaying a deferred slot
		/// selection, binding the controller and updating the hero UI, the chain-window countdown,
		/// server corrections through Correct, and a NaN position check with recovery.
		/// </summary>
		protected override void Update(double deltaTime)
		{
			base.Update(deltaTime);

			// Only logs. A hero with no health outside the death state is not forced into it here.
			if (m_health <= 0 && m_stateMachine != null && m_stateMachine.CurrentState != null && "death" != m_stateMachine.CurrentState.Name)
			{
				RxLog.Info("hero not in death state " + m_stateMachine.CurrentState.Name + " health is " + m_health);
			}

			RxActor targetedActor = RxBound.GetTargetedActor();
			// A left click while an item actor is targeted queues a pickup request on that item.
			if (targetedActor != null && targetedActor.GetEntityType() == RxEntityType.ENTITY_TYPE_ITEM && RxMouse.leftClicked)
			{
				targetedActor.QueueMessage(new RxMessage_PickupRequested());
			}
			if (m_requestAbilityId != -1)
			{
				OnAbilitySelect(m_requestAbilityId);
				m_requestAbilityId = -1;
			}
			// The controller is handed to the bound targeting every frame, except when launched as
			// the layout editor.
			if (IsInitialized() && !RxLaunchParameters.GetBoolean("layoutEditor"))
				RxBound.SetController(m_controller);

			if (IsInitialized())
			{
				RxUI.UpdateHeroUI(deltaTime, this);

				if (hasEventListener("RxHeroUpdate"))
				{
					dispatchEvent(new RxHeroEvent("RxHeroUpdate", this, false, false));
				}
			}
			// Counts down by deltaTime and can end slightly below zero, which the chain checks
			// treat as closed.
			if (m_lastChainAttackTimeWindow > 0)
				m_lastChainAttackTimeWindow -= deltaTime;

			Correct();

			RxModel model = GetModel();
			if (m_goNaN)
			{
				m_goNaN = false;
				if (model != null)
				{
					RxVector4 pos = model.position;
					pos.x = float.NaN;
					model.position = pos;
				}
			}

			if (model != null)
			{
				RxVector4 pos = model.position;
				// Summing the coordinates catches NaN on any axis, because NaN carries through
				// addition.
				if (double.IsNaN(pos.x + pos.y + pos.z))
				{
					int startNode = 0;
					dynamic dbg = _root.Object_fn.Object();
					if (m_pathMover != null)
					{
						startNode = m_pathMover.GetStartNode();
						dbg = m_pathMover.GetDebugObject();
					}
					string state = m_stateMachine.CurrentState == null ? RxActor.CHARACTER_NONE : m_stateMachine.CurrentState.Name;

					// Fills the path mover's debug object, or an empty one, with position, node,
					// map, state, class and the tracked hit and attack rings before logging.
					dbg["x"] = "" + pos.x;
					dbg["y"] = "" + pos.y;
					dbg["z"] = "" + pos.z;
					dbg["node"] = startNode;
					dbg["map"] = RxMaster.GetMapName();
					dbg["state"] = state;
					dbg["hits"] = "" + m_trackedHit;
					dbg["hitIndex"] = "" + m_trackedHits;
					dbg["attacks"] = "" + m_trackedAttack;
					dbg["attackIndex"] = "" + m_trackedAttacks;
					dbg["className"] = GetClass();
					RxLog.Error("Hero went NaN", (object)dbg);
					// The model is reset to the origin. When the mover knew a start node, the hero
					// is also teleported onto a zero-length path at that node.
					model.position = new RxVector4(0, 0, 0, 0);
					if (startNode != 0)
						m_pathMover.Teleport(RxPath2.Create2(startNode, startNode));
				}
			}

			// Any nonzero delta that differs from the frame time is reported to the cheat log.
			// Nothing else is done about it.
			if (deltaTime != 0 && deltaTime != RxFrameUpdate.GetFrameTime())
			{
				RxLog.Cheat("deltaTime hack detected");
			}
		}

		public virtual double GetEnergy()
		{
			return m_energy;
		}

		public virtual double GetMaxEnergy()
		{
			return m_energyMax;
		}

		/// <summary>
		/// Runs the health event callbacks after both energy values are stored.
		/// </summary>
		public virtual void HandleEnergyUpdateMessage(RxSimulation_PlayerEnergyUpdateMessage message)
		{
			m_energy = message.energy;
			m_energyMax = message.energyMax;

			ExecuteHealthEventCallbacks();
		}

		/// <summary>
		/// With the stored level-up message cleared, SetXP raises no RxLevelUp until a new level-up
		/// message for this player arrives.
		/// </summary>
		public override void HandlePlayerClassStatusMessage(RxSimulation_PlayerClassStatus msg)
		{
			m_lastLevelUpMessage = null;
			waitForClassSwitch = false;
			base.HandlePlayerClassStatusMessage(msg);
		}

		/// <summary>
		/// Toggle abilities take the absolute manacost parameter, from the PvP table in PvP when it
		/// has a row for the ability, else from the abilities table. Other abilities use energyCost
		/// from the abilities data. Stat 14 lowers the cost as a fraction: cost 50 with stat 0.2
		/// gives 50 - 10 = 40, which passes when energy is 40 or more.
		/// </summary>
		public virtual bool HasEnoughEnergyToUseAbility(string abilityName)
		{
			int skillId = RxAbilities.AbilityNameToSkillId(abilityName);

			double manaCost = GetStat(14);
			double energyCost = 0;
			if (RxAbilities.IsToggleType(skillId))
			{
				if (RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV != null && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(abilityName))
					energyCost = Math.Abs(RxGlobalAssets.s_pvpabilitiesCSV.GetParamValue("manacost", abilityName, "seqParamName"));
				else
					energyCost = Math.Abs(RxGlobalAssets.s_abilitiesCSV.GetParamValue("manacost", abilityName, "seqParamName"));
			}
			else
			{
				energyCost = RxActor.GetNumberFromAbilitiesData("energyCost", abilityName, 0);
			}

			energyCost -= energyCost * manaCost;
			return energyCost <= m_energy;
		}

		/// <summary>
		/// Shows combat text type 33 for any non-null target, whatever the flags.
		/// </summary>
		public override void HandleArenaText(uint flags, double damage, RxActor target, string damageType)
		{
			if (target == null)
				return;
			int type = -1;

			type = 33;
			RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)type, damage, true, damageType);
		}

		/// <summary>
		/// Chooses a combat text type from flag bits. For positive damage, bit 1 or bit 2
		/// (superCrit) shakes the camera with launch-parameter strength and duration and picks type
		/// 1, or type 2 when only bit 2 is set. Bit 4096 gives 10, else 0. Without a camera, a crit
		/// keeps -1 and shows nothing. With no damage, bit 32 shows the elemental bonus as type 32.
		/// Barrel targets get no text.
		/// </summary>
		public override void HandleCombatText(uint flags, double damage, RxActor target, string damageType, int elementalBonus = 0)
		{
			if (target == null || RxActor.IsBarrelClass(target.GetClass()))
				return;
			int type = -1;

			if (damage > 0)
			{
				bool superCrit = (flags & 2) != 0;
				if (superCrit == true || (flags & 1) != 0)
				{
					// shake the camera
					double cameraShakeMagnitude = RxLaunchParameters.GetNumber(superCrit ? "superCritCameraShakeMagnitude" : "critCameraShakeMagnitude");
					double cameraShakeDuration = RxLaunchParameters.GetNumber(superCrit ? "superCritCameraShakeDuration" : "critCameraShakeDuration");
					RxGameCamera cam = RxGameCamera.instance;
					if (cam != null)
					{
						if (cameraShakeMagnitude > 0 && cameraShakeDuration > 0 && cam != null)
						{
							cam.SetShake(cameraShakeMagnitude, cameraShakeDuration);
						}
						if ((flags & 1) != 0)
							type = 1;
						else if ((flags & 2) != 0)
							type = 2;
					}
				}
				else if ((flags & 4096) != 0)
					type = 10;
				else
					type = 0;

				if (type != -1)
				{
					RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)type, damage, true, damageType, elementalBonus);
				}
			}
			else if ((flags & 32) != 0)
			{
				type = 32;
				RxUICombatTextManager.ShowCombatTextAtActorPosition(target, (uint)type, elementalBonus, true);
			}
		}

		/// <summary>
		/// Retargets onto an attacker only when auto-attack and counter-auto-attack are both on and
		/// nothing retargeted this frame. An untargetable attacker is replaced by its targetable
		/// owner. Otherwise the attacker needs 2D bounds with positive width. The switch happens
		/// only with no current target or one not on team 0, so an existing team-0 target is kept.
		/// </summary>
		public virtual void SetAutoCounterAttackTarget(RxActor attacker)
		{
			if (attacker != null
				&& GetController() != null
				&& GetController().GetAutoAttackOption() && GetController().GetAutoCounterAttackOption()
				&& RxBound.GetRetargetCoordinatesSetThisFrame() == false)
			{
				RxActor counterTarget = null;
				if (!attacker.IsTargetable() && attacker.m_owner != null)
				{
					if (attacker.m_owner.IsTargetable())
					{
						counterTarget = attacker.m_owner;
					}
				}
				else
				{
					//needed to check that the attacker has a 2D bounds before it can counter attack if equal to 0 the attacker is not ready to be attak
					if (attacker.Get2DBounds() != null && attacker.Get2DBounds().width > 0)
					{
						if (attacker.IsTargetable())
						{
							counterTarget = attacker;
						}
					}
				}

				RxActor currentTarget = GetTarget();
				if (currentTarget == null || currentTarget.GetTeam() != 0)
				{
					if (counterTarget != null)
					{
						RxBound.SetTargetedActor(counterTarget);
					}
				}
			}
		}

		/// <summary>
		/// Follows the crit and camera rules of HandleCombatText. Bits 1024 and 2048 map to types 8
		/// and 9. Bits 128 and 64 map original hit types 4, 6, 7 and 8 to paired types; for
		/// example, bit 64 with hit type 6 gives 17. An unlisted hit type leaves -1 and shows
		/// nothing.
		/// </summary>
		protected override void HandleCommittedAttack(RxSimulation_QueueAttackMessage msg, RxActor victim)
		{
			if (victim == null || RxActor.IsBarrelClass(victim.GetClass()))
				return;

			int type = -1;

			if ((msg.flags & 65564) != 0)
			{
				//handled in game.simulation.QueueAttack
				return;
			}

			bool superCrit = (msg.flags & 2) != 0;
			if (superCrit == true || (msg.flags & 1) != 0)
			{
				// shake the camera
				double cameraShakeMagnitude = RxLaunchParameters.GetNumber(superCrit ? "superCritCameraShakeMagnitude" : "critCameraShakeMagnitude");
				double cameraShakeDuration = RxLaunchParameters.GetNumber(superCrit ? "superCritCameraShakeDuration" : "critCameraShakeDuration");
				RxGameCamera cam = RxGameCamera.instance;
				if (cam != null)
				{
					if (cameraShakeMagnitude > 0 && cameraShakeDuration > 0 && cam != null)
					{
						cam.SetShake(cameraShakeMagnitude, cameraShakeDuration);
					}
					if ((msg.flags & 1) != 0)
						type = 1;
					else if ((msg.flags & 2) != 0)
						type = 2;
				}
			}
			else if ((msg.flags & 4096) != 0)
				type = 10;
			else if ((msg.flags & 1024) != 0)
				type = 8;
			else if ((msg.flags & 2048) != 0)
				type = 9;
			else if ((msg.flags & 128) != 0)
			{
				switch (msg.originalHitType)
				{
					case 4:
						type = 16;
						break;
					case 6:
						type = 18;
						break;
					case 7:
						type = 20;
						break;
					case 8:
						type = 24;
						break;
				}

			}
			else if ((msg.flags & 64) != 0)
			{
				switch (msg.originalHitType)
				{
					case 4:
						type = 15;
						break;
					case 6:
						type = 17;
						break;
					case 7:
						type = 19;
						break;
					case 8:
						type = 23;
						break;
				}

			}
			else
				type = 0;

			if (type != -1)
			{
				RxUICombatTextManager.ShowCombatTextAtActorPosition(victim, (uint)type, msg.baseDamageToTarget, true);
			}
		}

		///////////////////////////////////////////////////////////////////////////

		public virtual void HandleReviveDateMessage(RxSimulation_PlayerReviveDataMessage msg)
		{
			// Copies every revive field from the server message. Any nonzero validity value counts
			// as valid.
			m_isReviveDateValid = (msg.isReviveDateValid != 0);
			m_reviveDate = msg.reviveDate;
			m_reviveDelayStartType = msg.reviveDelayStartType;
			m_paidReviveCurrency = msg.paidReviveCurrency;
			m_paidRevivePrice = msg.paidRevivePrice;
			// make the arrow active a little after revive is over to account for latency.
			m_reviveDate += 1500;
			RxLog.Info("hero handle revive message currency " + m_paidReviveCurrency + "  date " + m_reviveDate);
		}

		public virtual bool IsReviveDateValid()
		{
			return m_isReviveDateValid;
		}

		public virtual double GetReviveDate()
		{
			return m_reviveDate;
		}

		public virtual string GetReviveDelayStartType()
		{
			return m_reviveDelayStartType;
		}

		public virtual uint GetPaidReviveCurrency()
		{
			return m_paidReviveCurrency;
		}

		public virtual int GetPaidRevivePrice()
		{
			return m_paidRevivePrice;
		}

		/// <summary>
		/// If the base update leaves movement disallowed, the current path is cut at the closest
		/// node.
		/// </summary>
		protected override void ReceiveSetAllowMovementEvent(bool allowMovement)
		{
			base.ReceiveSetAllowMovementEvent(allowMovement);
			if (!CanMove())
				StopMovement();
		}

		/// <summary>
		/// Raises buff events only for successful updates whose group id lacks "debuff" and whose
		/// stat is not 47. Operation 1 is reported as added and every other operation as removed.
		/// An event object is built only when a listener exists.
		/// </summary>
		public override bool ReceiveBuffUpdateMessage(RxSimulation_ActorBuffUpdate msg)
		{
			bool success = base.ReceiveBuffUpdateMessage(msg);
			if (success && msg.buffGroupId.IndexOf("debuff", StringComparison.Ordinal) == -1 && msg.stat != 47)  //The Wall ability uses the lifebarcount to if the WallUp has been added, and it shoud not see the buff as a positive
			{
				RxBuffEvent buffEvent = null;
				bool added = msg.operation == 1;
				if (added && hasEventListener("RxBuffAdded"))
				{
					buffEvent = new RxBuffEvent("RxBuffAdded", msg.buffGroupId, null, msg.sourceName, msg.showIcon != 0, false, false, false);
				}
				else if (hasEventListener("RxBuffRemoved"))
				{
					buffEvent = new RxBuffEvent("RxBuffRemoved", msg.buffGroupId, null, msg.sourceName, msg.showIcon != 0, false, false, false);
				}
				if (buffEvent != null)
				{
					dispatchEvent(buffEvent);
				}
			}
			return success;
		}

		/// <summary>
		/// Ignored while knocked back. Otherwise the speed goes to the path mover and movement
		/// stops if it is no longer allowed. An animation flagged to scale with move speed gets
		/// time scale size × ability × (1 + stat 32): 1 × 1.2 × 1.25 = 1.5.
		/// </summary>
		protected override void ReceiveSpeedEvent(double speed)
		{
			if (m_stateMachine != null && m_stateMachine.CurrentState != null && STATE_NAME_KNOCKBACK == m_stateMachine.CurrentState.Name)
			{
				return; // speed is managed by knock-back state.
			}

			if (m_pathMover != null)
			{
				m_pathMover.SetSpeed(speed);
			}
			if (!CanMove())
				StopMovement();

			// Updating only hero running cast speed at the moment.
			if (m_lastAnim != null && m_lastAnim.m_scaleByMoveSpeed && m_lastAnim.m_sequence != null && m_lastAnim.m_sequence.GetAnim() != null)
			{
				double timeScale = m_lastAnim.m_sequence.GetTimeScaleSize() * m_lastAnim.m_sequence.GetTimeScaleAbility() * (1 + GetStat(32));
				m_lastAnim.m_sequence.GetAnim().SetTimeScale(timeScale);
			}
		}

		/// <summary>
		/// Walks the buff keys accepted by RxString.BeginsWith for groupName and returns true at
		/// the first whose m_stat equals stat.
		/// </summary>
		public virtual bool HasBoostForStat(int stat, string groupName = "Boost*")
		{
			if (m_buffs != null)
			{
				IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_buffs);
				while (keys.MoveNext())
				{
					string key = Convert.ToString(keys.Current);
					if (RxString.BeginsWith(key, groupName))
					{
						if (((dynamic)m_buffs)[key].m_stat == stat)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the longest remaining time among matching buffs. It returns 0 when none match or
		/// there are no buffs.
		/// </summary>
		public virtual double GetRemainingBuffTimeForStat(int stat, string groupName = "Boost*")
		{
			if (m_buffs != null)
			{
				double maxDuration = 0;
				IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_buffs);
				while (keys.MoveNext())
				{
					string key = Convert.ToString(keys.Current);
					if (RxString.BeginsWith(key, groupName))
					{
						if (((dynamic)m_buffs)[key].m_stat == stat)
						{

							double remainingDuration = GetRemainingBuffTime(key);
							if (remainingDuration > maxDuration)
							{
								maxDuration = remainingDuration;
							}
						}
					}
				}
				return maxDuration;
			}
			return 0;
		}

		// Tells whether the hero has this buff already. Used by the brains to determine whether to use certain items.
		// Returns true if any buff matches a non-null duplicateGroupId (not considering the value of the __buff__ buff)
		public virtual bool HasDuplicateGroupId(string duplicateGroupId)
		{
			if (m_buffs != null && duplicateGroupId != null)
			{
				IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(m_buffs);
				while (keys.MoveNext())
				{
					string key = Convert.ToString(keys.Current);
					string buffGroupId = ((dynamic)m_buffs)[key].m_duplicateGroupId;
					if (buffGroupId == duplicateGroupId)
					{
						return true;
					}
				}
			}
			return false;
		}

		// Level and Skill

		public override void HandleLevelUpMessage(RxSimulation_PlayerLevelUpMessage msg)
		{
			// Messages for other player indices still reach the base handler but are not stored.
			base.HandleLevelUpMessage(msg);
			if (msg.playerIndex == GetPlayerIndex())
			{
				m_lastLevelUpMessage = msg;
			}
		}

		/// <summary>
		/// levelChanged is taken before the base call updates m_level, so it compares the old level
		/// with the new one. It also needs a stored level-up message, so plain XP refreshes do not
		/// reload the store or run the level-up UI.
		/// </summary>
		public override void SetXP(uint xp, uint additionalSkillXP, uint level, uint xpIncrementLevel)
		{
			bool levelChanged = (m_lastLevelUpMessage != null && m_level != level);
			base.SetXP(xp, additionalSkillXP, level, xpIncrementLevel);
			if (levelChanged)
			{
				if (hasEventListener("RxLevelUp"))
				{
					dispatchEvent(new RxHeroEvent("RxLevelUp", this, false, false));
				}
				// Update spells and items.
				RxStore.instance.RetrieveStoreFromServer(true, false);
				RxUI.OnHeroLevelUp(this, (uint)m_level);
			}
		}

		/// <summary>
		/// Only messages for this player index are stored and refresh the store and the skill UI.
		/// </summary>
		public override void HandleAdditionalSkillLevelUpMessage(RxSimulation_PlayerAdditionalSkillLevelUpMessage msg)
		{
			base.HandleAdditionalSkillLevelUpMessage(msg);
			if (msg.playerIndex == GetPlayerIndex())
			{
				m_lastAdditionalSkillLevelUpMessage = msg;

				RxStore.instance.RetrieveStoreFromServer(false, false);
				RxUI.OnHeroAdditionalSkillLevelUp(this);
			}
		}

		/// <summary>
		/// Re-applies GetCurrentAbility through SetCurrentAbility and restarts the attack sequence
		/// at index 0.
		/// </summary>
		public virtual void ResetCurrentAbility()
		{
			SetCurrentAbility(GetCurrentAbility());
			m_currentAttackIndex = 0;
		}

		/// <summary>
		/// Moves to the ability's next attack sequence and wraps to 0 when that index has none.
		/// With sequences at 0 and 1, index 1 moves to 2, finds nothing and becomes 0.
		/// </summary>
		private void SetNextAbility()
		{
			//this would be a good place to implement a random ability sequence
			m_currentAttackIndex++;
			if (GetAttackSequence(GetCurrentAbility(), GetCurrentAbilityIndex()) == null)
				m_currentAttackIndex = 0;
		}

		/// <summary>
		/// Setting the same id again does nothing. A changed package resets the current ability and
		/// its attack index. The deselect paths pass -1.
		/// </summary>
		private void SetAbilityPackage(int id)
		{
			if (m_currentAbilityPackage != id)
			{
				m_currentAbilityPackage = id;
				ResetCurrentAbility();
			}
		}

		public virtual RxSimulation_PlayerLevelUpMessage GetLastLevelUpMessage()
		{
			return m_lastLevelUpMessage;
		}

		public virtual RxSimulation_PlayerAdditionalSkillLevelUpMessage GetLastAdditionalSkillLevelUpMessage()
		{
			return m_lastAdditionalSkillLevelUpMessage;
		}

		/// <summary>
		/// Needs at least two balances: gold at index 0, platinum at index 1. Deltas are taken
		/// against m_gold and m_platinum before the base call updates them, so stored gold 100 and
		/// a new balance of 130 reports +30. Shorter messages are dropped, with a warning only when
		/// the launch parameter enables it.
		/// </summary>
		public override void OnCurrencyUpdate(RxSimulation_CurrencyUpdateMessage msg)
		{
			int numBalances = 1;
			if (msg.balances.length > numBalances)
			{
				int gold = msg.balances[0];
				int platinum = msg.balances[1];

				dynamic currencyChanges = _root.Object_fn.Object();
				currencyChanges["gold"] = (double)gold - (double)m_gold;
				currencyChanges["platinum"] = (double)platinum - (double)m_platinum;

				base.OnCurrencyUpdate(msg);

				RxUI.OnCurrencyUpdated((object)currencyChanges);

				if (hasEventListener("RxCurrencyUpdated"))
				{
					RxHeroEvent heroEvent = new RxHeroEvent("RxCurrencyUpdated", this, false, false);
					heroEvent.currencyDeltas = currencyChanges;
					dispatchEvent(heroEvent);
				}
			}
			else if (RxLaunchParameters.GetBoolean("isEmptyCurrencyMessageLoggingEnabled"))
			{
				RxLog.Warning("RxHeroLocal - Currency Update Ignored because balances length is too short.", _root.Object_fn.Object(new string[] { "balancesLength", "expectedLength" }, new object[] { msg.balances.length, numBalances }));
			}
		}

		/// <summary>
		/// Scans every slot and keeps the last match, so a name in two slots returns the higher
		/// index. Returns -1 when absent.
		/// </summary>
		public virtual int GetSpecialAbilityId(string abilityName)
		{
			int id = -1;
			for (int k = 0; k < m_specialAbility.length; k++)
			{
				if (m_specialAbility[k] != null && (m_specialAbility[k] as string) == abilityName)
					id = k;
			}
			return id;
		}

		public virtual _root.Array GetSpecialAbilities()
		{
			return m_specialAbility;
		}

		/// <summary>
		/// Routes a slot by its pickType. Choosing a non-pick ability during the pick state pops
		/// that state and defers the choice to the next Update. "select" clears the target and runs
		/// at once. "toggle" runs the ability, or, if it is already running, sends a buff-off input
		/// and stops it. "pick" enters the pick state and remembers the slot.
		/// </summary>
		public virtual void OnAbilitySelect(int id)
		{
			if (id >= 0 && m_specialAbility != null && id < m_specialAbility.length)
			{
				string pickType = RxActor.GetStringFromAbilitiesData("pickType", m_specialAbility[id] as string);
				string attackType = RxActor.GetStringFromAbilitiesData("attackType", m_specialAbility[id] as string);
				if (pickType != STATE_NAME_PICK && GetStateMachine() != null && GetStateMachine().CurrentState != null && GetStateMachine().CurrentState.Name == STATE_NAME_PICK)
				{
					ClearPickState();
					m_requestAbilityId = id;
					UpdateOtherHeroesClickability();
					return;
				}
				if (pickType == "select")
				{
					SetTarget(null);
					ExecuteAbility(id);
					return;
				}
				else if (pickType == "toggle")
				{
					if (!IsRunningAbility(this, m_specialAbility[id] as string))
					{
						ExecuteAbility(id);
					}
					else
					{
						int abilityId = RxActor.GetAbilityId(m_specialAbility[id] as string);
						if (m_controller != null)
							m_controller.SendBuffOffInputAction(abilityId, m_executingAbilityIndex);
						StopAbility(this, m_specialAbility[id] as string);
						SetAbilityPackage(-1);
						UpdateOtherHeroesClickability();
					}
					return;
				}
				else if (pickType == STATE_NAME_PICK)
				{
					PushTransition(STATE_NAME_PICK);
					m_pickAbilityID = id;
					UpdateOtherHeroesClickability();
					return;
				}
			}
			else if (id < 0 && GetStateMachine() != null && GetStateMachine().CurrentState != null && GetStateMachine().CurrentState.Name == STATE_NAME_PICK)
			{
				ClearPickState();
			}
			// Reached for pickTypes with no immediate action and for ids outside the slot range. A
			// negative id has already left the pick state above.
			SetAbilityPackage(id);
			UpdateOtherHeroesClickability();
		}

		/// <summary>
		/// Every actor of type 5 that is an RxHero recomputes its clickability against this hero
		/// after the selection changed.
		/// </summary>
		private void UpdateOtherHeroesClickability()
		{
			_root.Array otherPlayers = RxSimulation.GetRxActorsByType(5);
			for (int i = 0; i < otherPlayers.length; i++)
			{
				RxHero hero = otherPlayers[i] as RxHero;
				if (hero != null)
				{
					hero.UpdateClickability(this);
				}
			}
		}

		/// <summary>
		/// Pops only when the current state is pick, otherwise logs an error. It expects a current
		/// state to exist.
		/// </summary>
		private void ClearPickState()
		{
			if (GetStateMachine().CurrentState.Name != STATE_NAME_PICK)
			{
				RxLog.Error("Called ClearPickState while not in pick state");
				return;
			}
			GetStateMachine().PopState();
		}

		/// <summary>
		/// Maps attackType to a state. No type means buff, both radius variants use the radius
		/// state, and attack, chargeattack and helpfriendly map to their own names. Any other type
		/// leaves null.
		/// </summary>
		private void ExecuteAbility(int id)
		{
			string attackType = RxActor.GetStringFromAbilitiesData("attackType", m_specialAbility[id] as string);
			string ability = null;
			if (attackType == null)
			{
				ability = STATE_NAME_BUFF;
			}
			else if (attackType == STATE_NAME_RADIUS_ATTACK || attackType == STATE_NAME_TARGET_RADIUS_ATTACK)
			{
				ability = STATE_NAME_RADIUS_ATTACK;
			}
			else if (attackType == "attack")
			{
				ability = "attack";
			}
			else if (attackType == STATE_NAME_CHARGE_ATTACK)
			{
				ability = STATE_NAME_CHARGE_ATTACK;
			}
			else if (attackType == STATE_NAME_HELP_FRIENDLY)
			{
				ability = STATE_NAME_HELP_FRIENDLY;
			}

			// check if we are in the same state we would execute now, if so deselect the ability instead
			if (m_stateMachine.CurrentState != null && m_stateMachine.CurrentState.Name == ability)
			{
				SetAbilityPackage(-1);
				RxUI.SetSelectedAbility(-1);
			}
			else
			{
				// The package is set only long enough for SetExecutingAbility to latch it, then
				// cleared, so the selection does not remain after the push.
				SetAbilityPackage(id);
				SetExecutingAbility();
				SetAbilityPackage(-1);
				PushTransition(ability);
			}
		}

		public virtual void SetSelectedAbilityIndex(int abilityIndex)
		{
			OnAbilitySelect(abilityIndex);
		}

		/// <summary>
		/// Returns -1 when the 3D stage has no action bar.
		/// </summary>
		public virtual int GetSelectedAbilityIndex()
		{
			RxActionBar actionBar = RxUI3DStage.instance.GetActionBar();
			if (actionBar != null)
			{
				return actionBar.GetSelectedAbilityIndex();
			}
			return -1;
		}


		///////////////////////////////////////////////////////////////////////////

		private void OnAbilityUpdate()
		{
			// Refreshes the 14 slots from the abilities table: a slot whose action type is 1 gets
			// the action name, any other becomes null. The selected ability is read before the
			// loop, so a selected slot that now holds a different ability clears the selection.
			int index = GetSelectedAbilityIndex();
			string ability = (index >= 0 && index < m_specialAbility.length) ? m_specialAbility[index] as string : null;
			const int SPECIAL_ABILITY_COUNT = 14;
			for (int i = 0; i < SPECIAL_ABILITY_COUNT; i++)
			{
				if (s_playerAbilities.GetActionTypeAtIndex(i) == 1)
				{
					m_specialAbility[i] = s_playerAbilities.GetActionNameAtIndex(i, true);
				}
				else
				{
					m_specialAbility[i] = null;
				}
				if (i == index && ability != null && (m_specialAbility[i] as string) != ability)
				{
					SetSelectedAbilityIndex(-1);
				}
			}
		}

		/// <summary>
		/// Message type 9 refreshes the slots, but only once the hero is initialized.
		/// </summary>
		protected override void Message(RxMessage message)
		{
			base.Message(message);

			if (IsInitialized())
			{
				switch (message.type)
				{
					case 9:
						OnAbilityUpdate();
						break;
				}
			}
		}

		public override void OnInventoryUpdated()
		{
			base.OnInventoryUpdated();

			//Check for any tutorial triggers that have been activated
			if (!RxUI.IsWelcomeScreenVisible() && !RxUI.IsGameLoading())
			{
				//It seems like we should only check for the triggers after the hero is intialized - but the rxui equipmentPanel should not be getting the
				//inventoryupdate message before it is initialized, and the trigger should be fired at that time
				CheckForTutorialTriggers();
			}

			// The dispatcher is told on every update, whether or not the tutorial check ran.
			RxGameEventDispatcher.instance.OnLocalHeroInventoryUpdated();
		}

		//check if any items have been added to the inventory that would activate tutorial hooks
		private void CheckForTutorialTriggers()
		{
			// Each configured item that passes all equip conditions and fits an empty slot fires
			// the "emptyslot_" plus item type trigger. The inner break stops at that item's first
			// empty slot, but later items can fire again.
			RxInventory inventory = RxInventoryManager.GetLocalPlayerInventory();
			RxEquipmentInventory equipment = RxInventoryManager.GetLocalPlayerEquipmentInventory();

			if (inventory == null || equipment == null)
				return;

			int capacity = inventory.GetCapacity();
			int index = 0;
			while (index < capacity)
			{
				//If the item is equipable for any of the empty equipment slots then show the tutorial
				RxItemRecord item = inventory.GetItemAtIndex(index);
				if (item != null && item.IsConfigured() && equipment.GetFailedEquipConditionFlags(item) == 0)
				{
					string itemType = item.GetType();
					_root.Vector<int> indices = RxEquipmentInventory.GetEquippableIndicesFromSlotName(itemType);
					// A null list of slot indices is treated as empty.
					foreach (int i in indices ?? new _root.Vector<int>())
					{
						RxItemRecord equippedItem = equipment.GetItemAtIndex(i);
						if (equippedItem == null)
						{
							//Try to fire the trigger
							RxUI.CheckStartTutorialScript("equipment", "emptyslot_" + itemType);
							break;
						}
					}
				}

				++index;
			}
		}

		/// <summary>
		/// The &amp;&amp; stops after the base rules, so the slot name is read for the energy check
		/// only when the base accepts the package.
		/// </summary>
		protected override bool CanUseSpecialAbility(int abilityPackage)
		{
			return base.CanUseSpecialAbility(abilityPackage) && HasEnoughEnergyToUseAbility(m_specialAbility[abilityPackage] as string);
		}


		/// <summary>
		/// Chooses the ability used on click. A target on team 3 always gets the interact ability,
		/// or its pet-hub variant in the pet hub. Otherwise it starts from the basic ability, which
		/// a buff override can replace and a usable special package replaces in turn. A
		/// non-opponent target turns the result into interact, unless that target is on team 1 and
		/// the ability is a help-friendly one.
		/// </summary>
		public override string GetCurrentAbility()
		{
			if (m_target != null && m_target.GetTeam() != 0 && m_target.GetTeam() == 3)
			{
				if (RxMaster.IsInPetHub())
				{
					return PET_HUB_INTERACT_ABILITY_NAME;
				}
				return INTERACT_ABILITY_NAME;
			}

			string retVal = GetBasicAbility();

			string overrideAbility = GetBuffBasicAttackOverride();
			if (overrideAbility != null)
			{
				retVal = overrideAbility;
			}

			if (CanUseSpecialAbility(m_currentAbilityPackage))
			{
				retVal = m_specialAbility[m_currentAbilityPackage] as string;
			}

			if (m_target != null && !IsOpponent(m_target) && retVal != null)
			{
				string attackType = RxActor.GetStringFromAbilitiesData("attackType", retVal);
				if (m_target.GetTeam() != 1 || attackType != STATE_NAME_HELP_FRIENDLY)
				{
					return INTERACT_ABILITY_NAME;
				}
			}
			return retVal;
		}

		// Called from AbilityAnimator and when the ability is toggled.
		private void AbilityUsed(string ability, bool resetPackage, uint inputId)
		{
			// Scales the cooldown by stat 40 (cdr). A positive cdr divides: 10 s with 0.25 becomes
			// 8 s. A negative cdr multiplies: 10 s with -0.25 becomes 12.5 s. The cooldown is
			// tagged with inputId, which OnAbilityUseFailed passes back to
			// ResetCooldownOnAbilityFailure.
			double cooldown = 0.0;

			cooldown = RxActor.GetNumberFromAbilitiesData("coolDown", ability);

			// Cooldown Reduction
			double cdr = GetStat(40);
			if (cdr >= 0)
			{
				cooldown /= (1.0 + cdr);
			}
			else
			{
				cooldown *= (1.0 - cdr);
			}
			if (cooldown < 0)
				cooldown = 0;

			SetCooldown(ability, cooldown, true, inputId);

			// Rewind the immunity timer.
			if (m_immunityMsg != null)
			{
				m_immunityMsg.time = 0;
			}

			// Delegate for the tutorial scripts
			if (m_tutorialAbilityCallback != null)
			{
				m_tutorialAbilityCallback.DynamicInvoke(ability);
			}

			// The package is cleared only while the used ability is still the current one, which
			// leaves a newer selection alone.
			if (resetPackage && GetCurrentAbility() == ability)
			{
				SetAbilityPackage(-1);
				RxUI.SetSelectedAbility(-1);
			}

			SetAvailable(ability, 0);
		}

		public virtual void SetUseAbilityCallback(Delegate callback)
		{
			m_tutorialAbilityCallback = callback;
		}

		/// <summary>
		/// Falls back to the current target. An interactive target whose spawner has an
		/// interactionStoreOffer opens the unlock-chest dialog instead. A portal with a non-empty
		/// party starts a 60 000 ms map vote and returns; solo, it shows the loading screen first.
		/// Otherwise input type 5 is sent with the closest node, or -1 when there is no path mover.
		/// </summary>
		public virtual void AttemptInteraction(RxActor target)
		{
			if (target == null)
			{
				target = m_target;
			}
			if (target != null && target.IsInteractive())
			{
				RxAssetCSV spawnerCSV = RxMaster.GetSpawnerCSV();
				string offerId = spawnerCSV.GetMappedString("interactionStoreOffer", target.m_spawnerName);
				bool showPurchaseConfirmation = true;
				if (offerId != null)
				{
					showPurchaseConfirmation = false;
					RxPurchaseManager3D.ShowUnlockChestDialog(target, this, offerId);
				}
				if (showPurchaseConfirmation)
				{
					// A portal in a party starts a map vote instead of entering directly.
					if (target.GetEntityType() == RxEntityType.ENTITY_TYPE_PORTAL)
					{
						if (!RxPartyManager.instance.IsPartyEmpty())
						{
							RxPartyManager.instance.SendMapChangeVoteRequest(0, (target as RxPortal).GetMapName(), RxSimulation.LookupActorId(target), 60000);
							return;
						}
						RxUI.ShowLoadingScreen();
					}
					int node = m_pathMover == null ? -1 : m_pathMover.GetClosestNode();
					RxSimulation.SendInputMessage(5, target, node);
				}
			}
		}

		/// <summary>
		/// Acts only while the mover is mid-path. It swaps in a zero-length path on the closest
		/// node, sends that as the move input, debounces, drops any pending run-ability check and
		/// resets the bound state.
		/// </summary>
		public virtual void StopMovement()
		{
			if (m_controller != null)
			{
				if (m_pathMover.AtPathEnd() == 0)
				{
					int startNode = m_pathMover.GetClosestNode();
					m_path = RxPath2.Create2(startNode, startNode);
					m_pathMover.NewPath(m_path);
					m_newPathDest = startNode;
					m_pathMover.Update(0);

					m_controller.SendMoveInputAction(startNode, this);
					m_controller.Debounce();

					m_runAbilityCheck = false;
					m_runAbilityPath = null;
					RxBound.SetState(0);
				}
			}
		}

		/// <summary>
		/// Ignored for the current class and refused with an error in matchmaking contexts 2 and 3.
		/// Otherwise it sends a class request with operation 0, sets waitForClassSwitch until the
		/// status reply, and reloads the store.
		/// </summary>
		public virtual void SwitchToClass(uint playerClass)
		{
			if (playerClass != GetPlayerClass())
			{
				if (RxPartyManager.instance.GetMatchmakingContext() == 2 ||
					RxPartyManager.instance.GetMatchmakingContext() == 3)
				{
					RxLog.Error("attempt to switch player class during matchmaking", _root.Object_fn.Object(new string[] { "context" }, new object[] { RxPartyManager.instance.GetMatchmakingContext() }));
					return;
				}
				waitForClassSwitch = true;

				RxSimulation_PlayerClassOperationRequest message = new RxSimulation_PlayerClassOperationRequest();
				message.operation = 0;
				message.playerClass = playerClass;
				RxTransactionServer.instance.SendMessage(message);

				RxStore.instance.RetrieveStoreFromServer(true, false);
			}
		}

		// Reactions are only played in PVP.
		protected override void PlayReact(string reactionName)
		{
			if (RxMaster.IsPVP())
			{
				base.PlayReact(reactionName);
			}
		}

		///////////////////////////////////////////////////////////////////////////

		// Checks the mouse input and returns the appropriate transition to use, or null.
		private string CheckForAttack(double deltaTime)
		{
			int startNode;

			// A pending controller teleport comes first. The hero jumps onto a zero-length path at
			// the controller's node, the server is told, and no transition is returned.
			if (m_controller.m_teleport)
			{
				m_controller.m_teleport = false;

				startNode = m_controller.GetNode();

				m_path = RxPath2.Create2(startNode, startNode);
				m_pathMover.Teleport(m_path);
				m_newPathDest = startNode;
				m_controller.SendTeleportInputAction(startNode);

				return null;
			}

			string retVal = null;

			// With the action flag set and a target, it returns "helpactor" for help abilities,
			// "attackactor" in range and not too close, "moveactor" when too close or out of range
			// but able to move, and "move" when abilities are blocked. With targets ignored or
			// absent, a valid node other than the current end node gives "move".
			if (m_controller.IsActionFlagSet())
			{
				// Set my target.
				SetTarget(RxBound.GetTargetedActor());

				// we need to check for an attack before conciding we can't travel to a point
				if (m_controller.m_ignoreTargets == false && m_target != null)
				{
					// Only do attacks if abilities allowed.
					if (abilitiesUsable)
					{
						string ability = GetCurrentAbility();
						string attackTransition = CanAttack(ability);
						if (attackTransition != null)
						{
							if (attackTransition == STATE_NAME_HELP_FRIENDLY)
							{
								retVal = "helpactor";
							}
							else
							{
								if (!tooClose())
									retVal = "attackactor";
								else
									retVal = "moveactor";
							}
						}
						else if (CanMove())
						{
							retVal = "moveactor";
						}
					}
					else if (CanMove())
					{
						retVal = "move";
					}
				}
				else
				{
					SetTarget(null); // Set no target.
					startNode = m_controller.GetNode();
					if (startNode != m_pathMover.GetEndNode() && startNode != -1)
					{
						m_newPathDest = startNode;
						retVal = "move";
					}
				}
			}
			return retVal;
		}

		protected override void UpdateStreak(int streak)
		{
			// Nothing Local.
		}

		protected override void UpdateCombo(int combo)
		{
			// Nothing Local.
		}

		/// <summary>
		/// Reconciles local movement with server events. A run-to-node event whose node differs
		/// from the sent input message repaths to the server's node. A run-actor event repaths when
		/// the end node differs. An attack event for this class's Revive ability latches it and
		/// pushes its attack transition. Each event is cleared here except the PvP
		/// diminishing-return attack, which the idle state consumes.
		/// </summary>
		private void Correct()
		{
			if (m_receivedRunToNodeEvent)
			{
				RxSimulation_PlayerInputMessage message = RxSimulation.GetSentMessage((uint)m_receivedRunToNodeInputSequenceNumber);
				if (message != null)
				{
					int messageNode = (int)message.node;
					if (messageNode != m_receivedRunToNode)
					{
						m_path = RxPath.Create(RxActor.s_nav, m_pathMover.GetClosestNode(), m_receivedRunToNode);
						m_pathMover.NewPath(m_path);
						m_pathMover.Update(0);
					}
				}
				ClearRunToNodeEvent();
			}

			if (m_receivedRunActorEvent)
			{
				if (m_pathMover.GetEndNode() != m_receivedRunActorNode0)
				{
					m_path = RxPath.Create(RxActor.s_nav, m_pathMover.GetClosestNode(), m_receivedRunActorNode0);
					m_pathMover.NewPath(m_path);
					m_pathMover.Update(0);
				}

				ClearRunActorEvent();
			}

			if (m_receivedAttackActorEvent)
			{
				string reviveAbilityName = m_class + "Revive";
				if (m_receivedAttackActorAbility == reviveAbilityName)
				{
					m_executingAbility = m_receivedAttackActorAbility;
					m_executingAbilityId = RxActor.GetAbilityId(m_receivedAttackActorAbility);
					m_executingAbilityIndex = 0;
					SetTarget(m_receivedAttackActor);
					m_suppressNextFakeAttack = true; // We want to wait for the friend status to receive the reply and set to target as fake attack before trying to use revive.
					PushTransition(GetAttackTransitionForAbility(m_receivedAttackActorAbility));
				}
				// In PVP the diminishing return event is kept so the idle state can fire it
				if (!RxMaster.IsPVP() || m_receivedAttackActorAbility != "buff_diminishing_return")
					ClearAttackActorEvent();
			}
		}

		/// <summary>
		/// Ignored during a charge attack. A knockback while already knocked back restarts the
		/// state by calling its exit and enter directly. Otherwise the sequence name, defaulting to
		/// seqKnockBackLoop when empty, is set only if the push succeeds.
		/// </summary>
		protected override void StartKnockBack(string seq)
		{
			// Shift + right click is also used to attack - attack should override this state
			if (m_stateMachine.CurrentState != null)
			{
				if (m_stateMachine.CurrentState.Name == STATE_NAME_CHARGE_ATTACK)
				{
					return;
				}
				else if (m_stateMachine.CurrentState.Name == STATE_NAME_KNOCKBACK)
				{
					_knockbackState("exit", 0);
					_knockbackState("enter", 0);
					return;
				}
			}

			if (PushTransition(STATE_NAME_KNOCKBACK))
			{
				m_knockSequence = seq == null || seq.Length <= 0 ? "seqKnockBackLoop" : seq;
			}
		}

		/// <summary>
		/// In PvP, a positive stun time is scaled by 1 - stat 497, floored at 0: 2 s with 0.25
		/// becomes 1.5 s, and a resist of 1.0 or more gives 0. Pending attacks are then dropped and
		/// the stun state pushed. PvP never falls through to the code below.
		/// </summary>
		protected override void StartStun(string seq)
		{
			if (RxMaster.IsPVP())
			{
				// In PVP the effect is from a buff, so we can set everything now which ensure it gets fired at the correct time
				if (m_knockStun > 0)
				{
					double resist = GetStat(497);
					if (resist > 0)
					{
						m_knockStun *= RxMath.MaxNumber(0, 1 - resist);
					}
					m_attackAnimation = null;
					m_attackTransition = null;
					m_knockActive = true;
					m_knockSequence = seq;
					m_knockTime = m_knockStun;

					m_knockTimeActive = true;	//This is what actually starts the timer in hero local
					PushTransition(STATE_NAME_STUN);
				}
				return;
			}

			// Shift + right click is also used to attack - attack should override this state
			if (m_stateMachine.CurrentState != null && m_stateMachine.CurrentState.Name == STATE_NAME_CHARGE_ATTACK)
			{
				return;
			}

			// Outside PvP, any sequence other than seqStun is played and waited out in the
			// sequence-wait state.
			if (seq != "seqStun")
			{
				PlaySequence(seq, false, false, false);
				PushTransition(STATE_NAME_SEQUENCE_WAIT);
			}
		}


		/// <summary>
		/// True when the target is within 120 units, or 220 for large targets. The test is squared:
		/// 100 units gives 10 000 &lt;= 14 400. False without a target.
		/// </summary>
		private bool tooClose()
		{
			if (m_target != null)
			{
				double distSquared = RxVector4.DistanceSquared4(m_target.GetPos(), GetPos());
				double p = 120;
				if (m_target.IsLarge())
				{
					p = 220;
				}
				double other = p * p;
				if (distSquared <= other)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the ability's attackType as the transition when allowed, else null.
		/// Help-friendly abilities always pass. Others need no target, an opponent target or the
		/// interact ability, then pass the range test chosen by rangeType. A missing or unknown
		/// rangeType skips the range test.
		/// </summary>
		private string CanAttack(string ability)
		{
			string retVal = null;
			string attackType = null;
			string rangeType = null;

			if (ability != null)
			{
				attackType = RxActor.GetStringFromAbilitiesData("attackType", ability);
				rangeType = RxActor.GetStringFromAbilitiesData("rangeType", ability);
			}

			bool canAttack = (m_target == null || IsOpponent(m_target) || ability == INTERACT_ABILITY_NAME);

			if (attackType == RxHeroLocal.STATE_NAME_HELP_FRIENDLY)
			{
				canAttack = true;
			}
			else if (canAttack)
			{
				if (rangeType != null)
				{
					switch (rangeType)
					{
						case "melee":
							preMelee();
							canAttack = canMelee(ability);
							postMelee();
							break;

						case "dist":
							canAttack = canDist(ability);
							break;

						case "los":
							canAttack = canLOS(ability);
							break;
					}
				}
			}

			if (canAttack)
			{
				retVal = attackType;
			}

			return retVal;
		}

		// Checks that abilities are allowed and whether the ability is in range, else move towards the target.
		private string GetMoveTransition(string ability)
		{
			// Only move if abilities allowed.
			if (!abilitiesUsable)
			{
				return "move";
			}

			string retVal = null;
			string attackType = null;
			string rangeType = null;

			if (ability != null)
			{
				attackType = RxActor.GetStringFromAbilitiesData("attackType", ability);
				rangeType = RxActor.GetStringFromAbilitiesData("rangeType", ability);
			}

			// Unlike CanAttack, the target's side is not checked, and a missing or unknown
			// rangeType counts as out of range. That gives "newdest" with the run-ability check
			// armed, so _runState retests on arrival.
			bool canAttack = false;

			if (rangeType != null)
			{
				switch (rangeType)
				{
					case "melee":
						preMelee();
						canAttack = canMelee(ability);
						postMelee();
						break;

					case "dist":
						canAttack = canDist(ability);
						break;

					case "los":
						canAttack = canLOS(ability);
						break;
				}
			}

			if (canAttack)
			{
				m_runAbilityCheck = false;
				retVal = attackType;
			}
			else
			{
				m_runAbilityCheck = true;
				retVal = "newdest";
			}

			return retVal;
		}

		/// <summary>
		/// With the action flag set and the sequence past 0.01 seconds, it advances to the next
		/// attack index and chains. Otherwise it chains once the sequence stops, so a click in the
		/// first hundredth of a second does not advance it.
		/// </summary>
		protected virtual void UpdateClicks()
		{
			bool missingValues = false;
			if (m_controller == null)
			{
				RxLog.Warning("null controller");
				missingValues = true;
			}
			if (m_sequence == null)
			{
				RxLog.Warning("null sequence");
				missingValues = true;
			}
			if (missingValues)
			{
				return;
			}

			if (m_controller.IsActionFlagSet() && m_sequence.CurrentTime > 0.01)
			{
				SetNextAbility();
				ChainTransition();
			}
			else if (!m_sequence.IsRunning())
			{
				ChainTransition();
			}
		}

		/// <summary>
		/// The attack states leave through the "chain" transition. The log only records chaining
		/// while health is zero or less.
		/// </summary>
		private void ChainTransition()
		{
			if (m_health <= 0 && m_stateMachine != null && m_stateMachine.CurrentState != null)
			{
				RxLog.Info("chain transition from state " + m_stateMachine.CurrentState.Name + " health is " + m_health);
			}
			PushTransition("chain");
		}

		/// <summary>
		/// Latches the current ability, id and index. States call it before pushing, so later
		/// changes to the target or selection do not alter the running attack.
		/// </summary>
		public virtual void SetExecutingAbility()
		{
			m_executingAbility = GetCurrentAbility();
			m_executingAbilityId = GetCurrentAbilityId();
			m_executingAbilityIndex = GetCurrentAbilityIndex();
		}
		public override string GetExecutingAbility()
		{
			return m_executingAbility;
		}
		public override int GetExecutingAbilityId()
		{
			return m_executingAbilityId;
		}
		public override int GetExecutingAbilityIndex()
		{
			return m_executingAbilityIndex;
		}

		/// <summary>
		/// True only with a controller and while bound selection is disabled, as it is during the
		/// pick state.
		/// </summary>
		public virtual bool IgnoreTargets()
		{
			return m_controller != null && RxBound.IsSelectionDisabled();
		}

		//////////////////////////////////////////////////////////////////////////

		private void Error1(string message)
		{
			RxLog.Error(message);
		}

		private void Error2(string message)
		{
			RxLog.Error(message);
		}

		private void Error3(string message)
		{
			RxLog.Error(message);
		}

		private void Error4(string message)
		{
			RxLog.Error(message);
		}

		/// <summary>
		/// Repaths toward the current goal and returns false when running should stop. A prepared
		/// run-ability path wins outright. Without a target, it repaths to m_newPathDest at the
		/// path end, or when the heading to it differs from the path angle by at least
		/// rePathAngleDelta. With a target whose closest node moved, it uses a direct path for
		/// portals, a ring node when too close, or a trimmed interception path.
		/// </summary>
		private bool UpdateTargetPath(bool force)
		{
			if (m_runAbilityPath != null)
			{
				if (m_path != m_runAbilityPath)
				{
					m_path = m_runAbilityPath;
					if (!m_pathMover.NewPath(m_path))
					{
						RxLog.Warning("run ability path failed", _root.Object_fn.Object(new string[] { "ability" }, new object[] { m_executingAbility }));
					}
					m_pathMover.Update(0);

					m_controller.Debounce();
					m_controller.SendMoveInputAction(m_pathMover.GetEndNode(), this);
				}
				return true;
			}

			bool keepRunning = true;
			if (m_target == null)
			{
				int currentNode = m_pathMover.GetClosestNode();
				if (currentNode != m_newPathDest && m_newPathDest != -1)
				{
					bool repath = false;
					if (m_pathMover.AtPathEnd() == 1)
					{
						repath = true;
					}
					else
					{
						// Don't repath if we are a little off course.
						double desiredAngle = m_pathMover.GetPathAngle();
						double newAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), RxActor.s_nav.GetNodePos(m_newPathDest));
						double deltaAngle = Math.Abs(desiredAngle - newAngle);
						// Angles wrap, so headings of 350 and 10 differ by 20 degrees, not 340.
						if (deltaAngle > 180) deltaAngle = 360 - deltaAngle;
						if (deltaAngle >= RxLaunchParameters.GetNumber("rePathAngleDelta")) repath = true;
					}

					if (repath)
					{
						m_path = new _root.Vector<int>(0, false);
						if (!RxPath2.Create(m_path, RxActor.s_nav, currentNode, m_newPathDest))
							m_path = null;
						if (m_path != null)
						{
							if (m_pathMover.NewPath(m_path))
							{
								m_pathMover.Update(0);
								m_controller.SendMoveInputAction(m_pathMover.GetEndNode(), this);
							}
							else
							{
								RxLog.Warning("no target repath failed", _root.Object_fn.Object(new string[] { "currentNode", "newPathDest", "ability" }, new object[] { currentNode, m_newPathDest, m_executingAbility }));
								keepRunning = false;
							}
						}
						else
						{
							// An unreachable destination resets the controller's node and forgets
							// the destination.
							m_controller.ResetNode();
							m_newPathDest = -1;
							keepRunning = false;
						}
					}
				}
			}
			else
			{
				int destNode = m_target.m_pathMover.GetClosestNode();
				if (destNode != -1 && destNode != m_pathMover.GetEndNode())
				{
					int targetCurrentNode = m_target.m_pathMover.GetClosestNode();
					// A target with no closest node leaves the current path running.
					if (targetCurrentNode == -1)
						return true;
					m_newPathDest = -1;
					//we would like to only do the logic below if the target type is a portal but the attack transition has yet to run and injected the
					//specialAbility into this object this could possilbly change when we introduce ladders and barrels.
					if (m_target.GetActorType() == RxSimulation_ActorType.portal)
					{
						m_path = RxPath.Create(RxActor.s_nav, m_pathMover.GetClosestNode(), targetCurrentNode);
						if (m_path != null)
						{
							if (!m_pathMover.NewPath(m_path))
							{
								RxLog.Warning("portal path failed", _root.Object_fn.Object(new string[] { "ability" }, new object[] { m_executingAbility }));
							}
							m_pathMover.Update(0);
							m_controller.SendMoveInputAction(m_pathMover.GetEndNode(), this);
						}
						else
						{
							m_controller.SetActionFlag(false);
							keepRunning = false;
						}
					}
					else if (tooClose())
					{
						double p = m_target.IsLarge() ? 220 : 120;
						// Candidate nodes are generated around the target's node at the close
						// distance, passing 16 and 100. The candidate nearest the current path end
						// becomes the new destination.
						_root.Array startNodes = attackNode.CreateProjectileRadiusNodeArray(targetCurrentNode, p, 16, 100);
						RxVector4 targetPos = RxActor.s_nav.GetNodePos(m_pathMover.GetEndNode());
						int closestIndex = -1;
						double closestDist = 0;
						int i;
						for (i = 0; i < startNodes.length; i++)
						{
							RxVector4 cpos = RxActor.s_nav.GetNodePos(Convert.ToInt32(startNodes[i]));
							if (cpos != null)
							{
								double dist = RxVector4.Distance3(cpos, targetPos);
								if (closestIndex == -1 || dist < closestDist)
								{
									closestDist = dist;
									closestIndex = Convert.ToInt32(startNodes[i]);
								}
							}
							else
							{
								Error1("Found invalid node in startNodes");
							}
						}
						if (closestIndex != -1)
						{
							m_path = null;
							m_path = RxPath2.Create2(m_pathMover.GetClosestNode(), closestIndex);
							if (!m_pathMover.NewPath(m_path))
							{
								RxLog.Warning("too close path failed", _root.Object_fn.Object(new string[] { "ability" }, new object[] { m_executingAbility }));
							}
							m_pathMover.Update(0);
							m_controller.SendMoveInputAction(closestIndex, this);
							m_controller.SendNotifyTargetMessage(m_target);
							// Drops any pending state change request and arms the arrival check
							// only when an ability is latched.
							m_stateMachine.ClearStateChangeRequest();
							m_runAbilityCheck = GetExecutingAbility() != null ? true : false;
						}
					}
					else
					{
						// Default case: the full unsimplified path to the target is trimmed in
						// several passes before it is simplified.
						_root.Vector<int> nodes = new _root.Vector<int>(0, false);
						if (RxPath2.CreateNoSimplify(nodes, RxActor.s_nav, m_pathMover.GetClosestNode(), targetCurrentNode))
						{
							RxVector4 targetPos = RxActor.s_nav.GetNodePos(m_target.m_pathMover.GetEndNode());
							int startIndex = 0;
							double threshold = 160;
							if (m_target.IsLarge())
							{
								threshold = 360;
							}
							double thresholdSq = threshold * threshold;
							//Compare each node with the last node and set the end index when you find the first node
							//that is outside of the arc of the last node
							int endIndex = (int)nodes.length - 1;
							RxVector4 lastPos = RxActor.s_nav.GetNodePos(nodes[endIndex]);
							int i = (int)nodes.length - 2;
							for (; i >= 0; i--)
							{
								RxVector4 nodePos = RxActor.s_nav.GetNodePos(nodes[i]);
								if (nodePos != null)
								{
									if (RxVector4.DistanceSquared3(nodePos, lastPos) >= thresholdSq)
									{
										endIndex = i;
										break;
									}
								}
								else
								{
									Error2("found null endIndex candidate");
								}
							}
							// Tail nodes within the threshold of the final node are cut. With 160
							// and nodes at 300, 170, 90 and 0 from the end, the path keeps up to
							// the 170 node. If none is far enough, the path stays whole.
							nodes.length = (uint)(endIndex + 1);
							//Compare each node to the target and set the start index to the last node outside of the target's
							//effective radius
							threshold = m_target.GetActiveRadius();
							thresholdSq = threshold * threshold;
							for (i = 0; i < nodes.length; i++)
							{
								RxVector4 nodePos = RxActor.s_nav.GetNodePos(nodes[i]);
								if (nodePos != null)
								{
									if (RxVector4.DistanceSquared3(nodePos, targetPos) < thresholdSq)
									{
										startIndex = i;
										break;
									}
								}
								else
								{
									Error3("found null startIndex candidate");
								}
							}
							//Use the target's current speed to decide which nodes we should skip.
							//This assumes that it will take about the same time to get to a given node as it took for the
							//target to get to the next node since it has a negligable chance of being hit by collision if you
							//were to use the node 2 or more indices ahead of it.
							double targetSpeed = m_target.GetRunSpeed();
							// The lag distance is 0.15 of the target's run speed; a speed of 400
							// gives 60.
							double targetSlopedThreshold = targetSpeed * 0.15;
							double targetSlopedThresholdSq = targetSlopedThreshold * targetSlopedThreshold;
							for (i = startIndex + 1; i < nodes.length; i++)
							{
								RxVector4 nodePos = RxActor.s_nav.GetNodePos(nodes[0]);
								if (nodePos != null)
								{
									if (RxVector4.DistanceSquared3(nodePos, RxActor.s_nav.GetNodePos(nodes[i])) > targetSlopedThresholdSq)
									{
										startIndex = i - 1;
										break;
									}
								}
								else
								{
									Error4("found null startIndex lag candidate");
								}
							}

							//We want to lerp between startIndex and ...endIndex..? (for now we just use the end node is there anyway) based on how much faster we are going
							double thisSpeed = m_pathMover.GetSpeed();
							// percent is this hero's share of the combined speed: 300 against 100
							// gives 0.75. With startIndex 2 and 10 nodes there are 8 candidates,
							// so 2 + floor(6.5) = 8 and nodes 0 to 8 are kept.
							double percent = thisSpeed / (thisSpeed + targetSpeed);
							percent = Math.Min(Math.Max(percent, 0.0), 1.0);
							int numCandidates = (int)nodes.length - startIndex;
							int startCandidate = startIndex + (int)Math.Floor(numCandidates * percent + 0.5);
							nodes.length = (uint)Math.Min(startCandidate + 1, (long)nodes.length);
							// Fewer than two nodes means no movement. A zero-length path on the
							// current node is used and running stops.
							if (nodes.length < 2)
							{
								m_path = RxPath2.Create2(m_pathMover.GetClosestNode(), m_pathMover.GetClosestNode());
								nodes = null;
								keepRunning = false;
							}
							else
							{
								m_path = RxPath.Simplify(RxActor.s_nav, nodes, true);
								nodes = null;
							}

							if (!m_pathMover.NewPath(m_path))
							{
								RxLog.Warning("default path failed", _root.Object_fn.Object(new string[] { "ability" }, new object[] { m_executingAbility }));
							}
							m_pathMover.Update(0);
							m_controller.SendMoveInputAction(m_pathMover.GetEndNode(), this);
							m_controller.SendNotifyTargetMessage(m_target);
						}
						else
						{
							m_controller.SetActionFlag(false);
							keepRunning = false;
						}
					}
				}
			}
			return keepRunning;
		}

		/// <summary>
		/// Returns the controller's input id. It returns 0 without sending when Correct has set the
		/// one-shot suppress flag.
		/// </summary>
		private uint SendAttackInputAction(int node)
		{
			if (m_suppressNextFakeAttack == true)
			{
				m_suppressNextFakeAttack = false;
				return 0;
			}
			return m_controller.SendAttackInputAction(this, m_target, node, m_executingAbilityId, m_executingAbilityIndex);
		}

		/// <summary>
		/// Each state handler is called with "enter", "update" or "exit". Idle turns
		/// CheckForAttack's result into a push for help, attack, a move chosen by
		/// GetMoveTransition, or a new destination, resetting and latching the ability first.
		/// </summary>
		protected override void _idleState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					m_moveDelay = 0;
					PlaySequence("seqIdle", false, false, false);
					SetWalkSpeed();
					m_controller.SetTargetNav(false);
					break;

				case "update":
					string attackTransition = CheckForAttack(deltaTime);
					if (attackTransition != null)
					{
						switch (attackTransition)
						{
							case "helpactor":
								ResetCurrentAbility();
								SetExecutingAbility();
								PushTransition(STATE_NAME_HELP_FRIENDLY);
								break;
							case "attackactor":
								ResetCurrentAbility();
								SetExecutingAbility();
								PushAttackTransition();
								break;
							case "moveactor":
								ResetCurrentAbility();
								SetExecutingAbility();
								PushTransition(GetMoveTransition(GetCurrentAbility()));
								break;
							case "move":
								ResetCurrentAbility();
								SetExecutingAbility();
								PushTransition("newdest");
								break;
						}
					}
					else
					{
						// With no transition in PvP, idle restarts the idle sequence when no
						// reaction is playing, and fires a pending diminishing-return ability
						// without any range check.
						if (RxMaster.IsPVP())
						{
							// In PVP Diminishing return this set to test makes = no reset
							if (!IsReactPlaying() && !(m_sequence.currentSequence == GetIdleSequence()))
							{
								PlaySequence(GetIdleSequence(), false, false, false);
							}

							// In PVP we need to fire abilities without a move or target, since the caster may be out of range or not have a target
							// (as in diminishing returns)
							if (m_receivedAttackActorEvent && m_receivedAttackActorAbility == "buff_diminishing_return")
							{
								SetSpeed(m_receivedAttackActorSpeed);
								SetTarget(m_receivedAttackActor);
								m_currentAttackIndex = m_receivedAttackActorAbilityIndex;
								m_currentAbilityPackage = 0;
								// Start the ability sequence.
								string abilitySeq = RxActor.GetStringFromAbilitiesData("abilitySeq", m_receivedAttackActorAbility);
								PlayAbilitySequence(abilitySeq, this, this, m_receivedAttackActorAbility);
								ClearAttackActorEvent();
							}
						}
					}
					break;
				case "exit":
					break;
			}
		}

		/// <summary>
		/// Entering revive resets the revive date to now, and leaving it rebuilds the health bar.
		/// </summary>
		protected override void _reviveState(string method, double deltaTime)
		{
			base._reviveState(method, deltaTime);
			if (method == "enter")
			{
				m_reviveDate = RxDate.Now();
			}
			else if (method == "exit")
			{
				InitHealthBar();
			}
		}

		/// <summary>
		/// Follows the path each frame. Update can redirect into a new move or attack and keeps
		/// repathing while untargeted or chasing. At the path end it either retests the latched
		/// ability, when the run-ability check is armed, or pops. Holding the action longer than
		/// runClickTolerance and then releasing stops on the current node. Exit cuts any unfinished
		/// path at the closest node.
		/// </summary>
		private void _runState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					m_heldTimer = 0;
					UpdateTargetPath(true);
					SetExecutingAbility(); // Latch current ability so it is used for checks on arrival.
					break;

				case "update":
					bool pendingStateChange = false;
					string attackTransition = CheckForAttack(deltaTime);
					if (attackTransition != null)
					{
						switch (attackTransition)
						{
							case "moveactor":
								SetExecutingAbility();
								ResetCurrentAbility();
								Transition(GetMoveTransition(GetExecutingAbility()));
								pendingStateChange = true;
								break;

							case "attackactor":
								SetExecutingAbility();
								ResetCurrentAbility();
								AttackTransition();
								break;
						}
					}
					if (m_target == null || attackTransition == "moveactor")
					{
						bool keepRunning = UpdateTargetPath(true);
						// A stopped run clears the pending-change flag, so an arrival that cannot
						// attack does not pop the state below.
						if (!keepRunning) pendingStateChange = false;
					}
					if (m_pathMover.AtPathEnd() == 1)
					{
						if (m_runAbilityCheck && m_target != null)
						{
							string ability = CanAttack(GetExecutingAbility());
							UpdateTargetPath(true);
							// Transition receives the attack type, which is null when CanAttack
							// failed with the target or attack node gone.
							if (ability != null || m_target == null || m_attackNode == null)
								Transition(ability);
							else
							{
								if (pendingStateChange)
									m_stateMachine.PopState();
							}
						}
						else
						{
							m_stateMachine.PopState();
						}
					}
					if (m_controller.m_hold == 1)
					{
						m_heldTimer += deltaTime;
					}
					else
					{
						if (m_heldTimer > RxLaunchParameters.GetNumber("runClickTolerance"))
						{
							int closestNode = m_pathMover.GetClosestNode();
							m_path = RxPath2.Create2(closestNode, closestNode);
							m_newPathDest = closestNode;
							m_pathMover.NewPath(m_path);
							m_pathMover.Update(0);
							m_controller.SendMoveInputAction(closestNode, this);
						}
						m_heldTimer = 0;
					}
					if (m_pathMover.AtPathEnd() == 1)
					{
						PlaySequence("seqIdle", false, false, false);
					}
					else
					{
						string seq = "seqRunHero";
						PlaySequence(seq, false, false, false);
						if (m_path != null)
						{
							// A zero-length path, with both nodes equal, keeps the current facing.
							if (m_path.length == 2 && m_path[0] == m_path[1])
							{
							}
							else
							{
								m_rotMover.SetRotation(GetAdjustedPathAngle(deltaTime));
							}
						}
					}
					break;
				case "exit":
					if (m_pathMover.AtPathEnd() == 0)
					{
						int startNode = m_pathMover.GetClosestNode();
						m_path = RxPath2.Create2(startNode, startNode);
						m_pathMover.NewPath(m_path);
						m_newPathDest = startNode;
						m_pathMover.Update(0);
						m_controller.SendMoveInputAction(startNode, this);
					}
					m_runAbilityPath = null;
					m_runAbilityCheck = false;
					break;
			}
		}

		/// <summary>
		/// Needs a target on enter; without one nothing is sent, and update moves to sequence wait.
		/// Enter can resume a chain, sends the attack with the picked node, faces the target, and
		/// plays the chain or ability sequence, else the indexed attack sequence. It then starts
		/// the cooldown and opens the chain window.
		/// </summary>
		private void _basicattackState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					if (m_target != null)
					{
						// if this is a chain, copy index of the last chained sequence, so next button skips it, unless the ability changed
						if (0 < m_lastChainAttackTimeWindow && m_lastChainAttackAbility == m_executingAbility)
						{
							m_currentAttackIndex = m_lastChainAttackIndex;
							SetNextAbility();
						}

						// Latch the pick node to keep current pick if the mouse moves.
						uint inputId = SendAttackInputAction(m_pickNode);
						m_attackTimer = 0;

						if (m_pathMover != null && m_rotMover != null) // may be null if client is LayoutEdit
						{
							double targetAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_target.GetPos());
							m_rotMover.SetRotation(targetAngle); // Turn towards the target.
						}
						string seq = GetAbilitySequence(m_executingAbility);
						if (seq != null)
						{
							PlayAbilitySequence(IsChainSequenceAvailable() ? m_chainSequence : seq, this, this, GetExecutingAbility());
						}
						else
						{
							PlaySequence(GetAttackSequence(m_executingAbility, m_executingAbilityIndex), false, false, false);
						}
						m_chainSequence = null;
						AbilityUsed(m_executingAbility, true, inputId);

						m_lastChainAttackTimeWindow = RxLaunchParameters.GetNumber("chainWindow");
						m_lastChainAttackAbility = m_executingAbility;
						m_lastChainAttackIndex = m_executingAbilityIndex;
					}
					break;

				case "update":
					if (m_target != null)
						UpdateClicks();
					else
						Transition(STATE_NAME_SEQUENCE_WAIT);

					break;

				case "exit":
					if (m_sequence != null)
						m_sequence.CheckForChain = true;
					break;
			}
		}

		/// <summary>
		/// Enter sends the attack and plays and records the ability or attack sequence. "select"
		/// abilities may move while attacking, and their speed override applies only when above the
		/// -1 default; others stand still. Update follows the target only once the initial sequence
		/// has been replaced, and chains when the sequence ends.
		/// </summary>
		private void _radiusattackState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					// Latch the pick node to keep current pick if the mouse moves.
					uint lastChainAttackInputId = SendAttackInputAction(m_pickNode);
					m_attackTimer = 0;

					//for some attacks, we need to check whether the model has turned or not
					//that's why it's set in the entry state
					string abilitySeq = GetAbilitySequence(m_executingAbility);
					if (abilitySeq != null)
					{
						m_initialSequence = abilitySeq;
						PlayAbilitySequence(abilitySeq, this, this, GetExecutingAbility());
					}
					else
					{
						m_initialSequence = GetAttackSequence(m_executingAbility, m_executingAbilityIndex);
						PlaySequence(m_initialSequence, false, false, false);
					}

					string pickType = RxActor.GetStringFromAbilitiesData("pickType", m_executingAbility);
					if (pickType == "select")
					{
						m_movable = true;

						double defaultSpeed = -1;
						double overrideSpeed = RxActor.GetNumberFromAbilitiesData("speed", m_executingAbility, defaultSpeed);
						if (overrideSpeed > defaultSpeed)
							SetSpeed(overrideSpeed);
					}
					else
					{
						m_movable = false;
					}
					AbilityUsed(m_executingAbility, true, lastChainAttackInputId);

					if (m_target != null && m_pathMover != null && m_rotMover != null) // may be null if layout editor is active
					{
						double targetAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_target.GetPos());
						m_rotMover.SetRotation(targetAngle); // Turn towards the target.
					}

					break;

				case "update":
					if (m_movable)
					{
						if (m_sequence != null &&
							m_sequence.currentSequence != m_initialSequence &&
							m_sequence.currentSequence != null)
						{
							CheckForAttack(deltaTime);
							UpdateTargetPath(true);
						}
					}
					if (m_sequence == null || !m_sequence.IsRunning())
					{
						// Jump out if m_sequence is either not defined or if its not running
						ChainTransition();
					}

					break;

				case "exit":
					SetWalkSpeed();
					if (m_sequence != null)
						m_sequence.CheckForChain = true;
					break;
			}
		}

		/// <summary>
		/// Unlike the radius attack, a "select" help ability always gets its speed value,
		/// defaulting to 0. Update pops once the sequence stops, and exit restores walk speed.
		/// </summary>
		private void _helpFriendlyState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					CheckForAttack(deltaTime);
					// Needs a hero target; otherwise the state is popped right away.
					// The target is cleared after the cast so the help is applied once.
					if (m_target != null && m_target.GetEntityType() == RxEntityType.ENTITY_TYPE_HERO)
					{
						// Latch the pick node to keep current pick if the mouse moves.
						uint inputId = SendAttackInputAction(m_pickNode);
						m_attackTimer = 0;

						string ability = GetAbilitySequence(m_executingAbility);
						if (ability != null)
						{
							m_initialSequence = ability;
							PlayAbilitySequence(ability, this, this, GetExecutingAbility());
						}
						else
						{
							m_initialSequence = GetAttackSequence(m_executingAbility, m_executingAbilityIndex);
							PlaySequence(m_initialSequence, false, false, false);
						}

						string pickType = RxActor.GetStringFromAbilitiesData("pickType", m_executingAbility);
						if (pickType == "select")
						{
							m_movable = true;
							SetSpeed(RxActor.GetNumberFromAbilitiesData("speed", m_executingAbility, 0));
						}
						else
						{
							m_movable = false;
						}
						AbilityUsed(m_executingAbility, true, inputId);

						if (m_target != null)
						{
							double targetAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_target.GetPos());
							m_rotMover.SetRotation(targetAngle); // Turn towards the target.
						}

						SetTarget(null);
					}
					else
					{
						m_stateMachine.PopState(); // No target.
					}
					break;

				case "update":
					if (!m_sequence.IsRunning())
					{
						m_stateMachine.PopState();
					}
					break;

				case "exit":
					SetWalkSpeed();
					m_sequence.CheckForChain = true;
					break;
			}
		}


		/// <summary>
		/// The node sent is the target's current closest node, or -1 without a path mover, not
		/// m_pickNode.
		/// </summary>
		private void _projectileattackState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					if (m_target != null)
					{
						int pickNode = m_target.m_pathMover != null ? m_target.m_pathMover.GetClosestNode() : -1;
						uint inputId = SendAttackInputAction(pickNode);

						if (m_target != null && m_pathMover != null && m_rotMover != null)
						{
							double targetAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_target.GetPos());
							m_rotMover.SetRotation(targetAngle); // Turn towards the target.
						}
						string seq = GetAbilitySequence(m_executingAbility);
						if (seq != null)
						{
							PlayAbilitySequence(seq, this, this, GetExecutingAbility());
						}
						else
						{
							PlaySequence(GetAttackSequence(m_executingAbility, m_executingAbilityIndex), false, false, false);
						}
						AbilityUsed(m_executingAbility, true, inputId);
					}
					break;

				case "update":
					if (m_sequence != null && !m_sequence.IsRunning())
					{
						ChainTransition();
					}
					break;

				case "exit":
					if (m_sequence != null)
						m_sequence.CheckForChain = true;
					break;
			}
		}

		/// <summary>
		/// Dashes the hero along a projectile path. Every phase returns early if the abilities
		/// table, navigation, path mover or rotation mover is missing.
		/// </summary>
		private void _chargeattackState(string method, double deltaTime)
		{
			// Sanity checks
			if (RxGlobalAssets.s_abilitiesCSV == null)
			{
				RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "abilityData is null" }));
				return;
			}
			if (RxActor.s_nav == null)
			{
				RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "s_nav is null" }));
				return;
			}
			if (m_pathMover == null)
			{
				RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "m_pathMover is null" }));
				return;
			}
			if (m_rotMover == null)
			{
				RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "m_rotMover is null" }));
				return;
			}

			switch (method)
			{
				case "enter":
				{
					m_lastChargeInputId = 0;

					string abilitySeq = GetAbilitySequence(m_executingAbility);
					m_chargeSequence = m_sequence = PlayAbilitySequence(abilitySeq, this, this, m_executingAbility);
					if (m_chargeSequence == null)
					{
						RxLog.Error("failed to play charge ability sequence", _root.Object_fn.Object(new string[] { "abilitySeq" }, new object[] { abilitySeq }));
						return;
					}

					int currNode = m_pathMover.GetClosestNode();

					int destNode = currNode;

					// Destination priority: a prepared charge end node, used once; then the
					// target's closest node; then a positive pick node. Otherwise the current node
					// gives a zero-length charge.
					if (m_chargeEndNode != -1)
					{
						destNode = m_chargeEndNode;
						m_chargeEndNode = -1;
						if (m_target != null && destNode != m_target.m_pathMover.GetClosestNode())
						{
							dynamic debugObj = _root.Object_fn.Object();
							debugObj["destNode"] = destNode;
							debugObj["targetCurrentNode"] = m_target.m_pathMover.GetClosestNode();
							RxLog.Warning("RxHeroLocal::_chargeAttackState target moved invalidating LOS check", (object)debugObj);
						}
					}
					else if (m_target != null)
					{
						RxLog.Warning("RxHeroLocal::_chargeAttackState invalid chargeEndNode");
						if (m_target.m_pathMover != null)
							destNode = m_target.m_pathMover.GetClosestNode();
						else
						{
							RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "target's pathmover is null" }));
						}
					}
					else if (m_pickNode > 0)
					{
						destNode = m_pickNode;
					}
					else
					{
						RxLog.Warning("charge state has null target");
					}

					if (m_chargeSequence.GetChargeEventParams() == null)
					{
						RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "charge event params is null" }));
						return;
					}

					RxVector4 diff = RxVector4.PoolAlloc();
					if (diff == null)
					{
						RxLog.Error("failed to allocate vector");
						return;
					}

					RxVector4.Sub(diff, RxActor.s_nav.GetNodePos(destNode), RxActor.s_nav.GetNodePos(currNode));
					double dist = diff.Magnitude3();
					// The range is maxRadius from the charge event params, defaulting to the
					// distance and capped by it. With distance 500 and maxRadius 300, the path
					// runs 300 along the same direction.
					double rangeRadius = m_chargeSequence.GetChargeEventParams().GetNumber("maxRadius", dist);
					if (dist < rangeRadius) rangeRadius = dist;

					m_path = RxPath.GenerateProjectilePath(RxActor.s_nav, currNode, diff, rangeRadius);
					if (m_path == null)
					{
						RxLog.Error("failed to generate projectile path");
						return;
					}

					RxVector4.PoolFree(diff);
					diff = null;

					m_pathMover.NewPath(m_path);
					m_pathMover.Update(0);
					m_chargeStop = false;

					m_chargeTime = 0;

					if (m_path[(int)m_path.length - 1] < 0)
					{
						RxLog.Error("Invalid charge node - currNode: " + currNode + ", distToTarget: " + dist + ", rangeRadius: " + rangeRadius);
					}

					// The attack input carries the path's last node, so the server gets the actual
					// end point of the charge.
					m_lastChargeInputId = SendAttackInputAction(m_path[(int)m_path.length - 1]);

					if (m_target != null)
					{
						double targetAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), m_target.GetPos());
						m_rotMover.SetCurrentRotation(targetAngle);
					}
					else if (m_pickNode > 0)
					{
						double pickAngle = RxPathMover.GetAngle(m_pathMover.GetPos(), RxActor.s_nav.GetNodePos(destNode));
						m_rotMover.SetCurrentRotation(pickAngle);
					}

					break;
				}
				case "update":
				{
					if (m_chargeSequence == null)
					{
						RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "charge sequence is null" }));
						ChainTransition();
						return;
					}

					if (m_chargeSequence.GetChargeEventParams() == null)
					{
						RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "charge event params is null" }));
						ChainTransition();
						return;
					}

					string attackerSequenceName = m_chargeSequence.GetChargeEventParams().GetString("attackersequence", null);
					string onEndSequenceName = m_chargeSequence.GetChargeEventParams().GetString("onEndSequence", null);

					// The charge ends when it was stopped, its sequence was replaced, or the
					// sequence has no current name. The attacker sequence is played with 1 and the
					// state chains out.
					if (m_chargeStop || m_chargeSequence != m_sequence || m_chargeSequence.currentSequence == null)
					{
						if (m_sequence == null)
						{
							RxLog.Warning("chargeattackState: m_sequence was changed to null");
						}
						else if (m_sequence.currentSequence != onEndSequenceName && m_sequence != m_chargeSequence)
						{
							RxLog.Warning("chargeattackState: m_sequence was changed", _root.Object_fn.Object(new string[] { "newSequence" }, new object[] { m_sequence.currentSequence }));
						}

						if (attackerSequenceName != null)
							PlayQueuedHitTimeSequence(1, attackerSequenceName);

						ChainTransition();
					}
					else
					{
						m_chargeTime += deltaTime;
						double distanceBefore = m_pathMover.GetDistanceTravelled();

						UpdateChargePathDelta(deltaTime, m_executingAbility);

						// Once the charge run has started, hits queued before the distance
						// travelled are released. The charge completes at the path end or when
						// m_chargeTime reaches 1.0, playing the end sequence and starting the
						// cooldown. Before that, m_pathDelta is zeroed.
						if (m_chargeSequence.HasChargeRun())
						{
							ReleaseHitsAfterTime(distanceBefore);

							if (attackerSequenceName != null)
								PlayQueuedHitTimeSequence(distanceBefore, attackerSequenceName);

							if (m_pathMover.AtPathEnd() == 1 || m_chargeTime >= 1.0)
							{
								m_queuedHitTimeSequence = null;
								if (onEndSequenceName != null)
									PlayAbilitySequence(onEndSequenceName, this, this, m_executingAbility, m_chargeSequence.GetSequenceEventUniqueID(m_chargeSequence.GetChargeIndex(), 1));

								m_chargeSequence.CheckForChain = true;
								AbilityUsed(m_executingAbility, true, m_lastChargeInputId);
								m_chargeStop = true;
							}
						}
						else
						{
							m_pathDelta = 0;
						}

						if (m_pathMover.AtPathEnd() == 0 && m_chargeSequence == m_sequence)
						{
							m_rotMover.SetCurrentRotation(m_pathMover.GetPathAngle());
						}
					}
					break;
				}
				case "exit":
				{
					// Ends the charge sequence at its current time and leaves the hero on a
					// zero-length path at the closest node.
					m_chargeTime = 0;
					if (m_chargeSequence != null)
					{
						m_chargeSequence.SetEndTime(m_chargeSequence.GetTime());
					}
					else
					{
						RxLog.Error("chargeattackState error", _root.Object_fn.Object(new string[] { "reason" }, new object[] { "m_chargeSequence is null" }));
					}

					int exitNode = m_pathMover.GetClosestNode();
					m_path = RxPath2.Create2(exitNode, exitNode);
					m_pathMover.NewPath(m_path);
					m_newPathDest = exitNode;
					break;
				}
			}
		}

		/// <summary>
		/// Decides what follows an attack. It pops when the latched ability can no longer hit. With
		/// the action held, it retargets to the hovered actor and attacks again if that actor can
		/// be hit, else pops. Exit raises AbilityFinished.
		/// </summary>
		private void _chainattackState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					SetExecutingAbility();
					break;

				case "update":
					string ability = GetExecutingAbility();
					if (CanAttack(ability) == null)
					{
						SetTarget(null);
						m_stateMachine.PopState();
					}
					else
					{
						if (m_controller.IsActionFlagSet())
						{
							if (RxBound.GetTargetedActor() == null)
							{
								SetTarget(null);
							}
							else
							{
								if (m_target != RxBound.GetTargetedActor())
								{
									SetTarget(RxBound.GetTargetedActor());
									// Check if we can attack new target.
									if (CanAttack(ability) == null)
									{
										SetTarget(null);
									}
								}
							}

							if (m_target != null)
							{
								PushAttackTransition();
							}
							else
							{
								m_stateMachine.PopState();
							}
						}
						else
						{
							// No actor request.
							m_stateMachine.PopState();
						}
					}
					break;

				case "exit":
					if (hasEventListener("AbilityFinished"))
					{
						dispatchEvent(new RxHeroEvent("AbilityFinished", this, false, false));
					}
					break;
			}
		}

		/// <summary>
		/// Stops movement on enter. Update pops when the sequence ends, or in PvP once the stun
		/// timer has run out.
		/// </summary>
		private void _sequencewaitState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					if (m_pathMover != null)
					{
						int startNode = m_pathMover.GetClosestNode();
						m_path = RxPath2.Create2(startNode, startNode);
						m_pathMover.NewPath(m_path);
						m_newPathDest = startNode;
						m_pathMover.Update(0);
						if (m_controller != null)
						{
							m_controller.SendMoveInputAction(startNode, this);
						}
					}
					break;

				case "update":
					//complete in PvP
					if (RxMaster.IsPVP() && m_knockTimeActive && m_knockStun <= 0)
					{
						m_knockTimeActive = false;
						m_stateMachine.PopState();
					}
					else if (m_sequence == null || !m_sequence.IsRunning())
					{
						// We just leave when sequence is done.
						if (m_stateMachine != null)
							m_stateMachine.PopState();
					}
					break;

				case "exit":
					break;
			}
		}

		/// <summary>
		/// Plays the ability sequence or its attack fallback, sends a buff input, starts the
		/// cooldown, and chains on the first update.
		/// </summary>
		private void _buffState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					string seq = GetAbilitySequence(m_executingAbility);
					string actualSeq = seq != null ? seq : GetAttackSequence(m_executingAbility, m_executingAbilityIndex);
					PlayAbilitySequence(actualSeq, this, this, GetExecutingAbility());
					m_sequence.CheckForChain = true;

					uint inputId = m_controller.SendBuffInputAction(m_executingAbilityId, m_executingAbilityIndex);
					AbilityUsed(m_executingAbility, true, inputId);
					break;

				case "update":
					ChainTransition();
					break;

				case "exit":
					break;
			}
		}

		/// <summary>
		/// Moves only when the knock speed is positive, following the prepared knock path while
		/// facing the path angle plus the knock angle, mod 360. While moving, the model height is
		/// 20 + sin(distance × π) × knock height; distance 0.5 with height 40 gives 60. At the end
		/// it plays the landing for stun or no stun and waits. Exit restores height 20.
		/// </summary>
		private void _knockbackState(string method, double deltaTime)
		{
			RxModel model;
			switch (method)
			{
				case "enter":
					if (m_knockSpeed > 0)
					{
						SetSpeed(m_knockSpeed);
						m_path = m_knockPath;
						m_pathMover.NewPath(m_path);
						m_pathMover.Update(0);
						PlaySequence(m_knockSequence, false, false, false);
						if (m_pathMover.AtPathEnd() == 0)
						{
							double knockAngle = (m_pathMover.GetPathAngle() + m_knockAngle) % 360;
							m_rotMover.SetRotation(knockAngle);
						}
					}
					break;

				case "update":
					if (m_pathMover.AtPathEnd() == 1)
					{
						m_knockSpeed = 0;
						if (m_knockStun == 0)
						{
							PlaySequence("seqKnockBackNoStun", false, false, false);
							Transition(STATE_NAME_SEQUENCE_WAIT);
						}
						else
						{
							PlaySequence("seqKnockBack", false, false, false);
							Transition(STATE_NAME_SEQUENCE_WAIT);
						}
					}
					else
					{
						model = m_itemModels.GetModel(0);
						double moveDistance = m_pathMover.GetDistanceTravelled();
						if (model != null)
							model.y = 20 + Math.Sin(moveDistance * Math.PI) * m_knockHeight;
						else
							RxLog.Warning("null model in knockback update");
					}
					break;

				case "exit":
					SetWalkSpeed();
					m_knockSequence = null;
					model = m_itemModels.GetModel(0);
					if (model != null)
						model.y = 20;
					else
						RxLog.Warning("null model in knockback exit");
					break;
			}
		}

		/// <summary>
		/// Freezes movement and plays the stun sequence with a stunDone event at the stun time.
		/// Update counts m_knockStun down and moves to sequence wait once it reaches zero.
		/// </summary>
		private void _stunState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					if (!string.IsNullOrEmpty(m_knockSequence))
					{
						SetSpeed(0);
						m_pathMover.NewPath(null);
						m_pathMover.Update(0);
						PlaySequence(m_knockSequence, false, false, false);
						m_sequence.PushEvent("stunDone", m_knockStun);
					}
					break;

				case "update":
					m_knockStun -= deltaTime;
					if (m_knockStun <= 0)
					{
						Transition(STATE_NAME_SEQUENCE_WAIT);
					}
					break;

				case "exit":
					SetWalkSpeed();
					m_knockSequence = null;
					RxModel model = m_itemModels.GetModel(0);
					if (model != null)
						model.y = 20;
					else
						RxLog.Warning("null model in knockback exit");
					break;
			}
		}


		/// <summary>
		/// Disables world selection while waiting. The first action click, or auto-play, captures
		/// the target and node, executes the remembered slot and pops, and exit re-enables
		/// selection.
		/// </summary>
		private void _pickState(string method, double deltaTime)
		{
			switch (method)
			{
				case "enter":
					PlaySequence(GetIdleSequence(), false, false, false);
					RxBound.DisableSelection(true);
					break;

				case "update":
					if (m_controller.IsAutoPlayEnabled() || m_controller.IsActionFlagSet())
					{
						SetTarget(RxBound.GetTargetedActor());
						m_pickNode = m_controller.GetNode();
						ExecuteAbility(m_pickAbilityID);
						m_pickAbilityID = -1;
						m_stateMachine.PopState();
					}
					break;

				case "exit":
					RxBound.DisableSelection(false);
					break;
			}
		}

		public virtual void GoNaN()
		{
			m_goNaN = true;
		}

		/// <summary>
		/// Returns 0 when there is no local player or path mover.
		/// </summary>
		public static uint GetNode()
		{
			uint retVal = 0;

			RxHeroLocal player = FindPlayer();
			if (player != null && player.m_pathMover != null)
			{
				retVal = (uint)player.m_pathMover.GetClosestNode();
			}

			return retVal;
		}

		/// <summary>
		/// Writes into slot hits &amp; 7 and advances, so the ninth call overwrites slot 0.
		/// </summary>
		public virtual void TrackHit(string ability)
		{
			m_trackedHit[(int)(m_trackedHits & 0x07)] = ability;
			m_trackedHits = (m_trackedHits + 1) & 0x07;

		}
		public virtual void TrackAttack(string ability)
		{
			m_trackedAttack[(int)(m_trackedAttacks & 0x07)] = ability;
			m_trackedAttacks = (m_trackedAttacks + 1) & 0x07;

		}

		public virtual void SetChainSequence(string seqName)
		{
			m_chainSequence = seqName;
		}

		public virtual string GetChainSequence()
		{
			return m_chainSequence;
		}

		/// <summary>
		/// Needs a stored chain sequence, the same ability as the last chained attack, and an open
		/// chain window.
		/// </summary>
		public virtual bool IsChainSequenceAvailable()
		{
			return m_chainSequence != null && (m_lastChainAttackAbility == m_executingAbility && m_lastChainAttackTimeWindow > 0);
		}

		// Message handlers
		protected virtual void OnCooldownStateMessage(RxAbilities_CooldownStateMessage message)
		{
			// Turns each server end date into seconds remaining on the same clock: an end 2500 ms
			// ahead gives 2.5 s. End dates in the past set 0.
			double now = RxDate.Now(true);
			foreach (RxAbilities_CooldownState cooldown in message.cooldowns)
			{
				double seconds = (cooldown.endDate - now) * 0.001;
				if (seconds > 0)
				{
					SetCooldown(cooldown.cooldownName, seconds, cooldown.clearOnDeath != 0, 0);
				}
				else
				{
					SetCooldown(cooldown.cooldownName, 0, cooldown.clearOnDeath != 0, 0);
				}
			}
		}

		/// <summary>
		/// Ignores messages without an input id. The cooldown name is the ability name when the
		/// table has that row, else the name of row abilityId when it lies in 1 to rows-1.
		/// Otherwise null is passed on.
		/// </summary>
		protected virtual void OnAbilityUseFailed(RxAbilities_AbilityUseFailed message)
		{
			if (message.inputId <= 0)
				return;

			string cooldownName = null;
			if (!string.IsNullOrEmpty(message.abilityName) && RxGlobalAssets.s_abilitiesCSV.RowExists(message.abilityName))
			{
				cooldownName = message.abilityName;
			}
			else if (message.abilityId > 0 && message.abilityId < RxGlobalAssets.s_abilitiesCSV.rows)
			{
				cooldownName = RxGlobalAssets.s_abilitiesCSV.GetRowString("name", (int)message.abilityId);
			}

			ResetCooldownOnAbilityFailure(cooldownName, message.inputId);
		}

		/// <summary>
		/// Sends the summon request, then plays the hero's summon ability sequence for that pet
		/// when the battle-pets table maps one.
		/// </summary>
		public virtual void RequestSummonPet(string petGroup, Delegate responseCallback)
		{
			RxBattlePetsManager.instance.RequestSummon(petGroup, responseCallback);

			RxAssetCSV assetCsv = RxGlobalAssets.s_battlePetsCSV;
			RxBattlePets_PetState petState = RxBattlePetsManager.instance.GetPet(petGroup);

			string summonAbility = assetCsv.GetColString("heroSummonAbility", petState.csvRow);
			string sequence = GetAbilitySequence(summonAbility);

			if (sequence != null)
			{
				// Send the ability sequence in case we get a spawn messages
				// This is just for animation, if the pet is not already loaded the spawn
				// messages will play this sequence.
				PlayAbilitySequence(sequence, this, this, summonAbility);
			}
		}

		/// <summary>
		/// Asks the server to reset the named cooldown through a debug message.
		/// </summary>
		public virtual void Debug_ResetCooldown(string cooldownName)
		{
			RxAbilities_Debug_ResetCooldownMessage msg = new RxAbilities_Debug_ResetCooldownMessage();
			msg.cooldownName = cooldownName;
			RxTransactionServer.instance.SendMessage(msg);
		}
	}
}
