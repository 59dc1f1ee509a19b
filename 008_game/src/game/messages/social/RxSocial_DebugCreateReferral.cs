//
//  RxSocial_DebugCreateReferral.cs
//
//  This is a C# implementation of the ActionScript RxSocial_DebugCreateReferral class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	public class RxSocial_DebugCreateReferral : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// This id differs from the referral message above, which has identical fields and wire
		/// layout.
		/// </summary>
		public const int messageId = 65127;
		/// <summary>
		/// Both gukeys are carried as plain strings.
		/// </summary>
		public String toPlayerGukey;
		public String fromPlayerGukey;
		
		public const bool fixedSize = false;
		
		public RxSocial_DebugCreateReferral()
		{
		}
		
		/// <summary>
		/// The size is the sum of the two string sizes.
		/// </summary>
		public override Int32 GetBinarySize(Double __referenceDate)
		{
			Int32 __test;
			__test = GetSize_String(this.toPlayerGukey);
			__test += GetSize_String(this.fromPlayerGukey);
			return __test;
		}
		
		public override Int32 GetId()
		{
			return RxSocial_DebugCreateReferral.messageId;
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
		/// fromPlayerGukey is written first, then toPlayerGukey. FromBinary must keep the same
		/// order or the keys come back swapped.
		/// </summary>
		public override void ToBinary(ByteArray __data, Double __referenceDate)
		{
			Write_String(__data, this.fromPlayerGukey);
			Write_String(__data, this.toPlayerGukey);
		}
		
		public override void FromBinary(ByteArray __data, Double __referenceDate)
		{
			this.fromPlayerGukey = Read_String(__data);
			this.toPlayerGukey = Read_String(__data);
		}
		
	}
}
