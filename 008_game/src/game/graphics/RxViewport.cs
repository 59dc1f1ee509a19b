/*
 * Clears one viewport's area of a render target and points the scene camera at that area. The area
 * is a normalized rectangle, scaled into the render target's own normalized rectangle. Clear first
 * recomputes that rectangle and passes it to the camera. It then reads the clear-mask bits (1
 * color, 2 depth, 4 stencil) and sets write state. Next it draws a quad through either the
 * background-texture blitter or the color blitter, using the stored clear color and depth. Finally
 * it puts the state back. Delete releases the held background texture.
 */
using System;
using PlayScript;

using engine.core;
using engine.graphics;
using engine.graphics.camera;
using engine.graphics.lighting;
using engine.graphics.postfx;
using engine.graphics.resources;
using engine.math;
using away3d;
using flash.geom;

namespace game.graphics
{
	public class RxViewport : _root.Object
	{
		//
		// Members
		//
		private Rectangle m_normalizedRect                 = new Rectangle(0, 0, 1, 1);
		/// <summary>
		/// Derived on each UpdateNormalizedViewportRect call and written in place; Clear uses it as
		/// the quad's destination.
		/// </summary>
		private Rectangle m_normalizedRenderTargetRect     = new Rectangle(0, 0, 1, 1);
		private RxScene m_scene;
		private RxDirectionalLight m_sunLight              = new RxDirectionalLight();
		private RxColorBlitter m_colorBlitter;

		private RxVector4 m_clearColor;
		private double m_clearDepth                        = Double.NaN;
		private uint m_clearStencil;
		private uint m_clearMask;

		private RxGPUTexture2D m_backgroundTexture;
		private Rectangle m_backgroundTextureRect          = new Rectangle(0, 0, 1, 1);

		private bool m_doStencil                           = true;

		//
		// Constructor
		//
		public RxViewport(RxColorBlitter colorBlitter)
		{
			//
			// Constructor inits
			//
			m_colorBlitter = colorBlitter;
			m_clearColor = new RxVector4(0, 0, 0, 0);
			m_clearDepth = 1.0;
			m_clearStencil = 0;
			// All three mask bits are set by default, so color, depth and stencil are all cleared.
			m_clearMask  = 7u;
			m_backgroundTexture = null;
			m_backgroundTextureRect = new Rectangle(0, 0, 1, 1);
			m_doStencil = true;
			// The "stencil" launch parameter set to 0 stops Clear from touching stencil state at
			// all; any other value keeps it on.
			if (RxLaunchParameters.Exists("stencil"))
			{
				m_doStencil = RxLaunchParameters.GetInt("stencil") != 0;
			}
		}

		//
		// Methods
		//
		public virtual void  Delete()
		{
			if (m_backgroundTexture != null)
			{
				m_backgroundTexture.Release();
				m_backgroundTexture = null;
			}
			// The rect is null after this, so a later SetBackgroundTextureRect would fail on
			// copyFrom; Delete should be the last call.
			m_backgroundTextureRect = null;
		}

		public virtual void  SetVisible(bool visible)
		{
			if (m_scene != null)
			{
				m_scene.SetVisible(visible);
			}
		}

		public virtual bool  IsVisible()
		{
			// A viewport without a scene reports itself as not visible.
			return m_scene != null && m_scene.IsVisible();
		}

		public virtual void  SetRect(Rectangle rect)
		{
			// Values are copied into the held rectangle, but GetRect returns that same instance,
			// so changes made through it move the viewport.
			m_normalizedRect.copyFrom(rect);
		}
		
		public virtual Rectangle  GetRect()
		{
			return m_normalizedRect;
		}

		public virtual void  SetScene(RxScene scene)
		{
			m_scene = scene;
		}
		
		public virtual RxScene  GetScene()
		{
			return m_scene;
		}
		
		public virtual RxDirectionalLight  GetSunLight()
		{
			return m_sunLight;
		}

		public virtual void  SetClearColor(RxVector4 color)
		{
			// Copied into the existing vector; GetClearColor hands out this shared instance.
			m_clearColor.Copy(color);
		}
		
		public virtual RxVector4  GetClearColor()
		{
			return m_clearColor;
		}
		
		public virtual void  SetClearDepth(double depth)
		{
			m_clearDepth = depth;
		}
		
		public virtual double  GetClearDepth()
		{
			return m_clearDepth;
		}
		
		public virtual void  SetClearStencil(uint stencil)
		{
			m_clearStencil = stencil;
		}
		
		public virtual uint  GetClearStencil()
		{
			return m_clearStencil;
		}
		
		public virtual void  SetClearMask(uint mask)
		{
			m_clearMask = mask;
		}
		
		public virtual uint  GetClearMask()
		{
			return m_clearMask;
		}

		public virtual void  SetBackgroundTexture(RxGPUTexture2D texture)
		{
			m_backgroundTexture = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_backgroundTexture, texture);
		}
		
		public virtual RxGPUTexture2D  GetBackgroundTexture()
		{
			return m_backgroundTexture;
		}

		public virtual void  SetBackgroundTextureRect(Rectangle rect)
		{
			if (rect == null)
			{
				// Null resets the source area to the whole texture, the unit rectangle.
				rect = new Rectangle(0, 0, 1, 1);
			}
			m_backgroundTextureRect.copyFrom(rect);
		}
		
		public virtual Rectangle  GetBackgroundTextureRect()
		{
			return m_backgroundTextureRect;
		}

		public virtual void  UpdateNormalizedViewportRect(RxRenderTarget renderTarget, bool flipY)
		{
			// Without a scene there is no camera, and the derived rect keeps its last value, which
			// Clear still uses.
			if (m_scene == null)
			{
				return ;
			}
			
			if (renderTarget != null)
			{
				Rectangle renderTargetRect = renderTarget.GetNormalizedViewportRect();
				// Each field is scaled by the target's width or height only. Example: a viewport
				// of (0.5, 0, 0.5, 1) on a target of width 0.5 and height 1 becomes (0.25, 0,
				// 0.25, 1).
				m_normalizedRenderTargetRect.x     = m_normalizedRect.x * renderTargetRect.width;
				m_normalizedRenderTargetRect.y     = m_normalizedRect.y * renderTargetRect.height;
				m_normalizedRenderTargetRect.width  = m_normalizedRect.width * renderTargetRect.width;
				m_normalizedRenderTargetRect.height = m_normalizedRect.height * renderTargetRect.height;
			}
			else
			{
				m_normalizedRenderTargetRect.x      = m_normalizedRect.x;
				m_normalizedRenderTargetRect.y      = m_normalizedRect.y;
				m_normalizedRenderTargetRect.width  = m_normalizedRect.width;
				m_normalizedRenderTargetRect.height = m_normalizedRect.height;
			}
			
			RxCamera3D camera3D = m_scene.GetCamera();
			camera3D.SetViewportRect(m_normalizedRenderTargetRect, flipY);
		}
		
		public virtual void  Clear(Stage3DProxy stage3DProxy, RxRenderTarget renderTarget, bool blitBackgroundTexture)
		{
			UpdateNormalizedViewportRect(renderTarget, stage3DProxy.GetFlipY());
			
			// A mask with none of the three bits set skips drawing, though the camera rect has
			// already been updated.
			if ((m_clearMask & 7u) == 0)
			{
				return ;
			}
			
			//color mask
			uint colorMask      = (m_clearMask & 1u) != 0 ? 0xFu : 0u;
			
			//depth
			bool doDepth        = (m_clearMask & 2u) != 0;
			
			//stencil
			bool doStencil      = (m_clearMask & 4u) != 0;
			
			//1. set up color, depth and stencil state for the clear
			stage3DProxy.SetColorMask(colorMask);
			stage3DProxy.SetDepthTest(doDepth, 0u);
			// The clear stencil value is used as the reference only when bit 4 is set; otherwise a
			// zero reference is set.
			if (m_doStencil && doStencil != false)
			{
				stage3DProxy.SetStencilActions(3u, 0u, 1u, 0u, 0u);
				stage3DProxy.SetStencilReferenceValue(m_clearStencil, 0u, 255u);
			}
			else if (m_doStencil)
			{
				stage3DProxy.SetStencilActions(3u, 0u, 0u, 0u, 0u);
				stage3DProxy.SetStencilReferenceValue(0u, 0u, 0u);
			}
			
			//2. render clear color quad
			RxFilter filter;
			// The texture path is taken only when the caller asks for it and a texture is held;
			// otherwise the plain color blitter fills the rect.
			if (blitBackgroundTexture && m_backgroundTexture != null)
			{
				filter = stage3DProxy.GetTextureBlitter();
				
				// geometry source rect
				filter.SetSrcRect(0u, m_backgroundTextureRect);
				
				// decal texture
				filter.SetTexture(0u, m_backgroundTexture);
				stage3DProxy.SetSamplerState(0u, (Stage3DProxy.SAMPLER_FILTER_LINEAR
								| m_backgroundTexture.m_mipFilter)); //or repeat if necessary
			}
			else
			{
				filter = m_colorBlitter;
			}
			
			// geometry source color
			filter.SetColor(m_clearColor);
			
			// geometry source depth
			filter.SetDepth(m_clearDepth);
			
			// geometry dest rect
			filter.SetDstRect(m_normalizedRenderTargetRect);
			
			// graphics context activation
			filter.Render(stage3DProxy);
			
			//3. restore to known state
			stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGBA); //RGBA mask
			// Stencil is reset only if bit 4 was set. Without it, the state set for the clear
			// already matches the reset values.
			stage3DProxy.SetDepthTest(true, 5u);
			if (m_doStencil)
			{
				if (doStencil)
				{
					stage3DProxy.SetStencilActions(3u, 0u, 0u, 0u, 0u);
					stage3DProxy.SetStencilReferenceValue(0u, 0u, 0u);
				}
			}
		}
	}
}
