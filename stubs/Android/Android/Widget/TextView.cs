// Stand-in for Android.Widget.TextView of Mono.Android (Xamarin.Android). Nothing is drawn; the view keeps its text
// and settings. Setting Text runs the input filters over the new text (against empty text, as Android's setText
// does) and tells the text watchers before, during and after. OnEditorAction is what an input method calls for its
// action key, raising EditorAction.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public class TextView : View
	{
		static readonly SpannableStringBuilder s_emptySpanned = new SpannableStringBuilder();

		SpannableStringBuilder m_text = new SpannableStringBuilder();
		readonly List<ITextWatcher> m_watchers = new List<ITextWatcher>();
		IInputFilter[] m_filters = new IInputFilter[0];
		float m_textSizePx = 14;
		int m_textColor = unchecked((int)0xff000000);
		int m_lines = -1;
		int m_maxLines = int.MaxValue;
		bool m_singleLine;
		int m_width = -1;
		int m_minWidth;
		int m_height = -1;

		public TextView(Context context) : base(context)
		{
			m_text.m_watchers = m_watchers;
		}

		public string Text
		{
			get { return m_text.ToString(); }
			set { SetText(value ?? ""); }
		}

		void SetText(string text)
		{
			Java.Lang.ICharSequence source = new Java.Lang.String(text);
			foreach (var filter in m_filters)
			{
				var filtered = filter.FilterFormatted(source, 0, source.Length(), s_emptySpanned, 0, 0);
				if (filtered != null)
					source = filtered;
			}
			int oldLength = m_text.Length();
			int newLength = source.Length();
			var watchers = m_watchers.ToArray();
			foreach (var w in watchers)
				w.BeforeTextChanged(m_text, 0, oldLength, newLength);
			m_text = new SpannableStringBuilder(source.ToString());
			m_text.SetFilters(m_filters);
			m_text.m_watchers = m_watchers;
			foreach (var w in watchers)
				w.OnTextChanged(m_text, 0, oldLength, newLength);
			foreach (var w in watchers)
				w.AfterTextChanged(m_text);
		}

		/// <summary>The text as it is edited in place (what a keyboard types into).</summary>
		public IEditable EditableText
		{
			get { return m_text; }
		}

		public int Length()
		{
			return m_text.Length();
		}

		/// <summary>Text size in pixels.</summary>
		public float TextSize
		{
			get { return m_textSizePx; }
			set { m_textSizePx = value; }
		}

		public void SetTextSize(Android.Util.ComplexUnitType unit, float size)
		{
			m_textSizePx = unit == Android.Util.ComplexUnitType.Pt ? size * 160f / 72f
				: unit == Android.Util.ComplexUnitType.In ? size * 160f
				: unit == Android.Util.ComplexUnitType.Mm ? size * 160f / 25.4f
				: size; // px, and dp/sp at the baseline density of 1
		}

		public void SetTextColor(Android.Graphics.Color color)
		{
			m_textColor = color.ToArgb();
		}

		public GravityFlags Gravity { get; set; }

		public InputTypes InputType { get; set; }

		public ImeAction ImeOptions { get; set; }

		public void SetSingleLine(bool singleLine)
		{
			m_singleLine = singleLine;
			if (singleLine)
			{
				m_lines = 1;
				m_maxLines = 1;
			}
			else
			{
				m_lines = -1;
				m_maxLines = int.MaxValue;
			}
		}

		public void SetLines(int lines)
		{
			m_lines = lines;
			m_maxLines = lines;
		}

		public void SetMaxLines(int maxLines)
		{
			m_maxLines = maxLines;
		}

		public void SetWidth(int pixels)
		{
			m_width = pixels;
		}

		public void SetMinWidth(int minPixels)
		{
			m_minWidth = minPixels;
		}

		public void SetHeight(int pixels)
		{
			m_height = pixels;
		}

		public void SetFilters(IInputFilter[] filters)
		{
			m_filters = filters ?? new IInputFilter[0];
			m_text.SetFilters(m_filters);
		}

		public void AddTextChangedListener(ITextWatcher watcher)
		{
			m_watchers.Add(watcher);
		}

		public bool SelectAllOnFocus { get; private set; }

		public void SetSelectAllOnFocus(bool selectAllOnFocus)
		{
			SelectAllOnFocus = selectAllOnFocus;
		}

		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>What an input method calls when its action key (e.g. Done) is pressed.</summary>
		public virtual void OnEditorAction(ImeAction actionCode)
		{
			var handler = EditorAction;
			if (handler != null)
				handler(this, new EditorActionEventArgs(false, actionCode, null));
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
			{
				Handled = handled;
				ActionId = actionId;
				Event = e;
			}

			public bool Handled { get; set; }
			public ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}
	}
}
