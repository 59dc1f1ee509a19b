/*
 * Renders one store offer in a buff panel as a cell that shows the offer's first item, a buy, gold
 * buy or use button, sale and countdown labels, an owned count and a radial cooldown dial. SetData
 * stores the offer, subscribes to store update events and calls UpdateDisplayInfo, which picks the
 * visible controls from CanUse, whether the item already sits in the main inventory, the timed
 * bonus and return bonus state, and the offer's first currency. On each Update tick it polls those
 * bonus states and the countdowns, and reruns UpdateDisplayInfo when any of them changes. Clicks
 * go to OnBuyButtonClicked, which opens a confirmation dialog or requests the purchase directly;
 * on success UseItem is tried, with a hero item-change callback retrying it later. Stage add and
 * remove register and drop the locale, timed bonus, update-queue and store listeners.
 */
using engine.core;
using engine.localization;
using engine.ui;
using flash.display;
using flash.ui;
using flash.events;
using game.actor;
using game.asset;
using game.constants;
using game.events;
using game.inventory;
using game.ui.core;
using game.ui.events;
using game.ui.utils;
using game.ui3d.core;
using game.managers;
using game.network;
using game.localization;
using game.messages.abilities;
using game.messages.inventory;
using game.messages.platform;
using game.messages.store;
using game.messages.telemetry;
using game.store;
using game.ui3d.dialogs;
using game.ui3d.store;
using game.vanityskin;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Linq;
using engine.math;
using Math = engine.math.RxMath;



namespace game.ui3d.controls
{
    /// <summary>
    /// A button-derived cell whose own mouse input is switched off while its offer is applied. The
    /// buy, gold buy and use child buttons carry the clicks.
    /// </summary>
    public class RxBuffPanelDataRenderer : RxButton
    {
        #region Members

        /// <summary>
        /// Compared against m_offerTelemetryId throughout. A match sends the renderer down the
        /// return bonus paths for pricing, countdown, cooldown dial and purchase handling.
        /// </summary>
        private const string RETURN_BONUS_OFFER_NAME = "return_bonus";
        /// <summary>
        /// UpdateBoost assigns this to m_boost for the return bonus offer, so UpdateTimeRemaining
        /// takes its boost branch for that offer even though no item error supplied a stat name.
        /// </summary>
        private const string RETURN_BONUS_BOOST      = "boostXP";

        /// <summary>
        /// Boost group passed to HasBoostForStat and GetRemainingBuffTimeForStat. SetData switches
        /// it to "RetBonus*" for the return bonus offer, and the shown code has no path that sets
        /// it back.
        /// </summary>
        private string m_boostGroup = "Boost*";

        /// <summary>
        /// Child elements assigned by the RegisterSkinParts callbacks. They remain null until those
        /// callbacks run, which is why nearly every use below is guarded by a null check or by
        /// m_childrenCreated.
        /// </summary>
        private RxButton              m_buyButton          = null;
        private RxButton              m_goldBuyButton      = null;
        private RxButton              m_useButton          = null;
        /// <summary>
        /// Struck-through original price, filled from the "platinum" skin part. It is used for
        /// hard-currency sales and also for sales inside the timed bonus branch, whatever the
        /// currency. The gold counterpart is not struck through.
        /// </summary>
        private RxButton              m_originalPrice      = null;
        private RxButton              m_goldOriginalPrice  = null;
        private RxTextLabel           m_quantityLabel      = null;
        private RxTextLabel           m_saleLabel          = null;
        private RxBitmap              m_saleImage          = null;
        private RxTextLabel           m_timeRemainingLabel = null;
        private RxTextLabel           m_saleTimeRemainingLabel = null;
        private RxTextLabel           m_itemNameLabel      = null;
        private RxEquipmentSlot       m_equipmentSlot      = null;
        private RxCooldownDisplay     m_cooldownDisplay    = null;
        /// <summary>
        /// Unlike the other labels it is not hidden at registration. Its visibility is decided
        /// entirely by UpdateItemCount.
        /// </summary>
        private RxTextLabel           m_ownedLabelField         = null;
        private RxTextLabel           m_nextBlessingLabelField  = null;
        private RxUI3DElement         m_itemFrameFeatured  = null;

        /// <summary>
        /// The offer currently shown. SetData sets it only for offers with at least one item.
        /// OnStoreUpdateInitiated clears it, which stops UpdateDisplayInfo, CanUse and the cooldown
        /// dial until OnStoreUpdated feeds the offer back through SetData.
        /// </summary>
        private RxStore_OfferInfo     m_offer              = null;
        /// <summary>
        /// Kept apart from m_offer so it survives OnStoreUpdateInitiated clearing the offer.
        /// OnStoreUpdated needs it, together with m_offerAisle, to look the offer up again.
        /// </summary>
        private string                m_offerTelemetryId   = null;
        /// <summary>
        /// Last return bonus state seen by Update. A different value triggers a redisplay, and
        /// UpdateTimeRemaining checks it for cooldown before showing the next-blessing label.
        /// </summary>
        private int                   m_returnBonusState   = 0;
        private string                m_offerAisle         = null;

        /// <summary>
        /// Enables hover brightening in UpdateDisplayState and the interactive cursor, both set
        /// through SetSelectable.
        /// </summary>
        private bool                  m_selectable         = false;

        /// <summary>
        /// Item-change callback registered on the hero when UseItem could not use the item right
        /// away. UseItem's completion lambda removes it again.
        /// </summary>
        private RxCallback            m_useItemCallback    = null;
        /// <summary>
        /// Stat name taken by UpdateBoost from the suffix of the item's first use error, or the
        /// return bonus constant. While it is non-null and there is no timed bonus,
        /// UpdateTimeRemaining shows the boost countdown.
        /// </summary>
        private string                m_boost              = null;

        /// <summary>
        /// Timed bonus state for the offer's first item. Update replaces it only when the manager
        /// reports a state with a different id. OnTimedBonusUpdate clears it so the next Update
        /// reloads it.
        /// </summary>
        private RxPlatform_TimedBonusState m_timedBonusState = null;

        /// <summary>
        /// Created lazily on first use and shared by all renderers. It reads a single item's count
        /// out of the untyped result of CountItemsInInventories.
        /// </summary>
        private static PSGetIndex     s_ownedCountIndex    = null;

        #endregion Members

        #region Init

        public RxBuffPanelDataRenderer() : base() { }

        /// <summary>
        /// Each callback stores the part and, for most parts, hides it. Visibility is later granted
        /// only by UpdateDisplayInfo and the countdown methods, so a freshly skinned cell shows no
        /// button until an offer is applied.
        /// </summary>
        protected override void RegisterSkinParts()
        {
            base.RegisterSkinParts();

            DefineSkinPart("buyButton", true, (RxButton element) => 
            {
                m_buyButton = element;
                m_buyButton.SetLocaleId("button_label_buy_and_use");
                m_buyButton.visible = false;
            });
            DefineSkinPart("goldBuyButton", true, (RxButton element) => 
            {
                m_goldBuyButton = element;
                m_goldBuyButton.SetLocaleId("button_label_buy_and_use");
                m_goldBuyButton.visible = false;
            });
            DefineSkinPart("useItemButton", true, (RxButton element) => 
            {
                m_useButton = element;
                m_useButton.SetLocaleId("button_label_use");
                m_useButton.visible = false;
            });
            DefineSkinPart("platinum", true, (RxButton element) => 
            {
                m_originalPrice = element;
                m_originalPrice.ToggleStrikethrough(true);
                m_originalPrice.visible = false;
            });
            DefineSkinPart("gold", true, (RxButton element) => 
            {
                m_goldOriginalPrice = element;
                m_goldOriginalPrice.visible = false;
            });
            DefineSkinPart("quantityLabel", true, (RxTextLabel element) => 
            {
                m_quantityLabel = element;
                m_quantityLabel.visible = false;
            });
            // The purchased, new and best-seller parts are only hidden. No field keeps them, so
            // nothing in this class can show them again.
            DefineSkinPart("purchasedLabel", true, (RxTextLabel element) => 
            {
                element.visible = false;
            });
            DefineSkinPart("newField", true, (RxTextLabel element) => 
            {
                element.visible = false;
            });
            DefineSkinPart("saleLabel", true, (RxTextLabel element) => 
            {
                m_saleLabel = element;
                m_saleLabel.SetLocaleId("label_sale");
                m_saleLabel.visible = false;
            });
            DefineSkinPart("saleImage", true, (RxBitmap element) => 
            {
                m_saleImage = element;
                m_saleImage.visible = false;
            });
            DefineSkinPart("bestSellerLabel", true, (RxTextLabel element) => 
            {
                element.visible = false;
            });
            DefineSkinPart("bestSellerImage", true, (RxBitmap element) =>
            {
                element.visible = false;
            });
            DefineSkinPart("timeRemainingField", true, (RxTextLabel element) =>
            {
                m_timeRemainingLabel = element;
                m_timeRemainingLabel.visible = false;
            });
            DefineSkinPart("saleTimeRemainingField", true, (RxTextLabel element) =>
            {
                m_saleTimeRemainingLabel = element;
                m_saleTimeRemainingLabel.visible = false;
            });
            DefineSkinPart("itemLabelField", true, (RxTextLabel element) =>
            {
                m_itemNameLabel = element;
                m_itemNameLabel.visible = false;
            });
            // The slot is configured for an inspect tooltip, a lock background and no mouse input
            // on the item's children. UpdateDisplayInfo later toggles the lock background mask
            // flag on it for bonus offers.
            DefineSkinPart("equipmentSlot", true, (RxEquipmentSlot element) =>
            {
                m_equipmentSlot = element;
                m_equipmentSlot.ConfigureFlags(RxEquipmentSlot.EQUIPMENT_SLOT_FLAG_ENABLE_INSPECT_TOOLTIP | RxEquipmentSlot.EQUIPMENT_SLOT_FLAG_APPLY_LOCK_BG | RxEquipmentSlot.EQUIPMENT_SLOT_FLAG_DISABLE_ITEM_MOUSE_CHILDREN);
                m_equipmentSlot.SetAutoLayout(true);
                m_equipmentSlot.SetUseLargeItemIcons(true);
            });
            DefineSkinPart("cooldownDisplay", true, (RxCooldownDisplay element) =>
            {
                m_cooldownDisplay = element;
                m_cooldownDisplay.visible = false;
            });
            DefineSkinPart("ownedLabelField", true, (RxTextLabel element) =>
            {
                m_ownedLabelField = element;
            });
            DefineSkinPart("nextBlessing", true, (RxTextLabel element) =>
            {
                m_nextBlessingLabelField = element;
                m_nextBlessingLabelField.visible = false;
            });
            DefineSkinPart("itemFrameFeatured", true, (RxUI3DElement element) =>
            {
                m_itemFrameFeatured = element;
                m_itemFrameFeatured.visible = false;
            });
        }

        #endregion Init

        #region Update

        /// <summary>
        /// Per-tick polling driven by the UI update queue, which the renderer joins in
        /// OnAddedToStage. Changes are collected into one flag so UpdateDisplayInfo runs at most
        /// once per tick.
        /// </summary>
        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);

            // Before skin parts exist every child field is null and there is nothing to refresh.
            if (!m_childrenCreated)
                return;
            
            if (m_timeRemainingLabel != null)
            {
                // While the countdown is hidden, m_boost is recomputed so that a boost which has
                // just become active is picked up by UpdateTimeRemaining below.
                if (!m_timeRemainingLabel.visible)
                {
                    UpdateBoost();
                }

                bool stateChange = false;

                // check for return bonus state change
                if (m_offer != null && RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                {
                    int state = (int)RxReturnBonusManager.GetState();
                    if (state != m_returnBonusState)
                    {
                        stateChange = true;
                        m_returnBonusState = state;
                    }
                }

                // check for timed bonus state change
                if (m_offer != null && m_offer.items != null && m_offer.items.length > 0)
                {
                    string itemName = GetFirstItemName();
                    if (itemName != null)
                    {
                        // A null state from the manager leaves any cached state in place. A
                        // non-null state is adopted only when it is the first one or its id
                        // differs from the cached one.
                        RxPlatform_TimedBonusState timedBonusState = RxTimedBonusManager.instance.GetBonusState(itemName);
                        if (timedBonusState != null)
                        {
                            if (m_timedBonusState == null || timedBonusState.id != m_timedBonusState.id)
                            {
                                m_timedBonusState = timedBonusState;
                                stateChange = true;
                            }
                        }
                    }
                }

                // A false result means the boost countdown reached zero and hid its label, so the
                // buttons have to be recomputed.
                if (!UpdateTimeRemaining())
                {
                    stateChange = true;
                }
                // UpdateSaleTimeRemaining also returns false whenever the sale label is hidden. In
                // that case UpdateDisplayInfo runs on this tick as well.
                if (!UpdateSaleTimeRemaining())
                {
                    stateChange = true;
                }

                if (stateChange)
                {
                    UpdateDisplayInfo();
                }
            }

            // The dial is refreshed every tick, independent of the state checks above. It only
            // draws while m_offer is set.
            if (m_cooldownDisplay != null)
            {
                UpdateCooldownDisplay();
            }
        }

        /// <summary>
        /// Converts the time left into dial degrees, where 360 is a full circle. For the return
        /// bonus, remaining over total is scaled to 360 and inverted while in cooldown, so 30 of
        /// 120 left gives 90, or 270 during cooldown. Only the ratio matters, so the unit of the
        /// two manager values cancels.
        /// </summary>
        private void UpdateCooldownDisplay()
        {
            if (m_offer != null)
            {
                double currentTime = RxDate.Now();
                double remainingMS = 0;
                double totalMS = 0;
                double displayDegrees = 0;

                if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                {
                    remainingMS = RxReturnBonusManager.GetCurrentStateSecondsRemainingAsNumber();
                    totalMS = RxReturnBonusManager.GetCurrentStateDurationInSeconds();
                    displayDegrees = 360 * remainingMS / totalMS;

                    if (RxReturnBonusManager.GetState() == (int)RxReturnBonusManager.STATE_COOLDOWN)
                    {
                        displayDegrees = 360 - displayDegrees;
                    }

                    m_cooldownDisplay.SetDegrees(displayDegrees);
                }
                else if (m_timedBonusState != null)
                {
                    // expiresAt and RxDate.Now are in milliseconds and duration in seconds, hence
                    // the multiplication by 1000. For example, 15,000 ms left of a 60 s bonus
                    // gives 90 degrees.
                    remainingMS = m_timedBonusState.expiresAt - currentTime;
                    totalMS = m_timedBonusState.duration * 1000;
                    displayDegrees = 360 * remainingMS / totalMS;

                    // Once the bonus has expired, the negative remainder plus the cooldown gives
                    // the time left in cooldown, and the dial fills instead. With a cooldown of
                    // 100 s and expiry 25 s ago: 75,000 / 100,000 gives 270, so the dial shows 90.
                    if (remainingMS < 0)
                    {
                        remainingMS += m_timedBonusState.cooldown * 1000;
                        totalMS = m_timedBonusState.cooldown * 1000;
                        displayDegrees = 360 - (360 * remainingMS) / totalMS;
                    }

                    // Clamped only from below. Values over 360 pass through unchanged.
                    displayDegrees = Math.MaxNumber(0, displayDegrees);
                    m_cooldownDisplay.SetDegrees(displayDegrees);
                }
            }
        }

        #endregion Update

        #region Setters

        /// <summary>
        /// sets telemetry id
        /// </summary>
        /// <param name="telemetryId"></param>
        override public void SetTelemetryId(string telemetryId)
        {
            // Child telemetry ids are derived from m_telemetryId with fixed suffixes, so they are
            // rebuilt after the base call has set it.
            base.SetTelemetryId(telemetryId);

            if (m_buyButton != null)
            {
                m_buyButton.SetTelemetryId(m_telemetryId + ".buyButton");
            }
            if (m_goldBuyButton != null)
            {
                m_goldBuyButton.SetTelemetryId(m_telemetryId + ".goldBuyButton");
            }
            if (m_useButton != null)
            {
                m_useButton.SetTelemetryId(m_telemetryId + ".useButton");
            }
        }

        public override void SetCellIndex(int index)
        {
            // The child ids are rebuilt after the base call, so the children pick up whatever
            // m_telemetryId the base leaves after an index change.
            base.SetCellIndex(index);

            if (m_buyButton != null)
            {
                m_buyButton.SetTelemetryId(m_telemetryId + ".buyButton");
            }
            if (m_goldBuyButton != null)
            {
                m_goldBuyButton.SetTelemetryId(m_telemetryId + ".goldBuyButton");
            }
            if (m_useButton != null)
            {
                m_useButton.SetTelemetryId(m_telemetryId + ".useButton");
            }
        }

        /// <summary>
        /// sets callback to buttons
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="callbackParam"></param>
        override public void SetCallback(System.Delegate callback, Array callbackParam = null)
        {
            // UpdateDisplayInfo installs its own OnBuyButtonClicked or OnUseButtonClicked on each
            // button it shows, replacing a callback set here on those buttons.
            if (m_childrenCreated)
            {
                if (m_buyButton != null)
                {
                    m_buyButton.SetCallback(callback, callbackParam);
                }
                if (m_goldBuyButton != null)
                {
                    m_goldBuyButton.SetCallback(callback, callbackParam);
                }
                if (m_useButton != null)
                {
                    m_useButton.SetCallback(callback, callbackParam);
                }
            }
            else
            {
                // Before children exist, the call is queued with the same callback and parameter
                // so it can run again once the buttons are available.
                AddInternalInitCallback(new System.Action<System.Delegate, Array>(SetCallback), Array_fn.Array((object)new object[] { callback, callbackParam }));
            }
        }

        /// <summary>
        /// sets the offer that corresponds to this button
        /// </summary>
        /// <param name="value"></param>
        override public void SetData(object value)
        {
            // Any other type is only logged, together with game and store state, and the current
            // data and offer stay as they were.
            if (value is RxStore_OfferInfo)
            {
                this._data = value;

                // Mouse input stays off until UpdateDisplayInfo completes and restores it. If
                // children are not created yet or the offer has no items, it stays off.
                mouseEnabled = false;
                mouseChildren = false;

                if (this.m_childrenCreated == true)
                {
                    // hide buttons before we are ready to display them
                    if (m_buyButton != null)
                    {
                        m_buyButton.visible = false;
                    }
                    if (m_goldBuyButton != null)
                    {
                        m_goldBuyButton.visible = false;
                    }
                    if (m_useButton != null)
                    {
                        m_useButton.visible = false;
                    }
                    // Hides the inherited label as well. Nothing in this class shows it again.
                    if (m_labelField != null)
                    {
                        m_labelField.visible = false;
                    }

                    if (m_quantityLabel != null)
                    {
                        m_quantityLabel.text = string.Empty;
                    }

                    RxStore_OfferInfo offer = _data as RxStore_OfferInfo;

                    // An offer with zero items updates _data but leaves the previous m_offer,
                    // aisle and telemetry id in place. The items array itself is not null-checked
                    // here.
                    if (offer != null && offer.items.length > 0)
                    {
                        m_offer = offer;
                        RxStore_AisleInfo aisle = RxStore.instance.GetAisleForOffer(offer);
                        // The aisle name and telemetry id are kept so OnStoreUpdated can find the
                        // replacement offer after a store refresh.
                        m_offerAisle = aisle == null ? null : aisle.name;
                        m_offerTelemetryId = m_offer.telemetryId;

                        // Each listener is removed before being re-added, so repeated SetData
                        // calls register only once. The trailing true makes the subscription a
                        // weak reference.
                        RxStore.instance.removeEventListener(RxStore.STORE_UPDATED, new System.Action<RxStoreEvent>(OnStoreUpdated), false);
                        RxStore.instance.addEventListener(RxStore.STORE_UPDATED, new System.Action<RxStoreEvent>(OnStoreUpdated), false, 0, true);

                        RxStore.instance.removeEventListener(RxStore.STORE_UPDATE_INITIATED, new System.Action<RxStoreEvent>(OnStoreUpdateInitiated), false);
                        RxStore.instance.addEventListener(RxStore.STORE_UPDATE_INITIATED, new System.Action<RxStoreEvent>(OnStoreUpdateInitiated), false, 0, true);

                        // Only switched one way. Once this renderer has shown the return bonus
                        // offer, it keeps the "RetBonus*" group.
                        if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                        {
                            m_boostGroup = "RetBonus*";
                        }

                        UpdateDisplayInfo();
                    }
                }
            }
            else
            {
                RxLog.Error("buff panel object value is wrong type", Object_fn.Object(new string[] { "value", "gameState", "isStoreUpdating", "isStoreUpdatePending" }, new object[] { value, RxMaster.GetGameState(), RxStore.instance.IsUpdating(), RxStore.instance.IsStoreUpdatePending() }));
            }
        }
        #endregion Setters

        #region Internal


        /// <summary>
        /// update the display info for this button
        /// </summary>
        virtual protected void UpdateDisplayInfo()
        {
            // Nothing here runs before the skin parts exist or while the offer is cleared for a
            // store update.
            if (!m_childrenCreated)
                return;
            
            if (m_offer == null)
                return;
            
            double now = RxDate.Now();
            
            RxEquipmentInventory inventory = RxInventoryManager.GetLocalPlayerEquipmentInventory();
            
            if (m_labelContainer != null) 
            {
                m_labelContainer.visible = true;
            }

            // m_offer is only set to offers with items, so this is expected to be non-null here
            // and is dereferenced directly.
            RxInventory_ItemDescription item = GetFirstItemForOffer();
            string itemName = item.summaryInfo.fullName;
            RxItemRecord itemRecord = new RxItemRecord();
            itemRecord.UpdateFromDescription(item);
            
            int quantity = 0;
            // The quantity is read only when the label exists. Without the label it stays 0, and
            // that 0 is what GetItemDisplayName receives below.
            if (m_quantityLabel != null)
            {
                quantity = (int)item.dynamicInfo.quantity;
                // A single item shows no number. For example, quantity 1 clears the label, while 5
                // shows a formatted 5.
                bool showQuantity = quantity > 1;
                
                if (showQuantity)
                {
                    m_quantityLabel.SetLabelToFormattedInt(quantity);
                }
                else
                {
                    m_quantityLabel.SetLocaleId(null);
                }
            }

            bool showEquipmentSlotFrame = false;
            
            bool sale = false;
            // Both original-price labels are reset on every refresh, because only a still-running
            // sale found below turns one back on.
            if (m_originalPrice != null)
            {
                m_originalPrice.visible = false;
            }
            if (m_goldOriginalPrice != null)
            {
                m_goldOriginalPrice.visible = false;
            }
            
            // If the item can be used now, purchase or use controls are chosen. Otherwise the cell
            // falls to the countdown path further down.
            if (CanUse())
            {
                bool useForFree = false;
                // The item counts as free to use when an item with the same full name is already
                // in the main inventory. With no local player it is never free.
                RxHeroLocal player = RxHeroLocal.FindPlayer();
                if (player != null)
                {
                    RxInventory playerInventory = RxInventoryManager.GetLocalPlayerInventory(); // always get main inventory...
                    int itemSlot = playerInventory.GetIndexOfItemByName(itemName);
                    if (itemSlot != -1)
                    {
                        useForFree = true;
                    }
                }
                
                if (useForFree)
                {
                    if (m_useButton != null)
                    {
                        m_useButton.enabled = !RxStore.instance.IsUpdating();
                        m_useButton.visible = true;
                        m_useButton.SetCallback(new System.Action(OnUseButtonClicked));
                    }
                }
                else if (m_offer.currencies != null && m_offer.currencies.length > 0)
                {
                    bool showReturnBonusButton = false;
                    
                    if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                    {
                        // The return bonus button is used only when the player's computed price is
                        // exactly 0.
                        int offerPrice = RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]);
                        
                        if (0 == offerPrice)
                        {
                            showReturnBonusButton = true;
                        }
                    }
                    
                    //
                    // timed bonus
                    //
                    if (m_timedBonusState != null)
                    {
                        if (m_offer.currencies[0].price == 0)
                        {
                            if (m_buyButton != null)
                            {
                                m_buyButton.visible = false;
                            }

                            if (m_useButton != null)
                            {
                                m_useButton.enabled = !RxStore.instance.IsUpdating();

                                // The button returns only after both the bonus and its cooldown
                                // have passed. For example, with expiresAt at 1,000,000 ms and a
                                // 300 s cooldown, it shows after 1,300,000 ms. During cooldown the
                                // lock frame is requested instead, and while the bonus runs
                                // neither happens.
                                if (now > (m_timedBonusState.expiresAt + (m_timedBonusState.cooldown * 1000)))
                                {
                                    m_useButton.visible = true;
                                    m_useButton.GetTextLabel().SetLabelToFormattedInt(RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]), true);
                                    m_useButton.SetCallback(new System.Action(OnBuyButtonClicked));
                                }
                                else if (now > m_timedBonusState.expiresAt)
                                {
                                    showEquipmentSlotFrame = true;
                                }
                            }
                        }
                        else
                        {
                            if (m_useButton != null)
                            {
                                m_useButton.visible = false;
                            }
                            if (m_buyButton != null)
                            {
                                m_buyButton.enabled = !RxStore.instance.IsUpdating();
                                
                                if (now > (m_timedBonusState.expiresAt + (m_timedBonusState.cooldown * 1000)))
                                {
                                    m_buyButton.visible = true;
                                    m_buyButton.SetPriceValue(RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]), (int)m_offer.currencies[0].currency);
                                    m_buyButton.SetCallback(new System.Action(OnBuyButtonClicked));
                                }
                                else if (now > m_timedBonusState.expiresAt)
                                {
                                    showEquipmentSlotFrame = true;
                                }
                            }
                        }
                        
                        // A sale counts only while price is below originalPrice and now is still
                        // before the offer's endTime. Once endTime passes, the buy button is
                        // disabled and the store's expiration updates are switched on under the
                        // "buffpanel" key, which OnHideConfirmDialog switches off.
                        if (m_offer.currencies[0].price < m_offer.currencies[0].originalPrice)
                        {
                            if (RxDate.IsABeforeB(RxDate.Now(), m_offer.endTime))
                            {
                                sale = true;
                                
                                if (m_originalPrice != null)
                                {
                                    m_originalPrice.visible = true;
                                    m_originalPrice.SetPriceValue((int)m_offer.currencies[0].originalPrice, (int)m_offer.currencies[0].currency);
                                }
                            }
                            else  if (m_buyButton != null)
                            {
                                m_buyButton.enabled = false;
                                RxStore.instance.SetExpirationUpdatesEnabled(true, "buffpanel");
                            }
                        }
                    }
                    //
                    // return bonus
                    //
                    else if (showReturnBonusButton)
                    {
                        // This branch shows the use button labelled with the price number instead
                        // of its locale text, and wires it to the purchase path.
                        m_useButton.enabled = !RxStore.instance.IsUpdating();
                        m_useButton.visible = true;
                        m_useButton.SetLocaleId(null);
                        m_useButton.GetTextLabel().SetLabelToFormattedInt(RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]), true);
                        m_useButton.SetCallback(new System.Action(OnBuyButtonClicked));
                    }
                    // gold
                    else if (m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_SOFT_CURRENCY)
                    {
                        if (m_goldBuyButton != null)
                        {
                            m_goldBuyButton.enabled = !RxStore.instance.IsUpdating();
                            m_goldBuyButton.visible = true;
                            m_goldBuyButton.SetPriceValue(RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]), (int)m_offer.currencies[0].currency);
                            m_goldBuyButton.SetCallback(new System.Action(OnBuyButtonClicked));
                        }

                        if (m_offer.currencies[0].price < m_offer.currencies[0].originalPrice)
                        {
                            if (RxDate.IsABeforeB(RxDate.Now(), m_offer.endTime))
                            {
                                sale = true;
                                
                                if (m_goldOriginalPrice != null)
                                {
                                    m_goldOriginalPrice.visible = true;
                                    m_goldOriginalPrice.SetPriceValue((int)m_offer.currencies[0].originalPrice, (int)m_offer.currencies[0].currency);
                                }
                            }
                            else if (m_goldBuyButton != null)
                            {
                                m_goldBuyButton.enabled = false;
                                RxStore.instance.SetExpirationUpdatesEnabled(true, "buffpanel");
                            }
                        }
                    }
                    // platinum
                    else if (m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_HARD_CURRENCY)
                    {
                        if (m_buyButton != null)
                        {
                            m_buyButton.enabled = !RxStore.instance.IsUpdating();
                            m_buyButton.visible = true;
                            m_buyButton.SetPriceValue(RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]), (int)m_offer.currencies[0].currency);
                            m_buyButton.SetCallback(new System.Action(OnBuyButtonClicked));
                        }
                        
                        if (m_offer.currencies[0].price < m_offer.currencies[0].originalPrice)
                        {
                            if (RxDate.IsABeforeB(RxDate.Now(), m_offer.endTime))
                            {
                                sale = true;
                                
                                if (m_originalPrice != null)
                                {
                                    m_originalPrice.visible = true;
                                    m_originalPrice.SetPriceValue((int)m_offer.currencies[0].originalPrice, (int)m_offer.currencies[0].currency);
                                }
                            }
                            else if (m_buyButton != null)
                            {
                                m_buyButton.enabled = false;
                                RxStore.instance.SetExpirationUpdatesEnabled(true, "buffpanel");
                            }
                        }
                    }
                    else
                    {
                        // Any currency other than soft or hard leaves every button hidden and only
                        // logs the value.
                        RxLog.Error("unknown currency", Object_fn.Object(new string[] { "currency", "originalPrice" }, new object[] { m_offer.currencies[0].currency, m_offer.currencies[0].originalPrice }));
                    }
                }
            }
            else if (m_timeRemainingLabel != null)
            {
                // This offer has a 'use' button that is visible until the item
                // has been used again to initiate return bonus.  If the
                // return bonus manager has determined that the return bonus
                // may be used, but has not yet been used, check to see if the
                // current price is zero.  If so, set the equipment slot
                // frame to display a 'use this item' graphic
                if ((m_equipmentSlot != null) && (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId))
                {
                    int currentCost = RxReturnBonusManager.ComputeSpeedUpCost();
                    if (0 < currentCost)
                    {
                        showEquipmentSlotFrame = true;
                    }
                }
                
                //
                // return bonus active
                //

                UpdateBoost();
                // UpdateBoost runs first so the countdown uses a fresh m_boost. The label is then
                // forced visible even if UpdateTimeRemaining has just hidden it.
                UpdateTimeRemaining();
                m_timeRemainingLabel.visible = true;
            }
            
            // sale is set only inside the usable branch, so the countdown path always hides all
            // three sale elements.
            if (m_saleLabel != null)
            {
                m_saleLabel.visible = sale;
            }
            
            if (m_saleImage != null)
            {
                m_saleImage.visible = sale;
            }

            if (m_saleTimeRemainingLabel != null)
            {
                m_saleTimeRemainingLabel.visible = sale;
            }
            
            if (m_equipmentSlot != null)
            {
                // The slot is refreshed with the first item on every pass, with its preview info
                // switched off.
                m_equipmentSlot.visible = true;
                m_equipmentSlot.SetHasPreviewInfo(false);
                m_equipmentSlot.SetData(GetFirstItemForOffer());
            }
            
            // show the item frame behind the purchase slot.  This indicates that
            // we should 'activate' the return bonus.  If we are telling the player
            // to use the item, hide this item frame, which indicates we are waiting
            // for confirmation from the server that we have activated the bonus.
            if ((RETURN_BONUS_OFFER_NAME == m_offerTelemetryId) || (null != m_timedBonusState))
            {
                if (m_itemFrameFeatured != null)
                {
                    m_itemFrameFeatured.visible = !showEquipmentSlotFrame;
                }
                
                // Mask the shadow for the return bonus reward.  While disabled, the
                // shadow prevents the normally unlocked icon from glowing.
                if (m_equipmentSlot != null)
                {
                    m_equipmentSlot.SetConfigFlag(RxEquipmentSlot.EQUIPMENT_SLOT_FLAG_APPLY_LOCK_BG_MASK, showEquipmentSlotFrame);
                }

                // The cooldown dial follows the countdown label's visibility, and only for bonus
                // offers. For other offers its visibility is left as it was.
                if (m_cooldownDisplay != null && m_timeRemainingLabel != null)
                {
                    m_cooldownDisplay.visible = m_timeRemainingLabel.visible;
                }
            }
            
            // Buy buttons with currency (currently) render a text label and not a rich text
            // label.  Thus, we need to know the currency type, so we cannot simply set a valid
            // missing locale id.  SetPriceValue(...) renders the rich text box.
            if (m_buyButton != null)
            {
                RxBitmap background = m_buyButton.GetBackgroundDisplay();
                if (background != null)
                {
                    // we have to know which background to load
                    if (m_offer.currencies != null && m_offer.currencies.length > 0 && m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_SOFT_CURRENCY)
                    {
                        background.url = "buttons/btn_gold_lg.jxr";
                    }
                    else
                    {
                        background.url = "buttons/btn_blue.jxr";
                    }
                }
            }
            
            // set the item's name
            if (m_itemNameLabel != null)
            {
                string itemDisplayName = RxInventoryUtils.GetItemDisplayName(itemName, quantity);
                if (itemDisplayName != null)
                {
                    m_itemNameLabel.visible = true;
                    m_itemNameLabel.text = itemDisplayName;
                }
            }

            UpdateItemCount();

            // Restores the mouse input that SetData switched off, so the cell accepts clicks only
            // after a complete refresh.
            mouseEnabled = true;
            mouseChildren = true;
        }
        /// <summary>
        /// update how many of this item you own
        /// </summary>
        virtual protected void UpdateItemCount()
        {
            // Only equippable items, consumables, and vanity skins whose base definition is
            // already unlocked show an owned count. Otherwise, including when no offer is set, the
            // label is hidden.
            if (m_ownedLabelField != null)
            {
                bool shouldDisplayOwnedLabelField = false;
                if (m_offer != null)
                {
                    string itemName = GetFirstItemName();
                    RxItemRecord itemRecord = RxItemRecord.CreateFromObject(itemName);
                    
                    shouldDisplayOwnedLabelField = (itemRecord.IsEquippableType()
                                                    || itemRecord.IsConsumable()
                                                    || (itemRecord.IsVanitySkin()
                                                        && RxVanitySkinManager.IsVanitySkinUnlocked(itemRecord.GetBaseDefinition())));
                    if (shouldDisplayOwnedLabelField)
                    {
                        // Counts the item by name across the main and equipment inventories. The
                        // result is indexed dynamically by item name to get this item's count for
                        // the "store_num_items_owned" text.
                        object ownedCountObj = RxInventoryManager.CountItemsInInventories(
                            Vector_fn.Vector<string>((object)Array_fn.Array((object)new string[] { itemName })),
                            Vector_fn.Vector<int>((object)Array_fn.Array((object)new int[] { RxInventoryConstants.LOCAL_PLAYER_MAIN_INVENTORY_INDEX, RxInventoryConstants.LOCAL_PLAYER_EQUIPMENT_INVENTORY_INDEX })));
                        if (s_ownedCountIndex == null)
                        {
                            s_ownedCountIndex = new PSGetIndex();
                        }
                        object ownedCount = s_ownedCountIndex.GetIndexToUntyped(ownedCountObj, itemName);
                        m_ownedLabelField.SetLocaleId("store_num_items_owned", Array_fn.Array((object)new object[] { ownedCount }));
                    }
                }
                m_ownedLabelField.visible = shouldDisplayOwnedLabelField;
            }
        }
        
        /// <summary>
        /// While busy the whole renderer is disabled, the spinner runs, and the label container and
        /// offer button are hidden. Passing false reverses all of it.
        /// </summary>
        override public void ToggleBusyIndicator(bool value)
        {
            m_busy = value;

            if (value == true)
            {
                this.enabled = false;

                if (m_busyIndicator != null)
                {
                    m_busyIndicator.Start();
                }
            }
            else
            {
                this.enabled = true;

                if (m_busyIndicator != null)
                {
                    m_busyIndicator.Stop();
                }
            }

            if (m_labelContainer != null)
            {
                m_labelContainer.visible = !value;
            }
            
            
            // Turning busy off shows the offer's button again through SetButtonVisible, whatever
            // UpdateDisplayInfo last decided. Callers that want it hidden call
            // SetButtonVisible(false) afterwards.
            SetButtonVisible(!value);
        }
        
        /// <summary>
        /// Shows or hides the button that matches the offer, mirroring the choices in
        /// UpdateDisplayInfo. Unlike that method, it tests the player price rather than the listed
        /// price in the timed bonus case. It also ignores bonus windows and sale expiry.
        /// </summary>
        virtual protected void SetButtonVisible(bool value)
        {
            if (m_offer != null)
            {
                bool useForFree = false;
                RxHeroLocal player = RxHeroLocal.FindPlayer();
                if (player != null)
                {
                    RxInventory playerInventory = RxInventoryManager.GetLocalPlayerInventory(); // always get main inventory...
                    RxInventory_ItemDescription itemDescription = GetFirstItemForOffer();
                    string itemName = itemDescription.summaryInfo.fullName;
                    int itemSlot = playerInventory.GetIndexOfItemByName(itemName);
                    if (itemSlot != -1)
                    {
                        useForFree = true;
                    }
                }

                // This block does not return, so the free-to-use and currency checks below still
                // run and may toggle a second button in the same call.
                if (m_timedBonusState != null)
                {
                    int offerPrice = RxPurchaseManager3D.GetPriceForPlayer(m_offer, m_offer.currencies[0]);
                    if (0 == offerPrice)
                    {
                        if (m_useButton != null)
                        {
                            m_useButton.visible = value;
                        }
                    }
                    else if (m_buyButton != null)
                    {
                        m_buyButton.visible = value;
                    }
                }
                
                if (useForFree)
                {
                    if (m_useButton != null)
                    {
                        m_useButton.visible = value;
                    }
                }
                else if (m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_SOFT_CURRENCY) 
                {
                    // gold
                    if (m_goldBuyButton != null)
                    {
                        m_goldBuyButton.visible = value;
                    }
                }
                else if (m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_HARD_CURRENCY) 
                {
                    // platinum
                    if (m_buyButton != null)
                    {
                        m_buyButton.visible = value;
                    }
                }
                else
                {
                    // Only soft and hard currency have a button. Any other value is logged and
                    // nothing is toggled.
                    RxLog.Error("unknown currency", Object_fn.Object(new string[] { "currency", "originalPrice" }, new object[] { m_offer.currencies[0].currency, m_offer.currencies[0].originalPrice }));
                }  
            }
        }
        
        /// <summary>
        /// Sets or clears the interactive cursor. Hover brightening in UpdateDisplayState is
        /// applied only while the cell is selectable.
        /// </summary>
        public virtual void SetSelectable(bool value)
        {
            m_selectable = value;
            m_rollOverCursor = value ? RxCursorConstants.INTERACTIVE : null;
        }
        
        #endregion Internal
        
        // toggle highlighting
        override protected void UpdateDisplayState()
        {
            // When the cell is not selectable, the color transform is left untouched, including
            // any brightening applied before.
            if (m_selectable)
            {
                if (IsMouseOver())
                {
                    transform.colorTransform = RxUIColorUtils.BRIGHTEN_TRANSFORM;
                }
                else
                {
                    transform.colorTransform = RxUIColorUtils.NORMAL_TRANSFORM;
                }
            }
        }
        
        /// <summary>
        /// A confirmation dialog appears for offers with more than one item, or for single-item
        /// offers paid in hard currency at a price above 0. For example, one item for 500 gold is
        /// bought directly, while one item for 50 platinum asks first.
        /// </summary>
        virtual protected void OnBuyButtonClicked()
        {
            if (null != m_offer)
            {
                bool showConfirmation = (m_offer.items.length > 1);
                if (!showConfirmation && null != m_offer.currencies && m_offer.currencies.length > 0)
                {
                    bool purchaseWithHC = ((m_offer.currencies[0].currency == (uint)RxCurrencyConstants.TYPE_HARD_CURRENCY) && (0 < m_offer.currencies[0].price));
                    showConfirmation = purchaseWithHC;
                }
                
                if (showConfirmation)
                {
                    // in order to make replacing an inventory item until the inventory notifies the game that it has changed
                    RxUI.addEventListener(RxUIEvent.INVENTORY_UPDATED, new System.Action<RxUIEvent>(OnInventoryUpdated));
                    
                    RxOfferDialog dialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
                    dialog.SetTitleId("store_confirm_dialog_title");
                    dialog.SetMessageId("buff_panel_confirm_dialog_message");
                    dialog.SetButtonLabelId("button_label_buy_and_use");
                    dialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2(RxTelemetryUIConstants.SCREEN_BUFF_PANEL, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), m_offer.offerId));
                    
                    dialog.SetOffer(m_offer);
                    // The dialog is set to use the item automatically. OnPurchaseResponse is not
                    // involved on this path.
                    dialog.SetAutoUseItem(true);
                    dialog.SetHideCallback(new System.Action(OnHideConfirmDialog));
                    dialog.ShowModal(false);
                    return;
                }
                else
                {
                    RxTelemetry_UIInfo telemetryData = RxUITelemetry.CreateUITelemetryDataObject2(RxTelemetryUIConstants.SCREEN_BUFF_PANEL, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), m_offer.offerId);
                    // The contextId is added only on the direct purchase path, not to the dialog's
                    // telemetry.
                    telemetryData.contextId = "RxBuffPanelDataRenderer";
                    
                    bool requestWasSent = RxPurchaseManager3D.RequestPurchase(m_offer, new System.Action<RxStore, RxStore_PurchaseResponseMessage>(OnPurchaseResponse), telemetryData);
                    
                    // The busy state starts only when a request actually went out.
                    // OnPurchaseResponse ends it.
                    if (requestWasSent)
                    {
                        ToggleBusyIndicator(true);
                    }
                }
            }
        }
        
        private void OnInventoryUpdated(RxUIEvent @event)
        {
            // Updates for any other actor are ignored and the subscription stays, so the first
            // local-player update is the one that refreshes and unsubscribes.
            if (@event.data != RxHeroLocal.FindPlayer())
            {
                // for now only update if it's the local player
                return;
            }
            
            UpdateDisplayInfo();
            
            RxUI.removeEventListener(RxUIEvent.INVENTORY_UPDATED, new System.Action<RxUIEvent>(OnInventoryUpdated));
        }
        
        /// <summary>
        /// callback for purchase manager
        /// </summary>
        /// <param name="store"></param>
        /// <param name="msg"></param>
        virtual protected void OnPurchaseResponse(RxStore store, RxStore_PurchaseResponseMessage msg)
        {
            // On success the item is used now if possible. Otherwise a hero item-change callback
            // is registered so the use is retried when the purchased item arrives. The return
            // bonus offer skips the use step.
            switch (msg.response)
            {
                case RxStore_PurchaseResponse.RESPONSE_SUCCESS:
                {
                    if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                    {
                    }
                    else if (!UseItem())
                    {
                        RxHeroLocal hero = RxHeroLocal.FindPlayer();
                        if (hero != null)
                        {
                            m_useItemCallback = new RxCallback(new System.Action<RxActor>(OnItemUpdateAfterPurchase));
                            hero.AddItemChangeCallback(m_useItemCallback);
                        }
                    }
                    ToggleBusyIndicator(false);
                    // This must follow ToggleBusyIndicator(false), which shows the button again.
                    // The two calls together leave the purchased offer's button hidden.
                    SetButtonVisible(false); // doing this even if the item is scheduled to be used...
                } break;
                default:
                {
                    // Any non-success response only ends the busy state, which makes the buy
                    // button visible again for another try.
                    ToggleBusyIndicator(false);
                } break;
            }
        }
        
        /// <summary>
        /// Returns true only when an item with the first item's name is in inventory 0, can be
        /// used, and hero.UseItem accepted it. The completion lambda removes any pending
        /// item-change callback, so the retry path stops once a use completes.
        /// </summary>
        virtual protected bool UseItem()
        {
            bool itemWasUsed = false;
            if (m_offer != null)
            {
                RxHeroLocal hero = RxHeroLocal.FindPlayer();
                if (hero != null)
                {
                    RxInventory playerInventory = RxInventoryManager.GetLocalPlayerInventory(0);
                    RxInventory_ItemDescription itemDescription = GetFirstItemForOffer();
                    string itemName = itemDescription.summaryInfo.fullName;
                    int itemSlot = playerInventory.GetIndexOfItemByName(itemName);
                    if (itemSlot != -1)
                    {
                        RxItemRecord itemRecord = playerInventory.GetItemAtIndex(itemSlot);
                        if (itemRecord.CanBeUsed())
                        {
                            itemWasUsed = hero.UseItem(itemRecord,
                                                       () =>
                                                       {
                                                           if (m_useItemCallback != null)
                                                           {
                                                               hero.RemoveItemUpdateCallback(m_useItemCallback);
                                                           }
                                                       });
                        }
                    }
                }
            }
            return itemWasUsed;
        }
        
        /// <summary>
        /// Fires on every item change of the hero and retries the use. The callback is removed only
        /// from UseItem's completion lambda.
        /// </summary>
        virtual protected void OnItemUpdateAfterPurchase(RxActor actor)
        {
            UseItem();
        }
        
        virtual protected void OnHideConfirmDialog()
        {
            // Switches off the expiration updates that UpdateDisplayInfo enables under the same
            // "buffpanel" key when a sale has ended.
            RxStore.instance.SetExpirationUpdatesEnabled(false, "buffpanel");
        }
        
        /// <summary>
        /// Follows the same use-or-retry sequence as a successful purchase, without buying
        /// anything.
        /// </summary>
        virtual protected void OnUseButtonClicked()
        {
            if (m_offer != null)
            {
                if (!UseItem())
                {
                    RxHeroLocal hero = RxHeroLocal.FindPlayer();
                    if (hero != null)
                    {
                        m_useItemCallback = new RxCallback(new System.Action<RxActor>(OnItemUpdateAfterPurchase));
                        hero.AddItemChangeCallback(m_useItemCallback);
                    }
                }
                ToggleBusyIndicator(false);
                SetButtonVisible(false); // doing this even if the item is scheduled to be used...
            }
        }
        
        /// <summary>
        /// For the return bonus, the item counts as usable only during cooldown once
        /// ComputeSpeedUpCost is 0 or less. For other offers the result is false only when the
        /// first use error starts with "checkboost_" or "checkduplicate_". Any other error, or
        /// none, gives true.
        /// </summary>
        virtual protected bool CanUse()
        {
            if (!m_childrenCreated)
            {
                return false;
            }
            
            if (m_offer != null)
            {
                if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                {
                    if (RxReturnBonusManager.GetState() == (int)RxReturnBonusManager.STATE_COOLDOWN)
                    {
                        int currPrice = RxReturnBonusManager.ComputeSpeedUpCost();
                        if (0 >= currPrice)
                        {
                            return true;
                        }
                    }
                    
                    return false;
                }
                else
                {
                    RxInventory_ItemDescription itemDescription = GetFirstItemForOffer();
                    
                    RxItemRecord itemRecord = new RxItemRecord();
                    itemRecord.UpdateFromDescription(itemDescription);
                    
                    Vector<string> errors = new Vector<string>();
                    if (!itemRecord.CanBeUsed(errors) && (errors.length > 0))
                    {
                        if (RxString.BeginsWith(errors[0], "checkboost_"))
                        {
                            // cannot show this button, already under the same effect
                            return false;
                        }
                        else if (RxString.BeginsWith(errors[0], "checkduplicate_"))
                        {
                            // cannot show this button, don't have the ability to apply another boost
                            return false;
                        }
                    }
                    
                    return true;    
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns false only when the boost countdown reaches zero or its stat name is not
        /// recognised. The timed bonus path and the no-countdown case always return true.
        /// </summary>
        virtual protected bool UpdateTimeRemaining()
        {
            if (m_timeRemainingLabel != null && m_timedBonusState != null)
            {
                if (m_nextBlessingLabelField != null)
                {
                    m_nextBlessingLabelField.visible = false;
                }

                int secondsLeft;
                double now = RxDate.Now();
                double allTimeUntilNextBonusMS = m_timedBonusState.expiresAt + (m_timedBonusState.cooldown * 1000);

                // Three phases: while the bonus runs, the time until expiresAt is shown; during
                // cooldown, the time until expiresAt plus cooldown is shown with the next-bonus
                // label; afterwards the label hides and buttons show. Seconds round up, so 61,500
                // ms left displays 62 s.
                if (RxDate.IsAAfterB(m_timedBonusState.expiresAt, now))
                {
                    secondsLeft = (int)_root.Math.ceil((m_timedBonusState.expiresAt - now) / 1000);
                    m_timeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(secondsLeft, RxLocalizedDate.TIME_COLON_FORMAT));
                    m_timeRemainingLabel.visible = true;
                    SetButtonVisible(false);
                }
                else if (RxDate.IsAAfterB(allTimeUntilNextBonusMS, now))
                {
                    secondsLeft = (int)_root.Math.ceil((allTimeUntilNextBonusMS - now) / 1000);
                    m_timeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(secondsLeft, RxLocalizedDate.TIME_COLON_FORMAT));
                    m_timeRemainingLabel.visible = true;
                    SetButtonVisible(false);

                    if (m_nextBlessingLabelField != null)
                    {
                        m_nextBlessingLabelField.SetLocaleId("label_timed_bonus_next_description");
                        m_nextBlessingLabelField.visible = true;
                    }
                }
                else
                {
                    m_timeRemainingLabel.visible = false;
                    SetButtonVisible(true);
                }
                return true;
            }
            // The boost path shows the label and hides the buttons on first entry. The locale text
            // set here is replaced by the time text whenever time remains.
            if (m_timeRemainingLabel != null && m_boost != null)
            {
                if (m_timeRemainingLabel.visible == false)
                {
                    m_timeRemainingLabel.visible = true;
                    SetButtonVisible(false);
                }
                m_timeRemainingLabel.SetLocaleId("buff_panel_party_buff");

                double remainingTime = 0;

                if (m_nextBlessingLabelField != null)
                {
                    m_nextBlessingLabelField.visible = false;
                }

                if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                {
                    remainingTime = RxReturnBonusManager.GetCurrentStateSecondsRemainingAsNumber();
                }
                else
                {
                    RxHeroLocal player = RxHeroLocal.FindPlayer();
                    if (player != null)
                    {
                        int statTypeIndex = (int)RxAbilities_StatType.STAT_TOTAL;
                        try
                        {
                            // valueOf throws ArgumentError for a name that is not a stat type. The
                            // catch leaves remainingTime at 0, which hides the label and returns
                            // false.
                            statTypeIndex = (int)RxAbilities_StatType.valueOf(m_boost);
                            if (player.HasBoostForStat(statTypeIndex, m_boostGroup))
                            {
                                remainingTime = player.GetRemainingBuffTimeForStat(statTypeIndex, m_boostGroup);
                            }
                        }
                        catch (ArgumentError)
                        {

                        }
                    }
                }

                // A remaining time of 0 or less hides the label and reports false. Update treats
                // that as a state change.
                if (remainingTime > 0)
                {
                    int displaySeconds = (int)_root.Math.ceil(remainingTime);
                    m_timeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(displaySeconds, RxLocalizedDate.TIME_COLON_FORMAT));

                    // The next-blessing label depends on the return bonus state cached by Update,
                    // not on a fresh read.
                    if (m_nextBlessingLabelField != null && m_returnBonusState == (int)RxReturnBonusManager.STATE_COOLDOWN)
                    {
                        m_nextBlessingLabelField.SetLocaleId("label_blessing_next_description");
                        m_nextBlessingLabelField.visible = true;
                    }
                }
                else
                {
                    m_timeRemainingLabel.visible = false;
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Works only while the sale label is visible. A hidden label returns false, and no label
        /// at all returns true. Once endTime has passed, the label is hidden but true is still
        /// returned for that call.
        /// </summary>
        virtual protected bool UpdateSaleTimeRemaining()
        {
            if (m_saleTimeRemainingLabel != null)
            {
                if (m_saleTimeRemainingLabel.visible)
                {
                    bool turnOff = true;
                    if (m_offer != null)
                    {
                        int displaySeconds = RxDate.GetSecondsFromAUntilB(RxDate.Now(), m_offer.endTime);
                        if (displaySeconds >= 0)
                        {
                            m_saleTimeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(displaySeconds, RxLocalizedDate.TIME_COLON_FORMAT));
                            turnOff = false;
                        }
                    }
                    if (turnOff)
                    {
                        m_saleTimeRemainingLabel.visible = false;
                    }
                    
                }
                else
                {
                    return false;
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// Leaves m_boost unchanged when no offer is set or when the first error has neither
        /// prefix. Otherwise it sets the return bonus constant or the error suffix.
        /// </summary>
        virtual protected void UpdateBoost()
        {
            if (m_offer != null)
            {
                if (RETURN_BONUS_OFFER_NAME == m_offerTelemetryId)
                {
                    m_boost = RETURN_BONUS_BOOST;
                }
                else
                {
                    RxInventory_ItemDescription itemDescription = GetFirstItemForOffer();
                    
                    RxItemRecord itemRecord = new RxItemRecord();
                    itemRecord.UpdateFromDescription(itemDescription);
                    
                    Vector<string> errors = new Vector<string>();
                    if (!itemRecord.CanBeUsed(errors) && (errors.length > 0))
                    {
                        if (RxString.BeginsWith(errors[0], "checkboost_"))
                        {
                            // 11 and 15 are the lengths of the "checkboost_" and "checkduplicate_"
                            // prefixes, so only the stat name remains. For example, "checkboost_X"
                            // gives "X".
                            m_boost = String.substr(errors[0], 11);
                        }
                        else if (RxString.BeginsWith(errors[0], "checkduplicate_"))
                        {
                            m_boost = String.substr(errors[0], 15);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null when there is no offer or it has no items. Several callers dereference the
        /// result directly and rely on m_offer having items.
        /// </summary>
        virtual protected RxInventory_ItemDescription GetFirstItemForOffer()
        {
            if ((null != m_offer) && (null != m_offer.items) && (m_offer.items.length > 0))
            {
                return m_offer.items[0];
            }
            return null;
        }
        
        /// <summary>
        /// Returns null when there is no first item, which makes the comparison in
        /// OnItemDescriptionUpdateMessage fail.
        /// </summary>
        virtual protected string GetFirstItemName()
        {
            RxInventory_ItemDescription itemDescription = GetFirstItemForOffer();
            if (itemDescription != null)
            {
                return itemDescription.summaryInfo.fullName as string;
            }
            return null;
        }
        
        //
        // public interface
        //

        virtual public void OnBuffAdded(string buffGroupName)
        {
            // Acts only when the new buff makes the item unusable. It hides every button first,
            // because UpdateDisplayInfo then takes the countdown path, which shows no button
            // itself.
            if (!CanUse())
            {
                if (m_buyButton != null)
                {
                    m_buyButton.visible = false;
                }
                if (m_goldBuyButton != null)
                {
                    m_goldBuyButton.visible = false;
                }
                if (m_useButton != null)
                {
                    m_useButton.visible = false;
                }
                
                UpdateDisplayInfo();
            }
        }
        
        virtual public void OnBuffRemoved(string buffGroupName)
        {
            // Acts only once the item is usable again. Hiding the countdown also lets Update call
            // UpdateBoost again on later ticks.
            if (CanUse())
            {
                if (m_timeRemainingLabel != null)
                {
                    m_timeRemainingLabel.visible = false;
                }
                
                UpdateDisplayInfo();
            }
        }
        
        virtual public void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
        {
            // Any inventory update hides all three buttons first, because UpdateDisplayInfo only
            // turns on the ones it chooses and never hides the others.
            if (m_buyButton != null)
            {
                m_buyButton.visible = false;
            }
            if (m_goldBuyButton != null)
            {
                m_goldBuyButton.visible = false;
            }
            if (m_useButton != null)
            {
                m_useButton.visible = false;
            }
            
            UpdateDisplayInfo();
        }
        
        virtual public void OnItemDescriptionUpdateMessage(RxInventory_ItemDescriptionUpdateMessage msg) 
        {
            // Reacts only to a description update for the offer's first item, matched by full
            // name.
            if (GetFirstItemName() == msg.desc.summaryInfo.fullName)
            {
                if (m_buyButton != null)
                {
                    m_buyButton.visible = false;
                }
                if (m_goldBuyButton != null)
                {
                    m_goldBuyButton.visible = false;
                }
                if (m_useButton != null)
                {
                    m_useButton.visible = false;
                }
                
                UpdateDisplayInfo();
            }
        }

        //
        // internal 
        //
        
        override protected void OnAddedToStage()
        {
            base.OnAddedToStage();
            
            // The store listeners are not added here. They are added only in SetData, while
            // OnRemovedFromStage drops them, so a renderer added again needs another SetData to
            // follow store updates.
            RxLocalizationManager.AddLocaleChangeCallback(this, new System.Action<Event>(OnLocaleChanged));
            
            // Unlike the store listeners, this subscription is not weak, so it is explicitly
            // removed in OnRemovedFromStage.
            RxTimedBonusManager.instance.addEventListener(RxTimedBonusEvent.BONUS_UPDATE, new System.Action<RxTimedBonusEvent>(OnTimedBonusUpdate), false, 0, false);
            
            // Joining the update queue is what makes Update tick for this renderer.
            RxUI.AddElementToUpdateQueue(this);
        }
        
        override protected void OnRemovedFromStage()
        {
            base.OnRemovedFromStage();
            
            RxLocalizationManager.RemoveLocaleChangeCallback(this, new System.Action<Event>(OnLocaleChanged));

            RxTimedBonusManager.instance.removeEventListener(RxTimedBonusEvent.BONUS_UPDATE, new System.Action<RxTimedBonusEvent>(OnTimedBonusUpdate), false);
            
            RxUI.RemoveElementFromUpdateQueue(this);
            
            RxStore.instance.removeEventListener(RxStore.STORE_UPDATED, new System.Action<RxStoreEvent>(OnStoreUpdated), false);
            RxStore.instance.removeEventListener(RxStore.STORE_UPDATE_INITIATED, new System.Action<RxStoreEvent>(OnStoreUpdateInitiated), false);
        }
        
        /// <summary>
        /// Re-localizes the item name and the countdown text. The name part dereferences the first
        /// item, so it expects an offer with items to be set.
        /// </summary>
        virtual protected void OnLocaleChanged(Event @event)
        {
            if (m_itemNameLabel != null)
            {
                RxInventory_ItemDescription item = GetFirstItemForOffer();
                
                string itemName = item.summaryInfo.fullName;
                int quantity = (int)item.dynamicInfo.quantity;
                
                string itemDisplayName = RxInventoryUtils.GetItemDisplayName(itemName, quantity);
                
                if (itemDisplayName != null)
                {
                    m_itemNameLabel.visible = true;
                    m_itemNameLabel.text = itemDisplayName;
                }
            }
            
            if (m_timeRemainingLabel != null)
            {
                UpdateTimeRemaining();
            }
        }
        
        /// <summary>
        /// Looks up the replacement offer by aisle and telemetry id and sends it through SetData
        /// for a full refresh. If none is found, the renderer stays in whatever state the earlier
        /// update-initiated event left it.
        /// </summary>
        virtual protected void OnStoreUpdated(RxStoreEvent @event)
        {
            RxStore_OfferInfo offerInfo = RxStore.instance.GetOfferByAisleAndTelemetryId(m_offerAisle, m_offerTelemetryId);
            if (offerInfo != null)
            {
                SetData(offerInfo);
            }
        }
        
        virtual protected void OnStoreUpdateInitiated(RxStoreEvent @event)
        {
            // Clearing m_offer stops refreshes and the cooldown dial until STORE_UPDATED arrives.
            // The buttons are disabled rather than hidden, so they stay visible but cannot be
            // clicked.
            if (m_offer != null)
            {
                m_offer = null;
                
                //clear buttons
                if (m_useButton != null)
                {
                    m_useButton.enabled = false;
                }
                if (m_buyButton != null)
                {
                    m_buyButton.enabled = false;
                }
                if (m_goldBuyButton != null)
                {
                    m_goldBuyButton.enabled = false;
                }
            }
        }
        
        private void OnTimedBonusUpdate(RxTimedBonusEvent @event)
        {
            // Drops the cached state and runs Update immediately with zero delta, so a state with
            // any id is adopted again and the display is refreshed. If the manager now has no
            // state, it stays null.
            m_timedBonusState = null;
            Update(0);
        }
    }
}
