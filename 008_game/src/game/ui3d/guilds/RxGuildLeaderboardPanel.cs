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
	/// <summary>
	/// Tab panel that pages through the current-week rankings and shows a countdown to either the
	/// weekly reset or the end of a running leaderboard event.
	/// </summary>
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
		
		
		private bool m_isEvent;
		
		
		private double m_eventEndDate;
		
		
		private Vector<RxTextLabel> m_headerButtons;
		
		
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			bool flag = success;
			if (flag)
			{
				RxGuildManager.instance.addEventListener("leaderboardUpdate", new Func<Event, int>(this.RefreshGrid), false, 0, false);
				this.m_grid.addEventListener("childAdded", new Action<RxDataGridEvent>(this.OnRendererAdded), false, 0, true);
			}
		}
		
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Removing a listener needs the same handler that was added; the RefreshGrid listener
			// is the one added in OnChildrenCreated.
			RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Func<Event, int>(this.Refresh), false);
			RxGuildManager.instance.removeEventListener("leaderboardUpdate", new Func<Event, int>(this.RefreshGrid), false);
		}
		
		
		protected virtual int RefreshGrid(Event e = null)
		{
			// The busy indicator is cleared even when no data arrived, so a failed update does not
			// leave it spinning.
			this.ToggleBusyIndicator(false);
			bool flag = this.m_grid != null;
			if (flag)
			{
				double scrollPosition = (double)this.m_grid.scrollPosition;
				Vector<RxGuild_LeaderboardRecord> array = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
				bool flag2 = array != null;
				if (flag2)
				{
					this.m_content.SetSource(array, true);
					this.m_grid.SetDataProvider(this.m_content, null, null);
					bool flag3 = this.m_scrollBar != null;
					if (flag3)
					{
						this.m_scrollBar.x = this.m_grid.right;
					}
					this.m_grid.scrollPosition = scrollPosition;
					return (int)array.length;
				}
			}
			return 0;
		}
		
		
		public virtual new void OnShowPanel()
		{
			// Asks again for the page last stored for this leaderboard, so returning to the tab
			// keeps the user on the same page.
			RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId), this.m_leaderboardId, true);
			// The busy indicator is shown only when no cached rows exist yet.
			bool flag = this.Refresh(null) <= 0;
			if (flag)
			{
				this.ToggleBusyIndicator(true);
			}
		}
		
		
		private void OnRendererAdded(RxDataGridEvent @event)
		{
			RxGuildListRenderer rxGuildListRenderer = @event.child as RxGuildListRenderer;
			bool flag = rxGuildListRenderer != null;
			if (flag)
			{
				rxGuildListRenderer.SetLeaderboardId(this.m_leaderboardId);
				rxGuildListRenderer.SetDisplayPreviousWeek(false);
			}
		}
		
		
		/// <summary>
		/// Copies the cached records into m_guildList and returns how many there are. It also
		/// updates the page label and switches the panel between normal and event mode.
		/// </summary>
		private new int Refresh(Event e = null)
		{
			Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(this.m_leaderboardId, true);
			bool flag = leaderboard != null;
			if (flag)
			{
				// The length is set first so that rows left over from an earlier, longer page are
				// dropped.
				this.m_guildList.length = leaderboard.length;
				for (int i = 0; i < leaderboard.length; i++)
				{
					this.m_guildList[i] = leaderboard[i];
				}
			}
			this.ToggleBusyIndicator(false);
			base.Refresh(e);
			bool flag2 = this.m_index != null;
			bool flag3 = flag2;
			bool flag4 = flag3;
			if (flag4)
			{
				// Pages are stored from zero but shown from one, so page 0 of 4 reads "1 / 4".
				this.m_index.text = (RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) + 1) + " / " + RxGuildLeaderboardManager.instance.GetNumPages(this.m_leaderboardId);
			}
			// Event mode applies only when guild and event boards are shared and a leaderboard
			// event is running.
			bool flag5 = !RxGuildLeaderboardManager.GetShowSeparateGuildAndEventLeaderboards() && RxSpecialEventsManager.instance.IsLeaderboardEventActive();
			bool flag6 = this.m_lastWeekButton != null;
			bool flag7 = flag6;
			bool flag8 = flag7;
			if (flag8)
			{
				// m_isEvent stops this block from running again on each refresh; it runs only when
				// event mode starts.
				bool flag9 = flag5 && !this.m_isEvent;
				bool flag10 = flag9;
				bool flag11 = flag10;
				if (flag11)
				{
					this.m_isEvent = true;
					this.m_lastWeekButton.visible = false;
					RxSpecialEvent_EventScheduleData leaderboardEventData = RxSpecialEventsManager.instance.GetLeaderboardEventData("event");
					RxSpecialEvent_LeaderboardData leaderboardDataForType = RxSpecialEventsManager.instance.GetLeaderboardDataForType("event");
					this.m_eventDescriptionLabel.visible = true;
					this.m_eventDescriptionLabel.SetLocaleId(leaderboardDataForType.leaderboardDescription, null, false);
					this.m_timerLabel.visible = true;
					this.m_eventEndDate = leaderboardEventData.endDate;
					// Adds this panel to the UI update queue so Update refreshes the countdown
					// each frame.
					RxUI.AddElementToUpdateQueue(this);
					this.m_eventButton.visible = true;
					this.m_eventButton.SetLocaleId(leaderboardEventData.announceaccept_id, null);
					// The event button can be used only after the named mission is complete and
					// while the player is in the hub.
					this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
					this.m_eventButton.SetCallback(delegate ()
					{
						Rx3DDialogManager.instance.ShowGamePanel(leaderboardEventData.announcedialog_id, leaderboardEventData.announcedialog_context, null, -1, true);
					}, null);
				}
				else
				{
					bool flag12 = !flag5 && this.m_isEvent;
					bool flag13 = flag12;
					bool flag14 = flag13;
					if (flag14)
					{
						// Leaving event mode hides only the event button; the description and
						// timer labels stay visible.
						this.m_isEvent = false;
						this.m_lastWeekButton.visible = false;
						this.m_eventDescriptionLabel.visible = true;
						this.m_timerLabel.visible = true;
						this.m_eventButton.visible = false;
					}
					else
					{
						// While an event stays active, the button's enabled state is checked again
						// on every refresh, because mission progress or the hub state may have
						// changed.
						bool flag15 = flag5 && this.m_eventButton != null;
						bool flag16 = flag15;
						bool flag17 = flag16;
						if (flag17)
						{
							this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
						}
					}
				}
			}
			else
			{
				bool flag18 = flag5 && this.m_eventButton != null;
				bool flag19 = flag18;
				bool flag20 = flag19;
				if (flag20)
				{
					this.m_eventButton.enabled = (RxMissionManager.instance.IsMissionCompleted("main_090_beat_b01m03b") && RxMain.InHub());
				}
			}
			return (int)this.m_guildList.length;
		}
		
		
		public override void Update(double deltaTime)
		{
			// Counts down to the event end while in event mode, otherwise to the next weekly
			// reset; a value of 0 or less leaves the label unchanged.
			double num = (!this.m_isEvent) ? RxGuildManager.instance.GetNextLeaderboardReset() : this.m_eventEndDate;
			bool flag = this.m_timerLabel != null && num > 0.0;
			bool flag2 = flag;
			if (flag2)
			{
				double num2 = RxDate.Now(true);
				this.m_timerLabel.text = RxLocalizationManager.GetStringByName("dialog_special_event_time_remaining", null) + " " + RxLocalizedDate.GetDateString(num, num2, 105, false);
			}
		}
		
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			bool flag = name == "buttonLeft";
			bool flag2 = flag;
			bool flag3 = flag2;
			if (flag3)
			{
				this.m_leftButton = (element as RxButton);
				this.m_leftButton.SetCallback(delegate ()
				{
					int num = RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) - 1;
					// The left button does nothing on the first page, and the right button does
					// nothing on the last page.
					bool flag9 = num >= 0;
					if (flag9)
					{
						this.ToggleBusyIndicator(true);
						RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)num, this.m_leaderboardId, false);
					}
				}, null);
			}
			else
			{
				bool flag4 = name == "buttonRight";
				bool flag5 = flag4;
				bool flag6 = flag5;
				if (flag6)
				{
					this.m_rightButton = (element as RxButton);
					// The right button reuses the left arrow image, mirrored horizontally.
					this.m_rightButton.FlipBackgroundImage(true, false);
					this.m_rightButton.SetCallback(delegate ()
					{
						int num = RxGuildLeaderboardManager.instance.GetPage(this.m_leaderboardId) + 1;
						bool flag9 = num < RxGuildLeaderboardManager.instance.GetNumPages(this.m_leaderboardId);
						if (flag9)
						{
							this.ToggleBusyIndicator(true);
							RxGuildLeaderboardManager.instance.RequestTopGuilds((uint)num, this.m_leaderboardId, false);
						}
					}, null);
				}
				else
				{
					bool flag7 = name == "index";
					bool flag8 = flag7;
					bool flag9 = flag8;
					if (flag9)
					{
						this.m_index = (element as RxTextLabel);
					}
					else
					{
						bool flag10 = name == "columnBg1";
						bool flag11 = flag10;
						bool flag12 = flag11;
						if (flag12)
						{
							this.SetupColumnHeader(element as RxTextLabel, "guild_label_place");
						}
						else
						{
							bool flag13 = name == "columnBg2";
							bool flag14 = flag13;
							bool flag15 = flag14;
							if (flag15)
							{
								this.SetupColumnHeader(element as RxTextLabel, "guild_label_guild_name");
							}
							else
							{
								bool flag16 = name == "columnBg4";
								bool flag17 = flag16;
								bool flag18 = flag17;
								if (flag18)
								{
									// The score column label depends on whether guild and event
									// leaderboards are shown separately.
									string localeId = (!RxGuildLeaderboardManager.GetShowSeparateGuildAndEventLeaderboards()) ? "guild_label_score" : "guild_label_xp_score";
									this.SetupColumnHeader(element as RxTextLabel, localeId);
								}
								else
								{
									bool flag19 = name == "eventDescriptionLabel";
									bool flag20 = flag19;
									bool flag21 = flag20;
									if (flag21)
									{
										this.m_eventDescriptionLabel = (element as RxTextLabel);
										this.m_eventDescriptionLabel.SetLocaleId("guild_leaderboard_description", null, false);
									}
									else
									{
										bool flag22 = name == "timerLabel";
										bool flag23 = flag22;
										bool flag24 = flag23;
										if (flag24)
										{
											this.m_timerLabel = (element as RxTextLabel);
										}
										else
										{
											bool flag25 = name == "top100Prev";
											bool flag26 = flag25;
											bool flag27 = flag26;
											if (flag27)
											{
												this.m_lastWeekButton = (element as RxButton);
												this.m_lastWeekButton.SetLocaleId("guild_leaderboards_prev", null);
												this.m_lastWeekButton.SetCallback(delegate ()
												{
													Rx3DDialogManager.instance.ShowGuildLeaderboardDialog(this.m_leaderboardId);
												}, null);
												// The previous-week button starts hidden, and
												// Refresh hides it again when switching modes.
												this.m_lastWeekButton.visible = false;
											}
											else
											{
												bool flag28 = name == "eventButton";
												bool flag29 = flag28;
												bool flag30 = flag29;
												if (flag30)
												{
													this.m_eventButton = (element as RxButton);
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
			bool flag = header != null;
			if (flag)
			{
				header.SetLocaleId(localeId, null, false);
				this.m_headerButtons.push(header);
			}
		}
		
		
		public virtual void SetLeaderboardId(string leaderboardId)
		{
			this.m_leaderboardId = leaderboardId;
		}
	}
}
