/*
 * Pairs a pet group string with a slot number as variable-size message 26419. The slot is written
 * first as a signed byte, then the group. The +1 in GetBinarySize is that byte, so only the range
 * -128 to 127 is carried.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_AssignAttackerMessage : RxNetMessageBase
{
public string petGroup;
public int slot;
public const int messageId = 26419;
public const bool fixedSize = false;
public RxPetRaiding_AssignAttackerMessage() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(petGroup)
+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_int8(__data, slot);
Write_String(__data, petGroup);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
slot = Read_int8(__data);
petGroup = Read_String(__data);
}
}
}
