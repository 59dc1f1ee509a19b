/*
 * Records memory over a profiled section as two parallel series. The inherited statistics track
 * flash.system.System.totalMemoryNumber, while an inner RxProfileData tracks System.freeMemory
 * through the same Start, End and Snapshot calls. Readings are written into the start and end
 * fields around the base calls, so the base rolling statistics see each section's change in both
 * figures. ConvertToString renders one of three forms: a snapshot line, a start/end/delta block,
 * or one line with either the latest change or the rolling average. Sizes are formatted by
 * RxSystemMemory.ToSizeString.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;












using engine.core;


namespace engine
{
	namespace profile
	{
		public class RxMemoryProfileData : RxProfileData
		{
            private RxProfileData m_freeMemoryProfileData;
			
			/// <summary>
			/// A spike threshold of 0, both here and for the inner data, turns off spike tracking
			/// for both series.
			/// </summary>
			public RxMemoryProfileData() : base(0)
			{
				this.m_freeMemoryProfileData = new RxProfileData(0);
			}
			
			///@param name String
			///@param stackDepth int
			public override void Start(string name, int stackDepth)
			{
				base.Start(name, stackDepth);
				this.m_valueStart = flash.system.System.totalMemoryNumber;
				
				this.m_freeMemoryProfileData.Start(name, stackDepth);
				this.m_freeMemoryProfileData.m_valueStart = flash.system.System.freeMemory;
			}
			
			public override void End()
			{
				// End values must be set before base.End, since the base End computes its
				// statistics from end minus start.
				this.m_valueEnd = flash.system.System.totalMemoryNumber;
				this.m_freeMemoryProfileData.m_valueEnd = flash.system.System.freeMemory;
				
				base.End();
				this.m_freeMemoryProfileData.End();
			}
			
			///@param name String
			public override void Snapshot(string name)
			{
				// A snapshot is a single reading: base.Snapshot sets the display count to -1, and
				// the current figures are stored as start values, which ConvertToString then
				// prints directly.
				base.Snapshot(name);
				this.m_valueStart = flash.system.System.totalMemoryNumber;
				this.m_freeMemoryProfileData.m_valueStart = flash.system.System.freeMemory;
			}
			
			///@param showStartEnd Boolean
			///@param useAvg Boolean
			///@param numDecimal uint
			public override string ConvertToString(bool showStartEnd, bool useAvg, uint numDecimal)
			{
				string str = string.Empty;
				
				string indent = string.Empty;

				int i;

				if (this.m_displayCount == -1)
				{
					str += this.m_name + ": total: " + RxSystemMemory.ToSizeString(this.m_valueStart, (int)numDecimal) + ", free: " + RxSystemMemory.ToSizeString(this.m_freeMemoryProfileData.m_valueStart, (int)numDecimal);
					return str;
				}
				
				// The indent is one dash per stack depth plus a space, e.g. depth 2 gives "-- ".
				for (i = 0; i < this.m_stackDepth; i++)
				{
					indent += "-";
				}
				
				indent += " ";
				
				if (showStartEnd)
				{
					str += indent + this.m_name + ":\n";
					str += indent + "  start: total: " + RxSystemMemory.ToSizeString(this.m_valueStart, (int)numDecimal) + ", free: " + RxSystemMemory.ToSizeString(this.m_freeMemoryProfileData.m_valueStart, (int)numDecimal) + "\n";
					str += indent + "  end: total: " + RxSystemMemory.ToSizeString(this.m_valueEnd, (int)numDecimal) + ", free: " + RxSystemMemory.ToSizeString(this.m_freeMemoryProfileData.m_valueEnd, (int)numDecimal) + "\n";
					str += indent + "  delta: total: " + RxSystemMemory.ToSizeString((this.m_valueEnd - this.m_valueStart), (int)numDecimal) + ", free: " + RxSystemMemory.ToSizeString((this.m_freeMemoryProfileData.m_valueEnd - this.m_freeMemoryProfileData.m_valueStart), (int)numDecimal) + "\n";
				}
				else
				{
					double profileValue = useAvg ? this.m_average : (this.m_valueEnd - this.m_valueStart);
					double freeMemoryValue = useAvg ? this.m_freeMemoryProfileData.m_average : (this.m_freeMemoryProfileData.m_valueEnd - this.m_freeMemoryProfileData.m_valueStart);
					
					str += indent + this.m_name + ": total: " + RxSystemMemory.ToSizeString(profileValue, (int)numDecimal) + ", free: " + RxSystemMemory.ToSizeString(freeMemoryValue, (int)numDecimal);
				}
				
				return str;
			}
		}
	}
}
