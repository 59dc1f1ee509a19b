/*
 * Records that a panel was shown, as variable-size message 32535. It holds a toaster flag, the
 * panel id, a show count and a reset-time flag. The count defaults to 1 and is written as an
 * unsigned 16-bit value.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.persist
{
public class RxPersist_PanelShown : RxNetMessageBase
{
public string id;
public bool isHudToaster;
public bool resetTime;
public const int messageId = 32535;
public const bool fixedSize = false;
public uint count=1;
public RxPersist_PanelShown() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(id)
+4
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_boolean(__data, isHudToaster);
Write_String(__data, id);
Write_uint16(__data, count);
Write_boolean(__data, resetTime);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
isHudToaster = Read_boolean(__data);
id = Read_String(__data);
count = Read_uint16(__data);
resetTime = Read_boolean(__data);
}
}
}
