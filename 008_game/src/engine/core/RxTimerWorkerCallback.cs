/*
 * Pairs a delegate and its data, through RxCallback, with a time slice and a priority that starts
 * at -1. Terminate resets only the priority, while Delete zeroes the slice and resets the priority
 * before the base cleanup runs.
 */
using System;
using _root;
namespace engine.core
{
	#region using

	#endregion //using

	public class RxTimerWorkerCallback : RxCallback
	{
		
		//--------------------------------------
		//  Methods
		//--------------------------------------

		public RxTimerWorkerCallback(Delegate f, object data = null, uint timeSlice = uint.MaxValue) : base(
			f, data)
		{
			m_timeSlice = timeSlice;
			m_priority = -1;
		}

		public virtual void Terminate()
		{
			m_priority = -1;
		}

		public override void Delete()
		{
			m_timeSlice = 0;
			m_priority = -1;
			base.Delete();
		}

		public virtual uint GetTimeSlice()
		{
			return m_timeSlice;
		}

		//--------------------------------------
		//  Private Properties
		//--------------------------------------

		internal uint m_timeSlice;
		internal int m_priority;
	}
}
