/*
 * Requests a party vote as variable-size message 5599. It carries a vote type, an end time, a vote
 * id, a player id and a parameter string. ToBinary writes them in exactly that order, and
 * FromBinary must keep the same order.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_ServerVoteRequest : RxNetMessageBase
{
public string playerId;
public string voteId;
public string voteParams;
public uint voteType;
public const int messageId = 5599;
public const bool fixedSize = false;
/// <summary>
/// Starts as NaN until it is set or read. Both its size and its encoding come from helpers that
/// take the caller's reference date, so GetBinarySize and ToBinary need the same reference date for
/// their results to agree.
/// </summary>
public double endTime = Double.NaN;
public RxParty_ServerVoteRequest() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(playerId)
+ GetSize_String(voteId)
+ GetSize_String(voteParams)
+ GetSize_RxDate(endTime, __referenceDate)
+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_uint8(__data, voteType);
Write_RxDate(__data, endTime, __referenceDate);
Write_String(__data, voteId);
Write_String(__data, playerId);
Write_String(__data, voteParams);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
voteType = Read_uint8(__data);
endTime = Read_RxDate(__data, __referenceDate);
voteId = Read_String(__data);
playerId = Read_String(__data);
voteParams = Read_String(__data);
}
}
}
