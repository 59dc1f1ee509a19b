/*
 * A guild panel tab that lists the player's friends who belong to a guild, sorted so guilds
 * holding more of those friends come first, and lets the player join, ask an invite to or inspect
 * a friend's guild. An incremental friend search supplies the results. Refresh turns them into
 * grid rows and counts friends per guild in m_buckets, which Sort then reads. Typing in the search
 * field reruns the search, and Update polls for friend-list changes. Grid selection opens a row
 * menu, which is kept open across one Update by the m_showTooltip flag.
 */
namespace game.ui3d.guilds
{
	using System;
	using engine.core;
	using engine.math;
	using engine.resource;
	using engine.social;
	using game.ui;
	using game.ui.events;
	using game.core;
	using game.ui3d.controls;
	using game.ui3d.core;
	using game.ui3d.guilds.controls;
	using flash.events;
	using PlayScript;
	using PlayScript.DynamicRuntime;
	using _root;
	using String = System.String;
	using Object = System.Object;
	using Array = _root.Array;

	public class RxGuildFriendSearchPanel : RxGuildBaseTabPanel
	{
		public RxGuildFriendSearchPanel(System.Delegate backCallback) : base("panels/FriendSearchPanel")
		{
			// m_backFunction is declared in the base class; the back button calls it.
			m_backFunction = backCallback;
			// The layout is built in the base constructor (from the loaded file), before the callback is kept.
			if (m_backButton != null) m_backButton.SetCallback(m_backFunction);
			// The grid shows the friends found; a row's menu offers to join, ask an invite or inspect.
			m_content = new game.ui.data.RxArrayCollection(m_friendData = new Vector<object>());
			m_menu = new RxMenu("guildpanel", "(menu)menu", true);
			m_menu.SetMenuSelectCallback(new Action<Object>(OnMenuItemSelected));
		}

		/// <summary>
		/// Interval between friend-list change checks, in the same units as the deltaTime passed to
		/// Update.
		/// </summary>
		const double CHECK_DELAY = 5d;

		protected static string s_inviteStr = "guild_label_join_button";
		protected static string s_joinStr = "guild_label_auto_join_button";
		protected static string s_inspectStr = "friend_menu_label_inspect_guild";

		private Vector<object> m_friendData;

		private RxIncrementalFriendSearch m_friendSearch;

		private string m_lastResetTime;
		private RxTextInput m_searchField;
		private int m_textCursorPostion;
		private int m_lastStringLength;

		private dynamic m_buckets;

		private RxMenu m_menu;
		private double m_timeSinceLastCheck;

		private RxBitmap m_over;

		/// <summary>
		/// Number of guilds still waiting for their first "guild_update" event, so the busy
		/// indicator can clear when it reaches zero.
		/// </summary>
		private int m_toLoad;
		protected string m_lastString;
		/// <summary>
		/// Set when the search text changes, so the next Refresh rebuilds and re-sorts the rows.
		/// </summary>
		protected bool m_updateResults;
		/// <summary>
		/// Stays false until the first mouse-down on the search field, so text changes before then
		/// do not start a search.
		/// </summary>
		protected bool m_searchFieldInited;

		protected RxGuildFriendSearchListRenderer m_selectedElement;
		/// <summary>
		/// While true, HideMenu does nothing; Update clears it after showing the menu.
		/// </summary>
		protected bool m_showTooltip;
		public override void Refresh (dynamic e = null)
		{
			// Buckets are rebuilt on every Refresh, so each pass counts friends per guild from
			// zero.
			m_buckets = Object_fn.Object();
			if (m_friendSearch == null)
			{
				// The first Refresh creates the search. If results are not ready yet,
				// OnSearchReady parses them later and the busy indicator covers the wait.
				m_friendSearch = new RxIncrementalFriendSearch(OnSearchReady, 1);

				if (m_friendSearch.IsInitialized())
				{
					ParseResults();
				}
				else
				{
					ToggleBusyIndicator(true);
				}
			}
			else
			{
				if (m_updateResults)
				{
					var searchResults = m_friendSearch.Results;
					// Rows follow the result count. Results without a guild id get no new entry
					// here.
					m_friendData.length = searchResults.length;
					for (var i = (int)0; i < searchResults.length; i++)
					{
						var playerStats = RxPlayerStatsManager.instance.Get(searchResults[i].GetRumKey());
						if (playerStats.guildId != null && playerStats.guildId != String.Empty)
						{
							if (m_buckets[playerStats.guildId] != null)
							{
								// Counts friends per guild id; for example, three friends in one
								// guild leave 3 under its id, and Sort uses this count.
								m_buckets[playerStats.guildId] = m_buckets[playerStats.guildId]+1;
							}
							else
							{
								m_buckets[playerStats.guildId] = 1;
							}
							var guildData = RxGuildData.Request(playerStats.guildId);
							m_friendData[i] = Object_fn.Object(new string[]{"Friend", "Search", "Guild"}, new Object[]{searchResults[i], m_friendSearch.SearchString, guildData});
						}
					}
					// Sort reads the counts just filled in, so it must come after the loop.
					m_friendData.sort(Sort);
					m_updateResults = false;
				}
			}

			base.Refresh((object)e);
		}

		protected virtual void OnSearchReady(Event e = null)
		{
			ParseResults();
		}

		protected virtual void ParseResults()
		{
			var searchResults = m_friendSearch.Results;
			for (var i = (int)0; i < searchResults.length; i++)
			{
				var playerStats = RxPlayerStatsManager.instance.Get(searchResults[i].GetRumKey());
				if (playerStats.guildId != null && playerStats.guildId != String.Empty)
				{
					var guildData = RxGuildData.Request(playerStats.guildId);
					// Only the first friend of each guild in this pass registers a listener and
					// may count a pending load; later friends of the same guild only get their row
					// written.
					if (m_buckets[playerStats.guildId] == null)
					{
						if (guildData.IsInitialized() == false)
						{
							m_toLoad ++;
						}
						// The listener is added even for guilds that are already loaded, so
						// OnLoaded can run more times than m_toLoad was raised.
						guildData.addEventListener("guild_update", OnLoaded, false, 0, true);
						m_buckets[playerStats.guildId] = 1;
					}

					m_friendData[i] = Object_fn.Object(new string[]{"Friend", "Search", "Guild"}, new Object[]{searchResults[i], m_friendSearch.SearchString, guildData});
				}
			}
			if (m_toLoad == 0)
			{
				ToggleBusyIndicator(false);
			}
			else
			{
				ToggleBusyIndicator(true);
			}
		}

		protected virtual void OnLoaded(Event e)
		{
			m_toLoad--;
			// Once every pending guild has reported, the rows are refreshed with the loaded guild
			// data.
			if (m_toLoad <= 0)
			{
				ToggleBusyIndicator(false);
				Refresh(null);
			}
		}

		protected virtual void OnTextUpdate(Event e)
		{
			// Runs only after the field's first click has cleared its text, and only when the text
			// really differs from the last search.
			if ((m_friendSearch != null) && (m_searchFieldInited == true) && (m_searchField != null) && m_searchField.text != m_lastString)
			{
				m_lastString = m_searchField.text;
				m_friendSearch.IncrementalSearch(m_lastString);
				m_updateResults = true;
				Refresh(null);
			}
		}

		protected virtual void OpenMenu()
		{
			if (m_grid != null)
			{
				m_selectedElement = m_grid.GetSelectedElement() as RxGuildFriendSearchListRenderer;

				Array menuArray = Array_fn.Array();

				// Permission 0 offers the join entry and 1 offers the invite-request entry; any
				// other value leaves only the inspect entry.
				switch (m_selectedElement.Guild.GetInvitePermissions())
				{
					case 0: //open
						menuArray.push(s_joinStr);
						break;
					case 1: //closed
						menuArray.push(s_inviteStr);
						break;
				}
				menuArray.push(s_inspectStr);

				m_menu.SetMenuItems(menuArray);
				m_menu.AnchorToUIElement(m_selectedElement, "bottom", null, false);
				m_menu.Show(false, 8, true, -1);
				// Keeps HideMenu from closing the menu until the next Update has run.
				m_showTooltip = true;
			}


		}

		protected virtual void CloseMenu()
		{
			HideMenu();
			m_selectedElement = null;
			Refresh();
		}

		protected virtual void OnSelectionRepeat(RxUISelectionEvent @event)
		{
			if (m_selectedElement == null)
			{
				OpenMenu();
				
			}
			else
			{
				CloseMenu();
			}
		}

		protected virtual void OnSelectionChanged(RxUISelectionEvent @event)
		{
			// An index of -1 means the selection was cleared, so an open menu is closed.
			if (@event.newIndex != -1)
			{
				OpenMenu();
			}
			else if (m_selectedElement != null)
			{
				CloseMenu();
			}
		}

		public override void Update(double deltaTime)
		{
			if (m_friendSearch != null)
			{
				m_timeSinceLastCheck += deltaTime;
				// After more than CHECK_DELAY accumulates (about 313 frames at 0.016 each for 5),
				// the list is checked. The timer then returns to zero, dropping any overshoot.
				if (m_timeSinceLastCheck > CHECK_DELAY)
				{
					if (m_friendSearch.HasListChanged() == true)
					{
						m_friendSearch.Reset(1, true);

						if (m_showTooltip)
						{
							// The flag is cleared first because HideMenu ignores calls while it is
							// set.
							m_showTooltip = false;
							HideMenu();
							m_selectedElement = null;
						}
					}
					m_timeSinceLastCheck = 0;
				}

				if (m_showTooltip == true)
				{
					if (m_selectedElement != null)
					{
						ShowMenu();
					}
					m_showTooltip = false;

				}
			}
		}

		public virtual void HideMenu(Event e = null)
		{
			// Does nothing while m_showTooltip is set, so a menu that was just opened survives
			// until Update clears the flag.
			if (m_showTooltip == false)
			{
				if (m_menu.stage != null)
				{
					removeEventListener(Event.REMOVED_FROM_STAGE, HideMenu);

					m_menu.Hide();
				}
			}

		}

		public virtual void ShowMenu()
		{

			// Hides the menu again if this panel leaves the stage.
			addEventListener(Event.REMOVED_FROM_STAGE, HideMenu, false, 0, true);
			if (m_menu.stage == null && m_menu.GetNumMenuItems() > 0)
			{
				m_menu.Show(false, 0, true, -1);
			}
		}

		protected virtual void OnMenuItemSelected(Object data)
		{
			var menuItem = data as string;
			if (menuItem != null)
			{
				var friend = m_selectedElement.Friend;

				// The join and invite-request entries make the same call with the selected row's
				// guild key.
				if (menuItem == s_inviteStr || menuItem == s_joinStr)
				{
					RxGuildInviteManager.instance.RequestInviteToGuild(5u, m_selectedElement.GuildGukey);
				}
				else if (menuItem == s_inspectStr)
				{
					Rx3DDialogManager.instance.ShowGuildInspector(m_selectedElement.Guild, false);
				}
			}
			// The menu closes after any selection, including data that is not a string.
			HideMenu();

		}

		protected virtual RxUI3DElement CreateMenuItemRenderer(int index)
		{
			// The index is not used; each call returns a new button.
			var renderer = new RxButton();
			return renderer;
		}

		protected virtual void OnSelectInput (RxMouseEvent me)
		{
			// The first click clears the field's text and arms text searching. The listener is
			// then removed, so this happens only once.
			m_searchField.text = String.Empty;
			m_searchFieldInited = true;
			m_searchField.removeEventListener("mouseDown", OnSelectInput);
		}

		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "grid")
			{

				m_grid.addEventListener("RxSelectionChanged", OnSelectionChanged, false, 0, true);
				m_grid.addEventListener("RxSelectionRepeat", OnSelectionRepeat, false, 0, true);
			}
			if (name == "over")
			{
				m_over = element as RxBitmap;
				m_over.visible = false;
			}
			if (name == "guildNameLabel")
			{
				m_searchField = element as RxTextInput;
				// The guild-name label serves as the search field and is limited to 30 characters.
				m_searchField.maxChars = 30;
				m_searchField.addEventListener(Event.CHANGE, OnTextUpdate, false, 0, true);
				m_searchField.addEventListener("mouseDown", OnSelectInput, false, 0, true);
				m_searchField.addEventListener("rollOver", OnSearchRollOver, false, 0, true);
				m_searchField.addEventListener("rollOut", OnSearchRollOut, false, 0, true);
			} 

			if (name == "columnBg1")
			{
				SetupColumnHeader(element as RxTextLabel, "guild_label_name");
			}
			else if (name == "columnBg2")
			{
				SetupColumnHeader(element as RxTextLabel, "guild_label_guild_name");
			}
			else if (name == "columnBg3")
			{
				SetupColumnHeader(element as RxTextLabel, "guild_tab_members");
			}
			else if (name == "columnBg4")
			{
				SetupColumnHeader(element as RxTextLabel, "guild_label_guild_permissions");
			}
		}

		protected virtual void OnSearchRollOver(RxMouseEvent @event)
		{
			if (m_over != null)
			{
				m_over.visible = true;
			}
		}

		protected virtual void OnSearchRollOut(RxMouseEvent @event)
		{
			if (m_over != null)
			{
				m_over.visible = false;
			}
		}

		void SetupColumnHeader (RxTextLabel header, string labelTextKey)
		{
			header.SetLocaleId(labelTextKey);
		}

		/// <summary>
		/// Orders rows by friend count per guild, highest first, read from m_buckets under each
		/// guild's key. Ties go to guild name in ordinal order, then to the friend's lower-cased
		/// label. For example, a guild with count 3 sorts before one with count 1; two guilds with
		/// equal counts go by name.
		/// </summary>
		int Sort(dynamic left, dynamic right)
		{
			int result = 0;

			var leftFriend = left.Friend as RxFriend;
			var rightFriend = right.Friend as RxFriend;

			var leftGuild = left.Guild as RxGuildData;
			var rightGuild = right.Guild as RxGuildData;

			var leftFriendLocaleLow = leftFriend.GetUILabel(true).toLocaleLowerCase();
			var leftGuildId = m_buckets[leftGuild.GetRumKey()];

			var rightFriendLocaleLow = rightFriend.GetUILabel(true).toLocaleLowerCase();
			var rightGuildId = m_buckets[rightGuild.GetRumKey()];

			if (leftGuildId > rightGuildId)
			{
				result = -1;
			}
			else if (leftGuildId < rightGuildId)
			{
				result = 1;
			}
			else
			{
				if (string.CompareOrdinal(leftGuild.GetName(), rightGuild.GetName()) < 0)
				{
					result = -1;
				}
				else if (string.CompareOrdinal(leftGuild.GetName(), rightGuild.GetName()) > 0)
				{
					result = 1;
				}
				else
				{
					// Equal labels return 0, leaving those two rows in whatever order the sort
					// gives them.
					if (leftFriendLocaleLow == rightFriendLocaleLow)
					{
						result = 0;
					}
					else if (string.CompareOrdinal(leftFriendLocaleLow, rightFriendLocaleLow) < 0)
					{
						result = -1;
					}
					else
					{
						result = 1;
					}
				}
			}
			return result;
		}
	}
}
