/*
 * Measures elapsed time for a profiled section, using getTimer milliseconds as the start and end
 * readings that feed the base rolling statistics. Spike tracking depends on the threshold given to
 * the constructor. ConvertToString prints one of three forms: a snapshot as its single reading, a
 * start/end/delta block, or one line with the latest duration or the rolling average.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;










using flash.utils;
using engine.core;


namespace engine
{
	namespace profile
	{
		public class RxTimingProfileData : RxProfileData
		{
			public RxTimingProfileData(double spikeThreshold) : base(spikeThreshold)
			{
			}
			
			///@param name String
			///@param stackDepth int
			public override void Start(string name, int stackDepth = 0)
			{
				base.Start(name, stackDepth);
				
				this.m_valueStart = getTimer_fn.getTimer();
			}
			
			public override void End()
			{
				// The end time is taken before base.End so the statistics use this duration.
				this.m_valueEnd = getTimer_fn.getTimer();
				
				base.End();
			}
			
			///@param name String
			public override void Snapshot(string name)
			{
                base.Snapshot(name);

                this.m_valueStart = getTimer_fn.getTimer();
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
					// A snapshot has only its start reading, printed as milliseconds since the
					// timer started.
					str += this.m_name + ": " + _root.Number.toFixed(this.m_valueStart, numDecimal) + " ms";
					return str;
				}
				
				for (i = 0; i < this.m_stackDepth; i++)
				{
					indent += "-";
				}
				
				indent += " ";
				
				if (showStartEnd)
				{
					double profileValue = this.m_valueEnd - this.m_valueStart;

					str += indent + this.m_name + ":\n";
					str += indent + "  start: " + _root.Number.toFixed(this.m_valueStart, numDecimal) + " ms\n";
					str += indent + "  end: " + _root.Number.toFixed(this.m_valueEnd, numDecimal) + " ms\n";
					str += indent + "  delta: " + _root.Number.toFixed(profileValue, numDecimal) + " ms\n";
				}
				else
				{
					double profileValue = useAvg ? this.m_average : (this.m_valueEnd - this.m_valueStart);
					string unit;
					
					// Unit scaling: 2500 with numDecimal 2 prints "2.50 sec", and 90000 prints
					// "1.50 min"; values under 1000 stay in ms.
					if (profileValue < 1000)
					{
						unit = "ms";
					}
					else if (profileValue < 60000)
					{
						unit = "sec";
						profileValue *= 1.0 / 1000;
					}
					else
					{
						unit = "min";
						profileValue *= 1.0 / 60000;
					}
					
					str += indent + this.m_name + ": " + _root.Number.toFixed(profileValue, numDecimal) + " " + unit;
				}
				
				return str;
			}
		}
	}
}
