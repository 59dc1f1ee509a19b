/*
 * Reports a transaction result as message 15392 in a fixed two-byte body: result first, then
 * isFBPurchase, one byte each.
 */
using System;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.inAppPurchasing {
public class RxInAppPurchasing_FBTransaction:RxNetMessageBase {
public const uint RESULT_SUCCESS = 0;
public const uint RESULT_FAILURE = 1;
public uint result;
/// <summary>
/// Written as a single byte like result, so it fills the second byte of the body.
/// </summary>
public uint isFBPurchase;
public const int messageId = 15392;
public const int binarySize = 2;
public const System.Boolean fixedSize = true;
/// <summary>
/// Matches binarySize: two uint8 fields at one byte each, with no variable-width data.
/// </summary>
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
return 2;
}
public override System.Int32 GetId() {
return messageId;
}
public override System.Boolean IsFixedSize() {
return true;
}
public override System.Boolean IsCompressed() {
return false;
}
public override void ToBinary(ByteArray __data, System.Double __referenceDate) {
RxNetMessageBase.Write_uint8(__data, this.result);
RxNetMessageBase.Write_uint8(__data, this.isFBPurchase);
}
/// <summary>
/// Reads in the same order that ToBinary writes, with result first.
/// </summary>
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
this.result = RxNetMessageBase.Read_uint8(__data);
this.isFBPurchase = RxNetMessageBase.Read_uint8(__data);
}
public RxInAppPurchasing_FBTransaction() {
}
} // end RxInAppPurchasing_FBTransaction
} // end package
