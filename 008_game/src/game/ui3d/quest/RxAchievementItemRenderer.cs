/*
 * Shows one achievement entry in a list, together with the cell for a single reward. SetData takes
 * either a mission id string, shown darkened as already collected, or a slot state update message.
 * The message fills the progress bar, the rewards, the collect and go buttons, and the spinning
 * flares of a completed mission. The collect button checks inventory space and then animates the
 * rewards away. It marks the mission as waiting and, after one second, sends the mark-completed
 * operation for the slot. The go button opens the panel named in the mission table's gotoPanel
 * column. Both buttons and the reward parts are found by name as the skin loads.
 */
using System;
using _root;
using engine;
using engine.core;
using engine.network;
using flash.display;
using flash.events;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.geom;
using System.Runtime.CompilerServices;

namespace game
{
	namespace ui3d
	{
		namespace quest
		{
			public class RxAchievementItemRenderer : game.ui3d.core.RxXFLElement
			{
				private string m_missionId;
				private int m_missionSlot;
				private game.ui3d.controls.RxTextLabel m_titleLabel;
				private game.ui3d.controls.RxTextLabel m_descriptionLabel;
				private game.ui3d.controls.RxTextLabel m_titleRewardLabel;
				private game.ui3d.controls.RxBitmap m_bannerIcon;
				private game.ui3d.controls.RxTextLabel m_newLabel;
				private game.ui3d.controls.RxBitmap m_newIcon;
				private game.ui3d.core.RxUI3DElement m_completedTextContainer;
				private game.ui3d.controls.RxTextLabel m_completedDateLabel;
				private game.ui3d.controls.RxProgressBar m_progressBar;
				/// <summary>
				/// Reward cells from the skin parts itemReward1 and itemReward2, indexed 0 and 1.
				/// </summary>
				private _root.Array m_itemRewards = new _root.Array(MAX_REWARDS);
				/// <summary>
				/// The y of each reward cell in the skin. UpdateRewards restores it after the
				/// collect animation has moved the cell up.
				/// </summary>
				private _root.Array m_itemRewardYPos = new _root.Array(MAX_REWARDS);
				private const int MAX_REWARDS = 2;
				/// <summary>
				/// Mission states compared with update.state. Only COMPLETED enables the collect
				/// button, while STARTED and CAN_COMPLETE allow the go button.
				/// </summary>
				private const uint MISSION_STATUS_STARTED = 1u;
				private const uint MISSION_STATUS_CAN_COMPLETE = 2u;
				private const uint MISSION_STATUS_COMPLETED = 3u;
				/// <summary>
				/// Bit tested in update.flags to show the "new" label and icon.
				/// </summary>
				private const uint MISSION_FLAG_NEW = 2u;
				/// <summary>
				/// Operation sent once the collect animation ends.
				/// </summary>
				private const uint MISSION_OP_MARK_COMPLETED = 1u;
				/// <summary>
				/// Layer passed to the alert for a failed collection.
				/// </summary>
				private const int SCREEN_MODE_TOP_LAYER = 11;
				private game.ui3d.core.RxUI3DElement m_rewardsContainer;
				private game.ui3d.controls.RxTextLabel m_rewardsLabel;
				private game.ui3d.controls.RxButton m_collectButton;
				private game.ui3d.controls.RxTextLabel m_collectedText;
				private game.ui3d.controls.RxButton m_gotoButton;
				private game.ui3d.controls.RxBitmap m_flare01;
				private game.ui3d.controls.RxBitmap m_flare02;
				private game.ui3d.controls.RxBitmap m_flare03;
				private game.ui3d.core.RxUI3DElement m_flashContainer;
				private game.ui3d.controls.RxBitmap m_flashOverlay;
				private game.ui3d.controls.RxBitmap m_flashFrame;
				private game.ui3d.controls.RxTextLabel m_congratulationsLabel;
				/// <summary>
				/// List index kept only for SetDataIndex and GetDataIndex.
				/// </summary>
				private int m_index;
				public RxAchievementItemRenderer() : base(null, null, false, 0)
				{
				}

				protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
				{
					// Most parts start hidden or take fixed locale text here, and SetData shows
					// what each entry needs. Parts with other names are ignored.
					base.OnSkinPartAdded(name, element);
					if (name == "titleLabel")
					{
						this.m_titleLabel = element as game.ui3d.controls.RxTextLabel;
					}
					else
					{
						if (name == "descriptionLabel")
						{
							this.m_descriptionLabel = element as game.ui3d.controls.RxTextLabel;
						}
						else
						{
							if (name == "titleRewardLabel")
							{
								this.m_titleRewardLabel = element as game.ui3d.controls.RxTextLabel;
								this.m_titleRewardLabel.visible = false;
							}
							else
							{
								if (name == "bannerIcon")
								{
									this.m_bannerIcon = element as game.ui3d.controls.RxBitmap;
								}
								else
								{
									if (name == "flare_01")
									{
										this.m_flare01 = element as game.ui3d.controls.RxBitmap;
										// The flares are left out of the bounds, so their spinning
										// never changes the renderer's measured size.
										this.m_flare01.includeInBounds = false;
									}
									else
									{
										if (name == "flare_02")
										{
											this.m_flare02 = element as game.ui3d.controls.RxBitmap;
											this.m_flare02.includeInBounds = false;
										}
										else
										{
											if (name == "flare_03")
											{
												this.m_flare03 = element as game.ui3d.controls.RxBitmap;
												this.m_flare03.includeInBounds = false;
											}
											else
											{
												if (name == "newLabel")
												{
													this.m_newLabel = element as game.ui3d.controls.RxTextLabel;
													this.m_newLabel.SetLocaleId("label_new", null, false);
													this.m_newLabel.visible = false;
												}
												else
												{
													if (name == "newIcon")
													{
														this.m_newIcon = element as game.ui3d.controls.RxBitmap;
														this.m_newIcon.visible = false;
													}
													else
													{
														if (name == "completedTextContainer")
														{
															this.m_completedTextContainer = element;
															this.m_completedTextContainer.visible = false;
														}
														else
														{
															// This label only gets its text; no field keeps it.
															if (name == "completedLabel")
															{
																(element as game.ui3d.controls.RxTextLabel).SetLocaleId("label_collected", null, false);
															}
															else
															{
																if (name == "completedDateLabel")
																{
																	this.m_completedDateLabel = element as game.ui3d.controls.RxTextLabel;
																	this.m_completedDateLabel.visible = false;
																}
																else
																{
																	if (name == "progressBar")
																	{
																		this.m_progressBar = element as game.ui3d.controls.RxProgressBar;
																		this.m_progressBar.visible = false;
																	}
																	else
																	{
																		if (name == "rewardsContainer")
																		{
																			this.m_rewardsContainer = element;
																			this.m_rewardsContainer.visible = false;
																		}
																		else
																		{
																			if (name == "rewardsLabel")
																			{
																				this.m_rewardsLabel = element as game.ui3d.controls.RxTextLabel;
																				this.m_rewardsLabel.SetLocaleId("label_rewards", null, false);
																			}
																			else
																			{
																				if (name == "itemReward1")
																				{
																					this.m_itemRewards[0] = element as RxAchievementReward;
																					element.visible = false;
																					// Saved so UpdateRewards can put the cell back after
																					// the collect animation.
																					this.m_itemRewardYPos[0] = element.y;
																				}
																				else
																				{
																					if (name == "itemReward2")
																					{
																						this.m_itemRewards[1] = element as RxAchievementReward;
																						element.visible = false;
																						this.m_itemRewardYPos[1] = element.y;
																					}
																					else
																					{
																						if (name == "collectButton")
																						{
																							this.m_collectButton = element as game.ui3d.controls.RxButton;
																							this.m_collectButton.SetLocaleId("label_collect", null);
																							this.m_collectButton.SetCallback(this.OnCollectButtonClicked, null);
																						}
																						else
																						{
																							if (name == "collectedText")
																							{
																								this.m_collectedText = element as game.ui3d.controls.RxTextLabel;
																								this.m_collectedText.SetLocaleId("fly_text_collected", null, false);
																								// Starts transparent rather than hidden, because
																								// collecting fades it in and out through alpha.
																								this.m_collectedText.alpha = 0;
																							}
																							else
																							{
																								if (name == "gotoButton")
																								{
																									this.m_gotoButton = element as game.ui3d.controls.RxButton;
																									this.m_gotoButton.SetLocaleId("label_go", null);
																									this.m_gotoButton.SetCallback(this.OnGoToButtonClicked, null);
																									this.m_gotoButton.visible = false;
																								}
																								else
																								{
																									if (name == "flashContainer")
																									{
																										this.m_flashContainer = element;
																										this.m_flashContainer.visible = false;
																										// Besides holding the flash effect, the visibility
																										// of this container is what
																										// IsWaitingOnCollectionUpdate reports.
																										this.m_flashContainer.includeInBounds = false;
																									}
																									else
																									{
																										if (name == "flashOverlay")
																										{
																											this.m_flashOverlay = element as game.ui3d.controls.RxBitmap;
																										}
																										else
																										{
																											if (name == "flashFrame")
																											{
																												this.m_flashFrame = element as game.ui3d.controls.RxBitmap;
																											}
																											else
																											{
																												if (name == "congratulationsLabel")
																												{
																													this.m_congratulationsLabel = element as game.ui3d.controls.RxTextLabel;
																													this.m_congratulationsLabel.SetLocaleId("label_congratulations", null, false);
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
						}
					}
				}

				protected override void OnChildrenCreated(bool success)
				{
					base.OnChildrenCreated(success);
					if (success)
					{
						// Flares stay hidden until SetData gets a completed state.
						this.SetFlaresVisible(false);
					}
				}

				protected override void OnAddedToStage()
				{
					base.OnAddedToStage();
					// The resize listener is held weakly. Each resize recenters the rewards.
					this.addEventListener("resize", new System.Action<flash.events.Event>(OnResized), false, 0, true);
				}

				protected override void OnRemovedFromStage()
				{
					base.OnRemovedFromStage();
					this.removeEventListener("resize", new System.Action<flash.events.Event>(OnResized), false);
					// Stops the running tweens of the children, including the endless flare
					// rotations.
					engine.tween.Tween.killChildTweensOf(this, true);
				}

				private void OnGoToButtonClicked()
				{
					// The mission table value takes one of four forms: "paywall", "skillsDetail",
					// "petHub" with an optional ":panel", or "panel" with an optional ":submenu".
					string gotoPanelString = game.asset.RxGlobalAssets.s_missionCSV.GetMappedString("gotoPanel", this.m_missionId);
					// An empty or missing value does nothing.
					if (gotoPanelString != string.Empty && gotoPanelString != null)
					{
						if (gotoPanelString == "paywall")
						{
							game.ui3d.store.RxPurchaseManager3D.ShowPaywall();
						}
						else
						{
							if (gotoPanelString == "skillsDetail")
							{
								// The taskArgument column is converted to a skill id. A positive
								// id opens the detail dialog on that skill; otherwise the skills
								// panel opens.
								int skillId = game.actor.RxAbilities.GetSkillIdFromRunes(game.asset.RxGlobalAssets.s_missionCSV.GetMappedString("taskArgument", this.m_missionId));
								if (skillId > 0)
								{
									game.ui3d.core.Rx3DDialogManager.instance.ShowSkillsDetailPanel(null);
									game.ui3d.skills.RxSkillsDetailDialog skillsDetailDialog = game.ui3d.core.Rx3DDialogManager.instance.GetDialogByName("skillsDetail") as game.ui3d.skills.RxSkillsDetailDialog;
									if (skillsDetailDialog != null)
									{
										skillsDetailDialog.SetSkillId(skillId, true);
									}
								}
								else
								{
									game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel("skills", null, null, -1, true);
								}
							}
							else
							{
								// For example, "petHub:battlepets_raid_panel" enters the pet hub
								// and then opens "battlepets_raid_panel" there.
								if (_root.String.indexOf(gotoPanelString, "petHub", 0) == 0)
								{
									RxMaster.EnterPetHub();
									_root.Array submenuSplit = _root.String.split(gotoPanelString, ":");
									if (submenuSplit.length > 1)
									{
										game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(PSConverter.ToString(submenuSplit[1]), null, null, -1, true);
									}
								}
								else
								{
									string gotoPanelSubmenuString = null;
									// "a:b" opens panel "a" with submenu "b"; a value without a
									// colon opens that panel with no submenu.
									_root.Array submenuSplit = _root.String.split(gotoPanelString, ":");
									if (submenuSplit.length > 1)
									{
										gotoPanelString = PSConverter.ImplicitToString(submenuSplit[0]);
										gotoPanelSubmenuString = PSConverter.ImplicitToString(submenuSplit[1]);
									}
									game.ui3d.core.Rx3DDialogManager.instance.ShowGamePanel(gotoPanelString, gotoPanelSubmenuString, null, -1, true);
								}
							}
						}
					}
				}

				private void OnCollectButtonClicked()
				{
					// Gathers the item descriptions of the reward cells that hold an item.
					_root.Vector<game.messages.inventory.RxInventory_ItemDescription> itemRewards = new Vector<game.messages.inventory.RxInventory_ItemDescription>(0, false);
					for (int i = 0; i < MAX_REWARDS; i++)
					{
						RxAchievementReward rewardRenderer = this.m_itemRewards[i] as RxAchievementReward;
						if (rewardRenderer != null)
						{
							// A reward cell's GetData gives its equipment slot, or null when the
							// cell is hidden; the slot's own data is the item record.
							game.network.RxItemRecord rewardItem = PSConverter.ToBoolean(rewardRenderer.GetData()) ? (rewardRenderer.GetData() as game.ui3d.controls.RxEquipmentSlot).GetData() as game.network.RxItemRecord : null;
							if (rewardItem != null && rewardItem.GetInventoryItemDescription() != null)
							{
								itemRewards.push(rewardItem.GetInventoryItemDescription());
							}
						}
					}
					// The first reward found at its inventory cap opens the cap dialog and stops
					// the collection before anything is marked.
					foreach (var rewardItemDesc in itemRewards)
					{
						string rewardStaticItemDef = rewardItemDesc.summaryInfo.fullName;
						if (game.inventory.RxInventoryManager.IsItemAtInventoryCap(rewardStaticItemDef))
						{
							game.ui3d.core.Rx3DDialogManager.instance.ShowItemAtInventoryCapDialog(rewardStaticItemDef, false);
							return;
						}
					}
					// When the items cannot be collected, an alert is shown and nothing changes.
					bool canCollect = game.inventory.RxInventoryManager.CanCollectItems(itemRewards, true, false);
					if (!canCollect)
					{
						game.ui3d.controls.RxAlert alert = new game.ui3d.controls.RxAlert(-1, null, null);
						alert.SetTitleId("dialog_title_collect_error_inv_max", null);
						alert.SetMessageId("dialog_message_collect_error_inv_max", null, false, null);
						alert.SetAcceptButtonLabel("LABEL_OK", null);
						alert.ConfigureButtonVisiblity(true, false, false, false, 0);
						alert.SetAutoCloseOnButtonClick(true);
						alert.Show(false, SCREEN_MODE_TOP_LAYER, true, -1);
						return;
					}
					// Collecting goes ahead only when no extra inventory capacity is needed.
					// Otherwise the dialog to add capacity for that amount opens instead.
					int capacityNeeded = game.inventory.RxInventoryManager.CalculateCapacityNeededForItems(itemRewards, false);
					if (capacityNeeded == 0)
					{
						// From here until the next SetData, IsWaitingOnCollectionUpdate returns
						// true.
						this.m_flashContainer.visible = true;
						this.m_rewardsLabel.visible = false;
						engine.tween.Tween.to(this.m_collectButton, 0.25, _root.Object_fn.Object(new string[] { "colorMatrixFilter", "alpha" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 2, 2 }), 1 }));
						engine.tween.Tween.to(this.m_collectButton, 0.25, _root.Object_fn.Object(new string[] { "colorMatrixFilter", "alpha" }, new object[] { _root.Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), 0 }));
						// The overlay fades in over 0.25 s and out over 0.5 s starting at 0.25 s.
						// The frame and the congratulations text fade in, then fade out after 0.75
						// s.
						engine.tween.Tween.to(this.m_flashOverlay, 0.25, _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 1 }));
						engine.tween.Tween.to(this.m_flashOverlay, 0.5, _root.Object_fn.Object(new string[] { "delay", "alpha" }, new object[] { 0.25, 0 }));
						engine.tween.Tween.allTo(_root.Array_fn.Array(new object[] { this.m_flashFrame, this.m_congratulationsLabel }), 0.25, _root.Object_fn.Object(new string[] { "alpha" }, new object[] { 1 }), 0d, null, null);
						engine.tween.Tween.allTo(_root.Array_fn.Array(new object[] { this.m_flashFrame, this.m_congratulationsLabel }), 0.25, _root.Object_fn.Object(new string[] { "delay", "alpha" }, new object[] { 0.75, 0 }), 0d, null, null);
						for (int i = 0; i < MAX_REWARDS; i++)
						{
							RxAchievementReward rewardRenderer = this.m_itemRewards[i] as RxAchievementReward;
							if (rewardRenderer != null && rewardRenderer.visible)
							{
								rewardRenderer.HideQuantityLabel();
								// Each visible reward drops its quantity label, then rises 100 and
								// fades over 0.7 s, each one starting 0.03 s after the one before.
								engine.tween.Tween.to(rewardRenderer, 0.7, _root.Object_fn.Object(new string[] { "delay", "y", "ease", "alpha" }, new object[] { i * 0.03, rewardRenderer.y - 100, new System.Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut), 0 }));
							}
						}
						// While the mission is marked as waiting, SetData keeps the collect button
						// hidden and disabled even when a completed state arrives.
						game.mission.RxMissionManager.instance.MarkMissionAsWaitingForCompleteMessage(this.m_missionId);
						this.m_collectButton.SetEnabled(false, true);
						this.m_collectButton.ToggleBusyIndicator(true);
						this.m_collectedText.alpha = 1;
						// The text starts fully opaque at y 120 and drifts to 90 while fading out
						// over 0.5 s.
						this.m_collectedText.y = 120;
						engine.tween.Tween.to(this.m_collectedText, 0.5, _root.Object_fn.Object(new string[] { "alpha", "y", "ease" }, new object[] { 0, 90, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeOut) }));
						// A tween on the renderer with no properties serves as a one-second timer.
						// The slot is captured now, so a later SetData does not change the slot
						// that is sent.
						engine.tween.Tween.to(this, 1.0, _root.Object_fn.Object(new string[] { "onComplete", "onCompleteParams" }, new object[] { new System.Action<int>(OnCollectAnimationComplete), _root.Array_fn.Array(new int[] { this.m_missionSlot }) }));
						engine.sound.RxSoundTable.Play("ui", "uiAchievementCollect", 0, null, null, null);
					}
					else
					{
						game.messages.store.RxStore_OfferInfo offer = game.store.RxStore.instance.GetInventoryCapacityOffer(capacityNeeded);
						// Opens the dialog to add capacityNeeded inventory slots.
						game.ui3d.store.RxPurchaseManager3D.ShowAddInventoryCapacityDialog(false, capacityNeeded, null, null);
					}
				}

				private void OnCollectAnimationComplete(int slot)
				{
					// Asks the server to mark the slot's mission completed.
					game.mission.RxMissionManager.SendMissionOperationRequest(MISSION_OP_MARK_COMPLETED, slot, null);
				}

				#region API

				public override bool IsSelected()
				{
					// Entries are never selectable; SetSelected ignores its input.
					return false;
				}

				public override void SetSelected(bool value, bool initialSelect = false)
				{
				}

				public override void SetData(object value)
				{
					// Everything is reset first so a reused renderer keeps nothing from the
					// previous entry. These four parts are used without null checks, so the skin
					// must provide them.
					this.m_completedTextContainer.visible = false;
					this.m_progressBar.visible = false;
					this.m_rewardsContainer.visible = false;
					if (this.m_rewardsLabel != null)
					{
						this.m_rewardsLabel.visible = true;
					}
					if (this.m_newIcon != null)
					{
						this.m_newIcon.visible = false;
					}
					if (this.m_newLabel != null)
					{
						this.m_newLabel.visible = false;
					}
					this.m_flashContainer.visible = false;
					if (this.m_collectedText != null)
					{
						this.m_collectedText.alpha = 0;
					}
					this.SetFlaresVisible(false);
					// A plain string means a mission that is already collected: darkened, with the
					// completed text and no progress, rewards or buttons.
					if (value is string)
					{
						this.m_missionId = value as string;
						this.m_completedTextContainer.visible = true;
						this.transform.colorTransform = game.ui.utils.RxUIColorUtils.DARK_TRANSFORM;
					}
					else
					{
						if (value is game.messages.mission.RxMission_SlotStateUpdateMessage)
						{
							game.messages.mission.RxMission_SlotStateUpdateMessage update = value as game.messages.mission.RxMission_SlotStateUpdateMessage;
							this.m_missionId = update.missionId;
							this.m_missionSlot = update.slot;
							this.transform.colorTransform = game.ui.utils.RxUIColorUtils.NORMAL_TRANSFORM;
							// The bar reads, for example, "3" against a maximum of "5". It shows
							// only when the target is above 1, so single-task missions have no
							// bar.
							this.m_progressBar.maxValue = game.mission.RxMissionManager.instance.GetMissionTaskCountTarget(update.slot);
							this.m_progressBar.value = update.taskCount;
							this.m_progressBar.SetLocaleId("label_number_with_max", _root.Array_fn.Array(new double[] { this.m_progressBar.value, this.m_progressBar.maxValue }));
							this.m_progressBar.visible = this.m_progressBar.maxValue > 1;
							this.m_rewardsContainer.visible = true;
							if (this.m_collectButton != null)
							{
								// Clears any collect tweens and colour filters left from an
								// earlier animation.
								engine.tween.Tween.killTweensOf(this.m_collectButton, true);
								this.m_collectButton.RemoveTweenColorMatrices();
							}
							// A completed mission that is waiting for its completion message keeps
							// the button invisible. Otherwise the button is visible but enabled
							// only when the mission is completed.
							if (update.state == MISSION_STATUS_COMPLETED && game.mission.RxMissionManager.instance.IsWaitingForCompleteMessage(this.m_missionId))
							{
								this.m_collectButton.alpha = 0;
								this.m_collectButton.SetEnabled(false, true);
							}
							else
							{
								this.m_collectButton.alpha = 1;
								this.m_collectButton.SetEnabled((update.state == MISSION_STATUS_COMPLETED), true);
							}
							string gotoButtonString = null;
							if (this.m_gotoButton != null)
							{
								gotoButtonString = game.asset.RxGlobalAssets.s_missionCSV.GetMappedString("gotoPanel", this.m_missionId);
								// The go button is usable only in the hub. It shows when the table
								// has a target, that panel is unlocked and the mission is started
								// or can be completed.
								this.m_gotoButton.enabled = RxMaster.IsInHub();
								this.m_gotoButton.visible = gotoButtonString != string.Empty && gotoButtonString != null && this.AssociatedPanelUnlocked(gotoButtonString) &&
									(update.state == MISSION_STATUS_STARTED ||
									update.state == MISSION_STATUS_CAN_COMPLETE);
							}
							this.UpdateRewards();
							bool isNew = (update.flags & MISSION_FLAG_NEW) != 0;
							if (this.m_newLabel != null)
							{
								this.m_newLabel.visible = isNew;
							}
							if (this.m_newIcon != null)
							{
								this.m_newIcon.visible = isNew;
							}
							if (update.state == MISSION_STATUS_COMPLETED)
							{
								// Each flare restarts from rotation 0 and spins endlessly: one
								// turn per 50 s, one per 30 s, and the third backwards once per 40
								// s.
								this.SetFlaresVisible(true);
								if (this.m_flare01 != null)
								{
									this.m_flare01.rotation = 0;
									engine.tween.Tween.to(this.m_flare01, 50, _root.Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
								}
								if (this.m_flare02 != null)
								{
									this.m_flare02.rotation = 0;
									engine.tween.Tween.to(this.m_flare02, 30, _root.Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, 360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
								}
								if (this.m_flare03 != null)
								{
									this.m_flare03.rotation = 0;
									engine.tween.Tween.to(this.m_flare03, 40, _root.Object_fn.Object(new string[] { "repeat", "rotation", "ease" }, new object[] { -1, -360, new System.Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone) }));
								}
							}
						}
						else
						{
							// Other types are logged and returned early, so the title, description
							// and icon stay as they were.
							engine.core.RxLog.Error("RxAchievementItemRenderer:SetData - invalid type!", value);
							return;
						}
					}
					// Both kinds of data share the title, the description with the task target as
					// its parameter, and the banner icon from the uiIcon column.
					if (this.m_titleLabel != null)
					{
						this.m_titleLabel.SetLocaleId(game.mission.RxMissionManager.GetTitleIdForMission(this.m_missionId), null, false);
					}
					if (this.m_descriptionLabel != null)
					{
						this.m_descriptionLabel.SetLocaleId(game.mission.RxMissionManager.GetDescriptionIdForMission(this.m_missionId), _root.Array_fn.Array(new int[] { game.mission.RxMissionManager.GetTaskCountTargetForMission(this.m_missionId) }), false);
					}
					this.m_bannerIcon.SetUrl(game.asset.RxGlobalAssets.s_missionCSV.GetMappedString("uiIcon", this.m_missionId), true);
				}

				private bool AssociatedPanelUnlocked(string associatedPanel)
				{
					// A pet hub raid panel needs raids to be enabled. Any other pet hub panel
					// needs either tutorial mission named in the launch parameters to be complete.
					if (_root.String.indexOf(associatedPanel, "petHub", 0) == 0)
					{
						if (_root.String.indexOf(associatedPanel, "battlepets_raid_panel", 0) != -1)
						{
							return game.battlepets.RxBattlePetsManager.instance.IsRaidEnabled();
						}
						string newTutorial = engine.core.RxLaunchParameters.GetString("petHubTutorialMission_new");
						string existingTutorial = engine.core.RxLaunchParameters.GetString("petHubTutorialMission_existing");
						bool newTutorialComplete = game.mission.RxMissionManager.instance.IsMissionCompleted(newTutorial);
						bool existingTutorialComplete = game.mission.RxMissionManager.instance.IsMissionCompleted(existingTutorial);
						return (newTutorialComplete || existingTutorialComplete);
					}
					else
					{
						// The checks run in order, so a value containing both "forge" and
						// "enchanting" is gated only by the forge vendor. Values that match no
						// rule count as unlocked.
						if (_root.String.indexOf(associatedPanel, "champion_tournament", 0) == 0)
						{
							return game.mission.RxMissionManager.instance.IsVendorUnlocked("champion");
						}
						else
						{
							if (_root.String.indexOf(associatedPanel, "forge", 0) != -1)
							{
								return game.mission.RxMissionManager.instance.IsVendorUnlocked("forge");
							}
							else
							{
								return (_root.String.indexOf(associatedPanel, "enchanting", 0) == -1 || game.mission.RxMissionManager.instance.IsVendorUnlocked("enchanting"));
							}
						}
					}
				}

				public virtual void SetFlaresVisible(bool value)
				{
					if (this.m_flare01 != null)
					{
						this.m_flare01.visible = value;
					}
					if (this.m_flare02 != null)
					{
						this.m_flare02.visible = value;
					}
					if (this.m_flare03 != null)
					{
						this.m_flare03.visible = value;
					}
				}

				public override object GetData()
				{
					return this.m_missionId;
				}

				public virtual void SetDataIndex(int value)
				{
					this.m_index = value;
				}

				public virtual int GetDataIndex()
				{
					return this.m_index;
				}

				/// <summary>
				/// True from a collect click until SetData runs again.
				/// </summary>
				public virtual bool IsWaitingOnCollectionUpdate()
				{
					return this.m_flashContainer.visible;
				}

				#endregion

				public virtual void UpdateRewards()
				{
					int i = 0;
					RxAchievementReward reward;
					_root.Vector<game.network.RxItemRecord> itemRewards = game.mission.RxMissionManager.GetRewardsForMission(this.m_missionId, string.Empty);
					// Both cells are always reset: alpha 1, their skin y, and their data, where a
					// missing reward is given null and hides the cell. x centres the cell under
					// the collect button and shifts it 30 to the left. For example, a button at x
					// 300 and 100 wide, with a 60-wide cell, gives x 350 - 30 - 30 = 290.
					for (i = 0; i < MAX_REWARDS; i++)
					{
						reward = this.m_itemRewards[i] as RxAchievementReward;
						reward.alpha = 1;
						reward.y = PSConverter.AsNumber(this.m_itemRewardYPos[i]);
						reward.SetData((itemRewards == null || i >= itemRewards.length) ? null : itemRewards[i]);
						// The width is read after SetData because SetData sets it.
						reward.x = (this.m_collectButton.x + this.m_collectButton.width / 2) - (reward.width / 2) - 30;
					}
				}

				protected virtual void OnResized(flash.events.Event event_ = null)
				{
					this.UpdateRewards();
				}
			}
		}

		namespace quest
		{
			/// <summary>
			/// A reward cell: an equipment slot plus a quantity label beside it.
			/// </summary>
			public class RxAchievementReward : game.ui3d.core.RxXFLElement
			{
				private const uint ITEM_DISPLAY_FLAGS = 18944u;
				private game.ui3d.controls.RxTextLabel m_quantityLabel;
				private game.ui3d.controls.RxEquipmentSlot m_item;
				public RxAchievementReward(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false) : base(null, null, false, 0)
				{
				}

				protected override void OnSkinPartAdded(string name, game.ui3d.core.RxUI3DElement element)
				{
					base.OnSkinPartAdded(name, element);
					if (name == "item")
					{
						this.m_item = element as game.ui3d.controls.RxEquipmentSlot;
						this.m_item.ConfigureFlags(ITEM_DISPLAY_FLAGS);
						// Hovering the slot can show comparison tooltips.
						this.m_item.SetShowCompareTooltips(true);
						this.m_item.SetAutoLayout(true);
					}
					else
					{
						if (name == "quantityLabel")
						{
							this.m_quantityLabel = element as game.ui3d.controls.RxTextLabel;
							// The label is left out of the bounds; SetData sets the cell's width
							// itself.
							this.m_quantityLabel.includeInBounds = false;
						}
					}
				}

				public override void SetData(object data)
				{
					// Anything that is not an RxItemRecord hides the cell, and GetData then
					// returns null.
					if (data == null || !(data is game.network.RxItemRecord))
					{
						this.visible = false;
						return;
					}
					game.network.RxItemRecord itemRecord = data as game.network.RxItemRecord;
					this.visible = true;
					this.m_item.SetHasPreviewInfo(false);
					this.m_item.SetData(itemRecord);
					// The quantity shows only above 1, in the colour of the currency read from the
					// item's base definition.
					this.m_quantityLabel.visible = itemRecord.GetQuantity() > 1;
					this.m_quantityLabel.SetLabelToFormattedInt((int)itemRecord.GetQuantity(), false, -1);
					if (this.m_quantityLabel.visible)
					{
						uint currencyColor = game.store.RxStore.GetTextColorForCurrency(game.store.RxStore.GetCurrencyFromString(itemRecord.GetBaseDefinition()));
						this.m_quantityLabel.SetColorFromRGB(currencyColor);
					}
					// For example, a 64-wide slot with a quantity label of maxWidth 40 makes the
					// cell 104 wide.
					this.width = (!this.m_quantityLabel.visible) ? this.m_item.width : this.m_item.width + this.m_quantityLabel.maxWidth;
				}

				public override object GetData()
				{
					// Returns the slot rather than the record; OnCollectButtonClicked reads the
					// record from the slot.
					return (!this.visible) ? null : this.m_item;
				}

				public virtual void HideQuantityLabel()
				{
					// Called before the collect animation moves the reward cell up.
					this.m_quantityLabel.visible = false;
				}
			}
		}
	}
}
