using System;
using engine.core;
using engine.tween;
using engine.tween.easing;
using engine.sound;
using game.ui3d.core;
using game.ui.core;
using game.network;
using game.inventory;
using game.messages.inventory;
using game.localization;
using PlayScript;
using _root;
using Array = _root.Array;
using Math = _root.Math;
namespace game.ui3d.controls
{
	/// <summary>
	/// Public calls made before the skin children exist are queued through AddInternalInitCallback
	/// and replayed once creation finishes.
	/// </summary>
	public class RxLockboxButton : RxButton
	{
		 /// <summary>
		 /// The closed and open containers are shown one at a time. IsOpened reads the open
		 /// container's visibility.
		 /// </summary>
		 protected RxUI3DElement m_closedContainer = null;
		 protected RxUI3DElement m_openContainer = null;
		
		 protected RxEquipmentSlot m_rewardItem = null;
		 private RxTextLabel m_rewardItemLabel = null;
		 private RxTextLabel m_openAgainLabel = null;
		 private RxTextLabel m_collectLabel = null;
		 /// <summary>
		 /// Holds the single looping sound that is playing now. Each stage stops it or replaces it,
		 /// and removal from stage stops it.
		 /// </summary>
		 private RxSoundChannel m_loopChannel = null;
		
		 /// <summary>
		 /// Stored only when SetCreatedCallback runs before the children are created.
		 /// OnChildrenCreated runs it later.
		 /// </summary>
		 private Delegate m_createdCallback = null;
		 /// <summary>
		 /// Set by OpenLockbox and cleared when the shake timer finishes. While true, roll-out does
		 /// not reset the brightness filter.
		 /// </summary>
		 private bool m_isAnimating = false;
		 private Delegate m_shakeCallback = null;
		 /// <summary>
		 /// Tweens that KillAnimTweens or an item click may cancel early. The shake timer tween is
		 /// kept out of this list so it is not cancelled with them.
		 /// </summary>
		 private Array m_animTweens = new Array();
		 private Delegate m_animCompleteCallback = null;
		 /// <summary>
		 /// Chooses, at completion, between revealing the reward (false) and only playing the reset
		 /// sound (true).
		 /// </summary>
		 private bool m_resetLockbox = false;
		 private Delegate m_collectItemCallback = null;
		
		public RxLockboxButton() : 
		        base(null, null, false, 0u)
		{
		}
		
		override protected void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			// Each part is marked with true and kept in a field by its setter. Later code still
			// null-checks most of these fields before use.
			DefineSkinPart("closedContainer", true, (RxUI3DElement element) =>
			{
				m_closedContainer = element;
			}
			);
			DefineSkinPart("openContainer", true, (RxUI3DElement element) =>
			{
				m_openContainer = element;
			}
			);
			DefineSkinPart("reward_item", true, (RxEquipmentSlot element) =>
			{
				// The mobile check only decides whether the two extra flag bits are added to the
				// base flags.
				uint equipmentFlags = 44u;
				if (!(RxTarget.IsMobile()))
				{
					equipmentFlags |= 16384u;
					equipmentFlags |= 32768u;
				}
				m_rewardItem = element;
				m_rewardItem.ConfigureFlags(equipmentFlags);
				m_rewardItem.SetAutoLayout(true);
				m_rewardItem.SetUseLargeItemIcons(true);
				// These item listeners stay registered for the button's lifetime. The item can
				// only be reached once LockboxOpenStart makes the open container visible.
				m_rewardItem.addEventListener("rollOver", (Action<RxMouseEvent>)OnItemRollOver, false, 0, true);
				m_rewardItem.addEventListener("rollOut", (Action<RxMouseEvent>)OnItemRollOut, false, 0, true);
				m_rewardItem.addEventListener("mouseDown", (Action<RxMouseEvent>)OnItemMouseDown, false, 0, true);
				m_rewardItem.addEventListener("click", (Action<RxMouseEvent>)OnItemMouseUp, false, 0, true);
			}
			);
			DefineSkinPart("reward_item_label", true, (RxTextLabel element) =>
			{
				m_rewardItemLabel = element;
				m_rewardItemLabel.includeInBounds = false;
			}
			);
			DefineSkinPart("open_again_label", true, (RxTextLabel element) =>
			{
				m_openAgainLabel = element;
				m_openAgainLabel.SetLocaleId("lockbox_button_open_again", null, false);
				m_openAgainLabel.SetMaxLines(2, true);
			}
			);
			DefineSkinPart("collect_label", true, (RxTextLabel element) =>
			{
				m_collectLabel = element;
				m_collectLabel.includeInBounds = false;
				m_collectLabel.SetLocaleId("lockbox_button_collect", null, false);
			}
			);
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			if (success)
			{
				// Both measured sizes are set to NaN here, before any other setup in this branch
				// runs.
				m_measuredWidth = Double.NaN;
				m_measuredHeight = Double.NaN;
				PlayLockboxPanelOpenSound();
				// This panel loop plays until OpenLockbox stops it or the button leaves the stage.
				m_loopChannel = RxSoundTable.Play("ui", "uiLockBoxPanelLoop", 0, null, null, null);
				m_openContainer.visible = false;
				m_closedContainer.visible = true;
				SetTooltip("lockbox_click_to_open", null, null, typeof(RxTooltip), null, null, 9);
				addEventListener("mouseDown", (Action<RxMouseEvent>)OnMouseButtonDown, false, 0, true);
				// The zero-length tween snaps the closed box to scale 0.1. The next tween grows it
				// to 0.8 over half a second for the pop-in.
				Tween.to(m_closedContainer, 0, Object_fn.Object(new string[]{"scaleX", "scaleY"}, new object[]{0.1, 0.1}));
				Tween.to(m_closedContainer, 0.5, Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{0.8, 0.8, new Func<double, double, double, double, double>(Expo.easeInOut)}));
				// Called with null so the rest filter and any subclass roll-out tweens start from
				// their normal state.
				OnMouseRollOut(null);
				if (m_createdCallback != null)
				{
					((Action)m_createdCallback)();
				}
			}
		}
		
		protected virtual void PlayLockboxPanelOpenSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxPanelOpen", 0, null, null, null);
		}
		
		public virtual void SetCreatedCallback(Delegate callback)
		{
			// If the children already exist, the callback runs at once and is not stored.
			// Otherwise it is kept and run from OnChildrenCreated.
			if (m_childrenCreated)
			{
				((Action)callback)();
			}
			else
			{
				m_createdCallback = callback;
			}
		}
		
		override public void ShowTooltip()
		{
			base.ShowTooltip();
			RxTooltip tooltip = GetTooltip() as RxTooltip;
			if (tooltip != null)
			{
				tooltip.SetTitleFont(RxFontStyleConstants.TEXT_22_BOLD, 16766061u);
				tooltip.AnchorToMouse();
			}
		}
		
		override public void OnMouseRollOver(RxUI3DElement lastObject)
		{
			base.OnMouseRollOver(lastObject);
			// Roll-over can arrive before the skin exists. Sounds and tweens are skipped then.
			if (m_childrenCreated)
			{
				PlayRollOverSound();
				DoMouseRollOverTweens();
			}
		}
		
		protected virtual void PlayRollOverSound()
		{
		}
		
		protected virtual void DoMouseRollOverTweens()
		{
		}
		
		override public void OnMouseRollOut(RxUI3DElement newTarget)
		{
			base.OnMouseRollOut(newTarget);
			// Returning early keeps the rising brightness of the shake from being snapped back to
			// 1 when the pointer leaves.
			if (m_isAnimating)
			{
				return;
			}
			if (m_childrenCreated)
			{
				Tween.to(this, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
				DoMouseRollOutTweens();
			}
		}
		
		protected virtual void DoMouseRollOutTweens()
		{
		}
		
		private void OnMouseButtonDown(RxMouseEvent event_)
		{
			// Both actions run on every press. The listener is removed in LockboxOpenStart, so
			// presses after the reveal do nothing here.
			DoMouseButtonDownTweens();
			HideTooltip();
		}
		
		protected virtual void DoMouseButtonDownTweens()
		{
		}
		
		public virtual void OpenLockbox(Delegate shakeCallback)
		{
			// The arguments are packed before the check so a deferred call can be replayed with
			// the same shake callback.
			Array arguments = Support.CreateArgumentsArray(new Action<Delegate>(OpenLockbox), new object[]{
				shakeCallback});
			if (m_childrenCreated)
			{
				m_shakeCallback = shakeCallback;
				// The roll-over state is applied before m_isAnimating is set, so it runs through
				// the normal hover path.
				OnMouseRollOver(null);
				HideTooltip();
				if (m_openContainer != null)
				{
					// Hiding the open container and showing the closed one also resets the box for
					// an "open again" run after an earlier reveal.
					m_openContainer.visible = false;
					Tween.to(m_openContainer, 0.3, Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{1, 1, new Func<double, double, double, double, double>(Sine.easeOut)}));
				}
				if (m_closedContainer != null)
				{
					m_closedContainer.visible = true;
					Tween.to(m_closedContainer, 0.3, Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{1, 1, new Func<double, double, double, double, double>(Sine.easeOut)}));
				}
				m_isAnimating = true;
				// The panel loop stops here so the shake loop started in LockboxShake does not
				// overlap it.
				if (m_loopChannel != null)
				{
					m_loopChannel.Stop();
					m_loopChannel = null;
				}
				Tween.to(this, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
				PlayLockboxStartSound();
				DoOpenLockboxTweens();
			}
			else
			{
				AddInternalInitCallback(new Action<Delegate>(OpenLockbox), arguments);
			}
		}
		
		protected virtual void PlayLockboxStartSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxStart", 0, null, null, null);
		}
		
		protected virtual void DoOpenLockboxTweens()
		{
		}
		
		protected virtual void LockboxShake()
		{
			// The shake callback runs once per OpenLockbox call and is then cleared.
			if (m_shakeCallback != null)
			{
				((Action)m_shakeCallback)();
				m_shakeCallback = null;
			}
			m_loopChannel = RxSoundTable.Play("ui", "uiLockBoxLoop", 0, null, null, null);
			m_animTweens.push(Tween.to(this, 0.5, Object_fn.Object(new string[]{"autoAlpha", "ease"}, new object[]{1, new Func<double, double, double, double, double>(Expo.easeOut)})));
			m_animTweens.push(Tween.to(this, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})})));
			// Over 1.5 seconds the brightness rises to 1.5 and the contrast to 2. KillAnimTweens
			// eases both back to 1.
			m_animTweens.push(Tween.to(this, 1.5, Object_fn.Object(new string[]{"colorMatrixFilter", "ease"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1.5, 2}), new Func<double, double, double, double, double>(Sine.easeIn)})));
			// The offsets are drawn once per call. For example, a random value of 0.5 gives y + 4
			// and x + 3. The tween then repeats between the current and offset positions.
			m_animTweens.push(Tween.to(this, 0.1, Object_fn.Object(new string[]{"repeat", "y", "x", "ease"}, new object[]{- 1, y + (2 + Math.random() * 4), x + (1 + Math.random() * 4), new Func<double, double, double, double, double>(Expo.easeInOut)})));
			// The rotation starts at -1, and the yoyo tween below swings it to 1 and back until it
			// is killed.
			rotation = -1;
			m_animTweens.push(Tween.to(this, 0.2, Object_fn.Object(new string[]{"repeat", "rotation", "yoyo", "ease"}, new object[]{- 1, 1, true, new Func<double, double, double, double, double>(Sine.easeOut)})));
			// A tween with no animated properties, used as a timer: after its repeats it calls
			// OnLockboxAnimComplete. It is not in m_animTweens, so KillAnimTweens does not stop
			// it.
			Tween.to(this, 0.1, Object_fn.Object(new string[]{"onComplete", "repeat"}, new object[]{new Action(OnLockboxAnimComplete), 15}));
		}
		
		private void KillAnimTweens()
		{
			// Kills every recorded tween and empties the list so later pushes start fresh. It then
			// stops the loop and eases the box back to scale 0.8, rotation 0 and a neutral filter.
			if (m_animTweens != null)
			{
				foreach (object currentItem in m_animTweens)
				{
					Tween currentTween = currentItem as Tween;
					if (currentTween != null)
					{
						currentTween.kill();
					}
				}
				m_animTweens.length = 0;
			}
			if (m_loopChannel != null)
			{
				m_loopChannel.Stop();
				m_loopChannel = null;
			}
			if (m_closedContainer != null)
			{
				Tween.to(m_closedContainer, 0.3, Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{0.8, 0.8, new Func<double, double, double, double, double>(Expo.easeInOut)}));
			}
			Tween.to(this, 0.3, Object_fn.Object(new string[]{"rotation", "colorMatrixFilter"}, new object[]{0, Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
			DoKillAnimTweens();
		}
		
		protected virtual void DoKillAnimTweens()
		{
		}
		
		private void OnLockboxAnimComplete()
		{
			// If no completion callback is set yet, only the flag clears and the shake tweens keep
			// running. A later SetAnimCompleteCallback call runs this method again at once.
			m_isAnimating = false;
			if (m_animCompleteCallback != null)
			{
				KillAnimTweens();
				if (!m_resetLockbox)
				{
					// The reveal runs before the caller's callback, so the callback sees
					// IsOpened() true, unless reset was requested.
					LockboxOpenStart();
				}
				else
				{
					RxSoundTable.Play("ui", "uiLockBoxReset", 0, null, null, null);
				}
				((Action)m_animCompleteCallback)();
			}
			// Cleared even when null, so a stale callback can never fire on a later shake.
			m_animCompleteCallback = null;
		}
		
		private void LockboxOpenStart()
		{
			// The click-to-open tooltip is replaced here, since clicking no longer opens anything.
			SetTooltip(null, "top", null, null, null, null, -1);
			if (m_openContainer != null)
			{
				m_openContainer.visible = true;
			}
			if (m_closedContainer != null)
			{
				m_closedContainer.visible = false;
			}
			PlayLockboxEndSound();
			m_loopChannel = RxSoundTable.Play("ui", "uiLockBoxCompleteLoop", 0, null, null, null);
			if (m_openContainer != null)
			{
				Tween.to(m_openContainer, 0.3, Object_fn.Object(new string[]{"scaleX", "scaleY", "ease"}, new object[]{0.8, 0.8, new Func<double, double, double, double, double>(Expo.easeInOut)}));
			}
			if (m_openAgainLabel != null)
			{
				Tween.to(m_openAgainLabel, 0, Object_fn.Object(new string[]{"autoAlpha"}, new object[]{0}));
			}
			if (m_rewardItem != null)
			{
				Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"scaleX", "scaleY", "colorTransform"}, new object[]{1, 1, Object_fn.Object(new string[]{"tint", "tintAmount"}, new object[]{0, 0})}));
			}
			if (m_rewardItemLabel != null)
			{
				Tween.to(m_rewardItemLabel, 0, Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1}));
				Tween.from(m_rewardItemLabel, 0.3, Object_fn.Object(new string[]{"x", "scaleX", "scaleY", "autoAlpha", "ease"}, new object[]{"100", 2, 2, 0, new Func<double, double, double, double, double>(Expo.easeOut)}));
			}
			if (m_animTweens != null && m_collectLabel != null)
			{
				// Both collect-label tweens wait 0.5 seconds. The label appears at scale 3 and
				// settles to 1. They are recorded so a quick item click can cancel them.
				m_animTweens.push(Tween.to(m_collectLabel, 0, Object_fn.Object(new string[]{"delay", "autoAlpha", "scaleX", "scaleY", "ease"}, new object[]{0.5, 1, 3, 3, new Func<double, double, double, double, double>(Expo.easeOut)})));
				m_animTweens.push(Tween.to(m_collectLabel, 0.5, Object_fn.Object(new string[]{"delay", "scaleX", "scaleY", "ease"}, new object[]{0.5, 1, 1, new Func<double, double, double, double, double>(Expo.easeOut)})));
			}
			if (m_rewardItem != null)
			{
				// This endless brightness pulse marks the item as clickable. Item roll-out
				// restarts it after hover changes the filter.
				Tween.to(m_rewardItem, 0.5, Object_fn.Object(new string[]{"repeat", "yoyo", "colorMatrixFilter", "ease"}, new object[]{- 1, true, Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1.3, 1.3}), new Func<double, double, double, double, double>(Sine.easeInOut)}));
			}
			DoLockboxOpenStartTweens();
			// Removing these listeners freezes hover and press feedback on the revealed box. The
			// reward item's own listeners take over.
			removeEventListener("rollOver", (Action<RxUI3DElement>)OnMouseRollOver, false);
			removeEventListener("rollOut", (Action<RxUI3DElement>)OnMouseRollOut, false);
			removeEventListener("mouseDown", (Action<RxMouseEvent>)OnMouseButtonDown, false);
		}
		
		protected virtual void PlayLockboxEndSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxEnd", 0, null, null, null);
		}
		
		protected virtual void DoLockboxOpenStartTweens()
		{
		}
		
		private void OnItemRollOver(RxMouseEvent event_)
		{
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1.3, 1.3})}));
		}
		
		private void OnItemRollOut(RxMouseEvent event_)
		{
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"scaleX", "scaleY", "colorMatrixFilter"}, new object[]{1, 1, Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
			// The first tween clears the hover filter and scale. The second restarts the same
			// endless pulse that LockboxOpenStart began.
			Tween.to(m_rewardItem, 0.5, Object_fn.Object(new string[]{"repeat", "yoyo", "colorMatrixFilter", "ease"}, new object[]{- 1, true, Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1.3, 1.3}), new Func<double, double, double, double, double>(Sine.easeInOut)}));
		}
		
		private void OnItemMouseDown(RxMouseEvent event_)
		{
			// Pressing shrinks the item to 97% and drops the pulse brightness for press feedback.
			// Mouse up then starts the collect animation.
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"scaleX", "scaleY"}, new object[]{0.97, 0.97}));
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
		}
		
		private void OnItemMouseUp(RxMouseEvent event_)
		{
			// Input stays disabled until OnItemCollected, so a second click cannot start another
			// collect during the flight.
			mouseEnabled = false;
			mouseChildren = false;
			if (m_loopChannel != null)
			{
				m_loopChannel.Stop();
				m_loopChannel = null;
			}
			RxSoundTable.Play("ui", "uiLockBoxItemCollect", 0, null, null, null);
			// This cancels the delayed collect-label tweens, and any restore tween from an earlier
			// collect, before new ones are queued.
			foreach (object currentItem in m_animTweens)
			{
				Tween currentTween = currentItem as Tween;
				if (currentTween != null)
				{
					currentTween.kill();
				}
			}
			m_animTweens.length = 0;
			// The position is captured before the fly-out tween moves the item, so the delayed
			// tween below can put it back.
			var itemX = m_rewardItem.x;
			var itemY = m_rewardItem.y;
			// Over 0.5 seconds the item moves to (275, 0), shrinks to 0.28 and fades out, then
			// calls OnItemCollected.
			Tween.to(m_rewardItem, 0.5, Object_fn.Object(new string[]{"onComplete", "x", "y", "scaleX", "scaleY", "ease", "autoAlpha"}, new object[]{new Action(OnItemCollected), 275, 0, 0.28, 0.28, new Func<double, double, double, double, double>(Expo.easeInOut), 0}));
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"y", "scaleX", "scaleY"}, new object[]{"-4", 1, 1}));
			Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"colorMatrixFilter"}, new object[]{Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1, 1})}));
			Tween.allTo(Array_fn.Array(m_collectLabel, m_rewardItemLabel), 0.5, Object_fn.Object(new string[]{"autoAlpha", "ease"}, new object[]{0, new Func<double, double, double, double, double>(Sine.easeOut)}));
			Tween.to(m_openAgainLabel, 0.5, Object_fn.Object(new string[]{"delay", "autoAlpha", "ease"}, new object[]{0.5, 1, new Func<double, double, double, double, double>(Sine.easeInOut)}));
			// After the 0.5-second flight, the item snaps back to its old place and full scale,
			// still hidden. It is recorded so a later collect or kill can cancel it.
			m_animTweens.push(Tween.to(m_rewardItem, 0, Object_fn.Object(new string[]{"delay", "x", "y", "scaleX", "scaleY"}, new object[]{0.5, itemX, itemY, 1, 1})));
		}
		
		private void OnItemCollected()
		{
			((Action)m_collectItemCallback)();
			mouseEnabled = true;
			mouseChildren = true;
		}
		
		public virtual void SetRewardItem(RxInventory_ItemDescription desc)
		{
			Array arguments = Support.CreateArgumentsArray(new Action<RxInventory_ItemDescription>(SetRewardItem), new object[]{
				desc});
			if (m_childrenCreated)
			{
				// The item is made visible again because a previous collect left it faded to zero.
				m_rewardItem.alpha = 1;
				m_rewardItem.visible = true;
				m_rewardItem.SetHasPreviewInfo(true);
				m_rewardItem.SetData(desc);
				// The record is read back after SetData, and the label uses its base definition
				// and quality. The localized "unknown_item_name" string is used when no display
				// name is returned.
				RxItemRecord itemRecord = m_rewardItem.GetData() as RxItemRecord;
				string itemDisplayName = RxInventoryUtils.GetItemDisplayName(itemRecord.GetBaseDefinition(), 1, false);
				m_rewardItemLabel.text = ((itemDisplayName != null)?itemDisplayName : RxLocalizationManager.GetStringByName("unknown_item_name", null));
				m_rewardItemLabel.StyleForItemQuality(itemRecord.GetQuality());
			}
			else
			{
				AddInternalInitCallback(new Action<RxInventory_ItemDescription>(SetRewardItem), arguments);
			}
		}
		
		public virtual void SetAnimCompleteCallback(Delegate callback, bool resetLockbox = false)
		{
			// The reset flag is stored before the possible immediate completion call below, so
			// that call uses the new value.
			m_resetLockbox = resetLockbox;
			m_animCompleteCallback = callback;
			// Runs the completion check at once unless the shake is still animating, in which case
			// the shake timer runs it; m_animCompleteCallback is cleared afterwards either way, so
			// each callback fires at most once.
			if (!m_isAnimating)
			{
				OnLockboxAnimComplete();
			}
		}
		
		public virtual void SetCollectItemCallbak(Delegate callback)
		{
			m_collectItemCallback = callback;
		}
		
		public virtual bool IsOpened()
		{
			// False when the open container part is missing. Otherwise true only between a reveal
			// and the next OpenLockbox.
			return ((m_openContainer != null)?m_openContainer.visible : false);
		}
		
		override protected void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			if (m_loopChannel != null)
			{
				m_loopChannel.Stop();
				m_loopChannel = null;
			}
			// Tweens on this button, including the shake timer, and on the reward item are killed
			// so they stop once the button is off stage.
			Tween.killTweensOf(this, false);
			if (m_rewardItem != null)
			{
				Tween.killTweensOf(m_rewardItem, false);
			}
		}
	}
}
