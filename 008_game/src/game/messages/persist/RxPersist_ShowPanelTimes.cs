/*
 * Carries panel display history as variable-size message 19335. It holds a last-reset date, a
 * creation date and an array of RxPersist_ShowPanelTime records. Every element is sized, written
 * and read through the object-array helpers with the same reference date as the outer message, so
 * their dates follow the same reference.
 */
using engine.network;
using System;
using flash.utils;
using _root;
namespace game.messages.persist
{
public class RxPersist_ShowPanelTimes : RxNetMessageBase
{
public const int messageId = 19335;
public const bool fixedSize = false;
public double creationDate = Double.NaN;
public double lastResetDate = Double.NaN;
public Vector<RxPersist_ShowPanelTime> panelTimes = new Vector<RxPersist_ShowPanelTime>(0u, false);
public RxPersist_ShowPanelTimes() {}
override public int GetBinarySize(Double __referenceDate)
{
return GetSize_object_array(panelTimes, typeof(RxPersist_ShowPanelTime), __referenceDate)
+ GetSize_RxDate(creationDate, __referenceDate)
+ GetSize_RxDate(lastResetDate, __referenceDate)
;}
override public int GetId() {return messageId;}
override public bool IsFixedSize() { return false; }
override public bool IsCompressed() { return false; }

override public void ToBinary(ByteArray __data, Double __referenceDate) {
// The wire order is last reset date, then creation date, then the array, which is the reverse of
// the declaration order. FromBinary must mirror this order exactly.
Write_RxDate(__data, lastResetDate, __referenceDate);
Write_RxDate(__data, creationDate, __referenceDate);
Write_object_array(__data, panelTimes, typeof(RxPersist_ShowPanelTime), __referenceDate);
}

override public void FromBinary(ByteArray __data, Double __referenceDate) {
lastResetDate = Read_RxDate(__data, __referenceDate);
creationDate = Read_RxDate(__data, __referenceDate);
Read_object_array(__data, panelTimes, typeof(RxPersist_ShowPanelTime), __referenceDate);
}
}
}
