//
//  RxSocial_CreateReferral.cs
//
//  This is a C# implementation of the ActionScript RxSocial_CreateReferral class.
//

using System;
using _global = _root.__global;
using flash.utils;
using _root;
using String = System.String;

namespace game.messages.social
{
	public class RxSocial_CreateReferral : engine.network.RxNetMessageBase
	{
		/// <summary>
		/// Returned by GetId to identify this message type.
		/// </summary>
		public const int messageId = 19454;
		/// <summary>
		/// Both gukeys are carried as plain strings.
		/// </summary>
		public String toPlayerGukey;
		public String fromPlayerGukey;
		
		public const bool fixedSize = false;
		
		public RxSocial_CreateReferral()
		{
		}
		
		/// <summary>
		/// The size is the sum of the two string sizes, so field order does not affect it.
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
			return RxSocial_CreateReferral.messageId;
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
		/// fromPlayerGukey is written before toPlayerGukey, the reverse of declaration order.
		/// FromBinary reads in the same from-then-to order, so swapping only one side would
		/// exchange the two keys.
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
