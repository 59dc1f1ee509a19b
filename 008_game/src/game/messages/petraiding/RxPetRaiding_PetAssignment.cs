/*
 * Pairs a pet group string with a signed-byte slot, written group first and slot second. The +1 in
 * GetBinarySize counts that slot byte, on top of the string's encoded size.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_PetAssignment : RxNetMessageBase
{
public string petGroup;
public int slot;
public const bool fixedSize = false;
public RxPetRaiding_PetAssignment() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(petGroup)
+1
;}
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
