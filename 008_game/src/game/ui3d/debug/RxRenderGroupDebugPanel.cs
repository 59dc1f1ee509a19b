/*
 * A debug panel at the right edge of the stage that lists the stage's UI render groups in a
 * scrollable grid. The list is refreshed once children are created and again from the refresh
 * button. Update advances a drag only while one is in progress; otherwise it takes the panel off
 * the update queue. PositionDialog places the panel until the user drags it, and on every call
 * stretches its height to the bottom of the stage.
 */
using game.ui3d.controls;
using game.ui3d.core;
using _root;
using PlayScript;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;

namespace game.ui3d.debug
{
	public class RxRenderGroupDebugPanel : RxPanel
	{
		private RxDataGrid m_itemGrid;
		private RxScrollBarBase m_scrollBar;
		
		private RxButton m_refreshButton;
		
		public RxRenderGroupDebugPanel(string xflFileName = "debug_panel", string symbolName = "renderGroupDialog") : base(xflFileName, symbolName)
		{
		}
		
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "itemGrid")
			{
				m_itemGrid = element as RxDataGrid;
			}
			else if(name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else if(name == "closeButton")
			{
				m_closeButton = element as RxButton;
				m_closeButton.SetCallback((System.Action)OnCloseButtonClicked);
			}
			else if(name == "refreshButton")
			{
				m_refreshButton = element as RxButton;
				m_refreshButton.SetCallback((System.Action)this.RefreshGrid);
				m_refreshButton.GetTextLabel().SetText("Refresh");
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		
		public override void Update(double deltaTime)
		{
			// A non-null initial mouse position means a drag is in progress.
			if(m_initMousePos != null)
			{
				UpdateDrag();
			}
			else
			{
				// When no drag is active, the panel leaves the update queue so it is not updated
				// every frame while idle.
				RemoveFromUpdateQueue();
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if(success)
			{
				if(m_itemGrid != null)
				{
					m_itemGrid.SetScrollBarComponent(m_scrollBar);
				}
				RefreshGrid();
			}
		}
		
		private void OnCloseButtonClicked()
		{
			Hide(false);
		}
		
		protected override void PositionDialog()
		{
			// A NaN dragged X means the panel was never dragged, so it snaps to the right edge at
			// y = 50.
			if(isNaN_fn.isNaN(m_draggedX))
			{
				x = RxUI3DStage.instance.width - width;
				y = 50;
			}
			// Example: with a stage 768 high and y = 50, the height becomes 718.
			height = RxUI3DStage.instance.height - y;
		}
		
		private void RefreshGrid()
		{
			if(m_itemGrid != null)
			{
				// The grid is refilled with the stage's current list of render groups on each
				// refresh.
				m_itemGrid.UpdateDataProviderWithSource(RxUI3DStage.instance._DebugGetRenderGroups());
			}
		}
	}
}
