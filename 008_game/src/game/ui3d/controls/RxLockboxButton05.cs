/*
 * Gives a lockbox button its own skin, sounds and tween animations by overriding hooks of
 * RxLockboxButton. The constructor builds the element tree from the "lockbox_button_05" XFL, and
 * RegisterSkinParts binds named child elements to fields, hiding the effect layers and recording
 * the mouth and first breath positions. Rollover brightens the button, pulses the eyes, moves the
 * mouth and throws two mirrored sprays of breath, while rollout returns the eyes and mouth. The
 * open sequence grows six spines and flickers four claw glows before scheduling LockboxShake, and
 * the kill hook hides them again. Every tween method reads fields set by the skin-part callbacks,
 * so those callbacks must have run first.
 */
using System;
using _root;
using engine.tween;
using engine.tween.easing;
using engine.sound;
using game.ui3d.controls;
using game.ui3d.core;

namespace game.ui3d.controls
{
    public class RxLockboxButton05 : RxLockboxButton
    {
        /// <summary>
        /// Skin elements bound by name in RegisterSkinParts; each stays null until its callback
        /// runs, and the tween methods read them directly.
        /// </summary>
        private RxUI3DElement m_bg;
        private RxUI3DElement m_openBg;
        private RxUI3DElement m_leftDoor;
        private RxUI3DElement m_rightDoor;
        private RxUI3DElement m_eyesGlow;
        private RxUI3DElement m_mouth;
        /// <summary>
        /// Five breath puffs per side; only the _01 elements' positions are recorded, and all five
        /// on a side are reset to that one position before each drift.
        /// </summary>
        private RxUI3DElement m_breathLeft01;
        private RxUI3DElement m_breathRight01;
        private RxUI3DElement m_breathLeft02;
        private RxUI3DElement m_breathRight02;
        private RxUI3DElement m_breathLeft03;
        private RxUI3DElement m_breathRight03;
        private RxUI3DElement m_breathLeft04;
        private RxUI3DElement m_breathRight04;
        private RxUI3DElement m_breathLeft05;
        private RxUI3DElement m_breathRight05;
        /// <summary>
        /// Spines 01-03 and 04-06 are animated as two groups that differ only in the sign of their
        /// starting rotation.
        /// </summary>
        private RxUI3DElement m_spine01;
        private RxUI3DElement m_spine02;
        private RxUI3DElement m_spine03;
        private RxUI3DElement m_spine04;
        private RxUI3DElement m_spine05;
        private RxUI3DElement m_spine06;
        /// <summary>
        /// Four claw glows flicker together during the open sequence and are cleared by
        /// DoKillAnimTweens.
        /// </summary>
        private RxUI3DElement m_clawGlow01;
        private RxUI3DElement m_clawGlow02;
        private RxUI3DElement m_clawGlow03;
        private RxUI3DElement m_clawGlow04;
        /// <summary>
        /// Rest positions start as NaN and are filled in when the mouth and the _01 breath elements
        /// are registered; any tween built from them before that would get NaN targets.
        /// </summary>
        private double m_originalMouthY = Double.NaN;
        private double m_originalBreathLeftX = Double.NaN;
        private double m_originalBreathLeftY = Double.NaN;
        private double m_originalBreathRightX = Double.NaN;
        private double m_originalBreathRightY = Double.NaN;
        public RxLockboxButton05() :base()
        {
            // Loads this button's element tree from the "lockbox_button_05" XFL.
            this.CreateFromXFL("lockbox_button_05", null, true, 0u, false);
        }

        protected override void RegisterSkinParts()
        {
            // Base parts are registered first, then this skin's own parts are added.
            base.RegisterSkinParts();
            base.DefineSkinPart("left_door", true, delegate (RxUI3DElement element)
            {
                this.m_leftDoor = element;
            }
            );
            base.DefineSkinPart("right_door", true, delegate (RxUI3DElement element)
            {
                this.m_rightDoor = element;
            }
            );
            base.DefineSkinPart("bg", true, delegate (RxUI3DElement element)
            {
                this.m_bg = element;
            }
            );
            base.DefineSkinPart("open_bg", true, delegate (RxUI3DElement element)
            {
                this.m_openBg = element;
            }
            );
            base.DefineSkinPart("mouth", true, delegate (RxUI3DElement element)
            {
                this.m_mouth = element;
                // The mouth's y at registration is its rest position: rollover moves it to this
                // value plus 10 and rollout returns it here.
                this.m_originalMouthY = this.m_mouth.y;
            }
            );
            base.DefineSkinPart("eyes_glow", true, delegate (RxUI3DElement element)
            {
                this.m_eyesGlow = element;
            }
            );
            base.DefineSkinPart("breath_left_01", true, delegate (RxUI3DElement element)
            {
                // Breath elements start invisible and only show during the rollover spray.
                element.alpha = 0;
                this.m_breathLeft01 = element;
                // The left _01 element's x and y become the spawn point for all five left puffs;
                // the right _01 element does the same for its side below.
                this.m_originalBreathLeftX = this.m_breathLeft01.x;
                this.m_originalBreathLeftY = this.m_breathLeft01.y;
            }
            );
            base.DefineSkinPart("breath_right_01", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathRight01 = element;
                this.m_originalBreathRightX = this.m_breathRight01.x;
                this.m_originalBreathRightY = this.m_breathRight01.y;
            }
            );
            base.DefineSkinPart("breath_left_02", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathLeft02 = element;
            }
            );
            base.DefineSkinPart("breath_right_02", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathRight02 = element;
            }
            );
            base.DefineSkinPart("breath_left_03", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathLeft03 = element;
            }
            );
            base.DefineSkinPart("breath_right_03", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathRight03 = element;
            }
            );
            base.DefineSkinPart("breath_left_04", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathLeft04 = element;
            }
            );
            base.DefineSkinPart("breath_right_04", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathRight04 = element;
            }
            );
            base.DefineSkinPart("breath_left_05", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathLeft05 = element;
            }
            );
            base.DefineSkinPart("breath_right_05", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_breathRight05 = element;
            }
            );
            base.DefineSkinPart("spine_01", true, delegate (RxUI3DElement element)
            {
                // Spines and claw glows also start hidden; the open sequence reveals them and
                // DoKillAnimTweens hides them again.
                element.alpha = 0;
                this.m_spine01 = element;
            }
            );
            base.DefineSkinPart("spine_02", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_spine02 = element;
            }
            );
            base.DefineSkinPart("spine_03", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_spine03 = element;
            }
            );
            base.DefineSkinPart("spine_04", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_spine04 = element;
            }
            );
            base.DefineSkinPart("spine_05", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_spine05 = element;
            }
            );
            base.DefineSkinPart("spine_06", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_spine06 = element;
            }
            );
            base.DefineSkinPart("claw_glow_01", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_clawGlow01 = element;
            }
            );
            base.DefineSkinPart("claw_glow_02", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_clawGlow02 = element;
            }
            );
            base.DefineSkinPart("claw_glow_03", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_clawGlow03 = element;
            }
            );
            base.DefineSkinPart("claw_glow_04", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                this.m_clawGlow04 = element;
            }
            );
        }

        protected override void PlayLockboxPanelOpenSound()
        {
            // Each sound hook plays one fixed cue from the "ui" sound group, with the remaining
            // arguments left at 0 or null.
            RxSoundTable.Play("ui", "uiLockBoxDragonPanelOpen", 0, null, null, null);
        }

        protected override void PlayRollOverSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonRollover", 0, null, null, null);
        }

        protected override void DoMouseRollOverTweens()
        {
            // A zero-duration tween applies brightness and contrast of 1.1 to the whole button at
            // once.
            Tween.to(this, 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] {
                Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1.1, 1.1 })
            }));
            // The eye glow is snapped to full alpha, then tweened toward 0.5 with repeat -1 and
            // yoyo, asking for an endless back-and-forth between 1 and 0.5; rollout and the kill
            // hook both drive its alpha to 0.
            Tween.to(this.m_eyesGlow, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
            Tween.to(this.m_eyesGlow, 0.5, Object_fn.Object(new string[] { "repeat", "yoyo", "autoAlpha", "ease" }, new object[] {
                -1,
                true,
                0.5,
                new Func<double, double, double, double, double>(Sine.easeOut)
            }));
            // Moves the mouth 10 past its recorded rest y in 0.1 s, e.g. 40 to 50; rollout eases
            // it back over 0.3 s.
            Tween.to(this.m_mouth, 0.1, Object_fn.Object(new string[] { "y", "ease" }, new object[] {
                m_originalMouthY + 10,
                new Func<double, double, double, double, double>(Sine.easeInOut)
            }));
            // Each side's puffs go into one array so a single preset and a single drift tween
            // cover all five.
            RxUI3DElement[] breathLeftElements = new RxUI3DElement[]{this.m_breathLeft01, this.m_breathLeft02, this.m_breathLeft03, this.m_breathLeft04, this.m_breathLeft05};
            // The preset snaps every left puff to the spawn point at quarter scale and full alpha.
            // Its rotation is computed once for the call, so all five share it: the button's
            // rotation plus 2 plus 350 times the random value, e.g. a random 0.5 on an unrotated
            // button gives 177.
            Tween.allTo(Array_fn.Array((object)breathLeftElements), 0, Object_fn.Object(new string[] { "x", "y", "rotation", "scaleX", "scaleY", "autoAlpha" }, new object[] {
                m_originalBreathLeftX,
                m_originalBreathLeftY,
                this.rotation + (2 + (_root.Math.random() * 350)),
                0.25,
                0.25,
                1
            }), 0.1, null, null);
            // The drift carries the puffs 60 left and 72 down over 2 s while growing to 1.5 scale
            // and fading to 0, with rotation given as the string "180". E.g. a spawn point of
            // (100, 20) ends at (40, 92). The trailing 0.1 matches the preset's.
            Tween.allTo(Array_fn.Array((object)breathLeftElements), 2, Object_fn.Object(new string[] { "x", "y", "scaleX", "scaleY", "rotation", "autoAlpha", "ease" }, new object[] {
                m_originalBreathLeftX - 60,
                m_originalBreathLeftY + 72,
                1.5,
                1.5,
                "180",
                0,
                new Func<double, double, double, double, double>(Cubic.easeOut)
            }), 0.1, null, null);
            RxUI3DElement[] breathRightElements = new RxUI3DElement[]{this.m_breathRight01, this.m_breathRight02, this.m_breathRight03, this.m_breathRight04, this.m_breathRight05};
            // The right side repeats the preset with its own spawn point and its own random
            // rotation.
            Tween.allTo(Array_fn.Array((object)breathRightElements), 0, Object_fn.Object(new string[] { "x", "y", "rotation", "scaleX", "scaleY", "autoAlpha" }, new object[] {
                m_originalBreathRightX,
                m_originalBreathRightY,
                this.rotation + (2 + (_root.Math.random() * 350)),
                0.25,
                0.25,
                1
            }), 0.1, null, null);
            // Mirror of the left drift: x moves +60 instead of -60 and the rotation string is
            // "-180", while y still moves +72.
            Tween.allTo(Array_fn.Array((object)breathRightElements), 2, Object_fn.Object(new string[] { "x", "y", "scaleX", "scaleY", "rotation", "autoAlpha", "ease" }, new object[] {
                m_originalBreathRightX + 60,
                m_originalBreathRightY + 72,
                1.5,
                1.5,
                "-180",
                0,
                new Func<double, double, double, double, double>(Cubic.easeOut)
            }), 0.1, null, null);
        }

        protected override void DoMouseRollOutTweens()
        {
            // Rollout fades the eyes to 0 over 1 s and returns the mouth to its rest y; the breath
            // puffs need no reset because their drift already ends at alpha 0.
            Tween.to(this.m_eyesGlow, 1, Object_fn.Object(new string[] { "autoAlpha", "ease" }, new object[] {
                0,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }));
            Tween.to(this.m_mouth, 0.3, Object_fn.Object(new string[] { "y", "ease" }, new object[] {
                m_originalMouthY,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }));
        }

        protected override void PlayLockboxStartSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonStart", 0, null, null, null);
        }

        protected override void DoOpenLockboxTweens()
        {
            // Each spine group is snapped to zero scale and alpha, then grown to full scale and
            // alpha over 0.3 s with Expo.easeOut; both calls carry a delay of 0.5 and the same
            // trailing 0.2.
            Tween.allTo(Array_fn.Array((object)new []{this.m_spine01, this.m_spine02, this.m_spine03}), 0, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha" }, new object[] { 0.5, 0, 0, 0 }), 0.2, null, null);
            Tween.allTo(Array_fn.Array((object)new []{this.m_spine01, this.m_spine02, this.m_spine03}), 0.3, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha", "ease" }, new object[] {
                0.5,
                1,
                1,
                1,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }), 0.2, null, null);
            // The allFrom calls give starting values: the spines travel out from (0, 0) over 0.3 s
            // and swing back from a rotation of "45" and a full-strength tint over 0.4 s.
            Tween.allFrom(Array_fn.Array((object)new []{this.m_spine01, this.m_spine02, this.m_spine03}), 0.3, Object_fn.Object(new string[] { "delay", "x", "y", "ease" }, new object[] {
                0.5,
                0,
                0,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }), 0.2, null, null);
            // Back.easeOut is wrapped in a five-parameter Func, one more than the other eases,
            // because the delegate type must match that method's signature; Elastic.easeOut below
            // needs six.
            Tween.allFrom(Array_fn.Array((object)new []{this.m_spine01, this.m_spine02, this.m_spine03}), 0.4, Object_fn.Object(new string[] { "delay", "rotation", "colorTransform", "ease" }, new object[] {
                0.5,
                "45",
                Object_fn.Object(new string[] { "tint", "tintAmount" }, new object[] { 0, 1 }),
                new Func<double, double, double, double, double, double>(Back.easeOut)
            }), 0.2, null, null);
            // Spines 04-06 repeat the first group's four steps exactly, except that their swing
            // starts from "-45".
            Tween.allTo(Array_fn.Array((object)new []{this.m_spine04, this.m_spine05, this.m_spine06}), 0, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha" }, new object[] { 0.5, 0, 0, 0 }), 0.2, null, null);
            Tween.allTo(Array_fn.Array((object)new []{this.m_spine04, this.m_spine05, this.m_spine06}), 0.3, Object_fn.Object(new string[] { "delay", "scaleX", "scaleY", "autoAlpha", "ease" }, new object[] {
                0.5,
                1,
                1,
                1,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }), 0.2, null, null);
            Tween.allFrom(Array_fn.Array((object)new []{this.m_spine04, this.m_spine05, this.m_spine06}), 0.3, Object_fn.Object(new string[] { "delay", "x", "y", "ease" }, new object[] {
                0.5,
                0,
                0,
                new Func<double, double, double, double, double>(Expo.easeOut)
            }), 0.2, null, null);
            Tween.allFrom(Array_fn.Array((object)new []{this.m_spine04, this.m_spine05, this.m_spine06}), 0.4, Object_fn.Object(new string[] { "delay", "rotation", "colorTransform", "ease" }, new object[] {
                0.5,
                "-45",
                Object_fn.Object(new string[] { "tint", "tintAmount" }, new object[] { 0, 1 }),
                new Func<double, double, double, double, double, double>(Back.easeOut)
            }), 0.2, null, null);
            // Claw glows are zeroed, then pulsed toward alpha 1 in 0.25 s steps with repeat 10 and
            // yoyo; unlike the eye glow, the repeat count is finite.
            Tween.allTo(Array_fn.Array((object)new []{this.m_clawGlow01, this.m_clawGlow02, this.m_clawGlow03, this.m_clawGlow04}), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0 }), 0, null, null);
            Tween.allTo(Array_fn.Array((object)new []{this.m_clawGlow01, this.m_clawGlow02, this.m_clawGlow03, this.m_clawGlow04}), 0.25, Object_fn.Object(new string[] { "repeat", "yoyo", "autoAlpha" }, new object[] {
                10,
                true,
                1
            }), 0, null, null);
            // A zero-duration tween on the button with a delay of 1.5 works as a timer: its
            // onComplete calls LockboxShake, and it also sets the button's own autoAlpha to 1.
            Tween.to(this, 0, Object_fn.Object(new string[] { "delay", "onComplete", "autoAlpha" }, new object[] {
                1.5,
                new Action(this.LockboxShake),
                1
            }));
        }

        protected override void DoKillAnimTweens()
        {
            // Spines shrink to zero scale and alpha over 0.3 s, while the claw glows and the eye
            // glow are cleared at once, which also hides the eye pulse started on rollover.
            Tween.allTo(Array_fn.Array((object)new []{this.m_spine01, this.m_spine02, this.m_spine03, this.m_spine04, this.m_spine05, this.m_spine06}), 0.3, Object_fn.Object(new string[] { "scaleX", "scaleY", "autoAlpha" }, new object[] { 0, 0, 0 }), 0, null, null);
            Tween.allTo(Array_fn.Array((object)new []{this.m_clawGlow01, this.m_clawGlow02, this.m_clawGlow03, this.m_clawGlow04, this.m_eyesGlow}), 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 0 }), 0, null, null);
        }

        protected override void PlayLockboxEndSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonEnd", 0, null, null, null);
        }

        protected override void DoLockboxOpenStartTweens()
        {
            // open_bg is shown and flashed: its brightness and contrast jump to 3, then ease back
            // to 1 over 1 s with Expo.easeOut.
            Tween.to(this.m_openBg, 0, Object_fn.Object(new string[] { "autoAlpha" }, new object[] { 1 }));
            Tween.to(this.m_openBg, 0, Object_fn.Object(new string[] { "colorMatrixFilter" }, new object[] {
                Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 3, 3 })
            }));
            Tween.to(this.m_openBg, 1, Object_fn.Object(new string[] { "colorMatrixFilter", "ease" }, new object[] {
                Object_fn.Object(new string[] { "brightness", "contrast" }, new object[] { 1, 1 }),
                new Func<double, double, double, double, double>(Expo.easeOut)
            }));
            // Both doors are squeezed to 0.6 horizontal scale, then spring back to 1 over 1 s with
            // Elastic.easeOut, which overshoots before settling.
            Tween.to(this.m_leftDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
            Tween.to(this.m_rightDoor, 0, Object_fn.Object(new string[] { "scaleX" }, new object[] { 0.6 }));
            Tween.to(this.m_leftDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] {
                1,
                new Func<double, double, double, double, double, double, double>(Elastic.easeOut)
            }));
            Tween.to(this.m_rightDoor, 1, Object_fn.Object(new string[] { "scaleX", "ease" }, new object[] {
                1,
                new Func<double, double, double, double, double, double, double>(Elastic.easeOut)
            }));
        }
    }
}
