/*
 * Encodes and decodes unsigned integers of up to 29 bits as one to four bytes. The first three
 * bytes each carry seven value bits, lowest group first, and set the high bit when another byte
 * follows. A fourth byte, when present, carries all eight of its bits. GetLength gives the number
 * of bytes Put writes for a value, and Get reads back what Put wrote.
 */
using System;
using flash.utils;

namespace engine.types
{
    public class RxUintv : _root.Object
    {
		public const uint MIN_VALUE = 0;
		/// <summary>
		/// The largest value three 7-bit groups plus one 8-bit group can hold, which is 2^29 - 1.
		/// </summary>
		public const uint MAX_VALUE = 536870911; // 4 bytes max = 0x1FFFFFFF

		//----------------------------------------------------------------------
		//
		// Functions
		//
		//----------------------------------------------------------------------

		public static int GetLength(uint value)
		{
			if (value < 0 || value > MAX_VALUE) throw new _root.ArgumentError("");
			// The thresholds are 2^7, 2^14 and 2^21; for example 127 takes one byte and 128 takes
			// two.
			if (value < (1 << 7)) return 1;
			if (value < (1 << 14)) return 2;
			if (value < (1 << 21)) return 3;
			return 4;
		}

		public static uint Get(IDataInput dataIn)
		{
			uint b, value = 0;
			b = dataIn.readUnsignedByte();
			value |= (b & 0x7F) << (7 * 0);
			if ((b & 0x80) == 0) return value; // no next byte
			b = dataIn.readUnsignedByte();
			value |= (b & 0x7F) << (7 * 1);
			if ((b & 0x80) == 0) return value; // no next byte
			b = dataIn.readUnsignedByte();
			value |= (b & 0x7F) << (7 * 2);
			if ((b & 0x80) == 0) return value; // no next byte
			b = dataIn.readUnsignedByte();
			// The fourth byte has no continuation flag, so all eight bits are value bits, shifted
			// left by 21.
			value |= b << (7 * 3);
			return value;
		}

		public static void Put(IDataOutput dataOut, uint value)
		{
			if (value < 0 || value > MAX_VALUE) throw new _root.ArgumentError("");
			var b = value & 0x7F;
			// Example: 300 writes 0x2C | 0x80 = 0xAC, then 300 >> 7 = 2 is written as 0x02 with no
			// flag, and the loop stops.
			if ((value & ~0x7F) != 0) b |= 0x80;
			dataOut.writeByte(unchecked((int)b));
			value >>= 7;
			if (value == 0) return;
			b = value & 0x7F;
			if ((value & ~0x7F) != 0) b |= 0x80;
			dataOut.writeByte(unchecked((int)b));
			value >>= 7;
			if (value == 0) return;
			b = value & 0x7F;
			if ((value & ~0x7F) != 0) b |= 0x80;
			dataOut.writeByte(unchecked((int)b));
			value >>= 7;
			if (value == 0) return;
			// After three shifts, a value within MAX_VALUE leaves a remainder below 256, so it is
			// written whole with no flag.
			dataOut.writeByte(unchecked((int)value));
		}
    }
}
