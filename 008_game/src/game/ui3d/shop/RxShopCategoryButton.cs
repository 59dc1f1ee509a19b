/*
 * Turns an aisle name into a store category button: SetData reads the label and icon from the
 * aisles CSV and asks the store which unlock prerequisites are still unmet. Unmet prerequisites
 * disable the button, swap the icon for a lock and add a tooltip naming the first unmet
 * requirement. It also shows a "new" label when any offer in the aisle is new, and a counter of
 * its free offers. UpdateDisplayState rebuilds the colour tints from the mouse, selected and
 * enabled state on every refresh.
 */
using System;
using engine.core;
using game.ui3d.core;
using game.ui3d.controls;
using game.ui3d.graphics.utils;
using game.store;
using game.managers;
using game.asset;
using PlayScript;
using _root;
using game.messages.store;
using game.ui.utils;
using game.mission;
using Array = _root.Array;

namespace game.ui3d.shop
{
	public class RxShopCategoryButton : RxButton
	{
		protected RxBitmap m_lockIcon;
		protected RxTextLabel m_isNewLabel;
		
		public RxShopCategoryButton() : base()
		{
			m_applyDisabledFilter = true;
			SetAutoLayoutLabel(false);
		}
		
		/// <summary>
		/// Handles the lock icon and the "new" label here and passes every other part to the base
		/// so the standard button parts are still wired.
		/// </summary>
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "lockIcon")
			{
				m_lockIcon = element as RxBitmap;				
			}
			else if (name == "newLabel")
			{
				m_isNewLabel = element as RxTextLabel;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}

		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			if (success)
			{
				if (m_isNewLabel != null)
				{
					m_isNewLabel.SetLocaleId("label_new_shop_category");
				}
			}
		}
		
		/// <summary>
		/// The name is stored as data even when the display can't update: before the children
		/// exist, or when the CSV has no row for it, nothing else changes.
		/// </summary>
		override public void SetData(object value)
		{
			string aisleName = value as string;
			
			_data = aisleName;

			if (m_childrenCreated && RxGlobalAssets.s_storeAislesCSV.RowExists(aisleName))
			{
				SetLocaleId(RxGlobalAssets.s_storeAislesCSV.GetMappedString("dispNameStringId", aisleName));

				// disable this button if the pre-req to unlock this aisle has not been met
				uint blockFlags = RxStore.instance.CheckAisleUnlockedPrereqs(aisleName);
				// A zero flag set means every prerequisite is met; any set bit disables the
				// button.
				SetEnabled((blockFlags == 0));
				
				if (m_icon != null)
				{
					// The icon and the lock icon are driven by the same enabled state, so at most
					// one of them is visible.
					m_icon.visible = IsEnabled();
					SetIconUrl(RxGlobalAssets.s_storeAislesCSV.GetMappedString("iconUrl", aisleName), false);
				}			

				if (m_lockIcon != null)
				{
					m_lockIcon.visible = !IsEnabled();
				}
				
				if (blockFlags == 0)
				{
					SetTooltip(null);
				}
				else
				{
					string reqStringId = null;
					Array reqArgs = null;
					
					// Bits are tested in a fixed order (2, 32, 4, 1, 16) and only the first set
					// one picks the tooltip, so flags 6 (bits 2 and 4) give the level tooltip, not
					// the difficulty one.
					if ((blockFlags & 2) != 0)
					{
						reqStringId = "store_tooltip_level_prereq";
						reqArgs = new Array{RxGlobalAssets.s_storeAislesCSV.GetMappedInt("levelPreReq", aisleName)};
					}
					else if ((blockFlags & 32) != 0)
					{
						reqStringId = "store_tooltip_power_prereq";
						reqArgs = new Array{RxGlobalAssets.s_storeAislesCSV.GetMappedInt("powerPreReq", aisleName)};
					}
					else if ((blockFlags & 4) != 0)
					{
						reqStringId = "store_tooltip_difficulty_prereq";
						string diffPreReq = RxGlobalAssets.s_storeAislesCSV.GetMappedString("difficultyPreReq", aisleName);
						reqArgs = new Array{RxStringUtils.GetStringIdForDifficultyLabel(RxProgressionManager.GetDifficultyForIdentifier(diffPreReq))};
					}					
					else if ((blockFlags & 1) != 0)
					{
						reqStringId = "store_label_mission_prereq";						
						Array missionsReqList = RxGlobalAssets.s_storeAislesCSV.GetMappedStringArray("missionPreReqs", aisleName);
						// When the mission list is empty, reqArgs stays null and the tooltip shows
						// its text without parameters.
						if (missionsReqList != null && missionsReqList.length > 0)
						{
							reqArgs = new Array { RxMissionManager.GetTitleForMission(missionsReqList[0].ToString()) };
						}						
					}
					else if ((blockFlags & 16) != 0)
					{
						reqStringId = "store_label_event_prereq";						
						string eventList = RxGlobalAssets.s_storeAislesCSV.GetMappedString("eventRequired", aisleName);
						// Only the first event in the comma-separated list is named, so "a,b"
						// yields "store_event_label_a".
						Array eventsReqList = _root.String.split(eventList, ",", int.MaxValue);
						string eventStringId = "store_event_label_" + eventsReqList[0];
						reqArgs = new Array { eventStringId };
					}
							
					object tooltipProps = Object_fn.Object(new string[] {"width", "multiline", "localeId", "localeParams"}, new object[] {250, true, reqStringId, reqArgs});
					
					SetTooltip(tooltipProps, "top", null, null, null, null, 11);
				}
				
				int numNewOffers = 0;
				// Show "new" icon if category is new
				RxStore_AisleInfo aisleInfo = RxStore.instance.GetAisleByName(aisleName);
				if (aisleInfo != null)
				{
					// Counts every new offer, but only whether the count is above zero is used.
					foreach (var offer in aisleInfo.offers)
					{
						if (RxStore.instance.IsOfferNew(offer))
						{
							++numNewOffers;
						}
					}
				}
				
				if (m_isNewLabel != null)
				{	
					m_isNewLabel.visible = numNewOffers > 0;
				}
				
				// Update Counter if there are free items
				int numFreeOffers = RxStore.instance.GetNumFreeOffers(new Array(aisleName));
				SetCounterValue(numFreeOffers, true);
				
				// Bounds are invalidated after the label, icon and counter change so that the
				// layout picks up the new content.
				InvalidateBounds(false);
			}
		}

		override protected void UpdateDisplayState()
		{
			base.UpdateDisplayState();

			if (m_highlight != null)
			{
				m_highlight.visible = IsMouseOver();
			}
			
			// Tints are cleared first so repeated refreshes don't stack matrices on top of each
			// other.
			RemoveAllColorMatrices();
			
			// The dark tint for pressed or selected appears only when enabled; the brighten tint
			// on hover is used only when there is no highlight part to show instead.
			if (IsEnabled() && (IsMouseDown() || _selected))
			{
				AddColorMatrix(RxColorMatrixConstants.DARK_TRANSFORM);
			}
			else if (IsMouseOver() && m_highlight == null)
			{
				AddColorMatrix(RxColorMatrixConstants.BRIGHTEN_TRANSFORM);
			}
			
			if (m_background != null)
			{
				m_background.RemoveAllColorMatrices();
				
				if (IsEnabled())
				{
					m_background.alpha = 1.0;
				}
				else
				{
					// A disabled button's background turns grayscale at half alpha; enabling it
					// again clears the filter and restores full alpha.
					m_background.AddColorMatrix(RxColorMatrixConstants.BLACK_AND_WHITE_FILTER);
					m_background.alpha = 0.5;
				}
			}
		}			
	}
}
