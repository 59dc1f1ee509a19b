/*
 * Lists the seventeen login and logout status codes as integer constants 0 to 16 and converts
 * between a code and its constant name. valueOf builds a name-to-value dictionary on its first
 * call and reuses it afterwards, then passes the found value through a switch; toString goes the
 * other way with a plain switch. Both throw ArgumentError for null, unknown names or values
 * outside 0 to 16, so the two round-trip: valueOf("STATUS_LOGIN_FAILED_AUTH") gives 6, and
 * toString(6) gives back that name.
 */
using System;
using System.Collections.Generic;
using _root;
using engine.core;
using engine.network;
using flash.utils;

namespace game.messages.login
{
	public class RxLogin_LoginStatus : _root.Object
	{
		/// <summary>
		/// Success is 1 rather than 0; code 0 is the incompatible-version failure, so a zeroed
		/// value does not mean success.
		/// </summary>
		public const int STATUS_LOGIN_FAILED_INCOMPATIBLE_VERSION = 0;
		
		public const int STATUS_LOGIN_SUCCEEDED = 1;
		
		public const int STATUS_LOGIN_FAILED_GENERAL_ERROR = 2;
		
		public const int STATUS_LOGIN_FAILED_SERVICE_UNAVAILABLE = 3;
		
		public const int STATUS_LOGIN_FAILED_USER_MAINTENANCE = 4;
		
		public const int STATUS_LOGIN_FAILED_TOO_LONG = 5;
		
		/// <summary>
		/// username/password wrong
		/// </summary>
		public const int STATUS_LOGIN_FAILED_AUTH = 6;
		
		public const int STATUS_LOGIN_FAILED_SUSPENDED = 7;
		
		public const int STATUS_LOGIN_FAILED_REFRESH_VERSION = 8;
		
		public const int STATUS_LOGIN_FAILED_RATE_LIMIT = 9;
		
		public const int STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD = 10;
		
		/// <summary>
		/// From 11 on, the names describe logouts and a flush failure rather than failed logins;
		/// the numbering stays contiguous up to 16.
		/// </summary>
		public const int STATUS_LOGGED_OUT_IDLE = 11;
		
		public const int STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE = 12;
		
		public const int STATUS_LOGGED_OUT_SERVER_ERROR = 13;
		
		public const int STATUS_LOGGED_OUT_CHEATING = 14;
		
		public const int STATUS_PLAYER_FLUSH_FAILED = 15;
		
		public const int STATUS_LOGGED_OUT_SESSION_EXPIRE = 16;
		
		/// <summary>
		/// One past the highest code; also used as the dictionary's initial capacity.
		/// </summary>
		public const int __ENUM_MEMBER_COUNT = 17;
		
		public RxLogin_LoginStatus()
		{
		}
		
		/// <summary>
		/// Lazily built name-to-code table; it stays null until the first valueOf call and is never
		/// cleared here.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, int> valueLookup;
		
		public static int valueOf(string s)
		{
			// Checked before the lookup because Dictionary.TryGetValue throws
			// ArgumentNullException on a null key, which would bypass this ArgumentError.
			if (s == null)
			{
				throw new ArgumentError("null is not a valid enum constant type.");
			}
			// Built only once; later calls go straight to the lookup.
			if (RxLogin_LoginStatus.valueLookup == null)
			{
				// Capacity is set to the member count so the seventeen entries fit without
				// resizing; Add throws on a duplicate key, so every name must stay distinct.
				System.Collections.Generic.Dictionary<string, int> t = new System.Collections.Generic.Dictionary<string, int>((int)(RxLogin_LoginStatus.__ENUM_MEMBER_COUNT));
				// Keys match the constant identifiers exactly, the same strings toString returns.
				t.Add("STATUS_LOGIN_FAILED_INCOMPATIBLE_VERSION", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_INCOMPATIBLE_VERSION));
				t.Add("STATUS_LOGIN_SUCCEEDED", (int)(RxLogin_LoginStatus.STATUS_LOGIN_SUCCEEDED));
				t.Add("STATUS_LOGIN_FAILED_GENERAL_ERROR", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_GENERAL_ERROR));
				t.Add("STATUS_LOGIN_FAILED_SERVICE_UNAVAILABLE", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_SERVICE_UNAVAILABLE));
				t.Add("STATUS_LOGIN_FAILED_USER_MAINTENANCE", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_USER_MAINTENANCE));
				t.Add("STATUS_LOGIN_FAILED_TOO_LONG", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_TOO_LONG));
				t.Add("STATUS_LOGIN_FAILED_AUTH", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_AUTH));
				t.Add("STATUS_LOGIN_FAILED_SUSPENDED", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_SUSPENDED));
				t.Add("STATUS_LOGIN_FAILED_REFRESH_VERSION", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_REFRESH_VERSION));
				t.Add("STATUS_LOGIN_FAILED_RATE_LIMIT", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_RATE_LIMIT));
				t.Add("STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD", (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD));
				t.Add("STATUS_LOGGED_OUT_IDLE", (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_IDLE));
				t.Add("STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE", (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE));
				t.Add("STATUS_LOGGED_OUT_SERVER_ERROR", (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SERVER_ERROR));
				t.Add("STATUS_LOGGED_OUT_CHEATING", (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CHEATING));
				t.Add("STATUS_PLAYER_FLUSH_FAILED", (int)(RxLogin_LoginStatus.STATUS_PLAYER_FLUSH_FAILED));
				t.Add("STATUS_LOGGED_OUT_SESSION_EXPIRE", (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SESSION_EXPIRE));
				// Assigned only after every entry is added, so the field never holds a partly
				// filled table.
				RxLogin_LoginStatus.valueLookup = t;
			}
			int i;
			// Keys are case-sensitive exact names; a miss skips the switch and reaches the throw
			// below.
			if (RxLogin_LoginStatus.valueLookup.TryGetValue(s, out i))
			{
				switch (i)
				{
				// The value 17 is never stored in the table, and if it were it would break out to
				// the throw rather than be returned.
				case (int)(RxLogin_LoginStatus.__ENUM_MEMBER_COUNT):
					break;
				
				// Each stored value from 0 to 16 returns itself, so the switch passes through any
				// code the table yields.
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
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD):
					return (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD);
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_IDLE):
					return (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_IDLE);
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE):
					return (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE);
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SERVER_ERROR):
					return (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SERVER_ERROR);
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CHEATING):
					return (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CHEATING);
				
				case (int)(RxLogin_LoginStatus.STATUS_PLAYER_FLUSH_FAILED):
					return (int)(RxLogin_LoginStatus.STATUS_PLAYER_FLUSH_FAILED);
				
				case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SESSION_EXPIRE):
					return (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SESSION_EXPIRE);
				}
			}
			// Reached for an unknown name or for a value the switch does not return.
			throw new ArgumentError("Cannot convert passed string to valid enum constant");
		}
		
		public static string toString(int value)
		{
			// Any int outside 0 to 16, including negatives and 17, goes to the default and throws.
			switch (value)
			{
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_INCOMPATIBLE_VERSION):
				return "STATUS_LOGIN_FAILED_INCOMPATIBLE_VERSION";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_SUCCEEDED):
				return "STATUS_LOGIN_SUCCEEDED";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_GENERAL_ERROR):
				return "STATUS_LOGIN_FAILED_GENERAL_ERROR";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_SERVICE_UNAVAILABLE):
				return "STATUS_LOGIN_FAILED_SERVICE_UNAVAILABLE";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_USER_MAINTENANCE):
				return "STATUS_LOGIN_FAILED_USER_MAINTENANCE";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_TOO_LONG):
				return "STATUS_LOGIN_FAILED_TOO_LONG";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_AUTH):
				return "STATUS_LOGIN_FAILED_AUTH";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_SUSPENDED):
				return "STATUS_LOGIN_FAILED_SUSPENDED";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_REFRESH_VERSION):
				return "STATUS_LOGIN_FAILED_REFRESH_VERSION";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_RATE_LIMIT):
				return "STATUS_LOGIN_FAILED_RATE_LIMIT";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD):
				return "STATUS_LOGIN_FAILED_NEWER_PLAYER_RECORD";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_IDLE):
				return "STATUS_LOGGED_OUT_IDLE";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE):
				return "STATUS_LOGGED_OUT_CONNECTED_ELSEWHERE";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SERVER_ERROR):
				return "STATUS_LOGGED_OUT_SERVER_ERROR";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_CHEATING):
				return "STATUS_LOGGED_OUT_CHEATING";
			
			case (int)(RxLogin_LoginStatus.STATUS_PLAYER_FLUSH_FAILED):
				return "STATUS_PLAYER_FLUSH_FAILED";
			
			case (int)(RxLogin_LoginStatus.STATUS_LOGGED_OUT_SESSION_EXPIRE):
				return "STATUS_LOGGED_OUT_SESSION_EXPIRE";
			
			default:
				throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
			}
		}
	}
}
