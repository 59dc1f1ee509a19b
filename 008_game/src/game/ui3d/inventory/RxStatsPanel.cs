/*
 * A scrollable grid of stat groups for one hero, with one row data object per group. SetHero
 * rebuilds the rows and moves the health callback to the new hero. If SetHero is called before the
 * children exist, OnChildrenCreated calls it again with the stored hero. Cells refresh when server
 * vars update while the panel is shown, when the locale changes while it is on stage, and when the
 * hero's maximum health or energy changes.
 */
using flash.events;
using game.actor;
using game.inventory;
using game.localization;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.core;
using System;
using PlayScript;
using _root;
using flash.display;
using game.ui3d.layouts;
namespace game.ui3d.inventory
{	
	public class RxStatsPanel:RxXFLElement
	{
		protected RxHero m_hero;
		protected int m_lastMaxHealth;
		protected int m_lastMaxEnergy;
		protected RxBitmap m_background;
		protected RxDataGrid m_statsGrid;
		protected RxScrollBarBase m_scrollBar;
		public RxStatsPanel(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0) : base(xflFileName, symbolName, preloadBitmaps, frame){
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element as RxBitmap;
				m_background.mouseEnabled = true;
			}
			else if (name == "statsGrid")
			{
				m_statsGrid = element as RxDataGrid;
				var _statsGridLayout = m_statsGrid.GetLayout() as RxLinearLayout;
				if (_statsGridLayout != null)
				{
					// When the layout is linear, rows are created for every group at once, not
					// only for the visible ones.
					_statsGridLayout.SetCreateAllItems(true);
				}
			}
			else if (name == "scrollBar")
			{
				m_scrollBar = element as RxScrollBarBase;
			}
		}
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				if (m_statsGrid != null)
				{
					if (m_scrollBar != null)
					{
						m_statsGrid.SetScrollBarComponent(m_scrollBar);
					}
					else
					{
						m_statsGrid.SetTouchScrollingEnabled();
						m_statsGrid.SetClippingEnabled();
					}
				}
				SetHero(m_hero);
			}
		}
		
		public virtual void SetHero(RxHero hero)
		{
			// Initialize runs on every call, before any early exit. The callback is removed from
			// the old hero before the field is replaced, so the previous hero stops calling this
			// panel.
			RxItemStatsUtils.Initialize();
			RemoveHeroHealthEventCallback();
			m_hero = hero;
			if (m_childrenCreated && m_hero != null)
			{
				if (m_statsGrid != null)
				{
					var _statGroups = RxItemStatsUtils.GetStatGroups();
					var _dataProviderArray = new Vector<RxStatsPanelGroupRendererData>();
					RxStatsPanelGroupRendererData _data;
					foreach (var _statGroup in _statGroups)
					{
						// A group starting with skill_ is kept only if it contains the identifier
						// for the hero's class. All other groups are kept.
						if (((string) _statGroup).IndexOf("skill_") == 0)
						{
							var _skillPrefix = RxPlayerClassUtils.GetIdentifierForPlayerClass(m_hero.GetPlayerClass());
							if (((string) _statGroup).IndexOf(_skillPrefix) == -1)
							{
								continue;
							}
						}
						_data = new RxStatsPanelGroupRendererData(m_hero, _statGroup);
						_dataProviderArray.push(_data);
					}
					m_statsGrid.SetDataProvider(new RxArrayCollection(_dataProviderArray));
				}
				// Both cached maxima become -1, so the next health event refreshes the cells
				// unless both new values are also -1.
				m_lastMaxEnergy = -1;
				m_lastMaxHealth = -1;
				AddHeroHealthEventCallback();
			}
		}
		
		private void RemoveHeroHealthEventCallback()
		{
			if (m_hero != null)
			{
				m_hero.RemoveHealthEventCallback(OnHealthUpdateEvent);
			}
		}
		
		private void AddHeroHealthEventCallback()
		{
			if (m_hero != null)
			{
				m_hero.AddHealthEventCallback(OnHealthUpdateEvent);
			}
		}
		
		public virtual void RefreshStats()
		{
			if (m_hero != null && m_statsGrid != null)
			{
				m_statsGrid.RefreshCells();
			}
		}
		
		public virtual void Show()
		{
			visible = true;
			if (m_statsGrid != null)
			{
				m_statsGrid.scrollPosition = 0;
			}
			// The listener is weak, and Hide removes it again, so server var updates refresh the
			// stats only while the panel is shown.
			RxServerVars.instance.addEventListener("UPDATE", new Action<Event>(OnServerVarsUpdated), false, 0, true);
		}
		
		public virtual void Hide()
		{
			visible = false;
			RxServerVars.instance.removeEventListener("UPDATE", new Action<Event>(OnServerVarsUpdated), false);
		}
		
		private void OnServerVarsUpdated(Event @event)
		{
			RefreshStats();
		}
		
		private void OnHealthUpdateEvent(RxActor actor)
		{
			if (m_hero != null && m_statsGrid != null)
			{
				// Only a local hero has an energy maximum. Other heroes report -1, which still
				// compares consistently below.
				var _heroMaxEnergy = (int) (!m_hero.IsLocalHero() ? (-1) : (m_hero as RxHeroLocal).GetMaxEnergy());
				var _heroMaxHealth = (int) m_hero.GetMaxHealth();
				// The cells refresh only when a maximum changes. If max health goes from 500 to
				// 520 the grid refreshes, while an event with unchanged maxima does nothing.
				if (m_lastMaxHealth != _heroMaxHealth || m_lastMaxEnergy != _heroMaxEnergy)
				{
					m_lastMaxEnergy = _heroMaxEnergy;
					m_lastMaxHealth = _heroMaxHealth;
					m_statsGrid.RefreshCells();
				}
			}
		}
		
		private void OnLocaleChanged(Event @event)
		{
			RefreshStats();
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// The health and locale callbacks are tied to the panel being on stage and are dropped
			// again when it is removed.
			AddHeroHealthEventCallback();
			RxLocalizationManager.AddLocaleChangeCallback(this, OnLocaleChanged);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RemoveHeroHealthEventCallback();
			RxLocalizationManager.RemoveLocaleChangeCallback(this, OnLocaleChanged);
		}
		
	}
	
}
