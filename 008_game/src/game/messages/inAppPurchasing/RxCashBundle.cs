/*
 * Describes one purchasable cash bundle and serializes it. ToBinary writes the fields to a
 * ByteArray in a fixed order unrelated to the declaration order, FromBinary reads them back in
 * that same order, and GetBinarySize predicts the written length. The two dates are written and
 * read with the reference date passed to each method. The class has no message id of its own; the
 * messages shown here embed it, either alone or as an array.
 */
using System;
using engine.network;
using flash.utils;
using game.messages;
namespace game.messages.inAppPurchasing {
public class RxCashBundle:RxNetMessageBase {
public double discountRate;
/// <summary>
/// NaN marks a start date that has not been set or read yet; endDate uses the same default.
/// </summary>
public System.Double startDate = double.NaN;
public int kgPrice;
public string bundleId;
public System.Double endDate = double.NaN;
public string bundleTitle;
public string bundleDescription;
public string bundleOfferId;
public string bundleImage;
public int priceInCents;
public string panelSymbolName;
public string mobileOfferIOS;
public string mobileOfferGP;
public string mobileOfferSamsung;
public string offerIdFB;
public string offerIdRG;
public const System.Boolean fixedSize = false;
/// <summary>
/// The 12 counts kgPrice and priceInCents at 4 bytes each, plus 4 for discountRate, so Write_float
/// stores the double in 4 bytes. Each string and both dates add their own measured size.
/// </summary>
public override System.Int32 GetBinarySize(System.Double __referenceDate) {
return (RxNetMessageBase.GetSize_RxDate(this.startDate, __referenceDate) + RxNetMessageBase.GetSize_RxDate(this.endDate, __referenceDate) + RxNetMessageBase.GetSize_String(this.bundleId) + RxNetMessageBase.GetSize_String(this.bundleTitle) + RxNetMessageBase.GetSize_String(this.bundleDescription) + RxNetMessageBase.GetSize_String(this.bundleOfferId) + RxNetMessageBase.GetSize_String(this.bundleImage) + RxNetMessageBase.GetSize_String(this.panelSymbolName) + RxNetMessageBase.GetSize_String(this.mobileOfferIOS) + RxNetMessageBase.GetSize_String(this.mobileOfferGP) + RxNetMessageBase.GetSize_String(this.mobileOfferSamsung) + RxNetMessageBase.GetSize_String(this.offerIdFB) + RxNetMessageBase.GetSize_String(this.offerIdRG) + 12);
}
public override void ToBinary(ByteArray __data, System.Double __referenceDate) {
RxNetMessageBase.Write_int32(__data, this.kgPrice);
// Because it goes through a 4-byte slot, the discountRate read back can differ slightly from the
// double that was set, as with 0.1.
RxNetMessageBase.Write_float(__data, this.discountRate);
RxNetMessageBase.Write_String(__data, this.mobileOfferSamsung);
RxNetMessageBase.Write_String(__data, this.bundleDescription);
RxNetMessageBase.Write_RxDate(__data, this.startDate, __referenceDate);
RxNetMessageBase.Write_String(__data, this.mobileOfferIOS);
RxNetMessageBase.Write_String(__data, this.mobileOfferGP);
RxNetMessageBase.Write_String(__data, this.offerIdRG);
RxNetMessageBase.Write_String(__data, this.bundleOfferId);
RxNetMessageBase.Write_RxDate(__data, this.endDate, __referenceDate);
RxNetMessageBase.Write_String(__data, this.offerIdFB);
RxNetMessageBase.Write_String(__data, this.bundleId);
RxNetMessageBase.Write_String(__data, this.bundleTitle);
RxNetMessageBase.Write_String(__data, this.bundleImage);
RxNetMessageBase.Write_int32(__data, this.priceInCents);
RxNetMessageBase.Write_String(__data, this.panelSymbolName);
}
/// <summary>
/// Must read in the same order that ToBinary writes; any mismatch shifts every later field.
/// </summary>
public override void FromBinary(ByteArray __data, System.Double __referenceDate) {
this.kgPrice = RxNetMessageBase.Read_int32(__data);
this.discountRate = RxNetMessageBase.Read_float(__data);
this.mobileOfferSamsung = RxNetMessageBase.Read_String(__data);
this.bundleDescription = RxNetMessageBase.Read_String(__data);
this.startDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
this.mobileOfferIOS = RxNetMessageBase.Read_String(__data);
this.mobileOfferGP = RxNetMessageBase.Read_String(__data);
this.offerIdRG = RxNetMessageBase.Read_String(__data);
this.bundleOfferId = RxNetMessageBase.Read_String(__data);
this.endDate = RxNetMessageBase.Read_RxDate(__data, __referenceDate);
this.offerIdFB = RxNetMessageBase.Read_String(__data);
this.bundleId = RxNetMessageBase.Read_String(__data);
this.bundleTitle = RxNetMessageBase.Read_String(__data);
this.bundleImage = RxNetMessageBase.Read_String(__data);
this.priceInCents = RxNetMessageBase.Read_int32(__data);
this.panelSymbolName = RxNetMessageBase.Read_String(__data);
}
public RxCashBundle() {
}
} // end RxCashBundle
} // end package
