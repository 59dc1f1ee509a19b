/*
 * Skins one lockbox button variant with a head, glowing eyes, four talons, claws and claw glows,
 * and drives them through overrides of the lockbox button's hover, press, open and kill hooks. The
 * constructor hands an asset id built from the type number to CreateFromXFL. The skin part
 * callbacks store each named element; for the talons they also hide the element and record its x
 * and y. The open and kill tweens both move the talons relative to those recorded positions, so
 * nothing moves correctly until the talon parts have been supplied.
 */
using System;
using engine.tween;
using engine.tween.easing;
using engine.sound;
using game.ui3d.core;

namespace game.ui3d.controls
{
    public class RxLockboxButton03 : RxLockboxButton
    {
        private RxUI3DElement m_bg;
        private RxUI3DElement m_openBg;
        private RxUI3DElement m_leftDoor;
        private RxUI3DElement m_rightDoor;

        private RxUI3DElement m_head;
        private RxUI3DElement m_eyesGlow;
        private RxUI3DElement m_talon01;
        private RxUI3DElement m_talon02;
        private RxUI3DElement m_talon03;
        private RxUI3DElement m_talon04;
        private RxUI3DElement m_claw01;
        private RxUI3DElement m_claw02;
        private RxUI3DElement m_claw03;
        private RxUI3DElement m_claw04;
        private RxUI3DElement m_clawGlow01;
        private RxUI3DElement m_clawGlow02;
        private RxUI3DElement m_clawGlow03;
        private RxUI3DElement m_clawGlow04;
        /// <summary>
        /// Rest positions of m_talon01 to m_talon04, written by the talon skin part callbacks; they
        /// stay NaN until a callback runs, and any offset added to NaN is still NaN.
        /// </summary>
        private double m_originalBlade01X = double.NaN;
        private double m_originalBlade01Y = double.NaN;
        private double m_originalBlade02X = double.NaN;
        private double m_originalBlade02Y = double.NaN;
        private double m_originalBlade03X = double.NaN;
        private double m_originalBlade03Y = double.NaN;
        private double m_originalBlade04X = double.NaN;
        private double m_originalBlade04Y = double.NaN;

        public RxLockboxButton03(int type)
        {
            // Single-digit types get a leading zero, so type 3 gives "lockbox_button_03" and type
            // 12 gives "lockbox_button_12".
            String lockboxId = "lockbox_button_" + (type < 10 ? "0" + type : _root.@int.toString(type));

            CreateFromXFL(lockboxId);
        }

        protected override void RegisterSkinParts()
        {
            // Keeps the base class registrations in place before this variant adds its own parts.
            base.RegisterSkinParts();

            // Each callback only stores the element it is given in the matching field; the later
            // tween methods read these fields, and most of them do not check for null.
            DefineSkinPart("left_door", true, delegate (RxUI3DElement element)
            {
                m_leftDoor = element;
            });
            DefineSkinPart("right_door", true, delegate (RxUI3DElement element)
            {
                m_rightDoor = element;
            });
            DefineSkinPart("bg", true, delegate (RxUI3DElement element)
            {
                m_bg = element;
            });
            DefineSkinPart("open_bg", true, delegate (RxUI3DElement element)
            {
                m_openBg = element;
            });

            DefineSkinPart("head", true, delegate (RxUI3DElement element)
            {
                m_head = element;
            });
            DefineSkinPart("eyes_glow", true, delegate (RxUI3DElement element)
            {
                m_eyesGlow = element;
            });
            DefineSkinPart("talon_01", true, delegate (RxUI3DElement element)
            {
                // The talon starts invisible and is revealed only by the open tweens. Its x and y
                // are read here, at their authored values, as the rest position that the open
                // tweens return to and that the kill tweens offset from.
                element.alpha = 0;
                m_talon01 = element;
                m_originalBlade01X = element.x;
                m_originalBlade01Y = element.y;
            });
            DefineSkinPart("talon_02", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                m_talon02 = element;
                m_originalBlade02X = element.x;
                m_originalBlade02Y = element.y;
            });
            DefineSkinPart("talon_03", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                m_talon03 = element;
                m_originalBlade03X = element.x;
                m_originalBlade03Y = element.y;
            });
            DefineSkinPart("talon_04", true, delegate (RxUI3DElement element)
            {
                element.alpha = 0;
                m_talon04 = element;
                m_originalBlade04X = element.x;
                m_originalBlade04Y = element.y;
            });
            DefineSkinPart("claw_01", true, delegate (RxUI3DElement element)
            {
                m_claw01 = element;
            });
            DefineSkinPart("claw_02", true, delegate (RxUI3DElement element)
            {
                m_claw02 = element;
            });
            DefineSkinPart("claw_03", true, delegate (RxUI3DElement element)
            {
                m_claw03 = element;
            });
            DefineSkinPart("claw_04", true, delegate (RxUI3DElement element)
            {
                m_claw04 = element;
            });
            DefineSkinPart("claw_glow_01", true, delegate (RxUI3DElement element)
            {
                m_clawGlow01 = element;
            });
            DefineSkinPart("claw_glow_02", true, delegate (RxUI3DElement element)
            {
                m_clawGlow02 = element;
            });
            DefineSkinPart("claw_glow_03", true, delegate (RxUI3DElement element)
            {
                m_clawGlow03 = element;
            });
            DefineSkinPart("claw_glow_04", true, delegate (RxUI3DElement element)
            {
                m_clawGlow04 = element;
            });
        }

        protected override void DoMouseRollOverTweens()
        {
            // head
            if (m_head != null)
            {
                // Twelve 0.03 s tweens whose delays step by 0.03 s, so they play back to back as a
                // damped wobble of +3, 0, -3, 0, +2, 0, -2, 0, +1, 0, -1, 0 degrees. Each swing
                // out eases out and each return eases in, and the head settles at 0 after 0.36 s.
                // Changing one duration without shifting the later delays makes the steps overlap.
                Tween.to(m_head, 0.03, new
                {
                    rotation = 3,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.03,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.06,
                    rotation = -3,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.09,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.12,
                    rotation = 2,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.15,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.18,
                    rotation = -2,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.21,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.24,
                    rotation = 1,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.27,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.3,
                    rotation = -1,
                    ease = new Func<double, double, double, double, double>(Cubic.easeOut)
                });
                Tween.to(m_head, 0.03, new
                {
                    delay = 0.33,
                    rotation = 0,
                    ease = new Func<double, double, double, double, double>(Cubic.easeIn)
                });
            }

            // eyes
            if (m_eyesGlow != null)
            {
                // A zero-duration tween snaps the glow fully on, so the pulse below always starts
                // from 1 whatever alpha a previous rollout left.
                Tween.to(m_eyesGlow, 0, new
                {
                    autoAlpha = 1
                });
                // Yoyos between alpha 1 and 0.5 every 0.5 s with repeat -1, so the eyes keep
                // pulsing after the head wobble ends.
                Tween.to(m_eyesGlow, 0.5, new
                {
                    repeat = -1,
                    yoyo = true,
                    autoAlpha = 0.5,
                    ease = new Func<double, double, double, double, double>(Sine.easeOut)
                });
            }
        }

        /// <summary>
        /// Each sound hook plays one cue from the "ui" group of RxSoundTable by name.
        /// </summary>
        protected override void PlayRollOverSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonRollover");
        }

        protected override void DoMouseRollOutTweens()
        {
            // claws/blades
            if (m_clawGlow01 != null && m_clawGlow02 != null && m_clawGlow03 != null && m_clawGlow04 != null)
            {
                // Runs only when all four glow parts exist; the four glows fade together over 1 s
                // with an exponential ease-out.
                Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 }), 1, new
                {
                    autoAlpha = 0,
                    ease = new Func<double, double, double, double, double>(Expo.easeOut)
                });
            }

            // eyes
            if (m_eyesGlow != null)
            {
                // Fades the eyes to 0 over 1 s, the same timing as the claw glows, so both go dark
                // together.
                Tween.to(m_eyesGlow, 1, new
                {
                    autoAlpha = 0,
                    ease = new Func<double, double, double, double, double>(Expo.easeOut)
                });
            }
        }

        protected override void DoMouseButtonDownTweens()
        {
            // Instantly sets this button's colour matrix to brightness 1 and contrast 1 before the
            // glow tweens start.
            Tween.to(this, 0, new
            {
                colorMatrixFilter = new{brightness = 1, contrast = 1}
            });

            // claws/blades
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 }), 1, new
            {
                autoAlpha = 1,
                ease = new Func<double, double, double, double, double>(Expo.easeOut)
            });

            // eyes
            Tween.to(m_eyesGlow, 1, new
            {
                autoAlpha = 0,
                ease = new Func<double, double, double, double, double>(Expo.easeOut)
            });
        }

        protected override void PlayLockboxStartSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonStart");
        }

        /// <summary>
        /// The button's own scale tween waits 1 s, eases scaleX and scaleY to 1 over 0.3 s and then
        /// calls LockboxShake. The talon and glow tweens below start at once, so they play during
        /// that first second.
        /// </summary>
        protected override void DoOpenLockboxTweens()
        {
            // bg
            Tween.to(this, 0.3, new
            {
                delay = 1,
                onComplete = new Action(LockboxShake),
                scaleX = 1,
                scaleY = 1,
                ease = new Func<double, double, double, double, double>(Sine.easeOut)
            });
            
            // claws & blades
            m_talon01.x = m_originalBlade01X + 30;
            // Each talon is placed at an offset from its rest position before it springs back.
            // Talon 01 sits at +30, -40, talon 02 at +50, +10, talon 03 at -50, +10 and talon 04
            // at -30, -40; for example, a rest position of (100, 200) puts talon 01 at (130, 160).
            m_talon01.y = m_originalBlade01Y - 40;
            m_talon02.x = m_originalBlade02X + 50;
            m_talon02.y = m_originalBlade02Y + 10;
            m_talon03.x = m_originalBlade03X - 50;
            m_talon03.y = m_originalBlade03Y + 10;
            m_talon04.x = m_originalBlade04X - 30;
            m_talon04.y = m_originalBlade04Y - 40;
            // Makes all four talons visible at once with a full black tint, so they appear as dark
            // shapes.
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_talon01, m_talon02, m_talon03, m_talon04 }), 0, new
            {
                colorTransform = new {
                    tint = 0x000000,
                    tintAmount = 1
                },
                autoAlpha = 1
            });
            // Fades the black tint to 0 over 0.2 s, so each talon shows its own colours while it
            // is still moving in.
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_talon01, m_talon02, m_talon03, m_talon04 }), 0.2, new
            {
                colorTransform = new {
                    tint = 0x000000,
                    tintAmount = 0
                },
                ease = new Func<double, double, double, double, double>(Sine.easeOut)
            });
            // Each talon returns to its rest position in 0.3 s with a Back ease-out, so it
            // overshoots and settles. The delays of 0, 0.2, 0.4 and 0.6 s stagger them in order 01
            // to 04, and talon 04 lands at 0.9 s.
            Tween.to(m_talon01, 0.3, new
            {
                x = m_originalBlade01X,
                y = m_originalBlade01Y,
                ease = new Func<double, double, double, double, double, double>(Back.easeOut)
            });
            Tween.to(m_talon02, 0.3, new
            {
                delay = 0.2,
                x = m_originalBlade02X,
                y = m_originalBlade02Y,
                ease = new Func<double, double, double, double, double, double>(Back.easeOut)
            });
            Tween.to(m_talon03, 0.3, new
            {
                delay = 0.4,
                x = m_originalBlade03X,
                y = m_originalBlade03Y,
                ease = new Func<double, double, double, double, double, double>(Back.easeOut)
            });
            Tween.to(m_talon04, 0.3, new
            {
                delay = 0.6,
                x = m_originalBlade04X,
                y = m_originalBlade04Y,
                ease = new Func<double, double, double, double, double, double>(Back.easeOut)
            });

            // After 0.1 s the glows snap to hidden, so the flicker below starts from alpha 0.
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 }), 0, new
            {
                delay =  0.1,
                autoAlpha = 0
            });
            // Flickers the glows between 0 and 1 in 0.08 s yoyo steps with repeat -1, starting
            // after the same 0.1 s delay. The trailing 0.1 argument is passed through to allTo.
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04 }), 0.08, new
            {
                delay =  0.1,
                repeat = -1,
                yoyo = true,
                autoAlpha = 1,
                ease = new Func<double, double, double, double, double>(Sine.easeInOut)
            }, 0.1);
        }

        /// <summary>
        /// Slides each talon back out to the offsets it started from in DoOpenLockboxTweens over
        /// 0.3 s. The talons keep their alpha, so they stay visible at those offsets; the offsets
        /// here must match the ones in DoOpenLockboxTweens or the exit will not mirror the entry.
        /// </summary>
        protected override void DoKillAnimTweens()
        {
            // claws & blades
            Tween.to(m_talon01, 0.3, new
            {
                x = m_originalBlade01X + 30,
                y = m_originalBlade01Y - 40
            });
            Tween.to(m_talon02, 0.3, new
            {
                x = m_originalBlade02X + 50,
                y = m_originalBlade02Y + 10
            });
            Tween.to(m_talon03, 0.3, new
            {
                x = m_originalBlade03X - 50,
                y = m_originalBlade03Y + 10
            });
            Tween.to(m_talon04, 0.3, new
            {
                x = m_originalBlade04X - 30,
                y = m_originalBlade04Y - 40
            });

            // The claw glows and the eye glow fade to 0 together in the same 0.3 s as the talon
            // exit.
            Tween.allTo(_root.Array_fn.Array(new RxUI3DElement[] { m_clawGlow01, m_clawGlow02, m_clawGlow03, m_clawGlow04, m_eyesGlow }), 0.3, new
            {
                autoAlpha = 0
            });
        }

        protected override void PlayLockboxEndSound()
        {
            RxSoundTable.Play("ui", "uiLockBoxDragonEnd");
        }

        /// <summary>
        /// The open background appears instantly, flashes to brightness and contrast 3, and eases
        /// back to 1 over 1 s with an exponential ease-out. Both doors snap to scaleX 0.6 and
        /// spring back to 1 over 1 s with an elastic ease, which reads as a bounce open.
        /// </summary>
        protected override void DoLockboxOpenStartTweens()
        {
            //Sub presestation bg
            Tween.to(m_openBg, 0, new
            {
                autoAlpha = 1
            });
            // Kept as its own zero-duration tween after the autoAlpha one, so the flash values are
            // already in place when the 1 s ease below starts from them.
            Tween.to(m_openBg, 0, new
            {
                colorMatrixFilter = new
                {
                    brightness = 3, contrast = 3
                }
            });
            Tween.to(m_openBg, 1, new
            {
               colorMatrixFilter = new
                
              {
                 brightness = 1,
                 contrast = 1,
             },
               ease = new Func<double, double, double, double, double>(Expo.easeOut)
            });

            // Doors flip open
            Tween.to(m_leftDoor, 0, new
            {
                scaleX = 0.6
            });
            // The right door gets the same snap to 0.6 as the left door, and both then use
            // identical 1 s elastic tweens, so the two doors move in step.
            Tween.to(m_rightDoor, 0, new
            {
                scaleX = 0.6
            });
            Tween.to(m_leftDoor, 1, new
            {
                scaleX =  1,
                ease = new Func<double, double, double, double, double, double, double>(Elastic.easeOut)
            });
            Tween.to(m_rightDoor, 1, new
            {
                scaleX = 1,
                ease = new Func<double, double, double, double, double, double, double>(Elastic.easeOut)
            });
        }
    }
}
