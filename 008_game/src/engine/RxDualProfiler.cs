/*
 * Drives a timing profiler and a memory profiler in lockstep, so one Start/End pair per named
 * section records both elapsed time and memory readings. Each public call forwards to the timing
 * profiler first and then to the memory one. Each profiler keeps its own text field, stack and
 * data buffer, and both are built with the same font. Enabling is done per profiler through
 * GetTimingProfiler and GetMemoryProfiler, since this class forwards no Enable call. While a
 * profiler is disabled, its calls return without recording.
 */
using System;
using PlayScript;



using PlayScript.DynamicRuntime;
using PlayScript.Expando;
using PlayScript.RegExp;






using flash.display;

using engine.core;


namespace engine
{
	namespace profile
	{
		public class RxDualProfiler : _root.Object
		{
            private RxTimingProfiler m_timingProfiler;
			private RxMemoryProfiler m_memoryProfiler;
            
            ///@param fontName String
            public RxDualProfiler(string fontName) : base()
			{
				this.m_timingProfiler = new RxTimingProfiler(fontName);
				this.m_memoryProfiler = new RxMemoryProfiler(fontName);
			}
			
			///@param stage Stage
			public virtual void AddToStage(Stage stage)
			{
				this.m_timingProfiler.AddToStage(stage);
				this.m_memoryProfiler.AddToStage(stage);
			}
			
			///@param stage Stage
			public virtual void RemoveFromStage(Stage stage)
			{
				this.m_timingProfiler.RemoveFromStage(stage);
				this.m_memoryProfiler.RemoveFromStage(stage);
			}
			
			///@param name String
			public virtual void Start(string name)
			{
				this.m_timingProfiler.Start(name);
				this.m_memoryProfiler.Start(name);
			}
			
			///@param name String
			public virtual void End(string name)
			{
				this.m_timingProfiler.End(name);
				this.m_memoryProfiler.End(name);
			}
			
			///@param name String
			public virtual void Snapshot(string name)
			{
				this.m_timingProfiler.Snapshot(name);
				this.m_memoryProfiler.Snapshot(name);
			}
			
			public virtual void ClearTextField()
			{
				this.m_timingProfiler.ClearTextField();
				this.m_memoryProfiler.ClearTextField();
			}
			
			public virtual void ClearProfileData()
			{
				this.m_timingProfiler.ClearProfileData();
				this.m_memoryProfiler.ClearProfileData();
			}
			
			///@param showStartEnd Boolean
			///@param useAvg Boolean
			///@param timingHeading String
			///@param memoryHeading String
			///@param numDecimal uint
			public virtual void UpdateTextField(string timingHeading, string memoryHeading, bool showStartEnd, bool useAvg, uint numDecimal = 2)
			{
				this.m_timingProfiler.UpdateTextField(timingHeading, showStartEnd, useAvg, numDecimal);
				this.m_memoryProfiler.UpdateTextField(memoryHeading, showStartEnd, useAvg, numDecimal);
			}
			
			public virtual RxTimingProfiler GetTimingProfiler()
			{
				return this.m_timingProfiler;
			}
			
			public virtual RxMemoryProfiler GetMemoryProfiler()
			{
				return this.m_memoryProfiler;
			}
		}
	}
}
