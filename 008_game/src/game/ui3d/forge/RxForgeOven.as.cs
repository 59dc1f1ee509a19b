/*
 * Acts as the forge slot: a button that accepts drags of type "inventory" and shows the item
 * record placed in it. SetItemRecord shows or hides the item icon, runs or stops a pulsing light,
 * sets the tooltip, and can play a burst, deferring itself until the children exist. The oven
 * registers as an inventory drop target while on stage and unregisters, killing its child tweens,
 * when removed.
 */
using System;
using _root;
using engine.core;
using engine.tween;
using engine.tween.easing;
using flash.geom;
using game.actor;
using game.mission;
using game.network;
using game.scene;
using game.ui3d;
using game.ui3d.controls;
using game.ui3d.core;
using playscript;
using PlayScript;

namespace game.ui3d.forge
{
	public class RxForgeOven : RxButton
	{
		public RxForgeOven(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0u) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}
		
		
		/// <summary>
		/// The burst and light bitmaps start hidden. All other parts go to the base button.
		/// </summary>
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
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
		
		public virtual RxItemRecord GetItemRecord()
		{
			return m_itemRecord;
		}

		/// <summary>
		/// A null record clears the slot. The icon URL is built for the given player class.
		/// </summary>
		public virtual void SetItemRecord(RxItemRecord record, bool playBurst = false, uint playerClass = 3u)
		{
			m_itemRecord = record;
			if (this.m_childrenCreated)
			{
				if (m_itemRecord != null) 
				{
					if (m_icon != null)
					{
  						m_icon.url = (RxItemPackageAsset.GetInventoryImageUrl(m_itemRecord.GetBaseDefinition(), true, playerClass, false));
						m_icon.visible = true;
					}
					if (m_ovenLight != null)
					{
						m_ovenLight.visible = true;
						// Old tweens on the light are killed first so that repeated calls do not
						// stack pulses. The new tween has repeat -1 with yoyo, so the alpha swings
						// between its current value and 0.5 without end.
						Tween.killTweensOf(m_ovenLight, true);
						Tween.to(m_ovenLight, 1, _root.Object_fn.Object(new string[] { "repeat", "yoyo", "alpha", "ease" }, new object[] { -1, true, 0.5, new Func<double, double, double, double, double>(Sine.easeInOut) }));
					}
					SetTooltip(_root.Object_fn.Object(new string[] { "localeId", "offset" }, new object[] { "forge_click_to_remove", new Point(0, -40) }), "bottom");
				}
				else
				{
					if ((m_icon != null))
					{
						m_icon.visible = false;
					}
					if (m_ovenLight != null)
					{
						Tween.killTweensOf(m_ovenLight, true);
						m_ovenLight.visible = false;
					}
					// Removes the oven's own tweens without affecting its children.
					Tween.killTweensOf(this, false);
					SetTooltip(null, "top");
				}
				if (playBurst) 
				{
					// The burst flag is passed as "item added", and PlayBurstAnimation only
					// animates when an item is added.
					this.PlayBurstAnimation((!(m_itemRecord == null)));
				}
			}
			else
			{
				Action<RxItemRecord, bool, uint> callback = new Action<RxItemRecord, bool, uint>(SetItemRecord);
				_root.Array args = PlayScript.Support.CreateArgumentsArray(callback, new object[] { record, playBurst, playerClass });
				AddInternalInitCallback(callback, args);
			}
		}
		
		private void PlayBurstAnimation(bool itemAdded)
		{
			if (this.m_burst == null)
			{
				return;
			}
			if (itemAdded)
			{
				// The burst starts at 1.5 times its size and shrinks to 0 over 0.6 seconds. A
				// zero-length tween delayed by the same 0.6 seconds then sets autoAlpha to 0,
				// which hides it at the end.
				this.m_burst.scaleX = 1.5;
				this.m_burst.scaleY = 1.5;
				this.m_burst.alpha = 1;
				this.m_burst.visible = true;
				Tween.to(this.m_burst, 0.6, _root.Object_fn.Object(new string[] { "scaleX", "scaleY", "ease" }, new object[] { 0, 0, new Func<double, double, double, double, double>(Sine.easeInOut) }));
				Tween.to(this.m_burst, 0, _root.Object_fn.Object(new string[] { "delay", "autoAlpha" }, new object[] { 0.6, 0 }));
			}
		}
		
		protected override void UpdateDisplayState()
		{
			if (IsMouseDown())
			{
			}
			else if (IsMouseOver())
			{
			}
			// The highlight tracks hover only. Mouse-down has no separate look.
			if (m_highlight != null)
			{
				m_highlight.visible = IsMouseOver();
			}
		}
		
		/// <summary>
		/// Only drags of type "inventory" are accepted, and dragData is not inspected here.
		/// </summary>
		public override bool AcceptDrop(string type, object dragData, RxMouseEvent @event)
		{
			if (type == "inventory")
			{
				return true;
			}
			return false;
		}
		
		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			Rx3DDragManager.RegisterDragTargetForType(this, "inventory");
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Stops the endless light pulse and any burst once the oven is off stage.
			Tween.killChildTweensOf(this, true);
			Rx3DDragManager.UnregisterDragTargetForType(this, "inventory");
		}
		
		private RxBitmap m_burst;
		
		private RxBitmap m_ovenLight;

		private RxItemRecord m_itemRecord;
	}
}
