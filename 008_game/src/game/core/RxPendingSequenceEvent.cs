/*
 * Tracks a sequence event that is waiting to finish, with a start timestamp and duration.
 */
using engine.core;
using game.actor;
using game.network;
using _root;

namespace game.core
{
	public class RxPendingSequenceEvent : Object
	{
		/// <summary>
		/// m_timestamp is in milliseconds and m_duration in seconds, hence the factor 1000. A
		/// negative duration means the event runs indefinitely. Example: a timestamp of 10000 with
		/// a duration of 2 runs while now is below 12000. While either field is still NaN the
		/// comparison is false, so the event reads as not running.
		/// </summary>
		public virtual bool IsRunning()
		{
			if (this.m_duration < 0.0)
			{
				return true;
			}
			double now = RxDate.Now(false);
			return this.m_timestamp + this.m_duration * 1000.0 > now;
		}
		
		/// <summary>
		/// Past due means more than 3000 ms after the end. With the example above, that is after
		/// 15000. Every call that returns true adds to the global counter, so polling the same
		/// event repeatedly counts it more than once.
		/// </summary>
		public virtual bool IsPastDue()
		{
			if (this.IsRunning())
			{
				return false;
			}
			double now = RxDate.Now(false);
			bool isPastDue = this.m_timestamp + this.m_duration * 1000.0 + 3000.0 < now;
			if (isPastDue)
			{
				RxSimulation.s_sequenceEventPastDueCount++;
			}
			return isPastDue;
		}

		public int m_originActorId;
		public uint m_abilityId;
		public string m_uniqueId;
		public RxSequence m_parentSequence;
		public RxProjectile m_projectile;
		public bool m_isProjectile;
		public double m_timestamp = double.NaN;
		public double m_duration = double.NaN;
		public bool m_buildElapsedTimeFromTimestamp = true;
	}
}
