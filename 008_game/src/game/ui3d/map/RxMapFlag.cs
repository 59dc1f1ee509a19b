/*
 * Draws one map node flag whose skin depends on a level group's progress and on any gold bonus
 * event for it. SetGroupIdentifier reads the levels CSV and the progression state to pick a
 * difficulty and a CSV row. ReloadSymbol then rebuilds the flag from the 3d_map file when the
 * chosen symbol differs from the current one. When children are created and a gold bonus event is
 * found, the flag shows the bonus and time labels and joins the UI update queue, where Update
 * refreshes the countdown. Disabled flags are darkened, more so when not revealed.
 */
using System;
using game.managers;
using game.asset;
using engine.core;
using engine.localization;
using game.ui.core;
using game.messages.specialevents;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.events;
using game.specialevents;
using game.ui.data;
using engine.tween;
using engine.tween.easing;
using flash.geom;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;

namespace game.ui3d.map
{
	public class RxMapFlag : RxButton
	{
		private const int DEFAULT_XFL_SYMBOL_INDEX = 3;
		private const string NORMAL_GOLD_BONUS_XFL_SYMBOL = "(game.ui3d.map.RxMapFlag)mapFlagGold";
		private const string LARGE_GOLD_BONUS_XFL_SYMBOL = "(game.ui3d.map.RxMapFlag)mapFlagGoldLarge";
		/// <summary>
		/// Multiplies red, green and blue by 0.52 and leaves alpha and offsets unchanged; the
		/// darker transform uses 0.27.
		/// </summary>
		private static readonly ColorTransform DARK_COLOR_TRANSFORM = new ColorTransform((double)(0.52), (double)(0.52), (double)(0.52), (double)(1D), (double)(0), (double)(0), (double)(0), (double)(0));
		private static readonly ColorTransform DARKER_COLOR_TRANSFORM = new ColorTransform((double)(0.27), (double)(0.27), (double)(0.27), (double)(1D), (double)(0), (double)(0), (double)(0), (double)(0));
		/// <summary>
		/// Both arrays are indexed by m_difficulty from 0 to 3; index 3 is used when no difficulty
		/// row is completed.
		/// </summary>
		private static readonly Array NORMAL_XFL_SYMBOL_NAMES = Array_fn.Array((object)("(game.ui3d.map.RxMapFlag)mapFlagNormal"), (object)("(game.ui3d.map.RxMapFlag)mapFlagHeroic"), (object)("(game.ui3d.map.RxMapFlag)mapFlagChampion"), (object)("(game.ui3d.map.RxMapFlag)mapFlag"));
		private static readonly Array LARGE_XFL_SYMBOL_NAMES = Array_fn.Array((object)("(game.ui3d.map.RxMapFlag)mapFlagNormalLarge"), (object)("(game.ui3d.map.RxMapFlag)mapFlagHeroicLarge"), (object)("(game.ui3d.map.RxMapFlag)mapFlagChampionLarge"), (object)("(game.ui3d.map.RxMapFlag)mapFlagLarge"));
		
		private string m_groupIdentifier;
		private bool m_isEpicBoss;
		private bool m_revealed;
		/// <summary>
		/// -1 means no row has been chosen; while it holds, ReloadSymbol does nothing and
		/// GetEventData returns null.
		/// </summary>
		private int m_csvRow = -1;
		private int m_difficulty = -1;
		
		protected RxBitmap m_flag;
		protected RxTextLabel m_goldBonusLabel;
		protected RxTextLabel m_timeLabel;
		protected RxTextLabel m_minutesCountdown;
		
		public RxMapFlag(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0U) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			SetApplyDisabledFilters(true);
		}
		
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart((string)("flag"), true, (Action<RxBitmap>)((element) => {
				m_flag = element;
			}));
			DefineSkinPart((string)("goldBonusLabel"), true, (Action<RxTextLabel>)((element) => {
				m_goldBonusLabel = element;
				m_goldBonusLabel.visible = false;
			}));
			DefineSkinPart((string)("timeLabel"), true, (Action<RxTextLabel>)((element) => {
				m_timeLabel = element;
				m_timeLabel.SetLocaleId("level_special_event_time_left", null, false);
				m_timeLabel.visible = false;
			}));
			DefineSkinPart((string)("minutesCountdown"), true, (Action<RxTextLabel>)((element) => {
				m_minutesCountdown = element;
				m_minutesCountdown.visible = false;
			}));
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Runs the identifier logic again now that children exist, so the icon that
				// SetGroupIdentifier skips before creation is applied.
				SetGroupIdentifier(m_groupIdentifier);
				RxSpecialEvent_EventScheduleData evenData = GetEventData();
				if (evenData != null)
				{
					double eventGoldBonusNumber = RxSpecialEventsManager.instance.GetEventTagValueNumber(evenData.eventId);
					if (m_goldBonusLabel != null)
					{
						// The label shows the tag value plus one, e.g. a tag value of 0.5 is shown
						// as 1.5.
						double goldDifficultyBonus = eventGoldBonusNumber + 1;
						m_goldBonusLabel.SetLocaleId("label_goldBonusOnDifficulty", Array_fn.Array((object)(goldDifficultyBonus)), false);
						m_goldBonusLabel.visible = true;
					}
					if (m_timeLabel != null)
					{
						m_timeLabel.visible = true;
					}
					if (m_minutesCountdown != null)
					{
						m_minutesCountdown.visible = true;
						m_minutesCountdown.text = null;
					}
					// Only flags with a gold bonus event join the update queue, so Update runs
					// only for them.
					RxUI.AddElementToUpdateQueue(this);
				}
				else
				{
					RxUI.RemoveElementFromUpdateQueue(this);
				}
			}
		}
		
		public virtual void SetGroupIdentifier(string value)
		{
			m_groupIdentifier = value;
			// A null or empty identifier is stored but changes nothing else.
			if (PSConverter.ToBoolean(m_groupIdentifier))
			{
				int csvRow = RxProgressionManager.GetCSVRowForGroupIdentifier(m_groupIdentifier, 0);
				m_isEpicBoss = !(RxGlobalAssets.s_levelsCSV.GetColInt("epicBoss", csvRow, 0) == 0);
				if (m_childrenCreated && PSConverter.ToBoolean(m_groupIdentifier))
				{
					SetIconUrl(RxGlobalAssets.s_levelsCSV.GetMappedString("icon", m_groupIdentifier), false);
				}
				m_difficulty = 3;
				Vector<int> csvRows = RxProgressionManager.GetAllCSVRowsForGroupIdentifier(m_groupIdentifier);
				if (csvRows != null)
				{
					// Scans difficulties from 2 down to 0 and keeps the highest completed one,
					// e.g. with rows 0 and 1 completed it stops at 1. With none completed the
					// difficulty stays 3, so csvRows needs at least four entries.
					for (int i = 2; i >= 0; --i)
					{
						if (RxProgressionManager.instance.IsMapCSVRowCompleted(csvRows[i]))
						{
							m_difficulty = i;
							break;
						}
					}
				}
				// The row for the chosen difficulty drives both the symbol choice and the gold
				// bonus lookup.
				m_csvRow = csvRows != null ? csvRows[m_difficulty] : -1;
				ReloadSymbol();
			}
		}
		
		public virtual string GetGroupIdentifier()
		{
			return m_groupIdentifier;
		}
		
		public virtual void SetRevealed(bool value)
		{
			m_revealed = value;
		}
		
		public virtual void ToggleSelectedAnimation(bool value)
		{
			// Stopping running tweens first keeps a second call from stacking pulses; with value
			// false the flag only stops.
			Tween.killTweensOf(this, true);
			if (value)
			{
				// Scales to 1.3 over one second and back, with yoyo on and repeat set to -1.
				Tween.to(this, 1D, Object_fn.Object(new string[]{"scaleX", "scaleY", "yoyo", "repeat", "ease"}, new object[]{1.3, 1.3, true, -1, new Func<double, double, double, double, double>(Sine.easeInOut)}));
			}
		}
		
		public virtual bool ReloadSymbol()
		{
			if (m_groupIdentifier == null || m_csvRow == -1)
			{
				return false;
			}
			string symbolName;
			RxSpecialEvent_EventScheduleData evenData = GetEventData();
			if (evenData != null)
			{
				if (!m_isEpicBoss)
				{
					symbolName = NORMAL_GOLD_BONUS_XFL_SYMBOL;
				}
				else
				{
					symbolName = LARGE_GOLD_BONUS_XFL_SYMBOL;
				}
			}
			else
			{
				if (!m_isEpicBoss)
				{
					symbolName = PSConverter.ImplicitToString((object)(NORMAL_XFL_SYMBOL_NAMES[m_difficulty]));
				}
				else
				{
					symbolName = PSConverter.ImplicitToString((object)(LARGE_XFL_SYMBOL_NAMES[m_difficulty]));
				}
			}
			// Comparing with the current symbol name keeps an unchanged flag from being rebuilt.
			if (xflSymbolName != symbolName)
			{
				CreateFromXFL((string)("3d_map"), (string)(symbolName), false, (uint)(0U), true);
			}
			return false;
		}
		
		public override void Update(double deltaTime)
		{
			if (m_minutesCountdown != null)
			{
				RxSpecialEvent_EventScheduleData evenData = GetEventData();
				// Without an event or an end date, the countdown and bonus label are hidden, but
				// the flag stays in the update queue.
				if ((evenData != null) && (evenData.endDate > 0))
				{
					double currentDate = RxDate.Now(true);
					m_minutesCountdown.text = RxLocalizedDate.GetDateString(evenData.endDate, currentDate, 102, false);
				}
				else
				{
					m_minutesCountdown.visible = false;
					m_goldBonusLabel.visible = false;
				}
			}
		}
		
		protected override void UpdateDisabledFilters()
		{
			if (m_applyDisabledFilter)
			{
				if (IsEnabled())
				{
					SetColorTransform(null);
				}
				else
				{
					// Disabled flags that are not revealed use the 0.27 multiplier and revealed
					// ones use 0.52; enabled flags have the transform cleared.
					SetColorTransform((ColorTransform)(!m_revealed ? DARKER_COLOR_TRANSFORM : DARK_COLOR_TRANSFORM));
				}
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		private RxSpecialEvent_EventScheduleData GetEventData()
		{
			// Row 0 is handled like no row, so it never gets event data.
			if (m_groupIdentifier == null || m_csvRow <= 0)
			{
				return null;
			}
			string csvIdentifier = RxGlobalAssets.s_levelsCSV.GetColString("identifier", m_csvRow);
			// Events are matched by tag, e.g. a row whose identifier column holds x is looked up
			// as goldBonus_x.
			return RxSpecialEventsManager.instance.GetEventDataForTag("goldBonus_" + csvIdentifier);
		}
	}
}
