/*
 * Shows a scrollable list of the player's battle pets to summon, anchored to a UI element passed
 * at construction. Once the layout's children exist, the pet list is built from the battle-pets
 * manager, sorted, and bound to the data grid with its scroll bar. While on stage, the panel
 * listens for the local hero's death and for the manager's summonResponse event, and it hides on a
 * death or a successful summon. Leaving the stage undoes both subscriptions, ends scrolling,
 * clears selection and cleans the anchor.
 */
using System;
using Array = PlayScript.Core.ArrayClass;
using Boolean = System.Boolean;
using Byte = System.Byte;
using Char = System.Char;
using Decimal = System.Decimal;
using Double = System.Double;
using Error = PlayScript.Error;
using Float = System.Single;
using Function = System.Delegate;
using Int16 = System.Int16;
using Int32 = PlayScript.DynamicRuntime.PSInt;
using Int64 = System.Int64;
using IntPtr = System.IntPtr;
using Math = System.Math;
using Number = System.Double;
using Object = System.Object;
using SByte = System.SByte;
using String = System.String;
using UInt16 = System.UInt16;
using UInt32 = PlayScript.Core.UInt32;
using UInt64 = System.UInt64;
using RegExp = System.Text.RegularExpressions.Regex;
using Dictionary = System.Collections.Hashtable;
using AsInstanceofExtension = PlayScript.DynamicRuntime.AsInstanceofExtension;
using CSharpOperators = PlayScript.DynamicRuntime.CSharpOperators;
using CSharpCast = PlayScript.DynamicRuntime.CSharpCast;
using CSharpCastException = PlayScript.DynamicRuntime.CSharpCastException;

using game.actor;
using game.ui.data;
using game.ui3d.core;
using game.ui3d.controls;
using game.battlepets;
using game.managers;
using game.asset;
using game.messages.battlepets;
using engine.localization;
using engine.core;

namespace game.ui3d.battlepets
{
	public partial class RxBattlePetsSummonPanel : RxTooltipBase
	{
		protected RxArrayCollection m_petData;
		
		protected RxCallback m_heroDeathCallback;

		protected RxDataGrid m_petsList;
		protected RxScrollBarBase m_scrollBar;
		protected RxUI3DElement m_cleanAnchor;
		
		//----------------------------------------------------------------------
		public RxBattlePetsSummonPanel(RxUI3DElement anchor) : base("battlepet_summon", null)
		{
			// Children must take mouse input so the list rows and close button can be clicked.
			this.mouseChildren = true;
			this.mouseEnabled = true;
			
			SetBackKeyEnabled(true); // allow Esc key to close this window
			
			m_cleanAnchor = anchor;
		}
		
		//----------------------------------------------------------------------
		protected override void OnSkinPartAdded(String name, RxUI3DElement element)
		{
			if (name == "petsList")
			{
				m_petsList = element as RxDataGrid;
				// Starts with no row selected (index -1).
				m_petsList.SetSelectedIndex(-1);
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
		
		//----------------------------------------------------------------------
		override public RxUI3DElement getChildByName(String name)
		{
 		    // When the base lookup fails, a name of the form dragonslot_<group> is mapped to the
 		    // list cell of the pet whose CSV group equals <group>. Only the text between the first
 		    // and second underscore is compared, so for dragonslot_abc the slot is abc.
 		    RxUI3DElement child = base.getChildByName(name);
			if (child == null)
			{
				// another hack to make the highlight work when moving the cursor
				// from a renderer that isn't in the panel's coordinate space
				// to one between the renderers that are	
				if (name.IndexOf("dragonslot_") == 0)
				{
					String[] parts = name.Split('_');
					String slot = parts.Length > 1 ? parts[1] : null;
					// Needs both a slot part and built pet data. The loop index i is also the grid
					// cell index, because SetupLists makes m_petData the grid's data provider.
					if (PlayScript.DynamicRuntime.PSConverter.ToBoolean(slot) && m_petData != null)
					{
						for (int i = 0; i < m_petData.GetLength(); i++)
						{
							RxBattlePets_PetState petState = m_petData.GetItemAt(i) as RxBattlePets_PetState;
							if (petState != null)
							{
								String group = RxGlobalAssets.s_battlePetsCSV.GetColString("group", petState.csvRow);
								if (group == slot)
								{
									// The first matching pet wins; later pets of the same group
									// are not checked.
									child = m_petsList.GetCellForIndex(i);
									break;
								}
							}
						}
					}
				}
			}
			
			return child;
		}
		
		//----------------------------------------------------------------------
		override protected void OnChildrenCreated(Boolean success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (this.m_closeButton != null)
				{
					this.m_closeButton.SetCallback(this.OnCloseButtonClicked);
				}
				
				// The pets are listed when the skin parts exist: a layout already loaded makes them
				// within the base constructor, before the constructor's body ran.
				GeneratePetData();
				// Sorting happens before SetupLists, so the grid receives the collection already
				// in the order given by ComparePetsDescendingSummonPanel.
				SortPetData();
				
				if (m_petsList != null)
					SetupLists();
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void SetupLists()
		{
			if (m_petsList != null)
			{
				m_petsList.SetDataProvider(m_petData);
				m_petsList.SetTouchScrollingEnabled(true);
				
				if (m_scrollBar != null)
				{
					m_petsList.SetScrollBarComponent(m_scrollBar);
				}
			}
		}
		
		//----------------------------------------------------------------------
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			if (m_petsList != null)
			{
				// Each time the panel is shown, the list starts at the top with nothing selected.
				m_petsList.scrollPosition = 0;
				m_petsList.SetSelectedIndex(-1);
			}
			
			var hero = RxHeroLocal.FindPlayer();
			if (hero != null)
			{
				// The callback object is kept so OnRemovedFromStage can unregister this exact
				// instance from the hero.
				m_heroDeathCallback = new RxCallback(OnHeroDeath, hero);
				hero.AddDeathEventCallback(m_heroDeathCallback);
			}
			
			// In C#, delegates over the same target and method compare equal, so the fresh Action
			// built in OnRemovedFromStage matches this one for removal.
			RxBattlePetsManager.instance.addEventListener("summonResponse", new Action<RxBattlePetsEvent>(this.OnSummonResponseEvent));
		}
		
		//----------------------------------------------------------------------
		override protected void OnRemovedFromStage()
		{
			RxBattlePetsManager.instance.removeEventListener("summonResponse", new Action<RxBattlePetsEvent>(this.OnSummonResponseEvent));
			
			if (m_heroDeathCallback != null)
			{
				var hero = RxHeroLocal.FindPlayer();
				if (hero != null)
				{
					hero.RemoveDeathEventCallback(m_heroDeathCallback);
				}
				// Cleared so a later removal without a new registration skips the hero lookup.
				m_heroDeathCallback = null;
			}
			
			if (m_scrollBar != null)
			{
				m_scrollBar.EndScroll();
			}
			
			if (m_petsList != null)
			{
				m_petsList.SetSelectedIndex(-1);
				m_petsList.CleanScrollBarComponent();
			}
			
			if (m_cleanAnchor != null)
			{
				// The anchor given to the constructor is cleaned when the panel leaves the stage;
				// a null anchor is skipped.
				CleanUIAnchor(m_cleanAnchor);
			}
			
			// Base cleanup runs last, after this panel's own subscriptions and list state are
			// released.
			base.OnRemovedFromStage();
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnCloseButtonClicked()
		{
			Rx3DDialogManager.instance.HideBattlePetSummonPanel();
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnSummonResponseEvent(RxBattlePetsEvent evt)
		{
			// Only a successful summon closes the panel; on failure it stays open so another pet
			// can be chosen.
			if (evt.GetSuccess()) {
				this.Hide(true);
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void OnHeroDeath(RxCallback cb)
		{
			this.Hide(false);
		}
		
		//----------------------------------------------------------------------
		private void GeneratePetData()
		{
			m_petData = new RxArrayCollection();
			
			// The collection wraps the owned pets returned by the manager; when that is null the
			// collection stays empty and the grid shows no rows.
			var petsOwned = RxBattlePetsManager.instance.GetPets(1);
			if (petsOwned != null)
			{
				m_petData.SetSource(petsOwned);
			}
		}
		
		//----------------------------------------------------------------------
		protected virtual void SortPetData()
		{
			if (m_petData != null)
			{
				m_petData.SortWithCompare(RxBattlePetsManager.ComparePetsDescendingSummonPanel);
			}
		}
	}
}
