/*
 * Plays a looping forging animation while a craft is in progress. Every part is hidden when it is
 * added, so it appears only through the tweens. InitializeView waits until the children exist and
 * then calls RunForgeAnimation. RunForgeAnimation kills any running timeline, resets each part,
 * and builds one Timeline of fade-ins, grow-ins, a pulsing label and an endlessly swinging hammer.
 * OnHammerRepeat plays the hammer sound on alternate repeats, and CloseView stops everything.
 */
#pragma warning disable 109

using engine.core;
using engine.localization;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.actor;
using game.messages.store;
using game.store;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using System;
using System.Linq;
using _root;
using System.Runtime;
using PlayScript;
using PlayScript.DynamicRuntime;
using PlayScript.Expando;

namespace game.ui3d.forge
{
	public class RxForgeTimerView : RxXFLElement, RxIUIInventoryView
	{
		/// <summary>
		/// Counts hammer tween repeats and is reset to 0 on each run. With yoyo, each repeat is
		/// half a swing: counts 0, 2, 4 play the sound and 1, 3 don't, giving one strike per full
		/// down-and-up swing.
		/// </summary>
		private int m_hammerRepeatCycle;
		
		private Delegate m_animationCompleteCallback;
		
		private Timeline m_forgeAnimation;
		
		private RxBitmap m_hammer;
		
		private RxBitmap m_anvil;
		
		private RxTextLabel m_forgingLabel;
		
		private RxBitmap m_forgingLabelBackground;

		public RxForgeTimerView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = (uint)(0)) : base(xflFileName, symbolName, preloadBitmaps, frame)
		{
		}

		protected override  void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "hammer")
			{
				this.m_hammer = element as RxBitmap;
				this.m_hammer.visible = false;
			}
			else if (name == "anvil")
			{
				this.m_anvil = element as RxBitmap;
				this.m_anvil.visible = false;
			}
			else if (name == "forgingLabel")
			{
				this.m_forgingLabel = element as RxTextLabel;
				this.m_forgingLabel.visible = false;
				this.m_forgingLabel.SetLocaleId("label_forge_crafting", null, false);
			}
			else if (name == "forgingLabelBackground")
			{
				this.m_forgingLabelBackground = element as RxBitmap;
				this.m_forgingLabelBackground.visible = false;
				return;
			}
		}

		public virtual  void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			_root.Array a = PlayScript.Support.CreateArgumentsArray((Delegate)(new Action<RxHero, RxInventoryPanel>(this.InitializeView)), new object[]{hero, owner});
			if (this.m_childrenCreated)
			{
				this.RunForgeAnimation();
			}
			else
			{
				this.AddInternalInitCallback(new Action<RxHero, RxInventoryPanel>(this.InitializeView), a);
			}
		}

		/// <summary>
		/// Ending the previous timeline first stops two timelines from driving the same parts when
		/// InitializeView is called again.
		/// </summary>
		private  void RunForgeAnimation()
		{
			this.EndForgeAnimation();
			this.m_forgeAnimation = new Timeline(null);
			if (this.m_forgingLabel != null)
			{
				// Starting from alpha 0 lets the autoAlpha tween fade the label in to 1 over 0.6
				// seconds.
				this.m_forgingLabel.alpha = 0.0;
				this.m_forgeAnimation.insert(Tween.to(this.m_forgingLabel, 0.6, _root.Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1})), 0.0);
				// repeat -1 with yoyo pulses brightness and contrast up and back every 0.3 seconds
				// until the timeline is killed.
				this.m_forgeAnimation.insert(Tween.to(this.m_forgingLabel, 0.3, _root.Object_fn.Object(new string[]{"repeat", "yoyo", "colorMatrixFilter", "ease"}, new object[]{-1, true, _root.Object_fn.Object(new string[]{"brightness", "contrast"}, new object[]{1.4, 1.1}), new Func<double, double, double, double, double>(Sine.easeInOut)})), 0.0);
			}
			if (this.m_forgingLabelBackground != null)
			{
				this.m_forgingLabelBackground.alpha = 0.0;
				this.m_forgeAnimation.insert(Tween.to(this.m_forgingLabelBackground, 0.6, _root.Object_fn.Object(new string[]{"autoAlpha"}, new object[]{1})), 0.0);
			}
			if (this.m_anvil != null)
			{
				// Tween.from animates from the given values to the current ones, so the anvil's
				// final scale and alpha are set first; it grows from 0.1 scale and zero alpha.
				this.m_anvil.scaleX = 1.0;
				this.m_anvil.scaleY = 1.0;
				this.m_anvil.alpha = 1.0;
				this.m_forgeAnimation.insert(Tween.from(this.m_anvil, 0.6, _root.Object_fn.Object(new string[]{"scaleX", "scaleY", "autoAlpha", "ease"}, new object[]{0.1, 0.1, 0, new Func<double, double, double, double, double>(Expo.easeInOut)})), 0.0);
			}
			if (this.m_hammer != null)
			{
				this.m_hammerRepeatCycle = 0;
				this.m_hammer.rotation = 0.0;
				this.m_hammer.scaleX = 1.0;
				this.m_hammer.scaleY = 1.0;
				this.m_hammer.alpha = 1.0;
				this.m_forgeAnimation.insert(Tween.from(this.m_hammer, 0.6, _root.Object_fn.Object(new string[]{"scaleX", "scaleY", "autoAlpha", "ease"}, new object[]{0.1, 0.1, 0, new Func<double, double, double, double, double>(Expo.easeInOut)})), 0.0);
				// The 0.6 delay starts the swing after the grow-in ends; each 1-second leg rotates
				// to -45 and back, repeating forever, and onRepeat fires at every turn.
				this.m_forgeAnimation.insert(Tween.to(this.m_hammer, 1.0, _root.Object_fn.Object(new string[]{"delay", "repeat", "yoyo", "rotation", "ease", "onRepeat"}, new object[]{0.6, -1, true, -45, new Func<double, double, double, double, double>(Strong.easeIn), new Action(this.OnHammerRepeat)})), 0.0);
			}
		}

		private  void EndForgeAnimation()
		{
			if (this.m_forgeAnimation != null)
			{
				// kill stops every tween inserted into the timeline, including the endlessly
				// repeating ones.
				this.m_forgeAnimation.kill();
				this.m_forgeAnimation = null;
			}
		}

		public virtual  void SetAnimationCompleteCallback(Delegate callback)
		{
			this.m_animationCompleteCallback = callback;
		}

		private  void OnHammerRepeat()
		{
			if (this.m_hammerRepeatCycle % 2 == 0)
			{
				RxSoundTable.Play("ui", "uiForgeHammer", 0, null, null, null);
			}
			++(this.m_hammerRepeatCycle);
		}

		/// <summary>
		/// Stopping the timeline here keeps the hammer tween from repeating its onRepeat sound
		/// after the view closes.
		/// </summary>
		public virtual  void CloseView()
		{
			this.EndForgeAnimation();
		}
	}
}
