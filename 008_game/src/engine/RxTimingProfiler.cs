/*
 * Supplies RxProfiler with time-measuring data slots, kept in a typed buffer that grows on demand
 * and is reused by index on each round.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;




namespace engine
{
	namespace profile
	{
		public class RxTimingProfiler : RxProfiler
		{
			protected _root.Vector<RxTimingProfileData> m_profileDataBuffer;
			
			///@param fontName String
			public RxTimingProfiler(string fontName) : base(fontName)
			{
                this.m_profileDataBuffer = new _root.Vector<RxTimingProfileData>();
			}
			
			///@param index uint
			protected override RxProfileData GetOrCreateProfileData(uint index)
			{
                if (index >= this.m_profileDataBuffer.length)
				{
					// Threshold 0 disables spike tracking. Because requested indices rise one at a
					// time, the pushed entry lands at the requested index.
					RxTimingProfileData profileData = new RxTimingProfileData(0);
					this.m_profileDataBuffer.push(profileData);
					return profileData;
				}
				
				return this.m_profileDataBuffer[(int)index];
			}
			
			///@param index uint
			public override RxProfileData GetProfileData(uint index)
			{
                return this.m_profileDataBuffer[(int)index];
			}
		}
	}
}
