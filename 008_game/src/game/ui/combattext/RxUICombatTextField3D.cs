/*
 * Holds one text label anchored to a world position and draws it through a shared bitmap font
 * renderer. Callers set the font, text, position, screen offsets, scale, alpha and color. Render3D
 * then pushes all of that onto the renderer before drawing. Because the renderer is shared, every
 * draw overwrites whatever state an earlier label left on it.
 */
using System;

using engine.core;
using engine.graphics.camera;
using engine.graphics.font;
using engine.math;
using engine.resource;
using flash.display;
using game.actor;
using game.asset;
using game.core;
using game.ui.core;

namespace game.ui.combattext
{
    public class RxUICombatTextField3D : _root.Object
    {
        public RxBitmapFont font = null;
        public string text = null;
        public engine.math.RxVector4 position = null;

        private double m_x;
        private double m_y;

        public virtual double x { get { return m_x; } set { m_x = value; } }
        public virtual double y { get { return m_y; } set { m_y = value; } }

        private double m_scaleX = 1.0;
        private double m_scaleY = 1.0;
        private double m_alpha = 1.0;

        public virtual double scaleX { get { return m_scaleX; } set { m_scaleX = value; } }
        public virtual double scaleY { get { return m_scaleY; } set { m_scaleY = value; } }
        public virtual double alpha { get { return m_alpha; } set { m_alpha = value; } }

        private _root.Array m_filters;
        public virtual _root.Array filters
        {
            get
            {
                // The array is created lazily on first read, and the same instance is returned on
                // later reads.
                if (m_filters == null) m_filters = new _root.Array();
                return m_filters;
            }
            set
            {
            }
        }

        private double m_r = 1.0;
        private double m_g = 1.0;
        private double m_b = 1.0;

        /*M
         * Usage: SetColor(0x000000FF);
         M*/
        public virtual void SetColor(uint color)
        {
            // Only the low 24 bits are used, and each channel becomes a 0–1 fraction. Example:
            // 0xFF8000 gives r = 1.0, g = 128/255 ≈ 0.502 and b = 0. Alpha is set separately
            // through the alpha property.
            m_r = ((color >> 16) & 0xFF) / 255.0;
            m_g = ((color >> 8) & 0xFF) / 255.0;
            m_b = ((color >> 0) & 0xFF) / 255.0;
        }

        /*M
         * Usage: Render3D(camera, fontRenderer);
         M*/
        public virtual void Render3D(RxCamera3D camera, game.graphics.RxBitmapFontRenderer fontRenderer)
        {
            // If font, text or position is null, nothing is drawn and the renderer is left
            // untouched.
            if (font != null && text != null && position != null)
            {
                fontRenderer.font = font;
                fontRenderer.SetColorARGB(m_alpha, m_r, m_g, m_b);

                fontRenderer.SetPosition3D_RxVector4(camera, position);

                // The label's own scale is multiplied by the global UI scale factor.
                fontRenderer.scaleX = m_scaleX * RxUI.rootScaleFactor;
                fontRenderer.scaleY = m_scaleY * RxUI.rootScaleFactor;

                double stringWidth = font.GetStringWidth(text);

                // The text is centered horizontally on m_x using the font's string width. Example:
                // a width of 40 with m_x = 100 starts drawing at x = 80.
                fontRenderer.x = m_x - stringWidth / 2;
                fontRenderer.y = m_y;

                fontRenderer.RenderString(text);
            }
        }
    }
}
