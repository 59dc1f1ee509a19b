/*
 * Names four purchase outcomes, SUCCESS 0, PRICE_MISMATCH 1, INSUFFICIENT_FUNDS 2 and
 * GENERAL_FAILURE 3, with conversions in both directions. valueOf returns the constant whose exact
 * name matches and throws ArgumentError otherwise, including for null. toString reverses it, so
 * toString(valueOf("PRICE_MISMATCH")) gives back "PRICE_MISMATCH".
 */
using System;
using PlayScript;
using System.Runtime.CompilerServices;
using _root;
namespace game.messages.guild{
	public class RxGuild_ClientPurchaseResponse : _root.Object
	{
		public const int SUCCESS = 0;
		public const int PRICE_MISMATCH = 1;
		public const int INSUFFICIENT_FUNDS = 2;
		public const int GENERAL_FAILURE = 3;
		public const int __ENUM_MEMBER_COUNT = 4;
		public RxGuild_ClientPurchaseResponse() { }
		public static int valueOf(string s) {
		if (s == null)
			throw new ArgumentError ("null is not a valid enum constant type.");
		object ref_0 = s;
		if (ref_0 != null) {
		if (ref_0 is string == true || ref_0 == null) {
		string __switch1 = (string)ref_0;
		if (__switch1 == "SUCCESS") {
		return SUCCESS;
		}
		else if (__switch1 == "PRICE_MISMATCH") {
		return PRICE_MISMATCH;
		}
		else if (__switch1 == "INSUFFICIENT_FUNDS") {
		return INSUFFICIENT_FUNDS;
		}
		else if (__switch1 == "GENERAL_FAILURE") {
		return GENERAL_FAILURE;
		}
		}
		}
		throw new ArgumentError ("Cannot convert passed string to valid enum constant");
		}
		/// <summary>
		/// The case labels are the constants themselves, so renumbering a constant keeps this
		/// switch consistent. A value such as 4 or -1 reaches the default and throws.
		/// </summary>
		public static string toString(int value) {
		switch (value) {
		case SUCCESS: return "SUCCESS";
		case PRICE_MISMATCH: return "PRICE_MISMATCH";
		case INSUFFICIENT_FUNDS: return "INSUFFICIENT_FUNDS";
		case GENERAL_FAILURE: return "GENERAL_FAILURE";
		default: throw new ArgumentError ("Cannot convert passed int to valid enum constant string.");
		}
		}
	}
}
