using System;
using _root;
using flash.events;
using game.battlepets;
using game.messages.battlepets;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.battlepets
{
	/// <summary>
	/// Lists every pet, hatched or not, strongest first. Each row is a RxBattlePetsListRenderer,
	/// which opens the pet's info panel. The list is rebuilt whenever the pets' state arrives from
	/// the server while the panel is shown.
	/// </summary>
	public class RxBattlePetsListPanel : RxPanel
	{
		protected RxDataGrid m_petsList;
		protected RxScrollBarBase m_scrollBar;

		public RxBattlePetsListPanel() : base("battlepet_list", null, false, 0u)
		{
			transformCenter = "center";
			mouseChildren = true;
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "petsList")
			{
				m_petsList = element as RxDataGrid;
			}
			else if (name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && m_petsList != null)
			{
				m_petsList.SetTouchScrollingEnabled(true, false);
				if (m_scrollBar != null)
				{
					m_petsList.SetScrollBarComponent(m_scrollBar);
				}
				UpdatePetList();
			}
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxBattlePetsManager.instance.addEventListener("stateReceived", new Action<Event>(OnPetStateReceived), false, 0, false);
			UpdatePetList();
		}

		protected override void OnRemovedFromStage()
		{
			RxBattlePetsManager.instance.removeEventListener("stateReceived", new Action<Event>(OnPetStateReceived), false);
			if (m_scrollBar != null)
			{
				m_scrollBar.EndScroll();
			}
			base.OnRemovedFromStage();
		}

		private void OnPetStateReceived(Event @event)
		{
			UpdatePetList();
		}

		/// <summary>
		/// Pets of level 0 and up, that is all of them including the unhatched ones.
		/// </summary>
		protected virtual void UpdatePetList()
		{
			if (m_petsList == null)
			{
				return;
			}
			Vector<object> pets = RxBattlePetsManager.instance.GetPets(0);
			if (pets != null)
			{
				pets.sort(new Func<RxBattlePets_PetState, RxBattlePets_PetState, double>(RxBattlePetsManager.ComparePetsDescending));
			}
			m_petsList.SetDataProvider(new RxArrayCollection(pets));
		}
	}
}
