/*
 * Shows the achievements panel, which has a grid of category names and a grid of the achievements
 * in the selected category. Skin parts are stored as the skin adds them. Once the children exist,
 * the category grid is filled with the sorted category names from the mission manager and one
 * category is selected. Selecting a category rebuilds the achievement grid from the manager's
 * active and completed achievements. The first listed mission's expiry time drives a countdown
 * header, whose visibility moves the grid in LayoutChildren. While the panel is on stage, it
 * refreshes that countdown each frame and rebuilds the list when a mission completes.
 */
using engine.core;
using engine.tween;
using engine.tween.easing;
using engine.localization;
using game.messages.mission;
using System;
using game.mission;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui.events;
using game.ui.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using game.ui.data;
using ANE;
namespace game.ui3d.quest
{
	public class RxAchievementsPanel : RxPanel
	{
		/// <summary>
		/// Visible height given to both grids on mobile when their skin parts arrive;
		/// LayoutChildren later overwrites the achievements grid's height if the header, footer and
		/// time-left background all exist.
		/// </summary>
		private const double GRID_HEIGHT = 585;

		private RxUI3DElement m_header;
		private RxUI3DElement m_footer;
		private RxDataGrid m_categoryGrid;
		private RxScrollBarBase m_categoryScrollBar;
		private RxDataGrid m_achievementsGrid;
		private RxScrollBarBase m_achievementsScrollBar;
		private RxUI3DElement m_timeLeftBackground;
		private RxTextLabel m_timeLeftLabel;
		private RxButton m_googlePlayAchievementsButton;
		/// <summary>
		/// Category name, which can be set before the grids exist; OnChildrenCreated uses it to
		/// pick the first selected row, and MarkCategoryAsViewed reads it.
		/// </summary>
		private string m_selectedCategory;
		private Tween m_refreshAnimation;
		/// <summary>
		/// Read by LayoutChildren to decide whether the grid is pushed down by the time-left
		/// background's height.
		/// </summary>
		private bool m_timeLeftHeaderVisble;
		/// <summary>
		/// Expiry time of the first mission in the selected category's list, compared against
		/// RxDate.Now in Update; 0 means no countdown is shown.
		/// </summary>
		private double m_selectedCategoryExpiresAt;

		public RxAchievementsPanel() : base("achievements", null, false, 0)
		{

			if (RxLaunchParameters.GetBoolean("showMouseShieldBehindPanels"))
			{
				m_mouseShieldAlpha = 1;
			}
			
			if (RxTarget.IsMobile())
			{
				m_disableGameSceneOnShow = true;
			}
			
			m_animationsEnabled = false;
			transformCenter = "center";
		}
		
		/// <summary>
		/// Layer 1 gets 1792, layer 2 gets 1408, and every other layer gets 128.
		/// </summary>
		override protected int GetTextRendererSizeForLayer(int layerIndex)
		
		{
			if (layerIndex == 1)
			{
				return 1792;
			}
			else if (layerIndex == 2)
			{
				return 1408;
			}
			return 128;
		}
		
		/// <summary>
		/// Runs for each named skin part; names not listed here are ignored. On mobile, both scroll
		/// bars are hidden twice over, with visible false and alpha 0.
		/// </summary>
		override protected /*override*/ /*function*/ void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "header")
			{
				m_header = element;
			}
			else if (name == "footer")
			{
				m_footer = element;
			}
			else if (name == "headerTitle")
			{
				RC.As<RxTextLabel>(element).SetLocaleId("achievement_panel_title");
			}
			else if (name == "closeButton")
			{
				RC.As<RxButton>(element).SetCallback(new Action<bool>(Hide));
			}
			else if (name == "categoryGrid")
			{
				m_categoryGrid = RC.As<RxDataGrid>(element);
				m_categoryGrid.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnAchievementCategoryClicked), false, 0, true);
				m_categoryGrid.SetSelectionMode(0);
				if (RxTarget.IsMobile())
				{
					m_categoryGrid.GetLayout().visibleHeight = GRID_HEIGHT;
				}
			}
			else if (name == "categoryScrollBar")
			{
				m_categoryScrollBar = RC.As<RxScrollBarBase>(element);
				if (RxTarget.IsMobile())
				{
					m_categoryScrollBar.visible = false;
					m_categoryScrollBar.alpha = 0;
				}
			}
			
			else if (name == "achievementsGrid")
			{
				m_achievementsGrid = RC.As<RxDataGrid>(element);
				if (RxTarget.IsMobile())
				{
					m_achievementsGrid.GetLayout().visibleHeight = GRID_HEIGHT;
				}
			}
			else if (name == "achievementsScrollBar")
			{
				m_achievementsScrollBar = RC.As<RxScrollBarBase>(element);
				if (RxTarget.IsMobile())
				{
					m_achievementsScrollBar.visible = false;
					m_achievementsScrollBar.alpha = 0;
				}
			}
			else if (name == "timeLeftBackground")
			{
				m_timeLeftBackground = element;
			}
			else if (name == "timeLeftLabel")
			{
				m_timeLeftLabel = RC.As<RxTextLabel>(element);
			}
			else if (name == "googlePlayButton")
			{
				m_googlePlayAchievementsButton = RC.As<RxButton>(element);
				m_googlePlayAchievementsButton.SetCallback(new Action(OnGooglePlayAchievementsButtonClick));
				m_googlePlayAchievementsButton.visible = false;
				m_googlePlayAchievementsButton.visible = true;
			}
		}
		/// <summary>
		/// Resolves names that contain "missionId_" by taking the text from index 10, the length of
		/// that prefix, so "missionId_abc" looks for "abc". Only cells the grid has created are
		/// searched, and each cell's data is compared as a string; if nothing matches, the base
		/// lookup handles the name.
		/// </summary>
		public override /*function*/ RxUI3DElement getChildByName(string name)
		{
			if (_root.String.indexOf(name, "missionId_") != -1)
			{
				string missionId = _root.String.substr(name, 10, int.MaxValue);
				RxArrayCollection dataProvider = RC.As<RxArrayCollection>(m_achievementsGrid.GetDataProvider());
				if (dataProvider != null)
				{
					for (int itemIndex = 0; itemIndex < dataProvider.GetLength(); ++itemIndex)
					{
						RxAchievementItemRenderer achievementRenderer = RC.As<RxAchievementItemRenderer>(m_achievementsGrid.GetCellForIndex(itemIndex));
						if (achievementRenderer != null)
						{
							string itemId = RC.As<string>(achievementRenderer.GetData());
							if (itemId == missionId)
							{
								return achievementRenderer;
							}
						}
					}
				}
			}
			
			return base.getChildByName(name);
		}
		override protected /*override*/ /*function*/ void OnChildrenCreated(bool success)
		{
			// The base runs first so the skin parts are in place before the scroll bars are wired
			// and the grid is filled.
			base.OnChildrenCreated(success);
			
			if (success)
			{
				m_categoryGrid.SetScrollBarComponent(m_categoryScrollBar, false);
				if (m_achievementsGrid != null)
				{
					m_achievementsGrid.SetScrollBarComponent(m_achievementsScrollBar, false);
				}
				
				UpdateCategoryList();
				
				// A stored category that is no longer in the list gives index -1, which falls back
				// to row 0.
				if (m_selectedCategory != null)
				{
					int selectedIndex = m_categoryGrid.GetDataProvider().GetIndexOfItem(m_selectedCategory);
					if (selectedIndex < 0)
					{
						selectedIndex = 0;
					}
					m_categoryGrid.SetSelectedIndex(selectedIndex, true);
				}
				else
				{
					m_categoryGrid.SetSelectedIndex(0, true);
				}
			}
		}
		
		/// <summary>
		/// Stores the value even before the grid exists, so OnChildrenCreated can apply it later.
		/// When the grid exists and the category is found, it selects that row and rebuilds the
		/// list directly. For an unknown category, the selection stays as it was, but the stored
		/// name still changes.
		/// </summary>
		public virtual /*function*/ void SetSelectedCategory(string val)
		
		{
			m_selectedCategory = val;
			int selectedIndex = -1;
			if (m_categoryGrid != null && val != null)
			
			{
				selectedIndex = m_categoryGrid.GetDataProvider().GetIndexOfItem(val);
				if (selectedIndex >= 0)
				
				{
					m_categoryGrid.SetSelectedIndex(selectedIndex, false);
					UpdateAchievementList();
				}
			}
		}
		
		/// <summary>
		/// Reads the keys of the manager's category object as the category names, sorts them and
		/// replaces the grid's source. It also runs at the end of every UpdateAchievementList.
		/// </summary>
		private /*function*/ void UpdateCategoryList()
		
		{
			object achievementCategories = RxMissionManager.instance.GetAchievementCategories();
			Vector<string> categoryNames = new Vector<string>();
			System.Collections.IEnumerator categoryKeys = PlayScript.Dynamic.GetKeyEnumerator(achievementCategories);
			while (categoryKeys.MoveNext())
			{
				string categoryName = PSConverter.ToString(categoryKeys.Current);
				categoryNames.push(categoryName);
			}
			
			categoryNames.sort(new Func<string, string, int>(CategorySortFunc));	
			
			m_categoryGrid.UpdateDataProviderWithSource(categoryNames);
			
		}
		
		/// <summary>
		/// Ordinal comparison orders by character code, so "Zeta" sorts before "alpha".
		/// </summary>
		private int /*function*/ CategorySortFunc(string nameA, string nameB)
		
		{
			if (string.CompareOrdinal(nameA, nameB) < 0)
			{
				return -1;
			}
			else if (string.CompareOrdinal(nameA, nameB) > 0)
			{
				return 1;
			}
			return 0;
		}
		
		public virtual /*function*/ void UpdateAchievementList()
		
		{
			if (m_selectedCategory == null || m_achievementsGrid == null)
			{
				return;
			}
			
			bool isWaitingForCollectionUpdate = false;
			
			// This check must happen before SetDataProvider replaces the cells, because afterwards
			// the old cells' waiting state is gone.
			Vector<RxUI3DElement> currentlyLoadedCells = m_achievementsGrid.GetCellContainer().GetChildren();
			for (int i = 0; currentlyLoadedCells != null && i < currentlyLoadedCells.length; i++)
			{
				RxAchievementItemRenderer currentlyLoadedCell = currentlyLoadedCells[i] as RxAchievementItemRenderer;								
				if (currentlyLoadedCell != null && currentlyLoadedCell.IsWaitingOnCollectionUpdate())
				{
					isWaitingForCollectionUpdate = true;
					break;
				}
			}

			// The scroll position is saved here and restored after the new data provider is set,
			// so refreshing the list does not jump it back to the top.
			int scrollPos = PSConverter.ToInt( m_achievementsGrid.GetLayout().GetScrollPosition() );
			
			Vector<object> missionArray = new Vector<object>();
			Vector<RxMission_SlotStateUpdateMessage> activeMissions = RxMissionManager.instance.GetActiveAchievements();
			Vector<string> completedMissions = RxMissionManager.instance.GetCompletedAchievements();
			
			m_selectedCategoryExpiresAt = 0;
			
			// Two passes put active missions in state 3 ahead of the other active ones, and each
			// group keeps the manager's order. For example, active A (state 1) and B (state 3)
			// plus completed C give B, A, C.
			foreach (RxMission_SlotStateUpdateMessage activeMissionMessage in activeMissions)
			{
				if (RxMissionManager.instance.GetAchievementCategory(activeMissionMessage.missionId) == m_selectedCategory &&
					activeMissionMessage.state == 3)
				{
					missionArray.push(activeMissionMessage);
				}
			}
			
			foreach (RxMission_SlotStateUpdateMessage activeMissionMessage in activeMissions)
			{
				if (RxMissionManager.instance.GetAchievementCategory(activeMissionMessage.missionId) == m_selectedCategory && 
					activeMissionMessage.state != 3)
				{
					missionArray.push(activeMissionMessage);
				}
			}
			
			// The expiry comes from the first entry, which is a state-3 mission whenever one
			// exists in this category; completed entries are never used for it.
			if (missionArray.length > 0)
			{
				RxMission_SlotStateUpdateMessage firstMission = missionArray[0] as RxMission_SlotStateUpdateMessage;
				m_selectedCategoryExpiresAt = RxMissionManager.instance.GetMissionExpiresAt(firstMission.missionId);
			}
			
			// Completed achievements are added as id strings, not messages, so the data provider
			// holds both kinds of item.
			foreach (string completedMissionId in completedMissions)
			{
				if (RxMissionManager.instance.GetAchievementCategory(completedMissionId) == m_selectedCategory &&
					RxMissionManager.instance.IsAchievementVisible(completedMissionId))
				{
					missionArray.push(completedMissionId);
				}
			}
			
			m_achievementsGrid.SetDataProvider(new RxArrayCollection(missionArray));		
			m_achievementsGrid.scrollPosition = scrollPos;
			
			
			// When any old cell was waiting on a collection update, the grid flashes from
			// brightness and contrast 2 back to normal over one second. A running flash is killed
			// first so only one tween drives the grid.
			if (isWaitingForCollectionUpdate)
			{
				if (m_refreshAnimation != null)
				{
					m_refreshAnimation.kill();
				}
				
				m_refreshAnimation = Tween.from(m_achievementsGrid, 1, Object_fn.Object(
					new string[] { "colorMatrixFilter", "ease" },
					new object[]
					{
						Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 2, 2 }),
						new Func<double, double, double, double, double>(Sine.easeInOut)
					}));
			}
			
			if (m_achievementsScrollBar != null)
			{
				m_achievementsScrollBar.height = m_achievementsGrid.height;
			}
			
			// Both branches invalidate bounds, so LayoutChildren reruns with the new header state.
			if (m_selectedCategoryExpiresAt != 0)
			{
				ShowCategoryCountDownTimer();
			}
			else
			{
				HideCategoryCountDownTimer();
			}
			
			UpdateCategoryList();
		}
		
		/// <summary>
		/// Only selections whose target is an RxAchievementCategory are handled. The old category
		/// is marked viewed before m_selectedCategory changes, since MarkCategoryAsViewed reads
		/// that field. The list scrolls to the top afterwards to undo the restore of the old scroll
		/// position.
		/// </summary>
		private /*function*/ void OnAchievementCategoryClicked(RxUISelectionEvent @event)
		
		{
			RxAchievementCategory categoryNode = @event.selectionTarget as RxAchievementCategory;
			if (categoryNode != null)
			{
				
				MarkCategoryAsViewed();
				
				m_selectedCategory = categoryNode.GetData() as string;
				UpdateAchievementList();
				
				if (m_achievementsGrid != null)
				{
					m_achievementsGrid.ScrollTo(0, 0);
				}
			}
		}
		
		/// <summary>
		/// Marks each active achievement in the current category as viewed; completed achievements
		/// are not touched.
		/// </summary>
		private /*function*/ void MarkCategoryAsViewed()
		
		{
			if (m_selectedCategory != null)
			{	
				Vector<RxMission_SlotStateUpdateMessage> activeMissions = RxMissionManager.instance.GetActiveAchievements();
				
				foreach (RxMission_SlotStateUpdateMessage activeMissionMessage in activeMissions)
				{
					if (RxMissionManager.instance.GetAchievementCategory(activeMissionMessage.missionId) == m_selectedCategory)
					{
						RxMissionManager.instance.MarkMissionAsViewed(activeMissionMessage.missionId);
					}
				}
			}
		}
		
		/// <summary>
		/// Marks the current category viewed, hides the panel, then returns the dialog manager to
		/// the last panel seen.
		/// </summary>
		public override /*override*/ /*function*/ void Hide(bool animate = true)
		
		{
			MarkCategoryAsViewed();
			
			base.Hide(animate);
			
			Rx3DDialogManager.instance.GotoLastPanelSeen();
		}
		
		override protected /*override*/ /*function*/ void OnAddedToStage()
		{
			base.OnAddedToStage();
			// This listener is removed in OnRemovedFromStage. Being in the update queue is what
			// makes Update run each frame.
			RxMissionManager.instance.addEventListener("missionCompleted", new Action<RxMissionEvent>(this.OnMissionComplete), false, 0, false);
			RxUI.AddElementToUpdateQueue(this);
		}
		override protected /*override*/ /*function*/ void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxMissionManager.instance.removeEventListener("missionCompleted", new Action<RxMissionEvent>(this.OnMissionComplete), false);
			if (m_categoryGrid != null)
			{
				// Removes the selection listener that OnSkinPartAdded put on the category grid.
				m_categoryGrid.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnAchievementCategoryClicked), false);
			}
			
			RxBitmap.ClearTemporaryAssetReferences();
			RxUI.RemoveElementFromUpdateQueue(this);
		}
		
		private /*function*/ void OnMissionComplete(RxMissionEvent @event)
		{
			UpdateAchievementList();
		}
		
		private /*function*/ void ShowCategoryCountDownTimer()
		
		{
			if (m_timeLeftBackground != null)
			{
				m_timeLeftBackground.visible = true;
			}
			if (m_timeLeftLabel != null)
			{
				m_timeLeftLabel.visible = true;
			}
			m_timeLeftHeaderVisble = true;
			InvalidateBounds(false);
		}
		
		private /*function*/ void HideCategoryCountDownTimer()
		
		{
			if (m_timeLeftBackground != null)
			{
				m_timeLeftBackground.visible = false;
			}
			if (m_timeLeftLabel != null)
			{
				m_timeLeftLabel.visible = false;
			}
			m_timeLeftHeaderVisble = false;
			InvalidateBounds(false);
		}
		
		
		/// <summary>
		/// Places the achievements grid between the header's bottom and the footer's top, below the
		/// time-left background when it is shown. For example, with the header at y 0 and height
		/// 100, the footer at y 700 and a background 50 high, the grid sits at 150 with height 550,
		/// or at 100 with height 600 when the background is hidden. Nothing moves if any of the
		/// four parts is missing.
		/// </summary>
		override protected /*override*/ /*function*/ void LayoutChildren()
		
		{
			if ((m_header != null) && (m_footer != null) && (m_achievementsGrid != null) && (m_timeLeftBackground != null))
			{
				double top = (m_header.y + m_header.height);
				double bottom = m_footer.y;
				double timeLeftHeight = m_timeLeftHeaderVisble ? m_timeLeftBackground.height : 0f;
				double gridTop = top + timeLeftHeight;
				double visibleHeight = bottom - gridTop;
				
				m_achievementsGrid.GetLayout().visibleHeight = visibleHeight;
				m_achievementsGrid.y = gridTop;
				if (m_achievementsScrollBar != null)
				{
					m_achievementsScrollBar.y = gridTop;
				}
			}
		}
		
		/// <summary>
		/// Rewrites the countdown label from the expiry time and the current time on each update,
		/// but only while the category has an expiry.
		/// </summary>
		override public /*override*/ /*function*/ void Update(double deltaTime)
		{
			if (m_timeLeftLabel != null && m_selectedCategoryExpiresAt != 0)
			{
				double now = RxDate.Now(true);
				double duration = (m_selectedCategoryExpiresAt - now) / 1000;
				m_timeLeftLabel.text = RxLocalizedDate.GetDateString(m_selectedCategoryExpiresAt, now, 105, false);
			}
		}
		
		/// <summary>
		/// Opens the platform services' own achievements view.
		/// </summary>
		private /*function*/ void OnGooglePlayAchievementsButtonClick()
		
		{
			GooglePlayServices.instance.OpenAchievements();
		}
		
	}
}
