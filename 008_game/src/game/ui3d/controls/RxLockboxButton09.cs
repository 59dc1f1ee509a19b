/*
 * Builds a lockbox button from the "lockbox_button_09" XFL asset and supplies the dragon sounds
 * and part tweens that the RxLockboxButton overrides ask for. RegisterSkinParts stores each named
 * child in a field, and the four claws start hidden. Rollover pulses the eye glow without end,
 * rollout fades it out, and OnRemovedFromStage kills its tweens. Opening pops the claws in and
 * then schedules LockboxShake. DoKillAnimTweens hides the claws again, and
 * DoLockboxOpenStartTweens flashes the open background and springs the doors.
 */
using System;
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.ui3d.core;
using _root;

namespace game.ui3d.controls
{
	public class RxLockboxButton09 : RxLockboxButton
	{
		/// <summary>
		/// Filled by the RegisterSkinParts callbacks and left null until then, which is why most
		/// tween methods test these fields before use.
		/// </summary>
		private RxUI3DElement m_bg;
		private RxUI3DElement m_openBg;
		private RxUI3DElement m_leftDoor;
		private RxUI3DElement m_rightDoor;
		private RxUI3DElement m_eyesGlow;
		private RxUI3DElement m_claw01;
		private RxUI3DElement m_claw02;
		private RxUI3DElement m_claw03;
		private RxUI3DElement m_claw04;

		public RxLockboxButton09() 
			: base()
		{
			CreateFromXFL("lockbox_button_09", null);
		}

		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart("left_door", true, delegate(RxUI3DElement element) { m_leftDoor = element; });
			DefineSkinPart("right_door", true, delegate (RxUI3DElement element) { m_rightDoor = element; });
			DefineSkinPart("bg", true, delegate (RxUI3DElement element) { m_bg = element; });
			DefineSkinPart("open_bg", true, delegate (RxUI3DElement element) { m_openBg = element; });
			DefineSkinPart("eyes_glow", true, delegate (RxUI3DElement element) { m_eyesGlow = element; });
			// Each claw starts at alpha 0, so it stays unseen until DoOpenLockboxTweens fades it
			// in; DoKillAnimTweens puts it back to 0.
			DefineSkinPart("claw_01", true, delegate (RxUI3DElement element) { element.alpha = 0; m_claw01 = element; });
			DefineSkinPart("claw_02", true, delegate (RxUI3DElement element) { element.alpha = 0; m_claw02 = element; });
			DefineSkinPart("claw_03", true, delegate (RxUI3DElement element) { element.alpha = 0; m_claw03 = element; });
			DefineSkinPart("claw_04", true, delegate (RxUI3DElement element) { element.alpha = 0; m_claw04 = element; });
		}
		
		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// Kills the endless yoyo begun on rollover, which would otherwise keep running on an
			// element no longer on stage.
			if (m_eyesGlow != null) Tween.killTweensOf(m_eyesGlow);
		}

		protected override void PlayLockboxPanelOpenSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxDragonPanelOpen");
		}

		protected override void PlayRollOverSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxDragonRollover");
		}

		protected override void DoMouseRollOverTweens()
		{
			if (m_eyesGlow != null)
			{
				// The zero-duration tween puts the glow at full alpha first, so the yoyo below
				// swings between 1 and 0.5 whatever alpha the last rollout left.
				Tween.to(m_eyesGlow, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
				// repeat -1 with yoyo loops back and forth with no set end; only
				// OnRemovedFromStage kills it explicitly.
				Tween.to(m_eyesGlow, 0.5, Object_fn.Object(new string[] { "repeat", "yoyo", "autoAlpha", "ease" }, new object[] { -1, true, 0.5, new Func<double, double, double, double, double>(Sine.easeOut) }));
			}
		}

		protected override void DoMouseRollOutTweens()
		{
			if (m_eyesGlow != null)
			{
				Tween.to(m_eyesGlow, 1, Object_fn.Object(new string[] { "autoAlpha", "ease" }, new object[] { 0, new Func<double, double, double, double, double>(Expo.easeOut) }));
			}
		}

		protected override void PlayLockboxStartSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxDragonStart");
		}

		protected override void DoOpenLockboxTweens()
		{
			// All four claws must exist; if any is missing the claw animation is skipped, but the
			// shake below is still scheduled.
			if (m_claw01 != null && m_claw02 != null && m_claw03 != null && m_claw04 != null)
			{
				// Claws are first set to zero scale and alpha. The next three calls share the same
				// 0.5 delay: scale and alpha grow to 1, position comes in from x and y 0, and
				// rotation and a full black tint unwind from their start values to the current
				// ones.
				Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_claw01, m_claw02, m_claw03, m_claw04 }), 0, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha" }, new object[] { 0.5, 0, 0, 0 }), 0.2);
				Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_claw01, m_claw02, m_claw03, m_claw04 }), 0.3, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha", "ease" }, new object[] { 0.5, 1, 1, 1, new Func<double, double, double, double, double>(Expo.easeOut) }), 0.2);
				Tween.allFrom(Array_fn.Array(new RxUI3DElement[] { m_claw01, m_claw02, m_claw03, m_claw04 }), 0.3, Object_fn.Object(new string[] { "delay", "x", "y", "ease" }, new object[] { 0.5, 0, 0, new Func<double, double, double, double, double>(Expo.easeOut) }), 0.2);
				Tween.allFrom(Array_fn.Array(new RxUI3DElement[] { m_claw01, m_claw02, m_claw03, m_claw04 }), 0.4, Object_fn.Object(new string[] { "delay", "rotation", "colorTransform", "ease" }, new object[] { 0.5, "45", Object_fn.Object(new string[] { "tint", "tintAmount" }, new object[] { 0x0, 1 }), new Func<double, double, double, double, double, double>(Back.easeOut) }), 0.2);
			}

			// A zero-duration tween on the button itself works as a 1.5 second timer: its
			// onComplete runs LockboxShake, and autoAlpha 1 keeps the button visible.
			Tween.to(this, 0, Object_fn.Object(new string[] { "delay", "onComplete", "autoAlpha" }, new object[] { 1.5, new Action(LockboxShake), 1 }));
		}

		protected override void DoKillAnimTweens()
		{
			if (m_claw01 != null && m_claw02 != null && m_claw03 != null && m_claw04 != null)
			{
				Tween.allTo(Array_fn.Array(new RxUI3DElement[] { m_claw01, m_claw02, m_claw03, m_claw04 }), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0 }));
			}
		}

		protected override void PlayLockboxEndSound()
		{
			RxSoundTable.Play("ui", "uiLockBoxDragonEnd");
		}

		protected override void DoLockboxOpenStartTweens()
		{
			// The open background is shown and set to brightness and contrast 3, then eased back
			// to 1 over one second, giving a flash that settles.
			Tween.to(m_openBg, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
			Tween.to(m_openBg, 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 }) }));
			Tween.to(m_openBg, 1, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] { Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }), new Func<double, double, double, double, double>(Expo.easeOut) }));
			// Both doors are squeezed to 60% width, then spring back to full width with an elastic
			// ease.
			Tween.to(m_leftDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
			Tween.to(m_rightDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
			Tween.to(m_leftDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
			Tween.to(m_rightDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
		}
	}
}
