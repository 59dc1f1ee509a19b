/*
 * Delivers a list of RxPetRaiding_MatchData records as variable-size message 3742. The single
 * object array is the whole payload. Each element is sized and encoded by RxPetRaiding_MatchData
 * itself, using the caller's reference date.
 */
using engine.network;
using System;
using flash.utils;
using _root;
namespace game.messages.petraiding
{
public class RxPetRaiding_OfflineRaidResults : RxNetMessageBase
{
public const int messageId = 3742;
public const bool fixedSize = false;
public Vector<RxPetRaiding_MatchData> resultMatchDatas = new Vector<RxPetRaiding_MatchData>(0u, false);
public RxPetRaiding_OfflineRaidResults() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_object_array(resultMatchDatas, typeof(RxPetRaiding_MatchData), __referenceDate)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_object_array(__data, resultMatchDatas, typeof(RxPetRaiding_MatchData), __referenceDate);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
// Reads into the vector made at construction instead of assigning a new one.
Read_object_array(__data, resultMatchDatas, typeof(RxPetRaiding_MatchData), __referenceDate);
}
}
}
