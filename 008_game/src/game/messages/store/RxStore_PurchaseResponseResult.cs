/*
 * Enum-style set of purchase result codes 0 to 9 with conversions both ways. valueOf turns a
 * constant's exact name into its code through a lazily built static dictionary, and toString turns
 * a code back into that name. Both throw ArgumentError for anything outside the ten members, so
 * valueOf(toString(n)) returns n for every n from 0 to 9.
 */
using System;
using System.Collections.Generic;
using _root;
using Object = _root.Object;

namespace game.messages.store
{
    public class RxStore_PurchaseResponseResult : Object
    {
        /// <summary>
        /// Built on the first valueOf call and reused by later calls; toString never touches it.
        /// </summary>
        private static Dictionary<string, int> nameToValue = null;
        
        // Constants
        public const int RESPONSE_SUCCESS = 0;
        public const int RESPONSE_FAILURE = 1;
        public const int RESPONSE_FAILURE_INSUFFICIENT_FUNDS = 2;
        public const int RESPONSE_FAILURE_INVALID_OFFER = 3;
        public const int RESPONSE_FAILURE_OFFER_EXPIRED = 4;
        public const int RESPONSE_FAILURE_INSUFFICIENT_CAPACITY = 5;
        public const int RESPONSE_FAILURE_ITEM_INVENTORY_MAX = 6;
        public const int RESPONSE_FAILURE_NO_APPOINTMENT_SLOTS = 7;
        public const int RESPONSE_FAILURE_PURCHASE_LIMIT_REACHED = 8;
        public const int RESPONSE_FAILURE_PLATFORM_ERROR = 9;
        /// <summary>
        /// Number of members, also used as the dictionary's initial capacity; one more than the
        /// highest code, 9.
        /// </summary>
        public const int __ENUM_MEMBER_COUNT = 10;

        // Constructors
        public RxStore_PurchaseResponseResult()
        {
        }

        /// <summary>
        /// Example: valueOf("RESPONSE_FAILURE_OFFER_EXPIRED") finds 4 in the dictionary and returns
        /// 4. Lookup uses the dictionary's default string comparison, so names must match case
        /// exactly; "response_success" throws.
        /// </summary>
        public static int valueOf(string s)
        {
            // Null is rejected before the dictionary is touched, since Dictionary lookups do not
            // accept null keys.
            if (s == null)
            {
                throw new ArgumentError("null is not a valid enum constant type.");
            }

            if (s != null)
            {
                Dictionary<string, int> dict = nameToValue;
                // First call only: fills the table with all ten names, then stores it in
                // nameToValue for later calls.
                if (dict == null)
                {
                    dict = new Dictionary<string, int>(__ENUM_MEMBER_COUNT);
                    dict.Add("RESPONSE_SUCCESS", 0);
                    dict.Add("RESPONSE_FAILURE", 1);
                    dict.Add("RESPONSE_FAILURE_INSUFFICIENT_FUNDS", 2);
                    dict.Add("RESPONSE_FAILURE_INVALID_OFFER", 3);
                    dict.Add("RESPONSE_FAILURE_OFFER_EXPIRED", 4);
                    dict.Add("RESPONSE_FAILURE_INSUFFICIENT_CAPACITY", 5);
                    dict.Add("RESPONSE_FAILURE_ITEM_INVENTORY_MAX", 6);
                    dict.Add("RESPONSE_FAILURE_NO_APPOINTMENT_SLOTS", 7);
                    dict.Add("RESPONSE_FAILURE_PURCHASE_LIMIT_REACHED", 8);
                    dict.Add("RESPONSE_FAILURE_PLATFORM_ERROR", 9);
                    nameToValue = dict;
                }

                int value = 0;
                // A name missing from the table skips the switch and reaches the throw at the end.
                if (dict.TryGetValue(s, out value))
                {
                    switch (value)
                    {
                        case 10:
                            break;
                        case 0:
                            return 0;
                        case 1:
                            return 1;
                        case 2:
                            return 2;
                        case 3:
                            return 3;
                        case 4:
                            return 4;
                        case 5:
                            return 5;
                        case 6:
                            return 6;
                        case 7:
                            return 7;
                        case 8:
                            return 8;
                        case 9:
                            return 9;
                    }
                }
            }

            throw new ArgumentError("Cannot convert passed string to valid enum constant");
        }

        /// <summary>
        /// Reverse of valueOf: maps 0 to 9 to the constant names, so toString(8) is
        /// "RESPONSE_FAILURE_PURCHASE_LIMIT_REACHED"; any other value, negative or 10 and up,
        /// throws ArgumentError.
        /// </summary>
        public static string toString(int value)
        {
            switch (value)
            {
                case 0:
                    return "RESPONSE_SUCCESS";
                case 1:
                    return "RESPONSE_FAILURE";
                case 2:
                    return "RESPONSE_FAILURE_INSUFFICIENT_FUNDS";
                case 3:
                    return "RESPONSE_FAILURE_INVALID_OFFER";
                case 4:
                    return "RESPONSE_FAILURE_OFFER_EXPIRED";
                case 5:
                    return "RESPONSE_FAILURE_INSUFFICIENT_CAPACITY";
                case 6:
                    return "RESPONSE_FAILURE_ITEM_INVENTORY_MAX";
                case 7:
                    return "RESPONSE_FAILURE_NO_APPOINTMENT_SLOTS";
                case 8:
                    return "RESPONSE_FAILURE_PURCHASE_LIMIT_REACHED";
                case 9:
                    return "RESPONSE_FAILURE_PLATFORM_ERROR";
            }
            throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
        }
    }
}
