
/*
 * Shows the items received from opening a chest. SetChestData stores the chest's item name and
 * item list. If the panel's children do not exist yet, it queues itself to run again later; once
 * they do, it fills a two-row item grid and loads a chest symbol into the chest element.
 * OnSkinPartAdded and OnChestChildrenCreated keep references to named child elements, and every
 * later step checks each reference for null. RunShowAnimation hides the open-state parts and
 * shakes the closed chest, then RunChestOpenAnimation reveals the open chest, flares, title,
 * button and items, and OnShowAnimationComplete enables the close button. Store updates and the
 * unlock chest dialog stay switched off while the panel is on stage.
 */
using _root;
using game.asset;
using game.messages.inventory;
using game.store;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.layouts;

namespace game.ui3d.panels
{
	public class RxOpenChestDialog : RxPanel
	{
		/// <summary>
		/// The default skin file "chest_open" is the same file that LoadChestSymbol later loads
		/// chest symbols from.
		/// </summary>
		public RxOpenChestDialog(string xflFileName="chest_open", string symbolName=null, bool preloadBitmaps=false) : base (xflFileName,symbolName,preloadBitmaps)
		{
		}
		
		// ======================================================
		// protected / internal
		// ======================================================
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// Each skin part is matched by its name, cast to its expected control type and
			// configured once when it is added.
			if (name == "titleField")
			{
				m_titleField = element as RxTextLabel;
				m_titleField.transformCenter = RxTransformCenter.CENTER;
				m_titleField.includeInBounds = false;
				m_titleField.SetLocaleId ("dialog_chestopen_title");
				
			}
			else if (name == "itemGrid")
			{
				m_itemGrid = element as RxDataGrid;
				// The grid is centered and unclipped, and its child-added listener configures each
				// cell as the grid creates it; the last addEventListener argument registers the
				// listener by weak reference.
				m_itemGrid.SetClippingEnabled (false);
				m_itemGrid.GetLayout ().align = RxHorizontalAlign.CENTER;
				m_itemGrid.addEventListener (RxDataGridEvent.CHILD_ADDED, new System.Action<RxDataGridEvent>(OnItemGridChildAdded), false, 0, true);
			}
			else if(name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetLocaleId ("dialog_chestopen_close");
				m_closeButton.SetCallback (OnCloseButtonClicked);
			}
			else if (name == "chest")
			{
				m_chest = element as RxXFLElement;
			}
		}

		/// <summary>
		/// Receives the chest symbol's parts found by OnChestChildrenCreated; any other name is
		/// ignored.
		/// </summary>
		protected virtual void OnChestSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "chestOpenBottom")
			{
				m_chestOpenBottom = element as RxBitmap;
			}
			else if (name == "chestOpenTop")
			{
				m_chestOpenTop = element as RxBitmap;
			}
			else if (name == "chestClosed")
			{
				m_chestClosed = element as RxBitmap;
			}
			else if (name == "flare1")
			{
				m_flare1 = element as RxBitmap;
			}
			else if (name == "flare2")
			{
				m_flare2 = element as RxBitmap;
			}
			else if (name == "flare3")
			{
				m_flare3 = element as RxBitmap;
			}
		}

		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated (success);
			// On successful creation, data passed in before the children existed is applied again
			// so the grid and chest pick it up.
			if (success) 
			{
				SetChestData( m_itemName, m_receivedItems );
			}
		}

		private void LoadChestSymbol()
		{
			// With a null item name no symbol is loaded. A known name reads the "openPanelSymbol"
			// column of its chest CSV row, and an unknown name falls back to "mc/chest_fine".
			string symbolName = null;
			if (m_itemName != null) 
			{
				if( RxGlobalAssets.s_chestsCSV.RowExists( m_itemName ) )
				{
					symbolName = RxGlobalAssets.s_chestsCSV.GetMappedString( "openPanelSymbol", m_itemName );
				}
				else
				{
					symbolName = "mc/chest_fine";
				}

				if( m_chest != null )
				{
					// The listener is attached before CreateFromXFL so the children-created event
					// for this load is not missed.
					m_chest.addEventListener( RxChildrenCreatedEvent.EVENT, new System.Action<flash.events.Event>(OnChestChildrenCreated), false, 0, true );
					m_chest.CreateFromXFL ("chest_open", symbolName);
				}
			}
		}

		protected virtual void OnChestChildrenCreated (flash.events.Event @event)
		{
			// The listener is removed so that this handler runs once per symbol load.
			m_chest.removeEventListener(RxChildrenCreatedEvent.EVENT, new System.Action<flash.events.Event>(OnChestChildrenCreated));
			// Looks up the six fixed part names on the loaded chest; names with no matching child
			// are skipped.
			Array skinParts = new Array ( new string[] { "chestOpenBottom", "chestOpenTop", "chestClosed", "flare1", "flare2", "flare3" } );
			foreach( string part in skinParts )
			{
				var element = m_chest.getChildByName(part);
				if (element != null) 
				{
					OnChestSkinPartAdded( part, element );
				}
			}
		}

		protected virtual void OnItemGridChildAdded(RxDataGridEvent @event)
		{
			// Only equipment slot cells get the fixed flags and have their tooltip cleared; other
			// cell types are left unchanged.
			RxEquipmentSlot slot = @event.child as RxEquipmentSlot;
			if (slot != null)
			{
				slot.ConfigureFlags(49956u);
				slot.SetTooltip(null);
			}
		}
		
		public virtual void SetChestData( string itemName, Vector<RxInventory_ItemDescription> items )
		{
			// The arguments are packed so that AddInternalInitCallback can replay this same call
			// once the children exist.
			var arg = new Array(itemName, items);
			
			m_receivedItems = items;
			m_itemName = itemName;
			if (m_childrenCreated)
			{
				if (m_itemGrid != null)
				{
					var dp = new RxArrayCollection(m_receivedItems);
					var layout = m_itemGrid.GetLayout() as RxVerticalGridLayout;
					if (layout != null)
					{
						// The grid always has two rows and half as many columns as items, rounded
						// up. For example, 5 items give ceil(2.5) = 3 columns, which is 6 cells.
						layout.SetGridWidth((int)Math.ceil(dp.GetLength() * 0.5));
						layout.SetGridHeight(2);
					}
					m_itemGrid.SetDataProvider(dp);
				}
				if( m_chest != null )
				{
					LoadChestSymbol();
				}				
			}
			else
			{
				// Deferred: the stored values are also reapplied by OnChildrenCreated.
				AddInternalInitCallback(new System.Action<string, Vector<RxInventory_ItemDescription>>(SetChestData), arg);
			}
		}

		private void OnCloseButtonClicked ()
		{
			Hide ();
		}

		protected override void RunShowAnimation()
		{
			if (m_chestClosed != null)
			{
				// The closed chest fades in over 0.5 s and brightens over 1.5 s. It also shakes
				// with a 0.1 s position tween repeated 15 times; the tween's onComplete starts the
				// opening. Math.random() lies in [0,1), so each offset is between 2 and just under
				// 5 pixels.
				m_chestClosed.alpha = 0;
				engine.tween.Tween.to(m_chestClosed, 0.5, Object_fn.Object(new string[] { "autoAlpha", "ease" }, new object[] { 1, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
				engine.tween.Tween.to(m_chestClosed, 1.5, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.5, 2 }), new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeIn) }));
				engine.tween.Tween.to(m_chestClosed, 0.1, Object_fn.Object(new string[] { "onComplete", "repeat", "y", "x", "ease" }, new object[] { new System.Action(RunChestOpenAnimation), 15, (m_chestClosed.y + 2) + Math.random() * 3, (m_chestClosed.x + 2) + Math.random() * 3, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeInOut) }));
				RunChestRotationAnimationLoop();
			}
			if (m_chestOpenBottom != null)
			{
				// Every open-state part and the result UI start hidden; RunChestOpenAnimation
				// reveals them.
				m_chestOpenBottom.visible = false;
			}
			if (m_chestOpenTop != null)
			{
				m_chestOpenTop.visible = false;
			}
			if (m_titleField != null)
			{
				m_titleField.visible = false;
			}
			if (m_closeButton != null)
			{
				m_closeButton.visible = false;
				m_closeButton.alpha = 0;
				m_closeButton.SetApplyDisabledFilters(false);
				// The button stays disabled and unfiltered during the animation so it can't be
				// clicked early; OnShowAnimationComplete turns it back on.
				m_closeButton.SetEnabled(false, true);
			}			
			if (m_flare1 != null)
			{
				m_flare1.visible = false;
			}
			if (m_flare2 != null)
			{
				m_flare2.visible = false;
			}
			if (m_flare3 != null)
			{
				m_flare3.visible = false;
			}
			if(m_itemGrid != null)
			{
				m_itemGrid.visible = false;
			}
			// Without a closed chest nothing would trigger the opening, so it starts at once.
			if (m_chestClosed == null)
			{
				RunChestOpenAnimation();
			}
		}

		private void RunChestRotationAnimationLoop()
		{
			if (m_chestClosed != null)
			{
				// A 0.4 s wobble: the rotation goes to 1, 0, -1 and 0 degrees in 0.1 s steps,
				// staggered by delays. The last step restarts the loop, which runs until
				// killTweensOf at the chest opening.
				engine.tween.Tween.to(m_chestClosed, 0.1, Object_fn.Object(new string[] { "rotation", "ease" }, new object[] { 1, new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeOut) }));
				engine.tween.Tween.to(m_chestClosed, 0.1, Object_fn.Object(new string[] { "delay", "rotation", "ease" }, new object[] { 0.1, 0, new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeIn) }));
				engine.tween.Tween.to(m_chestClosed, 0.1, Object_fn.Object(new string[] { "delay", "rotation", "ease" }, new object[] { 0.2, -1, new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeOut) }));
				engine.tween.Tween.to(m_chestClosed, 0.1, Object_fn.Object(new string[] { "delay", "onComplete", "rotation", "ease" }, new object[] { 0.3, new System.Action(RunChestRotationAnimationLoop), 0, new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeIn) }));
			}
		}

		private void RunChestOpenAnimation()
		{
			if (m_chestClosed != null)
			{
				// Killing the tweens stops both the shake and the self-restarting rotation loop
				// before the closed chest is hidden.
				engine.tween.Tween.killTweensOf(m_chestClosed);
				m_chestClosed.visible = false; 
			}
			if (m_chestOpenTop != null)
			{
				m_chestOpenTop.visible = true;
				// Zero-duration tweens set the start state at once: a bright flash, then a 1 s
				// fade back to normal. The lid also springs from 30% height to full height with an
				// elastic ease.
				engine.tween.Tween.to(m_chestOpenTop, 0.0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }) }));
				engine.tween.Tween.to(m_chestOpenTop, 1.0, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
				engine.tween.Tween.to(m_chestOpenTop, 0.0, Object_fn.Object(new string[] { "scaleY" }, new object[] { 0.3 }));
				engine.tween.Tween.to(m_chestOpenTop, 1.0, Object_fn.Object(new string[] { "scaleY", "ease" }, new object[] { 1, new System.Func<double, double, double, double, double, double, double>(engine.tween.easing.Elastic.easeOut) }));
			}
			if (m_chestOpenBottom != null)
			{
				m_chestOpenBottom.visible = true;
				engine.tween.Tween.to(m_chestOpenBottom, 0.0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }) }));
				engine.tween.Tween.to(m_chestOpenBottom, 1.0, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
			}
			if (m_flare1 != null)
			{
				m_flare1.visible = true;
				// The flares spin endlessly with repeat -1. Flare 2 turns the opposite way, and
				// flare 3 takes 40 s instead of 60 s per turn.
				engine.tween.Tween.to(m_flare1, 60.0, Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
			}
			if (m_flare2 != null)
			{
				m_flare2.visible = true;
				engine.tween.Tween.to(m_flare2, 60.0, Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, -360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
			}
			if (m_flare3 != null)
			{
				m_flare3.visible = true;
				engine.tween.Tween.to(m_flare3, 40.0, Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
			}
			if (m_titleField != null)
			{
				m_titleField.visible = true;
				// A from-tween: the title starts at three times its size and fully transparent,
				// then settles into place.
				engine.tween.Tween.from(m_titleField, 0.3, Object_fn.Object(new string[] { "scaleX", "scaleY", "alpha", "ease" }, new object[] { 3, 3, 0, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
			}
			if (m_closeButton != null)
			{
				m_closeButton.visible = true;
				// The button fades in after a 0.5 s delay, but it stays disabled until the show
				// animation completes.
				engine.tween.Tween.to(m_closeButton, 0.5, Object_fn.Object(new string[] { "delay", "autoAlpha", "ease" }, new object[] { 0.5, 1, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }));
			}
			if(m_itemGrid != null)
			{
				m_itemGrid.visible = true;
				// Grid layout is switched off so it does not reposition cells while their x and y
				// are being tweened.
				m_itemGrid.SetLayoutEnabled(false);
				
				var children = new Array();
				var itemContainer = m_itemGrid.GetCellContainer();
				for( int index = 0; index < itemContainer.numChildren; index++)
				{
					var item = itemContainer.getChildAt(index);
					if(item != null)
					{
						children.push(item);
					}
				}
				
				// Each cell flies in from the grid's horizontal center and 50 px below its bottom.
				// Starts are staggered by 0.1 s, and OnShowAnimationComplete runs after the whole
				// group finishes. The second call then pulses each cell's brightness back and
				// forth forever.
				engine.tween.Tween.allFrom(children, 0.6, Object_fn.Object(new string[] { "alpha", "scaleX", "scaleY", "x", "y", "ease" }, new object[] { 0, 0.2, 0.8, m_itemGrid.width * 0.5, m_itemGrid.height + 50, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut) }), 0.1, new System.Action(OnShowAnimationComplete));			
				engine.tween.Tween.allTo(children, 0.5, Object_fn.Object(new string[] { "repeat", "yoyo", "colorMatrixFilter", "ease" }, new object[] { -1, true, Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.3, 1.5 }), new System.Func<double, double, double, double, double>(engine.tween.easing.Sine.easeInOut) }), 0.1);
			}
			else
			{
				// With no grid there is nothing to wait for, so the show animation completes at
				// once.
				OnShowAnimationComplete();
			}
		}
		
		protected override void LayoutChildren ()
		{
			// Keep the grid center-aligned
			if (m_itemGrid != null)
			{
				// Centers the grid horizontally, truncating to whole pixels. For example, a width
				// of 800 and a grid of 300 give x = 250.
				m_itemGrid.x = (int)((width - m_itemGrid.width) * 0.5);
			}
		}
		
		protected override void OnShowAnimationComplete ()
		{
			base.OnShowAnimationComplete();
			if (m_closeButton != null)
			{
				// Undoes the hidden, disabled button state set in RunShowAnimation.
				m_closeButton.alpha = 1;
				m_closeButton.SetApplyDisabledFilters(true);
				m_closeButton.SetEnabled(true, true);
			}			
			if (m_itemGrid != null)
			{
				m_itemGrid.alpha = 1;
			}
		}
		
		protected override void RunHideAnimation()
		{
			// Fades the whole panel out over 0.3 s before the hide is completed.
			engine.tween.Tween.to(this, 0.3, Object_fn.Object(new string[] { "alpha", "onComplete" }, new object[] { 0, new System.Action(OnHideAnimationComplete) }));
		}
		
		// ======================================================
		// event handlers
		// ======================================================
		
		protected override void OnAddedToStage ()
		{
			base.OnAddedToStage ();
			
			// disable item update event handling so maintaining an idle engine
			// state will not be disturbed
			RxStore.instance.SetUpdatesEnabled( false );
			
			// disable the unlock chest dialog from popping for this dialog
			RxEquipmentSlot.SetEnableUnlockChestDialog( false );
		}
		
		protected override void OnRemovedFromStage ()
		{
			// Mirrors OnAddedToStage, so updates and the unlock dialog come back however the panel
			// leaves the stage.
			base.OnRemovedFromStage ();
			
			// re-enable item update event handling
			RxStore.instance.SetUpdatesEnabled( true );
			
			// re-enable the unlock chest dialog
			RxEquipmentSlot.SetEnableUnlockChestDialog( true );
		}

		/// <summary>
		/// The last values given to SetChestData, reused by OnChildrenCreated and LoadChestSymbol.
		/// </summary>
		protected string m_itemName;
		protected Vector<RxInventory_ItemDescription> m_receivedItems;
		protected RxTextLabel m_titleField;
		protected RxDataGrid m_itemGrid;
		protected RxXFLElement m_chest;
		/// <summary>
		/// These stay null until the chest symbol's children are created; each animation skips any
		/// part that is missing.
		/// </summary>
		protected RxBitmap m_chestClosed;
		protected RxBitmap m_chestOpenBottom;
		protected RxBitmap m_chestOpenTop;
		protected RxBitmap m_flare1;
		protected RxBitmap m_flare2;
		protected RxBitmap m_flare3;
	}
}
