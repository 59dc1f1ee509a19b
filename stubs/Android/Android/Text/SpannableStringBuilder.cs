// Stand-in for Android.Text.SpannableStringBuilder of Mono.Android (Xamarin.Android): the editable text of a text
// field. Every change goes through Replace, which runs the input filters over the new text first (a filter that
// answers non-null replaces it) and tells the text watchers before, during and after, as Android's does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Java.Lang;

namespace Android.Text
{
	/// <summary>
	/// Keeps editable text in a StringBuilder and carries no spans. Text watchers sit in a list,
	/// not as spans on the text. A bad range in Replace throws System.IndexOutOfRangeException,
	/// where Android throws java.lang.IndexOutOfBoundsException.
	/// </summary>
	public class SpannableStringBuilder : Java.Lang.Object, IEditable
	{
		static readonly IInputFilter[] s_noFilters = new IInputFilter[0];

		readonly StringBuilder m_text;
		IInputFilter[] m_filters = s_noFilters;
		internal List<ITextWatcher> m_watchers;

		public SpannableStringBuilder() : this("")
		{
		}

		public SpannableStringBuilder(string text)
		{
			m_text = new StringBuilder(text ?? "");
		}

		public void SetFilters(IInputFilter[] filters)
		{
			m_filters = filters ?? s_noFilters;
		}

		public char CharAt(int index)
		{
			return m_text[index];
		}

		public int Length()
		{
			return m_text.Length;
		}

		public ICharSequence SubSequenceFormatted(int start, int end)
		{
			return new Java.Lang.String(m_text.ToString(start, end - start));
		}

		public override string ToString()
		{
			return m_text.ToString();
		}

		public IEnumerator<char> GetEnumerator()
		{
			return m_text.ToString().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEditable Replace(int st, int en, ICharSequence source, int start, int end)
		{
			if (st < 0 || en < st || en > m_text.Length)
				throw new IndexOutOfRangeException("replace (" + st + " ... " + en + ") of " + m_text.Length);
			foreach (var filter in m_filters)
			{
				var filtered = filter.FilterFormatted(source, start, end, this, st, en);
				if (filtered != null)
				{
					source = filtered;
					start = 0;
					end = filtered.Length();
				}
			}
			string insert = source.ToString().Substring(start, end - start);
			int before = en - st;
			if (before == 0 && insert.Length == 0)
				return this;
			var watchers = m_watchers != null ? m_watchers.ToArray() : new ITextWatcher[0];
			foreach (var w in watchers)
				w.BeforeTextChanged(this, st, before, insert.Length);
			m_text.Remove(st, before);
			m_text.Insert(st, insert);
			foreach (var w in watchers)
				w.OnTextChanged(this, st, before, insert.Length);
			foreach (var w in watchers)
				w.AfterTextChanged(this);
			return this;
		}

		public IEditable Append(ICharSequence text)
		{
			return Replace(m_text.Length, m_text.Length, text, 0, text.Length());
		}

		public void Clear()
		{
			Replace(0, m_text.Length, new Java.Lang.String(""), 0, 0);
		}
	}
}
