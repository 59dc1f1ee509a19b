/*
 * Shows one guild leaderboard row: name, members, motto, recruiting state, icon, rank, score, and
 * up to four reward items for the rank. SetData moves the guild-update listener from the old guild
 * to the new one, hides rows without a guild, wires the join button, and runs a full update that
 * also writes rank and score. Later update events redo only the other fields. Rewards come from
 * the rewards table row for the reward id, in a column chosen by rank, with an optional
 * class-specific column for the local hero. In previous-week mode a click does not open the
 * inspector, and the rank is stored as the previous rank.
 */
namespace game.ui3d.controls
{
	using _root;

	using engine.core;
	using engine.social;

	using flash.events;

	using game.asset;
	using game.core;
	using game.localization;
	using game.messages.guild;
	using game.network;
	using game.ui3d;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using game.ui3d.guilds.controls;
	using game.ui3d.inventory;

	using System;
	using Array = _root.Array;

	public class RxGuildListRenderer : RxGuildBaseListRenderer
	{
		/// <summary>
		/// Clicking the row opens the guild inspector, except in previous-week mode.
		/// </summary>
		public RxGuildListRenderer()
		{
			this.mouseChildren = true;
			m_isPreviousWeek = false;
			this.SetCallback(
					new Action(delegate
					{
						if (!m_isPreviousWeek)
						{
							this.Inspect();
						}
					}), 
					null);
		}

		/// <summary>
		/// Both playerNameLabel and guildNameLabel feed the same label field. The four reward slots
		/// get the same setup and stay hidden until ShowRewardsForRank fills them.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			base.OnSkinPartAdded(name, element);
			if (name == "placeLabel")
			{
				this.m_placeLabel = element as RxTextLabel;
			}
			else if (name == "guildIcon")
			{
				this.m_guildIcon = element as RxBitmap;
			}
			else if (name == "playerNameLabel")
			{
				this.m_guildNameLabel = element as RxTextLabel;
			}
			else if (name == "guildNameLabel")
			{
				this.m_guildNameLabel = element as RxTextLabel;
			}
			else if (name == "membersLabel")
			{
				this.m_membersLabel = element as RxTextLabel;
			}
			else if (name == "mottoLabel")
			{
				this.m_mottoLabel = element as RxTextLabel;
				this.m_mottoLabel.SetLocaleId("guild_label_motto", null, false);
			}
			else if (name == "joinButton")
			{
				this.m_joinButton = element as RxButton;
				this.m_joinButton.SetApplyDisabledFilters(true);
				this.m_joinButton.SetLocaleId("friend_menu_label_join");
			}
			else if (name == "scoreLabel")
			{
				this.m_scoreLabel = element as RxTextLabel;
			}
			else if (name == "recruitingLabel")
			{
				this.m_recruitingLabel = element as RxTextLabel;
			}
			else if (name == "bg1")
			{
				this.m_bg1 = element;
			}
			else if (name == "leaderboardScoreIcon")
			{
				this.m_leaderboardScoreIcon = element as RxBitmap;
				this.m_leaderboardScoreIcon.visible = m_leaderboardScoreIconVisibility;
			}
			else if (name == "reward1")
			{
				this.m_reward1 = element as RxEquipmentSlot;
				this.m_reward1.SetAutoLayout(true);
				this.m_reward1.ConfigureFlags(49701);
				this.m_reward1.visible = false;
			}
			else if (name == "reward2")
			{
				this.m_reward2 = element as RxEquipmentSlot;
				this.m_reward2.SetAutoLayout(true);
				this.m_reward2.ConfigureFlags(49701);
				this.m_reward2.visible = false;
			}
			else if (name == "reward3")
			{
				this.m_reward3 = element as RxEquipmentSlot;
				this.m_reward3.SetAutoLayout(true);
				this.m_reward3.ConfigureFlags(49701);
				this.m_reward3.visible = false;
			}
			else if (name == "reward4")
			{
				this.m_reward4 = element as RxEquipmentSlot;
				this.m_reward4.SetAutoLayout(true);
				this.m_reward4.ConfigureFlags(49701);
				this.m_reward4.visible = false;
			}
		}
		
		/// <summary>
		/// The flag is stored only when the icon exists. OnSkinPartAdded applies the stored flag to
		/// an icon added later.
		/// </summary>
		public virtual void SetLeaderboardScoreIconVisibility(bool isVisible)
		{
			if (this.m_leaderboardScoreIcon != null)
			{
				this.m_leaderboardScoreIcon.visible = isVisible;
				this.m_leaderboardScoreIconVisibility = isVisible;
			}
		}
		
		/// <summary>
		/// Rows alternate: the background shows on even indexes, such as 0 and 2, and hides on odd
		/// ones, such as 1 and 3.
		/// </summary>
		public override void SetCellIndex(int value)
		{
			base.SetCellIndex(value);
			bool isEven = value % 2 == 0;
			
			if (this.m_bg1 != null)
			{
				this.m_bg1.visible = isEven;
			}
		}
	
		protected virtual void Inspect()
		{
			// A launch parameter decides whether the inspector shows a join button.
			RxGuildData data = this.GetGuildData(_data);
			Rx3DDialogManager.instance.ShowGuildInspector(
					data, 
					RxLaunchParameters.GetBoolean("guild_list_inspector_join_button_enabled"));
		}

		protected virtual void OnJoin(RxGuildData guild)
		{
			if (guild != null)
			{
				guild.RequestInvite(2);
			}
		}

		protected virtual void OnCancel(RxGuildData guild)
		{
			if (guild != null)
			{
				guild.RespondToInvite(false);
			}
		}

		/// <summary>
		/// Rank is the 1-based position of this row's record in the leaderboard. A missing
		/// leaderboard or record gives 0, because indexOf returns -1.
		/// </summary>
		private int GetMyRank()
		{
			Vector<RxGuild_LeaderboardRecord> leaderboard = 
					RxGuildLeaderboardManager.instance.GetLeaderboard(m_leaderboardId, true);
					
			return leaderboard == null ? 
					0 : 
					leaderboard.indexOf(GetData() as RxGuild_LeaderboardRecord) + 1;
		}

		/// <summary>
		/// Handles updates from both the guild itself and the guild manager, so these never refresh
		/// rank, score or rewards.
		/// </summary>
		private void OnGuildUpdate(Event e = null)
		{
			this.DoGuildUpdate(false);
		}
		
		/// <summary>
		/// Does nothing unless the row data is a leaderboard record whose guild resolves through
		/// RxGuildData.Request. Name, members, motto, recruiting text and icon are always
		/// refreshed. Rank, rewards and score are refreshed only when isForce is true.
		/// </summary>
		private void DoGuildUpdate(bool isForce)
		{
			RxGuild_LeaderboardRecord data = this.GetData() as RxGuild_LeaderboardRecord;
			if (data != null)
			{
				RxGuildData guildData = RxGuildData.Request(data.guild);
				if (guildData != null)
				{
					if (m_guildNameLabel != null)
					{
						m_guildNameLabel.text = guildData.GetName();
					}
					
					if (m_membersLabel != null)
					{
						// The member count is passed as one string; for example, 12 current and 30
						// maximum gives "12 / 30".
						m_membersLabel.SetLocaleId(
								"guild_inspect_tab_members", 
								new Array(new object[]{guildData.GetCurPlayers() + " / " + guildData.GetMaxPlayers()}), 
								false);
					}
					
					if (m_mottoLabel != null)
					{
						m_mottoLabel.text = guildData.GetMotto();
					}
					
					if (m_recruitingLabel != null)
					{
						// Join states 0 to 3 map to the sent, pending, accepting and not-accepting
						// texts. Any other value clears the label.
						int joinState = guildData.GetJoinState();
						string joinStatus;
						
						if (joinState == 0)
						{
							joinStatus = RxLocalizationManager.GetStringByName("guild_invite_request_sent");
						}
						else if (joinState == 1)
						{
							joinStatus = RxLocalizationManager.GetStringByName("guild_invite_request_pending");
						}
						else if (joinState == 2)
						{
							joinStatus = RxLocalizationManager.GetStringByName("guild_invite_request_accepting");
						}
						else if (joinState == 3)
						{
							joinStatus = RxLocalizationManager.GetStringByName("guild_invite_request_not_accepting");
						}
						else
						{
							joinStatus = string.Empty;
						}
						
						m_recruitingLabel.text = joinStatus;
					}
					
					if (m_placeLabel != null)
					{
						if (isForce)
						{
							int myRank = GetMyRank();
							// A real rank is shown along with its rewards. With no rank, the cell
							// index is shown instead and the reward slots keep their last state.
							if (0 < myRank)
							{
								m_placeLabel.SetLocaleId(
										"guild_label_rank_value", 
										new Array(new object[]{GetMyRank()}), 
										false);
								
								ShowRewardsForRank(myRank);
							}
							else
							{
								m_placeLabel.SetLocaleId(
										"guild_label_rank_value", 
										new Array(new object[]{GetCellIndex()}), 
										false);
							}
						}
					}
					
					if (m_scoreLabel != null)
					{
						if (isForce)
						{
							m_scoreLabel.SetLocaleId(
									"guild_label_score_value", 
									new Array(new object[]{data.score}), 
									false);
						}
					}
					
					if (m_guildIcon != null)
					{
						m_guildIcon.SetUrl(guildData.GetPictureUrl("jxr", "square"));
					}
				}
			}
		}

		public virtual void SetLeaderboardRewardId(string rewardId)
		{
			m_rewardId = rewardId;
		}

		/// <summary>
		/// All four slots are hidden first, so a rank with fewer rewards leaves no old items
		/// behind. Nothing more happens with an empty reward id or a row number that is not above
		/// 0.
		/// </summary>
		private void ShowRewardsForRank(int myRank)
		{
			if (m_reward1 != null)
			{
				m_reward1.visible = false;
			}
			if (m_reward2 != null)
			{
				m_reward2.visible = false;
			}
			if (m_reward3 != null)
			{
				m_reward3.visible = false;
			}
			if (m_reward4 != null)
			{
				m_reward4.visible = false;
			}

			if (m_rewardId != string.Empty)
			{
				int rewards_row = RxGlobalAssets.s_leaderboardRewardsCSV.GetRowNumberFromFirstColumnMapping(m_rewardId);
				if (rewards_row > 0)
				{
					string rewardColumnName = GetRewardColumnForRank(myRank);
					string rewardColumnNameWithLocalClass = GetRewardColumnForRankWithLocalClass(myRank);
					string reward = (string)RxGlobalAssets.s_leaderboardRewardsCSV.GetColString(rewardColumnName, rewards_row);
					if(rewardColumnNameWithLocalClass != null)
					{
						string localClassReward = (string)RxGlobalAssets.s_leaderboardRewardsCSV.GetColString(rewardColumnNameWithLocalClass, rewards_row);
						if (localClassReward != null && localClassReward != string.Empty)
						{
							// The class reward goes first; for example, class reward A with
							// general rewards B,C gives A,B,C, so slot 1 shows A. Only the first
							// four entries are shown.
							reward = localClassReward + "," + reward;
						}
					}
					

					Array rewards = _root.String.split(reward, ",");
					if (rewards.length > 0)
						SetReward1((string)rewards[0]);
					if (rewards.length > 1)
						SetReward2((string)rewards[1]);
					if (rewards.length > 2)
						SetReward3((string)rewards[2]);
					if (rewards.length > 3)
						SetReward4((string)rewards[3]);
				}
			}
		}

		/// <summary>
		/// Ranks 1, 2 and 3 map to reward1 to reward3. Ranks 4 to 25 map to reward4, 26 to 50
		/// (MIN_HEIGHT) to reward5, 51 to 75 to reward6, and 76 to 100 to reward7. Ranks above 100
		/// keep reward1.
		/// </summary>
		private string GetRewardColumnForRank(int myRank)
		{
			string rewardColumnName = "reward1";
			if (myRank == 1)
				rewardColumnName = "reward1";
			else if (myRank == 2)
				rewardColumnName = "reward2";
			else if (myRank == 3)
				rewardColumnName = "reward3";
			else if (myRank <= 25)
				rewardColumnName = "reward4";
			else if (myRank <= MIN_HEIGHT)
				rewardColumnName = "reward5";
			else if (myRank <= 75)
				rewardColumnName = "reward6";
			else if (myRank <= 100)
				rewardColumnName = "reward7";
			return rewardColumnName;
		}

		/// <summary>
		/// Uses the same rank bands with a class prefix; for example, class 1 at rank 2 gives
		/// archerReward2. With no local hero it returns null, so only the general column is used. A
		/// class other than 0, 1 or 2 leaves the prefix null, and the bare column name is returned.
		/// </summary>
		private string GetRewardColumnForRankWithLocalClass(int myRank)
		{
			if (RxJoin.GetLocalHero() == null)
				return null;

			string ClassName = default;
			uint localPlayerClass = RxJoin.GetLocalHero().GetPlayerClass();
			if (localPlayerClass == 0U)
				ClassName = "knight";
			else if (localPlayerClass == 1U)
				ClassName = "archer";
			else if (localPlayerClass == 2U)
				ClassName = "wizard";

			string rewardColumnName = "Reward1";
			if (myRank == 1)
				rewardColumnName = "Reward1";
			else if (myRank == 2)
				rewardColumnName = "Reward2";
			else if (myRank == 3)
				rewardColumnName = "Reward3";
			else if (myRank <= 25)
				rewardColumnName = "Reward4";
			else if (myRank <= MIN_HEIGHT)
				rewardColumnName = "Reward5";
			else if (myRank <= 75)
				rewardColumnName = "Reward6";
			else if (myRank <= 100)
				rewardColumnName = "Reward7";
			return ClassName + rewardColumnName;
		}

		/// <summary>
		/// Each entry is an optional count, a space, then the item name: "5 X" gives item X with
		/// quantity 5, and a single word gives quantity 1. Only the first two words are read.
		/// SetReward2 to SetReward4 do the same for their own slots.
		/// </summary>
		private void SetReward1(string itemName)
		{
			this.m_reward1.visible = true;
			Array reward1SplitArray = _root.String.split(itemName, " ");
			string reward1Name = itemName;
			int reward1Quantity = 1;
			if (reward1SplitArray.length > 1)
			{
				reward1Name = (string)reward1SplitArray[1];
				reward1Quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(reward1SplitArray[0]);
			}
			RxItemRecord itemRecord1 = RxItemRecord.CreateFromObject(reward1Name);
			itemRecord1.SetQuantity((uint)reward1Quantity);
			this.m_reward1.SetHasPreviewInfo(false);
			this.m_reward1.SetData(itemRecord1);
			this.m_reward1.SetTooltipPlacement("right");
			this.m_reward1.SetTryToUsePreviewItemForTooltip(true);
		}

		private void SetReward2(string itemName)
		{
			this.m_reward2.visible = true;
			Array reward2SplitArray = _root.String.split(itemName, " ");
			string reward2Name = itemName;
			int reward2Quantity = 1;
			if (reward2SplitArray.length > 1)
			{
				reward2Name = (string)reward2SplitArray[1];
				reward2Quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(reward2SplitArray[0]);
			}
			RxItemRecord itemRecord2 = RxItemRecord.CreateFromObject(reward2Name);
			itemRecord2.SetQuantity((uint)reward2Quantity);
			this.m_reward2.SetHasPreviewInfo(false);
			this.m_reward2.SetData(itemRecord2);
			this.m_reward2.SetTooltipPlacement("right");
			this.m_reward2.SetTryToUsePreviewItemForTooltip(true);
		}

		private void SetReward3(string itemName)
		{
			this.m_reward3.visible = true;
			Array reward3SplitArray = _root.String.split(itemName, " ");
			string reward3Name = itemName;
			int reward3Quantity = 1;
			if (reward3SplitArray.length > 1)
			{
				reward3Name = (string)reward3SplitArray[1];
				reward3Quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(reward3SplitArray[0]);
			}
			RxItemRecord itemRecord3 = RxItemRecord.CreateFromObject(reward3Name);
			itemRecord3.SetQuantity((uint)reward3Quantity);
			this.m_reward3.SetHasPreviewInfo(false);
			this.m_reward3.SetData(itemRecord3);
			this.m_reward3.SetTooltipPlacement("right");
			this.m_reward3.SetTryToUsePreviewItemForTooltip(true);
		}

		private void SetReward4(string itemName)
		{
			this.m_reward4.visible = true;
			Array reward4SplitArray = _root.String.split(itemName, " ");
			string reward4Name = itemName;
			int reward4Quantity = 1;
			if (reward4SplitArray.length > 1)
			{
				reward4Name = (string)reward4SplitArray[1];
				reward4Quantity = PlayScript.DynamicRuntime.PSConverter.ToInt(reward4SplitArray[0]);
			}
			RxItemRecord itemRecord4 = RxItemRecord.CreateFromObject(reward4Name);
			itemRecord4.SetQuantity((uint)reward4Quantity);
			this.m_reward4.SetHasPreviewInfo(false);
			this.m_reward4.SetData(itemRecord4);
			this.m_reward4.SetTooltipPlacement("right");
			this.m_reward4.SetTryToUsePreviewItemForTooltip(true);
		}

		/// <summary>
		/// Re-applies the current data so that SetData runs again under the new mode and stores the
		/// rank as previous or current. The interactive cursor is shown only outside previous-week
		/// mode.
		/// </summary>
		public virtual void SetDisplayPreviousWeek(bool isPreviousWeek)
		{
			this.m_isPreviousWeek = isPreviousWeek;
			this.SetRollOverCursor(!this.m_isPreviousWeek ? "interactive" : null);
			this.SetData(this.GetData());
		}

		/// <summary>
		/// Stores the flag and re-applies the current data so SetData runs again.
		/// </summary>
		public virtual void SetIsEvent(bool isEvent)
		{
			this.m_isEvent = isEvent;
			this.SetData(this.GetData());
		}
		
		public virtual void SetLeaderboardId(string leaderboardId)
		{
			this.m_leaderboardId = leaderboardId;
		}
		
		private RxGuildData GetGuildData(object value)
		{
			RxGuild_LeaderboardRecord entry = value as RxGuild_LeaderboardRecord;
			return entry == null ? null : RxGuildData.Request(entry.guild);
		}

		/// <summary>
		/// The old guild is read before base.SetData replaces the data, so that its update listener
		/// can be removed. A new delegate for the same method and target compares equal, so the
		/// removal matches the one that was added.
		/// </summary>
		public override void SetData(object value)
		{
			RxGuildData old = this.GetGuildData(this.GetData());
			base.SetData(value);

			if (old != null)
			{
				old.removeEventListener(
						"guild_update", new Action<Event>(this.OnGuildUpdate), false);
			}

			RxGuildData current = this.GetGuildData(value);
			// Rows without a guild are hidden. The join callback is attached only to rows with a
			// guild.
			if (current == null)
			{
				this.visible = false;
			}
			else
			{
				this.visible = true;
				if (m_joinButton != null)
				{
					m_joinButton.SetCallback(new Action<RxGuildData>(OnJoin), Array_fn.Array(current));
				}
				DoGuildUpdate(true);
				current.addEventListener(
						"guild_update", new Action<Event>(this.OnGuildUpdate), false, 0, true);

				// Stores this row's rank on the guild data, as the previous-week or the current
				// rank depending on the mode.
				if (m_isPreviousWeek)
				{
					current.SetPreviousRank(this.GetMyRank());
				}
				else
				{
					current.SetRank(this.GetMyRank());
				}
			}
		}

		/// <summary>
		/// This listener is paired with the removal in OnRemovedFromStage, so rows that are off
		/// stage get no manager updates.
		/// </summary>
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			RxGuildManager.instance.addEventListener(
					"onGuildUpdate", new Action<Event>(this.OnGuildUpdate), false, 0, false);
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxGuildManager.instance.removeEventListener(
					"onGuildUpdate", new Action<Event>(this.OnGuildUpdate), false);
		}

		private RxTextLabel m_placeLabel;

		private RxTextLabel m_guildNameLabel;

		private RxTextLabel m_membersLabel;

		private RxTextLabel m_mottoLabel;

		private RxTextLabel m_scoreLabel;

		private RxBitmap m_guildIcon;

		private RxTextLabel m_recruitingLabel;

		private RxButton m_joinButton;

		private RxUI3DElement m_bg1;

		private const int MIN_HEIGHT = 50;

		protected bool m_isPreviousWeek;

		protected bool m_isEvent;

		private RxBitmap m_leaderboardScoreIcon;

		/// <summary>
		/// The leaderboard that GetMyRank looks up; it is set through SetLeaderboardId.
		/// </summary>
		private string m_leaderboardId;

		private bool m_leaderboardScoreIconVisibility;

		private RxEquipmentSlot m_reward1;
		private RxEquipmentSlot m_reward2;
		private RxEquipmentSlot m_reward3;
		private RxEquipmentSlot m_reward4;

		/// <summary>
		/// The key into the leaderboard rewards table; while it is empty, no rewards are shown.
		/// </summary>
		private string m_rewardId = string.Empty;
	}
}
