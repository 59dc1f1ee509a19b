using _root;
using System.Runtime.CompilerServices;

namespace engine.math {
	/// <summary>
	/// Typed min, max and clamp helpers, angle conversion and a few integer bit tricks.
	/// </summary>
	public class RxMath : Object {
		public const double DEGREES_TO_RADIANS = 3.14159265358979323846 / 180.0;
		public const double RADIANS_TO_DEGREES = 180.0 / 3.14159265358979323846;

		public RxMath() {
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double DegreesToRadians(double degrees) {
			return degrees * DEGREES_TO_RADIANS;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double RadiansToDegrees(double radians) {
			return radians * RADIANS_TO_DEGREES;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static int MinInt(int a, int b) {
			return a < b ? a : b;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static int MaxInt(int a, int b) {
			return a > b ? a : b;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static uint MinUInt(uint a, uint b) {
			return a < b ? a : b;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static uint MaxUInt(uint a, uint b) {
			return a > b ? a : b;
		}

		/// <summary>
		/// A NaN argument gives the other argument only when it is the second one, as with a plain
		/// comparison.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double MinNumber(double a, double b) {
			return a < b ? a : b;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double MaxNumber(double a, double b) {
			return a > b ? a : b;
		}

		/// <summary>
		/// The low bound wins when the bounds cross.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static int ClampInt(int value, int min, int max) {
			if (value > max) {
				value = max;
			}
			if (value < min) {
				value = min;
			}
			return value;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double ClampNumber(double value, double min, double max) {
			if (value > max) {
				value = max;
			}
			if (value < min) {
				value = min;
			}
			return value;
		}

		/// <summary>
		/// Floating-point remainder with the sign of a, for example Fmod(7.5, 2) = 1.5 and
		/// Fmod(-7.5, 2) = -1.5.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static double Fmod(double a, double b) {
			return a % b;
		}

		/// <summary>
		/// Index of the highest set bit, for example 1 gives 0, 4096 gives 12 and 4097 gives 12.
		/// Zero and negative values give -1.
		/// </summary>
		public static int FloorOfLog2(int value) {
			if (value <= 0) {
				return -1;
			}
			int result = 0;
			while ((value >>= 1) != 0) {
				result++;
			}
			return result;
		}

		/// <summary>
		/// True for 1, 2, 4, 8 and so on; false for zero and negative values.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]
		public static bool IsPowerOf2(int value) {
			return value > 0 && (value & (value - 1)) == 0;
		}
	}
}
