/*
 * Plays the looping "promoting" animation made of two hammers, a label and the label's background,
 * all of which are hidden when bound from the skin. InitializeView starts the animation at once if
 * children exist; otherwise it queues itself through AddInternalInitCallback with the same
 * arguments, so it runs again once they do. RunPromotionAnimation builds one Timeline with every
 * tween inserted at time 0, and CloseView kills that Timeline. Each hammer swing repeat calls
 * OnHammerRepeat, which plays a hammer sound on every other call.
 */
using _root;
using engine.core;
using engine.resource;
using engine.sound;
using engine.tween;
using flash.display;
using flash.events;
using flash.external;
using flash.filters;
using flash.geom;
using flash.media;
using flash.net;
using flash.text;
using flash.ui;
using game.actor;
using game.asset;
using game.core;
using game.messages.abilities;
using game.scene;
using game.ui.core;
using game.ui.events;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.inventory;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using engine.tween.easing;


namespace game.ui3d.classpromotion
{
	public class RxPromotionTimerView : RxXFLElement, RxIUIInventoryView
	{
		private RxBitmap m_hammer;
		
		private RxBitmap m_hammer2;
		
		private RxTextLabel m_forgingLabel;
		
		private RxBitmap m_forgingLabelBackground;
		
		/// <summary>
		/// Counts repeat callbacks from both hammers together, because both share OnHammerRepeat;
		/// it is reset only when m_hammer exists at animation start.
		/// </summary>
		private int m_hammerRepeatCycle;
		
		private Delegate m_animationCompleteCallback;
		
		private Timeline m_forgeAnimation;
		
		public RxPromotionTimerView(string xflFileName = null, string symbolName = null, bool preloadBitmaps = false, uint frame = 0)
			: base(xflFileName, symbolName, preloadBitmaps, frame)
		{
			transformCenter = "center";
		}
		
		protected override void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			
			if (name == "hammer")
			{
				m_hammer = element as RxBitmap;
				m_hammer.visible = false;
			}
			else if (name == "hammer2")
			{
				m_hammer2 = element as RxBitmap;
				m_hammer2.visible = false;
				
			}
			else if (name == "promotingLabel")
			{
				
				m_forgingLabel = element as RxTextLabel;
				m_forgingLabel.visible = false;
				m_forgingLabel.SetLocaleId("label_promote_trying");
			}
			else if (name == "forgingLabelBackground")
			{
				
				m_forgingLabelBackground = element as RxBitmap;
				m_forgingLabelBackground.visible = false;
			}
		}
		
		public virtual void InitializeView(RxHero hero, RxInventoryPanel owner)
		{
			
			// The arguments array captures hero and owner so the queued call repeats with the same
			// values.
			var args = PlayScript.Support.CreateArgumentsArray(new Action<RxHero, RxInventoryPanel>(InitializeView), hero, owner);
			if (m_childrenCreated)
			{
				RunPromotionAnimation();
			}
			else
			{
				AddInternalInitCallback(new Action<RxHero, RxInventoryPanel>(InitializeView), args);
			}
		}
		
		private void RunPromotionAnimation()
		{
			// The Timeline is kept so CloseView can kill every tween in it at once through
			// EndPromotionAnimation.
			m_forgeAnimation = new Timeline();
			if (m_forgingLabel != null)
			{
				// Alpha starts at 0 and an autoAlpha tween to 1 fades the label in over 0.6.
				m_forgingLabel.alpha = 0;
				m_forgeAnimation.insert(engine.tween.Tween.to(m_forgingLabel, 0.6, new PlayScript.Expando.ExpandoObject { { "autoAlpha", 1 } }) , 0);
				// In parallel with the fade, the label pulses brightness and contrast back and
				// forth every 0.3, endlessly, with sine easing.
				m_forgeAnimation.insert(engine.tween.Tween.to(m_forgingLabel, 0.3, new PlayScript.Expando.ExpandoObject { { "repeat", -1 }, { "yoyo", true }, { "colorMatrixFilter", new PlayScript.Expando.ExpandoObject { { "brightness", 1.4 }, { "contrast", 1.1 } } }, { "ease", new Func<double, double, double, double, double>(Sine.easeInOut) } }) , 0);
			}
			if (m_forgingLabelBackground != null)
			{
				m_forgingLabelBackground.alpha = 0;
				m_forgeAnimation.insert(engine.tween.Tween.to(m_forgingLabelBackground, 0.6, new PlayScript.Expando.ExpandoObject { { "autoAlpha", 1 } }) , 0);
			}
			if (m_hammer != null)
			{
				m_hammerRepeatCycle = 0;
				// The hammer is reset to scale 1, alpha 1 and rotation 0 because a from-tween
				// animates toward the object's current values. This makes the grow-in end at the
				// same state on every run.
				m_hammer.rotation = 0;
				m_hammer.scaleX = 1;
				m_hammer.scaleY = 1;
				m_hammer.alpha = 1;
				m_forgeAnimation.insert(engine.tween.Tween.from(m_hammer, 0.6, new PlayScript.Expando.ExpandoObject { { "scaleX", 0.1 }, { "scaleY", 0.1 }, { "autoAlpha", 0 }, { "ease", new Func<double, double, double, double, double>(Expo.easeInOut) } }) , 0);
				// The 0.6 delay starts the swing after the grow-in. The yoyo swings the hammer to
				// -45 and back forever, and m_hammer2 mirrors this at +45.
				m_forgeAnimation.insert(engine.tween.Tween.to(m_hammer, 1, new PlayScript.Expando.ExpandoObject { { "delay", 0.6 }, { "repeat", -1 }, { "yoyo", true }, { "rotation", -45 }, { "ease", new Func<double, double, double, double, double>(Strong.easeIn) }, { "onRepeat", new Action(OnHammerRepeat) } }) , 0);
			}
			if (m_hammer2 != null)
			{
				m_hammer2.rotation = 0;
				m_hammer2.scaleX = 1;
				m_hammer2.scaleY = 1;
				m_hammer2.alpha = 1;
				m_forgeAnimation.insert(engine.tween.Tween.from(m_hammer2, 0.6, new PlayScript.Expando.ExpandoObject { { "scaleX", 0.1 }, { "scaleY", 0.1 }, { "autoAlpha", 0 }, { "ease", new Func<double, double, double, double, double>(Expo.easeInOut) } }) , 0);
				m_forgeAnimation.insert(engine.tween.Tween.to(m_hammer2, 1, new PlayScript.Expando.ExpandoObject { { "delay", 0.6 }, { "repeat", -1 }, { "yoyo", true }, { "rotation", 45 }, { "ease", new Func<double, double, double, double, double>(Strong.easeIn) }, { "onRepeat", new Action(OnHammerRepeat) } }) , 0);
			}
		}
		
		private void EndPromotionAnimation()
		{
			
			if (m_forgeAnimation != null)
			{
				m_forgeAnimation.kill();
				m_forgeAnimation = null;
			}
		}
		
		public virtual void SetAnimationCompleteCallback(Delegate callback)
		{
			m_animationCompleteCallback = callback;
		}
		
		private void OnHammerRepeat()
		{
			// With both hammers running, their repeats produce counts 0 and 1 together, then 2 and
			// 3, so one sound plays per swing cycle. With only one hammer, the sound plays on
			// every second repeat.
			if ((m_hammerRepeatCycle % 2) == 0)
			{
				engine.sound.RxSoundTable.Play("ui", "uiForgeHammer");
			}
			m_hammerRepeatCycle++;
		}
		
		public virtual void CloseView()
		{
			
			EndPromotionAnimation();
		}
	}
}
