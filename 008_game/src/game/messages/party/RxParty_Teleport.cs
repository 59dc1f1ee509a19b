/*
 * Carries one name string as variable-size party message 49283. Sizing, writing and reading each
 * handle only that string, so its encoded size is the whole payload.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_Teleport : RxNetMessageBase
{
public string name;
public const int messageId = 49283;
public const bool fixedSize = false;
public RxParty_Teleport() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(name)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, name);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
name = Read_String(__data);
}
}
}
