/*
 * Declares message 24624 with an empty body. Its size is zero and both serialization methods do
 * nothing, so the id alone carries the request.
 */
using System;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.inAppPurchasing {
public class RxInAppPurchasing_AvailableCashBundlesRequest:RxNetMessageBase {
public const int messageId = 24624;
public const int binarySize = 0;
public const System.Boolean fixedSize = true;
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
return 0;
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
/// <summary>
/// There is nothing to write; GetBinarySize and binarySize both report 0 to match.
/// </summary>
public override void ToBinary(ByteArray __data, System.Double __referenceDate) {
}
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
}
public RxInAppPurchasing_AvailableCashBundlesRequest() {
}
} // end RxInAppPurchasing_AvailableCashBundlesRequest
} // end package
