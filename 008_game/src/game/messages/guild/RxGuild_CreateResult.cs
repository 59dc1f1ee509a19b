/*
 * Lists ten guild creation failure codes, FAIL_UNKOWN 0 through FAIL_CONNECTION 9, with string
 * conversions both ways. valueOf looks names up in a static dictionary built on its first call and
 * then switches on the index it finds, while toString switches on the int directly. Both throw
 * ArgumentError for anything not listed.
 */
using System;
using PlayScript;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using _root;
namespace game.messages.guild{
	public class RxGuild_CreateResult : _root.Object
	{
		public const int FAIL_UNKOWN = 0;
		public const int FAIL_MONEY = 1;
		public const int FAIL_OWNER = 2;
		public const int FAIL_LOCKED = 3;
		public const int FAIL_NAME = 4;
		public const int FAIL_NAME_TAKEN = 5;
		public const int FAIL_MOTD = 6;
		public const int FAIL_MOTTO = 7;
		public const int FAIL_EMBLEM = 8;
		public const int FAIL_CONNECTION = 9;
		public const int __ENUM_MEMBER_COUNT = 10;
		public RxGuild_CreateResult() { }
		/// <summary>
		/// Caches the name-to-index map. It stays null until the first valueOf call builds it, and
		/// later calls reuse the same dictionary.
		/// </summary>
		private static Dictionary<string, int> __switch2;
		public static int valueOf(string s) {
		if (s == null)
			throw new ArgumentError ("null is not a valid enum constant type.");
		object ref_0 = s;
		if (ref_0 != null) {
		if (ref_0 is string == true || ref_0 == null) {
		string __switch1 = (string)ref_0;
		{
			Dictionary<string, int> __sswitch2;
			if (__switch2 == null) {
			__sswitch2 = new Dictionary<string, int>(10){{"FAIL_UNKOWN", 0}, {"FAIL_MONEY", 1}, {"FAIL_OWNER", 2}, {"FAIL_LOCKED", 3}, {"FAIL_NAME", 4}, {"FAIL_NAME_TAKEN", 5}, {"FAIL_MOTD", 6}, {"FAIL_MOTTO", 7}, {"FAIL_EMBLEM", 8}, {"FAIL_CONNECTION", 9}};
			__switch2 = __sswitch2;
			}
			else {
					__sswitch2 = __switch2;
			}
			int __sindex2;
			// The lookup uses the dictionary's default ordinal comparison, so a name in different
			// case, such as "fail_money", is not found. It skips the switch and reaches the throw
			// below.
			if (__sswitch2.TryGetValue(__switch1, out __sindex2)) {
				// The dictionary indexes equal the constant values. For "FAIL_NAME_TAKEN" the
				// lookup gives 5, and this switch returns FAIL_NAME_TAKEN, which is also 5.
				switch (__sindex2) {
				case 0: {
				return FAIL_UNKOWN;
				}
				case 1: {
				return FAIL_MONEY;
				}
				case 2: {
				return FAIL_OWNER;
				}
				case 3: {
				return FAIL_LOCKED;
				}
				case 4: {
				return FAIL_NAME;
				}
				case 5: {
				return FAIL_NAME_TAKEN;
				}
				case 6: {
				return FAIL_MOTD;
				}
				case 7: {
				return FAIL_MOTTO;
				}
				case 8: {
				return FAIL_EMBLEM;
				}
				case 9: {
				return FAIL_CONNECTION;
				}
				}
			}
		}
		}
		}
		throw new ArgumentError ("Cannot convert passed string to valid enum constant");
		}
		public static string toString(int value) {
		switch (value) {
		case FAIL_UNKOWN: return "FAIL_UNKOWN";
		case FAIL_MONEY: return "FAIL_MONEY";
		case FAIL_OWNER: return "FAIL_OWNER";
		case FAIL_LOCKED: return "FAIL_LOCKED";
		case FAIL_NAME: return "FAIL_NAME";
		case FAIL_NAME_TAKEN: return "FAIL_NAME_TAKEN";
		case FAIL_MOTD: return "FAIL_MOTD";
		case FAIL_MOTTO: return "FAIL_MOTTO";
		case FAIL_EMBLEM: return "FAIL_EMBLEM";
		case FAIL_CONNECTION: return "FAIL_CONNECTION";
		default: throw new ArgumentError ("Cannot convert passed int to valid enum constant string.");
		}
		}
	}
}
