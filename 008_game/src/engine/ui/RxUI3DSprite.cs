/*
 * Draws a textured, tinted quad for a UI node and then renders its children over it. Load starts
 * an asset load once per sprite and takes the asset's GPU texture at once. On completion it
 * records the image size and fires a one-shot callback set through OnReady. Render3D falls back to
 * the proxy's null texture and uses either the filter or the default blitter. It then picks opaque
 * or configured blending and maps the width-by-height rectangle through the current stack top.
 */
using System;

using TypeConversion = flash.utils.TypeConversion;

using flash.geom;

using engine.asset;
using engine.core;
using engine.graphics.resources;
using engine.math;
using engine.ui.filters;

using away3d;

using PlayScript;
using PlayScript.DynamicRuntime;
using Dyn=PlayScript.DynamicRuntime;

using game.ui.core;



namespace engine.ui
{
    public class RxUI3DSprite : RxUI3DObject, RxISignal
    {
		private RxAssetImage m_asset;
		private RxGPUTexture2D m_texture;
		/// <summary>
		/// Holds one pending callback; OnReady replaces any earlier one.
		/// </summary>
		private Delegate m_callback;
		/// <summary>
		/// Created on first use and shared by all sprites.
		/// </summary>
		private static PSInvoke s_invokeCallback;

		public RxUI3DFilter filter;
		public double alpha = 1;
		public uint color = 0xFFFFFF;
		private double m_width;
		private double m_height;

		// Src->dst blending factors
		public uint sourceBlend = 7; // BLENDING_FACTOR_SOURCE_ALPHA
		public uint destinationBlend = 5; // BLENDING_FACTOR_INVERSE_SOURCE_ALPHA

		/// <summary>
		/// Converts 0-255 channel bytes to the 0..1 range.
		/// </summary>
		const double s_oneOver255 = 1.0 / 255.0;

		public RxUI3DSprite(String url = null)
		{
			if (url != null)
			{
				Load(url);
			}
		} // RxUI3DSprite()

		public virtual RxGPUTexture2D texture { get { return m_texture; } set { m_texture = value; } }
		public virtual double height { get { return m_height; } set { m_height = value; } }
		public virtual double width { get { return m_width; } set { m_width = value; } }

		public virtual RxAssetImage Load(String url, int priority = 3)
		{
			// A second Load returns the existing asset and ignores the new url.
			if (m_asset == null)
			{
				uint flags = 0;
				// Names ending in ".atf" load with TYPE_GPU_TEXTURE; all other names get the
				// FORMAT_GPU_BGRA and TYPE_MAKE_POWER_OF_TWO flags.
				if (_root.String.substr(url, -4) == ".atf")
				{
					flags = RxAssetImage.TYPE_GPU_TEXTURE;
				}
				else
				{
					flags = RxAssetImage.FORMAT_GPU_BGRA | RxAssetImage.TYPE_MAKE_POWER_OF_TWO;
				}
				m_asset = RxAssetImage.Load(url, priority, flags);
				m_texture = m_asset.GetGPUTexture();
				m_asset.OnReady(new Action(OnLoaded));
			}
			return m_asset;
		}

		private void OnLoaded()
		{
			m_width = m_asset.GetWidth();
			m_height = m_asset.GetHeight();
			if (m_callback != null)
			{
				var callback = m_callback;
				// Cleared before invoking, so each registration runs at most once.
				m_callback = null;
				if (s_invokeCallback == null)
				{
					s_invokeCallback = new PSInvoke(0);
				}
				s_invokeCallback.InvokeAction0(callback);
			}
		} // OnLoaded()

		public virtual void OnReady(Delegate callback)
		{
			m_callback = callback;
		}

		public override void Render3D(Stage3DProxy stage3DProxy)
		{
			var texture = m_texture != null ? m_texture : stage3DProxy.GetNullTexture2D();
			if (texture != null)
			{
				var blitter = filter != null ? filter.Apply() : stage3DProxy.GetTextureBlitter();
				blitter.SetTexture(0, texture);
				stage3DProxy.SetSamplerState(0, 4u | texture.m_mipFilter);
				// A fully opaque sprite with a texture lacking alpha uses ONE/ZERO, which replaces
				// the destination pixels outright.
				if ((alpha >= 1) && !texture.HasAlpha())
				{
					stage3DProxy.SetBlendFactors(Context3DBlendFactorCPP.ONE, Context3DBlendFactorCPP.ZERO);
				}
				else
				{
					stage3DProxy.SetBlendFactors(sourceBlend, destinationBlend);
				}

				// Example: color 0xFF8000 gives red 1, green 128/255 ≈ 0.502 and blue 0.
				blitter.SetColorRGBA(((int)color >> 16 & 0xFF) * s_oneOver255, ((int)color >> 8 & 0xFF) * s_oneOver255, ((int)color >> 0 & 0xFF) * s_oneOver255, alpha);

				// The source rect is the fraction of the texture covered by the image, capped at
				// 1; for example, a 100x60 image in a 128x64 texture samples 0.78125 by 0.9375.
				var scaleX = _root.Math.min(m_width / texture.GetWidth(), 1);
				var scaleY = _root.Math.min(m_height / texture.GetHeight(), 1);
				blitter.SetSrcRectCoords(0, 0, 0, scaleX, scaleY);

				// Transform returns the corners in x,y and z,w, so the destination size is their
				// difference.
				var clip = RxUI3DObject.Transform(0, 0, width, height);
				blitter.SetDstRectCoords(clip.x, clip.y, clip.z - clip.x, clip.w - clip.y);
				blitter.Render(stage3DProxy);
			}
			base.Render3D(stage3DProxy);
		} // Render3D()
    } // class RxUI3DSprite
}
