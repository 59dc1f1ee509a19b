/*
 * Enum-style holder for a speed-up result, where FAILURE is 0 and SUCCESS is 1. This is the
 * reverse of the battle-pet response holders, so the codes must not be mixed between them.
 */
using System;

namespace game.messages.buildings
{
	public class RxBuildings_BuildingUpgradeSpeedUpResult : _root.Object
	{
		public const int FAILURE = 0;
		public const int SUCCESS = 1;
		public const int __ENUM_MEMBER_COUNT = 2;

		public RxBuildings_BuildingUpgradeSpeedUpResult()
		{
		}

		public static int valueOf(string s)
		{
			// A null name throws immediately, and unlisted or wrongly cased names throw after the
			// switch.
			if (s == null)
			{
				throw new _root.ArgumentError("null is not a valid enum constant type.");
			}
			switch (s)
			{
			case "FAILURE":
				return 0;
			case "SUCCESS":
				return 1;
			}
			throw new _root.ArgumentError("Cannot convert passed string to valid enum constant");
		}

		public static string toString(int value)
		{
			// Any int other than 0 or 1 throws ArgumentError.
			switch (value)
			{
			case 0:
				return "FAILURE";
			case 1:
				return "SUCCESS";
			}
			throw new _root.ArgumentError("Cannot convert passed int to valid enum constant string.");
		}
	}
}
