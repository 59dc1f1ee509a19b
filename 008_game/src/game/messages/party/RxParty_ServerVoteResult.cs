/*
 * Reports a party vote's outcome as variable-size message 60517. It carries an allAccepted byte,
 * the vote id and the vote type. The two unsigned bytes sit on either side of the id string on the
 * wire, and the +1+1 in GetBinarySize counts them.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_ServerVoteResult : RxNetMessageBase
{
public string voteId;
public uint voteType;
public uint allAccepted;
public const int messageId = 60517;
public const bool fixedSize = false;
public RxParty_ServerVoteResult() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(voteId)
+1+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_uint8(__data, allAccepted);
Write_String(__data, voteId);
Write_uint8(__data, voteType);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
allAccepted = Read_uint8(__data);
voteId = Read_String(__data);
voteType = Read_uint8(__data);
}
}
}
