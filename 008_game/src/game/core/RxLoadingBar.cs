/*
 * Draws a loading progress bar from a frame, a fill strip and a lead marker, tracking progress as
 * a fraction capped at 1. LoadImages queues the images and builds the bitmaps once its asset group
 * is ready, applying any progress already set. Show resets progress and attaches the bar while a
 * filter tween plays; Hide detaches it and stops the tween.
 */
using System;
using PlayScript;

namespace game.core
{
    
    public class RxLoadingBar : flash.display.Sprite
    {
        public const int FRAME_WIDTH = 402;
        
        public const int FRAME_HEIGHT = 32;
        
        public static RxLoadingBar instance = new RxLoadingBar();
        
        private const int BAR_LEFT = 27;
        
        private const int BAR_WIDTH = 348;
        
        private const int BAR_TOP = 9;
        
        private const int LEAD_Y = 17;
        
        private flash.display.Bitmap m_frame;
        
        private flash.display.Bitmap m_bar;
        
        private flash.display.Bitmap m_lead;
        
        private double m_scale;

        public RxLoadingBar()
        {
        }

        public virtual double scale
        {get{
            return m_scale;
        }
        // Goes through Update, so the stored value is capped: setting 1.5 reads back as 1.
        set{
            Update(value);
        }}

        public virtual engine.asset.RxAssetGroup LoadImages()
        {
            // With 2D UI disabled no images load and null is returned, leaving every bitmap null
            // so Update draws nothing and Show attaches nothing.
            if (engine.core.RxLaunchParameters.GetBoolean("disable2dUI"))
            {
                return null;
            }
            var group = new engine.asset.RxAssetGroup();
            var frame = engine.asset.RxAssetImage.Load(game.ui.core.RxUIUtils.GetUrlPath("welcome/loader_frame.jxr"), 3, 256);
            group.Add(frame);
            var bar = engine.asset.RxAssetImage.Load(game.ui.core.RxUIUtils.GetUrlPath("welcome/loader_bar.jxr"), 3, 256);
            group.Add(bar);
            var lead = engine.asset.RxAssetImage.Load(game.ui.core.RxUIUtils.GetUrlPath("welcome/loader_lead.jxr"), 3, 256);
            group.Add(lead);
            group.OnReady((() =>
            {
                // Each bitmap is built only if its image produced data, so a failed image is left
                // out while the others still appear.
                if (frame != null && frame.GetBitmapData() != null)
                {
                    m_frame = new flash.display.Bitmap(frame.GetBitmapData(), "auto", false);
                    base.addChild(m_frame);
                }
                if (bar != null && bar.GetBitmapData() != null)
                {
                    m_bar = new flash.display.Bitmap(bar.GetBitmapData(), "auto", false);
                    m_bar.x = BAR_LEFT;
                    m_bar.y = BAR_TOP;
                    base.addChild(m_bar);
                }
                if (lead != null && lead.GetBitmapData() != null)
                {
                    m_lead = new flash.display.Bitmap(lead.GetBitmapData(), "auto", false);
                    // Centres the lead on the bar's left end, its zero-progress position.
                    m_lead.x = BAR_LEFT - m_lead.width / 2.0;
                    m_lead.y = LEAD_Y - m_lead.height / 2.0;
                    base.addChild(m_lead);
                }
                Update(m_scale);
            }));
            return group;
        }

        public virtual void Update(double scale)
        {
            // Only the upper bound is clamped; a negative value passes through unchanged.
            m_scale = _root.Math.min(scale, 1.0);
            if (m_bar != null)
            {
                m_bar.width = BAR_WIDTH * m_scale;
            }
            if (m_lead != null)
            {
                // Keeps the lead centred on the fill's right edge. Example: scale 0.5 gives a fill
                // width of 174, so the lead's centre sits at x 27 + 174 = 201.
                m_lead.x = BAR_LEFT + BAR_WIDTH * m_scale - m_lead.width / 2.0;
            }
        }

        public virtual void Show(flash.display.DisplayObjectContainer parent)
        {
            if (m_frame != null)
            {
                Update(0);
                parent.addChild(this);
            }
            // Options pass repeat -1, yoyo, a colorMatrixFilter target of brightness and contrast
            // 1.3, and linear easing, over 0.5 seconds.
            engine.tween.Tween.to(this, 0.5, _root.Object_fn.Object(new[] { "repeat", "yoyo", "colorMatrixFilter", "ease" }, new object[]
            {
                -1,
                true,
                _root.Object_fn.Object(new[] { "brightness", "contrast" }, new object[]
                {
                    1.3,
                    1.3
                }),
                new Func<double, double, double, double, double>(engine.tween.easing.Linear.easeNone)
            }));
        }

        public virtual void Hide()
        {
            if (this.parent != null)
            {
                this.parent.removeChild(this);
            }
            // Empties the filter list and kills this object's tweens, so the pulse started in Show
            // does not continue after hiding.
            this.filters = _root.Array_fn.Array();
            engine.tween.Tween.killTweensOf(this);
        }
    }
}
