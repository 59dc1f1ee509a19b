/*
 * Enum-style holder for the outcome of a time-deficit purchase, where SUCCESS is 0 and FAILURE is
 * 1. Static methods convert between the names and the codes.
 */
using System;

namespace game.messages.battlepets
{
	public class RxBattlePets_PurchaseTimeDeficitResponse : _root.Object
	{
		public const int SUCCESS = 0;
		public const int FAILURE = 1;
		public const int __ENUM_MEMBER_COUNT = 2;

		public RxBattlePets_PurchaseTimeDeficitResponse()
		{
		}

		public static int valueOf(string s)
		{
			// A null name throws at once. Names are case-sensitive, so any other spelling throws
			// after the switch.
			if (s == null)
			{
				throw new _root.ArgumentError("null is not a valid enum constant type.");
			}
			switch (s)
			{
			case "SUCCESS":
				return 0;
			case "FAILURE":
				return 1;
			}
			throw new _root.ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString(int value)
		{
			// Codes outside 0 and 1 throw ArgumentError.
			switch (value)
			{
			case 0:
				return "SUCCESS";
			case 1:
				return "FAILURE";
			}
			throw new _root.ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
