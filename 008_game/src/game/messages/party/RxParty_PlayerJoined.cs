/*
 * Describes a player joining a party as variable-size message 39156. It carries a name, a player
 * index, a map, a party key, a leader and a town key. ToBinary and FromBinary share one wire order
 * that differs from the field declaration order, so a change to either method must be made in the
 * other as well.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_PlayerJoined : RxNetMessageBase
{
public string name;
public int playerIndex;
public string map;
public const int messageId = 39156;
public const bool fixedSize = false;
public string partyKey;
public string leader;
public string townKey;
public RxParty_PlayerJoined() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(name)
+ GetSize_String(map)
+ GetSize_String(partyKey)
+ GetSize_String(leader)
+ GetSize_String(townKey)
+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, partyKey);
Write_String(__data, map);
Write_int8(__data, playerIndex);
Write_String(__data, name);
Write_String(__data, townKey);
Write_String(__data, leader);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
partyKey = Read_String(__data);
map = Read_String(__data);
playerIndex = Read_int8(__data);
name = Read_String(__data);
townKey = Read_String(__data);
leader = Read_String(__data);
}
}
}
