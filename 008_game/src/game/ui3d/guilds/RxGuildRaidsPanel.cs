/*
 * Drives the guild raid tab. It pages through the raid list, shows the selected raid's boss,
 * difficulty, progress, energy and leaderboard, and lets the player activate a raid or start a
 * battle. The constructor asks the guild manager for raid options, and the reply fills the raid
 * list and first selection. UpdateData later supplies guild data and requests the leaderboard.
 * Skin parts are cached as the skin creates them, so every view method checks its parts for null.
 * While on stage, Update runs each frame and calls UpdateViews again, so countdowns and energy
 * text stay current.
 */
using engine.asset;
using engine.social;
using flash.events;
using game.asset;
using game.core;
using game.messages.guild;
using game.scene;
using game.ui.controls;
using game.ui.data;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui3d.graphics.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.localization;
using engine.network;
using game.ui;
using game.ui.core;
using game.ui3d.store;
using game.localization;
using game.network;
using _root;
using System;
using Number = _root.Number;


namespace game.ui3d.guilds
{
	/// <summary>
	/// Tab panel for guild raids. Refresh methods depend on m_raidDataList, m_selectedIndex and
	/// m_selectedRaidData, which stay empty until the raid options reply arrives.
	/// </summary>
	public class RxGuildRaidsPanel : RxGuildBaseTabPanel
	{
		private RxButton m_prevButton;
		private RxButton m_nextButton;
		
		private RxTextLabel m_timeRemainingLabel;
		
		private RxTextLabel m_raidTitle;
		private RxTextLabel m_raidDescription;
		private RxBitmap m_raidIcon;
		
		private RxProgressBar m_raidProgressBar;
		
		protected RxTextLabel m_elementalWeaknessLabel;
		protected RxTextLabel m_elementalWeaknessValueLabel;
		protected RxBitmap m_elementalWeaknessIcon;
		protected RxBitmap m_elementalWeaknessIcon2;
		
		private RxUI3DElement m_unlockedDifficulty;
		private RxUI3DElement m_lockedDifficulty;
		
		private RxTextLabel m_difficultyLabel;
		private RxBitmap m_difficultyFrame;
		
		private RxUI3DElement m_leaderboardsView;
		private RxDataGrid m_leaderboardGrid;
		private RxScrollBarBase m_leaderboardScrollBar;
		
		private RxUI3DElement m_lockedView;
		private RxUI3DElement m_completeView;
		
		private RxTextLabel m_completionLabel;
		private RxTextLabel m_completionCountdownLabel;
		
		private RxTextLabel m_lockedCostTitle;
		private RxBitmap m_lockedCostIcon;
		private RxTextLabel m_lockedCostCount;
		private RxTextLabel m_lockedMemberAlert;
		
		private RxTextLabel m_energyRefillLabel;
		private RxButton m_raidEnergyButton;
		
		private RxButton m_playButton;
		private RxButton m_activateButton;
		private RxButton m_faqButton;
		private RxButton m_rewardPreviewButton;
		private RxButton m_rewardsButton;
		private RxButton m_leaderboardButton;
		
		private RxAlert m_purchaseConfirmDialog;
		
		private RxTextLabel m_limitedTextLabel;
		
		/// <summary>
		/// Set by UpdateViews before UpdateBossInfo and UpdateDifficultyView run. Both read it to
		/// choose between the locked and the playable look.
		/// </summary>
		private bool m_raidCanbePlayed = false;
		
		/// <summary>
		/// Index into m_raidDataList. SetAdjacentDifficulty keeps it between 0 and length - 1.
		/// </summary>
		private int m_selectedIndex = 0;
		private Vector<RxGuild_RaidData> m_raidDataList;
		/// <summary>
		/// Cached m_raidDataList[m_selectedIndex], reassigned every time the index changes. It is
		/// null until UpdateRaidsData first runs, which Update and UpdateData check before
		/// refreshing.
		/// </summary>
		private RxGuild_RaidData m_selectedRaidData;
		
		/// <summary>
		/// Last non-null data passed to UpdateData. Leaderboard, raid cash and guild raid ids come
		/// from here.
		/// </summary>
		private RxGuildData m_guildData;
		
		
		/// <summary>
		/// Set true when the leave-party alert opens and cleared after any button in that alert.
		/// </summary>
		private bool m_askingLeaveParty;

		
		/// <summary>
		/// The raid options reply is handled by a callback, so the panel builds with no raid
		/// selected and fills in once UpdateRaidsData runs.
		/// </summary>
		public RxGuildRaidsPanel(string symbol = "panels/RaidingPanel")
			: base(symbol)
		{
			RxGuildManager.instance.RequestGuildRaidData(((Action<RxGuild_RaidOptionsMessage>)((msg)=>
			{
				UpdateRaidsData();
			})));
			RxGuildManager.instance.RequestGuildState();
		}
		
		
		/// <summary>
		/// Replaces the raid list and jumps to the activated raid. This is the only place the list
		/// is loaded. Index 0 is read even when no raid is activated, so the list is expected to
		/// hold at least one raid.
		/// </summary>
		private void UpdateRaidsData()
		{
			m_raidDataList = RxGuildManager.instance.GetRaidList();
			m_selectedIndex = GetActiveRaidIndex();
			m_selectedRaidData = m_raidDataList[m_selectedIndex];
			SetPagingButtonVisibility();
			UpdateViews();
		}
		
		
		/// <summary>
		/// Linear scan returning the first raid the manager reports as activated. Example: with
		/// three raids and only the second activated, it returns 1. With none activated it falls
		/// back to 0.
		/// </summary>
		private int GetActiveRaidIndex()
		{
			for (int i = 0; i < m_raidDataList.length; i++)
			{
				if (RxGuildManager.instance.IsRaidActivated(m_raidDataList[i].raidId))
				{
					return i;
				}
			}
			
			return 0;
		}
		
		
		/// <summary>
		/// Called once per named skin part. Each recognized name is cached and given its fixed
		/// setup. Unknown names pass to the base class and return.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "prevButton")
				{
					m_prevButton = element as RxButton;
					// Uses the index known when the part arrives. SetPagingButtonVisibility
					// corrects it after raid data loads.
					m_prevButton.visible = m_selectedIndex > 0;
					m_prevButton.SetCallback(OnPrevButtonClicked);
				}
				else if (name == "nextButton")
				{
					m_nextButton = element as RxButton;
					m_nextButton.SetCallback(OnNextButtonClicked);
				}
				else if (name == "timeRemaining")
				{
					m_timeRemainingLabel = element as RxTextLabel;
				}
				else if (name == "raidTitle")
				{
					m_raidTitle = element as RxTextLabel;
				}
				else if (name == "raidDescription")
				{
					m_raidDescription = element as RxTextLabel;
				}
				else if (name == "raidBossPortrait")
				{
					m_raidIcon = element as RxBitmap;
				}
				else if (name == "elementalWeaknessLabel")
				{
					m_elementalWeaknessLabel = element as RxTextLabel;
					m_elementalWeaknessLabel.SetLocaleId("label_tournament_elemental_weakness");
					m_elementalWeaknessLabel.visible = false;
				}
				else if (name == "elementalWeaknessIcon1")
				{
					m_elementalWeaknessIcon = element as RxBitmap;
					m_elementalWeaknessIcon.visible = false;
				}
				else if (name == "elementalWeaknessIcon2")
				{
					m_elementalWeaknessIcon2 = element as RxBitmap;
					m_elementalWeaknessIcon2.visible = false;
				}
				else if (name == "difficultyFrame")
				{
					m_difficultyFrame = element as RxBitmap;
					m_difficultyFrame.visible = false;
				}
				else if (name == "unlockedDifficulty")
				{
					m_unlockedDifficulty = element;
				}
				else if (name == "lockedDifficulty")
				{
					m_lockedDifficulty = element;
				}
				else if (name == "difficultyLabel")
				{
					m_difficultyLabel = element as RxTextLabel;
				}
				else if (name == "raidProgressbar")
				{
					m_raidProgressBar = element as RxProgressBar;
					// Progress values are treated as percentages, so 100 fills the bar. The locked
					// state relies on this.
					m_raidProgressBar.maxValue = 100;
				}
				else if (name == "leaderboardView")
				{
					m_leaderboardsView = element;
				}
				else if (name == "leaderboardGrid")
				{
					m_leaderboardGrid = element as RxDataGrid;
				}
				else if (name == "leaderboardScrollBar")
				{
					m_leaderboardScrollBar = element as RxScrollBarBase;
				}
				else if (name == "lockedView")
				{
					m_lockedView = element;
				}
				else if (name == "completeView")
				{
					m_completeView = element;
				}
				else if (name == "completionLabel")
				{
					m_completionLabel = element as RxTextLabel;
				}
				else if (name == "completionCountdownLabel")
				{
					m_completionCountdownLabel = element as RxTextLabel;
				}
				else if (name == "lockedCostTitle")
				{
					m_lockedCostTitle = element as RxTextLabel;
					m_lockedCostTitle.SetLocaleId("label_guildRaid_GuildRaidKeys");
				}
				else if (name == "lockedCostIcon")
				{
					m_lockedCostIcon = element as RxBitmap;
					m_lockedCostIcon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl("special_guild_raid_cash", true));
				}
				else if (name == "lockedCostCount")
				{
					m_lockedCostCount = element as RxTextLabel;
				}
				else if (name == "lockedMemberAlert")
				{
					m_lockedMemberAlert = element as RxTextLabel;
					m_lockedMemberAlert.SetLocaleId("label_guildRaid_memberAlert");
					m_lockedMemberAlert.visible = false;
				}
				else if (name == "purchaseButton")
				{
					m_activateButton = element as RxButton;
					m_activateButton.SetCallback(OnPurchaseButtonClicked);
					m_activateButton.SetPriceValue(0, 0);
					m_activateButton.SetLocaleId("button_label_activate");
				}
				else if (name == "battleButton")
				{
					m_playButton = element as RxButton;
					m_playButton.SetCallback(OnBattleButtonClicked);
					m_playButton.SetPriceValue(0, 0);
					m_playButton.SetLocaleId("button_label_battle");
				}
				else if (name == "raidEnergy")
				{
					m_raidEnergyButton = element as RxButton;
					m_raidEnergyButton.SetAutoLayoutLabel(false, false);
					m_raidEnergyButton.SetCallback(OnGetEnergyClicked);
					m_raidEnergyButton.SetIconUrl(RxItemPackageAsset.GetInventoryImageUrl("guildRaidEnergy", true));
				}
				else if (name == "energyRefreshLabel")
				{
					m_energyRefillLabel = element as RxTextLabel;
					m_energyRefillLabel.SetLocaleId("label_guildRaidEnergyMax");
				}
				else if (name == "faqButton")
				{
					m_faqButton = element as RxButton;
					m_faqButton.SetCallback(OnFAQButtonClicked);
				}
				else if (name == "rewardPreviewButton")
				{
					m_rewardPreviewButton = element as RxButton;
					m_rewardPreviewButton.SetCallback(OnRewardPreviewButtonClicked);
				}
				else if (name == "rewardsButton")
				{
					m_rewardsButton = element as RxButton;
					// Shown only when the launch parameter turns raid leaderboards on. No other
					// code in this class changes this visibility.
					m_rewardsButton.visible = RxLaunchParameters.GetBoolean("guildraidLeaderboardsActive");
					m_rewardsButton.SetCallback(OnRewardsButtonClicked);
				}
				else if (name == "leaderboardButton")
				{
					m_leaderboardButton = element as RxButton;
					m_leaderboardButton.SetCallback(OnLeaderboardButtonClicked);
				}
				else if (name == "limitedText")
				{
					m_limitedTextLabel = element as RxTextLabel;
					m_limitedTextLabel.visible = false;
				}
				else
				{
					
					base.OnSkinPartAdded(name, element);
					return;
				}
			
		}
		
		/// <summary>
		/// Hooks the leaderboard grid once all skin parts exist, so renderers the grid adds later
		/// get their leaderboard ids.
		/// </summary>
		protected override void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success && m_leaderboardGrid != null)
			{
				// The last argument asks for a weak reference, so the listener alone does not keep
				// the panel alive.
				m_leaderboardGrid.addEventListener("childAdded", new Action<RxDataGridEvent>(OnLeaderboardRendererAdded), false, 0, true);
				
				
				
				if (m_leaderboardScrollBar != null)
				{
					m_leaderboardGrid.SetScrollBarComponent(m_leaderboardScrollBar, false);
				}
			}
		}
		
		
		/// <summary>
		/// Main refresh, called after data loads, on paging, on new guild data and every frame from
		/// Update. The playable flag must be set before the boss and difficulty views read it. The
		/// rest splits into a locked branch and a playable branch, followed by energy and reward
		/// indicators common to both.
		/// </summary>
		private void UpdateViews(object @event = null)
		{
			int gradeValue = RxGuildManager.instance.GetMyGrade();
			// A raid counts as playable only when one is selected and the manager allows it to be
			// played.
			m_raidCanbePlayed = (m_selectedRaidData != null && RxGuildManager.instance.CanRaidBePlayed(m_selectedRaidData.raidId));
			UpdateBossInfo();
			UpdateDifficultyView();
			if (m_nextButton != null)
			{
				// Compared as a double. With 3 raids, index 2 is not below 2.0, so the next button
				// hides on the last raid.
				m_nextButton.visible = m_selectedIndex < m_raidDataList.length - 1d;
			}
			if (m_raidCanbePlayed == false)
				{
					if (m_raidProgressBar != null)
					{
						// A full bar with the locked label instead of a percentage.
						m_raidProgressBar.value = 100;
						m_raidProgressBar.SetLocaleId("label_locked");
					}
					if (m_playButton != null)
					{
						m_playButton.visible = false;
					}
					if (m_leaderboardsView != null)
					{
						// The leaderboard appears only when the guild has a non-empty raid
						// leaderboard id for the same raid as the selected page.
						if (m_guildData == null || m_selectedRaidData == null || m_guildData.GetRaidLeaderboardId() == "" || m_guildData.GetRaidId() != m_selectedRaidData.raidId)
						{
							m_leaderboardsView.visible = false;
						}
						else
						{
							m_leaderboardsView.visible = true;
						}
					}
					if (m_leaderboardButton != null)
					{
						if (RxGuildManager.instance.IsRaidCompleted(m_selectedRaidData.raidId))
						{
							m_leaderboardButton.visible = true;
						}
						else
						{
							m_leaderboardButton.visible = false;
						}
					}
					// Passes whether the player's grade is zero as the isMember argument of
					// UpdateLockedView.
					UpdateLockedView(gradeValue == 0);
				}
				else
				{
					if (m_raidProgressBar != null)
					{
						// Progress is shown with four decimals. Example: 37.5 appears as 37.5000
						// in the percent label.
						m_raidProgressBar.value = RxGuildManager.instance.GetRaidProgress();
						m_raidProgressBar.SetLocaleId("label_basic_percent", new []{Number.toFixed(m_raidProgressBar.value, 4)});
					}
					if (m_leaderboardsView != null)
					{
						m_leaderboardsView.visible = true;
						UpdateLeaderboardView();
					}
					if (m_leaderboardButton != null)
					{
						m_leaderboardButton.visible = false;
					}
					if (m_lockedView != null)
					{
						m_lockedView.visible = false;
					}
					if (m_completeView != null)
					{
						m_completeView.visible = false;
					}
					if (m_activateButton != null)
					{
						m_activateButton.visible = false;
					}
					if (m_playButton != null)
					{
						m_playButton.visible = true;
						// Shows the raid's energy play cost with the raid energy icon.
						m_playButton.SetPriceValue(m_selectedRaidData.playCost, 18, true, RxItemPackageAsset.GetInventoryImageUrl("guildRaidEnergy", false), false);
						// Disabled when the manager allows the raid but the player is not
						// eligible. The tooltip below then explains why.
						m_playButton.enabled = RxGuildManager.instance.CanRaidBePlayed(m_selectedRaidData.raidId) && RxGuildManager.instance.GetPlayEligibility(m_selectedRaidData.raidId);
						if (RxGuildManager.instance.GetPlayEligibility(m_selectedRaidData.raidId) == false)
						{
							string str = RxGuildManager.instance.GetEligibilityMsg(m_selectedRaidData.raidId);
							if (str != null)
							{
								// Only the joined_later reason has its own tooltip. Any other
								// non-null message leaves the existing tooltip as it is, and a
								// null message clears it.
								switch (str)
								{
									case "joined_later":
										// The last argument is 1 when the
										// clickToShowInventoryTooltips launch parameter is set,
										// otherwise 0.
										m_playButton.SetTooltip("tooltip_guildRaid_joined_later", "top", null, null, null, null, 11, 0, RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1u : 0u);
										break;
								}
							}
							else
							{
								m_playButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0u);
							}
						}
					}
					
				}
			if (m_raidEnergyButton != null)
			{
				// Renders the current raid energy against the item table's inventory maximum, for
				// example 3 of 10.
				m_raidEnergyButton.SetLocaleId("label_number_with_max", new object[]{RxGuildManager.instance.GetMyRaidEnergy(), RxGlobalAssets.s_itemCSV.GetMappedUInt("inventoryMax", "guildRaidEnergy")});
			}
			if (m_energyRefillLabel != null)
			{
				int raidEnergyMax = (int)RxGlobalAssets.s_itemCSV.GetMappedUInt("inventoryMax", "guildRaidEnergy");
				var currentRaidEnergyAmount = RxGuildManager.instance.GetMyRaidEnergy();
				if (currentRaidEnergyAmount >= raidEnergyMax)
				{
					m_energyRefillLabel.SetLocaleId("label_guildRaidEnergyMax");
				}
				else
				{
					var energyRefreshTime = RxGuildManager.instance.GetRaidEnergyRefillAt();
					var currentTime = RxDate.Now(false);
					// Refill time and now are in milliseconds, so the difference is divided by
					// 1000. Example: a refill 90,000 ms ahead gives 90 seconds for the localized
					// time string.
					var secondsToRefill = (energyRefreshTime - currentTime) / 1000d;
					var timeUntilRefillString = RxLocalizedDate.SecondsToLocalizedTimeString(PSConverter.ToUInt(secondsToRefill), 2, 2, true, 0, 3);
					m_energyRefillLabel.SetLocaleId("label_guildRaidEnergyRefill", new []{timeUntilRefillString});
				}
			}
			if (m_rewardsButton != null)
			{
				 Vector<RxGuild_RaidRewardData> rewardsList = RxGuildManager.instance.GetRaidRewards();
				// The counter works as a flag: any number of pending rewards shows 1, and none or
				// a null list shows 0.
				if (rewardsList == null || rewardsList.length <= 0)
				{
					m_rewardsButton.SetCounterValue(0);
				}
				else 
				{
					m_rewardsButton.SetCounterValue(1);
				}
				
			}
		}
		
		
		/// <summary>
		/// Switches between the locked and unlocked difficulty art and fills the tier label, frame
		/// image and optional special label.
		/// </summary>
		private void UpdateDifficultyView()
		{
			if (m_lockedDifficulty != null)
			{
				m_lockedDifficulty.visible = !m_raidCanbePlayed;
			}
			if (m_unlockedDifficulty != null)
			{
				m_unlockedDifficulty.visible = m_raidCanbePlayed;
			}
			if (m_difficultyLabel != null)
			{
				// The tier number is appended to the key. Example: tier 2 reads
				// label_difficulty_guildRaid_tier2.
				string diffString = RxLocalizationManager.GetStringByName("label_difficulty_guildRaid_tier" + m_selectedRaidData.difficultyTier); 
				m_difficultyLabel.htmlText = diffString;
			}
			
			if (m_difficultyFrame != null)
			{
				m_difficultyFrame.visible = true;
				m_difficultyFrame.SetUrl(m_selectedRaidData.frameImagePath);
			}
			if (m_limitedTextLabel != null)
			{
				// The raid's special label text is used as a locale id, and the label stays hidden
				// when that text is null or empty.
				if (!string.IsNullOrEmpty(m_selectedRaidData.specialLabelText))
				{
					m_limitedTextLabel.SetLocaleId(m_selectedRaidData.specialLabelText);
					m_limitedTextLabel.visible = true;
				}
				else
				{
					m_limitedTextLabel.visible = false;
				}
			}
		}
		
		
		/// <summary>
		/// Puts the selected raid's portrait, title and description on screen. An unplayable raid's
		/// portrait is drawn greyscale and darkened.
		/// </summary>
		private void UpdateBossInfo()
		{
			if (m_raidIcon != null)
			{
				m_raidIcon.SetUrl(m_selectedRaidData.image);
				if (m_raidCanbePlayed)
				{
					// Both filters are removed so a raid that becomes playable loses the look it
					// had while locked.
					m_raidIcon.RemoveColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_raidIcon.RemoveColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
				else
				{
					m_raidIcon.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_raidIcon.AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
				}
			}
			if (m_raidTitle != null)
			{
				m_raidTitle.htmlText = RxLocalizationManager.GetStringByName("label_guildRaid_title", new []{m_selectedRaidData.titleId});
			}
			if (m_raidDescription != null)
			{
				m_raidDescription.SetLocaleId(m_selectedRaidData.descriptionId);
			}
		}
		
		
		/// <summary>
		/// Fills the locked state: either the completion view of an activated raid in its grace
		/// period, or the locked view with an alert explaining why activation is off. It also sets
		/// the activate button's enabled state, price and tooltip.
		/// </summary>
		private void UpdateLockedView(bool isMember)
		{
			// True only for the selected raid while it is activated and the manager reports its
			// grace period.
			bool raidIsActive = RxGuildManager.instance.IsRaidActivated(m_selectedRaidData.raidId) && RxGuildManager.instance.IsActiveRaidInGracePeriod();
			bool purchaseEnabled = true;
			string tooltipString = null;
			if (raidIsActive)
			{
				double startTime = RxGuildManager.instance.GetStartTime(m_selectedRaidData.raidId);
				double finishTime = RxGuildManager.instance.GetCompletionTime(m_selectedRaidData.raidId);
				// The raid counts as successful when its completion time is later than its start
				// time.
				bool isSuccess = RxDate.IsAAfterB(finishTime, startTime);
				if (m_completionLabel != null)
				{
					if (isSuccess)
					{
						m_completionLabel.htmlText = RxLocalizationManager.GetStringByName("label_guildRaid_successful");
					}
					else
					{
						m_completionLabel.htmlText = RxLocalizationManager.GetStringByName("label_guildRaid_failed");
					}
				}
				purchaseEnabled = false;
				tooltipString = "tooltip_guildRaid_results_calculating";
			}
			else
			{
				// Checks run in order and the first match sets the alert. Because the chain sits
				// inside the alert-label check, purchaseEnabled stays true when that skin part is
				// absent.
				if (m_lockedMemberAlert != null)
				{
					// This case disables activation but leaves tooltipString null, so the button's
					// tooltip is cleared.
					if (isMember)
					{
						m_lockedMemberAlert.SetLocaleId("label_guildRaid_memberAlert");
						m_lockedMemberAlert.visible = true;
						purchaseEnabled = false;
					}
					else if (RxGuildManager.instance.IsActiveRaidInGracePeriod())
					{
						m_lockedMemberAlert.SetLocaleId("label_guildRaid_waitingAlert");
						m_lockedMemberAlert.visible = true;
						purchaseEnabled = false;
						tooltipString = "tooltip_guildRaid_results_calculating";
					}
					else if (RxGuildManager.instance.IsAnotherRaidActive(m_selectedRaidData.raidId))
					{
						m_lockedMemberAlert.SetLocaleId("label_guildRaid_anotherRaidActive");
						m_lockedMemberAlert.visible = true;
						purchaseEnabled = false;
						tooltipString = "tooltip_guildRaid_anotherActive";
					}
					else if (RxGuildManager.instance.CanRaidBePurchased(m_selectedRaidData.raidId) == false)
					{
						if (m_selectedRaidData.lockedReason == "join_lockout")
						{
							m_lockedMemberAlert.SetLocaleId("label_guildRaid_guildJumperAlert");
							m_lockedMemberAlert.visible = true;
							purchaseEnabled = false;
							tooltipString = "tooltip_guildRaid_guildJumper";
						}
						else
						{
							m_lockedMemberAlert.SetLocaleId("label_guildRaid_lockedAlert");
							m_lockedMemberAlert.visible = true;
							purchaseEnabled = false;
							tooltipString = "tooltip_guildRaid_locked";
						}
						
					}
					else if (m_guildData != null && m_selectedRaidData.activateCost > m_guildData.GetRaidCash())
					{
						m_lockedMemberAlert.SetLocaleId("label_guildRaid_cannotAffordAlert");
						m_lockedMemberAlert.visible = true;
						purchaseEnabled = false;
						tooltipString = "tooltip_guildRaid_cannotAffordKeys";
					}
					else
					{
						m_lockedMemberAlert.visible = false;
					}
				}
				if (m_lockedCostCount != null && m_guildData != null)
				{
					m_lockedCostCount.SetLocaleId("label_number", new []{m_guildData.GetRaidCash()});
				}
			}
			if (m_lockedView != null)
			{
				// The locked and complete views are opposites, so exactly one shows when both
				// parts exist.
				m_lockedView.visible = !raidIsActive;
			}
			if (m_completeView != null)
			{
				m_completeView.visible = raidIsActive;
			}
			// The activate button stays visible in every locked state. Only its enabled flag and
			// tooltip vary.
			if (m_activateButton != null && m_selectedRaidData != null)
			{
				m_activateButton.visible = true;
				m_activateButton.enabled = purchaseEnabled;
				m_activateButton.SetPriceValue(m_selectedRaidData.activateCost, -1, true, RxItemPackageAsset.GetInventoryImageUrl("special_guild_raid_cash", false));
				if (tooltipString != null)
				{
					m_activateButton.SetTooltip(tooltipString, "top", null, null, null, null, 11, 0, RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") ? 1u : 0u);
				}
				else
				{
					m_activateButton.SetTooltip(null, "top", null, null, null, null, -1, 0, 0u);
				}
			}
		}
		
		
		private void UpdateLeaderboardView()
		{
			
		}

		/// <summary>
		/// Handles one leaderboard update and then unregisters itself. Together with
		/// RefreshCurrentRaidLeaderboard, each request is followed by one rebuild of the grid.
		/// </summary>
		private void OnLeaderboardDataUpdate(Event @event = null)
		{
			 Vector<RxGuild_LeaderboardRecord> leaderboard = RxGuildLeaderboardManager.instance.GetLeaderboard(m_guildData.GetRaidLeaderboardId());
			
			if (leaderboard != null && m_leaderboardGrid != null && m_guildData != null && m_selectedRaidData != null)
			{
				 Vector<RxGuild_LeaderboardRecord> limitedLeaderboard = new Vector<RxGuild_LeaderboardRecord>();
				bool isRaidCompleted = RxGuildManager.instance.IsRaidCompleted(m_selectedRaidData.raidId);
				// A completed raid shows only the top entry and the local player's guild entry.
				// Example: [A, B(own guild), C] becomes [A, B]. Otherwise every non-null entry is
				// kept.
				for (var i = 0; i < leaderboard.length; i++)
				{
					var entry = leaderboard[i];
					if (entry != null)
					{
						if (isRaidCompleted)
						{
							if (entry.guild == RxUserCredentials.GetRumPlayerGukey() || i == 0)
							{
								limitedLeaderboard.push(entry);
							}
						}
						else
						{
							limitedLeaderboard.push(entry);
						}
					}
				}
				
				var leaderboardDataProvider = new RxArrayCollection();
				leaderboardDataProvider.SetSource(limitedLeaderboard);
				m_leaderboardGrid.SetDataProvider(leaderboardDataProvider);
				// Renderers already on screen get the raid ids here. Renderers created later get
				// them in OnLeaderboardRendererAdded.
				var visibleRows = m_leaderboardGrid.GetVisibleRenderers();
				foreach (var i in visibleRows)
				{
					var renderer = m_leaderboardGrid.GetCellForIndex(i) as RxPlayerListRenderer;
					if (renderer != null)
					{
						renderer.SetLeaderboardRewardId(m_guildData.GetRaidId());
						renderer.SetIsGuild(false);
					}
				}
				m_leaderboardGrid.RefreshCells();
			}
			
			// Pairs with the addEventListener in RefreshCurrentRaidLeaderboard.
			RxGuildManager.instance.removeEventListener("playerLeaderboardUpdate", new Action<Event>(OnLeaderboardDataUpdate));
		}

		/// <summary>
		/// Null data is ignored and the previous guild data is kept. Views refresh only after the
		/// raid list has loaded, but a leaderboard request is sent for every non-null update.
		/// </summary>
		public override void UpdateData(RxGuildData data, bool isForce)
		{
			bool noData = (data == null);
			if (!noData)
			{
				m_guildData = data;
				if (m_selectedRaidData != null)
				{
					UpdateViews();
				}
				RefreshCurrentRaidLeaderboard();
			}
		}
		
		protected virtual void OnPrevButtonClicked()
		{
			SetAdjacentDifficulty(true);
		}
		
		
		protected virtual void OnNextButtonClicked()
		{
			SetAdjacentDifficulty(false);
		}
		
		
		/// <summary>
		/// Moves the selection one step within the list bounds. The paging buttons, selected data
		/// and all views are refreshed for the new index.
		/// </summary>
		protected virtual void SetAdjacentDifficulty(bool isPrev)
		{
			if (isPrev && m_selectedIndex > 0)
			{
				m_selectedIndex--;
			}
			else if (m_selectedIndex < m_raidDataList.length - 1d)
			{
				m_selectedIndex++;
			}
			
			SetPagingButtonVisibility();
			m_selectedRaidData = m_raidDataList[m_selectedIndex];
			UpdateViews();
		}
		
		
		private void SetPagingButtonVisibility()
		{
			if (m_prevButton != null)
			{
				m_prevButton.visible = m_selectedIndex > 0;
			}
			if (m_nextButton != null)
			{
				m_nextButton.visible = m_selectedIndex < m_raidDataList.length - 1d;
			}
		}
		
		
		
		/// <summary>
		/// A party of more than one must be left first, so an alert is shown. Otherwise enough raid
		/// energy sends the play request, and too little opens the energy purchase dialog.
		/// </summary>
		private void OnBattleButtonClicked()
		{
			var partyCount = RxPartyManager.instance.GetNumPartyMembers();
			var localPlayer = RxSocial.instance.GetLocalFriend();
			if (partyCount > 1)
			{
				RxAlert m_leavePartyAlert = new RxAlert(1);
				m_leavePartyAlert.SetTitleId("dialog_pvp_leave_party_title");
				m_leavePartyAlert.SetMessageId("dialog_guildRaid_leave_party_message");
				// The leave-party alert reports button 0 to leave and button 1 to cancel, as
				// handled in OnLeaveDialogButtonClicked.
				m_leavePartyAlert.ConfigureButtonVisiblity(true, true, false, false, 1);
				m_leavePartyAlert.SetButtonClickCallback(OnLeaveDialogButtonClicked);
				m_leavePartyAlert.ShowModal(false, false);
				
				m_askingLeaveParty = true;
			}
			else if (m_selectedRaidData.playCost <= RxGuildManager.instance.GetMyRaidEnergy())
			{
				RxGuild_PlayRaidRequest req = new RxGuild_PlayRaidRequest();
				RxTransactionServer.instance.SendMessage(req);
			}
			else
			{
				RxPurchaseManager3D.ShowBuyGuildRaidEnergyDialog(false);
			}
			
		}
		
		
		/// <summary>
		/// The confirm dialog is built once and reused while it exists. Its message holds the title
		/// of the raid selected when it was built. OnPurchaseConfirmed drops it, so the next click
		/// builds a new one.
		/// </summary>
		private void OnPurchaseButtonClicked()
		{
			if (m_purchaseConfirmDialog == null)
			{
				m_purchaseConfirmDialog = new RxAlert(-1);
				m_purchaseConfirmDialog.SetTitleId("guild_raid_purchase_confirm_title");
				m_purchaseConfirmDialog.SetMessageId("guild_raid_purchase_confirm_message", new []{m_selectedRaidData.titleId});
				m_purchaseConfirmDialog.ConfigureButtonVisiblity(true, true, false, true, 0);
				m_purchaseConfirmDialog.SetButtonClickCallback(OnPurchaseConfirmed);
			}
			m_purchaseConfirmDialog.ShowModal(true, true);
		}
		
		
		private void OnPurchaseConfirmed(RxAlert dialog, uint result)
		{
			// Result 0 is treated as the confirm choice. Affordability is checked again against
			// current raid cash before the activation request is sent.
			if (result == 0 && m_selectedRaidData.activateCost <= m_guildData.GetRaidCash())
			{
				RxGuild_ActivateRaidRequest req = new RxGuild_ActivateRaidRequest();
				req.raidId = m_selectedRaidData.raidId;
				RxTransactionServer.instance.SendMessage(req);
			}
			// Hidden and released for any result, so a cancel also rebuilds the dialog next time.
			m_purchaseConfirmDialog.Hide(true);
			m_purchaseConfirmDialog = null;
		}
		
		
		private void OnLeaveDialogButtonClicked(RxAlert dialog, int buttonIndex)
		{
			switch (buttonIndex)
			{
				// Leaving keeps the dialog open, with a leaving message and busy indicator, while
				// the party manager leaves.
				case 0:
					RxPartyManager.instance.LeaveParty(true);
					
					dialog.height *= 1.0f;
					dialog.SetMessageId("dialog_leave_party_leaving");
					dialog.ToggleBusyIndicator(true);
					break;
				case 1:
					dialog.Hide(false);
					break;
				default:
					RxLog.Error(@"invalid dialog button index", new {buttonIndex});
					break;
			}
			m_askingLeaveParty = false;
		}
		
		
		private void OnFAQButtonClicked()
		{
			// Records this tab as the last panel seen before the FAQ opens.
			Rx3DDialogManager.instance.SetLastPanelSeen("guild", "guildRaids");
			Rx3DDialogManager.instance.ShowFAQDialog("guildRaid_faq", "guildRaid_faq_title", "guildRaid_faq_description");
		}
		
		
		private void OnRewardsButtonClicked()
		{
			Rx3DDialogManager.instance.ShowGuildRaidRewardsDialog();
		}
		
		
		/// <summary>
		/// Uses the guild's current raid and leaderboard ids, not the selected page.
		/// </summary>
		private void OnLeaderboardButtonClicked()
		{
			if (m_guildData != null)
			{
				string leaderboardId = m_guildData.GetRaidLeaderboardId();
				string raidId = m_guildData.GetRaidId();
				Rx3DDialogManager.instance.ShowSimpleLeaderboardDialog(leaderboardId, raidId);
			}
		}
		
		
		private void OnRewardPreviewButtonClicked()
		{
			if (m_guildData != null)
			{
				Rx3DDialogManager.instance.ShowLeaderboardRewardsDialog(m_selectedRaidData.raidId);
			}
		}
		
		
		private void OnGetEnergyClicked()
		{
			RxPurchaseManager3D.ShowBuyGuildRaidEnergyDialog(false);
		}

		
		/// <summary>
		/// Runs each frame while the panel is in the UI update queue. It updates the time-remaining
		/// and next-match countdowns for the selected raid, then refreshes all views.
		/// </summary>
		public override void Update(double dt)
		{
			base.Update(dt);
			if (m_selectedRaidData != null)
			{
				double currentTime = RxDate.Now(true);
				var expTime = RxGuildManager.instance.GetExpirationTime(m_selectedRaidData.raidId);
				var compTime = RxGuildManager.instance.GetCompletionTime(m_selectedRaidData.raidId);
				if (m_timeRemainingLabel != null)
				{
					if (expTime > 0)
					{
						var startTime = RxGuildManager.instance.GetStartTime(m_selectedRaidData.raidId);
						// A completion time later than the start time marks the raid finished, so
						// the countdown is hidden.
						if (startTime < compTime)
						{

							m_timeRemainingLabel.visible = false;
						}
						else
						{
							m_timeRemainingLabel.SetLocaleId("dialog_pvp_time_remaining", new []{RxLocalizedDate.GetDateString(expTime, currentTime)});
							m_timeRemainingLabel.visible = true;
							// Once the expiration time has passed, the remaining-time text is
							// replaced with the expired label.
							if (currentTime > expTime)
							{
								m_timeRemainingLabel.SetLocaleId("bountyList_timeExpired");
							}	
						}
									
					}
					else
					{
						m_timeRemainingLabel.visible = false;
					}
				}
				
				
				if (m_completionCountdownLabel != null && m_selectedRaidData != null)
				{
					var nextMatchTime = RxGuildManager.instance.GetNextRaidReadyTime(m_selectedRaidData.raidId);
					// The next-match countdown shows only after completion or expiration, and only
					// while the next ready time is still ahead.
					if (RxDate.IsAAfterB(currentTime, compTime) || RxDate.IsAAfterB(currentTime, expTime))
					{
						if (RxDate.IsAAfterB(nextMatchTime, currentTime))
						{
							m_completionCountdownLabel.SetLocaleId("dialog_guildRaid_next_match_time_remaining", new []{RxLocalizedDate.GetDateString(nextMatchTime, currentTime)});
						}
					}	
				}
				
				UpdateViews();
			}
		}
		
		/// <summary>
		/// Attaches the one-shot update listener before sending the request, then asks for the top
		/// players of the guild's raid leaderboard from position 0.
		/// </summary>
		void RefreshCurrentRaidLeaderboard()
		{
			if (m_guildData != null)
			{
				RxGuildManager.instance.addEventListener("playerLeaderboardUpdate", new Action<Event>(OnLeaderboardDataUpdate));
				RxGuildLeaderboardManager.instance.RequestTopPlayers(0, m_guildData.GetRaidLeaderboardId());
			}
		}
		
		/// <summary>
		/// New renderers get the raid leaderboard and reward ids. Their data is then set again so
		/// it is redrawn with those ids.
		/// </summary>
		private void OnLeaderboardRendererAdded(RxDataGridEvent @event)
		{
			var renderer = @event.child as RxPlayerListRenderer;
			if (renderer != null && m_guildData != null)
			{
				renderer.SetLeaderboardId(m_guildData.GetRaidLeaderboardId());
				renderer.SetLeaderboardRewardId(m_guildData.GetRaidId());
				renderer.SetIsGuild(false);
				renderer.SetData(renderer.GetData());
			}
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// Joining the update queue is what makes Update run. Removal from the stage stops it.
			RxUI.AddElementToUpdateQueue(this);
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			RxUI.RemoveElementFromUpdateQueue(this);
		}
	}
}
