/*
 * Defines an empty, fixed-size message with id 27926. GetBinarySize returns zero and ToBinary and
 * FromBinary do nothing, so the message id is its only content on the wire.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_OfflineRaidResultsShown : RxNetMessageBase
{
public const int messageId = 27926;
public const int binarySize = 0;
public const bool fixedSize = true;
public RxPetRaiding_OfflineRaidResultsShown() {}
override public int GetBinarySize(Double __referenceDate) {return 0;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return true; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
}
}
}
