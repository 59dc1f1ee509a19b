/*
 * Sends one pet raid match as message 7544. It combines an RxPetRaiding_MatchData with a reroll
 * cost held as an RxStore_CurrencyInfo. Each part encodes itself. The reroll cost goes first on
 * the wire and the match data second, and FromBinary reads them in that same order. The size is
 * the sum of the two parts.
 */
using engine.network;
using System;
using flash.utils;
using game.messages.store;
namespace game.messages.petraiding
{
public class RxPetRaiding_MatchMessage : RxNetMessageBase
{
public const int messageId = 7544;
public const bool fixedSize = false;
public RxPetRaiding_MatchData matchData = new RxPetRaiding_MatchData();
public RxStore_CurrencyInfo matchRerollCost = new RxStore_CurrencyInfo();
public RxPetRaiding_MatchMessage() {}
override public int GetBinarySize(Double __referenceDate)
{
return matchData.GetBinarySize(__referenceDate)
+ matchRerollCost.GetBinarySize(__referenceDate)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
matchRerollCost.ToBinary(__data, __referenceDate);
matchData.ToBinary(__data, __referenceDate);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
matchRerollCost.FromBinary(__data, __referenceDate);
matchData.FromBinary(__data, __referenceDate);
}
}
}
