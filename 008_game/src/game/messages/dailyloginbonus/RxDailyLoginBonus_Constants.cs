/*
 * Holds nine uint error-type codes for the daily login bonus, with values 0 through 8 and no two
 * alike. It declares no fields and overrides none of the base class's serialization methods.
 */
using PlayScript;

namespace game.messages.dailyloginbonus
{
	public class RxDailyLoginBonus_Constants : engine.network.RxNetMessageBase
	{
		public const uint ERROR_TYPE_INVALID_COLLECTION_COUNT = 2u;

		public const uint ERROR_TYPE_NO_COLLECTION_PENDING = 4u;

		public const uint ERROR_TYPE_CALENDAR_EXPIRED = 3u;

		public const uint ERROR_TYPE_NO_REWARDS_SET = 1u;

		public const uint ERROR_TYPE_INV_CANT_COLLECT = 6u;

		public const uint ERROR_TYPE_NO_ERROR = 0u;

		public const uint ERROR_TYPE_CSV_ERROR = 5u;

		public const uint ERROR_TYPE_CORRUPT_RECORD = 7u;

		public const uint ERROR_TYPE_TIME_MANIPULATION = 8u;

		public RxDailyLoginBonus_Constants()
		{
		}
	}
}
