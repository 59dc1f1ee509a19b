/*
 * Shows a tab of the guild leaderboard one page at a time. When a combined event leaderboard is
 * active, it switches into an event mode with a description, a countdown and an event button.
 * OnSkinPartAdded wires each named part as it arrives: the arrow buttons request neighbouring
 * pages, and the headers are localized and collected. OnShowPanel requests the manager's current
 * page and calls Refresh, which copies cached records, updates the page label and enters or leaves
 * event mode. RefreshGrid runs on the manager's update event and pushes the records into the grid.
 * Update rewrites the countdown while the panel sits in the UI update queue.
 */
using System;
using engine.core;
using engine.localization;
using engine.social;
using game.localization;
using game.messages.guild;
using game.messages.specialevents;
using game.mission;
using game.specialevents;
using game.ui.controls;
using game.ui.core;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.events;
using flash.display;
using flash.events;
using flash.utils;
using game.ui3d.core;
using game.ui3d.layouts;
using PlayScript;
using _root;

namespace game.ui3d.guilds
{
	public class RxGuildLeaderboardPanel : RxGuildBaseTabPanel
	{
		
		
		private RxTextLabel m_index;
		
		
		private RxButton m_leftButton;
		
		
		private RxButton m_rightButton;
		
		
		private Vector<RxGuild_LeaderboardRecord> m_guildList;
		
		
		private bool m_isSortDescending;
		
		
		private RxButton m_lastWeekButton;
		
		
		private RxTextLabel m_eventDescriptionLabel;
		
		
		private RxTextLabel m_timerLabel;
		
		
		private RxButton m_eventButton;
		
		
		private string m_leaderboardId;
		
		
		/// <summary>
		/// Records whether event mode is currently applied, so Refresh changes the layout only when
		/// the event state flips.
		/// </summary>
		private bool m_isEvent;
		
		
		/// <summary>
		/// Event end time captured on entering event mode; Update counts down to it.
		/// </summary>
		private double m_eventEndDate;
		
		
		private Vector<RxTextLabel> m_headerButtons;
		
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Strong listener on the manager. The grid's childAdded listener below is weak and
				// tags each row renderer.
				RxGuildManager.instance.addEventListener("leaderboardUpdate", new Func<Event, int>(this.RefreshGrid), false, 0, false);
				this.m_grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
			}
		}
		
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Func<Event, int>(this.Refresh), false);
			RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Func<Event, int>(this.RefreshGrid), false);
		}
		
		
		protected virtual int RefreshGrid(Event e = null)
		{
			// Hides the busy indicator on every call, even when no records are cached.
			this.ToggleBusyIndicator(false);
			bool hasGrid = this.m_grid != null;
			if (hasGrid)
			{
				// Saved and restored around the data provider swap so a refresh does not reset the
				// scroll position.
				double scrollPosition = this.m_grid.scrollPosition;
				Vector<RxGuild_LeaderboardRecord> records = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				bool hasRecords = records != null;
				if (hasRecords)
				{
					this.m_content.SetSource(records, true);
					this.m_grid.SetDataProvider(this.m_content, null, null);
					bool hasScrollBar = this.m_scrollBar != null;
					if (hasScrollBar)
					{
						this.m_scrollBar.x = this.m_grid.right;
					}
					this.m_grid.scrollPosition = scrollPosition;
					// Row count shown, or 0 when there is no grid or no cached records.
					return (int)records.length;
				}
			}
			return 0;
		}
		
		
		public virtual new void OnShowPanel()
		{
			// Requests whatever page the manager last recorded for this id, so reopening the tab
			// returns to that page.
			RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId), this.m_leaderboardId, true);
			// With no cached rows, the busy indicator stays up until the update event reaches
			// RefreshGrid, which hides it.
			bool hasNoRows = this.Refresh(null) <= 0;
			if (hasNoRows)
			{
				this.ToggleBusyIndicator(true);
			}
		}
		
		
		private void OnRendererAdded(RxDataGridEvent @event)
		{
			RxGuildListRenderer rxGuildListRenderer = @event.child as RxGuildListRenderer;
			bool isGuildRenderer = rxGuildListRenderer != null;
			if (isGuildRenderer)
			{
				rxGuildListRenderer.SetLeaderboardId(this.m_leaderboardId);
				// This panel always shows the current week; previous weeks open in the separate
				// dialog.
				rxGuildListRenderer.SetDisplayPreviousWeek(false);
			}
		}
		
		
		private new int Refresh(Event e = null)
		{
			Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
			bool hasLeaderboard = leaderboard != null;
			if (hasLeaderboard)
			{
				// Setting the length first drops stale entries past the new count. A null
				// leaderboard leaves the old contents and count in place.
				this.m_guildList.length = leaderboard.length;
				for (int i = 0; i < leaderboard.length; i++)
				{
					this.m_guildList[i] = leaderboard[i];
				}
			}
			this.ToggleBusyIndicator(false);
			base.Refresh(e);
			bool hasIndexLabel = this.m_index != null;
			if (hasIndexLabel)
			{
				// The page is zero-based but shown one-based: page 2 of 5 displays "3 / 5".
				this.m_index.text = (RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) + 1) + " / " + RxGuildLeaderboardManager.instance.GetNumPages(this.m_leaderboardId);
			}
			// Event mode applies only when guild and event leaderboards are not shown separately
			// and a leaderboard event is running.
			bool eventActive = !RxGuildLeaderboardManager.GetShowSeparateGuildAndEventLeaderboards() && RxSpecialEventsManager.instance.IsLeaderboardEventActive();
			bool hasLastWeekButton = this.m_lastWeekButton != null;
			if (hasLastWeekButton)
			{
				// Entering event mode: the last-week button is hidden, the event description and
				// timer appear, and the panel joins the update queue so Update can drive the
				// countdown.
				bool eventStarting = eventActive && !this.m_isEvent;
				if (eventStarting)
				{
					this.m_isEvent = true;
					this.m_lastWeekButton.visible = false;
					RxSpecialEvent_EventScheduleData leaderboardEventData = RxSpecialEventsManager.instance.GetLeaderboardEventData("event");
					RxSpecialEvent_LeaderboardData leaderboardDataForType = RxSpecialEventsManager.instance.GetLeaderboardDataForType("event");
					this.m_eventDescriptionLabel.visible = true;
					this.m_eventDescriptionLabel.SetLocaleId(leaderboardDataForType.leaderboardDescription, null, false);
					this.m_timerLabel.visible = true;
					this.m_eventEndDate = leaderboardEventData.endDate;
					RxUI.AddElementToUpdateQueue(this);
					this.m_eventButton.visible = true;
					this.m_eventButton.SetLocaleId(leaderboardEventData.announceaccept_id, null);
					// Enabled only once a specific mission is completed and the player is in the
					// hub. The branches below re-check this on each Refresh while the event stays
					// active.
					this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
					this.m_eventButton.SetCallback(delegate ()
					{
						// The schedule data captured when event mode began supplies the dialog id
						// and context.
						Rx3DDialogManager.instance.ShowGamePanel(leaderboardEventData.announcedialog_id, leaderboardEventData.announcedialog_context, null, -1, true);
					}, null);
				}
				else
				{
					// Leaving event mode hides the event button and the last-week button, but
					// leaves the description and timer visible.
					bool eventEnding = !eventActive && this.m_isEvent;
					if (eventEnding)
					{
						this.m_isEvent = false;
						this.m_lastWeekButton.visible = false;
						this.m_eventDescriptionLabel.visible = true;
						this.m_timerLabel.visible = true;
						this.m_eventButton.visible = false;
					}
					else
					{
						bool updatesEventButton = eventActive && this.m_eventButton != null;
						if (updatesEventButton)
						{
							this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
						}
					}
				}
			}
			else
			{
				bool updatesEventButton = eventActive && this.m_eventButton != null;
				if (updatesEventButton)
				{
					this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
				}
			}
			// Length of the copied list, for example 50 when the manager returned 50 records.
			return (int)this.m_guildList.length;
		}
		
		
		public override void Update(double deltaTime)
		{
			// Counts down to the event end in event mode, otherwise to the next weekly leaderboard
			// reset. Nothing is written when there is no label or the end time is not positive.
			double endTime = (!this.m_isEvent) ? RxGuildManager.instance.GetNextLeaderboardReset() : this.m_eventEndDate;
			bool showsTimer = this.m_timerLabel != null && endTime > 0.0;
			if (showsTimer)
			{
				double now = RxDate.Now(true);
				this.m_timerLabel.text = RxLocalizationManager.GetStringByName("dialog_special_event_time_remaining", null) + " " + RxLocalizedDate.GetDateString(endTime, now, 105, false);
			}
		}
		
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			bool isLeftButton = name == "buttonLeft";
			if (isLeftButton)
			{
				this.m_leftButton = (element as RxButton);
				this.m_leftButton.SetCallback(delegate ()
				{
					// From page 0 the result is -1, so the click does nothing.
					int previousPage = RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) - 1;
					bool hasPreviousPage = previousPage >= 0;
					if (hasPreviousPage)
					{
						this.ToggleBusyIndicator(true);
						RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)previousPage, this.m_leaderboardId, false);
					}
				}, null);
			}
			else
			{
				bool isRightButton = name == "buttonRight";
				if (isRightButton)
				{
					this.m_rightButton = (element as RxButton);
					this.m_rightButton.FlipBackgroundImage(true, false);
					this.m_rightButton.SetCallback(delegate ()
					{
						int nextPage = RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) + 1;
						// With 5 pages, a click on page index 4 gives 5, which is not below 5, so
						// no request is made.
						bool hasNextPage = nextPage < RxGuildLeaderboardManager.instance.GetNumPages(this.m_leaderboardId);
						if (hasNextPage)
						{
							this.ToggleBusyIndicator(true);
							RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)nextPage, this.m_leaderboardId, false);
						}
					}, null);
				}
				else
				{
					bool isIndexLabel = name == "index";
					if (isIndexLabel)
					{
						this.m_index = (element as RxTextLabel);
					}
					else
					{
						bool isPlaceColumn = name == "columnBg1";
						if (isPlaceColumn)
						{
							this.SetupColumnHeader(element as RxTextLabel, "guild_label_place");
						}
						else
						{
							bool isNameColumn = name == "columnBg2";
							if (isNameColumn)
							{
								this.SetupColumnHeader(element as RxTextLabel, "guild_label_guild_name");
							}
							else
							{
								bool isScoreColumn = name == "columnBg4";
								if (isScoreColumn)
								{
									// The score header depends on whether guild and event
									// leaderboards are shown separately.
									string localeId = (!RxGuildLeaderboardManager.GetShowSeparateGuildAndEventLeaderboards()) ? "guild_label_score" : "guild_label_xp_score";
									this.SetupColumnHeader(element as RxTextLabel, localeId);
								}
								else
								{
									bool isEventDescriptionLabel = name == "eventDescriptionLabel";
									if (isEventDescriptionLabel)
									{
										this.m_eventDescriptionLabel = (element as RxTextLabel);
										this.m_eventDescriptionLabel.SetLocaleId("guild_leaderboard_description", null, false);
									}
									else
									{
										bool isTimerLabel = name == "timerLabel";
										if (isTimerLabel)
										{
											this.m_timerLabel = (element as RxTextLabel);
										}
										else
										{
											bool isLastWeekButton = name == "top100Prev";
											if (isLastWeekButton)
											{
												this.m_lastWeekButton = (element as RxButton);
												this.m_lastWeekButton.SetLocaleId("guild_leaderboards_prev", null);
												this.m_lastWeekButton.SetCallback(delegate ()
												{
													// Opens the previous-week dialog for this panel's
													// leaderboard id.
													Rx3DDialogManager.instance.ShowGuildLeaderboardDialog(this.m_leaderboardId);
												}, null);
												// Starts hidden; the event mode branches in Refresh
												// also keep it hidden.
												this.m_lastWeekButton.visible = false;
											}
											else
											{
												bool isEventButton = name == "eventButton";
												if (isEventButton)
												{
													this.m_eventButton = (element as RxButton);
													// Stays hidden until Refresh enters event mode.
													this.m_eventButton.visible = false;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		
		private void SetupColumnHeader(RxTextLabel header, string localeId)
		{
			// A missing header is skipped and not added to m_headerButtons.
			bool hasHeader = header != null;
			if (hasHeader)
			{
				header.SetLocaleId(localeId, null, false);
				this.m_headerButtons.push(header);
			}
		}
		
		
		public virtual void SetLeaderboardId(string leaderboardId)
		{
			// Only stores the id. Requests and lookups that use it happen later, in OnShowPanel,
			// Refresh, RefreshGrid and the page buttons.
			this.m_leaderboardId = leaderboardId;
		}
	}
}
