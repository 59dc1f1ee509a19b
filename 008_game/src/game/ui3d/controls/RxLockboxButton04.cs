/*
 * Drives the 3D lockbox button built from the "lockbox_button_04" layout. RegisterSkinParts binds
 * each named child element to a field and records the rest positions of the claws, blades and
 * mouth. The overridden hooks then play sounds and tweens. Rollover lowers the mouth and lights
 * the head and mouth glows, and rollout and the kill hook return them. Opening resets the blades
 * and then runs a timed sequence of claw nudges, a blade-ring spin that calls LockboxShake, and
 * gem and claw-glow flashes, while the open-start hook flashes the open background and springs the
 * doors.
 */
using engine.sound;
using engine.tween;
using engine.tween.easing;
using game.ui3d.core;

namespace game.ui3d.controls
{
    public class RxLockboxButton04 : RxLockboxButton
    {

        /// <summary>
        /// Distance each claw moves on both axes when opening; for example, claw_01 resting at (x,
        /// y) tweens to (x − 10, y − 10).
        /// </summary>
        private const double CLAW_OFFSET = 10;

        private RxUI3DElement m_bg;
        private RxUI3DElement m_openBg;
        private RxUI3DElement m_leftDoor;
        private RxUI3DElement m_rightDoor;
        private RxUI3DElement m_eyesGlow, m_eyesOver;
        private RxUI3DElement m_mouth, m_headGlow, m_mouthGlow;
        private RxUI3DElement m_claw01, m_claw02, m_claw03, m_claw04;
        private RxUI3DElement m_blades;
        private RxUI3DElement m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08;
        private RxUI3DElement m_gem01, m_gem02, m_gem03, m_gem04;
        private RxUI3DElement m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04;

        /// <summary>
        /// These hold the rest positions captured when each skin part is bound, and they stay NaN
        /// until then. Any tween that adds to them therefore needs the DefineSkinPart callbacks to
        /// have run first, or its target becomes NaN.
        /// </summary>
        private double m_originalBlade01X = double.NaN;
        private double m_originalBlade01Y = double.NaN;
        private double m_originalBlade02X = double.NaN;
        private double m_originalBlade02Y = double.NaN;
        private double m_originalBlade03X = double.NaN;
        private double m_originalBlade03Y = double.NaN;
        private double m_originalBlade04X = double.NaN;
        private double m_originalBlade04Y = double.NaN;
        private double m_originalBlade05X = double.NaN;
        private double m_originalBlade05Y = double.NaN;
        private double m_originalBlade06X = double.NaN;
        private double m_originalBlade06Y = double.NaN;
        private double m_originalBlade07X = double.NaN;
        private double m_originalBlade07Y = double.NaN;
        private double m_originalBlade08X = double.NaN;
        private double m_originalBlade08Y = double.NaN;
        private double m_originalMouthY = double.NaN;
        private double m_originalClaw01X = double.NaN;
        private double m_originalClaw01Y = double.NaN;
        private double m_originalClaw02X = double.NaN;
        private double m_originalClaw02Y = double.NaN;
        private double m_originalClaw03X = double.NaN;
        private double m_originalClaw03Y = double.NaN;
        private double m_originalClaw04X = double.NaN;
        private double m_originalClaw04Y = double.NaN;

        /// <summary>
        /// Builds the button from the "lockbox_button_04" layout; its child elements reach the
        /// fields only through the DefineSkinPart callbacks below.
        /// </summary>
        public RxLockboxButton04() : base()
        {
            CreateFromXFL("lockbox_button_04");
        }

        protected override void RegisterSkinParts()
        {
            base.RegisterSkinParts();

            // Each callback stores the element under its name. The claw, blade and mouth callbacks
            // also save the element's position at binding time as the rest point for later tweens.
            DefineSkinPart("left_door", true, (element) =>
            {
                m_leftDoor = element;
            });
            DefineSkinPart("right_door", true, (element) =>
            {
                m_rightDoor = element;
            });
            DefineSkinPart("bg", true, (element) =>
            {
                m_bg = element;
            });
            DefineSkinPart("open_bg", true, (element) =>
            {
                m_openBg = element;
            });
            DefineSkinPart("claw_01", true, (element) =>
            {
                m_claw01 = element;
                m_originalClaw01X = m_claw01.x;
                m_originalClaw01Y = m_claw01.y;
            });
            DefineSkinPart("claw_02", true, (element) =>
            {
                m_claw02 = element;
                m_originalClaw02X = m_claw02.x;
                m_originalClaw02Y = m_claw02.y;
            });
            DefineSkinPart("claw_03", true, (element) =>
            {
                m_claw03 = element;
                m_originalClaw03X = m_claw03.x;
                m_originalClaw03Y = m_claw03.y;
            });
            DefineSkinPart("claw_04", true, (element) =>
            {
                m_claw04 = element;
                m_originalClaw04X = m_claw04.x;
                m_originalClaw04Y = m_claw04.y;
            });
            DefineSkinPart("claw_glow_01", true, (element) =>
            {
                m_clawGlow01 = element;
            });
            DefineSkinPart("claw_glow_02", true, (element) =>
            {
                m_clawGlow02 = element;
            });
            DefineSkinPart("claw_glow_03", true, (element) =>
            {
                m_clawGlow03 = element;
            });
            DefineSkinPart("claw_glow_04", true, (element) =>
            {
                m_clawGlow04 = element;
            });
            DefineSkinPart("blades", true, (element) =>
            {
                m_blades = element;
            });
            // Blades start invisible so they show only when DoOpenLockboxTweens fades them in, and
            // their bound positions are where the from-tween lands them.
            DefineSkinPart("blade_01", true, (element) =>
            {
                element.alpha = 0;
                m_blade01 = element;
                m_originalBlade01X = element.x;
                m_originalBlade01Y = element.y;
            });
            DefineSkinPart("blade_02", true, (element) =>
            {
                element.alpha = 0;
                m_blade02 = element;
                m_originalBlade02X = element.x;
                m_originalBlade02Y = element.y;
            });
            DefineSkinPart("blade_03", true, (element) =>
            {
                element.alpha = 0;
                m_blade03 = element;
                m_originalBlade03X = element.x;
                m_originalBlade03Y = element.y;
            });
            DefineSkinPart("blade_04", true, (element) =>
            {
                element.alpha = 0;
                m_blade04 = element;
                m_originalBlade04X = element.x;
                m_originalBlade04Y = element.y;
            });
            DefineSkinPart("blade_05", true, (element) =>
            {
                element.alpha = 0;
                m_blade05 = element;
                m_originalBlade05X = element.x;
                m_originalBlade05Y = element.y;
            });
            DefineSkinPart("blade_06", true, (element) =>
            {
                element.alpha = 0;
                m_blade06 = element;
                m_originalBlade06X = element.x;
                m_originalBlade06Y = element.y;
            });
            DefineSkinPart("blade_07", true, (element) =>
            {
                element.alpha = 0;
                m_blade07 = element;
                m_originalBlade07X = element.x;
                m_originalBlade07Y = element.y;
            });
            DefineSkinPart("blade_08", true, (element) =>
            {
                element.alpha = 0;
                m_blade08 = element;
                m_originalBlade08X = element.x;
                m_originalBlade08Y = element.y;
            });
            DefineSkinPart("eyes_glow_01", true, (element) =>
            {
                m_eyesGlow = element;
            });
            DefineSkinPart("eyes_over", true, (element) =>
            {
                m_eyesOver = element;
            });
            DefineSkinPart("mouth", true, (element) =>
            {
                m_mouth = element;
                m_originalMouthY = m_mouth.y;
            });
            DefineSkinPart("head_glow", true, (element) =>
            {
                m_headGlow = element;
            });
            DefineSkinPart("mouth_glow", true, (element) =>
            {
                m_mouthGlow = element;
            });
            DefineSkinPart("gem_01", true, (element) =>
            {
                m_gem01 = element;
            });
            DefineSkinPart("gem_02", true, (element) =>
            {
                m_gem02 = element;
            });
            DefineSkinPart("gem_03", true, (element) =>
            {
                m_gem03 = element;
            });
            DefineSkinPart("gem_04", true, (element) =>
            {
                m_gem04 = element;
            });

        }

        protected override void PlayLockboxPanelOpenSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxLionPanelOpen");
        }

        protected override void PlayRollOverSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonRollover");
        }

        protected override void DoMouseRollOverTweens()
        {
            // Zero-duration tweens take effect at once, so the whole button brightens and the eye
            // overlay shows immediately, while the mouth and glows ease in over 0.3 s.
            Tween.to(this, 0.0, new
            {
                colorMatrixFilter = new
                {
                    brightness = 1.1,
                    contrast = 1.1
                }
            });
            Tween.to(m_eyesOver, 0.0, new { autoAlpha = 1 });
            // The target is an absolute offset from the saved rest y, so repeated rollovers always
            // land 25 units from it instead of stacking.
            Tween.to(m_mouth, 0.3, new { y = m_originalMouthY + 25, ease = Expo.easeOut });
            Tween.allTo(new[] { m_headGlow, m_mouthGlow }, 0.3, new { autoAlpha = 1, ease = Expo.easeOut }, 0.0);
        }

        protected override void DoMouseRollOutTweens()
        {
            // Undoes the rollover by returning the mouth to its rest y; it also fades the eye glow
            // that opening lights, together with the head and mouth glows.
            Tween.to(m_eyesOver, 1.0, new { autoAlpha = 0, ease = Expo.easeOut });
            Tween.to(m_mouth, 0.4, new { y = m_originalMouthY, ease = Expo.easeOut });
            Tween.allTo(new[] { m_headGlow, m_mouthGlow, m_eyesGlow }, 0.3, new { autoAlpha = 0, ease = Expo.easeOut }, 0.0);
        }

        protected override void PlayLockboxStartSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxLionStart");
        }

        protected override void DoOpenLockboxTweens()
        {
            // Blades go back to their rest positions first because the retract step at the end of
            // a previous open leaves them at (0, 0). The allFrom below tweens from (0, 0) to the
            // current position, so without this reset it would animate from (0, 0) to (0, 0) and
            // the blades would not fly out.
            m_blade01.x = m_originalBlade01X;
            m_blade01.y = m_originalBlade01Y;
            m_blade02.x = m_originalBlade02X;
            m_blade02.y = m_originalBlade02Y;
            m_blade03.x = m_originalBlade03X;
            m_blade03.y = m_originalBlade03Y;
            m_blade04.x = m_originalBlade04X;
            m_blade04.y = m_originalBlade04Y;
            m_blade05.x = m_originalBlade05X;
            m_blade05.y = m_originalBlade05Y;
            m_blade06.x = m_originalBlade06X;
            m_blade06.y = m_originalBlade06Y;
            m_blade07.x = m_originalBlade07X;
            m_blade07.y = m_originalBlade07Y;
            m_blade08.x = m_originalBlade08X;
            m_blade08.y = m_originalBlade08Y;

            // Claws start 0.5 s apart (delays 0, 0.5, 1, 1.5) and each takes 0.3 s, so the last
            // one finishes at 1.8 s. The signs move claw_01 by (−10, −10), claw_02 by (+10, −10),
            // claw_03 by (+10, +10) and claw_04 by (−10, +10). Targets come from the saved rest
            // points, so a second open does not push the claws any further.
            Tween.to(m_claw01, 0.3, new
            {
                x = m_originalClaw01X - CLAW_OFFSET,
                y = m_originalClaw01Y - CLAW_OFFSET,
                ease = Expo.easeOut
            });
            Tween.to(m_claw02, 0.3, new
            {
                delay = 0.50,
                x = m_originalClaw02X + CLAW_OFFSET,
                y = m_originalClaw02Y - CLAW_OFFSET,
                ease = Expo.easeOut
            });
            Tween.to(m_claw03, 0.3, new
            {
                delay = 1,
                x = m_originalClaw03X + CLAW_OFFSET,
                y = m_originalClaw03Y + CLAW_OFFSET,
                ease = Expo.easeOut
            });
            Tween.to(m_claw04, 0.3, new
            {
                delay = 1.50,
                x = m_originalClaw04X - CLAW_OFFSET,
                y = m_originalClaw04Y + CLAW_OFFSET,
                ease = Expo.easeOut
            });

            // The eye overlay and all three glows fade in over 0.3 s while the first claw is still
            // moving.
            Tween.allTo(new[] { m_eyesOver, m_eyesGlow, m_mouthGlow, m_headGlow },
                0.3, new { autoAlpha = 1 }, 0.0);
            // This zero-duration fade-in makes the blades visible, ready for the from-tween below
            // to move them out from (0, 0).
            Tween.allTo(new[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 },
                0.0, new { autoAlpha = 1 }, 0.1);

            Tween.allFrom(new[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 },
                           0.35, new { x = 0, y = 0, ease = Back.easeOut }, 0.08);

            // The blade ring rotates to −270 between 1 s and 2.5 s (delay 1, duration 1.5), and
            // LockboxShake runs when that rotation completes.
            Tween.to(m_blades, 1.5, new { delay = 1, onComplete = new System.Action(LockboxShake), rotation = -270, ease = Cubic.easeInOut });

            // Retraction has a delay of 2.5, the same moment the spin ends, and it sends every
            // blade back to (0, 0) and hides it; the reset at the top of this method undoes this
            // state.
            Tween.allTo(new[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 },
                0.35, new { delay = 2.50, x = 0, y = 0, autoAlpha = 0 }, 0.05);

            // Gems are made visible with brightness and contrast jumped to 3 in no time. The next
            // call then eases both back to 1 over 1 s, so each gem flashes and fades.
            Tween.allTo(new[] { m_gem01, m_gem02, m_gem03, m_gem04 },
                0.0, new
                 {
                     autoAlpha = 1,
                     colorMatrixFilter = new
                     {
                         brightness = 3,
                         contrast = 3
                     }
                 }, 0.5);
            Tween.allTo(new[] { m_gem01, m_gem02, m_gem03, m_gem04 }, 1.0,
                new
                {
                    autoAlpha = 1,
                    colorMatrixFilter = new
                    {
                        brightness = 1,
                        contrast = 1
                    },
                    ease = Expo.easeOut
                }, 0.5);

            // Claw glows use the same flash-then-settle pair as the gems, with brightness and
            // contrast going from 3 to 1 over 1 s.
            Tween.allTo(new[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 },
                0.0, new
                 {
                     autoAlpha = 1,
                     colorMatrixFilter = new
                     {
                         brightness = 3,
                         contrast = 3
                     }
                 }, 0.5);
            Tween.allTo(new[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 }, 1.0,
                new
                {
                    autoAlpha = 1,
                    colorMatrixFilter = new
                    {
                        brightness = 1,
                        contrast = 1
                    },
                    ease = Expo.easeOut
                }, 0.5);

            Tween.to(m_eyesGlow, 0.5, new { autoAlpha = 1, ease = Expo.easeOut });

        }

        protected override void DoKillAnimTweens()
        {
            // This is the same reset as rollout: the mouth goes back to its saved y, and the eye
            // overlay plus the head, mouth and eye glows fade out.
            Tween.to(m_eyesOver, 1.0, new { autoAlpha = 0, ease = Expo.easeOut });
            Tween.to(m_mouth, 0.4, new { y = m_originalMouthY, ease = Expo.easeOut });
            Tween.allTo(new[] { m_headGlow, m_mouthGlow, m_eyesGlow }, 0.3, new { autoAlpha = 0, ease = Expo.easeOut }, 0.0);
        }

        protected override void PlayLockboxEndSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxLionEnd");
        }

        protected override void DoLockboxOpenStartTweens()
        {
            // The open background is shown and jumped to brightness and contrast 3 at once, then
            // eased down to 1 over 1 s with Expo.easeOut.
            Tween.to(m_openBg, 0.0, new { autoAlpha = 1 });
            Tween.to(m_openBg, 0.0, new
            {
                colorMatrixFilter = new
                {
                    brightness = 3,
                    contrast = 3
                }
            });
            Tween.to(m_openBg, 1.0, new
            {
                colorMatrixFilter = new
                {
                    brightness = 1,
                    contrast = 1
                },
                ease = Expo.easeOut
            });

            // Doors snap to 60% horizontal scale and then spring back to full width over 1 s;
            // Elastic.easeOut overshoots 1 before settling, which gives the bounce.
            Tween.to(m_leftDoor, 0.0, new { scaleX = 0.6 });
            Tween.to(m_rightDoor, 0.0, new { scaleX = 0.6 });

            Tween.to(m_leftDoor, 1.0, new { scaleX = 1, ease = Elastic.easeOut });
            Tween.to(m_rightDoor, 1.0, new { scaleX = 1, ease = Elastic.easeOut });
        }

    }
}
