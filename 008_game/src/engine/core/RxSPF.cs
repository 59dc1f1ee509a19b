using PlayScript;
using _root;
using System;
namespace engine.core
{
	/// <summary>Utility object that decodes stored, scrambled and compressed data.</summary><playerversion>Flash 9</playerversion><langversion>3.0</langversion>
	public class RxSPF : _root.Object
	{
		/// <summary>Unscrambles up to the first 64 bytes of the byte array in place by combining each with the byte at the mirrored position from the end.</summary><playerversion>Flash 9</playerversion><langversion>3.0</langversion><param name="ba">A ByteArray instance containing the information to perform the operation on.</param>
		public static void Work1(flash.utils.ByteArray ba)
		{
			// For a 10-byte array limit is 5, so bytes 0..4 are combined with bytes 9..5; for odd
			// lengths the middle byte is left as is. Anything above 128 bytes still only touches
			// the first 64.
			int limit = Convert.ToInt32(ba.length / 2);
			if (limit > 64)
				limit = 64;
			// Applying this twice restores the original bytes, since only the front half is
			// changed and the tail it reads is never modified.
			for (int i = (int)0; i < limit; i++)
				ba[i] = (byte)(ba[i] ^ ba[Convert.ToInt32(ba.length - i - 1)]);
		}
		
		/// <summary>Unscrambles the contents of a byte array and zlib-inflates the result; the array is emptied on failure.</summary><playerversion>Flash 10</playerversion><param name="ba">A ByteArray instance containing the information to perform the operation on.</param>
		public static void Work2(flash.utils.ByteArray ba)
		{
			// The unscramble must run before inflating, because the stored bytes are not valid
			// compressed data until then.
			Work1(ba);
			try
			{
				ba.inflate();
			}
			catch (System.Exception err)
			{
				Error e = Support.ConvertException(err);
				RxLog.Error("RxSPF: Expansion failed");
				// Emptying the array is the only failure signal; callers must check for length
				// zero.
				ba.length = 0;
			}
		}
		
		/// <summary>Unscrambles the contents of a byte array and LZMA-decompresses the result; the array is emptied on failure.</summary><playerversion>Flash 11.4</playerversion><param name="ba">A ByteArray instance containing the information to perform the operation on.</param>
		public static void Work3(flash.utils.ByteArray ba)
		{
			Work1(ba);
			try
			{
				// A debug tag on the array; it has no effect on decompression.
				ba.mLeakDebug = "RxSPF 66";
				ba.uncompress("lzma");
			}
			catch (System.Exception err)
			{
				Error e = Support.ConvertException(err);
				RxLog.Error("RxSPF: Expansion failed");
				ba.length = 0;
			}
		}
		
		/// <summary>Writes the specified integers into a byte array, decodes it with {@link Work2} and returns the result as a string.</summary><playerversion>Flash 9</playerversion><langversion>3.0</langversion><param name="v">The input representation containing 32-bit signed integer information.</param><returns>A string containing the decoded output of the operation.</returns>
		public static string Work4(Vector<int> v)
		{
			// writeInt uses the array's default byte order, so the values must have been produced
			// with that same order.
			flash.utils.ByteArray ba = new flash.utils.ByteArray();

			for (int i=0; i<(int)v.length; i++)
				ba.writeInt(v[i]);

			RxSPF.Work2(ba);
			// A decode failure yields an empty array and therefore an empty string.
			return ba.toString();
		}
	}
}
