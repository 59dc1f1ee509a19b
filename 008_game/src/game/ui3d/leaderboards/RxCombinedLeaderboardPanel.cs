	/*
	 * Shows special-event leaderboards in a panel with three tabs: home (a bonus list of every
	 * active leaderboard event), leaderboard (the ranking for the event picked in a dropdown) and
	 * rewards (leaderboards the player took part in). RegisterSkinParts binds the skin elements to
	 * fields. OnChildrenCreated then wires up the grids, builds the event list and joins the
	 * update queue. The public Show and View methods defer themselves with AddInternalInitCallback
	 * until the children exist. ViewLeaderboard stores the current event's ids, swaps the manager
	 * listeners and requests data, and the manager's update events then fill the grids through the
	 * Refresh methods. m_activeLeaderboardEvents is shared state: dropdown indices and tab logic
	 * both index into it directly.
	 */
	using _root;
	using flash.events;
	using game.arena;
	using game.asset;
	using game.core;
	using game.localization;
	using game.messages.guild;
	using game.messages.specialevents;
	using game.mission;
	using game.specialevents;
	using game.telemetry;
	using game.ui.controls;
	using game.ui.core;
	using game.ui.data;
	using game.ui.events;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.events;
	using engine.asset;
	using engine.core;
	using engine.localization;
	using engine.network;
	using engine.social;
	using System;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	
	namespace game.ui3d.leaderboards
	{
		/// <summary>
		/// Panel skinned as "combined_leaderboards". Tabs and views share the indices 0 = home, 1 =
		/// leaderboard and 2 = rewards, and SelectTab keeps exactly one of each visible.
		/// </summary>
		public class RxCombinedLeaderboardPanel : RxPanel
		{
			private const int TAB_INVALID = -1;
			private const int TAB_HOME = 0;
			private const int TAB_LEADERBOARD = 1;
			private const int TAB_REWARDS = 2;
			private const int TAB_NUM = 3;
			/// <summary>
			/// Tab buttons drawn in their selected state, indexed by tab. GetSelectedTab reads
			/// their visibility to find the current tab, so these buttons double as the record of
			/// which tab is active.
			/// </summary>
			private Vector<RxLeaderboardTabButton> m_selectedTabs = new Vector<RxLeaderboardTabButton>(3u, false);
			/// <summary>
			/// Clickable unselected tab buttons, indexed by tab. Each one calls SelectTab with its
			/// own index, and SelectTab shows it whenever its tab is not the current one.
			/// </summary>
			private Vector<RxLeaderboardTabButton> m_unselectedTabs = new Vector<RxLeaderboardTabButton>(3u, false);
			private const int VIEW_BONUSES = 0;
			private const int VIEW_LEADERBOARD = 1;
			private const int VIEW_REWARDS = 2;
			private const int VIEW_NUM = 3;
			/// <summary>
			/// Content containers indexed by view number. All of them start hidden, and SelectTab
			/// shows only the one that GetViewBasedOnTab returns.
			/// </summary>
			private Vector<RxUI3DElement> m_views = new Vector<RxUI3DElement>(3u, false);
			/// <summary>
			/// Starts as NaN, so Update's "&gt; 0" test fails and the countdown text is not written
			/// until SetEndDate stores a real date.
			/// </summary>
			private double m_endDate = double.NaN;
			/// <summary>
			/// Leaderboard type strings. GetLeaderboardTypeIndex compares them with
			/// leaderboardData.leaderboardType, and "pvp_deathmatch" also matches any type that
			/// starts with "pvp".
			/// </summary>
			public const string LEADERBOARD_TYPE_EVENT = "event";
			public const string LEADERBOARD_TYPE_ARENA = "arena";
			public const string LEADERBOARD_TYPE_TOURNAMENT = "tournament";
			public const string LEADERBOARD_TYPE_GUILD = "guild";
			public const string LEADERBOARD_TYPE_GUILD_ACTIVITY = "guild_activity";
			public const string LEADERBOARD_TYPE_BATTLEPETS_RAID_MEDALS = "pet_raid_medal";
			public const string LEADERBOARD_TYPE_PVP_DEATHMATCH = "pvp_deathmatch";
			public const string LEADERBOARD_TYPE_PVP_RATING = "pvp_rating";
			public const string LEADERBOARD_TYPE_PVP_PREFIX = "pvp";
			/// <summary>
			/// Values of leaderboardData.targetAction. OnPlayButtonClicked and ViewLeaderboard
			/// switch on them to pick a destination panel and a play-button label.
			/// </summary>
			public const string LEADERBOARD_ACTION_EVENT = "event";
			public const string LEADERBOARD_ACTION_ARENA = "arena";
			public const string LEADERBOARD_ACTION_TOURNAMENT = "tournament";
			public const string LEADERBOARD_ACTION_PVP_DEATHMATCH = "pvp_deathmatch";
			public const string LEADERBOARD_ACTION_GUILD = "guild";
			public const string LEADERBOARD_ACTION_PET_HUB = "petHub";
			public const string LEADERBOARD_ACTION_SHOP = "shop";
			public const string LEADERBOARD_ACTION_ENCHANTING = "enchanting";
			public const string LEADERBOARD_ACTION_FORGE = "forge";
			public const string LEADERBOARD_ACTION_APPRENTICE = "apprentice";
			private RxTextLabel m_title;
			private RxDataGrid m_bonusGrid;
			private RxScrollBarBase m_bonusScrollBar;
			private RxDataGrid m_rewardGrid;
			private RxScrollBarBase m_rewardScrollBar;
			private RxDropdownMenu m_filterTypeDropdown;
			private RxScrollBarBase m_filterScrollBar;
			private RxTextLabel m_yourRankLabel;
			private RxTextLabel m_rankNumber;
			private RxTextLabel m_yourScoreLabel;
			private RxTextLabel m_rewardsLabel;
			private RxUI3DElement m_top100Container;
			private RxUI3DElement m_notTop100Container;
			private RxDataGrid m_top100Grid;
			private RxDataGrid m_top3Grid;
			private RxDataGrid m_yourGrid;
			private RxButton m_playButton;
			private RxTextLabel m_timeRemainingLabel;
			private RxScrollBarBase m_top100ScrollBar;
			private RxScrollBarBase m_scrollBar;
			private RxTextLabel m_nameHeaderLabel;
			private RxTextLabel m_rewardStatusLabel;
			/// <summary>
			/// Events with active leaderboards, refreshed by UpdateEventList. Dropdown indices, the
			/// bonus grid and the lookup helpers all index into this vector.
			/// </summary>
			private Vector<RxSpecialEvent_EventScheduleData> m_activeLeaderboardEvents;
			/// <summary>
			/// Event currently shown on the leaderboard tab. It is set by ViewLeaderboard, and it
			/// may be null if the event id was not found.
			/// </summary>
			private RxSpecialEvent_EventScheduleData m_currentLeaderboardEvent;
			/// <summary>
			/// Platform leaderboard id of the current event. It is passed to the data requests and
			/// to every player-list renderer the grids create.
			/// </summary>
			private string m_leaderboardId;
			private string m_rewardId;
			/// <summary>
			/// Last known rank of the player or guild on the current leaderboard; -1 means unknown.
			/// Resetting it to -1 makes RequestLeaderboardInfo treat the next positive rank as a
			/// change.
			/// </summary>
			private int m_currentLeaderboardRank = -1;
			/// <summary>
			/// Stays false until the children have been created, so tab changes made while the
			/// panel is being built send no telemetry.
			/// </summary>
			private bool m_sendTelemetryData;
			/// <summary>
			/// Dynamic member setters, created once on first use and shared by all instances.
			/// UpdateEventList uses them to write localeId and icon onto untyped dropdown entries.
			/// </summary>
			private static PSSetMember s_localeIdSetter;
			private static PSSetMember s_iconSetter;
			
			/// <summary>
			/// Centers the transform and turns animations off at creation, before any skin parts
			/// exist.
			/// </summary>
			public RxCombinedLeaderboardPanel() : base("combined_leaderboards", null, false, 0u)
			{
				this.transformCenter = "center";
				this.SetAnimationsEnabled(false);
			}
			
			/// <summary>
			/// Layer 1 gets a much larger text renderer than every other layer; the layer index
			/// alone picks the size.
			/// </summary>
			protected override int GetTextRendererSizeForLayer(int layerIndex)
			{
				if (layerIndex == 1)
				{
					return 1664;
				}
				return 128;
			}
			
			/// <summary>
			/// Each DefineSkinPart callback runs when its named skin element is created. The
			/// callback stores the element in a field and sets any static labels, tooltips and
			/// callbacks it needs.
			/// </summary>
			protected override void RegisterSkinParts()
			{
				this.DefineSkinPart("title", true, delegate (RxTextLabel element)
				{
					this.m_title = element;
				});
				this.DefineSkinPart("closeButton", true, delegate (RxButton element)
				{
					element.SetCallback(new Action(this.OnCloseButtonClicked), null);
				});
				// Selected-state buttons get only a tooltip and an icon and no click callback,
				// because clicking the tab that is already current has nothing to do.
				this.DefineSkinPart("homeTabSelectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					element.SetTooltip("label_home", "top", null, null, null, null, 11, 0, 0u);
					this.m_selectedTabs[0] = element;
					this.m_selectedTabs[0].SetFlagIconVisibility(true);
				});
				this.DefineSkinPart("leaderboardTabSelectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					element.SetTooltip("label_leaderboards", "top", null, null, null, null, 11, 0, 0u);
					this.m_selectedTabs[1] = element;
					this.m_selectedTabs[1].SetLeaderboardIconVisibility(true);
				});
				this.DefineSkinPart("rewardTabSelectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					this.m_selectedTabs[2] = element;
					this.m_selectedTabs[2].SetTooltip("label_rewards", "top", null, null, null, null, 11, 0, 0u);
					this.m_selectedTabs[2].SetRewardIconVisibility(true);
				});
				// A fifth tab slot in the skin that this panel never uses, so it is hidden as soon
				// as it is created.
				this.DefineSkinPart("unusedTabSelectedButton", false, delegate (RxLeaderboardTabButton element)
				{
					element.visible = false;
				});
				// Each unselected button passes its own tab index as the callback argument.
				// Clicking home therefore runs SelectTab(0), which also reloads the view.
				this.DefineSkinPart("homeTabUnselectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					this.m_unselectedTabs[0] = element;
					this.m_unselectedTabs[0].SetCallback(new Action<int, bool>(this.SelectTab), Array_fn.Array(0));
					this.m_unselectedTabs[0].SetTooltip("label_home", "top", null, null, null, null, 11, 0, 0u);
					this.m_unselectedTabs[0].SetFlagIconVisibility(true);
				});
				this.DefineSkinPart("leaderboardTabUnselectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					this.m_unselectedTabs[1] = element;
					this.m_unselectedTabs[1].SetCallback(new Action<int, bool>(this.SelectTab), Array_fn.Array(1));
					this.m_unselectedTabs[1].SetTooltip("label_leaderboards", "top", null, null, null, null, 11, 0, 0u);
					this.m_unselectedTabs[1].SetLeaderboardIconVisibility(true);
				});
				this.DefineSkinPart("rewardTabUnselectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					this.m_unselectedTabs[2] = element;
					this.m_unselectedTabs[2].SetCallback(new Action<int, bool>(this.SelectTab), Array_fn.Array(2));
					this.m_unselectedTabs[2].SetTooltip("label_rewards", "top", null, null, null, null, 11, 0, 0u);
					this.m_unselectedTabs[2].SetRewardIconVisibility(true);
				});
				this.DefineSkinPart("unusedTabUnselectedButton", true, delegate (RxLeaderboardTabButton element)
				{
					element.visible = false;
				});
				// All three view containers start hidden; SelectTab decides which one shows.
				this.DefineSkinPart("leaderboardBonusesContainer", true, delegate (RxUI3DElement element)
				{
					element.visible = false;
					this.m_views[0] = element;
				});
				this.DefineSkinPart("leaderboardContainer", true, delegate (RxUI3DElement element)
				{
					element.visible = false;
					this.m_views[1] = element;
				});
				this.DefineSkinPart("leaderboardRewardsContainer", true, delegate (RxUI3DElement element)
				{
					element.visible = false;
					this.m_views[2] = element;
				});
				this.DefineSkinPart("bonusGrid", true, delegate (RxDataGrid element)
				{
					this.m_bonusGrid = element;
				});
				this.DefineSkinPart("bonusScrollBar", true, delegate (RxScrollBarBase element)
				{
					this.m_bonusScrollBar = element;
				});
				this.DefineSkinPart("rewardGrid", true, delegate (RxDataGrid element)
				{
					this.m_rewardGrid = element;
				});
				this.DefineSkinPart("rewardScrollBar", true, delegate (RxScrollBarBase element)
				{
					this.m_rewardScrollBar = element;
				});
				// Changing the dropdown selection raises RxSelectionChanged, which runs
				// OnFilterSelected and reloads the leaderboard for the chosen event.
				this.DefineSkinPart("filterTypeDropdown", true, delegate (RxDropdownMenu element)
				{
					this.m_filterTypeDropdown = element;
					this.m_filterTypeDropdown.SetUpdateButtonOnSelection(true);
					this.m_filterTypeDropdown.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnFilterSelected), false, 0, true);
				});
				this.DefineSkinPart("filterScrollBar", true, delegate (RxScrollBarBase element)
				{
					this.m_filterScrollBar = element;
				});
				this.DefineSkinPart("yourRankLabel", true, delegate (RxTextLabel element)
				{
					this.m_yourRankLabel = element;
				});
				// The rank number stays hidden until RequestLeaderboardInfo receives a positive
				// rank.
				this.DefineSkinPart("rankNumber", true, delegate (RxTextLabel element)
				{
					this.m_rankNumber = element;
					this.m_rankNumber.visible = false;
				});
				this.DefineSkinPart("portrait", true, delegate (RxBitmap element)
				{
					element.SetUrlToFriendPortrait(RxSocial.instance.GetLocalFriend());
				});
				this.DefineSkinPart("yourNameLabel", true, delegate (RxTextLabel element)
				{
					element.SetLocaleId("arena_you_label", null, false);
				});
				this.DefineSkinPart("yourScoreLabel", true, delegate (RxTextLabel element)
				{
					this.m_yourScoreLabel = element;
					this.m_yourScoreLabel.text = "-";
				});
				this.DefineSkinPart("rankLabel", true, delegate (RxTextLabel element)
				{
					element.SetLocaleId("guild_label_rank", null, false);
				});
				this.DefineSkinPart("playerNameLabel", true, delegate (RxTextLabel element)
				{
					this.m_nameHeaderLabel = element;
				});
				this.DefineSkinPart("rewardsLabel", true, delegate (RxTextLabel element)
				{
					this.m_rewardsLabel = element;
					this.m_rewardsLabel.SetLocaleId("leaderboard_header_rewards", null, false);
					this.m_rewardsLabel.visible = false;
				});
				this.DefineSkinPart("scoreLabel", true, delegate (RxTextLabel element)
				{
					element.SetLocaleId("leaderboard_header_score", null, false);
				});
				// The top-list container and the container that shows the player's own page are
				// switched by RequestLeaderboardInfo according to which page the rank falls on.
				this.DefineSkinPart("top100", true, delegate (RxUI3DElement element)
				{
					this.m_top100Container = element;
				});
				this.DefineSkinPart("notTop100", true, delegate (RxUI3DElement element)
				{
					this.m_notTop100Container = element;
					this.m_notTop100Container.visible = false;
				});
				this.DefineSkinPart("gridTop100", true, delegate (RxDataGrid element)
				{
					this.m_top100Grid = element;
				});
				this.DefineSkinPart("gridTop3", true, delegate (RxDataGrid element)
				{
					this.m_top3Grid = element;
				});
				this.DefineSkinPart("gridYou", true, delegate (RxDataGrid element)
				{
					this.m_yourGrid = element;
					this.m_yourGrid.visible = false;
				});
				this.DefineSkinPart("playButton", true, delegate (RxButton element)
				{
					this.m_playButton = element;
					this.m_playButton.SetCallback(new Action<string>(this.OnPlayButtonClicked), null);
				});
				this.DefineSkinPart("faqButton", true, delegate (RxButton element)
				{
					element.SetCallback(new Action<string>(this.OnFAQButtonClicked), null);
				});
				this.DefineSkinPart("rewardsButton", true, delegate (RxButton element)
				{
					element.SetCallback(new Action(this.OnRewardsButtonClicked), null);
				});
				this.DefineSkinPart("timeRemainingLabel", true, delegate (RxTextLabel element)
				{
					this.m_timeRemainingLabel = element;
					this.m_timeRemainingLabel.visible = false;
				});
				// On mobile both list scroll bars are hidden and made fully transparent. Touch
				// scrolling is left to the grid.
				this.DefineSkinPart("top100ScrollBar", true, delegate (RxScrollBarBase element)
				{
					this.m_top100ScrollBar = element;
					if (RxTarget.IsMobile())
					{
						this.m_top100ScrollBar.visible = false;
						this.m_top100ScrollBar.alpha = 0;
					}
				});
				this.DefineSkinPart("scrollBar", true, delegate (RxScrollBarBase element)
				{
					this.m_scrollBar = element;
					if (RxTarget.IsMobile())
					{
						this.m_scrollBar.visible = false;
						this.m_scrollBar.alpha = 0;
					}
				});
				this.DefineSkinPart("rewardStatusLabel", true, delegate (RxTextLabel element)
				{
					this.m_rewardStatusLabel = element;
					this.m_rewardStatusLabel.SetLocaleId("leaderboard_no_rewards", null, false);
					this.m_rewardStatusLabel.visible = false;
				});
			}
			
			/// <summary>
			/// Runs once the skin parts exist. It connects each grid to its scroll bar and listens
			/// for newly created cells so they can be set up with the current leaderboard. The
			/// top-3 grid gets the listener but no scroll bar. Telemetry is enabled only after this
			/// point.
			/// </summary>
			protected override void OnChildrenCreated(bool success)
			{
				base.OnChildrenCreated(success);
				if (success)
				{
					if (this.m_yourGrid != null)
					{
						this.m_yourGrid.SetScrollBarComponent(this.m_scrollBar, false);
						this.m_yourGrid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnLeaderboardRendererAdded), false, 0, true);
					}
					if (this.m_top100Grid != null)
					{
						this.m_top100Grid.SetScrollBarComponent(this.m_top100ScrollBar, false);
						this.m_top100Grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnLeaderboardRendererAdded), false, 0, true);
					}
					if (this.m_bonusGrid != null)
					{
						this.m_bonusGrid.SetScrollBarComponent(this.m_bonusScrollBar, false);
						this.m_bonusGrid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnBonusRendererAdded), false, 0, true);
					}
					if (this.m_rewardGrid != null)
					{
						this.m_rewardGrid.SetScrollBarComponent(this.m_rewardScrollBar, false);
					}
					if (this.m_top3Grid != null)
					{
						this.m_top3Grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnLeaderboardRendererAdded), false, 0, true);
					}
					this.m_sendTelemetryData = true;
					// Builds the dropdown from the active events before the panel joins the update
					// queue, so later tab selections find a filled list.
					this.UpdateEventList();
					RxUI.AddElementToUpdateQueue(this);
				}
			}
			
			/// <summary>
			/// Reads the events with active leaderboards and makes one dropdown entry per event
			/// that has leaderboard data. Each entry's localeId and icon come from the
			/// leaderboard-types CSV, looked up by leaderboardType. The dropdown is then reset to
			/// index 0.
			/// </summary>
			private void UpdateEventList()
			{
				RxAssetCSV leaderboardTypesCSV = RxGlobalAssets.s_leaderboardTypesCSV;
				this.m_activeLeaderboardEvents = RxSpecialEventsManager.instance.GetEventsWithActiveLeaderboards();
				Vector<object> filterEntries = new Vector<object>(0u, false);
				foreach (RxSpecialEvent_EventScheduleData current in this.m_activeLeaderboardEvents)
				{
					RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(current.eventId);
					if (leaderboardData != null)
					{
						object filterEntry = Object_fn.Object();
						if (s_localeIdSetter == null)
						{
							s_localeIdSetter = new PSSetMember("localeId");
						}
						// The CSV maps a leaderboardType to its "titleId" and "icon" columns. The
						// entry object carries only these two dynamic members.
						s_localeIdSetter.SetMemberToString(filterEntry, leaderboardTypesCSV.GetMappedString("titleId", leaderboardData.leaderboardType));
						if (s_iconSetter == null)
						{
							s_iconSetter = new PSSetMember("icon");
						}
						s_iconSetter.SetMemberToString(filterEntry, leaderboardTypesCSV.GetMappedString("icon", leaderboardData.leaderboardType));
						filterEntries.push(filterEntry);
					}
				}
				if (this.m_filterTypeDropdown != null)
				{
					this.m_filterTypeDropdown.SetDataProvider(new RxArrayCollection(filterEntries));
					this.m_filterTypeDropdown.SetSelectedIndex(0, true);
					this.m_filterTypeDropdown.SetButtonAutoLayoutLabel(true, false);
				}
			}
			
			/// <summary>
			/// Called each frame from the UI update queue. It rewrites the time-remaining text from
			/// the current time and m_endDate, but only once a positive end date has been set.
			/// </summary>
			public override void Update(double deltaTime)
			{
				if (this.m_timeRemainingLabel != null && this.m_endDate > 0)
				{
					double now = RxDate.Now(true);
					this.m_timeRemainingLabel.text = RxLocalizationManager.GetStringByName("dialog_special_event_time_remaining", null) + " " + RxLocalizedDate.GetDateString(this.m_endDate, now, 105, false);
				}
			}
			
			/// <summary>
			/// Only stores the date. Update reads it on the next frame.
			/// </summary>
			public virtual void SetEndDate(double endDate)
			{
				this.m_endDate = endDate;
			}
			
			/// <summary>
			/// Stores the reward id that new renderers receive. The rewards header is shown only if
			/// the id maps to a row above 0 in the leaderboard-rewards CSV. Before the children
			/// exist, the call is queued and replayed after creation.
			/// </summary>
			private void SetLeaderboardRewardId(string rewardId)
			{
				this.m_rewardId = rewardId;
				if (this.m_childrenCreated)
				{
					if (this.m_rewardsLabel != null)
					{
						int rowNumberFromFirstColumnMapping = RxGlobalAssets.s_leaderboardRewardsCSV.GetRowNumberFromFirstColumnMapping(rewardId);
						if (rowNumberFromFirstColumnMapping > 0)
						{
							this.m_rewardsLabel.visible = true;
						}
						else
						{
							this.m_rewardsLabel.visible = false;
						}
					}
				}
				else
				{
					this.AddInternalInitCallback(new Action<string>(this.SetLeaderboardRewardId), Array_fn.Array(rewardId));
				}
			}
			
			/// <summary>
			/// Sets up each new player-list cell with the current leaderboard id, reward id and a
			/// guild flag. The flag is true only when the current event's leaderboard data has
			/// isGuildLeaderboard == 1. Without event or data, the cell is treated as a player
			/// leaderboard.
			/// </summary>
			private void OnLeaderboardRendererAdded(RxDataGridEvent @event)
			{
				RxPlayerListRenderer rxPlayerListRenderer = @event.child as RxPlayerListRenderer;
				if (rxPlayerListRenderer != null)
				{
					rxPlayerListRenderer.SetLeaderboardId(this.m_leaderboardId);
					rxPlayerListRenderer.SetLeaderboardRewardId(this.m_rewardId);
					if (this.m_currentLeaderboardEvent != null)
					{
						RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(this.m_currentLeaderboardEvent.eventId);
						if (leaderboardData != null)
						{
							rxPlayerListRenderer.SetIsGuild(leaderboardData.isGuildLeaderboard == 1u);
						}
						else
						{
							rxPlayerListRenderer.SetIsGuild(false);
						}
					}
					else
					{
						rxPlayerListRenderer.SetIsGuild(false);
					}
					// Sets the cell's existing data again so it renders with the settings just
					// applied.
					rxPlayerListRenderer.SetData(rxPlayerListRenderer.GetData());
				}
			}
			
			/// <summary>
			/// Sets up each bonus-list cell from its schedule data. Its play, leaderboard and FAQ
			/// buttons call back into this panel with that cell's event id, so one panel method
			/// serves every row.
			/// </summary>
			private void OnBonusRendererAdded(RxDataGridEvent @event)
			{
				RxLeaderboardEventBonus rxLeaderboardEventBonus = @event.child as RxLeaderboardEventBonus;
				if (rxLeaderboardEventBonus != null)
				{
					RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = rxLeaderboardEventBonus.GetData() as RxSpecialEvent_EventScheduleData;
					RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(rxSpecialEvent_EventScheduleData.eventId);
					if (rxSpecialEvent_EventScheduleData != null)
					{
						rxLeaderboardEventBonus.SetLeaderboardId(leaderboardData.platformLeaderboardId);
						rxLeaderboardEventBonus.SetRewardId(leaderboardData.eventId);
						rxLeaderboardEventBonus.SetPlayButtonCallback(new Action<string>(this.OnPlayButtonClicked), Array_fn.Array(rxSpecialEvent_EventScheduleData.eventId));
						rxLeaderboardEventBonus.SetLeaderboardButtonCallback(new Action<string>(this.ShowLeaderboard), Array_fn.Array(rxSpecialEvent_EventScheduleData.eventId));
						rxLeaderboardEventBonus.SetFAQButtonCallback(new Action<string>(this.OnFAQButtonClicked), Array_fn.Array(rxSpecialEvent_EventScheduleData.eventId));
					}
				}
			}
			
			/// <summary>
			/// Fills the top-3 grid while the player's-page container is visible; otherwise it
			/// returns at once. With more than 3 records only the first three are shown, for
			/// example records 0, 1 and 2 of 10. With 3 or fewer the whole vector is used.
			/// </summary>
			private void RefreshTop3Grid(Event @event = null)
			{
				if (!this.m_notTop100Container.visible)
				{
					return;
				}
				Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				if (leaderboard != null)
				{
					RxArrayCollection rxArrayCollection = new RxArrayCollection(null);
					rxArrayCollection.SetSource((leaderboard.length > 3u) ? (object)Array_fn.Array(leaderboard[0], leaderboard[1], leaderboard[2]) : leaderboard, true);
					this.m_top3Grid.SetDataProvider(rxArrayCollection, null, null);
					// Cells that are already visible were created before this data arrived, so
					// each gets the current reward id before RefreshCells(-1) redraws every cell.
					foreach (int current in this.m_top3Grid.GetVisibleRenderers())
					{
						RxPlayerListRenderer rxPlayerListRenderer = this.m_top3Grid.GetCellForIndex(current) as RxPlayerListRenderer;
						rxPlayerListRenderer.SetLeaderboardRewardId(this.m_rewardId);
					}
					this.m_top3Grid.RefreshCells(-1);
				}
			}
			
			/// <summary>
			/// Fills the grid around the player's own position while the player's-page container is
			/// visible. The grid shows only when a positive rank is known. Records come from
			/// GetLeaderboard with false, unlike the top lists, which pass true.
			/// </summary>
			private void RefreshYourGrid(Event @event = null)
			{
				if (!this.m_notTop100Container.visible)
				{
					return;
				}
				this.m_yourGrid.visible = (this.m_currentLeaderboardRank > 0);
				Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, false);
				if (leaderboard != null)
				{
					// The records are copied one by one into a plain array before being wrapped in
					// a collection.
					_root.Array rows = new _root.Array();
					int i = 0;
					for (i = 0; i < leaderboard.length; i++)
					{
						rows.push(leaderboard[i]);
					}
					RxArrayCollection rxArrayCollection = new RxArrayCollection(null);
					rxArrayCollection.SetSource(rows, true);
					this.m_yourGrid.SetDataProvider(rxArrayCollection, null, null);
					foreach (int current in this.m_yourGrid.GetVisibleRenderers())
					{
						RxPlayerListRenderer rxPlayerListRenderer = this.m_yourGrid.GetCellForIndex(current) as RxPlayerListRenderer;
						rxPlayerListRenderer.SetLeaderboardRewardId(this.m_rewardId);
					}
					this.m_yourGrid.RefreshCells(-1);
				}
			}
			
			/// <summary>
			/// Fills the top-list grid with every record from the leaderboard, but only while the
			/// top-list container is visible. It returns without change when no records exist yet.
			/// </summary>
			private void RefreshTop100Grid(Event @event = null)
			{
				if (!this.m_top100Container.visible)
				{
					return;
				}
				Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				if (leaderboard != null)
				{
					RxArrayCollection rxArrayCollection = new RxArrayCollection(null);
					rxArrayCollection.SetSource(leaderboard, true);
					this.m_top100Grid.SetDataProvider(rxArrayCollection, null, null);
					foreach (int current in this.m_top100Grid.GetVisibleRenderers())
					{
						RxPlayerListRenderer rxPlayerListRenderer = this.m_top100Grid.GetCellForIndex(current) as RxPlayerListRenderer;
						rxPlayerListRenderer.SetLeaderboardRewardId(this.m_rewardId);
					}
					this.m_top100Grid.RefreshCells(-1);
				}
			}
			
			/// <summary>
			/// Hides this panel and then returns to whichever panel the dialog manager recorded
			/// last.
			/// </summary>
			private void OnCloseButtonClicked()
			{
				this.Hide(true);
				Rx3DDialogManager.instance.GotoLastPanelSeen();
			}
			
			/// <summary>
			/// Records this panel as the last one seen so the FAQ dialog can return here. The event
			/// comes from the given id, or the current event when the id is null. A custom FAQ
			/// dialog opens when faqtitle is set, non-empty and not "no"; otherwise the generic
			/// leaderboard FAQ is toggled.
			/// </summary>
			private void OnFAQButtonClicked(string eventId = null)
			{
				Rx3DDialogManager.instance.SetLastPanelSeen("combinedLeaderboard", null);
				RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = (eventId != null) ? this.GetLeaderboardEvent(eventId) : this.m_currentLeaderboardEvent;
				if (rxSpecialEvent_EventScheduleData.faqtitle != null && rxSpecialEvent_EventScheduleData.faqtitle != string.Empty && rxSpecialEvent_EventScheduleData.faqtitle != "no")
				{
					Rx3DDialogManager.instance.ShowFAQDialog("solsticeEventFAQ", rxSpecialEvent_EventScheduleData.faqtitle, rxSpecialEvent_EventScheduleData.faqdescription);
				}
				else
				{
					Rx3DDialogManager.instance.ToggleLeaderboardFAQ();
				}
			}
			
			/// <summary>
			/// Opens the rewards dialog for the current reward id, which ViewLeaderboard sets to
			/// the current event's id.
			/// </summary>
			private void OnRewardsButtonClicked()
			{
				Rx3DDialogManager.instance.ShowLeaderboardRewardsDialog(this.m_rewardId);
			}
			
			/// <summary>
			/// Opens the panel for the event's targetAction, using the current event when no id is
			/// given. The last-panel record is cleared first, so closing the destination does not
			/// come back here.
			/// </summary>
			private void OnPlayButtonClicked(string eventId = null)
			{
				Rx3DDialogManager.instance.ClearLastPanelSeen();
				if (eventId == null)
				{
					eventId = this.m_currentLeaderboardEvent.eventId;
				}
				RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(eventId);
				string targetAction = leaderboardData.targetAction;
				bool isInHub = RxMaster.IsInHub();
				switch (targetAction)
				{
				case LEADERBOARD_ACTION_EVENT:
					Rx3DDialogManager.instance.ShowGamePanel("bounty", null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_ARENA:
					Rx3DDialogManager.instance.ShowGamePanel("arena", null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_TOURNAMENT:
					Rx3DDialogManager.instance.ShowGamePanel("champion_tournament", null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_ENCHANTING:
					Rx3DDialogManager.instance.ShowGamePanel("inventory", LEADERBOARD_ACTION_ENCHANTING, null, -1, true);
					break;
				case LEADERBOARD_ACTION_SHOP:
					Rx3DDialogManager.instance.ShowGamePanel(LEADERBOARD_ACTION_SHOP, null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_FORGE:
					Rx3DDialogManager.instance.ShowGamePanel("inventory", LEADERBOARD_ACTION_FORGE, null, -1, true);
					break;
				case LEADERBOARD_ACTION_APPRENTICE:
					Rx3DDialogManager.instance.ShowGamePanel("offline_progression", null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_GUILD:
					Rx3DDialogManager.instance.ShowGamePanel("guild", null, null, -1, true);
					break;
				case LEADERBOARD_ACTION_PET_HUB:
					RxMaster.EnterPetHub();
					break;
				case LEADERBOARD_ACTION_PVP_DEATHMATCH:
					Rx3DDialogManager.instance.ShowGamePanel("pvp_main", null, null, -1, true);
					break;
				// An unknown action shows the FAQ instead, and the early return keeps this panel
				// open. Every other case hides it.
				default:
					this.OnFAQButtonClicked(eventId);
					return;
				}
				this.Hide(true);
			}
			
			/// <summary>
			/// Selects the home tab now, or queues the same call until the children exist.
			/// </summary>
			public virtual void ShowHome()
			{
				if (this.m_childrenCreated)
				{
					this.SelectTab(0, true);
				}
				else
				{
					this.AddInternalInitCallback(new Action(this.ShowHome), null);
				}
			}
			
			/// <summary>
			/// Selects the rewards tab now, or queues the call until creation finishes. SelectTab
			/// still hides that tab's buttons when leaderboard rewards are turned off.
			/// </summary>
			public virtual void ShowRewards()
			{
				if (this.m_childrenCreated)
				{
					this.SelectTab(2, true);
				}
				else
				{
					this.AddInternalInitCallback(new Action(this.ShowRewards), null);
				}
			}
			
			/// <summary>
			/// Linear search by event id that returns null when nothing matches. Callers such as
			/// OnFAQButtonClicked read fields from the result directly.
			/// </summary>
			private RxSpecialEvent_EventScheduleData GetLeaderboardEvent(string eventId)
			{
				RxSpecialEvent_EventScheduleData result = null;
				for (int i = 0; i < this.m_activeLeaderboardEvents.length; i++)
				{
					RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = this.m_activeLeaderboardEvents[i];
					if (rxSpecialEvent_EventScheduleData.eventId == eventId)
					{
						result = rxSpecialEvent_EventScheduleData;
						break;
					}
				}
				return result;
			}
			
			/// <summary>
			/// Returns the index of the event in the active list, or 0 when the id is not found. A
			/// miss therefore looks the same as a match on the first event.
			/// </summary>
			private int GetLeaderboardEventIndex(string eventId)
			{
				int result = 0;
				for (int i = 0; i < this.m_activeLeaderboardEvents.length; i++)
				{
					RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = this.m_activeLeaderboardEvents[i];
					if (rxSpecialEvent_EventScheduleData.eventId == eventId)
					{
						result = i;
						break;
					}
				}
				return result;
			}
			
			/// <summary>
			/// Finds the first active event whose leaderboard type matches, or returns 0. Each
			/// entry is checked for an exact match and then for the PvP rule, in list order. With
			/// [pvp_rating, pvp_deathmatch] and a request for pvp_deathmatch, index 0 is returned,
			/// because pvp_rating already starts with "pvp".
			/// </summary>
			private int GetLeaderboardTypeIndex(string leaderboardType)
			{
				int result = 0;
				for (int i = 0; i < this.m_activeLeaderboardEvents.length; i++)
				{
					RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = this.m_activeLeaderboardEvents[i];
					RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(rxSpecialEvent_EventScheduleData.eventId);
					if (leaderboardData.leaderboardType == leaderboardType)
					{
						result = i;
						break;
					}
					if (leaderboardType != null && _root.String.indexOf(leaderboardType, "pvp_deathmatch", 0d) == 0 && _root.String.indexOf(leaderboardData.leaderboardType, "pvp", 0d) == 0)
					{
						result = i;
						break;
					}
				}
				return result;
			}
			
			/// <summary>
			/// Selects the event in the dropdown without its selection flag and then switches to
			/// the leaderboard tab. SelectTab with updateView true then loads the event at the
			/// dropdown's index.
			/// </summary>
			public virtual void ShowLeaderboard(string eventId)
			{
				if (this.m_childrenCreated)
				{
					int index = this.GetLeaderboardEventIndex(eventId);
					this.m_filterTypeDropdown.SetSelectedIndex(index, false);
					this.SelectTab(1, true);
				}
				else
				{
					this.AddInternalInitCallback(new Action<string>(this.ShowLeaderboard), Array_fn.Array(eventId));
				}
			}
			
			/// <summary>
			/// Same as ShowLeaderboard, but the event is chosen by leaderboard type through
			/// GetLeaderboardTypeIndex.
			/// </summary>
			public virtual void ShowLeaderboardForType(string leaderboardType)
			{
				if (this.m_childrenCreated)
				{
					int index = this.GetLeaderboardTypeIndex(leaderboardType);
					this.m_filterTypeDropdown.SetSelectedIndex(index, false);
					this.SelectTab(1, true);
				}
				else
				{
					this.AddInternalInitCallback(new Action<string>(this.ShowLeaderboardForType), Array_fn.Array(leaderboardType));
				}
			}
			
			/// <summary>
			/// Reads the rank from the arena manager and chooses which page of rankings to request.
			/// Labels update only when the rank is positive and differs from the stored one.
			/// </summary>
			protected virtual void RequestLeaderboardInfo()
			{
				if (this.m_rankNumber != null)
				{
					int leaderboardRank = RxArenaManager.instance.GetLeaderboardRank(this.m_leaderboardId);
					if (leaderboardRank > 0 && leaderboardRank != this.m_currentLeaderboardRank)
					{
						this.m_currentLeaderboardRank = leaderboardRank;
						this.m_rankNumber.text = RxLocalizationManager.FormatNumber(this.m_currentLeaderboardRank, 0, false);
						this.m_rankNumber.visible = true;
						int leaderboardScore = RxArenaManager.instance.GetLeaderboardScore(this.m_leaderboardId);
						this.m_yourScoreLabel.SetLocaleId("guild_label_score_value", Array_fn.Array(leaderboardScore), true);
					}
					if (this.m_currentLeaderboardRank > 0)
					{
						// The page is the rank divided by the server's page size. With a page size
						// of 100, rank 40 gives 0.4, which is page 0, and the top list shows. Rank
						// 100 gives 1.0, page 1, and the player's-page view shows.
						int guildsNumberToShowOnLeaderboard = RxServerVars.instance.GetServerVars().guildsNumberToShowOnLeaderboard;
						uint pageIndex = PSConverter.ToUInt((double)this.m_currentLeaderboardRank / (double)guildsNumberToShowOnLeaderboard);
						this.m_top100Container.visible = (pageIndex == 0u);
						if (this.m_top100ScrollBar != null)
						{
							this.m_top100ScrollBar.visible = (pageIndex == 0u);
						}
						this.m_notTop100Container.visible = (pageIndex != 0u);
						if (this.m_scrollBar != null)
						{
							this.m_scrollBar.visible = (pageIndex != 0u);
						}
						// The fakeLeaderboards launch flag forces a request for page 0. The
						// containers still keep the visibility set from the real page.
						if (RxLaunchParameters.GetBoolean("fakeLeaderboards"))
						{
							pageIndex = 0u;
						}
						RxGuildLeaderboardManager.instance.RequestTopPlayers(pageIndex, this.m_leaderboardId, false);
					}
					else if (this.m_rankNumber.visible)
					{
						this.m_currentLeaderboardRank = -1;
						this.m_top100Container.visible = true;
						if (this.m_top100ScrollBar != null)
						{
							this.m_top100ScrollBar.visible = true;
						}
						this.m_notTop100Container.visible = false;
						if (this.m_scrollBar != null)
						{
							this.m_scrollBar.visible = false;
						}
						this.m_rankNumber.visible = false;
						this.m_yourScoreLabel.text = "-";
						RxGuildLeaderboardManager.instance.RequestTopPlayers(0u, this.m_leaderboardId, false);
					}
				}
			}
			
			/// <summary>
			/// Loads one event's leaderboard. It sets the current event, leaderboard id, reward id,
			/// title and end date, subscribes the grids to the matching update event and requests
			/// data. It also sets the play button label and whether the button is enabled. The rank
			/// is reset first so RequestLeaderboardInfo treats the next rank as new.
			/// </summary>
			public virtual void ViewLeaderboard(string eventId)
			{
				if (!this.m_childrenCreated)
				{
					this.AddInternalInitCallback(new Action<string>(this.ViewLeaderboard), Array_fn.Array(eventId));
					return;
				}
				this.m_currentLeaderboardRank = -1;
				RxSpecialEvent_EventScheduleData eventData = RxSpecialEventsManager.instance.GetEventData(eventId);
				this.m_currentLeaderboardEvent = eventData;
				RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(eventId);
				if (eventData != null && leaderboardData != null)
				{
					this.m_leaderboardId = leaderboardData.platformLeaderboardId;
					this.SetLeaderboardRewardId(eventData.eventId);
					this.m_title.SetLocaleId(eventData.announceheader_id, null, false);
					this.SetEndDate(eventData.endDate);
					// Guild leaderboards refresh on "leaderboardUpdate" and player ones on
					// "playerLeaderboardUpdate". The other event's handlers are removed first so
					// that after a switch only the current kind updates the grids.
					if (leaderboardData.isGuildLeaderboard == 1u)
					{
						this.m_nameHeaderLabel.SetLocaleId("leaderboard_header_guildname", null, false);
						this.m_yourRankLabel.SetLocaleId("label_yourGuildRank", null, false);
						RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false);
						RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false);
						RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false);
						RxGuildManager.instance.addEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false, 0, false);
						RxGuildManager.instance.addEventListener("leaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false, 0, false);
						RxGuildManager.instance.addEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false, 0, false);
						RxGuildLeaderboardManager.instance.RequestTopGuilds(0u, this.m_leaderboardId, true);
						RxGuildLeaderboardManager.instance.RequestLeaderboardPosition(null, this.m_leaderboardId);
					}
					else
					{
						this.m_nameHeaderLabel.SetLocaleId("leaderboard_header_playername", null, false);
						this.m_yourRankLabel.SetLocaleId("label_arenaYourRank", null, false);
						RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false);
						RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false);
						RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false);
						RxGuildManager.instance.addEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false, 0, false);
						RxGuildManager.instance.addEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false, 0, false);
						RxGuildManager.instance.addEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false, 0, false);
						RxGuildLeaderboardManager.instance.RequestTopPlayers(0u, this.m_leaderboardId, false);
						// The player's own position is requested only when a local friend record
						// exists to supply its key.
						RxFriend localFriend = RxSocial.instance.GetLocalFriend();
						if (localFriend != null)
						{
							RxGuildLeaderboardManager.instance.RequestPlayerLeaderboardPosition(localFriend.GetRumKey(), this.m_leaderboardId);
						}
					}
					// Each action gets its own button label. Most actions can only be used from
					// the hub, and arena and tournament also need their mission to be active.
					// Shop, guild and any unknown action stay enabled everywhere.
					string targetAction = leaderboardData.targetAction;
					bool isInHub = RxMaster.IsInHub();
					switch (targetAction)
					{
					case LEADERBOARD_ACTION_EVENT:
						this.m_playButton.SetLocaleId("label_go_to_event", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					case LEADERBOARD_ACTION_ARENA:
						this.m_playButton.SetLocaleId("label_go_to_arena", null);
						this.m_playButton.SetEnabled(isInHub && RxMissionManager.instance.IsArenaMissionActive(), true);
						break;
					case LEADERBOARD_ACTION_TOURNAMENT:
						this.m_playButton.SetLocaleId("label_go_to_tournament", null);
						this.m_playButton.SetEnabled(isInHub && RxMissionManager.instance.IsTournamentMissionActive(), true);
						break;
					case LEADERBOARD_ACTION_ENCHANTING:
						this.m_playButton.SetLocaleId("label_go_to_enchanting", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					case LEADERBOARD_ACTION_SHOP:
						this.m_playButton.SetLocaleId("label_go_to_shop", null);
						this.m_playButton.SetEnabled(true, true);
						break;
					case LEADERBOARD_ACTION_FORGE:
						this.m_playButton.SetLocaleId("label_go_to_forge", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					case LEADERBOARD_ACTION_APPRENTICE:
						this.m_playButton.SetLocaleId("label_go_to_apprentice", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					case LEADERBOARD_ACTION_GUILD:
						this.m_playButton.SetLocaleId("label_go_to_guild", null);
						this.m_playButton.SetEnabled(true, true);
						break;
					case LEADERBOARD_ACTION_PET_HUB:
						this.m_playButton.SetLocaleId("label_go_to_pet_hub", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					case LEADERBOARD_ACTION_PVP_DEATHMATCH:
						this.m_playButton.SetLocaleId("label_go_to_coliseum", null);
						this.m_playButton.SetEnabled(isInHub, true);
						break;
					default:
						this.m_playButton.SetLocaleId("guild_inspect_tab_info", null);
						this.m_playButton.SetEnabled(true, true);
						break;
					}
				}
				// Runs even when the event or leaderboard data was not found, so rank state is
				// still refreshed for the current leaderboard id.
				this.RequestLeaderboardInfo();
				if (this.m_sendTelemetryData)
				{
					RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject2(this.GetTelemetryPanelId(), null, null, null), null);
				}
			}
			
			/// <summary>
			/// Out-of-range tabs are logged and replaced by 0. Before creation the call is queued.
			/// It then shows the matching selected and unselected buttons and view, and runs the
			/// setup for that view.
			/// </summary>
			private void SelectTab(int tab, bool updateView = true)
			{
				if (tab < 0 || tab >= 3)
				{
					RxLog.Error("bad tab selected - " + tab, null);
					tab = 0;
				}
				if (!this.m_childrenCreated)
				{
					this.AddInternalInitCallback(new Action<int, bool>(this.SelectTab), Array_fn.Array(tab));
					return;
				}
				for (int i = 0; i < 3; i++)
				{
					this.m_selectedTabs[i].visible = (i == tab);
					this.m_unselectedTabs[i].visible = (i != tab);
				}
				// The rewards tab buttons are hidden when server vars are missing or
				// enableLeaderboardRewards is 0. In that case GetSelectedTab returns -1 while the
				// rewards view is open.
				if (RxServerVars.instance.GetServerVars() == null || RxServerVars.instance.GetServerVars().enableLeaderboardRewards == 0u)
				{
					this.m_selectedTabs[2].visible = false;
					this.m_unselectedTabs[2].visible = false;
				}
				int viewBasedOnTab = this.GetViewBasedOnTab(tab);
				for (int i = 0; i < this.m_views.length; i++)
				{
					this.m_views[i].visible = (i == viewBasedOnTab);
				}
				switch (viewBasedOnTab)
				{
				// Home view: fills the bonus grid with every active event and requests the
				// player's or guild's position on each leaderboard. This lets the bonus rows show
				// standings.
				case 0:
				{
					if (this.m_sendTelemetryData)
					{
						RxTelemetry.SendUIShowOfferTelemetryEvent(RxUITelemetry.CreateUITelemetryDataObject2(this.GetTelemetryPanelId(), null, null, null), null);
					}
					this.m_timeRemainingLabel.visible = false;
					this.m_title.SetLocaleId("label_current_events", null, false);
					this.m_bonusGrid.SetDataProvider(new RxArrayCollection(this.m_activeLeaderboardEvents), null, null);
					for (int i = 0; i < this.m_activeLeaderboardEvents.length; i++)
					{
						RxSpecialEvent_EventScheduleData rxSpecialEvent_EventScheduleData = this.m_activeLeaderboardEvents[i];
						RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(rxSpecialEvent_EventScheduleData.eventId);
						string platformLeaderboardId = leaderboardData.platformLeaderboardId;
						if (leaderboardData.isGuildLeaderboard != 0u)
						{
							RxGuildLeaderboardManager.instance.RequestLeaderboardPosition(null, platformLeaderboardId);
						}
						else
						{
							RxGuildLeaderboardManager.instance.RequestPlayerLeaderboardPosition(RxUserCredentials.GetRumPlayerGukey(), platformLeaderboardId);
						}
					}
					break;
				}
				// Leaderboard view: with updateView false, the caller has already loaded an event.
				// Otherwise the event at the dropdown's current index is loaded.
				case 1:
					this.m_timeRemainingLabel.visible = true;
					if (updateView)
					{
						int selectedIndex = this.m_filterTypeDropdown.GetSelectedIndex();
						string eventId = this.m_activeLeaderboardEvents[selectedIndex].eventId;
						this.ViewLeaderboard(eventId);
					}
					break;
				case 2:
					this.m_timeRemainingLabel.visible = false;
					this.m_title.SetLocaleId("label_rewards", null, false);
					this.UpdateRewardGrid(null);
					break;
				}
			}
			
			/// <summary>
			/// Lists the leaderboards the player took part in. The "no rewards" label shows only
			/// when that list is empty. It also runs when the manager raises
			/// participatedLeaderboardsUpdate.
			/// </summary>
			private void UpdateRewardGrid(RxMissionEvent @event = null)
			{
				if (this.m_rewardGrid != null)
				{
					this.m_rewardGrid.SetDataProvider(new RxArrayCollection(RxSpecialEventsManager.instance.GetParticipatingLeaderboards()), null, null);
				}
				if (this.m_rewardStatusLabel != null)
				{
					this.m_rewardStatusLabel.visible = (this.m_rewardGrid.GetDataProvider().GetLength() == 0);
				}
			}
			
			/// <summary>
			/// On a schedule change, rebuilds the dropdown and selects the current tab again. If
			/// GetSelectedTab returns -1, SelectTab logs it and falls back to home.
			/// </summary>
			private void OnSpecialEventScheduleUpdate(RxMissionEvent @event = null)
			{
				this.UpdateEventList();
				this.SelectTab(this.GetSelectedTab(), true);
			}
			
			/// <summary>
			/// When the filter is already selected, it runs the selection handler directly so the
			/// leaderboard reloads. Otherwise it selects the item through the dropdown.
			/// </summary>
			private void SelectEventFilter(string filter)
			{
				string a = this.m_filterTypeDropdown.GetSelectedData() as string;
				if (filter == a)
				{
					this.OnFilterSelected(null);
				}
				else
				{
					this.m_filterTypeDropdown.SelectItem(filter, true);
				}
			}
			
			/// <summary>
			/// Clears the top-3 and your-position grids so rows from the previous leaderboard do
			/// not remain, and resets the rank. It then loads the event at the dropdown's index,
			/// using 0 when nothing is selected.
			/// </summary>
			private void OnFilterSelected(RxUISelectionEvent @event)
			{
				this.m_currentLeaderboardRank = -1;
				if (this.m_top3Grid != null)
				{
					this.m_top3Grid.SetDataProvider(null, null, null);
				}
				if (this.m_yourGrid != null)
				{
					this.m_yourGrid.SetDataProvider(null, null, null);
				}
				if (this.m_filterTypeDropdown == null)
				{
					return;
				}
				int selectedIndex = this.m_filterTypeDropdown.GetSelectedIndex();
				if (selectedIndex < 0)
				{
					selectedIndex = 0;
				}
				string eventId = this.m_activeLeaderboardEvents[selectedIndex].eventId;
				this.ViewLeaderboard(eventId);
			}
			
			/// <summary>
			/// Manager listeners exist only while the panel is on stage. OnRemovedFromStage removes
			/// each one added here.
			/// </summary>
			protected override void OnAddedToStage()
			{
				base.OnAddedToStage();
				RxSpecialEventsManager.instance.addEventListener("participatedLeaderboardsUpdate", new Action<RxMissionEvent>(this.UpdateRewardGrid), false, 0, false);
				RxSpecialEventsManager.instance.addEventListener("scheduleUpdate", new Action<RxMissionEvent>(this.OnSpecialEventScheduleUpdate), false, 0, false);
			}
			
			/// <summary>
			/// Removes the stage listeners and both sets of grid-refresh listeners. Removing both
			/// sets covers whichever kind ViewLeaderboard subscribed last.
			/// </summary>
			protected override void OnRemovedFromStage()
			{
				base.OnRemovedFromStage();
				RxBitmap.ClearTemporaryAssetReferences();
				RxSpecialEventsManager.instance.removeEventListener("participatedLeaderboardsUpdate", new Action<RxMissionEvent>(this.UpdateRewardGrid), false);
				RxSpecialEventsManager.instance.removeEventListener("scheduleUpdate", new Action<RxMissionEvent>(this.OnSpecialEventScheduleUpdate), false);
				RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false);
				RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false);
				RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false);
				RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop3Grid), false);
				RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshYourGrid), false);
				RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Action<Event>(this.RefreshTop100Grid), false);
			}
			
			/// <summary>
			/// Tabs map one-to-one onto views. Any other value is logged and mapped to the home
			/// view.
			/// </summary>
			private int GetViewBasedOnTab(int tab)
			{
				switch (tab)
				{
				case 0:
					return 0;
				case 1:
					return 1;
				case 2:
					return 2;
				default:
					RxLog.Error("Bad tab selected - " + tab, null);
					return 0;
				}
			}
			
			/// <summary>
			/// Returns the index of the first visible selected-tab button, or -1 when none is
			/// visible.
			/// </summary>
			private int GetSelectedTab()
			{
				for (int i = 0; i < this.m_selectedTabs.length; i++)
				{
					if (this.m_selectedTabs[i].visible)
					{
						return i;
					}
				}
				return -1;
			}
			
			/// <summary>
			/// Builds ids such as "combinedLeaderboard_home" or
			/// "combinedLeaderboard_leaderboard.arena". The leaderboard type is added only when a
			/// current event exists; "unknown" is used when it has no leaderboard data.
			/// </summary>
			private string GetTelemetryPanelId()
			{
				string panelId = "combinedLeaderboard_";
				if (this.GetSelectedTab() == 0)
				{
					panelId += "home";
				}
				else if (this.GetSelectedTab() == 2)
				{
					panelId += "rewards";
				}
				else if (this.m_currentLeaderboardEvent != null)
				{
					RxSpecialEvent_LeaderboardData leaderboardData = RxSpecialEventsManager.instance.GetLeaderboardData(this.m_currentLeaderboardEvent.eventId);
					panelId = panelId + "leaderboard." + ((leaderboardData == null) ? "unknown" : leaderboardData.leaderboardType);
				}
				else
				{
					panelId += "leaderboard";
				}
				return panelId;
			}
			
			public static string GetLeaderboardTypeIconUrl(string leaderboardType)
			{
				return null;
			}
		}
	}
