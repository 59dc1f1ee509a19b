//
//  RxSimulation_TokenCurrencyUpdateMessage.cs
//
//  This is a C# implementation of the ActionScript RxSimulation_TokenCurrencyUpdateMessage class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using game.messages.platform;

namespace game.messages.simulation
{
	/**
	 * Token Currency Update Message
	 */
	public class RxSimulation_TokenCurrencyUpdateMessage : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 61409;
		/// <summary>
		/// balances starts empty, and Read_object_array fills this existing vector when decoding.
		/// </summary>
		public Vector<RxPlatform_TokenCurrency> balances = new Vector<RxPlatform_TokenCurrency>(0, false);
		
		public const bool fixedSize = false;
		
		public RxSimulation_TokenCurrencyUpdateMessage()
		{
		}
		
		/// <summary>
		/// The object-array helper gets the element type and the reference date, so it can size
		/// each RxPlatform_TokenCurrency entry.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_object_array(this.balances, typeof(RxPlatform_TokenCurrency), __referenceDate);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSimulation_TokenCurrencyUpdateMessage.messageId;
		}
		
		public override Boolean IsFixedSize()
		{
			return false;
		}
		
		public override Boolean IsCompressed()
		{
			return false;
		}
		
		/// <summary>
		/// Writing and reading must pass the same element type and reference date, because
		/// FromBinary decodes each entry as RxPlatform_TokenCurrency.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_object_array(__data, this.balances, typeof(RxPlatform_TokenCurrency), __referenceDate);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			Read_object_array(__data, this.balances, typeof(RxPlatform_TokenCurrency), __referenceDate);
		}
		
	}
}
