/*
 * Cancels a party vote, identified by a vote id string and a vote type, as variable-size message
 * 50346. The type goes on the wire first as one unsigned byte, then the id. The +1 in
 * GetBinarySize counts that type byte.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_ServerVoteCancel : RxNetMessageBase
{
public string voteId;
public uint voteType;
public const int messageId = 50346;
public const bool fixedSize = false;
public RxParty_ServerVoteCancel() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(voteId)
+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_uint8(__data, voteType);
Write_String(__data, voteId);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
voteType = Read_uint8(__data);
voteId = Read_String(__data);
}
}
}
