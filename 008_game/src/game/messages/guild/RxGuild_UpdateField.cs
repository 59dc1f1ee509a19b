/*
 * Maps the guild update field codes 0 to 6 to and from their constant names. It throws
 * ArgumentError for null or unknown input.
 */
using System;
using _root;

using flash.@events;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.guild {
public class RxGuild_UpdateField:_root.Object {
public const int NAME = 0;
public const int MOTTO = 1;
public const int MOTD = 2;
public const int ICON = 3;
public const int INVITE_PERMISSIONS = 4;
public const int RAID_CURRENCY = 5;
public const int CURRENT_RAID_DATA = 6;
/// <summary>
/// One past the highest code, so valid codes run from 0 to __ENUM_MEMBER_COUNT - 1.
/// </summary>
public const int __ENUM_MEMBER_COUNT = 7;
/// <summary>
/// Matching is exact and case sensitive, so "name" falls out of the switch and reaches the throw
/// after it.
/// </summary>
public static int valueOf( System.String s ) {
if ( s == null ) {
throw new _root.ArgumentError( "null is not a valid enum constant type." );
} else {
switch ( s ) {
case "NAME": return 0;
 case "MOTTO": return 1;
 case "MOTD": return 2;
 case "ICON": return 3;
 case "INVITE_PERMISSIONS": return 4;
 case "RAID_CURRENCY": return 5;
 case "CURRENT_RAID_DATA": return 6;
}
} // end else 
throw new _root.ArgumentError( "Cannot convert passed string to valid enum constant" );
} // end static method valueOf

public static System.String toString( int value ) {
switch ( value ) {
case 0: return "NAME";
 case 1: return "MOTTO";
 case 2: return "MOTD";
 case 3: return "ICON";
 case 4: return "INVITE_PERMISSIONS";
 case 5: return "RAID_CURRENCY";
 case 6: return "CURRENT_RAID_DATA";
// Any value outside 0 to 6, such as 7 or -1, throws instead of returning a string.
default: throw new _root.ArgumentError( "Cannot convert passed int to valid enum constant string." );
}
} // end static method toString

} // end RxGuild_UpdateField
} // end package
