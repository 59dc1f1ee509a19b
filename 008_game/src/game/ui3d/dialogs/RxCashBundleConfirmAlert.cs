/*
 * Confirms the purchase of a cash bundle. The constructor finds the matching store offer in the
 * "_special_cashbundle" aisle using the bundle's offer id. Once the children exist, the offer's
 * items fill a grid that sizes itself to its content, and the bundle image fills the logo.
 * LayoutChildren stacks the content group, the background and the footer from top to bottom using
 * the two padding fields. Slots added to the grid get fixed flags and tooltips on the right.
 */
#pragma warning disable 109
using PlayScript.DynamicRuntime;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;

namespace game.ui3d.dialogs {
    public class RxCashBundleConfirmAlert : game.ui3d.controls.RxAlert {
        protected RxUIElementContainer m_contentGroup;
        private RxDataGrid m_contentGrid;
        protected RxBitmap m_logo;

        private game.messages.inAppPurchasing.RxCashBundle m_cashBundle;
        private game.messages.store.RxStore_OfferInfo m_offer;

        protected int m_contentGroupBottomPadding;
        protected int m_backgroundHeightPadding;

        public RxCashBundleConfirmAlert(game.messages.inAppPurchasing.RxCashBundle cashBundle)
            : base(-1, null, "mc/cashBundleConfirmDialog") {
            // Both paddings start at 10 and are protected so subclasses can change them; only
            // LayoutChildren reads them.
            m_contentGroupBottomPadding = 10;
            m_backgroundHeightPadding = 10;
            
            m_cashBundle = cashBundle;
            // The offer is resolved once, at construction. OnChildrenCreated fills nothing when
            // the lookup finds no offer.
            m_offer = game.store.RxStore.instance.GetOfferByAisleAndTelemetryId("_special_cashbundle", cashBundle.bundleOfferId);
        }

        override protected void OnSkinPartAdded(string name, RxUI3DElement element) {
            if (name == "contentGrid") {
                m_contentGrid = element as RxDataGrid;
                // The grid grows with the number of offer items rather than keeping a fixed size.
                m_contentGrid.GetLayout().SetSizeToContent(true);
                m_contentGrid.addEventListener("childAdded", new System.Action<RxDataGridEvent>(OnOfferItemSlotAdded), false, 0, true);
                
            } else if (name == "logo") {
                m_logo = element as RxBitmap;

            } else if (name == "cashContentGroup") {
                m_contentGroup = element as RxUIElementContainer;
                game.ui3d.layouts.RxLayoutBase layout = m_contentGroup.GetLayout();
                // Content is centred, with a 10-unit gap along whichever axis the layout uses.
                layout.align = "center";
                
                if (layout.IsVerticalLayout()) {
                    layout.SetVerticalGap(10);
                } else {
                    layout.SetHorizontalGap(10);
                }
            } else {
                base.OnSkinPartAdded(name, element);
            }
        }

        override protected void OnChildrenCreated(bool success) {
            base.OnChildrenCreated(success);

            // The logo is set only inside this check, so an offer with no items leaves both the
            // grid and the logo empty.
            if (success && m_offer != null && m_offer.items != null && m_offer.items.length > 0) {
                if (m_contentGrid != null) {
                    m_contentGrid.SetDataProvider(new game.ui.data.RxArrayCollection(m_offer.items), null, null);
                }

                if (m_logo != null) {
                    m_logo.url = m_cashBundle.bundleImage;
                }
            }
        }

        /// <summary>
        /// This override does not call the base layout. Example: content bottom 200 with padding 10
        /// gives 210; a background at y 20 gets height 210 + 10 - 20 = 200, so its bottom is 220
        /// and the height becomes 220 - 10 = 210. The footer then moves to y 210, and its bottom is
        /// the final height. Without a content group, nothing is laid out.
        /// </summary>
        override protected void LayoutChildren() {
            if (m_contentGroup != null) {
                // Needed to get content group in vertically centered.
                m_measuredHeight = m_contentGroup.bottom + m_contentGroupBottomPadding;

                if (m_background != null) {
                    m_background.height = m_measuredHeight + m_backgroundHeightPadding - m_background.y;
                    m_measuredHeight = m_background.bottom - m_backgroundHeightPadding;
                }

                if (m_footer != null) {
                    m_footer.y = m_measuredHeight;
                    m_measuredHeight = m_footer.bottom;
                }
            }
        }

        protected virtual void OnOfferItemSlotAdded(RxDataGridEvent @event) {
            RxEquipmentSlot slot = @event.child as RxEquipmentSlot;
            // Children of the grid that are not equipment slots are skipped.
            if (slot != null) {
                slot.ConfigureFlags(17196);
                slot.SetTooltipPlacement("right");
            }
        }
    }
}
