/*
 * Describes a lockbox: the cost strings to open it and to open it again, its common and featured
 * item name lists, and a numeric type. It encodes as openCost, openAgainCost, commonItems, type,
 * featuredItems. FromBinary reads the strings into fields and the lists into the existing vectors
 * in that order.
 */
namespace game.messages.inventory
{
	public class RxInventory_LockboxInfo : engine.network.RxNetMessageBase
	{
		public string openCost = null;
		public string openAgainCost = null;
		public _root.Vector<System.String> commonItems = new _root.Vector<System.String>(0, false);
		public System.Int32 type = 0;
		public _root.Vector<System.String> featuredItems = new _root.Vector<System.String>(0, false);
		public const System.Boolean fixedSize = false;
		
		public RxInventory_LockboxInfo()
		: base()
		{
		}
		
		public override System.Int32 GetBinarySize(System.Double __referenceDate)
		{
			// The trailing 4 is the fixed width of type, written with Write_int32. The strings and
			// the two arrays contribute their own variable lengths.
			return ((((engine.network.RxNetMessageBase.GetSize_String_array(featuredItems) + engine.network.RxNetMessageBase.GetSize_String_array(commonItems) + engine.network.RxNetMessageBase.GetSize_String(openCost) + engine.network.RxNetMessageBase.GetSize_String(openAgainCost))) + 4));
		}
		
		public override void ToBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			engine.network.RxNetMessageBase.Write_String(__data, this.openCost);
			engine.network.RxNetMessageBase.Write_String(__data, this.openAgainCost);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.commonItems);
			// type sits between the two arrays on the wire, so both the writer and the reader
			// depend on it staying in this place.
			engine.network.RxNetMessageBase.Write_int32(__data, this.type);
			engine.network.RxNetMessageBase.Write_String_array(__data, this.featuredItems);
		}
		
		public override void FromBinary(flash.utils.ByteArray __data, System.Double __referenceDate)
		{
			this.openCost = engine.network.RxNetMessageBase.Read_String(__data);
			this.openAgainCost = engine.network.RxNetMessageBase.Read_String(__data);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.commonItems);
			this.type = engine.network.RxNetMessageBase.Read_int32(__data);
			engine.network.RxNetMessageBase.Read_String_array(__data, this.featuredItems);
		}
		
		
	}
	
}
