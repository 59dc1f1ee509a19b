using _root;
using away3d;
using engine.core;
using engine.graphics.camera;
using engine.graphics.font;
using engine.graphics.postfx;
using engine.graphics.resources;
using engine.math;

namespace game.graphics
{
	/// <summary>
	/// Draws bitmap-font strings over the 3D view at a world position projected to the screen:
	/// x and y offset the string (in stage pixels) from that point, scaleX and scaleY scale the
	/// glyphs, and each glyph is blitted from its font atlas tinted by the colour.
	/// </summary>
	public class RxBitmapFontRenderer : _root.Object
	{
		public RxBitmapFont font;

		private double m_x;
		private double m_y;
		private double m_scaleX;
		private double m_scaleY;

		private Stage3DProxy m_stage3DProxy;
		private RxTextureBlitter m_blitter;
		private RxVector4 m_color;
		private RxVector4 m_screenPosition;
		private bool m_onScreen;

		public RxBitmapFontRenderer()
		{
			font = null;
			m_x = 0;
			m_y = 0;
			m_scaleX = 1;
			m_scaleY = 1;
			m_stage3DProxy = null;
			m_blitter = null;
			m_color = new RxVector4(1, 1, 1, 1);
			m_screenPosition = new RxVector4(0, 0, 0, 1);
			m_onScreen = false;
		}

		public virtual double x { get { return m_x; } set { m_x = value; } }
		public virtual double y { get { return m_y; } set { m_y = value; } }
		public virtual double scaleX { get { return m_scaleX; } set { m_scaleX = value; } }
		public virtual double scaleY { get { return m_scaleY; } set { m_scaleY = value; } }

		public virtual void Create(Stage3DProxy stage3DProxy)
		{
			m_stage3DProxy = stage3DProxy;
			m_blitter = new RxTextureBlitter();
			m_blitter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_texture_tint.psh", 1, false);
		}

		/// <summary>
		/// Alpha, red, green and blue in 0..1.
		/// </summary>
		public virtual void SetColorARGB(double a, double r, double g, double b)
		{
			m_color.Set(r, g, b, a);
		}

		/// <summary>
		/// Projects the world position through the camera to stage pixels; strings at points
		/// behind the camera are not drawn.
		/// </summary>
		public virtual void SetPosition3D_RxVector4(RxCamera3D camera, RxVector4 position)
		{
			flash.display.Stage stage = m_stage3DProxy.GetStage();
			RxVector4 world = RxVector4.PoolAlloc();
			world.Set(position.x, position.y, position.z, 1);
			RxVector4.MulMatrix4x4(m_screenPosition, world, camera.GetViewProjMatrix());
			m_onScreen = m_screenPosition.w > 0;
			RxVector4.PoolFree(world);
			if (m_onScreen)
			{
				camera.TransformToViewport(m_screenPosition, position, 0, 0, stage.stageWidth, stage.stageHeight);
			}
		}

		/// <summary>
		/// Draws the string with its left end at the projected point plus (x, y), y being the
		/// baseline for fonts measured from it and the top for 3D UI fonts.
		/// </summary>
		public virtual void RenderString(string text)
		{
			if (font == null || text == null || m_blitter == null || !m_onScreen)
			{
				return;
			}
			flash.display.Stage stage = m_stage3DProxy.GetStage();
			double stageWidth = stage.stageWidth;
			double stageHeight = stage.stageHeight;
			if (stageWidth <= 0 || stageHeight <= 0)
			{
				return;
			}

			m_stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA);
			m_stage3DProxy.SetDepthTest(false, Stage3DProxy.COMPARE_MODE_ALWAYS);
			m_blitter.SetColor(m_color);
			m_blitter.SetDepth(0.0);

			double penX = m_screenPosition.x + m_x;
			double penY = m_screenPosition.y + m_y;
			uint previous = 0;
			for (int i = 0; i < text.Length; ++i)
			{
				uint code = (uint)text[i];
				RxBitmapFontCharacter ci = font.GetCharacter(code);
				if (ci == null)
				{
					previous = code;
					continue;
				}
				penX += ci.GetKerning(previous) * m_scaleX;
				previous = code;

				RxGPUTexture2D texture = font.GetAtlasTexture(ci);
				if (texture != null && texture.IsReady() && texture.GetWidth() > 0 && texture.GetHeight() > 0 && ci.width > 0 && ci.height > 0)
				{
					double textureWidth = texture.GetWidth();
					double textureHeight = texture.GetHeight();
					m_blitter.SetTexture(0, texture);
					m_blitter.SetSrcRectCoords(0, ci.u / textureWidth, ci.v / textureHeight, ci.width / textureWidth, ci.height / textureHeight);
					m_blitter.SetDstRectCoords((penX + ci.xoffset * m_scaleX) / stageWidth, (penY + ci.yoffset * m_scaleY) / stageHeight,
						ci.width * m_scaleX / stageWidth, ci.height * m_scaleY / stageHeight);
					m_stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR | texture.m_mipFilter);
					m_blitter.Render(m_stage3DProxy);
				}
				penX += ci.xadvance * m_scaleX;
			}
			m_stage3DProxy.UnbindTextures(0, 1);
		}
	}
}
