/*
 * Sends a list of recent player ID strings as variable-size message 4595. The whole payload is one
 * string array, so the message size is that array's encoded size alone.
 */
using engine.network;
using System;
using flash.utils;
using _root;
namespace game.messages.party
{
public class RxParty_RecentPlayers : RxNetMessageBase
{
public const int messageId = 4595;
public const bool fixedSize = false;
public Vector<string> recentPlayerIDs = new Vector<string>(0u, false);
public RxParty_RecentPlayers() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String_array(recentPlayerIDs);
}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String_array(__data, recentPlayerIDs);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
// Fills the vector created with the object, so the same instance is filled rather than replaced.
Read_String_array(__data, recentPlayerIDs);
}
}
}
