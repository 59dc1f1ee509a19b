/*
 * Reports a named player leaving a party, together with the leader, as variable-size message
 * 11418. Both strings are written and read in the same order, name then leader. GetBinarySize
 * simply adds their two encoded sizes, with no fixed part.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_PlayerLeft : RxNetMessageBase
{
public string name;
public const int messageId = 11418;
public const bool fixedSize = false;
public string leader;
public RxParty_PlayerLeft() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(name)
+ GetSize_String(leader)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, name);
Write_String(__data, leader);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
name = Read_String(__data);
leader = Read_String(__data);
}
}
}
