/*
 * Defines three guild grades, MEMBER 0, OFFICER 1 and OWNER 2, and converts between those names
 * and values. valueOf requires an exact, case-sensitive match and throws ArgumentError for null or
 * any other string. toString throws for any int other than 0, 1 or 2.
 */
using System;
using PlayScript;
using System.Runtime.CompilerServices;
using _root;
namespace game.messages.guild{
	public class RxGuild_Grade : _root.Object
	{
		public const int MEMBER = 0;
		public const int OFFICER = 1;
		public const int OWNER = 2;
		/// <summary>
		/// There are three constants, so valid grades are 0 to 2.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 3;
		public RxGuild_Grade() { }
		public static int valueOf(string s) {
		if (s == null)
			throw new ArgumentError ("null is not a valid enum constant type.");
		object ref_0 = s;
		if (ref_0 != null) {
		if (ref_0 is string == true || ref_0 == null) {
		string __switch1 = (string)ref_0;
		if (__switch1 == "MEMBER") {
		return MEMBER;
		}
		else if (__switch1 == "OFFICER") {
		return OFFICER;
		}
		else if (__switch1 == "OWNER") {
		return OWNER;
		}
		}
		}
		throw new ArgumentError ("Cannot convert passed string to valid enum constant");
		}
		public static string toString(int value) {
		switch (value) {
		case MEMBER: return "MEMBER";
		case OFFICER: return "OFFICER";
		case OWNER: return "OWNER";
		default: throw new ArgumentError ("Cannot convert passed int to valid enum constant string.");
		}
		}
	}
}
