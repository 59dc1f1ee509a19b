/*
 * Pairs a pet group string with a slot number as variable-size message 29440. Unlike the attacker
 * message, the group comes first and the signed-byte slot second. Each layout must therefore stay
 * matched to its own FromBinary.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_AssignDefenderMessage : RxNetMessageBase
{
public string petGroup;
public int slot;
public const int messageId = 29440;
public const bool fixedSize = false;
public RxPetRaiding_AssignDefenderMessage() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(petGroup)
+1
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, petGroup);
Write_int8(__data, slot);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
petGroup = Read_String(__data);
slot = Read_int8(__data);
}
}
}
