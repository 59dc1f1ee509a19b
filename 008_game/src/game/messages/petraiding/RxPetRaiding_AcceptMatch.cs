/*
 * Defines an empty, fixed-size message with id 55700. Its size is zero, and ToBinary and
 * FromBinary neither write nor read any bytes, so the id alone carries the meaning.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_AcceptMatch : RxNetMessageBase
{
public const int messageId = 55700;
public const int binarySize = 0;
public const bool fixedSize = true;
public RxPetRaiding_AcceptMatch() {}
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
