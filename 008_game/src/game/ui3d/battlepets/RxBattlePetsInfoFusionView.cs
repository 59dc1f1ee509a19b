/*
 * Lists the battle pet fusion resource items in a data grid, with owned resources first, and
 * offers "Next" and "Max" buttons that buy pet XP with gems. The constructor builds the item data.
 * OnSkinPartAdded captures the skin parts, and OnChildrenCreated then connects the grid to its
 * data and scroll bar. SetGroup stores the current pet group, passes it to existing renderers
 * (renderers created later get it through the childAdded listener) and refreshes the buttons and
 * their prices. A button click opens an offer dialog; confirming it sends a fuse request and waits
 * for "fusionResponse", which refreshes the buttons and closes the dialog.
 */
using System;
using PlayScript;
using _root;

using engine.core;
using game.battlepets;
using game.actor;
using game.messages.store;
using game.ui.controls;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.events;
using game.ui3d.store;

namespace game.ui3d.battlepets
{
    public class RxBattlePetsInfoFusionView : RxXFLElement
    {
        // Sub-MovieClips
        //
        protected string m_petGroup = null;
        /// <summary>
        /// Item names shown in the grid, filled by GenerateItemsData from the constructor, so their
        /// order reflects the amounts owned when it ran.
        /// </summary>
        protected RxArrayCollection m_itemsData;

        // Skin Parts
        //
        protected RxTextLabel m_titleLabel;
        protected RxDataGrid m_itemsList;
        protected RxScrollBarBase m_itemsScrollBar;
        protected RxButton m_fuseNextLevelBtn;
        protected RxButton m_fuseMaxLevelBtn;
        protected RxTextLabel m_descLabel;


        // constructor
        public RxBattlePetsInfoFusionView() : base()
        {
            GenerateItemsData();
        }

        /// <summary>
        /// Called once per named skin part; each branch keeps a reference to the part and sets its
        /// starting state. Both fuse buttons share ShowFuseWithGemsDialog, and the bound bool
        /// selects next level (true) or max level (false). Launch parameters set their first
        /// visibility, and SetupLevelUpButtons narrows it later.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name == "titleLabel")
            {
                m_titleLabel = element as RxTextLabel;
                m_titleLabel.SetLocaleId("battlepet_fusion_title");
            }
            else if (name == "itemsList")
            {
                m_itemsList = element as RxDataGrid;
                m_itemsList.SetSelectedIndex();
            }
            else if (name == "itemsScrollBar")
            {
                m_itemsScrollBar = element as RxScrollBarBase;
            }
            else if (name == "fuseMaxLevelButton")
            {
                m_fuseMaxLevelBtn = element as RxButton;
                m_fuseMaxLevelBtn.SetLabel("Max");
                // The bound false becomes isNextLevel, so this button buys the XP needed for the
                // max level.
                m_fuseMaxLevelBtn.SetCallback(ShowFuseWithGemsDialog, _root.Array_fn.Array(false));
                m_fuseMaxLevelBtn.visible = RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_MaxLevelBtnAvailable");
            }
            else if (name == "fuseNextLevelButton")
            {
                m_fuseNextLevelBtn = element as RxButton;
                m_fuseNextLevelBtn.SetLabel("Next");
                m_fuseNextLevelBtn.SetCallback(ShowFuseWithGemsDialog, _root.Array_fn.Array(true));
                m_fuseNextLevelBtn.visible = RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_NextLevelBtnAvailable");
            }
            else if(name == "descLabel")
            {
                m_descLabel = element as RxTextLabel;
                m_descLabel.SetLocaleId("battlepet_fusion_max_level");
                // Starts hidden; SetupLevelUpButtons shows it only when leveling is blocked for a
                // reason other than owning too many fusion resources.
                m_descLabel.visible = false;
            }
        }

        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);

            if (success)
            {
                // Runs only on successful child creation, after the skin parts have been captured,
                // so the grid and scroll bar references are already set.
                SetupLists();

                if (m_itemsList != null)
                {
                    // The final true makes this a weak listener, so the grid's reference does not
                    // keep the view alive; it lets renderers created later receive the pet group.
                    m_itemsList.addEventListener("childAdded", new Action<RxDataGridEvent>(OnRendererAdded), false, 0, true);
                }
            }
        }

        protected override void OnAddedToStage()
        {
            base.OnAddedToStage();
            
            if (m_itemsList != null)
            {
                // Each time the view is shown, the list goes back to the top with no selection,
                // and the renderer listener is registered again.
                m_itemsList.scrollPosition = 0;
                m_itemsList.SetSelectedIndex();
                m_itemsList.addEventListener("childAdded", new Action<RxDataGridEvent>(OnRendererAdded), false, 0, true);
            }
        }

        protected override void OnRemovedFromStage()
        {
            if (m_itemsScrollBar != null)
            {
                // Stops any scroll in progress before the view leaves the stage.
                m_itemsScrollBar.EndScroll();
            }
            
            if (m_itemsList != null)
            {
                m_itemsList.SetSelectedIndex();
                m_itemsList.removeEventListener("childAdded", new Action<RxDataGridEvent>(OnRendererAdded), false);
            }

            base.OnRemovedFromStage();
        }

        /// <summary>
        /// Counts down from PET_NUM_FUSION_RESOURCES to 1 and zero-pads each number to three
        /// digits, so 7 gives "battlepet_fusion_resource_007". Names of which the local hero owns
        /// more than zero go into the first vector and the rest into the second. Joining the two
        /// vectors puts owned items first, each group in descending number order. With no local
        /// hero, every item lands in the second vector.
        /// </summary>
        protected virtual void GenerateItemsData()
        {
            m_itemsData = new RxArrayCollection();

            var fakeData = new Vector<string>();
            var zeroAmountPetResourceItems = new Vector<string>();

            RxHeroLocal localHero = RxHeroLocal.FindPlayer();

            for (int i = (int)RxBattlePetsManager.PET_NUM_FUSION_RESOURCES; i >= 1; i--)
            {
                var numberAsString = i.toString();
                // Padding only adds digits, so a number of three or more digits is used unchanged.
                while (numberAsString.length < 3)
                {
                    numberAsString = "0" + numberAsString;
                }

                var itemName = "battlepet_fusion_resource_" + numberAsString;

                if (localHero != null && localHero.GetTokenCurrencyAmount(itemName) > 0)
                {
                    fakeData.push(itemName);
                }
                else
                {
                    zeroAmountPetResourceItems.push(itemName);
                }
            }

            // The owned names are followed by the unowned ones.
            fakeData = fakeData.concat(zeroAmountPetResourceItems);

            if (fakeData != null)
            {
                m_itemsData.SetSource(fakeData, false);
            }
        }

        /// <summary>
        /// Does nothing until the grid skin part exists.
        /// </summary>
        protected virtual void SetupLists()
        {
            if (m_itemsList != null)
            {
                m_itemsList.SetDataProvider(m_itemsData);
                m_itemsList.SetTouchScrollingEnabled();

                if (m_itemsScrollBar != null)
                {
                    // We must set auto-hide to false until RxDataGrid supports auto-hide scrollbars
                    m_itemsList.SetScrollBarComponent(m_itemsScrollBar, false);
                }
            }
        }

        /// <summary>
        /// Only cells the grid returns for an index are updated here; renderers created later get
        /// the group in OnRendererAdded. The buttons are refreshed only when a launch parameter
        /// enables at least one of them and the skin supplied at least one button.
        /// </summary>
        public virtual void SetGroup(string group)
        {
            m_petGroup = group;

            // Update the group ids for any of our item renderers
            if (m_itemsList != null && m_itemsList.GetDataProvider() != null)
            {
                for (int i = 0; i < m_itemsList.GetDataProvider().GetLength(); i++)
                {
                    RxBattlePetsFusionItemRenderer renderer = m_itemsList.GetCellForIndex(i) as RxBattlePetsFusionItemRenderer;
                    if (renderer != null)
                    {
                        renderer.SetGroup(m_petGroup);
                    }
                }
            }
            if (RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_NextLevelBtnAvailable") || RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_MaxLevelBtnAvailable"))
            {
                if (m_fuseMaxLevelBtn != null || m_fuseNextLevelBtn != null)
                {
                    SetupLevelUpButtons();
                }
            }
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Does nothing until a group is set; SetGroup covers the renderers that already exist.
        /// </summary>
        protected virtual void OnRendererAdded(RxDataGridEvent e)
        {
            if (m_petGroup != null)
            {
                RxBattlePetsFusionItemRenderer renderer = e.child as RxBattlePetsFusionItemRenderer;
                if (renderer != null)
                {
                    renderer.SetGroup(m_petGroup);
                }
            }
        }

        #region Fusion with Gems

        /// <summary>
        /// Cached by SetupLevelUpButtons and read by the dialog and click handlers, so a purchase
        /// uses the prices from the last refresh.
        /// </summary>
        int xpToNextLevel;
        int xpToMaxLevel;
        int maxGemValue;
        int nextGemValue;
        RxOfferDialog m_offerDialog;

        /// <summary>
        /// Has three outcomes. If the manager says not to show the buttons, both buttons and the
        /// label are hidden. If either gem cost comes back as -1, they are hidden and their prices
        /// reset to 0. Otherwise each button gets the gem cost for the XP to the next or the max
        /// level. When the next-level XP cannot be added, both prices become 0, and the buttons are
        /// hidden and disabled.
        /// </summary>
        private void SetupLevelUpButtons()
        {
            // Look at the state of the eggs and the pet levels to determine if the button should be shown.
            if (!RxBattlePetsManager.instance.ShouldShowLevelUpButtons(m_petGroup))
            {
                if (m_fuseNextLevelBtn != null)
                {
                    m_fuseNextLevelBtn.visible = false;
                }
                if (m_fuseMaxLevelBtn != null)
                {
                    m_fuseMaxLevelBtn.visible = false;
                }
                if (m_descLabel != null)
                {
                    m_descLabel.visible = false;
                }
            }
            else
            {
                // The launch parameter is checked again, so the manager can only show a button
                // that the parameters allow.
                if(m_fuseNextLevelBtn != null && RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_NextLevelBtnAvailable")) 
                {
                    m_fuseNextLevelBtn.visible = true;
                }
                if (m_fuseMaxLevelBtn != null && RxLaunchParameters.GetBoolean("battlepetsFusionWithGems_MaxLevelBtnAvailable")) 
                {
                    m_fuseMaxLevelBtn.visible = true;
                }
                xpToNextLevel = (int)RxBattlePetsManager.instance.XPNeededForNextLevel(m_petGroup);
                xpToMaxLevel = (int)RxBattlePetsManager.instance.XPNeededForMaxLevel(m_petGroup);
                maxGemValue = RxBattlePetsManager.instance.CalculateFusionXPGems(xpToMaxLevel, m_petGroup);
                nextGemValue = RxBattlePetsManager.instance.CalculateFusionXPGems(xpToNextLevel, m_petGroup);
                if(maxGemValue == -1 || nextGemValue == -1)
                {
                    //Dev mode overrode the ability to purchase element using larger buckets of xp
                    if (m_fuseNextLevelBtn != null)
                    {
                        m_fuseNextLevelBtn.visible = false;
                    }
                    if (m_fuseMaxLevelBtn != null)
                    {
                        m_fuseMaxLevelBtn.visible = false;
                    }
                    if (m_descLabel != null)
                    {
                        m_descLabel.visible = false;
                    }
                    // These calls reset the price of each button that the skin provides.
                    if (m_fuseNextLevelBtn != null) m_fuseNextLevelBtn.SetPriceValue(0, 1, true, null, false, true);
                    if (m_fuseMaxLevelBtn != null) m_fuseMaxLevelBtn.SetPriceValue(0, 1, true, null, false, true);
                }
                else
                {
                    bool canLevelUp = RxBattlePetsManager.instance.CanAddXP(m_petGroup, xpToNextLevel);
                    if (!canLevelUp)
                    {
                        // A zero price also makes the checks below hide each button, for example
                        // nextGemValue 0 hides "Next".
                        maxGemValue = nextGemValue = 0;
                        if (m_fuseNextLevelBtn != null)
                        {
                            m_fuseNextLevelBtn.visible = false;
                        }
                        if (m_fuseMaxLevelBtn != null)
                        {
                            m_fuseMaxLevelBtn.visible = false;
                        }
                    }

                    if (m_fuseNextLevelBtn != null)
                    {
                        m_fuseNextLevelBtn.SetPriceValue(nextGemValue, 1, true, null, false, true);
                        // The enabled flag is set after SetPriceValue, so canLevelUp decides the
                        // final state.
                        m_fuseNextLevelBtn.enabled = canLevelUp;
                        //price value updates enabled flag

                        if (nextGemValue == 0)
                            m_fuseNextLevelBtn.visible = false;

                    }
                    if (m_fuseMaxLevelBtn != null)
                    {
                        m_fuseMaxLevelBtn.SetPriceValue(maxGemValue, 1, true, null, false, true);
                        m_fuseMaxLevelBtn.enabled = canLevelUp;
                        //price value updates enabled flag

                        if (maxGemValue == 0)
                            m_fuseMaxLevelBtn.visible = false;
                    }
                    if (m_descLabel != null)
                    {
                        // The text is suppressed only when the failure reasons equal
                        // eTooManyFuseResourcesOwned exactly; any other reason shows the label
                        // while leveling is blocked.
                        bool showMaxLevelText = (RxBattlePetsManager.GetEvolveFailureFlags.eTooManyFuseResourcesOwned == RxBattlePetsManager.instance.GetEvolveFailureReasons(m_petGroup, RxBattlePetsManager.GetPurchasableResourceItemNames()));
                        m_descLabel.visible = !canLevelUp && !showMaxLevelText;
                    }
                }

            }
        }

        /// <summary>
        /// Builds an offer for the cached XP amount and shows it modally, with the cached gem cost
        /// in the message. A new dialog replaces any earlier m_offerDialog reference. The buy
        /// callback runs the matching click handler only when the manager returned an offer.
        /// </summary>
        private void ShowFuseWithGemsDialog(bool isNextLevel)
        {
            int xpPurchased = isNextLevel ? xpToNextLevel : xpToMaxLevel;
            RxStore_OfferInfo offer = RxBattlePetsManager.instance.CreateOfferForFusionWithGems(xpPurchased,m_petGroup);
            m_offerDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
            m_offerDialog.name = "purchasePetFusionConfirmDialog";
            m_offerDialog.SetTitleId(isNextLevel ? "battlepet_fusion_with_gems_purchase_dialog_title" : "battlepet_fusion_with_gems_purchase_dialog_title");
            m_offerDialog.SetMessageId(isNextLevel ? "battlepet_next_fusion_with_gems_requirements_dialog_message" : "battlepet_max_fusion_with_gems_requirements_dialog_message", new int[] { (isNextLevel ? nextGemValue : maxGemValue) });
            m_offerDialog.SetOfferListVisible(false);

            // Make sure that when the dialog is shown, it contains accurate platinum buy button state
            m_offerDialog.SetOffer(offer);
            m_offerDialog.SetBuyButtonCallback((RxOfferDialog dialog) =>
                {
                    if (offer != null)
                    {
                        if (isNextLevel)
                        {
                            OnFusionNextLevelClicked();
                        }
                        else
                        {
                            OnFusionMaxLevelClicked();
                        }
                    }
                }
            );
            m_offerDialog.ShowModal();
        }

        /// <summary>
        /// Checks the cached nextGemValue against currency type 1. If the hero has enough, it
        /// disables both buttons, requests one level (argument 1), waits for "fusionResponse" and
        /// marks the dialog busy. Otherwise it opens the buy-platinum dialog and leaves the offer
        /// dialog open.
        /// </summary>
        private void OnFusionNextLevelClicked()
        {
            if (RxPurchaseManager3D.LocalHeroHasEnoughCurrency(1, (uint)nextGemValue))
            {
                DisableLevelUpButtons();
                RxBattlePetsManager.instance.RequestFuseWithGems(m_petGroup, 1);
                RxBattlePetsManager.instance.addEventListener("fusionResponse", OnFusionResponseEvent);
                if (m_offerDialog != null)
                {
                    m_offerDialog.ToggleBusyState(true);
                }
            }
            else
            {
                RxPurchaseManager3D.ShowBuyPlatinumDialog();
            }
        }
        /// <summary>
        /// Same flow as the next-level handler, but it checks maxGemValue and passes -1 to request
        /// the max level.
        /// </summary>
        private void OnFusionMaxLevelClicked()
        {
            if (RxPurchaseManager3D.LocalHeroHasEnoughCurrency(1, (uint)maxGemValue))
            {
                DisableLevelUpButtons();
                RxBattlePetsManager.instance.RequestFuseWithGems(m_petGroup, -1);
                RxBattlePetsManager.instance.addEventListener("fusionResponse", OnFusionResponseEvent);
                if (m_offerDialog != null)
                {
                    m_offerDialog.ToggleBusyState(true);
                }
            }
            else
            {
                RxPurchaseManager3D.ShowBuyPlatinumDialog();
            }
        }
        /// <summary>
        /// Recomputes the buttons from the new pet state, closes the dialog and unregisters, so
        /// each request registers for one response. Buttons are re-enabled only on the path where
        /// prices are computed.
        /// </summary>
        protected virtual void OnFusionResponseEvent(RxBattlePetsEvent e)
        {
            SetupLevelUpButtons();
            // Close offer
            if(m_offerDialog != null)
            {
                m_offerDialog.Hide(false);
                m_offerDialog = null;
            }
            RxBattlePetsManager.instance.removeEventListener("fusionResponse", OnFusionResponseEvent);
        }
        /// <summary>
        /// Blocks further clicks while a fuse request is pending; SetupLevelUpButtons sets the
        /// enabled state again when the response arrives.
        /// </summary>
        private void DisableLevelUpButtons()
        {
            if(m_fuseNextLevelBtn != null)
            {
                m_fuseNextLevelBtn.enabled = false;
            }
            if (m_fuseMaxLevelBtn != null)
            {
                m_fuseMaxLevelBtn.enabled = false;
            }
        }
        #endregion Fusion with Gems
    }
}
