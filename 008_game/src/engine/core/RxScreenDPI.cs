/*
 * Rounds the reported screen DPI into two standard values: 200 or below maps to 160, anything
 * higher to 320. For example, 264 becomes 320, so IsHiRes is true.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using flash.system;

namespace engine.core
{
	public class RxScreenDPI : _root.Object
	{
		#region constants

		public const int DPI_160 = 160;
		public const int DPI_320 = 320;

		#endregion constants

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Boolean IsHiRes()
		{
			return GetStandardizedDPI() == DPI_320;
		}

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int GetStandardizedDPI()
		{
			double screenDPI = Capabilities.screenDPI;
			if (screenDPI <= 200)
				return DPI_160;
			else
				return DPI_320;
		}
	}
}
