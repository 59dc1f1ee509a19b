/*
 * Builds a lockbox button from the "lockbox_button_10" XFL asset and supplies the jewel and ring
 * tweens that the RxLockboxButton overrides ask for. RegisterSkinParts stores each part in a field
 * and at once hides the eight named lights inside jewelLights. Rollover brightens the jewel group
 * and pulses the big jewel, and rollout undoes both. Opening spins the outer ring and the lights,
 * shows the lights and blinks the jewel, then schedules LockboxShake. DoKillAnimTweens puts
 * rotation and alpha back so the next open starts from the same state.
 */
using System;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.ui3d.core;
using _root;

namespace game.ui3d.controls
{
	public class RxLockboxButton10 : RxLockboxButton
	{
		/// <summary>
		/// Filled by the RegisterSkinParts callbacks and null until then; most methods guard them,
		/// but DoKillAnimTweens uses m_outerring and m_jewellights directly.
		/// </summary>
		private RxUI3DElement m_bg;
		private RxUI3DElement m_openBg;
		private RxUI3DElement m_leftDoor;
		private RxUI3DElement m_rightDoor;
		private RxUI3DElement m_bigjewel;
		private RxUI3DElement m_outerring;
		private RxUI3DElement m_innerring;
		private RxUI3DElement m_jewellights;
		
		public RxLockboxButton10()
			: base()
		{
			CreateFromXFL("lockbox_button_10", null);
		}

		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart("left_door", true, delegate (RxUI3DElement element) { m_leftDoor = element; });
			DefineSkinPart("right_door", true, delegate (RxUI3DElement element) { m_rightDoor = element; });
			DefineSkinPart("bg", true, delegate (RxUI3DElement element) { m_bg = element; });
			DefineSkinPart("open_bg", true, delegate (RxUI3DElement element) { m_openBg = element; });
			DefineSkinPart("bigJewel", true, delegate (RxUI3DElement element) { m_bigjewel = element; });
			DefineSkinPart("innerRing", true, delegate (RxUI3DElement element) { m_innerring = element; });
			DefineSkinPart("outerRing", true, delegate (RxUI3DElement element) { m_outerring = element; });
			// Right after jewelLights is stored, its children light1 to light8 are tweened to
			// alpha 0; DoOpenLockboxTweens later raises them to 0.5 and DoKillAnimTweens hides
			// them again.
			DefineSkinPart("jewelLights", true, delegate (RxUI3DElement element) { m_jewellights = element; Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_jewellights.getChildByName("light1"), m_jewellights.getChildByName("light2"), m_jewellights.getChildByName("light3"), m_jewellights.getChildByName("light4"), m_jewellights.getChildByName("light5"), m_jewellights.getChildByName("light6"), m_jewellights.getChildByName("light7"), m_jewellights.getChildByName("light8") }), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0 })); });
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Stops the endless yoyo begun on rollover once the button leaves the stage.
			if (m_bigjewel != null) Tween.killTweensOf(m_bigjewel);
		}

		protected override void DoMouseRollOverTweens()
		{
			// Rollover brightens the rings, lights and jewel to 1.1 brightness and contrast, but
			// only when all four parts exist; rollout sets them back to 1 under the same
			// condition.
			if (m_innerring != null && m_outerring != null && m_jewellights != null && m_bigjewel != null) Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_innerring, m_outerring, m_jewellights, m_bigjewel }), 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.1, 1.1 }) }));
			if (m_bigjewel != null)
			{
				// The jewel is set to full alpha and then yoyos without end between 1 and 0.2.
				Tween.to(m_bigjewel, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
				Tween.to(m_bigjewel, 0.5, Object_fn.Object(new string[] { "repeat", "yoyo", "autoAlpha", "ease" }, new object[] { -1, true, 0.2, new Func<double, double, double, double, double>(Sine.easeOut) }));
			}
		}

		protected override void DoMouseRollOutTweens()
		{
			if (m_innerring != null && m_outerring != null && m_jewellights != null && m_bigjewel != null) Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_innerring, m_outerring, m_jewellights, m_bigjewel }), 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }) }));
			if (m_bigjewel != null)
			{
				// Fades the jewel out over one second.
				Tween.to(m_bigjewel, 1, Object_fn.Object(new string[] { "autoAlpha", "ease" }, new object[] { 0, new Func<double, double, double, double, double>(Expo.easeOut) }));
			}
		}

		protected override void DoOpenLockboxTweens()
		{
			// 1440 degrees is four full turns over two seconds; the outer ring and the light ring
			// use the same length and ease, so they turn together.
			if (m_outerring != null) Tween.to(m_outerring, 2, Object_fn.Object(new string[] { "rotation", "ease" }, new object[] { 1440, new Func<double, double, double, double, double>(Expo.easeInOut) }));
			if (m_jewellights != null)
			{
				Tween.to(m_jewellights, 2, Object_fn.Object(new string[] { "rotation", "ease" }, new object[] { 1440, new Func<double, double, double, double, double>(Expo.easeInOut) }));
				// The eight lights fade to half alpha over 0.5 seconds, with the extra 0.2
				// argument applied to the whole group.
				Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_jewellights.getChildByName("light1"), m_jewellights.getChildByName("light2"), m_jewellights.getChildByName("light3"), m_jewellights.getChildByName("light4"), m_jewellights.getChildByName("light5"), m_jewellights.getChildByName("light6"), m_jewellights.getChildByName("light7"), m_jewellights.getChildByName("light8") }), 0.5, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0.5 }), 0.2);
			}
			if (m_bigjewel != null)
			{
				// After a 0.2 second delay the jewel shows at full alpha, then blinks toward 0.
				// Unlike the endless rollover pulse, repeat 5 gives this blink a fixed number of
				// cycles.
				Tween.to(m_bigjewel, 0, Object_fn.Object(new string[] { "delay", "autoAlpha" }, new object[] { 0.2, 1 }));
				Tween.to(m_bigjewel, 0.5, Object_fn.Object(new string[] { "delay", "repeat", "yoyo", "autoAlpha", "ease" }, new object[] { 0.2, 5, true, 0, new Func<double, double, double, double, double>(Sine.easeOut) }));
			}

			// Same 1.5 second timer as on rollover-free buttons: a zero-duration tween whose
			// onComplete runs LockboxShake while keeping the button visible.
			Tween.to(this, 0, Object_fn.Object(new string[] { "delay", "onComplete", "autoAlpha" }, new object[] { 1.5, new Action(LockboxShake), 1 }));
		}
	
		protected override void DoKillAnimTweens()
		{
			// Rotations are reset directly, because a later tween to 1440 from 1440 would not turn
			// at all.
			m_outerring.rotation = 0;
			m_jewellights.rotation = 0;
			// Outer ring, jewel and light ring are made visible again at full alpha.
			Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_outerring, m_bigjewel, m_jewellights }), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
			// The eight lights go back to hidden, the same state RegisterSkinParts set up.
			Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_jewellights.getChildByName("light1"), m_jewellights.getChildByName("light2"), m_jewellights.getChildByName("light3"), m_jewellights.getChildByName("light4"), m_jewellights.getChildByName("light5"), m_jewellights.getChildByName("light6"), m_jewellights.getChildByName("light7"), m_jewellights.getChildByName("light8") }), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0 }));
		}

		protected override void DoLockboxOpenStartTweens()
		{
			// The open background flashes at brightness and contrast 3 and eases back to 1 over
			// one second. The doors are squeezed to 60% width and spring back to full width with
			// an elastic ease.
			Tween.to(m_openBg, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
			Tween.to(m_openBg, 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }) }));
			Tween.to(m_openBg, 1, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new Func<double, double, double, double, double>(Expo.easeOut) }));
			Tween.to(m_leftDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
			Tween.to(m_rightDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
			Tween.to(m_leftDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
			Tween.to(m_rightDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
		}
	}
}
