/*
 * Shows an event FAQ panel with a title, a description, reward labels and a countdown to the
 * event's end. Skin parts are bound through the callbacks registered in RegisterSkinParts. The
 * public setters apply their text right away, or, if the children do not exist yet, queue
 * themselves with their arguments through AddInternalInitCallback so they run once creation
 * finishes. SetEventData stores the end date, and Update, which runs once the dialog is in the UI
 * update queue, rewrites the remaining-time text from that date. Closing hides the dialog and
 * returns to the previously seen panel.
 */
using System;

using PlayScript;
using _root;

using flash.utils;
using flash.events;

using game.localization;
using game.asset;
using game.ui;
using game.ui.data;
using game.ui.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.core;
using game.messages.specialevents;
using engine.tween;
using engine.tween.easing;
using PlayScript.DynamicRuntime;
using engine.core;
using game.ui3d;

using flash.system;
using engine.localization;

using game.ui3d.dialogs;

namespace game.ui3d.dialogs
{
    public class RxFAQDialog : RxPanel
    {
        /// <summary>
        /// Starts as NaN until SetEventData runs; NaN &gt; 0 is false, so Update leaves the time
        /// field blank until a positive end date arrives.
        /// </summary>
        protected double m_endDate = double.NaN;

        private RxTextLabel m_title;
        private RxTextLabel m_eventTimeField;
        private RxTextLabel m_descriptionField;
        /// <summary>
        /// The five reward labels and five item slots are bound in RegisterSkinParts; only the
        /// slots are configured there, with auto layout.
        /// </summary>
        private RxTextLabel m_guildReward1Label;
        private RxTextLabel m_guildReward2Label;
        private RxTextLabel m_guildReward3Label;
        private RxTextLabel m_guildReward4Label;


        private RxTextLabel m_guildReward5Label;
        private RxEquipmentSlot m_guildRewardItem1;
        private RxEquipmentSlot m_guildRewardItem2;
        private RxEquipmentSlot m_guildRewardItem3;
        private RxEquipmentSlot m_guildRewardItem4;
        private RxEquipmentSlot m_guildRewardItem5;

        /// <summary>
        /// Easing delegates for the show and hide tweens, created on the first show or hide and
        /// reused afterwards.
        /// </summary>
        private static Func<double, double, double, double, double, double> s_showEase;
        private static Func<double, double, double, double, double, double> s_hideEase;

        public RxFAQDialog(string xflFileName = "faq_dialog", string symbolName = null, bool preloadBitmaps = false)
        : base(xflFileName, symbolName, preloadBitmaps, 0)
        {
            transformCenter = "center";
        }

        override protected void RegisterSkinParts()
        {
            // The title and time fields start empty, so no text shows before SetEventData or
            // Update fill them.
            DefineSkinPart("title", true,
                (RxTextLabel element) =>
                {
                    m_title = element;
                    m_title.text = string.Empty;
                }
           );

            DefineSkinPart("closeButton", true,
                (RxButton element) =>
                {
                    element.SetCallback(new Action(OnCloseButtonClicked));
                }
           );

            DefineSkinPart("eventTimeField", true,
                (RxTextLabel element) =>
                {
                    m_eventTimeField = element;
                    m_eventTimeField.text = string.Empty;
                }
           );
            DefineSkinPart("descriptionField", true,
                (RxTextLabel element) =>
                {
                    m_descriptionField = element;
                }
           );
            // The rewards heading is localized here and is not kept in a field.
            DefineSkinPart("rewardsField", true,
                (RxTextLabel element) =>
                {
                    element.SetLocaleId("event_faq_reward_label");
                }
           );
            DefineSkinPart("guildReward1Label", true, (RxTextLabel element) => { m_guildReward1Label = element; });
            DefineSkinPart("guildReward2Label", true, (RxTextLabel element) => { m_guildReward2Label = element; });
            DefineSkinPart("guildReward3Label", true, (RxTextLabel element) => { m_guildReward3Label = element; });
            DefineSkinPart("guildReward4Label", true, (RxTextLabel element) => { m_guildReward4Label = element; });


            DefineSkinPart("guildReward5Label", true, (RxTextLabel element) => { m_guildReward5Label = element; });
            DefineSkinPart("guildRewardItemSlot1", true,
                (RxEquipmentSlot element) =>
                {
                    m_guildRewardItem1 = element;
                    m_guildRewardItem1.SetAutoLayout(true);
                }
           );
            DefineSkinPart("guildRewardItemSlot2", true,
                (RxEquipmentSlot element) =>
                {
                    m_guildRewardItem2 = element;
                    m_guildRewardItem2.SetAutoLayout(true);
                }
           );
            DefineSkinPart("guildRewardItemSlot3", true,
                (RxEquipmentSlot element) =>
                {
                    m_guildRewardItem3 = element;
                    m_guildRewardItem3.SetAutoLayout(true);
                }
           );
            DefineSkinPart("guildRewardItemSlot4", true,
                (RxEquipmentSlot element) =>
                {
                    m_guildRewardItem4 = element;
                    m_guildRewardItem4.SetAutoLayout(true);
                }
           );
            DefineSkinPart("guildRewardItemSlot5", true,
                (RxEquipmentSlot element) =>
                {
                    m_guildRewardItem5 = element;
                    m_guildRewardItem5.SetAutoLayout(true);
                }
           );
        }

        override protected void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);

            // On success the dialog joins the update queue so Update can refresh the countdown;
            // Show adds it again each time it opens.
            if (success)
            {
                RxUI.AddElementToUpdateQueue(this);
            }
        }

        private void OnCloseButtonClicked()
        {
            // When m_canHide is false the click is ignored and the dialog stays open.
            if (m_canHide)
            {
                Hide();
                // After hiding, the dialog manager goes back to the last panel seen.
                Rx3DDialogManager.instance.GotoLastPanelSeen();
            }
        }

		override protected bool OnBackKeyPressed(){
		
			// The back key acts like the close button and returns true whether or not the close
			// went ahead.
			OnCloseButtonClicked();
			return true;
		}
		
        public virtual void SetTitleLocaleId(string localeId, _root.Array localParams = null)
        {
            // When the children are built but the title part is null, the call does nothing;
            // before they are built, it is queued with its arguments and runs again after
            // creation.
            if (m_childrenCreated)
            {
                if (m_title != null)
                {
                    m_title.SetLocaleId(localeId, localParams);
                }
            }
            else
            {
                // Packs localeId and localParams in order, so the queued call matches this
                // method's parameters.
                AddInternalInitCallback(new Action<string, _root.Array>(SetTitleLocaleId), _root.Array_fn.Array(localeId, localParams));
            }
        }

        public virtual void SetDescriptionLocaleId(string localeId, _root.Array localParams = null)
        {
            // Same deferral scheme as SetTitleLocaleId, applied to the description field.
            if (m_childrenCreated)
            {
                if (m_descriptionField != null)
                {
                    m_descriptionField.SetLocaleId(localeId, localParams);
                }
            }
            else
            {
                AddInternalInitCallback(new Action<string, _root.Array>(SetDescriptionLocaleId), _root.Array_fn.Array(localeId, localParams));
            }
        }

        public virtual void SetEventData(RxSpecialEvent_EventScheduleData priorityEventData)
        {
            // A null schedule is ignored entirely, and no callback is queued for it.
            if (priorityEventData != null)
            {
                if (m_childrenCreated)
                {
                    // The end date drives the countdown in Update; the title and description take
                    // the locale ids carried by the schedule data.
                    m_endDate = priorityEventData.endDate;

                    m_title.SetLocaleId(priorityEventData.faqtitle);
                    m_descriptionField.SetLocaleId(priorityEventData.faqdescription);
                }
                else
                {
                    AddInternalInitCallback(new Action<RxSpecialEvent_EventScheduleData>(SetEventData), _root.Array_fn.Array(priorityEventData));
                }
            }
        }

        override public void Update(double deltaTime)
        {
            // Both conditions must hold: the field exists and a positive end date has been set.
            if (m_eventTimeField != null && m_endDate > 0)
            {
                // The text is rebuilt on every update from the localized prefix, a space, and a
                // date string built from the end date and RxDate.Now(true).
                double serverNow = RxDate.Now(true);
                m_eventTimeField.text = RxLocalizationManager.GetStringByName("dialog_special_event_time_remaining") + " " + RxLocalizedDate.GetDateString(m_endDate, serverNow);
            }
        }

        override public void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
        {
            base.Show(animate, targetLayer, checkForEnvironmentClicks, childIndex);
            RxUI.AddElementToUpdateQueue(this);
        }

        override protected void RunShowAnimation()
        {
            if (!m_childrenCreated) { return; }

            // Starts transparent at 0.7 scale and tweens to full over 0.4 s with back-out; the
            // hide tween goes to 0.6 scale and zero alpha with back-in.
            alpha = 0;
            scaleX = 0.7;
            scaleY = 0.7;
            Tween.to(this, 0.4, Object_fn.Object(new string[] { "autoAlpha", "scaleX", "scaleY", "ease", "onComplete" }, new object[] { 1, 1, 1, (s_showEase ?? (s_showEase = engine.tween.easing.Back.easeOut)), new Action(OnShowAnimationComplete) }));
        }

        override protected void RunHideAnimation()
        {
            Tween.to(this, 0.4, Object_fn.Object(new string[] { "scaleX", "scaleY", "alpha", "ease", "onComplete" }, new object[] { 0.6, 0.6, 0, (s_hideEase ?? (s_hideEase = engine.tween.easing.Back.easeIn)), new Action(OnHideAnimationComplete) }));
        }

    }
}
