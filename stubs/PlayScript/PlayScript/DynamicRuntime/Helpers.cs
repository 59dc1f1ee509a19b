// Stands in for the PlayScript runtime: the smaller helpers of PlayScript.DynamicRuntime the compiled code names
// (Operators.GetIndex/SetIndex, the uint cast PSUInt, an Array seen as a Vector, and classes that the compiled
// files only name in using aliases) and playscript.PSArray, the rest-arguments list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PlayScript.DynamicRuntime
{
	/// <summary>obj[key] read and written on an untyped obj.</summary>
	public static class Operators
	{
		public static object GetIndex(object o, object key) { return Dynamic.GetIndex(o, key); }
		public static void SetIndex(object o, object key, object value) { Dynamic.SetIndex(o, key, value); }
	}

	/// <summary>ActionScript int(x); the compiled files only name it (using aliases).</summary>
	public static class PSInt
	{
	}

	/// <summary>ActionScript uint(x): the value modulo 2^32.</summary>
	public static class PSUInt
	{
		public static uint cast(long value) { return (uint)value; }
	}

	/// <summary>A C# cast on an untyped value; the compiled files only name it (using aliases).</summary>
	public static class CSharpCast
	{
	}

	/// <summary>Raised when a C# cast of an untyped value fails.</summary>
	public class CSharpCastException : InvalidCastException
	{
		public CSharpCastException(string message) : base(message)
		{
		}
	}

	/// <summary>C# operators on untyped values, by ActionScript's rules.</summary>
	public static class CSharpOperators
	{
		public static object Add(object a, object b) { return PSBinaryOperation.Add(a, b); }
	}

	/// <summary>ActionScript `is` / `as` on any value; the compiled files only name it (using aliases).</summary>
	public static class AsInstanceofExtension
	{
	}

	/// <summary>An Array seen as a Vector.&lt;T&gt;: a vector holding the array's elements converted to T.</summary>
	public class ArrayAsVector<T> : _root.Vector<T>
	{
		public ArrayAsVector()
		{
		}

		public ArrayAsVector(_root.Array array)
		{
			if (array != null) foreach (var v in array) Add(PSConverter.ConvertTo<T>(v));
		}
	}

}

namespace playscript
{
	/// <summary>The ...rest arguments of a function as an ActionScript Array.</summary>
	public class PSArray : _root.Array
	{
		public PSArray(params object[] values) : base(values)
		{
		}
	}
}

namespace PlayScript.Core
{
	/// <summary>The ActionScript Array class under its runtime name.</summary>
	public class ArrayClass : _root.Array
	{
		public ArrayClass() { }
		public ArrayClass(object value) : base(value) { }
		public ArrayClass(params object[] values) : base(values) { }
	}

	/// <summary>ActionScript uint(x); the compiled files only name it (using aliases).</summary>
	public static class UInt32
	{
	}
}

namespace PlayScript.BuiltIn
{
	/// <summary>The ActionScript Array class under its builtin name.</summary>
	public class Array : _root.Array
	{
		public Array() { }
		public Array(object value) : base(value) { }
		public Array(params object[] values) : base(values) { }
	}

	/// <summary>The ActionScript String functions under their builtin name.</summary>
	public static class String
	{
		public static int get_length(string s) { return s.Length; }
		public static _root.Array split(string s, object delimiter, double limit = 0x7fffffff) { return _root.String.split(s, delimiter, limit); }
		public static int indexOf(string s, string val, double startIndex = 0) { return _root.String.indexOf(s, val, startIndex); }
		public static string replace(string s, object pattern, object repl) { return _root.String.replace(s, pattern, repl); }
	}
}

namespace PlayScript.RegExp
{
	/// <summary>String methods that take a string or a RegExp.</summary>
	public static class StringPlusExtensions
	{
		public static _root.Array split(string s, object delimiter, double limit = 0x7fffffff) { return _root.String.split(s, delimiter, limit); }
		public static string replace(string s, object pattern, object repl) { return _root.String.replace(s, pattern, repl); }
	}
}

namespace PlayScript.Error
{
	/// <summary>The messages of the ActionScript runtime errors the stand-in raises, by error id.</summary>
	public static class ErrorMessages
	{
		private static readonly Dictionary<int, string> s_messages = new Dictionary<int, string>
		{
			{ 1006, "value is not a function." },
			{ 1007, "Instantiation attempted on a non-constructor." },
			{ 1009, "Cannot access a property or method of a null object reference." },
			{ 1034, "Type Coercion failed." },
			{ 1056, "Cannot create property." },
			{ 1063, "Argument count mismatch." },
			{ 1125, "The index is out of range." },
			{ 1132, "Invalid JSON parse input." },
		};

		public static string Get(int id)
		{
			string m;
			return s_messages.TryGetValue(id, out m) ? "Error #" + id + ": " + m : "Error #" + id;
		}
	}
}

namespace PlayScript.RuntimeTypes
{
	/// <summary>The E4X list type under its runtime name.</summary>
	public class XMLList : _root.XMLList
	{
		public XMLList() { }
		public XMLList(object source) : base(source) { }
	}
}

namespace PlayScript.Flash
{
	/// <summary>Flash-compatibility switches of the runtime; the compiled files only name it (using aliases).</summary>
	public static class FlashCompat
	{
	}

	/// <summary>A list of ints.</summary>
	public class IntList : List<int>
	{
	}
}
