/*
 * Drives the wings panel, a 3D preview of the local hero with a scrolling grid of wings, a name
 * tag, lock details and buy or equip buttons. Skin parts are wired up in OnSkinPartAdded as the
 * layout loads. Once children exist, InitializeView fills the grid and places the hero in the
 * viewer. After the grid's first layout, OnWingsGridInitialized centres and selects the hero's
 * active wing. From then on, selection, the arrow buttons and hero wing updates all feed
 * UpdateNameTag, which chooses between the locked view, the buy buttons and the equip button for
 * the selected wing.
 */
using _root;
using engine.asset;
using engine.core;
using flash.display;
using flash.events;
using flash.geom;
using game.scene;
using game.store;
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.dialogs;
using game.ui3d.layouts;
using game.ui3d.store;
using game.ui3d.wings;
using game.actor;
using PlayScript;

using game.asset;
using game.ui;
using game.ui.events;
using game.wings;
using game.messages.telemetry;
using game.ui3d.core;
using engine.core;
using game.ui.core;
using game.ui3d.core;
using game.messages.store;
using game.store;
using game.events;

namespace game.ui3d.wings
{
    /// <summary>
    /// Wings panel view. The fields below are filled only when a skin part with the matching name
    /// is added, so every use checks for null.
    /// </summary>
    public class RxWingContentView : RxXFLElement
	{
		protected RxActorViewer m_actorViewer;
		protected RxUI3DElement m_wingListPod;

		private RxDataGrid m_wingsGrid;
		private RxButton m_prevButton;
		private RxButton m_nextButton;

		/// <summary>
		/// Grid index of the centred, selected wing. The navigation code keeps it at 1 or above,
		/// because index 0 holds the "adummy" placeholder.
		/// </summary>
		private int m_currentWingIndex = 0;
		/// <summary>
		/// Total grid entries including the placeholder, set by GenerateWings. The next arrow stops
		/// at m_wingCount - 1.
		/// </summary>
		private int m_wingCount = 0;
		private RxUI3DElement m_wingNameTag;
		private RxButton m_equipWingBtn;
		private RxTextLabel m_selectedWingTitle;
		private RxTextLabel m_lockedWingTitle;
		private RxTextLabel m_lockedWingRequirements;
		private RxBitmap m_lockIcon;
		private RxButton m_buyWithGemsBtn;
		private RxButton m_buyWithGoldBtn;
		private RxButton m_buyWingBtn;

		/// <summary>
		/// Wing id of the grid's selected entry. UpdateNameTag, SetLockedString, the buy code and
		/// the equip code all read it.
		/// </summary>
		private string m_selectedWing;

		/// <summary>
		/// Local hero, used for its player index when looking up the active and equipped wing. It
		/// stays null if no player was found when children were created.
		/// </summary>
		private RxHeroLocal m_hero;
		private RxOfferDialog m_bundleConfirmDialog;

		public RxWingContentView ( string xflFileName = null, string symbolName = null, bool preloadBitmaps = false ) : base( xflFileName, symbolName, preloadBitmaps )
		{
		}

        /// <summary>
        /// Stores and configures each named skin part as the layout creates it, and passes unknown
        /// names to the base class. The listeners added here pass true as the last addEventListener
        /// argument, which makes them weak references.
        /// </summary>
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            if (name == "actorViewer")
            {
                m_actorViewer = element as RxActorViewer;
                // Dragging is turned off in the preview.
                m_actorViewer.SetDragEnabled(false);

                var camera = new RxXMLNode("camera");
                var cameraSettings = _root.Object_fn.Object(new string[] { "posX", "posY", "posZ", "rotX", "rotY", "rotZ", "fov", "near", "far" }, new object[] { 0, 110, 450, 0.0, 0.0, 0.0, 45.0, 10.0, 10000.0 });
                camera.SetAttributes(cameraSettings);

                var viewport = new RxXMLNode("viewport");
                var viewportSettings = _root.Object_fn.Object(new string[] { "color", "backgroundUrl", "u0", "u1", "v0", "v1" }, new object[] { "0x000000", "forge/oven_heat_01.png", 0, 1, 0, .77 });
                viewport.SetAttributes(viewportSettings);

                var light = new RxXMLNode("light");
                var lightSettings = _root.Object_fn.Object(new string[] { "rotX", "rotY", "rotZ", "diffuse", "ambient" }, new object[] { -20.0, 30.0, 0.0, "0xffffff", "0x808080" });
                light.SetAttributes(lightSettings);

                var modelRotation = new RxXMLNode("modelRotation");
                var modelRotationSettings = _root.Object_fn.Object(new string[] { "rotX", "rotY", "rotZ" }, new object[] { 0, 180, 0 });
                modelRotation.SetAttributes(modelRotationSettings);

                RxXMLNode viewportDef = new RxXMLNode(null);
                viewportDef.AddChild(camera);
                viewportDef.AddChild(viewport);
                viewportDef.AddChild(light);
                viewportDef.AddChild(modelRotation);
                
                // Builds one viewport definition with camera, viewport, light and model rotation
                // children, then registers it with the viewer under slot 3.
                m_actorViewer.SetViewportIndex(3, viewportDef);
                m_actorViewer.addEventListener("resize", OnActorViewerResized, false, 0, true);
            }
            else if (name == "wingListPod")
            {
                m_wingListPod = element;
                m_wingListPod.addEventListener("resize", OnWingsPodResized, false, 0, true);
            }
            else if (name == "wingsGrid")
            {
                m_wingsGrid = element as RxDataGrid;
                // Selection behaviour is set here before the data provider is assigned in
                // InitializeWingsGrid.
                m_wingsGrid.SetSelectionMode(0);
                m_wingsGrid.SetSelectOnDown(false);
                m_wingsGrid.SetClippingEnabled(true);

                // "RxSelectionChanged" drives the name tag, and "RxScrollEnd" refreshes arrow
                // visibility.
                m_wingsGrid.addEventListener("RxSelectionChanged", OnWingItemSelected, false, 0, true);
                m_wingsGrid.addEventListener("RxScrollEnd", OnScrollEnd, false, 0, true);
            }
            else if (name == "leftArrow")
            {
                m_prevButton = element as RxButton;
                m_prevButton.SetCallback(OnPrevPageClicked);
            }
            else if (name == "rightArrow")
            {
                m_nextButton = element as RxButton;
                m_nextButton.SetCallback(OnNextPageClicked);
            }
            else if (name == "wingNameTag")
            {
                m_wingNameTag = element;
            }
            else if (name == "wingNameLabel")
            {
                m_selectedWingTitle = element as RxTextLabel;
            }
            else if (name == "lockedWingNameLabel")
            {
                m_lockedWingTitle = element as RxTextLabel;
            }
            else if (name == "lockedWingRequirements")
            {
                m_lockedWingRequirements = element as RxTextLabel;
            }
            else if (name == "wingLock")
            {
                m_lockIcon = element as RxBitmap;
            }
            else if (name == "buyWingBtn")
            {
                m_buyWingBtn = element as RxButton;
                m_buyWingBtn.SetCallback(OnBuyClicked);
                // All three buy buttons start hidden. SetBuyButtonsVisible reveals only the ones
                // that match the selected offer.
                m_buyWingBtn.visible = false;
            }
            else if (name == "buyWingGemsBtn")
            {
                m_buyWithGemsBtn = element as RxButton;
                m_buyWithGemsBtn.SetCallback(OnBuyClicked);
                m_buyWithGemsBtn.visible = false;
            }
            else if (name == "buyWingGoldBtn")
            {
                m_buyWithGoldBtn = element as RxButton;
                m_buyWithGoldBtn.SetCallback(OnBuyClicked);
                m_buyWithGoldBtn.visible = false;
            }
            else if (name == "equipWingBtn")
            {
                m_equipWingBtn = element as RxButton;
                m_equipWingBtn.SetCallback(OnEquipClicked);
            }
            else
            {
                base.OnSkinPartAdded (name, element);
            }
        }

        /// <summary>
        /// Runs after the XFL children are built. It does nothing beyond the base call when
        /// creation failed.
        /// </summary>
        protected override void OnChildrenCreated(bool success)
        {
            base.OnChildrenCreated(success);
            if (success)
            {
                var player = RxHeroLocal.FindPlayer();
                if(player != null)
                {
                    // m_hero keeps its previous value if no player is found.
                    m_hero = player;
                }
                InitializeView();
                // Invalidating bounds makes a later UpdateBounds pass re-run the viewer layout.
                // The direct call below positions the viewer straight away.
                InvalidateBounds();
                if (m_actorViewer != null)
                {
                    UpdateActorViewerLayout();
                }
            }
        }

        /// <summary>
        /// Copies the assigned width and height into the measured size before the base pass, so the
        /// panel measures as exactly its given size. The viewer is relaid only when the base
        /// reports that bounds changed.
        /// </summary>
        public override bool UpdateBounds()
        {
			m_measuredWidth = m_width;
			m_measuredHeight = m_height;

            bool ret = base.UpdateBounds();
            if (ret)
            {
                UpdateActorViewerLayout();
            }
            return ret;
        }

        /// <summary>
        /// Fills the grid first and then the actor viewer. Subclasses may override either step.
        /// </summary>
        protected virtual void InitializeView()
        {
            InitializeWingsGrid();
            InitializeActorViewer();
        }

        protected virtual void InitializeWingsGrid()
        {
            if (m_wingsGrid != null)
            {
                // The data provider wraps the vector from GenerateWings, so grid indices match
                // wing positions, with the placeholder at 0.
                Vector<string> wings = GenerateWings();
                m_wingsGrid.SetDataProvider(new RxArrayCollection(wings));
				// Wait for the grid's first layout pass, so that scroll positions can be computed
				// before selecting the active wing.
				m_wingsGrid.addEventListener("layoutValidated", OnWingsGridInitialized, false, 0, true);
            }
        }

        protected virtual void InitializeActorViewer()
        {
            // Needs a stage. Without one, the viewer is left empty.
            if(m_actorViewer != null && stage != null)
            {
                var player = RxHeroLocal.FindPlayer();
                if(player != null)
                {
                    m_actorViewer.SetActor(player);
                    m_actorViewer.SetViewportVisible(true);
                }
            }
        }

        protected virtual void OnActorViewerResized(Event @event)
        {
            UpdateActorViewerLayout();
        }

        /// <summary>
        /// Pins the viewer to the bottom of the panel. For example, a 600-high panel with a
        /// 400-high viewer gives y = 200, and then the 3D viewport is relaid to match.
        /// </summary>
        public virtual void UpdateActorViewerLayout()
        {
            if (m_actorViewer != null && m_actorViewer.stage != null)
            {
                m_actorViewer.y = height - m_actorViewer.height;
                m_actorViewer.LayoutActorViewport();
            }
        }

        protected virtual void OnWingsPodResized(Event @event)
        {
            UpdateWingsListPod();
        }

        /// <summary>
        /// Bottom-aligns the wing list pod the same way as the actor viewer.
        /// </summary>
        protected virtual void UpdateWingsListPod()
        {
            if (m_wingListPod != null)
            {
                m_wingListPod.y = height - m_wingListPod.height;
            }
        }

        public virtual RxActorViewer GetActorViewer()
        {
            return m_actorViewer;
        }

        /// <summary>
        /// Clears the viewer's actor and hides its viewport, removes the pod's resize listener, and
        /// drops both references before the base cleanup runs.
        /// </summary>
        protected override void CleanUpSkinParts()
        {
            if (m_actorViewer != null)
            {
                m_actorViewer.SetActor(null);
                m_actorViewer.SetViewportVisible(false);
                m_actorViewer = null;
            }

            if (m_wingListPod != null)
            {
                m_wingListPod.removeEventListener("resize", OnWingsPodResized);
                m_wingListPod = null;
            }

            base.CleanUpSkinParts();
        }

        /// <summary>
        /// Entry point for showing the panel. CleanUpView resets the preview wing and removes any
        /// earlier hero listener before a new one is added and the "wingView" symbol is built from
        /// "wings_panel".
        /// </summary>
        public virtual void LoadView()
		{
			CleanUpView();

			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if(player != null)
			{
				// Hero wing changes refresh the name tag, for example after a purchase or swap.
				player.addEventListener("RxWingUpdate", OnHeroWingUpdate);
			}

			CreateFromXFL("wings_panel", "wingView");
		}

		/// <summary>
		/// Ends any wing preview, stops listening to the hero and hides the 3D viewport. The skin
		/// parts themselves are kept.
		/// </summary>
		public virtual void CleanUpView(bool removingFromStage = false)
		{
            RxWingManager.instance.SetPreviewWing(null);

			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if(player != null)
			{
				player.removeEventListener("RxWingUpdate", OnHeroWingUpdate);
			}

			if(m_actorViewer != null)
			{
				m_actorViewer.SetViewportVisible(false);
			}
        }

        private void OnHeroWingUpdate(RxHeroEvent @event)
        {
            UpdateNameTag();
        }

		/// <summary>
		/// Runs once, because it removes its own listener first. It selects the hero's active wing,
		/// or index 1 if that lookup returns anything below 1, such as 0 for the placeholder.
		/// </summary>
		protected virtual void OnWingsGridInitialized(Event @event)
		{
			m_wingsGrid.removeEventListener("layoutValidated", OnWingsGridInitialized);

			var dataProvider = m_wingsGrid.GetDataProvider() as RxArrayCollection;

			Vector<string> wings = dataProvider.GetSource() as Vector<string>;

			// Skipped when no hero was found or the source is not a string vector. In that case
			// nothing is selected and the arrows are not refreshed.
			if (m_hero != null && wings != null)
			{
				m_currentWingIndex = dataProvider.GetIndexOfItem(RxWingManager.instance.GetActiveWingItemId(m_hero.GetPlayerIndex()));

				if (m_currentWingIndex < 1)
				{
					m_currentWingIndex = 1;
				}

				// Jumps without animation so the chosen wing is centred. The value 3 is passed to
				// the layout in every centring call in this class.
				m_wingsGrid.ScrollTo(m_wingsGrid.GetLayout().GetScrollPositionForCenteredIndex(m_currentWingIndex, 3));

				m_wingsGrid.SetSelectedIndex(m_currentWingIndex);

				// Called by hand because the jump may not raise "RxScrollEnd", and the arrows must
				// match the initial scroll.
				OnScrollEnd(null);
            }
        }

        /// <summary>
        /// Records the selected wing id, animates the grid to centre it if the index moved, then
        /// previews it on the hero and refreshes the name tag.
        /// </summary>
        protected virtual void OnWingItemSelected(RxUISelectionEvent @event)
        {
            m_selectedWing = m_wingsGrid.GetSelectedData() as string;
            // SetSelectedIndex from the arrows and from init also raises this event. The index
            // comparison skips a second scroll when the index already matches.
            if (m_wingsGrid.GetSelectedIndex() != m_currentWingIndex)
            {
                m_currentWingIndex = (int)(m_wingsGrid.GetSelectedIndex());

                m_wingsGrid.ScrollTo(m_wingsGrid.GetLayout().GetScrollPositionForCenteredIndex(m_currentWingIndex, 3), 0.5);
            }

            // Shows the wing on the hero without equipping it. CleanUpView clears this preview
            // with null.
            RxWingManager.instance.SetPreviewWing(m_selectedWing);
            UpdateNameTag();
        }

        /// <summary>
        /// Moves one wing left. The lower bound of 1 keeps the placeholder at 0 from ever being
        /// selected.
        /// </summary>
        public virtual void OnPrevPageClicked()
        {
            if(m_wingsGrid != null && m_currentWingIndex > 1)
            {
                m_currentWingIndex--;
                m_wingsGrid.ScrollTo(m_wingsGrid.GetLayout().GetScrollPositionForCenteredIndex(m_currentWingIndex, 3), 0.5);
                // Selecting raises "RxSelectionChanged", so OnWingItemSelected updates
                // m_selectedWing and the name tag.
                m_wingsGrid.SetSelectedIndex(m_currentWingIndex);
            }
        }

        public virtual void OnNextPageClicked()
        {
            // Moves one wing right. With m_wingCount 5, the last reachable index is 4.
            if(m_wingsGrid != null && m_currentWingIndex + 1 < m_wingCount)
            {
                m_currentWingIndex++;
                m_wingsGrid.ScrollTo(m_wingsGrid.GetLayout().GetScrollPositionForCenteredIndex(m_currentWingIndex, 3), 0.5);
                m_wingsGrid.SetSelectedIndex(m_currentWingIndex);
            }
        }

        private void UpdateSelection()
        {
            m_wingsGrid.SetSelectedIndex(m_currentWingIndex);
            UpdateNameTag();
        }

        /// <summary>
        /// Shows the previous arrow unless the grid is scrolled to 0. Shows the next arrow unless
        /// the scroll equals the centred position of the last index.
        /// </summary>
        private void OnScrollEnd(Event @event)
        {
            RxLayoutBase layout = m_wingsGrid.GetLayout();

            if (m_prevButton != null)
            {
                m_prevButton.visible = layout.scrollPosition != 0;
            }

            if (m_nextButton != null)
            {
                m_nextButton.visible = layout.scrollPosition != layout.GetScrollPositionForCenteredIndex(m_wingCount - 1, 3);
            }
        }

        /// <summary>
        /// Refreshes the lower panel for m_selectedWing. A purchasable wing shows its title, plus
        /// either the equip button when unlocked or the buy buttons when not. A non-purchasable
        /// wing shows the lock icon, locked title and requirement text, and hides all buttons.
        /// </summary>
        private void UpdateNameTag()
        {
            if (RxWingManager.instance.CanPurchaseWing(m_selectedWing))
            {
                if (m_selectedWingTitle != null)
                {
                    // The display name is looked up in the item table's "dispName" column, keyed
                    // by wing id.
                    m_selectedWingTitle.SetLocaleId(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", m_selectedWing), null, false);
                    m_selectedWingTitle.visible = true;
                }

                if(m_lockedWingRequirements != null)
                {
                    m_lockedWingRequirements.visible = false;
                }

                if(m_lockedWingTitle != null)
                {
                    m_lockedWingTitle.visible = false;
                }

                if (m_lockIcon != null)
                {
                    m_lockIcon.visible = false;
                }

                // Unlocked wings show the equip button, labelled unequip if it is already on the
                // hero. Locked but purchasable wings show the buy buttons.
                if (RxWingManager.instance.IsWingUnlocked(m_selectedWing))
                {
                    SetBuyButtonsVisible(false);

                    if(m_equipWingBtn != null)
                    {
                        m_equipWingBtn.visible = true;

                        if (IsEquipped())
                        {
                            m_equipWingBtn.SetLocaleId("label_unequip_uppercase");
                        }
                        else
                        {
                            m_equipWingBtn.SetLocaleId("label_equip_uppercase");
                        }
                    }
                }
                else
                {
                    SetBuyButtonsVisible(true);
                    if(m_equipWingBtn != null)
                    {
                        m_equipWingBtn.visible = false;
                    }
                }

                // Sets equip visibility and label again from the unlock state, so the button ends
                // up matching IsWingUnlocked whichever branch ran above.
                if (m_equipWingBtn != null)
                {
                    m_equipWingBtn.visible = RxWingManager.instance.IsWingUnlocked(m_selectedWing);
                    if (IsEquipped())
                    {
                        m_equipWingBtn.SetLocaleId("label_unequip_uppercase");
                    }
                    else
                    {
                        m_equipWingBtn.SetLocaleId("label_equip_uppercase");
                    }
                }
            }
            else
            {
                if (m_lockIcon != null)
                {
                    m_lockIcon.visible = true;
                }

                if (m_lockedWingTitle != null)
                {
                    m_lockedWingTitle.SetLocaleId(RxGlobalAssets.s_itemCSV.GetMappedString("dispName", m_selectedWing), null, false);
                    m_lockedWingTitle.visible = true;
                }

                if (m_lockedWingRequirements != null)
                {
                    // Fills in the requirement text before it is shown.
                    SetLockedString();
                    m_lockedWingRequirements.visible = true;
                }

                if(m_selectedWingTitle != null)
                {
                    m_selectedWingTitle.visible = false;
                }

                if (m_buyWingBtn != null)
                {
                    m_buyWingBtn.visible = false;
                }

                if (m_buyWithGemsBtn != null)
                {
                    m_buyWithGemsBtn.visible = false;
                }

                if (m_buyWithGoldBtn != null)
                {
                    m_buyWithGoldBtn.visible = false;
                }

                if (m_equipWingBtn != null)
                {
                    m_equipWingBtn.visible = false;
                }
            }
        }

        /// <summary>
        /// Picks the requirement message from the wing table's level columns. For example, with
        /// milestone requirement 10 against a current 8 and skin requirement 3 against a current 5,
        /// it shows "wing_unlocks_at_stat" with [10]. When the milestone level is already met, the
        /// skin message is shown.
        /// </summary>
        private void SetLockedString()
        {
            RxAssetCSV csv = RxGlobalAssets.s_wingsCSV;
            int milestoneReq = csv.GetMappedInt("milestoneLevelRequirement", m_selectedWing);
            int skinReq = csv.GetMappedInt("skinLevelRequirement", m_selectedWing);

            if(milestoneReq > RxWingManager.instance.GetMilestoneLevel())
            {
                if (skinReq > RxWingManager.instance.GetSkinLevel())
                {
                    m_lockedWingRequirements.SetLocaleId("wing_unlocks_at_stat_skin", new [] { milestoneReq, skinReq });
                }
                else
                {
                    m_lockedWingRequirements.SetLocaleId("wing_unlocks_at_stat", new[] { milestoneReq });
                }
            }
            else
            {
                m_lockedWingRequirements.SetLocaleId("wing_unlocks_at_skin", new[] { skinReq });
            }
        }

        /// <summary>
        /// Shows the buy buttons that fit the selected wing's offer, or hides all three when value
        /// is false. The button flags start false, so any button not matched by the offer is
        /// hidden.
        /// </summary>
        private void SetBuyButtonsVisible(bool value)
        {
            bool currencyItem = false;
            bool gems = false;
            bool gold = false;

            if (value)
            {
                var offer = RxStore.instance.GetOfferByAisleAndItem("_special_wing", m_selectedWing, 1);
                if (offer == null)
                {
                    // Without an offer, the buttons keep their previous visibility.
                    return;
                }
                RxStore_CurrencyInfo curInfo = null;

                // Payment in items takes priority over plain currencies. Only the first entry of
                // either list is used.
                if (offer.currencyItems != null && offer.currencyItems.length > 0)
                {
                    curInfo = offer.currencyItems[0];
                    currencyItem = true;
                }
                else if (offer.currencies != null && offer.currencies.length > 0)
                {
                    curInfo = offer.currencies[0];
                }
                else
                {
                    // An offer with neither kind of payment is logged, and the buttons are left
                    // unchanged.
                    RxLog.Error("Invalid currency data for offer.", offer.telemetryId);
                    return;
                }

                if (curInfo != null)
                {
                    // Cost as it applies to this player, which may differ from the listed price.
                    int actualCost = RxPurchaseManager3D.GetPriceForPlayer(offer, curInfo);
                    if (actualCost != 0)
                    {
                        // The gem and gold flags come from the first payment entry's currency. The
                        // price label goes onto the item button for item payments, or otherwise
                        // onto the button for the matching currency.
                        gems = curInfo.currency == RxStore.CURRENCY_GEMS;
                        gold = curInfo.currency == RxStore.CURRENCY_GOLD;

                        if (currencyItem)
                        {
                            if (m_buyWingBtn != null)
                                m_buyWingBtn.SetPriceValueToOffer(offer);
                        }
                        else
                        {
                            if (gems)
                            {
                                if (m_buyWithGemsBtn != null)
                                    m_buyWithGemsBtn.SetPriceValueToOffer(offer);
                            }
                            else if (gold)
                            {
                                if (m_buyWithGoldBtn != null)
                                    m_buyWithGoldBtn.SetPriceValueToOffer(offer);
                            }
                        }
                    }
                    else
                    {
                        // A cost of 0 shows only the gems button, priced at 0 gems.
                        gems = true;

                        if (m_buyWithGemsBtn != null)
                            m_buyWithGemsBtn.SetPriceValue(actualCost, RxStore.CURRENCY_GEMS);
                    }
                }
            }

            // Final visibility. Each button is shown only if value is true and its flag was set
            // above.
            if (m_buyWingBtn != null)
            {
                m_buyWingBtn.visible = value ? currencyItem : false;
            }

            if (m_buyWithGemsBtn != null)
            {
                m_buyWithGemsBtn.visible = value ? gems : false;
            }

            if (m_buyWithGoldBtn != null)
            {
                m_buyWithGoldBtn.visible = value ? gold : false;
            }
        }

        /// <summary>
        /// False when there is no hero. Otherwise compares the hero's equipped wing id with
        /// m_selectedWing.
        /// </summary>
        private bool IsEquipped()
        {
            return m_hero != null && RxWingManager.instance.GetEquippedWingItemId(m_hero.GetPlayerIndex()) == m_selectedWing;
        }

        /// <summary>
        /// Handles all three buy buttons. A free offer (player cost 0) requests the wing purchase
        /// straight away. A paid offer first checks the offer requirements and then opens a
        /// confirmation dialog.
        /// </summary>
        private void OnBuyClicked()
        {
            var offer = RxStore.instance.GetOfferByAisleAndItem("_special_wing", m_selectedWing, 1);
            if (offer == null)
            {
                return;
            }
            bool active = true;

            RxStore_CurrencyInfo curInfo = null;

            if (offer.currencyItems != null && offer.currencyItems.length > 0)
            {
                curInfo = offer.currencyItems[0];
            }
            else if (offer.currencies != null && offer.currencies.length > 0)
            {
                curInfo = offer.currencies[0];
            }
            else
            {
                RxLog.Error("Invalid currency data for offer.", offer.telemetryId);
                return;
            }

            if (curInfo != null)
            {
                int actualCost = RxPurchaseManager3D.GetPriceForPlayer(offer, curInfo);
                if (actualCost != 0)
                {
                    active = false;
                }

                if (!active)
                {
                    // When requirements fail and the first payment item is a fragment, an honor or
                    // wing token, or is listed in any of the four token launch parameters, an
                    // insufficient-currency dialog is shown instead of a purchase dialog.
                    if (!RxPurchaseManager3D.CheckOfferRequirements(offer, new RxTelemetry_UIInfo(), true))
                    {
                        string itemId = null;
                        if (offer.currencyItems != null && offer.currencyItems.length > 0)
                        {
                            itemId = offer.currencyItems[0].currencyItem;
                            if (itemId.search("fragment") >= 0 ||
                                itemId == "item_pvp_honor_token" ||
                                itemId == "pvpWingSkinToken" ||
                                itemId == "pvpWingStatToken"
                                )
                            {
                                Rx3DDialogManager.instance.ShowInsufficientCurrencyInfoDialog(offer);
                                return;
                            }

                            // Each token list is optional. A missing list just fails its part of
                            // the test below.
                            var eventItems = RxLaunchParameters.GetArray("event_token_currencies", false, false);
                            var tournamentItems = RxLaunchParameters.GetArray("tournament_token_currencies", false, false);
                            var arenaItems = RxLaunchParameters.GetArray("arena_token_currencies", false, false);
                            var achievementItems = RxLaunchParameters.GetArray("achievement_token_currencies", false, false);

                            if ((eventItems != null && eventItems.indexOf(itemId) != -1) ||
                                (tournamentItems != null && tournamentItems.indexOf(itemId) != -1) ||
                                (arenaItems != null && arenaItems.indexOf(itemId) != -1) ||
                                (achievementItems != null && achievementItems.indexOf(itemId) != -1)
                                )
                            {
                                Rx3DDialogManager.instance.ShowInsufficientCurrencyInfoDialog(offer);
                                return;
                            }
                        }

                    }


                    // The bundle dialog is used for multi-item offers, for offers paid only in
                    // plain currencies, or whenever the "show_most_offer_confirmation_dialogs"
                    // flag is set. Other offers paid with items get the item list dialog.
                    if (offer.items.length > 1 || ((offer.currencies != null && offer.currencies.length > 0) && (offer.currencyItems == null || offer.currencyItems.length == 0)) || RxLaunchParameters.GetBoolean("show_most_offer_confirmation_dialogs"))
                    {
                        m_bundleConfirmDialog = new RxOfferDialog("purchase_dialogs", "mc/bundleOfferDialog2", true);

                        m_bundleConfirmDialog.SetTitleId("store_confirm_dialog_title");
                        m_bundleConfirmDialog.SetMessageId("store_confirm_dialog_message");

                        m_bundleConfirmDialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2("wing_purchase", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId));
                        m_bundleConfirmDialog.SetOffer(offer);
                        // The hide callback clears m_bundleConfirmDialog, so the field refers only
                        // to the dialog currently shown.
                        m_bundleConfirmDialog.SetHideCallback(OnBundleConfirmDialogHidden);

                        m_bundleConfirmDialog.ShowModal(false);
                    }
                    else if (offer.currencyItems != null && offer.currencyItems.length > 0)
                    {
                        m_bundleConfirmDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true);

                        m_bundleConfirmDialog.SetTitleId("store_confirm_dialog_title");
                        m_bundleConfirmDialog.SetMessageId("store_confirm_dialog_message");

                        m_bundleConfirmDialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2("wing_purchase", Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId));
                        m_bundleConfirmDialog.SetOffer(offer);
                        m_bundleConfirmDialog.SetHideCallback(OnBundleConfirmDialogHidden);

                        m_bundleConfirmDialog.ShowModal(false);
                    }
                }
                else
                {
                    RxWingManager.instance.RequestWingPurchase(m_selectedWing);
                }
            }
        }

        private void OnBundleConfirmDialogHidden()
        {
            m_bundleConfirmDialog = null;
        }

        /// <summary>
        /// Toggles the selected wing. Swapping to null unequips it if it is already on, otherwise
        /// the selected wing is requested. The equip effect plays in either case, without waiting
        /// for the swap result.
        /// </summary>
        private void OnEquipClicked()
        {
            if (IsEquipped())
            {
                RxWingManager.instance.RequestWingSwap(null);
            }
            else
            {
                RxWingManager.instance.RequestWingSwap(m_selectedWing);
            }
            if(m_actorViewer != null)
            {
                m_actorViewer.PlayEquipVFX();
            }
        }

        /// <summary>
        /// Builds the grid's item list: "adummy" at index 0, then the "wingId" of each table row
        /// from 1 up. Row 0 is not read. A table with 5 rows gives 4 wings after the placeholder
        /// and sets m_wingCount to 5.
        /// </summary>
        private Vector<string> GenerateWings()
		{
			Vector<string> wings = new Vector<string> (0, false);

			RxAssetCSV wingCSV = RxGlobalAssets.s_wingsCSV;

            wings.push("adummy");
            for (int i = 1; i < wingCSV.rows; i++)
			{
				wings.push(wingCSV.GetColString ("wingId", i));
            }
            m_wingCount = (int)wings.length;
			return wings;
		}
	}
}
