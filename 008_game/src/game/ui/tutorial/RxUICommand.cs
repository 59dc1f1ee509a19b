/*
 * Base class for one tutorial script step, built from an XML node and driven by a tutorial runner.
 * The constructor reads every attribute through LoadAttribute, which fills the fail action,
 * panel-closing options and a list of bypass conditions keyed by a numeric suffix. The runner
 * calls _run, which marks the command running and calls the _runInit and Execute hooks.
 * BypassConditionMet checks the listed conditions against live game state. End or Complete stops
 * the command and fires the stored callback once. Subclasses override the empty hooks to add
 * behaviour and to capture stage mouse events.
 */
using System;
using System.Collections;
using engine.core;
using flash.geom;
using flash.system;
using flash.display;
using System.Collections.Generic;
using game.ui.core;
using game.ui.events;
using game.actor;
using game.building;
using game.inventory;
using game.network;
using flash.events;
using flash.utils;
using game.ui.controls;

using _root;
using Object = _root.Object;
using Array = _root.Array;
using String = _root.String;
using PlayScript.DynamicRuntime;

namespace game.ui.tutorial
{
	/// <summary>
	/// Holds run state (running, completed), parse state (valid) and the callback shared by _run,
	/// SetCompleteCallback and Complete. The base class does nothing on Execute, so a subclass
	/// supplies the step's real work.
	/// </summary>
	public class RxUICommand : Object
	{
		/// <summary>
		/// The fields are set before ReadXML so that overridden LoadAttribute calls can see the
		/// runner and the node. m_isValid starts true, and parsing can only clear it.
		/// </summary>
		public RxUICommand(RxXMLNode xmlData, RxUITutorialRunner scriptRunner)
		{
			this.m_scriptRunner = scriptRunner;
			this.m_isValid = true;
			this.m_xmlData = xmlData;
			this.ReadXML(xmlData);
		}

		/// <summary>
		/// Fail action values are compared case-sensitively, because only attribute names are
		/// lowercased. A value of "RunPrevious" fails IsValidFailAction, logs an error and marks
		/// the command invalid.
		/// </summary>
		public const string FAIL_ACTION_CONTINUE = "continue";

		public const string FAIL_ACTION_RUN_PREVIOUS = "runprevious";

		public const string FAIL_ACTION_END_SCRIPT = "endscript";

		protected Delegate m_callback;

		protected string m_commandId;

		protected RxUITutorialRunner m_scriptRunner;

		protected bool m_isValid;

		protected bool m_running;

		protected bool m_completed;

		protected RxXMLNode m_xmlData;

		protected string m_closeAllPanels;

		protected string m_closeAllPanels3d;

		protected bool m_closeHudDrawers;

		/// <summary>
		/// Defaults to continue, so a command without a failaction attribute is neither
		/// run-previous nor end-script on failure.
		/// </summary>
		protected string m_failAction = RxUICommand.FAIL_ACTION_CONTINUE;

		/// <summary>
		/// Sparse list indexed by each attribute's numeric suffix. "bypasscondition2" fills slot 2
		/// and leaves slots 0 and 1 null until something else writes them.
		/// </summary>
		protected Vector<RxTutorialBypassCondition> m_bypassConditions;

		/// <summary>
		/// Raw attribute object kept for subclasses while running. Complete sets it to null.
		/// </summary>
		protected object m_xmlAttributes;

		/// <summary>
		/// Set only while RestrictMouseEvents is active, and cleared by
		/// ClearMouseEventRestrictions.
		/// </summary>
		private Array m_mouseResponders;

		/// <summary>
		/// Falls back to the responders array when no separate exclusions are given.
		/// </summary>
		private Array m_captureRollOverExclusions;

		private Delegate m_captureClickHandler;

		private void ReadXML(RxXMLNode xmlData)
		{
			object xML = xmlData.GetAttributes();
			this.m_xmlAttributes = xmlData.GetAttributes();

			bool result;

			string name;

			// Walks every key of the dynamic attribute object. Each key is lowercased before
			// dispatch, but the value keeps its case.
			IEnumerator enumerator = PlayScript.Dynamic.GetKeyEnumerator(xML);
			while (enumerator.MoveNext())
			{
				name = PlayScript.DynamicRuntime.PSConverter.ToString(enumerator.Current);

				result = this.LoadAttribute(String.toLowerCase(name), ((dynamic)xML)[name], xmlData);

				// One failing attribute is enough to leave the command invalid for good. Later
				// successes never set the flag back to true.
				if (this.m_isValid && !result)
				{
					this.m_isValid = false;
				}
				;
			}
		}

		//
		// returns false if there was an error loading this attribute
		//
		protected virtual bool LoadAttribute(string name, string value, RxXMLNode xmlData)
		{
			// Unrecognised attribute names fall through to the final branch and return false,
			// which ReadXML turns into an invalid command.
			if (name == "commandid")
			{
				this.m_commandId = value;
			}
			else if (name == "failaction")
			{
				if (!(RxUICommand.IsValidFailAction(value)))
				{
					this.PrintAttributeValueError(name, value, xmlData);
					return false;
				}
				;
				this.m_failAction = value;
			}
			else if (name == "closeallpanels")
			{
				this.m_closeAllPanels = value;
			}
			else if (name == "closeallpanels3d")
			{
				this.m_closeAllPanels3d = value;
			}
			else if (name == "closehuddrawers")
			{
				// Only the exact string "true" enables this. "True" and "1" leave it false.
				this.m_closeHudDrawers = (value == "true");
			}
			else if (String.indexOf(name, "bypasscondition") == 0)
			{
				this.ParseBypassConditionVariable("bypasscondition", name, value);
			}
			else if (String.indexOf(name, "bypassargument3d") == 0)
			{
				this.ParseBypassConditionVariable("bypassargument3d", name, value);
			}
			else if (String.indexOf(name, "bypassargument") == 0)
			{
				this.ParseBypassConditionVariable("bypassargument", name, value);
			}
			else if (String.indexOf(name, "bypasstarget3d") == 0)
			{
				this.ParseBypassConditionVariable("bypasstarget3d", name, value);
			}
			else if (String.indexOf(name, "bypasstarget") == 0)
			{
				this.ParseBypassConditionVariable("bypasstarget", name, value);
			}
			else
			{
				return false;
			}
			;
			return true;
		}

		private void ParseBypassConditionVariable(string basename, string name, string value)
		{
			int index = 0;

			// Splitting the lowercased name on the base name leaves the suffix in vars[1]. For
			// "bypasstarget3d4" split on "bypasstarget3d" this gives ["", "4"] and index 4. A bare
			// "bypasscondition" gives an empty suffix and keeps index 0.
			Array vars = String.split(name, basename, int.MaxValue);
			if (vars != null && vars.length == 2)
			{
				var strVar = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(vars[1]);
				// An empty suffix converts to false, so no number is parsed and index stays 0.
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(strVar) && String.get_length(strVar) > 0)
				{
					index = PlayScript.DynamicRuntime.PSConverter.ToInt(vars[1]);
				}
				;
			}
			;
			this.AssignValueForBypassCondition(index, basename, value);
		}

		//
		// this method ensures the right bypass condition object is used for
		// given argument or target
		//
		private void AssignValueForBypassCondition(int index, string key, string value)
		{
			if (this.m_bypassConditions == null)
			{
				this.m_bypassConditions = new Vector<RxTutorialBypassCondition>(0, false);
			}
			;
			// Grows the vector to index + 1. Any new slots in between hold null, and
			// BypassConditionMet skips them.
			if (this.m_bypassConditions.length <= index)
			{
				this.m_bypassConditions.length = (uint)(index + 1);
			}
			;
			var condition = this.m_bypassConditions[index];
			if (condition == null)
			{
				condition = new RxTutorialBypassCondition(null, null, null);
				this.m_bypassConditions[index] = condition;
			}
			;
			// A key with no matching branch still creates the slot with null fields.
			if (key == "bypasscondition")
			{
				condition.name = value;
			}
			else if (key == "bypassargument3d")
			{
				condition.argument = value;
			}
			else if (key == "bypassargument" && condition.argument == null)
			{
				condition.argument = value;
			}
			else if (key == "bypasstarget3d")
			{
				condition.target = value;
			}
			;
		}

		private static bool IsValidBypassCondition(string value)
		{
			return value == "skillpointspent" || value == "panelopen" || value == "hasanyitem" || value == "fullscreen" || value == "mapnotnew" || value == "forgecomplete" || value == "forgeincomplete" || value == "socketcomplete" || value == "fusioncomplete" || value == "tutorialevent" || value == "tutorialcomplete" || value == "firstDailyItemCollected" || value == "buildingselected" || value == "buildingunlocked" || value == "haspetraidmatch" || value == "hasbattlepet" || value == "isinpethub";
		}

		private static bool IsValidFailAction(string value)
		{
			return value == RxUICommand.FAIL_ACTION_CONTINUE || value == RxUICommand.FAIL_ACTION_RUN_PREVIOUS || value == RxUICommand.FAIL_ACTION_END_SCRIPT;
		}

		//
		// this is the command ID to be used to lookup sucess/failure command
		//
		public virtual string GetCommandId()
		{
			return this.m_commandId;
		}

		public virtual void SetCompleteCallback(Delegate callback)
		{
			this.m_callback = callback;
		}

		public virtual void _run(Delegate callback)
		{
			this.m_running = true;
			this.m_completed = false;
			this.m_callback = callback;

			_runInit();
			this.Execute();
		}

		public virtual bool IsValid()
		{
			return this.m_isValid;
		}

		/// <summary>
		/// The conditions are ORed: the first one that is met returns true, null slots are skipped,
		/// and a list that was never created means false. Names are matched case-sensitively
		/// against the stored values.
		/// </summary>
		public virtual bool BypassConditionMet()
		{
			if (this.m_bypassConditions == null)
			{
				return false;
			}
			;
			RxHeroLocal player;

			string name;

			int csvLevel;

			RxItemRecord heroSlot1ItemRecord = null;

			// The equipment item at index 1 is fetched once, before the loop, and shared by the
			// socket and fusion checks.
			RxEquipmentInventory equipmentInventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();

			if (equipmentInventory != null)
			{
				heroSlot1ItemRecord = equipmentInventory.GetItemAtIndex(1);
			}
			;

			Vector<RxItemRecord> recordRewards = null;

			for (int i = 0; i < this.m_bypassConditions.length; i++)
			{
				var bypassCondition = this.m_bypassConditions[i];

				if (bypassCondition == null)
				{
					continue;
				}
				;
				var met = false;
				if (bypassCondition.name == "skillpointspent")
				{
					player = RxHeroLocal.FindPlayer();
					met = player != null && RxHeroLocal.GetAbilities().IsAnySkillUnlockedFromPoints();
				}
				else if (bypassCondition.name == "hasanyitem")
				{
					object heroItems = null;

					// Despite its name, this becomes true as soon as any one listed item has a
					// count at or above the listed quantity. With a quantity of 3 and 5 owned, 5 -
					// 3 >= 0 sets it. With 2 owned it stays false.
					var allHaveRequiredQuantity = false;
					if (bypassCondition.argument != null)
					{
						recordRewards = RxInventoryUtils.ParseRewardString(bypassCondition.argument, null);
					}
					;
					if (recordRewards != null && recordRewards.length > 0)
					{
						var inventory = RxInventoryManager.GetLocalPlayerInventory(RxInventoryType.kInventoryType_General);
						if (inventory != null)
						{
							heroItems = inventory.CountItemsWithRecords(recordRewards, null);
							if (heroItems != null)
							{
								foreach (RxItemRecord rewardRecord in recordRewards)
								{
									name = rewardRecord.GetBaseDefinition();
									if (PlayScript.Dynamic.hasOwnProperty(heroItems, name))
									{
										if (((dynamic)heroItems)[name] > 0)
										{
											if ((((dynamic)heroItems)[name] - rewardRecord.GetQuantity()) >= 0)
											{
												allHaveRequiredQuantity = true;
											}
											;
										}
										;
									}
									;
								}
								;
							}
							;
						}
						;
					}
					;
					met = allHaveRequiredQuantity;
				}
				else if (bypassCondition.name == "mapnotnew")
				{
					// The raw argument is passed as the map key. A null argument is handed on as
					// is.
					met = !(game.managers.RxProgressionManager.instance.IsMapNew(bypassCondition.argument));
				}
				else if (bypassCondition.name == "panelopen")
				{
					met = this._checkPanelOpenBypass(bypassCondition);
				}
				else if (bypassCondition.name == "fullscreen")
				{
					met = RxUI.IsFullScreen();
				}
				else if (bypassCondition.name == "forgecomplete")
				{
					met = this._checkForgeCompleteBypass(bypassCondition);
				}
				else if (bypassCondition.name == "forgeincomplete")
				{
					met = !(this._checkForgeCompleteBypass(bypassCondition));
				}
				else if (bypassCondition.name == "socketcomplete")
				{
					bool socketComplete = false;

					if (heroSlot1ItemRecord != null && heroSlot1ItemRecord.GetNumSockets() > 0)
					{
						socketComplete = true;
					}
					;

					met = socketComplete;
				}
				else if (bypassCondition.name == "fusioncomplete")
				{
					bool fusionComplete = false;

					// Fusion counts as complete only when the first socket of that item holds that
					// exact shard name. Sockets alone are not enough.
					if (heroSlot1ItemRecord != null && heroSlot1ItemRecord.GetNumSockets() > 0 && heroSlot1ItemRecord.GetSocketShardName(0) == "attribute_shard_damage_f_10")
					{
						fusionComplete = true;
					}
					;

					met = fusionComplete;
				}
				else if (bypassCondition.name == "tutorialevent")
				{
					met = this._checkTutorialEventBypass(bypassCondition);
				}
				else if (bypassCondition.name == "tutorialcomplete")
				{
					// ToBoolean on a string is false for null or empty, so a missing argument
					// leaves the condition unmet.
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(bypassCondition.argument))
					{
						met = RxUI.IsTutorialCompleted(bypassCondition.argument);
					}
					;
				}
				else if (bypassCondition.name == "firstDailyItemCollected")
				{
					if (game.dailyloginbonus.RxDailyLoginBonusManager.instance.GetNumRewardsCollected() > 0)
					{
						met = true;
					}
					;
				}
				else if (bypassCondition.name == "buildingselected")
				{
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(bypassCondition.argument))
					{
						// The argument is an entity id. A match on an actor that is not a building
						// actor leaves the condition unmet.
						var buildingActor = game.actor.RxActor.GetFirstActorWithEntityId(bypassCondition.argument) as game.actor.RxBuildingActor;
						if (buildingActor != null)
						{
							met = game.building.RxBuildingManager.instance.GetCurrentlySelectedBuildingActor() == buildingActor;
						}
						;
					}
					;
				}
				else if (bypassCondition.name == "buildingunlocked")
				{
					string targetId = null;

					int level = -1;

					// The argument has the form "id|level". "forge|3" needs level 3 or higher. A
					// bare "forge" leaves level at -1, which CheckBuildingRequirement treats as
					// any level.
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(bypassCondition.argument))
					{
						var vars = String.split(bypassCondition.argument, "|", int.MaxValue);
						if (vars.length == 2)
						{
							level = PlayScript.DynamicRuntime.PSConverter.ToInt(vars[1]);
						}
						;
						targetId = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(vars[0]);

						var targetBuilding = RxBuildingManager.instance.GetBuildingWithId(targetId);
						if (targetBuilding != null)
						{
							met = this.CheckBuildingRequirement(targetBuilding, targetId, level);
						}
						;
					}
					;
					// When the requirement is not met yet, a listener waits for upgrade events. It
					// ends the command as completed as soon as an upgraded building satisfies the
					// same target and level.
					if (!(met) && targetId != null)
					{
						game.building.RxBuildingManager.instance.addEventListener<game.building.RxBuildingEvent>("buildingFinishedUpgrading", delegate (game.building.RxBuildingEvent @event)
							{
								if (this.CheckBuildingRequirement(@event.GetBuilding(), targetId, level))
								{
									this.End(true);
								}
								;

                                return;
							}

							, false, 0, false);
					}
					;
				}
				else if (bypassCondition.name == "hasbattlepet")
				{
					string petName = null;

					int petLevel = -1;

					// The argument has the form "name|level", and the pet's level comes from the
					// battle-pets CSV row. Without a level, petLevel stays -1, so any CSV level at
					// or above -1 passes.
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(bypassCondition.argument))
					{
						var petVars = String.split(bypassCondition.argument, "|", int.MaxValue);
						if (petVars.length == 2)
						{
							petLevel = PlayScript.DynamicRuntime.PSConverter.ToInt(petVars[1]);
						}
						;

						petName = PlayScript.DynamicRuntime.PSConverter.ImplicitToString(petVars[0]);
						var petData = game.battlepets.RxBattlePetsManager.instance.GetPet(petName);
						if (petData != null)
						{
							csvLevel = game.asset.RxGlobalAssets.s_battlePetsCSV.GetColInt("level", petData.csvRow, 0);

							if (csvLevel >= petLevel)
							{
								met = true;
							}
							;
						}
						;
					}
					;
				}
				else if (bypassCondition.name == "haspetraidmatch")
				{
					var petRaidMatchData = game.battlepets.RxBattlePetsManager.instance.GetCurrentRaidMatch();

					// A current match exists but only counts once its state is non-zero.
					if (petRaidMatchData != null && petRaidMatchData.matchState != 0)
					{
						met = true;
					}
					;
				}
				else if (bypassCondition.name == "isinpethub")
				{
					met = RxMaster.IsInPetHub();
				}
				;

				if (met)
				{
					return true;
				}
				;
			}

			return false;
		}

		/// <summary>
		/// Called both from BypassConditionMet with the target itself and from the upgrade listener
		/// with whichever building finished upgrading. The target is looked up again by id each
		/// time.
		/// </summary>
		private bool CheckBuildingRequirement(RxBuilding buildingInfo, string targetId, int level)
		{
			if (buildingInfo != null)
			{
				var targetBuilding = RxBuildingManager.instance.GetBuildingWithId(targetId);
				var buildingGroupName = buildingInfo.GetBuildingGroup();
				// Only buildings in the same group as the target are counted. Within a group, any
				// member at or above the level is enough. A building with no group counts only if
				// it is the target, and is tested on its own level.
				if (buildingGroupName == targetBuilding.GetBuildingGroup())
				{
					if (buildingGroupName != null)
					{
						// Returns on the first group member at or above the level. With level 3
						// and members at levels 1 and 4, the level-4 member makes it true.
						foreach (RxBuilding buildingGroupMember in RxBuildingManager.instance.GetOrderedBuildingGroup(buildingGroupName))
						{
							if (level == -1 || buildingGroupMember.GetLevel() >= level)
							{
								return true;
							}
							;
						}
					}
					else if (buildingInfo == targetBuilding && (level == -1 || buildingInfo.GetLevel() >= level))
					{
						return true;
					}
					;
				}
				;
			}
			;
			return false;
		}

		protected virtual void OnPanelOpenWithBypassConditionSet3D(RxUIEvent @event)
		{
			// Event data carries a name here, and no context is passed, so only an argument equal
			// to that name matches.
			for (int i = 0; i < this.m_bypassConditions.length; i++)
			{
				var bypassCondition = this.m_bypassConditions[i];
				if (bypassCondition != null && bypassCondition.name == "panelopen")
				{
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(((dynamic)@event.data).name))
					{
						this.CheckPanelOpenTutorialBypassCondition(bypassCondition, ((dynamic)@event.data).name, null);

						// A match calls End, which clears m_running. The loop stops there so it
						// does not keep checking a finished command.
						if (!(this.IsRunning()))
						{
							break;
						}
						;
					}
					;
				}
				;
			}
		}

		protected virtual void OnPanelOpenWithBypassConditionSet(RxUIEvent @event)
		{
			for (int i = 0; i < this.m_bypassConditions.length; i++)
			{
				var bypassCondition = this.m_bypassConditions[i];
				if (bypassCondition != null && bypassCondition.name == "panelopen")
				{
					// Panel id and context come from the dynamic event data. The context may be
					// absent, and then only the plain id can match.
					var panelId = ((dynamic)@event.data).panelId;

					var context = ((dynamic)@event.data).context;

					this.CheckPanelOpenTutorialBypassCondition(bypassCondition, panelId, context);

					if (!(this.IsRunning()))
					{
						break;
					}
					;
				}
				;
			}
		}

		private void CheckPanelOpenTutorialBypassCondition(RxTutorialBypassCondition condition, string panelId, string context)
		{
			string target = null;

			if (context != null)
			{
				target = panelId + "." + context;
			}
			;
			// The argument matches either the bare panel id or "panelId.context". With id
			// "inventory" and context "forge", arguments "inventory" and "inventory.forge" both
			// end the command.
			if (condition.argument == panelId || (target != null && condition.argument == target))
			{
				this.End(true);
			}
			;
		}

		/// <summary>
		/// Base implementation does nothing. _run calls it after _runInit, and a subclass calls End
		/// or Complete when its step finishes.
		/// </summary>
		public virtual void Execute()
		{
		}

		public virtual bool IsRunning()
		{
			return this.m_running;
		}

		/// <summary>
		/// Base End is just Complete. Subclasses can override it to tidy up first, which is why
		/// bypass handlers call End and not Complete.
		/// </summary>
		public virtual void End(bool markCompleted)
		{
			this.Complete(markCompleted);
		}

		/// <summary>
		/// Running is cleared before the callback runs, so the runner sees the command as stopped.
		/// Completed is set only when markCompleted is true, so a failure leaves IsComplete false.
		/// </summary>
		public virtual void Complete(bool markCompleted)
		{
			this.m_running = false;
			this.m_xmlAttributes = null;
			RxUI.removeEventListener("panelOpen", (Action<RxUIEvent>)this.OnPanelOpenWithBypassConditionSet);
			if (markCompleted)
			{
				this.m_completed = true;
			}
			;
			if (this.m_callback != null)
			{
				((dynamic)this.m_callback)(this);
				// Cleared after the call, so a second End or Complete does not notify the runner
				// again.
				this.m_callback = null;
			}
			;
		}

		public virtual bool IsComplete()
		{
			return this.m_completed;
		}

		public virtual bool RunPreviousOnFailure()
		{
			return this.m_failAction == RxUICommand.FAIL_ACTION_RUN_PREVIOUS;
		}

		public virtual bool EndScriptOnFailure()
		{
			return this.m_failAction == RxUICommand.FAIL_ACTION_END_SCRIPT;
		}

		/// <summary>
		/// A null or empty responder list returns early, so no listeners are added and no fields
		/// change.
		/// </summary>
		protected virtual void RestrictMouseEvents(Array responders, Array rollOverExclusions, Delegate clickEventHandler)
		{
			if (responders == null || responders.length == 0)
			{
				return;
			}
			;
			this.m_mouseResponders = responders;
			this.m_captureRollOverExclusions = rollOverExclusions == null ? this.m_mouseResponders : rollOverExclusions;
			this.m_captureClickHandler = clickEventHandler;

			var stage = RxStage.stage;
			// The four handlers are added in the capture phase at priority 1, so the stage sees
			// these events before their targets do.
			stage.addEventListener(MouseEvent.CLICK, (Action<MouseEvent>)CaptureStageMouseEvents, true, 1, false);
			stage.addEventListener(MouseEvent.ROLL_OVER, (Action<MouseEvent>)CaptureStageMouseEvents, true, 1, false);
			stage.addEventListener(MouseEvent.MOUSE_DOWN, (Action<MouseEvent>)CaptureStageMouseEvents, true, 1, false);
			stage.addEventListener(MouseEvent.RIGHT_MOUSE_DOWN, (Action<MouseEvent>)CaptureStageMouseEvents, true, 1, false);
			if (this.m_captureClickHandler != null)
			{
				// The click handler goes in at the bubble phase with priority -1, after the
				// capture handlers above.
				stage.addEventListener(MouseEvent.CLICK, this.m_captureClickHandler, false, -1, false);
			}
			;
		}

		/// <summary>
		/// Each removal passes the same useCapture flag used when the listener was added, because
		/// removeEventListener only matches on that flag.
		/// </summary>
		protected virtual void ClearMouseEventRestrictions()
		{
			var stage = RxStage.stage;
			stage.removeEventListener(MouseEvent.CLICK, (Action<MouseEvent>)this.CaptureStageMouseEvents, true);
			stage.removeEventListener(MouseEvent.ROLL_OVER, (Action<MouseEvent>)this.CaptureStageMouseEvents, true);
			stage.removeEventListener(MouseEvent.MOUSE_DOWN, (Action<MouseEvent>)this.CaptureStageMouseEvents, true);
			stage.removeEventListener(MouseEvent.RIGHT_MOUSE_DOWN, (Action<MouseEvent>)this.CaptureStageMouseEvents, true);
			if (this.m_captureClickHandler != null)
			{
				// Removed while the field still holds the delegate, before the field is cleared
				// below.
				stage.removeEventListener(MouseEvent.CLICK, this.m_captureClickHandler, false);
			}
			;

			this.m_captureClickHandler = null;
			this.m_mouseResponders = null;
			this.m_captureRollOverExclusions = null;
		}

		/// <summary>
		/// Empty hook that a subclass fills in to filter events against m_mouseResponders and
		/// m_captureRollOverExclusions.
		/// </summary>
		protected virtual void CaptureStageMouseEvents(MouseEvent @event)
		{
		}

		/// <summary>
		/// Base returns false for every target, so a subclass must override it to accept anything.
		/// </summary>
		protected virtual bool IsValidTarget(Sprite target, Array targetArray)
		{
			return false;
		}

		/// <summary>
		/// Logs the attribute name, the rejected value and the full node text so a bad script line
		/// can be found.
		/// </summary>
		protected virtual void PrintAttributeValueError(string name, string value, RxXMLNode xmlData)
		{
			RxLog.Error("UIScriptRunner: Attribute has an invalid value", Object_fn.Object(new string[]
				{
					"name", 
					"value", 
					"xmlData"
				}, new object[]
				{
					name, 
					value, 
					xmlData.toString()
				}));
		}

		protected virtual void PrintAttributeError(string name, RxXMLNode xmlData)
		{
			RxLog.Error("UIScriptRunner: Attribute an invalid value for command", Object_fn.Object(new string[]
				{
					"name", 
					"xmlData"
				}, new object[]
				{
					name, 
					xmlData.toString()
				}));
		}

		//
		// override this to print out useful runtime information
		//
		public virtual string GeneratePropertyString()
		{
			// Returns the node's text, or null when no node was stored.
			if (this.m_xmlData != null)
			{
				return m_xmlData.toString();
			}
			;
			return null;
		}

		/// <summary>
		/// Runs inside _run after the state fields are reset and before Execute.
		/// </summary>
		protected virtual void _runInit()
		{
		}

		/// <summary>
		/// Base returns false, so tutorialevent conditions are never met unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual bool _checkTutorialEventBypass(RxTutorialBypassCondition condition)
		{
			return false;
		}

		protected virtual bool _checkForgeCompleteBypass(RxTutorialBypassCondition condition)
		{
			return false;
		}

		/// <summary>
		/// Base returns false. Panel-open bypasses are otherwise handled when the panel-open event
		/// handlers call End.
		/// </summary>
		protected virtual bool _checkPanelOpenBypass(RxTutorialBypassCondition condition)
		{
			return false;
		}
	}
}
