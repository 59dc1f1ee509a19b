/*
 * Renders one battle pet skill in a list. SetData takes an RxBattlePets_PetSkillData, finds its
 * pet group in the battle pets skills CSV, attaches a tooltip and calls UpdateDisplay, which fills
 * the labels, icon, upgrade buttons and cost displays from the CSV and RxBattlePetsManager. The
 * two buttons lead to Upgrade, which either requests the upgrade directly, opens an offer dialog
 * to buy missing purchasable resources first, or logs an error. Each request adds a one-shot
 * listener on RxBattlePetsManager; its handler removes itself, closes any offer dialog and
 * refreshes the display, and OnRemovedFromStage removes all of these listeners.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.actor;
using game.asset;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using engine.asset;
using engine.core;
using game.messages.battlepets;
using game.messages.inventory;
using game.messages.telemetry;
using game.ui.core;
using game.inventory;
using game.battlepets;
using game.scene;
using game.messages.store;

namespace game.ui3d.battlepets {
    public class RxBattlePetsSkillRenderer : RxXFLElement {

        /// <summary>
        /// Pet group read from the "group" column of the skill's CSV row; UpdateDisplay changes
        /// nothing while it is null.
        /// </summary>
        protected string m_petGroup;
        protected RxBattlePets_PetSkillData m_skillData;
        /// <summary>
        /// Offer dialog that is open between a deficit upgrade click and its response; the response
        /// handlers hide it and set it back to null.
        /// </summary>
        protected RxOfferDialog m_deficitPurchaseOfferDialog;
        protected RxTextLabel m_nameLabel;
        protected RxTextLabel m_xpLabel;
        protected RxTextLabel m_levelLabel;
        protected RxTextLabel m_unlockLabel;
        protected RxButton m_upgradeButton;
        protected RxButton m_upgradeMaxButton;
        protected RxBitmap m_icon;
        protected RxCurrencyDisplay m_upgradeResourceCostInfo;
        protected RxCurrencyDisplay m_dragonResourceCostInfo;

        public RxBattlePetsSkillRenderer() : base(null, null, false, 0) {
            mouseEnabled = true;
        }

        /// <summary>
        /// Called once per named part as the skin is built. Each part is stored and hidden until
        /// UpdateDisplay decides what to show, so a renderer without data shows nothing. The cost
        /// displays ignore the mouse and do not lay out their own label. Unknown names go only to
        /// the base class.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element) {

            if (name == "nameLabel") {
                m_nameLabel = element as RxTextLabel;
                m_nameLabel.visible = false;
            } else if (name == "xpLabel") {
                m_xpLabel = element as RxTextLabel;
                m_xpLabel.visible = false;
            } else if (name == "levelLabel") {
                m_levelLabel = element as RxTextLabel;
                m_levelLabel.visible = false;
            } else if (name == "unlockLabel") {
                m_unlockLabel = element as RxTextLabel;
                m_unlockLabel.visible = false;
            } else if (name == "upgradeButton") {
                m_upgradeButton = element as RxButton;
                m_upgradeButton.SetLocaleId("battlepet_skills_upgrade_button", null);
                m_upgradeButton.SetCallback(new Action(OnUpgradeButtonClicked), null);
                m_upgradeButton.visible = false;
            } else if (name == "upgradeMaxButton") {
                m_upgradeMaxButton = element as RxButton;
                m_upgradeMaxButton.SetLocaleId("battlepet_skills_upgrade_max_button", null);
                m_upgradeMaxButton.SetCallback(new Action(OnUpgradeMaxButtonClicked), null);
                m_upgradeMaxButton.visible = false;
            } else if (name == "icon") {
                m_icon = element as RxBitmap;
                m_icon.visible = false;
            } else if (name == "upgradeResourceCostInfo") {
                m_upgradeResourceCostInfo = element as RxCurrencyDisplay;
                m_upgradeResourceCostInfo.mouseChildren = false;
                m_upgradeResourceCostInfo.mouseEnabled = false;
                m_upgradeResourceCostInfo.SetAutoLayoutLabel(false, false);
                m_upgradeResourceCostInfo.visible = false;
            } else if (name == "dragonResourceCostInfo") {
                m_dragonResourceCostInfo = element as RxCurrencyDisplay;
                m_dragonResourceCostInfo.mouseChildren = false;
                m_dragonResourceCostInfo.mouseEnabled = false;
                m_dragonResourceCostInfo.SetAutoLayoutLabel(false, false);
                m_dragonResourceCostInfo.visible = false;
            }

            base.OnSkinPartAdded(name, element);
        }

        /// <summary>
        /// The three removals match the three addEventListener calls in Upgrade,
        /// OnDeficitOfferBuyButtonClicked and OnDeficitOfferBuyThenUpgradeButtonClicked. Without
        /// them, a renderer taken off stage during a pending request would still run its handlers
        /// when the response arrives.
        /// </summary>
        protected override void OnRemovedFromStage() {
            //Remove all listeners...
            RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnUpgradeSkillResponseEvent), false);
            RxBattlePetsManager.instance.removeEventListener("deficitPurchaseResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseResponseEvent), false);
            RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseThenUpgradeResponseEvent), false);
            base.OnRemovedFromStage();
        }

        public override void SetData(object value) {

            // Setting the same object again returns early and keeps the existing tooltip and
            // display.
            if(PSBinaryOperation.EqualityObjObj(value, _data)) {
                return;
            }

            _data = value;
            // The value must be an RxBattlePets_PetSkillData, because its csvRow is read on the
            // next line.
            m_skillData = _data as RxBattlePets_PetSkillData;
            RxAssetCSV skillData = RxGlobalAssets.s_battlePetsSkillsCSV;
            m_petGroup = skillData.GetColString("group", m_skillData.csvRow);

            // The tooltip gets the skill data with showUpgrades false. The last argument is 1 when
            // the "clickToShowInventoryTooltips" launch flag is set, and 0 otherwise.
            SetTooltip(new RxBattlePetsSkillTooltipData(m_skillData,false),"right", null, typeof(RxBattlePetsSkillTooltip),"skilltooltip","petskilltooltip",11, 0.0d, (uint)(RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips")?1:0));


            UpdateDisplay();
        }

        /// <summary>
        /// Recomputes every part from the current skill data, lock state and upgrade cost; it runs
        /// after SetData and after each upgrade response. With no skill data or no pet group
        /// nothing is changed, but InvalidateDisplayState still runs.
        /// </summary>
        public virtual void UpdateDisplay() {
            if(m_skillData != null && m_petGroup != null) {
                RxAssetCSV skillData = RxGlobalAssets.s_battlePetsSkillsCSV;
                bool isLocked = RxBattlePetsManager.instance.IsSkillLocked(m_petGroup, m_skillData.id);
                //display text
                if(m_nameLabel != null) {
                    string name = skillData.GetColString("displayName", m_skillData.csvRow);
                    // A locked skill shows only its name; an unlocked one shows the name and the
                    // current level through a formatted string.
                    if(isLocked) {
                        m_nameLabel.SetLocaleId(name, null, false);
                    } else {
                        m_nameLabel.SetLocaleId("battlepet_skills_name_level", Array_fn.Array(new object[] { name, m_skillData.skillLevel }), false);
                    }
                    m_nameLabel.visible = true;
                }

                if(m_icon != null) {
                    string icon = skillData.GetColString("icon", m_skillData.csvRow);
                    m_icon.SetUrl(icon);
                    m_icon.visible = true;
                }

                // Hidden first, so a renderer reused for an unlocked skill loses its unlock text.
                // It is shown only for a locked skill and names the pet quality required by the
                // "prereqPetQuality" column.
                if(m_unlockLabel != null) {
                    m_unlockLabel.visible = false;
                    if(isLocked) {

                        string prereqPetQuality = skillData.GetColString("prereqPetQuality", m_skillData.csvRow);
                        string prereqQualityLocId = RxInventoryUtils.GetLocIdForQualityIdentifier(prereqPetQuality);

                        m_unlockLabel.SetLocaleId("battlepet_info_skills_unlock", Array_fn.Array(new string[] { prereqQualityLocId }));
                        m_unlockLabel.visible = true;
                    }
                }

                // Failure reasons for one upgrade with purchasable resource items exempted, so
                // missing resources that can be bought do not count. Zero enables the buttons.
                uint failureReasons = GetUpgradeFailureReasons(1, true);
                bool canUpgradeNotIgnoringItems = 0 == failureReasons;

                if(m_upgradeButton != null) {
            	    m_upgradeButton.enabled = canUpgradeNotIgnoringItems;//we allow clicks to purchase deficits
                    // Visibility depends only on the lock state, so an unlocked skill at max level
                    // still shows a disabled button with a reason tooltip.
                    m_upgradeButton.visible = !isLocked;
                    if(canUpgradeNotIgnoringItems) {
            	        m_upgradeButton.SetCounterValue(1);
            	        m_upgradeButton.SetTooltip(null);//remove the tooltip
                    } else {
            	        m_upgradeButton.SetCounterValue(0);
            	        string tooltipLocId = null;
            	        // Only a mask equal to exactly one of these three values picks a tooltip;
            	        // any other mask, including a combination of them, leaves tooltipLocId
            	        // null.
            	        if(failureReasons == 32u) {
            		        tooltipLocId = "battlepet_skills_fail_max_level";
            	        } else if(failureReasons == 8u) {
            		        tooltipLocId = "battlepet_skills_fail_limited_resources";
            	        } else if(failureReasons == 16u) {
            		        tooltipLocId = "battlepet_skills_fail_resources";
            	        }
            	        m_upgradeButton.SetTooltip(tooltipLocId, "top", null, null, null, null, 11, 0.0d, (uint)(RxTarget.IsMobile() ? 1 : 0));
            	    }
                }
                // Uses the same rules and the same one-upgrade check as the single upgrade button,
                // so both buttons are always enabled or disabled together.
                if(m_upgradeMaxButton != null) {
            	    m_upgradeMaxButton.enabled = canUpgradeNotIgnoringItems;//we allow clicks to purchase deficits
                    m_upgradeMaxButton.visible = !isLocked;
                    if(canUpgradeNotIgnoringItems) {
            	        m_upgradeMaxButton.SetCounterValue(1);
            	        m_upgradeMaxButton.SetTooltip(null);//remove the tooltip
                    } else {
            	        m_upgradeMaxButton.SetCounterValue(0);
            	        string tooltipLocId = null;
            	        if(failureReasons == 32u) {
            		        tooltipLocId = "battlepet_skills_fail_max_level";
            	        } else if(failureReasons == 8u) {
            		        tooltipLocId = "battlepet_skills_fail_limited_resources";
            	        } else if(failureReasons == 16u) {
            		        tooltipLocId = "battlepet_skills_fail_resources";
            	        }
            	        m_upgradeMaxButton.SetTooltip(tooltipLocId, "top", null, null, null, null, 11, 0.0d, (uint)(RxTarget.IsMobile() ? 1 : 0));
            	    }
                }

                // Costs are shown only for an unlocked skill below its CSV max level; otherwise
                // both cost displays are hidden.
                int maxSkillLevel = skillData.GetColInt("maxSkillLevel", m_skillData.csvRow);
                if(!isLocked && m_skillData.skillLevel < maxSkillLevel) {
                    // Filled by GetUpgradeSkillCostOffer with the item list for one upgrade.
                    RxStore_OfferInfo offerInfo = new RxStore_OfferInfo();
                    // Both displays are hidden before the lookup so that costs from earlier data
                    // do not stay on screen when the new offer lacks that item.
                    if(m_upgradeResourceCostInfo != null) {
                        m_upgradeResourceCostInfo.visible = false;
                    }
                    if(m_dragonResourceCostInfo != null) {
                        m_dragonResourceCostInfo.visible = false;
                    }
                    // Cost of one upgrade. A negative errCode leaves both cost displays
                    // hidden.
                    int errCode = RxBattlePetsManager.instance.GetUpgradeSkillCostOffer(offerInfo, m_petGroup, m_skillData.id, 1, 1, RxBattlePetsManager.GetPurchasableResourceItemNames());
                    if(errCode >= 0) {
            	        dynamic costDisplayData = null;
            	        // Only the "battlepet_skill_upgrade_resource" and "dragonResource" items
            	        // have displays, and any other item in the offer is skipped. Quantities
            	        // are cast to int.
            	        foreach (RxInventory_ItemDescription item in offerInfo.items) {
            		        var itemName = item.summaryInfo.fullName;
            		        int itemQuantity = (int)item.dynamicInfo.quantity;
            		        string itemIcon = RxItemPackageAsset.GetInventoryImageUrl(itemName);
            		        if(itemName == "battlepet_skill_upgrade_resource") {
            			        if(m_upgradeResourceCostInfo != null) {
            				        // Each display gets a fresh object marked as a non-purchasable
            				        // cost for the local player. The price value is set
            				        // separately, together with the item's inventory image.
            				        costDisplayData = Object_fn.Object();
            				        costDisplayData.currencyItemName = itemName;
            				        costDisplayData.amount = itemQuantity;
            				        costDisplayData.isPurchasable = false;
            				        costDisplayData.hero = RxHeroLocal.FindPlayer();
            				        costDisplayData.isCostDisplay = true;
            				        m_upgradeResourceCostInfo.SetData(costDisplayData);
            				        m_upgradeResourceCostInfo.SetPriceValue(itemQuantity, -1, true, itemIcon);
            				        m_upgradeResourceCostInfo.visible = true;
            			        }
            		        } else if(itemName == "dragonResource") {
            			        if(m_dragonResourceCostInfo != null) {
            				        costDisplayData = Object_fn.Object();
            				        costDisplayData.currencyItemName = itemName;
            				        costDisplayData.amount = itemQuantity;
            				        costDisplayData.isPurchasable = false;
            				        costDisplayData.hero = RxHeroLocal.FindPlayer();
            				        costDisplayData.isCostDisplay = true;
            				        m_dragonResourceCostInfo.SetData(costDisplayData);
            				        m_dragonResourceCostInfo.SetPriceValue(itemQuantity, -1, true, itemIcon);
            				        m_dragonResourceCostInfo.visible = true;
            			        }
            		        }
            	        }
                    }
                } else {
                    if(m_upgradeResourceCostInfo != null) {
            	        m_upgradeResourceCostInfo.visible = false;
                    }
                    if(m_dragonResourceCostInfo != null) {
            	        m_dragonResourceCostInfo.visible = false;
                    }
                }
            }
            InvalidateDisplayState();
        }

        /// <summary>
        /// With exemptItems true, purchasable resource items are left out of the check, so the
        /// result tells whether buying them would make the upgrade possible.
        /// </summary>
        protected virtual bool CanUpgrade(int numUpgrades, bool exemptItems = false) {
            return RxBattlePetsManager.instance.CanUpgradeSkill(m_petGroup, m_skillData.id, numUpgrades, exemptItems, RxBattlePetsManager.GetPurchasableResourceItemNames());
        }

        /// <summary>
        /// Runs the same check as CanUpgrade but returns a bit mask instead of a bool.
        /// UpdateDisplay compares it with zero and with single reason values.
        /// </summary>
        protected virtual uint GetUpgradeFailureReasons(int numUpgrades, bool exemptItems = false) {
            return RxBattlePetsManager.instance.GetUpgradeSkillFailureReasons(m_petGroup, m_skillData.id, numUpgrades, exemptItems, RxBattlePetsManager.GetPurchasableResourceItemNames());
        }

        public virtual void OnUpgradeButtonClicked() {
            RxLog.Debug("RxBattlePetsSkillRenderer.OnUpgradeButtonClicked", Object_fn.Object(new string[] { "group", "skillData" }, new object[] { m_petGroup, _data }));
            Upgrade(1);
        }

        /// <summary>
        /// Requests as many upgrades as are left before the CSV max level. For example, a max of 10
        /// at level 7 calls Upgrade(3).
        /// </summary>
        public virtual void OnUpgradeMaxButtonClicked() {
            RxLog.Debug("RxBattlePetsSkillRenderer.OnUpgradeMaxButtonClicked", Object_fn.Object(new string[] { "group", "skillData" }, new object[] { m_petGroup, _data }));
            RxAssetCSV skillData = RxGlobalAssets.s_battlePetsSkillsCSV;
            var maxSkillLevel = skillData.GetColInt("maxSkillLevel", m_skillData.csvRow);
            Upgrade(maxSkillLevel - m_skillData.skillLevel);
        }

        /// <summary>
        /// Tries three paths in order: a direct request when all costs are met, a purchase offer
        /// when only purchasable items are missing, and otherwise an error log. Nothing happens
        /// without skill data.
        /// </summary>
        public virtual void Upgrade(int numUpgrades) {
            if(m_skillData != null) {
                if(CanUpgrade(numUpgrades)) {
            	    //disable upgrade button(s) until request is complete
                    if (m_upgradeButton != null) {
                	    m_upgradeButton.enabled = false;
                    }
                    if (m_upgradeMaxButton != null) {
                	    m_upgradeMaxButton.enabled = false;
                    }
                    RxBattlePetsManager.instance.RequestUpgradeSkill(m_petGroup, m_skillData.id, numUpgrades);
            	    // The listener is added right after the request. OnUpgradeSkillResponseEvent
            	    // removes it again and re-enables the buttons.
            	    RxBattlePetsManager.instance.addEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnUpgradeSkillResponseEvent), false, 0, false);
                } else if(CanUpgrade(numUpgrades, true)) {
            	    //show offer to purchase resources and then upgrade if so
            	    var offerInfo = RxBattlePetsManager.instance.GetUpgradeSkillDeficitCostOffer(m_petGroup, m_skillData.id, numUpgrades);
            	    // The dialog is kept in m_deficitPurchaseOfferDialog so the buy callback can
            	    // mark it busy and the response handler can hide it. numUpgrades is passed on
            	    // as the callback's argument.
            	    m_deficitPurchaseOfferDialog = new RxOfferDialog("purchase_dialogs","mc/itemListDialog", true, 10);
            	    m_deficitPurchaseOfferDialog.SetTitleId("battlepet_skills_purchase_resources_then_upgrade_title");
            	    m_deficitPurchaseOfferDialog.SetMessageId("battlepet_skills_purchase_resources_then_upgrade_message");
            	    m_deficitPurchaseOfferDialog.SetOffer(offerInfo);
            	    m_deficitPurchaseOfferDialog.SetBuyButtonCallback(new Action<RxOfferDialog, int>(OnDeficitOfferBuyThenUpgradeButtonClicked), numUpgrades);
            	    m_deficitPurchaseOfferDialog.ShowModal();
                } else {
                    // Both masks are logged, with and without purchasable items exempted. The "_"
                    // prefix turns each number into a string.
                    int failureReasons = (int)GetUpgradeFailureReasons(numUpgrades);
                    int failureReasonsPurchasable = (int)GetUpgradeFailureReasons(numUpgrades, true);
                    RxLog.Error("can not upgrade skill", Object_fn.Object(new string[] { "petGroup", "skillData", "numUpgrades", "failureReasons", "failureReasonsPurchasable" }, new object[] { m_petGroup, m_skillData, "_" + numUpgrades, "_" + failureReasons, "_" + failureReasonsPurchasable }));
                }
            }
        }

        /// <summary>
        /// Buys only the missing resources, without a following upgrade. When the manager accepts
        /// the request, the dialog goes busy and OnDeficitPurchaseResponseEvent waits for the
        /// result.
        /// </summary>
        protected virtual void OnDeficitOfferBuyButtonClicked(RxOfferDialog dialog) {
            RxLog.Debug("RxBattlePetsSkillRenderer.OnDeficitOfferBuyButtonClicked");
            if(m_petGroup != null && m_skillData != null) {
                var petData = RxGlobalAssets.s_battlePetsCSV;
                var uiTelemetryInfo = RxUITelemetry.CreateUITelemetryDataObject("", "petInfo", "upgradeskillsbutton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
                if(RxBattlePetsManager.instance.RequestPurchaseDeficitUpgradeSkillResources(m_petGroup, m_skillData.id, uiTelemetryInfo)) {
            	    // Reached only after the manager accepts the request, so the dialog field must
            	    // still hold the open dialog here.
            	    m_deficitPurchaseOfferDialog.ToggleBusyState(true);
            	    RxBattlePetsManager.instance.addEventListener("deficitPurchaseResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseResponseEvent), false, 0, false);
                }
            }
        }

        /// <summary>
        /// Removes itself first, so each purchase request gets at most one call, and then closes
        /// the dialog. It does not refresh the display.
        /// </summary>
        protected virtual void OnDeficitPurchaseResponseEvent(RxBattlePetsEvent _event) {
            RxLog.Debug("RxBattlePetsSkillRenderer.OnDeficitPurchaseResponseEvent");
            RxBattlePetsManager.instance.removeEventListener("deficitPurchaseResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseResponseEvent), false);
            if(m_deficitPurchaseOfferDialog != null) {
                m_deficitPurchaseOfferDialog.Hide(false);
                m_deficitPurchaseOfferDialog = null;
            }
        }

        /// <summary>
        /// Re-enables the buttons from the one-upgrade check with purchasable items exempted, which
        /// undoes the disabling done in Upgrade. UpdateDisplay then sets them again under the full
        /// display rules.
        /// </summary>
        protected virtual void OnUpgradeSkillResponseEvent(RxBattlePetsEvent _event) {
            RxLog.Debug("RxBattlePetsSkillRenderer.OnUpgradeSkillResponseEvent");
            if(m_upgradeButton != null) {
                m_upgradeButton.enabled = CanUpgrade(1,true);
            }
            if(m_upgradeMaxButton != null) {
                m_upgradeMaxButton.enabled = CanUpgrade(1,true);
            }
            UpdateDisplay();
            // Removing the listener here limits this handler to one call per request.
            RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnUpgradeSkillResponseEvent), false);
        }

        //=================================================================
        //==========================  CALLBACKS  ==========================
        //=================================================================
        protected virtual void OnDeficitOfferBuyThenUpgradeButtonClicked(RxOfferDialog dialog, int numUpgrades) {
            // Buy button callback of the offer dialog; numUpgrades is the value given when the
            // dialog was built. The manager buys the missing resources and then requests the
            // upgrade. Only an accepted request marks the dialog busy and adds the listener.
            RxLog.Debug("RxBattlePetsSkillRenderer.OnDeficitOfferBuyThenUpgradeButtonClicked");
            if(m_petGroup != null && m_skillData != null) {
                var petData = RxGlobalAssets.s_battlePetsCSV;
                var uiTelemetryInfo = RxUITelemetry.CreateUITelemetryDataObject("", "petInfo", "upgradeskillsbutton", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName());
                if(RxBattlePetsManager.instance.RequestPurchaseDeficitUpgradeSkillResourcesThenUpgradeSkill(m_petGroup, m_skillData.id, numUpgrades, uiTelemetryInfo)) {
            	    m_deficitPurchaseOfferDialog.ToggleBusyState(true);
            	    // Listens on the same "upgradeSkillResponse" event as a direct upgrade, but
            	    // with its own handler, so the dialog can be closed when the upgrade finishes.
            	    RxBattlePetsManager.instance.addEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseThenUpgradeResponseEvent), false, 0, false);
                }
            }
        }

        /// <summary>
        /// Removes its listener, closes and drops the offer dialog, and then updates the buttons
        /// and display the same way OnUpgradeSkillResponseEvent does.
        /// </summary>
        protected virtual void OnDeficitPurchaseThenUpgradeResponseEvent(RxBattlePetsEvent _event) {
            RxBattlePetsManager.instance.removeEventListener("upgradeSkillResponse", new Action<RxBattlePetsEvent>(OnDeficitPurchaseThenUpgradeResponseEvent), false);
            if(m_deficitPurchaseOfferDialog != null) {
                m_deficitPurchaseOfferDialog.Hide(false);
                m_deficitPurchaseOfferDialog = null;
            }
            bool canUpgradeNotIgnoringItems = CanUpgrade(1, true);
            if(m_upgradeButton != null){
            	m_upgradeButton.enabled = canUpgradeNotIgnoringItems;
            }
            if(m_upgradeMaxButton != null){
            	m_upgradeMaxButton.enabled = canUpgradeNotIgnoringItems;
            }
            UpdateDisplay();
        }
    }
}
