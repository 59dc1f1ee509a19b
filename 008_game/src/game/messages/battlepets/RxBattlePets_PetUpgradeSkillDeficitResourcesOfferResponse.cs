/*
 * Emulates an enum for the outcome of a skill-upgrade deficit offer, SUCCESS 0 and FAILURE 1,
 * converted by valueOf and toString.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillDeficitResourcesOfferResponse : _root.Object
    {
        public const int SUCCESS = 0;
        public const int FAILURE = 1;
        /// <summary>
        /// Equals the number of named codes.
        /// </summary>
        public const int __ENUM_MEMBER_COUNT = 2;
        public static int valueOf(string s)
        {
            if (s == (null))
            {
                throw new _root.ArgumentError("null is not a valid enum constant type.");
            }

            // An exact, case-sensitive match; "Success" reaches the throw below.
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
            // Only 0 and 1 have names; any other int throws ArgumentError.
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
