/*
 * Shows a modal panel listing guild rewards. It loads its layout from an XFL file and picks out
 * named skin parts through a static table that maps each name to a setter. Once the children
 * exist, it fills a data grid with the description column of the guild experience CSV. It also
 * sets the close callback and title text when those parts exist, and centres itself on the stage.
 */
using engine.core;
using PlayScript;
using game.ui3d.core;
using flash.events;
using flash.display;
using game.asset;
using game.ui;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.layouts;
using _root;

namespace game.ui3d.guilds
{
	public class RxGuildPreviewRewardsPanel : RxPanel
	{
		/// <summary>
		/// Built once in the static constructor; each entry maps a skin part name to a lambda that
		/// stores the part in the matching field of the panel passed in, and OnSkinPartAdded calls
		/// it.
		/// </summary>
		private static readonly dynamic s_elements;
		private RxTextLabel m_titleText;
		private RxDataGrid m_rewardGrid;
		private Vector<string> m_rewardsList;
		private RxArrayCollection m_rewardContent;

		static RxGuildPreviewRewardsPanel()
		{
			s_elements = Object_fn.Object();
			s_elements["title"] = new System.Action<RxGuildPreviewRewardsPanel, RxUI3DElement>((panel, elem) => { panel.m_titleText = elem as RxTextLabel; });
			s_elements["rewardsGrid"] = new System.Action<RxGuildPreviewRewardsPanel, RxUI3DElement>((panel, elem) => { panel.m_rewardGrid = elem as RxDataGrid; });
			s_elements["closeButton"] = new System.Action<RxGuildPreviewRewardsPanel, RxUI3DElement>((panel, elem) => { panel.m_closeButton = elem as RxButton; });
		}

		public RxGuildPreviewRewardsPanel() : base( /* color*/ null, /* alpha*/ null, false, 0)
		{
			CreateFromXFL( "guildpanel","panels/PreviewRewardsPanel", false, 0, /* loadFromXFL*/ true);
		}

		protected override void OnChildrenCreated(bool success)
		{
			m_rewardsList = new Vector<string>(0, false);

			// Starts at row 1, so row 0 is not listed: a CSV with 5 rows yields the descriptions
			// of rows 1 to 4.
			for (int i = 1; i < RxGlobalAssets.s_guildExperienceCSV.rows; ++i)
			{
				m_rewardsList.push(RxGlobalAssets.s_guildExperienceCSV.GetColString("description", i));
			}

			m_rewardContent = new RxArrayCollection(m_rewardsList);
			if (m_rewardGrid != null)
			{
				m_rewardGrid.SetDataProvider(m_rewardContent, null, null);
				CreateScrollBar( m_rewardGrid, this);
			}

			// Parts the layout did not supply stay null, so the close callback and title are set
			// only when present.
			if (m_closeButton != null)
				m_closeButton.SetCallback(new System.Action<bool>(Hide), null);

			if (m_titleText != null)
				m_titleText.SetLocaleId("guild_rewards_title");
		}

		protected override void PositionDialog()
		{
			var stage = RxStage.stage;
			// Position is half the stage size, truncated; a stage of 1025 by 768 gives x 512 and y
			// 384.
			x = (int)(RxUI.stageWidth  * 0.5);
			y = (int)(RxUI.stageHeight * 0.5);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (Dynamic.hasOwnProperty(s_elements, name))
			{
				s_elements[name](this, element);
			}
		}

		private void CreateScrollBar( RxDataGrid dataGrid, RxUI3DElement parent)
		{
			var layout = dataGrid.GetLayout() as RxVerticalGridLayout;
			RxScrollBarBase scrollBar = default(RxScrollBarBase);

			// On a phone no scroll bar is made and null is handed to SetScrollBarComponent;
			// elsewhere the bar sits at the right edge of the grid's visible area and matches its
			// visible height.
			if (!RxTarget.IsPhone())
			{
				scrollBar = new RxScrollBarBase(null, null, true);
				scrollBar.x = dataGrid.x + layout.visibleWidth;
				scrollBar.y = dataGrid.y;
				scrollBar.height = layout.visibleHeight;
				parent.addChild(scrollBar);
			}

			dataGrid.SetScrollBarComponent(scrollBar, false);
		}
	}
}
