/*
 * Tells the player they don't have enough of an item and offers to open the shop at a chosen
 * aisle. The item name and aisle are given through SetItemNameAndAisle, which fills the item slot,
 * currency display and message once the children exist. Before that, the call is queued as an init
 * callback, and OnChildrenCreated also applies the stored values again. The confirm button opens
 * the shop with the stored aisle and last seen panel and then hides the dialog; the close button
 * only hides it.
 */
#pragma warning disable 109
using PlayScript;
using PlayScript.DynamicRuntime;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.dialogs {
    public class RxBuyInStoreDialog : game.ui3d.controls.RxDialog {
        public RxBuyInStoreDialog(string xflFileName = "purchase_dialogs", string symbolName = "mc/buyInShopDialog",
            bool preloadBitmaps = false)
            : base(xflFileName, symbolName, preloadBitmaps) {
        }

        private string m_itemName;
        /// <summary>
        /// Passed to the shop on confirm; it keeps its initial value unless SetLastSeenPanel is
        /// called.
        /// </summary>
        private string m_lastSeenPanel = "";
        private string m_storeAisle;

        private RxTextLabel m_titleField;
        private RxTextLabel m_messageField;
        private RxEquipmentSlot m_itemSlot;
        private RxButton m_confirmButton;
        private RxCurrencyDisplay m_currencyDisplay;

        override protected void OnSkinPartAdded(string name, RxUI3DElement element) {
            if (name == "titleField") {
                m_titleField = element as RxTextLabel;
                m_titleField.SetLocaleId("dialog_title_buy_item", null, false);

            } else if (name == "messageField") {
                m_messageField = element as RxTextLabel;

            } else if (name == "itemSlot") {
                m_itemSlot = element as RxEquipmentSlot;
                // The item slot is fixed at 128 by 128 and shows the large item icon, with its
                // tooltip to the right.
                m_itemSlot.width = 128;
                m_itemSlot.height = 128;
                m_itemSlot.SetUseLargeItemIcons(true);
                m_itemSlot.SetAutoLayout(true);
                m_itemSlot.ConfigureFlags(16940);
                m_itemSlot.SetTooltipPlacement("right");
            } else if (name == "closeButton") {
                this.m_closeButton = element as RxButton;
                this.m_closeButton.SetCallback(new System.Action(OnCloseButtonClicked), null);

            } else if (name == "confirmButton") {
                m_confirmButton = element as RxButton;
                m_confirmButton.SetLocaleId("label_go_to_shop", null);
                m_confirmButton.SetCallback(new System.Action(OnConfirmButtonClicked), null);

            } else if (name == "currencyDisplay") {
                m_currencyDisplay = element as RxCurrencyDisplay;
                m_currencyDisplay.SetCanPurchase(false);
                // The currency display cannot be clicked or used to buy, so it only shows the
                // amount.
                m_currencyDisplay.mouseEnabled = false;
                m_currencyDisplay.mouseChildren = false;
            }
        }

        override protected void OnChildrenCreated(bool success) {
            base.OnChildrenCreated(success);

            if (success) {
                // Applies the stored name and aisle again, so values given before the children
                // existed are shown.
                SetItemNameAndAisle(m_itemName, m_storeAisle);
            }
        }

        virtual public void SetLastSeenPanel(string lastSeenPanel) {
            m_lastSeenPanel = lastSeenPanel;
        }

        virtual public void SetItemNameAndAisle(string itemName, string storeAisle) {
            // Built before the fields change; it is used only in the branch below that runs when
            // the children are not yet created.
            _root.Array callbackArgs = PlayScript.Support.CreateArgumentsArray(new System.Action<string, string>(this.SetItemNameAndAisle),
                new object[] {itemName, storeAisle});

            m_itemName = itemName;
            m_storeAisle = storeAisle;

            if (m_childrenCreated) {
                // A null or empty item name still replaces the stored values, but it leaves the
                // slot, currency display and message unchanged.
                if (!string.IsNullOrEmpty(m_itemName)) {
                    if (m_itemSlot != null) {
                        game.network.RxItemRecord itemRecord =
                            game.network.RxItemRecord.CreateFromObject(m_itemName);
                        this.m_itemSlot.SetData(itemRecord);
                    }

                    if (m_currencyDisplay != null) {
                        m_currencyDisplay.SetHero(game.actor.RxHeroLocal.FindPlayer());
                        m_currencyDisplay.SetCurrencyItemName(m_itemName);
                    }

                    if (m_messageField != null) {
                        m_messageField.SetLocaleId("dialog_message_not_enough_items",
                            _root.Array_fn.Array((object) new string[]{game.inventory.RxInventoryUtils.GetItemDisplayName(m_itemName,
                                2, false)}),
                            false
                        );
                    }
                }
            } else {
                AddInternalInitCallback(new System.Action<string, string>(SetItemNameAndAisle), callbackArgs);
            }
        }

        private void OnConfirmButtonClicked() {
            // Despite its name, this holds 9 when at least one modal dialog is open and -1
            // otherwise; it is passed to ToggleShop as the fourth argument.
            int numModalDialogs = game.ui3d.core.Rx3DDialogManager.instance.GetNumModalDialogs() > 0 ? 9 : -1;
            game.ui3d.panels.RxShopPanel.ToggleShop(
                false,
                m_storeAisle,
                "not_enough_tokens",
                numModalDialogs,
                m_lastSeenPanel
            );
            // The shop is opened first, then this dialog hides.
            Hide(false);
        }

        private void OnCloseButtonClicked() {
            Hide(false);
        }
    }
}
