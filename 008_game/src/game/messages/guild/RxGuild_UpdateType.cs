/*
 * Maps the two guild update types, ALL as 0 and DELTA as 1, to and from their names. It throws
 * ArgumentError on null or unknown input.
 */
using System;
using _root;

using flash.@events;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.guild {
public class RxGuild_UpdateType:_root.Object {
public const int ALL = 0;
public const int DELTA = 1;
public const int __ENUM_MEMBER_COUNT = 2;
/// <summary>
/// A string other than exactly "ALL" or "DELTA" leaves the switch and hits the throw below it.
/// </summary>
public static int valueOf( System.String s ) {
if ( s == null ) {
throw new _root.ArgumentError( "null is not a valid enum constant type." );
} else {
switch ( s ) {
case "ALL": return 0;
 case "DELTA": return 1;
}
} // end else 
throw new _root.ArgumentError( "Cannot convert passed string to valid enum constant" );
} // end static method valueOf

public static System.String toString( int value ) {
switch ( value ) {
case 0: return "ALL";
 case 1: return "DELTA";
default: throw new _root.ArgumentError( "Cannot convert passed int to valid enum constant string." );
}
} // end static method toString

} // end RxGuild_UpdateType
} // end package
