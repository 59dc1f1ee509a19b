using System;
using flash.events;
using game.messages.inventory;
using game.messages.store;
using game.store;
using game.ui.data;
using game.ui3d.core;
using game.ui3d.events;

namespace game.ui3d.controls
{
	/// <summary>
	/// HUD panel of boost offers shown on adventure maps: one RxBuffPanelDataRenderer per offer of
	/// the store's buff aisle. Buff and inventory changes of the local hero are passed on to every
	/// row, and the list is rebuilt when the store is updated.
	/// </summary>
	public class RxBuffPanel : RxPanel
	{
		/// <summary>
		/// Store aisle holding the boost offers.
		/// </summary>
		public const string BUFF_AISLE = "_special_buffs";

		protected RxDataGrid m_offerGrid;
		private RxArrayCollection m_offers = new RxArrayCollection();

		public RxBuffPanel() : base("3d_hud", "buffPanel", false, 0u)
		{
			mouseChildren = true;
			// The HUD places the panel above its action bar.
			SetAutoPosition(false);
			SetBackKeyEnabled(false);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "offerGrid")
			{
				m_offerGrid = element as RxDataGrid;
				m_offerGrid.addEventListener(RxDataGridEvent.LAYOUT_VALIDATED, new Action<RxDataGridEvent>(OnGridLayoutValidated), false, 0, true);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				UpdateOffers();
				if (m_offerGrid != null)
				{
					m_offerGrid.SetDataProvider(m_offers);
				}
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxStore.instance.addEventListener(RxStore.STORE_UPDATED, new Action<RxStoreEvent>(OnStoreUpdated), false, 0, true);
			UpdateOffers();
		}

		protected override void OnRemovedFromStage()
		{
			RxStore.instance.removeEventListener(RxStore.STORE_UPDATED, new Action<RxStoreEvent>(OnStoreUpdated), false);
			base.OnRemovedFromStage();
		}

		private void OnStoreUpdated(RxStoreEvent @event)
		{
			UpdateOffers();
		}

		private void UpdateOffers()
		{
			_root.Vector<RxStore_OfferInfo> offers = RxStore.instance.GetOffersByStore(BUFF_AISLE, null);
			m_offers.SetSource(offers == null ? new _root.Vector<RxStore_OfferInfo>() : offers, true);
		}

		private void OnGridLayoutValidated(RxDataGridEvent @event)
		{
			// The HUD lays out around the panel, which is told by the resize event.
			InvalidateBounds();
			if (hasEventListener(Event.RESIZE))
			{
				dispatchEvent(new Event(Event.RESIZE));
			}
		}

		public virtual void OnBuffAdded(string buffGroupId)
		{
			ForEachRenderer((RxBuffPanelDataRenderer renderer) => renderer.OnBuffAdded(buffGroupId));
		}

		public virtual void OnBuffRemoved(string buffGroupId)
		{
			ForEachRenderer((RxBuffPanelDataRenderer renderer) => renderer.OnBuffRemoved(buffGroupId));
		}

		public virtual void OnInventoryUpdateMessage(RxInventory_InventoryUpdateMessage msg)
		{
			ForEachRenderer((RxBuffPanelDataRenderer renderer) => renderer.OnInventoryUpdateMessage(msg));
		}

		private void ForEachRenderer(Action<RxBuffPanelDataRenderer> action)
		{
			if (m_offerGrid == null)
			{
				return;
			}
			for (int i = 0; i < m_offers.GetLength(); i++)
			{
				RxBuffPanelDataRenderer renderer = m_offerGrid.GetCellForIndex(i) as RxBuffPanelDataRenderer;
				if (renderer != null)
				{
					action(renderer);
				}
			}
		}
	}
}
