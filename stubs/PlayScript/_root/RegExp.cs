// Stands in for the PlayScript runtime: the ActionScript builtin RegExp over System.Text.RegularExpressions
// (flags g, i, m, s, x; lastIndex; exec/test; the String match/replace/search/split helpers) and RegExpResult.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public class RegExp : Object
	{
		private readonly Regex m_regex;
		private readonly string m_source;
		private readonly bool m_global;

		public RegExp(string pattern, string flags = "")
		{
			m_source = pattern ?? "";
			flags = flags ?? "";
			var options = RegexOptions.ECMAScript;
			m_global = flags.IndexOf('g') >= 0;
			if (flags.IndexOf('i') >= 0) options |= RegexOptions.IgnoreCase;
			if (flags.IndexOf('m') >= 0) options |= RegexOptions.Multiline;
			// .NET's ECMAScript mode allows only IgnoreCase and Multiline besides; s and x need the full engine
			if (flags.IndexOf('s') >= 0 || flags.IndexOf('x') >= 0)
			{
				options &= ~RegexOptions.ECMAScript;
				if (flags.IndexOf('s') >= 0) options |= RegexOptions.Singleline;
				if (flags.IndexOf('x') >= 0) options |= RegexOptions.IgnorePatternWhitespace;
			}
			try
			{
				m_regex = new Regex(m_source, options);
			}
			catch (ArgumentException)
			{
				// constructs ECMAScript mode refuses (e.g. lookbehind, named groups) with the standard engine
				m_regex = new Regex(m_source, options & ~RegexOptions.ECMAScript);
			}
			this.flags = flags;
		}

		public RegExp(object pattern, object flags = null) : this(pattern is RegExp ? ((RegExp)pattern).m_source : PSConverter.ToString(pattern), flags == null ? (pattern is RegExp ? ((RegExp)pattern).flags : "") : PSConverter.ToString(flags))
		{
		}

		private string m_flags;
		public string flags { get { return m_flags; } private set { m_flags = value; } }
		public string source { get { return m_source; } }
		public bool global { get { return m_global; } }
		/// <summary>
		/// This stub exposes global, multiline, source and lastIndex, but not the ignoreCase,
		/// dotall and extended properties that the ActionScript RegExp class also has; the i, s and
		/// x flags can only be read back through flags here.
		/// </summary>
		public bool multiline { get { return (m_regex.Options & RegexOptions.Multiline) != 0; } }
		public int lastIndex { get; set; }

		/// <summary>exec: the next match from lastIndex (global) or from 0, or null.</summary>
		public RegExpResult exec(string str)
		{
			if (str == null) str = "null";
			int start = m_global ? lastIndex : 0;
			if (start > str.Length)
			{
				lastIndex = 0;
				return null;
			}
			var m = m_regex.Match(str, start);
			if (!m.Success)
			{
				if (m_global) lastIndex = 0;
				return null;
			}
			if (m_global) lastIndex = m.Index + m.Length;
			return new RegExpResult(m, str);
		}

		public bool test(string str)
		{
			return exec(str) != null;
		}

		public override string toString()
		{
			return "/" + m_source + "/" + flags;
		}

		// --- helpers for String.match / replace / search / split ---------------------------------

		internal Array MatchAll(string s)
		{
			if (!m_global)
			{
				return exec(s);
			}
			var result = new Array();
			foreach (Match m in m_regex.Matches(s)) result.push(m.Value);
			lastIndex = 0;
			return result.length == 0 ? null : result;
		}

		internal int Search(string s)
		{
			var m = m_regex.Match(s);
			return m.Success ? m.Index : -1;
		}

		internal List<string> Split(string s)
		{
			var parts = new List<string>();
			int pos = 0;
			foreach (Match m in m_regex.Matches(s))
			{
				if (m.Length == 0 && (m.Index == 0 || m.Index >= s.Length)) continue;
				parts.Add(s.Substring(pos, m.Index - pos));
				for (int g = 1; g < m.Groups.Count; g++) parts.Add(m.Groups[g].Success ? m.Groups[g].Value : null);
				pos = m.Index + m.Length;
			}
			parts.Add(s.Substring(pos));
			return parts;
		}

		internal string Replace(string s, object repl)
		{
			var fn = repl as Delegate;
			string replText = fn == null ? PSConverter.ToString(repl) : null;
			MatchEvaluator eval = m =>
			{
				var groups = new string[m.Groups.Count - 1];
				for (int g = 1; g < m.Groups.Count; g++) groups[g - 1] = m.Groups[g].Success ? m.Groups[g].Value : "";
				if (fn != null)
				{
					var args = new List<object> { m.Value };
					foreach (var g in groups) args.Add(g);
					args.Add(m.Index);
					args.Add(s);
					return PSConverter.ValueToString(Dynamic.InvokeDelegate(fn, args.ToArray()));
				}
				return ExpandReplacement(replText, m.Value, groups, m.Index, s);
			};
			string result = m_global ? m_regex.Replace(s, eval) : m_regex.Replace(s, eval, 1);
			if (m_global) lastIndex = 0;
			return result;
		}

		/// <summary>Expands $&amp;, $`, $', $1..$99 and $$ in an ActionScript replacement string.</summary>
		internal static string ExpandReplacement(string repl, string matched, string[] groups, int index, string input)
		{
			if (repl == null) return "null";
			if (repl.IndexOf('$') < 0) return repl;
			var sb = new StringBuilder();
			for (int i = 0; i < repl.Length; i++)
			{
				char c = repl[i];
				if (c != '$' || i + 1 >= repl.Length)
				{
					sb.Append(c);
					continue;
				}
				char n = repl[i + 1];
				if (n == '$') { sb.Append('$'); i++; }
				else if (n == '&') { sb.Append(matched); i++; }
				else if (n == '`') { sb.Append(input.Substring(0, index)); i++; }
				else if (n == '\'') { sb.Append(input.Substring(System.Math.Min(input.Length, index + matched.Length))); i++; }
				else if (n >= '0' && n <= '9')
				{
					int num = n - '0';
					int len = 1;
					if (i + 2 < repl.Length && repl[i + 2] >= '0' && repl[i + 2] <= '9' && num * 10 + (repl[i + 2] - '0') <= groups.Length)
					{
						num = num * 10 + (repl[i + 2] - '0');
						len = 2;
					}
					if (num >= 1 && num <= groups.Length)
					{
						sb.Append(groups[num - 1]);
						i += len;
					}
					else
					{
						sb.Append(c);
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>The result of RegExp.exec / a non-global String.match: the match and its groups, with index and input.</summary>
	public class RegExpResult : Array
	{
		internal RegExpResult(Match m, string input)
		{
			push(m.Value);
			for (int g = 1; g < m.Groups.Count; g++) push(m.Groups[g].Success ? (object)m.Groups[g].Value : null);
			index = m.Index;
			this.input = input;
		}

		public int index { get; private set; }
		public string input { get; private set; }
	}
}
