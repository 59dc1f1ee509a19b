/*
 * Carries a failed-ability report of three fields and converts it to and from a ByteArray.
 * ToBinary writes inputId as uint16, then abilityName as a string, then abilityId as uint16.
 * FromBinary reads them back in that same order, and GetBinarySize predicts the byte count.
 */
using System;
using PlayScript;

using flash.utils;
using flash.geom;
using engine.network;
using game.messages;


namespace game.messages.abilities
{
	public class RxAbilities_AbilityUseFailed : RxNetMessageBase
	{
		/*
		******************************************************
		* Data
		******************************************************
		*/

				public String abilityName;
		public uint abilityId;
		public uint inputId;

		public const int    messageId     = 18597;
		public const bool   fixedSize     = false;
		
		

		/*
		******************************************************
		* Constructor
		******************************************************
		*/

		public RxAbilities_AbilityUseFailed()
		{ 
		} 


		/*
		******************************************************
		* Methods
		******************************************************
		*/

		public override int GetBinarySize(double __referenceDate) 
		{ 

			// The 4 covers the two uint16 fields at 2 bytes each, and GetSize_String supplies the
			// name's share; the reference date plays no part in the size.
			return engine.network.RxNetMessageBase.GetSize_String(abilityName) + 4;


		}

		public override int GetId() 
		{ 
			return RxAbilities_AbilityUseFailed.messageId; 
		}

		public override bool IsFixedSize() 
		{ 
			return RxAbilities_AbilityUseFailed.fixedSize;
		}

		public override bool IsCompressed() 
		{
			return false;
		}

		public override void ToBinary(flash.utils.ByteArray __data, double __referenceDate) 
		{ 			
			engine.network.RxNetMessageBase.Write_uint16(__data, inputId);
			
			engine.network.RxNetMessageBase.Write_String(__data, abilityName);

			
			engine.network.RxNetMessageBase.Write_uint16(__data, abilityId);
			

		}

		public override void FromBinary(flash.utils.ByteArray __data, double __referenceDate) 
		{
			
			// Reads must follow the write order exactly; swapping any two would read string bytes
			// as an id, or an id as part of the string.
			inputId = engine.network.RxNetMessageBase.Read_uint16(__data);
			
			abilityName = engine.network.RxNetMessageBase.Read_String(__data);

			
			abilityId = engine.network.RxNetMessageBase.Read_uint16(__data);
			
		}
	}
}
