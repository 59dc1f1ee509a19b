/*
 * Builds a lockbox button from the "lockbox_button_02" layout, stores its named parts in fields,
 * and animates those parts for roll-over, roll-out, opening and stopping. RegisterSkinParts calls
 * the base registration first, then defines one callback per part name. Each callback stores its
 * element, and the callbacks for the claws, blades and mouth also record starting coordinates. The
 * tween overrides compute their targets from those recorded coordinates, so registration must have
 * run before they do. The opening tweens use the parts without null checks. Each sound override
 * plays a single cue.
 */
using System;

namespace game.ui3d.controls
{
    public class RxLockboxButton02 : RxLockboxButton
    {        
        /// <summary>
        /// Distance applied on both axes to each claw when the box opens, so every claw moves
        /// diagonally. For a claw recorded at (50, 40), claw_01 ends at (40, 30).
        /// </summary>
        private const double CLAW_OFFSET = 10; 

        /// <summary>
        /// Starting coordinates stay NaN until the matching skin-part callback records them, and a
        /// tween aimed at one of them before registration would target NaN. Keeping the layout
        /// positions lets later tweens compute targets from a fixed base instead of the current,
        /// possibly moved, position.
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
        /// References to the layout's named parts. They are null until the RegisterSkinParts
        /// callbacks assign them.
        /// </summary>
        private game.ui3d.core.RxUI3DElement m_bg; 
        private game.ui3d.core.RxUI3DElement m_openBg; 
        private game.ui3d.core.RxUI3DElement m_leftDoor; 
        private game.ui3d.core.RxUI3DElement m_rightDoor; 
        private game.ui3d.core.RxUI3DElement m_mouth; 
        private game.ui3d.core.RxUI3DElement m_eyes01; 
        private game.ui3d.core.RxUI3DElement m_eyes02; 

        private game.ui3d.core.RxUI3DElement m_claw01; 
        private game.ui3d.core.RxUI3DElement m_claw02; 
        private game.ui3d.core.RxUI3DElement m_claw03; 
        private game.ui3d.core.RxUI3DElement m_claw04; 
        private game.ui3d.core.RxUI3DElement m_blades; 
        private game.ui3d.core.RxUI3DElement m_blade01; 
        private game.ui3d.core.RxUI3DElement m_blade02; 
        private game.ui3d.core.RxUI3DElement m_blade03; 
        private game.ui3d.core.RxUI3DElement m_blade04; 
        private game.ui3d.core.RxUI3DElement m_blade05; 
        private game.ui3d.core.RxUI3DElement m_blade06; 
        private game.ui3d.core.RxUI3DElement m_blade07; 
        private game.ui3d.core.RxUI3DElement m_blade08; 
        private game.ui3d.core.RxUI3DElement m_head; 

        private game.ui3d.core.RxUI3DElement m_gem01; 
        private game.ui3d.core.RxUI3DElement m_gem02; 
        private game.ui3d.core.RxUI3DElement m_gem03; 
        private game.ui3d.core.RxUI3DElement m_gem04; 

        private game.ui3d.core.RxUI3DElement m_eyesGlow01; 
        private game.ui3d.core.RxUI3DElement m_eyesGlow02; 
        private game.ui3d.core.RxUI3DElement m_eyesGlow03; 
        private game.ui3d.core.RxUI3DElement m_eyesOver;
        
        
        /// <summary>
        /// Builds the button's element tree from the "lockbox_button_02" layout.
        /// </summary>
        public RxLockboxButton02()
        {
            CreateFromXFL("lockbox_button_02");
        }

        /// <summary>
        /// Calls the base registration first, then adds one callback per part name. Each callback
        /// receives the element for that name and stores it in a field, and some also capture the
        /// element's starting state.
        /// </summary>
        protected override void RegisterSkinParts()
        {
            base.RegisterSkinParts();

            DefineSkinPart("left_door", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_leftDoor = element; 
                } );

            DefineSkinPart("right_door", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_rightDoor = element; 
                } );

            DefineSkinPart("open_bg", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_openBg = element; 
                } );

            // Claw callbacks record the layout position when the element arrives.
            // DoOpenLockboxTweens offsets from these values, so repeated openings move each claw
            // to the same spot rather than adding offsets on top of earlier moves.
            DefineSkinPart("claw_01", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_claw01 = element; 
                    m_originalClaw01X = m_claw01.x; 
                    m_originalClaw01Y = m_claw01.y; 
                } );

            DefineSkinPart("claw_02", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_claw02 = element; 
                    m_originalClaw02X = m_claw02.x; 
                    m_originalClaw02Y = m_claw02.y; 
                } );

            DefineSkinPart("claw_03", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_claw03 = element; 
                    m_originalClaw03X = m_claw03.x; 
                    m_originalClaw03Y = m_claw03.y; 
                } );

            DefineSkinPart("claw_04", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_claw04 = element; 
                    m_originalClaw04X = m_claw04.x; 
                    m_originalClaw04Y = m_claw04.y; 
                } );

            DefineSkinPart("bg", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_bg = element; 
                } );

            DefineSkinPart("eyes_glow_01", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_eyesGlow01 = element; 
                } );

            DefineSkinPart("eyes_glow_02", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_eyesGlow02 = element; 
                } );

            DefineSkinPart("eyes_glow_03", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_eyesGlow03 = element; 
                } );

            DefineSkinPart("eyes_over", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_eyesOver = element; 
                } );


            DefineSkinPart("blades", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_blades = element; 
                } );

            // Each blade is hidden at registration with alpha 0 and its position is saved. The
            // opening sequence reveals the blades, flies them in from that saved position, and
            // later fades them out again.
            DefineSkinPart("blade_01", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade01 = element; 
                    m_originalBlade01X = element.x; 
                    m_originalBlade01Y = element.y; 
                } );

            DefineSkinPart("blade_02", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade02 = element; 
                    m_originalBlade02X = element.x; 
                    m_originalBlade02Y = element.y; 
                } );

            DefineSkinPart("blade_03", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade03 = element; 
                    m_originalBlade03X = element.x; 
                    m_originalBlade03Y = element.y; 
                } );

            DefineSkinPart("blade_04", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade04 = element; 
                    m_originalBlade04X = element.x; 
                    m_originalBlade04Y = element.y; 
                } );

            DefineSkinPart("blade_05", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade05 = element; 
                    m_originalBlade05X = element.x; 
                    m_originalBlade05Y = element.y; 
                } );

            DefineSkinPart("blade_06", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade06 = element; 
                    m_originalBlade06X = element.x; 
                    m_originalBlade06Y = element.y; 
                } );

            DefineSkinPart("blade_07", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade07 = element; 
                    m_originalBlade07X = element.x; 
                    m_originalBlade07Y = element.y; 
                } );

            DefineSkinPart("blade_08", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    element.alpha = 0; 
                    m_blade08 = element; 
                    m_originalBlade08X = element.x; 
                    m_originalBlade08Y = element.y; 
                } );

            DefineSkinPart("head", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_head = element; 
                } );
 
            // Only the mouth's y is recorded, because the roll-over, roll-out and kill tweens move
            // it vertically only.
            DefineSkinPart("mouth", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_mouth = element; 
                    m_originalMouthY = m_mouth.y; 
                } );

            DefineSkinPart("gem_01", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_gem01 = element; 
                } );

            DefineSkinPart("gem_02", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_gem02 = element; 
                } );

            DefineSkinPart("gem_03", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_gem03 = element; 
                } );

            DefineSkinPart("gem_04", true, delegate(game.ui3d.core.RxUI3DElement element)
                { 
                    m_gem04 = element; 
                } );
        }

        /// <summary>
        /// Each sound override plays one named cue from the "ui" group of the sound table.
        /// </summary>
        protected override void PlayLockboxPanelOpenSound()
        {
            engine.sound.RxSoundTable.Play("ui", "uiLockBoxLionPanelOpen");
        }

        protected override void PlayRollOverSound()
        {
            engine.sound.RxSoundTable.Play("ui", "uiLockBoxDragonRollover");
        }

        /// <summary>
        /// Roll-over effects run only once m_childrenCreated is set, since every part they touch
        /// comes from the built layout.
        /// </summary>
        protected override void DoMouseRollOverTweens()
        {                               
            if (m_childrenCreated)
            {   
                // A zero-duration tween applies its values at once; here the whole button gets
                // brightness and contrast 1.1.
                engine.tween.Tween.to(this, 0, _root.Object_fn.Object(new string[] {"colorMatrixFilter"}, new object[] {_root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {1.1, 1.1})}));

                if (m_eyesOver != null)
                {
                    engine.tween.Tween.to(m_eyesOver, 0, _root.Object_fn.Object(new string[] {"autoAlpha"}, new object[] {1}));
                }

                if (m_mouth != null)
                {
                    // The target is based on the recorded y rather than the current one, so
                    // repeated roll-overs don't drift. With an original y of 100 the mouth tweens
                    // to 123 over 0.3 s, and roll-out returns it to 100 over 0.4 s.
                    engine.tween.Tween.to(m_mouth, 0.3, _root.Object_fn.Object(new string[] {"y", "ease"}, new object[] {m_originalMouthY + 23, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
                }
            }
        }

        protected override void DoMouseRollOutTweens()
        {
            if (m_childrenCreated)
            {
                // The three eye glows fade together only when all three exist; if any one is
                // missing, none of them is faded here.
                if (m_eyesGlow01 != null && m_eyesGlow02 != null && m_eyesGlow03 != null)
                {
                    engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_eyesGlow01, m_eyesGlow02, m_eyesGlow03 }), 0.3, _root.Object_fn.Object(new string[] {"autoAlpha"}, new object[] {0}));
                }

                if (m_eyesOver != null)
                {
                    // eyes_over was shown instantly on roll-over but takes 1 s to fade out, with
                    // an Expo ease-out.
                    engine.tween.Tween.to(m_eyesOver, 1, _root.Object_fn.Object(new string[] {"autoAlpha", "ease"}, new object[] {0, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
                }

                if (m_mouth != null)
                {
                    engine.tween.Tween.to(m_mouth, 0.4, _root.Object_fn.Object(new string[] {"y", "ease"}, new object[] {m_originalMouthY, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
                }
            }
        }
 
        protected override void PlayLockboxStartSound()
        {
            engine.sound.RxSoundTable.Play("ui", "uiLockBoxLionStart");
        }

        /// <summary>
        /// Every blade, claw, gem and glow, plus m_blades, must already be assigned, because they
        /// are used without null checks. In seconds from the call, the claws spread between 0 and
        /// 1.8, and the blades appear and fly in from the start. The blade group spins from 1 to
        /// 2.5 and then calls LockboxShake, and the blades fade out from 2.5. Meanwhile the gems
        /// flash and the eye glows fade in over 0.5 s.
        /// </summary>
        protected override void DoOpenLockboxTweens()
        {
            // Blades go back to their recorded positions first because the last blade tween of an
            // earlier opening left them at x 0, y 0. The allFrom below tweens from x 0, y 0 to
            // each blade's current position. Without this reset, a second opening would animate
            // from 0,0 to 0,0 and the blades would not fly out.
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

            // claw_01 starts at once and the others wait 0.5, 1 and 1.5 s, each moving for 0.3 s.
            // The signs send the four claws along four different diagonals: claw_01 (-10, -10),
            // claw_02 (+10, -10), claw_03 (+10, +10) and claw_04 (-10, +10).
            engine.tween.Tween.to(m_claw01, 0.3, _root.Object_fn.Object(new string[] {"x", "y", "ease"}, new object[] {m_originalClaw01X - CLAW_OFFSET, m_originalClaw01Y - CLAW_OFFSET, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)})); 
            engine.tween.Tween.to(m_claw02, 0.3, _root.Object_fn.Object(new string[] {"delay", "x", "y", "ease"}, new object[] {0.5, m_originalClaw02X + CLAW_OFFSET, m_originalClaw02Y - CLAW_OFFSET, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
            engine.tween.Tween.to(m_claw03, 0.3, _root.Object_fn.Object(new string[] {"delay", "x", "y", "ease"}, new object[] {1, m_originalClaw03X + CLAW_OFFSET, m_originalClaw03Y + CLAW_OFFSET, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
            engine.tween.Tween.to(m_claw04, 0.3, _root.Object_fn.Object(new string[] {"delay", "x", "y", "ease"}, new object[] {1.5, m_originalClaw04X - CLAW_OFFSET, m_originalClaw04Y + CLAW_OFFSET, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
  
            // A zero-duration allTo makes all eight blades visible. autoAlpha is needed here
            // because registration set their alpha to 0.
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 }), 0, _root.Object_fn.Object(new string[] {"autoAlpha"}, new object[] {1}), 0.1);    
            // Back.easeOut takes an extra overshoot parameter, so its delegate has one more double
            // than the Expo and Cubic eases; Elastic.easeOut, used for the doors, has two more.
            engine.tween.Tween.allFrom(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 }), 0.35, _root.Object_fn.Object(new string[] {"x", "y", "ease"}, new object[] {0, 0, new Func<double, double, double, double, double, double>(engine.tween.easing.Back.easeOut)}), 0.08); 

            // The blade container rotates to -270 over 1.5 s after a 1 s delay. LockboxShake
            // therefore runs about 2.5 s into the sequence, the same moment the blades start to
            // fade.
            engine.tween.Tween.to(m_blades, 1.5, _root.Object_fn.Object(new string[] {"delay", "onComplete", "rotation", "ease"}, new object[] {1, new Action(LockboxShake), -270, new Func<double, double, double, double, double>(engine.tween.easing.Cubic.easeInOut)}));    
            // Blades collapse to x 0, y 0 while fading to autoAlpha 0. This is why the next
            // opening must restore their positions before its allFrom.
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_blade01, m_blade02, m_blade03, m_blade04, m_blade05, m_blade06, m_blade07, m_blade08 }), 0.35, _root.Object_fn.Object(new string[] {"delay", "x", "y", "autoAlpha"}, new object[] {2.5, 0, 0, 0}), 0.05);    

            // The gems flash: this call shows them at once with brightness and contrast 3, and the
            // next call eases both values back to 1 over 1 s.
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_gem01, m_gem02, m_gem03, m_gem04 }), 0, _root.Object_fn.Object(new string[] {"autoAlpha", "colorMatrixFilter"}, new object[] {1, _root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {3, 3})}), 0.5);
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_gem01, m_gem02, m_gem03, m_gem04 }), 1, _root.Object_fn.Object(new string[] {"autoAlpha", "colorMatrixFilter", "ease"}, new object[] {1, _root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {1, 1}), new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}), 0.5);
            // Eye glows fade in here. DoKillAnimTweens or the roll-out tweens fade them out again.
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_eyesGlow01, m_eyesGlow02, m_eyesGlow03 }), 0.5, _root.Object_fn.Object(new string[] {"autoAlpha", "ease"}, new object[] {1, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)})); 
        }

        /// <summary>
        /// Returns the mouth to its recorded y over 0.4 s and hides the eye glows over 0.3 s, the
        /// same timings as the roll-out path. Unlike roll-out, it leaves eyes_over untouched.
        /// </summary>
        protected override void DoKillAnimTweens()
        {
            engine.tween.Tween.to(m_mouth, 0.4, _root.Object_fn.Object(new string[] {"y", "ease"}, new object[] {m_originalMouthY, new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));
            engine.tween.Tween.allTo(_root.Array_fn.Array((object)new game.ui3d.core.RxUI3DElement[] { m_eyesGlow01, m_eyesGlow02, m_eyesGlow03 }), 0.3, _root.Object_fn.Object(new string[] {"autoAlpha"}, new object[] {0}));
        }

        protected override void PlayLockboxEndSound()
        {
            engine.sound.RxSoundTable.Play("ui", "uiLockBoxLionEnd");
        }

        protected override void DoLockboxOpenStartTweens()
        {
            // Two zero-duration tweens on open_bg first show it and then set brightness and
            // contrast to 3. A 1 s tween then eases both values back to 1, giving a bright flash
            // that fades.
            engine.tween.Tween.to(m_openBg, 0, _root.Object_fn.Object(new string[] {"autoAlpha"}, new object[] {1}));
            engine.tween.Tween.to(m_openBg, 0, _root.Object_fn.Object(new string[] {"colorMatrixFilter"}, new object[] {_root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {3, 3})}));
            engine.tween.Tween.to(m_openBg, 1, _root.Object_fn.Object(new string[] {"colorMatrixFilter", "ease"}, new object[] {_root.Object_fn.Object(new string[] {"brightness", "contrast"}, new object[] {1, 1}), new Func<double, double, double, double, double>(engine.tween.easing.Expo.easeOut)}));

            // Both doors snap to 0.6 horizontal scale. Elastic.easeOut then springs them back to a
            // scale of 1 over 1 s, overshooting past 1 before settling.
            engine.tween.Tween.to(m_leftDoor, 0, _root.Object_fn.Object(new string[] {"scaleX"}, new object[] {0.6})); 
            engine.tween.Tween.to(m_rightDoor, 0, _root.Object_fn.Object(new string[] {"scaleX"}, new object[] {0.6})); 
            engine.tween.Tween.to(m_leftDoor, 1, _root.Object_fn.Object(new string[] {"scaleX", "ease"}, new object[] {1, new Func<double, double, double, double, double, double, double>(engine.tween.easing.Elastic.easeOut)}));
            engine.tween.Tween.to(m_rightDoor, 1, _root.Object_fn.Object(new string[] {"scaleX", "ease"}, new object[] {1, new Func<double, double, double, double, double, double, double>(engine.tween.easing.Elastic.easeOut)}));
        }
    }
}
