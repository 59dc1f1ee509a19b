/*
 * List cell, built on a button, for one offline quest. SetData stores the quest slot state, and
 * each part of the cell is filled from it and from rows of the global offline progression CSV
 * keyed by quest id. Skin parts are cached as they are added. UpdateUIElements runs both after
 * data arrives and after children are created, and returns early until both are present, so
 * whichever happens last fills the cell. The state string decides which of the start button,
 * countdown, collect button, lock icon or check mark shows, while UpdateDisplay refreshes only the
 * countdown and collect switch. Start and collect send quest messages through the transaction
 * server, and collect first checks inventory capacity for the reward.
 */
using engine.core;
using engine.localization;
using engine.math;
using flash.events;
using game.actor;
using game.asset;
using game.inventory;
using game.managers;
using game.messages.inventory;
using game.messages.mission;
using game.messages.store;
using game.network;
using game.store;
using game.ui.data;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.graphics;
using game.ui3d.store;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Collections.Generic;
using _root;
namespace game.ui3d.controls
{
    public class RxOfflineQuestRenderer : RxButton
    {

        public RxOfflineQuestRenderer() : base()
        {
            // Children receive mouse input so the start and collect buttons inside the cell can be
            // clicked.
            this.mouseChildren = true;
        }

        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
           
            base.OnSkinPartAdded(name, element);
            // Each named part is cached in its field, and names not listed here are handled only
            // by the base class. Parts that depend on quest state start hidden and are turned on
            // by UpdateUIElements.
            if (name == "questTitle")
            {
                this.m_questTitle = element as RxTextLabel;
            }
            else
            {
                if (name == "questReward")
                {
                    this.m_questReward = element as RxEquipmentSlot;
                    this.m_questReward.ConfigureFlags(16933);
                    this.m_questReward.SetAutoLayout(true);
                }
                else
                {
                    if (name == "completedFilter")
                    {
                        this.m_completedFilter = element;
                        this.m_completedFilter.visible = false;
                    }
                    else
                    {
                        if (name == "earnedSquireXP")
                        {
                            this.m_earnedSquireXP = element as RxTextLabel;
                        }
                        else
                        {
                            if (name == "taskCompleteTime")
                            {
                                this.m_taskCompleteTime = element as RxTextLabel;
                            }
                            else
                            {
                                if (name == "lockContainer")
                                {
                                    this.m_lockContainer = element;
                                    this.m_lockContainer.visible = false;
                                }
                                else
                                {
                                    if (name == "checkMark")
                                    {
                                        this.m_checkMark = element;
                                        this.m_checkMark.visible = false;
                                    }
                                    else
                                    {
                                        if (name == "btnStart")
                                        {
                                            this.m_btnStart = element as RxButton;
                                            // The start and collect buttons get their labels and
                                            // click handlers only here, so that wiring depends on
                                            // the skin containing these part names.
                                            this.m_btnStart.SetLocaleId("label_start");
                                            this.m_btnStart.SetCallback(new Action(this.OnStartButtonClicked));
                                        }
                                        else
                                        {
                                            if (name == "btnCollect")
                                            {
                                                this.m_btnCollect = element as RxButton;
                                                this.m_btnCollect.SetLocaleId("label_collect");
                                                this.m_btnCollect.SetCallback(new Action(this.OnCollectButtonClicked));
                                                this.m_btnCollect.visible = false;
                                            }
                                            else
                                            {
                                                if (name == "timeRemainingLabel")
                                                {
                                                    this.m_timeRemainingLabel = (element as RxTextLabel);
                                                    this.m_timeRemainingLabel.visible = false;
                                                }
                                                else
                                                {
                                                    if (name == "lockIcon")
                                                    {
                                                        this.m_lockIcon = element;
                                                        this.m_lockIcon.visible = false;
                                                    }
                                                    else
                                                    {
                                                        if (name == "tagBg")
                                                        {
                                                            // Banner slots follow the rarity constants. Slot 0
                                                            // is the shared tag background, and slots 1 to 7
                                                            // match RARITY_GOOD through RARITY_MYTHIC; for
                                                            // example, tagPurple is slot 3, epic.
                                                            this.m_rarityBanners[0] = element as RxBitmap;
                                                            this.m_rarityBanners[0].visible = false;
                                                        }
                                                        else
                                                        {
                                                            if (name == "tagGreen")
                                                            {
                                                                this.m_rarityBanners[1] = element as RxBitmap;
                                                                this.m_rarityBanners[1].visible = false;
                                                            }
                                                            else
                                                            {
                                                                if (name == "tagBlue")
                                                                {
                                                                    this.m_rarityBanners[2] = element as RxBitmap;
                                                                    this.m_rarityBanners[2].visible = false;
                                                                }
                                                                else
                                                                {
                                                                    if (name == "tagPurple")
                                                                    {
                                                                        this.m_rarityBanners[3] = element as RxBitmap;
                                                                        this.m_rarityBanners[3].visible = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (name == "tagOrange")
                                                                        {
                                                                            this.m_rarityBanners[4] = element as RxBitmap;
                                                                            this.m_rarityBanners[4].visible = false;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (name == "tagRed")
                                                                            {
                                                                                this.m_rarityBanners[5] = element as RxBitmap;
                                                                                this.m_rarityBanners[5].visible = false;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (name == "tagLightBlue")
                                                                                {
                                                                                    this.m_rarityBanners[6] = element as RxBitmap;
                                                                                    this.m_rarityBanners[6].visible = false;
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (name == "tagYellow")
                                                                                    {
                                                                                        this.m_rarityBanners[7] = element as RxBitmap;
                                                                                        this.m_rarityBanners[7].visible = false;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
         
        }

        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
            // Covers the case where data was set before the skin finished building.
            this.UpdateUIElements();
        }

        public virtual RxUI3DElement GetChildByElementId(string id)
        {
            // Only the start button can be looked up by id; every other id returns null.
            if (id == "btnStart")
            {
                return this.m_btnStart;
            }
            return null;
        }

        private void OnStartButtonClicked()
        {
            // The parent dialog is told first, then the start request is sent with this quest's
            // id. The cell's own display is not changed here.
            if (this.m_parentDialog != null)
            {
                this.m_parentDialog.HandleQuestStarted();
            }
            RxOfflineProgression_StartQuest message = new RxOfflineProgression_StartQuest();
            message.questId = this.m_questData.questId;
            RxTransactionServer.instance.SendMessage(message);
        }

        private void OnCollectButtonClicked()
        {
            string rewardItemName;
            RxItemRecord rewardItem;
            if (this.m_questData == null)
            {
                RxLog.Error("Attempted to collect an offline question without any data assigned.", null);
                return;
            }

            // The shared rewardItem column wins. A class-specific column is read only when that
            // column is empty or null.
            rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("rewardItem", this.m_questData.questId);
            if (rewardItemName == (string.Empty) || rewardItemName == null)
            {
                RxHeroLocal localHero = RxHeroLocal.FindPlayer();
                if (localHero != null)
                {
                    uint heroClass = localHero.GetPlayerClass();
                    // Class 0 reads the knight column, 1 the archer column, and any other class
                    // value the wizard column. With no local hero the name stays as read, and the
                    // error branch below logs the quest id.
                    if (heroClass == 0)
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("knightRewardItem", this.m_questData.questId);
                    }
                    else
                        if (heroClass == 1)
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("archerRewardItem", this.m_questData.questId);
                    }
                    else
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("wizardRewardItem", this.m_questData.questId);
                    }
                }
            }
            if (PSConverter.ToBoolean(rewardItemName))
            {
                Vector<RxInventory_ItemDescription> desiredItems = new Vector<RxInventory_ItemDescription>();
                // A reward string is either an item name alone or a quantity and a name separated
                // by a space. Example: "3 potion" gives quantity 3 and item potion, while a single
                // token gets quantity 1. Tokens after the second are ignored.
                _root.Array splitItemName = _root.String.split(rewardItemName, " ", System.Int32.MaxValue);
                string itemName = string.Empty;
                int quantity = 1;
                if (splitItemName.length > 1)
                {
                    itemName = splitItemName[1] as string;
                    quantity = PSConverter.ToInt(splitItemName[0]);
                } else
                {
                    itemName = splitItemName[0] as string;
                }
                rewardItem = RxItemRecord.CreateFromObject(itemName);
                rewardItem.SetQuantity((uint)(quantity));
                desiredItems.push(rewardItem.GetInventoryItemDescription());
                // The capacity still needed for the reward decides the outcome: only a cost of 0
                // completes the quest here.
                int capacityCostForDesiredItems = RxInventoryManager.CalculateCapacityNeededForItems(desiredItems);
                if (capacityCostForDesiredItems == 0)
                {
                    // The cell switches to its completed look at once, before the finish message
                    // is sent and the reward dialog opens.
                    if (this.m_btnCollect != null)
                    {
                        this.m_btnCollect.visible = false;
                    }
                    if (this.m_checkMark != null)
                    {
                        this.m_checkMark.visible = true;
                    }
                    if (this.m_completedFilter != null)
                    {
                        this.m_completedFilter.visible = true;
                    }
                    RxOfflineProgression_FinishQuest finishQuestMessage = new RxOfflineProgression_FinishQuest();
                    finishQuestMessage.questId = this.m_questData.questId;
                    RxTransactionServer.instance.SendMessage(finishQuestMessage);
                    Rx3DDialogManager.instance.ShowOfflineQuestRewardDialog(rewardItemName);
                }
                else
                {
                    // Otherwise the quest stays collectable, and the add-capacity dialog is shown
                    // with the missing amount.
                    RxStore_OfferInfo capacityOfferInfo = RxStore.instance.GetInventoryCapacityOffer(capacityCostForDesiredItems);
                    RxPurchaseManager3D.ShowAddInventoryCapacityDialog(false, capacityCostForDesiredItems);
                }
            } else
            {
                RxLog.Error("Couldn\'t find rewardItemName for collection of offline quest.", Object_fn.Object(new string[] { "questId" }, new object[] { this.m_questData.questId }));
            }
        }

        private void UpdateFromData(Event e = null, bool isForce = false)
        {
            // GetData is cast to slot state. Any other data type leaves m_questData null, and
            // UpdateUIElements then returns without changes.
            this.m_questData = (this.GetData() as RxOfflineProgression_SlotState);
            this.UpdateUIElements();
        }

        private void UpdateUIElements()
        {
            double now;
            string titleId;
            int duration;
            int xp;
            string localizedTime;
            double questEndTime;
            string localizedTimeRemainingData;
            // Needs both quest data and created children. SetData and OnChildrenCreated each call
            // this method, so the later of the two does the work.
            if (this.m_questData == null || !this.m_childrenCreated)
            {
                return;
            }
            now = RxDate.Now(true);
            titleId = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("titleId", this.m_questData.questId);
            duration = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("durationMinutes", this.m_questData.questId, 0);
            // The CSV duration in minutes is shortened by the guild skill effect for stat type
            // 431, used as a fraction through one minus the effect. Example: 60 minutes with an
            // effect of 0.25 becomes 45.
            duration = PSConverter.ToInt(duration * (1d - RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(431)));
            if (this.m_questTitle != null)
            {
                this.m_questTitle.SetLocaleId(titleId);
            }
            if (this.m_earnedSquireXP != null)
            {
                xp = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("xpValue", this.m_questData.questId, 0);
                this.m_earnedSquireXP.SetLocaleId("offline_quest_xp_value", Array_fn.Array(new object[] { xp }));
            }
            if (this.m_taskCompleteTime != null)
            {
                // The label takes seconds, so 45 minutes is passed as 2700.
                localizedTime = RxLocalizedDate.SecondsToLocalizedTimeString((uint)(duration * 60), 3, 3, false, 0, 2);
                this.m_taskCompleteTime.SetLocaleId("offline_quest_time_to_complete", Array_fn.Array(new object[] { localizedTime }));
            }
            // Banners do not depend on state. HideAll then resets the state-dependent parts so
            // that only the branch below decides what shows.
            this.SetRarityBanner(RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("rarity", this.m_questData.questId));
            this.HideAll();
            if (this.m_questData.state == "inprogress")
            {
                // The end time is the interaction date plus the duration in milliseconds, and is
                // compared with now in that same unit. Example: 45 minutes adds 2,700,000.
                questEndTime = (this.m_questData.questInteractionDate + duration * 60 * 1000);
                // Once the end time has passed, the countdown gives way to the collect button.
                if (now > questEndTime)
                {
                    if (this.m_timeRemainingLabel != null)
                    {
                        this.m_timeRemainingLabel.visible = false;
                    }
                    if (this.m_btnCollect != null)
                    {
                        this.m_btnCollect.visible = true;
                    }
                }
                else
                {
                    if (this.m_timeRemainingLabel != null)
                    {
                        localizedTimeRemainingData = RxLocalizedDate.GetDateString(questEndTime, now, 105, false);
                        this.m_timeRemainingLabel.visible = true;
                        this.m_timeRemainingLabel.SetLocaleId("dialog_offline_progression_time_remaining", new _root.Array(localizedTimeRemainingData));
                    }
                }
            }
            else
            {
                // unavailable shows only the lock icon, and complete shows the check mark and
                // completed filter. Any other state string, including one not named here, shows
                // the start button.
                if (this.m_questData.state == "unavailable")
                {
                    if (this.m_lockIcon != null)
                    {
                        this.m_lockIcon.visible = true;
                    }
                }
                else
                {
                    if (this.m_questData.state == "complete")
                    {
                        if (this.m_checkMark != null)
                        {
                            this.m_checkMark.visible = true;
                        }
                        if (this.m_completedFilter != null)
                        {
                            this.m_completedFilter.visible = true;
                        }
                    }
                    else
                    {
                        if (this.m_btnStart != null)
                        {
                            this.m_btnStart.visible = true;
                        }
                    }
                }
            }
            // Same reward lookup as in OnCollectButtonClicked, used here to show the reward item
            // in the slot.
            string rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("rewardItem", this.m_questData.questId);
            if (rewardItemName == (string.Empty) || rewardItemName == null)
            {
                RxHeroLocal localHero = RxHeroLocal.FindPlayer();
                if (localHero != null)
                {
                    uint heroClass = localHero.GetPlayerClass();
                    if (heroClass == 0)
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("knightRewardItem", this.m_questData.questId);
                    }
                    else
                    if (heroClass == 1)
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("archerRewardItem", this.m_questData.questId);
                    }
                    else
                    {
                        rewardItemName = RxGlobalAssets.s_offlineProgressionCSV.GetMappedString("wizardRewardItem", this.m_questData.questId);
                    }
                }
            }
            // Without a name, the reward slot is not given a new item.
            if (rewardItemName != null)
            {
                _root.Array splitItemName = _root.String.split(rewardItemName, " ", System.Int32.MaxValue);
                string itemName = string.Empty;
                int quantity = 1;
                if (splitItemName.length > 1)
                {
                    itemName = Convert.ToString(splitItemName[1]);
                    quantity = PSConverter.ToInt(splitItemName[0]);
                }
                else
                {
                    itemName = Convert.ToString(splitItemName[0]);
                }
                RxItemRecord item = RxItemRecord.CreateFromObject(itemName);
                item.SetQuantity((uint)(quantity));
                this.m_questReward.SetHasPreviewInfo(false);
                this.m_questReward.SetData(item);
                this.m_questReward.SetTryToUsePreviewItemForTooltip(true);
            }
        }

        private void SetRarityBanner(string rarity)
        {
            // Defaults to the normal index, so a null or unknown rarity is logged and then ends up
            // with every banner hidden.
            int rarityIndex = RxOfflineQuestRenderer.RARITY_NORMAL;
            bool isKnownRarity = false;
            if (rarity != null)
            {
                if (RxOfflineQuestRenderer.s_rarityLookup == null)
                {
                    // Built on first use and shared by every renderer. Keys are the CSV rarity
                    // strings, and values are the banner slot indices.
                    RxOfflineQuestRenderer.s_rarityLookup = new Dictionary<string, int>(8)
                    {
                        {
                            "normal",
                            RxOfflineQuestRenderer.RARITY_NORMAL
                        },
                        {
                            "good",
                            RxOfflineQuestRenderer.RARITY_GOOD
                        },
                        {
                            "superior",
                            RxOfflineQuestRenderer.RARITY_SUPERIOR
                        },
                        {
                            "epic",
                            RxOfflineQuestRenderer.RARITY_EPIC
                        },
                        {
                            "legendary",
                            RxOfflineQuestRenderer.RARITY_LEGENDARY
                        },
                        {
                            "artifact",
                            RxOfflineQuestRenderer.RARITY_ARTIFACT
                        },
                        {
                            "relic",
                            RxOfflineQuestRenderer.RARITY_RELIC
                        },
                        {
                            "mythic",
                            RxOfflineQuestRenderer.RARITY_MYTHIC
                        }
                    };
                }
                int rarityValue;
                if (RxOfflineQuestRenderer.s_rarityLookup.TryGetValue(rarity, out rarityValue))
                {
                    // Every value found in the table sets isKnownRarity, so only a string missing
                    // from the table, or a null one, reaches the error log below.
                    switch (rarityValue)
                    {
                        case 8:
                            break;
                        case 0:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_NORMAL;
                                isKnownRarity = true;
                                break;
                            }
                        case 1:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_GOOD;
                                isKnownRarity = true;
                                break;
                            }
                        case 2:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_SUPERIOR;
                                isKnownRarity = true;
                                break;
                            }
                        case 3:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_EPIC;
                                isKnownRarity = true;
                                break;
                            }
                        case 4:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_LEGENDARY;
                                isKnownRarity = true;
                                break;
                            }
                        case 5:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_ARTIFACT;
                                isKnownRarity = true;
                                break;
                            }
                        case 6:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_RELIC;
                                isKnownRarity = true;
                                break;
                            }
                        case 7:
                            {
                                rarityIndex = RxOfflineQuestRenderer.RARITY_MYTHIC;
                                isKnownRarity = true;
                                break;
                            }
                    }
                }
            }
            if (!isKnownRarity)
            {
                RxLog.Error("bad rarity for apprentice mission", Object_fn.Object(new string[] { "rarity" }, new object[] { rarity }));
            }
            // Starts at 1 because slot 0, the tag background, is set after the loop. Example: epic
            // (3) shows only tagPurple among slots 1 to 7, and the background is shown too because
            // the rarity is not normal.
            for (int loopIndex = 1; loopIndex < this.m_rarityBanners.length; loopIndex++)
            {
                this.m_rarityBanners[loopIndex].visible = (loopIndex == rarityIndex);
            }
            this.m_rarityBanners[0].visible = !(rarityIndex == RxOfflineQuestRenderer.RARITY_NORMAL);
        }

        public virtual void UpdateDisplay()
        {
            // Recomputes the end time the same way as UpdateUIElements, but changes only the
            // countdown label and the collect button.
            if (this.m_questData == null)
            {
                return;
            }
            double now = RxDate.Now(true);
            int duration = RxGlobalAssets.s_offlineProgressionCSV.GetMappedInt("durationMinutes", this.m_questData.questId, 0);
            duration = PSConverter.ToInt(duration * (1d - RxGuildSkillManager.instance.GetGuildSkillEffectForStatType(431)));
            if (this.m_questData.state == "inprogress" && this.m_timeRemainingLabel != null && this.m_btnCollect != null)
            {
                double questEndTime = (this.m_questData.questInteractionDate + duration * 60 * 1000);
                // OnCollectButtonClicked shows the check mark without changing m_questData. The
                // state can therefore still read inprogress, and the visible check mark is what
                // keeps an already collected quest from getting its collect button back.
                if (now > questEndTime && !this.m_checkMark.visible)
                {
                    this.m_timeRemainingLabel.visible = false;
                    this.m_btnCollect.visible = true;
                }
                else
                {
                    this.m_timeRemainingLabel.visible = true;
                    string localizedTimeRemainingData = RxLocalizedDate.GetDateString(questEndTime, now, 105, false);
                    this.m_timeRemainingLabel.SetLocaleId("dialog_offline_progression_time_remaining", new _root.Array(localizedTimeRemainingData));
                }
            }
        }

        public virtual void SetParent(RxOfflineProgression parentDialog)
        {
            // The parent dialog is used only to report a started quest.
            this.m_parentDialog = parentDialog;
        }

        public virtual void HideAll()
        {
            // Resets every state-dependent part to hidden and leaves the banners, title, labels
            // and reward slot as they are.
            this.m_btnStart.visible = false;
            this.m_btnCollect.visible = false;
            this.m_timeRemainingLabel.visible = false;
            this.m_checkMark.visible = false;
            this.m_completedFilter.visible = false;
            this.m_lockIcon.visible = false;
        }

        public override void SetData(object value)
        {
            base.SetData(value);
            // Every assignment refreshes the whole cell from the new data.
            this.UpdateFromData(null, true);
        }

        private const int MIN_HEIGHT = 50;

        /// <summary>
        /// The rarity constants double as indices into m_rarityBanners, and RARITY_NUM is the slot
        /// count.
        /// </summary>
        private const int RARITY_NORMAL = 0;

        private const int RARITY_GOOD = 1;

        private const int RARITY_SUPERIOR = 2;

        private const int RARITY_EPIC = 3;

        private const int RARITY_LEGENDARY = 4;

        private const int RARITY_ARTIFACT = 5;

        private const int RARITY_RELIC = 6;

        private const int RARITY_MYTHIC = 7;

        private const int RARITY_NUM = 8;

        private RxTextLabel m_questTitle;

        private RxTextLabel m_earnedSquireXP;

        private RxTextLabel m_taskCompleteTime;

        private RxTextLabel m_timeRemainingLabel;

        private RxEquipmentSlot m_questReward;

        /// <summary>
        /// Slot state taken from SetData. Its state, questId and questInteractionDate drive
        /// everything the cell shows.
        /// </summary>
        private RxOfflineProgression_SlotState m_questData;

        private RxButton m_btnStart;

        private RxButton m_btnCollect;

        protected RxUI3DElement m_lockContainer;

        protected RxUI3DElement m_checkMark;

        protected RxUI3DElement m_completedFilter;

        protected RxUI3DElement m_lockIcon;

        protected RxOfflineProgression m_parentDialog;

        /// <summary>
        /// Length eight, one slot per banner part name. A slot stays empty until the matching skin
        /// part is added.
        /// </summary>
        private Vector<RxBitmap> m_rarityBanners = new Vector<RxBitmap>(RARITY_NUM, false);

        private static Dictionary<string, int> s_rarityLookup;
    }
}
