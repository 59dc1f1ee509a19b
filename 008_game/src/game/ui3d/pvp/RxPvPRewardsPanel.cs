/*
 * Shows the PvP placement and the rewards the player gets for a mission. Once its children exist,
 * it starts a busy indicator, sends a get-reward request for the mission's slot and schedule, and
 * sets the placement text from the current PvP rank. The response listener is registered only
 * while the panel is on stage. When a response arrives, the panel stores its combined reward
 * string, stops the indicator, fills the reward grid and reveals the done button. If that string
 * is null, the grid builds one from special-event tags instead: general rewards for the rank plus
 * rewards for the local hero's class, joined with a comma. Wing token quantities in the parsed
 * items are scaled by stats of the local hero before they are shown.
 */
using System;

using PlayScript;
using PlayScript.BuiltIn;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;

using engine;
using engine.core;
using flash.display;
using flash.events;
using flash.geom;
using flash.net;
using flash.utils;
using game.actor;
using game.inventory;
using game.network;
using game.pvp;
using game.specialevents;
using game.ui.data;
using game.ui.core;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.events;
using game.ui;
using game.mission;
using game.messages.mission;
using game.messages;
using game.messages.specialevents;

namespace game.ui3d.pvp{
	public class RxPvPRewardsPanel:RxPanel{
		/// <summary>
		/// The mission id is used for slot lookup, reward parsing and the done button's telemetry
		/// id.
		/// </summary>
		public RxPvPRewardsPanel(string missionId):base("pvp_rewards_panel", null, false, 0){
			m_missionId = missionId;
			transformCenter = "center";
		}

		protected RxTextLabel m_questCompleteLabel;

		protected RxDataGrid m_rewardList;

		protected RxTextLabel m_rewardTitle;

		protected RxTextLabel m_titleField;

		protected RxTextLabel m_descriptionField;

		protected RxTextLabel m_taskCountField;

		protected RxButton m_doneButton;

		protected string m_missionId;

		private RxBusyIndicator m_busyIndicator;

		/// <summary>
		/// Null until a reward response arrives. Once it is set and non-null, it replaces the
		/// lookup based on event tags.
		/// </summary>
		private string m_combinedRewards;

		override protected void OnSkinPartAdded(string name, RxUI3DElement element){
			if(name=="questCompleteLabel"){
				m_questCompleteLabel = element as RxTextLabel;
				m_questCompleteLabel.SetLocaleId("pvp_reward_panel_title", null, false);
			} else if(name=="doneButton"){
				m_doneButton = element as RxButton;
				m_doneButton.SetLocaleId("dungeon_reward_collect_button", null);
				m_doneButton.SetCallback(new Action(this.OnCloseButtonClicked), null);
				// The done button stays hidden until UpdateRewardsGrid runs, which happens only
				// after the server replies.
				m_doneButton.visible = false;
			} else if(name=="rewardTitle"){
				m_rewardTitle = element as RxTextLabel;
				m_rewardTitle.SetLocaleId("label_rewards", null, false);
			} else if(name=="rewardList"){
				m_rewardList = element as RxDataGrid;
				m_rewardList.SetClippingEnabled(false);
				// The listener is registered with the Flash weak-reference flag set. The grid
				// stays hidden until it has data.
				m_rewardList.addEventListener("childAdded", (Delegate)new Action<Event>(this.ConfigureEquipmentSlot), false, 0, true);
				m_rewardList.visible = false;
			} else if(name=="titleField"){
				m_titleField = element as RxTextLabel;
				m_titleField.SetLocaleId("pvp_reward_panel_result_title", null, false);
			} else if(name=="descriptionField"){
				m_descriptionField = element as RxTextLabel;
				m_descriptionField.SetLocaleId("pvp_reward_panel_result_description", null, false);
			} else if(name=="taskCountField"){
				m_taskCountField = element as RxTextLabel;
				// Starts with the last-place text. UpdatePlacementText overwrites it once the
				// children are created.
				m_taskCountField.SetLocaleId("pvp_reward_panel_placement_last", null, false);
			} else if(name=="busyIndicator"){
				m_busyIndicator = element as RxBusyIndicator;
				m_busyIndicator.SetAutoHide(true);
			}
		}

		/// <summary>
		/// Ranks 1 to 3 use the reward tag for that place if it is scheduled. Any other rank, or a
		/// missing event for ranks 1 to 3, falls back to the last-place tag. For example, rank 2
		/// with no second-place event returns the last-place string. The method returns null if
		/// that tag is missing too.
		/// </summary>
		private string GetGeneralRewardsString(int rank){
			RxSpecialEvent_EventScheduleData firstRewardSchedule;
			RxSpecialEvent_EventScheduleData secondRewardSchedule;
			RxSpecialEvent_EventScheduleData thirdRewardSchedule;
			if(rank==1){
				firstRewardSchedule = RxSpecialEventsManager.instance.GetEventDataForTag("pvpFirstPlaceRewardsGeneral");
				if(firstRewardSchedule!=null){
					return RxSpecialEventsManager.instance.GetEventTagValueString(firstRewardSchedule.eventId);
				}
			} else if(rank==2){
				secondRewardSchedule = RxSpecialEventsManager.instance.GetEventDataForTag("pvpSecondPlaceRewardsGeneral");
				if(secondRewardSchedule!=null){
					return RxSpecialEventsManager.instance.GetEventTagValueString(secondRewardSchedule.eventId);
				}
			} else if(rank==3){
				thirdRewardSchedule = RxSpecialEventsManager.instance.GetEventDataForTag("pvpThirdPlaceRewardsGeneral");
				if(thirdRewardSchedule!=null){
					return RxSpecialEventsManager.instance.GetEventTagValueString(thirdRewardSchedule.eventId);
				}
			}
			RxSpecialEvent_EventScheduleData lastRewardSchedule = RxSpecialEventsManager.instance.GetEventDataForTag("pvpLastPlaceRewardsGeneral");
			return lastRewardSchedule==null?null:RxSpecialEventsManager.instance.GetEventTagValueString(lastRewardSchedule.eventId);
		}

		/// <summary>
		/// Picks tags by the local hero's class value 0, 1 or 2, and returns null for any other
		/// class. The rank is read again from the PvP manager instead of from the argument. The
		/// last-place value is taken first and then replaced by the rank-specific one if that event
		/// exists.
		/// </summary>
		private string GetClassRewardsString(int rank){
			RxHeroLocal localPlayer = RxJoin.GetLocalHero();
			uint playerClass = localPlayer.GetPlayerClass();
			string rewardsString = null;
			if(playerClass==0){
				RxSpecialEvent_EventScheduleData lastRewardScheduleForKnight = RxSpecialEventsManager.instance.GetEventDataForTag("pvpLastPlaceRewardsKnight");
				rewardsString = lastRewardScheduleForKnight==null?null:RxSpecialEventsManager.instance.GetEventTagValueString(lastRewardScheduleForKnight.eventId);
				if(RxPvPManager.instance.GetPvPRank()==1){
					RxSpecialEvent_EventScheduleData firstRewardScheduleForKnight = RxSpecialEventsManager.instance.GetEventDataForTag("pvpFirstPlaceRewardsKnight");
					if(firstRewardScheduleForKnight!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(firstRewardScheduleForKnight.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==2){
					RxSpecialEvent_EventScheduleData secondRewardScheduleForKnight = RxSpecialEventsManager.instance.GetEventDataForTag("pvpSecondPlaceRewardsKnight");
					if(secondRewardScheduleForKnight!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(secondRewardScheduleForKnight.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==3){
					RxSpecialEvent_EventScheduleData thirdRewardScheduleForKnight = RxSpecialEventsManager.instance.GetEventDataForTag("pvpThirdPlaceRewardsKnight");
					if(thirdRewardScheduleForKnight!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(thirdRewardScheduleForKnight.eventId);
					}
				}
			} else if(playerClass==1){
				RxSpecialEvent_EventScheduleData lastRewardScheduleForArcher = RxSpecialEventsManager.instance.GetEventDataForTag("pvpLastPlaceRewardsArcher");
				rewardsString = lastRewardScheduleForArcher==null?null:RxSpecialEventsManager.instance.GetEventTagValueString(lastRewardScheduleForArcher.eventId);
				if(RxPvPManager.instance.GetPvPRank()==1){
					RxSpecialEvent_EventScheduleData firstRewardScheduleForArcher = RxSpecialEventsManager.instance.GetEventDataForTag("pvpFirstPlaceRewardsArcher");
					if(firstRewardScheduleForArcher!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(firstRewardScheduleForArcher.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==2){
					RxSpecialEvent_EventScheduleData secondRewardScheduleForArcher = RxSpecialEventsManager.instance.GetEventDataForTag("pvpSecondPlaceRewardsArcher");
					if(secondRewardScheduleForArcher!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(secondRewardScheduleForArcher.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==3){
					RxSpecialEvent_EventScheduleData thirdRewardScheduleForArcher = RxSpecialEventsManager.instance.GetEventDataForTag("pvpThirdPlaceRewardsArcher");
					if(thirdRewardScheduleForArcher!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(thirdRewardScheduleForArcher.eventId);
					}
				}
			} else if(playerClass==2){
				RxSpecialEvent_EventScheduleData lastRewardScheduleForWizard = RxSpecialEventsManager.instance.GetEventDataForTag("pvpLastPlaceRewardsWizard");
				rewardsString = lastRewardScheduleForWizard==null?null:RxSpecialEventsManager.instance.GetEventTagValueString(lastRewardScheduleForWizard.eventId);
				if(RxPvPManager.instance.GetPvPRank()==1){
					RxSpecialEvent_EventScheduleData firstRewardScheduleForWizard = RxSpecialEventsManager.instance.GetEventDataForTag("pvpFirstPlaceRewardsWizard");
					if(firstRewardScheduleForWizard!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(firstRewardScheduleForWizard.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==2){
					RxSpecialEvent_EventScheduleData secondRewardScheduleForWizard = RxSpecialEventsManager.instance.GetEventDataForTag("pvpSecondPlaceRewardsWizard");
					if(secondRewardScheduleForWizard!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(secondRewardScheduleForWizard.eventId);
					}
				} else if(RxPvPManager.instance.GetPvPRank()==3){
					RxSpecialEvent_EventScheduleData thirdRewardScheduleForWizard = RxSpecialEventsManager.instance.GetEventDataForTag("pvpThirdPlaceRewardsWizard");
					if(thirdRewardScheduleForWizard!=null){
						rewardsString = RxSpecialEventsManager.instance.GetEventTagValueString(thirdRewardScheduleForWizard.eventId);
					}
				}
			}
			return rewardsString;
		}

		private void UpdatePlacementText(){
			// Ranks 1, 2 and 3 get their own text. Every other rank gets the last-place text.
			int rank = RxPvPManager.instance.GetPvPRank();
			if(rank==1){
				m_taskCountField.SetLocaleId("pvp_reward_panel_placement_first", null, false);
			} else if(rank==2){
				m_taskCountField.SetLocaleId("pvp_reward_panel_placement_second", null, false);
			} else if(rank==3){
				m_taskCountField.SetLocaleId("pvp_reward_panel_placement_third", null, false);
			} else {
				m_taskCountField.SetLocaleId("pvp_reward_panel_placement_last", null, false);
			}
		}

		private void UpdateRewardsGrid(){
			string rewardsInfo;
			int rank;
			string classRewardsString;
			// A combined reward string from the server is used in preference to the tag lookups.
			if(m_combinedRewards!=null){
				rewardsInfo = m_combinedRewards;
			} else {
				rank = RxPvPManager.instance.GetPvPRank();
				rewardsInfo = GetGeneralRewardsString(rank);
				classRewardsString = GetClassRewardsString(rank);
				if(classRewardsString!=null){
					if(rewardsInfo!=null){
						// The two strings are joined with a comma, so a general "A" and a class
						// "B" give "A,B".
						rewardsInfo = rewardsInfo+","+classRewardsString;
					} else {
						rewardsInfo = classRewardsString;
					}
				}
			}
			_root.Vector<RxItemRecord> rewardsArray = default(_root.Vector<RxItemRecord>);
			// If the string is null or empty, no records are parsed. The grid stays hidden, but
			// the done button is still shown.
			if(rewardsInfo!=null&&rewardsInfo.Length>0){
				rewardsArray = RxInventoryUtils.ParseRewardString(rewardsInfo, m_missionId);
			}
			if(m_rewardList!=null&&rewardsArray!=null){
				for(int i = 0, aux_length = (int)(rewardsArray.length);i<aux_length;++i){
					// The original quantity is read before any scaling is applied.
					int quantity = (int)((RxItemRecord)rewardsArray[i]).GetQuantity();
					// Wing tokens are multiplied by 1 plus a stat of the local hero and then
					// rounded. For example, a quantity of 10 with a stat of 0.2 becomes 12.
					if(((RxItemRecord)rewardsArray[i]).GetInventoryItemDescription().summaryInfo.fullName=="special_wing_stat_token_reward_item"){
						((RxItemRecord)rewardsArray[i]).SetQuantity(PSConverter.ToUInt(_root.Math.round(quantity*(1+RxHeroLocal.FindPlayer().GetStat(436)))));
					} else if(((RxItemRecord)rewardsArray[i]).GetInventoryItemDescription().summaryInfo.fullName=="special_wing_skin_token_reward_item"){
						((RxItemRecord)rewardsArray[i]).SetQuantity(PSConverter.ToUInt(_root.Math.round(quantity*(1+RxHeroLocal.FindPlayer().GetStat(437)))));
					}
				}
				m_rewardList.SetDataProvider(new RxArrayCollection(rewardsArray), null, null);
				m_rewardList.visible = true;
			}
			if(m_doneButton!=null){
				m_doneButton.visible = true;
			}
		}

		private void UpdateView(){
			UpdateRewardsGrid();
			// The done button's telemetry id is tagged with this panel's mission id.
			UpdateTelemetryIdForDoneButton();
		}

		override protected void OnChildrenCreated(bool success){
			base.OnChildrenCreated(success);
			if(success){
				ToggleBusyIndicator(true);
				RxMission_GetRewardRequest request = new RxMission_GetRewardRequest();
				// The request targets the slot that holds this mission, and the schedule id is
				// read from that same slot.
				request.missionRow = GetMissionIndex();
				request.scheduleId = RxMissionManager.instance.GetSlotScheduleId(request.missionRow);
				RxTransactionServer.instance.SendMessage(request);
				// The placement text comes from the local rank and does not wait for the server
				// response.
				UpdatePlacementText();
			}
		}

		private void ConfigureEquipmentSlot(Event e){
			RxDataGridEvent dataGridChildAddedEvent = e as RxDataGridEvent;
			RxEquipmentSlot item = dataGridChildAddedEvent.child as RxEquipmentSlot;
			if(item!=null){
				// Every equipment slot the grid creates gets the same fixed flag value. Children
				// that are not equipment slots are left unchanged.
				item.ConfigureFlags(17189);
			}
		}

		override protected void LayoutChildren(){
			if(m_rewardList!=null){
				// Centres the grid horizontally under the title. For example, a title at x 100
				// with width 300 and a grid of width 200 puts the grid at x 150.
				m_rewardList.x = m_rewardTitle.x+PSConverter.ToInt((m_rewardTitle.width-m_rewardList.width)*0.5);
			}
		}

		private void OnCloseButtonClicked(){
			Hide(true);
		}

		private void UpdateTelemetryIdForDoneButton(){
			m_doneButton.SetTelemetryId("missioninfodialog.doneButton-"+m_missionId);
		}

		virtual public int GetMissionIndex(){
			return RxMissionManager.instance.GetSlotForMission(m_missionId);
		}

		override protected void OnRemovedFromStage(){
			base.OnRemovedFromStage();
			RxTransactionServer.instance.RemoveListener(RxMission_GetRewardResponse.messageId, new Action<RxMission_GetRewardResponse>(this.OnReceiveRewardsResult));
		}

		override protected void OnAddedToStage(){
			base.OnAddedToStage();
			// The listener exists only while the panel is on stage. OnRemovedFromStage removes the
			// same handler.
			RxTransactionServer.instance.AddListener(RxMission_GetRewardResponse.messageId, new Action<RxMission_GetRewardResponse>(this.OnReceiveRewardsResult));
		}

		private void ToggleBusyIndicator(bool value){
			if(value){
				m_busyIndicator.Start();
			} else {
				m_busyIndicator.Stop();
			}
		}

		private void OnReceiveRewardsResult(RxMission_GetRewardResponse msg){
			// Each response replaces the stored string, and the grid is rebuilt from it.
			m_combinedRewards = msg.combinedRewards;
			ToggleBusyIndicator(false);
			UpdateView();
		}
	}
}
