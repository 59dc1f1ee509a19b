/*
 * Runs a forge slot button that holds one item record, shows its icon, pulses a light and lane
 * effect while filled, and accepts inventory drags. SetItemRecord is the entry point: before child
 * elements exist it queues itself with the same arguments, and afterwards it switches the visuals
 * and can request an item preview. The preview reply, which comes back later, rebuilds the stored
 * record. SetComparisonData stores a second record and requests its preview in the same way.
 * ShowTooltip then anchors a primary tooltip to the slot and a comparison tooltip to the primary
 * one. Drag-target registration follows the element being added to and removed from the stage.
 */
using System;
using _root;
using game.inventory;
using game.messages.inventory;
using game.network;
using game.scene;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using engine.core;
using engine.tween;
using engine.tween.easing;
using flash.geom;
using PlayScript;
namespace game.ui3d.forge
{
	public class RxForgeEnchantingOven:RxButton
	{
		/// <summary>
		/// Skin part "burst", hidden when attached and shown only by PlayBurstAnimation when an
		/// item is added.
		/// </summary>
		private RxBitmap m_burst;
		
		/// <summary>
		/// Skin part "ovenLight", visible and pulsing only while the slot holds an item.
		/// </summary>
		private RxBitmap m_ovenLight;
		
		/// <summary>
		/// Current item. SetPreviewData can replace it with a record rebuilt from a preview reply.
		/// </summary>
		private RxItemRecord m_itemRecord;
		
		/// <summary>
		/// Second record for the comparison tooltip. Every SetItemRecord call clears it.
		/// </summary>
		private RxItemRecord m_comparisonData;
		
		private RxEquipmentTooltip m_equipmentTooltip;
		
		private RxEquipmentTooltip m_comparisonTooltip;
		
		/// <summary>
		/// Locale ids passed to SetHeaderLabelId. Only SetComparisonData sets them.
		/// </summary>
		private string m_primaryTooltipHeader;
		
		private string m_comparisonTooltipHeader;
		
		/// <summary>
		/// Toggling the tooltip on click also needs the "clickToShowInventoryTooltips" launch
		/// parameter.
		/// </summary>
		private bool m_showTooltipOnClick;
		
		/// <summary>
		/// Element whose child "laneFX" is shown while an item is held and hidden when the slot is
		/// cleared.
		/// </summary>
		private RxUI3DElement m_lane;

		public RxForgeEnchantingOven(string xflFileName = null,string symbolName = null,bool preloadBitmaps = false,uint frame = 0u):base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			addEventListener("click", new Action<RxMouseEvent>(OnClick), false, 0, true);
		}

		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			if (name == "burst")
			{
				m_burst = element as RxBitmap;
				m_burst.visible = false;
			}
			else if (name == "ovenLight")
			{
				m_ovenLight = element as RxBitmap;
				m_ovenLight.visible = false;
			}
			else
			{
				base.OnSkinPartAdded(name, element);
			}
		}
		
		public virtual void SetLaneUIElement(RxUI3DElement laneElement)
		{
			m_lane = laneElement;
		}
		
		public virtual RxItemRecord GetItemRecord()
		{
			return m_itemRecord;
		}
		
		public virtual void SetItemRecord(RxItemRecord record,bool useItemPreview = false,bool playBurst = false,uint playerClass = 3u)
		{
			// Arguments are captured before any field changes, so a deferred call replays exactly
			// what the caller passed.
			_root.Array initArgs = PlayScript.Support.CreateArgumentsArray(new Action<RxItemRecord, bool, bool, uint>(SetItemRecord), new object[]{record, useItemPreview, playBurst, playerClass});
			this.m_itemRecord = record;
			this.m_comparisonData = null;
			// Tooltips are hidden only when clearing. Both references are dropped either way, so
			// the next ShowTooltip creates fresh tooltips.
			if (record == null)
			{
				if (this.m_equipmentTooltip != null)
				{
					this.m_equipmentTooltip.Hide(false);
				}
				if (this.m_comparisonTooltip != null)
				{
					this.m_comparisonTooltip.Hide(false);
				}
			}
			this.m_equipmentTooltip = null;
			this.m_comparisonTooltip = null;
			if (this.m_childrenCreated)
			{
				if (this.m_itemRecord != null)
				{
					if (useItemPreview)
					{
						// The reply arrives later through OnItemPreviewResponse, which overwrites
						// m_itemRecord with the preview-derived record.
						RxInventoryUtils.RequestItemPreview(this.m_itemRecord.GetBaseDefinition(), new Action<RxInventory_ItemDescription>(this.OnItemPreviewResponse), string.Empty);
					}
					if (this.m_icon != null)
					{
						// The icon URL depends on playerClass, which defaults to 3.
						this.m_icon.url = RxItemPackageAsset.GetInventoryImageUrl(this.m_itemRecord.GetBaseDefinition(), true, playerClass, false);
						this.m_icon.visible = true;
					}
					if (this.m_ovenLight != null)
					{
						this.m_ovenLight.visible = true;
						// Existing tweens are killed first so repeated calls don't stack several
						// pulse tweens on the light.
						Tween.killTweensOf(this.m_ovenLight, true);
						Tween.to(this.m_ovenLight, 1, _root.Object_fn.Object(new string[]{"repeat", "yoyo", "alpha", "ease"}, new object[]{-1, true, 0.5, new Func<double, double, double, double, double>(Sine.easeInOut)}));
					}
					if (this.m_lane != null)
					{
						RxUI3DElement laneFX = this.m_lane.getChildByName("laneFX");
						if (laneFX != null)
						{
							laneFX.visible = true;
						}
					}
					// Shows the remove hint below the slot, offset 40 units upward.
					this.SetTooltip(_root.Object_fn.Object(new string[]{"localeId", "offset"}, new object[]{"forge_click_to_remove", new Point(0, -40)}), "bottom", null, null, null, null, -1, 0, 0u);
				}
				else
				{
					if (this.m_icon != null)
					{
						this.m_icon.visible = false;
					}
					if (this.m_ovenLight != null)
					{
						Tween.killTweensOf(this.m_ovenLight, true);
						this.m_ovenLight.visible = false;
					}
					if (this.m_lane != null)
					{
						RxUI3DElement laneFX = this.m_lane.getChildByName("laneFX");
						if (laneFX != null)
						{
							laneFX.visible = false;
						}
					}
					// Kills tweens on this element itself. The light's tweens were already killed
					// above.
					Tween.killTweensOf(this, false);
					this.SetTooltip(null, "top", null, null, null, null, -1, 0, 0u);
				}
				if (playBurst)
				{
					// A burst only plays when an item is present. PlayBurstAnimation does nothing
					// for false.
					this.PlayBurstAnimation(!(this.m_itemRecord == null));
				}
			}
			else
			{
				// Children aren't built yet, so the call runs again with the original arguments
				// once initialization finishes.
				this.AddInternalInitCallback(new Action<RxItemRecord, bool, bool, uint>(SetItemRecord), initArgs);
			}
		}
		
		/// <summary>
		/// The reply is used only if its full name still matches the held item's base definition,
		/// which drops stale replies after the slot changed items. Per-instance values such as
		/// quantity, experience, net id and socket data are copied into the description before it
		/// becomes the new record.
		/// </summary>
		private void OnItemPreviewResponse(RxInventory_ItemDescription desc)
		{
			if (this.m_itemRecord != null)
			{
				string itemName = this.m_itemRecord.GetBaseDefinition();
				if (itemName == desc.summaryInfo.fullName)
				{
					desc.dynamicInfo.quantity = this.m_itemRecord.GetQuantity();
					desc.dynamicInfo.experience = this.m_itemRecord.GetExperience();
					desc.gukey = this.m_itemRecord.GetNetId();
					desc.dynamicInfo.numberOfSockets = (uint)this.m_itemRecord.GetNumSockets();
					// Writes socket entries 0 to n-1 into the description's arrays, so those
					// arrays must be at least n long.
					for (int i = 0;i < this.m_itemRecord.GetNumSockets();++i)
					{
						desc.dynamicInfo.socketShapes[i] = this.m_itemRecord.GetSocketShape(i);
						desc.staticInfo.socketAttributeNames[i] = this.m_itemRecord.GetSocketAttributeName(i);
						desc.staticInfo.socketAttributeMagnitudes[i] = this.m_itemRecord.GetSocketAttributeMagnitude(i);
						desc.staticInfo.socketAttributeNames2[i] = this.m_itemRecord.GetSocketSecondaryAttributeName(i);
						desc.staticInfo.socketAttributeMagnitudes2[i] = this.m_itemRecord.GetSocketSecondaryAttributeMagnitude(i);
					}
					this.SetPreviewData(desc);
				}
			}
		}
		
		/// <summary>
		/// Same stale-reply name check as above, but against the comparison record. The instance
		/// values copied in still come from m_itemRecord.
		/// </summary>
		private void OnComparisonItemPreviewResponse(RxInventory_ItemDescription desc)
		{
			if (this.m_comparisonData != null)
			{
				string itemName = this.m_comparisonData.GetBaseDefinition();
				if (itemName == desc.summaryInfo.fullName)
				{
					desc.dynamicInfo.quantity = this.m_itemRecord.GetQuantity();
					desc.dynamicInfo.experience = this.m_itemRecord.GetExperience();
					desc.gukey = this.m_itemRecord.GetNetId();
					this.SetComparisonPreviewData(desc);
				}
			}
		}
		
		public virtual void SetComparisonPreviewData(object data)
		{
			this.m_comparisonData = RxItemRecord.CreateFromObject(data);
		}
		
		public virtual void SetShowTooltipOnClick(bool showTooltip)
		{
			this.m_showTooltipOnClick = showTooltip;
		}
		
		public virtual void SetPreviewData(object data)
		{
			this.m_itemRecord = RxItemRecord.CreateFromObject(data);
		}
		
		public override void OnMouseRollOver(RxUI3DElement lastObject)
		{
			this.ShowTooltip();
			this.SetMouseOver(true);
		}
		
		/// <summary>
		/// The click callback always runs first. The tooltip toggle on click happens only when both
		/// the flag and the launch parameter are set.
		/// </summary>
		protected virtual void OnClick(RxMouseEvent @event)
		{
			this.ExecuteClickCallback();
			if (this.m_showTooltipOnClick && RxLaunchParameters.GetBoolean("clickToShowInventoryTooltips"))
			{
				if (this.m_equipmentTooltip == null || !this.m_equipmentTooltip.visible)
				{
					this.ShowTooltip();
				}
				else
				{
					this.HideTooltip();
				}
			}
			this.InvalidateDisplayState();
		}
		
		public override void ShowTooltip()
		{
			// No tooltip is shown while an item is being dragged.
			if (Rx3DDragManager.IsDragging(null))
			{
				return;
			}
			if (this.m_equipmentTooltip == null)
			{
				this.m_equipmentTooltip = new RxEquipmentTooltip(null, null, false);
				this.addChild(this.m_equipmentTooltip);
			}
			this.m_equipmentTooltip.SetHeaderLabelId(this.m_primaryTooltipHeader, null);
			if (this.m_comparisonTooltip == null)
			{
				this.m_comparisonTooltip = new RxEquipmentTooltip(null, null, false);
				this.addChild(this.m_comparisonTooltip);
			}
			this.m_comparisonTooltip.SetHeaderLabelId(this.m_comparisonTooltipHeader, null);
			// Points the base-class tooltip field at the primary tooltip.
			this.m_tooltip = this.m_equipmentTooltip;
			if (this.m_itemRecord != null)
			{
				// Anchored to this slot's right side. The comparison tooltip below anchors to this
				// tooltip's right, forming a chain.
				this.m_equipmentTooltip.AnchorToUIElement(this, "right", null, false);
				this.m_equipmentTooltip.SetData(this.m_itemRecord);
				this.m_equipmentTooltip.SetHero(null);
				this.m_equipmentTooltip.Show(false, 11, false, -1);
			}
			else
			{
				this.m_equipmentTooltip.Hide(false);
			}
			if (this.m_comparisonData != null)
			{
				this.m_comparisonTooltip.AnchorToUIElement(this.m_equipmentTooltip, "right", null, false);
				this.m_comparisonTooltip.SetData(this.m_comparisonData);
				this.m_comparisonTooltip.SetHero(null);
				this.m_comparisonTooltip.Show(false, 11, false, -1);
			}
			else
			{
				this.m_comparisonTooltip.Hide(false);
			}
		}
		
		/// <summary>
		/// References are cleared after hiding, so the next ShowTooltip creates new tooltips and
		/// adds them as children.
		/// </summary>
		public override void HideTooltip()
		{
			if (this.m_equipmentTooltip != null)
			{
				this.m_equipmentTooltip.Hide(false);
				this.m_equipmentTooltip = null;
			}
			if (this.m_comparisonTooltip != null)
			{
				this.m_comparisonTooltip.Hide(false);
				this.m_comparisonTooltip = null;
			}
		}
		
		public virtual void SetComparisonData(RxItemRecord item,string primaryHeaderLocaleId,string comparisonHeaderLocaleId)
		{
			// A null item only logs both current names, using "null" when a record is absent. The
			// earlier comparison record and headers stay unchanged.
			if (item == null)
			{
				string comparisonName = (this.m_comparisonData == null?"null":this.m_comparisonData.GetBaseDefinition());
				string itemName = (this.m_itemRecord == null?"null":this.m_itemRecord.GetBaseDefinition());
				RxLog.Warning("invalid null comparison item", _root.Object_fn.Object(new string[]{"itemName", "comparisonItemName", "primaryHeaderLocaleId", "comparisonHeaderLocaleId"}, new object[]{itemName, comparisonName, primaryHeaderLocaleId, comparisonHeaderLocaleId}));
				return ;
			}
			this.m_comparisonData = item;
			if (this.m_comparisonData != null)
			{
				RxInventoryUtils.RequestItemPreview(this.m_comparisonData.GetBaseDefinition(), new Action<RxInventory_ItemDescription>(this.OnComparisonItemPreviewResponse), string.Empty);
			}
			this.m_primaryTooltipHeader = primaryHeaderLocaleId;
			this.m_comparisonTooltipHeader = comparisonHeaderLocaleId;
		}
		
		/// <summary>
		/// Only the item-added case animates. Clearing the slot plays no burst.
		/// </summary>
		private void PlayBurstAnimation(bool itemAdded)
		{
			if (this.m_burst == null)
			{
				return;
			}
			if (itemAdded)
			{
				this.m_burst.scaleX = 1.5;
				this.m_burst.scaleY = 1.5;
				this.m_burst.alpha = 1;
				this.m_burst.visible = true;
				// Scales the burst from 1.5 down to 0 over 0.6 seconds.
				Tween.to(this.m_burst, 0.6, _root.Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{0, 0, new Func<double, double, double, double, double>(Sine.easeInOut)}));
				// A zero-length tween delayed 0.6 seconds sets autoAlpha to 0 once the shrink
				// ends.
				Tween.to(this.m_burst, 0, _root.Object_fn.Object(new string[]{"delay", "autoAlpha"}, new object[]{0.6, 0}));
			}
		}
		
		/// <summary>
		/// Only the highlight is driven here, and it tracks mouse-over alone.
		/// </summary>
		protected override void UpdateDisplayState()
		{
			if (this.m_highlight != null)
			{
				this.m_highlight.visible = this.IsMouseOver();
			}
		}
		
		/// <summary>
		/// Accepts only drops of type "inventory", matching the type registered in OnAddedToStage.
		/// </summary>
		public override bool AcceptDrop(string type,object dragData,RxMouseEvent @event)
		{
			return (type == "inventory");
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			Rx3DDragManager.RegisterDragTargetForType(this, "inventory");
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Stops child tweens, such as the endless light pulse and the burst, before
			// unregistering the drag target.
			Tween.killChildTweensOf(this, true);
			Rx3DDragManager.UnregisterDragTargetForType(this, "inventory");
		}
	}
}
