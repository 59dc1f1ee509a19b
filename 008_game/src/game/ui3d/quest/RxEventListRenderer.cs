/*
 * Renders one row of an event list from a vector of schedule entries. The first entry describes
 * the row, and multiple entries become a selectable list of parts. SetData stores the vector and
 * either draws at once from the mission CSV or shows a busy indicator while requesting the mission
 * row from server-hosted data; OnMissionDataLoaded draws the row when the reply is for the same
 * mission. While on stage the row sits in the UI update queue, and Update recomputes availability
 * and countdown text, redrawing costs when availability flips. UpdateBounds stacks the visible
 * fields vertically to measure the row height.
 */
using engine.asset;
using engine.core;
using engine.localization;
using engine.ui;
using flash.display;
using flash.errors;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.printing;
using flash.system;
using flash.text;
using flash.ui;
using flash.utils;
using game.actor;
using game.asset;
using game.localization;
using game.messages;
using game.messages.mission;
using game.network;
using game.scene;
using game.specialevents;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.managers;
using game.mission;
using engine.math;
using engine.resource;
using engine.sound;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using System;
using game.ui.data;


namespace game.ui3d.quest
{	
	public class RxEventListRenderer : RxButton
	{
		/// <summary>
		/// Event type dispatched, with bubbling, when a part in the part order list is selected; it
		/// matches the literal used in OnMissionPartSelected.
		/// </summary>
		public const string MISSION_PART_SELECTED = "RxMissionPartSelected";
		
		/// <summary>
		/// Lower bound for the measured height, applied before UpdateBounds adds its bottom padding
		/// of 10.
		/// </summary>
		private const int MIN_HEIGHT = 30;
		
		protected RxTextLabel m_timeRemainingField;
		
		protected RxTextLabel m_timeRemainingFieldExpiring;
		
		protected RxDataGrid m_partOrderList;
		
		protected RxBitmap m_checkmark;
		
		protected RxTextLabel m_newField;
		
		protected RxTextLabel m_comingSoonField;
		
		protected RxTextLabel m_bonusTimeRemaining;
		
		protected RxTextLabel m_goldCostField;
		
		protected RxTextLabel m_gemCostField;
		
		protected RxTextLabel m_itemCostField;
		
		protected RxTextLabel m_groupLabelField;
		
		protected RxBitmap m_tokenSlot;
		
		protected RxTextLabel m_costField;
		
		protected RxTextLabel m_normalCostField;
		
		protected RxTextLabel m_heroicCostField;
		
		protected RxTextLabel m_championCostField;
		
		protected RxUIElementContainer m_currencyGroup;
		
		/// <summary>
		/// Schedule entries for this row. Index 0 supplies the mission id, title, costs and timing,
		/// and each entry is one part in the part list.
		/// </summary>
		protected Vector<RxMission_MissionScheduleData> m_scheduleData;
		
		/// <summary>
		/// True once the first entry's mission row exists in the mission CSV; Update does nothing
		/// until then.
		/// </summary>
		protected bool m_missionRowLoaded;
		
		/// <summary>
		/// Whether the first entry's start date had passed when Update last ran; cost visuals show
		/// only while it is true. It starts true, so a draw before Update has run shows costs.
		/// </summary>
		protected bool m_isAvailable = true;
		
		public RxEventListRenderer() : base()
		{
			return;
		}
		
		protected override void  RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart("timeRemainingField", true, delegate (RxTextLabel element)
			{
				m_timeRemainingField = element;
				return;
			}
			);
			DefineSkinPart("timeRemainingFieldExpiring", true, delegate (RxTextLabel element)
			{
				m_timeRemainingFieldExpiring = element;
				return;
			}
			);
			DefineSkinPart("partOrderList", true, delegate (RxDataGrid element)
			{
				m_partOrderList = element;
				m_partOrderList.SetSelectionMode(0);
				// Part selection changes are re-raised by OnMissionPartSelected; the weak listener
				// does not keep this row alive.
				m_partOrderList.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnMissionPartSelected), false, 0, true);
				return;
			}
			);
			DefineSkinPart("checkmark", true, delegate (RxBitmap element)
			{
				m_checkmark = element;
				return;
			}
			);
			DefineSkinPart("selectedHighlight", true, delegate (RxBitmap element)
			{
				m_selectedHighlight = element;
				return;
			}
			);
			DefineSkinPart("newField", true, delegate (RxTextLabel element)
			{
				m_newField = element;
				// The "new" text is set once when the part is attached, not per data.
				m_newField.SetLocaleId("new_label_short", null, false);
				return;
			}
			);
			DefineSkinPart("comingSoonField", true, delegate (RxTextLabel element)
			{
				m_comingSoonField = element;
				return;
			}
			);
			DefineSkinPart("bonusTimeRemaining", true, delegate (RxTextLabel element)
			{
				m_bonusTimeRemaining = element;
				// Hidden until Update finds a bonus reward event active.
				m_bonusTimeRemaining.visible = false;
				return;
			}
			);
			DefineSkinPart("goldCostField", true, delegate (RxTextLabel element)
			{
				m_goldCostField = element;
				return;
			}
			);
			DefineSkinPart("gemCostField", true, delegate (RxTextLabel element)
			{
				m_gemCostField = element;
				return;
			}
			);
			DefineSkinPart("itemCostField", true, delegate (RxTextLabel element)
			{
				m_itemCostField = element;
				return;
			}
			);
			DefineSkinPart("groupLabelField", true, delegate (RxTextLabel element)
			{
				m_groupLabelField = element;
				return;
			}
			);
			// "icon" and "tokenSlot" both fill m_tokenSlot, so either skin name works for the cost
			// token image.
			DefineSkinPart("icon", true, delegate (RxBitmap element)
			{
				m_tokenSlot = element;
				return;
			}
			);
			DefineSkinPart("costField", true, delegate (RxTextLabel element)
			{
				m_costField = element;
				return;
			}
			);
			DefineSkinPart("tokenSlot", true, delegate (RxBitmap element)
			{
				m_tokenSlot = element;
				return;
			}
			);
			DefineSkinPart("normalCostField", true, delegate (RxTextLabel element)
			{
				m_normalCostField = element;
				return;
			}
			);
			DefineSkinPart("heroicCostField", true, delegate (RxTextLabel element)
			{
				m_heroicCostField = element;
				return;
			}
			);
			DefineSkinPart("championCostField", true, delegate (RxTextLabel element)
			{
				m_championCostField = element;
				return;
			}
			);
			DefineSkinPart("currencyGroup", true, delegate (RxUIElementContainer element)
			{
				m_currencyGroup = element;
				return;
			}
			);
			return;
		}
		
		public virtual int GetSelectedChapter()
		{
			// Returns -1 without schedule data and 0 when there is no part list or it is empty.
			// Otherwise it returns the list's selected index, which can itself be -1.
			if (this.m_scheduleData != null)
			{
				if (this.m_partOrderList != null && this.m_partOrderList.GetNumItems() > 0)
				{
					return this.m_partOrderList.GetSelectedIndex();
				}
				return 0;
			}
			return -1;
		}
		
		public virtual void  SetSelectedChapter(int value)
		{
			// Does nothing without schedule data or a part list.
			if (this.m_scheduleData != null && this.m_partOrderList != null)
			{
				this.m_partOrderList.SetSelectedIndex(value, false);
			}
			return;
		}
		
		protected virtual void  OnMissionPartSelected(RxUISelectionEvent event_)
		{
			// Re-raises with the same indices and target under this class's own event type, with
			// bubbling on so ancestors can listen.
			this.dispatchEvent(new RxUISelectionEvent("RxMissionPartSelected", true, false, event_.oldIndex, event_.newIndex, event_.selectionTarget));
			return;
		}
		
		protected override void  OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// Applied after the base creates children; label and description start empty until
			// data is drawn.
			this.SetAutoLayoutLabel(false, false);
			this.SetApplyDisabledFilters(true);
			this.SetLabel(null);
			this.SetDescription(null);
			return;
		}
		
		public override void SetData(object value)
		{
			this._data = value;
			// Non-vector data leaves m_scheduleData null; SetData then only resets the loaded flag
			// and calls Update, which returns early.
			this.m_scheduleData = this._data as Vector<RxMission_MissionScheduleData>;
			// Reset on every assignment, so Update stays idle until the new first mission's row is
			// known.
			this.m_missionRowLoaded = false;
			if (this.m_scheduleData != null && this.m_scheduleData.length > 0)
			{
				RxMission_MissionScheduleData scheduleData = this.m_scheduleData.at(0);
				if (RxGlobalAssets.s_missionCSV.RowExists(scheduleData.missionId))
				{
					this.m_missionRowLoaded = true;
					this.ToggleBusyIndicator(false);
					this.UpdateDisplayInfo();
				}
				else
				{
					this.ToggleBusyIndicator(true);
					// The row is drawn later by OnMissionDataLoaded; meanwhile the busy indicator
					// hides the text fields.
					RxServerHostedTabularGameData.Request("mission", scheduleData.missionId, this.OnMissionDataLoaded, null);
				}
			}
			// Refreshes the timing text immediately; it returns at once if the mission row is
			// still loading.
			this.Update(0);
			return;
		}
		
		public override void SetSelected(bool value, bool initialSelect = false)
		{
			bool wasSelected = this._selected;
			base.SetSelected(value, initialSelect);
			// Only reacts to a real change in selection, so reselecting keeps the chosen part.
			if (this.m_partOrderList != null && this._selected != wasSelected)
			{
				if (this._selected)
				{
					int updateSelect = -1;
					// Picks a default part only when none is chosen yet: the first incomplete one,
					// or the last if all are complete. With three parts where the first two are
					// complete it selects index 2, and with all three complete it also selects 2.
					if (this.m_scheduleData != null && this.m_partOrderList.GetSelectedIndex() == -1)
					{
							int i = 0;
							for (; i < this.m_scheduleData.length; i++)
							{
								if (!RxMissionManager.instance.IsMissionCompleted(this.m_scheduleData.at(i).missionId))
								{
									updateSelect = i;
									break;
								}
							}
						if (updateSelect == -1)
						{
							updateSelect = PSConverter.ToInt(this.m_scheduleData.length - 1);
						}
						this.m_partOrderList.SetSelectedIndex(updateSelect, false);
					}
				}
				else
				{
					// Deselecting the row clears the part selection, so the next selection picks a
					// default again.
					this.m_partOrderList.SetSelectedIndex(-1, false);
				}
			}
			return;
		}
		
		/// <summary>
		/// Index of the first incomplete part, or 0 when all are complete or there is no data.
		/// </summary>
		private int GetFirstAvailableMission()
		{
			if (this.m_scheduleData != null)
			{
					int i = 0;
					for (; i < this.m_scheduleData.length; i++)
					{
						RxMission_MissionScheduleData missionData = this.m_scheduleData[i];
						if (!RxMissionManager.instance.IsMissionCompleted(missionData.missionId))
						{
							return i;
						}
					}
			}
			return 0;
		}
		
		private void  UpdateDisplayInfo()
		{
			// Before the skin's children exist this returns without drawing.
			if (!this.m_childrenCreated)
			{
				return;
			}
			if (this.m_scheduleData != null)
			{
				string missionId = this.m_scheduleData.at(0).missionId;
				string title = RxGlobalAssets.s_missionCSV.GetMappedString("uiTitle", missionId);
				// The CSV "uiTitle" value is used as a locale id, not as display text.
				this.SetLocaleId(title, null);
				this.SetDescriptionLocaleId(RxStringUtils.GetStringIdForDifficultyLabel(RxProgressionManager.GetDifficultyForMission(missionId), false), null);
				if (this.m_partOrderList != null)
				{
					// A single-part row hides the part list and clears its provider; UpdateBounds
					// then skips the list when stacking.
					if (this.m_scheduleData.length > 1)
					{
						this.m_partOrderList.SetDataProvider(new RxArrayCollection(this.m_scheduleData), null, null);
						this.m_partOrderList.visible = true;
					}
					else
					{
						this.m_partOrderList.SetDataProvider(null, null, null);
						this.m_partOrderList.visible = false;
					}
				}
				bool groupIsComplete = RxMissionManager.instance.IsGroupContainingMissionComplete(missionId);
				if (this.m_checkmark != null)
				{
					this.m_checkmark.visible = groupIsComplete;
				}
				if (this.m_newField != null)
				{
					// "New" appears only while the whole group is unfinished and the first mission
					// is both available and new.
					this.m_newField.visible = !groupIsComplete && RxMissionManager.instance.IsMissionAvailableAndNew(missionId);
				}
				// Only the first cost record is shown; any further records for the schedule are
				// ignored.
				Vector<RxItemRecord> playCost = RxMissionManager.instance.GetPlayCostForScheduledMission(this.m_scheduleData[0].scheduleId, false);
				RxItemRecord val = null;
				if (playCost != null && playCost.length > 0)
				{
					val = playCost.at(0);
				}
				if (this.m_tokenSlot != null)
				{
					// Each cost visual below shows only while the row is available and the cost's
					// base definition matches that field. So at most one of the six
					// definition-specific fields is visible for a record, while the item field
					// shows for any non-currency cost.
					this.m_tokenSlot.visible = this.m_isAvailable && val != null;
					this.m_tokenSlot.url = val != null ? RxItemPackageAsset.GetInventoryImageUrl(val.GetBaseDefinition(), true, 3, false) : null;
				}
				if (this.m_normalCostField != null)
				{
					this.m_normalCostField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "special_bountyTokenNormal");
					// This field takes the raw quantity as text, while the heroic, champion,
					// shard, gold and gem fields format it through UpdateLabelCostValue.
					this.m_normalCostField.text = val != null ? PSConverter.ToString(val.GetQuantity()) : null;
				}
				if (this.m_heroicCostField != null)
				{
					this.m_heroicCostField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "special_bountyTokenHeroic");
					this.UpdateLabelCostValue(this.m_heroicCostField, val);
				}
				if (this.m_championCostField != null)
				{
					this.m_championCostField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "special_bountyTokenChampion");
					this.UpdateLabelCostValue(this.m_championCostField, val);
				}
				if (this.m_costField != null)
				{
					this.m_costField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "special_dungeonShard1");
					this.UpdateLabelCostValue(this.m_costField, val);
					// UpdateTokenSlotPosition is an empty hook here; subclasses can place the
					// token next to the given field.
					this.UpdateTokenSlotPosition(this.m_costField);
				}
				if (this.m_goldCostField != null)
				{
					this.m_goldCostField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "gold");
					this.UpdateLabelCostValue(this.m_goldCostField, val);
					this.UpdateTokenSlotPosition(this.m_goldCostField);
				}
				if (this.m_gemCostField != null)
				{
					this.m_gemCostField.visible = this.m_isAvailable && (val != null && val.GetBaseDefinition() == "platinum");
					this.UpdateLabelCostValue(this.m_gemCostField, val);
					this.UpdateTokenSlotPosition(this.m_gemCostField);
				}
				if (this.m_itemCostField != null)
				{
					this.m_itemCostField.visible = this.m_isAvailable && (val != null && !val.IsCurrencyType());
					this.m_itemCostField.text = val != null ? PSConverter.ToString(val.GetQuantity()) : null;
				}
				if (this.m_groupLabelField != null)
				{
					string tag = RxGlobalAssets.s_missionCSV.GetMappedString("bountyTag", missionId);
					int requiredLevel = RxGlobalAssets.s_missionCSV.GetMappedInt("prereqPlayerLevel", missionId, 0);
					RxHeroLocal player = RxHeroLocal.FindPlayer();
					// The tag is replaced only when the player is below the requirement and that
					// requirement is exactly 40 or 60. A level 35 player facing a level 40
					// requirement sees "event_40", while a level 50 requirement keeps the CSV tag.
					if (player != null && player.GetLevel() < requiredLevel)
					{
						if (requiredLevel == 40)
						{
							tag = "event_40";
						}
						else if (requiredLevel == 60)
						{
							tag = "event_60";
						}
					}
					// An empty or missing tag hides the label.
					this.m_groupLabelField.visible = tag != null && tag.Length > 0;
					this.m_groupLabelField.SetLocaleId(tag, null, false);
				}
			}
			else
			{
				// Reached only when there is no schedule data.
				this.SetLabel(RxLocalizationManager.GetStringByName("bountyList_invalidMission", null));
			}
			// Text and visibility changes alter the measured height, so bounds are invalidated.
			this.InvalidateBounds(false);
			return;
		}
		
		protected virtual void  UpdateTokenSlotPosition(RxTextLabel element)
		{
		}
		
		private void  UpdateLabelCostValue(RxTextLabel label, RxItemRecord record)
		{
			if (record != null)
			{
				// The quantity is cast to int before formatting; a null record clears the text
				// instead.
				label.SetLabelToFormattedInt((int)record.GetQuantity(), false, -1);
			}
			else
			{
				label.text = null;
			}
			return;
		}
		
		private void  OnMissionDataLoaded(string nameSpace, string name)
		{
			// Replies for a mission other than the current first entry are dropped, since SetData
			// may have received new data while the request was pending.
			if (this.m_scheduleData != null && this.m_scheduleData[0].missionId == name)
			{
				this.m_missionRowLoaded = true;
				this.ToggleBusyIndicator(false);
				this.UpdateDisplayInfo();
			}
			return;
		}
		
		protected override void  OnAddedToStage()
		{
			// The row is in the UI update queue only while on stage; OnRemovedFromStage takes it
			// out again.
			RxUI.AddElementToUpdateQueue(this);
			return;
		}
		
		protected override void  OnRemovedFromStage()
		{
			RxUI.RemoveElementFromUpdateQueue(this);
			return;
		}
		
		public override void ToggleBusyIndicator(bool value)
		{
			base.ToggleBusyIndicator(value);
			if (this.m_labelField != null)
			{
				// While busy, the label, description and time fields are hidden. Clearing the
				// indicator shows them again, and Update then decides the time field's final
				// visibility.
				this.m_labelField.visible = !value;
			}
			if (this.m_descriptionField != null)
			{
				this.m_descriptionField.visible = !value;
			}
			if (this.m_timeRemainingField != null)
			{
				this.m_timeRemainingField.visible = !value;
			}
			return;
		}
		
		public override bool UpdateBounds()
		{
			int padding = 0;
			// Height is rebuilt from zero on each call by stacking visible fields top to bottom,
			// each starting at the running height.
			this.m_measuredHeight = 0;
			if (this.m_labelField != null)
			{
				this.m_measuredHeight = this.m_labelField.bottom - 2;
			}
			if (this.m_descriptionField != null)
			{
				this.m_descriptionField.y = padding;
				// The description is placed at the top, and its bottom replaces the label-based
				// height rather than adding to it.
				this.m_measuredHeight = this.m_descriptionField.bottom;
			}
			if (this.m_partOrderList != null && this.m_partOrderList.visible)
			{
				// Three-pixel gap above the part list.
				this.m_partOrderList.y = this.m_measuredHeight + 3;
				this.m_measuredHeight = this.m_partOrderList.bottom;
			}
			if (this.m_groupLabelField != null && this.m_groupLabelField.visible)
			{
				this.m_groupLabelField.y = _root.Math.max(padding, this.m_measuredHeight);
				this.m_measuredHeight = this.m_groupLabelField.bottom;
			}
			if (this.m_comingSoonField != null && this.m_comingSoonField.visible)
			{
				this.m_comingSoonField.y = this.m_measuredHeight;
				if (this.m_comingSoonField.bottom > this.m_measuredHeight)
				{
					this.m_measuredHeight = this.m_comingSoonField.bottom;
				}
			}
			if (this.m_bonusTimeRemaining != null && this.m_bonusTimeRemaining.visible)
			{
				this.m_bonusTimeRemaining.y = this.m_measuredHeight;
				if (this.m_bonusTimeRemaining.bottom > this.m_measuredHeight)
				{
					this.m_measuredHeight = this.m_bonusTimeRemaining.bottom;
				}
			}
			if (this.m_timeRemainingField != null && this.m_timeRemainingField.visible)
			{
				this.m_timeRemainingField.y = this.m_measuredHeight;
				if (this.m_timeRemainingField.bottom > this.m_measuredHeight)
				{
					this.m_measuredHeight = this.m_timeRemainingField.bottom;
				}
			}
			this.UpdateCostFieldPositions();
			if (this.m_currencyGroup != null)
			{
				// The currency group is right-aligned 5 pixels in from the edge and bottom-aligned
				// with the stacked content.
				this.m_currencyGroup.x = this.width - this.m_currencyGroup.width - 5;
				this.m_currencyGroup.y = this.m_measuredHeight - this.m_currencyGroup.height;
			}
			if (this.m_timeRemainingFieldExpiring != null && this.m_timeRemainingFieldExpiring.visible)
			{
				// When both countdown fields are visible, the expiring one shares the normal
				// field's position; otherwise it is stacked like the others. Either way the
				// currency group moves to its row.
				if (this.m_timeRemainingField != null && this.m_timeRemainingField.visible)
				{
					this.m_timeRemainingFieldExpiring.y = this.m_timeRemainingField.y;
				}
				else
				{
					this.m_timeRemainingFieldExpiring.y = this.m_measuredHeight;
					if (this.m_timeRemainingFieldExpiring.bottom > this.m_measuredHeight)
					{
						this.m_measuredHeight = this.m_timeRemainingFieldExpiring.bottom;
					}
				}
				if (this.m_currencyGroup != null)
				{
					this.m_currencyGroup.y = this.m_timeRemainingFieldExpiring.y;
				}
			}
			// Example: content ending at 22 is raised to 30 and then padded to 40, while content
			// ending at 45 becomes 55.
			if (this.m_measuredHeight < MIN_HEIGHT)
			{
				this.m_measuredHeight = MIN_HEIGHT;
			}
			this.m_measuredHeight = this.m_measuredHeight + 10;
			if (this.m_background != null)
			{
				this.m_background.height = this.height;
			}
			if (this.m_toggledBackground != null)
			{
				this.m_toggledBackground.height = this.height;
			}
			if (this.m_highlight != null)
			{
				// Highlights are inset by their y offset at top and bottom and never shrink below
				// 1.
				this.m_highlight.height = RxMath.MaxNumber(this.height - this.m_highlight.y * 2, 1);
			}
			if (this.m_selectedHighlight != null)
			{
				this.m_selectedHighlight.height = RxMath.MaxNumber(this.height - this.m_selectedHighlight.y * 2, 1);
			}
			return base.UpdateBounds();
		}
		
		protected virtual void  UpdateCostFieldPositions()
		{
		}
		
		public override void Update(double deltaTime)
		{
			if (this.m_scheduleData == null || !this.m_missionRowLoaded || this.m_scheduleData.length == 0)
			{
				return;
			}
			RxMission_MissionScheduleData currentSchedule = this.m_scheduleData.at(0);
			double timeNow = RxDate.Now(true);
			// A start date equal to the current time counts as available.
			bool isAvailable = currentSchedule.startDate <= timeNow;
			bool conditional = RxMissionManager.instance.IsConditionalBountyType(currentSchedule.missionId);
			bool hasEventId = currentSchedule.eventId != null && currentSchedule.eventId != string.Empty;
			bool isBonusEventActive = RxMissionManager.IsMissionRewardEventActive(currentSchedule.missionId, currentSchedule.scheduleId);
			double bonusEventEndTime = RxMissionManager.GetMissionRewardEventEndDate(currentSchedule.missionId, currentSchedule.scheduleId);
			// Timing is shown for available rows that are either unconditional or tied to a
			// special event; every other row takes the else branch.
			if (isAvailable && (!conditional || hasEventId))
			{
				if (currentSchedule.hasEndDate == 1)
				{
					double endDate = currentSchedule.endDate;
					if (hasEventId)
					{
						// An event id makes the special event's end date override the schedule's
						// own end date.
						endDate = RxSpecialEventsManager.instance.GetEventData(currentSchedule.eventId).endDate;
					}
					bool timeExpiring = endDate - timeNow < RxLaunchParameters.GetInt("bountyExpirationThresholdInMS");
					double deltaEndTime = endDate - timeNow;
					bool timeTooLong = false;
					// End dates beyond this delta hide the normal countdown, though its text is
					// still set.
					if (deltaEndTime > 19000000000)
					{
						timeTooLong = true;
					}
					string timeRemainingText;
					// Less than 1000 remaining shows the expired string instead of a countdown;
					// for example, endDate minus now of 500 gives "bountyList_timeExpired".
					if (deltaEndTime < 1000)
					{
						timeRemainingText = RxLocalizationManager.GetStringByName("bountyList_timeExpired", null);
					}
					else
					{
						timeRemainingText = RxLocalizationManager.GetStringByName("bountyList_timeRemaining", new _root.Array(RxLocalizedDate.GetDateString(endDate, timeNow, 103, false)
						));
					}
					if (this.m_timeRemainingField != null)
					{
						// The two countdown fields split at the launch-parameter threshold. Below
						// it only the expiring field shows; otherwise the normal field shows
						// unless the end is too far away.
						this.m_timeRemainingField.visible = !timeExpiring && !timeTooLong;
						this.m_timeRemainingField.text = timeRemainingText;
					}
					if (this.m_timeRemainingFieldExpiring != null)
					{
						this.m_timeRemainingFieldExpiring.visible = timeExpiring;
						this.m_timeRemainingFieldExpiring.text = timeRemainingText;
					}
				}
				else
				{
					if (this.m_timeRemainingField != null)
					{
						this.m_timeRemainingField.visible = false;
					}
					if (this.m_timeRemainingFieldExpiring != null)
					{
						this.m_timeRemainingFieldExpiring.visible = false;
					}
				}
				if (this.m_descriptionField != null)
				{
					this.m_descriptionField.visible = true;
					this.SetDescriptionLocaleId(RxStringUtils.GetStringIdForDifficultyLabel(RxProgressionManager.GetDifficultyForMission(currentSchedule.missionId), false), null);
				}
				if (this.m_comingSoonField != null)
				{
					this.m_comingSoonField.visible = false;
				}
				if (this.m_bonusTimeRemaining != null)
				{
					this.m_bonusTimeRemaining.visible = isBonusEventActive;
					this.m_bonusTimeRemaining.text = RxLocalizationManager.GetStringByName("dialog_dungeon_event_time_remaining", new _root.Array(RxLocalizedDate.GetDateString(bonusEventEndTime, timeNow, 103, false)
					));
				}
			}
			else
			{
				if (this.m_timeRemainingField != null)
				{
					this.m_timeRemainingField.visible = false;
				}
				if (this.m_timeRemainingFieldExpiring != null)
				{
					this.m_timeRemainingFieldExpiring.visible = false;
				}
				if (this.m_descriptionField != null)
				{
					this.m_descriptionField.visible = false;
				}
				if (this.m_comingSoonField != null)
				{
					// Conditional rows and rows without a start date hide the coming-soon text;
					// other rows show when they become available.
					if (conditional || currentSchedule.hasStartDate == 0)
					{
						this.m_comingSoonField.visible = false;
					}
					else
					{
						this.m_comingSoonField.visible = true;
						this.m_comingSoonField.SetLocaleId("bounty_available_in", new _root.Array(RxLocalizedDate.GetDateString(currentSchedule.startDate, timeNow, 103, false)
						), false);
					}
				}
				if (this.m_bonusTimeRemaining != null)
				{
					this.m_bonusTimeRemaining.visible = isBonusEventActive;
				}
			}
			// A change in availability redraws the row, since UpdateDisplayInfo hides every cost
			// visual while m_isAvailable is false.
			if (this.m_isAvailable != isAvailable)
			{
				this.m_isAvailable = isAvailable;
				this.UpdateDisplayInfo();
			}
			return;
		}
		
		/// <summary>
		/// Base rows always count as unlocked; RxEventListCollapsibleView checks this to enable its
		/// header, and subclasses may override it.
		/// </summary>
		public virtual bool IsUnlocked()
		{
			return true;
		}
	}
}
