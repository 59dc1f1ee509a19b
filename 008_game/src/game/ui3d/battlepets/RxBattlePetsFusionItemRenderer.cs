/*
 * Shows one fusion item for a battle pet group: its name, XP gain, icon and owned count against
 * the limit, plus two buttons that ask the battle pets manager to fuse one item or the maximum.
 * SetGroup and SetData each store their input and call UpdateDisplay, which rebuilds every part
 * from the item CSV, the local hero's tokens and the manager's checks. A click disables both
 * buttons, sends the request and starts listening for the fusion response, whose handler redraws
 * and then drops that listener. While on stage the renderer also listens for fusion requests and
 * disables both buttons when one arrives.
 */
using System;


using engine.core;
using game.actor;
using game.asset;
using game.battlepets;
using game.building;
using engine.asset;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.battlepets
{
	/// <summary>
	/// Outside OnSkinPartAdded, every use of a part field is null-checked, so a layout may leave
	/// any part out.
	/// </summary>
	public class RxBattlePetsFusionItemRenderer : RxXFLElement
	{
		/// <summary>
		/// Passed to every manager query and fuse request; it stays null until SetGroup is called.
		/// </summary>
		protected string m_petGroup;
		protected RxTextLabel m_nameLabel;
		protected RxTextLabel m_xpLabel;
		protected RxTextLabel m_quantityLabel;
		protected RxButton m_feedButton;
		protected RxButton m_feedMaxButton;
		protected RxBitmap m_icon;
		
		
		public RxBattlePetsFusionItemRenderer() : base()
		{
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			// The labels and icon start hidden and are shown only once UpdateDisplay has an item
			// name to fill them with.
			if (name == "nameLabel")
			{
				m_nameLabel = element as RxTextLabel;
				
				m_nameLabel.visible = false;
			}
			else
			if (name == "xpLabel")
			{
				m_xpLabel = element as RxTextLabel;
				
				m_xpLabel.visible = false;
			}
			else
			if (name == "quantityLabel")
			{
				m_quantityLabel = element as RxTextLabel;
				
				m_quantityLabel.visible = false;
			}
			else
			if (name == "feedButton")
			{
				m_feedButton = element as RxButton;
				
				m_feedButton.SetLocaleId("battlepet_fusion_fusion_button");
				m_feedButton.SetCallback(OnFeedButtonClicked);
			}
			else 
			if (name == "feedMaxButton")
			{
				m_feedMaxButton = element as RxButton;
				
				m_feedMaxButton.SetLocaleId("battlepet_fusion_fusion_max_button");
				m_feedMaxButton.SetCallback(OnFeedMaxButtonClicked);
			}
			else
			if (name == "icon")
			{
				m_icon = element as RxBitmap;
				
				m_icon.visible = false;
			}
			
			// The base handler runs for every part, matched or not, after the field for that part
			// is set.
			base.OnSkinPartAdded(name, element);
		}
		
		
		// event handlers
		
		override protected void OnAddedToStage()
		{
			base.OnAddedToStage();
			
			// Only the request event is held for the whole time on stage; the response listener is
			// added per click.
			RxBattlePetsManager.instance.addEventListener("fusionRequest", OnFusionRequestEvent);
		}
		
		override protected void OnRemovedFromStage()
		{
			RxBattlePetsManager.instance.removeEventListener("fusionRequest", OnFusionRequestEvent);
			// Removing the response listener here covers a click whose response has not arrived
			// before the renderer leaves the stage.
			RxBattlePetsManager.instance.removeEventListener("fusionResponse", OnFusionResponseEvent);
			
			base.OnRemovedFromStage();
		}
		
		public virtual void SetGroup(string group)
		{
			m_petGroup = group;
			
			UpdateDisplay();
		}
		
		override public void SetData(object value)
		{
			// The comparison is on object references, so an equal but distinct string still
			// triggers a redraw.
			if (value == _data)
			{
				// skip
				
				return;
			}
				
			_data = value;
			
			UpdateDisplay();
		}
		
		public virtual void UpdateDisplay()
		{
			// Data that is not a string, including null, leaves every part as it was.
			string fusionItemName = _data as string;
			if (fusionItemName == null)
			{
				// skip
				
				return;
			}
			
			RxAssetCSV itemCSV = RxGlobalAssets.s_itemCSV;
			// The XP gain feeds both the label and the manager's failure-reason check below.
			int fusionItemXPGain = itemCSV.GetMappedInt("fusionXP", fusionItemName, 0);
			
			if (m_nameLabel != null)
			{
				m_nameLabel.SetLocaleId(itemCSV.GetMappedString("dispName", fusionItemName));
				m_nameLabel.visible = true;
			}
			
			if (m_xpLabel != null)
			{
				m_xpLabel.SetLocaleId("battlepet_fusion_item_xp_label", new int[] { fusionItemXPGain });
				m_xpLabel.visible = true;
			}
			if (m_icon != null)
			{
				m_icon.SetUrl(RxItemPackageAsset.GetInventoryImageUrl(fusionItemName));
				m_icon.visible = true;
			}
			
			string itemTooltip = null;
			// Fusion needs both the manager's approval and at least one token, and the count is 0
			// when there is no local hero. For example, CanFuse true with 0 tokens gives disabled
			// buttons whose tooltip is still cleared, because tooltips follow only canAddXP.
			bool canAddXP = RxBattlePetsManager.instance.CanFuse(m_petGroup, fusionItemName);
			uint failureReason = RxBattlePetsManager.instance.GetAddXPFailureReason(m_petGroup, fusionItemXPGain);
			
			var heroLocal = RxHeroLocal.FindPlayer();
			int tokenAmount = heroLocal == null ? 0 : heroLocal.GetTokenCurrencyAmount(fusionItemName);
			bool fuseAvailable = canAddXP && tokenAmount > 0;
			// Only failure reason 4 gets a tooltip key; with any other reason, itemTooltip stays
			// null when the tooltip is set below.
			if (failureReason == 4u)
			{
				itemTooltip = "battlepet_fusion_fail_max_level";
			}
			
			if (m_feedButton != null)
			{
				m_feedButton.enabled = fuseAvailable;
				// The counter shows 1 when fusion is possible and 0 otherwise.
				m_feedButton.SetCounterValue((fuseAvailable!=false)?1:0, true);
				if (canAddXP)
				{
					m_feedButton.SetTooltip();
				}
				else
				{
					// The last argument is 1 when the clickToShowInventoryTooltips launch flag is
					// set, and 0 otherwise.
					m_feedButton.SetTooltip(itemTooltip, "bottom", null, null, null, null, 11, 0, (uint)(RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") == true ? 1 : 0));
				}
			}
			if (m_feedMaxButton != null)
			{
				m_feedMaxButton.enabled = fuseAvailable;
				m_feedMaxButton.SetCounterValue((fuseAvailable!=false)?1:0, true);
				if (canAddXP)
				{
					m_feedMaxButton.SetTooltip();
				}
				else
				{
					m_feedMaxButton.SetTooltip(itemTooltip, "bottom", null, null, null, null, 11, 0, (uint)(RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips") == true ? 1 : 0));
				}
			}
			if (m_quantityLabel != null)
			{
				// The label takes two values in order: tokens owned, then the building limit for
				// this item.
				int max_quantity = global::System.Convert.ToInt32(RxBuildingManager.instance.GetResourceLimit(fusionItemName));
				m_quantityLabel.SetLocaleId("battlepet_fusion_item_quantity_label", new int[] {tokenAmount, max_quantity});
				m_quantityLabel.visible = true;
			}
			
			InvalidateDisplayState();
		}
		
		public virtual void OnFeedButtonClicked()
		{
			engine.core.RxLog.Debug("RxBattlePetsFusionItemRenderer.OnFeedButtonClicked", new {group=m_petGroup, fusionItemName=_data});
			
			// Both buttons are disabled before the request, so no second request can be sent until
			// a redraw re-enables them.
			if (m_feedButton != null)
			{
				m_feedButton.enabled = false;
			}
			if (m_feedMaxButton != null)
			{
				m_feedMaxButton.enabled = false;
			}
			// Quantity 1 fuses a single item; the max button sends -1 instead.
			RxBattlePetsManager.instance.RequestFuse(m_petGroup, _data as string, 1);
			RxBattlePetsManager.instance.addEventListener("fusionResponse", OnFusionResponseEvent);
		}

		public virtual void OnFeedMaxButtonClicked()
		{
			engine.core.RxLog.Debug("RxBattlePetsFusionItemRenderer.OnFeedMAXButtonClicked", new {group=m_petGroup, fusionItemName=_data});

			if (m_feedButton != null)
			{
				m_feedButton.enabled = false;
			}
			if (m_feedMaxButton != null)
			{
				m_feedMaxButton.enabled = false;
			}
			// -1 is the quantity the max button sends in place of 1.
			RxBattlePetsManager.instance.RequestFuse(m_petGroup, _data as string, -1);
			RxBattlePetsManager.instance.addEventListener("fusionResponse", OnFusionResponseEvent);
		}
		
		protected virtual void OnFusionRequestEvent(RxBattlePetsEvent _event)
		{
			engine.core.RxLog.Debug("RxBattlePetsFusionItemRenderer.OnFusionRequestEvent");
			
			// Any fusionRequest event the manager dispatches disables both buttons here, whichever
			// renderer sent it.
			if (m_feedButton != null)
			{
				m_feedButton.enabled = false;
			}
			if (m_feedMaxButton != null)
			{
				m_feedMaxButton.enabled = false;
			}
		}
		
		protected virtual void OnFusionResponseEvent(RxBattlePetsEvent _event)
		{
			engine.core.RxLog.Debug("RxBattlePetsFusionItemRenderer.OnFusionResponseEvent");
			
			if (m_feedButton != null)
			{
				// These CanFuse values remain only when the data is not a string; otherwise
				// UpdateDisplay below overwrites enabled with its own per-item check.
				m_feedButton.enabled = RxBattlePetsManager.instance.CanFuse(m_petGroup);
			}
			if (m_feedMaxButton != null)
			{
				m_feedMaxButton.enabled = RxBattlePetsManager.instance.CanFuse(m_petGroup);
			}
			
			UpdateDisplay();
			
			RxBattlePetsManager.instance.removeEventListener("fusionResponse", OnFusionResponseEvent);
		}
	}
}
