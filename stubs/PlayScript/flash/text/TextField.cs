// Stands in for the PlayScript runtime (flash API): flash.text TextField, TextFormat,
// TextLineMetrics, Font and the string constants of flash.text. Nothing is rendered: a TextField
// keeps its text, formats, colours and selection, and lays the text out in lines (at the line
// breaks, and at the field's width when wordWrap is on) with fixed-pitch metrics from the font
// size, which gives numLines, line texts and offsets, line metrics, textWidth and scrolling.
using System;
using System.Collections.Generic;
using flash.display;
using flash.geom;

namespace flash.text
{
	/// <summary>
	/// Keeps text field state without rendering anything. Text is normalised to carriage-return
	/// line breaks, and per-character formats are kept as index and format pairs on top of a
	/// default format. LineStarts lays out the lines lazily and caches them until Changed clears
	/// the cache. Every metric comes from the font size alone, and Changed resizes the field when
	/// autoSize is on.
	/// </summary>
	public static class TextFormatAlign
	{
		public const string CENTER = "center";
		public const string LEFT = "left";
	}

	public static class TextFieldAutoSize
	{
		public const string LEFT = "left";
	}

	public class TextFormat
	{
		public string font;
		public object size;
		public object color;
		public object bold;
		public object italic;
		public object underline;
		public string url;
		public string target;
		public string align;
		public object leftMargin;
		public object rightMargin;
		public object indent;
		public object leading;

		public TextFormat(string font = null, object size = null, object color = null, object bold = null, object italic = null,
			object underline = null, string url = null, string target = null, string align = null, object leftMargin = null,
			object rightMargin = null, object indent = null, object leading = null)
		{
			this.font = font;
			this.size = size;
			this.color = color;
			this.bold = bold;
			this.italic = italic;
			this.underline = underline;
			this.url = url;
			this.target = target;
			this.align = align;
			this.leftMargin = leftMargin;
			this.rightMargin = rightMargin;
			this.indent = indent;
			this.leading = leading;
		}

		internal TextFormat Clone()
		{
			return new TextFormat(font, size, color, bold, italic, underline, url, target, align, leftMargin, rightMargin, indent, leading);
		}

		/// <summary>Takes every property that is set in other.</summary>
		internal void Merge(TextFormat other)
		{
			if (other.font != null) font = other.font;
			if (other.size != null) size = other.size;
			if (other.color != null) color = other.color;
			if (other.bold != null) bold = other.bold;
			if (other.italic != null) italic = other.italic;
			if (other.underline != null) underline = other.underline;
			if (other.url != null) url = other.url;
			if (other.target != null) target = other.target;
			if (other.align != null) align = other.align;
			if (other.leftMargin != null) leftMargin = other.leftMargin;
			if (other.rightMargin != null) rightMargin = other.rightMargin;
			if (other.indent != null) indent = other.indent;
			if (other.leading != null) leading = other.leading;
		}
	}

	public class TextLineMetrics
	{
		public double width;
		public double height;
		public double ascent;

		internal TextLineMetrics(double width, double height, double ascent)
		{
			this.width = width;
			this.height = height;
			this.ascent = ascent;
		}
	}

	/// <summary>Embedded fonts: registerFont makes a font class known to the runtime.</summary>
	public class Font
	{
		private static readonly List<Type> s_registered = new List<Type>();

		public static void registerFont(object font)
		{
			Type type = font as Type ?? (font == null ? null : font.GetType());
			if (type == null || !typeof(Font).IsAssignableFrom(type))
			{
				throw new _root.ArgumentError("Error #1508: The value specified for argument font is invalid.", 1508);
			}
			lock (s_registered)
			{
				if (!s_registered.Contains(type)) s_registered.Add(type);
			}
		}
	}

	public class TextField : InteractiveObject
	{
		private const double Gutter = 2;

		private string m_text = "";
		private double m_width = 100;
		private double m_height = 100;
		private TextFormat m_defaultTextFormat = new TextFormat("Times New Roman", 12, 0, false, false, false, "", "", TextFormatAlign.LEFT, 0, 0, 0, 0);
		private readonly List<KeyValuePair<int, TextFormat>> m_runs = new List<KeyValuePair<int, TextFormat>>();
		private string m_autoSize = "none";
		private bool m_wordWrap;
		private int m_scrollV = 1;
		private List<int> m_lineStarts;

		public TextField()
		{
			selectable = true;
		}

		public string text
		{
			get { return m_text; }
			set
			{
				m_text = (value ?? "").Replace("\r\n", "\r").Replace('\n', '\r');
				m_runs.Clear();
				Changed();
			}
		}

		public void appendText(string newText)
		{
			m_text += (newText ?? "").Replace("\r\n", "\r").Replace('\n', '\r');
			Changed();
		}

		private void Changed()
		{
			m_lineStarts = null;
			if (selectionBeginIndex > m_text.Length) selectionBeginIndex = m_text.Length;
			if (selectionEndIndex > m_text.Length) selectionEndIndex = m_text.Length;
			if (m_autoSize != "none")
			{
				if (!m_wordWrap) m_width = textWidth + 2 * Gutter;
				m_height = TextHeight + 2 * Gutter;
			}
		}

		public string type { get; set; } = "dynamic";

		public bool multiline { get; set; }

		public bool wordWrap
		{
			get { return m_wordWrap; }
			set { m_wordWrap = value; Changed(); }
		}

		public string autoSize
		{
			get { return m_autoSize; }
			set { m_autoSize = value ?? "none"; Changed(); }
		}

		public bool selectable { get; set; }

		public bool mouseWheelEnabled { get; set; } = true;

		public bool background { get; set; }

		public uint backgroundColor { get; set; } = 0xFFFFFF;

		public bool border { get; set; }

		public uint borderColor { get; set; }

		public bool embedFonts { get; set; }

		public string antiAliasType { get; set; } = "normal";

		public string gridFitType { get; set; } = "pixel";

		public double sharpness { get; set; }

		public double thickness { get; set; }

		public uint textColor
		{
			get { return m_defaultTextFormat.color == null ? 0u : Convert.ToUInt32(m_defaultTextFormat.color); }
			set
			{
				m_defaultTextFormat.color = value;
				foreach (var run in m_runs) run.Value.color = value;
			}
		}

		public TextFormat defaultTextFormat
		{
			get { return m_defaultTextFormat.Clone(); }
			set
			{
				var f = m_defaultTextFormat.Clone();
				f.Merge(value);
				m_defaultTextFormat = f;
				Changed();
			}
		}

		public int selectionBeginIndex { get; internal set; }

		public int selectionEndIndex { get; internal set; }

		// --- formats of ranges of text ------------------------------------------------------------

		public TextFormat getTextFormat(int beginIndex = -1, int endIndex = -1)
		{
			// Only runs that start exactly at beginIndex are merged, and endIndex is ignored.
			// Flash reports the format of the whole range, with null for any property the
			// characters do not share.
			TextFormat f = m_defaultTextFormat.Clone();
			int at = beginIndex < 0 ? 0 : beginIndex;
			foreach (var run in m_runs)
			{
				if (run.Key == at) f.Merge(run.Value);
			}
			return f;
		}

		/// <summary>Sets the format of the characters from beginIndex up to endIndex (one character when endIndex is -1; all when both are -1).</summary>
		public void setTextFormat(TextFormat format, int beginIndex = -1, int endIndex = -1)
		{
			if (format == null) return;
			// With beginIndex -1 the format is merged into the default format here, so it also
			// applies to text set later. In Flash it changes only the existing text and leaves
			// defaultTextFormat as it was.
			if (beginIndex < 0)
			{
				m_defaultTextFormat.Merge(format);
				Changed();
				return;
			}
			if (endIndex < 0) endIndex = beginIndex + 1;
			for (int i = beginIndex; i < endIndex && i < m_text.Length; i++)
			{
				m_runs.RemoveAll(r => r.Key == i);
				m_runs.Add(new KeyValuePair<int, TextFormat>(i, format.Clone()));
			}
			Changed();
		}

		// --- layout ---------------------------------------------------------------------------------

		private double FontSize
		{
			get
			{
				object size = m_defaultTextFormat.size;
				return size == null ? 12 : Convert.ToDouble(size);
			}
		}

		private double CharWidth
		{
			// Every character is given 0.6 of the font size as its width, a fixed pitch. Flash
			// measures the real glyphs of the font, so widths, wrapping and textWidth differ from
			// Flash.
			get { return FontSize * 0.6; }
		}

		private double Leading
		{
			get { return m_defaultTextFormat.leading == null ? 0 : Convert.ToDouble(m_defaultTextFormat.leading); }
		}

		private double LineHeight
		{
			get { return FontSize * 1.15 + Leading; }
		}

		/// <summary>Where each line starts in text.</summary>
		private List<int> LineStarts
		{
			get
			{
				if (m_lineStarts != null) return m_lineStarts;
				var starts = new List<int> { 0 };
				int perLine = m_wordWrap ? Math.Max(1, (int)((m_width - 2 * Gutter) / CharWidth)) : int.MaxValue;
				int lineStart = 0;
				for (int i = 0; i < m_text.Length; i++)
				{
					if (m_text[i] == '\r')
					{
						lineStart = i + 1;
						starts.Add(lineStart);
						continue;
					}
					if (i - lineStart + 1 > perLine)
					{
						// Break after the last space of the line when there is one.
						int space = m_text.LastIndexOf(' ', i, i - lineStart);
						lineStart = space > lineStart ? space + 1 : i;
						starts.Add(lineStart);
					}
				}
				m_lineStarts = starts;
				return starts;
			}
		}

		public int numLines
		{
			get { return LineStarts.Count; }
		}

		public int getLineOffset(int lineIndex)
		{
			List<int> starts = LineStarts;
			if (lineIndex < 0 || lineIndex >= starts.Count) throw new _root.RangeError("Error #2006: The supplied index is out of bounds.", 2006);
			return starts[lineIndex];
		}

		private int LineLength(int lineIndex)
		{
			List<int> starts = LineStarts;
			int start = getLineOffset(lineIndex);
			int end = lineIndex + 1 < starts.Count ? starts[lineIndex + 1] : m_text.Length;
			return end - start;
		}

		/// <summary>The text of a line, with its line break.</summary>
		public string getLineText(int lineIndex)
		{
			return m_text.Substring(getLineOffset(lineIndex), LineLength(lineIndex));
		}

		public TextLineMetrics getLineMetrics(int lineIndex)
		{
			string line = getLineText(lineIndex).TrimEnd('\r');
			double width = line.Length * CharWidth;
			return new TextLineMetrics(width, FontSize * 1.15 + Leading, FontSize * 0.9);
		}

		public double textWidth
		{
			get
			{
				double widest = 0;
				for (int i = 0; i < numLines; i++)
				{
					widest = Math.Max(widest, getLineText(i).TrimEnd('\r').Length * CharWidth);
				}
				return widest;
			}
		}

		private double TextHeight
		{
			get { return m_text.Length == 0 ? 0 : numLines * LineHeight; }
		}

		private int VisibleLines
		{
			get { return Math.Max(1, (int)((m_height - 2 * Gutter) / LineHeight)); }
		}

		public int maxScrollV
		{
			get { return Math.Max(1, numLines - VisibleLines + 1); }
		}

		public int scrollV
		{
			get { return Math.Min(m_scrollV, maxScrollV); }
			set { m_scrollV = Math.Max(1, Math.Min(value, maxScrollV)); }
		}

		public override double width
		{
			get { return m_width * scaleX; }
			set { m_width = value; m_lineStarts = null; }
		}

		public override double height
		{
			get { return m_height * scaleY; }
			set { m_height = value; }
		}

		internal override Rectangle GetContentBounds()
		{
			return new Rectangle(0, 0, m_width, m_height);
		}
	}
}
