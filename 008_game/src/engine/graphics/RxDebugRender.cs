/*
 * Draws solid-color debug shapes: three axis arrows, a unit cube and a sphere of radius 1. The
 * constructor builds every mesh on the GPU and starts loading one shader pair. Each Draw method
 * binds that shader, writes the world matrix, view-projection matrix and viewport scale/offset
 * into vertex constants, puts a color into fragment constant 0, and draws only if the mesh binds.
 * The constructor does not wait for the shader load, and ShaderLoadComplete does nothing.
 */
using System;
using _root;
using away3d;
using engine.graphics.camera;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.math;

namespace engine.graphics
{
	using Object = _root.Object;
	
	#region using

	#endregion //using

	public class RxDebugRender : Object
	{
		
		//--------------------------------------
		//  Methods
		//--------------------------------------

		public RxDebugRender(Stage3DProxy stage3DProxy)
		{
			CreateAxesMesh(stage3DProxy);
			CreateCubeMesh(stage3DProxy);
			CreateSphereMesh(stage3DProxy);
			
			// RGBA values with alpha 1: red for x, green for y and blue for z.
			m_xAxisColor = new RxVector4(1, 0, 0, 1);
			m_yAxisColor = new RxVector4(0, 1, 0, 1);
			m_zAxisColor = new RxVector4(0, 0, 1, 1);
			
			m_debugShader = new RxGPUShaderProgram();
			m_debugShader.LoadShaders(stage3DProxy, "debug_render.vsh", "filter_solid_color.psh",
				new Action<RxGPUShaderProgram, object>(ShaderLoadComplete), null);
		}
		
		/// <summary>
		/// Vertex constants are laid out as registers 0-3 for the world matrix (transposed on
		/// write), 4-7 for the camera's already-transposed view-projection, and 8 for the viewport
		/// scale/offset. That makes 9 registers bound.
		/// </summary>
		public virtual void DrawAxes(Stage3DProxy stage3DProxy, RxCamera3D camera, RxMatrix4x4 worldMatrix)
		{
			stage3DProxy.SetShaderProgram(m_debugShader);
			var vertexBuffer = stage3DProxy.vsConstBuffer;
			var fragBuffer = stage3DProxy.fsConstBuffer;
			vertexBuffer.SetMatrix4x4Transposed(0, worldMatrix);
			vertexBuffer.SetMatrix4x4(4, camera.GetViewProjMatrixTransposed());
			vertexBuffer.SetVector4(8, camera.GetViewportScaleOffset());
			vertexBuffer.BindForVertexShader(stage3DProxy, 0, 9);
			fragBuffer.SetVector4(0, m_xAxisColor);
			fragBuffer.BindForFragmentShader(stage3DProxy, 0, 1);

			// The three axes share the vertex constants, and only the fragment color changes
			// between draws. Each mesh whose Bind fails is skipped without affecting the others.
			if (m_xAxisMesh.Bind())
			{
				stage3DProxy.DrawTriangles(0, (int) m_xAxisMesh.GetNumTriangles());
			}

			// The new color must be bound again before the draw; otherwise this axis would be
			// drawn red.
			fragBuffer.SetVector4(0, m_yAxisColor);
			fragBuffer.BindForFragmentShader(stage3DProxy, 0, 1);

			if (m_yAxisMesh.Bind())
			{
				stage3DProxy.DrawTriangles(0, (int) m_yAxisMesh.GetNumTriangles());
			}

			fragBuffer.SetVector4(0, m_zAxisColor);
			fragBuffer.BindForFragmentShader(stage3DProxy, 0, 1);

			if (m_zAxisMesh.Bind())
			{
				stage3DProxy.DrawTriangles(0, (int) m_zAxisMesh.GetNumTriangles());
			}
		}

		/// <summary>
		/// Uses the same constant layout as DrawAxes, but with the caller's color.
		/// </summary>
		public virtual void DrawCube(Stage3DProxy stage3DProxy, RxCamera3D camera, RxMatrix4x4 worldMatrix,
			RxVector4 color)
		{
			stage3DProxy.SetShaderProgram(m_debugShader);
			var vertexBuffer = stage3DProxy.vsConstBuffer;
			var fragBuffer = stage3DProxy.fsConstBuffer;
			vertexBuffer.SetMatrix4x4Transposed(0, worldMatrix);
			vertexBuffer.SetMatrix4x4(4, camera.GetViewProjMatrixTransposed());
			vertexBuffer.SetVector4(8, camera.GetViewportScaleOffset());
			vertexBuffer.BindForVertexShader(stage3DProxy, 0, 9);
			fragBuffer.SetVector4(0, color);
			fragBuffer.BindForFragmentShader(stage3DProxy, 0, 1);

			if (m_cubeMesh.Bind())
			{
				stage3DProxy.DrawTriangles(0, (int)m_cubeMesh.GetNumTriangles());
			}
		}

		/// <summary>
		/// Uses the same constant layout as DrawAxes, with the caller's color.
		/// </summary>
		public virtual void DrawSphere(Stage3DProxy stage3DProxy, RxCamera3D camera, RxMatrix4x4 worldMatrix, RxVector4 color)
		{
			stage3DProxy.SetShaderProgram(m_debugShader);
			var vertexBuffer = stage3DProxy.vsConstBuffer;
			var fragBuffer = stage3DProxy.fsConstBuffer;
			vertexBuffer.SetMatrix4x4Transposed(0, worldMatrix);
			vertexBuffer.SetMatrix4x4(4, camera.GetViewProjMatrixTransposed());
			vertexBuffer.SetVector4(8, camera.GetViewportScaleOffset());
			vertexBuffer.BindForVertexShader(stage3DProxy, 0, 9);
			fragBuffer.SetVector4(0, color);
			fragBuffer.BindForFragmentShader(stage3DProxy, 0, 1);


			if (m_sphereMesh.Bind())
			{
				stage3DProxy.DrawTriangles(0, (int) m_sphereMesh.GetNumTriangles());
			}
		}



		
		//--------------------------------------
		//  Private / Protected Methods
		//--------------------------------------	
		
		private void CreateAxesMesh(Stage3DProxy stage3DProxy)
		{
			      // Each arrow has 9 vertices: a tip at the origin, a 0.2-wide square at 0.25
			      // along the axis, and another at 1.0. Together they form a pyramid joined to a
			      // box shaft.
			      var xAxisVertices = new Vector<double>(new [] {
				0, 0, 0,
				0.250000, -0.100000, -0.100000,
				0.250000,  0.100000, -0.100000,
				0.250000, -0.100000,  0.100000,
				0.250000,  0.100000,  0.100000,
				1.000000, -0.100000, -0.100000,
				1.000000,  0.100000, -0.100000,
				1.000000, -0.100000,  0.100000,
				1.000000,  0.100000,  0.100000
			});
			
			// The same arrow along y. Corner order follows the cyclic swap x to y to z, which lets
			// all three arrows share one index list.
			var yAxisVertices = new Vector<double>(new [] {
				0, 0, 0,
				-0.100000,  0.250000, -0.100000,
				-0.100000,  0.250000,  0.100000,
				 0.100000,  0.250000, -0.100000,
				 0.100000,  0.250000,  0.100000,
				-0.100000,  1.000000, -0.100000,
				-0.100000,  1.000000,  0.100000,
				 0.100000,  1.000000, -0.100000,
				 0.100000,  1.000000,  0.100000
			});
			
			// The same arrow along z, following the same cyclic corner order.
			var zAxisVertices = new Vector<double>(new [] {
				0, 0, 0,
				-0.100000, -0.100000,  0.250000,
				 0.100000, -0.100000,  0.250000,
				-0.100000,  0.100000,  0.250000,
				 0.100000,  0.100000,  0.250000,
				-0.100000, -0.100000,  1.000000,
				 0.100000, -0.100000,  1.000000,
				-0.100000,  0.100000,  1.000000,
				 0.100000,  0.100000,  1.000000
			});
			
			// Each buffer holds 9 vertices in a single float3 stream, one per axis.
			var xVertexBuffer = new RxGPUVertexBuffer();
			xVertexBuffer.Create(stage3DProxy, 9, new Vector<string>(new[] { "float3" }), false);
			var yVertexBuffer = new RxGPUVertexBuffer();
			yVertexBuffer.Create(stage3DProxy, 9, new Vector<string>(new[] { "float3" }), false);
			var zVertexBuffer = new RxGPUVertexBuffer();
			zVertexBuffer.Create(stage3DProxy, 9, new Vector<string>(new[] { "float3" }), false);
			
			xVertexBuffer.UploadFromVector(xAxisVertices, 0, 0);
			yVertexBuffer.UploadFromVector(yAxisVertices, 0, 0);
			zVertexBuffer.UploadFromVector(zAxisVertices, 0, 0);
			// 42 indices make 14 triangles: 4 from the tip to the square at 0.25, 8 for the
			// shaft's four sides and 2 for the cap at 1.0.
			var indices = new Vector<uint>(new uint[] { 0, 2, 1, 0, 4, 2, 0, 3, 4, 0, 1, 3, 1, 5, 3, 7, 3, 5, 3, 7, 4, 8, 
				4, 7, 4, 8, 2, 6, 2, 8, 2, 6, 1, 5, 1, 6, 5, 6, 7, 8, 7, 6 });
			var indexBuffer = new RxGPUIndexBuffer();
			// The count must match the 42 entries uploaded next.
			indexBuffer.Create(stage3DProxy, 42);
			indexBuffer.UploadFromVector(indices);
			
			m_xAxisMesh = new RxMesh(xVertexBuffer, indexBuffer);
			m_yAxisMesh = new RxMesh(yVertexBuffer, indexBuffer);
			m_zAxisMesh = new RxMesh(zVertexBuffer, indexBuffer);
			Vector<uint> streamFormat = new Vector<uint>(new uint[] { 1 });
			m_xAxisMesh.PrepareForBinding(stage3DProxy, streamFormat);
			m_yAxisMesh.PrepareForBinding(stage3DProxy, streamFormat);
			m_zAxisMesh.PrepareForBinding(stage3DProxy, streamFormat);
			xVertexBuffer.Release();
			xVertexBuffer = null;
			yVertexBuffer.Release();
			yVertexBuffer = null;
			zVertexBuffer.Release();
			zVertexBuffer = null;
			indexBuffer.Release();
			indexBuffer = null;
		}

		private void CreateCubeMesh(Stage3DProxy stage3DProxy)
		{
			m_cubeMesh = new RxMesh(null, null);

			// The corners at plus or minus 0.5 give a unit cube centered on the origin. The vertex
			// index is x + 2y + 4z, where each term is 1 for +0.5; for example, vertex 5 is (0.5,
			// -0.5, 0.5).
			var vertices = new Vector<double>(new[]
				{
					-0.5, -0.5, -0.5,
					0.5, -0.5, -0.5,
					-0.5, 0.5, -0.5,
					0.5, 0.5, -0.5,
					-0.5, -0.5, 0.5,
					0.5, -0.5, 0.5,
					-0.5, 0.5, 0.5,
					0.5, 0.5, 0.5
				});
			var vertexBuffer = m_cubeMesh.GetVertexBuffer();
			vertexBuffer.Create(stage3DProxy, 8, new Vector<string>(new[] { "float3" }), false);
			vertexBuffer.UploadFromVector(vertices, 0, 0);

			// 36 indices make 12 triangles, two per face.
			var indices = new Vector<uint>(new uint[]
				{
					3, 0, 1, 0, 3, 2, 7, 2, 3, 2, 7, 6, 5, 6, 7, 6, 5, 4, 1, 4, 5, 4, 1, 0, 2, 4, 0, 4, 2, 6, 1, 7, 3, 7, 1, 5
				});
			var indexBuffer = m_cubeMesh.GetIndexBuffer();
			indexBuffer.Create(stage3DProxy, 36);
			indexBuffer.UploadFromVector(indices);

			m_cubeMesh.PrepareForBinding(stage3DProxy, new Vector<uint>(new uint[] { 1 }));
		}

		private void CreateSphereMesh(Stage3DProxy stage3DProxy)
		{
			m_sphereMesh = new RxMesh(null, null);

			// The seam column and both pole rows are duplicated, so the grid has 33 x 17 = 561
			// vertices, or 1683 doubles.
			uint numSlices = 32;
			uint numStacks = 16;

			uint numVertices = (numSlices + 1)*(numStacks + 1);
			var vertices = new Vector<double>(3*numVertices, true);
			double dSlice = 1.0f/numSlices;
			double dStack = 1.0f/numStacks;
			double dTheta, dz, dzRing, dx, dy;
			uint i, j;
			uint vert = 0;
			for (i = 0; i <= numStacks; ++i)
			{
				// The stack angle runs from 0 to pi. dz is the ring radius (sin), and dzRing is
				// the height (cos), going from +1 to -1.
				dTheta = System.Math.PI*i*dStack;
				dz = System.Math.Sin(dTheta);
				dzRing = System.Math.Cos(dTheta);
				for (j = 0; j <= numSlices; ++j)
				{
					// The slice angle runs from 0 to 2 pi, so j = 32 repeats j = 0 and closes the
					// seam.
					dTheta = System.Math.PI*2*j*dSlice;
					dx = System.Math.Sin(dTheta);
					dy = System.Math.Cos(dTheta);

					// x = cos(phi) * r, y = sin(phi) * r, z = cos(theta), so every vertex lies at
					// radius 1.
					vertices[vert] = dy*dz;
					vertices[vert + 1] = dx*dz;
					vertices[vert + 2] = dzRing;
					vert += 3;
				}
			}
			var vertexBuffer = m_sphereMesh.GetVertexBuffer();
			vertexBuffer.Create(stage3DProxy, (int) numVertices, new Vector<string>(new[] {"float3"}), false);
			vertexBuffer.UploadFromVector(vertices, 0, 0);

			// Six indices per grid quad: 6 x 16 x 32 = 3072.
			uint numIndices = 6u*numStacks*numSlices;
			var indices = new Vector<uint>(numIndices, true);
			vert = 0;
			for (i = 0; i < numStacks; ++i)
			{
				for (j = 0; j < numSlices; ++j)
				{
					// The row stride is numSlices + 1 = 33. Each quad is split into triangles
					// (a+1, c, a) and (c, a+1, c+1), where a = i*33 + j and c = a + 33. For i = 0,
					// j = 0 this gives 1, 33, 0 and 33, 1, 34.
					indices[vert] = i*(numSlices + 1) + j + 1;
					indices[vert + 1] = (i + 1)*(numSlices + 1) + j;
					indices[vert + 2] = i*(numSlices + 1) + j;
					indices[vert + 3] = (i + 1)*(numSlices + 1) + j;
					indices[vert + 4] = i*(numSlices + 1) + j + 1;
					indices[vert + 5] = (i + 1)*(numSlices + 1) + j + 1;
					vert += 6;
				}
			}
			var indexBuffer = m_sphereMesh.GetIndexBuffer();
			indexBuffer.Create(stage3DProxy, (int)numIndices);
			indexBuffer.UploadFromVector(indices);

			m_sphereMesh.PrepareForBinding(stage3DProxy, new Vector<uint>(new uint[] { 1 }));
		}

		private void ShaderLoadComplete(RxGPUShaderProgram shaderProgram, object @params)
		{
		}

		//--------------------------------------
		//  Private / Protected Properties
		//--------------------------------------
		private RxMesh m_xAxisMesh;
		private RxMesh m_yAxisMesh;
		private RxMesh m_zAxisMesh;

		private RxVector4 m_xAxisColor;
		private RxVector4 m_yAxisColor;
		private RxVector4 m_zAxisColor;

		private RxMesh m_cubeMesh;
		private RxMesh m_sphereMesh;

		private RxGPUShaderProgram m_debugShader;

	} // public class RxDebugRender 

} // package engine.graphics
