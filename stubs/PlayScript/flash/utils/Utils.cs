// Stands in for the PlayScript runtime (flash API): flash.utils Endian, CompressionAlgorithm,
// IDataInput/IDataOutput, the global functions getTimer() and getQualifiedClassName(), and
// TypeConversion.
using System;
using System.Diagnostics;

namespace flash.utils
{
	public static class Endian
	{
		public const string BIG_ENDIAN = "bigEndian";
		public const string LITTLE_ENDIAN = "littleEndian";
	}

	public static class CompressionAlgorithm
	{
		public const string DEFLATE = "deflate";
		public const string LZMA = "lzma";
		public const string ZLIB = "zlib";
	}

	public interface IDataInput
	{
		uint bytesAvailable { get; }
		uint readUnsignedByte();
		string readUTFBytes(uint length);
	}

	public interface IDataOutput
	{
		void writeByte(int value);
	}

	/// <summary>getTimer(): milliseconds since the runtime started.</summary>
	public static class getTimer_fn
	{
		private static readonly Stopwatch s_clock = Stopwatch.StartNew();

		public static int getTimer()
		{
			return (int)s_clock.ElapsedMilliseconds;
		}

		internal static double Now
		{
			get { return s_clock.Elapsed.TotalMilliseconds; }
		}
	}

	/// <summary>getQualifiedClassName(value): "package::Class" for a class or an instance.</summary>
	public static class getQualifiedClassName_fn
	{
		public static string getQualifiedClassName(object value)
		{
			if (value == null) return "null";
			Type t = value as Type ?? value.GetType();
			if (t == typeof(int)) return "int";
			if (t == typeof(uint)) return "uint";
			if (t == typeof(double) || t == typeof(float)) return "Number";
			if (t == typeof(bool)) return "Boolean";
			if (t == typeof(string)) return "String";
			string name = t.Name;
			int tick = name.IndexOf('`');
			if (tick >= 0) name = name.Substring(0, tick);
			string ns = t.Namespace;
			if (string.IsNullOrEmpty(ns) || ns == "_root") return name;
			return ns + "::" + name;
		}
	}

	/// <summary>Conversions between the runtime's value types (the game only names the class).</summary>
	public static class TypeConversion
	{
	}
}
