/*
 * Loads a navigation grid asset and answers queries on it. Parse reads a leading int to pick one
 * of two run-length grid formats, decodes the walkable cells into RxNavNode objects with world
 * positions and edge flags, and links each node to its walkable eight-neighbours as relative index
 * offsets. Partition then sorts the node indices into square bins of PARTITION_TILE_SIZE, and
 * GetPartitionArray uses those bins for spatial lookups. The rest maps the mesh bounds to a 2D
 * view rectangle and projects a screen point onto the y = 0 ground plane to find the nearest node.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using flash.utils;
using PlayScript;
using _root;

using PlayScript.DynamicRuntime;
using away3d;


using flash.display;

using engine.asset;
using engine.core;
using engine.graphics.camera;
using engine.math;

namespace game.pathfinding
{
	public class RxNavMesh : RxAsset
	{
		private static int s_type = 0;
		
		public const double GRID_SPACING = 50;
		
		public const double PARTITION_TILE_SIZE = 500;
		
		public const int INVALID_NODE = -1;
		
		
		
		//---------------------------------------
		// VARIABLES
		//---------------------------------------
		private RxVector4 m_offset;
		/// <summary>
		/// World-space bounds of the mesh, NaN until Parse runs; stored as grid units in the file
		/// and converted to world units while parsing.
		/// </summary>
		private double m_navL = Double.NaN;
		private double m_navR = Double.NaN;
		private double m_navT = Double.NaN;
		private double m_navB = Double.NaN;
		/// <summary>
		/// Fixed-length array of m_numNodes nodes in file order; a null value is what makes Loaded
		/// report false.
		/// </summary>
		private Vector<RxNavNode> m_nodes;
		private int m_numNodes;
		private int m_navWidth;
		private int m_navHeight;
		
		/// <summary>
		/// One bin per partition tile in row-major order (z row times m_numBinsX plus x), each
		/// holding indices into m_nodes.
		/// </summary>
		private Vector<Vector<int>> m_partitions;
		private int m_numBinsX;
		private int m_numBinsY;
		
		
		//---------------------------------------
		// CONSTRUCTOR
		//---------------------------------------
		public RxNavMesh() : base()
		{
			m_offset = new RxVector4(0, 0, 0, 0);
		}
		
		
		//----------------------------------
		// PROPERTIES
		//----------------------------------
		
		public virtual Vector<RxNavNode> nodes
		{
			get
			{
				return m_nodes;
			}
		}
		
		
		public virtual bool Loaded
		{
			get
			{
				return m_nodes != null ? true : false;
			}
		}
		
		
		
		
		
		
		//---------------------------------------
		// STATIC PUBLIC METHODS
		//---------------------------------------
		/**
		 * Load
		 * Load or retrieve RxNavMesh
		 */
		public static RxNavMesh Load( string url, int priority = 3 )
		{
			// An asset already registered for the URL is reused rather than replaced, and it is
			// queued again in either case.
			RxNavMesh asset = Lookup( url );
			if( asset == null )
			{
				asset = new RxNavMesh();
			}
			
			asset.Queue( url, priority );
			return asset;
		}
		
		
		
		/*
		 * Lookup
		 */
		public static RxNavMesh Lookup( string url )
		{
			object result = RxAsset.LookupWithType( url, typeof(RxNavMesh) );
			if( result is RxNavMesh )
				return result as RxNavMesh;
			else 
				return null;
		}
		
		
		
		/*
		 * Parse
		 */
		override protected bool Parse( flash.utils.ByteArray data, int size )
		{
			// The leading int is compared with one fixed value; only a match selects the sectioned
			// V3 layout, and any other value is consumed and the older layout is read.
			if( data.readInt() == 5430003 )
				ParseMeshV3( data );
			else
				ParseMesh( data );
			
			// Must run after either parser, since binning needs the converted bounds and the node
			// positions.
			Partition();
			
			return true;
		}
		
		
		
		//----------------------------------
		//  Delete
		//----------------------------------
		override protected void Delete()
		{
			m_nodes = null;
			m_partitions = null;
			m_offset = null;
			base.Delete();
		}
		
		
		
		
		
		/*
		 * GetPartitionIndex
		 */
		public virtual int GetPartitionIndex( RxVector4 pos )
		{
			// No bounds check here, so a position outside the mesh can give an index outside
			// m_partitions. Example: m_navL = -2000 and x = -900 give 1100 / 500 = 2.2, which
			// converts to column 2.
			int xIndex = PSConverter.ToInt( (pos.x - m_navL) / PARTITION_TILE_SIZE );
			int zIndex = PSConverter.ToInt( (pos.z - m_navT) / PARTITION_TILE_SIZE );
			int index = zIndex * m_numBinsX + xIndex;
			return index;
		}
		
		
		
		/*
		 * GetPartitionArray
		 */
		public virtual Vector<int> GetPartitionArray( RxVector4 pos )
		{
			int xIndex = PSConverter.ToInt( (pos.x - m_navL) / PARTITION_TILE_SIZE );
			int zIndex = PSConverter.ToInt( (pos.z - m_navT) / PARTITION_TILE_SIZE );
			// Positions outside the binned area return null instead of an array, so callers must
			// handle null.
			if( xIndex < 0 || xIndex >= m_numBinsX || zIndex < 0 || zIndex >= m_numBinsY ) return null;
			int index = zIndex * m_numBinsX + xIndex;
			return m_partitions[index];
		}
		
		
		public virtual void ClampPositionToPartition( RxVector4 pos )
		{
			int xIndex = PSConverter.ToInt( (pos.x - m_navL) / PARTITION_TILE_SIZE );
			int zIndex = PSConverter.ToInt( (pos.z - m_navT) / PARTITION_TILE_SIZE );
			// Tile bounds come from the index computed above; the 500 added to each lower bound
			// equals PARTITION_TILE_SIZE.
			double xLower = m_navL + xIndex * PARTITION_TILE_SIZE;
			double xUpper = xLower + 500;
			double zLower = m_navT + zIndex * PARTITION_TILE_SIZE;
			double zUpper = zLower + 500;
			
			if( pos.x < xLower ) pos.x = (float)xLower;
			if( pos.x > xUpper ) pos.x = (float)xUpper;
			if( pos.z < zLower ) pos.z = (float)zLower;
			if( pos.z > zUpper ) pos.z = (float)zUpper;
		}
		
		/*
		 * GetNodeSection
		 */
		public virtual int GetNodeSection( int index )
		{
			if( m_nodes==null )
			{
				RxLog.Debug("GetNodeSection() called with m_nodes == null");
				// A missing mesh, an out-of-range index and a genuine section 0 all return 0.
				// Nodes from the older format never have a section set and keep 0.
				return 0;
			}
			
			if( index<0 || index>=m_nodes.length )
			{
				return 0;
			}
			
			return m_nodes[index].section;
		}
		
		
		public virtual RxVector4 GetNodePos( int index )
		{
			if( m_nodes==null )
			{
				RxLog.Debug("GetNodePos() called with m_nodes == null");
				return null;
			}
			
			if( index<0 || index>=m_nodes.length )
			{
				return null;
			}
			
			return m_nodes[index].m_pos;
		}
		
		
		public virtual bool GetNodeEdge( int index )
		{
			if( index<0 || index>=m_nodes.length )
			{
				return false;
			}
			
			return m_nodes[index].edge;
		}
		
		
		public virtual int GetNodeNumConnect( int index )
		{
			if( index<0 || index>=m_nodes.length )
			{
				return 0;
			}
			
			return m_nodes[index].numConnect;
		}
		
		
		public virtual int GetNodeConnect( int index, int connect )
		{
			if( index<0 || index>=m_nodes.length )
			{
				RxLog.Warning("Illegal node specified to GetNodeConnect()", Object_fn.Object( new string[] { "index", "numNodes" }, new object[] { index, m_nodes.length } ) );
				return INVALID_NODE;
			}
			
			if( connect<0 || connect>=m_nodes[index].numConnect )
			{
				RxLog.Warning("Illegal connect specified to GetNodeConnect()", Object_fn.Object( new string[] { "index", "connect", "numConnect" }, new object[] { index, connect, m_nodes[index].numConnect } ) ); 
				return INVALID_NODE;
			}
			
			// Connections are stored relative to the node, so the index is added back. Example:
			// node 5 holding offset 7 returns node 12.
			return m_nodes[index].GetConnect(connect) + index;
		}
		
		
		public virtual int GetNumNodes()
		{
			return m_numNodes;
		}
		
		
		public virtual RxVector4 GetOffset( double w , double h )
		{
			double scale = GetScale( w, h );
			// These are the mesh's width and height as fractions of the target rectangle after
			// scaling. The smaller one marks the axis that has spare room.
			double nsw = (m_navR - m_navL) * scale/w;
			double nsh = (m_navB - m_navT) * scale/h;
			
			// m_offset is a single shared vector, so every call overwrites the result returned by
			// the previous call.
			m_offset.Set( -m_navL, 0.0, m_navB, 1.0 );
			if( nsw < nsh )
			{
				// Centres the mesh in the spare room. Example: bounds 4000 by 2000 in 800 by 600
				// give scale 0.2, nsw 1 and nsh 0.667. The else branch then adds (3000 - 2000) / 2
				// = 500 to z.
				m_offset.x = (float)(m_offset.x + (w/scale - (m_navR - m_navL))/2);
			}
			else
			{
				m_offset.z = (float)(m_offset.z + (h/scale - (m_navB - m_navT))/2);
			}
			
			return m_offset;
		}
		
		
		public virtual double GetScale( double w, double h )
		{
			// Fits the mesh extent inside w by h while keeping its aspect ratio. Width is tried
			// first, and height is used when the scaled height would exceed h.
			double scale = w / (m_navR-m_navL);
			if( (m_navB-m_navT) * scale > h )
			{
				scale = h / (m_navB-m_navT);
			}
			
			return scale;
		}
		
		
		//---------------------------------------
		// PRIVATE METHODS
		//---------------------------------------
		/*
		 * ParseMesh
		 */
		private void ParseMesh( ByteArray stream )
		{
			m_navWidth = stream.readInt();
			m_navHeight = stream.readInt();
			m_navL = stream.readInt();
			m_navR = stream.readInt();
			m_navT = stream.readInt();
			m_navB = stream.readInt();
			m_numNodes = stream.readInt();
			m_nodes = new Vector<RxNavNode>((uint)m_numNodes,true);
			
			Vector<int> lookup = new Vector<int>((uint)(m_navWidth * m_navHeight),true);
			Vector<int> lookup2 = new Vector<int>((uint)m_numNodes,true);
			int cur = 0;
			int curNode = 0;
			// Centres the grid on the origin. Example: width 100 gives xOff = -2500, and a left
			// bound of 10 grid units becomes 10 * 50 - 2500 = -2000.
			double xOff = GRID_SPACING * -(m_navWidth/2.0);
			double zOff = GRID_SPACING * -(m_navHeight/2.0);
			m_navL = m_navL * GRID_SPACING + xOff;
			m_navR = m_navR * GRID_SPACING + xOff;
			m_navT = m_navT * GRID_SPACING + zOff;
			m_navB = m_navB * GRID_SPACING + zOff;
			while( true )
			{
				// A byte with the high bit set starts a run of walkable cells, its low seven bits
				// being the run length. A length of 0 means the length follows as an unsigned
				// short.
				int val = (int) stream.readUnsignedByte();
				
				if( (val & 0x80) != 0 )
				{
					val &= 0x7F;
					if( val == 0 )
					{
						val = (int) stream.readUnsignedShort();
					}
					
					for( int i=0; i<val; i++ )
					{
						int x = cur % m_navWidth;
						// Cells are numbered row by row, so the quotient is the grid row and the
						// remainder is the column.
						int z = PSConverter.ToInt( cur/(double)m_navWidth );
						double xp = x * GRID_SPACING + xOff;
						double zp = z * GRID_SPACING + zOff;
						
						RxNavNode node = new RxNavNode();
						node.m_pos.x = (float)xp;
						node.m_pos.z = (float)zp;
						// The first and last cells of a walkable run border blocked cells or a row
						// end, and so are edges. A middle cell is also an edge when the cell
						// directly above it was blocked.
						if( i == 0 || i == val-1 )
						{
							// set edge
							node.SetEdge();
						}
						else if( cur >= m_navWidth && lookup[cur-m_navWidth] == -1 )
						{
							// set edge
							node.SetEdge();
						}
						m_nodes[curNode] = node;
						// lookup2 maps node index to grid cell and lookup maps cell to node index,
						// or -1 for blocked. The neighbour pass below needs both.
						lookup2[curNode] = cur;
						lookup[cur++] = curNode++;
					}
				}
				else
				{
					// A byte without the high bit is a run of blocked cells. A zero byte followed
					// by a zero short ends the stream.
					if( val == 0 )
					{
						val = (int) stream.readUnsignedShort();
					}
					
					if( val == 0 )
					{
						break;
					}
					
					for( int i=0; i<val; i++ )
					{
						if( cur >= m_navWidth )
						{
							// A blocked cell makes the walkable node directly above it an edge,
							// which is the reverse of the upward check made for walkable runs.
							int n = lookup[cur-m_navWidth];
							if( n != -1 )
							{
								RxNavNode node = m_nodes[n];
								node.SetEdge();
							}
						}
						lookup[cur++] = -1;
					}
				}
			}
			
			// These are the eight neighbour offsets in row-major order, from the upper-left cell
			// to the lower-right cell.
			Vector<int> m = Vector_fn.Vector<int>( new int[] {
				-m_navWidth-1,
				-m_navWidth+0,
				-m_navWidth+1,
				-1,
				1,
				 m_navWidth-1,
				 m_navWidth+0,
				 m_navWidth+1
			});
			
			for( int i=0; i<m_nodes.length; i++ )
			{
				RxNavNode node = m_nodes[i];
				for( int j=0; j<m.length; j++ )
				{
					// lookup2 maps node index to grid cell, and the eight offsets in m are the
					// neighbouring cells in row-major order. Cells in the first or last column
					// skip the offsets that would wrap into the neighbouring row.
					int next = lookup2[i] + m[j];
					if( next < 0 || next >= lookup.length ) continue;
					if( WrapsIntoNeighbourRow(lookup2[i], j) ) continue;
					
					int c = lookup[next];
					if( c != -1 )
					{
						// The stored value is relative to this node and must fit in a signed 16
						// bit value, or PushConnect throws. A node holds at most eight
						// connections.
						node.PushConnect( c - i );
					}
				}
			}
		}
		
		/*
		 * ParseMeshV3
		 */
		private void ParseMeshV3( ByteArray stream )
		{
			m_navWidth = stream.readInt();
			m_navHeight = stream.readInt();
			m_navL = stream.readInt();
			m_navR = stream.readInt();
			m_navT = stream.readInt();
			m_navB = stream.readInt();
			m_numNodes = stream.readInt();
			m_nodes = new Vector<RxNavNode>((uint)m_numNodes,true);
			
			Vector<int> lookup = new Vector<int>((uint)(m_navWidth * m_navHeight),true);
			Vector<int> lookup2 = new Vector<int>((uint)m_numNodes,true);
			int cur = 0;
			int curNode = 0;
			double xOff = GRID_SPACING * -(m_navWidth/2.0);
			double zOff = GRID_SPACING * -(m_navHeight/2.0);
			m_navL = m_navL * GRID_SPACING + xOff;
			m_navR = m_navR * GRID_SPACING + xOff;
			m_navT = m_navT * GRID_SPACING + zOff;
			m_navB = m_navB * GRID_SPACING + zOff;
			while( true )
			{
				int section = 0;
				int val = (int) stream.readUnsignedByte();
				
				if( (val & 0x80) != 0 )
				{
					val &= 0x7F;
					if( val == 0 )
					{
						val = (int) stream.readUnsignedShort();
					}
					
					// Unlike the older format, each walkable run carries one section byte after
					// its length, and that byte is applied to every node in the run.
					section = (int) stream.readUnsignedByte();
					for( int i=0; i<val; i++ )
					{
						int x = cur % m_navWidth;
						int z = PSConverter.ToInt( cur/(double)m_navWidth );
						double xp = x * GRID_SPACING + xOff;
						double zp = z * GRID_SPACING + zOff;
						
						RxNavNode node = new RxNavNode();
						node.SetSection( section );
						node.m_pos.x = (float)xp;
						node.m_pos.z = (float)zp;
						if( i == 0 || i == val-1 )
						{
							// set edge
							node.SetEdge();
						}
						else if( cur >= m_navWidth && lookup[cur-m_navWidth] == -1 )
						{
							// set edge
							node.SetEdge();
						}
						m_nodes[curNode] = node;
						lookup2[curNode] = cur;
						lookup[cur++] = curNode++;
					}
				}
				else
				{
					if( val == 0 )
					{
						val = (int) stream.readUnsignedShort();
					}
					
					if( val == 0 )
					{
						break;
					}
					
					for( int i=0; i<val; i++ )
					{
						if( cur >= m_navWidth )
						{
							int n = lookup[cur-m_navWidth];
							if( n != -1 )
							{
								RxNavNode node = m_nodes[n];
								node.SetEdge();
							}
						}
						lookup[cur++] = -1;
					}
				}
			}
			
			Vector<int> m = Vector_fn.Vector<int>( new int[] {
				-m_navWidth-1,
				-m_navWidth+0,
				-m_navWidth+1,
				-1,
				1,
				 m_navWidth-1,
				 m_navWidth+0,
				 m_navWidth+1
			});
			
			for( int i=0; i<m_nodes.length; i++ )
			{
				RxNavNode node = m_nodes[i];
				for( int j=0; j<m.length; j++ )
				{
					// This neighbour pass works the same way as the one in ParseMesh.
					int next = lookup2[i] + m[j];
					if( next < 0 || next >= lookup.length ) continue;
					if( WrapsIntoNeighbourRow(lookup2[i], j) ) continue;
					
					int c = lookup[next];
					if( c != -1 )
					{
						node.PushConnect( c - i );
					}
				}
			}
		}
		
		
		
		/// <summary>
		/// True when the neighbour offset j (of the eight, in row-major order) would take a cell in
		/// the first or last column into the neighbouring row.
		/// </summary>
		private bool WrapsIntoNeighbourRow( int cell, int j )
		{
			int col = cell % m_navWidth;
			// Example: in column 0, offsets 0, 3 and 5 point to column -1, which would wrap to the
			// end of the previous row. In the last column, offsets 2, 4 and 7 would wrap in the
			// same way.
			return (col == 0 && (j == 0 || j == 3 || j == 5)) || (col == m_navWidth-1 && (j == 2 || j == 4 || j == 7));
		}

		/*
		 * Partition
		 */
		private void Partition()
		{
			// need to account for boundaries between bins
			m_numBinsX = PSConverter.ToInt( (m_navR-m_navL)/PARTITION_TILE_SIZE ) + 1;
			// Adding one bin covers nodes lying exactly on the right or bottom bound. Example: an
			// extent of 4000 gives 8 + 1 = 9 bins, and x = m_navR falls into bin 8.
			m_numBinsY = PSConverter.ToInt( (m_navB-m_navT)/PARTITION_TILE_SIZE ) + 1;
			
			m_partitions = new Vector<Vector<int>>( (uint)(m_numBinsX*m_numBinsY), true );
			
			for( int i=0; i< m_numBinsX*m_numBinsY; ++i )
			{
				m_partitions[i] = new Vector<int>();
			}
			
			for( int i=0; i<m_numNodes; i++ )
			{
				RxNavNode node = m_nodes[i];
				int index = GetPartitionIndex( node.m_pos );
				m_partitions[index].push(i);
			}
		}
		
		
		public static void Get3DFrom2D( RxVector4 intersection, View3D view, RxNavMesh nav, double x, double z )
		{
			if( view == null || intersection == null ) return;
			
			RxVector4 p1 = RxVector4.PoolAlloc();
			RxVector4 p2 = RxVector4.PoolAlloc();
			
			if( p1 == null || p2 == null ) return;
			
			p1.Set( x, z, 0,1 );
			// Converts pixel coordinates to the range -1 to 1. The z argument is used as the
			// screen vertical axis.
			p1.x = (float)( 2.0 * p1.x / view.width - 1.0 );
			p1.y = (float)( 2.0 * p1.y / view.height - 1.0 );
			// p1 lies at depth 0 and p2 at depth 1 of the frustum. Together they give the ray
			// under the screen point after both are transformed to world space.
			p2.Set( p1.x, p1.y, 1, 1 );
			
			RxCamera3D camera = view.camera as RxCamera3D;
			if( camera == null ) return;
			
			
			camera.TransformFrustumToWorld( p1, p1 );
			camera.TransformFrustumToWorld( p2, p2 );
			
			// This is the fraction along p1 to p2 where world y reaches 0. Example: p1.y = 10 and
			// p2.y = -30 give a = 0.25.
			double a = (0.0-p1.y)/(p2.y-p1.y);
			
			intersection.x = (float)((p2.x-p1.x)*a+p1.x);
			intersection.y = 0;
			intersection.z = (float)((p2.z-p1.z)*a+p1.z);
			intersection.w = 0;
			
			RxVector4.PoolFree( p1 );
			p1 = null;
			
			RxVector4.PoolFree( p2 );
			p2 = null;
		}
		
		public static int GetNodeIndex( View3D view, RxNavMesh nav, double x, double z )
		{
			RxVector4 intersectionPoint = RxVector4.PoolAlloc();
			
			Get3DFrom2D( intersectionPoint, view, nav, x, z );
			
			// The ground point found by the projection is handed to RxPath to pick a node. The
			// pooled vector is then returned to the pool.
			int b = RxPath.GetNearestNode( nav, intersectionPoint );
				
			RxVector4.PoolFree( intersectionPoint );
			intersectionPoint = null;
			
			return b;
		}
	}
}
