/*
 * Drives a guild dialog whose content switches between no-guild panels (preview, find,
 * recommended, friend search) and guild tab panels through a state machine keyed by state-name
 * strings. OnSkinPartAdded captures the named layout parts. OnChildrenCreated then runs
 * SetupStates, which creates or detaches panels to match whether the player has a guild, and
 * SetupStateMachine, which registers states for those panels and returns to the state current when
 * it started. Guild manager events, subscribed in OnAddedToStage and removed in
 * OnRemovedFromStage, feed UpdateGuild, which picks the shown state and pushes guild data into
 * each existing panel. The tab grid lists only the s_tabData entries whose requirement passes, so
 * grid rows and table indices differ and are mapped by SetTabIndexToState and OnPanelTabChanged.
 */
using engine.core;
using engine.social;
using flash.events;
using game.core;
using game.ui.core;
using game.localization;
using game.messages.telemetry;
using game.telemetry;
using game.ui.data;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;
using _AS3_RxGuildDialog_1345;
using Array = _root.Array;

namespace game.ui3d.guilds
{
	public class RxGuildDialog : RxPanel
	{
		private const double TAB_LABEL_MAX_WIDTH = 132;

		private RxTextLabel m_guildName;

		private RxBitmap m_guildIcon;

		private RxUI3DElement m_guildIconContainer;

		private RxDataGrid m_tabs;

		private RxScrollBarBase m_tabsScrollBar;

		private RxButton m_leaveButton;

		private RxButton m_changeEmblemButton;

		private RxButton m_createButton;

		private RxButton m_joinButton;

		private RxUI3DElement m_stateGuildHeader;

		private RxGuildBaseTabPanel m_stateTabRewards;

		private RxGuildMembersPanel m_stateTabMembers;

		private RxGuildRankingPanel m_stateTabRanking;

		private RxGuildEditPanel m_stateTabEdit;

		private RxGuildInvitesPanel m_stateTabInvites;

		private RxGuildSkillsPanel m_stateTabSkills;

		private RxGuildContributionPanel m_stateTabContribution;

		private RxGuildRaidsPanel m_stateTabRaid;

		private RxGuildFriendSearchPanel m_stateFriendSearch;

		private RxGuildRecommendedPanel m_stateRecommended;

		private RxGuildPreviewPanel m_statePreview;

		private RxGuildFindPanel m_stateFind;

		/// <summary>
		/// Holds the current state name and the states registered for it. SetupStateMachine clears
		/// it and registers states again after SetupStates has changed the panel set, so the
		/// registrations follow the panels that currently exist.
		/// </summary>
		private GuildDialogStateMachine3D m_stateMachine = new GuildDialogStateMachine3D();

		/// <summary>
		/// Set by the emblem dialog callback. While true, UpdateGuild keeps the current icon URL
		/// instead of building one from guild data, and then it clears the flag, so the protection
		/// lasts for one update.
		/// </summary>
		private bool m_guildIconChanged;

		private RxButton m_inviteFriendsButton;

		/// <summary>
		/// Layout part whose x and y give the position of every guild tab panel. PositionElement
		/// puts new panels there, or at 0,0 if the part is absent.
		/// </summary>
		private RxUI3DElement m_panelTemplateGuild;

		/// <summary>
		/// Same role as m_panelTemplateGuild, for the no-guild panels.
		/// </summary>
		private RxUI3DElement m_panelTemplateNoGuild;

		/// <summary>
		/// Parent of all state panels. SetupStates creates, attaches and detaches panels only when
		/// this part exists.
		/// </summary>
		private RxUI3DElement m_contentContainer;

		/// <summary>
		/// When true, an UpdateGuild call made on show switches to the default tab. ShowTab clears
		/// it so that a requested tab survives the show, and OnShowInternal sets it back
		/// afterwards.
		/// </summary>
		private bool m_showDefaultOnShow = true;

		/// <summary>
		/// Read once in the constructor from the guild manager. It selects which of the two
		/// state-selection branches UpdateGuild uses.
		/// </summary>
		private bool m_showJoinFlow;

		/// <summary>
		/// True from confirming the leave alert until the next UpdateGuild. If that update still
		/// carries guild data, a failure alert is shown.
		/// </summary>
		private bool m_leaving;

		/// <summary>
		/// Visible grid row of the invites tab from the last SetupTabs pass, or -1 when that tab is
		/// not listed.
		/// </summary>
		private int m_inviteTabIndex = -1;

		private string m_rankLeaderboardId;

		private string m_guildActivityLeaderboardId;

		private const string NO_GUILD_PREFIX = "noGuild";

		private const string NO_GUILD_JOIN = "noGuildJoin";

		private const string GUILD_RANKING = "guildRanking";

		private const string GUILD_EDIT = "guildEdit";

		private const string GUILD_MEMBERS = "guildMembers";

		private const string GUILD_REWARDS = "guildRewards";

		private const string GUILD_INVITES = "guildInvites";

		private const string GUILD_PREVIEW = "noGuildPreview";

		private const string GUILD_FIND = "noGuildFind";

		private const string GUILD_RECOMMENDED = "noGuildRecommend";

		private const string GUILD_FRIEND_SEARCH = "noGuildFriendSearch";

		public const string GUILD_CONTRIBUTE = "guildContribute";

		private const string GUILD_SKILLS = "guildSkills";

		public const string GUILD_RAIDS = "guildRaids";

		/// <summary>
		/// Every state name that RequestStateChange accepts; any other name is rejected with false.
		/// The entries repeat the values of the constants above.
		/// </summary>
		private static readonly Array STATES = Array_fn.Array((object)new string[]
		{
			"noGuild",
			"noGuildJoin",
			"guildRanking",
			"guildEdit",
			"guildMembers",
			"guildRewards",
			"guildInvites",
			"noGuildPreview",
			"noGuildFind",
			"noGuildRecommend",
			"noGuildFriendSearch",
			"guildSkills",
			"guildContribute",
			"guildRaids"
		});

		/// <summary>
		/// Label ids of the tabs that pass their requirement. SetupTabs rebuilds this array in
		/// place, and it reaches the grid through m_tabDataProvider.
		/// </summary>
		private Array m_tabContent = Array_fn.Array();

		/// <summary>
		/// Tab table in display order. Each entry has a label id, the state it opens and an
		/// optional requirement. A null requirement lists the tab unconditionally, and a false
		/// result hides it. Requirements read launch parameters, server vars and the guild grade at
		/// call time, so visibility can differ between calls. SetupTabs, SetTabIndexToState and
		/// OnPanelTabChanged all index this table, so reordering it changes which row opens which
		/// state.
		/// </summary>
		private static readonly Array s_tabData = Array_fn.Array((object)new object[]
		{
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_ranking",
				"guildRanking",
				new Func<bool>(delegate()
				{
					return RxLaunchParameters.GetBoolean("useGuildScore");
				})
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_raid",
				"guildRaids",
				new Func<bool>(delegate()
				{
					return RxServerVars.instance.GetServerVars().guildRaidsEnabled == 1u;
				})
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_contribute",
				"guildContribute",
				new Func<bool>(delegate()
				{
					return RxServerVars.instance.GetServerVars().guildContributionEnabled == 1u;
				})
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_skills",
				"guildSkills",
				new Func<bool>(delegate()
				{
					// The skills tab uses the contribution flag, matching SetupStates, which
					// creates the skills panel under that same flag.
					return RxServerVars.instance.GetServerVars().guildContributionEnabled == 1u;
				})
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_bonus",
				"guildRewards",
				null
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_members",
				"guildMembers",
				null
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_info",
				"guildEdit",
				null
			}),
			Object_fn.Object(new string[]
			{
				"label",
				"state",
				"requirement"
			}, new object[]
			{
				"guild_tab_invites",
				"guildInvites",
				new Func<bool>(delegate()
				{
					// Listed only when the grade is not 0. SetupStateMachine also moves a grade-0
					// player off the invites state.
					return !(RxGuildManager.instance.GetMyGrade() == 0);
				})
			})
		});

		private RxArrayCollection m_tabDataProvider;

		/// <summary>
		/// The tab provider is created before CreateFromXFL because OnSkinPartAdded passes it to
		/// the tabs grid. The leaderboard ids are stored first so that SetupStates can hand them to
		/// the ranking panel when it creates it.
		/// </summary>
		public RxGuildDialog(string rankLeaderboardId, string guildActivityLeaderboardId) : base(null, null, false, 0u)
		{
			this.m_tabDataProvider = new RxArrayCollection(this.m_tabContent);
			this.SetRankLeaderboardId(rankLeaderboardId);
			this.SetGuildActivityLeaderboardId(guildActivityLeaderboardId);
			this.CreateFromXFL("guildpanel", null, false, 0u, true);
			this.m_showJoinFlow = RxGuildManager.instance.IsUsingNewFlow();
			this.transformCenter = "center";
		}

		protected override int GetTextRendererSizeForLayer(int layerIndex)
		{
			// Layer 2 gets a text renderer size of 512; every other layer uses the base size.
			if (layerIndex != 2)
			{
				return base.GetTextRendererSizeForLayer(layerIndex);
			}
			return 512;
		}

		public virtual Array GetStateNames()
		{
			return RxGuildDialog.STATES;
		}

		/// <summary>
		/// Only names listed in STATES are accepted. A null or unknown name returns false without
		/// touching the state machine. A listed name is passed to TransitionTo even if
		/// SetupStateMachine did not register it this time.
		/// </summary>
		public virtual bool RequestStateChange(string state)
		{
			if (state != null && RxGuildDialog.STATES.indexOf(state, 0) >= 0)
			{
				this.m_stateMachine.TransitionTo(state);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies only position, not size or scale. A missing target places the element at 0,0.
		/// </summary>
		private void PositionElement(RxUI3DElement elemToPosition, RxUI3DElement elemToPositionTo)
		{
			double targetX = 0;
			double targetY = 0;
			if (elemToPositionTo != null)
			{
				targetX = elemToPositionTo.x;
				targetY = elemToPositionTo.y;
			}
			elemToPosition.x = targetX;
			elemToPosition.y = targetY;
		}

		/// <summary>
		/// Base positioning is skipped while the dialog is moved for the keyboard, so it is not
		/// pulled back. A default position is recorded the first time one is missing.
		/// </summary>
		protected override void PositionDialog()
		{
			if (!this.movedForKeyboard)
			{
				base.PositionDialog();
			}
			if (this.defaultPosition == null)
			{
				this.SetDefaultPosition();
			}
		}

		/// <summary>
		/// Makes the panels in m_contentContainer match the player's guild status. With a guild it
		/// builds any missing guild tab panels and drops the no-guild panels; without one it drops
		/// the guild tab panels and builds the no-guild panels. The guild and grade are read once
		/// at the start. This must run before SetupStateMachine registers states, because those
		/// registrations dereference these panel fields.
		/// </summary>
		private void SetupStates()
		{
			RxGuildData myGuild = RxGuildManager.instance.GetMyGuild();
			int myGrade = RxGuildManager.instance.GetMyGrade();
			if (this.m_inviteFriendsButton != null)
			{
				// Shown for a nonzero grade or when there is no guild. The no-guild branch below
				// then hides it again.
				this.m_inviteFriendsButton.visible = (myGrade != 0 || myGuild == null);
				if (myGuild != null)
				{
					this.m_inviteFriendsButton.SetLocaleId("guild_invite_button", null);
					this.m_inviteFriendsButton.SetCallback(new Action(this.OnInviteFriends), null);
					// A full guild disables inviting and explains why in a tooltip. For example,
					// 30 of 30 players disables the button, while 29 of 30 enables it and clears
					// the tooltip.
					if (myGuild.GetCurPlayers() >= myGuild.GetMaxPlayers())
					{
						this.m_inviteFriendsButton.SetEnabled(false, false);
						this.m_inviteFriendsButton.SetTooltip("guild_error_invite_yours_no_space", "top", null, null, null, null, -1, 0, 0u);
					}
					else
					{
						this.m_inviteFriendsButton.SetEnabled(true, true);
						this.m_inviteFriendsButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0u);
					}
				}
				else
				{
					this.m_inviteFriendsButton.SetLocaleId("label_create_guild", null);
					this.m_inviteFriendsButton.SetCallback(delegate()
					{
						Rx3DDialogManager.instance.ShowGuildCreateDialog();
					}, null);
					this.m_inviteFriendsButton.visible = false;
				}
			}
			if (this.m_changeEmblemButton != null)
			{
				// Only grade 2 sees the emblem button.
				this.m_changeEmblemButton.visible = (myGrade == 2);
			}
			if (this.m_contentContainer != null)
			{
				if (myGuild != null)
				{
					// The edit panel is built for one grade, so a grade change replaces the panel
					// instead of updating it.
					if (this.m_stateTabEdit == null || this.m_stateTabEdit.GetGrade() != myGrade)
					{
						if (this.m_stateTabEdit != null)
						{
							this.m_contentContainer.removeChild(this.m_stateTabEdit);
						}
						this.m_stateTabEdit = new RxGuildEditPanel(myGrade);
						this.m_stateTabEdit.UpdateData(RxGuildManager.instance.GetMyGuild(), true);
						this.PositionElement(this.m_stateTabEdit, this.m_panelTemplateGuild);
						this.m_contentContainer.addChild(this.m_stateTabEdit);
					}
					// The raid, contribution and skills panels are created only while their server
					// flag is 1. Once created, this branch never removes them, so they stay while
					// the player remains in a guild even if a flag later changes.
					if (RxServerVars.instance.GetServerVars().guildRaidsEnabled == 1u && this.m_stateTabRaid == null)
					{
						this.m_stateTabRaid = new RxGuildRaidsPanel("panels/RaidingPanel");
						this.m_stateTabRaid.name = "guildRaid";
						this.PositionElement(this.m_stateTabRaid, this.m_panelTemplateGuild);
						this.m_contentContainer.addChild(this.m_stateTabRaid);
					}
					if (RxServerVars.instance.GetServerVars().guildContributionEnabled == 1u)
					{
						if (this.m_stateTabContribution == null)
						{
							this.m_stateTabContribution = new RxGuildContributionPanel("panels/ContributePanel");
							this.m_stateTabContribution.name = "guildContribute";
							this.PositionElement(this.m_stateTabContribution, this.m_panelTemplateGuild);
							this.m_contentContainer.addChild(this.m_stateTabContribution);
						}
						if (this.m_stateTabSkills == null)
						{
							this.m_stateTabSkills = new RxGuildSkillsPanel("panels/SkillsPanel");
							this.m_stateTabSkills.name = "guildSkills";
							this.PositionElement(this.m_stateTabSkills, this.m_panelTemplateGuild);
							this.m_contentContainer.addChild(this.m_stateTabSkills);
						}
					}
					if (this.m_stateTabRewards == null)
					{
						this.m_stateTabRewards = new RxGuildRewardsPanel("panels/RewardsPanel");
						this.m_stateTabRewards.UpdateData(RxGuildManager.instance.GetMyGuild(), true);
						this.PositionElement(this.m_stateTabRewards, this.m_panelTemplateGuild);
						this.m_contentContainer.addChild(this.m_stateTabRewards);
					}
					if (this.m_stateTabMembers == null)
					{
						this.m_stateTabMembers = new RxGuildMembersPanel("panels/MembersPanel");
						this.PositionElement(this.m_stateTabMembers, this.m_panelTemplateGuild);
						this.m_contentContainer.addChild(this.m_stateTabMembers);
					}
					// Replaced on a grade change, like the edit panel.
					if (this.m_stateTabInvites == null || this.m_stateTabInvites.GetGrade() != myGrade)
					{
						if (this.m_stateTabInvites != null)
						{
							this.m_contentContainer.removeChild(this.m_stateTabInvites);
						}
						this.m_stateTabInvites = new RxGuildInvitesPanel(myGrade);
						this.PositionElement(this.m_stateTabInvites, this.m_panelTemplateGuild);
						this.m_contentContainer.addChild(this.m_stateTabInvites);
					}
					// Once a guild exists, the no-guild panels are detached and their fields are
					// cleared. They are added again only when their field is null, so they are
					// created again if the player later leaves.
					if (this.m_statePreview != null)
					{
						this.m_contentContainer.removeChild(this.m_statePreview);
						this.m_statePreview = null;
					}
					if (this.m_stateFind != null)
					{
						this.m_contentContainer.removeChild(this.m_stateFind);
						this.m_stateFind = null;
					}
					if (this.m_stateFriendSearch != null)
					{
						this.m_contentContainer.removeChild(this.m_stateFriendSearch);
						this.m_stateFriendSearch = null;
					}
					if (this.m_stateRecommended != null)
					{
						this.m_contentContainer.removeChild(this.m_stateRecommended);
						this.m_stateRecommended = null;
					}
				}
				else
				{
					// Without a guild, the guild tab panels are detached and their fields are
					// cleared, so they are created and added again after joining a guild.
					if (this.m_stateTabEdit != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabEdit);
						this.m_stateTabEdit = null;
					}
					if (this.m_stateTabContribution != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabContribution);
						this.m_stateTabContribution = null;
					}
					if (this.m_stateTabSkills != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabSkills);
						this.m_stateTabSkills = null;
					}
					if (this.m_stateTabRaid != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabRaid);
						this.m_stateTabRaid = null;
					}
					if (this.m_stateTabRewards != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabRewards);
						this.m_stateTabRewards = null;
					}
					if (this.m_stateTabMembers != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabMembers);
						this.m_stateTabMembers = null;
					}
					if (this.m_stateTabInvites != null)
					{
						this.m_contentContainer.removeChild(this.m_stateTabInvites);
						this.m_stateTabInvites = null;
					}
				}
				// The ranking panel is created in either branch and is never removed here, so it
				// persists across leaving and joining. It takes the leaderboard ids stored by the
				// setters.
				if (this.m_stateTabRanking == null && RxLaunchParameters.GetBoolean("useGuildScore"))
				{
					this.m_stateTabRanking = new RxGuildRankingPanel();
					this.m_stateTabRanking.SetLeaderboardId(this.m_rankLeaderboardId);
					this.m_stateTabRanking.SetActivityLeaderboardId(this.m_guildActivityLeaderboardId);
					this.m_stateTabRanking.UpdateData(RxGuildManager.instance.GetMyGuild(), true);
					this.PositionElement(this.m_stateTabRanking, this.m_panelTemplateGuild);
					this.m_contentContainer.addChild(this.m_stateTabRanking);
				}
				if (myGuild == null)
				{
					if (this.m_statePreview == null)
					{
						// The launch flag decides where the preview's find action leads: straight
						// to friend search when the flag is set, otherwise to the find panel. The
						// friend search back action below reads the same flag, so back returns to
						// the panel the user came from.
						string findStateName = (RxLaunchParameters.Exists("guild_preview_find_friend_search") && RxLaunchParameters.GetBoolean("guild_preview_find_friend_search")) ? "noGuildFriendSearch" : "noGuildFind";
						this.m_statePreview = new RxGuildPreviewPanel(delegate()
						{
							this.m_stateMachine.TransitionTo(findStateName);
						}, new Action(Rx3DDialogManager.instance.ShowGuildCreateDialog));
						this.PositionElement(this.m_statePreview, this.m_panelTemplateNoGuild);
						this.m_contentContainer.addChild(this.m_statePreview);
					}
					if (this.m_stateFind == null)
					{
						// The three callbacks, in the order passed, transition to recommended,
						// friend search and preview.
						this.m_stateFind = new RxGuildFindPanel(delegate()
						{
							this.m_stateMachine.TransitionTo("noGuildRecommend");
						}, delegate()
						{
							this.m_stateMachine.TransitionTo("noGuildFriendSearch");
						}, delegate()
						{
							this.m_stateMachine.TransitionTo("noGuildPreview");
						});
						this.PositionElement(this.m_stateFind, this.m_panelTemplateNoGuild);
						this.m_contentContainer.addChild(this.m_stateFind);
					}
					if (this.m_stateFriendSearch == null)
					{
						string backStateName = (RxLaunchParameters.Exists("guild_preview_find_friend_search") && RxLaunchParameters.GetBoolean("guild_preview_find_friend_search")) ? "noGuildPreview" : "noGuildFind";
						this.m_stateFriendSearch = new RxGuildFriendSearchPanel(delegate()
						{
							this.m_stateMachine.TransitionTo(backStateName);
						});
						this.PositionElement(this.m_stateFriendSearch, this.m_panelTemplateNoGuild);
						this.m_contentContainer.addChild(this.m_stateFriendSearch);
					}
					if (this.m_stateRecommended == null)
					{
						this.m_stateRecommended = new RxGuildRecommendedPanel(delegate()
						{
							this.m_stateMachine.TransitionTo("noGuildFind");
						});
						this.PositionElement(this.m_stateRecommended, this.m_panelTemplateNoGuild);
						this.m_contentContainer.addChild(this.m_stateRecommended);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the state machine from the panels that SetupStates has just produced. The Event
		/// parameter lets it serve directly as the handler for grade-change and join events.
		/// </summary>
		private void SetupStateMachine(Event e = null)
		{
			string state = this.m_stateMachine.GetState();
			// A player whose grade is 0 is moved off the invites tab, to the default tab, before
			// the rebuild.
			if (state == "guildInvites" && RxGuildManager.instance.GetMyGrade() == 0)
			{
				this.SwitchStateToDefault();
			}
			this.SetupStates();
			if (RxGuildManager.instance.GetMyGuild() != null)
			{
				// Tabs are rebuilt only while in a guild. Without a guild the grid keeps its
				// previous labels, and UpdateGuild hides it on no-guild states.
				this.SetupTabs();
			}
			// Registration restarts from empty so that it follows the current panel set.
			this.m_stateMachine.Clear();
			if (RxGuildManager.instance.GetMyGuild() == null)
			{
				// These dereference the no-guild panels that SetupStates created in its no-guild
				// branch. No-guild states pass false as the first argument and list only their
				// panel. Guild tabs pass true and also list the shared header element.
				this.m_stateMachine.AddState(false, "noGuildPreview", new Action<object>(this.m_statePreview.Refresh), null, new object[]
				{
					this.m_statePreview
				});
				this.m_stateMachine.AddState(false, "noGuildFind", new Action<object>(this.m_stateFind.Refresh), null, new object[]
				{
					this.m_stateFind
				});
				this.m_stateMachine.AddState(false, "noGuildRecommend", new Action<object>(this.m_stateRecommended.Refresh), null, new object[]
				{
					this.m_stateRecommended
				});
				this.m_stateMachine.AddState(false, "noGuildFriendSearch", new Action<object>(this.m_stateFriendSearch.Refresh), null, new object[]
				{
					this.m_stateFriendSearch
				});
			}
			if (RxLaunchParameters.GetBoolean("useGuildScore"))
			{
				// Registered with or without a guild, matching where SetupStates creates the
				// ranking panel. It is given Reset where most tabs are given Refresh.
				this.m_stateMachine.AddState(true, "guildRanking", new Action(this.m_stateTabRanking.Reset), null, new object[]
				{
					this.m_stateGuildHeader,
					this.m_stateTabRanking
				});
			}
			if (RxGuildManager.instance.GetMyGuild() != null)
			{
				if (RxServerVars.instance.GetServerVars().guildContributionEnabled == 1u)
				{
					this.m_stateMachine.AddState(true, "guildContribute", new Action<object>(this.m_stateTabContribution.Refresh), null, new object[]
					{
						this.m_stateGuildHeader,
						this.m_stateTabContribution
					});
					this.m_stateMachine.AddState(true, "guildSkills", new Action<object>(this.m_stateTabSkills.Refresh), null, new object[]
					{
						this.m_stateGuildHeader,
						this.m_stateTabSkills
					});
				}
				// Checks the panel as well as the flag. The panel is kept while in a guild, but it
				// is only added to the container while the flag is on.
				if (this.m_stateTabRaid != null && RxServerVars.instance.GetServerVars().guildRaidsEnabled == 1u)
				{
					this.m_stateMachine.AddState(true, RxGuildDialog.GUILD_RAIDS, new Action<object>(this.m_stateTabRaid.Refresh), null, new object[]
					{
						this.m_stateGuildHeader,
						this.m_stateTabRaid
					});
				}
				this.m_stateMachine.AddState(true, "guildEdit", new Action(this.m_stateTabEdit.Reset), null, new object[]
				{
					this.m_stateGuildHeader,
					this.m_stateTabEdit
				});
				// Members is the only state here that receives a second callback, the panel's
				// OnHide.
				this.m_stateMachine.AddState(true, "guildMembers", new Action<object>(this.m_stateTabMembers.Refresh), new Action(this.m_stateTabMembers.OnHide), new object[]
				{
					this.m_stateGuildHeader,
					this.m_stateTabMembers
				});
				this.m_stateMachine.AddState(true, "guildRewards", new Action<object>(this.m_stateTabRewards.Refresh), null, new object[]
				{
					this.m_stateGuildHeader,
					this.m_stateTabRewards
				});
				this.m_stateMachine.AddState(true, "guildInvites", new Action<object>(this.m_stateTabInvites.Refresh), null, new object[]
				{
					this.m_stateGuildHeader,
					this.m_stateTabInvites
				});
			}
			// Transitions to the state read at entry, so a rebuild does not move the user to
			// another tab.
			this.m_stateMachine.TransitionTo(state);
		}

		private void OnGuildUpdate(RxGuildEvent @event)
		{
			// Takes the data carried by the event, without forcing panel updates and outside the
			// show path.
			this.UpdateGuild(@event.GetData(), false, false, false);
		}

		private void OnGuildContribute(RxGuildEvent @event)
		{
			// Only the tab list is rebuilt; panel data is left as it was.
			this.SetupTabs();
		}

		private void OnMembershipChange(Event @event)
		{
			// The current guild is read from the manager rather than from the event.
			this.UpdateGuild(RxGuildManager.instance.GetMyGuild(), false, false, true);
		}

		/// <summary>
		/// Runs after any guild change. It closes the create dialog once a guild exists, reports a
		/// failed leave, chooses the visible state, updates the header name, icon and buttons, and
		/// forwards data and isForceUpdate to each existing panel. Null data means the player has
		/// no guild. Until the layout children exist it returns at once, so earlier events have no
		/// effect.
		/// </summary>
		private void UpdateGuild(RxGuildData data, bool isForceUpdate, bool onShow, bool isMembershipChange = false)
		{
			if (!this.m_childrenCreated)
			{
				return;
			}
			if (data != null)
			{
				// With guild data present, the create dialog is hidden and, if it still exists, is
				// told about the update.
				Rx3DDialogManager.instance.HideGuildCreateDialog();
				RxGuildCreateDialog guildCreateDialog = Rx3DDialogManager.instance.GetGuildCreateDialog();
				if (guildCreateDialog != null)
				{
					guildCreateDialog.OnGuildUpdate();
				}
			}
			// m_leaving still set while guild data is present means the player is still in a guild
			// after asking to leave, so a failure alert is shown.
			if (this.m_leaving && data != null)
			{
				RxAlert rxAlert = new RxAlert(-1, null, null);
				rxAlert.SetTitleId("guild_error_generic", null);
				rxAlert.SetMessageId("guild_leave_failure_message", null, true, null);
				rxAlert.SetAcceptButtonLabel("button_label_okay", null);
				rxAlert.SetAutoCloseOnButtonClick(true);
				rxAlert.ConfigureButtonVisiblity(true, false, false, false, -1);
				rxAlert.SetAutoHandleEnterKey(true);
				rxAlert.Show(true, 11, true, -1);
				rxAlert.SetButtonClickCallback(delegate(RxAlert popup, int buttonIndex)
				{
					popup.Hide(true);
				});
			}
			// The leave button is restored and m_leaving is cleared on every update, whether or
			// not the leave went through.
			this.m_leaveButton.SetEnabled(true, true);
			this.m_leaveButton.ToggleBusyIndicator(false);
			this.m_leaving = false;
			this.m_createButton.visible = true;
			string state = this.m_stateMachine.GetState();
			if (this.m_showJoinFlow)
			{
				// In the join flow, missing data moves to the preview unless a no-guild state is
				// already shown outside a show, and present data moves to the default tab from a
				// no-guild state, from no state, or on show when defaults are allowed. Example:
				// state noGuildFind with null data and onShow false matches neither check, so the
				// state is unchanged.
				if (state == null || onShow || !RxString.BeginsWith(state, "noGuild"))
				{
					if (data == null)
					{
						this.m_stateMachine.TransitionTo("noGuildPreview");
					}
				}
				if (state == null || (onShow && this.m_showDefaultOnShow) || RxString.BeginsWith(state, "noGuild"))
				{
					if (data != null)
					{
						this.SwitchStateToDefault();
					}
				}
			}
			else if (state == null || (onShow && this.m_showDefaultOnShow) || (data != null && RxString.BeginsWith(state, "noGuild")))
			{
				// Without the join flow, only the switch to the default tab can happen: when there
				// is no state yet, on show when allowed, or when guild data arrives while a
				// no-guild state is shown.
				this.SwitchStateToDefault();
			}
			// Uses the state read before any transition above. For example, when leaving from
			// guildEdit, state is still guildEdit here, so the tabs stay visible during this call.
			if (data == null && RxString.BeginsWith(state, "noGuild"))
			{
				this.m_tabs.visible = false;
			}
			else
			{
				this.m_tabs.visible = true;
			}
			if (data != null)
			{
				this.m_guildName.text = data.GetName();
				if (!this.m_guildIconChanged)
				{
					this.m_guildIcon.url = RxGuildManager.instance.BuildGuildIconUrl(data.GetIcon(), "jxr");
				}
				this.m_leaveButton.visible = true;
				if (this.m_guildIconContainer != null)
				{
					this.m_guildIconContainer.visible = true;
				}
			}
			else
			{
				// With no guild, the state machine is rebuilt here so that the no-guild panels
				// become reachable states.
				this.SetupStateMachine(null);
				this.m_guildName.SetLocaleId("guild_label_default_guild_name", null, false);
				this.m_guildIcon.url = RxGuildManager.instance.BuildGuildIconUrl(null, "jxr");
				this.m_leaveButton.visible = false;
				if (this.m_guildIconContainer != null)
				{
					this.m_guildIconContainer.visible = false;
				}
			}
			this.m_guildIconChanged = false;
			// Panels receive null data when the player has no guild, and absent panels are
			// skipped. The ranking and edit panels also get OnGuildUpdate after their data.
			if (this.m_stateTabRanking != null)
			{
				this.m_stateTabRanking.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabEdit != null)
			{
				this.m_stateTabEdit.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabInvites != null)
			{
				this.m_stateTabInvites.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabRanking != null)
			{
				this.m_stateTabRanking.OnGuildUpdate();
			}
			if (this.m_stateTabEdit != null)
			{
				this.m_stateTabEdit.OnGuildUpdate();
			}
			if (this.m_stateTabRewards != null)
			{
				this.m_stateTabRewards.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabSkills != null)
			{
				this.m_stateTabSkills.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabContribution != null)
			{
				this.m_stateTabContribution.UpdateData(data, isForceUpdate);
			}
			if (this.m_stateTabRaid != null)
			{
				this.m_stateTabRaid.UpdateData(data, isForceUpdate);
			}
		}

		protected virtual void SwitchStateToDefault()
		{
			// The default is contribute when guild score is on, otherwise edit. The grid row is
			// selected before the transition.
			string defaultState = RxLaunchParameters.GetBoolean("useGuildScore") ? "guildContribute" : "guildEdit";
			this.SetTabIndexToState(defaultState);
			this.m_stateMachine.TransitionTo(defaultState);
		}

		/// <summary>
		/// Selects the grid row for a state name. Nothing is selected if the name matches no listed
		/// tab or the grid is absent.
		/// </summary>
		protected virtual void SetTabIndexToState(string defaultState)
		{
			// Counts the hidden tabs seen so far, so that i - hiddenCount is the row index in the visible
			// grid. Example: with ranking hidden, "guildEdit" at s_tabData index 6 selects visible
			// row 5. This must use the same requirement checks as SetupTabs and OnPanelTabChanged,
			// or the selection lands on the wrong row.
			int hiddenCount = 0;
			for (int i = 0; i < RxGuildDialog.s_tabData.length; i++)
			{
				if (RxGuildDialog.s_tabData[i].requirement != null && !RxGuildDialog.s_tabData[i].requirement())
				{
					hiddenCount++;
				}
				else if (RxGuildDialog.s_tabData[i].state == defaultState && this.m_tabs != null)
				{
					this.m_tabs.SetSelectedIndex(i - hiddenCount, true);
				}
			}
		}

		protected override bool OnBackKeyPressed()
		{
			// In the find, recommended and friend search states, the back key goes to that panel
			// and counts as handled. Any other state, or a dialog whose children do not exist yet,
			// falls back to the base handling.
			if (this.m_childrenCreated && this.m_stateMachine != null)
			{
				string state = this.m_stateMachine.GetState();
				if (state == "noGuildFind")
				{
					if (this.m_stateFind != null)
					{
						this.m_stateFind.OnBackButtonPressed();
					}
				}
				else if (state == "noGuildRecommend")
				{
					if (this.m_stateRecommended != null)
					{
						this.m_stateRecommended.OnBackButtonPressed();
					}
				}
				else
				{
					if (!(state == "noGuildFriendSearch"))
					{
						return base.OnBackKeyPressed();
					}
					if (this.m_stateFriendSearch != null)
					{
						this.m_stateFriendSearch.OnBackButtonPressed();
					}
				}
			}
			else
			{
				return base.OnBackKeyPressed();
			}
			return true;
		}

		protected override void OnRemovedFromStage()
		{
			// Undoes each subscription made in OnAddedToStage: the nine guild manager events, the
			// update queue entry, the tabs selection listener and the locale callback. It also
			// ends any tab scroll in progress.
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("onGuildUpdate", new Action<RxGuildEvent>(this.OnGuildUpdate), false);
			RxGuildManager.instance.removeEventListener("onGuildContribute", new Action<RxGuildEvent>(this.OnGuildContribute), false);
			RxGuildManager.instance.removeEventListener("member_list_update", new Action<Event>(this.OnMembershipChange), false);
			RxGuildManager.instance.removeEventListener("guild_grade_change", new Action<Event>(this.SetupStateMachine), false);
			RxGuildManager.instance.removeEventListener("join_guild", new Action<Event>(this.SetupStateMachine), false);
			RxGuildManager.instance.removeEventListener("onGuildCreateError", new Action<Event>(this.OnError), false);
			RxGuildManager.instance.removeEventListener("onGuildPurchaseXpError", new Action<Event>(this.OnError), false);
			RxGuildManager.instance.removeEventListener("guild_invite_event", new Action<Event>(this.UpdateInvites), false);
			RxGuildManager.instance.removeEventListener("GuildInviteDestroyed", new Action<Event>(this.UpdateInvites), false);
			RxUI.RemoveElementFromUpdateQueue(this);
			if (this.m_tabs != null)
			{
				this.m_tabs.removeEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnPanelTabChanged), false);
			}
			RxLocalizationManager.RemoveLocaleChangeCallback(this, new Action<Event>(this.OnLocaleChanged));
			if (this.m_tabsScrollBar != null)
			{
				this.m_tabsScrollBar.EndScroll();
			}
		}

		protected override void OnAddedToStage()
		{
			// Subscriptions exist only while the dialog is on stage. Grade-change and join events
			// go straight to SetupStateMachine, and invite events go to UpdateInvites. The update
			// queue entry lets Update pass deltaTime to the state machine.
			base.OnAddedToStage();
			RxGuildManager.instance.addEventListener("onGuildUpdate", new Action<RxGuildEvent>(this.OnGuildUpdate), false, 0, false);
			RxGuildManager.instance.addEventListener("onGuildContribute", new Action<RxGuildEvent>(this.OnGuildContribute), false, 0, false);
			RxGuildManager.instance.addEventListener("member_list_update", new Action<Event>(this.OnMembershipChange), false, 0, false);
			RxGuildManager.instance.addEventListener("guild_grade_change", new Action<Event>(this.SetupStateMachine), false, 0, false);
			RxGuildManager.instance.addEventListener("join_guild", new Action<Event>(this.SetupStateMachine), false, 0, false);
			RxGuildManager.instance.addEventListener("onGuildCreateError", new Action<Event>(this.OnError), false, 0, false);
			RxGuildManager.instance.addEventListener("onGuildPurchaseXpError", new Action<Event>(this.OnError), false, 0, false);
			RxGuildManager.instance.addEventListener("guild_invite_event", new Action<Event>(this.UpdateInvites), false, 0, false);
			RxGuildManager.instance.addEventListener("GuildInviteDestroyed", new Action<Event>(this.UpdateInvites), false, 0, false);
			RxUI.AddElementToUpdateQueue(this);
			if (this.m_tabs != null)
			{
				this.m_tabs.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnPanelTabChanged), false, 0, true);
			}
			RxLocalizationManager.AddLocaleChangeCallback(this, new Action<Event>(this.OnLocaleChanged));
			if (this.m_tabsScrollBar != null)
			{
				this.m_tabs.SetScrollBarComponent(this.m_tabsScrollBar, false);
			}
		}

		private void OnLocaleChanged(Event e)
		{
			// Only the members and ranking panels are told about a locale change.
			if (this.m_stateTabMembers != null)
			{
				this.m_stateTabMembers.OnLocaleChanged();
			}
			if (this.m_stateTabRanking != null)
			{
				this.m_stateTabRanking.OnLocaleChanged();
			}
		}

		public virtual void UpdateInvites(Event e)
		{
			// Invite events refresh only the invites panel. Without one, as when the player has no
			// guild, the event is logged and otherwise dropped.
			if (this.m_stateTabInvites != null)
			{
				this.m_stateTabInvites.Refresh(null);
				return;
			}
			RxLog.Info("Received a guild invite update that could not update the UI.", null);
		}

		public virtual void OnError(Event e)
		{
			// Only RxGuildErrorEvent instances reach the state machine; other events are ignored.
			RxGuildErrorEvent rxGuildErrorEvent = e as RxGuildErrorEvent;
			if (rxGuildErrorEvent != null)
			{
				this.m_stateMachine.OnEditError(rxGuildErrorEvent);
			}
		}

		public override void Update(double deltaTime)
		{
			base.Update(deltaTime);
			this.m_stateMachine.Update(deltaTime);
		}

		protected override void RunShowAnimation()
		{
			base.RunShowAnimation();
			// OnShowInternal runs on each show after the layout exists. When the layout is not
			// ready yet, OnChildrenCreated makes that call instead.
			if (this.m_childrenCreated)
			{
				this.OnShowInternal();
			}
		}

		protected override void RunHideAnimation()
		{
			base.RunHideAnimation();
			// Mouse input on the dialog and its children is turned off as the hide animation
			// starts.
			this.mouseEnabled = false;
			this.mouseChildren = false;
		}

		/// <summary>
		/// Rebuilds the listed tab labels from s_tabData by evaluating each requirement now,
		/// records the invites row, and hands the provider back to the grid. Example: with ranking
		/// and raids hidden, contribute lands on row 0 and invites, if listed, on row 5.
		/// </summary>
		private void SetupTabs()
		{
			if (!this.m_childrenCreated)
			{
				return;
			}
			this.m_inviteTabIndex = -1;
			if (this.m_tabContent != null && RxGuildDialog.s_tabData != null)
			{
				// Setting length to 0 empties the array in place before refilling it.
				this.m_tabContent.length = 0u;
				for (int i = 0; i < RxGuildDialog.s_tabData.length; i++)
				{
					if (RxGuildDialog.s_tabData[i].requirement == null || RxGuildDialog.s_tabData[i].requirement())
					{
						if (RxGuildDialog.s_tabData[i].state == "guildInvites")
						{
							this.m_inviteTabIndex = (int)this.m_tabContent.length;
						}
						this.m_tabContent.push(RxGuildDialog.s_tabData[i].label);
					}
				}
			}
			if (this.m_tabs != null)
			{
				this.m_tabs.SetDataProvider(this.m_tabDataProvider, null, null);
				if (this.m_tabsScrollBar != null)
				{
					this.m_tabs.SetScrollBarComponent(this.m_tabsScrollBar, false);
				}
			}
		}

		/// <summary>
		/// Called per named layout part. It stores the parts the dialog uses, wires button
		/// callbacks and hides parts it does not show. The create button starts hidden and
		/// UpdateGuild makes it visible.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "guildName")
			{
				this.m_guildName = (element as RxTextLabel);
				return;
			}
			if (name == "guildEmblem")
			{
				this.m_guildIcon = (element as RxBitmap);
				return;
			}
			if (name == "emblem")
			{
				this.m_guildIconContainer = element;
				return;
			}
			if (name == "closeButton")
			{
				this.m_closeButton = (element as RxButton);
				this.m_closeButton.SetCallback(new Action<bool>(this.Hide), null);
				return;
			}
			if (name == "createButton")
			{
				this.m_createButton = (element as RxButton);
				this.m_createButton.SetLocaleId("label_create_guild", null);
				this.m_createButton.SetCallback(delegate()
				{
					Rx3DDialogManager.instance.ShowGuildCreateDialog();
				}, null);
				this.m_createButton.visible = false;
				return;
			}
			if (name == "joinButton")
			{
				this.m_joinButton = (element as RxButton);
				this.m_joinButton.SetApplyDisabledFilters(true);
				this.m_joinButton.SetLocaleId("label_join_guild", null);
				this.m_joinButton.SetCallback(delegate()
				{
					this.m_stateMachine.TransitionTo("noGuildJoin");
				}, null);
				return;
			}
			if (name == "leaveButton")
			{
				this.m_leaveButton = (element as RxButton);
				this.m_leaveButton.SetLocaleId("guild_leave_button", null);
				this.m_leaveButton.SetApplyDisabledFilters(true);
				// Leaving requires confirmation. Alert button 0 sets m_leaving, disables the
				// button with a busy indicator and asks the manager to leave. The outcome arrives
				// later as a guild update handled by UpdateGuild.
				this.m_leaveButton.SetCallback(delegate()
				{
					RxAlert rxAlert = new RxAlert(-1, null, null);
					rxAlert.SetDefaultButton(1);
					rxAlert.SetTitleId("guild_caution_dialog_title", null);
					rxAlert.SetMessageId("guild_leave_dialog_message", null, true, null);
					rxAlert.SetAutoHandleEnterKey(true);
					rxAlert.ShowModal(true, false, -1, false);
					rxAlert.SetButtonClickCallback(delegate(RxAlert dialog, int buttonIndex)
					{
						if (buttonIndex == 0)
						{
							this.m_leaving = true;
							this.m_leaveButton.SetEnabled(false, true);
							this.m_leaveButton.ToggleBusyIndicator(true);
							RxGuildManager.instance.LeaveGuild();
						}
						dialog.Hide(true);
					});
				}, null);
				return;
			}
			if (name == "changeEmblemButton")
			{
				this.m_changeEmblemButton = (element as RxButton);
				this.m_changeEmblemButton.SetLocaleId("guild_button_change_emblem", null);
				// The emblem dialog callback sets m_guildIconChanged regardless of its changed
				// argument, so the next UpdateGuild keeps the current icon.
				this.m_changeEmblemButton.SetCallback(delegate()
				{
					Rx3DDialogManager.instance.ShowGuildEmblemDialog(delegate(bool changed)
					{
						this.m_guildIconChanged = true;
					});
				}, null);
				return;
			}
			if (name == "tabs")
			{
				this.m_tabs = (element as RxDataGrid);
				// The grid receives the provider as soon as it exists, before any SetupTabs call
				// has filled it.
				this.m_tabs.SetDataProvider(this.m_tabDataProvider, null, null);
				this.m_tabs.addEventListener("RxSelectionChanged", new Action<RxUISelectionEvent>(this.OnPanelTabChanged), false, 0, true);
				return;
			}
			if (name == "categoryScrollBar")
			{
				this.m_tabsScrollBar = (element as RxScrollBarBase);
				return;
			}
			if (name == "guildRulesDescription")
			{
				element.visible = false;
				return;
			}
			if (name == "guildRulesHeader")
			{
				element.visible = false;
				return;
			}
			if (name == "state_noGuild_rules")
			{
				element.visible = false;
				return;
			}
			if (name == "state_guild_header")
			{
				this.m_stateGuildHeader = element;
				return;
			}
			if (name == "panelTemplateGuild")
			{
				this.m_panelTemplateGuild = element;
				return;
			}
			if (name == "panelTemplateNoGuild")
			{
				this.m_panelTemplateNoGuild = element;
				return;
			}
			if (name == "surveyButton")
			{
				element.visible = false;
				return;
			}
			if (name == "inviteFriendsButton")
			{
				this.m_inviteFriendsButton = (element as RxButton);
				return;
			}
			if (name == "noGuildOverlay")
			{
				element.visible = false;
				return;
			}
			if (name == "contentContainer")
			{
				this.m_contentContainer = element;
			}
		}

		private void OnInviteFriends()
		{
			Rx3DDialogManager.instance.ShowGuildInviteDialog();
		}

		/// <summary>
		/// Maps a grid row to a state, sends UI telemetry only when the state actually changes, and
		/// then transitions. A new index of -1 means no selection and is ignored.
		/// </summary>
		private void OnPanelTabChanged(RxUISelectionEvent @event)
		{
			if (@event != null && this.m_stateMachine != null && @event.newIndex != -1)
			{
				int tabIndex = @event.newIndex;
				// Maps the visible tab index back to an s_tabData index by skipping hidden entries
				// before it. The loop bound grows with tabIndex, so each hidden tab extends the scan by
				// one. Example: if ranking (0) and raids (1) are hidden and the user picks visible
				// index 0, tabIndex becomes 2 and the state is "guildContribute".
				for (int i = 0; i <= tabIndex; i++)
				{
					if (i < RxGuildDialog.s_tabData.length)
					{
						if (RxGuildDialog.s_tabData[i].requirement != null && !RxGuildDialog.s_tabData[i].requirement())
						{
							tabIndex++;
						}
					}
				}
				// A row beyond the end of s_tabData yields a null state, which skips telemetry and
				// is then passed to TransitionTo.
				string state = ((tabIndex < RxGuildDialog.s_tabData.length) ? RxGuildDialog.s_tabData[tabIndex].state : null) as string;
				if (state != null && this.m_stateMachine.GetState() != state)
				{
					RxTelemetry_UIInfo data = RxUITelemetry.CreateUITelemetryDataObject(null, state, null, null, null, null);
					RxTelemetry.SendUIShowOfferTelemetryEvent(data, null);
				}
				this.m_stateMachine.TransitionTo(state);
			}
		}

		private void OnShowInternal()
		{
			// States are rebuilt first, then everything is refreshed with forced panel updates in
			// show mode. m_showDefaultOnShow is restored afterwards, so a ShowTab request affects
			// only this show.
			this.SetupStateMachine(null);
			this.UpdateGuild(RxGuildManager.instance.GetMyGuild(), true, true, true);
			this.m_showDefaultOnShow = true;
		}

		public override bool HandleKey(uint keyCode)
		{
			// The dialog-enter shortcut and the close-all shortcut both hide the dialog; any other
			// key is reported as unhandled.
			if (keyCode == RxKeyboardShortcuts.SHORTCUT_DIALOG_ENTER || keyCode == RxKeyboardShortcuts.SHORTCUT_CLOSE_ALL_WINDOWS)
			{
				this.Hide(true);
				return true;
			}
			return false;
		}

		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			// On success, the panels are built before OnShowInternal, whose SetupStateMachine call
			// runs SetupStates again. A failed layout hides the dialog without animation arguments
			// set to true.
			if (success)
			{
				this.SetupStates();
				this.OnShowInternal();
				return;
			}
			this.Hide(false);
		}

		/// <summary>
		/// Also forwards the id to an existing ranking panel. If none exists yet, SetupStates
		/// passes the stored id when it creates one.
		/// </summary>
		public virtual void SetRankLeaderboardId(string leaderboardId)
		{
			this.m_rankLeaderboardId = leaderboardId;
			if (this.m_stateTabRanking != null)
			{
				this.m_stateTabRanking.SetLeaderboardId(this.m_rankLeaderboardId);
			}
		}

		public virtual void SetGuildActivityLeaderboardId(string leaderboardId)
		{
			// Stored and forwarded in the same way as the rank leaderboard id.
			this.m_guildActivityLeaderboardId = leaderboardId;
			if (this.m_stateTabRanking != null)
			{
				this.m_stateTabRanking.SetActivityLeaderboardId(this.m_guildActivityLeaderboardId);
			}
		}

		/// <summary>
		/// Opens a tab by state name and stops the next show from replacing it with the default
		/// tab. Unlike RequestStateChange, the name is not checked against STATES.
		/// </summary>
		public virtual void ShowTab(string tabId)
		{
			this.m_showDefaultOnShow = false;
			this.SetTabIndexToState(tabId);
			this.m_stateMachine.TransitionTo(tabId);
		}
	}
}
