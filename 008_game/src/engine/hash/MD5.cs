/*
 * Computes an MD5 digest of a ByteArray. hash turns the bytes into an array of little-endian
 * 32-bit words and passes it to core_md5, which appends the marker bit and the bit length and runs
 * 64 steps over each 16-word block. The four resulting state words are written out as a 16-byte
 * little-endian ByteArray. The step helpers ff, gg, hh and ii differ only in their bitwise mixing
 * function, and all of them go through cmn and rol. hash pads the caller's buffer and changes its
 * endian while it works, then restores both the length and the endian before returning.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace engine.hash
{
	using flash;
	using _root;
	using flash.utils;
	public class MD5 : Object
	{
		/// <summary>
		/// Digest length in bytes, equal to getHashSize and to the four 32-bit words that hash
		/// writes.
		/// </summary>
		public const int HASH_SIZE = 16;
		public int pad_size = 48;
		public MD5 ()
		{
		}
		public virtual uint getInputSize ()
		{
			// Block size in bytes: core_md5 consumes 16 words, or 64 bytes, per pass.
			return 64;
		}
		public virtual uint getHashSize ()
		{
			return 16;
		}
		public virtual int getPadSize ()
		{
			return this.pad_size;
		}
		public virtual ByteArray hash (ByteArray src)
		{
			// The bit length is taken before padding, so the zero bytes added below are not
			// counted. As a uint it can only hold inputs under 512 MiB.
			uint bit_len = (src.length * 8);
			string byte_order = src.endian;
			// Pads with zero bytes to a whole number of words so that the read loop below never
			// reads past the end; a 5-byte input becomes 8 bytes.
			while (src.length % 4 != 0) {
				src[(int)(src.length)] = 0;
			}
			src.position = 0;
			Array x = Array_fn.Array();
			// MD5 reads message words little-endian, so the buffer's byte order is switched for
			// these reads and put back afterwards.
			src.endian = "littleEndian";
			for (uint i = 0; i < src.length; i += 4) {
				x.push(src.readUnsignedInt());
			}
			Array hash = this.core_md5(x, bit_len);
			ByteArray output = new ByteArray();
			// The state words are written little-endian, which is the byte order of an MD5 digest.
			output.endian = "littleEndian";
			for (uint i = 0; i < 4; i++) {
				output.writeUnsignedInt(PSConverter.ToUInt(hash[i]));
			}
			// Cuts the caller's buffer back to its original size, dropping the zero bytes added
			// above.
			src.length = PSConverter.ToUInt((bit_len / 8));
			src.endian = byte_order;
			return output;
		}
		/// <summary>
		/// Works in place on x, since k names the same array and is not a copy, so the caller's
		/// word array gains the padding and length words. Returns the final a, b, c and d.
		/// </summary>
		private Array core_md5 (Array x, uint len)
		{
			Array k = x;
			int p = (int)(len) >> 5;
			// Sets the single 1 bit that follows the last message bit. For a 3-byte input, len is
			// 24 and p is 0, so bit 24 of word 0 is set, which is byte 0x80 at offset 3.
			x[p] = (int)PSConverter.ToUInt(k[p]) | 128 << (int)(len % 32);
			// Stores the bit length in word 14 of the block that must hold it. len 24 gives
			// ((88>>9)<<4)+14 = 14, while len 448 (56 bytes) gives ((512>>9)<<4)+14 = 30, in a
			// second block. The upper length word at +15 stays 0.
			x[(((int)((len + 64) >> 9)) << 4) + 14] = len;
			// Standard MD5 initial state words.
			uint a = 1732584193;
			uint b = 4023233417;
			uint c = 2562383102;
			uint d = 271733878;
			// x.length need not be a multiple of 16, because the inner loop fills each missing
			// slot of the block.
			for (uint i = 0; i < x.length; i += 16) {
				for (uint j = 0; j < 16; j++) {
					object val = x[i + j];
					// Slots of the sparse array that were never assigned read as falsy and become
					// 0, so the steps below see numbers; a stored 0 stays 0.
					x[i + j] = (!PSConverter.ToBoolean(val))?(object)(0):val;
				}
				// Saved so that the block's result can be added back onto the state it started
				// from.
				uint olda = a;
				uint oldb = b;
				uint oldc = c;
				uint oldd = d;
				// Round one uses ff over the words in order, with the four registers rotating
				// roles on each step. The later rounds use gg, hh and ii, each with its own word
				// order and shift amounts.
				a = this.ff(a, b, c, d, PSConverter.ToUInt(x[(int)(i)]), 7, 3614090360);
				d = this.ff(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 1))]), 12, 3905402710);
				c = this.ff(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 2))]), 17, 606105819);
				b = this.ff(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 3))]), 22, 3250441966);
				a = this.ff(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 4))]), 7, 4118548399);
				d = this.ff(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 5))]), 12, 1200080426);
				c = this.ff(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 6))]), 17, 2821735955);
				b = this.ff(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 7))]), 22, 4249261313);
				a = this.ff(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 8))]), 7, 1770035416);
				d = this.ff(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 9))]), 12, 2336552879);
				c = this.ff(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 10))]), 17, 4294925233);
				b = this.ff(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 11))]), 22, 2304563134);
				a = this.ff(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 12))]), 7, 1804603682);
				d = this.ff(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 13))]), 12, 4254626195);
				c = this.ff(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 14))]), 17, 2792965006);
				b = this.ff(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 15))]), 22, 1236535329);
				a = this.gg(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 1))]), 5, 4129170786);
				d = this.gg(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 6))]), 9, 3225465664);
				c = this.gg(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 11))]), 14, 643717713);
				b = this.gg(b, c, d, a, PSConverter.ToUInt(x[(int)(i)]), 20, 3921069994);
				a = this.gg(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 5))]), 5, 3593408605);
				d = this.gg(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 10))]), 9, 38016083);
				c = this.gg(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 15))]), 14, 3634488961);
				b = this.gg(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 4))]), 20, 3889429448);
				a = this.gg(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 9))]), 5, 568446438);
				d = this.gg(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 14))]), 9, 3275163606);
				c = this.gg(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 3))]), 14, 4107603335);
				b = this.gg(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 8))]), 20, 1163531501);
				a = this.gg(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 13))]), 5, 2850285829);
				d = this.gg(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 2))]), 9, 4243563512);
				c = this.gg(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 7))]), 14, 1735328473);
				b = this.gg(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 12))]), 20, 2368359562);
				a = this.hh(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 5))]), 4, 4294588738);
				d = this.hh(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 8))]), 11, 2272392833);
				c = this.hh(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 11))]), 16, 1839030562);
				b = this.hh(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 14))]), 23, 4259657740);
				a = this.hh(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 1))]), 4, 2763975236);
				d = this.hh(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 4))]), 11, 1272893353);
				c = this.hh(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 7))]), 16, 4139469664);
				b = this.hh(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 10))]), 23, 3200236656);
				a = this.hh(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 13))]), 4, 681279174);
				d = this.hh(d, a, b, c, PSConverter.ToUInt(x[(int)(i)]), 11, 3936430074);
				c = this.hh(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 3))]), 16, 3572445317);
				b = this.hh(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 6))]), 23, 76029189);
				a = this.hh(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 9))]), 4, 3654602809);
				d = this.hh(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 12))]), 11, 3873151461);
				c = this.hh(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 15))]), 16, 530742520);
				b = this.hh(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 2))]), 23, 3299628645);
				a = this.ii(a, b, c, d, PSConverter.ToUInt(x[(int)(i)]), 6, 4096336452);
				d = this.ii(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 7))]), 10, 1126891415);
				c = this.ii(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 14))]), 15, 2878612391);
				b = this.ii(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 5))]), 21, 4237533241);
				a = this.ii(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 12))]), 6, 1700485571);
				d = this.ii(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 3))]), 10, 2399980690);
				c = this.ii(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 10))]), 15, 4293915773);
				b = this.ii(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 1))]), 21, 2240044497);
				a = this.ii(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 8))]), 6, 1873313359);
				d = this.ii(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 15))]), 10, 4264355552);
				c = this.ii(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 6))]), 15, 2734768916);
				b = this.ii(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 13))]), 21, 1309151649);
				a = this.ii(a, b, c, d, PSConverter.ToUInt(x[(int)((uint)(i + 4))]), 6, 4149444226);
				d = this.ii(d, a, b, c, PSConverter.ToUInt(x[(int)((uint)(i + 11))]), 10, 3174756917);
				c = this.ii(c, d, a, b, PSConverter.ToUInt(x[(int)((uint)(i + 2))]), 15, 718787259);
				b = this.ii(b, c, d, a, PSConverter.ToUInt(x[(int)((uint)(i + 9))]), 21, 3951481745);
				// uint addition wraps modulo 2^32, as MD5 requires.
				a += olda;
				b += oldb;
				c += oldc;
				d += oldd;
			}
			return Array_fn.Array(new uint[]{a, b, c, d});
		}
		private uint rol (uint num, uint cnt)
		{
			// Rotates left by cnt bits. The rounds only pass shift amounts from 4 to 23, so
			// neither shift reaches 32.
			return num << PSConverter.ToInt(cnt) | num >> PSConverter.ToInt(32 - cnt);
		}
		private uint cmn (uint q, uint a, uint b, uint x, uint s, uint t)
		{
			// One MD5 step: adds the mixing value q, the message word x and the constant t to a,
			// rotates the sum by s, then adds b. The caller assigns the result to the register it
			// passed as a.
			return this.rol(a + q + x + t, s) + b;
		}
		private uint ff (uint a, uint b, uint c, uint d, uint x, uint s, uint t)
		{
			// Takes bits of c where b is 1 and bits of d where b is 0.
			return this.cmn(b & c | ~ b & d, a, b, x, s, t);
		}
		private uint gg (uint a, uint b, uint c, uint d, uint x, uint s, uint t)
		{
			// Takes bits of b where d is 1 and bits of c where d is 0.
			return this.cmn(b & d | c & ~ d, a, b, x, s, t);
		}
		private uint hh (uint a, uint b, uint c, uint d, uint x, uint s, uint t)
		{
			// Bitwise parity of the three registers.
			return this.cmn(b ^ c ^ d, a, b, x, s, t);
		}
		private uint ii (uint a, uint b, uint c, uint d, uint x, uint s, uint t)
		{
			// Computes c xor (b or not d).
			return this.cmn(c ^ (b | ~ d), a, b, x, s, t);
		}
		public override string toString ()
		{
			// Name of the algorithm, used for string conversion.
			return "md5";
		}
	}
}
