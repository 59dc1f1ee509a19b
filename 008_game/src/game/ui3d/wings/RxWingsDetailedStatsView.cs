/*
 * Shows a scrollable grid of wing stats built from a 3D UI skin. As the skin is built, parts are
 * bound by name. Once children are created, the grid is filled with one row per stat name in the
 * first row of the global wing stats CSV that parses as a stat type, after a leading row with stat
 * type -1. While on stage it rebuilds the list on the local player's "RxWingUpdate" event. The
 * close button asks the "battlewings" dialog to hide stats.
 */
using _root;
using game;
using game.actor;
using game.asset;
using game.events;
using game.messages.abilities;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.wings;
using PlayScript;


namespace game.ui3d.wings
{
	public class RxWingsDetailedStatsView : RxXFLElement
	{
		public RxWingsDetailedStatsView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)(0)) 
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{

		}

		/// <summary>
		/// Replaced with a new collection on every GenerateStatsData call, then handed to the grid
		/// as its data provider.
		/// </summary>
		protected RxArrayCollection m_statsData;
		/// <summary>
		/// Attached to the grid only if it is non-null when SetupList runs.
		/// </summary>
		protected RxScrollBarBase m_statsScrollBar;

		/// <summary>
		/// Locale ids are set as soon as each label is bound. Unmatched names fall through to the
		/// base so it can bind its own parts.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if(name == "detailedStatsGrid")
			{
				m_detailedStatsGrid = element as RxDataGrid;
			}
			else if (name == "detailedStatTitleLabel")
			{
				m_detailedStatTitleLabel = element as RxTextLabel;
				m_detailedStatTitleLabel.SetLocaleId("dialog_stats");
			}
			else if (name == "currentTitle")
			{
				m_currentTitle = element as RxTextLabel;
				m_currentTitle.SetLocaleId("label_stat_current");
			}
			else if (name == "nextTitle")
			{
				m_nextTitle = element as RxTextLabel;
				m_nextTitle.SetLocaleId("label_stat_next");
			}
			else if (name == "maxTitle")
			{
				m_maxTitle = element as RxTextLabel;
				m_maxTitle.SetLocaleId("label_stat_max");
			}
			else if (name == "statsCloseBtn")
			{
				m_detailedStatsCloseButton = element as RxButton;
				m_detailedStatsCloseButton.SetCallback(OnStatsCloseButtonClicked);
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		private RxDataGrid m_detailedStatsGrid;
		private RxButton m_detailedStatsCloseButton;
		private RxTextLabel m_detailedStatTitleLabel;
		private RxTextLabel m_currentTitle;
		private RxTextLabel m_nextTitle;
		private RxTextLabel m_maxTitle;

		/// <summary>
		/// Does nothing until the grid part is bound. Runs after children are created and again on
		/// each wing update.
		/// </summary>
		public virtual void SetupList()
		{
			if (m_detailedStatsGrid != null)
			{
				GenerateStatsData();
				m_detailedStatsGrid.SetDataProvider(m_statsData);
				m_detailedStatsGrid.SetTouchScrollingEnabled(true, true);

				if (m_statsScrollBar != null)
				{
					m_detailedStatsGrid.SetScrollBarComponent(m_statsScrollBar);
				}
			}
		}

		protected virtual void GenerateStatsData()
		{
			Array cols = new Array();

			Array statsNames = RxGlobalAssets.s_wingStatsCSV.GetRowAsStringArray(0);
			
			for (int i = 0; i < statsNames.length; i++)
			{
				try
				{
					// Names that are not stat types throw ArgumentError and are skipped, so cols
					// keeps only recognized types in CSV order.
					int value = RxAbilities_StatType.valueOf(statsNames[i]);
					cols.push(value);
				}
				catch (ArgumentError e)
				{
				}
			}
			
			m_statsData = new RxArrayCollection();
			
			Vector<dynamic> vectorObject = (Vector<dynamic>)new Vector<dynamic>();
			// This -1 row is always first. For example, valid names A and B give the rows -1, A,
			// B.
			dynamic o = Object_fn.Object();
			o.statType = -1;
			vectorObject.push(o);

			foreach (int statType in cols)
			{
				double raw = RxWingManager.instance.GetWingEffectForStatType(statType, RxWingManager.instance.GetStatLevel() + 1);

				o = Object_fn.Object();
				o.statType = statType;
				
				vectorObject.push(o);
			}

			if (vectorObject != null)
			{
				m_statsData.SetSource(vectorObject);
			}
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			// Fills the list only when the skin built successfully.
			if (success)
			{
				SetupList();
			}
		}

		private void OnStatsCloseButtonClicked()
		{
			RxWingsPanel panel = Rx3DDialogManager.instance.GetDialogByName("battlewings") as RxWingsPanel;
			panel.OnStatsButtonClicked(false);
		}

		private void UpdateWings(RxHeroEvent @event)
		{
			SetupList();
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			RxHeroLocal player = RxHeroLocal.FindPlayer();

			if (player != null)
			{
				// Removed in OnRemovedFromStage, so wing updates rebuild the list only while the
				// view is shown.
				player.addEventListener("RxWingUpdate", UpdateWings);
			}
			
			if (m_detailedStatsGrid != null)
			{
				// Each time the view is shown, it scrolls to the top with no selection.
				m_detailedStatsGrid.scrollPosition = 0;
				m_detailedStatsGrid.SetSelectedIndex(-1, true);
			}
		}
		
		protected override void OnRemovedFromStage()
		{
			RxHeroLocal player = RxHeroLocal.FindPlayer();
			if (player != null)
			{
				player.removeEventListener("RxWingUpdate", UpdateWings);
			}
			
			if(m_statsScrollBar != null)
			{
				// Stops any scroll still in progress before the view leaves the stage.
				m_statsScrollBar.EndScroll();
			}
			
			if (m_detailedStatsGrid != null)
			{
				m_detailedStatsGrid.SetSelectedIndex(-1, true);
			}
			
			base.OnRemovedFromStage();
		}
	}
}
