/*
 * Tracks which actors hold attack slots around the owning actor and picks nav-mesh nodes on rings
 * around a target. Two parallel 45-entry arrays hold, per slot, the occupying actor and its node.
 * AllocateSpecificAttackNode fills a slot after FreeAttackNode clears that actor's earlier one,
 * and GetIndex reads the node back. GetBestMeleeNode and the two ring builders sample points at
 * even angles around a target node and snap each to a nearby node through RxPath. Every pooled
 * RxVector4 temporary is freed before its method returns.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using math = engine.math;

namespace game.actor
{
	public class RxAttackNode : _root.Object
	{
		///<summary>How many indexes the m_attackSpot has per attackNode, we now have 9 "spots" available for attacking.</summary>
		public const int NUM_ATTACK_SPOTS = 9;
		
		public const int NUM_GROUP_SPOTS = 18;
		
		public const int NUM_LARGE_SPOTS = 18;
		
		///<summary>Distance of attack spots from node. (meters)</summary>
		public const double ATTACK_SPOT_RADIUS = 200;
		
		///<summary>Distance of attack spots from node. (meters)</summary>
		public const double LARGE_SPOT_RADIUS = 400;
		
		///<summary>Percent of attack radius to search for node</summary>
		public const double ATTACK_SPOT_TOLERANCE = 0.2;
		
		///<summary>Percent of attack radius to search for node</summary>
		public const double LARGE_SPOT_TOLERANCE = 0.1;
		
		public const double ATTACK_SPOT_MIN_RADIUS = 160;
		
		public const double ATTACK_SPOT_MAX_RADIUS = 240;
		
		public const double LARGE_SPOT_MIN_RADIUS = 360;
		
		public const double LARGE_SPOT_MAX_RADIUS = 440;
		
		/// <summary>
		/// Mesh that supplies node positions and the searches for nearest nodes.
		/// </summary>
		private game.pathfinding.RxNavMesh m_nav;
		
		/// <summary>
		/// Owning actor; its position decides which ring node GetBestMeleeNode prefers.
		/// </summary>
		private RxActor m_actor;
		
		///<summary>Array of RxActors occupying the attack spots </summary>
		private _root.Array m_attackSpot;
		
		///<summary>Array of nodes of attack spots </summary>
		private _root.Array m_attackSpotNode;
		
		private int m_currentNode;
		
		private bool m_updated;
		
		private int m_frame;
		public RxAttackNode(game.pathfinding.RxNavMesh nav, RxActor actor)
		{
			m_nav = nav;
			m_actor = actor;
			m_attackSpot = (_root.Array)(new _root.Array());
			m_attackSpotNode = (_root.Array)(new _root.Array());
			m_currentNode = (int)(-1);
			m_updated = false;
			{
				int _x = 0;
				// 9 * 3 + 18 = 45 slots. FreeAttackNode and GetIndex both scan all 45.
				int _xMax = (int)(NUM_ATTACK_SPOTS * 3 + NUM_LARGE_SPOTS);
				while (_x < _xMax)
				{
					int x = _x++;
					m_attackSpot.push((object)null);
					// A value of -1 marks a slot that has never had a node, which GetDebugIndex
					// then reports.
					m_attackSpotNode.push((object)(-1));
				}
			}
		}
		
		public virtual void Update(int  currentNode)
		{
		}
		
		public virtual void SendState(uint  actorId)
		{
		}
		
		public virtual void ReceiveState()
		{
		}
		
		public virtual void AllocateSpecificAttackNode(RxActor  actor, int  index, int  node)
		{
			// Removing the actor from any earlier slot first keeps it in at most one slot.
			FreeAttackNode(actor);
			m_attackSpot[index] = actor;
			m_attackSpotNode[index] = node;
		}
		
		public virtual void FreeAttackNode(RxActor  actor)
		{
			m_updated = true;
			{
				int _x = 0;
				int _xMax = (int)(NUM_ATTACK_SPOTS * 3 + NUM_LARGE_SPOTS);
				while (_x < _xMax)
				{
					int x = _x++;
					// This is a reference match, so passing null matches every empty slot, and
					// setting those slots to null changes nothing.
					if (m_attackSpot[x] == (object)(actor))
					{
						// Only the actor entry is cleared. The node value stays, but GetIndex
						// cannot reach it again until the slot is reassigned.
						m_attackSpot[x] = null;
					}
				}
			}
		}
		
		public virtual int  GetIndex(RxActor  actor)
		{
			{
				int _x = 0;
				int _xMax = (int)(NUM_ATTACK_SPOTS * 3 + NUM_LARGE_SPOTS);
				while (_x < _xMax)
				{
					int x = _x++;
					if (m_attackSpot[x] == (object)(actor))
					{
						// Returns the node of the first slot holding this actor, or -1 below if no
						// slot holds it.
						return (int)(PSConverter.ToInt((object)m_attackSpotNode[x]));
					}
				}
			}
			return (int)(-1);
		}
		
		public virtual int  GetBestMeleeNode(RxActor  target)
		{
			int i;
			double dist;
			math.RxVector4 pos = (math.RxVector4)(math.RxVector4.PoolAlloc());
			int node;
			// Converts degrees to radians. The step is 360/9 = 40 degrees, so the nine samples sit
			// at 0, 40, … 320 degrees, 200 units out, each snapped within a tolerance of 200 × 0.2
			// = 40.
			double theta = Math.PI / 180d;
			double deltaTheta = 360.0 / NUM_ATTACK_SPOTS;
			double radius = ATTACK_SPOT_RADIUS;
			double tolerance = radius * ATTACK_SPOT_TOLERANCE;
			//Get nodes
			m_updated = true;
			int targetNode = (int)(target.m_pathMover.GetEndNode());
			math.RxVector4 targetPos = (math.RxVector4)(m_nav.GetNodePos(targetNode));
			_root.Array nodes = new _root.Array();
			{
				i = (int)0;
				int _yMax = (int)(NUM_ATTACK_SPOTS);
				while (i < _yMax)
				{
					pos.Set(Math.Cos(i * deltaTheta * theta) * radius, 0d, Math.Sin(i * deltaTheta * theta) * radius, 1);
					math.RxVector4.Add(pos, pos, targetPos);
					// Gives -1 when no node lies within tolerance. Such entries stay in nodes and
					// are skipped when the best node is chosen.
					node = (int)(game.pathfinding.RxPath.GetNearestNodeTo(m_nav, targetNode, pos, tolerance));
					nodes.push((object)node);
					i++;
				}
			}
			math.RxVector4.PoolFree(pos);
			pos = (math.RxVector4)null;
			//Figure out best node
			math.RxVector4 desiredPos = math.RxVector4.PoolAlloc();
			// These steps build the point on the 200-unit ring that faces the owning actor. For
			// example, an actor 500 units due east of the target gives a point 200 units east of
			// it.
			math.RxVector4.Sub(desiredPos, m_actor.m_pathMover.GetPos(), targetPos);
			math.RxVector4.Normalize3(desiredPos, desiredPos);
			math.RxVector4.MulScalar(desiredPos, desiredPos, ATTACK_SPOT_RADIUS);
			math.RxVector4.Add(desiredPos, desiredPos, targetPos);
			double lowestDist = (double)(double.NaN);
			int anode = (int)(-1);
			{
				i = (int)0;
				int _yMax = (int)(NUM_ATTACK_SPOTS);
				while (i < _yMax)
				{
					if (PSBinaryOperation.InequalityObjInt((object)nodes[i], -1))
					{
						dist = (double)(math.RxVector4.DistanceSquared3(m_nav.GetNodePos(PSConverter.ToInt((object)nodes[i])), desiredPos));
						// lowestDist starts as NaN, and any comparison with NaN is false, so the
						// anode check is what accepts the first valid node. The result is -1 if
						// all nine samples failed.
						if (anode == -1 || dist < lowestDist)
						{
							lowestDist = (double)(dist);
							anode = (int)(PSConverter.ToInt((object)nodes[i]));
						}
					}
					i++;
				}
			}
			math.RxVector4.PoolFree(desiredPos);
			return (int)(anode);
		}
		
		public virtual int  GetTotalSpots()
		{
			// Counts only the nine melee spots, not all 45 slots.
			return (int)(NUM_ATTACK_SPOTS);
		}
		
		public virtual _root.Array  CreateRadiusNodeArray(int  targetNode, double  radius, double  tolerance, int  num)
		{
			_root.Array nodes = (_root.Array)(new _root.Array());
			int i;
			math.RxVector4 pos = (math.RxVector4)(math.RxVector4.PoolAlloc());
			int node;
			double theta = Math.PI / 180d;
			// The angle step stays at 40 degrees whatever num is. With num 9, the points cover
			// exactly one full turn.
			double deltaTheta = 360.0 / NUM_ATTACK_SPOTS;
			double initial = (double)(0d);
			math.RxVector4 targetPos = (math.RxVector4)(m_nav.GetNodePos(targetNode));
			{
				i = (int)0;
				int _yMax = (int)(num);
				while (i < _yMax)
				{
					pos.Set(Math.Cos(initial * theta) * radius, 0d, Math.Sin(initial * theta) * radius, 1);
					math.RxVector4.Add(pos, pos, targetPos);
					node = (int)(game.pathfinding.RxPath.GetNearestNodeTo(m_nav, targetNode, pos, tolerance));
					if (node != -1)
					{
						// Points with no matching node are dropped, so the array can be shorter
						// than num and its indexes no longer map to fixed angles.
						nodes.push((object)node);
					}
					initial += deltaTheta;
					i++;
				}
			}
			math.RxVector4.PoolFree(pos);
			return (_root.Array)(nodes);
		}
		
		public virtual _root.Array  CreateProjectileRadiusNodeArray(int  targetNode, double  radius, int  num = -1, double  tolerance = 100)
		{
			_root.Array nodes = (_root.Array)(new _root.Array());
			// A num below 1, including the default of -1, becomes 9.
			num = (int)(num >= 1?num:NUM_ATTACK_SPOTS);
			int i;
			math.RxVector4 pos = (math.RxVector4)(math.RxVector4.PoolAlloc());
			double theta = (double)(Math.PI / 180d);
			// The step works out to 360/num degrees. For example, num 9 gives 40 degrees and num
			// 18 gives 20 degrees.
			double deltaTheta = (double)(LARGE_SPOT_MIN_RADIUS / num);
			double initial = (double)(0d);
			{
				i = (int)0;
				int _yMax = (int)(num);
				while (i < _yMax)
				{
					pos.Set(Math.Cos(initial * theta) * radius, 0d, Math.Sin(initial * theta) * radius, 1);
					_root.Vector <int> path = (_root.Vector<int>)(game.pathfinding.RxPath.GenerateProjectilePath(m_nav, targetNode, pos, radius, -1));
					// Keeps the second node of the path only when the path has exactly two
					// distinct nodes.
					if ((object)path != null && ((uint)path.length) == 2 && path[0] != path[1])
					{
						nodes.push((object)path[1]);
					}
					initial += deltaTheta;
					i++;
				}
			}
			math.RxVector4.PoolFree(pos);
			return (_root.Array)(nodes);
		}
		
		public virtual int  GetDebugIndex(int  index)
		{
			// Returns the stored node even after the slot's actor has been freed.
			return (int)(PSConverter.ToInt((object)m_attackSpotNode[index]));
		}
	}
}
