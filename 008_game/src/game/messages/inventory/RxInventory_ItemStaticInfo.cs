/*
 * Holds an item's attribute lists, socket data, purchase details, lockbox contents, a timestamp
 * and an offer id, encoded as one block with no message id of its own. GetId, IsFixedSize and
 * IsCompressed are not overridden here, so the base class decides those. Every vector and nested
 * object is created with the instance, and FromBinary decodes into them in place. The wire order
 * in ToBinary is unrelated to the declaration order, and FromBinary mirrors it step for step. Any
 * added field must be written, read and sized at the same position in all three methods.
 */
namespace game.messages.inventory
{
	public class RxInventory_ItemStaticInfo : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Names and magnitudes are kept in separate vectors, each written as its own array.
		/// Nothing in this class checks that a names vector and its magnitudes vector have matching
		/// lengths.
		/// </summary>
		public _root.Vector<System.String> attributeNames = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.Double> attributeMagnitudes = new _root.Vector<System.Double>(0, false);
		public _root.Vector<System.String> customAttributeNames = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.Double> customAttributeMagnitudes = new _root.Vector<System.Double>(0, false);
		/// <summary>
		/// Min and max magnitudes for custom attributes go out as separate float arrays at
		/// different points in the stream, not next to customAttributeMagnitudes.
		/// </summary>
		public _root.Vector<System.Double> customAttributeMinMagnitudes = new _root.Vector<System.Double>(0, false);
		public _root.Vector<System.Double> customAttributeMaxMagnitudes = new _root.Vector<System.Double>(0, false);
		public _root.Vector<System.String> socketAttributeNames = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.Double> socketAttributeMagnitudes = new _root.Vector<System.Double>(0, false);
		public _root.Vector<System.String> socketAttributeNames2 = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.Double> socketAttributeMagnitudes2 = new _root.Vector<System.Double>(0, false);
		public _root.Vector<System.String> socketShardNames = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.String> socketProcNames = new _root.Vector<System.String>(0, false);
		public _root.Vector<System.Int32> socketShardExperience = new _root.Vector<System.Int32>(0, false);
		public RxInventory_TransactionInfo transactionInfo = new RxInventory_TransactionInfo();
		public RxInventory_LockboxInfo lockboxInfo = new RxInventory_LockboxInfo();
		/// <summary>
		/// Starts as NaN until set or decoded. It is encoded relative to the reference date
		/// argument, which ToBinary, FromBinary and GetBinarySize each pass to the RxDate helpers.
		/// </summary>
		public System.Double ts = System.Double.NaN;
		public System.String offerId = null;
		public const System.Boolean fixedSize = false;
		
		public RxInventory_ItemStaticInfo()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The size is the sum over every serialized field, including both nested objects and
			// the timestamp, whose encoded size depends on the reference date. The order of the
			// terms does not matter here; what matters is that no written field is left out.
			return ((((((((engine.network.RxNetMessageBase.GetSize_String_array(attributeNames) + engine.network.RxNetMessageBase.GetSize_float_array(attributeMagnitudes) + engine.network.RxNetMessageBase.GetSize_String_array(customAttributeNames) + engine.network.RxNetMessageBase.GetSize_float_array(customAttributeMagnitudes) + engine.network.RxNetMessageBase.GetSize_float_array(customAttributeMinMagnitudes) + engine.network.RxNetMessageBase.GetSize_float_array(customAttributeMaxMagnitudes) + engine.network.RxNetMessageBase.GetSize_String_array(socketAttributeNames) + engine.network.RxNetMessageBase.GetSize_float_array(socketAttributeMagnitudes) + engine.network.RxNetMessageBase.GetSize_String_array(socketAttributeNames2) + engine.network.RxNetMessageBase.GetSize_float_array(socketAttributeMagnitudes2) + engine.network.RxNetMessageBase.GetSize_String_array(socketShardNames) + engine.network.RxNetMessageBase.GetSize_String_array(socketProcNames) + engine.network.RxNetMessageBase.GetSize_int32_array(socketShardExperience) + transactionInfo.GetBinarySize((__referenceDate)))) + lockboxInfo.GetBinarySize((__referenceDate)))) + engine.network.RxNetMessageBase.GetSize_String(offerId))) + engine.network.RxNetMessageBase.GetSize_RxDate(ts, __referenceDate)));
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// Wire order starts with attributeMagnitudes and ends with socketAttributeMagnitudes,
			// with attributeNames second to last. A reader that assumed declaration order would
			// misread every field.
			engine.network.RxNetMessageBase.Write_float_array(__data, this.attributeMagnitudes);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.socketAttributeNames);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.socketProcNames);
			engine.network.RxNetMessageBase.Write_float_array(__data, this.customAttributeMinMagnitudes);
			engine.network.RxNetMessageBase.Write_int32_array(__data, this.socketShardExperience);
			engine.network.RxNetMessageBase.Write_RxDate(__data, this.ts, __referenceDate);
			engine.network.RxNetMessageBase.Write_float_array(__data, this.customAttributeMaxMagnitudes);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.socketAttributeNames2);
			engine.network.RxNetMessageBase.Write_float_array(__data, this.socketAttributeMagnitudes2);
			engine.network.RxNetMessageBase.Write_String(__data, this.offerId);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.customAttributeNames);
			engine.network.RxNetMessageBase.Write_float_array(__data, this.customAttributeMagnitudes);
			this.transactionInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.socketShardNames);
			this.lockboxInfo.ToBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.attributeNames);
			engine.network.RxNetMessageBase.Write_float_array(__data, this.socketAttributeMagnitudes);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			// Each array reader is handed the existing vector to fill. The reads follow the same
			// sequence as ToBinary's writes, so reordering either method alone shifts every later
			// field onto the wrong decoder.
			engine.network.RxNetMessageBase.Read_float_array(__data, this.attributeMagnitudes);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.socketAttributeNames);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.socketProcNames);
			engine.network.RxNetMessageBase.Read_float_array(__data, this.customAttributeMinMagnitudes);
			engine.network.RxNetMessageBase.Read_int32_array(__data, this.socketShardExperience);
			this.ts = engine.network.RxNetMessageBase.Read_RxDate(__data, __referenceDate);
			engine.network.RxNetMessageBase.Read_float_array(__data, this.customAttributeMaxMagnitudes);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.socketAttributeNames2);
			engine.network.RxNetMessageBase.Read_float_array(__data, this.socketAttributeMagnitudes2);
			this.offerId = engine.network.RxNetMessageBase.Read_String(__data);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.customAttributeNames);
			engine.network.RxNetMessageBase.Read_float_array(__data, this.customAttributeMagnitudes);
			this.transactionInfo.FromBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.socketShardNames);
			this.lockboxInfo.FromBinary(__data, __referenceDate);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.attributeNames);
			engine.network.RxNetMessageBase.Read_float_array(__data, this.socketAttributeMagnitudes);
		}
		
		
	}
	
}
