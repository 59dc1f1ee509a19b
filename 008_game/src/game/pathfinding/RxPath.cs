using _root;
using engine.math;

namespace game.pathfinding
{
	/// <summary>
	/// Path queries that hand back a new node list. Each one runs the matching RxPath2 routine,
	/// which writes into a list the caller owns, on a list made for the result.
	/// </summary>
	public class RxPath : _root.Object
	{
		public RxPath()
		{
		}

		/// <summary>
		/// Shortest path from start_node to end_node with redundant waypoints removed, or null
		/// when no path exists.
		/// </summary>
		public static Vector<int> Create(RxNavMesh nav, int start_node, int end_node)
		{
			Vector<int> path = new Vector<int>();
			if (!RxPath2.Create(path, nav, start_node, end_node))
			{
				return null;
			}
			return path;
		}

		/// <summary>
		/// Shortest path from start_node to end_node, every node kept, or null when no path
		/// exists.
		/// </summary>
		public static Vector<int> CreateNoSimplify(RxNavMesh nav, int start_node, int end_node)
		{
			Vector<int> path = new Vector<int>();
			if (!RxPath2.CreateNoSimplify(path, nav, start_node, end_node))
			{
				return null;
			}
			return path;
		}

		/// <summary>
		/// A copy of path without its redundant waypoints; path itself is left as it is.
		/// </summary>
		public static Vector<int> Simplify(RxNavMesh nav, Vector<int> path, bool tryDirect)
		{
			// Simplify writes at most one entry per input node and then trims the length, so the
			// result is sized to the input first.
			Vector<int> simplified = new Vector<int>(path.length);
			RxPath2.Simplify(simplified, nav, path, tryDirect);
			return simplified;
		}

		/// <summary>
		/// Two-node path [startNode, end] for a straight shot: toward targetNode when one is given,
		/// otherwise along direction for at most max.
		/// </summary>
		public static Vector<int> GenerateProjectilePath(RxNavMesh nav, int startNode, RxVector4 direction, double max, int targetNode = -1)
		{
			Vector<int> path = new Vector<int>(2);
			RxPath2.GenerateProjectilePath(path, nav, startNode, direction, max, targetNode);
			return path;
		}

		public static int GetNearestNode(RxNavMesh nav, RxVector4 pos)
		{
			return RxPath2.GetNearestNode(nav, pos);
		}

		public static int GetNearestNodeTo(RxNavMesh nav, int nodeIndex, RxVector4 pos, double tolerance)
		{
			return RxPath2.GetNearestNodeTo(nav, nodeIndex, pos, tolerance);
		}
	}
}
