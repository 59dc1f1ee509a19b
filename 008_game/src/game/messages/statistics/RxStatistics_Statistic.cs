/*
 * Holds one named numeric statistic: a name string followed by a value written as an 8-byte
 * double.
 */
using System;
using _root;
using flash.utils;
using engine.network;
using flash.display;
using PlayScript;
using playscript;

namespace game.messages.statistics
{
	public class RxStatistics_Statistic : RxNetMessageBase
	{
		
		public string name = default(string);

		/// <summary>
		/// Stays NaN until read. GetBinarySize adds 8 for this double after the name's string size.
		/// </summary>
		public double value = Double.NaN;
		
		public const  bool fixedSize = false;

		public RxStatistics_Statistic() : base()
		{
		}

		override public int GetBinarySize(double __referenceDate)
		{
			return GetSize_String(name) + 8;
		}
		
		override public void ToBinary(ByteArray __data, double __referenceDate)
		{
			Write_String(__data, name);
			Write_double(__data, value);
		}
		
		override public void FromBinary(ByteArray __data, double __referenceDate)
		{
			// The name must be read before the value, matching the order in ToBinary.
			name = Read_String(__data);
			value = Read_double(__data);
		}
	}

}
