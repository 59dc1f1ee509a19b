/*
 * Shows a guild's standing on two leaderboards: the score one (type "guild") and the activity one
 * (type "guild_activity"). Each has a rank label, a reset countdown, and reward rows for the
 * current and the next better tier. Skin parts arrive by name through OnSkinPartAdded, which
 * stores them in fields and hides reward widgets until there is data for them. While the panel is
 * on stage, a "guild_rank_change" listener redraws ranks and rewards through UpdateRank, and
 * Update refreshes both countdowns every frame. Reward tiers come from the leaderboard rewards
 * CSV, whose rank1 to rank12 columns hold cumulative upper rank bounds per leaderboard event id;
 * GetInfoForRank turns a rank into a tier.
 */
using System;
using PlayScript;
using _root;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.social;
using engine.localization;
using game.ui3d.core;
using game.ui3d.controls;
using game.specialevents;
using game.messages.specialevents;
using game.localization;
using game.asset;
using game.network;
using game.inventory;
using _System = global::System;
using _fl = global::flash;
using _flash = global::flash;
using _net = global::flash.net;
using _ElraTo_UI = global::game.ui3d;
using _ElraTo_UI_Core = global::game.ui3d.core;
using Array = _root.Array;
using Math = _root.Math;

using _ElraTo_UI_Controls = global::game.ui3d.controls;
using _ElraTo_Data = global::game.data;


using _ElraTo_Engine = global::engine;
using _ElraTo_Event = global::game.events;
using _ElraTo_Managers = global::game.managers;








using _ElraTo_Core_Interfaces = global::game.core;




namespace game.ui3d.guilds
{
	/// <summary>
	/// Most fields come in two parallel sets, one for the score leaderboard and one for the
	/// activity leaderboard, and each set has its own helpers for rewards and hiding.
	/// </summary>
	public class RxGuildRankingPanel : RxGuildBaseEditPanel
	{
		/// <summary>
		/// Container for the score rank and rewards; UpdateRank shows it while a "guild"
		/// leaderboard event is active and hides it otherwise, showing the no-score panel in its
		/// place.
		/// </summary>
		private   RxUI3DElement m_leaderboardRankBox;
		private   RxTextLabel m_leaderboardTimerResetLabel;
		private   RxTextLabel m_leaderboardTimerResetTimeField;

		private   RxTextLabel m_curRewardsLabel;
		private   RxTextLabel m_curRewardsRanksLabel;
		private   RxTextLabel m_nextRewardsLabel;
		private   RxTextLabel m_nextRewardsRanksLabel;

		/// <summary>
		/// Reward slots for the tier the guild is in now. Skin parts curReward1 to curReward3 are
		/// stored at index 0 to 2, and the slot loops run over every stored index.
		/// </summary>
		private   Array m_curItemRewards = new Array();
		/// <summary>
		/// Reward slots for the next better tier, filled from nextReward1 to nextReward3 in the
		/// same index order.
		/// </summary>
		private   Array m_nextItemRewards = new Array();

		private   RxTextLabel m_newRankLabel;
		private   RxTextLabel m_newRankActivityLabel;

		/// <summary>
		/// Shown in place of the score rank box when no score leaderboard event is active.
		/// </summary>
		private   RxUI3DElement m_noGuildScoreLeaderboardPanel;

		private   RxUI3DElement m_leaderboardActivityRankBox;
		private   RxTextLabel m_leaderboardActivityTimerResetLabel;
		private   RxTextLabel m_leaderboardActivityTimerResetTimeField;

		private   RxTextLabel m_curActivityRewardsLabel;
		private   RxTextLabel m_curActivityRewardsRanksLabel;
		private   RxTextLabel m_nextActivityRewardsLabel;
		private   RxTextLabel m_nextActivityRewardsRanksLabel;

		/// <summary>
		/// Activity counterparts of the current and next reward slot arrays, filled from the
		/// curActivityReward and nextActivityReward skin parts.
		/// </summary>
		private   Array m_curActivityItemRewards = new Array();
		private   Array m_nextActivityItemRewards = new Array();

		private   RxUI3DElement m_noGuildActivityLeaderboardPanel;

		/// <summary>
		/// Id passed to RequestRankUpdate by Reset and SetLeaderboardId; reward lookups do not read
		/// it and fetch the event id from the special events manager instead.
		/// </summary>
		private   string m_leaderboardId;
		/// <summary>
		/// Activity counterpart: SetActivityLeaderboardId requests a position through the guild
		/// leaderboard manager, while Reset sends it through RequestRankUpdate.
		/// </summary>
		private   string m_activityLeaderboardId;
		
		// ===========================================================
		// Constructor
		// ===========================================================        
		public RxGuildRankingPanel():base("panels/RankingPanel")
		{
			// The base loads the skin at "panels/RankingPanel"; automatic positioning is switched
			// off for this panel.
			m_autoPosition = false;
		}        

		/// <summary>
		/// Gives a reward slot a fixed flag set and hides it; UpdateRankRewardsFor shows it again
		/// only when it receives an item.
		/// </summary>
		private void ConfigureRewardSlot(RxEquipmentSlot slot)
		{
			slot.ConfigureFlags(49964u);
			slot.visible = false;
		}

		/// <summary>
		/// Called per named skin part, and names not listed are ignored. Static labels get their
		/// locale ids here, timer fields start with empty text, reward labels start hidden, and
		/// reward slots are stored by position and configured.
		/// </summary>
		protected   override   void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);

			if (name == "guildScoreLeaderboardPanel")
			{
				m_leaderboardRankBox = element;
			}
			else if (name == "guildScoreLeaderboardPanelLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_leaderboard_activity");
			}
			else if (name == "newRank")
			{                
				m_newRankLabel = element as RxTextLabel;
			}
			else if (name == "newRankActivity")
			{
				m_newRankActivityLabel = element as RxTextLabel;
			}			
			else if (name == "leaderboardRankLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_leaderboard_rank");
			}
			else if (name == "leaderboardDescriptionLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_leaderboard_description");
			}			
			else if (name == "leaderboardTimerResetLabel")
			{
				m_leaderboardTimerResetLabel = element as RxTextLabel;
				m_leaderboardTimerResetLabel.text = string.Empty;
			}
			else if (name == "leaderboardTimerResetTimeField")
			{
				m_leaderboardTimerResetTimeField = element as RxTextLabel;
				m_leaderboardTimerResetTimeField.text = string.Empty;
			}
			else if (name == "curReward1")
			{
				// Slot N goes to index N-1, so UpdateRankRewardsFor pairs it with the N-th parsed
				// reward item.
				m_curItemRewards[0] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curItemRewards[0]);
			}
			else if (name == "curReward2")
			{
				m_curItemRewards[1] =(element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curItemRewards[1]);
			}
			else if (name == "curReward3")
			{
				m_curItemRewards[2] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curItemRewards[2]);
			}
			else if (name == "nextReward1")
			{
				m_nextItemRewards[0] = (element as RxEquipmentSlot);			
				ConfigureRewardSlot((RxEquipmentSlot)m_nextItemRewards[0]);
			}
			else if (name == "nextReward2")
			{
				m_nextItemRewards[1] = (element as RxEquipmentSlot);			
				ConfigureRewardSlot((RxEquipmentSlot)m_nextItemRewards[1]);
			}
			else if (name == "nextReward3")
			{
				m_nextItemRewards[2] = (element as RxEquipmentSlot);			
				ConfigureRewardSlot((RxEquipmentSlot)m_nextItemRewards[2]);
			}
			else if (name == "leaderboardCurrentRewardsLabel")
			{
				// Stays hidden until UpdateRankRewards finds a non-empty reward string for the
				// guild's tier.
				m_curRewardsLabel = (element as RxTextLabel);
				m_curRewardsLabel.SetLocaleId("guild_label_leaderboard_current_rewards");
				m_curRewardsLabel.visible = false;
			}
			else if (name == "leaderboardCurrentRewardsRanksLabel")
			{
				// Its text is written later by SetRanksLabelForRange from the tier's rank range.
				m_curRewardsRanksLabel = (element as RxTextLabel);
				m_curRewardsRanksLabel.visible = false;
			}
			else if (name == "leaderboardNextRewardsLabel")
			{
				m_nextRewardsLabel = (element as RxTextLabel);
				m_nextRewardsLabel.SetLocaleId("guild_label_leaderboard_next_rewards");
				m_nextRewardsLabel.visible = false;
			}
			else if (name == "leaderboardNextRewardsRanksLabel")
			{
				m_nextRewardsRanksLabel = (element as RxTextLabel);
				m_nextRewardsRanksLabel.visible = false;
			}
			else if (name == "leaderboardButton")
			{
				((element as RxButton)).SetCallback(OnLeaderboardButtonClicked);
			}
			else if (name == "noGuildScorePanel")
			{
				// Counterpart of the score rank box, made visible when no "guild" leaderboard
				// event exists.
				m_noGuildScoreLeaderboardPanel = element;
			}
			else if (name == "guildActivityLeaderboardPanel")
			{
				m_leaderboardActivityRankBox = element;
			}
			else if (name == "guildActivityLeaderboardPanelLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_activity_leaderboard_title");
			}
			else if (name == "leaderboardActivityRankLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_leaderboard_rank");
			}
			else if (name == "leaderboardGuildActivityLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_activity_leaderboard_title");
			}
			else if (name == "leaderboardActivityDescriptionLabel")
			{
				((element as RxTextLabel)).SetLocaleId("guild_label_activity_leaderboard_description");
			}
			else if (name == "leaderboardActivityTimerResetLabel")
			{
				// Activity countdown label; Update fills it only while a "guild_activity" event is
				// active.
				m_leaderboardActivityTimerResetLabel = element as RxTextLabel;
				m_leaderboardActivityTimerResetLabel.text = string.Empty;
			}
			else if (name == "leaderboardActivityTimerResetTimeField")
			{
				m_leaderboardActivityTimerResetTimeField = element as RxTextLabel;
				m_leaderboardActivityTimerResetTimeField.text = string.Empty;
			}
			else if (name == "curActivityReward1")
			{
				// Activity reward slots follow the same rule: slot N is stored at index N-1.
				m_curActivityItemRewards[0] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curActivityItemRewards[0]);
			}
			else if (name == "curActivityReward2")
			{
				m_curActivityItemRewards[1] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curActivityItemRewards[1]);
			}
			else if (name == "curActivityReward3")
			{
				m_curActivityItemRewards[2] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_curActivityItemRewards[2]);
			}
			else if (name == "nextActivityReward1")
			{
				m_nextActivityItemRewards[0] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_nextActivityItemRewards[0]);
			}
			else if (name == "nextActivityReward2")
			{
				m_nextActivityItemRewards[1] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_nextActivityItemRewards[1]);
			}
			else if (name == "nextActivityReward3")
			{
				m_nextActivityItemRewards[2] = (element as RxEquipmentSlot);				
				ConfigureRewardSlot((RxEquipmentSlot)m_nextActivityItemRewards[2]);
			}
			else if (name == "leaderboardActivityCurrentRewardsLabel")
			{
				m_curActivityRewardsLabel = (element as RxTextLabel);
				m_curActivityRewardsLabel.SetLocaleId("guild_label_leaderboard_current_rewards");
				m_curActivityRewardsLabel.visible = false;
			}
			else if (name == "leaderboardActivityCurrentRewardsRanksLabel")
			{
				m_curActivityRewardsRanksLabel = (element as RxTextLabel);
				m_curActivityRewardsRanksLabel.visible = false;
			}
			else if (name == "leaderboardActivityNextRewardsLabel")
			{
				m_nextActivityRewardsLabel = (element as RxTextLabel);
				m_nextActivityRewardsLabel.SetLocaleId("guild_label_leaderboard_next_rewards");
				m_nextActivityRewardsLabel.visible = false;
			}
			else if (name == "leaderboardActivityNextRewardsRanksLabel")
			{
				m_nextActivityRewardsRanksLabel = (element as RxTextLabel);
				m_nextActivityRewardsRanksLabel.visible = false;
			}
			else if (name == "leaderboardActivityButton")
			{
				((element as RxButton)).SetCallback(OnLeaderboardActivityButtonClicked);
			}        
			else if (name == "noGuildActivityPanel")
			{
				m_noGuildActivityLeaderboardPanel = element;
			}
		}

        /// <summary>
        /// Opens the shared leaderboard dialog on the score leaderboard; the activity button's
        /// handler differs only in the first argument.
        /// </summary>
        private void OnLeaderboardButtonClicked()
        {
            Rx3DDialogManager.instance.ShowLeaderboardPanel("guild", "guild");
        }        

        private void OnLeaderboardActivityButtonClicked()
        {
            Rx3DDialogManager.instance.ShowLeaderboardPanel("guild_activity", "guild");
        }        

		/// <summary>
		/// Rebuilds the rank texts so the number and place suffix use strings of the current
		/// language; does nothing when the player has no guild.
		/// </summary>
		public   virtual   void OnLocaleChanged()
		{
			UpdateRankLabels(RxGuildManager.instance.GetMyGuild());
		}

		public   override   void OnError(RxGuildErrorEvent e)
		{
			base.OnError(e);
		}

		/// <summary>
		/// Left empty: rank and reward content is driven by the guild_rank_change event and by the
		/// per-frame Update.
		/// </summary>
		public   override   void UpdateData(RxGuildData data, bool isForce)
		{
			
		}

		public   override   void OnGuildUpdate()
		{
		}

		/// <summary>
		/// Runs every frame and rebuilds both countdowns from the current time, reapplying the
		/// reset locale id each time. The score reset time comes from the guild manager, and the
		/// activity reset time from the active activity event. Without a guild, all four timer
		/// widgets are hidden.
		/// </summary>
		public   override   void Update(double deltaTime)
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null)
			{
				double now = RxDate.Now(false);
				// Seconds from now to the next score reset; both timers format their seconds with
				// the same fixed format code.
				int secondsUntilScoreReset = RxDate.GetSecondsFromAUntilB(now, RxGuildManager.instance.GetNextLeaderboardReset());

				if (m_leaderboardTimerResetLabel != null)
				{
					m_leaderboardTimerResetLabel.SetLocaleId("guild_label_leaderboard_reset");
					m_leaderboardTimerResetLabel.visible = true;
				}

				if (m_leaderboardTimerResetTimeField != null)
				{
					m_leaderboardTimerResetTimeField.text = (RxLocalizedDate.ConvertSecondsToString(secondsUntilScoreReset, 102, false));
					m_leaderboardTimerResetTimeField.visible = true;
				}

				// With no active activity event, the activity timer widgets keep their last state:
				// empty text from OnSkinPartAdded until an event has been seen.
				RxSpecialEvent_LeaderboardData activityLeaderboard = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("guild_activity");
				if (activityLeaderboard != null)
				{
					RxSpecialEvent_EventScheduleData activityEventData = RxSpecialEventsManager.instance.GetEventData(activityLeaderboard.eventId);
					// The activity countdown runs to the end date of the active activity event
					// rather than to the guild manager's reset time.
					int secondsUntilActivityReset = RxDate.GetSecondsFromAUntilB(now, activityEventData.endDate);

					if (m_leaderboardActivityTimerResetLabel != null)
					{
						m_leaderboardActivityTimerResetLabel.SetLocaleId("guild_label_leaderboard_reset");
						m_leaderboardActivityTimerResetLabel.visible = true;
					}

					if (m_leaderboardActivityTimerResetTimeField != null)
					{
						m_leaderboardActivityTimerResetTimeField.text = (RxLocalizedDate.ConvertSecondsToString(secondsUntilActivityReset, 102, false));
						m_leaderboardActivityTimerResetTimeField.visible = true;
					}
				}				
			}
			else
			{
				if (m_leaderboardTimerResetLabel != null)
				{
					m_leaderboardTimerResetLabel.visible = false;
				}

				if (m_leaderboardTimerResetTimeField != null)
				{
					m_leaderboardTimerResetTimeField.visible = false;
				}

				if (m_leaderboardActivityTimerResetLabel != null)
				{
					m_leaderboardActivityTimerResetLabel.visible = false;
				}

				if (m_leaderboardActivityTimerResetTimeField != null)
				{
					m_leaderboardActivityTimerResetTimeField.visible = false;
				}
			}
		}

		/// <summary>
		/// Asks the guild for fresh ranks on each leaderboard id set so far; ids still null are
		/// skipped, and nothing is sent without a guild.
		/// </summary>
		public   virtual   void Reset()
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null)
			{
				if (m_leaderboardId != null)
				{
					guild.RequestRankUpdate(m_leaderboardId);
				}

				if (m_activityLeaderboardId != null)
				{
					guild.RequestRankUpdate(m_activityLeaderboardId);
				}
			}
		}

		/// <summary>
		/// Handler for guild_rank_change; the argument defaults to null so it can also be called
		/// directly. For each rank box that exists, it shows rewards while an event of that type is
		/// active, or the matching no-leaderboard panel otherwise. It then rewrites the rank
		/// labels.
		/// </summary>
		private void UpdateRank (_flash.events.Event e = null)
		{
			RxGuildData guild = RxGuildManager.instance.GetMyGuild();
			if (guild != null)
			{
				if (m_leaderboardRankBox != null)
				{
					// Rewards are looked up only when a score leaderboard event is active.
					RxSpecialEvent_LeaderboardData scoreLB = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("guild");
					if (scoreLB != null)
					{
						// int.MaxValue or a negative rank means the guild has no placing, so all
						// reward widgets are hidden rather than looked up.
						if (guild.GetRank() == int.MaxValue || guild.GetRank() < 0)
						{
							HideAllRankRewards();
						}
						else
						{
							// Update rank rewards
							UpdateRankRewards(guild);
						}
						m_leaderboardRankBox.visible = true;

						if (m_noGuildScoreLeaderboardPanel != null)
						{
							m_noGuildScoreLeaderboardPanel.visible = false;
						}
					}
					else
					{
						m_leaderboardRankBox.visible = false;

						if (m_noGuildScoreLeaderboardPanel != null)
						{
							m_noGuildScoreLeaderboardPanel.visible = true;
						}
					}
				}

				if (m_leaderboardActivityRankBox != null)
				{
					// Same handling for the activity leaderboard, using the activity rank and the
					// activity widgets.
					RxSpecialEvent_LeaderboardData activityLB = RxSpecialEventsManager.instance.GetActiveLeaderboardOfType("guild_activity");
					if (activityLB != null)
					{
						if (guild.GetActivityRank() == int.MaxValue || guild.GetActivityRank() < 0)
						{
							HideAllActivityRankRewards();
							m_leaderboardActivityRankBox.visible = false;
						}
						else
						{
							UpdateActivityRankRewards(guild);
						}
						m_leaderboardActivityRankBox.visible = true;

						if (m_noGuildActivityLeaderboardPanel != null)
						{
							m_noGuildActivityLeaderboardPanel.visible = false;
						}						
					}
					else
					{
						m_leaderboardActivityRankBox.visible = false;

						if (m_noGuildActivityLeaderboardPanel != null)
						{
							m_noGuildActivityLeaderboardPanel.visible = true;
						}
					}					
				}

				UpdateRankLabels(guild);
			}
			else
			{
				// With no guild, both rank boxes are made visible and nothing inside them is
				// updated.
				if (m_leaderboardRankBox != null)
				{
					m_leaderboardRankBox.visible = true;
				}

				if (m_leaderboardActivityRankBox != null)
				{
					m_leaderboardActivityRankBox.visible = true;
				}
			}

		}

		/// <summary>
		/// Formats each rank as the localized guild_label_rank_value text with the rank as its
		/// parameter, followed by the localized place suffix for that number. An unplaced rank
		/// (int.MaxValue or negative) hides its label.
		/// </summary>
		private void UpdateRankLabels(RxGuildData guild)
		{
			int newRank;
			string place;
			string message;
			if (guild != null)
			{
				if (m_newRankLabel != null)
				{
					if (guild.GetRank() == int.MaxValue || guild.GetRank() < 0)
					{
						m_newRankLabel.visible = false;
					}
					else
					{
						newRank = guild.GetRank();
						// The suffix id depends on the rank number and is resolved to text
						// separately, so the suffix follows the current language.
						place = RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace((uint)newRank));
						
						message = RxLocalizationManager.GetStringByName("guild_label_rank_value", new Array(new int[] { (int)newRank }));
						message += place;
						m_newRankLabel.text = message;
						m_newRankLabel.visible = true;
					}
				}

				if (m_newRankActivityLabel != null)
				{
					if (guild.GetActivityRank() == int.MaxValue || guild.GetActivityRank() < 0)
					{
						m_newRankActivityLabel.visible = false;
					}
					else
					{
						newRank = guild.GetActivityRank();
						place = RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace((uint)newRank));

						message = RxLocalizationManager.GetStringByName("guild_label_rank_value", new Array(new int[] { (int)newRank }));
						message += place;
						m_newRankActivityLabel.text = message;
						m_newRankActivityLabel.visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Fills the current-tier row from the guild's score rank, then the next better tier.
		/// Example with rank1=1, rank2=3, rank3=10 and rank 5: the current tier is reward3 with
		/// ranks 4 to 10. nextRank is then min(3, rank12) = 3, which resolves to reward2 with ranks
		/// 2 to 3.
		/// </summary>
		private void UpdateRankRewards(RxGuildData guild)
		{
			// Update the current rewards section
			var reward = GetInfoForRank(guild.GetRank());
			// An empty or missing reward string hides the current row, but the next tier can still
			// be shown.
			if (reward.rewardsStr != null && reward.rewardsStr.Length > 0)
			{
				UpdateRankRewardsFor(m_curItemRewards, reward);
				m_curRewardsLabel.visible = true;
				m_curRewardsRanksLabel.visible = true;
				SetRanksLabelForRange(m_curRewardsRanksLabel, reward.minRank, reward.maxRank);
			}
			else
			{
				m_curRewardsLabel.visible = false;
				m_curRewardsRanksLabel.visible = false;
				HideRankRewards(m_curItemRewards);
			}

			// Update the next rewards section
			var curLastRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank12", GetLeaderboardId(), 0);
			var nextRank = Math.min(reward.minRank - 1, curLastRank);
			// In the first tier minRank is 1, so nextRank is 0: there is no better tier and the
			// next row is hidden.
			if (nextRank > 0)
			{
				var nextReward = GetInfoForRank(nextRank);
				UpdateRankRewardsFor(m_nextItemRewards, nextReward);			
				m_nextRewardsLabel.visible = true;
				m_nextRewardsRanksLabel.visible = true;
				SetRanksLabelForRange(m_nextRewardsRanksLabel, nextReward.minRank, nextReward.maxRank);				
			}
			else
			{
				m_nextRewardsLabel.visible = false;
				m_nextRewardsRanksLabel.visible = false;
				HideRankRewards(m_nextItemRewards);
			}
		}

		/// <summary>
		/// Writes the rank range as each number followed by its localized place suffix, and shows a
		/// single rank when max is not greater than min. Example: 4 and 10 give "4" + suffix + " -
		/// " + "10" + suffix, while 1 and 1 give "1" + suffix.
		/// </summary>
		private void SetRanksLabelForRange(RxTextLabel ranksLabel, int minRank, int maxRank)
		{
			if (maxRank > minRank)
			{
				string minRankPlace = RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace((uint)minRank));
				string maxRankPlace = RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace((uint)maxRank));
				ranksLabel.text = minRank + minRankPlace + " - " + maxRank + maxRankPlace;
			}
			else
			{
				string minRankPlace = RxLocalizationManager.GetStringByName(RxLocalizationManager.GetSuffixIdForPlace((uint)minRank));
				ranksLabel.text = minRank + minRankPlace;
			}
		}

		/// <summary>
		/// Parses the tier's reward string into item records and puts item i in slot i. Slots past
		/// the parsed count get null data and are hidden, as are all slots when parsing yields
		/// null. For example, two items over three slots leave the third slot hidden.
		/// </summary>
		private void UpdateRankRewardsFor(Array itemRewards, dynamic rewardInfo)
		{
			string rewardString = rewardInfo.rewardsStr;
			
            Vector<RxItemRecord> items = RxInventoryUtils.ParseRewardString(rewardString);

			for (int i = 0; i < itemRewards.length; i++) 
			{
				RxEquipmentSlot curSlot = itemRewards[i] as RxEquipmentSlot;
				
				curSlot.SetHasPreviewInfo(false);
				curSlot.SetData((items == null || i >= items.length) ? null : items[i]);		                		
				curSlot.visible = curSlot.GetData() != null;
			}
		}

		/// <summary>
		/// Hides both score reward rows and their labels; used when the guild has no valid score
		/// rank.
		/// </summary>
		private void HideAllRankRewards()
		{
			HideRankRewards(m_curItemRewards);
			HideRankRewards(m_nextItemRewards);

			m_curRewardsLabel.visible = false;
			m_curRewardsRanksLabel.visible = false;
			m_nextRewardsLabel.visible = false;
			m_nextRewardsRanksLabel.visible = false;
		}

		#region Activity

		/// <summary>
		/// Same tier logic as UpdateRankRewards, but it reads the activity rank and the activity
		/// event's CSV rows and writes the activity widgets.
		/// </summary>
		private void UpdateActivityRankRewards(RxGuildData guild)
		{
			// Update the current rewards section
			var reward = GetInfoForRank(guild.GetActivityRank(), true);
			if (reward.rewardsStr != null && reward.rewardsStr.Length > 0)
			{
				UpdateRankRewardsFor(m_curActivityItemRewards, reward);
				m_curActivityRewardsLabel.visible = true;
				m_curActivityRewardsRanksLabel.visible = true;
				SetRanksLabelForRange(m_curActivityRewardsRanksLabel, reward.minRank, reward.maxRank);
			}
			else
			{
				m_curActivityRewardsLabel.visible = false;
				m_curActivityRewardsRanksLabel.visible = false;
				HideRankRewards(m_curActivityItemRewards);
			}

			// Update the next rewards section
			var curLastRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank12", GetActivityLeaderboardId(), 0);
			// As for the score board: 0 after the first tier hides the next row, and the
			// participation tier is capped to activity tier 12.
			var nextRank = Math.min(reward.minRank - 1, curLastRank);
			if (nextRank > 0)
			{
				var nextReward = GetInfoForRank(nextRank, true);
				UpdateRankRewardsFor(m_nextActivityItemRewards, nextReward);
				m_nextActivityRewardsLabel.visible = true;
				m_nextActivityRewardsRanksLabel.visible = true;
				SetRanksLabelForRange(m_nextActivityRewardsRanksLabel, nextReward.minRank, nextReward.maxRank);
			}
			else
			{
				m_nextActivityRewardsLabel.visible = false;
				m_nextActivityRewardsRanksLabel.visible = false;
				HideRankRewards(m_nextActivityItemRewards);
			}
		}

		/// <summary>
		/// Activity counterpart of HideAllRankRewards, used when the guild has no valid activity
		/// rank.
		/// </summary>
		private void HideAllActivityRankRewards()
		{
			HideRankRewards(m_curActivityItemRewards);
			HideRankRewards(m_nextActivityItemRewards);

			m_curActivityRewardsLabel.visible = false;
			m_curActivityRewardsRanksLabel.visible = false;
			m_nextActivityRewardsLabel.visible = false;
			m_nextActivityRewardsRanksLabel.visible = false;
		}

		#endregion

		/// <summary>
		/// Hides every stored slot without clearing its data; the next UpdateRankRewardsFor call
		/// replaces that data.
		/// </summary>
		private void HideRankRewards(Array itemRewards)
		{
			for (int i = 0; i < itemRewards.length; i++)
			{
				RxEquipmentSlot curSlot = itemRewards[i] as RxEquipmentSlot;

				curSlot.visible = false;
			}
		}

		/// <summary>
		/// Stores a new score leaderboard id and asks the guild for a rank update right away.
		/// Passing the current id again sends nothing, and null only clears the id.
		/// </summary>
		public   virtual   void SetLeaderboardId (string leaderboardId)
		{
			if (leaderboardId != m_leaderboardId)
			{
				m_leaderboardId = leaderboardId;
				RxGuildData guild = RxGuildManager.instance.GetMyGuild();
				if (guild != null && m_leaderboardId != null)
				{
					guild.RequestRankUpdate(m_leaderboardId);
				}
			}
		}

		/// <summary>
		/// Activity counterpart of SetLeaderboardId, but the request goes through the guild
		/// leaderboard manager and uses the guild's key.
		/// </summary>
		public   virtual   void SetActivityLeaderboardId(string leaderboardId)
		{
			if (leaderboardId != m_activityLeaderboardId) 
			{
				m_activityLeaderboardId = leaderboardId;
				RxGuildData guild = RxGuildManager.instance.GetMyGuild();
				if (guild != null && leaderboardId != null)
				{
					RxGuildLeaderboardManager.instance.RequestLeaderboardPosition(guild.GetRumKey(), leaderboardId);
				}
			}
		}

		/// <summary>
		/// The rank listener exists only while the panel is on stage, so UpdateRank runs only for a
		/// displayed panel; OnRemovedFromStage removes it with a delegate to the same method.
		/// </summary>
		protected   override   void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxGuildManager.instance.addEventListener("guild_rank_change", new Action<_flash.events.Event>(UpdateRank));
		}

		protected   override   void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener("guild_rank_change", new Action<_flash.events.Event>(UpdateRank));
		}

		#region Leaderboard Helpers

		private string GetLeaderboardId()
		{
			return GetLeaderboardIdFromType("guild");
		}

		private string GetActivityLeaderboardId()
		{
			return GetLeaderboardIdFromType("guild_activity");
		}

		/// <summary>
		/// Looks up the leaderboard event of the given type and returns its event id, which keys
		/// the rows of the rewards CSV; returns null when no such event data exists.
		/// </summary>
		private string GetLeaderboardIdFromType(string type)
		{
			RxSpecialEvent_EventScheduleData leaderboardEventData = RxSpecialEventsManager.instance.GetLeaderboardEventData(type);
			if (leaderboardEventData != null)
			{
				return leaderboardEventData.eventId;
			}
			return null;
		}

		/// <summary>
		/// Walks the cumulative thresholds rank1 to rank12 for the chosen leaderboard and returns
		/// the first tier whose bound is at least myRank, as an object read by name: rewardsStr,
		/// minRank and maxRank. Each minRank is the previous bound plus one, and tier 1 starts at
		/// 1. A missing threshold reads as 0, which no positive rank meets.
		/// </summary>
		private dynamic GetInfoForRank(int myRank, bool isActivityLeaderboard = false)
		{
			string curLeaderboardId = isActivityLeaderboard ? GetActivityLeaderboardId() : GetLeaderboardId();
			if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank1", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward1", curLeaderboardId),
					minRank = 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank1", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank2", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward2", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank1", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank2", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank3", curLeaderboardId, 0))
			{
				return new
				{ 
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward3", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank2", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank3", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank4", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward4", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank3", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank4", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank5", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward5", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank4", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank5", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank6", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward6", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank5", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank6", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank7", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward7", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank6", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank7", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank8", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward8", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank7", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank8", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank9", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward9", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank8", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank9", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank10", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward10", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank9", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank10", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank11", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward11", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank10", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank11", curLeaderboardId, 0)
				};
			}
			else if (myRank <= RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank12", curLeaderboardId, 0))
			{
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("reward12", curLeaderboardId),
					minRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank11", curLeaderboardId, 0) + 1,
					maxRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank12", curLeaderboardId, 0)
				};
			}
			else
			{
				// Ranks past every threshold fall into the participation tier, which starts right
				// after the last numbered tier. With rank12=50 it covers 51 upward, and its upper
				// bound is int.MaxValue.
				int curLastRank = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedInt("rank12", curLeaderboardId, 0);
				return new
				{
					rewardsStr = RxGlobalAssets.s_leaderboardRewardsCSV.GetMappedString("participationReward", curLeaderboardId),
					minRank = curLastRank + 1,
					maxRank = int.MaxValue
				};
			}
		}

		#endregion
	}
}
