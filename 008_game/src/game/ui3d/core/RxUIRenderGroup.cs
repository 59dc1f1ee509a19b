using _root;
using away3d;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;

namespace game.ui3d.core
{
	/// <summary>
	/// The UI elements of one panel or stage layer, drawn together: three z-sort layers drawn in
	/// order (0 first), each of which can be switched off for debugging with canRender.
	/// </summary>
	public class RxUIRenderGroup : _root.Object
	{
		public const int NUM_LAYERS = 3;

		public string name;

		/// <summary>
		/// One switch per z-sort layer; a layer that is off is not drawn.
		/// </summary>
		public Vector<bool> canRender;

		private Vector<RxUIRenderLayer> m_layers;
		private bool m_alphaBlendingForBitmaps;

		public RxUIRenderGroup(Stage3DProxy stage3DProxy)
		{
			name = null;
			canRender = new Vector<bool>(NUM_LAYERS, true);
			m_layers = new Vector<RxUIRenderLayer>(NUM_LAYERS, true);
			for (int i = 0; i < NUM_LAYERS; ++i)
			{
				canRender[i] = true;
				m_layers[i] = new RxUIRenderLayer(stage3DProxy);
			}
			m_alphaBlendingForBitmaps = true;
		}

		/// <summary>
		/// Queues the sprite on a z-sort layer (clamped to the layers there are); a sprite already
		/// queued, here or in another group, is moved.
		/// </summary>
		public virtual void QueueForRender(RxUIGPUSpriteInfo info, int zSortLayer = 0)
		{
			if (zSortLayer < 0) zSortLayer = 0;
			if (zSortLayer >= NUM_LAYERS) zSortLayer = NUM_LAYERS - 1;
			info.layerIndex = zSortLayer;
			m_layers[zSortLayer].Queue(info);
		}

		public virtual void UnqueueForRender(RxUIGPUSpriteInfo info)
		{
			RxUIRenderLayer.Unqueue(info);
		}

		/// <summary>
		/// With false, bitmaps replace what is behind them instead of blending (for opaque
		/// artwork).
		/// </summary>
		public virtual void SetAlphaBlendingEnabledForBitmaps(bool enabled)
		{
			m_alphaBlendingForBitmaps = enabled;
		}

		public virtual void SetInitialTextRendererSize(int layerIndex, int size)
		{
			m_layers[layerIndex].SetInitialTextRendererSize((uint)size);
		}

		public virtual void Flush(Stage3DProxy stage3DProxy)
		{
			stage3DProxy.SetDepthTest(false, Stage3DProxy.COMPARE_MODE_ALWAYS);
			stage3DProxy.SetCulling(Stage3DProxy.TRIANGLE_FACE_NONE);
			for (int i = 0; i < NUM_LAYERS; ++i)
			{
				if (canRender[i])
				{
					m_layers[i].Flush(stage3DProxy, m_alphaBlendingForBitmaps);
				}
			}
		}

		/// <summary>
		/// Sprites and glyphs queued per layer, e.g. "12/40 3/0 0/85".
		/// </summary>
		public virtual string GetDebugCountText()
		{
			string text = "";
			for (int i = 0; i < NUM_LAYERS; ++i)
			{
				if (i > 0) text += " ";
				text += m_layers[i].GetNumSprites() + "/" + m_layers[i].GetNumTextQuads();
			}
			return text;
		}

		/// <summary>
		/// Unqueues everything and frees the text buffers.
		/// </summary>
		public virtual void Dispose()
		{
			for (int i = 0; i < NUM_LAYERS; ++i)
			{
				m_layers[i].Dispose();
			}
		}
	}
}
