/*
 * Path queries over a navigation mesh whose nodes have positions and connection lists: an A*
 * search, straight-line "projectile" walks, greedy walks towards a point, radius flood fills, path
 * simplification and interpolation, plus debug cube drawing. Paths are vectors of node indices
 * ordered from start to end, and a two-entry path is just the start and the node reached. All
 * state is static, so A* shares one set of cost, parent and open/closed buffers sized by
 * CheckBuffers, and Simplify shares one two-entry scratch vector. GeneratePathAstar and Simplify
 * can first try GenerateProjectilePath along the straight line, and Create chains A* into an
 * in-place Simplify. Many queries add their elapsed milliseconds to per-method max, total and
 * call-count fields.
 */
using game.graphics;
using _root;
using away3d;
using away3d.primitives;
using engine.core;
using engine.math;
using engine.types;
using engine.profile;
using game.graphics.away3d;
using engine.graphics.material;
using flash.geom;
using PlayScript;
using flash.utils;

namespace game.pathfinding
{
	public class RxPath2 : _root.Object
	{
		/// <summary>
		/// Paired x and z offsets, in partition steps, listed from the centre outward;
		/// GetNearestNode multiplies each pair by 500 world units and adds it to the query position
		/// to pick which partitions to scan.
		/// </summary>
		private static readonly Array s_tilesX = new Array(0,-1,0,1,0,-1,-1,1,1,-2,-2,-2,-2,-2,-1,0,1,2,2,2,2,2,1,0,-1,-3,-3,-3,-3,-3,-3,-3,-2,-1,0,1,2,3,3,3,3,3,3,3,2,1,0,-1,-2);
		
		private static readonly Array s_tilesY = new Array(0,0,-1,0,1,1,-1,-1,1,-2,-1,0,1,2,2,2,2,2,1,0,-1,-2,-2,-2,-2,-3,-2,-1,0,1,2,3,3,3,3,3,3,3,2,1,0,0,-1,-2,-3,-3,-3,-3,-3,-3);

		/// <summary>
		/// The same offsets as the first nine entries of the search tables, which cover the
		/// partition around pos and its eight neighbours.
		/// </summary>
		private static readonly Array s_tilesDebugX = new Array(0,-1,0,1,0,-1,-1,1,1);
		
		private static readonly Array s_tilesDebugY = new Array(0,0,-1,0,1,1,-1,-1,1);
		
		/// <summary>
		/// When true, GeneratePathAstar abandons a search once 950 nodes are closed; SetLimit
		/// changes it for every later search.
		/// </summary>
		private static bool s_limit = true;
		/// <summary>
		/// Per-node A* scratch indexed by node index: costF is the estimated total cost and costG
		/// the cost accumulated from the start, both summed from squared distances.
		/// </summary>
		private static Vector<double> s_costF = new Vector<double>();
		private static Vector<double> s_costG = new Vector<double>();
		private static RxBitSet s_openNode = new RxBitSet(0); // is node on open list
		private static RxBitSet s_closedNode = new RxBitSet(0); // is node on closed list
		/// <summary>
		/// Best known predecessor of each reached node, which the path reconstruction follows back
		/// from the end node.
		/// </summary>
		private static Vector<int> s_parentNode = new Vector<int>();
		/// <summary>
		/// Unordered list of open node indices; only the first num_open entries of a search are
		/// meaningful.
		/// </summary>
		private static Vector<int> s_open = new Vector<int>(1 << 8);

		// PROFILING CODE
		private static int s_maxTime_GeneratePathAstar = 0;
		private static int s_totalTime_GeneratePathAstar = 0;
		private static int s_totalCalls_GeneratePathAstar = 0;
		private static int s_maxTime_GenerateKnockbackPath = 0;
		private static int s_totalTime_GenerateKnockbackPath = 0;
		private static int s_totalCalls_GenerateKnockbackPath = 0;
		private static int s_maxTime_GenerateProjectilePath = 0;
		private static int s_totalTime_GenerateProjectilePath = 0;
		private static int s_totalCalls_GenerateProjectilePath = 0;
		private static int s_maxTime_GetNearestNode = 0;
		private static int s_totalTime_GetNearestNode = 0;
		private static int s_totalCalls_GetNearestNode = 0;
		/// <summary>
		/// Debug cubes: active entries are indexed by partition index and each holds an Array of
		/// models, while free holds removed models that DrawDebugNodes reuses.
		/// </summary>
		private static Array s_activeCubes = new Array();
		private static Array s_freeCubes = new Array();
		private static int s_maxTime_GetNearestNodeTo = 0;
		private static int s_totalTime_GetNearestNodeTo = 0;
		private static int s_totalCalls_GetNearestNodeTo = 0;
		private static int s_maxTime_GetNodeListWithinRadius = 0;
		private static int s_totalTime_GetNodeListWithinRadius = 0;
		private static int s_totalCalls_GetNodeListWithinRadius = 0;
		private static int s_maxTime_Simplify = 0;
		private static int s_totalTime_Simplify = 0;
		private static int s_totalCalls_Simplify = 0;
		/// <summary>
		/// Two-entry scratch output that Simplify passes to GenerateProjectilePath, shared by every
		/// call.
		/// </summary>
		private static Vector<int> s_work = new Vector<int>(2);
		private static int s_maxTime_Reverse = 0;
		private static int s_totalTime_Reverse = 0;
		private static int s_totalCalls_Reverse = 0;
		private static int s_maxTime_Clone = 0;
		private static int s_totalTime_Clone = 0;
		private static int s_totalCalls_Clone = 0;
		private static int s_maxTime_GetPosAlongPath = 0;
		private static int s_totalTime_GetPosAlongPath = 0;
		private static int s_totalCalls_GetPosAlongPath = 0;

		/// <summary>
		/// Buffers only grow, so one sized for a large mesh serves smaller meshes too. Costs and
		/// parents are not reset; a search reads them only for nodes it has flagged open or closed,
		/// which it writes first, so clearing the two bit sets is enough.
		/// </summary>
		private static void CheckBuffers(RxNavMesh nav)
		{

			int numNodes = nav.GetNumNodes();

			// need to allocate or reallocate buffers?
			if (numNodes > s_costF.length)
			{
				s_costF.length = (uint)numNodes;
				s_costG.length = (uint)numNodes;

				s_openNode.SetCapacity(numNodes);
				s_closedNode.SetCapacity(numNodes);

				s_parentNode.length = (uint)numNodes;
			}

			// clear search state 
			s_openNode.ClearAll();
			s_closedNode.ClearAll();
		}

		// Generate a pathfinder shortest path 
		// Returns false if no path was found
		public static bool GeneratePathAstar(Vector<int> output, RxNavMesh nav, int start_node, int end_node, bool tryDirect)
		{

			// PROFILING
			int time = getTimer_fn.getTimer();

			// Every failure return empties output, so callers can test either the result or the
			// length.
			if (nav == null)
			{
				RxLog.Error("null nav mesh in GeneratePathAStart", Object_fn.Object(new string[] { "map" }, new object[] { RxMaster.GetMapName() }));
				output.length = 0;
				return false;
			}

			// nothing to do?
			if (start_node == end_node)
			{
				// A path to the same node is still two entries long, matching the two-node form of
				// the other queries.
				output.length = 2;
				output[0] = start_node;
				output[1] = end_node;
				return true;
			}

			// check nodes are in range
			int numNodes = nav.GetNumNodes();

			if (start_node < 0 || start_node >= numNodes)
			{
				RxLog.Error("Illegal start node specified to GeneratePathAstar()", Object_fn.Object(new string[] { "startNode", "endNode", "map" }, new object[] { start_node, end_node, RxMaster.GetMapName() }));
				output.length = 0;
				return false;
			}

			if (end_node < 0 || end_node >= numNodes)
			{
				RxLog.Error("Illegal end node specified to GeneratePathAstar()", Object_fn.Object(new string[] { "startNode", "endNode", "map" }, new object[] { start_node, end_node, RxMaster.GetMapName() }));
				output.length = 0;
				return false;
			}

			// Tries a straight walk towards end_node first; if the walk reaches it, the two-node
			// path in output is returned and the search and its profiler section are skipped. If
			// the walk stops short, output is rewritten by the search below.
			if (tryDirect)
			{
				RxVector4 dir = RxVector4.PoolAlloc();
				RxVector4.Sub(dir, nav.GetNodePos(end_node), nav.GetNodePos(start_node));
				GenerateProjectilePath(output, nav, start_node, dir, dir.Magnitude3(), end_node);
				RxVector4.PoolFree(dir);				
				if (output[1] == end_node)
				{
					time = getTimer_fn.getTimer() - time;
					if (time > s_maxTime_GeneratePathAstar)
						s_maxTime_GeneratePathAstar = time;
					s_totalTime_GeneratePathAstar += time;
					s_totalCalls_GeneratePathAstar++;
					
					return true;
				}
			}

			string marker = "GeneratePathAstar";
			RxProfiler.BeginSection(marker);

			// allocate buffers if necessary
			CheckBuffers(nav);
			
			int i;
			int num_open = 0;
			int num_closed = 0;

			// The heuristic and edge costs use squared distances in the x/z plane only, so node
			// height plays no part and longer edges weigh disproportionately. For example, start
			// (0,0) to end (30,40) gives an initial F of 900 + 1600 = 2500.
			RxVector4 endPos = nav.nodes[end_node].m_pos;
			RxVector4 startPos = nav.nodes[start_node].m_pos;
			double xd, zd;

			// get direct distance to end
			xd = endPos.x - startPos.x;
			zd = endPos.z - startPos.z;
			double d = xd * xd + zd * zd;
			
			// initialize start node
			s_costG[start_node] = 0;
			s_costF[start_node] = d;

			// start node becomes the current node ... loop until done
			int currentNode = start_node;
			// Each pass expands currentNode, closes it and picks the open node with the lowest F,
			// stopping when the end node is picked.
			while (currentNode != end_node)
			{

				// look for connecting nodes ...
				int numConnect = nav.GetNodeNumConnect(currentNode);
				int connectNode;

				RxVector4 currPos, nextPos;
				double n;

				if (numConnect > 0)
				{
					for (i = 0; i < numConnect; i++)
					{
						connectNode = nav.GetNodeConnect(currentNode, i);

						endPos = nav.nodes[end_node].m_pos;

						currPos = nav.nodes[currentNode].m_pos;
						nextPos = nav.nodes[connectNode].m_pos;

						// distance between the current node and the node connected.
						xd = currPos.x - nextPos.x;
						zd = currPos.z - nextPos.z;
						d = xd * xd + zd * zd;

						// n is the candidate G through currentNode: its G plus the squared edge
						// length; f adds the squared straight-line distance from the neighbour to
						// the end.
						n = s_costG[currentNode] + d;

						// get direct distance from connect to end
						xd = endPos.x - nextPos.x;
						zd = endPos.z - nextPos.z;
						d = xd * xd + zd * zd;

						double f = n + d;
						
						// A node already open or closed is only updated when the new route gives a
						// lower F; a closed node updated this way keeps its closed flag and is not
						// put back on the open list.
						if (s_openNode.Get(connectNode) || s_closedNode.Get(connectNode))
						{
							if (s_costF[connectNode] > f)
							{
								// record how to get here in a better way
								s_costG[connectNode] = n;
								s_costF[connectNode] = f;
								s_parentNode[connectNode] = currentNode;
							}
						}
						else
						{
							// record best path to this node
							s_costG[connectNode] = n;
							s_costF[connectNode] = f;
							s_parentNode[connectNode] = currentNode;

							// The bit set answers "is it open" without scanning, while s_open
							// holds the indices to choose from.
							s_openNode.SetTrue(connectNode);
							s_open[num_open++] = connectNode;
						}

					}
				}

				// The current node was removed from the open list when it was picked, so it now
				// counts only as closed.
				s_closedNode.SetTrue(currentNode);
				num_closed++;

				// An empty open list means the end node cannot be reached from the start.
				if (num_open < 1)
				{
					RxLog.Error("no more open nodes", Object_fn.Object(new string[] { "map" }, new object[] { RxMaster.GetMapName() }));
					output.length = 0;
					RxProfiler.EndSection(marker);
					return false;
				}

				// select node to expand from open list ... select lowest cost
				int which = 0;
				// Linear scan for the lowest F; on ties the earliest entry in the list wins.
				double cost = s_costF[s_open[0]];
				for (i = 1; i < num_open; i++)
				{
					if (s_costF[s_open[i]] < cost)
					{
						cost = s_costF[s_open[i]];
						which = i;
					}
				}

				currentNode = s_open[which];
				s_openNode.SetFalse(currentNode);
				num_open--;
				// Removes the chosen entry by moving the last open entry into its slot, which is
				// why the list is unordered.
				s_open[which] = s_open[num_open];

				// The limit counts closed nodes, checked after each expansion, so a search fails
				// with an empty output once 950 nodes have been expanded without reaching the end.
				if (s_limit && num_closed >= 950)
				{
					RxLog.Warning("giving up on A* after 950 nodes", Object_fn.Object(new string[] { "map" }, new object[] { RxMaster.GetMapName() }));
					output.length = 0;
					RxProfiler.EndSection(marker);
					return false;
				}
			}

			// work out how big path is
			currentNode = end_node;
			int count = 0;

			// Follows parents back from the end, writing end-first; for example parents 7 to 4 to
			// 2 give [7,4,2], reversed below to [2,4,7].
			while (currentNode != start_node)
			{
				output[count++] = currentNode;
				currentNode = s_parentNode[currentNode];
			}
			output[count++] = start_node;
			output.length = (uint)count;

			// reverse so it comes out from start to end
			output.reverse();

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GeneratePathAstar)
				s_maxTime_GeneratePathAstar = time;
			s_totalTime_GeneratePathAstar += time;
			s_totalCalls_GeneratePathAstar++;

			// getTimer is in milliseconds, so this warns when one search took half a second or
			// more, counting any direct attempt.
			if (time >= 500)
			{
				RxLog.Warning("Pathing took too long", Object_fn.Object(new string[] { "time", "startNode", "endNode", "map" }, new object[] { time, start_node, end_node, RxMaster.GetMapName() }));
			}

			RxProfiler.EndSection(marker);

			return true;
		}

		// knockback path: walks from startNode through connected nodes towards endPos
		// while each step gets closer, and returns <startNode, reachedNode>
		public static Array GenerateKnockbackPath(RxNavMesh nav, int startNode, RxVector4 endPos)
		{
			// Greedy descent: at each step it moves to the connected node closest to endPos, but
			// only when that node is strictly closer than the current one.
			Array rc;
			int currentNode = startNode;

			// get to within 25 units from endPos
			double bestDist = 50 * 50;

			// PROFILING
			int time = getTimer_fn.getTimer();

			// The starting value 50*50 only makes the first test pass. The test then sees the
			// distance of the node examined in the previous pass, so one more closer step can be
			// taken after that node was within 25 units.
			while (bestDist > 25 * 25)
			{
				RxVector4 currPos = nav.nodes[currentNode].m_pos;

				double xd = currPos.x - endPos.x;
				double zd = currPos.z - endPos.z;
				bestDist = xd * xd + zd * zd;

				double nextBestDist = double.NaN;
				int nextBestNode = -1;

				for (int i = 0; i < nav.GetNodeNumConnect(currentNode); i++)
				{
					// get connected node
					int connectNode = nav.GetNodeConnect(currentNode, i);
					RxVector4 nextPos = nav.nodes[connectNode].m_pos;

					// find distance to goal point
					xd = nextPos.x - endPos.x;
					zd = nextPos.z - endPos.z;
					double dist = xd * xd + zd * zd;

					// nextBestDist starts as NaN, which no comparison beats, so the first
					// neighbour is taken by the -1 check instead.
					if (nextBestNode == -1 || dist < nextBestDist)
					{
						nextBestDist = dist;
						nextBestNode = connectNode;
					}
				}

				if (nextBestNode != -1)
				{
					// A neighbour that is no closer is a local minimum, and the walk stops at the
					// current node.
					if (nextBestDist < bestDist)
					{
						currentNode = nextBestNode;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}

			// path is just two nodes, start and end
			rc = new Array(startNode, currentNode);
			
			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GenerateKnockbackPath)
				s_maxTime_GenerateKnockbackPath = time;
			s_totalTime_GenerateKnockbackPath += time;
			s_totalCalls_GenerateKnockbackPath++;

			return rc;

		}

		// Generate a direction projectile path (like GeneratePathAStar but it follows a direction vector from a start node)
		// startNode is the start node
		// direction is the direction
		// max is the max distance to follow the direction vector. Use range of projectile to constrict projectile in correct direction.
		// returns a path that takes us there
		public static void GenerateProjectilePath(Vector<int> output, RxNavMesh nav, int startNode, RxVector4 direction, double max, int targetNode)
		{
			// Walks from startNode along the segment towards endPos, stepping each time to a
			// connected node that lies near the segment and further along it. output ends up as
			// [startNode, farthest node reached], which callers compare with targetNode to see
			// whether the straight line is walkable.
			RxVector4 startPos, endPos;
			startPos = nav.GetNodePos(startNode);
			RxVector4 end = RxVector4.PoolAlloc();
			RxVector4 currPos = RxVector4.PoolAlloc();

			// Without a target, the segment ends max units along the normalised direction; with
			// one, it ends at the target's position and direction and max are not used.
			if (targetNode == -1)
			{
				endPos = end;

				RxVector4.Normalize3(endPos, direction);
				RxVector4.MulScalar(endPos, endPos, max);
				RxVector4.Add(endPos, startPos, endPos);
			}
			else
			{
				endPos = nav.GetNodePos(targetNode);
			}

			double xd = endPos.x - startPos.x;
			double zd = endPos.z - startPos.z;

			// A segment with no x/z length would divide by zero in the projection below, so the
			// start is returned as both ends.
			if (xd == 0 && zd == 0)
			{
				output.length = 2;
				output[0] = startNode;
				output[1] = startNode;
				RxVector4.PoolFree(end);
				RxVector4.PoolFree(currPos);
				return;
			}

			// endNode is the tip of the walk. best_distance is kept across steps, so each new node
			// must project further along the segment than every earlier pick.
			int endNode = startNode;
			double best_distance = 0; // the distance to the best_node
			
			// start node becomes the current node ... loop until done
			while (true)
			{
				// look for connecting nodes ...

				int numConnect = nav.GetNodeNumConnect(endNode);
				int connectNode;
				int best_node = -1; // no node currently closest to the projectile vector.
				RxVector4 intersectPos;
				double distance = 0;
				double intersectDist;

				for (int i = 0; i < numConnect; i++)
				{
					connectNode = nav.GetNodeConnect(endNode, i); // connection to a node neighbour to the end node.

					// A directly connected target ends the scan and the walk at once, whatever its
					// distance from the segment.
					if (connectNode == targetNode)
					{
						endNode = connectNode;
						break;
					}

					// get the position of the connected node we intend to examine
					RxVector4 nextPos = nav.GetNodePos(connectNode);
					
					// Neighbours without a position are logged and skipped rather than projected.
					if (nextPos == null)
					{	
						RxLog.Error("null pos for connect node", Object_fn.Object(
							new string[] { "connectNode", "lp", "numConnect", "endNode", "startNode", "targetNode", "navURL" },
							new object[]
							{
								connectNode,
								i,
								nav.GetNodeNumConnect(endNode),
								endNode,
								startNode,
								targetNode,
								nav.GetURL()
							}));
						continue;
					}

					// calculate the closest position of the projectile vector to 'pos' (a connected node) and get factor of that position on the projectile vector from 0-1 where 1 will go on past the max
					intersectDist = ((nextPos.x - startPos.x) * xd + (nextPos.z - startPos.z) * zd) / (xd * xd + zd * zd);

					// The projection factor is clamped to the segment ends. For example, start
					// (0,0), end (100,0) and a node at (40,10): factor 40*100/10000 = 0.4, point
					// (40,0), and with node height 0 the squared distance is 100.
					if (intersectDist < 0)
					{
						distance = 0;
						intersectPos = startPos;
					}
					else if (intersectDist > 1)
					{
						distance = 1;
						intersectPos = endPos;
					}
					else
					{
						distance = intersectDist;
						intersectPos = currPos;

						// The interpolated point is written into the pooled currPos with y and w
						// set to 0, so the 3D distance below includes the node's height, while the
						// clamped cases use the start or end height.
						intersectPos.Set(startPos.x + intersectDist * xd, 0, startPos.z + intersectDist * zd,0);
					}

					// A node qualifies only within 25 units of its projected point; in the example
					// above 100 < 625, so the node becomes a candidate at 0.4.
					double d = RxVector4.DistanceSquared3(intersectPos, nextPos);
								
					// where is the closest point to the projectile vector?
					if (d < 25 * 25 && distance > best_distance)
					{
						best_distance = distance;
						best_node = connectNode;
					}
						
				}

				// reached the target node
				if (endNode == targetNode)
				{
					break;
				}

				// if we did not find a node better than our current node, we are done.
				if (best_node == -1)
				{
					break;
				}

				// A factor of 1 means the pick projects onto the segment end or beyond it, so the
				// walk stops there.
				if (best_distance >= 1)
				{
					break;
				}

				endNode = best_node;
			}

			RxVector4.PoolFree(end);
			RxVector4.PoolFree(currPos);

			// Both pooled vectors are returned above, before output is written; endPos may be the
			// pooled end vector, so it is not used after that.
			output.length = 2;
			output[0] = startNode;
			output[1] = endNode;
		}

		// returns nearest node to pos, searching the partitions around pos

		public static int GetNearestNode(RxNavMesh nav, RxVector4 pos)
		{

			// b is the best node so far and stays -1 until a partition with nodes is found, which
			// is also what is returned when none is.
			int b = -1;
			int time = getTimer_fn.getTimer();
			
			// quick scan through tight neighbour partitions
			RxVector4 p = RxVector4.PoolAlloc();
			RxVector4 q = RxVector4.PoolAlloc();

			double b_distance_Sqr = double.NaN;
			bool found = false;

			// Offsets run from the centre outward, so nearer partitions are searched first and the
			// early outs below can cut the scan short.
			for (int i = 0; i < s_tilesX.length; ++i)
			{
				p.Copy(pos);
				p.x = (float)(p.x + 500 * PlayScript.DynamicRuntime.PSConverter.ToNumber(s_tilesX[i]));
				p.z = (float)(p.z + 500 * PlayScript.DynamicRuntime.PSConverter.ToNumber(s_tilesY[i]));

				Vector<int> partition = nav.GetPartitionArray(p);
				if (null != partition)
				{

					// early out
					if (-1 != b)
					{
						// Once a best node exists, a partition is skipped when the distance from
						// pos to its clamped copy already exceeds the best squared distance.
						q.Copy(pos);
						nav.ClampPositionToPartition(q);
						double d = RxVector4.DistanceSquared3(q, pos);
						if (d > b_distance_Sqr)
							continue; // no need to check this partition
					}

					// check all nodes for shortest distance
					for (int j = 0; j < partition.length; ++j)
					{
						RxVector4 nodepos = nav.GetNodePos(partition[j]);
						if (null == nodepos)
						{
							RxLog.Warning("null pos for node", Object_fn.Object(new string[] { "node", "lp", "numNodes", "pos", "navURL" }, new object[] { partition[j], j, partition.length, pos, nav.GetURL() }));
						}
						double distance_Sqr = RxVector4.DistanceSquared3(nodepos, pos);
						if (-1 == b || distance_Sqr < b_distance_Sqr)
						{
							b_distance_Sqr = distance_Sqr;
							b = partition[j];
							// Any node within 25 units is accepted at once, so the result is the
							// first such node found rather than always the closest one.
							if (b_distance_Sqr <= 25 * 25)
							{
								found = true;
								break; // out of for loop
							}
						}
					}
					if (found)
						break;
				} // of partition != null

			} // of for number of neighbour partitions

			RxVector4.PoolFree(p); p = null;
			RxVector4.PoolFree(q); q = null;

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GetNearestNode)
				s_maxTime_GetNearestNode = time;
			s_totalTime_GetNearestNode += time;
			s_totalCalls_GetNearestNode++;

			return b;
		}

		/// <summary>
		/// Shows each node of the partitions around pos as a small cube 10 units up. Cubes are
		/// created once per partition, kept while that partition stays in range on later calls, and
		/// returned to the free pool when it leaves.
		/// </summary>
		public static void DrawDebugNodes(View3D view, RxNavMesh nav, RxVector4 pos)
		{
			RxScene scene = RxMain.instance.GetScene();

			int i;
			Array haveNodes = new Array();

			RxRenderer renderer = (RxRenderer)view.renderer;

			// quick scan through tight nb partitions
			RxVector4 p = RxVector4.PoolAlloc();
			for (var ii = 0; ii < s_tilesDebugX.length; ++ii)
			{
				double x = PlayScript.DynamicRuntime.PSConverter.ToNumber(s_tilesDebugX[ii]);
				double y = PlayScript.DynamicRuntime.PSConverter.ToNumber(s_tilesDebugY[ii]);

				p.Copy(pos);
				p.x = (float)(p.x + 500 * x);
				p.z = (float)(p.z + 500 * y);

				Vector<int> partition = nav.GetPartitionArray(p);

				if (partition != null && partition.length > 0)
				{

					int partitionIndex = nav.GetPartitionIndex(p);
					// Partitions that already have cubes are left as they are, so repeated calls
					// do not add duplicates.
					if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(s_activeCubes[partitionIndex]))
					{
						Array partitionA = new Array();
						for (i = 0; i < partition.length; ++i)
						{
							var nodepos = nav.GetNodePos(partition[i]);

							RxModel model = (RxModel)s_freeCubes.pop();
							// Only when the pool is empty is a new cube model with its material
							// and GPU resources built.
							if (null == model)
							{
								RxMaterial mat = renderer.MakeWorldObjectMaterial(null, game.graphics.shader.RxShaderFamilyWorldObject.FEATURE_NO_ZKILL);
								RxMaterialPass pass = mat.GetPass(0);
								model = new RxModel();
								pass.SetColorRGBA(1, 0, 1, 0);
								model.SetMeshAsChild(new Cube(mat, 8, 8, 8, 1, 1, 1, true));
								model.CreateGPUResources(renderer.GetStage3DProxy());
							}

							model.x = nodepos.x;
							model.y = 10;
							model.z = nodepos.z;

							scene.AddModel(model);
							partitionA.push(model);
						}
						s_activeCubes[partitionIndex] = partitionA;
					}
					// Marks partitions seen on this call; any active partition not marked is
					// cleared below.
					haveNodes[partitionIndex] = 1;
				}
			}


			// Removed cubes go back to s_freeCubes, and their slot is set to null so the partition
			// is rebuilt if it comes back into range.
			for (i = 0; i < s_activeCubes.length; i++)
			{
				if (!PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(s_activeCubes[i]))
				{
					if (PlayScript.DynamicRuntime.PSBinaryOperation.InequalityObjInt(haveNodes[i], 1))
					{

						var b = (Array)s_activeCubes[i];
						s_activeCubes[i] = null;

						var n = b.length;
						for (var j = 0; j < n; j++)
						{
							scene.RemoveModel((RxModel)b[j]);
							s_freeCubes.push(b[j]);
						}
						b = null;
					}
				}
			}

			RxVector4.PoolFree(p); p = null;
		}

		// find a neighbouring node to nodeIndex within sphere of radius tolerance, which is closer to the target position.
		// -1 failed
		public static int GetNearestNodeTo(RxNavMesh nav, int nodeIndex, RxVector4 pos, double tolerance)
		{

			// Greedy walk from nodeIndex towards pos. It returns the first connected node found
			// within tolerance of pos, so nodeIndex itself is never returned even when it is close
			// enough.
			if (nodeIndex == -1) return -1;
			int bestNode, connectNode, numConnect;
			// bestDistSqr is kept across steps, so each move must beat every node visited so far;
			// when no neighbour does, bestNode stays -1 and the loop ends with -1.
			double bestDistSqr = RxVector4.DistanceSquared3(nav.GetNodePos(nodeIndex), pos);

			double distSqr;

			int currNode = nodeIndex;

			int time = getTimer_fn.getTimer();

			double tolSqr = tolerance * tolerance;

			while (currNode != -1)
			{
				bestNode = -1;

				numConnect = nav.GetNodeNumConnect(currNode);

				for (var i = 0; i < numConnect; i++)
				{

					connectNode = nav.GetNodeConnect(currNode, i);
					distSqr = RxVector4.DistanceSquared3(nav.GetNodePos(connectNode), pos);

					if (distSqr < tolSqr)
					{
						time = getTimer_fn.getTimer() - time;
						if (time > s_maxTime_GetNearestNodeTo)
							s_maxTime_GetNearestNodeTo = time;
						s_totalTime_GetNearestNodeTo += time;
						s_totalCalls_GetNearestNodeTo++;
						return connectNode;
					}

					if (distSqr < bestDistSqr)
					{
						bestDistSqr = distSqr;
						bestNode = connectNode;
					}
				}

				// Moves to the closest improving neighbour, or ends the walk when bestNode is -1.
				currNode = PlayScript.DynamicRuntime.PSConverter.ToInt((bestNode));
			}
			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GetNearestNodeTo)
				s_maxTime_GetNearestNodeTo = time;
			s_totalTime_GetNearestNodeTo += time;
			s_totalCalls_GetNearestNodeTo++;
			return -1;
		}

		// return list of nodes within a given radius from nodeIndex
		public static Array GetNodeListWithinRadius(RxNavMesh nav, int nodeIndex, double radius)
		{
			// A start of -1 gives null rather than an empty list.
			if (nodeIndex == -1) return null;

			int time = getTimer_fn.getTimer();

			Array b = new Array();

			RxVector4 pos = nav.GetNodePos(nodeIndex);

			Array open = new Array();
			open[open.length] = nodeIndex;

			// b is a sparse visited table keyed by node index; the start is marked first so the
			// flood does not return to it.
			b[nodeIndex] = nodeIndex;
			open = r_GetNodeListWithinRadius(nav, nodeIndex, radius * radius, pos, open, b);

			b = null;

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GetNodeListWithinRadius)
				s_maxTime_GetNodeListWithinRadius = time;
			s_totalTime_GetNodeListWithinRadius += time;
			s_totalCalls_GetNodeListWithinRadius++;

			return open;
		}

		/// <summary>
		/// Depth-first flood fill: adds each unvisited neighbour within the radius of the start
		/// position and recurses from it. Nodes outside the radius are not expanded, so only nodes
		/// reachable through in-radius nodes are listed. The list begins with the start node, and
		/// recursion depth grows with the number of nodes found.
		/// </summary>
		private static Array r_GetNodeListWithinRadius(RxNavMesh nav, int nodeIndex, double radiusSqr, RxVector4 pos, Array rv, Array openNode)
		{
			int connectNode;
			for (int i = 0; i < nav.GetNodeNumConnect(nodeIndex); i++)
			{
				connectNode = nav.GetNodeConnect(nodeIndex, i);
				if (PlayScript.DynamicRuntime.PSUnaryOperation.UntypedEqualsNull(openNode[connectNode]))
				{
					double distSqr = RxVector4.DistanceSquared3(pos, nav.GetNodePos(connectNode));
					// Distances are 3D and measured from the original start position, not from the
					// node being expanded.
					if (distSqr <= radiusSqr)
					{
						rv[rv.length] = connectNode;
						openNode[connectNode] = connectNode;

						rv = r_GetNodeListWithinRadius(nav, connectNode, radiusSqr, pos, rv, openNode);
					}
				}
			}

			return rv;
		}

		// Remove redundant waypoints from generated path
		public static void Simplify(Vector<int> output, RxNavMesh nav, Vector<int> path, bool tryDirect)
		{

			int time = getTimer_fn.getTimer();

			// Paths of two nodes or fewer have nothing to remove and are copied as they are,
			// unless output already is path.
			if (path.length <= 2)
			{
				if (output != path)
					Copy(output, path);
				return;
			}

			// On a successful straight walk from the first node to the last, the whole path
			// reduces to those two nodes.
			if (tryDirect)
			{
				int a = path[0];
				int b = path[(int)path.length - 1];
				RxVector4 dir = RxVector4.PoolAlloc();
				RxVector4.Sub(dir, nav.GetNodePos(b), nav.GetNodePos(a));
				GenerateProjectilePath(s_work, nav, a, dir, dir.Magnitude3(), b);
				RxVector4.PoolFree(dir);
				if (s_work[1] == b)
				{
					output.length = 2;
					output[0] = s_work[0];
					output[1] = s_work[1];
					return;
				}
			}

			int start = 0;
			int end = 1;
			int i = 2;
			int j = 0;

			// Keeps the first node, every interior node for which GetNodeEdge is true, and the
			// last node. For example, [A,B,C,D,E] with only C marked gives [A,C,E]. output may be
			// the same vector as path, as Create passes it, since j never moves ahead of start.
			for (; i < path.length; i++)
			{
				if (!nav.GetNodeEdge(path[end]))
				{
					end++;
					continue;
				}
				output[j++] = path[start];
				start = end;
				end = i;
			}

			output[j++] = path[start];
			output[j++] = path[end];
			output.length = (uint)j;

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_Simplify)
				s_maxTime_Simplify = time;
			s_totalTime_Simplify += time;
			s_totalCalls_Simplify++;
		}

		public static bool Create(Vector<int> output, RxNavMesh nav, int start_node, int end_node)
		{
			// The A* call already tries the direct line, so Simplify below is told not to try it
			// again.
			if (false == GeneratePathAstar(output, nav, start_node, end_node, true))
				return false;
			Simplify(output, nav, output, false);
			return true;
		}

		/// <summary>
		/// Turns the 950-node A* limit on or off for every later search.
		/// </summary>
		public static void SetLimit(bool on)
		{
			s_limit = on;
		}

		public static bool CreateNoSimplify(Vector<int> output, RxNavMesh nav, int start_node, int end_node)
		{
			// Runs A* without the direct-line attempt and leaves the full node sequence.
			return GeneratePathAstar(output, nav, start_node, end_node, false);
		}

		public static Array Reverse(Array path)
		{

			int time = getTimer_fn.getTimer();

			Array rv = new Array();
			// Builds a new Array rather than reversing in place, so the input is left unchanged.
			for (int i = PlayScript.DynamicRuntime.PSConverter.ToInt(path.length - 1.0); i >= 0; i--)
			{
				rv.push(path[i]);
			}

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_Reverse)
				s_maxTime_Reverse = time;
			s_totalTime_Reverse += time;
			s_totalCalls_Reverse++;

			return rv;
		}

		public static Array Clone(Array path)
		{
			int time = getTimer_fn.getTimer();

			// Shallow element copy into a new Array.
			var rv = new Array();
			for (int i = 0; i < path.length; i++)
			{
				rv.push(path[i]);
			}

			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_Clone)
				s_maxTime_Clone = time;
			s_totalTime_Clone += time;
			s_totalCalls_Clone++;

			return rv;
		}

		// calculate world position in map space from usual path format array (returned from A*)
		// distanceFromStart - world units
		public static void GetPosAlongPath(RxVector4 rv, RxNavMesh nav, Array path, double distanceFromStart)
		{
			double len = 0;
			double endLen;
			RxVector4 b, a;
			RxVector4 d = RxVector4.PoolAlloc();
			int time = getTimer_fn.getTimer();

			// Walks the segments while adding up their 3D lengths, and interpolates within the
			// first segment whose running end passes distanceFromStart. If the distance reaches or
			// exceeds the total length, rv is left unchanged.
			for (int i = 0; i < path.length - 1.0; i++)
			{
				a = nav.GetNodePos(PlayScript.DynamicRuntime.PSConverter.ToInt(path[i]));
				b = nav.GetNodePos(PlayScript.DynamicRuntime.PSConverter.ToInt(path[i + 1]));
				RxVector4.Sub(d, b, a);
				endLen = len + d.Magnitude3();

				if (endLen > distanceFromStart)
				{

					// f is the fraction of this segment still to cover. For example, segments of
					// length 10 and 20 with distance 15 give f = (15-10)/(30-10) = 0.25 on the
					// second segment, so rv = a + 0.25*d.
					double f = (distanceFromStart - len) / (endLen - len);

					RxVector4.MulScalarAdd(rv, d, f, a);
					break;
				}

				len = endLen;
			}

			RxVector4.PoolFree(d); d = null;
			time = getTimer_fn.getTimer() - time;
			if (time > s_maxTime_GetPosAlongPath)
				s_maxTime_GetPosAlongPath = time;
			s_totalTime_GetPosAlongPath += time;
			s_totalCalls_GetPosAlongPath++;
		}

		public static void Copy(Vector<int> dest, Vector<int> src)
		{
			// Resizes dest to the source length first, so old extra entries are dropped.
			dest.length = src.length;
			for (var i = 0; i < src.length; i++)
			{
				dest[i] = src[i];
			}
		}

		public static void Set2(Vector<int> @out, int startNode, int endNode)
		{
			// Writes the two-node path form into an existing vector, dropping any other entries.
			@out.length = 2;
			@out[0] = startNode;
			@out[1] = endNode;
		}

		public static Vector<int> Create2(int startNode, int endNode)
		{
			// Same two-node form, but in a newly allocated vector.
			var rv = new Vector<int>(2);
			rv[0] = startNode;
			rv[1] = endNode;
			return rv;
		}
	}
}
