using PlayScript;
using System;

namespace game.messages.crafting
{
	/// <summary>
	/// Enum-like holder: the int constants are the values, and the two static methods map them to
	/// and from their names.
	/// </summary>
	public class RxCrafting_EnhancementBaseType : _root.Object
	{
		public const int ENHANCEMENT_UNKNOWN = 0;

		public const int ENHANCEMENT_SHARD = 1;

		public const int ENHANCEMENT_ITEM = 2;

		public const int ENHANCEMENT_ERROR = 3;

		public const int __ENUM_MEMBER_COUNT = 4;

		public RxCrafting_EnhancementBaseType()
		{
		}

		/// <summary>
		/// Converts a string to its corresponding enum constant (if there is one).
		/// </summary>
		/// <param name="s">The string to convert.</param>
		public static int valueOf(string s)
		{
			// Null gets its own error so it is told apart from an unknown name.
			if (s == null)
			{
				throw new _root.ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				switch (s)
				{
				case "ENHANCEMENT_UNKNOWN":
					return RxCrafting_EnhancementBaseType.ENHANCEMENT_UNKNOWN;
				case "ENHANCEMENT_SHARD":
					return RxCrafting_EnhancementBaseType.ENHANCEMENT_SHARD;
				case "ENHANCEMENT_ITEM":
					return RxCrafting_EnhancementBaseType.ENHANCEMENT_ITEM;
				case "ENHANCEMENT_ERROR":
					return RxCrafting_EnhancementBaseType.ENHANCEMENT_ERROR;
				}
			}
			// Matching is exact and case-sensitive, so any other string, including the count
			// constant's name, throws.
			throw new _root.ArgumentError("Cannot convert passed string to valid enum constant");
		}

		/// <summary>
		/// Converts an enum constant to its corresponding string name.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		public static string toString(int value)
		{
			switch (value)
			{
			case 0:
				return "ENHANCEMENT_UNKNOWN";
			case 1:
				return "ENHANCEMENT_SHARD";
			case 2:
				return "ENHANCEMENT_ITEM";
			case 3:
				return "ENHANCEMENT_ERROR";
			default:
				// __ENUM_MEMBER_COUNT (4) and anything outside 0 to 3 throw here.
				throw new _root.ArgumentError("Cannot convert passed int to valid enum constant string.");
			}
		}
	}
}
