using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.hash
{
	using flash;
	using _root;
	using flash.utils;
	/// <summary>
	/// SHA-1 digest held as five 32-bit state words. Instances are compared with equals and printed
	/// as 40 hex digits.
	/// </summary>
	public class RxSHA1 : Object
	{
		private uint m_h0;
		
		private uint m_h1;
		
		private uint m_h2;
		
		private uint m_h3;
		
		private uint m_h4;
		
		private const uint s_k0 = 1732584193;
		
		private const uint s_k1 = 4023233417;
		
		private const uint s_k2 = 2562383102;
		
		private const uint s_k3 = 271733878;
		
		private const uint s_k4 = 3285377520;
		/// <summary>
		/// Raw state words. The ComputeFrom methods pass the standard starting values and then fold
		/// each chunk into them.
		/// </summary>
		public RxSHA1 (uint h0, uint h1, uint h2, uint h3, uint h4)
		{
			this.m_h0 = h0;
			this.m_h1 = h1;
			this.m_h2 = h2;
			this.m_h3 = h3;
			this.m_h4 = h4;
		}
		public static RxSHA1 ComputeFromString (string s)
		{
			ByteArray ba = new ByteArray();
			// UTF-8 bytes with no length prefix.
			ba.writeUTFBytes(s);
			return RxSHA1.ComputeFromByteArray(ba);
		}
		public static RxSHA1 ComputeFromByteArray (ByteArray ba)
		{
			// 2^29 bytes is the first size whose bit length, 2^29 * 8 = 2^32, would no longer fit
			// the single 32-bit length word written below.
			if (ba.length >= 536870912) {
				throw new Error("input too large", 0);
			}

			// First pad the input with 1 bit followed by some number of 0 bits followed by the
			// message length.
			//
			// We use a ByteArray here because it allows us to:
			// 1) easily write the appended 32bit values
			// 2) easily read values out of the appended data for processing
			ByteArray msg = new ByteArray();					// extra storage to pad our input data
			msg.endian = "bigEndian";							// important for readers and writers to this storage!
			msg.writeBytes(ba, 0, 0);							// copy our array to the pad buffer
			msg.writeByte(0x80);								// add the 1 bit followed by 7 0 bits = 0x80

			// Add 0 bits until we are 8 bytes shy of a 512 bit boundary.

			// Note: we are not really appending bits, we are just copying bytes.  This is fine
			// because we don't have non byte sized inputs.
			while ((msg.length & 0x3F) != 56)					// 0x3F = 63
				msg.writeByte(0);

			// Add message length in number of bits.  We have only added bytes so far and our
			// message bit length fits in 32bits so this is just 2 32bit values. The first half
			// of the message length is always 0.
			msg.writeUnsignedInt(0);							// add upper 32bits of length
			// Example: a 3-byte input is 4 bytes after 0x80, padded to 56, and 64 with the length,
			// so one chunk. A 56-byte input reaches 128 bytes, so two chunks.
			msg.writeUnsignedInt(ba.length * 8);				// add lower 32bits of length

			msg.position = 0;
			// Initialize var's for this digest
			Vector<uint> w = new Vector<uint>(80, true);		// preallocate a vector for the accumulate loop
			RxSHA1 sha = new RxSHA1(s_k0, s_k1, s_k2, s_k3, s_k4);

			while (msg.position < msg.length)
			{
				// Each call reads exactly 64 bytes and advances position. The padding makes the
				// length a multiple of 64, so the loop ends.
				sha.AccumulateChunk(msg, w);
			}

			return sha;
		}
		public virtual bool equals (RxSHA1 other)
		{
			return other != null && this.m_h0 == other.m_h0 && this.m_h1 == other.m_h1 && this.m_h2 == other.m_h2 && this.m_h3 == other.m_h3 && this.m_h4 == other.m_h4;
		}
		public override string toString ()
		{
			return RxSHA1.ToHex(this.m_h0) + RxSHA1.ToHex(this.m_h1) + RxSHA1.ToHex(this.m_h2) + RxSHA1.ToHex(this.m_h3) + RxSHA1.ToHex(this.m_h4);
		}
		/// <summary>
		/// Folds one 64-byte chunk into the state. The w buffer is overwritten completely on each
		/// call.
		/// </summary>
		private void AccumulateChunk (ByteArray input, Vector<uint> w)
		{
			uint t = 0;
			
			// prep the first 16 32bit values directly from our input message
			for (t = 0; t < 16; t++)
				w[t] = input.readUnsignedInt();

			// preprocess the rest of the 32bit values array from the 16 we just read
			for (t = 16; t < 80; t++)
				w[t] = leftrotate(w[t - 3] ^ w[t - 8] ^ w[t - 14] ^ w[t - 16], 1);

			uint a = this.m_h0;
			uint b = this.m_h1;
			uint c = this.m_h2;
			uint d = this.m_h3;
			uint e = this.m_h4;

			// mutable f and k
			uint f;
			uint k;

			for (t = 0; t < 80; t++)
			{
				if (t < 20)
				{
					f = b & c | ~ b & d;
					k = 1518500249;
				}
				else if (t < 40)
				{
					f = b ^ c ^ d;
					k = 1859775393;
				}
				else if (t < 60)
				{
					f = b & c | b & d | c & d;
					k = 2400959708;
				}
				else
				{
					// Same parity function as steps 20 to 39; only the constant differs.
					f = b ^ c ^ d;
					k = 3395469782;
				}

				uint temp = leftrotate(a, 5) + f + e + k + w[t];
				e = d;
				d = c;
				c = leftrotate(b, 30);
				b = a;
				a = temp;
			}

			this.m_h0 += a;
			this.m_h1 += b;
			this.m_h2 += c;
			this.m_h3 += d;
			this.m_h4 += e;
		}
		private static uint leftrotate (uint value, uint count)
		{
			return value << PSConverter.ToInt(count) | value >> PSConverter.ToInt(32 - count);
		}
		private static string ToHex (uint val)
		{
			// Pads to 8 digits. Example: 0xabc gives "0000000abc", of which the last 8 are
			// "00000abc".
			string s = "0000000" + Number_fn.toString(val, 16);
			return String.substr(s, (double)(String.get_length(s) - 8), 8);
		}
	}
}
