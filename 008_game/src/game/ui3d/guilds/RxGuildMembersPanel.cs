/*
 * Lists the player's guild members in a sortable grid. Refresh asks the guild to sort its members
 * by optimistic score and copies the manager's member vector into m_memberData, the vector handed
 * to m_content. It sorts that vector with the active comparison, clears any grid selection and
 * then calls base.Refresh. Each column header set up in OnSkinPartAdded binds one Order
 * comparison. A click highlights that header, passes the comparison to SetSort, which adopts it or
 * flips direction, and refreshes. While on stage the panel also refreshes on the manager's
 * member_list_update event.
 */
using game.ui3d.core;
using System;
using _root;
using game.ui3d.controls;
using engine.social;
using game.ui3d.guilds.controls;
using playscript;
using PlayScript.Expando;
using game.core;
using game.ui.data;

namespace game.ui3d.guilds
{
    public class RxGuildMembersPanel : RxGuildBaseTabPanel
    {
		public RxGuildMembersPanel(string symbol) : base(symbol)
		{
			// m_memberData is resized and overwritten in Refresh, never reassigned, so the
			// collection keeps the vector it was given.
			m_content = new RxArrayCollection(m_memberData);
		}


		private Vector<game.messages.guild.RxGuild_Member> m_memberData = new Vector<game.messages.guild.RxGuild_Member>();

		private RxGridHeaderButton m_timerLabel;

		private Vector<RxGridHeaderButton> m_headerButtons = new Vector<RxGridHeaderButton>();

		private RxGridHeaderButton m_selectedHeader;

		private string m_lastResetTime;

		#region Sorting

		/// <summary>
		/// Set only through SetSort from a header click; Refresh passes it to the vector sort.
		/// </summary>
		private Delegate m_sort;
		private bool m_isSortDescending = false;

		#endregion

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// The panel listens only while on stage; OnRemovedFromStage removes the handler again.
			RxGuildManager.instance.addEventListener("member_list_update", new Action<object>(this.Refresh), false, 0, false);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("member_list_update", new Action<object>(this.Refresh), false);
		}

		public override void Refresh(object @event = null)
		{
    		int index;
            RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
    		if (myGuild != null)
    		{
    			// The guild is asked to reorder its members before the list below is read.
    			myGuild.SortMembersByOptimisticScore();
    		}
    		
    		Vector<game.messages.guild.RxGuild_Member> myMembers = RxGuildManager.instance.GetMyGuildMembers();
    		// A missing list becomes empty, so m_memberData is cleared rather than left holding
    		// old members.
    		if (myMembers == null)
    		{
    			myMembers = new Vector<game.messages.guild.RxGuild_Member>();
    		}
    		// Resizing and then copying element by element keeps the same vector instance.
    		m_memberData.length = myMembers.length;
    		for (index = 0; index < myMembers.length; index++)
    		{
    			m_memberData[index] = myMembers[index];
    		}
    		
			m_memberData.sort(this.m_sort);
			if (m_scrollBar != null && m_grid != null)
            {
                m_scrollBar.x = m_grid.right;
            }
            // Each refresh clears the selection, giving the selected row renderer its OnHide call
            // first.
            HideSelected();
            base.Refresh(@event);
		}

		public virtual void HideSelected()
        {
            if (m_grid != null)
            {
                // Only an RxGuildMyMemberListRenderer gets OnHide; the selection is cleared either
                // way. Nothing happens before the grid exists.
                RxGuildMyMemberListRenderer member = m_grid.GetSelectedElement() as RxGuildMyMemberListRenderer;
                if (member != null)
                {
                    member.OnHide();
                }
                m_grid.SelectItem(null);
            }
        }

        public virtual void OnHide()
        {
            HideSelected();
        }
        
        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			RxBitmap skinIconBitmap = null;
            if (name == "timeLabel")
            {
                // The time label is only stored; it gets no sort callback.
                this.m_timerLabel = element as RxGridHeaderButton;
            }

            if (name == "columnBg1")
            {
                // Each column pairs a label, a tooltip and one comparison through
                // SetupColumnHeader.
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_place", "guild_members_header_tooltip_place", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByPlace));
            }

            if (name == "columnBg2")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_name", "guild_members_header_tooltip_name", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByName));
            }

            if (name == "columnBg3")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_level", "guild_members_header_tooltip_level", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByLevel));
            }

            if (name == "columnBg4")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_rank", "guild_members_header_tooltip_rank", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByGrade));
            }

            if (name == "columnBg5")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_idle", "guild_members_header_tooltip_idle", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByLastActive));
            }

            if (name == "columnBg6")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_total_score", "guild_members_header_tooltip_total_score", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByScore));
            }

            if (name == "columnBg7")
            {
                SetupColumnHeader(element as RxGridHeaderButton, "guild_label_score", "guild_members_header_tooltip_score", new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(this.OrderByGuildScore));
            }
		}

        private void SetupColumnHeader(RxGridHeaderButton header, string labelId, string tooltipId, Delegate orderFunc)
        {
            header.SetLocaleId(labelId, null);
            header.SetTooltip(Object_fn.Object(
                new string[] { "useHtmlText", "localeId", "width", "multiline" },
                new object[] { true, tooltipId, 250, true }), "top", null, null, null, null, 8, 0, 0);
            // The click unhighlights the previous header, highlights this one, sets the sort and
            // refreshes. A second click on the same header flips the direction because orderFunc
            // is the same delegate.
            header.SetCallback(new Action(delegate
            {
                if (m_selectedHeader != null && m_selectedHeader != header)
                {
                    m_selectedHeader.OnHeaderSelected(false);
                }

                m_selectedHeader = header;
                m_selectedHeader.OnHeaderSelected(true);
                this.SetSort(orderFunc);
                this.Refresh();
            }), null);

            this.m_headerButtons.push(header);
        }


		#region Sorting

		/// <summary>
		/// Picking the same comparison flips direction; a different one starts ascending.
		/// </summary>
		private void SetSort(Delegate sortingFunction)
		{
			if (m_sort == sortingFunction)
			{
				m_isSortDescending = !m_isSortDescending;
			}
			else
			{
				m_sort = sortingFunction;
				m_isSortDescending = false;
			}
		}

		private int ApplyOrderingDirection(int input)
		{
			return m_isSortDescending ? -1 * input : input;
		}

		private int OrderByScore(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			// Same index comparison as OrderByPlace with the sign flipped.
			return this.OrderByScoreIndex(left, right, true);
		}

		private int OrderByGuildScore(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			return this.OrderByGuildScoreIndex(left, right, true);
		}

		private int OrderByPlace(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			return this.OrderByScoreIndex(left, right);
		}

		private int OrderByScoreIndex(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right, bool isScore = false)
		{
			Vector<game.messages.guild.RxGuild_Member> myMembers = RxGuildManager.instance.GetMyGuildMembers();
			// Positions come from the manager's member list. A member not found gets -1, and a
			// null list gives both -1 and a result of 0.
			int LeftIdx =  myMembers == null? -1 : myMembers.indexOf(left);
			int RightIdx =  myMembers == null? -1 : myMembers.indexOf(right);
			// Example: left at index 2 and right at 5 give -3, so left sorts first ascending; with
			// isScore the result is 3, so right sorts first.
			return ApplyOrderingDirection(LeftIdx - RightIdx) * (isScore ? -1 : 1);
		}

		private int OrderByGuildScoreIndex(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right, bool isScore = false)
		{
			Vector<game.messages.guild.RxGuild_Member> myMembers = RxGuildManager.instance.GetMyGuildMembers();
			if (myMembers != null)
			{
				// Each comparison re-sorts the manager's member vector by
				// RxGuildPlayerRecord.GetScore before the indexes are read.
				myMembers.sort(new Func<game.messages.guild.RxGuild_Member, game.messages.guild.RxGuild_Member, int>(delegate (game.messages.guild.RxGuild_Member d, game.messages.guild.RxGuild_Member e)
					{
						// e minus d places higher scores at lower indexes.
						return PlayScript.DynamicRuntime.PSConverter.ToInt((double)((RxGuildPlayerRecord.GetScore(e))) - (double)((RxGuildPlayerRecord.GetScore(d))));
					}));
			}
			int LeftIdx =  myMembers == null? -1 : myMembers.indexOf(left);
			int RightIdx =  myMembers == null? -1 : myMembers.indexOf(right);
			// Example: score 90 at index 0 vs 40 at index 1 gives -1, and isScore turns it into 1,
			// so ascending puts 40 first.
			return ApplyOrderingDirection(LeftIdx - RightIdx) * (isScore ? -1 : 1);
		}

		private int OrderByName(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			// Names come from the friend record found by the member's player key; no record means
			// no name.
			RxFriend leftFriend = RxSocial.instance.GetFriendWithRumKey(left.player, true, null, null, null);
			RxFriend rightFriend = RxSocial.instance.GetFriendWithRumKey(right.player, true, null, null, null);
			int orderValue = 0;

			string leftName = (leftFriend != null? leftFriend.GetUILabel(true) : null);
			string rightName = (rightFriend != null? rightFriend.GetUILabel(true) : null);
			// Empty names are treated like missing ones; present names are lowercased for an
			// ordinal compare.
			leftName = (leftName != null && leftName != "") ? _root.String.toLocaleLowerCase(leftName) : null;
			rightName = (rightName != null && rightName != "") ? _root.String.toLocaleLowerCase(rightName) : null;

			if (leftName == null || rightName == null)
			{
				if (leftName == rightName)
				{
					orderValue = 0;
				}
				else
				{
					// Missing names sort after named members when ascending and before them when
					// descending; two missing names compare equal.
					orderValue = (leftName != null) ? -1 : 1;
				}
			}
			else if (leftName == rightName)
			{
				orderValue = 0;
			}
			else if (string.CompareOrdinal(leftName, rightName) < 0)
			{
				orderValue = -1;
			}
			else
			{
				orderValue = 1;
			}

			return ApplyOrderingDirection(orderValue);
		}

		private int OrderByGrade(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			// right minus left puts the higher grade first when ascending. Example: left 3 and
			// right 1 give -2, so left comes first.
			return ApplyOrderingDirection(PlayScript.DynamicRuntime.PSConverter.ToInt((double)((right.grade)) - (double)((left.grade))));
		}

		private int OrderByLastActive(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			// These lookups pass false where OrderByName passes true.
			RxFriend leftFriend = RxSocial.instance.GetFriendWithRumKey(left.player, false, null, null, null);
			RxFriend rightFriend = RxSocial.instance.GetFriendWithRumKey(right.player, false, null, null, null);

			// The result of RxFriend.sortOnOnlineStatus is cast to int and then flipped by
			// direction.
			return ApplyOrderingDirection((int) RxFriend.sortOnOnlineStatus(leftFriend, rightFriend));
		}

		private int OrderByContribution(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			// Left XP minus right XP, so lower XP sorts first when ascending.
			return ApplyOrderingDirection(PlayScript.DynamicRuntime.PSConverter.ToInt((double)(RxGuildPlayerRecord.GetXp(left))-(double)(RxGuildPlayerRecord.GetXp(right))));
		}

		private int OrderByLevel(game.messages.guild.RxGuild_Member left, game.messages.guild.RxGuild_Member right)
		{
			game.messages.playerStats.RxPlayerStats_Data leftStats = RxPlayerStatsManager.instance.Get(left.player);
			game.messages.playerStats.RxPlayerStats_Data rightStats = RxPlayerStatsManager.instance.Get(right.player);
			int orderValue = 0;
			// Members without stats sort after those with stats when ascending; two without stats
			// compare equal.
			if (leftStats == null || rightStats == null)
			{
				if (leftStats == rightStats)
				{
					orderValue = 0;
				}
				else
				{
					orderValue = (leftStats != null) ? -1 : 1;
				}
			}
			else
			{
				// Lower level sorts first when ascending. Example: levels 12 and 30 give -18.
				orderValue = PlayScript.DynamicRuntime.PSConverter.ToInt((double)(leftStats.playerLevel) - (double)(rightStats.playerLevel));
			}

			return ApplyOrderingDirection(orderValue);
		}
		#endregion
    }
}
