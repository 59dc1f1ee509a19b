/*
 * Shows one offline pet raid result: the opponent's name and portrait, how long ago the raid was,
 * the medals won or lost, and, when the attacker won, the defender's lost resources.
 * OnSkinPartAdded keeps each named skin part and hides it at once. SetData stores a new match
 * record, subscribes to the battle pets manager's "raidMatchDataReceived" event and invalidates
 * the display. UpdateDisplayState then rebuilds visibility and text from m_result. The
 * subscription ends in OnRemovedFromStage. Victory and success parts follow the defender-win
 * state, while defeat and resource parts follow the attacker-win state.
 */
using game.ui3d.core;
using _root;
using PlayScript;
using PlayScript.Expando;

using flash.display;
using flash.events;
using flash.utils;
using engine.social;
using game.battlepets;

namespace game.ui3d.battlepets
{
	public class RxBattlePetsRaidOfflineResultRenderer : global::game.ui3d.core.RxXFLElement
	{
		public RxBattlePetsRaidOfflineResultRenderer() : base(null, null, false, 0)
		{
		}
		
		/// <summary>
		/// Match record that UpdateDisplayState reads on each refresh; it is set only when SetData
		/// receives an RxPetRaiding_MatchData.
		/// </summary>
		protected global::game.messages.petraiding.RxPetRaiding_MatchData m_result;
		protected global::game.ui3d.controls.RxTextLabel m_nameLabel;
		protected global::game.ui3d.controls.RxTextLabel m_timeAgoLabel;
		
		protected global::game.ui3d.controls.RxBitmap m_icon;
		
		protected global::game.ui3d.controls.RxTextLabel m_levelLabel;
		
		protected global::game.ui3d.controls.RxTextLabel m_victoryLabel;
		protected global::game.ui3d.controls.RxTextLabel m_victoryValueLabel;
		
		protected global::game.ui3d.controls.RxTextLabel m_defeatLabel;
		protected global::game.ui3d.controls.RxTextLabel m_defeatValueLabel;
		
		protected global::game.ui3d.controls.RxTextLabel m_successLabel;
		
		protected global::game.ui3d.controls.RxTextLabel m_resourceInfoLabel;
		protected global::game.ui3d.controls.RxUIElementContainer m_resourcesGroup;

		/// <summary>
		/// Four buttons used only to show an icon and a quantity, one per resource type handled in
		/// the switch in UpdateDisplayState.
		/// </summary>
		protected global::game.ui3d.controls.RxButton m_buildingResourceAInfo;
		protected global::game.ui3d.controls.RxButton m_buildingResourceBInfo;
		protected global::game.ui3d.controls.RxButton m_buildingResourceCInfo;
		protected global::game.ui3d.controls.RxButton m_dragonResourceInfo;


		/// <summary>
		/// Names not matched here fall through to the base class, so a skin part with any other
		/// name gets no field in this renderer.
		/// </summary>
		protected override void OnSkinPartAdded(string name, global::game.ui3d.core.RxUI3DElement element)
		{
			if (name == "nameLabel") 
			{
				m_nameLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_nameLabel.visible = false;
			} 
			else if (name == "timeAgoLabel") 
			{
				m_timeAgoLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_timeAgoLabel.visible = false;
			} 
			else if (name == "icon") 
			{
				m_icon = element as global::game.ui3d.controls.RxBitmap;
				m_icon.visible = false;
			} 
			else if (name == "levelLabel") 
			{
				m_levelLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_levelLabel.visible = false;
			} 
			else if(name == "victoryLabel")
			{
				m_victoryLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_victoryLabel.SetLocaleId("petraid_offline_result_victory", null, false);
				m_victoryLabel.visible = false;
			}
			else if(name == "victoryValueLabel")
			{
				m_victoryValueLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_victoryValueLabel.visible = false;
			}
			else if(name == "defeatLabel")
			{
				m_defeatLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_defeatLabel.SetLocaleId("petraid_offline_result_defeat", null, false);
				m_defeatLabel.visible = false;
			}
			else if(name == "defeatValueLabel")
			{
				m_defeatValueLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_defeatValueLabel.visible = false;
			}
			else if(name == "successLabel")
			{
				m_successLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_successLabel.SetLocaleId("petraid_offline_result_success_info", null, false);
				m_successLabel.visible = false;
			}
			else if(name == "resourceInfoLabel")
			{
				m_resourceInfoLabel = element as global::game.ui3d.controls.RxTextLabel;
				m_resourceInfoLabel.visible = false;
			}
			else if(name == "resourcesGroup")
			{
				m_resourcesGroup = element as global::game.ui3d.controls.RxUIElementContainer;
				// The gap is read as an integer launch parameter and widened to double for the
				// layout call.
				double horizonatlPadding = global::engine.core.RxLaunchParameters.GetInt("raidOfflineResultsResourceGroupHorizontalGap");
				m_resourcesGroup.GetLayout().SetHorizontalGap(horizonatlPadding);
				m_resourcesGroup.visible = false;
			}
			else if(name == "buildingResourceAInfo")
			{
				m_buildingResourceAInfo = element as global::game.ui3d.controls.RxButton;
				// The resource buttons are made non-interactive, so they only show an icon and a
				// value and never take mouse input.
				m_buildingResourceAInfo.mouseChildren = false;
				m_buildingResourceAInfo.mouseEnabled = false;
				m_buildingResourceAInfo.SetAutoLayoutLabel(false, false);
				m_buildingResourceAInfo.visible = false;
			}
			else if(name == "buildingResourceBInfo")
			{
				m_buildingResourceBInfo = element as global::game.ui3d.controls.RxButton;
				m_buildingResourceBInfo.mouseChildren = false;
				m_buildingResourceBInfo.mouseEnabled = false;
				m_buildingResourceBInfo.SetAutoLayoutLabel(false, false);
				m_buildingResourceBInfo.visible = false;
			}
			else if(name == "buildingResourceCInfo")
			{
				m_buildingResourceCInfo = element as global::game.ui3d.controls.RxButton;
				m_buildingResourceCInfo.mouseChildren = false;
				m_buildingResourceCInfo.mouseEnabled = false;
				m_buildingResourceCInfo.SetAutoLayoutLabel(false, false);
				m_buildingResourceCInfo.visible = false;
			}
			else if(name == "dragonResourceInfo")
			{
				m_dragonResourceInfo = element as global::game.ui3d.controls.RxButton;
				m_dragonResourceInfo.mouseChildren = false;
				m_dragonResourceInfo.mouseEnabled = false;
				m_dragonResourceInfo.SetAutoLayoutLabel(false, false);
				m_dragonResourceInfo.visible = false;
			}
			else 
			{
				base.OnSkinPartAdded(name, element);
			}
		}


		protected override void OnRemovedFromStage()
		{
			global::game.battlepets.RxBattlePetsManager.instance.removeEventListener("raidMatchDataReceived", new System.Action<Event>(OnMatchDataReceived), false);
			base.OnRemovedFromStage();
		}
		
		public override void SetData(object value)
		{
			// The same object passed again is ignored, so no duplicate refresh or listener is
			// added for it.
			if (PlayScript.DynamicRuntime.PSBinaryOperation.InequalityObjObj(value, _data))
			{
				_data = value;
				// A value of another type is still stored in _data, but m_result keeps its
				// previous record and no refresh is requested.
				if (_data is global::game.messages.petraiding.RxPetRaiding_MatchData)
				{
					m_result = _data as global::game.messages.petraiding.RxPetRaiding_MatchData;
					
					global::game.battlepets.RxBattlePetsManager.instance.addEventListener("raidMatchDataReceived", new System.Action<Event>(OnMatchDataReceived), false, 0, false);

					InvalidateDisplayState();
				}
			}
		}
		
		
		/// <summary>
		/// Rebuilds the whole view whenever the manager raises the event, without looking at which
		/// match the event is about.
		/// </summary>
		protected virtual void OnMatchDataReceived(Event @event)
		{
			UpdateDisplayState();
		}

		protected override void UpdateDisplayState()
		{
			base.UpdateDisplayState();
			
			// Name and icon are handled together, so this block runs only when both skin parts
			// exist.
			if (m_nameLabel != null && m_icon != null) 
			{
				// Both are hidden first so that a previous record's name or portrait does not stay
				// visible when the new record supplies none.
				m_nameLabel.visible = false;
				m_icon.visible = false;
				// For NPC opponents a literal name wins over a locale id; if both are empty the
				// name label stays hidden.
				if (m_result.opponentIsNPC) {
					if (m_result.opponentName != null && m_result.opponentName.Length > 0) {
						m_nameLabel.SetText(m_result.opponentName);
						m_nameLabel.visible = true;
					} else if (m_result.opponentNameId != null && m_result.opponentNameId.Length > 0) {
						m_nameLabel.SetLocaleId(m_result.opponentNameId, null, false);
						m_nameLabel.visible = true;
					}
					string eUrl = m_result.opponentIcon;
					if (eUrl != null && eUrl.Length > 0) {
						m_icon.SetUrl(eUrl, false);
						m_icon.visible = true;
					}
				} else if (m_result.opponentGukey != null && m_result.opponentGukey.Length > 0) {
					// For player opponents the name and portrait come from the manager's friend
					// data for this gukey; if no friend is found, both stay hidden.
					RxFriend friend = RxBattlePetsManager.instance.GetOpponentFriendDataByGukey(m_result.opponentGukey);
					if (friend != null) {
						m_icon.SetUrlToFriendPortrait(friend);
						m_icon.visible = true;
						m_nameLabel.SetText(friend.GetUILabel(false));
						m_nameLabel.visible = true;
					}
				}
			}
			
			if ( m_timeAgoLabel != null ) {
				double now = global::engine.core.RxDate.Now(true);
				// The difference is scaled by 0.001, so a gap of 90000 gives 90 seconds.
				double secondsFrom = (now - m_result.raidDate ) * 0.001;
				// A zero or negative gap (raid date not in the past) leaves the label's text and
				// visibility as they were.
				if ( secondsFrom > 0.0 ) {
					m_timeAgoLabel.SetLocaleId("petraid_offline_result_time_ago", _root.Array_fn.Array((object)new string[] { global::engine.localization.RxLocalizedDate.SecondsFormattedWithPreset(PlayScript.DynamicRuntime.PSConverter.ToInt(secondsFrom), 11) }), false);
					m_timeAgoLabel.visible = true;
				}
			}

			// Every part below takes its visibility from these two flags, so if neither is set,
			// all result and resource parts end up hidden.
			bool attackerWin = global::game.battlepets.RxBattlePetsManager.AttackerWinState(m_result);
			bool defenderWin = global::game.battlepets.RxBattlePetsManager.DefenderWinState(m_result);

			if(m_victoryLabel != null)
			{
				m_victoryLabel.visible = defenderWin;
			}
			if(m_victoryValueLabel != null)
			{
				// The medal count is filled in even when the label is about to be hidden.
				m_victoryValueLabel.SetLocaleId("petraid_offline_result_victory_value", _root.Array_fn.Array((object)new int[] { m_result.medalExchangeIfDefenderWins }), false);
				m_victoryValueLabel.visible = defenderWin;
			}
			if(m_defeatLabel != null)
			{
				m_defeatLabel.visible = attackerWin;
			}
			if(m_defeatValueLabel != null)
			{
				m_defeatValueLabel.SetLocaleId("petraid_offline_result_defeat_value", _root.Array_fn.Array((object)new int[] { m_result.medalExchangeIfAttackerWins }), false);
				m_defeatValueLabel.visible = attackerWin;
			}
			if(m_successLabel != null)
			{
				m_successLabel.visible = defenderWin;
			}

			// Show defender's resources

			if(m_resourcesGroup != null)
			{
				// The resource group and its buttons appear only for an attacker win, which means
				// the defender lost resources.
				m_resourcesGroup.visible = attackerWin;
			}
				
			if(m_buildingResourceAInfo != null)
			{
				m_buildingResourceAInfo.visible = attackerWin;
			}
			if(m_buildingResourceBInfo != null)
			{
				m_buildingResourceBInfo.visible = attackerWin;
			}
			if(m_buildingResourceCInfo != null)
			{
				m_buildingResourceCInfo.visible = attackerWin;
			}
			if(m_dragonResourceInfo != null)
			{
				m_dragonResourceInfo.visible = attackerWin;
			}

			if(m_resourceInfoLabel != null)
			{
				m_resourceInfoLabel.visible = attackerWin;
			}

			if(attackerWin)
			{
				// Set to true by any loss entry with a positive quantity, and used to choose the
				// info label's text.
				bool anyResourceLost = false;
				
				// Set up attacker resources display

				if(m_buildingResourceAInfo != null)
				{
					// Each button is first reset to zero with its own icon, so a resource type
					// absent from the losses package shows 0 and not a value left from an earlier
					// record.
					m_buildingResourceAInfo.SetPriceValue(0, -1, false, global::game.scene.RxItemPackageAsset.GetInventoryImageUrl("buildingResourceA", true), false, false);
				}
				if(m_buildingResourceBInfo != null)
				{
					m_buildingResourceBInfo.SetPriceValue(0, -1, false, global::game.scene.RxItemPackageAsset.GetInventoryImageUrl("buildingResourceB", true), false, false);
				}
				if(m_buildingResourceCInfo != null)
				{
					m_buildingResourceCInfo.SetPriceValue(0, -1, false, global::game.scene.RxItemPackageAsset.GetInventoryImageUrl("buildingResourceC", true), false, false);
				}
				if(m_dragonResourceInfo != null)
				{
					m_dragonResourceInfo.SetPriceValue(0, -1, false, global::game.scene.RxItemPackageAsset.GetInventoryImageUrl("dragonResource", true), false, false);
				}

				// Set up defender lost resources display

				foreach(global::game.messages.petraiding.RxPetRaiding_Reward resourceReward in m_result.lossesPackage.resourceRewards)
				{
					// A zero-quantity entry still updates its button but does not count as a loss.
					if(resourceReward.quantity > 0)
					{
						anyResourceLost = true;
					}
					// The icon is looked up from the entry's own resource type, even for types the
					// switch does not match.
					string resourceIconUrl = global::game.scene.RxItemPackageAsset.GetInventoryImageUrl(resourceReward.resourceType, true);
					global::game.ui3d.controls.RxButton button = null;
					// Resource types other than these four leave button null and are skipped, so
					// they count toward anyResourceLost but are not displayed.
					switch(resourceReward.resourceType)
					{
					case "buildingResourceA":
						button = m_buildingResourceAInfo;
						break;
						
					case "buildingResourceB":
						button = m_buildingResourceBInfo;
						break;
						
					case "buildingResourceC":
						button = m_buildingResourceCInfo;
						break;
						
					case "dragonResource":
						button = m_dragonResourceInfo;
						break;
					}
					if(button != null)
					{
						// A later entry of the same type overwrites an earlier one, so the button
						// shows the last quantity listed for that type.
						button.SetPriceValue(resourceReward.quantity, -1, false, resourceIconUrl, false, false);
					}
				}

				// Show the information label
				if(m_resourceInfoLabel != null)
				{
					// The info label is hidden above unless the attacker won, so it is
					// revealed only on an attacker win.
					m_resourceInfoLabel.SetLocaleId(anyResourceLost ? "petraid_offline_result_info_lost_resources" : "petraid_offline_result_info_not_lost_resources", null, false);
					m_resourceInfoLabel.visible = true;
				}
			}

		}
	}
	
}
