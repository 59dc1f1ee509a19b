/*
 * Describes the font, pixel size, color and smoothing used for a range of characters given by
 * startIndex and endIndex. The point size is either a default or an auto-scaled override. Setting
 * it maps the size through the current locale to a pixel size, and a pixel-size change recomputes
 * the smoothing factor from the font type and the effective point size.
 */
using System;
using game.localization;
using engine.asset;
using engine.graphics.font;
using engine.math;
using PlayScript;

using PlayScript.Expando;
using PlayScript.DynamicRuntime;
using game.asset;
using game.ui3d.controls;

namespace game.ui3d.util
{
	public class RxTextStyle : global::_root.Object
	{
		private double m_smoothing = double.NaN;

		public int startIndex;

		public int endIndex;

		public RxVector4 color;

		protected string m_fontType;

		private RxBitmapFont m_font;

		private int m_sizePx;

		private int m_originalPointSize;

		private int m_autoScaledPointSize;

		public RxTextStyle(int sIdx, int eIdx)
		{
			startIndex = sIdx;
			endIndex = eIdx;
			m_fontType = null;
			m_sizePx = -1;
			// -1 marks smoothing as not yet computed, so the first sizePx assignment computes it
			// even when the size is unchanged.
			m_smoothing = -1;
			color = null;
		}

		public virtual string fontType
		{
			get
			{
		 		return m_fontType;
			}

			set
			{
				var locale = RxLocalizationManager.GetLocale();
				var bitmapFontsCSV = RxGlobalAssets.s_bitmapFontsCSV;
				var fontTypesCSV = RxGlobalAssets.s_fontTypesCSV;

				// A font type that does not exist is ignored, and the previous font and type are
				// kept.
				if (RxBitmapFont.FontExists(value, fontTypesCSV))
				{
					m_font = RxBitmapFont.LoadForStyle(value, locale, bitmapFontsCSV);
					m_fontType = value;
				}
			}
		}

		public virtual RxBitmapFont font
		{
			get
			{
		 		return m_font;
			}

			set
			{
				m_font = value;
			}
		}

		public virtual int sizePx
		{
			get
			{
		 		return m_sizePx;
			}

			set
			{
				if (m_sizePx != value || m_smoothing < 0)
				{
					m_sizePx = value;
					this.UpdateSmoothing();
				}
			}
		}

		public virtual int pointSize
		{
			get
			{
		 		// -1 means there is no auto-scaled size. The constructor leaves this field at 0,
		 		// so until SetPointSize runs with isDefaultSize this returns 0.
		 		return m_autoScaledPointSize != -1 ? m_autoScaledPointSize : m_originalPointSize;
			}
		}

		public virtual double smoothing
		{
			get
			{
		 		return m_smoothing;
			}
		}

		public virtual void SetPointSize(uint value, bool isDefaultSize = true)
		{
			if (isDefaultSize)
			{
				m_originalPointSize = (int)value;
				// A new default size removes any auto-scaled override.
				m_autoScaledPointSize = -1;
			}
			else
			{
				m_autoScaledPointSize = (int)value;
			}

			// Uses the effective point size, so an override set with isDefaultSize false drives
			// the pixel size.
			var mappedFontSize = RxTextLabel.GetMappedFontSize(RxLocalizationManager.GetLocale(), this.pointSize);
			sizePx = RxTextLabel.PointSizeToPixelSize(mappedFontSize);
		}

		public virtual void UpdateSmoothing()
		{
			m_smoothing = RxTextLabel.GetSmoothingFactorForPointSize(m_fontType, this.pointSize);
		}

		public virtual void CopyFrom(RxTextStyle other)
		{
			m_fontType = other.m_fontType;
			m_font = other.m_font;
			if (other.color != null)
			{
				if (color == null)
				{
					color = new RxVector4();
				}
				color.Copy(other.color);
			}
			else
			{
				color = null;
			}
			m_originalPointSize = other.m_originalPointSize;
			m_autoScaledPointSize = other.m_autoScaledPointSize;
			// Copying the type and point sizes does not recompute smoothing, so it is marked stale
			// to make the sizePx assignment recompute it even when the sizes are equal.
			m_smoothing = -1;
			this.sizePx = other.sizePx;
		}
	}
}
