/*
 * Holds when one panel was last shown and how often, along with its id and a toaster flag. It
 * serves as the element type of the panelTimes array in RxPersist_ShowPanelTimes, which writes it
 * through the object-array helpers.
 */
using engine.network;
using System;
using flash.utils;
namespace game.messages.persist
{
public class RxPersist_ShowPanelTime : RxNetMessageBase
{
public string id;
public uint count;
public bool isHudToaster;
public const bool fixedSize = false;
public double lastShownDate = Double.NaN;
public RxPersist_ShowPanelTime() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_String(id)
+ GetSize_RxDate(lastShownDate, __referenceDate)
+3
;}
override public void ToBinary(ByteArray __data, Double __referenceDate) {
Write_boolean(__data, isHudToaster);
Write_String(__data, id);
Write_RxDate(__data, lastShownDate, __referenceDate);
Write_uint16(__data, count);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
isHudToaster = Read_boolean(__data);
id = Read_String(__data);
lastShownDate = Read_RxDate(__data, __referenceDate);
count = Read_uint16(__data);
}
}
}
