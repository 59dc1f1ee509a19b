/*
 * Shows one guild in a panel: its name, emblem, level, member count, motto and leaderboard rank on
 * an info tab, a sortable member grid on a second tab, and a join button. Skin parts loaded from
 * the XFL are matched by name against a static table of setters that fill the fields. Once
 * children are created, the base, info and member sections are initialized and the pending guild
 * is applied. SetGuild moves the "guild_update" listener to the new guild and, for a new guild,
 * requests rank and member data. Each update event refreshes the labels and the member list
 * through UpdateGuild.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using engine.social;
using game.localization;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;

namespace game.ui3d.guilds{	public class RxGuildInspectPanel : RxPanel
	{

		/// <summary>
		/// Maps a skin part name to a setter that stores the part in this panel's fields. It is
		/// built once in the static constructor and read by OnSkinPartAdded. Parts whose names are
		/// not in it are ignored here.
		/// </summary>
		private static readonly dynamic s_elements;

		/// <summary>
		/// Created from m_membersList in InitializeMembersPanel. It is handed to the grid again
		/// after each refill or re-sort of that list.
		/// </summary>
		protected RxArrayCollection m_content;

		private RxGuildData m_guild = null;
		private RxTextLabel m_guildName;
		private RxButton m_joinButton;
		private RxBitmap m_emblem;
		private RxUI3DElement m_woodInset;
		private string m_leaderboardId;
		private RxDataGrid m_tabs;
		private RxUI3DElement m_info;
		private RxTextLabel m_guildLevelLabel;
		private RxTextLabel m_nMembersLabel;
		private RxTextLabel m_mottoLabel;
		private RxTextLabel m_mottoInput;
		private RxTextLabel m_guildRankLabel;
		private RxUI3DElement m_leaderboardRankBox;
		private RxUI3DElement m_guildRankPlacer;
		private guilds.controls.RxGuildRank m_rank;
		/// <summary>
		/// The comparison used to order m_membersList. It is null until InitializeMembersPanel
		/// calls SetSort with SortPlace.
		/// </summary>
		private Delegate m_sort = null;
		/// <summary>
		/// When false, comparisons are used as written. When true, TranslateDescending negates
		/// them.
		/// </summary>
		private bool m_sortAscending = false;
		private RxGridHeaderButton m_selectedHeader = null;
		private Vector<messages.guild.RxGuild_Member> m_membersList;
		private RxUI3DElement m_members;
		private RxDataGrid m_grid;
		private RxGridHeaderButton m_placeColumn;
		private RxGridHeaderButton m_nameColumn;
		private RxGridHeaderButton m_levelColumn;
		private RxGridHeaderButton m_rankColumn;
		private RxGridHeaderButton m_idleColumn;
		private RxGridHeaderButton m_scoreColumn;

		/// <summary>
		/// Each setter uses "as", so a part of the wrong type leaves its field null. The guildLevel
		/// and numMembers parts are hidden instead of stored.
		/// </summary>
		static RxGuildInspectPanel()
		{
			s_elements = Object_fn.Object();
			s_elements["guildNameInspect"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_guildName = elem as RxTextLabel; });
			s_elements["joinGuildButton"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_joinButton = elem as RxButton; });
			s_elements["closeButton"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_closeButton = elem as RxButton; });
			s_elements["tabs"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_tabs = elem as RxDataGrid; });
			s_elements["guildEmblem"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_emblem = elem as RxBitmap; });
			s_elements["woodInset"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_woodInset = elem; });
			s_elements["info"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_info = elem; });
			s_elements["guildLevelLabel"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_guildLevelLabel = elem as RxTextLabel; });
			s_elements["guildLevel"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { elem.visible = false; });
			s_elements["membersLabel"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_nMembersLabel = elem as RxTextLabel; });
			s_elements["numMembers"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { elem.visible = false; });
			s_elements["mottoLabel"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_mottoLabel = elem as RxTextLabel; });
			s_elements["mottoInput"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_mottoInput = elem as RxTextLabel; });
			s_elements["leaderboardRankLabel"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_guildRankLabel = elem as RxTextLabel; });
			s_elements["leaderboardRankBox"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_leaderboardRankBox = elem; });
			s_elements["guildRankPlacer"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_guildRankPlacer = elem; });
			s_elements["members"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_members = elem; });
			s_elements["grid"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_grid = elem as RxDataGrid; });
			s_elements["columnBg1"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_placeColumn = elem as RxGridHeaderButton; });
			s_elements["columnBg2"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_nameColumn = elem as RxGridHeaderButton; });
			s_elements["columnBg3"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_levelColumn = elem as RxGridHeaderButton; });
			s_elements["columnBg4"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_rankColumn = elem as RxGridHeaderButton; });
			s_elements["columnBg5"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_idleColumn = elem as RxGridHeaderButton; });
			s_elements["columnBg6"] = new Action<RxGuildInspectPanel, RxUI3DElement>((panel, elem) => { panel.m_scoreColumn = elem as RxGridHeaderButton; });
		}

		/// <summary>
		/// The loaded parts reach the fields through OnSkinPartAdded, and OnChildrenCreated then
		/// initializes them.
		/// </summary>
		public RxGuildInspectPanel() : base()
		{

			CreateFromXFL("guildpanel", "panels/InspectGuildPanel");
		}
		
		/// <summary>
		/// The button and its wood inset are toggled together. The value is not stored, so a call
		/// made before these parts exist has no effect.
		/// </summary>
		public virtual void SetShowJoinButton(bool isShowJoin)
		{
			if (m_joinButton != null)
			{;
				m_joinButton.visible = isShowJoin;
			}
			if (m_woodInset != null)
			{;
				m_woodInset.visible = isShowJoin;
			}
		}
		
		/// <summary>
		/// Initialization runs only on success. SetGuild(m_guild) applies a guild that was set
		/// before the parts existed, because UI updates are skipped while m_guildName is null. The
		/// guild is unchanged at that point, so no new requests are made.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{

			base.OnChildrenCreated(success);
			
			if (success)
			{
				InitializeBasePanel();
				InitializeInfoPanel();
				InitializeMembersPanel();
				SetGuild(m_guild);
			}
		}
		
		protected override void OnRemovedFromStage()
		{

			if (m_tabs != null)
			{;
				m_tabs.removeEventListener("RxSelectionChanged", new Action<game.ui.events.RxUISelectionEvent>(this.OnTabChanged), false);
				m_tabs.removeEventListener("childAdded", new Action<RxDataGridEvent>(this.OnTabAdded), false);
			}
			
			if (m_grid != null)
			{;
				m_grid.removeEventListener("childAdded", new Action<RxDataGridEvent>(this.OnMemberAdded), false);
			}
			
			base.OnRemovedFromStage();
		}
		
		/// <summary>
		/// Uses the join, tabs and close parts without null checks. Tab index 0 is the info tab and
		/// index 1 is the members tab, which matches OnTabChanged.
		/// </summary>
		private void InitializeBasePanel()
		{

			m_joinButton.SetLocaleId("guild_label_join_button", null);
			m_joinButton.SetCallback(new Action(RequestInvite), null);
			
			m_tabs.addEventListener("RxSelectionChanged", new Action<game.ui.events.RxUISelectionEvent>(this.OnTabChanged), false, 0, true);
			m_tabs.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnTabAdded), false, 0, true);
			m_tabs.SetDataProvider(new RxArrayCollection(Array_fn.Array(new string[] { "guild_inspect_tab_info", "guild_tab_members" })), null);
			
			m_closeButton.SetCallback(new Action(() => {
				Hide(false);
			}), null);
		}
		
		/// <summary>
		/// An index of -1, or any index past 1, leaves the visibility as it is. Any selected member
		/// row is cleared in every case.
		/// </summary>
		private void OnTabChanged(game.ui.events.RxUISelectionEvent @event)
		{

			if (@event.newIndex != -1)
			{
				if (@event.newIndex == 0)
				{
					m_info.visible = true;
					m_members.visible = false;
				}
				else if (@event.newIndex == 1)
				{
					m_info.visible = false;
					m_members.visible = true;
				}
			}
			
			HideSelected();
		}
		
		/// <summary>
		/// Acts only when the id changes. A null id is stored but sends no rank request.
		/// </summary>
		public virtual void SetLeaderboardId(string leaderboardId)
		{

			if (leaderboardId != m_leaderboardId)
			{
				
				m_leaderboardId = leaderboardId;
				if ((m_guild != null) && (m_leaderboardId != null))
				{;
					m_guild.RequestRankUpdate(m_leaderboardId);
				}
			}
		}
		
		/// <summary>
		/// The labels get no arguments yet. SetInfoPanelData sets them again with guild values, and
		/// the rank control starts at 0.
		/// </summary>
		private void InitializeInfoPanel()
		{

			m_guildLevelLabel.SetLocaleId("guild_label_guild_level", null, false);
			m_nMembersLabel.SetLocaleId("guild_inspect_tab_members", null, false);
			m_mottoLabel.SetLocaleId("guild_label_motto", null, false);
			m_guildRankLabel.SetLocaleId("guild_label_guild_rank", null, false);
			
			m_rank = new guilds.controls.RxGuildRank(0);
			m_guildRankPlacer.addChild(m_rank);
		}
		
		private void SetInfoPanelData(RxGuildData guild)
		{

			if (guild != null)
			{
				// The shown level is capped at the manager's maximum, so a skill level of 12 with
				// a maximum of 10 shows 10.
				m_guildLevelLabel.SetLocaleId("guild_label_guild_level", Array_fn.Array(new double[] { _root.Math.min((double)RxGuildManager.instance.GetMaxSkillLevel(), (double)guild.GetSkillLevel()) }), false);
				// A count of zero is treated as not loaded yet, so the loading text is shown
				// instead of a count.
				if (guild.GetCurPlayers() == 0)
				{
					m_nMembersLabel.SetLocaleId("LABEL_LOADING", null, false);
				}
				else
				{
					m_nMembersLabel.SetLocaleId("guild_inspect_tab_members", Array_fn.Array(new uint[] { guild.GetCurPlayers() }), false);
				}
				m_mottoInput.text = guild.GetMotto();
				m_emblem.SetUrl(RxGuildManager.instance.BuildGuildIconUrl(guild.GetIcon(), "jxr"), false);
				
				m_rank.visible = true;
				// A negative rank means the guild has no rank, and the rank control is hidden.
				if (guild.GetRank() >= 0)
				{
					m_rank.SetRank(guild.GetRank(), (uint)guild.GetScore());
				}
				else
				{
					m_rank.visible = false;
				}
			}
			else
			{
				// A null guild clears the motto and hides the rank. The other labels keep their
				// last text.
				m_mottoInput.text = string.Empty;
				if (m_rank != null)
				{
					m_rank.visible = false;
				}
			}
		}
		
		/// <summary>
		/// Empties the list in place, copies the new members into it and sorts them with the
		/// current comparison and direction. The grid is then rebound. A null or empty input leaves
		/// the grid empty.
		/// </summary>
		private void SetMemberPanelData(Vector<messages.guild.RxGuild_Member> members)
		{

			// m_membersList exists only after InitializeMembersPanel, which OnChildrenCreated runs
			// before SetGuild.
			m_membersList.length = 0;
			
			if (members != null)
			{
				if (members.length > 0)
				{
					foreach (var member in members)
					{
						m_membersList.push(member);
					}
					
					m_membersList.sort(m_sort);
				}
			}
			
			UpdateMembersPanel();
		}
		
		/// <summary>
		/// A null header is skipped entirely. On a click the header is marked selected first, and
		/// then the callback runs through DynamicInvoke.
		/// </summary>
		private void SetupHeader(RxGridHeaderButton header, string labelId, string tooltipId, Delegate callback)
		{

			if (header != null)
			{
				var tooltip = Object_fn.Object(
					new string[] { "useHtmlText", "localeId", "width", "multiline" },
					new object[] { true, tooltipId, 250, true });
				
				header.SetLocaleId(labelId, null);
				header.SetTooltip(tooltip, "top", null, null, null, null, 11, 0d, 0u);
				
				header.SetCallback(new Action(() => {
						SelectHeader(header);
						
						if (callback != null)
						{;
							callback.DynamicInvoke();
						}
					}), null);
			}
		}
		
		/// <summary>
		/// The previous header is unmarked only when it differs from the new one. The new header is
		/// marked even when it is clicked again.
		/// </summary>
		private void SelectHeader(RxGridHeaderButton header)
		{

			if ((header != m_selectedHeader) && (m_selectedHeader != null))
			{;
				m_selectedHeader.OnHeaderSelected(false);
			}
			
			m_selectedHeader = header;
			
			if (m_selectedHeader != null)
			{;
				m_selectedHeader.OnHeaderSelected(true);
			}
		}
		
		private void UpdateMembersPanel()
		{

			if (m_grid != null)
			{;
				m_grid.SetDataProvider(m_content, null);
			}
		}
		
		/// <summary>
		/// The selected row's renderer is told to hide before the selection is cleared.
		/// </summary>
		private void HideSelected()
		{

			if (m_grid != null)
			{
				var memberListRenderer = m_grid.GetSelectedElement() as guilds.controls.RxGuildInspectMemberListRenderer;
				
				if (memberListRenderer != null)
				{;
					memberListRenderer.OnHide();
				}
				
				m_grid.SelectItem(null, true);
			}
		}
		
		/// <summary>
		/// Must run before any member data arrives, because it creates m_membersList and m_content.
		/// </summary>
		private void InitializeMembersPanel()
		{

			m_membersList = new Vector<messages.guild.RxGuild_Member>(0);
			m_content = new RxArrayCollection(m_membersList);
			
			if (m_grid != null)
			{
				m_grid.SetDataProvider(m_content, null);
				m_grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnMemberAdded), false, 0, true);
				CreateScrollBar(m_grid, m_members);
			}
			
			// Each click builds a new delegate. Delegates over the same method and target compare
			// equal, so clicking the same header again counts as the same sort in SetSort and
			// reverses the direction.
			SetupHeader(m_placeColumn, "guild_label_place", "guild_members_header_tooltip_place", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortPlace));
					}));
			SetupHeader(m_nameColumn, "guild_label_name", "guild_members_header_tooltip_name", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortName));
					}));
			SetupHeader(m_levelColumn, "guild_label_level", "guild_members_header_tooltip_level", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortLevel));
					}));
			SetupHeader(m_rankColumn, "guild_label_rank", "guild_members_header_tooltip_rank", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortRank));
					}));
			SetupHeader(m_idleColumn, "guild_label_idle", "guild_members_header_tooltip_idle", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortIdle));
					}));
			SetupHeader(m_scoreColumn, "guild_label_total_score", "guild_members_header_tooltip_score", new Action(() => {
						SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortScore));
					}));
			
			// The starting order is by place, with the direction flag false.
			SelectHeader(m_placeColumn);
			SetSort(new Func<messages.guild.RxGuild_Member, messages.guild.RxGuild_Member, int>(SortPlace));
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{

			base.OnSkinPartAdded(name, element);
			
			if (PlayScript.Dynamic.hasOwnProperty(s_elements, name))
			{;
				((Action<RxGuildInspectPanel, RxUI3DElement>)s_elements[name])(this, element);
			}
		}
		
		/// <summary>
		/// The invite is requested before Hide, because Hide calls SetGuild(null), which clears
		/// m_guild.
		/// </summary>
		private void RequestInvite()
		{

			if (m_guild != null)
			{;
				m_guild.RequestInvite(3);
			}
			Hide(true);
		}
		
		/// <summary>
		/// Does nothing before the children exist or while the guild manager is absent. A null
		/// guild shows the loading text as the name.
		/// </summary>
		private void UpdateGuild(RxGuildData guild)
		{

			if (!m_childrenCreated)
			{
				return;
			}
			
			if (RxGuildManager.instance == null)
			{
				return;
			}
			
			m_guildName.text = guild == null ? RxLocalizationManager.GetStringByName("LABEL_LOADING", null) : guild.GetName();
			var errId = RxGuildManager.instance.GetGuildInviteRequestFailId(guild);
			
			if (guild != null)
			{;
				// Nonzero invite permissions use the plain join label. Zero uses the auto-join
				// label.
				m_joinButton.SetLocaleId(guild.GetInvitePermissions() != 0 ? "guild_label_join_button" : "guild_label_auto_join_button", null);
			}
			
			// A truthy fail id disables the button and shows that id as its tooltip. Otherwise the
			// tooltip is cleared and the button is enabled.
			if (PSConverter.ToBoolean(errId))
			{;
				m_joinButton.SetTooltip(errId, "top", null, null, null, null, -1, 0d, 0u);
				m_joinButton.SetEnabled(false, false);
			}
			else
			{
				m_joinButton.SetTooltip(null, "top", null, null, null, null, -1, 0d, 0u);
				m_joinButton.SetEnabled(true, true);
			}
			
			SetInfoPanelData(guild);
			SetMemberPanelData(guild == null ? null : guild.GetMembers());
		}
		
		private void OnGuildChange(flash.events.Event e)
		{

			UpdateGuild(m_guild);
		}
		
		/// <summary>
		/// doReload is computed before m_guild is overwritten. The listener is removed from the old
		/// guild before the switch. When the parts exist, the display is reset to the info tab.
		/// Rank and member requests go out only for a new, non-null guild, so passing the same
		/// guild again only refreshes the display.
		/// </summary>
		public virtual void SetGuild(RxGuildData guild)
		{

			var doReload = guild != m_guild;
			
			if (m_guild != null)
			{;
				m_guild.removeEventListener("guild_update", new Action<flash.events.Event>(this.OnGuildChange), false);
			}
			
			m_guild = guild;
			
			if (m_guild != null)
			{;
				m_guild.addEventListener("guild_update", new Action<flash.events.Event>(this.OnGuildChange), false, 0, false);
			}
			
			if (m_guildName != null)
			{;
				UpdateGuild(guild);
				m_info.visible = true;
				m_members.visible = false;
				m_tabs.SetSelectedIndex(0, true);
			}
			
			if (doReload && guild != null)
			{
				if (m_leaderboardId != null)
				{;
					guild.RequestRankUpdate(m_leaderboardId);
				}
				
				guild.RequestMembers();
			}
		}
		
		/// <summary>
		/// Each row renderer the grid adds is given the guild that is current at that moment.
		/// </summary>
		private void OnMemberAdded(game.ui3d.events.RxDataGridEvent @event)
		{

			var memberListRenderer = @event.child as guilds.controls.RxGuildInspectMemberListRenderer;
			
			if (memberListRenderer != null)
			{;
				memberListRenderer.SetGuild(m_guild);
			}
		}
		
		/// <summary>
		/// Clearing the guild detaches the update listener and resets the display.
		/// </summary>
		public override void Hide(bool animate = true)
		{

			base.Hide(animate);
			SetGuild(null);
		}
		
		/// <summary>
		/// Places the panel's origin at the center of the stage. For example, a 1280x720 stage
		/// gives x 640 and y 360.
		/// </summary>
		override protected void PositionDialog()
		{

			var stage = engine.core.RxStage.stage;
			x = PSConverter.ToInt(RxUI.stageWidth * 0.5);
			y = PSConverter.ToInt(RxUI.stageHeight * 0.5);
		}
		
		/// <summary>
		/// Tab buttons size to their text with padding values 10, 10, 0, 0, and their font is not
		/// shrunk to fit.
		/// </summary>
		private void OnTabAdded(RxDataGridEvent @event)
		{

			var button = @event.child as RxButton;
			
			if (button != null)
			{;
				button.SetAutoSizeEnabled(true, false, true);
				button.SetPadding(10, 10, 0, 0);
				button.GetTextLabel().SetSizeFontToFit(false);
			}
		}
		
		/// <summary>
		/// Multiplies by 1 while m_sortAscending is false and by -1 while it is true. For example,
		/// 3 becomes -3 once the flag is true.
		/// </summary>
		private int TranslateDescending(int input)
		{

			return input * (!m_sortAscending ? 1 : -1);
		}
		
		/// <summary>
		/// A new comparison resets the flag to false. The same comparison flips the flag instead.
		/// In both cases the list is then re-sorted and rebound.
		/// </summary>
		private void SetSort(Delegate sort)
		{

			if (m_sort != sort)
			{
				m_sortAscending = false;
				m_sort = sort;
			}
			else
			{
				m_sortAscending = !m_sortAscending;
			}
			
			m_membersList.sort(m_sort);
			UpdateMembersPanel();
		}
		
		/// <summary>
		/// Negates SortScore, including the direction already applied inside it, so place order is
		/// the reverse of score order.
		/// </summary>
		private int SortPlace(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			return -1 * (SortScore(left, right));
		}
		
		/// <summary>
		/// Display names come from the social friend lookup. A missing friend or a null label
		/// counts as an empty string. Names are lowercased and compared ordinally, and equal names
		/// return 0 whatever the direction.
		/// </summary>
		private int SortName(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			var leftFriend = RxSocial.instance.GetFriendWithRumKey(left.player, false, null, null, null);
			var rightFriend = RxSocial.instance.GetFriendWithRumKey(right.player, false, null, null, null);
			
			var leftString = leftFriend == null ? string.Empty : leftFriend.GetUILabel(true);
			var rightString = rightFriend == null ? string.Empty : rightFriend.GetUILabel(true);
			
			leftString = leftString == null ? string.Empty : leftString.ToLower();
			rightString = rightString == null ? string.Empty : rightString.ToLower();
			
			if (string.CompareOrdinal(leftString, rightString) < 0)
			{;
				return TranslateDescending(-1);
			}
			
			if (leftString == rightString)
			{
				return 0;
			}
			
			return TranslateDescending(1);
		}
		
		/// <summary>
		/// Players with no stats count as level 0. For example, levels 5 and 8 give -3, so the left
		/// member comes first while the flag is false.
		/// </summary>
		private int SortLevel(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			var leftData = game.core.RxPlayerStatsManager.instance.Get(left.player);
			var rightData = game.core.RxPlayerStatsManager.instance.Get(right.player);
			
			int leftLevel = leftData == null ? 0 : PSConverter.ToInt(leftData.playerLevel);
			int rightLevel = rightData == null ? 0 : PSConverter.ToInt(rightData.playerLevel);
			
			return TranslateDescending(leftLevel - rightLevel);
		}
		
		/// <summary>
		/// Computes right minus left, so a higher grade comes first while the flag is false. For
		/// example, grades 2 and 5 give 3, which places the left member after the right one.
		/// </summary>
		private int SortRank(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			return TranslateDescending(PSConverter.ToInt((double)right.grade - (double)left.grade));
		}
		
		/// <summary>
		/// Either friend may be null when the player is not found. That case is passed on to
		/// sortOnOnlineStatus as it is.
		/// </summary>
		private int SortIdle(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			var leftFriend = RxSocial.instance.GetFriendWithRumKey(left.player, false, null, null, null);
			var rightFriend = RxSocial.instance.GetFriendWithRumKey(right.player, false, null, null, null);
			
			return TranslateDescending(RxFriend.sortOnOnlineStatus(leftFriend, rightFriend));
		}
		
		/// <summary>
		/// Orders members by their position in the guild's member list and needs m_guild to be set.
		/// For example, indexes 1 and 4 give 3, which places the left member after the right one
		/// while the flag is false. Equal indexes, such as two members missing from the list (both
		/// -1), fall back to SortRank.
		/// </summary>
		private int SortScore(messages.guild.RxGuild_Member left, messages.guild.RxGuild_Member right)
		{

			var leftIndex = m_guild.GetMembers().indexOf(left);
			var rightIndex = m_guild.GetMembers().indexOf(right);
			
			var score = TranslateDescending(rightIndex - leftIndex);
			
			if (score == 0)
			{
				return SortRank(left, right);
			}
			
			return score;
		}
		
		/// <summary>
		/// Assumes the grid uses a vertical grid layout. On phones no scroll bar is created, and
		/// null is passed to the grid. Elsewhere the bar sits just right of the visible area,
		/// starts at the grid's top and matches the visible height.
		/// </summary>
		private void CreateScrollBar(RxDataGrid dataGrid, RxUI3DElement parent)
		{

			var layout = dataGrid.GetLayout() as layouts.RxVerticalGridLayout;
			var rowHeight = layout.GetRowHeight();
			
			RxScrollBarBase scrollBar = null;
			
			if (!engine.core.RxTarget.IsPhone())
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
