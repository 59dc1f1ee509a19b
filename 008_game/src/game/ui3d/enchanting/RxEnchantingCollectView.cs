/*
 * Shows the result of a finished item operation: the updated item, or a shard taken from one of
 * its sockets, with a header and bonus or detail text. The caller stores the result with
 * SetResultParameters and a done delegate with SetDoneButtonCallback, then calls InitializeView.
 * InitializeView defers itself until the skin parts exist and then runs UpdateElements.
 * UpdateElements fills the slot, header and result labels, then starts a fade-in. When the done
 * button's fade ends, the button is enabled and ENCHANTING_COMPLETE is dispatched; clicking it
 * disables the button and invokes the stored delegate.
 */
using System;
using _root;
using engine.tween;
using game.actor;
using game.network;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using flash.events;
using String = System.String;


#pragma warning disable 1718
namespace game.ui3d.enchanting {
    public class RxEnchantingCollectView : RxXFLElement, RxIUIInventoryView {
        #region Class Constants
        /// <summary>
        /// Event type sent from StartCollectAnimPart2 when the done button's fade-in finishes, and
        /// only if a listener is registered.
        /// </summary>
        public const  String  ENCHANTING_COMPLETE  = "enchantingComplete";
        #endregion
        
        #region Instance Variables
        private RxInventoryPanel  m_inventoryPanel;
        private game.messages.inventory.RxInventory_ItemDescription  m_updatedItem;
        /// <summary>
        /// Socket index whose shard is shown instead of the item; the default of -1 shows the item
        /// itself.
        /// </summary>
        private int  m_updatedItemSlotIndex;
        /// <summary>
        /// Chooses the branch in UpdateResultLabels; the default 999 matches no branch, so both
        /// result labels are hidden.
        /// </summary>
        private uint  m_resultType;
        /// <summary>
        /// Its meaning depends on m_resultType: the bonus value shown for types 1, 2 and 4, and the
        /// earlier socket count for type 16.
        /// </summary>
        private int  m_resultParam;
        /// <summary>
        /// Compared with the shown item's level in types 1, 2 and 4; the detail label appears only
        /// when they differ.
        /// </summary>
        private int  m_resultParam2;
        /// <summary>
        /// Read only for type 8 epic items, where "legendary" selects the legendary-enhance detail
        /// text.
        /// </summary>
        private String  m_resultParam3;
        /// <summary>
        /// Values 1 to 4 each pick a header locale id; any other value leaves the header text as it
        /// was.
        /// </summary>
        private int  m_state;
        /// <summary>
        /// Called through DynamicInvoke with no arguments, so the stored delegate must take no
        /// parameters.
        /// </summary>
        private Delegate  m_doneButtonCallback;
        private RxEquipmentSlot  m_equipmentSlot;
        private RxTextLabel  m_itemCompleteLabel;
        private RxTextLabel  m_resultBonusLabel;
        private RxTextLabel  m_resultDetailsLabel;
        private RxButton  m_doneButton;
        private RxBitmap  m_doneButtonInset;
        #endregion
        
        #region Constructor
        public RxEnchantingCollectView(String xflFileName = null, String symbolName = null, Boolean preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame) {
        }
        #endregion
        
        #region Method OnSkinPartAdded
        /// <summary>
        /// Runs once per named skin part and caches and configures the parts this view uses; other
        /// names are ignored. Each cast uses as, so a part of the wrong type becomes null and the
        /// setup call after it throws.
        /// </summary>
        protected override void OnSkinPartAdded(String name, RxUI3DElement element) {
            if (name == "equipmentSlot") {
    m_equipmentSlot = (element as RxEquipmentSlot);
    m_equipmentSlot.transformCenter = "center";
    m_equipmentSlot.SetAutoLayout(true);
    m_equipmentSlot.SetUseLargeItemIcons(true);
    m_equipmentSlot.SetHasPreviewInfo(true);
    m_equipmentSlot.ConfigureFlags(17164u);
    m_equipmentSlot.SetUseLargerXFLSymbolsOnPhone(false);
    m_equipmentSlot.SetTooltip(null, "right", null, null, null, null, -1, 0.0, 0);
} else if (name == "itemCompleteLabel") {
    m_itemCompleteLabel = (element as RxTextLabel);
    m_itemCompleteLabel.transformCenter = "center";
} else if (name == "resultBonusLabel") {
    m_resultBonusLabel = (element as RxTextLabel);
    m_resultBonusLabel.transformCenter = "center";
    m_resultBonusLabel.includeInBounds = false;
} else if (name == "resultDetailLabel") {
    m_resultDetailsLabel = (element as RxTextLabel);
    m_resultDetailsLabel.transformCenter = "center";
    m_resultDetailsLabel.includeInBounds = false;
} else if (name == "doneButton") {
    m_doneButton = (element as RxButton);
    m_doneButton.SetLocaleId("button_label_next", null);
    // Clicks go to OnDoneButtonClicked, which forwards them to the delegate from
    // SetDoneButtonCallback.
    m_doneButton.SetCallback(new Action(OnDoneButtonClicked), null);
} else if (name == "doneButtonInset") {
    m_doneButtonInset = (element as RxBitmap);
}
        }
        #endregion
        
        
        #region Method InitializeView
        /// <summary>
        /// UpdateElements reads the fields set by SetResultParameters, so that call must come
        /// first. Before the children exist, this method queues itself with the same hero and owner
        /// and reruns later; the hero is used only to forward to that deferred call.
        /// </summary>
        public virtual void InitializeView(RxHero hero, RxInventoryPanel owner) {
            m_inventoryPanel = owner;
            if (m_childrenCreated) {
                UpdateElements();
            }
            else {
                Action<RxHero, RxInventoryPanel> initCallback = new Action<RxHero, RxInventoryPanel>(InitializeView);
                AddInternalInitCallback(initCallback, PlayScript.Support.CreateArgumentsArray(initCallback, new object[] {hero, owner}));
            }
        }
        #endregion
        
        #region Method CloseView
        public virtual void CloseView() {
            // Only the item is cleared; the state, slot index and result values stay until the
            // next SetResultParameters call.
            m_updatedItem = null;
        }
        #endregion
        
        #region Method SetResultParameters
        /// <summary>
        /// Stores values only; nothing is shown until UpdateElements runs through InitializeView.
        /// </summary>
        public virtual void SetResultParameters(uint state, game.messages.inventory.RxInventory_ItemDescription updatedItem, int itemSlotIndex = -1, uint resultType = 999u, int resultParam = 0, int resultParam2 = 0, String resultParam3 = null) {
            m_state = (int)(state);
            m_updatedItem = updatedItem;
            m_updatedItemSlotIndex = itemSlotIndex;
            m_resultType = resultType;
            m_resultParam = resultParam;
            m_resultParam2 = resultParam2;
            m_resultParam3 = resultParam3;
        }
        #endregion
        
        #region Method SetDoneButtonCallback
        public virtual void SetDoneButtonCallback(Delegate doneButtonCallback) {
            m_doneButtonCallback = doneButtonCallback;
        }
        #endregion
        
        #region Method UpdateElements
        private void UpdateElements() {
            RxItemRecord updatedItemRecord = null;
            
            if (m_equipmentSlot != null) {
                // With m_updatedItem cleared by CloseView, the record may be null; it is still
                // passed to SetData and UpdateResultLabels.
                updatedItemRecord = RxItemRecord.CreateFromObject(m_updatedItem);
                
                // Special case: extract pending shard
                if (updatedItemRecord != null && updatedItemRecord.GetType() != "shard" && m_updatedItemSlotIndex >= 0) {
                    String shardName = updatedItemRecord.GetSocketShardName(m_updatedItemSlotIndex);
                    int shardXp = PlayScript.DynamicRuntime.PSConverter.ToInt(updatedItemRecord.GetSocketShardExperience(m_updatedItemSlotIndex));
                    if (shardName != null) {
                        RxItemRecord shardItem = RxItemRecord.CreateFromObject(shardName);
                        shardItem.SetExperience(shardXp);
                        // From here on the result labels read level, quality and socket count from
                        // the shard record, not the item.
                        updatedItemRecord = shardItem;
                    }
                }
                
                m_equipmentSlot.SetData(updatedItemRecord);
            }
            
            if (m_itemCompleteLabel != null) {
                if (m_state == 3) {
                    m_itemCompleteLabel.SetLocaleId("label_evolution_complete_header", null, false);
                }
                else if (m_state == 4) {
                    m_itemCompleteLabel.SetLocaleId("label_retrofit_complete_header", null, false);
                }
                else if (m_state == 2) {
                    m_itemCompleteLabel.SetLocaleId("label_fusion_complete_header", null, false);
                }
                else if (m_state == 1) {
                    m_itemCompleteLabel.SetLocaleId("label_socket_complete_header", null, false);
                }
            }
            
            if (m_doneButton != null) {
                // StartCollectAnim disables the button again at once through ResetCollectAnim; it
                // is only enabled for use in StartCollectAnimPart2.
                m_doneButton.enabled = true;
            }
            
            // Uses the same record the slot shows, so any shard substitution above also applies to
            // the labels.
            UpdateResultLabels(updatedItemRecord);
            
            StartCollectAnim();
        }
        #endregion
        
        #region Method StartCollectAnim
        /// <summary>
        /// The done button fades in over 0.5 seconds and the slot over 1.0 seconds. Completion
        /// therefore fires halfway through the slot's fade.
        /// </summary>
        public virtual void StartCollectAnim() {
            ResetCollectAnim();
            Tween.to(m_doneButton, 0.5, Object_fn.Object(new [] {"alpha", "onComplete"}, new object[] {1.0, new Action(StartCollectAnimPart2)}));
            Tween.to(m_equipmentSlot, 1.0, Object_fn.Object(new [] {"alpha"}, new object[] {1.0}));
            m_equipmentSlot.PlayShineAnimation();
        }
        
        /// <summary>
        /// Runs as the done button tween's onComplete; the button stays unclickable until then.
        /// </summary>
        public virtual void StartCollectAnimPart2() {
            m_doneButton.enabled = true;
            if(hasEventListener(ENCHANTING_COMPLETE)) {
                dispatchEvent(new RxUIEvent(RxEnchantingCollectView.ENCHANTING_COMPLETE, false, false, null));
            }
        }
        #endregion
        
        #region Method ResetCollectAnim
        /// <summary>
        /// Stops tweens on both elements and sets the starting values, so each call to
        /// StartCollectAnim fades in from zero alpha with the button disabled.
        /// </summary>
        public virtual void ResetCollectAnim() {
            Tween.killTweensOf(m_doneButton, false);
            Tween.killTweensOf(m_equipmentSlot, false);
            m_equipmentSlot.alpha = 1.0;
            alpha = 1.0;
            m_doneButton.alpha = 0.0;
            m_doneButton.enabled = false;
            m_equipmentSlot.alpha = 0.0;
        }
        #endregion
        
        #region Method UpdateResultLabels
        /// <summary>
        /// Needs both labels and returns early without either. Types 1, 2 and 4 differ only in the
        /// bonus text id. In each, the detail shows the item level only when it differs from
        /// m_resultParam2; with m_resultParam2 = 10 and level 11, the detail shows 11.
        /// </summary>
        private void UpdateResultLabels(game.network.RxItemRecord item) {
            if (m_resultBonusLabel == null || m_resultDetailsLabel == null) {
                return;
            }
            
            if (m_resultType == 1u) {
                m_resultBonusLabel.visible = true;
                m_resultDetailsLabel.visible = false;
                m_resultBonusLabel.SetLocaleId("label_enchant_fusion_bonus_none", Array_fn.Array((object)new [] {m_resultParam}), false);
                
                if (item != null && m_resultParam2 != item.GetItemLevel()) {
                    m_resultDetailsLabel.visible = true;
                    m_resultDetailsLabel.SetLocaleId("label_enchant_fusion_detail", Array_fn.Array((object)new [] {item.GetItemLevel()}), false);
                }
            }
            else if (m_resultType == 2u) {
                m_resultBonusLabel.visible = true;
                m_resultDetailsLabel.visible = false;
                m_resultBonusLabel.SetLocaleId("label_enchant_fusion_bonus_great", Array_fn.Array((object)new [] {m_resultParam}), false);
                
                if (item != null && m_resultParam2 != item.GetItemLevel()) {
                    m_resultDetailsLabel.visible = true;
                    m_resultDetailsLabel.SetLocaleId("label_enchant_fusion_detail", Array_fn.Array((object)new [] {item.GetItemLevel()}), false);
                }
            }
            else if (m_resultType == 4u) {
                m_resultBonusLabel.visible = true;
                m_resultDetailsLabel.visible = false;
                m_resultBonusLabel.SetLocaleId("label_enchant_fusion_bonus_mega", Array_fn.Array((object)new [] {m_resultParam}), false);
                
                if (item != null && m_resultParam2 != item.GetItemLevel()) {
                    m_resultDetailsLabel.visible = true;
                    m_resultDetailsLabel.SetLocaleId("label_enchant_fusion_detail", Array_fn.Array((object)new [] {item.GetItemLevel()}), false);
                }
            }
            else if (m_resultType == 8u) {
                // The bonus is hidden. When there is no item, the detail stays hidden too;
                // otherwise the item's quality picks the text.
                m_resultBonusLabel.visible = false;
                m_resultDetailsLabel.visible = false;
                
                if (item != null) {
                    m_resultDetailsLabel.visible = true;
                    if (item.GetQuality() == "superior") {
                        m_resultDetailsLabel.SetLocaleId("label_enchant_evolution_superior_detail", null, false);
                    }
                    else if (item.GetQuality() == "epic") {
                        if (m_resultParam3 != null && m_resultParam3 == "legendary") {
                            m_resultDetailsLabel.SetLocaleId("label_enchant_evolution_legendary_enhance_detail", null, false);
                        }
                        else {
                            m_resultDetailsLabel.SetLocaleId("label_enchant_evolution_epic_detail", null, false);
                        }
                    }
                    else if (item.GetQuality() == "legendary") {
                        m_resultDetailsLabel.SetLocaleId("label_enchant_evolution_legendary_detail", null, false);
                    }
                    else {
                        m_resultDetailsLabel.visible = false;
                    }
                }
            }
            else if (m_resultType == 16u) {
                m_resultBonusLabel.visible = false;
                // The text below is still set without an item: socketsAdded is then 0, so the
                // pattern-change text is chosen, but the label stays hidden.
                m_resultDetailsLabel.visible = item != null;
                
                // Like the other branches this one only shows the detail text when there is an item;
                // m_resultParam holds the socket count before the retrofit. With 3 sockets now and
                // 1 before, 2 were added; zero or fewer shows the pattern-change text.
                int socketsAdded = item != null ? item.GetNumSockets() - m_resultParam : 0;
                if (socketsAdded == 1) {
                    m_resultDetailsLabel.SetLocaleId("label_enchant_retrofit_socket_added", Array_fn.Array((object)new [] {socketsAdded}), false);
                }
                else if (socketsAdded > 1) {
                    m_resultDetailsLabel.SetLocaleId("label_enchant_retrofit_sockets_added", Array_fn.Array((object)new [] {socketsAdded}), false);
                }
                else {
                    m_resultDetailsLabel.SetLocaleId("label_enchant_retrofit_pattern_change", null, false);
                }
            }
            else {
                // Covers every other type, including the default 999.
                m_resultBonusLabel.visible = false;
                m_resultDetailsLabel.visible = false;
            }
        }
        #endregion
        
        #region Method OnDoneButtonClicked
        private void OnDoneButtonClicked() {
            // Disabling here lasts until the next collect animation enables the button again in
            // StartCollectAnimPart2.
            if (m_doneButton != null) {
                m_doneButton.enabled = false;
            }
            if (m_doneButtonCallback != null) {
                // The delegate is invoked with no arguments; a delegate that expects parameters
                // would throw from DynamicInvoke.
                m_doneButtonCallback.DynamicInvoke();
            }
        }
        #endregion
        
    }
}
