/*
 * Base for binary network messages: a static registry maps numeric message ids to message types,
 * and subclasses override the virtual id, size, fixed-size, compression and ToBinary/FromBinary
 * methods, which throw here until overridden. For each field kind, the protected static helpers
 * provide a matching GetSize_, Read_ and Write_ trio, so a subclass can compute its exact byte
 * size before writing and then read fields back in the same order. Counts and ids use RxUintv
 * variable-length encoding, arrays are a count followed by the elements, and dates are stored as
 * whole seconds relative to a reference date that is passed through every call. Readers check
 * array counts against the bytes remaining before they resize the target vector.
 */
namespace engine.network
{
	using System;
	using PlayScript;
	using _root;
	using flash.utils;
	using engine.core;
	using engine.types;
	
	public class RxNetMessageBase : _root.Object
	{		
		/// <summary>
		/// Message id to Type; RegisterMessage fills it and GetMessageClass reads it.
		/// </summary>
		private static dynamic s_idMap = Object_fn.Object();
		
		protected const uint UINTV_MIN = 0;
		protected const uint UINTV_MAX = 536870911; // (1 << 29) - 1;
		
		/// <summary>
		/// Scratch buffer reused by GetNStringBytes to measure UTF-8 length; each call overwrites
		/// its contents.
		/// </summary>
		private static readonly ByteArray s_stringBuffer = new ByteArray();
		
		public RxNetMessageBase() : base()
		{
		}
		
		/// <summary>
		/// A second registration of the same id is logged as an error, and the first type is kept.
		/// </summary>
		public static void RegisterMessage(uint id, Type type)
		{
			if (s_idMap[id] != null)
				RxLog.Error("attempt to register duplicate message id", Object_fn.Object(new string[] { "id" }, new object[] { id }));
			else
				s_idMap[id] = type;
		}
		
		public static Type GetMessageClass(uint id)
		{
			return s_idMap[id];
		}
		
		public virtual int GetId()
		{
			throw new RxAbstractMethodError();
		}
		
		/// <summary>
		/// __referenceDate is the base for every RxDate field, so size, write and read must all
		/// receive the same value.
		/// </summary>
		public virtual int GetBinarySize(double __referenceDate)
		{
			throw new RxAbstractMethodError();
		}
		
		public virtual bool IsFixedSize()
		{
			throw new RxAbstractMethodError();
		}
		
		public virtual bool IsCompressed()
		{
			throw new RxAbstractMethodError();
		}
		
		public virtual void ToBinary(ByteArray dataOut, double __referenceDate)
		{
			throw new RxAbstractMethodError();
		}
		
		public virtual void FromBinary(ByteArray dataIn, double __referenceDate)
		{
			throw new RxAbstractMethodError();
		}
		
		/// <summary>
		/// For example, a byte of 0xC8 comes back as -56, whether readByte yields it as 200 or as
		/// -56.
		/// </summary>
		protected static int Read_int8(ByteArray dataIn)
		{
			int n = dataIn.readByte();
			n |= -(n & 0x80); // sign extend
			return n;
		}

		/// <summary>
		/// The range check makes an out-of-range value throw instead of being silently truncated by
		/// the 0xFF mask.
		/// </summary>
		protected static void Write_int8(ByteArray dataOut, int value)
		{
			if (value < -128 || value > 127)
				throw new ArgumentError();
			
			dataOut.writeByte(value & 0xFF);
		}
		
		/// <summary>
		/// The 0xFF mask turns a signed read such as -1 into 255.
		/// </summary>
		protected static uint Read_uint8(ByteArray dataIn)
		{
			int result = dataIn.readByte() & 0xFF;
			return (uint)result;
		}

		protected static void Write_uint8(ByteArray dataOut, uint value)
		{
			if (value > 0xFF)
				throw new ArgumentError();
			
			dataOut.writeByte((int)value);
		}
		
		protected static uint Read_uint16(ByteArray dataIn)
		{
			return dataIn.readUnsignedShort();
		}

		/// <summary>
		/// writeShort keeps only the low 16 bits, so the check here is what rejects larger values.
		/// </summary>
		protected static void Write_uint16(ByteArray dataOut, uint value)
		{
			if (value > 0xFFFF)
				throw new ArgumentError();
			
			dataOut.writeShort((int)value);
		}

		protected static int Read_int32(ByteArray dataIn)
		{
			return dataIn.readInt();
		}

		protected static void Write_int32(ByteArray dataOut, int value)
		{
			dataOut.writeInt(value);
		}

		protected static double Read_float(ByteArray dataIn)
		{
			return dataIn.readFloat();
		}

		protected static void Write_float(ByteArray dataOut, double value)
		{
			dataOut.writeFloat(value);
		}
		
		protected static double Read_double(ByteArray dataIn)
		{
			return dataIn.readDouble();
		}

		protected static void Write_double(ByteArray dataOut, double value)
		{
			dataOut.writeDouble(value);
		}
		
		protected static bool Read_boolean(ByteArray dataIn)
		{
			return (Read_uint8(dataIn) != 0);
		}

		protected static void Write_boolean(ByteArray dataOut, bool value)
		{
			Write_uint8(dataOut, value ? 1U : 0U);
		}
		
		/// <summary>
		/// An all-zero key on the wire decodes to null, which matches Write_RxGukey writing that
		/// key for null.
		/// </summary>
		protected static string Read_RxGukey(ByteArray dataIn)
		{
			var gukey = RxGukey.FromByteArray(dataIn);

			return gukey.IsZero() ? null : gukey.ToString();
		}
		
		/// <summary>
		/// A non-null string that parses to the zero key throws, because it would read back as
		/// null.
		/// </summary>
		protected static void Write_RxGukey(ByteArray dataOut, string value)
		{
			RxGukey gukey = null;

			if (value == null)
			{
				gukey = RxGukey.s_zeroGukey;
			}
			else
			{
				gukey = RxGukey.FromString(value);

				if (gukey.IsZero())
					throw new Error();
			}
			
			gukey.ToByteArray(dataOut);
		}
		
		/// <summary>
		/// Each key costs a fixed 16 bytes after the count; for example, 3 keys cost the count's
		/// length plus 48.
		/// </summary>
		protected static int GetSize_RxGukey_array(Vector<string> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length * 16);
		}
		
		protected static void Read_RxGukey_array(ByteArray dataIn, Vector<string> values)
		{
			var n = Read_uintv(dataIn);
			// The count is checked before values.length is set, so a corrupt count cannot grow the
			// vector beyond what the remaining data could fill.
			CheckArrayLength(dataIn, n, 16);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_RxGukey(dataIn);
		}
		
		protected static void Write_RxGukey_array(ByteArray dataOut, Vector<string> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_RxGukey(dataOut, values[i]);		
		}
		
		/// <summary>
		/// The ulong cast keeps the product from wrapping: n = 0x40000000 with size 16 would wrap
		/// to 0 in 32 bits and pass. minElementSize is only a lower bound, so this is a quick
		/// rejection, not an exact check.
		/// </summary>
		private static void CheckArrayLength(ByteArray dataIn, uint n, uint minElementSize)
		{
			if ((ulong)n * minElementSize > dataIn.bytesAvailable)
				throw new Error("array length exceeds available message data");
		}
		
		protected static int GetSize_uintv(uint value)
		{
			return RxUintv.GetLength(value);
		}
		
		protected static uint Read_uintv(ByteArray dataIn)
		{
			return RxUintv.Get(dataIn);
		}

		protected static void Write_uintv(ByteArray dataOut, uint value)
		{
			RxUintv.Put(dataOut, value);
		}
		
		/// <summary>
		/// Null and empty strings both measure 0 bytes and are therefore written as a zero length.
		/// </summary>
		private static uint GetNStringBytes(string value)
		{
			uint n = 0;
			
			if (!string.IsNullOrEmpty(value))
			{
				s_stringBuffer.clear();
				s_stringBuffer.writeUTFBytes(value);
				n = s_stringBuffer.length;
			}
			
			return n;
		}
		
		protected static int GetSize_String(string value)
		{
			var n = GetNStringBytes(value);
			return (int)(GetSize_uintv(n) + n);
		}
		
		/// <summary>
		/// A zero length yields an empty string, so a null written by Write_String reads back as
		/// empty.
		/// </summary>
		protected static string Read_String(ByteArray dataIn)
		{
			var n = Read_uintv(dataIn);
			
			if (n == 0)
				return string.Empty;
			
			// A mismatch between the bytes consumed and n is only logged, and the decoded string
			// is still returned.
			uint pos = dataIn.position;
			string s = dataIn.readUTFBytes(n);
			uint decodedLength = dataIn.position;
			
			if (decodedLength - pos != n)
			{
				RxLog.Error("RxNetMessageBase: UTF-8 string length error",
					Object_fn.Object(new string[] { "string", "length", "decodedLength" },
									 new object[] { s, n, decodedLength - pos }));
			}
			
			return s;
		}
		
		protected static void Write_String(ByteArray dataOut, string value)
		{
			var n = (int)GetNStringBytes(value);
			Write_uintv(dataOut, (uint)n);
			
			if (n > 0)
				dataOut.writeUTFBytes(value);
		}
		
		protected static int GetSize_String_array(Vector<string> values)
		{
			var n = GetSize_uintv(values.length);
			
			for (uint i = 0; i < values.length; ++i)
				n += GetSize_String(values[i]);
			
			return n;
		}
		
		protected static void Read_String_array(ByteArray dataIn, Vector<string> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 1);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_String(dataIn);
		}
		
		protected static void Write_String_array(ByteArray dataOut, Vector<string> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_String(dataOut, values[i]);
		}
		
		protected static int GetSize_ByteArray(ByteArray data)
		{
			var n = data.length;
			return (int)(GetSize_uintv(n) + n);
		}
		
		protected static ByteArray Read_ByteArray(ByteArray dataIn)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 1);
			var ba = new ByteArray();
			// Copies exactly n bytes into a fresh buffer, leaving dataIn positioned after them.
			dataIn.readBytes(ba, 0, n);
			return ba;
		}
		
		protected static void Write_ByteArray(ByteArray dataOut, ByteArray value)
		{
			var n = value.length;
			Write_uintv(dataOut, n);
			dataOut.writeBytes(value, 0, n);
		}
		
		/// <summary>
		/// Always 4 bytes, because every date is written as a single int32.
		/// </summary>
		protected static int GetSize_RxDate(double value, double referenceDate)
		{
			return 4;
		}
		
		/// <summary>
		/// Zero means no date and reads back as NaN; otherwise seconds become milliseconds again,
		/// so 90 with reference R gives R + 90000.
		/// </summary>
		protected static double Read_RxDate(ByteArray data, double referenceDate)
		{
			int secs = Read_int32(data);
			
			if (secs == 0)
				return double.NaN;
			else
				return referenceDate + (secs * 1000.0);
		}
		
		/// <summary>
		/// Dividing by 1000 and casting to int truncates toward zero, so sub-second parts are
		/// dropped; for example, 1500 ms after the reference is stored as 1.
		/// </summary>
		protected static void Write_RxDate(ByteArray data, double value, double referenceDate)
		{
			if (double.IsNaN(value))
				Write_int32(data, 0);
			else
				Write_int32(data, (int)((value - referenceDate) / 1000));
		}
		
		protected static int GetSize_int8_array(Vector<int> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length);
		}
		
		protected static void Read_int8_array(ByteArray dataIn, Vector<int> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 1);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_int8(dataIn);
		}
		
		protected static void Write_int8_array(ByteArray dataOut, Vector<int> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_int8(dataOut, values[i]);
		}
		
		protected static int GetSize_uint8_array(Vector<uint> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length);
		}
		
		protected static void Read_uint8_array(ByteArray dataIn, Vector<uint> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 1);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_uint8(dataIn);
		}
		
		protected static void Write_uint8_array(ByteArray dataOut, Vector<uint> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_uint8(dataOut, values[i]);
		}
		
		protected static int GetSize_uint16_array(Vector<uint> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length * 2);
		}
		
		protected static void Read_uint16_array(ByteArray dataIn, Vector<uint> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 2);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_uint16(dataIn);
		}
		
		protected static void Write_uint16_array(ByteArray dataOut, Vector<uint> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_uint16(dataOut, values[i]);
		}
		
		protected static int GetSize_int32_array(Vector<int> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length * 4);
		}
		
		protected static void Read_int32_array(ByteArray dataIn, Vector<int> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 4);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_int32(dataIn);
		}
		
		protected static void Write_int32_array(ByteArray dataOut, Vector<int> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_int32(dataOut, values[i]);
		}
		
		/// <summary>
		/// Each element takes 4 bytes because writeFloat stores single precision, so doubles lose
		/// precision on the round trip.
		/// </summary>
		protected static int GetSize_float_array(Vector<double> values)
		{
			var n = GetSize_uintv(values.length);
			return (int)(n + values.length * 4);
		}
		
		protected static void Read_float_array(ByteArray dataIn, Vector<double> values)
		{
			var n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 4);
			values.length = n;

			for (uint i = 0; i < n; ++i)
				values[i] = Read_float(dataIn);
		}
		
		protected static void Write_float_array(ByteArray dataOut, Vector<double> values)
		{
			var n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_float(dataOut, values[i]);
		}
		
		/// <summary>
		/// Each uintv's length depends on its value, so the sizes are summed element by element
		/// instead of multiplied.
		/// </summary>
		protected static int GetSize_uintv_array(Vector<uint> values)
		{
			uint sz = (uint)GetSize_uintv(values.length);
			
			foreach (uint val in values)
				sz += (uint)GetSize_uintv(val);
			
			return (int)sz;
		}
		
		protected static void Read_uintv_array(ByteArray dataIn, Vector<uint> values)
		{
			uint n = Read_uintv(dataIn);
			CheckArrayLength(dataIn, n, 1);
			values.length = n;
			
			for (uint i = 0; i < n; ++i)
				values[i] = Read_uintv(dataIn);
		}
		
		protected static void Write_uintv_array(ByteArray dataOut, Vector<uint> values)
		{
			uint n = values.length;
			Write_uintv(dataOut, n);
			
			for (uint i = 0; i < n; ++i)
				Write_uintv(dataOut, values[i]);
		}
		
		/// <summary>
		/// Ids share the uintv encoding, so small ids take fewer bytes.
		/// </summary>
		protected static int GetSize_Id(uint value)
		{
			return GetSize_uintv(value);
		}
		
		protected static uint Read_Id(ByteArray data)
		{
			return Read_uintv(data);
		}
		
		protected static void Write_Id(ByteArray data, uint value)
		{
			Write_uintv(data, value);
		}
		
		protected static int GetSize_Id_array(Vector<uint> values)
		{
			return GetSize_uintv_array(values);
		}
		
		protected static void Read_Id_array(ByteArray data, Vector<uint> values)
		{
			Read_uintv_array(data, values);
		}
		
		protected static void Write_Id_array(ByteArray data, Vector<uint> values)
		{
			Write_uintv_array(data, values);
		}
		
		/// <summary>
		/// For a type whose static fixedSize is true, the cost is the count's length plus n times
		/// binarySize; for example, 5 elements of size 12 add 60. Otherwise each element's own
		/// GetBinarySize is summed, and its constructor must equal type exactly, so instances of a
		/// subclass throw.
		/// </summary>
		protected static int GetSize_object_array([AsUntyped] dynamic array, Type type, double __referenceDate)
		{
			int n = (int)array.length;
			int sz = GetSize_uintv((uint)n);
			bool fixedSize = PlayScript.Dynamic.GetMember(type, "fixedSize") is true;
			
			if (fixedSize)
			{
				int binarySize = (int)PlayScript.Dynamic.GetMember(type, "binarySize");
				sz += n * binarySize;
			}
			else
			{
				foreach (RxNetMessageBase msg in array)
				{
					if (type != (((dynamic)msg).constructor as Type))
						throw new Error("all objects in the array must be of type " + type);

					sz += msg.GetBinarySize(__referenceDate);
				}
			}
			
			return sz;
		}
		
		/// <summary>
		/// For fixed-size types the count is checked against binarySize, except that a binarySize
		/// of zero or less skips the check. Other types assume at least one byte per element.
		/// </summary>
		protected static void Read_object_array(ByteArray data, [AsUntyped] dynamic values, Type type, double __referenceDate)
		{
			uint count = Read_uintv(data);
			bool fixedSize = PlayScript.Dynamic.GetMember(type, "fixedSize") is true;
			
			if (fixedSize)
			{
				int binarySize = (int)PlayScript.Dynamic.GetMember(type, "binarySize");
				if (binarySize > 0)
					CheckArrayLength(data, count, (uint)binarySize);
			}
			else
			{
				CheckArrayLength(data, count, 1);
			}
			
			int n = (int)count;
			values.length = (uint)n;
			
			for (int i = 0; i < n; ++i)
			{
				// Each element is a new instance made with the parameterless constructor and then
				// filled in by its own FromBinary.
				RxNetMessageBase msg = (RxNetMessageBase)Activator.CreateInstance(type);
				msg.FromBinary(data, __referenceDate);
				values[i] = msg;
			}
		}
		
		/// <summary>
		/// No per-element type or length is written, so the reader depends on being given the same
		/// type to decode each element.
		/// </summary>
		protected static void Write_object_array(ByteArray data, [AsUntyped] dynamic array, Type type, double __referenceDate)
		{
			int n = (int)array.length;
			Write_uintv(data, (uint)n);
			
			foreach (RxNetMessageBase msg in array)
			{
				if (type != (((dynamic)msg).constructor as Type))
					throw new Error("all objects in the array must be of type " + type);
				
				msg.ToBinary(data, __referenceDate);
			}
		}
	}
}
