using _root;
using away3d;
using flash.geom;
using engine.graphics.resources;
using game.ui3d.core;
using game.ui3d.graphics.utils;

namespace game.ui3d.graphics
{
	/// <summary>
	/// One z-sort layer of a render group: the bitmaps, shapes and circles queued on it, drawn in
	/// queue order in batches, then its text, one dynamic vertex set per glyph texture. The
	/// renderers and their shaders are shared by all layers (LoadShaders).
	/// </summary>
	public class RxUIRenderLayer : _root.Object
	{
		/// <summary>
		/// Debug switch: when false no text is drawn.
		/// </summary>
		public static bool s_renderText = true;

		private static RxUIUberBitmapRenderer s_bitmapRenderer = null;
		private static RxUIUberTextRenderer s_shapeRenderer = null;
		private static RxUIUberTextRenderer s_circleRenderer = null;
		private static RxUIDynamicVertexTextRenderer s_textRenderer = null;

		/// <summary>
		/// Glyph vertex layout, matching RxUIDynamicVertexTextRenderer.WriteInfoForVertex: corner,
		/// two transform rows, uv, depth and smoothing, fill colour, glow colour, outline flag.
		/// </summary>
		private static readonly string[] TEXT_VERTEX_FORMATS = new string[] { "float2", "float3", "float3", "float2", "float2", "bytes4", "bytes4", "float1" };

		private const uint DEFAULT_TEXT_SIZE = 128;

		private Stage3DProxy m_stage3DProxy;
		private RxUIGPUSpriteInfoList m_sprites;
		private Vector<RxUIDynamicVertexSet> m_textSets;
		private uint m_initialTextSize;
		private Vector<RxUIGPUSpriteInfo> m_batch;

		/// <summary>
		/// Creates the shared renderers and loads their shader programs; called once the stage has
		/// its render context.
		/// </summary>
		public static void LoadShaders(Stage3DProxy stage3DProxy)
		{
			if (s_bitmapRenderer != null)
			{
				return;
			}
			s_bitmapRenderer = new RxUIUberBitmapRenderer(stage3DProxy);
			s_shapeRenderer = new RxUIUberTextRenderer(stage3DProxy, "ui_uber_shape.vsh", "ui_uber_shape.psh");
			s_circleRenderer = new RxUIUberTextRenderer(stage3DProxy, "ui_uber_circle.vsh", "ui_uber_circle.psh");
			s_textRenderer = new RxUIDynamicVertexTextRenderer();
			s_textRenderer.SetShaders(stage3DProxy, "ui_dynamic_text_sdf.vsh", "ui_dynamic_text_sdf.psh");
		}

		public RxUIRenderLayer(Stage3DProxy stage3DProxy)
		{
			m_stage3DProxy = stage3DProxy;
			m_sprites = new RxUIGPUSpriteInfoList();
			m_textSets = new Vector<RxUIDynamicVertexSet>(0, false);
			m_initialTextSize = DEFAULT_TEXT_SIZE;
			m_batch = new Vector<RxUIGPUSpriteInfo>(0, false);
		}

		/// <summary>
		/// Quads reserved when a glyph texture first appears on this layer.
		/// </summary>
		public virtual void SetInitialTextRendererSize(uint size)
		{
			m_initialTextSize = size;
		}

		/// <summary>
		/// Text goes to the vertex set of its glyph texture; everything else to the sprite list.
		/// A sprite queued elsewhere is moved here.
		/// </summary>
		public virtual void Queue(RxUIGPUSpriteInfo info)
		{
			if (info.type == RxUIGPUSpriteInfo.TYPE_TEXT)
			{
				RxUIDynamicVertexSet vertexSet = GetTextSet(info.texture);
				if (info.vertexSet != vertexSet)
				{
					Unqueue(info);
					vertexSet.AddQuad(info);
				}
			}
			else
			{
				m_sprites.AddItem(info);
				info.renderer = GetRenderer(info.type);
			}
		}

		public static void Unqueue(RxUIGPUSpriteInfo info)
		{
			if (info.vertexSet != null)
			{
				info.vertexSet.RemoveQuad(info);
			}
			else if (info.spriteInfoList != null)
			{
				info.spriteInfoList.RemoveItem(info);
			}
			info.renderer = null;
		}

		public virtual int GetNumSprites()
		{
			return m_sprites.size;
		}

		public virtual int GetNumTextQuads()
		{
			int count = 0;
			for (int i = 0; i < m_textSets.length; ++i)
			{
				count += (int)m_textSets[i].numTotalQuads;
			}
			return count;
		}

		/// <summary>
		/// Draws the layer: sprites first, batched while renderer, texture and clip rect stay the
		/// same, then the text. Sprites that cannot render or are hidden are skipped.
		/// </summary>
		public virtual void Flush(Stage3DProxy stage3DProxy, bool alphaBlendBitmaps)
		{
			m_batch.length = 0;
			RxUIGPURenderer batchRenderer = null;
			m_sprites.ResetCursor();
			while (m_sprites.hasNext())
			{
				RxUIGPUSpriteInfo info = m_sprites.next();
				if (!info.canRender || !info.visible || info.renderer == null)
				{
					continue;
				}
				if (m_batch.length > 0 && (info.renderer != batchRenderer || info.texture != m_batch[0].texture || !SameClip(info.clipRect, m_batch[0].clipRect)))
				{
					DrawBatch(stage3DProxy, batchRenderer, alphaBlendBitmaps);
				}
				batchRenderer = info.renderer;
				m_batch.push(info);
			}
			if (m_batch.length > 0)
			{
				DrawBatch(stage3DProxy, batchRenderer, alphaBlendBitmaps);
			}

			if (s_renderText && s_textRenderer != null)
			{
				stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA);
				for (int i = 0; i < m_textSets.length; ++i)
				{
					RxUIDynamicVertexSet vertexSet = m_textSets[i];
					SetClip(stage3DProxy, vertexSet.clipRect);
					s_textRenderer.Render(stage3DProxy, vertexSet);
				}
			}
			stage3DProxy.SetScissorRect(0, 0, stage3DProxy.backBufferWidth, stage3DProxy.backBufferHeight);
		}

		/// <summary>
		/// Empties the layer and frees its text buffers.
		/// </summary>
		public virtual void Dispose()
		{
			while (m_sprites.size > 0)
			{
				m_sprites.ResetCursor();
				Unqueue(m_sprites.next());
			}
			for (int i = 0; i < m_textSets.length; ++i)
			{
				RxUIDynamicVertexSet vertexSet = m_textSets[i];
				RxUIGPUSpriteInfoList quads = vertexSet.quadList;
				while (quads.size > 0)
				{
					quads.ResetCursor();
					vertexSet.RemoveQuad(quads.next());
				}
				vertexSet.Dispose();
			}
			m_textSets.length = 0;
			m_batch.length = 0;
		}

		private RxUIDynamicVertexSet GetTextSet(RxGPUTexture2D texture)
		{
			for (int i = 0; i < m_textSets.length; ++i)
			{
				if (m_textSets[i].texture == texture)
				{
					return m_textSets[i];
				}
			}
			RxUIDynamicVertexSet vertexSet = new RxUIDynamicVertexSet(m_stage3DProxy, Vector_fn.Vector<string>(TEXT_VERTEX_FORMATS), s_textRenderer);
			vertexSet.texture = texture;
			vertexSet.Create(m_initialTextSize);
			m_textSets.push(vertexSet);
			return vertexSet;
		}

		private static RxUIGPURenderer GetRenderer(uint type)
		{
			switch (type)
			{
				case RxUIGPUSpriteInfo.TYPE_BITMAP:
					return s_bitmapRenderer;
				case RxUIGPUSpriteInfo.TYPE_SHAPE:
					return s_shapeRenderer;
				case RxUIGPUSpriteInfo.TYPE_CIRCLE:
					return s_circleRenderer;
			}
			return null;
		}

		private void DrawBatch(Stage3DProxy stage3DProxy, RxUIGPURenderer renderer, bool alphaBlendBitmaps)
		{
			if (renderer == s_bitmapRenderer && !alphaBlendBitmaps)
			{
				stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
			}
			else
			{
				stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA);
			}
			SetClip(stage3DProxy, m_batch[0].clipRect);
			renderer.RenderBatch(stage3DProxy, m_batch, 0, (int)m_batch.length);
			m_batch.length = 0;
		}

		/// <summary>
		/// Clip rects are in stage units; the scissor is in back-buffer pixels.
		/// </summary>
		private static void SetClip(Stage3DProxy stage3DProxy, Rectangle clipRect)
		{
			if (clipRect == null)
			{
				stage3DProxy.SetScissorRect(0, 0, stage3DProxy.backBufferWidth, stage3DProxy.backBufferHeight);
				return;
			}
			double stageWidth = RxUI3DStage.instance.width;
			double stageHeight = RxUI3DStage.instance.height;
			double scaleX = stageWidth > 0 ? stage3DProxy.backBufferWidth / stageWidth : 1.0;
			double scaleY = stageHeight > 0 ? stage3DProxy.backBufferHeight / stageHeight : 1.0;
			stage3DProxy.SetScissorRect(clipRect.x * scaleX, clipRect.y * scaleY, clipRect.width * scaleX, clipRect.height * scaleY);
		}

		private static bool SameClip(Rectangle a, Rectangle b)
		{
			if (a == b) return true;
			if (a == null || b == null) return false;
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}
	}
}
