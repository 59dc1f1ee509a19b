/*
 * Shows the player's guild invites in a grid and lets the player pick one of three recruiting
 * modes with toggle buttons. Refresh refills m_invites in place from
 * RxGuildInvite.GetInvitesAsVector, keeping only invites for the player's own guild that are not
 * the player. It then sorts the list with m_sort, runs the base refresh and selects the toggle
 * that matches the guild's stored invite permissions. A click on a toggle and server data both end
 * in SetPermissions, which marks the toggle whose value equals the permissions and clears the
 * others. Only a click can send UpdateIsClosedRequest, and only when the value differs from the
 * guild's.
 */
using System;
using game.ui3d.controls;
using game.ui3d.core;
using _root;
using engine.social;
using playscript;
using PlayScript.Expando;
using game.core;

namespace game.ui3d.guilds
{
    /// <summary>
    /// Toggle fields are assigned in OnSkinPartAdded, so they stay null until the skin has loaded;
    /// each method here that reads them checks for null first.
    /// </summary>
    public class RxGuildInvitesPanel : RxGuildBaseTabPanel
    {
		/// <summary>
		/// grade is the local member's guild grade; the dialog rebuilds the panel when it changes.
		/// </summary>
		public RxGuildInvitesPanel(int grade) : base("panels/InvitesPanel")
		{
			m_grade = grade;
			// The collection is handed the m_invites vector; UpdateInvites empties and refills
			// that same instance and never reassigns the field.
			m_content = new game.ui.data.RxArrayCollection(m_invites);
		}


        #region Sorting

        /// <summary>
        /// Comparison passed to the vector sort in Refresh; SetSort either replaces it or keeps it
        /// and flips direction.
        /// </summary>
        private Delegate m_sort;
        /// <summary>
        /// Read by ApplyOrderingDirection, which negates comparison results when true.
        /// </summary>
        private bool m_isSortDescending = false;

        #endregion

        private Vector<engine.social.RxGuildInvite> m_invites = new Vector<engine.social.RxGuildInvite>();

        protected RxToggleButton m_privateButton;

        protected RxToggleButton m_requestButton;

        protected RxToggleButton m_publicButton;

        private int m_grade;

        public virtual int GetGrade()
        {
            return m_grade;
        }

        protected override void OnSkinPartAdded(string name, RxUI3DElement element)
        {
            base.OnSkinPartAdded(name, element);
            RxTextLabel textLabel = null;
            // Column headers only get locale labels; the three toggles are also stored and wired,
            // and each branch returns once its part is handled.
            if (name == "columnBg1")
            {
                (element as RxTextLabel).SetLocaleId("guild_label_player", null, false);
            }

            if (name == "columnBg2")
            {
                (element as RxTextLabel).SetLocaleId("guild_label_status", null, false);
            }

            if (name == "columnBg3")
            {
                textLabel = element as RxTextLabel;
                textLabel.SetLocaleId("guild_label_action", null, false);
            }

            if (name == "privateButton")
            {
                m_privateButton = element as RxToggleButton;
                // Each toggle binds SetPermissions with its own permission value, so a click on
                // any of the three takes the same path. It is enabled only when m_grade equals the
                // CLOSED value.
                m_privateButton.SetCallback(new Action<int, bool>(SetPermissions), Array_fn.Array(new int[] { (int)RxGuildPermissions.CLOSED }));
                m_privateButton.enabled = (m_grade == (int)RxGuildPermissions.CLOSED);
                m_privateButton.SetLocaleId("guild_recruiting_private", null);
                m_privateButton.SetDescriptionLocaleId("guild_recruiting_private_tooltip", null);
                m_privateButton.SetAutoLayoutLabel(false);
                return;
            }

            if (name == "requestButton")
            {
                m_requestButton = element as RxToggleButton;
                m_requestButton.SetCallback(new Action<int, bool>(SetPermissions), Array_fn.Array(new int[] { (int)RxGuildPermissions.REQUEST }));
                // Request starts selected so one mode shows until Refresh or UpdateData applies
                // the guild's stored value.
                m_requestButton.SetSelected(true, false);
                m_requestButton.enabled = (m_grade == (int)RxGuildPermissions.CLOSED);
                m_requestButton.SetLocaleId("guild_recruiting_request", null);
                m_requestButton.SetDescriptionLocaleId("guild_recruiting_request_tooltip", null);
                m_requestButton.SetAutoLayoutLabel(false);
                return;
            }

            if (name == "publicButton")
            {
                m_publicButton = element as RxToggleButton;
                m_publicButton.SetCallback(new Action<int, bool>(SetPermissions), Array_fn.Array(new int[] { (int)RxGuildPermissions.OPEN }));
                m_publicButton.enabled = (m_grade == (int)RxGuildPermissions.CLOSED);
                m_publicButton.SetLocaleId("guild_recruiting_public", null);
                m_publicButton.SetDescriptionLocaleId("guild_recruiting_public_tooltip", null);
                m_publicButton.SetAutoLayoutLabel(false);
                return;
            }
        }

        /// <summary>
        /// Acts only once the request and public toggles exist and only when m_grade is not the
        /// CLOSED value; a null guild falls back to CLOSED. Passing false means applying server
        /// data never sends an update back.
        /// </summary>
        public override void UpdateData(RxGuildData data, bool isForce)
        {
            if ((this.m_requestButton != null) && (this.m_publicButton != null))
            {
                if (this.m_grade != (int)RxGuildPermissions.CLOSED)
                {
                    this.SetPermissions((data == null) ? (int)RxGuildPermissions.CLOSED : PlayScript.DynamicRuntime.PSConverter.ToInt(data.GetInvitePermissions()), false);
                }
            }
        }

        public override void Refresh(object e = null)
        {
            // Invites are rebuilt and sorted before base.Refresh, so the grid draws the filtered,
            // ordered list.
            this.UpdateInvites();
            if (this.m_invites != null)
            {
                this.m_invites.sort(this.m_sort);
            }
            base.Refresh(e);
            RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
            if (myGuild != null)
            {
                // false keeps a refresh from sending the current value back to the server.
                SetPermissions((int)myGuild.GetInvitePermissions(), false);
            }

            if (m_scrollBar != null && m_grid != null)
            {
                // Puts the scroll bar against the grid's right edge.
                m_scrollBar.x = m_grid.right;
            }
        }

        /// <summary>
        /// Picking the same comparison again flips direction, and a new one starts ascending.
        /// Example: OrderByName twice gives descending, then OrderByStatus gives ascending.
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

        /// <summary>
        /// Compares lowercased UI labels ordinally; equal labels return 0, so direction only
        /// affects differing names. Example: "alice" vs "Bob" becomes "alice" vs "bob", giving -1
        /// ascending and 1 descending.
        /// </summary>
        private int OrderByName(engine.social.RxGuildInvite left, engine.social.RxGuildInvite right)
        {
            if (string.CompareOrdinal(_root.String.toLocaleLowerCase(left.GetUILabel(true)), _root.String.toLocaleLowerCase(right.GetUILabel(true))) < 0)
            {
                return ApplyOrderingDirection(-1);
            }

            if (_root.String.toLocaleLowerCase(left.GetUILabel(true)) == _root.String.toLocaleLowerCase(right.GetUILabel(true)))
            {
                return 0;
            }

            return ApplyOrderingDirection(1);
        }

        /// <summary>
        /// Lower invite type sorts first when ascending; equal types fall back to OrderByName,
        /// which applies direction itself.
        /// </summary>
        private int OrderByStatus(engine.social.RxGuildInvite left, engine.social.RxGuildInvite right)
        {
            if (left.GetInviteType() == right.GetInviteType())
            {
                return OrderByName(left, right);
            }

            if (left.GetInviteType() < right.GetInviteType())
            {
                return ApplyOrderingDirection(-1);
            }

            return ApplyOrderingDirection(1);
        }

        private void UpdateInvites()
        {
            Vector<RxGuildInvite> invites = RxGuildInvite.GetInvitesAsVector(-1);
            // Setting length to 0 empties the vector in place before refilling.
            this.m_invites.length = 0;
            for (int index = 0; (index < invites.length); index++)
            {
                RxGuildInvite invite = invites[index];
                if (invite != null)
                {
                    // Null entries are skipped; only invites tied to the player's own guild are
                    // kept, minus the player's own entry.
                    if (invite.IsMyGuild() && !invite.IsMe())
                    {
                        this.m_invites.push(invite);
                    }
                }
            }
        }

        protected virtual bool IsClosed()
        {
            // false while the request toggle has not been created.
            return (this.m_requestButton != null) && this.m_requestButton.IsSelected();
        }

        protected virtual void SetPermissions(int permissions, bool isRequestUpdate = true)
        {
            if (m_publicButton != null)
            {
                this.m_publicButton.SetSelected(permissions == (int)RxGuildPermissions.OPEN, false);
            }

            if (this.m_requestButton != null)
            {
                this.m_requestButton.SetSelected(permissions == (int)RxGuildPermissions.REQUEST, false);
            }

            if (this.m_privateButton != null)
            {
                this.m_privateButton.SetSelected(permissions == (int)RxGuildPermissions.CLOSED, false);
            }

            RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();

            // Sends only when asked, when the player has a guild and when the value differs, so
            // choosing the current mode again sends nothing.
            if (isRequestUpdate && myGuild != null && myGuild.GetInvitePermissions() != permissions)
            {
                RxGuildManager.instance.UpdateIsClosedRequest((uint)permissions);
            }
        }
    }
}
