/*
 * Emulates an enum of skill-upgrade outcomes, SUCCESS 0 and FAILURE 1. valueOf and toString
 * convert between names and codes and throw ArgumentError on anything else.
 */
namespace game.messages.battlepets
{
    public class RxBattlePets_PetUpgradeSkillResponse : _root.Object
    {
        public const int SUCCESS = 0;
        public const int FAILURE = 1;
        public const int __ENUM_MEMBER_COUNT = 2;
        public static int valueOf(string s)
        {
            // Checked before the switch so that null gets its own error message.
            if (s == (null))
            {
                throw new _root.ArgumentError("null is not a valid enum constant type.");
            }

            // Names are compared exactly, case included.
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
            // toString(0) gives "SUCCESS", while toString(-1) throws.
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
