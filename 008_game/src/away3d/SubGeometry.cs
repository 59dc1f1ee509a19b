/*
 * Holds one mesh part's vertex attribute streams and 16-bit indices as separate CPU-side
 * ByteArrays. It can derive per-vertex tangents from them and turns them into GPU buffers on an
 * RxMesh. Callers set the streams first, may call GenerateTangents, and then call
 * CreateGPUResources, which rewinds each stream, interleaves them vertex by vertex into one vertex
 * buffer, uploads the index buffer, and then clears and drops every CPU stream. After that only
 * the RxMesh holds the geometry, so the getters return null and tangents can no longer be
 * generated. The object is reference counted, and its Delete releases the mesh.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.geom;
using flash.utils;
using away3d.library.assets;
using engine.core;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.resources;
using engine.math;

namespace away3d
{
	/// <summary>
	/// Provides a Mesh with geometry data for rendering.
	/// </summary>
	public class SubGeometry : RxRefCountedObject
	{
		/// <summary>
		/// Positions and normals hold 3 floats per vertex, the UV streams 2 floats, and tangents
		/// the layout CreateTangentsByteArray produces; all are read in order, vertex after vertex,
		/// so every stream must list vertices in the same order.
		/// </summary>
		protected ByteArray m_positions;
		protected ByteArray m_normals;
		protected ByteArray m_uvs0;
		protected ByteArray m_uvs1;
		protected ByteArray m_tangents;
		/// <summary>
		/// Indices are unsigned 16-bit values, three per triangle, so at most 65536 distinct
		/// vertices can be addressed.
		/// </summary>
		protected ByteArray m_indices;
		/// <summary>
		/// Created in the constructor and kept until Delete; its vertex and index buffers receive
		/// the uploaded data.
		/// </summary>
		protected RxMesh m_mesh;
		protected AxisAlignedBoundingBox m_bbox;
		
		// ---------------------------------

		public SubGeometry()
		{
			m_positions = null;
			m_normals = null;
			m_uvs0 = null;
			m_uvs1 = null;
			m_tangents = null;
			m_indices = null;
			
			m_mesh = new RxMesh(null, null);
			
			m_bbox = new AxisAlignedBoundingBox();
		}

		public virtual uint numVertices
		{
			// Asks the RxMesh, so the count is what the mesh reports rather than the length of the
			// CPU-side position stream.
			get{ return m_mesh.GetNumVertices(); }
		}
		
		public virtual RxMesh mesh
        {
            get { return m_mesh; }
        }

		// ---------------------------------
		// GPU resource methods
		// ---------------------------------

		public virtual bool CreateIndexBuffer(Stage3DProxy stage3DProxy)
		{
			if(m_mesh == null || m_indices == null) { return false; }
			
			// Each index is 2 bytes, so a 72-byte stream yields 36 indices, which is 12 triangles.
			uint numIndices = PSConverter.ToUInt(this.m_indices.length / 2.0);
			RxGPUIndexBuffer gpuIndices = m_mesh.GetIndexBuffer();

			if(!gpuIndices.Create(stage3DProxy, (int) numIndices)) { return false; }

			gpuIndices.UploadFromByteArray(m_indices);
			// The reference is dropped only on success; after a failed Create the stream stays set
			// and is cleared later by DeleteVertexData.
			m_indices = null; // delete reference to indices

			return true;
        }

		public virtual bool CreateVertexBuffer(Stage3DProxy stage3DProxy)
		{
			// Positions define the vertex count, so without them no vertex buffer is built even if
			// other streams are set.
			if(m_mesh == null || m_positions == null) { return false; }

			// For example, a 1200-byte position stream gives 100 vertices.
			uint numVertices = PSConverter.ToUInt(this.m_positions.length / 12.0); // 1 vertex = 12 bytes (3 floats)
			ByteArray data = new ByteArray();
			Vector<string> vertexComponents = new Vector<string>(0, false);

			data.endian = Endian.LITTLE_ENDIAN;
			data.mLeakDebug = "SubGeo 236";
			// The buffer size is the sum of all stream lengths, since interleaving only reorders
			// bytes; positions, normals and UV0 give 12+12+8 = 32 bytes per vertex, or 3200 bytes
			// for 100 vertices. Setting length leaves position at 0, so the writes below fill the
			// buffer from the start.
			data.length = AddVertexBufferComponents(vertexComponents);
			
			// Each call appends one vertex's attributes from every present stream and advances
			// each stream's read position by one vertex.
			for(uint i = 0; i < numVertices; ++i)
			{
				WriteVertexBufferData(data, i);
			}

			RxGPUVertexBuffer gpuVertices = m_mesh.GetVertexBuffer();

			// The component list built by AddVertexBufferComponents describes the layout, so its
			// order must match the write order in WriteVertexBufferData.
			if(!gpuVertices.Create(stage3DProxy, (int) numVertices, vertexComponents, false))
			{
				// On failure the interleaved copy is cleared; the source streams are still cleared
				// afterwards by CreateGPUResources.
				data.clear();
				data = null;
				return false;
			}

			gpuVertices.UploadFromByteArray(data, 0, 0);
			return true;
        }

		/// <summary>
		/// Returns the total GPU size in bytes of the buffers that were created, so 0 means neither
		/// upload succeeded; the CPU streams are discarded whatever the outcome.
		/// </summary>
		public virtual uint CreateGPUResources(Stage3DProxy stage3DProxy)
		{
			// The rewind below is needed because WriteVertexBufferData reads each stream from its
			// current position, and CreateTangentsByteArray, for one, leaves the normal and UV
			// streams positioned away from their start.
			uint numBytesUploaded = 0;

			// Reset all internal ByteArray.position values
			if(m_positions != null) { m_positions.position = 0; }
			if(m_normals   != null) { m_normals.position   = 0; }
			if(m_uvs0      != null) { m_uvs0.position      = 0; }
			if(m_uvs1      != null) { m_uvs1.position      = 0; }
			if(m_tangents  != null) { m_tangents.position  = 0; }

			// Add vertices to the rxMesh
			if(CreateVertexBuffer(stage3DProxy))
			{
				RxGPUVertexBuffer gpuVertexBuffer = m_mesh.GetVertexBuffer();
				numBytesUploaded += gpuVertexBuffer.GetSize();
			}

			// Add indices to the rxMesh
			if(CreateIndexBuffer(stage3DProxy))
			{
				RxGPUIndexBuffer gpuIndexBuffer = m_mesh.GetIndexBuffer();
				numBytesUploaded += gpuIndexBuffer.GetSize();
			}

			// Runs after both uploads, so it also clears an index stream whose upload failed; from
			// here on the geometry lives only in the RxMesh.
			DeleteVertexData();
			m_mesh.PrepareForBinding(stage3DProxy, null); // setup vertex format string

			return numBytesUploaded;
		}

		// ---------------------------------
		// Vertex packing methods
		// ---------------------------------
		
		public virtual void SetVertexPositions(ByteArray positions, double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
		{
			// Only the array reference is kept, so the caller's ByteArray is the one later cleared
			// by CreateGPUResources or Delete.
			this.m_positions = positions;
		}
		
		[Inline] public virtual ByteArray GetVertexPositions()
		{
			return this.m_positions;
		}

		public virtual void SetVertexNormals(ByteArray normals)
		{
			this.m_normals = normals;
		}
		
		[Inline] public virtual ByteArray GetVertexNormals()
		{
			return this.m_normals;
		}
		
		public virtual void SetVertexUVs0(ByteArray uvs, double minU, double minV, double maxU, double maxV)
		{
			this.m_uvs0 = uvs;
		}
		
		[Inline] public virtual ByteArray GetVertexUVs0()
		{
			return this.m_uvs0;
		}
		
		public virtual void SetVertexTangents(ByteArray tangents)
		{
			// Replaces any tangents set earlier, including those produced by GenerateTangents.
			this.m_tangents = tangents;
		}
		
		[Inline] public virtual ByteArray GetVertexTangents()
		{
			return this.m_tangents;
		}

		// ---------------------------------
		// Index packing methods
		// ---------------------------------

		public virtual void SetIndices(ByteArray indices)
		{
			this.m_indices = indices;
		}
		
		[Inline] public virtual ByteArray GetIndices()
		{
			// Returns null once CreateIndexBuffer has uploaded the indices.
			return this.m_indices;
		}

		// ---------------------------------		
		public virtual ByteArray CreateTangentsByteArray(ByteArray vertices, ByteArray normals, ByteArray texcoords, ByteArray indices, bool handedness)
        {
			// Counts come from byte lengths: a 36-byte position stream gives 9 floats and 3
			// vertices, and indices are 2 bytes each.
			uint numFloats = PSConverter.ToUInt(vertices.length / 4.0);
			uint numVertices = PSConverter.ToUInt(numFloats / 3.0);
			uint numIndices = PSConverter.ToUInt(indices.length / 2.0);

			ByteArray tempB1Data, tempB2Data;
			uint i, idx0, idx1, idx2;
			double ax, ay, az, bx, by, bz, cx,cy, cz;
			uint currVertOffset0, currVertOffset1, currVertOffset2;
			double e1x, e1y, e1z, e2x, e2y, e2z;
			uint uvInd0, uvInd1, uvInd2;
			double u0, v0, u1, v1, u2, v2;
			double dv1u, dv1v, dv2u, dv2v, denom;
			double tx, ty, tz, btx, bty, btz;
			double dx, dy, dz;
			double bx0, by0, bz0, bx1, by1, bz1, bx2, by2, bz2;
			double nx, ny, nz;
			// Output stride per vertex is 12 bytes for a plain tangent, or 16 when a handedness
			// sign follows it.
			uint tangentIncrement = (uint)(!handedness ? 3*4 : 4*4);

			tempB1Data = new ByteArray();
			tempB2Data = new ByteArray();

			tempB1Data.endian = Endian.LITTLE_ENDIAN;
			tempB2Data.endian = Endian.LITTLE_ENDIAN;
			// tempB1 accumulates per-vertex tangent sums and tempB2 accumulates bitangent sums,
			// laid out like the positions (3 floats at 12 bytes per vertex), so the same byte
			// offset addresses all three arrays.
			tempB1Data.length = vertices.length;
			tempB2Data.length = vertices.length;

			tempB1Data.position = 0;
			tempB2Data.position = 0;

			// Zeroes both accumulators so the per-face sums below start from 0.
			for(i = 0; i < numFloats; ++i)
			{
				tempB1Data.writeFloat(0);
				tempB2Data.writeFloat(0);
			}
			
			indices.position = 0;
            // Walks the index stream one triangle at a time; a vertex shared by several triangles
            // receives the sum of all their face vectors.
            for(i = 0; i < numIndices; i += 3)
            {
				//the indices indexes into the vertices array
				idx0 = indices.readUnsignedShort();
				idx1 = indices.readUnsignedShort();
				idx2 = indices.readUnsignedShort();
				
				//get entry positions in vertex array from index in indices array
				currVertOffset0 = 3 * 4 * idx0;
				currVertOffset1 = 3 * 4 * idx1;
				currVertOffset2 = 3 * 4 * idx2;
				
				// retrieve vertices
				vertices.position = currVertOffset0;
				ax = vertices.readFloat(); ay = vertices.readFloat(); az = vertices.readFloat();
				vertices.position = currVertOffset1;
				bx = vertices.readFloat(); by = vertices.readFloat(); bz = vertices.readFloat();
				vertices.position = currVertOffset2;
				cx = vertices.readFloat(); cy = vertices.readFloat(); cz = vertices.readFloat();
				
				// retrieve uv's
				uvInd0 = 2 * 4 * idx0;
				// UVs take 2 floats (8 bytes) per vertex, so UV0 must hold one pair per position.
				uvInd1 = 2 * 4 * idx1;
				uvInd2 = 2 * 4 * idx2;
				texcoords.position = uvInd0;
				u0 = texcoords.readFloat(); v0 = texcoords.readFloat();
				texcoords.position = uvInd1;
				u1 = texcoords.readFloat(); v1 = texcoords.readFloat();
				texcoords.position = uvInd2;
				u2 = texcoords.readFloat(); v2 = texcoords.readFloat();
				
				// calculations
				e1x = bx - ax; e2x = cx - ax;
				// e1 and e2 are the triangle's edges from vertex a, and dv1/dv2 are the matching
				// UV deltas; solving e1 = T·dv1u + B·dv1v and e2 = T·dv2u + B·dv2v gives the T and
				// B computed below.
				e1y = by - ay; e2y = cy - ay;
				e1z = bz - az; e2z = cz - az;

				dv1u = u1 - u0; dv1v = v1 - v0;
				dv2u = u2 - u0; dv2v = v2 - v0;

				// This is the inverse of the UV-triangle determinant; when the three UVs are
				// collinear the determinant is 0 and, in double arithmetic, denom becomes
				// infinite.
				denom = 1.0/(dv1u * dv2v - dv2u * dv1v);
				tx = (dv2v * e1x - dv1v * e2x) * denom;
				ty = (dv2v * e1y - dv1v * e2y) * denom;
				tz = (dv2v * e1z - dv1v * e2z) * denom;

				btx = (dv1u * e2x - dv2u * e1x) * denom;
				bty = (dv1u * e2y - dv2u * e1y) * denom;
				btz = (dv1u * e2z - dv2u * e1z) * denom;
				
				// update face tangents
				tempB1Data.position = currVertOffset0;
				// The read-modify-write at each vertex's offset adds the face tangent to that
				// vertex's running sum; the position is reset before writing because reading
				// advanced it.
				bx0 = tempB1Data.readFloat(); by0 = tempB1Data.readFloat(); bz0 = tempB1Data.readFloat();
				tempB1Data.position = currVertOffset0;
				tempB1Data.writeFloat(bx0 + tx); tempB1Data.writeFloat(by0 + ty); tempB1Data.writeFloat(bz0 + tz);
				tempB1Data.position = currVertOffset1;
				bx0 = tempB1Data.readFloat(); by0 = tempB1Data.readFloat(); bz0 = tempB1Data.readFloat();
				tempB1Data.position = currVertOffset1;
				tempB1Data.writeFloat(bx0 + tx); tempB1Data.writeFloat(by0 + ty); tempB1Data.writeFloat(bz0 + tz);
				tempB1Data.position = currVertOffset2;
				bx0 = tempB1Data.readFloat(); by0 = tempB1Data.readFloat(); bz0 = tempB1Data.readFloat();
				tempB1Data.position = currVertOffset2;
				tempB1Data.writeFloat(bx0 + tx); tempB1Data.writeFloat(by0 + ty); tempB1Data.writeFloat(bz0 + tz);
				
				// update face bitangents
				tempB2Data.position = currVertOffset0;
				// The bitangent sums are accumulated in the same way.
				bx0 = tempB2Data.readFloat(); by0 = tempB2Data.readFloat(); bz0 = tempB2Data.readFloat();
				tempB2Data.position = currVertOffset0;
				tempB2Data.writeFloat(bx0 + btx); tempB2Data.writeFloat(by0 + bty); tempB2Data.writeFloat(bz0 + btz);
				tempB2Data.position = currVertOffset1;
				bx0 = tempB2Data.readFloat(); by0 = tempB2Data.readFloat(); bz0 = tempB2Data.readFloat();
				tempB2Data.position = currVertOffset1;
				tempB2Data.writeFloat(bx0 + btx); tempB2Data.writeFloat(by0 + bty); tempB2Data.writeFloat(bz0 + btz);
				tempB2Data.position = currVertOffset2;
				bx0 = tempB2Data.readFloat(); by0 = tempB2Data.readFloat(); bz0 = tempB2Data.readFloat();
				tempB2Data.position = currVertOffset2;
				tempB2Data.writeFloat(bx0 + btx); tempB2Data.writeFloat(by0 + bty); tempB2Data.writeFloat(bz0 + btz);
			}
			
			ByteArray data = new ByteArray();
			
			data.endian = Endian.LITTLE_ENDIAN;
			// For example, 3 vertices with handedness give 48 bytes.
			data.length = tangentIncrement*numVertices;
			
			// at this point, tempB1 contains the tangents and tempB2 contains the bitangents
			// finish math by crossing normal with tangent and creating determinant with bitangents
			for(i = 0; i < numVertices; ++i)
			{
				uint vertOffset = 12 * i;
				normals.position = vertOffset;
				nx = normals.readFloat(); ny = normals.readFloat(); nz = normals.readFloat();
				tempB1Data.position = vertOffset;
				bx0 = tempB1Data.readFloat(); by0 = tempB1Data.readFloat(); bz0 = tempB1Data.readFloat();
				
				tempB2Data.position = vertOffset;
				bx1 = tempB2Data.readFloat(); by1 = tempB2Data.readFloat(); bz1 = tempB2Data.readFloat();
				
				double dot = nx * bx0 + ny * by0 + nz * bz0;
				// Subtracting the normal's component makes the tangent perpendicular to the normal
				// before normalizing: with n=(0,0,1) and t=(1,0,0.5), dot is 0.5, d is (1,0,0),
				// its length is 1, and the tangent is (1,0,0).
				dx = bx0 - dot*nx; dy = by0 - dot*ny; dz = bz0 - dot*nz;
				double t1 = _root.Math.sqrt(dx*dx + dy*dy + dz*dz);
				double t1n = 1.0/t1;
				
				data.writeFloat(dx*t1n);
				data.writeFloat(dy*t1n);
				data.writeFloat(dz*t1n);
			
				// The sign compares n×t, built from the summed tangent, with the summed bitangent:
				// for n=(0,0,1) and t=(1,0,0.5) the cross product is (0,1,0), so a bitangent
				// (0,1,0) gives +1 and (0,-1,0) gives -1.
				if(handedness)
				{
					bx2 = ny * bz0 - nz * by0;
					by2 = nz * bx0 - nx * bz0;
					bz2 = nx * by0 - ny * bx0;
					dot = bx2 * bx1 + by2 * by1 + bz2 * bz1;
					data.writeFloat((dot < 0.0)? -1 : 1);
				}
			}
			
			// The returned array's position is left at its end; CreateGPUResources rewinds it
			// before interleaving.
			tempB1Data.clear();
			tempB1Data = null;
			
			tempB2Data.clear();
			tempB2Data = null;
			
			return data;
		}
		
		/// <summary>
		/// Needs positions, normals, UV0 and indices, which are all present only before
		/// CreateGPUResources; otherwise it returns false and keeps any existing tangents.
		/// </summary>
		public virtual bool GenerateTangents(bool handedness)
        {
			if(m_positions != null && m_normals != null && m_uvs0 != null && m_indices != null)
			{
				this.m_tangents = CreateTangentsByteArray(m_positions, m_normals, m_uvs0, m_indices, handedness);
			}
			else
			{
				return false;
			}

			return true;
		}
		
		// ---------------------------------
		// Bounding
		// ---------------------------------	
		
		public virtual AxisAlignedBoundingBox GetBBox()
		{
			return m_bbox;
		}
		
		// ---------------------------------
		// Disposal
		// ---------------------------------
		
		protected override void Delete()
		{
			// Clears any CPU streams that were never uploaded, then drops this object's reference
			// on the mesh.
			DeleteVertexData();

			if(m_mesh != null)
			{
				m_mesh.Release();
				m_mesh = null;
			}
			
			m_bbox = null;
		}
		
		// ---------------------------------
		// Protected methods
		// ---------------------------------	
		
		protected virtual uint AddVertexBufferComponents(Vector<string> vertexComponents)
		{
			// Sums the stream byte lengths and lists one component per present stream in the fixed
			// order positions, normals, UV0, UV1, tangents.
			uint numBytes = 0;

			if(m_positions != null)
			{
				numBytes += m_positions.length;
				vertexComponents.push("float3");
			}

			if(m_normals != null)
			{
				numBytes += m_normals.length;
				vertexComponents.push("float3");
			}
			
			if(m_uvs0 != null)
			{
				numBytes += m_uvs0.length;
				vertexComponents.push("float2");
			}

			if(m_uvs1 != null)
			{
				numBytes += m_uvs1.length;
				vertexComponents.push("float2");
			}

			if(m_tangents != null)
			{
				numBytes += m_tangents.length;
				vertexComponents.push("float3");
			}

			return numBytes;
		}

		protected virtual void WriteVertexBufferData(ByteArray data, uint i)
		{
			// Copies the next vertex from each present stream at its current read position, in the
			// same order as AddVertexBufferComponents; calling it out of vertex order, or without
			// first rewinding the streams, misaligns the buffer.
			if(m_positions != null)
			{
				data.writeFloat(m_positions.readFloat());
				data.writeFloat(m_positions.readFloat());
				data.writeFloat(m_positions.readFloat());
			}

			if(m_normals != null)
			{
				data.writeFloat(m_normals.readFloat());
				data.writeFloat(m_normals.readFloat());
				data.writeFloat(m_normals.readFloat());
			}

			if(m_uvs0 != null)
			{
				data.writeFloat(m_uvs0.readFloat());
				data.writeFloat(m_uvs0.readFloat());
			}

			if(m_uvs1 != null)
			{
				data.writeFloat(m_uvs1.readFloat());
				data.writeFloat(m_uvs1.readFloat());
			}

			if(m_tangents != null)
			{
				data.writeFloat(m_tangents.readFloat());
				data.writeFloat(m_tangents.readFloat());
				data.writeFloat(m_tangents.readFloat());
			}
		}
		
		private void DeleteVertexData()
		{
			// clear() also empties the caller-supplied ByteArrays, since the setters stored their
			// references.
			if(m_positions != null)
			{
				m_positions.clear();
				m_positions = null;
			}

			if(m_normals  != null)
			{
				m_normals.clear();
				m_normals = null;
			}

			if(m_uvs0     != null)
			{
				m_uvs0.clear();
				m_uvs0 = null;
			}

			if(m_uvs1     != null)
			{
				m_uvs1.clear();
				m_uvs1 = null;
			}

			if(m_tangents != null)
			{
				m_tangents.clear();
				m_tangents = null;
			}

			if(m_indices  != null)
			{
				m_indices.clear();
				m_indices = null;
			}
		}
    }

}
