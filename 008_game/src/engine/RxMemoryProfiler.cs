/*
 * Supplies RxProfiler with memory-measuring data slots, kept in a typed buffer that grows on
 * demand and is reused by index on each round.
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
		public class RxMemoryProfiler : RxProfiler
		{
            protected _root.Vector<RxMemoryProfileData> m_profileDataBuffer;
			
			///@param fontName String
			public RxMemoryProfiler(string fontName) : base(fontName)
			{
				this.m_profileDataBuffer = new _root.Vector<RxMemoryProfileData>();
			}
			
			///@param index uint
			protected override RxProfileData GetOrCreateProfileData(uint index)
			{
				// RxProfiler asks for index m_profileDataCount, which rises by one per call, so a
				// new entry pushed here lands at that index.
				if (index >= this.m_profileDataBuffer.length)
				{
					RxMemoryProfileData profileData = new RxMemoryProfileData();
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
