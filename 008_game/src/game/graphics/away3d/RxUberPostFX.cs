using _root;
using away3d;
using flash.display;
using flash.geom;
using engine.core;
using engine.graphics;
using engine.graphics.postfx;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.profile;
using PlayScript.DynamicRuntime;

namespace game.graphics.away3d
{
	/// <summary>
	/// The full-screen finishing pass: the scene is reduced through a chain of half-size targets
	/// (the first keeping only what is brighter than the bloom threshold, each optionally
	/// blurred), then one composite draw combines the scene (weighted by the base weight), the
	/// bloom (scaled by the bloom scale) and the colour lookup table, with saturation and
	/// brightness, into the destination; the radial blur and vignette follow. The minimal mode
	/// skips the bloom chain.
	/// </summary>
	public class RxUberPostFX : _root.Object
	{
		private RxDualProfiler m_profiler;
		private RxRadialPostFX m_radialPostFX;

		private RxColorBlitter m_colorBlitter;
		private RxFilter m_thresholdFilter;
		private RxFilter m_downsampleFilter;
		private RxFilter m_blurFilterH;
		private RxFilter m_blurFilterV;
		private RxFilter m_compositeFilter;

		private Vector<RxRenderTarget> m_downsampleTargets;
		private Vector<RxRenderTarget> m_blurTargets;

		private RxGPUTexture2D m_colorLUT;
		private RxGPUTexture2D m_noiseTexture;

		private double m_bloomThreshold;
		private double m_baseWeight;
		private double m_bloomScale;
		private double m_saturation;
		private double m_brightness;

		private bool m_blurEnabled;
		private uint m_gaussianQualityOnDownsamples;
		private uint m_gaussianQualityOnBlurs;
		private int m_numDownsamples;
		private bool m_minimalMode;

		public RxUberPostFX(RxDualProfiler profiler)
		{
			m_profiler = profiler;
			m_radialPostFX = new RxRadialPostFX();

			m_downsampleTargets = new Vector<RxRenderTarget>(0, false);
			m_blurTargets = new Vector<RxRenderTarget>(0, false);

			m_colorLUT = null;
			m_noiseTexture = null;

			// Defaults leave the scene unchanged: full base, no bloom, neutral colour.
			m_bloomThreshold = 1.0;
			m_baseWeight = 1.0;
			m_bloomScale = 0.0;
			m_saturation = 0.0;
			m_brightness = 0.0;

			m_blurEnabled = true;
			m_gaussianQualityOnDownsamples = 7;
			m_gaussianQualityOnBlurs = 0;
			m_numDownsamples = -1;
			m_minimalMode = false;
		}

		//-----------------------------------------------------------
		// setup
		//-----------------------------------------------------------

		/// <summary>
		/// Makes numDownsamples targets, each half the size of the one before (the first half the
		/// scene size); with doExtraBlurs each also gets a same-size target for two-pass blurs. A
		/// size of 0 is set later by Resize. A count of -1 (render targets off) makes none.
		/// </summary>
		public virtual void CreateRenderTargets(Stage3DProxy stage3DProxy, uint width, uint height, uint numDownsamples, bool doExtraBlurs)
		{
			DeleteRenderTargets();
			for (int i = 0; i < (int)numDownsamples; ++i)
			{
				uint w = width >> (i + 1);
				uint h = height >> (i + 1);
				m_downsampleTargets.push(CreateTarget(stage3DProxy, w, h));
				if (doExtraBlurs)
				{
					m_blurTargets.push(CreateTarget(stage3DProxy, w, h));
				}
			}
		}

		/// <summary>
		/// The colour blitter used for viewport clears, and the bloom, blur and copy filters.
		/// </summary>
		public virtual void CreateFilters(Stage3DProxy stage3DProxy)
		{
			m_colorBlitter = new RxColorBlitter();
			m_colorBlitter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_solid_color.psh", 0);

			m_thresholdFilter = new RxFilter();
			m_thresholdFilter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_bloom_threshold.psh", 1);

			m_downsampleFilter = new RxFilter();
			m_downsampleFilter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_texture_tint.psh", 1);

			m_blurFilterH = new RxFilter();
			m_blurFilterH.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_gaussian_h.psh", 1);

			m_blurFilterV = new RxFilter();
			m_blurFilterV.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "filter_gaussian_v.psh", 1);
		}

		/// <summary>
		/// The composite program: scene, bloom, colour lookup table and noise on samplers 0 to 3.
		/// </summary>
		public virtual void CreateShaders(Stage3DProxy stage3DProxy)
		{
			m_compositeFilter = new RxFilter();
			m_compositeFilter.CreateFromURLs(stage3DProxy, "filter_texc1.vsh", "uberpostfx.psh", 4);
		}

		/// <summary>
		/// Fits the downsample chain to a scene of width x height.
		/// </summary>
		public virtual void Resize(Stage3DProxy stage3DProxy, uint width, uint height)
		{
			for (int i = 0; i < m_downsampleTargets.length; ++i)
			{
				uint w = width >> (i + 1);
				uint h = height >> (i + 1);
				if (w < 1) w = 1;
				if (h < 1) h = 1;
				ResizeTarget(stage3DProxy, m_downsampleTargets, i, w, h);
				if (i < m_blurTargets.length)
				{
					ResizeTarget(stage3DProxy, m_blurTargets, i, w, h);
				}
			}
		}

		/// <summary>
		/// Reads the scene's postfx settings: bloomThreshold, baseWeight, bloomScale, saturation
		/// and brightness. Missing attributes keep their values.
		/// </summary>
		public virtual void ParseFromXML(XMLList xmlList)
		{
			if (xmlList == null || xmlList.length() == 0)
			{
				return;
			}
			m_bloomThreshold = ReadNumber(xmlList, "bloomThreshold", m_bloomThreshold);
			m_baseWeight = ReadNumber(xmlList, "baseWeight", m_baseWeight);
			m_bloomScale = ReadNumber(xmlList, "bloomScale", m_bloomScale);
			m_saturation = ReadNumber(xmlList, "saturation", m_saturation);
			m_brightness = ReadNumber(xmlList, "brightness", m_brightness);
		}

		//-----------------------------------------------------------
		// rendering
		//-----------------------------------------------------------

		/// <summary>
		/// Renders src through the whole chain into dst (the back buffer when null), clearing it
		/// first when clear is set; a scissor rect (back-buffer pixels) limits the final draws.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy, RxRenderTarget dst, RxRenderTarget src, bool clear, Rectangle scissorRect)
		{
			if (src == null)
			{
				return;
			}
			if (m_profiler != null) m_profiler.Start("UberPostFX");

			// Bloom chain
			RxRenderTarget bloom = null;
			if (!m_minimalMode && m_bloomScale != 0.0 && m_downsampleTargets.length > 0)
			{
				bloom = RenderBloom(stage3DProxy, src);
			}

			// Composite into the destination
			if (dst != null)
			{
				dst.BindAsRenderTarget(stage3DProxy, false, 0, clear ? 7u : 0u, false);
			}
			else
			{
				stage3DProxy.SetRenderTarget(null, false, 0, 0, false);
				if (clear)
				{
					stage3DProxy.Clear(0, 0, 0, 0, 1, 0, 7);
				}
				stage3DProxy.SetScissorRect(0, 0, stage3DProxy.backBufferWidth, stage3DProxy.backBufferHeight);
			}
			if (scissorRect != null)
			{
				stage3DProxy.SetScissorRect(scissorRect.x, scissorRect.y, scissorRect.width, scissorRect.height);
			}

			stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
			RxFilter composite = (m_compositeFilter != null) ? m_compositeFilter : m_downsampleFilter;
			if (composite != null)
			{
				composite.SetDstRect(null);
				composite.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
				composite.SetDepth(0.0);
				composite.SetTexture(1, bloom != null ? (RxGPUTextureBase)bloom.GetTexture() : stage3DProxy.GetNullTexture2D());
				composite.SetSrcRect(1, bloom != null ? bloom.GetNormalizedViewportRect() : null);
				composite.SetTexture(2, m_colorLUT != null ? (RxGPUTextureBase)m_colorLUT : stage3DProxy.GetNullTexture2D());
				composite.SetTexture(3, m_noiseTexture != null ? (RxGPUTextureBase)m_noiseTexture : stage3DProxy.GetNullTexture2D());
				stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR);
				stage3DProxy.SetSamplerState(1, Stage3DProxy.SAMPLER_FILTER_LINEAR);
				stage3DProxy.SetSamplerState(2, Stage3DProxy.SAMPLER_FILTER_LINEAR);
				stage3DProxy.SetSamplerState(3, Stage3DProxy.SAMPLER_WRAP_UV);
				SetCompositeConstants(stage3DProxy);
				composite.Filter(stage3DProxy, null, src);
				stage3DProxy.UnbindTextures(0, 4);
			}

			if (!m_radialPostFX.IsBlurIdentity())
			{
				m_radialPostFX.RenderBlur(stage3DProxy, src);
			}
			if (!m_radialPostFX.IsVignetteIdentity())
			{
				m_radialPostFX.RenderVignette(stage3DProxy);
			}

			if (m_profiler != null) m_profiler.End("UberPostFX");
		}

		//-----------------------------------------------------------
		// accessors
		//-----------------------------------------------------------

		public virtual RxRadialPostFX GetRadialPostFX() { return m_radialPostFX; }

		public virtual RxColorBlitter GetColorBlitter() { return m_colorBlitter; }

		/// <summary>
		/// Takes a reference to the new table and gives back the one to the old.
		/// </summary>
		public virtual void SetColorLUT(RxGPUTexture2D colorLUT, Stage3DProxy stage3DProxy)
		{
			m_colorLUT = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_colorLUT, colorLUT);
		}

		public virtual RxGPUTexture2D GetColorLUT() { return m_colorLUT; }

		/// <summary>
		/// A lookup table that maps every colour to itself: dim blue slices of dim x dim texels
		/// side by side (red across a slice, green down it).
		/// </summary>
		public virtual void CreateIdentityLUT(Stage3DProxy stage3DProxy, uint dim)
		{
			if (dim < 2) dim = 2;
			BitmapData bitmap = new BitmapData((int)(dim * dim), (int)dim, false, 0xFF000000);
			double scale = 255.0 / (dim - 1);
			for (uint b = 0; b < dim; ++b)
			{
				for (uint g = 0; g < dim; ++g)
				{
					for (uint r = 0; r < dim; ++r)
					{
						uint color = 0xFF000000u | ((uint)(r * scale + 0.5) << 16) | ((uint)(g * scale + 0.5) << 8) | (uint)(b * scale + 0.5);
						bitmap.setPixel32((int)(b * dim + r), (int)g, color);
					}
				}
			}
			RxGPUTexture2D lut = new RxGPUTexture2D();
			lut.CreateFromBitmapData(stage3DProxy, bitmap, RxGPUTextureBase.TEXTURE_FORMAT_BGRA8888, null);
			SetColorLUT(lut, stage3DProxy);
			// SetColorLUT took its own reference.
			lut.Release();
		}

		public virtual void SetNoiseTexture(RxGPUTexture2D noiseTexture)
		{
			m_noiseTexture = (RxGPUTexture2D)RxGPUResource.ChangeRefs(m_noiseTexture, noiseTexture);
			m_radialPostFX.SetNoiseTexture(noiseTexture);
		}

		public virtual void SetBloomThreshold(double value) { m_bloomThreshold = value; }
		public virtual double GetBloomThreshold() { return m_bloomThreshold; }
		public virtual void SetBaseWeight(double value) { m_baseWeight = value; }
		public virtual double GetBaseWeight() { return m_baseWeight; }
		public virtual void SetBloomScale(double value) { m_bloomScale = value; }
		public virtual double GetBloomScale() { return m_bloomScale; }
		public virtual void SetSaturation(double value) { m_saturation = value; }
		public virtual double GetSaturation() { return m_saturation; }
		public virtual void SetBrightness(double value) { m_brightness = value; }
		public virtual double GetBrightness() { return m_brightness; }

		public virtual void EnableBlur(bool enable) { m_blurEnabled = enable; }

		/// <summary>
		/// Gaussian taps used when reducing (0 turns the blur of the reduction off).
		/// </summary>
		public virtual void SetGaussianFilterQualityOnDownsamples(uint quality) { m_gaussianQualityOnDownsamples = quality; }
		public virtual uint GetGaussianFilterQualityOnDownsamples() { return m_gaussianQualityOnDownsamples; }

		/// <summary>
		/// Gaussian taps of the extra blur passes (0 turns them off).
		/// </summary>
		public virtual void SetGaussianFilterQualityOnBlurs(uint quality) { m_gaussianQualityOnBlurs = quality; }
		public virtual uint GetGaussianFilterQualityOnBlurs() { return m_gaussianQualityOnBlurs; }

		/// <summary>
		/// The preset number of reductions; -1 lets the renderer choose.
		/// </summary>
		public virtual void SetNumDownsamples(int numDownsamples) { m_numDownsamples = numDownsamples; }
		public virtual int GetNumDownsamples() { return m_numDownsamples; }

		public virtual void SetMinimalMode(bool minimal) { m_minimalMode = minimal; }

		//-----------------------------------------------------------
		// private
		//-----------------------------------------------------------

		private RxRenderTarget RenderBloom(Stage3DProxy stage3DProxy, RxRenderTarget src)
		{
			stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
			stage3DProxy.SetDepthTest(false, Stage3DProxy.COMPARE_MODE_ALWAYS);

			RxRenderTarget previous = src;
			for (int i = 0; i < m_downsampleTargets.length; ++i)
			{
				RxRenderTarget target = m_downsampleTargets[i];
				// The first step keeps only what is brighter than the threshold; later steps
				// halve the size again.
				RxFilter filter = (i == 0) ? m_thresholdFilter : m_downsampleFilter;
				filter.SetDstRect(target.GetNormalizedViewportRect());
				filter.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
				filter.SetDepth(0.0);
				stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR);
				if (i == 0)
				{
					stage3DProxy.fsConstBuffer.SetFloat4(1, m_bloomThreshold, 0.0, 0.0, 0.0);
					stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 1, 1);
				}
				filter.Filter(stage3DProxy, target, previous);

				bool blur = m_blurEnabled && m_gaussianQualityOnDownsamples != 0;
				if (blur && i < m_blurTargets.length)
				{
					Blur(stage3DProxy, target, m_blurTargets[i], m_gaussianQualityOnDownsamples);
					if (m_gaussianQualityOnBlurs != 0)
					{
						Blur(stage3DProxy, target, m_blurTargets[i], m_gaussianQualityOnBlurs);
					}
				}
				previous = target;
			}
			stage3DProxy.UnbindTextures(0, 1);
			return previous;
		}

		/// <summary>
		/// Two-pass gaussian blur of target through temp and back; quality is the number of taps.
		/// </summary>
		private void Blur(Stage3DProxy stage3DProxy, RxRenderTarget target, RxRenderTarget temp, uint quality)
		{
			double texelX = target.GetTextureWidth() > 0 ? 1.0 / target.GetTextureWidth() : 0.0;
			double texelY = target.GetTextureHeight() > 0 ? 1.0 / target.GetTextureHeight() : 0.0;

			m_blurFilterH.SetDstRect(temp.GetNormalizedViewportRect());
			m_blurFilterH.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
			stage3DProxy.fsConstBuffer.SetFloat4(1, texelX, 0.0, quality, 0.0);
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 1, 1);
			m_blurFilterH.Filter(stage3DProxy, temp, target);

			m_blurFilterV.SetDstRect(target.GetNormalizedViewportRect());
			m_blurFilterV.SetColorRGBA(1.0, 1.0, 1.0, 1.0);
			stage3DProxy.fsConstBuffer.SetFloat4(1, 0.0, texelY, quality, 0.0);
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 1, 1);
			m_blurFilterV.Filter(stage3DProxy, target, temp);
		}

		/// <summary>
		/// Fragment registers 1 and 2 of the composite: (base weight, bloom scale, saturation,
		/// brightness) and (lookup table size, its reciprocal, threshold, 0).
		/// </summary>
		private void SetCompositeConstants(Stage3DProxy stage3DProxy)
		{
			double lutSize = (m_colorLUT != null) ? m_colorLUT.GetHeight() : 0;
			stage3DProxy.fsConstBuffer.SetFloat4(1, m_baseWeight, m_bloomScale, m_saturation, m_brightness);
			stage3DProxy.fsConstBuffer.SetFloat4(2, lutSize, lutSize > 0 ? 1.0 / lutSize : 0.0, m_bloomThreshold, 0.0);
			stage3DProxy.fsConstBuffer.BindForFragmentShader(stage3DProxy, 1, 2);
		}

		private static RxRenderTarget CreateTarget(Stage3DProxy stage3DProxy, uint width, uint height)
		{
			RxRenderTarget target = new RxRenderTarget();
			target.Create(stage3DProxy, width, height, RxGPUTextureBase.TEXTURE_FORMAT_BGRA8888);
			return target;
		}

		private static void ResizeTarget(Stage3DProxy stage3DProxy, Vector<RxRenderTarget> targets, int index, uint width, uint height)
		{
			RxRenderTarget target = targets[index];
			// A target made at size 0 has no texture to resize, so it is made again.
			if (target.GetTexture() == null || target.GetTextureWidth() == 0 || target.GetTextureHeight() == 0)
			{
				target.Delete();
				targets[index] = CreateTarget(stage3DProxy, width, height);
			}
			else
			{
				target.Resize(stage3DProxy, width, height);
			}
		}

		private void DeleteRenderTargets()
		{
			for (int i = 0; i < m_downsampleTargets.length; ++i)
			{
				m_downsampleTargets[i].Delete();
			}
			for (int i = 0; i < m_blurTargets.length; ++i)
			{
				m_blurTargets[i].Delete();
			}
			m_downsampleTargets.length = 0;
			m_blurTargets.length = 0;
		}

		private static double ReadNumber(XMLList xmlList, string name, double current)
		{
			string value = PSConverter.ImplicitToString((object)xmlList[E4X.Elements(E4X.Attribute(name))]);
			return string.IsNullOrEmpty(value) ? current : PSConverter.ToNumber(value);
		}
	}
}
