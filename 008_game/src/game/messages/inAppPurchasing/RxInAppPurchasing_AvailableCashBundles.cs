/*
 * Carries the list of cash bundles as message 25675. It writes and reads the whole vector through
 * the shared object-array helpers, with RxCashBundle as the element type.
 */
using System;
using _root;
using engine.network;
using flash.utils;
using game.messages;
using game.messages.inAppPurchasing;
namespace game.messages.inAppPurchasing {
public class RxInAppPurchasing_AvailableCashBundles:RxNetMessageBase {
public const int messageId = 25675;
/// <summary>
/// Starts as an empty, resizable vector, so it is not null when the array helpers receive it.
/// </summary>
public _root.Vector<RxCashBundle> availableBundles = new _root.Vector<RxCashBundle>( 0, false );
public const System.Boolean fixedSize = false;
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
return RxNetMessageBase.GetSize_object_array(this.availableBundles, typeof(RxCashBundle), __referenceDate);
}
public override System.Int32 GetId() {
return messageId;
}
public override System.Boolean IsFixedSize() {
return false;
}
public override System.Boolean IsCompressed() {
return false;
}
public override void ToBinary(ByteArray __data, System.Double __referenceDate) {
RxNetMessageBase.Write_object_array(__data, this.availableBundles, typeof(RxCashBundle), __referenceDate);
}
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
// Fills the existing availableBundles vector in place instead of assigning a new one.
RxNetMessageBase.Read_object_array(__data, this.availableBundles, typeof(RxCashBundle), __referenceDate);
}
public RxInAppPurchasing_AvailableCashBundles() {
}
} // end RxInAppPurchasing_AvailableCashBundles
} // end package
