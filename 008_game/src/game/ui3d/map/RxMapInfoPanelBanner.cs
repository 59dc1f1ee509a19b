/*
 * Renders one difficulty button for a map group. It shows the difficulty label, a play or locked
 * caption, a description, a lock icon and overlay, a hint explaining why the map is locked, and
 * gold-bonus event info with a countdown. SetMapId stores group and difficulty and calls
 * UpdateView, or defers until the skin's children exist. GetCSVRow looks the row up again from
 * those two values on every call. UpdateView adds the banner to the UI update queue, so Update
 * refreshes the countdown each tick until OnRemovedFromStage removes it. Disabled banners get a
 * sepia tint through UpdateDisabledFilters.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using _root;
using Object=PlayScript.Expando.ObjectExpando;
using Array=_root.Array;
using XML=System.Xml.Linq.XElement;
using XMLList=PlayScript.RuntimeTypes.XMLList;
using engine.asset;
using engine.core;
using engine.math;
using game.ui3d.controls;
using game.ui.utils;
using game.ui3d.core;
using engine.localization;
using game.asset;
using game.ui.core;
using game.managers;
using game.specialevents;
using game.ui3d.graphics.utils;
using game.actor;
using game.messages.specialevents;
using game.inventory;

namespace game.ui3d.map
{
	public class RxMapInfoPanelBanner : RxButton
	{
		private RxBitmap m_lockIcon;

		private RxTextLabel m_goldBonusLabel;

		private RxTextLabel m_timeLabel;

		private RxTextLabel m_buttonLabel;

		private RxTextLabel m_minutesCountdown;

		private RxTextLabel m_descriptionField;

		private RxTextLabel m_mapLockedLabel;

		private RxTextLabel m_lockedInfoLabel;

		private RxUI3DElement m_lockedOverlay;

		private RxUI3DElement m_content;

		private string m_groupIdentifier;

		private int m_difficulty;

		private int m_csvRow;

		public RxMapInfoPanelBanner(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			// Turns off the base button's automatic label layout.
			this.SetAutoLayoutLabel(false, false);
		}

		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			this.DefineSkinPart("content", true, delegate(RxUI3DElement element)
			{
				this.m_content = element;
			});
			this.DefineSkinPart("lockIcon", true, delegate(RxBitmap element)
			{
				this.m_lockIcon = element;
			});
			this.DefineSkinPart("lockedOverlay", true, delegate(RxUI3DElement element)
			{
				this.m_lockedOverlay = element;
				// Lock overlay, gold bonus, time label and countdown all start hidden; only
				// UpdateView shows them.
				this.m_lockedOverlay.visible = false;
			});
			this.DefineSkinPart("lockedInfoLabel", true, delegate(RxTextLabel element)
			{
				this.m_lockedInfoLabel = element;
				// Locked hint and description both render HTML text.
				this.m_lockedInfoLabel.useHTMLText = true;
			});
			this.DefineSkinPart("mapLockedLabel", true, delegate(RxTextLabel element)
			{
				this.m_mapLockedLabel = element;
				this.m_mapLockedLabel.SetLocaleId("tooltip_map_locked", (Array)null, false);
			});
			this.DefineSkinPart("goldBonusLabel", true, delegate(RxTextLabel element)
			{
				this.m_goldBonusLabel = element;
				this.m_goldBonusLabel.visible = false;
			});
			this.DefineSkinPart("buttonLabel", true, delegate(RxTextLabel element)
			{
				this.m_buttonLabel = element;
			});
			this.DefineSkinPart("descriptionField", true, delegate(RxTextLabel element)
			{
				this.m_descriptionField = element;
				this.m_descriptionField.useHTMLText = true;
			});
			this.DefineSkinPart("timeLabel", true, delegate(RxTextLabel element)
			{
				this.m_timeLabel = element;
				this.m_timeLabel.visible = false;
			});
			this.DefineSkinPart("minutesCountdown", true, delegate(RxTextLabel element)
			{
				this.m_minutesCountdown = element;
				this.m_minutesCountdown.visible = false;
			});
		}

		public virtual void SetMapId(string groupIdentifier, int difficulty, bool animate = true)
		{
			// Captures the arguments so the deferred branch can replay this exact call.
			Array args = Support.CreateArgumentsArray(new Action<string, int, bool>(this.SetMapId), groupIdentifier, difficulty, animate);
			this.m_groupIdentifier = groupIdentifier;
			this.m_difficulty = difficulty;
			if (this.m_childrenCreated)
			{
				this.UpdateView();
			}
			else
			{
				this.AddInternalInitCallback(new Action<string, int, bool>(this.SetMapId), args);
			}
		}

		public virtual int GetCSVRow()
		{
			// UpdateView treats -1 as a map missing from the levels CSV.
			return RxProgressionManager.GetCSVRowForMapWithGroupIdentifier(this.m_groupIdentifier, this.m_difficulty);
		}

		/// <summary>
		/// Runs each tick while queued, and only with a valid row and a countdown field. It
		/// rewrites the countdown while the group's gold-bonus event exists with a positive end
		/// date, and otherwise hides the bonus info.
		/// </summary>
		public override void Update(double deltaTime)
		{
			int csvRow = this.GetCSVRow();
			if (csvRow >= 0 && this.m_minutesCountdown != (object)null)
			{
				string colString = RxGlobalAssets.s_levelsCSV.GetColString("identifier", csvRow);
				// The event is looked up by tag goldBonus_ plus the row's identifier column, e.g.
				// goldBonus_ followed by that map's identifier.
				RxSpecialEvent_EventScheduleData eventDataForTag = RxSpecialEventsManager.instance.GetEventDataForTag("goldBonus_" + colString);
				if (eventDataForTag != (object)null && eventDataForTag.endDate > (double)0)
				{
					double b = RxDate.Now(true);
					// The countdown text comes from the event's end date and the current time,
					// using format 102.
					this.m_minutesCountdown.text = RxLocalizedDate.GetDateString(eventDataForTag.endDate, b, 102, false);
				}
				else
				{
					// Update only ever hides these two labels; they become visible again only
					// through UpdateView.
					this.m_minutesCountdown.visible = false;
					if (this.m_goldBonusLabel != (object)null)
					{
						this.m_goldBonusLabel.visible = false;
					}
				}
			}
		}

		public virtual void UpdateView()
		{
			// Queued before anything else, so Update runs even when the row is missing.
			RxUI.AddElementToUpdateQueue(this);
			bool unlocked = false;
			int csvRow = this.GetCSVRow();
			// A missing row disables the button, clears the description and logs the group and
			// difficulty. Since unlocked stays false, the lock icon, overlay, locked caption and
			// hint below are all shown.
			if (csvRow == -1)
			{
				this.SetEnabled(false, true);
				if (this.m_descriptionField != (object)null)
				{
					this.m_descriptionField.SetLocaleId((string)null, (Array)null, false);
				}
				RxLog.Error("Map doesn't exist in levels.csv", Object_fn.Object(new string[]
				{
					"group",
					"difficulty"
				}, new object[]
				{
					this.m_groupIdentifier,
					this.m_difficulty
				}));
			}
			else
			{
				unlocked = RxProgressionManager.instance.IsMapCSVRowUnlocked(csvRow, true);
				// The button's own label is the short difficulty label for this banner's
				// difficulty.
				this.SetLocaleId(RxStringUtils.GetStringIdForDifficultyLabel(this.m_difficulty, false), null);
				this.SetEnabled(unlocked, true);
				string colString = RxGlobalAssets.s_levelsCSV.GetColString("identifier", csvRow);
				RxSpecialEvent_EventScheduleData eventDataForTag = RxSpecialEventsManager.instance.GetEventDataForTag("goldBonus_" + colString);
				if (eventDataForTag != (object)null)
				{
					double eventTagValueNumber = RxSpecialEventsManager.instance.GetEventTagValueNumber(eventDataForTag.eventId);
					if (this.m_goldBonusLabel != (object)null)
					{
						// The bonus is shown as the tag value plus one, e.g. a tag value of 1 is
						// displayed as 2.
						double a = eventTagValueNumber + 1;
						this.m_goldBonusLabel.SetLocaleId("label_goldBonusOnDifficulty", Array_fn.Array(a), false);
						this.m_goldBonusLabel.visible = true;
					}
					if (this.m_timeLabel != (object)null)
					{
						this.m_timeLabel.SetLocaleId("level_special_event_time_left", (Array)null, false);
						this.m_timeLabel.visible = true;
					}
					if (this.m_minutesCountdown != (object)null)
					{
						this.m_minutesCountdown.visible = true;
						// Without a positive end date the countdown is made visible but left
						// without new text; the next Update then hides it along with the gold
						// label.
						if (eventDataForTag.endDate > (double)0)
						{
							double b2 = RxDate.Now(true);
							this.m_minutesCountdown.text = RxLocalizedDate.GetDateString(eventDataForTag.endDate, b2, 102, false);
						}
					}
				}
			}
			if (this.m_buttonLabel != (object)null)
			{
				if (unlocked)
				{
					// The play caption embeds the difficulty label lookup with its second argument
					// true as its parameter.
					this.m_buttonLabel.SetLocaleId("button_label_play_difficulty", Array_fn.Array(RxStringUtils.GetStringIdForDifficultyLabel(this.m_difficulty, true)), false);
				}
				else
				{
					this.m_buttonLabel.SetLocaleId("label_locked", (Array)null, false);
				}
			}
			if (this.m_descriptionField != (object)null)
			{
				// Difficulties 0 to 2 get a description; any other value gets null.
				this.m_descriptionField.SetLocaleId(this.GetDescriptionIdForDifficulty(), (Array)null, false);
			}
			if (this.m_lockIcon != (object)null)
			{
				this.m_lockIcon.visible = !unlocked;
			}
			if (this.m_lockedOverlay != (object)null)
			{
				this.m_lockedOverlay.visible = !unlocked;
			}
			// The hint is recomputed only while locked; when unlocked its text is left unchanged.
			if (this.m_lockedInfoLabel != (object)null && !unlocked)
			{
				dynamic lockedDescriptionInfo = this.GetLockedDescriptionInfo();
				this.m_lockedInfoLabel.SetLocaleId(lockedDescriptionInfo.localeId, lockedDescriptionInfo.@params, false);
			}
		}

		/// <summary>
		/// Maps 0, 1 and 2 to the normal, heroic and champion descriptions; any other difficulty
		/// returns null.
		/// </summary>
		private string GetDescriptionIdForDifficulty()
		{
			switch (this.m_difficulty)
			{
			case 0:
				return "label_difficulty_description_normal";
			case 1:
				return "label_difficulty_description_heroic";
			case 2:
				return "label_difficulty_description_champion";
			default:
				return (string)null;
			}
		}

		/// <summary>
		/// Builds an expando with localeId and params from the first rule that applies. If the
		/// difficulty tier itself is locked, it names the tier one below and this tier. If there is
		/// no local hero or the level requirement is unmet, it gives the required level. Otherwise
		/// it names the map that unlocks this row and that map's difficulty. For heroic (1) with
		/// its tier locked, the params are the normal label and the heroic label.
		/// </summary>
		private dynamic GetLockedDescriptionInfo()
		{
			dynamic @object = Object_fn.Object();
			string stringIdForDifficultyLabel = RxStringUtils.GetStringIdForDifficultyLabel(this.m_difficulty, false);
			string stringIdForDifficultyLabel2 = RxStringUtils.GetStringIdForDifficultyLabel(this.m_difficulty - 1, false);
			if (!RxProgressionManager.instance.IsDifficultyUnlocked(this.m_difficulty))
			{
				@object.localeId = "tooltip_map_locked_unlock_difficulty";
				@object.@params = Array_fn.Array(stringIdForDifficultyLabel2, stringIdForDifficultyLabel);
			}
			else
			{
				RxHeroLocal rxHeroLocal = RxHeroLocal.FindPlayer();
				if (rxHeroLocal == (object)null || !RxProgressionManager.IsDifficultyLevelReqMet(this.m_difficulty))
				{
					int difficultyLevelReq = RxProgressionManager.GetDifficultyLevelReq(this.m_difficulty);
					@object.localeId = "tooltip_map_locked_level_req";
					@object.@params = Array_fn.Array(difficultyLevelReq, stringIdForDifficultyLabel);
				}
				else
				{
					int csvRowOfMapThatUnlocksMap = RxProgressionManager.GetCSVRowOfMapThatUnlocksMap(this.GetCSVRow());
					string mapDisplayNameStringId = RxUI.GetMapDisplayNameStringId(RxProgressionManager.GetMapIdentifierWithCSVRow(csvRowOfMapThatUnlocksMap));
					// Reuses the variable for the unlocking map's difficulty, not this banner's.
					stringIdForDifficultyLabel = RxStringUtils.GetStringIdForDifficultyLabel(RxProgressionManager.GetDifficultyForCSVRow(csvRowOfMapThatUnlocksMap), false);
					@object.localeId = "tooltip_map_locked_previous_map";
					@object.@params = Array_fn.Array(mapDisplayNameStringId, stringIdForDifficultyLabel);
				}
			}
			return @object;
		}

		/// <summary>
		/// Only the content part is tinted, and nothing happens when the skin has no content part.
		/// </summary>
		protected override void UpdateDisabledFilters()
		{
			if (this.m_content != (object)null)
			{
				if (this.IsEnabled())
				{
					this.m_content.RemoveColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
				}
				else
				{
					this.m_content.AddColorMatrix(RxColorMatrixConstants.SEPIA_FILTER);
				}
			}
		}

		protected override void OnRemovedFromStage()
		{
			// Takes the banner off the update queue so Update stops running once it leaves the
			// stage.
			RxUI.RemoveElementFromUpdateQueue(this);
		}
	}
}
