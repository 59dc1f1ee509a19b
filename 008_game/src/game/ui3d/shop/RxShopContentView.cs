/*
 * Displays one store aisle: it builds the aisle's layout, fills a data grid with that aisle's
 * offers, shows offer tooltips and drives purchases from grid cells or the preview item.
 * LoadStoreAisle sets m_currentAisle and rebuilds from XFL; OnSkinPartAdded then stores each named
 * part, and OnChildrenCreated calls InitializeView, which fills the grid through
 * RefreshStoreOffers and UpdateGrid. A buy click ends in one of four places: a lockbox or chest
 * dialog, a confirmation dialog, an insufficient-currency or inventory-cap dialog, or a direct
 * RequestPurchase. A direct or chest purchase is tracked in m_pendingOffer and m_clickedChild
 * until OnStorePurchaseResponseMessage, the purchased animation and EndPurchaseRequest clear it;
 * store refreshes asked for in the meantime are deferred through m_storeInvalid. The "vanity"
 * aisle switches the grid to selection, previews the selected skin on the local player in the
 * actor viewer, and sells through the preview item instead of the grid cells.
 */
namespace game.ui3d.shop
{
	using engine.core;
	using game;
	using game.actor;
	using game.asset;
	using game.events;
	using game.inventory;
	using game.localization;
	using game.messages.inventory;
	using game.messages.store;
	using game.messages.telemetry;
	using game.network;
	using game.store;
	using game.telemetry;
	using game.ui;
	using game.ui.core;
	using game.ui.events;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.dialogs;
	using game.ui3d.events;
	using game.ui3d.inventory;
	using game.ui3d.layouts;
	using game.ui3d.store;
	using game.vanityskin;
	using PlayScript;
	using PlayScript.Expando;
	using System;
	using System.Linq;
	using flash.display;
	using flash.events;
	using flash.external;
	using flash.geom;
	using flash.net;
	using flash.system;
	using flash.text;
	using flash.ui;
	using flash.utils;
	using flash.xml;


	using flash.errors;
	using _root;

	public class RxShopContentView : RxXFLElement
	{
		/// <summary>
		/// Fallback symbol returned by GetXFLSymbolForAisle when the aisle has no CSV row or its
		/// xflSymbol column is empty.
		/// </summary>
		const string DEFAULT_XFL_SYMBOL = "mc/viewPotion";

		protected RxEquipmentTooltip m_itemTooltip;
		protected RxTooltip m_bundleTooltip;
		/// <summary>
		/// Row key for the aisle CSV and the RxStore lookups. The value "vanity" turns on skin
		/// preview behaviour, and telemetry panel ids are built as "shop_" plus this value.
		/// </summary>
		string m_currentAisle;
		protected RxShopFeaturedHeader m_shopGridHeader;
		/// <summary>
		/// Offer whose purchase request is in flight. While it is non-null, RefreshStoreOffers only
		/// sets m_storeInvalid, and responses are matched against its offerId.
		/// </summary>
		RxStore_OfferInfo m_pendingOffer;
		/// <summary>
		/// Button that started the current purchase; it gets the busy indicator and the purchased
		/// animation, and its telemetry id is read when the unlock chest dialog opens.
		/// </summary>
		RxButton m_clickedChild;
		/// <summary>
		/// Set while the clicked renderer plays its purchased animation and reset by
		/// EndPurchaseRequest.
		/// </summary>
		bool m_animatingPurchase;
		/// <summary>
		/// Records that a refresh was skipped during a pending purchase, so
		/// EndPurchaseRequest(true) runs RefreshStoreOffers once afterwards.
		/// </summary>
		bool m_storeInvalid;
		protected RxScrollBarBase m_scrollBar;
		/// <summary>
		/// At most one unlock chest dialog exists at a time; the field is cleared by its hide
		/// callback.
		/// </summary>
		RxUnlockChestDialog m_unlockChestDialog;
		/// <summary>
		/// Telemetry captured when the unlock chest dialog opens and reused when its buy button
		/// confirms the purchase.
		/// </summary>
		RxTelemetry_UIInfo m_unlockChestTelemetryData;
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_descriptionField;
		protected RxShopItemDataRenderer m_previewShopItem;
		protected RxDataGrid m_itemGrid;
		protected RxActorViewer m_actorViewer;
		protected RxTextLabel m_previewTitleField;
		protected RxTextLabel m_equipField;
		protected RxBitmap m_skinsOverlay;
		/// <summary>
		/// True when the grid's layout is RxShopFeaturedViewLayout. Grid index 0 is then the
		/// featured header, and RefreshStoreOffers inserts a placeholder offer at position 0 to
		/// line the data up with the cells.
		/// </summary>
		bool m_layoutHasFeaturedHeader = false;
		protected RxUIElementContainer m_breadcrumbGroup;
		protected RxTextLabel m_categoryField;

		protected RxUI3DElement m_skinsPurchasePod;

		/// <summary>
		/// Confirmation dialog that is currently open. While it is non-null, the feature grid timer
		/// is neither started nor reset.
		/// </summary>
		RxOfferDialog m_bundleConfirmDialog;

		public RxShopContentView(string xflFileName = default(string), string symbolName = default(string), bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}

		#region Button Event Callback Registration
		/// <summary>
		/// Called once per named part as the XFL symbol is built. It keeps a typed reference and
		/// wires listeners, and any other name is passed to the base class. The results of the as
		/// casts are used right away for breadcrumbGroup, itemGrid, previewShopItem, actorViewer,
		/// equipField and skinsPurchasePod, so those parts must have the expected types.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
			}
			else if (name == "categoryField")
			{
				m_categoryField = element as RxTextLabel;
			}
			else if (name == "breadcrumbGroup")
			{
				m_breadcrumbGroup = element as RxUIElementContainer;
				m_breadcrumbGroup.GetLayout().SetHorizontalGap(10);
			}
			else if (name == "descriptionField")
			{
				m_descriptionField = element as RxTextLabel;
			}
			else if (name == "itemGrid")
			{
				m_itemGrid = element as RxDataGrid;
				// The final true argument registers weak listeners. childAdded gives each new cell
				// its buy callback and tooltips, and resize invalidates this view's bounds.
				m_itemGrid.addEventListener("childAdded", new Action<Event>(this.OnOfferItemChildAdded), false, 0, true);
				m_itemGrid.addEventListener("resize", new Action<Event>(this.OnGridResized), false, 0, true);
			}
			else if (name == "previewShopItem")
			{
				m_previewShopItem = element as RxShopItemDataRenderer;
				// Stays hidden until SetPreviewOffer receives a non-null offer.
				m_previewShopItem.visible = false;
			}
			else if (name == "previewTitleField")
			{
				m_previewTitleField = element as RxTextLabel;
			}
			else if (name == "actorViewer")
			{
				// The launch parameter value is used as the camera's posX. The remaining camera,
				// viewport, light and model rotation values are fixed literals.
				double skinIndex = RxLaunchParameters.GetNumber("shopPanelSkinViewerCameraX_3D");
				var cameraNode = new RxXMLNode("camera");
				cameraNode.SetAttributes(_root.Object_fn.Object(new string[]
				{
					"posX",
					"posY",
					"posZ",
					"rotX",
					"rotY",
					"rotZ",
					"fov",
					"near",
					"far"
				}, new object[]
				{
					skinIndex,
					94,
					420,
					0.0,
					0.0,
					0.0,
					45.0,
					1.0,
					10000.0
				}));
				var viewportNode = new RxXMLNode("viewport");
				viewportNode.SetAttributes(_root.Object_fn.Object(new string[]
				{
					"color",
					"backgroundUrl",
					"u0",
					"u1",
					"v0",
					"v1"
				}, new object[]
				{
					"0x000000",
					"frames/shop_skins_bg.jxr",
					0,
					1,
					0,
					0.77
				}));
				var lightNode = new RxXMLNode("light");
				lightNode.SetAttributes(_root.Object_fn.Object(new string[]
				{
					"rotX",
					"rotY",
					"rotZ",
					"diffuse",
					"ambient"
				}, new object[]
				{
					-20.0,
					30.0,
					0.0,
					"0xffffff",
					"0x808080"
				}));
				var modelRotationNode = new RxXMLNode("modelRotation");
				modelRotationNode.SetAttributes(_root.Object_fn.Object(new string[]
				{
					"rotX",
					"rotY",
					"rotZ"
				}, new object[]
				{
					0,
					45,
					0
				}));
				// The four nodes are grouped under one unnamed root, and that tree is passed as
				// the configuration for viewport index 3.
				var generic = new RxXMLNode(null);
				generic.AddChild(cameraNode);
				generic.AddChild(viewportNode);
				generic.AddChild(lightNode);
				generic.AddChild(modelRotationNode);
				m_actorViewer = element as RxActorViewer;
				// Automatic layout is turned off. UpdateActorViewerLayout sets the viewer's y and
				// triggers its viewport layout whenever the viewer resizes or this view's bounds
				// change.
				m_actorViewer.SetAutoLayout(false);
				m_actorViewer.SetDragEnabled(false);
				m_actorViewer.SetViewportIndex(3, generic);
				m_actorViewer.addEventListener("resize", new Action<Event>(this.OnActorViewerResized), false, 0, true);
			}
			else if (name == "equipField")
			{
				m_equipField = element as RxTextLabel;
				m_equipField.SetLocaleId("store_label_equip_skin", null);
			}
			else if (name == "skinsOverlay")
			{
				m_skinsOverlay = element as RxBitmap;
			}
			else if (name == "skinsPurchasePod")
			{
				m_skinsPurchasePod = element as RxUI3DElement;
				m_skinsPurchasePod.addEventListener("resize", new Action<Event>(this.OnPurchasePodResized), false, 0, true);
			}
			else if (name == "verticalScrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		protected virtual void OnActorViewerResized(Event @event)
		{
			UpdateActorViewerLayout();
		}
		/// <summary>
		/// The grid's size feeds this view's bounds, so a grid resize schedules a new bounds pass.
		/// </summary>
		protected virtual void OnGridResized(Event @event)
		{
			InvalidateBounds(false);
		}
		#endregion
		/// <summary>
		/// Names containing "slot" are looked up only inside the item grid, and a match is scrolled
		/// into view. For example, "slot3" searches the grid and never reaches the base lookup, so
		/// it returns null when the grid is absent or has no such child. All other names use the
		/// base lookup.
		/// </summary>
		public override RxUI3DElement getChildByName(string name)
		{
			RxUI3DElement result = default(RxUI3DElement);
			if (_root.String.indexOf(name, "slot", 0) != -1)
			{
				if (this.m_itemGrid != null)
				{
					result = this.m_itemGrid.getChildByName(name);
					if (result != null)
					{
						this.m_itemGrid.ScrollElementIntoView(result);
					}
				}
			}
			else
			{
				result = base.getChildByName(name);
			}
			return result;
		}
		/// <summary>
		/// Drops locale bindings, listeners and references so the next XFL build starts from empty
		/// fields. The actor viewer releases its actor and hides its viewport. The featured header
		/// is cleaned up and nulled, so CreateFeaturedViewGridRenderer makes a new one for the next
		/// layout.
		/// </summary>
		protected override void CleanUpSkinParts()
		{
			// remove event handlers
			if (m_titleField != null)
			{
				m_titleField.SetLocaleId(null, null);
				m_titleField = null;
			}
			if (m_descriptionField != null)
			{
				m_descriptionField.SetLocaleId(null, null);
				m_descriptionField = null;
			}
			if (m_itemGrid != null)
			{
				m_itemGrid.removeEventListener("childAdded", new Action<Event>(this.OnOfferItemChildAdded), false);
				m_itemGrid = null;
			}
			if (m_actorViewer != null)
			{
				m_actorViewer.SetActor(null);
				m_actorViewer.SetViewportVisible(false);
				m_actorViewer = null;
			}
			if (m_skinsOverlay != null)
			{
				m_skinsOverlay = null;
			}
			
			if (m_skinsPurchasePod != null)
			{
				m_skinsPurchasePod.removeEventListener("resize", new Action<Event>(this.OnPurchasePodResized), false);
				m_skinsPurchasePod = null;
			}
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.CleanUp(false);
				m_shopGridHeader = null;
			}
			base.CleanUpSkinParts();
		}
		/// <summary>
		/// Runs after every part has been added. The featured layout must be detected before
		/// InitializeView, because RefreshStoreOffers reads m_layoutHasFeaturedHeader to decide
		/// whether to insert the placeholder offer. Nothing is initialized when creation failed.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (m_itemGrid != null)
				{
					var layout = m_itemGrid.GetLayout() as RxShopFeaturedViewLayout;
					if (layout != null)
					{
						m_layoutHasFeaturedHeader = true;
						// The header row's width and height come from launch parameters; the grid
						// then builds its cells through the featured generator below.
						layout.SetHeaderRowSize(RxLaunchParameters.GetInt("shopFeatureLayoutHeaderWidth"), RxLaunchParameters.GetInt("shopFeatureLayoutHeaderHeight"));
						m_itemGrid.SetListCellGenerator(new Func<int, string, string, RxUI3DElement>(this.CreateFeaturedViewGridRenderer));
					}
					else
					{
						m_layoutHasFeaturedHeader = false;
					}
					m_itemGrid.SetScrollBarComponent(m_scrollBar);
				}
                InitializeView();
                InvalidateBounds();
                if (m_actorViewer != null)
                {
                    UpdateActorViewerLayout();
                }
            }
		}

		/// <summary>
		/// Cell generator for the featured layout. Index 0 always returns the single header
		/// instance, which is created on first use and reused after that. Other indexes create an
		/// instance of the grid's cell class and build it from XFL when it is an XFL element. The
		/// result is null when the grid has no cell class.
		/// </summary>
		protected virtual RxUI3DElement CreateFeaturedViewGridRenderer(int index, string xflFileName, string xflSymbolName)
		{
			RxUI3DElement result = default(RxUI3DElement);
			if (index == 0)
			{
				if (m_shopGridHeader == null)
				{
					m_shopGridHeader = new RxShopFeaturedHeader(xflFileName, "shopFeaturedList");
					m_shopGridHeader.SetContentView(this);
					// The header finishes initializing later. Its RxInitialized event hands it the
					// current aisle, and the handler then removes this one-time listener.
					m_shopGridHeader.addEventListener("RxInitialized", new Action<Event>(this.OnShopGridHeaderInitialized), false, 0, true);
				}
				result = m_shopGridHeader;
			}
			else
			{
				Type cellClass = (Type)m_itemGrid.GetListCellClass();
				if (cellClass != null)
				{
					result = ((RxUI3DElement)PlayScript.Support.DynamicNew(cellClass, new object[0]));
					if (result is RxXFLElement)
					{
						(result as RxXFLElement).CreateFromXFL(xflFileName, xflSymbolName);
					}
				}
			}
			return result;
		}

		protected virtual void OnShopGridHeaderInitialized(Event @event)
		{
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.InitializeView(m_currentAisle);
				m_shopGridHeader.removeEventListener("RxInitialized", new Action<Event>(this.OnShopGridHeaderInitialized), false);
			}
		}

		/// <summary>
		/// Fills the title, category and description from the aisle and category CSVs, scrolls the
		/// grid to the top, sets the actor and reloads the offers. It is reached from
		/// OnChildrenCreated, and from LoadStoreAisle when the same aisle is requested again.
		/// Telemetry and tutorial checks run only while the view is on stage.
		/// </summary>
		protected virtual void InitializeView()
		{
			if (m_titleField != null)
			{
				m_titleField.SetLocaleId(RxGlobalAssets.s_storeAislesCSV.GetMappedString("dispNameStringId", m_currentAisle), null, false);
			}
			if (m_categoryField != null)
			{
				// An aisle without a category leaves the category field's text unchanged.
				string categoryName = RxStore.GetCategoryForAisle(m_currentAisle);
				if (categoryName != null)
				{
					m_categoryField.SetLocaleId(RxGlobalAssets.s_storeCategoriesCSV.GetMappedString("displayNameId", categoryName), null, false);
				}
			}
			if (m_descriptionField != null)
			{
				m_descriptionField.SetLocaleId(RxGlobalAssets.s_storeAislesCSV.GetMappedString("descriptionStringId", m_currentAisle), null, false);
			}
			if (m_itemGrid != null)
			{
				m_itemGrid.ScrollTo(0, 0);
			}
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.InitializeView(m_currentAisle);
			}
			InitializeActorViewer();
			RefreshStoreOffers();
			// RefreshStoreOffers has already filled the grid, so selecting index 0 finds an
			// element that UpdateSkinPreviewUI can read. The player listener keeps the preview
			// current when the hero's vanity skin changes.
			if (m_currentAisle == "vanity")
			{
				if (m_itemGrid != null)
				{
					m_itemGrid.SetSelectionMode(0);
					m_itemGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnSkinSelectionChanged), false, 0, true);
					m_itemGrid.SetSelectedIndex(0, true);
				}
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					player.addEventListener("RxVanitySkinUpdate", this.OnHeroVanitySkinUpdate);
				}
				UpdateSkinPreviewUI();
			}
			if (stage != null)
			{
				RxTelemetry.SendUIShowOfferTelemetryEvent(CreateUIShowOfferTelemetryData(null), null);
				// The aisle-specific tutorial script is tried first; the generic "openshop" script
				// is tried only when that one does not start.
				if (!RxUI.CheckStartTutorialScript("openshop", m_currentAisle))
				{
					RxUI.CheckStartTutorialScript("openshop");
				}
			}
			// Removed again in CleanUpView.
			RxLocalizationManager.AddLocaleChangeCallback(this, this.OnLocaleChanged);
		}
		public virtual RxActorViewer GetActorViewer()
		{
			return m_actorViewer;
		}
		/// <summary>
		/// After a locale change, the grid cells are refreshed with the argument -1 rather than a
		/// single index.
		/// </summary>
		void OnLocaleChanged(Event @event)
		{
			if (m_itemGrid != null)
			{
				m_itemGrid.RefreshCells(-1);
			}
		}
		/// <summary>
		/// Registered only around purchase requests. If the game starts loading, the pending
		/// purchase state is dropped without replaying a deferred store refresh.
		/// </summary>
		void OnUIStateChanged(RxUIEvent @event)
		{
			if (RxUI.IsGameLoading())
			{
				EndPurchaseRequest(false);
			}
		}
		void OnHeroVanitySkinUpdate(RxHeroEvent @event)
		{
			UpdateSkinPreviewUI();
		}
		/// <summary>
		/// A non-button target or a newIndex of -1 clears the preview skin by passing null.
		/// Otherwise the skin name is the full name of the offer's first item, so vanity offers
		/// need at least one item.
		/// </summary>
		protected virtual void OnSkinSelectionChanged(RxUISelectionEvent @event)
		{
			RxButton child = @event.selectionTarget as RxButton;
			RxStore_OfferInfo offer = null;
			if (child != null && @event.newIndex != -1)
			{
				offer = child.GetData() as RxStore_OfferInfo;
			}
			string vanitySkinName = null;
			if (offer != null)
			{
				vanitySkinName = offer.items[0].summaryInfo.fullName;
			}
			RxVanitySkinManager.SetPreviewVanitySkin(vanitySkinName);
		}
		/// <summary>
		/// Reads the selected grid offer and refreshes that cell, then sets the preview title from
		/// the item CSV. When the local player exists and the skin is already unlocked, the preview
		/// item is hidden and the equip label shows. Otherwise the offer is shown in the preview
		/// item for purchase. The purchase pod is repositioned in every case.
		/// </summary>
		protected virtual void UpdateSkinPreviewUI()
		{
			RxStore_OfferInfo offer = null;
			if (m_itemGrid != null)
			{
				int selectedIndex = m_itemGrid.GetSelectedIndex();
				RxUI3DElement selectedElement = m_itemGrid.GetSelectedElement();
				if (selectedElement != null)
				{
					offer = selectedElement.GetData() as RxStore_OfferInfo;
				}
				m_itemGrid.RefreshCells(selectedIndex);
			}
			string itemName = null;

			if (offer != null)
			{
				itemName = offer.items[0].summaryInfo.fullName;
			}
			if (m_previewTitleField != null)
			{
				// PlayScript truthiness treats a null or empty name as false, so the title is
				// cleared when no skin is selected.
				m_previewTitleField.SetLocaleId(PlayScript.DynamicRuntime.PSConverter.ToBoolean(itemName) ? RxGlobalAssets.s_itemCSV.GetMappedString("dispName", itemName) : null, null, false);
			}
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				
				if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(itemName) && RxVanitySkinManager.IsVanitySkinUnlocked(itemName))
				{
					SetPreviewOffer(null);
					if (m_equipField != null)
					{
						m_equipField.visible = true;
					}
				}
				else
				{
					SetPreviewOffer(offer);
					if (m_equipField != null)
					{
						m_equipField.visible = false;
					}
				}
			}
			UpdateSkinsPurchasedPod();
		}
		/// <summary>
		/// The player is shown in the viewer only while this view is on stage and a local player
		/// exists.
		/// </summary>
		protected virtual void InitializeActorViewer()
		{
			if (m_actorViewer != null && stage != null)
			{
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					m_actorViewer.SetActor(player);
					m_actorViewer.SetViewportVisible(true);
				}
			}
		}
		/// <summary>
		/// Requesting the current aisle again only re-runs InitializeView. Otherwise CleanUpView
		/// runs while m_currentAisle still holds the old aisle, so the vanity teardown checks the
		/// right aisle. The new name is stored before GetXFLSymbolForAisle reads it.
		/// </summary>
		public virtual void LoadStoreAisle(string aisleName)
		{
			if (m_currentAisle == aisleName)
			{
				InitializeView();
				return;
			}
			CleanUpView(false);
			m_currentAisle = aisleName;
			CreateFromXFL("combined_shop", GetXFLSymbolForAisle());
		}
		/// <summary>
		/// Rebuilds the grid from the store's current aisle offers, unless a purchase is pending,
		/// in which case it only marks the store as out of date. When the grid or the header has an
		/// offer with a valid end time, store expiration updates are turned on.
		/// </summary>
		public virtual void RefreshStoreOffers()
		{
			if (m_pendingOffer != null)
			{
				m_storeInvalid = true;
				return;
			}
			double currentTime = RxDate.Now();
			bool timedOffers = false;
			RxStore_AisleInfo aisleInfo = RxStore.instance.GetAisleByName(m_currentAisle);
			Vector<RxStore_OfferInfo> offersToDisplay = null;
			if (aisleInfo != null && aisleInfo.offers != null)
			{
				// concat() with no arguments makes a copy, so the placeholder inserted below does
				// not change the store's own offer list. For example, five aisle offers with the
				// featured layout become six entries, and entry 0 is drawn as the header.
				offersToDisplay = (Vector<RxStore_OfferInfo>)aisleInfo.offers.concat();
				if (offersToDisplay != null && m_layoutHasFeaturedHeader)
				{

					offersToDisplay.splice(0, 0, new RxStore_OfferInfo());//add dummy offer for grid layout
				}
				if (m_itemGrid != null)
				{
					timedOffers = UpdateGrid(m_itemGrid, offersToDisplay);
				}
			}
			// The header checks its own offers for the aisle and reports whether any of them are
			// timed.
			if (m_shopGridHeader != null && m_shopGridHeader.RefreshStoreOffers(m_currentAisle))
			{
				timedOffers = true;
			}
			if (m_previewShopItem != null)
			{
				RxStore_OfferInfo data = ((m_previewShopItem.GetData() as RxStore_OfferInfo));
				if (data != null)
				{
					// The preview is looked up again by telemetryId so it shows current offer
					// data. If the offer no longer exists, the lookup gives null and
					// SetPreviewOffer hides the preview.
					data = RxStore.instance.GetOfferByAisleAndTelemetryId(m_currentAisle, data.telemetryId);
					SetPreviewOffer(data);
				}
			}
			// Expiration updates are only turned on here; CleanUpView turns them off.
			if (timedOffers)
			{
				RxStore.instance.SetExpirationUpdatesEnabled(true, "store");
			}
		}
		/// <summary>
		/// Hands the list to the grid, then returns true at the first non-null offer whose endTime
		/// is a valid date, and false when there is none.
		/// </summary>
		public virtual bool UpdateGrid(RxDataGrid grid, Vector<RxStore_OfferInfo> aisleOffers)
		{
			grid.UpdateDataProviderWithSource(aisleOffers);
			foreach (RxStore_OfferInfo offer in aisleOffers)
			{
				if (offer!=null && RxDate.IsValid(offer.endTime))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Uses the same callback arguments as grid cells, the button and the aisle, so
		/// OnBuyButtonClicked handles clicks from both. The preview item is visible only while it
		/// holds an offer.
		/// </summary>
		void SetPreviewOffer(RxStore_OfferInfo offer)
		{
			if (m_previewShopItem != null)
			{
				m_previewShopItem.SetData(offer);
				m_previewShopItem.SetCallback(new Action<RxButton, string>(this.OnBuyButtonClicked), _root.Array_fn.Array(new object[] { m_previewShopItem, m_currentAisle }));
				m_previewShopItem.visible = offer != null;
			}
		}
		/// <summary>
		/// Undoes what InitializeView and a pending purchase set up: tooltips, header, vanity
		/// preview and player listener, viewport, confirmation dialog, preview item, expiration
		/// updates, and the UI-state and locale listeners.
		/// </summary>
		public virtual void CleanUpView(bool removingFromStage = false)
		{
			HideOfferTooltip();
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.CleanUp(removingFromStage);
			}
			if (m_currentAisle == "vanity")
			{
				RxVanitySkinManager.SetPreviewVanitySkin(null);
				RxHeroLocal player = RxHeroLocal.FindPlayer();
				if (player != null)
				{
					player.removeEventListener("RxVanitySkinUpdate", this.OnHeroVanitySkinUpdate);
				}
			}
			if (m_actorViewer != null)
			{
				m_actorViewer.SetViewportVisible(false);
			}
			if (m_bundleConfirmDialog != null)
			{
                m_bundleConfirmDialog.Hide(false);
			}
			SetPreviewOffer(null);
			RxStore.instance.SetExpirationUpdatesEnabled(false, "store");
			RxUI.removeEventListener("RxCanChangeMap", this.OnUIStateChanged);
			RxLocalizationManager.RemoveLocaleChangeCallback(this, this.OnLocaleChanged);
		}
		/// <summary>
		/// An aisle with no CSV row, or with an empty xflSymbol, gets DEFAULT_XFL_SYMBOL.
		/// </summary>
		protected virtual string GetXFLSymbolForAisle()
		{
			string symbol = null;
			if (RxGlobalAssets.s_storeAislesCSV.RowExists(m_currentAisle))
			{
				symbol = RxGlobalAssets.s_storeAislesCSV.GetMappedString("xflSymbol", m_currentAisle);
			}
			if (symbol == null || symbol.Length == 0)
			{
				symbol = DEFAULT_XFL_SYMBOL;
			}
			return symbol;
		}
		/// <summary>
		/// Picks the item to describe in order: the equipment slot record of a shop item renderer;
		/// the record built from a single-item offer; or a record parsed from originalOfferItem. If
		/// the offer has neither one item nor an originalOfferItem, it returns without a tooltip. A
		/// slot whose data is not an offer shows nothing. The tooltip object is created once and
		/// reused.
		/// </summary>
		public virtual void ShowOfferTooltip(RxButton slot, string tooltipPosition = null)
		{
			RxItemRecord itemData = null;
			if (slot is RxShopItemDataRenderer)
			{
				RxEquipmentSlot equipSlot = ((slot as RxShopItemDataRenderer)).GetEquipmentSlot();
				itemData = equipSlot == null ? null : equipSlot.GetData() as RxItemRecord;
			}
			RxStore_OfferInfo offer = null;
			if (itemData == null)
			{
				offer = slot.GetData() as RxStore_OfferInfo;
				if (offer != null)
				{
					if (offer.items.length == 1)
					{
						itemData = new RxItemRecord();
						itemData.UpdateFromDescription(offer.items[0]);
					}
					else if (offer.originalOfferItem != null && offer.originalOfferItem.Length > 0)
					{
						itemData = RxItemRecord.CreateFromObject(offer.originalOfferItem);
					}
					else
					{
						return;
					}
				}
			}
			if (itemData != null)
			{
				if (m_itemTooltip == null)
				{
					m_itemTooltip = new RxEquipmentTooltip();
				}
				m_itemTooltip.SetData(itemData);
				m_itemTooltip.SetTryToUsePreviewItem(true);
				m_itemTooltip.SetUseLargeItemIcons(true);
				// Only lockboxes and chests get the "more details" action label; other items get
				// no action label.
				m_itemTooltip.SetActionButtonLabel((!itemData.IsLockbox() && !itemData.IsChest()) ? null : "tooltip_action_label_more_details", offer, null, null);
				m_itemTooltip.Show();
				if (slot != null)
				{
					if (tooltipPosition == null)
					{
						tooltipPosition = "right";
					}
					m_itemTooltip.AnchorToUIElement(slot, tooltipPosition);
				}
			}
		}
		/// <summary>
		/// Only the first call creates the tooltip, anchors it to the mouse and shows it. Later
		/// calls just replace its title and description ids until HideOfferTooltip discards it.
		/// </summary>
		protected virtual void ShowBundleOfferTooltip(RxStore_OfferInfo offer)
		{
			if (m_bundleTooltip == null)
			{
				m_bundleTooltip = new RxTooltip("tooltips", "mc/bundleTooltip", false);
				m_bundleTooltip.AnchorToMouse();
				m_bundleTooltip.Show();
			}
			m_bundleTooltip.SetData(_root.Object_fn.Object(new string[] { "titleId", "descriptionId" }, new object[] { offer.offerDisplayId, offer.offerDescriptionId }));
		}
		/// <summary>
		/// The item tooltip is hidden and kept for reuse, while the bundle tooltip is dropped, so
		/// the next bundle tooltip is a new instance.
		/// </summary>
		protected virtual void HideOfferTooltip()
		{
			if (m_itemTooltip != null)
			{
				m_itemTooltip.Hide(false);
			}
			if (m_bundleTooltip != null)
			{
				m_bundleTooltip.Hide(false);
				m_bundleTooltip = null;
			}
		}
		/// <summary>
		/// Anchors the viewer to the bottom of this view: with a height of 600 and a viewer height
		/// of 400, y becomes 200. Nothing happens while the viewer is off stage.
		/// </summary>
		public virtual void UpdateActorViewerLayout()
		{
			if (m_actorViewer != null && m_actorViewer.stage != null)
			{
				m_actorViewer.y = ((double)(height - m_actorViewer.height));
				m_actorViewer.LayoutActorViewport();
				if (m_skinsOverlay != null)
				{
					m_skinsOverlay.visible = (m_actorViewer != null && m_currentAisle == "vanity");
					if (m_skinsOverlay.visible)
					{
						// The overlay, shown only in the vanity aisle, is stretched down to the
						// viewer's y plus 110 plus its own offset. With the viewer at y 200 and
						// the overlay at y -30, the height is 200 + 110 + 30 = 340.
						m_skinsOverlay.height = ((double)(m_actorViewer.y + 110 + _root.Math.abs(m_skinsOverlay.y)));
					}
				}
			}
		}
		/// <summary>
		/// The measured size is set to the explicit size before the base pass runs, so content does
		/// not change this view's size. The viewer and the purchase pod are laid out again only
		/// when the base pass reports a change.
		/// </summary>
		public override bool UpdateBounds()
		{
			m_measuredWidth = m_width;
			m_measuredHeight = m_height;
			bool changes = base.UpdateBounds();
			if (changes)
			{
				UpdateActorViewerLayout();
				UpdateSkinsPurchasedPod();
			}
			return changes;
		}

		/// <summary>
		/// Starting and resetting the header's timer are skipped while a confirmation dialog is
		/// open; stopping always applies.
		/// </summary>
		void StartFeatureGridTimer()
		{
			if (m_bundleConfirmDialog != null)
			{
				return;
			}
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.StartFeatureGridTimer();
			}
		}
		void StopFeatureGridTimer()
		{
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.StopFeatureGridTimer();
			}
		}
		void ResetFeatureGridTimer()
		{
			if (m_bundleConfirmDialog != null)
			{
				return;
			}
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.ResetFeatureGridTimer();
			}
		}

		/// <summary>
		/// Only the featured header reacts to the parent's busy state.
		/// </summary>
		public virtual void OnParentBusyStateChanged(bool isBusy)
		{
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.OnParentBusyStateChanged(isBusy);
			}
		}
		/// <summary>
		/// Only the renderers visible right now are changed. Setting busy disables them, and
		/// clearing busy lets each cell work out its own enabled state. Mouse input to the whole
		/// view is blocked while busy. Requires m_itemGrid to be set.
		/// </summary>
		void ToggleBusyState(bool value)
		{
			var visibleRenderers = m_itemGrid.GetVisibleRenderers();
			for (int i = 0, renderCount = (int)visibleRenderers.length; i < renderCount; i++)
			{
				int renderIndex = visibleRenderers[i];
				RxShopItemDataRenderer cell = (m_itemGrid.GetCellForIndex(renderIndex) as RxShopItemDataRenderer);
				if (cell != null)
				{
					if (value)
					{
						cell.enabled = false;
					}
					else
					{
						cell.UpdateEnabledState();
					}
				}
			}
			if (m_clickedChild != null)
			{
				m_clickedChild.ToggleBusyIndicator(value);
			}
			if (m_shopGridHeader != null)
			{
				m_shopGridHeader.ToggleBusyState(value);
			}
			if (m_previewShopItem != null)
			{
				m_previewShopItem.enabled = !value;
			}
			mouseChildren = !value;
			mouseEnabled = !value;
		}
		/// <summary>
		/// Checks run in a fixed order. First, an offer that fails its requirements and uses one of
		/// the listed token currencies gets the insufficient-currency dialog. Next, when no
		/// currency entry has code 1 and a positive price, any item already at its inventory cap
		/// gets the cap dialog. Finally, the offer is routed to a lockbox or chest panel, one of
		/// two confirmation dialogs, or a direct purchase.
		/// </summary>
		void OnBuyButtonClicked(RxButton child, string aisle)
		{
			RxStore_OfferInfo offer = child.GetData() as RxStore_OfferInfo;
			if (offer != null)
			{
				// If the requirements fail but the currency is in none of the listed sets, the
				// click continues to the checks below.
				if (!RxPurchaseManager3D.CheckOfferRequirements(offer, new RxTelemetry_UIInfo(), true))
				{
					string missingCurrency = null;
					if (offer.currencyItems != null && offer.currencyItems.length > 0)
					{
						bool isUpgradeToken = false;

						missingCurrency = offer.currencyItems[0].currencyItem;
						// Only the first currency item is checked. Its name counts as an upgrade
						// token when it contains "fragment" or equals "item_pvp_honor_token";
						// otherwise it must appear in one of the launch-parameter lists, and a
						// missing list is skipped.
						if (_root.String.search(missingCurrency, "fragment") >= 0 || missingCurrency == "item_pvp_honor_token")
						{
							isUpgradeToken = true;
						}
                        var event_currency_list = RxLaunchParameters.GetArray("event_token_currencies");
                        var tournament_currency_list = RxLaunchParameters.GetArray("tournament_token_currencies");
                        var arena_currency_list = RxLaunchParameters.GetArray("arena_token_currencies");
                        var achievement_token_currencies = RxLaunchParameters.GetArray("achievement_token_currencies");
                        if (isUpgradeToken || (event_currency_list != null && event_currency_list.indexOf(missingCurrency) != -1 || (tournament_currency_list != null && tournament_currency_list.indexOf(missingCurrency) != -1 || (arena_currency_list != null && arena_currency_list.indexOf(missingCurrency) != -1 || achievement_token_currencies != null && achievement_token_currencies.indexOf(missingCurrency) != -1))))
                        {
                            Rx3DDialogManager.instance.ShowInsufficientCurrencyInfoDialog(offer);
                            return;
                        }
					}
					else
					{
						// Without currency items, the first plain currency is mapped to an item
						// name and checked against the battle pet token list, so the offer needs
						// at least one currency entry here.
						missingCurrency = RxStore.GetCurrencyItemNameFromCurrency((int)offer.currencies[0].currency);
                        var battle_pet_token_list = RxLaunchParameters.GetArray("battlepet_token_currencies");
                        if (battle_pet_token_list != null && battle_pet_token_list.indexOf(missingCurrency) != -1)
                        {
                            Rx3DDialogManager.instance.ShowInsufficientCurrencyInfoDialog(offer);
                            return;
                        }

					}
				}

                //If the offer has no direct gold cost, check to see if the player currently has the max gold he can carry
                bool bIsGoldOnlyCost = true;
                // Example: an offer whose currencies are [{currency 1, price 50}] clears the flag
                // and skips the cap check. An offer with [{currency 2, price 10}], or with no
                // currencies at all, keeps it set, and every offered item is checked against its
                // cap.
                if (offer.currencies != null && offer.currencies.length > 0)
                {
                    foreach (RxStore_CurrencyInfo currency in offer.currencies)
                    {
                        if (currency.currency == 1 && currency.price > 0)
                        {
                            bIsGoldOnlyCost = false;
                            break;
                        }
                    }
                }
                if (bIsGoldOnlyCost)
                {
                    foreach (RxInventory_ItemDescription offerItem in offer.items)
                    {
                        string itemFullName = offerItem.summaryInfo.fullName;
                        if (RxInventoryManager.IsItemAtInventoryCap(itemFullName))
                        {
                            Rx3DDialogManager.instance.ShowItemAtInventoryCapDialog(itemFullName, false);
                            return;
                        }
                    }
                }

				// && binds tighter than ||, so this branch takes either a single-item lockbox
				// offer or any offer whose originalOfferItem is a chest.
				if (offer.items.length == 1 && RxInventoryUtils.IsLockbox(offer.items[0].summaryInfo.fullName) || RxInventoryUtils.IsChest(offer.originalOfferItem))
				{
					OpenPanelForOffer(child);
				}
				else if (offer.items.length > 1 || (offer.currencies != null && offer.currencies.length > 0 && ((offer.currencyItems == null || offer.currencyItems.length == 0) && offer.currencies[0].currency == 1)) || RxLaunchParameters.GetBoolean("show_most_offer_confirmation_dialogs"))
				{
					// Reached for multi-item offers, for offers priced in currency code 1 with no
					// currency items, or whenever the launch flag is set. Example: one item priced
					// only in currency 1 opens this dialog. The feature timer stops while the
					// dialog is modal.
					m_bundleConfirmDialog = new RxOfferDialog("purchase_dialogs", "mc/bundleOfferDialog2", true, 10);
					m_bundleConfirmDialog.SetTitleId("store_confirm_dialog_title", null);
					m_bundleConfirmDialog.SetMessageId("store_confirm_dialog_message", null);
					m_bundleConfirmDialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2("shop_" + m_currentAisle, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId));
					m_bundleConfirmDialog.SetOffer(offer);
					m_bundleConfirmDialog.SetHideCallback(this.OnBundleConfirmDialogHidden);
					m_bundleConfirmDialog.ShowModal(false, false);
					StopFeatureGridTimer();
				}
				else if (offer.currencyItems != null && offer.currencyItems.length > 0)
				{
					// Single-item offers paid with currency items confirm through the item list
					// dialog instead.
					m_bundleConfirmDialog = new RxOfferDialog("purchase_dialogs", "mc/itemListDialog", true, 10);
					m_bundleConfirmDialog.SetTitleId("store_confirm_dialog_title", null);
					m_bundleConfirmDialog.SetMessageId("store_confirm_dialog_message", null);
					m_bundleConfirmDialog.SetTelemetryData(RxUITelemetry.CreateUITelemetryDataObject2("shop_" + m_currentAisle, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId));
					m_bundleConfirmDialog.SetOffer(offer);
					m_bundleConfirmDialog.SetHideCallback(this.OnBundleConfirmDialogHidden);
					m_bundleConfirmDialog.ShowModal(false, false);
					StopFeatureGridTimer();
				}
				else
				{
					// The offer and the button are stored before the request so the response
					// handler can match the offerId and animate the right cell. The busy indicator
					// is shown only when the request was accepted.
					m_pendingOffer = offer;
					m_clickedChild = child;
					RxTelemetry_UIInfo telemData = RxUITelemetry.CreateUITelemetryDataObject(null, "shop_" + m_currentAisle, child.GetTelemetryId(), Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
					if (RequestPurchase(m_pendingOffer, telemData))
					{
						child.ToggleBusyIndicator(true);
					}
					// Lets a map load abandon the pending purchase through OnUIStateChanged.
					RxUI.addEventListener("RxCanChangeMap", this.OnUIStateChanged);
				}
			}
		}
		/// <summary>
		/// The field is cleared before the reset, because ResetFeatureGridTimer returns early while
		/// a dialog is still recorded.
		/// </summary>
		void OnBundleConfirmDialogHidden()
		{
			m_bundleConfirmDialog = null;
			ResetFeatureGridTimer();
		}
		/// <summary>
		/// An accepted request locks the view through ToggleBusyState. A rejected one immediately
		/// clears the pending state and replays any deferred refresh.
		/// </summary>
		bool RequestPurchase(RxStore_OfferInfo offer, RxTelemetry_UIInfo telemetryData)
		{
			bool requestSuccessful = RxPurchaseManager3D.RequestPurchase(offer, this.OnStorePurchaseResponseMessage, telemetryData);
			if (requestSuccessful)
			{
				ToggleBusyState(true);
			}
			else
			{
				EndPurchaseRequest(true);
			}
			return requestSuccessful;
		}
		/// <summary>
		/// Clears every purchase field. The deferred refresh runs only when the caller asks for it,
		/// and the flag is cleared either way, so a deferral never carries over into the next
		/// purchase.
		/// </summary>
		void EndPurchaseRequest(bool refreshStoreIfNeeded)
		{
			m_pendingOffer = null;
			m_clickedChild = null;
			m_animatingPurchase = false;
			if (refreshStoreIfNeeded && m_storeInvalid)
			{
				m_storeInvalid = false;
				RefreshStoreOffers();
			}
			else
			{
				m_storeInvalid = false;
			}
			RxUI.removeEventListener("RxCanChangeMap", this.OnUIStateChanged);
		}
		/// <summary>
		/// offerId stays unset for a null offer, as in the call from InitializeView.
		/// </summary>
		public virtual RxTelemetry_UIInfo CreateUIShowOfferTelemetryData(RxStore_OfferInfo offer)
		{
			RxTelemetry_UIInfo telemetryData = new RxTelemetry_UIInfo();
			telemetryData.panelId = "shop_" + m_currentAisle;
			telemetryData.vendorId = Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName();
			if (offer != null)
			{
				telemetryData.offerId = offer.offerId;
			}
			return telemetryData;
		}
		/// <summary>
		/// The unlock chest dialog is closed on any response. Responses arrive through
		/// RequestPurchase, and those for other offers, or arriving when nothing is pending, are
		/// otherwise ignored.
		/// </summary>
		void OnStorePurchaseResponseMessage(RxStore storeFront, RxStore_PurchaseResponseMessage msg)
		{
			if (m_unlockChestDialog != null)
			{
				m_unlockChestDialog.Hide(true);
			}
			if (m_pendingOffer != null && msg.offerId == m_pendingOffer.offerId)
			{
				switch (msg.response)
				{
					// Only response 0 takes the purchased path.
					case 0:
						// A "special_chest" offer opens the chest dialog with the offer's items
						// and finishes at once. Other offers play the renderer's animation and
						// finish in its callback, and a clicked button that is not a renderer
						// finishes at once.
						if (RxString.BeginsWith(m_pendingOffer.originalOfferItem, "special_chest"))
						{
							Rx3DDialogManager.instance.ShowChestOpenDialog(m_pendingOffer.originalOfferItem, m_pendingOffer.items);
							OnPurchaseAnimationComplete();
						}
						else
						{
							RxShopItemDataRenderer renderer = m_clickedChild as RxShopItemDataRenderer;
							if (renderer != null)
							{
								m_animatingPurchase = true;
								renderer.PlayItemPurchasedAnimation(this.OnPurchaseAnimationComplete, true);
							}
							else
							{
								OnPurchaseAnimationComplete();
							}
						}
						break;
					// Any other response still releases the busy state and the pending offer
					// before logging the status.
					default:
						OnPurchaseAnimationComplete();
						RxLog.Error("There was an unexpected error while purchasing from the store.", _root.Object_fn.Object(new string[] { "responseStatus" }, new object[] { msg.response }));
						break;
				}
			}
		}

		/// <summary>
		/// Busy state is cleared first, because ToggleBusyState(false) uses m_clickedChild, which
		/// EndPurchaseRequest then sets to null.
		/// </summary>
		void OnPurchaseAnimationComplete()
		{
			ToggleBusyState(false);
			EndPurchaseRequest(true);
		}

		protected virtual void OnPurchasePodResized(flash.events.Event @event)
		{
			UpdateSkinsPurchasedPod();
		}

		/// <summary>
		/// Bottom-aligns the pod with a 10 pixel margin: with a view height of 600 and a pod height
		/// of 80, y becomes 510.
		/// </summary>
		protected virtual void UpdateSkinsPurchasedPod()
		{
			if (m_skinsPurchasePod != null)
			{
				m_skinsPurchasePod.y = (height - m_skinsPurchasePod.height - 10);
			}
		}

		/// <summary>
		/// Assumes the event is an RxDataGridEvent. Each new button cell gets the buy callback,
		/// weak rollover tooltip listeners and a line limit for its label.
		/// </summary>
		protected virtual void OnOfferItemChildAdded(Event e)
		{
			RxDataGridEvent rxEvent = e as RxDataGridEvent;
			RxButton child = rxEvent.child as RxButton;
			if (child != null)
			{
				SetupChildCallback(child, m_currentAisle);
				child.addEventListener("rollOver", new Action<RxMouseEvent>(this.OnShopItemRollOver), false, 0, true);
				child.addEventListener("rollOut", new Action<Event>(this.OnShopItemRollOut), false, 0, true);

				RxTextLabel label = child.GetTextLabel();
				if (label != null)
				{
					label.SetMaxLines(GetMaxLinesForSymbol(child.xflSymbolName),true);
				}
			}
		}

		/// <summary>
		/// Phone targets allow three lines for "mc/basicItemRenderer" cells; every other case
		/// allows two.
		/// </summary>
		int GetMaxLinesForSymbol(string symbol)
		{
			if (RxTarget.IsPhone() && symbol == "mc/basicItemRenderer")
			{
				return 3;
			}
			return 2;
		}

		/// <summary>
		/// Detaches the tooltip listeners added in OnOfferItemChildAdded.
		/// </summary>
		protected virtual void OnOfferItemChildRemoved(RxDataGridEvent @event)
		{
			var child = @event.child as RxButton;
			if (child != null)
			{
				child.removeEventListener("rollOver", new Action<RxMouseEvent>(this.OnShopItemRollOver), false);
				child.removeEventListener("rollOut", new Action<Event>(this.OnShopItemRollOut), false);
			}
		}
		/// <summary>
		/// Vanity cells get no buy callback, because in that aisle a selection drives the preview
		/// and buying goes through the preview item.
		/// </summary>
		public virtual void SetupChildCallback(RxButton child, string aisle)
		{
			if (m_currentAisle == "vanity")
			{
				return;
			}
			
			if (child != null)
			{
				child.SetCallback(new Action<RxButton, string>(this.OnBuyButtonClicked), _root.Array_fn.Array(new object[] { child, aisle }));
			}
		}
		public virtual void OnShopItemRollOver(RxMouseEvent @event)
		{
			ShowOfferTooltip(@event.target as RxButton, null);
		}
		public virtual void OnShopItemRollOut(Event @event)
		{
			HideOfferTooltip();
		}
		/// <summary>
		/// A single-item lockbox offer opens the lockbox dialog. A chest offer finds the spawner
		/// for the chest item, reads that spawner's store offer from the spawner CSV and opens the
		/// unlock chest dialog. Any other offer does nothing. m_clickedChild is set first, because
		/// ShowUnlockChestDialog reads its telemetry id.
		/// </summary>
		private void OpenPanelForOffer(RxButton button)
		{
			RxStore_OfferInfo offer = (button.GetData() as RxStore_OfferInfo);
			if (offer == null)
			{
				return;
			}
			if ((offer.items.length == 1) && RxInventoryUtils.IsLockbox(offer.items[0].summaryInfo.fullName))
			{
				this.m_clickedChild = button;
				RxItemRecord itemRecord = new RxItemRecord();
				itemRecord.UpdateFromDescription(offer.items[0]);
				RxTelemetry_UIInfo telemData = RxUITelemetry.CreateUITelemetryDataObject2("shop_" + m_currentAisle, Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), offer.offerId);
				Rx3DDialogManager.instance.ShowLockboxDialog(itemRecord, true, offer, telemData);
			}
			else if (RxInventoryUtils.IsChest(offer.originalOfferItem))
			{
				this.m_clickedChild = button;
				var vendor = RxStore.instance.GetSpawnerNameForOffer(offer.originalOfferItem);
				string offerString = RxMaster.GetSpawnerCSV().GetMappedString("interactionStoreOffer", vendor);
				ShowUnlockChestDialog(RxHeroLocal.FindPlayer(), offerString, offer);
			}
		}
		/// <summary>
		/// Does nothing while a chest dialog is already open. Requires m_clickedChild to be set,
		/// for the telemetry captured after showing.
		/// </summary>
		private void ShowUnlockChestDialog(RxHero hero, string offerItemName, RxStore_OfferInfo offer)
		{
			if (m_unlockChestDialog != null)
			{
				return;
			}
			m_unlockChestDialog = new RxUnlockChestDialog(hero, offerItemName, offer);
			m_unlockChestDialog.SetBuyButtonCallback(this.OnUnlockChestDialogConfirmed);
			m_unlockChestDialog.SetHideCallback(this.OnUnlockChestDialogClosed);
			m_unlockChestDialog.ShowModal(true);
			m_unlockChestTelemetryData = RxUITelemetry.CreateUITelemetryDataObject(null, "shop_" + this.m_currentAisle, m_clickedChild.GetTelemetryId(), Rx3DDialogManager.instance.GetActivePanelVendorSpawnerName(), null, null);
		}
		private void OnUnlockChestDialogClosed()
		{
			m_unlockChestDialog = null;
			m_unlockChestTelemetryData = null;
		}
		/// <summary>
		/// Purchases the offer held by the dialog, using the telemetry captured when the dialog
		/// opened. OnStorePurchaseResponseMessage hides the dialog when the response arrives.
		/// </summary>
		private void OnUnlockChestDialogConfirmed()
		{
			if (m_unlockChestDialog != null)
			{
				RxStore_OfferInfo offer = m_unlockChestDialog.GetOffer();
				if (offer != null)
				{
					m_pendingOffer = offer;
					if (RequestPurchase(m_pendingOffer, m_unlockChestTelemetryData))
					{
						m_unlockChestDialog.ToggleBusyIndicator(true);
					}
					RxUI.addEventListener("RxCanChangeMap", this.OnUIStateChanged);
				}
			}
		}

	}
}
