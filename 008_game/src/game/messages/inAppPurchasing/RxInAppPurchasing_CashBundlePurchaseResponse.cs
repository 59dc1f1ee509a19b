/*
 * Reports the outcome of a cash bundle purchase as message 21910. The body is one success byte
 * followed by a full RxCashBundle written inline.
 */
using System;
using engine.network;
using flash.utils;
using game.messages;
using game.messages.inAppPurchasing;
namespace game.messages.inAppPurchasing {
public class RxInAppPurchasing_CashBundlePurchaseResponse:RxNetMessageBase {
public uint success;
/// <summary>
/// Created up front because FromBinary fills this instance in place and the size and write paths
/// call into it. Setting it to null makes all three throw.
/// </summary>
public RxCashBundle bundle = new RxCashBundle();
public const int messageId = 21910;
public const System.Boolean fixedSize = false;
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
// The 1 is the success byte; the nested bundle supplies the rest.
return (this.bundle.GetBinarySize(__referenceDate) + 1);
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
RxNetMessageBase.Write_uint8(__data, this.success);
this.bundle.ToBinary(__data, __referenceDate);
}
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
this.success = RxNetMessageBase.Read_uint8(__data);
this.bundle.FromBinary(__data, __referenceDate);
}
public RxInAppPurchasing_CashBundlePurchaseResponse() {
}
} // end RxInAppPurchasing_CashBundlePurchaseResponse
} // end package
