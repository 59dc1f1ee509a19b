/*
 * Hashes a string case-insensitively to 32 bits with FNV-1, multiplying and then xoring in each
 * UTF-16 char code, so "Abc" and "abc" get the same hash.
 */
using System;
using PlayScript;

namespace engine.hash
{
	using _root;
	public class RxHash : Object
	{
		public RxHash ()
		{
		}
		public static uint HashString (string @string)
		{
			@string = String.toLowerCase(@string);
			int length = (int)String.get_length(@string);
			uint FNV_OFFSET_BASIS_32 = 2166136261;
			uint FNV_PRIME_32 = 16777619;
			uint hash = FNV_OFFSET_BASIS_32;
			for (int j = 0; j < length; j++) {
				uint c = (uint)String.charCodeAt(@string, (double)(j));
				// The multiplication wraps modulo 2^32.
				hash *= FNV_PRIME_32;
				hash ^= c;
			}
			return hash;
		}
	}
}
