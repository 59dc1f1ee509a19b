/*
 * Lays out and draws a text label as one GPU sprite per glyph, taken from a bitmap font atlas,
 * with line breaking, alignment and sizing done by hand. Setters only record values and flag the
 * metrics or styles as stale. Render then rebuilds the layout through ValidateLineMetrics,
 * CalculateMetrics and AutoSizeFontIfNecessary, reapplies colors through UpdateStyles, and
 * recomputes each glyph's matrix. The per-character sprite data lives in RxTextLineMetrics, and
 * the Validate* overrides copy the label's alpha, color matrix, clip rect, visibility and depth
 * onto every glyph sprite and its optional shadow sprite. Markup in htmlText becomes RxTextStyle
 * ranges that choose font, size and color per character, and locale ids are resolved through
 * RxLocalizationManager with a locale-change callback that is kept only while the label is on
 * stage. The static scratch fields are shared by every label, so one layout pass must finish
 * before another one uses them.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using flash.display;
using flash.events;
using flash.geom;
using flash.text;
using engine.asset;
using engine.core;
using engine.graphics.font;
using engine.math;
using game.asset;
using game.localization;
using game.ui.utils;
using game.ui.events;
using game.ui3d.core;
using game.ui3d.graphics;
using game.ui3d.graphics.utils;
using game.ui3d.util;
using _AS3_RxTextLabelPrimitive_1227;
using Math = System.Math;
using _root;
using String = System.String;
using Array = _root.Array;


namespace game.ui3d.controls
{
	public class RxTextLabelPrimitive : RxTextLabel
	{
		
		/// <summary>
		/// Floor for automatic shrinking. AutoSizeFontIfNecessary skips shrinking when the smallest
		/// point size is already 11 or less, and it stops reducing once that size reaches 11.
		/// </summary>
		private const int MIN_POINT_SIZE = 11;
		public const string ALIGN_LEFT = "left";
		public const string ALIGN_CENTER = "center";
		public const string ALIGN_RIGHT = "right";
		
		/// <summary>
		/// Pen position shared by all labels. CalculateMetrics and Render reset it at the start of
		/// each line and advance it by each glyph's xadvance times the current scale.
		/// </summary>
		private static double s_cursorX = 0.0;
		/// <summary>
		/// Scratch matrix that is rebuilt for each glyph in Render and then handed to
		/// SetCharacterMatrix or SetCharacterShadowMatrix.
		/// </summary>
		private static RxMatrix2D s_tmpMat = new RxMatrix2D();
		/// <summary>
		/// Scratch bounds for the characters of the line being laid out, indexed by position within
		/// that line. The line-breaking search reads it backwards, and GetTempCharBounds grows it
		/// lazily.
		/// </summary>
		private static Vector<CharBounds> s_charList;
		/// <summary>
		/// Scratch color. Despite its name, UpdateStyles also uses it for the main glyph color, and
		/// ValidateColorMatrix uses it for the final text color.
		/// </summary>
		private static RxVector4 s_tmpShadowColor = new RxVector4();
		private static RxVector4 s_tmpGlowColor = new RxVector4();
		
		/// <summary>
		/// Source text as set by the caller. The text getter returns this value, never the
		/// truncated version.
		/// </summary>
		private string m_text;
		/// <summary>
		/// Text that is actually laid out. It starts equal to m_text, and AutoSizeFontIfNecessary
		/// may replace it with a prefix followed by "...".
		/// </summary>
		protected string m_displayText;
		protected string m_fontType;
		private RxBitmapFont m_font;
		/// <summary>
		/// -1 means no size has been set. SetText restores this size, which undoes any automatic
		/// shrinking.
		/// </summary>
		private int m_originalPointSize = -1;
		/// <summary>
		/// Locale-mapped pixel size. Dividing it by m_font.size gives the scale applied to glyph
		/// metrics.
		/// </summary>
		protected int m_pixelSize;
		/// <summary>
		/// -1 means no auto-scaled size is active. The pointSize getter returns this value in
		/// preference to the original size.
		/// </summary>
		private int m_autoScaledPointSize = -1;
		private bool m_multiline;
		private string m_alignment = ALIGN_LEFT;
		private bool m_wordWrap = true;
		private double m_minWidth;
		/// <summary>
		/// NaN means no maximum. It only limits wrapping and shrinking when it is a number.
		/// </summary>
		private double m_maxWidth = double.NaN;
		/// <summary>
		/// A value of 0 or less disables the line-count test in AutoSizeFontIfNecessary.
		/// </summary>
		protected int m_maxLines;
		protected bool m_sizeFontToFit;
		/// <summary>
		/// One entry per laid-out line. Each entry owns the sprites, matrices and styles of that
		/// line's glyphs.
		/// </summary>
		private Vector<RxTextLineMetrics> m_lineMetrics = new Vector<RxTextLineMetrics>();
		/// <summary>
		/// Starts true, so the first Render after the font loads builds the layout.
		/// </summary>
		private bool m_metricsInvalidated = true;
		/// <summary>
		/// Default smoothing, used until CalculateSmoothingFactor replaces it. It applies to every
		/// glyph that has no loaded style font.
		/// </summary>
		private double m_smoothingFactor = 0.4;
		protected string m_localeId;
		protected Array m_localeParams;
		protected string m_currentLocale;
		/// <summary>
		/// Handler registered with RxLocalizationManager, kept so RemoveLocaleListeners can
		/// unregister that exact delegate.
		/// </summary>
		protected Delegate m_onLocaleChangedCallback;
		
		/// <summary>
		/// When set, the next Render pushes color, glow, alpha and outline settings to every glyph
		/// through UpdateStyles.
		/// </summary>
		protected bool m_styleChanged;
		protected bool m_glowIsOutline;
		protected uint m_glowColor;
		protected double m_glowStrength;
		protected bool m_hasShadow;
		protected uint m_shadowColor;
		protected double m_shadowAlpha;
		protected double m_shadowBlur;
		protected Point m_shadowOffset;
		protected bool m_showStrikethrough;
		/// <summary>
		/// Character ranges produced by ProcessHTMLStyles. While m_useHTML is set, CalculateMetrics
		/// skips any character that falls outside every range.
		/// </summary>
		protected Vector<RxTextStyle> m_textStyles;
		protected bool m_useHTML;
		private Vector<RxShape> m_strikeThroughs;
		private uint m_strikethroughColor;
		private double m_strikethroughHeight = 3;
		
		/// <summary>
		/// Sets up the label as a text render component on the indicator sort layer, with mouse
		/// input off. The style flag starts set so the first layout also receives colors.
		/// </summary>
		public RxTextLabelPrimitive()
		{
			mouseChildren = false;
			mouseEnabled = false;
			
			m_measuredWidth = 0;
			m_measuredHeight = 0;
			
			m_styleChanged = true;
			m_gpuVars.type = (uint)UIRenderComponentType.TYPE_TEXT;
			SetZSortLayer((int)ZSortLayer.INDICATORS);
		}
		
		/// <summary>
		/// Reading returns m_text. Writing goes through SetText, so the font is checked and, for
		/// plain text, the point size is reset.
		/// </summary>
		public override string text
		{
			get { return m_text; }
			set { SetText(value); }
		}

		/// <summary>
		/// Only flags glyph vertex sets for a matrix refresh. The glyph matrices themselves are
		/// recomputed in Render when the render state asks for a matrix update.
		/// </summary>
		public override RxMatrix2D concatenatedMatrix
		{
			set
			{
				base.concatenatedMatrix = value;
				foreach (var lineMetrics in m_lineMetrics)
				{
					for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
					{
						RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
						if (charGpuVars.vertexSet != null)
						{
							charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.MATRIX));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// CalculateMetrics compares this value against the ALIGN_ constants. Any value other than
		/// center or right leaves lines unshifted.
		/// </summary>
		public override string alignment
		{
			get { return m_alignment; }
			set
			{
				m_alignment = value;
				InvalidateMetrics();
			}
		}
		
		/// <summary>
		/// True when no explicit width is set (m_width is NaN). In that case the label takes its
		/// width from the measured text.
		/// </summary>
		public override bool autoSize
		{
			get { return isNaN_fn.isNaN(m_width); }
		}
		
		/// <summary>
		/// Enables wrapping at the clamped width in CalculateMetrics. In AutoSizeFontIfNecessary it
		/// also switches the fit test from width to line count.
		/// </summary>
		public override bool multiline
		{
			get { return m_multiline; }
			set
			{
				m_multiline = value;
				InvalidateMetrics();
			}
		}
		
		public override bool wordWrap
		{
			get { return m_wordWrap; }
			set
			{
				m_wordWrap = value;
				InvalidateMetrics();
			}
		}
		
		public override int numLines
		{
			// Counts laid-out lines, so the value is current only after Render has validated the
			// metrics.
			get { return PSConverter.ToInt(m_lineMetrics == null ? 0 : m_lineMetrics.length); }
		}
		
		public override uint pointSize
		{
			// An auto-scaled size set during shrinking wins over the default size. Before any size
			// is set, the -1 sentinel is cast to uint.
			get { return (uint)(m_autoScaledPointSize != -1 ? m_autoScaledPointSize : m_originalPointSize); }
			set { SetPointSize(value); }
		}
		
		public override double width
		{
			// An explicit width is scaled by scaleX here. The measured width returned otherwise
			// has already had scaleX applied at the end of CalculateMetrics.
			get { return !isNaN_fn.isNaN(m_width) ? m_width * scaleX : m_measuredWidth; }
			set
			{
				// A negative width is logged but still stored.
				if (value < 0)
				{
					RxLog.Error("Element width set to a value less than zero", new
					{
						name = name,
						value = value
					});
				}
				if (m_width != value)
				{
					m_width = value;
					InvalidateMetrics();
				}
			}
		}
		
		/// <summary>
		/// Width used by UpdateBounds: the explicit width without scaleX, or else m_measuredWidth
		/// as CalculateMetrics left it.
		/// </summary>
		private double _width { get { return !isNaN_fn.isNaN(m_width) ? m_width : m_measuredWidth; } }
		
		public override double maxWidth
		{
			get { return m_maxWidth; }
			set
			{
				m_maxWidth = value;
				InvalidateMetrics();
			}
		}
		
		public override double minWidth
		{
			get { return m_minWidth; }
			set
			{
				m_minWidth = value;
				InvalidateMetrics();
			}
		}

		public override double height
		{
			// There is no setter here. Like width, an explicit height is scaled by scaleY, and
			// otherwise the measured height is returned.
			get { return !isNaN_fn.isNaN(m_height) ? m_height * scaleY : m_measuredHeight; }
		}
		
		private double _height { get { return !isNaN_fn.isNaN(m_height) ? m_height : m_measuredHeight; } }
		
		public override string htmlText
		{
			set
			{
				// Null clears both text strings but leaves m_useHTML and the existing style ranges
				// untouched, and it does not invalidate the layout.
				if (value == null)
				{
					m_text = string.Empty;
					m_displayText = m_text;
					return;
				}
				
				// Replaces each <br>, <br/> or <br /> and any whitespace around it with a single
				// newline. For example, "A <br/> B" becomes "A\nB".
				string stripWhitespaceSurroundingBR = value.replace(new RegExp(@"\s*<br\s*/?>\s*", "g"), "\n");
				// The comparison uses the converted string, so setting the same markup again does
				// no parsing.
				if (stripWhitespaceSurroundingBR == m_text)
				{
					// no changes to be made
					return;
				}
				m_text = stripWhitespaceSurroundingBR;
				m_displayText = m_text;
				
				// flags to update
				m_useHTML = true;
				m_styleChanged = true;
				// Rebuilds m_textStyles from the new text. ProcessHTMLStyles ends by invalidating
				// the metrics.
				ProcessHTMLStyles();
			}
		}

		public override bool useHTMLText
		{
			// Only sets the flag. The current text is not parsed again until htmlText or text is
			// assigned.
			set { m_useHTML = value; }
		}
		
		public virtual bool glowIsOutline
		{
			get { return m_glowIsOutline; }
			set
			{
				// Each glow setter marks the style stale only when the value actually changes.
				// Nothing here touches layout.
				if (m_glowIsOutline != value)
				{
					m_glowIsOutline = value;
					m_styleChanged = true;
				}
			}
		}
		
		public virtual uint glowColor
		{
			get { return m_glowColor; }
			set
			{
				if (m_glowColor != value)
				{
					m_glowColor = value;
					m_styleChanged = true;
				}
			}
		}
		
		public virtual double glowStrength
		{
			get { return m_glowStrength; }
			set
			{
				if (m_glowStrength != value)
				{
					m_glowStrength = value;
					m_styleChanged = true;
				}
			}
		}
		
		public virtual uint shadowColor
		{
			get { return m_shadowColor; }
			set
			{
				// Compares through the getter. Any shadow setter turns the shadow on through
				// SetHasShadow, and none of them turns it off.
				if (shadowColor != value)
				{
					m_shadowColor = value;
					SetHasShadow(true);
					m_styleChanged = true;
				}
			}
		}
		
		public virtual double shadowAlpha
		{
			get { return m_shadowAlpha; }
			set
			{
				if (m_shadowAlpha != value)
				{
					m_shadowAlpha = value;
					SetHasShadow(true);
					m_styleChanged = true;
					// Alpha also feeds into ValidateAlpha, so the visibility state is invalidated
					// as well.
					InvalidateState(State.VISIBILITY);
				}
			}
		}
		
		public virtual double shadowBlur
		{
			get { return m_shadowBlur; }
			set
			{
				if (m_shadowBlur != value)
				{
					m_shadowBlur = value;
					SetHasShadow(true);
					m_styleChanged = true;
				}
			}
		}

		public virtual Point shadowOffset
		{
			get
			{
				// Created on first read at (0,0). Render reads it for every shadowed glyph.
				if (m_shadowOffset == null)
				{
					m_shadowOffset = new Point();
				}
				return m_shadowOffset;
			}
			set
			{
				if (m_shadowOffset == null)
				{
					m_shadowOffset = new Point();
				}
				// Copies the coordinates into the label's own Point rather than keeping the
				// caller's object. The style is marked stale even when the values are equal.
				m_shadowOffset.x = value.x;
				m_shadowOffset.y = value.y;
				m_styleChanged = true;
				SetHasShadow(true);
			}
		}

		public override void SetText(string value)
		{
			// Resolves which font name the current locale needs for this font type. If the loaded
			// font differs, or none is loaded yet, it is reloaded at the original point size
			// before the text is compared.
			string locale = RxLocalizationManager.GetLocale();
			RxAssetCSV csv = RxGlobalAssets.s_bitmapFontsCSV;
			string fontName = RxBitmapFont.GetFontNameForTypeAndLocale(csv, m_fontType, locale);
			if (m_font == null || m_font.name != fontName)
			{
				SetFont(m_fontType, m_originalPointSize);
			}

			// For HTML, the comparison is against m_text after the <br> conversion, while value is
			// still raw.
			if (text != value)
			{
				if (m_useHTML)
				{
					// The HTML path goes through the setter so the style ranges are rebuilt.
					htmlText = value;
				}
				else
				{
					m_text = value;
					m_displayText = m_text;
					// The plain path restores the default size, which clears any size left over
					// from shrinking earlier text.
					pointSize = (uint) m_originalPointSize;
				}
				InvalidateMetrics();
			}
		}

		public override void SetTextToFormattedInt(int value, bool showFreeStringIfZero, int maxPossible = -1, string customLocaleId = null)
		{
			// Picks a locale id and parameters. For example, value 0 with showFreeStringIfZero
			// gives "label_currency_free", while value 5 with maxPossible 10 gives
			// "label_number_with_max" with [5, 10]. A customLocaleId is used only when the free
			// case does not apply.
			if (showFreeStringIfZero && value == 0)
			{
				SetLocaleId("label_currency_free");
			}
			else if (customLocaleId != null)
			{
				SetLocaleId(customLocaleId, Array_fn.Array(value));
			}
			else if (maxPossible == -1)
			{
				SetLocaleId("label_number", Array_fn.Array(value));
			}
			else
			{
				SetLocaleId("label_number_with_max", Array_fn.Array(value, maxPossible));
			}
		}

		public override void SetColor(double r, double g, double b, double a)
		{
			// After the base color changes, every glyph vertex set is flagged for a full refresh.
			base.SetColor(r, g, b, a);
			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
				{
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
					if (charGpuVars.vertexSet != null)
					{
						charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ALL));
					}
				}
			}
		}

		public virtual void SetPointSize(uint pointSize, bool isDefaultSize = true)
		{
			// A default size replaces the original and clears auto-scaling. A non-default size, as
			// set by AutoSizeFontIfNecessary, only records the auto-scaled size, so the original
			// can be restored later.
			if (isDefaultSize)
			{
				m_originalPointSize = (int)pointSize;
				m_autoScaledPointSize = -1;
			}
			else
			{
				m_autoScaledPointSize = (int)pointSize;
			}

			// The point size is mapped per locale and then converted to pixels. That pixel size
			// sets the scale for all glyph metrics.
			int fontSize = GetMappedFontSize(RxLocalizationManager.GetLocale(), (int)pointSize);
			m_pixelSize = PointSizeToPixelSize(fontSize);
			InvalidateMetrics();
			// Runs after the size fields change, because the smoothing lookup reads the pointSize
			// getter and m_fontType.
			CalculateSmoothingFactor();
		}

		public override void SetFont(string fontType, int sizeInPoints = 14, bool isDefaultSize = true)
		{
			// Marks the label uninitialized, so Render skips layout until the font's OnReady
			// callback reaches OnFontLoaded.
			SetInitialized(false);
			// The font type is stored before SetPointSize, because CalculateSmoothingFactor inside
			// it looks up smoothing by m_fontType.
			m_fontType = fontType;
			SetPointSize((uint)sizeInPoints, isDefaultSize);
			string locale = RxLocalizationManager.GetLocale();
			RxAssetCSV csv = RxGlobalAssets.s_bitmapFontsCSV;
			// Loads the font for this type and the current locale. SetText and OnLocaleChanged
			// reach this method again when the locale's font name differs.
			m_font = RxBitmapFont.LoadForStyle(fontType, locale, csv);
			m_font.OnReady(new Action(OnFontLoaded));
			m_styleChanged = true;
			InvalidateMetrics();
		}

		public override void StyleForItemQuality(string quality)
		{
			SetColorFromRGB(RxUIColorUtils.GetTextColorForItemQuality(quality));
		}

		public override string GetLocaleId()
		{
			return m_localeId;
		}

		public override Array GetLocaleParams()
		{
			return m_localeParams;
		}

		public override void SetLocaleId(string localeId, Array localParams = null, bool force = false)
		{
			bool needsUpdate = true;
			string locale = RxLocalizationManager.GetLocale();
			// An update is skipped only when nothing is forced, the id and locale match, and both
			// parameter arrays are non-null, the same length and equal element by element. A null
			// parameter array therefore always refetches the text.
			if (!force && localeId == m_localeId && m_currentLocale == locale && localParams != null && m_localeParams != null &&
					localParams.length == m_localeParams.length)
			{
				needsUpdate = false;
				for (int i = 0; i < localParams.length; i++)
				{
					if (PSBinaryOperation.InequalityObjObj(localParams[i], m_localeParams[i]))
					{
						needsUpdate = true;
						break;
					}
				}
			}

			if (!needsUpdate)
			{
				return;
			}

			m_localeId = localeId;
			m_localeParams = localParams;
			m_currentLocale = locale;
			// A null id unregisters the locale callback, and UpdateTextWithLocalizationId then
			// sets the text to null.
			if (m_localeId == null)
			{
				RemoveLocaleListeners();
			}
			else
			{
				AddLocaleListeners(true);
			}
			UpdateTextWithLocalizationId();
		}
		
		public override void SetSizeFontToFit(bool value)
		{
			m_sizeFontToFit = value;
			// A single-line label must fit on one line. Its shrink test actually compares widths,
			// so the line limit matters only if multiline is switched on later.
			if (value && !multiline)
			{
				m_maxLines = 1; // if the label is single line, then the text must fit on one line
			}
			InvalidateMetrics();
		}

		public override void SetMaxLines(int value, bool sizeFontToFit = false)
		{
			// Stores the limit first. SetSizeFontToFit may then override it to 1 when the label is
			// not multiline.
			m_maxLines = value;
			SetSizeFontToFit(sizeFontToFit);
			InvalidateMetrics();
		}


		protected virtual void UpdateTextWithLocalizationId(bool forceLayout = false)
		{
			// Fetches the localized string with the stored parameters. With no id, null is passed,
			// which clears the text.
			SetText(m_localeId == null ? null : RxLocalizationManager.GetStringByName(m_localeId, m_localeParams));
		}

		/// <summary>
		/// Ready callback for the main font and for fonts named in HTML style tags. It re-enables
		/// layout and forces the layout to be rebuilt.
		/// </summary>
		private void OnFontLoaded()
		{
			SetInitialized(true);
			InvalidateMetrics();
		}

		public override bool IsEmpty()
		{
			// A label with a locale id counts as non-empty even before its string has been
			// resolved.
			return m_localeId == null && (m_text == null || m_text.length == 0);
		}


		public virtual RxBitmapFont GetFont()
		{
			return m_font;
		}

		protected virtual void AddLocaleListeners(bool isLocalized)
		{
			// Removes any previous callback first, so at most one handler is registered.
			// isLocalized selects the handler that refetches the string.
			RemoveLocaleListeners();
			m_onLocaleChangedCallback = isLocalized ? (Delegate)new Action<Event>(OnLocaleChangedLocalizedText) : new Action<Event>(OnLocaleChangedNonLocalizedText);
			RxLocalizationManager.AddLocaleChangeCallback(this, m_onLocaleChangedCallback);
		}

		protected virtual void RemoveLocaleListeners()
		{
			if (m_onLocaleChangedCallback != null)
			{
				RxLocalizationManager.RemoveLocaleChangeCallback(this, m_onLocaleChangedCallback);
				m_onLocaleChangedCallback = null;
			}
		}

		protected virtual void OnLocaleChangedLocalizedText(Event evt)
		{
			OnLocaleChanged(true);
		}

		protected virtual void OnLocaleChangedNonLocalizedText(Event evt)
		{
			OnLocaleChanged(false);
		}

		protected virtual void OnLocaleChanged(bool isLocalized)
		{
			// need to reset the font on a locale change
			SetFont(m_fontType, m_originalPointSize);

			if (isLocalized)
			{
			    // update label, but leave layout if necessary
			    // in some cases, we want the label to be reset and our element updated, but the center is to remain the same
			    if (PSConverter.ToBoolean(m_localeId))
			    {
			        UpdateTextWithLocalizationId();
			    }
			}
		}

		public override void Render(RxUIRenderState renderState, bool layoutOnly)
		{
			RxBitmapFont font = m_font;
			RxTextStyle style = null;

			// Layout and matrix updates wait for the font to load, while children such as
			// strikethrough shapes are still rendered.
			if (IsInitialized())
			{
				if (m_metricsInvalidated)
				{
					// A rebuilt layout creates new glyph entries without matrices, so matrices are
					// forced to update on this pass.
					renderState.updateMatrix = true;
					ValidateLineMetrics();
				}

				if (m_styleChanged)
				{
					UpdateStyles();
					m_styleChanged = false;
				}

				// update all the character matrices for this line (this is where the text size scaling and rotation is calculated)
				if (m_lineMetrics.length > 0 && renderState.updateMatrix)
				{
					// The scale converts font units to pixels. For example, a pixel size of 24
					// with a font size of 48 gives 0.5.
					double scale = (double)m_pixelSize / m_font.size;
					int i = 0;
					// Borrows slot 0 of the shared character list as a scratch rectangle. Layout
					// has already finished, so overwriting it is harmless.
					Rectangle rect = GetTempCharBounds(0).bounds;
					for (int j = 0; j < m_lineMetrics.length; j++)
					{
						var lineMetrics = m_lineMetrics[j];
						
						// Each line starts at the x offset chosen by alignment in
						// CalculateMetrics.
						s_cursorX = lineMetrics.x;
						var len = lineMetrics.numCharacters;
						uint previousCharCode = 0;
						for (i = 0; i < len; ++i)
						{
							uint charCode = (uint)lineMetrics.CharCodeAt(i);
							uint lastCharCode = previousCharCode;
							previousCharCode = charCode;

							// In HTML mode each glyph uses its own style's font and pixel size.
							// The main font is used when the style has no loaded font.
							if (m_useHTML)
							{
								style = lineMetrics.StyleForCharAt(i);
								if (style != null)
								{
									font = style.font == null || !style.font.IsLoaded() ? m_font : style.font;
									scale = (double) style.sizePx / font.size;
								}
								else
								{
									font = m_font;
									scale = (double)m_pixelSize / font.size;
								}
							}

							// Newlines and glyphs missing from the font get no matrix and do not
							// advance the pen.
							if (RxKeyboard.IsCharCodeNewLine(charCode))
								continue;

							RxBitmapFontCharacter metrics = font.GetCharacter(charCode);
							if (metrics == null)
								continue;

							// Applies the same extra spacing between character pairs as
							// CalculateMetrics, so glyph positions match the measured widths.
							if (RxBitmapFontCharacter.GetAddExtraSpace(lastCharCode, charCode))
							{
								s_cursorX += font.GetExtraSpace() * scale;
							}

							// Places the glyph quad relative to the line's baseline. For example,
							// with line y 30, baselineY 20, yoffset 5, font baseline 18 and scale
							// 0.5, the glyph top is at 30 + 20 + (5 - 18) × 0.5 = 43.5.
							rect.x = s_cursorX + (metrics.xoffset * scale);
							rect.y = lineMetrics.y + lineMetrics.baselineY + ((metrics.yoffset - font.baseline) * scale);
							rect.width = metrics.width * scale;
							rect.height = metrics.height * scale;

							// Builds a matrix that scales a unit quad to the glyph size and moves
							// it to the glyph position, then combines it with the label's
							// concatenated matrix.
							s_tmpMat.SetTo(rect.width, 0, 0, rect.height, rect.x, rect.y);
							RxMatrix2D.Multiply(s_tmpMat, s_tmpMat, concatenatedMatrix);
							lineMetrics.SetCharacterMatrix(i, s_tmpMat);

							if (m_hasShadow)
							{
								// The shadow copy uses the same quad moved by shadowOffset.
								s_tmpMat.SetTo(rect.width, 0, 0, rect.height, rect.x + shadowOffset.x, rect.y + shadowOffset.y);
								RxMatrix2D.Multiply(s_tmpMat, s_tmpMat, concatenatedMatrix);
								lineMetrics.SetCharacterShadowMatrix(i, s_tmpMat);
							}

							s_cursorX += metrics.xadvance * scale;
						}
					}
				}
			}

			// Children are rendered even while the font is loading.
			if (m_children != null && m_children.length > 0)
			{
				RenderChildren(renderState, layoutOnly);
			}
		}

		private void ValidateLineMetrics()
		{
			if (m_metricsInvalidated)
			{
				// Order matters. Layout comes first, then shrinking or truncation, which re-run
				// CalculateMetrics. Strikethroughs come last so they match the final lines.
				CalculateMetrics();
				AutoSizeFontIfNecessary();

				if (m_showStrikethrough)
				{
					LayoutStrikeThroughs();
				}
			}
		}

		// calculate the width/height
		// this has to happen every time concat matrix is set in order to take into account scale values of this/parents
		private void CalculateMetrics()
		{
			// Self-removing callback. It is declared null first so the lambda can refer to itself,
			// and when a pending atlas glyph arrives it unregisters and forces a relayout.
			Action<Event> onDynamicCharacterReady = null;
			onDynamicCharacterReady = (Event evt) =>
			{
				m_font.RemoveDynamicAtlasCallback(onDynamicCharacterReady);
				InvalidateMetrics();
			};

			// Leaves m_metricsInvalidated set, so the next Render tries again once the font has
			// loaded.
			if (!m_font.IsLoaded())
			{
				return;
			}

			m_metricsInvalidated = false;
			// The measured width starts at minWidth, so short text never measures narrower than
			// that.
			m_measuredWidth = minWidth;
			m_measuredHeight = 0;
			
			// Old glyph sprites are unqueued and cleaned before new lines are built, and the
			// bounds and GPU states are invalidated so they are rebuilt.
			ResetLineMetrics();
			InvalidateBounds();
			InvalidateAllGPUStates();

			// Null text leaves zero lines and a measured size of minWidth by 0.
			if (m_displayText == null)
			{
				return;
			}

			double scale = (double)m_pixelSize / m_font.size;
			int i = 0;
			int len = (!PSConverter.ToBoolean(m_displayText) ? 0 : m_displayText.length);
			// charIndex is the position within the current line, used for s_charList and the
			// line's glyph slots. i is the position in m_displayText.
			int charIndex = 0;
			// Starts true so the first visible character opens the first line.
			bool newLine = true;
			double lineHeightMax = 0;
			double lineFontBaselineMax = 0;

			RxTextLineMetrics lineMetrics = null;
			CharBounds charBounds;
			Rectangle rect;
			uint charCode = 0;
			uint lastCharCode = 0;
			RxBitmapFont font;
			RxBitmapFontCharacter metrics;
			RxTextStyle style;
			while (i < len)
			{
				lastCharCode = charCode;
				charCode = (uint)m_displayText.charCodeAt(i);
				font = m_font;
				
				style = null;
				
				// Uses the first style range that contains i. ProcessHTMLStyles builds each range
				// to start after a '>' and end before a '<', so tag characters match no range and
				// are skipped without taking a slot.
				if (m_useHTML)
				{
					foreach (var s in m_textStyles)
					{
						if (i >= s.startIndex && i <= s.endIndex)
						{
							style = s;
							break;
						}
					}

					if (style != null)
					{
						font = style.font == null || !style.font.IsLoaded() ? m_font : style.font;
						// The scale follows the style's pixel size for this and later characters,
						// until another styled character changes it.
						scale = (double) style.sizePx / font.size;
					}
					else
					{
						++i;
						continue;
					}
				}

				metrics = font.GetCharacter(charCode);

				// A character with no glyph is skipped. charCode goes back to the previous
				// character, so the next pair-spacing check still sees the last real glyph.
				if (metrics == null && !RxKeyboard.IsCharCodeNewLine(charCode))
				{
					// no glyph for this character in the font, so it takes no slot in the line
					charCode = lastCharCode;
					++i;
					continue;
				}

				// The glyph is laid out now, but a callback is registered so the layout is rebuilt
				// once its atlas page has loaded.
				if (metrics != null && metrics.isDynamicAtlasPendingLoad)
				{
					m_font.AddDynamicAtlasCallback(onDynamicCharacterReady);
				}
				
				// Closes the previous line, setting its height and baseline to the largest values
				// found on it, and opens a new one directly below it. For example, a line at y 0
				// with height 30 puts the next line at y 30.
				if (newLine)
				{
					double bottomEdge = 0;
					if (lineMetrics != null)
					{
						m_measuredWidth = RxMath.MaxNumber(m_measuredWidth, lineMetrics.width);
						lineMetrics.height = lineHeightMax;
						lineMetrics.baselineY = lineFontBaselineMax;

						bottomEdge = lineMetrics.y;
					}
					lineMetrics = new RxTextLineMetrics();
					m_lineMetrics.push(lineMetrics);
					lineMetrics.y = bottomEdge + lineHeightMax;
					s_cursorX = 0;
					charIndex = 0;
					lineHeightMax = 0;
					lineFontBaselineMax = 0;
				}

				// A newline adds line height but no glyph, so "\n\n" yields an empty line that
				// still has height. A trailing newline creates no extra line, because lines are
				// only opened when a later character arrives.
				if (RxKeyboard.IsCharCodeNewLine(charCode))
				{
					newLine = true;
					lineHeightMax = RxMath.MaxNumber(lineHeightMax, font.lineHeight * scale);
				}
				else
				{
					charBounds = GetTempCharBounds(charIndex);
					charBounds.charCode = charCode;

					rect = charBounds.bounds;

					// The first glyph of a line is measured from x 0 without its left bearing.
					// Alignment and Render add that bearing back.
					if (newLine)
					{
						// don't add left-bearing to the first character of a new line, since we want to
						// left-align the line to x=0.
						rect.x = 0;
					}
					else
					{
						if (RxBitmapFontCharacter.GetAddExtraSpace(lastCharCode, charCode))
						{
							s_cursorX += font.GetExtraSpace() * scale;
						}
						rect.x = s_cursorX + (metrics.xoffset * scale);
					}
					
					rect.y = (metrics.yoffset * scale);// NOTE - this value will be adjusted when composing lineMetrics
					rect.width = metrics.width * scale;
					rect.height = metrics.height * scale;
						
					// Tracks the tallest line height and the deepest baseline among the line's
					// glyphs, so mixed HTML sizes share one baseline.
					lineHeightMax = RxMath.MaxNumber(lineHeightMax, font.lineHeight * scale);
					lineFontBaselineMax = RxMath.MaxNumber(lineFontBaselineMax, font.baseline * scale);
					
					//line break logic
					if(multiline)
					{
						double clampedWidth = GetClampedWidth();
						// Wrapping needs a finite clamped width. It is never tried on a line's
						// first character, which keeps at least one glyph per line and stops the
						// loop from repeating forever.
						if(!isNaN_fn.isNaN(clampedWidth) && newLine == false)
						{
							if(rect.right > clampedWidth)
							{
								// Searches backwards from the previous character, down to slot 1,
								// for a break that the font allows where the character before the
								// break still ends inside the width. followingCharCode starts at 0
								// and then holds the code of the slot checked just before.
								int wordBoundaryIndex = 1;
								uint followingCharCode = 0;
								while(wordBoundaryIndex < charIndex)
								{
									charBounds = GetTempCharBounds(charIndex - wordBoundaryIndex);
									if(m_font.GetLineBreakAllowed(charBounds.charCode, followingCharCode, RxLocalizationManager.GetLocale()) && charBounds.bounds.right < clampedWidth)
									{
										//found edge of word that fits, flush from here on out
										newLine = true;
										// Keeps the characters up to the break point and rewinds i
										// to just after the last kept character, so the rest of
										// the text flows onto the next line.
										lineMetrics.width = charBounds.bounds.right;
										lineMetrics.TrimDataToLength(charIndex - wordBoundaryIndex + 1);
										i = lineMetrics.GetLastCharIndex() + 1;
										break;
									}
									wordBoundaryIndex++;
									followingCharCode = charBounds.charCode;
								}

								// If no word break fits, the line is cut just before the
								// overflowing character, which then starts the next line.
								if(!newLine)
								{
									// no place to break between words, so break right before this character
									newLine = true;
									charBounds = GetTempCharBounds(charIndex - 1);
									lineMetrics.width = charBounds.bounds.right;
									lineMetrics.TrimDataToLength(charIndex);
									i = lineMetrics.GetLastCharIndex() + 1;
								}
								// Skips the increments, because i has already been rewound. The
								// next iteration opens the new line.
								continue;
							}
						}
					}

					// store these line metrics (all lines will share these) if the char has any mapped visual data (ex: space)
					int charStyleIndex = i;
					lineMetrics.AddCharacterInfo(this, (int)charCode, metrics, style, charStyleIndex);
					// The line width is the right edge of the last glyph's box, not its advance
					// position.
					lineMetrics.width = rect.right;
					
					// Fills the new glyph's sprite with its atlas texture and UVs. Smoothing comes
					// from the style only when the style's font is loaded; otherwise the label's
					// factor is used.
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(lineMetrics.numCharacters - 1);
					charGpuVars.texture = font.GetAtlasTexture(metrics);
					charGpuVars.canRender = true;
					charGpuVars.uvCoords.SetTo(metrics.u_norm, metrics.v_norm, metrics.width2, metrics.height2);
					charGpuVars.textSmoothing = style == null || style.font == null || !style.font.IsLoaded() ? m_smoothingFactor : style.smoothing;
					
					// The shadow sprite shares the glyph's texture, UVs and smoothing. It is only
					// filled while a shadow is enabled during layout.
					if (m_hasShadow)
					{
						RxUIGPUSpriteInfo shadowGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(lineMetrics.numCharacters - 1);
						shadowGpuVars.texture = charGpuVars.texture;
						shadowGpuVars.canRender = true;
						shadowGpuVars.uvCoords.SetTo(metrics.u_norm, metrics.v_norm, metrics.width2, metrics.height2);
						shadowGpuVars.textSmoothing = charGpuVars.textSmoothing;
					}

					if (newLine)
					{
						// initialize s_cursorX to the left edge of the character's positioned bounds (not its advance bounds).
						// all subsequent characters in this line will have at least 0 left-bearing, since its advance bounds will
						// start at the right edge of the preceding character's advance bounds.
						s_cursorX += metrics.xoffset * scale;
						newLine = false;
					}

					s_cursorX += metrics.xadvance * scale;
				}
				++i;
				++charIndex;
			}
			
			// store the metrics for the last line
			if (lineMetrics != null)
			{
				m_measuredWidth = RxMath.MaxNumber(m_measuredWidth, lineMetrics.width);
				lineMetrics.height = lineHeightMax;
				lineMetrics.baselineY = lineFontBaselineMax;

				// calculate overall measured height
				m_measuredHeight = lineMetrics.y + lineMetrics.height;
			}

			// adjust for alignment
			if (m_alignment != ALIGN_LEFT)
			{
				// Aligns within the explicit width, or within the widest line when the width is
				// automatic. Both values are still unscaled at this point.
				double targetWidth =  !isNaN_fn.isNaN(m_width) ? m_width : m_measuredWidth;
				if (m_alignment == ALIGN_CENTER)
				{
					foreach (var lineMetric in m_lineMetrics)
					{
						lineMetrics = lineMetric;
						// Center alignment. For example, a target of 200 and a line width of 120
						// give x 40. Subtracting the first glyph's bearing cancels the bearing
						// Render adds back, so the glyph's left edge lands at 40.
						lineMetrics.x = (targetWidth - lineMetrics.width) * 0.5;
						if (lineMetrics.numCharacters > 0)
						{
							metrics = lineMetrics.GetChar(0);
							if (metrics != null)
							{
								lineMetrics.x -= (metrics.xoffset * scale);
							}
						}
					}
				}
				else if (m_alignment == ALIGN_RIGHT)
				{
					foreach (var lineMetric in m_lineMetrics)
					{
						lineMetrics = lineMetric;
						// Right alignment puts the line's right edge at the target width, with the
						// same bearing correction as center.
						lineMetrics.x = targetWidth - lineMetrics.width;
						if (lineMetrics.numCharacters > 0)
						{
							metrics = lineMetrics.GetChar(0);
							if (metrics != null)
							{
								lineMetrics.x -= (metrics.xoffset * scale);
							}
						}
					}
				}
			}
			
			// adjust for scale (do this after alignment calculations as they depend on a 1:1 scale value)
			m_measuredWidth *= scaleX;
			m_measuredHeight *= scaleY;
		}
		
		public override void ToggleStrikethrough(bool value, uint lineColor = 0x0, double height = 2)
		{
			// Only a change of state does anything, so a new color or height passed with an
			// unchanged flag is ignored.
			if (m_showStrikethrough != value)
			{
				m_showStrikethrough = value;
				m_strikethroughHeight = height;
				m_strikethroughColor = lineColor;
				if (value)
				{
					// With stale metrics, layout is deferred to ValidateLineMetrics, which adds
					// the strikes after the next rebuild.
					if (!m_metricsInvalidated)
					{
						LayoutStrikeThroughs();
					}
				}
				else
				{
					if (m_strikeThroughs != null)
					{
						foreach (RxShape shape in m_strikeThroughs)
						{
							if (shape != null)
							{
								removeChild(shape);
							}
						}
					}
					// Dropping the list means the next enable creates fresh shapes.
					m_strikeThroughs = null;
				}
			}
		}
		
		private void LayoutStrikeThroughs()
		{
			// Keeps one RxShape child per line and reuses existing shapes by index.
			if (m_lineMetrics != null && m_lineMetrics.length > 0)
			{
				RxShape strikeThrough;
				if (m_strikeThroughs == null)
				{
					m_strikeThroughs = new Vector<RxShape>();
				}
				// Removes surplus shapes from the end, one per pass, when there are now fewer
				// lines than before.
				int i = PSConverter.ToInt(m_strikeThroughs.length - 1);
				while (m_strikeThroughs.length > m_lineMetrics.length)
				{
					strikeThrough = m_strikeThroughs[i];
					if (strikeThrough != null)
					{
						removeChild(strikeThrough);
						m_strikeThroughs[i] = null;
					}
					m_strikeThroughs.length = (uint)i;
					--i;
				}
				
				RxTextLineMetrics lineMetrics;
				for (int j = 0; j < m_lineMetrics.length; ++j)
				{
					lineMetrics = m_lineMetrics[j];
					if (j >= m_strikeThroughs.length)
					{
						strikeThrough = new RxShape();
						// Created shapes are flagged with includeInBounds false, added as children
						// and named by their line index.
						strikeThrough.includeInBounds = false;
						strikeThrough.name = "strikethrough" + j;
						addChild(strikeThrough);
						m_strikeThroughs.push(strikeThrough);
					}
					else
					{
						strikeThrough = m_strikeThroughs[j];
					}
					
					strikeThrough.x = lineMetrics.x;
					// Centers a bar of the strike height within the line. For example, a line at y
					// 30 with height 20 and a height of 3 gives (30 + 50 - 3) / 2 = 38.5.
					strikeThrough.y = (lineMetrics.y + lineMetrics.y + lineMetrics.height - m_strikethroughHeight) * 0.5;
					strikeThrough.width = lineMetrics.width;
					strikeThrough.height = m_strikethroughHeight;
					strikeThrough.SetColorFromRGB(m_strikethroughColor);
					
					// strikethroughs need to be above the text in the zbuffer provided they're in the same parent/child hierarchy
					strikeThrough.SetZSortLayer(m_zSortLayer + 1);
				}
			}
		}

		private void ResetLineMetrics()
		{
			// Unqueuing must come before clearing, because UnqueueForRender finds the sprites by
			// walking m_lineMetrics.
			UnqueueForRender();
			foreach (var lineMetrics in m_lineMetrics)
			{
				lineMetrics.Clean();
			}
			m_lineMetrics.length = 0;
		}

		private void UpdateStyles()
		{
			// For each glyph, the base color is the style's color if it has one, otherwise the
			// label color. Glow color, glow strength, alpha and outline mode come from the label.
			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0; j < lineMetrics.numCharacters; j++)
				{
					RxTextStyle style = lineMetrics.StyleForCharAt(j);

					double glowStrength = m_glowStrength;
					RxUIGPUSpriteInfo gpuVars = lineMetrics.GetGpuVarForCharAt(j);
					if (style != null && style.color != null)
					{
						s_tmpShadowColor.Copy(style.color);
					}
					else
					{
						s_tmpShadowColor.Copy(color);
					}
					s_tmpGlowColor.UnpackBGRA(m_glowColor);
					gpuVars.color.Copy(s_tmpShadowColor);
					gpuVars.glowColor.Copy(s_tmpGlowColor);
					gpuVars.glowStrength = glowStrength;
					gpuVars.alpha = m_gpuVars.alpha;
					gpuVars.useOutlineRenderer = m_glowIsOutline;
					if (gpuVars.vertexSet != null)
					{
						gpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
					}

					// A shadow sprite uses the shadow color for both color and glow, shadowBlur as
					// glow strength, and label alpha times shadowAlpha. For example, 0.8 × 0.5
					// gives 0.4.
					if (m_hasShadow)
					{
						RxUIGPUSpriteInfo shadowGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						s_tmpShadowColor.UnpackBGRA(shadowColor);
						s_tmpGlowColor.Copy(s_tmpShadowColor);
						glowStrength = shadowBlur;
						shadowGpuVars.color.Copy(s_tmpShadowColor);
						shadowGpuVars.glowColor.Copy(s_tmpGlowColor);
						shadowGpuVars.glowStrength = glowStrength;
						shadowGpuVars.alpha = m_gpuVars.alpha * shadowAlpha;
						shadowGpuVars.useOutlineRenderer = false;
						if (shadowGpuVars.vertexSet != null)
						{
							shadowGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
						}
					}
				}
			}
		}

		protected override void QueueForRender()
		{
			// the render queue don't need to care about the state of this object since its "stage" and "visible" state has been checked by it's parent.
			// any change in state invokes a AddOrRemoveFromGPUQueue() which will add or remove this object from the queue
			if (m_hasShadow)
			{
				// Shadow sprites are queued before glyph sprites on the same sort layer. Sprites
				// without a texture are skipped.
				for (int i = 0; i < m_lineMetrics.length; ++i)
				{
					RxTextLineMetrics lineMetrics = m_lineMetrics[i];
					for (var j = 0; j < lineMetrics.numCharacters; ++j)
					{
						var charCode = lineMetrics.CharCodeAt(j);
						if (RxKeyboard.IsCharCodeNewLine((uint)charCode))
							continue;

						RxUIGPUSpriteInfo gpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						if (gpuVars.texture != null)
						{
							m_renderGroup.QueueForRender(gpuVars, m_zSortLayer);
						}
					}
				}
			}
			
			for (int i = 0; i < m_lineMetrics.length; ++i)
			{
				RxTextLineMetrics lineMetrics = m_lineMetrics[i];
				for (var j = 0; j < lineMetrics.numCharacters; ++j)
				{
					var charCode = lineMetrics.CharCodeAt(j);
					if (RxKeyboard.IsCharCodeNewLine((uint)charCode))
						continue;

					RxUIGPUSpriteInfo gpuVars = lineMetrics.GetGpuVarForCharAt(j);
					if (gpuVars.texture != null)
					{
						m_renderGroup.QueueForRender(gpuVars, m_zSortLayer);
					}
				}
			}
		}

		protected override void UnqueueForRender()
		{
			// Shadow sprites are removed only while m_hasShadow is set. Nothing is removed when
			// there is no render group.
			if (m_lineMetrics != null)
			{
				foreach (RxTextLineMetrics lineMetrics in m_lineMetrics)
				{
					if (lineMetrics != null)
					{
						for (int charIndex = 0; charIndex < lineMetrics.numCharacters; charIndex++)
						{
							var charCode = lineMetrics.CharCodeAt(charIndex);
							if (RxKeyboard.IsCharCodeNewLine((uint)charCode))
								continue;

							if (m_hasShadow)
							{
								RxUIGPUSpriteInfo info = lineMetrics.GetShadowGpuVarsForCharAt(charIndex);
								if (m_renderGroup != null && info != null)
								{
									m_renderGroup.UnqueueForRender(info);
								}
							}
								
							RxUIGPUSpriteInfo charInfo = lineMetrics.GetGpuVarForCharAt(charIndex);
							if (m_renderGroup != null && charInfo != null)
							{
								m_renderGroup.UnqueueForRender(charInfo);
							}
						}
					}
				}
			}
		}

		protected override void AddOrRemoveFromGPUQueue()
		{
			// The label is queued only when it is on stage and visible. Otherwise its glyphs are
			// removed from the queue.
			if (m_renderGroup != null && m_gpuVars.IsRenderable())
			{
				if (stage != null && m_gpuVars.visible)
				{
					QueueForRender();
				}
				else
				{
					UnqueueForRender();
				}
			}
		}

		private int GetSmallestPointSize()
		{
			// In HTML mode this is the smallest style point size, or -1 when there are no styles.
			// Otherwise it is the label's current size.
			if (m_useHTML && m_textStyles != null)
			{
				int smallestSize = -1;
				for (int j = 0; j < m_textStyles.length; j++)
				{
					RxTextStyle style = m_textStyles[j];
					if (style != null)
					{
						if (smallestSize == -1 || style.pointSize < smallestSize)
						{
							smallestSize = style.pointSize;
						}			
					}
				}
				return smallestSize;
			}
			return (int)pointSize;
		}

		private void AutoSizeFontIfNecessary()
		{
			// optionally resize font to make text fit (but not if font is this small already)
			if (m_sizeFontToFit)
			{
				int smallestSize = GetSmallestPointSize();
				if (smallestSize > MIN_POINT_SIZE)
				{
					// The text does not fit when any of these holds: a multiline label exceeds its
					// line limit, a fixed-width single-line label is too wide, or an auto-sized
					// single-line label is wider than maxWidth.
					while ((multiline && m_maxLines > 0 && numLines > m_maxLines)
							|| (!multiline && !autoSize && m_measuredWidth > m_width)
							|| (!multiline && (autoSize && !isNaN_fn.isNaN(m_maxWidth) && m_measuredWidth > m_maxWidth)))
					{
						// Each pass lowers every size by one point and lays out again. For
						// example, starting at 16 allows at most five reductions, down to 11.
						if (smallestSize == MIN_POINT_SIZE)
						{
							break; // we can't get any smaller
						}

						if (m_useHTML)
						{
							for (int j = 0; j < m_textStyles.length; j++)
							{
								RxTextStyle style = m_textStyles[j];
								if (style != null)
								{
									style.SetPointSize((uint)(style.pointSize - 1), false);
								}
							}
						}
						else
						{
							// A non-default size keeps m_originalPointSize, so the next plain
							// SetText restores the original size.
							SetPointSize(PSConverter.ToUInt(pointSize - 1), false);
						}
						
						CalculateMetrics();
						--smallestSize;
					}
				}
			}

			// resize text with ellipsis if we're still not fitting in the desired width
			if (m_text != null)
			{
				// Truncation runs whether or not sizeFontToFit is set. The index is decremented
				// before each try, so "Excellent" first becomes "Excel...", and text of three or
				// fewer characters is never truncated.
				int currentMaxIndex = m_text.length - 3; // 3 = num characters in '...'
				while ((multiline && m_maxLines > 0 && numLines > m_maxLines)
				       || (!multiline && !autoSize && m_measuredWidth > m_width)
				       || (!multiline && (autoSize && !isNaN_fn.isNaN(m_maxWidth) && m_measuredWidth > m_maxWidth)))
				{
					--currentMaxIndex;
					if (currentMaxIndex < 0)
					{
						// When the index drops below zero, the last attempt is kept even if it
						// still does not fit.
						break;
					}
					
					m_displayText = m_text.substr(0, currentMaxIndex) + "...";
					CalculateMetrics();
				}
			}
		}

		private void CalculateSmoothingFactor()
		{
			// Uses the current pointSize, so an auto-scaled size gets its own smoothing.
			m_smoothingFactor = GetSmoothingFactorForPointSize(m_fontType, (int) pointSize);
		}

		public override void RefreshSmoothingFactor()
		{
			CalculateSmoothingFactor();
			InvalidateMetrics();
		}

		private void InvalidateMetrics()
		{
			// Only flags the layout as stale and invalidates bounds. The rebuild happens on the
			// next Render.
			m_metricsInvalidated = true;
			InvalidateBounds();
		}

		private CharBounds GetTempCharBounds(int lineIndex)
		{
			if (s_charList == null)
			{
				// On the first call, 100 non-fixed slots are allocated. Later calls grow the list
				// by at least 50; for example, a length of 100 and index 100 give max(150, 101) =
				// 150. Entries are created on first use and reused by every label.
				s_charList = new Vector<CharBounds>(100, false);
			}
			else if (s_charList.length <= lineIndex)
			{
				s_charList.length = (uint)RxMath.MaxInt((int)(s_charList.length + 50), lineIndex + 1);
			}
			CharBounds charBounds = s_charList[lineIndex];
			if (charBounds == null)
			{
				charBounds = new CharBounds();
				s_charList[lineIndex] = charBounds;
			}
			return charBounds;
		}

		public override bool UpdateBounds()
		{
			// Transforms a rectangle of _width by _height at the origin by the concatenated
			// matrix, and compares the result with the stored bounds.
			Rectangle bounds = concatenatedMatrix.TransformRectAtOrigin(_width, _height);
			bool isBoundsDirty = !RxUtilities.IsRectEqual(m_bounds, bounds);
			bool isSizeDirty = false;
			if (isBoundsDirty)
			{
				isSizeDirty = !RxUtilities.IsEqual(bounds.width, m_bounds.width) || !RxUtilities.IsEqual(bounds.height, m_bounds.height);
				m_bounds.copyFrom(bounds);
			}
			
			// Bounds are marked valid before any resize or bounds-update event is dispatched.
			ValidateState(State.BOUNDS);

			if (isSizeDirty)
			{
				// Only a change in width or height recenters the transform and dispatches resized.
				// Any change at all dispatches a bounds update.
				CommitTransformCenter();
				DispatchResized();
			}
			
			if (isBoundsDirty)
			{
				DispatchBoundsUpdate();
			}
			
			return isBoundsDirty;
		}

		private double GetClampedWidth()
		{
			// Returns the narrower of the explicit width and maxWidth when both are set; for
			// example, 300 and 250 give 250. When neither is set the result is NaN, which turns
			// off wrapping.
			if (isNaN_fn.isNaN(m_width))
			{
				return m_maxWidth;
			}
			else if (isNaN_fn.isNaN(m_maxWidth))
			{
				return m_width;
			}
			return RxMath.MinNumber(m_width, m_maxWidth);
		}

		protected override void OnAddedToStage()
		{
			base.OnAddedToStage();
			// A localized label refetches its string on joining the stage, since the locale may
			// have changed while it was off stage. Plain labels still register so their font
			// follows the locale.
			if (m_localeId != null)
			{
				AddLocaleListeners(true);
				UpdateTextWithLocalizationId();
			}
			else
			{
				AddLocaleListeners(false);
			}
		}

		protected virtual void OnGlobalSmoothingChanged(Event e)
		{
			// The event data must carry pointSize and fontType. The label refreshes when both
			// match its own, and each HTML style refreshes when both match that style.
			var uiEvent = e as RxUIEvent;
			dynamic data = uiEvent.data;
			if (data.pointSize == pointSize && data.fontType == m_fontType)
			{
				RefreshSmoothingFactor();
			}

			if (m_useHTML)
			{
				foreach (var style in m_textStyles)
				{
					int styleSize = style.pointSize;
					if (styleSize == data.pointSize)
					{
						string fontType = style.fontType;
						if (fontType == data.fontType)
						{
							style.UpdateSmoothing();
							m_styleChanged = true;
							InvalidateMetrics();
						}
					}
				}
			}
		}

		protected override void OnRemovedFromStage()
		{
			base.OnRemovedFromStage();
			// The locale callback is dropped while off stage. OnAddedToStage registers it again.
			RemoveLocaleListeners();
		}

		public override void SetData(object value)
		{
			_data = value;

			// Null gives empty text and a string sets the text. Any other object may supply
			// htmlText, which wins over text, and an optional color.
			if (_data == null)
			{
				text = String.Empty;
			}
			else if (_data is string)
			{
				text = _data as string;
			}
			else
			{
				if (Dynamic.hasOwnProperty(_data, "htmlText"))
					htmlText = _data.htmlText;
				else if (Dynamic.hasOwnProperty(_data, "text"))
					text = _data.text;

				if (Dynamic.hasOwnProperty(_data, "color"))
					color = _data.color as RxVector4;
			}

			InvalidateDisplayState();
		}

		protected override void ValidateAlpha(double parentAlpha)
		{
			// Copies the label's alpha to each glyph and multiplies it by shadowAlpha for shadow
			// sprites.
			base.ValidateAlpha(parentAlpha);
			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
				{
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
					charGpuVars.alpha = m_gpuVars.alpha;
					if (charGpuVars.vertexSet != null)
					{
						charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
					}

					if (m_hasShadow)
					{
						charGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						charGpuVars.alpha = m_gpuVars.alpha * shadowAlpha;
					}

					// After the shadow branch, charGpuVars refers to the shadow sprite when one
					// exists, so this flags that sprite's vertex set.
					if (charGpuVars.vertexSet != null)
					{
						charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
					}
				}
			}
		}

		protected override void ValidateColorMatrix(RxColorMatrix parentMatrix)
		{
			base.ValidateColorMatrix(parentMatrix);
			RxVector4 finalColor = null;
			RxVector4 finalGlowColor = null;
			RxVector4 finalShadowColor = null;
			RxColorMatrix matrix = m_gpuVars.colorMatrix;
			// Without a matrix, or with the identity, the final colors stay null.
			if (matrix != null && !matrix.IsIdentity())
			{
				// premultiply color matrix
				finalColor = s_tmpShadowColor;
				RxVector4 currentColor = color;
				// Each output channel is the matrix row applied to the current color. Offsets are
				// divided by 255 and the result is clamped to 0..1; for example, red 0.9 with an
				// m04 of 51 gives 0.9 + 0.2, clamped to 1.
				finalColor.x = (float)(currentColor.x * matrix.m00 + currentColor.y * matrix.m01 + currentColor.z * matrix.m02 + currentColor.w * matrix.m03);
				finalColor.y = (float)(currentColor.x * matrix.m10 + currentColor.y * matrix.m11 + currentColor.z * matrix.m12 + currentColor.w * matrix.m13);
				finalColor.z = (float)(currentColor.x * matrix.m20 + currentColor.y * matrix.m21 + currentColor.z * matrix.m22 + currentColor.w * matrix.m23);
				finalColor.w = (float)(currentColor.x * matrix.m30 + currentColor.y * matrix.m31 + currentColor.z * matrix.m32 + currentColor.w * matrix.m33);

				// add offset values
				finalColor.x = (float)RxMath.ClampNumber(finalColor.x + (matrix.m04 / 255), 0, 1);
				finalColor.y = (float)RxMath.ClampNumber(finalColor.y + (matrix.m14 / 255), 0, 1);
				finalColor.z = (float)RxMath.ClampNumber(finalColor.z + (matrix.m24 / 255), 0, 1);
				finalColor.w = (float)RxMath.ClampNumber(finalColor.w + (matrix.m34 / 255), 0, 1);

				// premultiply glow color matrix
				RxVector4 glowCol = RxVector4.PoolAlloc();
				// Glow and shadow colors get the same matrix and offsets, starting from their
				// packed values.
				glowCol.UnpackBGRA(glowColor);
				finalGlowColor = s_tmpGlowColor;
				finalGlowColor.x = (float)(glowCol.x * matrix.m00 + glowCol.y * matrix.m01 + glowCol.z * matrix.m02 + glowCol.w * matrix.m03);
				finalGlowColor.y = (float)(glowCol.x * matrix.m10 + glowCol.y * matrix.m11 + glowCol.z * matrix.m12 + glowCol.w * matrix.m13);
				finalGlowColor.z = (float)(glowCol.x * matrix.m20 + glowCol.y * matrix.m21 + glowCol.z * matrix.m22 + glowCol.w * matrix.m23);
				finalGlowColor.w = (float)(glowCol.x * matrix.m30 + glowCol.y * matrix.m31 + glowCol.z * matrix.m32 + glowCol.w * matrix.m33);

				// add offset values
				finalGlowColor.x = (float)RxMath.ClampNumber(finalGlowColor.x + (matrix.m04 / 255), 0, 1);
				finalGlowColor.y = (float)RxMath.ClampNumber(finalGlowColor.y + (matrix.m14 / 255), 0, 1);
				finalGlowColor.z = (float)RxMath.ClampNumber(finalGlowColor.z + (matrix.m24 / 255), 0, 1);
				finalGlowColor.w = (float)RxMath.ClampNumber(finalGlowColor.w + (matrix.m34 / 255), 0, 1);
				RxVector4.PoolFree(glowCol);

				// premultiply shadow color matrix
				finalShadowColor = RxVector4.PoolAlloc();
				RxVector4 shadowCol = RxVector4.PoolAlloc();
				shadowCol.UnpackBGRA(shadowColor);
				finalShadowColor.x = (float)(shadowCol.x * matrix.m00 + shadowCol.y * matrix.m01 + shadowCol.z * matrix.m02 + shadowCol.w * matrix.m03);
				finalShadowColor.y = (float)(shadowCol.x * matrix.m10 + shadowCol.y * matrix.m11 + shadowCol.z * matrix.m12 + shadowCol.w * matrix.m13);
				finalShadowColor.z = (float)(shadowCol.x * matrix.m20 + shadowCol.y * matrix.m21 + shadowCol.z * matrix.m22 + shadowCol.w * matrix.m23);
				finalShadowColor.w = (float)(shadowCol.x * matrix.m30 + shadowCol.y * matrix.m31 + shadowCol.z * matrix.m32 + shadowCol.w * matrix.m33);

				// add offset values
				finalShadowColor.x = (float)RxMath.ClampNumber(finalShadowColor.x + (matrix.m04 / 255), 0, 1);
				finalShadowColor.y = (float)RxMath.ClampNumber(finalShadowColor.y + (matrix.m14 / 255), 0, 1);
				finalShadowColor.z = (float)RxMath.ClampNumber(finalShadowColor.z + (matrix.m24 / 255), 0, 1);
				finalShadowColor.w = (float)RxMath.ClampNumber(finalShadowColor.w + (matrix.m34 / 255), 0, 1);
				RxVector4.PoolFree(shadowCol);
			}

			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
				{
					// Every glyph is given a reference to the same shared final color objects, not
					// a copy.
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
					charGpuVars.finalColor = finalColor;
					charGpuVars.finalGlowColor = finalGlowColor;
					if (charGpuVars.vertexSet != null)
					{
						charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
					}

					if (m_hasShadow)
					{
						charGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						charGpuVars.finalColor = finalShadowColor;
						charGpuVars.finalGlowColor = finalShadowColor;

						if (charGpuVars.vertexSet != null)
						{
							charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ARGB));
						}
					}
				}
			}
			if (finalShadowColor != null)
			{
				RxVector4.PoolFree(finalShadowColor);
			}

			// Flags the styles as stale, so the next Render reapplies per-glyph colors.
			m_styleChanged = true;
		}

		protected override void ValidateClipRect(Rectangle parentRect)
		{
			base.ValidateClipRect(parentRect);
			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
				{
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
					// Glyph and shadow sprites take the label's clip rect, and then the queue
					// membership is re-checked.
					charGpuVars.clipRect = m_gpuVars.clipRect;

					if (m_hasShadow)
					{
						charGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						charGpuVars.clipRect = m_gpuVars.clipRect;
					}
				}
			}
			AddOrRemoveFromGPUQueue();
		}

		protected override void ValidateVisibility(bool parentVisible)
		{
			// A glyph is visible only when the parent and the label are both visible. Queue
			// membership changes only when that result flips.
			bool visible = parentVisible && this.visible;
			bool changed = (m_gpuVars.visible != visible);
			m_gpuVars.visible = visible;
			foreach (var lineMetrics in m_lineMetrics)
			{
				for (int j = 0, jLen = lineMetrics.numCharacters; j < jLen; j++)
				{
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(j);
					charGpuVars.visible = visible;

					if (m_hasShadow)
					{
						charGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(j);
						charGpuVars.visible = visible;
					}
					if (charGpuVars.vertexSet != null)
					{
						charGpuVars.vertexSet.FlagForRefresh((int)(VertexSetUpdateFlags.ALL));
					}
				}
			}
			if (changed)
			{
				AddOrRemoveFromGPUQueue();
			}
		}

		protected override void ValidateRenderOrder()
		{
			RxUIGPUSpriteInfo gpuVars;
			
			// Shadow sprites get depth indices first, then glyph sprites, then children through
			// the base call. Each sprite takes the next index from the state manager, so glyphs
			// sort above their shadows and strikethrough children come last.
			if (m_hasShadow)
			{
				foreach (var lineMetrics in m_lineMetrics)
				{
					var len = lineMetrics.numCharacters;
					for (int charIndex = 0; charIndex < len; ++charIndex)
					{

						gpuVars = lineMetrics.GetShadowGpuVarsForCharAt(charIndex);
						stateManager.IncrementRenderIndex();
						gpuVars.depthIndex = stateManager.GetCurrentRenderIndex();

						if (gpuVars.vertexSet != null)
						{
							gpuVars.vertexSet.FlagForRefresh((int) (VertexSetUpdateFlags.RENDER_INDEX));
						}
					}
				}
			}

			foreach (var lineMetrics in m_lineMetrics)
			{
				var len = lineMetrics.numCharacters;
				for (int charIndex = 0; charIndex < len; ++charIndex)
				{
					gpuVars = lineMetrics.GetGpuVarForCharAt(charIndex);
					stateManager.IncrementRenderIndex();
					gpuVars.depthIndex = stateManager.GetCurrentRenderIndex();

					if (gpuVars.vertexSet != null)
					{
						gpuVars.vertexSet.FlagForRefresh((int) (VertexSetUpdateFlags.RENDER_INDEX));
					}
				}
			}

			// delegate to parent for any children
			base.ValidateRenderOrder();
		}

		
		protected override void AssignDepthIndex() { /* we do nothing here since we assign depth per character sprite */ }
		
		
		
        ////////////////////////////////////////////////////////////////////////////////////////////
        //
        //  For htmlText parsing. This code parses the HTML text in such a way that we ignore all
        //  styles we don't require such as strong tags or italics, only supporting font styles
        //  and size, so:
        //  
        //      <style="font-family:MyFont,serif;font-size:25px">Hello</style>
        //      <font color="#FFFFFF">Hello</font>
        //      
        private void ProcessHTMLStyles()
        {
            // Tracks the tag name parsed at the latest '>'.
            string tag = string.Empty;
            uint len = (uint) (m_text != null ? m_text.length : 0);

            // Stack of open tags. Its top is the style for text after the most recent opening tag.
            Vector<RxTextStyle> styleStack = new Vector<RxTextStyle>();
            RxTextStyle currentStyle = null; // when we found an open tag and are now collecting the tag style
            bool isInTag = false;
            string tagContents = string.Empty;
            // Start of the text run that follows the most recent '>'.
            int previousEndIndex = 0;
            if (m_textStyles != null)
            {
                m_textStyles.length = 0;
            }
            else
            {
                m_textStyles = new Vector<RxTextStyle>();
            }
            
            // add the default style to start for the entire string
            RxTextStyle baseStyle = new RxTextStyle(0, -1);
            baseStyle.font = m_font;
            baseStyle.fontType = m_fontType;
            baseStyle.color = new RxVector4(color.x, color.y, color.z, color.w);
            baseStyle.SetPointSize((uint)m_originalPointSize);
            styleStack.push(baseStyle);

            uint i;
            for (i = 0; i < len; ++i)
            {
                string currentChar = m_text.charAt(i);
                if (!isInTag)
                {
                    // A '<' closes the current text run. The run is recorded as a new style over
                    // previousEndIndex to i - 1, copied from the top of the stack, and collecting
                    // tag contents begins.
                    if (currentChar == "<")
                    {
                        //new style!!! close out last style if there was one
                        if (styleStack.length > 0)
                        {
                            styleStack[styleStack.length - 1].endIndex = (int)(i - 1);

                            RxTextStyle lastClosedStyle = styleStack[styleStack.length - 1];
                            currentStyle = new RxTextStyle(previousEndIndex, (int)(i - 1));
                            currentStyle.CopyFrom(lastClosedStyle);
                            m_textStyles.push(currentStyle);
                            isInTag = true;
                            tagContents = string.Empty;
                        }
                        else
                        {
                            // The stack is empty only after more closing tags than opening ones.
                            // The error is logged and the parser stays outside tag mode.
                            RxLog.Error("invalid tag in text", new
                            {
                                charIndex = i,
                                localeId = m_localeId,
                                text = m_text
                            });
                        }
                    }
                }
                else if (currentChar == ">")
                {
                    //tag finished! ready to figure out how we want to style this text
                    isInTag = false;
                    // Splits the tag on spaces. For example, font color="#FF0000" size=20 gives
                    // the tag "font" and two parameters.
                    Array tagParams = tagContents.split(" ", int.MaxValue);
                    tag = (string)tagParams[0];
                    
                    //check for closing tags
                    if (tag.indexOf("/") == 0)
                    {
                        //pop one off the stack and continue workin
                        styleStack.pop();
                    }
                    else
                    {
                        //figure out how to style it
                        RxTextStyle style = new RxTextStyle((int)(i + 1), -1);
                        // The new style starts after '>' and inherits everything from the
                        // enclosing style.
                        style.CopyFrom(styleStack[styleStack.length - 1]);
                        
                        if (tag == "b")
                        {
                            // A b tag only appends "Bold" to the font type name.
                            style.fontType += "Bold";
                        }
                        else if (tag == "style" || tag == "font")
                        {
                            for (int paramIndex = 1; paramIndex < tagParams.length; paramIndex++)
                            {
                                string paramStr = (string) tagParams[paramIndex];
                                Array parts = paramStr.split("=", int.MaxValue);
                                string key = (string) parts[0];
                                // Removes surrounding quote characters. For example, "#FF0000" in
                                // quotes becomes #FF0000.
                                string val = PSConverter.ToString(parts[1]).replace(new RegExp(@"^['""]+|['""]+$", "g"), string.Empty);
                                if (key == "color" && val != null)
                                {
                                    string colorStr = val.charAt(0) == "#" ? val.substr(1) : val;
                                    // Parses the value as hex, with or without a leading '#'. The
                                    // alpha is then replaced by the label's alpha, so markup
                                    // colors never change transparency.
                                    style.color.UnpackBGRA(PSConverter.ToUInt(parseInt_fn.parseInt(colorStr, 16)));
                                    style.color.w = this.color.w;
                                }
                                else if (key == "font" || key == "face" || key == "font-family" || key == "font-face")
                                {
                                    style.fontType = val;
                                    // Registers OnFontLoaded, so the layout is rebuilt when the
                                    // style's font becomes ready.
                                    style.font.OnReady(new Action(OnFontLoaded));
                                }
                                else if (key == "size")
                                {
                                    style.SetPointSize((uint)(PSConverter.ToInt(val)));
                                }
                            }
                        }
                        
                        styleStack.push(style);
                    }
                    // The next text run begins just after this '>'.
                    previousEndIndex = (int)(i + 1);
                }
                else
                {
                    tagContents += currentChar;
                }
            }
            
            // Closes the final run up to the end of the text, copying the innermost open style.
            if (styleStack.length > 0)
            {
                styleStack[styleStack.length - 1].endIndex = (int)(i - 1);
                RxTextStyle lastClosedStyle = styleStack[styleStack.length - 1];
                currentStyle = new RxTextStyle(previousEndIndex, (int)(i - 1));
                currentStyle.CopyFrom(lastClosedStyle);
            }
            else
            {
                RxLog.Error("invalid tag in text", new
                {
                    localeId = m_localeId,
                    text = m_text
                });
            }
            
            InvalidateMetrics();
            m_textStyles.push(currentStyle);
        }

		// inheirited classes can overwrite to add/update additional text structures in the label
		public virtual void RefreshSmoothing()
		{
			foreach (var lineMetrics in m_lineMetrics)
			{
				// Recomputes smoothing per glyph from its style's font type and size. Glyphs
				// without a style use the label's type and size, and shadow sprites take the same
				// value.
				for (int charIndex = 0, iLen = lineMetrics.numCharacters; charIndex < iLen; charIndex++)
				{
					RxTextStyle style = lineMetrics.StyleForCharAt(charIndex);
					string fontType;
					int size;
					if (style == null)
					{
						fontType = m_fontType;
						size = (int)pointSize;
					}
					else
					{
						fontType = style.fontType;
						size = style.pointSize;
					}

					double smoothing = GetSmoothingFactorForPointSize(fontType, size);
					RxUIGPUSpriteInfo charGpuVars = lineMetrics.GetGpuVarForCharAt(charIndex);
					charGpuVars.textSmoothing = smoothing;
					
					if (m_hasShadow)
					{
						charGpuVars = lineMetrics.GetShadowGpuVarsForCharAt(charIndex);
						charGpuVars.textSmoothing = smoothing;
					}
				}
			}
		}
		
		private void SetHasShadow(bool value)
		{
			// Unqueues before the flag changes, because UnqueueForRender only removes shadow
			// sprites while m_hasShadow is set. The GPU states are then invalidated so the sprites
			// are queued again under the new setting.
			if (m_hasShadow != value)
			{
				UnqueueForRender();
				m_hasShadow = value;
				m_styleChanged = true;
				InvalidateBounds();
				InvalidateAllGPUStates();
			}
		}

		public virtual void ForceRequeueForRenderer()
		{
			// Runs the same unqueue, restyle and GPU-state invalidation as a shadow toggle,
			// without changing the shadow flag.
			UnqueueForRender();
			m_styleChanged = true;
			InvalidateBounds();
			InvalidateAllGPUStates();
		}
	}
}
