// Stands in for the PlayScript runtime: the ActionScript builtin String. The PlayScript compiler turns the
// ActionScript string methods into static calls on this class with the string first (String.indexOf(s, "x", 0));
// the same class also answers the System.String statics the compiled code names through `String`
// (Equals).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _root
{
	public class String
	{
		// --- System.String statics reached through the name `String` -----------------------------

		public static bool Equals(string a, string b) { return string.Equals(a, b); }

		protected String()
		{
		}

		// --- ActionScript String, static form -------------------------------------------------

		public static int get_length(string s)
		{
			return s.Length;
		}

		public static int length(string s)
		{
			return s.Length;
		}

		public static string fromCharCode(params object[] charCodes)
		{
			var sb = new StringBuilder();
			if (charCodes != null)
			{
				foreach (var c in charCodes) sb.Append((char)(PSConverter.ToUInt(c) & 0xffff));
			}
			return sb.ToString();
		}

		public static string charAt(string s, double index = 0)
		{
			if (double.IsNaN(index)) index = 0;
			return index >= 0 && index < s.Length ? s[(int)index].ToString() : "";
		}

		public static double charCodeAt(string s, double index = 0)
		{
			if (double.IsNaN(index)) index = 0;
			return index >= 0 && index < s.Length ? (double)s[(int)index] : double.NaN;
		}

		public static string concat(string s, params object[] args)
		{
			var sb = new StringBuilder(s);
			if (args != null) foreach (var a in args) sb.Append(PSConverter.ToString(a));
			return sb.ToString();
		}

		public static int indexOf(string s, string val, double startIndex = 0)
		{
			if (val == null) val = "null";
			int start = (int)System.Math.Max(0, System.Math.Min(double.IsNaN(startIndex) ? 0 : startIndex, s.Length));
			return s.IndexOf(val, start, StringComparison.Ordinal);
		}

		public static int lastIndexOf(string s, string val, double startIndex = 0x7FFFFFFF)
		{
			if (val == null) val = "null";
			if (double.IsNaN(startIndex)) startIndex = 0x7FFFFFFF;
			int start = (int)System.Math.Max(0, System.Math.Min(startIndex, s.Length));
			// the match may begin at start at the latest
			int last = System.Math.Min(start + val.Length, s.Length);
			if (last == 0) return val.Length == 0 ? 0 : -1;
			return s.LastIndexOf(val, last - 1, last, StringComparison.Ordinal);
		}

		public static int localeCompare(string s, string other, params object[] values)
		{
			int c = string.Compare(s, other, CultureInfo.CurrentCulture, CompareOptions.None);
			return c < 0 ? -1 : (c > 0 ? 1 : 0);
		}

		public static Array match(string s, object pattern)
		{
			RegExp re = pattern as RegExp ?? new RegExp(PSConverter.ToString(pattern), "");
			return re.MatchAll(s);
		}

		public static string replace(string s, object pattern, object repl)
		{
			var re = pattern as RegExp;
			if (re != null) return re.Replace(s, repl);
			string find = PSConverter.ToString(pattern);
			int i = s.IndexOf(find, StringComparison.Ordinal);
			if (i < 0) return s;
			string replacement;
			if (repl is Delegate)
			{
				replacement = PSConverter.ToString(Dynamic.InvokeDelegate((Delegate)repl, new object[] { find, i, s }));
			}
			else
			{
				replacement = RegExp.ExpandReplacement(PSConverter.ToString(repl), find, new string[0], i, s);
			}
			return s.Substring(0, i) + replacement + s.Substring(i + find.Length);
		}

		public static int search(string s, object pattern)
		{
			RegExp re = pattern as RegExp ?? new RegExp(PSConverter.ToString(pattern), "");
			return re.Search(s);
		}

		public static string slice(string s, double startIndex = 0, double endIndex = 0x7fffffff)
		{
			int n = s.Length;
			int st = Array.Range(Array.ClampToInt(startIndex), n), en = Array.Range(Array.ClampToInt(endIndex), n);
			return en > st ? s.Substring(st, en - st) : "";
		}

		public static Array split(string s, object delimiter, double limit = 0x7fffffff)
		{
			var result = new Array();
			if (limit <= 0 || double.IsNaN(limit)) return result;
			var re = delimiter as RegExp;
			IList<string> parts;
			if (re != null)
			{
				parts = re.Split(s);
			}
			else if (delimiter == null)
			{
				parts = new[] { s };
			}
			else
			{
				string d = PSConverter.ToString(delimiter);
				if (d.Length == 0)
				{
					var chars = new List<string>();
					foreach (char c in s) chars.Add(c.ToString());
					parts = chars;
				}
				else
				{
					parts = s.Split(new[] { d }, StringSplitOptions.None);
				}
			}
			for (int i = 0; i < parts.Count && i < limit; i++) result.push(parts[i]);
			return result;
		}

		public static string substr(string s, double startIndex = 0, double len = 0x7fffffff)
		{
			int n = s.Length;
			int st = Array.Range(Array.ClampToInt(startIndex), n);
			if (double.IsNaN(len) || len < 0) len = 0;
			int l = (int)System.Math.Min(len, n - st);
			return l > 0 ? s.Substring(st, l) : "";
		}

		public static string substring(string s, double startIndex = 0, double endIndex = 0x7fffffff)
		{
			int n = s.Length;
			int st = Clamp(startIndex, n), en = Clamp(endIndex, n);
			if (st > en)
			{
				int t = st;
				st = en;
				en = t;
			}
			return s.Substring(st, en - st);
		}

		private static int Clamp(double d, int n)
		{
			if (double.IsNaN(d) || d < 0) return 0;
			return d > n ? n : (int)d;
		}

		public static string toLowerCase(string s) { return s.ToLowerInvariant(); }
		public static string toUpperCase(string s) { return s.ToUpperInvariant(); }
		/// <summary>
		/// This stub has toLocaleLowerCase but no toLocaleUpperCase, which the ActionScript String
		/// class also defines.
		/// </summary>
		public static string toLocaleLowerCase(string s) { return s.ToLower(CultureInfo.CurrentCulture); }
		public static string toString(string s) { return s; }
		public static string valueOf(string s) { return s; }
	}
}
