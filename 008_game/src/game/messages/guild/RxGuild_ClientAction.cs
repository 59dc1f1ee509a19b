/*
 * Maps four guild client action names to the ints 0 to 3 and back. valueOf compares the input with
 * each exact, case-sensitive name and throws ArgumentError on null or any unmatched string, while
 * toString throws for any int outside 0 to 3. For example, valueOf("INFO") returns 2 and
 * toString(2) returns "INFO".
 */
using System;
using PlayScript;
using System.Runtime.CompilerServices;
using _root;
namespace game.messages.guild{
	public class RxGuild_ClientAction : _root.Object
	{
		public const int LEAVE = 0;
		public const int DELETE = 1;
		public const int INFO = 2;
		public const int INVITES = 3;
		/// <summary>
		/// Equals the number of constants above, so valid values run from 0 to 3.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 4;
		public RxGuild_ClientAction() { }
		public static int valueOf(string s) {
		if (s == null)
			throw new ArgumentError ("null is not a valid enum constant type.");
		object ref_0 = s;
		if (ref_0 != null) {
		if (ref_0 is string == true || ref_0 == null) {
		string __switch1 = (string)ref_0;
		if (__switch1 == "LEAVE") {
		return LEAVE;
		}
		else if (__switch1 == "DELETE") {
		return DELETE;
		}
		else if (__switch1 == "INFO") {
		return INFO;
		}
		else if (__switch1 == "INVITES") {
		return INVITES;
		}
		}
		}
		throw new ArgumentError ("Cannot convert passed string to valid enum constant");
		}
		public static string toString(int value) {
		switch (value) {
		case LEAVE: return "LEAVE";
		case DELETE: return "DELETE";
		case INFO: return "INFO";
		case INVITES: return "INVITES";
		default: throw new ArgumentError ("Cannot convert passed int to valid enum constant string.");
		}
		}
	}
}
