/*
 * Emulates an enum with two integer codes, SUCCESS 0 and FAILURE 1. valueOf maps an exact name to
 * its code, and toString maps a code back to its name.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetEvolutionDeficitResourcesOfferResponse : _root.Object
    {
        public const int SUCCESS = 0;
        public const int FAILURE = 1;
        public const int __ENUM_MEMBER_COUNT = 2;
        public static int valueOf(string s)
        {
            if (s == (null))
            {
                throw new _root.ArgumentError("null is not a valid enum constant type.");
            }

            // Matching is ordinal and case-sensitive, so "success" falls through to the
            // ArgumentError below.
            switch (s)
            {
                case "SUCCESS":
                    return SUCCESS;
                case "FAILURE":
                    return FAILURE;
            }
            throw new _root.ArgumentError("Cannot convert passed string to valid enum constant");
        }

        public static string toString(int value)
        {
            // Any int other than 0 or 1 throws, including 2, the member count.
            switch (value)
            {
                case SUCCESS:
                    return "SUCCESS";
                case FAILURE:
                    return "FAILURE";
            }
            throw new _root.ArgumentError("Cannot convert passed int to valid enum constant string.");
        }
    }
}
