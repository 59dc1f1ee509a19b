/*
 * Shows one leaderboard event: title, image, description, an end-time countdown, a happy-hour
 * bonus countdown, bonus percentages and the player's solo rank. RegisterSkinParts binds named
 * skin elements to fields and wires the buttons. SetData waits until those children exist, then
 * reads the event's leaderboard data. From it SetData labels and enables the play button, finds
 * the happy-hour event for the leaderboard type and computes a stat bonus. SetData leaves
 * m_bonusEventData, m_statBonus and m_endTime behind. Update reads them on every queued frame
 * while the element is on stage, refreshing countdowns, the total bonus and the rank icons.
 */
using engine.core;
using System;
using _root;
using PlayScript;


using Array = _root.Array;

namespace game.ui3d.leaderboards
{
    using game.localization;
    using engine.localization;
    using ui;
    using game.actor;
    using game.asset;
    using game.messages.specialevents;
    using game.specialevents;
    using game.mission;
    using game.arena;
    using game.managers;
    using game.ui.core;
    using game.ui3d.core;
    using game.ui3d.controls;
    using game.messages.abilities;



    public class RxLeaderboardEventBonus:RxXFLElement
    {
        /// <summary>
        /// Sizes the two parallel label vectors: slot 0 holds the happy-hour bonus, slot 1 is kept
        /// hidden, and slot 2 holds the stat bonus.
        /// </summary>
        private const int BONUS_TEXT_NUM = 3;

        /// <summary>
        /// Stat type ids handed to the guild skill manager in SetData, chosen by leaderboard type
        /// "event", "arena" or "tournament".
        /// </summary>
        private const int EVENT_SCORE_BONUS_STAT_TYPE = 416;
        private const int ARENA_SCORE_BONUS_STAT_TYPE = 417;
        private const int TOURNAMENT_SCORE_BONUS_STAT_TYPE = 418;

        private Vector<RxTextLabel> m_bonusText = new Vector<RxTextLabel>(BONUS_TEXT_NUM);
        private Vector<RxTextLabel> m_bonusAmountText = new Vector<RxTextLabel>(BONUS_TEXT_NUM);

        private RxTextLabel m_title = null;
        private RxBitmap m_icon = null;
        private RxTextLabel m_descriptionLabel = null;
        private RxTextLabel m_endTimeLabel = null;
        private RxTextLabel m_happyHourTimeLabel = null;
        private RxTextLabel m_totalBonusAmount = null;
        private RxButton m_playButton = null;

        private RxBitmap m_guildRankIcon = null;
        private RxBitmap m_soloRankIcon = null;
        private RxTextLabel m_soloRankNumber = null;

        /// <summary>
        /// Each button has a delegate and an argument array, stored by its public setter and
        /// applied when the button is clicked.
        /// </summary>
        private Delegate m_playButtonCallback = null;
        private Array m_playButtonCallbackParams = null;

        private Delegate m_leaderboardButtonCallback = null;
        private Array m_leaderboardButtonCallbackParams = null;

        private Delegate m_faqButtonCallback = null;
        private Array m_faqButtonCallbackParams = null;

        /// <summary>
        /// Happy-hour schedule for this leaderboard's type: SetData takes the current event for the
        /// tag, else the upcoming one, and leaves null when there is neither. Update reads it to
        /// drive slot 0 and the countdown.
        /// </summary>
        private RxSpecialEvent_EventScheduleData m_bonusEventData = null;

        /// <summary>
        /// Percent units: the hero stat times 100, plus the guild skill effect times 100, truncated
        /// to two decimals. Update starts the total bonus from this value.
        /// </summary>
        private double m_statBonus = 0;
        private string m_rewardId = null;
        private string m_platformLeaderboardId;
        private string m_guildLeaderboardId;

        /// <summary>
        /// Stays NaN until SetData runs with leaderboard data; the end label is hidden until then,
        /// so Update never formats it.
        /// </summary>
        private double m_endTime = double.NaN;

        public double endTime
        {
            get { return m_endTime; }
        }

        public RxLeaderboardEventBonus():base(null, null, false, 0)
        {
        }

        /// <summary>
        /// Fields assigned in these callbacks stay null until the skin creates the children, which
        /// is why SetData checks m_childrenCreated before using them.
        /// </summary>
        protected override void RegisterSkinParts()
        {
            DefineSkinPart("eventTitleLabel", true
                          , (RxTextLabel element) => 
            {
                m_title = element;
            });
            DefineSkinPart("eventImage", true
                          , (RxBitmap element) => 
            {
                m_icon = element;
            });
            DefineSkinPart("eventInfoLabel", true
                          , (RxTextLabel element) => 
            {
                element.SetLocaleId("label_event_info");
            });
            DefineSkinPart("eventDescriptionLabel", true
                          , (RxTextLabel element) => 
            {
                m_descriptionLabel = element;
            });
            DefineSkinPart("endTimeLabel", true
                          , (RxTextLabel element) => 
            {
                m_endTimeLabel = element;
                // Hidden until SetData sees a positive end date; Update only rewrites the text
                // while the label is visible.
                m_endTimeLabel.visible = false;
            });
            DefineSkinPart("happyHourTimeLabel", true
                          , (RxTextLabel element) => 
            {
                m_happyHourTimeLabel = element;
                // Hidden until SetData finds a bonus event that has not yet ended.
                m_happyHourTimeLabel.visible = false;
            });
            DefineSkinPart("bonusInfoLabel", true
                          , (RxTextLabel element) => 
            {
                element.SetLocaleId("label_bonus_info");
            });
            DefineSkinPart("bonusText1", true
                          , (RxTextLabel element) => 
            {
                m_bonusText[0] = element;
                m_bonusText[0].SetLocaleId("happy_hour_bonus_percent");
            });
            DefineSkinPart("bonusText2", true
                          , (RxTextLabel element) => 
            {
                // Nothing else in this class shows slot 1, so it stays hidden.
                m_bonusText[1] = element;
                m_bonusText[1].visible = false;
            });
            DefineSkinPart("bonusText3", true
                          , (RxTextLabel element) => 
            {
                m_bonusText[2] = element;
                // SetData toggles slot 2 on whether the leaderboard names a score-multiplier stat.
                m_bonusText[2].SetLocaleId("stat_bonus");
                m_bonusText[2].visible = false;
            });
            DefineSkinPart("bonusAmount1", true
                          , (RxTextLabel element) => 
            {
                m_bonusAmountText[0] = element;
            });
            DefineSkinPart("bonusAmount2", true
                          , (RxTextLabel element) => 
            {
                m_bonusAmountText[1] = element;
                m_bonusAmountText[1].visible = false;
            });
            DefineSkinPart("bonusAmount3", true
                          , (RxTextLabel element) => 
            {
                m_bonusAmountText[2] = element;
                m_bonusAmountText[2].visible = false;
            });
            DefineSkinPart("totalBonusLabel", true
                          , (RxTextLabel element) => 
            {
                element.SetLocaleId("label_total_bonus");
            });
            DefineSkinPart("totalBonusAmount", true
                          , (RxTextLabel element) => 
            {
                m_totalBonusAmount = element;
            });
            DefineSkinPart("faqButton", true
                          , (RxButton element) => 
            {
                element.SetCallback(OnFAQButtonClicked);
            });
            DefineSkinPart("rewardsButton", true
                          , (RxButton element) => 
            {
                element.SetCallback(OnRewardsButtonClicked);
            });
            DefineSkinPart("leaderboardButton", true
                          , (RxButton element) => 
            {
                element.SetCallback(OnLeaderboardButtonClicked);
            });
            DefineSkinPart("playButton", true
                          , (RxButton element) => 
            {
                // Kept so SetData can relabel the button and enable or disable it per target
                // action.
                m_playButton = element;
                element.SetCallback(OnPlayButtonClicked);
            });
			DefineSkinPart("soloRankNumber", true
                          , (RxTextLabel element) => 
            {
                m_soloRankNumber = element;
            });
            DefineSkinPart("soloRankIcon", true
                          , (RxBitmap element) => 
            {
                m_soloRankIcon = element;
            });
            DefineSkinPart("guildRankIcon", true
                          , (RxBitmap element) => 
            {
                m_guildRankIcon = element;
            });
		}

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            // Joining the update queue is what makes Update run repeatedly; OnRemovedFromStage
            // must remove it again, or Update keeps running off stage.
            RxUI.AddElementToUpdateQueue(this);
        }
        
        protected override void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
            RxUI.RemoveElementFromUpdateQueue(this);
        }



        public override void Update(double deltaTime)
        {
            // Same units as the schedule's startDate and endDate; the division by 1000 below turns
            // the difference into seconds.
            double now = RxDate.Now(true);

            // Check for end time
            if (m_endTimeLabel.visible)
            {
                m_endTimeLabel.text = RxLocalizationManager.GetStringByName("leaderboard_event_ends_in") + " " + RxLocalizedDate.GetDateString(m_endTime, now, 105);
            }

            // Starts from the stat bonus; the happy-hour amount is added only while that event is
            // running.
            double totalBonus = m_statBonus;
            // Set event bonus if has one running
            m_bonusAmountText[0].SetLocaleId("label_basic_percent_number", new Array(0));
            // Once the countdown reaches zero and hides the label, later frames skip this block,
            // so slot 0 stays at 0% until SetData shows the label again.
            if (m_happyHourTimeLabel.visible && m_bonusEventData != null)
            {
                // The tag value is a fraction turned into a percent, e.g. 0.12345 gives 12.345,
                // then int(1234.5) = 1234, giving 12.34.
                double eventTagAmount = RxSpecialEventsManager.instance.GetEventTagValueNumber(m_bonusEventData.eventId) * 100.0;
                //truncate below the second decimal place
                eventTagAmount = (int)(eventTagAmount * 100) / 100.0;

                // When the event is not running it is upcoming: the label reads "starts in", slot
                // 0 stays at 0 and nothing is added to the total.
                bool eventRunning = RxSpecialEventsManager.IsEventRunning(m_bonusEventData);
                if (eventRunning)
                {
                    totalBonus += eventTagAmount;
                    m_bonusAmountText[0].SetLocaleId("label_basic_percent_number", new Array(eventTagAmount));
                }
                m_happyHourTimeLabel.text = eventRunning ? RxLocalizationManager.GetStringByName("happy_hour_ends_in") : RxLocalizationManager.GetStringByName("happy_hour_starts_in");

                int seconds;
                if (eventRunning)
                {
                    // Milliseconds are rounded up to whole seconds, e.g. 1500 ms left gives 2, so
                    // the label never reads zero while time remains.
                    seconds = (int)System.Math.Ceiling((m_bonusEventData.endDate - now) / 1000);
                }
                else
                {
                    seconds = (int)System.Math.Ceiling((m_bonusEventData.startDate - now) / 1000);
                }
                // A negative value means the end or start date has already passed.
                if (seconds < 0)
                {
                    seconds = 0;
                }
                // Zero hides the label, which also disables this whole block on later frames.
                if (seconds > 0)
                {
                    m_happyHourTimeLabel.text += ' ' + RxLocalizedDate.SecondsToLocalizedTimeString((uint)seconds, 1, 2);
                    m_happyHourTimeLabel.visible = true;
                }
                else
                {
                    m_happyHourTimeLabel.visible = false;
                }
            }

            // The int cast truncates toward zero, so the total keeps at most two decimals without
            // rounding up.
            totalBonus = (int)(totalBonus * 100) / 100.0;
            m_totalBonusAmount.SetLocaleId("label_basic_percent_number", new Array(totalBonus));


            // Update rank and set "soloRankIcon" and "guildRankIcon" based on which leaderboard it is on
            var soloRank = !string.IsNullOrEmpty(m_platformLeaderboardId) ? RxArenaManager.instance.GetLeaderboardRank(m_platformLeaderboardId) : -1;
            // The leaderboard data is looked up afresh each frame from _data; if _data is not
            // schedule data, the rank section is left untouched.
            RxSpecialEvent_LeaderboardData leaderboardData = null;
            string eventId = null;
            if (_data is RxSpecialEvent_EventScheduleData)
            {
                eventId = (_data as RxSpecialEvent_EventScheduleData).eventId;
            }
            if (eventId != null)
            {
                leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(eventId);
            }
            // A solo rank of -1 means there is no platform id or no rank and shows "-". Any other
            // rank gets its place suffix, e.g. 3 shows "3" plus the suffix for 3.
            if (leaderboardData != null)
            {
                // A nonzero isGuildLeaderboard shows the guild icon; otherwise the solo icon
                // shows. Only one of the two is ever visible.
                if (leaderboardData.isGuildLeaderboard != 0)
                {
                    m_soloRankIcon.visible = false;
                    m_guildRankIcon.visible = true;
                }
                else
                {
                    m_soloRankIcon.visible = true;
                    m_guildRankIcon.visible = false;
                }

                // We always show our solo rank
                m_soloRankNumber.text = soloRank == -1 ? "-" : soloRank + RxLocalizationManager.GetSuffixForPlace((uint)soloRank);
            }
        }

        /// <summary>
        /// A later call replaces the earlier pair; the array is used as the argument list on click.
        /// </summary>
        public virtual void SetLeaderboardButtonCallback(Delegate callback, Array @params) 
        {
            m_leaderboardButtonCallback = callback;
            m_leaderboardButtonCallbackParams = @params;
        }
        
        private void OnLeaderboardButtonClicked() 
        {
            if (m_leaderboardButtonCallback != null) 
            {
                // Applied with a null target, so the delegate runs with the stored arguments only.
                Function.apply(m_leaderboardButtonCallback,null,m_leaderboardButtonCallbackParams);
            }
        }

        /// <summary>
        /// Same pattern as the leaderboard button: the latest delegate and arguments win.
        /// </summary>
        public virtual void SetPlayButtonCallback(Delegate callback, Array @params)
        {
            m_playButtonCallback = callback;
            m_playButtonCallbackParams = @params;
        }
             
        private void OnPlayButtonClicked() 
        {
            if (m_playButtonCallback != null) 
            {
                Function.apply(m_playButtonCallback,null,m_playButtonCallbackParams);
            }
        }
        
        /// <summary>
        /// Same pattern again, for the FAQ button.
        /// </summary>
        public virtual void SetFAQButtonCallback(Delegate callback, Array @params) 
        {
            m_faqButtonCallback = callback;
            m_faqButtonCallbackParams = @params;
        }
        
        private void OnFAQButtonClicked() 
        {
            if (m_faqButtonCallback != null) 
            {
                Function.apply(m_faqButtonCallback,null,m_faqButtonCallbackParams);
            }
        }

        private void OnRewardsButtonClicked() 
        {
            // Passes m_rewardId as last set by SetRewardId, or null if it was never set.
            Rx3DDialogManager.instance.ShowLeaderboardRewardsDialog(m_rewardId);
        }
        
        /// <summary>
        /// Update uses this id to ask RxArenaManager for the solo rank; a null or empty id shows
        /// "-".
        /// </summary>
        public virtual void SetLeaderboardId(string platformId) 
        {
            m_platformLeaderboardId = platformId;
        }

        public virtual void SetRewardId(string rewardId)
        {
            m_rewardId = rewardId;
        }
        
        
        public override void SetData(object data)
        {
            // Stored before the children check, so Update can read the event id even while setup
            // is deferred.
            _data = data;
			if (m_childrenCreated)
			{
				if (data != null)
				{
					var eventData = data as RxSpecialEvent_EventScheduleData;
					var leaderboardData =  RxSpecialEventsManager.instance.GetLeaderboardData(eventData.eventId);

					if (leaderboardData != null)
					{
						var targetAction = leaderboardData.targetAction;
						// Hub-only actions below are enabled just when this is true.
						bool isInHub = RxMaster.IsInHub();

						// Hub-only actions are event, enchanting, forge, apprentice, petHub and
						// pvp_deathmatch. Arena and tournament also need their mission active.
						// Shop and guild are always enabled, and any other action gets a generic
						// label and is enabled.
						switch (targetAction)
						{
							case "event":
								m_playButton.SetLocaleId("label_go_to_event");
								m_playButton.SetEnabled(isInHub);
								break;
							case "arena":
								m_playButton.SetLocaleId("label_go_to_arena");
								m_playButton.SetEnabled(isInHub && RxMissionManager.instance.IsArenaMissionActive());
								break;
							case "tournament":
								m_playButton.SetLocaleId("label_go_to_tournament");
								m_playButton.SetEnabled(isInHub && RxMissionManager.instance.IsTournamentMissionActive());
								break;
							case "enchanting":
								m_playButton.SetLocaleId("label_go_to_enchanting");
								m_playButton.SetEnabled(isInHub);
								break;
							case "shop":
								m_playButton.SetLocaleId("label_go_to_shop");
								m_playButton.SetEnabled(true);
								break;
							case "forge":
								m_playButton.SetLocaleId("label_go_to_forge");
								m_playButton.SetEnabled(isInHub);
								break;
							case "apprentice":
								m_playButton.SetLocaleId("label_go_to_apprentice");
								m_playButton.SetEnabled(isInHub);
								break;
							case "guild":
								m_playButton.SetLocaleId("label_go_to_guild");
								m_playButton.SetEnabled(true);
								break;
							case "petHub":
								m_playButton.SetLocaleId("label_go_to_pet_hub");
								m_playButton.SetEnabled(isInHub);
								break;
							case "pvp_deathmatch":
								m_playButton.SetLocaleId("label_go_to_coliseum");
								m_playButton.SetEnabled(isInHub);
								break;
							default:
								m_playButton.SetLocaleId("guild_inspect_tab_info");
								m_playButton.SetEnabled(true);
								break;
						}
						
						// The leaderboard type is mapped through the "happyHourEventId" column of
						// the leaderboard types table to an event tag.
						var bonusTagType = RxGlobalAssets.s_leaderboardTypesCSV.GetMappedString("happyHourEventId", leaderboardData.leaderboardType);
						// A running event is preferred; failing that, the upcoming one is used, so
						// the countdown can read "starts in".
						m_bonusEventData = RxSpecialEventsManager.instance.GetEventDataForTag(bonusTagType);
						if (m_bonusEventData == null)
						{
							m_bonusEventData = RxSpecialEventsManager.instance.GetUpcomingEventDataForTag(bonusTagType);
						}

						m_title.SetLocaleId(eventData.announceheader_id);
						m_descriptionLabel.SetLocaleId(eventData.announcedetail_id);
						m_icon.SetUrl(leaderboardData.leaderboardImage, false);


						// Outside the hub this overrides the switch for everything but guild, e.g.
						// a "shop" action ends up disabled here.
						if (!RxMain.InHub() && leaderboardData.targetAction != "guild")
						{
							m_playButton.SetEnabled(false);
						}

						if (m_bonusEventData != null)
						{
							var now = RxDate.Now(true);
							// Visible for any event that has not ended, including ones not yet
							// started; Update then decides the text and hides the label at zero.
							m_happyHourTimeLabel.visible = now <= m_bonusEventData.endDate;
						}
						else
						{
							m_happyHourTimeLabel.visible = false;
						}

						var hero = RxHeroLocal.FindPlayer();
						
						// The stat name is converted by RxAbilities_StatType.valueOf into the stat
						// id passed to GetStat.
						bool hasStatBonus = !string.IsNullOrEmpty(leaderboardData.leaderboardScoreMultStat);
						// E.g. a stat value of 0.05 gives 5 percent; with no hero or no named stat
						// the bonus is 0.
						m_statBonus = hero != null && hasStatBonus ? hero.GetStat((uint)RxAbilities_StatType.valueOf(leaderboardData.leaderboardScoreMultStat)) * 100.0 : 0;

						// The guild skill effect is added even when there is no stat bonus. For
						// example, a tournament with a guild effect of 0.1 gives 10, which counts
						// in Update's total while slot 2 stays hidden.
						if (hero != null)
						{
							var type = leaderboardData.leaderboardType;
							double guildSkillModifier = 0;
							if (type == "event")
							{
								guildSkillModifier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(EVENT_SCORE_BONUS_STAT_TYPE) * 100.0;
							}
							else if (type == "tournament")
							{
								guildSkillModifier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(TOURNAMENT_SCORE_BONUS_STAT_TYPE) * 100.0;
							}
							else if (type == "arena")
							{
								guildSkillModifier = RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(ARENA_SCORE_BONUS_STAT_TYPE) * 100.0;
							}
							m_statBonus += guildSkillModifier;
						}

						// Truncated to two decimals before display and before Update adds to it.
						m_statBonus = (int)(m_statBonus * 100) / 100.0;
						m_bonusAmountText[2].SetLocaleId("label_basic_percent_number", new Array(m_statBonus));
						m_bonusAmountText[2].visible = hasStatBonus;
						m_bonusText[2].visible = hasStatBonus;

						m_endTime = eventData.endDate;
						// An end date of zero or less keeps the end countdown hidden.
						m_endTimeLabel.visible = eventData.endDate > 0;
					}
				}
			}
			else
			{
				// Re-runs SetData with the same data once the children have been created.
				AddInternalInitCallback(SetData, new Array(data));
			}
	    }

	}
}
