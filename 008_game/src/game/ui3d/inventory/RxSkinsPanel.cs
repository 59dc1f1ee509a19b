/*
 * A panel that lists vanity skins in a grid, with a button that removes the current skin. Picking
 * a grid entry asks the vanity skin manager to swap to that id. The no-skin button, or a repeat
 * selection while visible, swaps to an empty id and clears the selection. Show selects the entry
 * matching the local player's active skin, so UpdateAvailableSkins must supply the data provider
 * first for any entry to be found.
 */
using flash.events;
using game.actor;
using game.asset;
using game.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.vanityskin;
using System;
using flash.display;
using game.ui3d.layouts;
using game.localization;
using engine.core;
namespace game.ui3d.inventory
{	
	public class RxSkinsPanel:RxXFLElement
	{
		protected RxTextLabel m_header;
		protected RxBitmap m_background;
		protected RxDataGrid m_skinsGrid;
		protected RxScrollBarBase m_scrollBar;
		protected RxButton m_noSkinButton;
		
		private RxActorViewer m_actorViewer;
		private RxArrayCollection m_dataProvider;
		private string m_activeSkin;
		public RxSkinsPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame){
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element as RxBitmap;
				m_background.mouseEnabled = true;
			}
			else if (name == "header")
			{
				m_header = element as RxTextLabel;
				m_header.SetLocaleId("dialog_skins_header");
			}
			else if (name == "skinsGrid")
			{
				m_skinsGrid = element as RxDataGrid;
				// Selection fires on press and allows only one entry at a time.
				m_skinsGrid.SetSelectionMode(SelectionMode.SELECT_SINGLE);
				m_skinsGrid.SetSelectOnDown(true);
			}
			else if (name == "skinscrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else if (name == "noSkinButton")
			{
				m_noSkinButton = element as RxButton;
				m_noSkinButton.SetCallback(new Action(OnNoSkinClicked));
				m_noSkinButton.SetTooltip("tooltip_skins_takeoff", "bottom", null, null, null, null, 11, 0, RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1u : 0u);
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && m_skinsGrid != null)
			{
				if (m_scrollBar != null)
				{
					m_skinsGrid.SetScrollBarComponent(m_scrollBar);
				}
				else
				{
					m_skinsGrid.SetTouchScrollingEnabled();
					m_skinsGrid.SetClippingEnabled();
				}
			}
		}
		
		/// <summary>
		/// The grid reference is null until its skin part is added, so a call before that does
		/// nothing and is not queued.
		/// </summary>
		public virtual void UpdateAvailableSkins(RxArrayCollection dataProvider, string activeSkin)
		{
			if (m_skinsGrid != null)
			{
				m_dataProvider = dataProvider;
				m_skinsGrid.SetDataProvider(m_dataProvider);
				// The listeners use weak references and are removed again when the panel leaves
				// the stage.
				m_skinsGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnSkinItemSelected), false, 0, true);
				m_skinsGrid.addEventListener("RxSelectionRepeat", new Action<RxUISelectionEvent>(OnSkinRepeat), false, 0, true);
				if (m_scrollBar != null)
				{
					m_skinsGrid.SetScrollBarComponent(m_scrollBar);
				}
				else
				{
					m_skinsGrid.SetTouchScrollingEnabled();
					m_skinsGrid.SetClippingEnabled();
				}
			}
		}
		
		public virtual void SetActorViewer(RxActorViewer actorviewer)
		{
			m_actorViewer = actorviewer;
		}
		
		protected virtual void OnSkinItemSelected(RxUISelectionEvent @event)
		{
			// A selection that is not a string gives null here.
			m_activeSkin = m_skinsGrid.GetSelectedData() as string;
			RxVanitySkinManager.RequestVanitySkinSwap(m_activeSkin);
			// For a real skin, the actor viewer shows busy until that skin is loaded. The empty id
			// skips this.
			if (m_activeSkin != string.Empty && m_actorViewer != null)
			{
				m_actorViewer.ToggleBusyState(!RxVanitySkinManager.IsSkinLoaded(m_activeSkin));
			}
			if (m_noSkinButton != null)
			{
				// The remove button is usable only while some entry is selected.
				m_noSkinButton.enabled = (m_skinsGrid.GetSelectedIndex() != -1);
			}
		}
		
		private void OnSkinRepeat(RxUISelectionEvent @event)
		{
			// A repeat on the selected entry while the panel is visible acts like the remove
			// button.
			if (m_skinsGrid != null && m_skinsGrid.GetSelectedIndex() != -1 && visible)
			{
				OnNoSkinClicked();
			}
		}
		
		private void OnNoSkinClicked()
		{
			// An empty id requests no skin.
			RxVanitySkinManager.RequestVanitySkinSwap("");
			m_activeSkin = "";
			m_skinsGrid.SetSelectedIndex(-1, true);
			if (m_noSkinButton != null)
			{
				m_noSkinButton.enabled = false;
			}
		}
		
		public virtual void Show()
		{
			if (m_skinsGrid != null)
			{
				// The list is scrolled back to the top each time the panel is shown.
				m_skinsGrid.scrollPosition = 0;
				m_activeSkin = RxVanitySkinManager.GetActiveVanitySkinItemId(RxHeroLocal.FindPlayer().GetPlayerIndex());
				// With no provider set, the index is -1, so nothing is selected and the remove
				// button stays disabled.
				var _selectedIndex = m_dataProvider == null ? -1 : m_dataProvider.GetIndexOfItem(m_activeSkin);
				m_skinsGrid.SetSelectedIndex(_selectedIndex, true);
				if (m_noSkinButton != null)
				{
					m_noSkinButton.enabled = (m_skinsGrid.GetSelectedIndex() != -1);
				}
			}
			visible = true;
		}
		
		public virtual void Hide()
		{
			visible = false;
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_skinsGrid != null)
			{
				m_skinsGrid.scrollPosition = 0;
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			if (m_scrollBar != null)
			{
				m_scrollBar.EndScroll();
			}
			if (m_skinsGrid != null)
			{
				m_skinsGrid.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(OnSkinItemSelected), false);
				m_skinsGrid.removeEventListener("RxSelectionRepeat", new Action<RxUISelectionEvent>(OnSkinRepeat), false);
				// The selection is cleared after the listeners are gone, so OnSkinItemSelected
				// does not run for this clearing.
				m_skinsGrid.SetSelectedIndex(-1, true);
			}
			base.OnRemovedFromStage();
		}
		
	}
	
}
