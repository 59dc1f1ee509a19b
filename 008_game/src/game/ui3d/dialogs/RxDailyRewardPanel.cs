/*
 * Shows a seven-day reward panel whose content comes from the rows of the daily rewards CSV that
 * belong to one group id. OnSkinPartAdded picks up the skin parts by name. Once the children are
 * created, the panel calls the optional init callback and joins the UI update queue. Each Update
 * then rescans the CSV, finds the row whose associated event is active to set the current day and
 * end date, and refreshes titles, day tiles, the countdown, FAQ visibility and the okay button.
 * Clicking a tile only changes the selected day. The okay button hides the panel and starts the
 * current row's transition: matchmaking, a store purchase or another game panel.
 */
using System;
using Array = _root.Array;
using game.asset;
using game.core;
using game.localization;
using game.specialevents;
using game.store;
using game.ui3d.core;
using game.ui3d.controls;
using engine.tween;
using engine.tween.easing;
using game.messages.telemetry;
using engine.core;
using engine.localization;
using engine.social;
using game.messages.store;
using game.messages.specialevents;
using game.ui3d.store;
using game.ui.core;

namespace game.ui3d.dialogs
{
    public class RxDailyRewardPanel : RxPanel
    {
        /// <summary>
        /// Enabled only while the selected day equals the current day; see Update.
        /// </summary>
        private RxButton m_okayButton = null;

        private RxTextLabel m_title = null;
        private RxTextLabel m_descriptionLabel = null;
        private RxTextLabel m_dayTitle = null;
        private RxTextLabel m_timeRemainingField = null;

        /// <summary>
        /// Compared with the "groupid" column; every matching row, in CSV order, becomes one day of
        /// the panel.
        /// </summary>
        private String m_dailyRewardId;

        private RxBitmap m_characterIcon = null;
        /// <summary>
        /// Tile N shows the matched row at index N-1, so the tiles are used as zero-based indexes
        /// into the matched rows.
        /// </summary>
        private RxDailyRewardElement m_rewardDay1 = null;
        private RxDailyRewardElement m_rewardDay2 = null;
        private RxDailyRewardElement m_rewardDay3 = null;
        private RxDailyRewardElement m_rewardDay4 = null;
        private RxDailyRewardElement m_rewardDay5 = null;
        private RxDailyRewardElement m_rewardDay6 = null;
        private RxDailyRewardElement m_rewardDay7 = null;
        private RxTextLabel m_leaderboardChallengeTitle = null;

        private RxButton m_faqButton = null;

        /// <summary>
        /// Stays NaN until a row's associated event is found active; NaN &gt; 0 is false, so the
        /// countdown field stays blank until then.
        /// </summary>
        protected double m_endDate = double.NaN;
        /// <summary>
        /// Zero-based index of the matched row whose event is active; m_selectedDay is the
        /// zero-based index of the day being viewed.
        /// </summary>
        protected int m_currentDay;
        protected int m_selectedDay;
        protected String m_faqTitle;
        protected String m_faqDescription;
        /// <summary>
        /// Invoked once, only after the children are created successfully.
        /// </summary>
        private Delegate m_initializedCallback;

        public RxDailyRewardPanel(string dailyRewardId, string xflFileName = "daily_rewards", string symbolName = null, bool preloadBitmaps = true, Delegate callback = null)
                    : base(xflFileName, symbolName, preloadBitmaps, 0u)
        {
 
            m_initializedCallback = callback;
            m_dailyRewardId = dailyRewardId;
            m_currentDay = 0;
            m_selectedDay = 0;

            this.transformCenter = "center";
        }

        /// <summary>
        /// Each recognised part must have the expected type, because the result of the as cast is
        /// used straight away with no null check.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            base.OnSkinPartAdded(name, element);

            if (name == "title")
            {
                m_title = element as RxTextLabel;
            }
            else if (name == "descriptionLabel")
            {
                m_descriptionLabel = element as RxTextLabel;
            }
            else if (name == "closeButton")
            {
                // The close button is wired but not stored, because nothing else touches it.
                RxButton closeButton = element as RxButton;
                closeButton.SetCallback(OnCloseButtonClicked);
            }
            else if (name == "okayButton")
            {
                m_okayButton = element as RxButton;
                m_okayButton.SetCallback(OnOkayButtonClicked);
            }
            else if (name == "dayTitle")
            {
                m_dayTitle = element as RxTextLabel;
            }
            else if (name == "rewardDay1")
            {
                m_rewardDay1 = element as RxDailyRewardElement;
                // The tile labels run from 1 to 7, while Update treats tile 1 as index 0 of the
                // matched rows.
                m_rewardDay1.SetDayLabel(1);
                m_rewardDay1.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay2")
            {
                m_rewardDay2 = element as RxDailyRewardElement;
                m_rewardDay2.SetDayLabel(2);
                m_rewardDay2.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay3")
            {
                m_rewardDay3 = element as RxDailyRewardElement;
                m_rewardDay3.SetDayLabel(3);
                m_rewardDay3.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay4")
            {
                m_rewardDay4 = element as RxDailyRewardElement;
                m_rewardDay4.SetDayLabel(4);
                m_rewardDay4.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay5")
            {
                m_rewardDay5 = element as RxDailyRewardElement;
                m_rewardDay5.SetDayLabel(5);
                m_rewardDay5.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay6")
            {
                m_rewardDay6 = element as RxDailyRewardElement;
                m_rewardDay6.SetDayLabel(6);
                m_rewardDay6.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "rewardDay7")
            {
                m_rewardDay7 = element as RxDailyRewardElement;
                m_rewardDay7.SetDayLabel(7);
                m_rewardDay7.SetMouseClickCallback(OnRewardDayClicked);
            }
            else if (name == "timeRemainingField")
            {
                m_timeRemainingField = element as RxTextLabel;
            }
            else if (name == "leaderboardChallengeTitle")
            {
                m_leaderboardChallengeTitle = element as RxTextLabel;
                // Its visibility is switched later in Update, together with the FAQ button, based
                // on the faqTitle column.
                m_leaderboardChallengeTitle.SetLocaleId("solstice_daily_challenges");
            }
            else if (name == "faqButton")
            {
                m_faqButton = element as RxButton;
                m_faqButton.SetCallback(OnFAQButtonClicked);
                m_faqButton.SetLocaleId("guild_inspect_tab_info");
            }
            else if (name == "characterIcon")
            {
                m_characterIcon = element as RxBitmap;
                // The last argument requests a weak reference, so the listener does not keep the
                // panel alive; OnIconLoaded re-measures the bounds once the bitmap arrives.
                m_characterIcon.addEventListener(flash.events.Event.COMPLETE, new Action<flash.events.Event>(this.OnIconLoaded), false, 0, true);
            }
        }

        protected override void CleanUpSkinParts()
        {
            if (m_characterIcon != null)
            {
                // A new delegate on the same method and target compares equal in C#, so it matches
                // the listener added above.
                m_characterIcon.removeEventListener(flash.events.Event.COMPLETE, new Action<flash.events.Event>(this.OnIconLoaded), false);
                m_characterIcon = null;
            }
        }

        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);

            // On failure the callback is skipped and the panel does not start ticking from here.
            if (success)
            {
                if (m_initializedCallback != null)
                {
                    m_initializedCallback.DynamicInvoke();
                }

                // start ticking on this panel
                RxUI.AddElementToUpdateQueue(this);
            }
        }

        protected virtual void UpdateSelectedDay(int selectedDay)
        {
            // Only stores the index; the highlight, day title, button and countdown follow on the
            // next Update.
            m_selectedDay = selectedDay;
        }

        protected virtual void OnFAQButtonClicked()
        {
            // The FAQ strings are filled in by Update from the current day's row, so they are null
            // before the first Update.
            Rx3DDialogManager.instance.ShowFAQDialog("solsticeEventFAQ", m_faqTitle, m_faqDescription);
        }

        protected virtual void OnIconLoaded(flash.events.Event pEvent)
        {
            // Lets the panel's bounds grow or shrink to fit the loaded character icon.
            InvalidateBounds(false);
        }

        //------------------------------------------------------------
        private void OnCloseButtonClicked()
        {
            Hide(true);
        }

        private void OnRewardDayClicked(int dayIndex)
        {
            // Takes effect on the next Update, which highlights the tile and enables the okay
            // button only when dayIndex equals m_currentDay.
            m_selectedDay = dayIndex;
        }

        private void OnOkayButtonClicked()
        {
            // Repeats the scan from Update so that m_currentDay and the row ids are fresh at click
            // time.
            Array rewardIds = new Array();
            Array eventIds = RxSpecialEventsManager.instance.GetActiveEvents();
            // Row 0 is skipped; the scan starts at row 1.
            for (int i = 1; i < RxGlobalAssets.s_dailyrewardsCSV.rows; i++)
            {
                // Get the state and push the rewards with matching rewardId
                if (RxGlobalAssets.s_dailyrewardsCSV.GetColString("groupid", i) == m_dailyRewardId)
                {
                    rewardIds.push(RxGlobalAssets.s_dailyrewardsCSV.GetColString("id", i));

                    if (eventIds.length > 0)
                    {
                        for (int j = 0; j < eventIds.length; ++j)
                        {
                            RxSpecialEvent_EventScheduleData tempEvt = RxSpecialEventsManager.instance.GetEventData((string)(eventIds[j]));
                            string tempEventId = RxGlobalAssets.s_dailyrewardsCSV.GetColString("associatedEvent", i);

                            if (tempEvt.eventId == tempEventId)
                            {
                                // Example: if the third matched row's event is active,
                                // rewardIds.length is 3, so m_currentDay becomes 2 and the
                                // selection jumps to 2. The selection is reset only when the day
                                // changes, so a different day the user picked survives later
                                // scans.
                                if (m_currentDay != rewardIds.length - 1)
                                {
                                    m_currentDay = ((int)(rewardIds.length) - 1);
                                    m_selectedDay = m_currentDay;
                                }
                                m_endDate = tempEvt.endDate;
                                // Only the inner event loop stops; the outer row loop continues,
                                // so if several rows have active events, the last one sets the day
                                // and end date.
                                break;
                            }
                        }
                    }
                }
            }

            // The panel is hidden before the transition starts.
            Hide(true);

            // The transition comes from the current day's row, not the selected one; the two only
            // differ when the button is disabled.
            string transitionDialogid = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("transition_dialogid", (string)(rewardIds[m_currentDay]));
            string transitionDialogcontext = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("transition_dialogcontext", (string)(rewardIds[m_currentDay]));

            if (transitionDialogid == "findparty")
            {
                RxPartyManager.instance.BeginMatchmaking();
            }
            else if (transitionDialogid == "collectOffer")
            {
                string shopOfferItem = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("shopOfferItem", (string)(rewardIds[m_currentDay]));
                // The offer is looked up in the "dailyoverride" aisle by the item named in the
                // current row's shopOfferItem column.
                RxStore_OfferInfo offer = RxStore.instance.GetOfferByAisleAndItem("dailyoverride", shopOfferItem);

                RxTelemetry_UIInfo uiInfo = new RxTelemetry_UIInfo();
                // The telemetry info is passed with its default values, and the response handler
                // below does nothing.
                RxPurchaseManager3D.RequestPurchase(offer, OnStorePurchaseResponse, uiInfo);
            }
            else
            {
                Rx3DDialogManager.instance.ShowGamePanel(transitionDialogid, transitionDialogcontext);
            }
        }

        private void OnStorePurchaseResponse(RxStore storeFront, RxStore_PurchaseResponseMessage msg)
        {
        }

        //-------------------------------------------------------
        public override void Update(double deltaTime)
        {
            // The same scan runs on every tick, so its cost grows with the number of CSV rows
            // times the number of active events.
            Array rewardIds = new Array();
            Array eventIds = RxSpecialEventsManager.instance.GetActiveEvents();
            for (int i = 1; i < RxGlobalAssets.s_dailyrewardsCSV.rows; i++)
            {
                // Get the state and push the rewards with matching rewardId
                if (RxGlobalAssets.s_dailyrewardsCSV.GetColString("groupid", i) == m_dailyRewardId)
                {
                    rewardIds.push(RxGlobalAssets.s_dailyrewardsCSV.GetColString("id", i));

                    if (eventIds.length > 0)
                    {
                        for (int j = 0; j < eventIds.length; ++j)
                        {
                            RxSpecialEvent_EventScheduleData tempEvt = RxSpecialEventsManager.instance.GetEventData((string)(eventIds[j]));
                            string evtId = RxGlobalAssets.s_dailyrewardsCSV.GetColString("associatedEvent", i);
                            if (tempEvt.eventId == evtId)
                            {
                                if (m_currentDay != rewardIds.length - 1)
                                {
                                    m_currentDay = ((int)(rewardIds.length) - 1);
                                    m_selectedDay = m_currentDay;
                                }
                                m_endDate = tempEvt.endDate;
                                break;
                            }
                        }
                    }
                }
            }
            // When no row matches the group id, nothing on the panel is refreshed.
            if (rewardIds.length > 0)
            {
                //Reset HUD text

                if (m_title != null)
                {
                    // Title and description follow the current day, while the day title and button
                    // label follow the selected day.
                    String title = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("eventTitle", (string)(rewardIds[m_currentDay]));
                    m_title.SetLocaleId(title);
                }
                if (m_descriptionLabel != null)
                {
                    String descriptionLabel = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("eventDescription", (string)(rewardIds[m_currentDay]));
                    m_descriptionLabel.SetLocaleId(descriptionLabel);
                }

                m_faqTitle = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("faqTitle", (string)(rewardIds[m_currentDay]));
                m_faqDescription = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("faqDescription", (string)(rewardIds[m_currentDay]));

                // The toggle happens only when both parts exist; a faqTitle of "none" hides them
                // both.
                if (m_faqButton != null && m_leaderboardChallengeTitle != null)
                {
                    if (m_faqTitle == "none")
                    {
                        m_faqButton.visible = false;
                        m_leaderboardChallengeTitle.visible = false;
                    }
                    else
                    {
                        m_faqButton.visible = true;
                        m_leaderboardChallengeTitle.visible = true;
                    }
                }

                if (m_rewardDay1 != null)
                {
                    // Each tile present in the skin reads its own fixed row index, so the group
                    // needs as many matched rows as there are tiles.
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[0]));
                    String url = "icons/" + iconName;
                    m_rewardDay1.SetRewardIconUrl(url);
                    m_rewardDay1.SetHighlightFrameVisibility(m_selectedDay == 0);
                    // Example: with m_currentDay 2, tiles 1 and 2 are marked passed and tile 3 is
                    // not.
                    m_rewardDay1.SetHasDayPassed(m_currentDay > 0);
                    m_rewardDay1.SetEnabled(true);
                }
                if (m_dayTitle != null)
                {
                    String title = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_title", (string)(rewardIds[m_selectedDay]));
                    // Example: selecting index 2 passes the number 3 and the ordinal suffix id for
                    // place 3 as the label's arguments.
                    m_dayTitle.SetLocaleId(title, new Array((m_selectedDay + 1), RxLocalizationManager.GetSuffixIdForPlace((uint)(m_selectedDay + 1))));
                }

                if (m_characterIcon != null)
                {
                    // The character icon always comes from the first matched row and is set again
                    // on every tick.
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("character_icon", (string)(rewardIds[0]));
                    String url = "daily_rewards/" + iconName;
                    m_characterIcon.SetUrl(url, true);
                }

                // Update the time remaining counter
                if (m_timeRemainingField != null)
                {
                    // The comparison is false for NaN, so the field is blank until an active event
                    // supplies an end date.
                    if (m_endDate > 0)
                    {
                        // Earlier days show an expired label and later days show coming soon; only
                        // the current day shows the time left until m_endDate.
                        if (m_selectedDay < m_currentDay)
                        {
                            m_timeRemainingField.text = RxLocalizationManager.GetStringByName("bountyList_timeExpired");
                        }
                        else if (m_selectedDay > m_currentDay)
                        {
                            m_timeRemainingField.text = RxLocalizationManager.GetStringByName("label_coming_soon");
                        }
                        else
                        {
                            double currentTime = RxDate.Now();
                            m_timeRemainingField.text = RxLocalizationManager.GetStringByName("dialog_special_event_time_remaining")
                                                        + " " + RxLocalizedDate.GetDateString(m_endDate, currentTime);
                        }
                    }
                    else
                    {
                        m_timeRemainingField.text = String.Empty;
                    }
                }

                if (m_okayButton != null)
                {
                    // The label comes from the selected day's row even while the button is
                    // disabled for that day.
                    String buttonLabel = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("transition_textid", (string)(rewardIds[m_selectedDay]));
                    m_okayButton.SetLocaleId(buttonLabel);

                    if (m_selectedDay != m_currentDay)
                    {
                        m_okayButton.enabled = (false);
                    }
                    else
                    {
                        m_okayButton.enabled = (true);
                    }
                }

                // Reset All the Visual Stuff
                if (m_rewardDay2 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[1]));
                    String url = "icons/" + iconName;
                    m_rewardDay2.SetRewardIconUrl(url);
                    m_rewardDay2.SetHighlightFrameVisibility(m_selectedDay == 1);
                    m_rewardDay2.SetHasDayPassed(m_currentDay > 1);
                    m_rewardDay2.SetEnabled(true);
                }
                if (m_rewardDay3 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[2]));
                    String url = "icons/" + iconName;
                    m_rewardDay3.SetRewardIconUrl(url);
                    m_rewardDay3.SetHighlightFrameVisibility(m_selectedDay == 2);
                    m_rewardDay3.SetHasDayPassed(m_currentDay > 2);
                    m_rewardDay3.SetEnabled(true);
                }
                if (m_rewardDay4 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[3]));
                    String url = "icons/" + iconName;
                    m_rewardDay4.SetRewardIconUrl(url);
                    m_rewardDay4.SetHighlightFrameVisibility(m_selectedDay == 3);
                    m_rewardDay4.SetHasDayPassed(m_currentDay > 3);
                    m_rewardDay4.SetEnabled(true);
                }
                if (m_rewardDay5 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[4]));
                    String url = "icons/" + iconName;
                    m_rewardDay5.SetRewardIconUrl(url);
                    m_rewardDay5.SetHighlightFrameVisibility(m_selectedDay == 4);
                    m_rewardDay5.SetHasDayPassed(m_currentDay > 4);
                    m_rewardDay5.SetEnabled(true);
                }
                if (m_rewardDay6 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[5]));
                    String url = "icons/" + iconName;
                    m_rewardDay6.SetRewardIconUrl(url);
                    m_rewardDay6.SetHighlightFrameVisibility(m_selectedDay == 5);
                    m_rewardDay6.SetHasDayPassed(m_currentDay > 5);
                    m_rewardDay6.SetEnabled(true);
                }
                if (m_rewardDay7 != null)
                {
                    String iconName = RxGlobalAssets.s_dailyrewardsCSV.GetMappedString("reward_icon", (string)(rewardIds[6]));
                    String url = "icons/" + iconName;
                    m_rewardDay7.SetRewardIconUrl(url);
                    m_rewardDay7.SetHighlightFrameVisibility(m_selectedDay == 6);
                    m_rewardDay7.SetHasDayPassed(m_currentDay > 6);
                    m_rewardDay7.SetEnabled(true);
                }
            }
        }

        public override void Show(bool animate = true, int targetLayer = 6, bool checkForEnvironmentClicks = false, int childIndex = -1)
        {
            base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);

            // Adds the panel to the update queue, as OnChildrenCreated also does, so ticking
            // starts from whichever runs.
            RxUI.AddElementToUpdateQueue(this);
        }

        protected override void RunShowAnimation()
        {
            // Nothing animates until the skin children exist.
            if (!m_childrenCreated)
            {
                return;
            }

            // Mouse input stays off while the tween runs; the completion handler is
            // OnShowAnimationComplete.
            mouseEnabled = false;
            mouseChildren = false;
            alpha = 0;
            scaleX = 0.7;
            scaleY = 0.7;
            // Over 0.4 s the panel grows from 0.7 to full scale and from 0 to full alpha; the Back
            // ease overshoots slightly before it settles.
            Tween.to(this, 0.4, _root.Object_fn.Object(
                new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" },
                new object[] { 1, 1, 1, new Func<double, double, double, double, double, double>(Back.easeOut), new Action(OnShowAnimationComplete) }));
        }

        protected override void RunHideAnimation()
        {
            mouseEnabled = false;
            mouseChildren = false;
            // Over 0.4 s the panel shrinks to 0.6 and fades to 0; Back.easeIn pulls back slightly
            // before it shrinks.
            Tween.to(this, 0.4, _root.Object_fn.Object(
                new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" },
                new object[] { 0.6, 0.6, 0, new Func<double, double, double, double, double, double>(Back.easeIn), new Action(OnHideAnimationComplete) }));
        }
    }
}
