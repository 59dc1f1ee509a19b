using _root;
using engine.graphics.material;
using flash.utils;

namespace away3d.primitives
{
	/// <summary>
	/// Shared part of the built-in shapes: collects positions, normals, texture coordinates and
	/// triangle indices, then hands them to the mesh as one sub-geometry (GPU buffers are made when
	/// the owning model creates its GPU resources).
	/// </summary>
	public class PrimitiveBase : Mesh
	{
		private ByteArray m_positions;
		private ByteArray m_normals;
		private ByteArray m_uvs;
		private ByteArray m_indices;
		private uint m_numVertices;
		private double m_minX, m_minY, m_minZ, m_maxX, m_maxY, m_maxZ;

		public PrimitiveBase(RxMaterial material) : base(material)
		{
		}

		protected virtual void BeginGeometry()
		{
			m_positions = NewByteArray();
			m_normals = NewByteArray();
			m_uvs = NewByteArray();
			m_indices = NewByteArray();
			m_numVertices = 0;
			m_minX = m_minY = m_minZ = double.PositiveInfinity;
			m_maxX = m_maxY = m_maxZ = double.NegativeInfinity;
		}

		/// <summary>
		/// Adds a vertex and returns its index.
		/// </summary>
		protected virtual uint AddVertex(double x, double y, double z, double nx, double ny, double nz, double u, double v)
		{
			m_positions.writeFloat((float)x);
			m_positions.writeFloat((float)y);
			m_positions.writeFloat((float)z);
			m_normals.writeFloat((float)nx);
			m_normals.writeFloat((float)ny);
			m_normals.writeFloat((float)nz);
			m_uvs.writeFloat((float)u);
			m_uvs.writeFloat((float)v);

			if (x < m_minX) m_minX = x;
			if (y < m_minY) m_minY = y;
			if (z < m_minZ) m_minZ = z;
			if (x > m_maxX) m_maxX = x;
			if (y > m_maxY) m_maxY = y;
			if (z > m_maxZ) m_maxZ = z;

			return m_numVertices++;
		}

		protected virtual void AddTriangle(uint i0, uint i1, uint i2)
		{
			m_indices.writeShort((int)i0);
			m_indices.writeShort((int)i1);
			m_indices.writeShort((int)i2);
		}

		protected virtual void EndGeometry()
		{
			SubGeometry subGeometry = new SubGeometry();
			subGeometry.SetVertexPositions(m_positions, m_minX, m_minY, m_minZ, m_maxX, m_maxY, m_maxZ);
			subGeometry.SetVertexNormals(m_normals);
			subGeometry.SetVertexUVs0(m_uvs, 0, 0, 1, 1);
			subGeometry.SetIndices(m_indices);
			subGeometry.GetBBox().fromExtremes(m_minX, m_minY, m_minZ, m_maxX, m_maxY, m_maxZ);
			addSubGeometry(subGeometry);
			// The submesh holds its own reference.
			subGeometry.Release();

			m_positions = null;
			m_normals = null;
			m_uvs = null;
			m_indices = null;
		}

		/// <summary>
		/// A grid of segsU x segsV quads spanning origin + [0..1] * axisU + [0..1] * axisV, facing
		/// the normal given, with texture coordinates mapped into the rectangle (u0, v0, du, dv).
		/// </summary>
		protected virtual void AddGrid(double ox, double oy, double oz, double ux, double uy, double uz, double vx, double vy, double vz,
			double nx, double ny, double nz, uint segsU, uint segsV, double u0, double v0, double du, double dv)
		{
			if (segsU < 1) segsU = 1;
			if (segsV < 1) segsV = 1;

			uint first = m_numVertices;
			for (uint j = 0; j <= segsV; ++j)
			{
				double fv = (double)j / segsV;
				for (uint i = 0; i <= segsU; ++i)
				{
					double fu = (double)i / segsU;
					AddVertex(ox + fu * ux + fv * vx, oy + fu * uy + fv * vy, oz + fu * uz + fv * vz, nx, ny, nz, u0 + fu * du, v0 + (1.0 - fv) * dv);
				}
			}

			uint row = segsU + 1;
			for (uint j = 0; j < segsV; ++j)
			{
				for (uint i = 0; i < segsU; ++i)
				{
					uint a = first + j * row + i;
					uint b = a + 1;
					uint c = a + row;
					uint d = c + 1;
					AddTriangle(a, d, b);
					AddTriangle(a, c, d);
				}
			}
		}

		private static ByteArray NewByteArray()
		{
			ByteArray data = new ByteArray();
			data.endian = Endian.LITTLE_ENDIAN;
			return data;
		}
	}
}
