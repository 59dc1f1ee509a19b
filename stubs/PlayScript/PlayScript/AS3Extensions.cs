// Stands in for the PlayScript runtime: the ActionScript members of the primitive types as the compiled code
// calls them on .NET's own types ("abc".charAt(0), s.length, String.indexOf(s, "x", 0) through System.String,
// n.toFixed(2), i.toString(16), Math.min through System.Math, callback.InvokeAction()). They are C# extension
// members in the global namespace, so that every compiled file sees them as ActionScript code sees its builtins.
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

public static class PlayScriptStringExtensions
{
	extension(string s)
	{
		public int length => s.Length;

		public string charAt(double index = 0) { return _root.String.charAt(s, index); }
		public double charCodeAt(double index = 0) { return _root.String.charCodeAt(s, index); }
		public string concat(params object[] args) { return _root.String.concat(s, args); }
		public int indexOf(string val, double startIndex = 0) { return _root.String.indexOf(s, val, startIndex); }
		public int lastIndexOf(string val, double startIndex = 0x7FFFFFFF) { return _root.String.lastIndexOf(s, val, startIndex); }
		public _root.Array match(object pattern) { return _root.String.match(s, pattern); }
		public string replace(object pattern, object repl) { return _root.String.replace(s, pattern, repl); }
		public int search(object pattern) { return _root.String.search(s, pattern); }
		public string slice(double startIndex = 0, double endIndex = 0x7fffffff) { return _root.String.slice(s, startIndex, endIndex); }
		public _root.Array split(object delimiter, double limit = 0x7fffffff) { return _root.String.split(s, delimiter, limit); }
		public string substr(double startIndex = 0, double len = 0x7fffffff) { return _root.String.substr(s, startIndex, len); }
		public string substring(double startIndex = 0, double endIndex = 0x7fffffff) { return _root.String.substring(s, startIndex, endIndex); }
		public string toLowerCase() { return _root.String.toLowerCase(s); }
		public string toUpperCase() { return _root.String.toUpperCase(s); }
		public string toLocaleLowerCase() { return _root.String.toLocaleLowerCase(s); }
		public string toString() { return s; }
		public string valueOf() { return s; }

		/// <summary>True when the string starts with prefix (ordinal).</summary>
		public bool BeginsWith(string prefix) { return prefix != null && s.StartsWith(prefix, StringComparison.Ordinal); }
	}

}

/// <summary>The static form of the ActionScript string methods, reached as String.indexOf(s, ...) where String is System.String.</summary>
public static class PlayScriptStringStaticExtensions
{
	extension(string)
	{
		public static int get_length(string s) { return s.Length; }
		public static string concat(string s, params object[] args) { return _root.String.concat(s, args); }
		public static int indexOf(string s, string val, double startIndex = 0) { return _root.String.indexOf(s, val, startIndex); }
		public static int lastIndexOf(string s, string val, double startIndex = 0x7FFFFFFF) { return _root.String.lastIndexOf(s, val, startIndex); }
		public static string replace(string s, object pattern, object repl) { return _root.String.replace(s, pattern, repl); }
		public static string slice(string s, double startIndex = 0, double endIndex = 0x7fffffff) { return _root.String.slice(s, startIndex, endIndex); }
		public static _root.Array split(string s, object delimiter, double limit = 0x7fffffff) { return _root.String.split(s, delimiter, limit); }
		public static string substr(string s, double startIndex = 0, double len = 0x7fffffff) { return _root.String.substr(s, startIndex, len); }
		public static string substring(string s, double startIndex = 0, double endIndex = 0x7fffffff) { return _root.String.substring(s, startIndex, endIndex); }
		public static string toLowerCase(string s) { return _root.String.toLowerCase(s); }
	}
}

public static class PlayScriptNumberExtensions
{
	extension(double d)
	{
		public string toFixed(double fractionDigits = 0) { return _root.Number.toFixed(d, fractionDigits); }
		public string toString(double radix = 10) { return PSConverter.NumberToString(d, (int)radix); }
	}

	extension(int i)
	{
		public string toString(double radix = 10) { return PSConverter.NumberToString(i, (int)radix); }
	}

	extension(uint u)
	{
		public string toString(double radix = 10) { return PSConverter.NumberToString(u, (int)radix); }
	}

	/// <summary>ActionScript Math reached through System.Math.</summary>
	extension(Math)
	{
		public static double max(double a, double b) { return _root.Math.max(a, b); }
		public static double max(params double[] values) { return _root.Math.max(values); }
		public static double min(double a, double b) { return _root.Math.min(a, b); }
		public static double min(params double[] values) { return _root.Math.min(values); }
		public static double random() { return _root.Math.random(); }
	}
}

public static class PlayScriptDelegateExtensions
{
	/// <summary>Calling a function value with ActionScript argument rules.</summary>
	extension(Delegate fn)
	{
		public void InvokeAction(params object[] args) { Dynamic.InvokeDelegate(fn, args); }
		public void InvokeAction0() { Dynamic.InvokeDelegate(fn, new object[0]); }
		public void InvokeAction1(object a1) { Dynamic.InvokeDelegate(fn, new object[] { a1 }); }
		public void InvokeAction2(object a1, object a2) { Dynamic.InvokeDelegate(fn, new object[] { a1, a2 }); }
		public void InvokeAction3(object a1, object a2, object a3) { Dynamic.InvokeDelegate(fn, new object[] { a1, a2, a3 }); }
		public object apply(object thisArg, object argArray = null) { return _root.Function.apply(fn, thisArg, argArray); }
	}
}

public static class PlayScriptObjectExtensions
{
	/// <summary>Object.prototype.hasOwnProperty on any value.</summary>
	extension(object o)
	{
		public bool hasOwnProperty(object name) { return Dynamic.hasOwnProperty(o, name); }

		/// <summary>value as int: the value when it is an integer, else 0.</summary>
		public int AsInt() { return PSConverter.AsInt(o); }
	}
}
