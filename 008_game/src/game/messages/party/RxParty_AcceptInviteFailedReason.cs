/*
 * Enum-like mapping between eight failure reasons (codes 0–7) and their names. valueOf turns a
 * name into its code through a dictionary built on the first call. toString turns a code back into
 * its name with a switch. Both throw ArgumentError on null, an unknown name or an out-of-range
 * code, so a round trip succeeds only for the eight listed names.
 */
using _root;
using System.Collections.Generic;

namespace game.messages.party
{
	public class RxParty_AcceptInviteFailedReason : Object
	{
		public const int full = 0;
		public const int gone = 1;
		public const int playerBusy = 2;
		public const int inPVP = 3;
		public const int inPetRaid = 4;
		public const int inGuildRaid = 5;
		public const int inQueue = 6;
		public const int incompatibleServer = 7;
		/// <summary>
		/// Equals the number of codes, 0 through 7, and matches the dictionary's initial capacity
		/// of 8 used below.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 8;
		/// <summary>
		/// Filled by the first valueOf call and reused by every later call.
		/// </summary>
		private static Dictionary<string, int> nameToValue;

		public RxParty_AcceptInviteFailedReason()
		{
		}

		public static int valueOf(string s)
		{
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			if (s != null)
			{
				// Only the first call builds the table; later calls skip this block.
				if ((object)RxParty_AcceptInviteFailedReason.nameToValue == null)
				{
					Dictionary<string, int> a = new Dictionary<string, int>(8);
					a.Add("full", 0);
					a.Add("gone", 1);
					a.Add("playerBusy", 2);
					a.Add("inPVP", 3);
					a.Add("inPetRaid", 4);
					a.Add("inGuildRaid", 5);
					a.Add("inQueue", 6);
					a.Add("incompatibleServer", 7);
					RxParty_AcceptInviteFailedReason.nameToValue = a;
				}
				int b;
				// The lookup is exact and case-sensitive: "inPVP" yields 3, while "inpvp" finds
				// nothing and falls through to the throw below.
				if (RxParty_AcceptInviteFailedReason.nameToValue.TryGetValue(s, out b))
				{
					// Every value in the table is one of 0–7 and is returned unchanged; case 8
					// only breaks out to the throw.
					switch (b)
					{
						case 8:
						{
							break;
						}
						case 0:
						{
							return 0;
						}
						case 1:
						{
							return 1;
						}
						case 2:
						{
							return 2;
						}
						case 3:
						{
							return 3;
						}
						case 4:
						{
							return 4;
						}
						case 5:
						{
							return 5;
						}
						case 6:
						{
							return 6;
						}
						case 7:
						{
							return 7;
						}
					}
				}
			}
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}

		/// <summary>
		/// Inverse of valueOf: 3 gives "inPVP", while 8 or -1 reach the default case and throw.
		/// </summary>
		public static string toString(int value)
		{
			switch (value)
			{
				case 0:
				{
					return "full";
				}
				case 1:
				{
					return "gone";
				}
				case 2:
				{
					return "playerBusy";
				}
				case 3:
				{
					return "inPVP";
				}
				case 4:
				{
					return "inPetRaid";
				}
				case 5:
				{
					return "inGuildRaid";
				}
				case 6:
				{
					return "inQueue";
				}
				case 7:
				{
					return "incompatibleServer";
				}
				default:
				{
					throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
				}
			}
		}
	}
}
