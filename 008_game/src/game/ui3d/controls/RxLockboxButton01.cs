/*
 * A lockbox button that loads its visuals from a model picked by its type number, registers six
 * named skin parts into fields, and overrides the base class's animation hooks with tweens on
 * those parts. Rollover brightens the whole button, a press snaps the seal smaller with an inner
 * shadow, and rollout eases the seal back and fades that shadow. Opening fades the seal's shadow
 * and turns the ring, and LockboxShake runs only once the turn ends. The open-start hook flashes
 * the open background and springs both doors from 60% width. The open, kill and open-start hooks
 * skip any part that is null.
 */
using System;
using game.ui3d.core;
using engine.tween;
using engine.tween.easing;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace game.ui3d.controls
{
	public class RxLockboxButton01  : RxLockboxButton
	{
        private RxUI3DElement m_bg;
        private RxUI3DElement m_seal;
        private RxUI3DElement m_ring;
        private RxUI3DElement m_openBg;
        private RxUI3DElement m_leftDoor;
        private RxUI3DElement m_rightDoor;
        public RxLockboxButton01(int type) 
        {
            // Types below 10 are padded to two digits, so type 7 gives "lockbox_button_07" and
            // type 12 gives "lockbox_button_12".
            var modemId = "lockbox_button_" + (type < 10 ? ("0" + PSConverter.ImplicitToString(type)) : _root.@int.toString(type));
            CreateFromXFL(modemId, null, true, 0, false);
        }

        protected override void RegisterSkinParts()
        {
            base.RegisterSkinParts();
            // Each callback stores its element in the matching field, and each field stays null
            // until its callback runs.
            this.DefineSkinPart("bg", true, delegate (RxUI3DElement element)
            {
                this.m_bg = element;
            });
            this.DefineSkinPart("seal", true, delegate (RxUI3DElement element)
            {
                this.m_seal = element;
            });
            this.DefineSkinPart("ring", true, delegate (RxUI3DElement element)
            {
                this.m_ring = element;
            });
            this.DefineSkinPart("open_bg", true, delegate (RxUI3DElement element)
            {
                this.m_openBg = element;
            });
            this.DefineSkinPart("left_door", true, delegate (RxUI3DElement element)
            {
                this.m_leftDoor = element;
            });
            this.DefineSkinPart("right_door", true, delegate (RxUI3DElement element)
            {
                this.m_rightDoor = element;
            });
        }

        protected override void DoMouseRollOverTweens()
        {
            // A zero duration applies the 1.3 brightness and contrast at once, and it targets the
            // whole button rather than the seal.
            Tween.to(this, 0, _root.Object_fn.Object(new[] { "colorMatrixFilter" }, new object[] { _root.Object_fn.Object(new[] { "brightness", "contrast" }, new object[] { 1.3, 1.3 }) }));
        }

        protected override void DoMouseRollOutTweens()
        {
            Tween.to(m_seal, 0.3, _root.Object_fn.Object(new[] { "scaleX", "scaleY" }, new object[] { 1, 1 }));
            // This second tween on the seal also fades the drop shadow's alpha to 0 over the same
            // 0.3 seconds, undoing the shadow a press shows.
            Tween.to(m_seal, 0.3, _root.Object_fn.Object(new[] { "scaleX", "scaleY", "dropShadowFilter", "ease" }, new object[] { (1), (1), _root.Object_fn.Object(new[] { "color", "inner", "alpha", "quality", "angle", "strength", "distance", "blurX", "blurY" }, new object[] { (0), (true), (0), (2), (90), (1), (10), (15), (15) }), new Func<double, double, double, double, double>(Expo.easeOut) }));
        }

        protected override void DoMouseButtonDownTweens()
        {
            // All three tweens have zero duration, so the seal snaps to 90% scale, neutral color
            // and a fully opaque inner shadow.
            Tween.to(m_seal, 0, _root.Object_fn.Object(new[] { "scaleX", "scaleY" }, new object[] { 0.9, 0.9 }));
            Tween.to(m_seal, 0, _root.Object_fn.Object(new[] { "colorMatrixFilter" }, new object[] { _root.Object_fn.Object(new[] { "brightness", "contrast" }, new object[] { (1), (1) }) }));
            Tween.to(m_seal, 0, _root.Object_fn.Object(new[] { "dropShadowFilter", "ease" }, new object[] { _root.Object_fn.Object(new[] { "color", "inner", "alpha", "quality", "angle", "strength", "distance", "blurX", "blurY" }, new object[] { (0), (true), (1), (2), (90), (1), (10), (15), (15) }), new Func<double, double, double, double, double>(Expo.easeOut) }));
        }
        protected override void DoOpenLockboxTweens()
        {
            if (m_seal != null)
            {
                Tween.to(m_seal, 0.3, _root.Object_fn.Object(new[] { "scaleX", "scaleY", "dropShadowFilter", "ease" }, new object[] { (1), (1), _root.Object_fn.Object(new[] { "color", "inner", "alpha", "quality", "angle", "strength", "distance", "blurX", "blurY" }, new object[] { (0), (true), (0), (2), (90), (1), (10), (15), (15) }), new Func<double, double, double, double, double>(Expo.easeOut) }));
            }
            if (m_ring != null)
            {
                // The ring turns to 180 degrees over 1.5 seconds, and LockboxShake is called only
                // when that turn completes.
                Tween.to(m_ring, 1.5, _root.Object_fn.Object(new[] { "onComplete", "rotation", "ease" }, new object[] { new Action(this.LockboxShake), 180, new Func<double, double, double, double, double>(Cubic.easeInOut) }));
            }
        }

        protected override void DoKillAnimTweens()
        {
            if (m_ring != null)
            {
                // Turns the ring back to 0 over half a second, reversing the turn started when
                // opening.
                Tween.to(m_ring, 0.5, _root.Object_fn.Object(new[] { "rotation", "ease" }, new object[] { (0), new Func<double, double, double, double, double>(Cubic.easeInOut) }));
            }
        }

        protected override void DoLockboxOpenStartTweens()
        {
            if (m_openBg != null)
            {
                // The zero-duration steps must come before the one-second tween, so the background
                // starts visible at brightness 3 and eases down to 1.
                Tween.to(m_openBg, 0, _root.Object_fn.Object(new[] { "autoAlpha" }, new object[] { 1 }));
                Tween.to(m_openBg, 0, _root.Object_fn.Object(new[] { "colorMatrixFilter" }, new object[] { _root.Object_fn.Object(new[] { "brightness", "contrast" }, new object[] { 3, 3 }) }));
                Tween.to(m_openBg, 1, _root.Object_fn.Object(new[] { "colorMatrixFilter", "ease" }, new object[] { _root.Object_fn.Object(new[] { "brightness", "contrast" }, new object[] { 1, 1 }), new Func<double, double, double, double, double>(Expo.easeOut) }));
            }
            if (m_leftDoor != null)
            {
                // Both doors snap to 0.6 width first, so the elastic tweens below spring them from
                // 0.6 back to 1.
                Tween.to(m_leftDoor, 0, _root.Object_fn.Object(new[] { "scaleX" }, new object[] { 0.6 }));
            }
            if (m_rightDoor != null)
            {
                Tween.to(m_rightDoor, 0, _root.Object_fn.Object(new[] { "scaleX" }, new object[] { 0.6 }));
            }
            if (m_leftDoor != null)
            {
                // Elastic.easeOut is wrapped as a six-argument function, unlike the four-argument
                // Expo and Cubic eases.
                Tween.to(m_leftDoor, 1, _root.Object_fn.Object(new[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
            }
            if (m_rightDoor != null)
            {
                Tween.to(m_rightDoor, 1, _root.Object_fn.Object(new[] { "scaleX", "ease" }, new object[] { 1, new Func<double, double, double, double, double, double, double>(Elastic.easeOut) }));
            }
        }
	}
}
