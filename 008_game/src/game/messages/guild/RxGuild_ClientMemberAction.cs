/*
 * Maps the guild member action names KICK, MAKE_MEMBER, MAKE_OFFICER and MAKE_OWNER to 0 through 3
 * and back. valueOf matches the exact string and throws ArgumentError for null or unknown input,
 * and toString throws for any value it does not list.
 */
using System;
using PlayScript;
using System.Runtime.CompilerServices;
using _root;
namespace game.messages.guild{
	public class RxGuild_ClientMemberAction : _root.Object
	{
		public const int KICK = 0;
		public const int MAKE_MEMBER = 1;
		public const int MAKE_OFFICER = 2;
		public const int MAKE_OWNER = 3;
		public const int __ENUM_MEMBER_COUNT = 4;
		public RxGuild_ClientMemberAction() { }
		public static int valueOf(string s) {
		if (s == null)
			throw new ArgumentError ("null is not a valid enum constant type.");
		object ref_0 = s;
		if (ref_0 != null) {
		// After the null check above, this test is always true for a string, so execution reaches
		// the name comparisons. A name such as "kick" matches none of them and falls through to
		// the throw.
		if (ref_0 is string == true || ref_0 == null) {
		string __switch1 = (string)ref_0;
		if (__switch1 == "KICK") {
		return KICK;
		}
		else if (__switch1 == "MAKE_MEMBER") {
		return MAKE_MEMBER;
		}
		else if (__switch1 == "MAKE_OFFICER") {
		return MAKE_OFFICER;
		}
		else if (__switch1 == "MAKE_OWNER") {
		return MAKE_OWNER;
		}
		}
		}
		throw new ArgumentError ("Cannot convert passed string to valid enum constant");
		}
		public static string toString(int value) {
		switch (value) {
		case KICK: return "KICK";
		case MAKE_MEMBER: return "MAKE_MEMBER";
		case MAKE_OFFICER: return "MAKE_OFFICER";
		case MAKE_OWNER: return "MAKE_OWNER";
		default: throw new ArgumentError ("Cannot convert passed int to valid enum constant string.");
		}
		}
	}
}
