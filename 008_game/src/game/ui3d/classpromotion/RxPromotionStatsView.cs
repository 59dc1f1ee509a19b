/*
 * Lists, in a data grid, the ability stats that the next promotion level raises.
 * GeneratePromotionStatsData reads stat names from the header row of the promotion levels table.
 * It keeps those that RxAbilities_StatType recognises and whose "next" promotion value is
 * positive, and stores them in a collection. SetupLists binds that collection and the scroll bar
 * to the grid. SetLevel runs both and then calls SetGroup on each renderer cell. The grid's
 * "childAdded" listener is added when children are created and removed when the view leaves the
 * stage, and re-adding resets the scroll position and selection.
 */
using _root;
using engine.core;
using flash.display;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.actor;
using game.asset;
using game.classpromotion;
using game.core;
using game.messages.abilities;
using game.scene;
using game.ui.core;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Runtime.CompilerServices;
using game.ui3d.events;
using Array = _root.Array;

namespace game.ui3d.classpromotion
{	
	public class RxPromotionStatsView : RxXFLElement
	{
		protected string m_petGroup;
		
		protected RxArrayCollection m_statsData;
		
		protected RxTextLabel m_titleLabel;
		
		protected RxTextLabel m_headerLabel;
		
		protected RxTextLabel m_descLabel;
		
		protected RxDataGrid m_statsList;
		
		protected RxScrollBarBase m_statsScrollBar;
		
		public RxPromotionStatsView()
			: base()
		{
			
			
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			
			if (name == "titleLabel")
			{
				
				m_titleLabel = element as RxTextLabel;
			}
			else if (name == "headerLabel")
			{
				
				m_headerLabel = element as RxTextLabel;
				
				m_headerLabel.text = "TEST";
			}
			else if (name == "descLabel")
			{
				
				m_descLabel = element as RxTextLabel;
				
				m_descLabel.visible = false;
			}
			else if (name == "statsList")
			{
				
				m_statsList = element as RxDataGrid;
				
				m_statsList.SetSelectedIndex(-1);
			}
			else if (name == "statsScrollBar")
			{
				
				m_statsScrollBar = element as RxScrollBarBase;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			
			base.OnChildrenCreated(success);
			if (success)
			{
			    
				// Binds whatever m_statsData holds; in this class only GeneratePromotionStatsData
				// assigns it, so SetLevel is what supplies real rows.
				SetupLists();
				if (m_statsList != null)
				{
					// The last argument registers the listener with a weak reference, following
					// the Flash addEventListener signature.
					m_statsList.addEventListener("childAdded", (Action<RxDataGridEvent>)OnRendererAdded, false, 0, true);
				}
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			if (m_statsList != null)
			{
				m_statsList.scrollPosition = 0;
				m_statsList.SetSelectedIndex(-1);
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			
			if (m_statsScrollBar != null)
			{
				m_statsScrollBar.EndScroll();
			}
			if (m_statsList != null)
			{
				
				m_statsList.SetSelectedIndex(-1);
				m_statsList.removeEventListener("childAdded", (Action<RxDataGridEvent>)OnRendererAdded, false);
			}
			
			base.OnRemovedFromStage();
		}
		
		protected virtual void GeneratePromotionStatsData()
		{
			var statsArray = new Array();
			Array headerData = RxGlobalAssets.s_classPromotionLevelsCSV.GetRowAsStringArray(0);
			// Header columns before index 5 are skipped. From there, any header that
			// RxAbilities_StatType.valueOf rejects with ArgumentError is silently dropped.
			for (int i = 5; i < headerData.length; ++i)
			{
				try
				{
					
					int index = RxAbilities_StatType.valueOf((string)(headerData[i]));
					statsArray.push(index);
					
				}
				catch (ArgumentError)
				{
				}
			}
			
			m_statsData = new RxArrayCollection();
			var cleanedStatsArray = new Vector<int>();
			cleanedStatsArray.push(-1); // Push as padding for the empty first list entry
			foreach (int stat in statsArray)
			{
				double val = 0.0;
				val = RxClassPromotionManager.instance.GetPromotionStatValue(stat, "next");
				// Stats whose next-level value is zero or negative are left out. For example,
				// stats A, B, C with values 0, 2.5 and 1 give the source [-1, B, C].
				if (val > 0)
				{
					cleanedStatsArray.push(stat);
				}
			}
			if (cleanedStatsArray != null)
			{
				m_statsData.SetSource(cleanedStatsArray);
			}
		}
		
		protected virtual void SetupLists()
		{
			
			if (m_statsList != null)
			{
				m_statsList.SetDataProvider(m_statsData);
				m_statsList.SetTouchScrollingEnabled(true, true);
				if (m_statsScrollBar != null)
				{
					m_statsList.SetScrollBarComponent(m_statsScrollBar, false);
				}
			}
		}
		
		public virtual void SetLevel()
		{
			
			GeneratePromotionStatsData();
			SetupLists();
			if (m_statsList != null && m_statsList.GetDataProvider() != null)
			{
				// Iterates over the whole provider length, including the padding entry at index 0;
				// cells that are not an RxClassPromotionRenderer, or not yet created, are skipped.
				for (int i = 0; i < m_statsList.GetDataProvider().GetLength(); i++)
				{
					var ren = m_statsList.GetCellForIndex(i) as RxClassPromotionRenderer;
					if (ren != null)
					{
						ren.SetGroup();
					}
				}
			}
		}
		
		public virtual void Reset()
		{
			if (m_statsList != null)
			{
				// Only the grid binding is cleared; m_statsData keeps its last contents until the
				// next GeneratePromotionStatsData.
				m_statsList.SetDataProvider(null);
			}
		}
		
		protected virtual void OnRendererAdded(RxDataGridEvent @event)
		{
			
			// Newly added cells get SetGroup only while m_petGroup is non-null.
			if (m_petGroup != null)
			{
				var ren = @event.child as RxClassPromotionRenderer;
				if (ren != null)
				{
					ren.SetGroup();
				}
			}
		}
	}
}
