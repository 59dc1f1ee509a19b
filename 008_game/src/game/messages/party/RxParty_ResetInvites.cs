/*
 * Wraps a single message string as variable-size party message 39532. Sizing, writing and reading
 * each touch only that one string, so the payload is exactly its encoded form.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.party
{
public class RxParty_ResetInvites : RxNetMessageBase
{
public string message;
public const int messageId = 39532;
public const bool fixedSize = false;
public RxParty_ResetInvites() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(message)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_String(__data, message);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
message = Read_String(__data);
}
}
}
