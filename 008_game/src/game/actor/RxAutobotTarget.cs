/*
 * Wraps one candidate actor with its list index and squared straight-line and path distances, each
 * defaulting to -1, and supplies comparators that order candidates ascending by one of those
 * values. Callers set lineDistanceSq and index, sort a vector with lineDistanceSort and walk it
 * nearest first. canPathTo is true only once pathDistanceSq has been set to zero or more, so the
 * -1 default reads as false.
 */
using System;


namespace game.actor
{
	public class RxAutobotTarget : _root.Object
	{
		public RxAutobotTarget(RxActor actor)
		{
			m_actor = actor;
		}
		
		public virtual RxActor actor { get { return m_actor; } }

		public virtual int index { get { return m_index; } set { m_index = value; } }

		public virtual bool canPathTo { get { return m_pathDistanceSq >= 0; } }
		
		public virtual double lineDistanceSq { get { return m_lineDistanceSq; } set { m_lineDistanceSq = value; } }
		
		public virtual double pathDistanceSq { get { return m_pathDistanceSq; } set { m_pathDistanceSq = value; } }

		/// <summary>
		/// Returns -1, 1 or 0 for a sort callback. Equal distances give 0, so ties keep whatever
		/// order the sort leaves them in.
		/// </summary>
		public static int lineDistanceSort(RxAutobotTarget target1, RxAutobotTarget target2)
		{
			if(target1.lineDistanceSq < target2.lineDistanceSq)
			{
				return -1;
			}

			if(target1.lineDistanceSq > target2.lineDistanceSq)
			{
				return 1;
			}

			return 0;
		}

		public static int pathDistanceSort(RxAutobotTarget target1, RxAutobotTarget target2)
		{
			if(target1.pathDistanceSq < target2.pathDistanceSq)
			{
				return -1;
			}

			if(target1.pathDistanceSq > target2.pathDistanceSq)
			{
				return 1;
			}

			return 0;
		}

		public static int indexSort(RxAutobotTarget target1, RxAutobotTarget target2)
		{
			if(target1.index < target2.index)
			{
				return -1;
			}

			if(target1.index > target2.index)
			{
				return 1;
			}

			return 0;
		}

		private RxActor m_actor;
		private double m_lineDistanceSq = -1;
		private double m_pathDistanceSq = -1;
		private int m_index = -1;
	}

}
