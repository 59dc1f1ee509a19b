/*
 * A daily login bonus tile that shows one reward item and switches between inactive, counting
 * down, ready to collect and collected. Skin parts arrive by name through OnSkinPartAdded and are
 * cached, most of them hidden at first, and OnChildrenCreated then re-applies the stored data to
 * the item slot. SetReadyForCollection stores a click callback and either shows the collect button
 * at once or caches the ready time and joins the update queue. Update then refreshes the countdown
 * each tick until that time passes. SetInactive and SetCollected clear the callback, hide the
 * countdown, leave the queue and reset m_readyTime to 0, which Update treats as disabled.
 */
using System;
using engine.core;
using engine.localization;
using game.core;
using game.data;
using game.localization;
using game.network;
using game.ui3d.core;
using PlayScript;


using PlayScript.Expando;
using PlayScript.DynamicRuntime;

using PlayScript.RegExp;

namespace game.ui3d.controls
{
	public class RxDailyLoginBonusElement : RxXFLElement
	{
		protected RxEquipmentSlot m_itemSlot;
		protected RxButton m_collectButton;
		protected RxUI3DElement m_collectedCheck;
		protected RxTextLabel m_timeRemainingLabel;
		protected RxUI3DElement m_labelBgWood;
		protected RxUI3DElement m_textLabelBgWood;
		protected RxUI3DElement m_primaryHighlightFrame;
		protected RxUI3DElement m_secondaryHighlightFrame;
		protected RxTextLabel m_collectTextLabel;
		/// <summary>
		/// Zero is the value Update checks to skip the countdown; NaN never compares equal to 0,
		/// which is why the constructor overwrites it. The value is compared with RxDate.Now(true)
		/// and divided by 1000 to get seconds.
		/// </summary>
		protected double m_readyTime = Double.NaN;
		/// <summary>
		/// Set only by SetReadyForCollection and called by OnCollectClicked. While it is null the
		/// collect button stays hidden.
		/// </summary>
		private Delegate m_clickCallback;
		
		public RxDailyLoginBonusElement () : 
				base(null, null, false, 0u)
		{
			this.mouseChildren = true;
			
			InvalidateBounds(false);
			
			SetRollOverCursor ("interactive");
			
			// initializing to not lock up later on
			this.m_readyTime = 0;
		}

		protected override void OnSkinPartAdded (string name, RxUI3DElement element)
		{
			// Names are matched exactly, and parts with any other name are ignored.
			if (name == "slot")
			{
				this.m_itemSlot = element as RxEquipmentSlot;
				
				// default tooltip with 'right'
				this.m_itemSlot.SetTooltip(null, "right", null, null, null, null, -1, 0d, 0u);
				
				// auto layout
				this.m_itemSlot.SetAutoLayout(true);
				this.m_itemSlot.SetUseLargeItemIcons(true);
				
				// display flags
				this.m_itemSlot.ConfigureFlags(181036u);
			}
			else if (name == "highlightFrame")
			{
				this.m_primaryHighlightFrame = element;
				
				// default hide
				this.m_primaryHighlightFrame.visible = false;
			}
			else if (name == "highlightFrame2")
			{
				this.m_secondaryHighlightFrame = element;
				
				// default hide
				this.m_secondaryHighlightFrame.visible = false;
			}
			else if (name == "collectedCheck")
			{
				this.m_collectedCheck = element;
				
				// default hide
				this.m_collectedCheck.visible = false;
			}
			else if (name == "collectButton")
			{
				this.m_collectButton = element as RxButton;
				this.m_collectButton.SetLocaleId("label_collect", null);
				
				// default hide
				this.m_collectButton.visible = false;
				
				// Clicks go to OnCollectClicked, which does nothing unless a callback is stored.
				this.m_collectButton.SetCallback(new Action(this.OnCollectClicked), null);
			}
			else if (name == "collectTextLabel")
			{
				this.m_collectTextLabel = element as RxTextLabel;
				this.m_collectTextLabel.SetLocaleId("label_collect_in", null, false);
				
				// default hide
				this.m_collectTextLabel.visible = false;
			}
			else if (name == "timeRemainingLabel")
			{
				this.m_timeRemainingLabel = element as RxTextLabel;
				
				// default hide
				this.m_timeRemainingLabel.visible = false;
			}
			else if (name == "labelBg")
			{
				this.m_labelBgWood = element;
				
				// default hide
				this.m_labelBgWood.visible = false;
			}
			else if (name == "textLabelBg")
			{
				this.m_textLabelBgWood = element;
				
				// default hide
				this.m_textLabelBgWood.visible = false;
			}
		}
		
		protected override void OnChildrenCreated (bool success)
		{
			base.OnChildrenCreated(success);
			
			// init
			SetData(this._data);
		}
		
		protected override void CleanUpSkinParts ()
		{
			// remove from update queue for safety
			RemoveFromUpdateQueue();
		}
		
		protected override void OnRemovedFromStage ()
		{
			// remove from update queue for safety
			RemoveFromUpdateQueue();
			
			base.OnRemovedFromStage();
		}

		public override void SetData (Object data)
		{
			base.SetData(data);
			
			RxItemRecord itemRecord = data as RxItemRecord;
			// Data that is not an item record is still stored by the base class but leaves the
			// slot as it was.
			if (itemRecord == null)
				return;
			
			if (null != this.m_itemSlot)
			{
				this.m_itemSlot.SetHasPreviewInfo(false);
				
				this.m_itemSlot.SetData(itemRecord);
				// The slot is hidden if it ends up holding no data.
				this.m_itemSlot.visible = (null != this.m_itemSlot.GetData());
			}
		}
		
		public virtual void SetSpecialHighlight (int specialType)
		{
			// 1 shows only the primary frame, 2 shows only the secondary frame, and 0 or any other
			// value hides both. Frames missing from the skin are skipped.
			switch (specialType)
			{
				case 1:
					if (null != this.m_primaryHighlightFrame)
					{
						this.m_primaryHighlightFrame.visible = true;
					}
					
					if (null != this.m_secondaryHighlightFrame)
					{
						this.m_secondaryHighlightFrame.visible = false;
					}
					
					break;
				
				case 2:
					if (null != this.m_primaryHighlightFrame)
					{
						this.m_primaryHighlightFrame.visible = false;
					}
					
					if (null != this.m_secondaryHighlightFrame)
					{
						this.m_secondaryHighlightFrame.visible = true;
					}
					break;
				
				case 0:
				default:
					if (null != this.m_primaryHighlightFrame)
					{
						this.m_primaryHighlightFrame.visible = false;
					}
					
					if (null != this.m_secondaryHighlightFrame)
					{
						this.m_secondaryHighlightFrame.visible = false;
					}
					break;
			}
		}
		
		public virtual void SetInactive ()
		{
			// Unlike the optional backgrounds, the check, the button and the time label are used
			// without null checks here, so the skin must supply them.
			this.m_collectedCheck.visible = false;
			this.m_collectButton.visible = false;
			this.m_clickCallback = null;
			
			ShowCountdown(false);
			
			// disable tick
			RemoveFromUpdateQueue();
			
			// reset
			this.m_readyTime = 0;
		}
		
		public virtual void SetCollected ()
		{
			this.m_collectButton.visible = false;
			this.m_clickCallback = null;
			
			ShowCountdown(false);
			
			this.m_collectedCheck.visible = true;
			
			// disable tick
			RemoveFromUpdateQueue();
			
			// reset
			this.m_readyTime = 0;
		}
		
		public virtual void SetReadyForCollection (Delegate clickCallback, double readyTime)
		{
			// A ready time of zero or less means nothing can be collected.
			if (readyTime <= 0)
			{
				SetInactive();
				return;
			}
			
			this.m_clickCallback = clickCallback;
			
			this.m_collectedCheck.visible = false;
			ShowCountdown(false);
			this.m_collectButton.visible = false;
			
			double now = RxDate.Now(true);
			// For example, with now = 10,000 and readyTime = 5,000, the button appears at once and
			// no tick is queued.
			if (now > readyTime)
			{
				this.m_collectButton.visible = (null != this.m_clickCallback);
			}
			else
			{
				// cache readyTime
				this.m_readyTime = readyTime;
				
				// enable tick
				AddToUpdateQueue();
			}
		}
		
		public virtual void ToggleBusyIndicator (Boolean busy)
		{
			// The button is disabled for as long as the busy indicator shows, so it takes no
			// further clicks.
			this.m_collectButton.enabled = !busy;
			this.m_collectButton.ToggleBusyIndicator(busy);
		}
		
		protected virtual void OnCollectClicked ()
		{
			if (null != this.m_clickCallback)
			{
				// Calls the callback with a null receiver and this element as its only argument.
				_root.Function.apply(this.m_clickCallback, null, _root.Array_fn.Array(new[] { this }));
			}
		}
	
		// tick
		
		public override void Update (double deltaTime)
		{
			base.Update(deltaTime);
			
			// disabled
			if (this.m_readyTime == 0)
				return;
			
			double now = RxDate.Now(true);
			if (now < this.m_readyTime)
			{
				// Rounding up means 61,500 ms left becomes 62 seconds, so the label never reads 0
				// while the wait is still running.
				int duration = PSConverter.ToInt(_root.Math.ceil((this.m_readyTime - now) / 1000));
				
				this.m_timeRemainingLabel.SetText(RxLocalizedDate.SecondsFormattedWithPreset(duration, 11));
				ShowCountdown(true);
			}
			else
			{
				// Once the ready time passes, the countdown gives way to the button. Leaving the
				// queue stops further ticks even though m_readyTime keeps its value.
				ShowCountdown(false);
				this.m_collectButton.visible = (null != this.m_clickCallback);
				
				// disable tick
				RemoveFromUpdateQueue();
			}
		}
		
		// utility
		
		private void ShowCountdown (Boolean show)
		{
			// The time label is required here, while the two wood backgrounds and the collect text
			// label are optional.
			this.m_timeRemainingLabel.visible = show;
			
			if (null != this.m_labelBgWood)
			{
				this.m_labelBgWood.visible = show;
			}
			
			if (null != this.m_textLabelBgWood)
			{
				this.m_textLabelBgWood.visible = show;
			}
			
			if (null != this.m_collectTextLabel)
			{
				this.m_collectTextLabel.visible = show;
			}
		}
	}
}
