/*
 * Moves a position along a path of navmesh node indices at a set speed, one straight segment at a
 * time between consecutive nodes. The static navmesh given to SetNavMesh is copied into each mover
 * when it is constructed, so it must be set first. The constructor or NewPath sets up the first
 * segment through init_segment. Each Update call then advances the elapsed time, steps past any
 * finished segments and interpolates the position. It also refreshes the travelled distance and
 * the nearest navmesh node. Reaching the last node marks the mover as at its end and pushes
 * "pathend" to the actor.
 */
using _root;
using game.actor;
using game.core;
using game.messages.simulation;
using engine.core;
using engine.math;
using engine.social;

namespace game.pathfinding
{
	public class RxPathMover : Object
	{
		/// <summary>
		/// Speed floor: SetSpeed raises smaller values to it, init_segment treats a slower speed as
		/// stopped, and CanMove compares against it.
		/// </summary>
		private const double s_minSpeed = 0.001;
		
		/// <summary>
		/// Navmesh node indices to visit in order; null means there is no path, otherwise the
		/// constructor and NewPath only keep paths with at least two entries.
		/// </summary>
		protected Vector<int> m_path;
		/// <summary>
		/// Index of the current segment's start node; the segment runs from m_path[m_index] to
		/// m_path[m_index + 1].
		/// </summary>
		protected int m_index;
		protected Array m_speedStack = new Array ();
		protected double m_speed;
		/// <summary>
		/// Navmesh node nearest to m_currPos, found by the neighbour search at the end of Update.
		/// </summary>
		protected int m_closestNode;

		protected RxVector4 m_currPos = new RxVector4 (0, 0, 0, 0);
		protected RxVector4 m_startPos = new RxVector4 (0, 0, 0, 0);
		/// <summary>
		/// End minus start of the current segment; Update scales it by the elapsed fraction to
		/// interpolate.
		/// </summary>
		protected RxVector4 m_deltaPos = new RxVector4 (0, 0, 0, 0);
		protected RxVector4 m_endPos = new RxVector4 (0, 0, 0, 0);
		
		/// <summary>
		/// Time to cross the current segment (length / speed), in the same units as the deltaTime
		/// passed to Update; m_currSegmentTime is the time spent in it so far.
		/// </summary>
		protected double m_segmentTime;
		protected double m_currSegmentTime;
		
		/// <summary>
		/// 1 while idle or finished, 0 while moving; only init_segment sets it to 0.
		/// </summary>
		protected int m_atEnd;
		
		protected double m_distanceTravelled;
		/// <summary>
		/// Sum of segment lengths, each truncated to an integer before adding.
		/// </summary>
		protected int m_totalDistance;

		protected RxNavMesh m_nav;
		protected RxActor m_actor;
		
		/// <summary>
		/// Shared navmesh; later SetNavMesh calls do not change movers that already exist.
		/// </summary>
		protected static RxNavMesh s_navmesh;

		protected RxSequence m_pathEndNotifySequence;
		
		/// <summary>
		/// Speed is stored as given, not clamped. Without a navmesh, or with fewer than two nodes,
		/// the path is dropped and the mover stays idle.
		/// </summary>
		public RxPathMover (Vector<int> path, double speed, RxActor actor=null)
		{
			m_actor = actor;
			
			m_nav = s_navmesh;
			
			m_path = path;
			
			m_speed = speed;
			// Starts idle so the mover only moves if init_segment manages to set up a segment.
			m_atEnd = 1;
			
			if (m_nav == null)
			{
				RxLog.Error ("nav data is missing");
				m_path = null;
			}
			
			if (m_path != null && m_path.length < 2)
			{
				RxLog.Warning ("Malformed path passed to RxPathMover!!!");
				m_path = null;
			}
			
			m_index = 0;
			if (m_path != null)
			{

				if (actor != null && actor.GetPlayerIndex () == 1)
				{
				}
				
				if (m_nav != null)
				{
					RxVector4 pos = m_nav.GetNodePos (m_path [m_index]);
					if (pos != null)
					{
						m_startPos.Copy (pos);
						init_segment ();
					}
				}
			}
			
		
			
			m_currSegmentTime = 0;
			
			resetDistance ();
			
			if (m_path != null)
				m_closestNode = m_path [m_index];

		}

		public static void SetNavMesh(RxNavMesh navmesh)
		{
			s_navmesh = navmesh;
		}

		/// <summary>
		/// "distance" is the squared length of the current segment.
		/// </summary>
		public virtual object GetDebugObject () 
		{
			return new Object ("speed", m_speed
			                  ,"segmentTime", m_segmentTime
			                  ,"distance", RxVector4.DistanceSquared3(m_startPos, m_endPos)
			                  ,"path", m_path + ""
			                  );
		}

		/// <summary>
		/// Truncating each segment to an integer means two segments of 2.7 add up to 4, not 5.4.
		/// </summary>
		protected void resetDistance ()
		{
			m_distanceTravelled = 0;
			m_totalDistance = 0;
			if (m_path != null && m_nav != null)
			{
				for (int i = 0; i < m_path.length - 1; i++)
				{
					RxVector4 pos0 = m_nav.GetNodePos (m_path [i]);
					RxVector4 pos1 = m_nav.GetNodePos (m_path [i + 1]);
					
					if (pos0 != null && pos1 != null)
						m_totalDistance += (int)RxVector4.Distance3 (pos0, pos1);
				}
				
			}
		}

		/// <summary>
		/// Progress as a fraction of the total distance; a path with zero total length counts as
		/// complete and returns 1.
		/// </summary>
		public virtual double GetDistanceTravelled ()
		{
			if (m_totalDistance < 0.01)
				return 1;
			double result = (m_distanceTravelled / m_totalDistance);
			return result;
		}

		public virtual string GetDistanceTravelledDebugString ()
		{
			return "" + m_distanceTravelled + " / " + m_totalDistance;
		}

		public virtual double GetTotalDistance ()
		{
			return m_totalDistance;
		}

		/// <summary>
		/// While moving, both times are rescaled so the fraction of the segment already covered
		/// stays the same. For example, going from speed 2 to 4 gives a factor of 0.5, and 4 of 10
		/// time units becomes 2 of 5, still 40%. When idle, the new speed only takes effect at the
		/// next init_segment.
		/// </summary>
		public virtual void SetSpeed (double speed)
		{
			if (speed < s_minSpeed)
				speed = s_minSpeed;
			
			if (m_atEnd == 0 && m_speed > 0)
			{
				double speedFactor = m_speed / speed;
				m_currSegmentTime *= speedFactor;
				m_segmentTime *= speedFactor;
			}
			
			m_speed = speed;
		}

		public virtual double GetSpeed ()
		{
			return m_speed;
		}

		/// <summary>
		/// The first segment starts from the current position, not from node m_path[0], which only
		/// seeds the closest node. m_startPos must be set before init_segment, which computes the
		/// delta from it and resets m_currPos to it.
		/// </summary>
		public virtual bool NewPath (Vector<int> path)
		{
			if (path == null)
			{
				RxLog.Warning ("NULL path passed to NewPath!!!");
				m_path = null;
				return false;
			}
			if (path.length < 2)
			{
				RxLog.Warning ("Malformed path passed to NewPath!!!");
				m_path = null;
				return false;
			}
			
			m_path = path;
			
			m_index = 0;
			m_startPos.Copy (m_currPos);
			init_segment ();
			resetDistance ();
			m_currSegmentTime = 0;
			
			m_closestNode = m_path [m_index];
			
			return true;
		}

		/// <summary>
		/// The position is placed on the first node before NewPath so the first segment starts
		/// there. Update(0) then refreshes the distance and the closest node without advancing.
		/// </summary>
		public virtual void Teleport (Vector<int> path)
		{
			m_currPos.Copy (m_nav.GetNodePos (path [0]));
			NewPath (path);
			Update (0);
		}

		/// <summary>
		/// Returns true only when the position was interpolated on this call; it returns false when
		/// there is no usable navmesh or path, when the mover is idle or has just arrived, and on
		/// errors.
		/// </summary>
		public virtual bool Update (double deltaTime)
		{
			if (m_nav == null)
			{
				return false;
			}
			
			if (!m_nav.Loaded)
			{
				return false;
			}
			
			if (m_path == null || m_atEnd == 1)
			{
				return false;
			}
			
			m_currSegmentTime += deltaTime;
			
			// A large deltaTime can finish several segments in one call, and the leftover time
			// carries over. For example, with segment times 3 and 2 and an elapsed time of 4, the
			// index moves to 1 and 1 unit remains.
			while (m_currSegmentTime >= m_segmentTime)
			{
				m_index ++;
				
				if (m_index > m_path.length - 1)
				{
					RxLog.Error ("RxPathmover path index overshot end of path, aborting");
					return false;
				}
					
				m_currSegmentTime -= m_segmentTime;
				
				// On the last node the position snaps exactly to that node and progress is set to
				// complete, so rounding in the interpolation is discarded.
				if (m_index == m_path.length - 1)
				{
					m_currPos.Copy (m_nav.GetNodePos (m_path [m_index]));
					m_closestNode = m_path [m_index];
					m_atEnd = 1;
					m_distanceTravelled = m_totalDistance;

					if (m_actor != null)
						m_actor.PushEvent ("pathend");
					
					return false;
				}
				else
				{
					m_startPos.Copy (m_nav.GetNodePos (m_path [m_index]));
					init_segment ();
				}
			}
			
			// Checked before m_segmentTime is used as a divisor below.
			if (m_segmentTime <=0)
			{
				double distance = RxVector4.Distance3 (m_endPos, m_startPos);
				RxLog.Error ("Hero NaN extra logging" ,new Object ("m_segmentTime", "" + m_segmentTime
				                                                     ,"m_currSegmentTime", "" + m_currSegmentTime
				                                                     ,"m_index", "" + m_index
				                                                     ,"m_path", "" + m_path
				                                                     ,"length", "" + distance
				                                                     ,"m_speed", "" + m_speed
				                                                     ,"m_startPos_x", "" + m_startPos.x
				                                                     ,"m_startPos_z", "" + m_startPos.z
				                                                     ,"m_endPos_x", "" + m_endPos.x
				                                                     ,"m_endPos_z", "" + m_endPos.z
				                                                     ,"map", RxMaster.GetMapName()));
				return false;
			}

			// Pooled temporaries; both are returned to the pool at the end of the method, and the
			// earlier returns happen before they are taken.
			RxVector4 currPos_new = RxVector4.PoolAlloc();
			RxVector4 wtf = RxVector4.PoolAlloc();
			
			// Position = start + delta × (elapsed / segment time); for example, 1 of 4 units puts
			// it a quarter of the way along.
			RxVector4.MulScalar (wtf, m_deltaPos, (m_currSegmentTime / m_segmentTime));
			RxVector4.Add (currPos_new, m_startPos, wtf);

			m_currPos.Copy (currPos_new);
			
			// Recomputed from scratch on every call: the untruncated lengths of all completed
			// segments plus the offset into the current one.
			m_distanceTravelled = 0;
			for (int i = 0; i < m_index; i++)
			{
				m_distanceTravelled += RxVector4.Distance3 (m_nav.GetNodePos (m_path [i + 1]), m_nav.GetNodePos (m_path [i]));
			}
			m_distanceTravelled += wtf.Magnitude3 ();
			
			// Hill climbing over navmesh links: it moves to any neighbour that is closer, by
			// squared distance, and repeats. It stops at a node where no neighbour is closer.
			bool foundNew = true;
			while (foundNew)
			{
				double closestDistance = RxVector4.DistanceSquared3 (m_nav.GetNodePos (m_closestNode), m_currPos);
				int newClosest = m_closestNode;
				
				foundNew = false;

				for (int i = 0; i < m_nav.GetNodeNumConnect (m_closestNode); i++)
				{
					int test = m_nav.GetNodeConnect (m_closestNode, i);
					double testDistance = RxVector4.DistanceSquared3 (m_nav.GetNodePos (test), m_currPos);
					if (testDistance < closestDistance)
					{
						closestDistance = testDistance;
						newClosest = test;
						foundNew = true;
					}
				}
				m_closestNode = newClosest;
			}
			
			RxVector4.PoolFree (currPos_new);
			currPos_new = null;

			RxVector4.PoolFree (wtf);
			wtf = null;

			return true;
		}


		/// <summary>
		/// Heading from the current position toward the current segment's end node. It returns 0
		/// without a path, and with an error log once the index sits on the last node.
		/// </summary>
		public virtual double GetPathAngle ()
		{
			if (m_path != null)
			{
				if (m_index + 1 >= m_path.length)
				{
					RxLog.Error ("node index out of bounds", new Object ("nodeIndex", m_index, "pathLength", m_path.length));
					return 0.0;
				}
				int nodeIndex = m_path [(m_index + 1)];
				RxVector4 pos = m_nav.GetNodePos (nodeIndex);
				if (pos == null)
				{
					RxLog.Error ("can not find node index", new Object ("nodeIndex", m_index, "pathLength", m_path.length));
				}
				return GetAngle (m_currPos, pos);
			}
			else
				return 0.0;
		}

		[Inline]
		public virtual RxVector4 GetPos ()
		{
			return m_currPos;
		}

		public virtual void SetPos (RxVector4 pos)
		{
			m_currPos.Copy (pos);
		}

		public virtual int AtPathEnd ()
		{
			return m_atEnd;
		}

		public virtual int GetStartNode ()
		{
			if (m_path != null)
				return m_path [0];
			else
				return -1;
		}

		public virtual int GetEndNode ()
		{
			if (m_path != null)
				return m_path [(m_path.length - 1)];
			else
				return -1;
		}

		public virtual int GetClosestNode ()
		{
			return m_closestNode;
		}

		/// <summary>
		/// The end node of the current segment.
		/// </summary>
		public virtual int GetNextNode ()
		{
			if (m_path != null)
				return m_path [(m_index + 1)];
			else
				return -1;
		}

		/// <summary>
		/// Builds the segment from m_startPos, which the caller must set, to node m_index + 1 and
		/// puts the position back at its start. It leaves m_currSegmentTime alone: callers set it
		/// to zero or carry the leftover time.
		/// </summary>
		protected void init_segment ()
		{
			if (m_nav == null)
			{
				RxLog.Error ("nav data missing in RxPathMover.init_segment()");
				return;
			}

			if (m_path != null)
			{
				if (m_index + 1 >= m_path.length)
				{
					RxLog.Error ("out of range index in RxPathMover.init_segment()", new Object ("index", m_index, "pathLength", m_path.length));
					return;
				}
				
				RxVector4 pos = m_nav.GetNodePos (m_path [(m_index + 1)]);
				if (pos != null)
				{
					m_endPos.Copy (pos);
					
					RxVector4.Sub (m_deltaPos, m_endPos, m_startPos);
					
					m_currPos.Copy (m_startPos);
					
					// A speed below the floor leaves the mover idle instead of producing an
					// unbounded segment time.
					if (m_speed < s_minSpeed)
					{
						m_atEnd = 1;
						return;
					}
					double length = RxVector4.Distance3 (m_endPos, m_startPos);
					
					m_segmentTime = length / m_speed;
					m_atEnd = 0;
				}
			}
		}

		public virtual void SetPathEndNotifySequence (RxSequence sequence)
		{
			m_pathEndNotifySequence = sequence;
		}

		/// <summary>
		/// Uses only x and z; y is ignored. Heading toward -z gives 0, and toward +x gives -π/2
		/// before scaling by the constant.
		/// </summary>
		public static double GetAngle (RxVector4 pos0, RxVector4 pos1)
		{
			if (pos0 == null || pos1 == null)
			{
				RxLog.Error ("invalid arguments to GetAngle", new Object ("pos0", pos0, "pos1", pos1, "map", RxMaster.GetMapName()));
				return 0;
			}
			
			double dX = pos1.x - pos0.x;            
			double dY = pos1.z - pos0.z;
			
			double angle = -(Math.atan2 (dX, -(dY)));
			
			double deg = angle * 57.29577951308232;
			
			return deg;
		}
		
		public virtual bool CanMove ()
		{
			return m_speed >= s_minSpeed;
		}
	}
}
