/*
 * Builds a sphere mesh around the origin, scaled outward by a factor above 1, and draws it for a
 * point light through a shader family. CreateMesh must run before the shader setters, which write
 * into pass 0 of the mesh's material. Render hands the light to the family and draws only when
 * both constants and resources are set up.
 */
using PlayScript;

using PlayScript.Expando;
using _root;

using away3d;



using engine.core;
using engine.math;
using engine.graphics.material;
using engine.graphics.camera;
using engine.graphics.shader;
using flash.display;
using flash.events;
using flash.geom;
using flash.utils;
using flash.ui;

namespace engine
{
	namespace graphics
	{
		namespace lighting
		{
			public class RxPointLightMesh : Object
			{
				private Mesh m_mesh;
				private double m_scale = double.NaN;
				private RxShaderFamilyPointLightBase m_shaderFamily;
				private uint m_shaderFeatures;

				public RxPointLightMesh()
				{
					m_mesh = null;
					m_scale = 0.0;
					m_shaderFamily = null;
					m_shaderFeatures = 0;
				}

				public virtual void CreateMesh(Stage3DProxy stage3DProxy, uint subdivs)
				{
					// Stacks sweep phi around a full circle and slices sweep theta over a half
					// circle. Subdivs 4 gives an 8-by-4 grid with 9×5 = 45 vertices, each stored
					// as three little-endian floats.
					uint numStacks = 2 * subdivs;
					uint numSlices = subdivs;

					uint numVertices = (numStacks + 1) * (numSlices + 1);

					ByteArray vertices = new ByteArray();
					vertices.endian = Endian.LITTLE_ENDIAN;
					vertices.length = 3 * 4 * numVertices;

					double dPhi = 1.0 / numStacks, dTheta = 1.0 / numSlices;

					// For subdivs 4, tan(π/8) ≈ 0.414 and tan(π/4) = 1, which give normalizers of
					// about 1.16 and 1.73, so every vertex sits at a radius of about 1.73.
					double nPhi = Math.tan(Math.PI * dPhi);
					double nTheta = Math.tan(Math.PI * dTheta);
					double nx_xy = Math.sqrt(2.0 * nPhi * nPhi + 1.0);	// Normalizer for XY
					double nx_yz = Math.sqrt(2.0 * nTheta * nTheta + 1.0);	// Normalizer for YZ

					m_scale = RxMath.MaxNumber(nx_xy, nx_yz);

					for (uint t = 0; t <= numSlices; ++t)
					{
						double theta = Math.PI * t * dTheta;
						double sinTheta = Math.sin(theta), cosTheta = Math.cos(theta);

						for (uint p = 0; p <= numStacks; ++p)
						{
							double phi = 2 * Math.PI * p * dPhi;
							double sinPhi = Math.sin(phi), cosPhi = Math.cos(phi);
							double nx = cosPhi * sinTheta, ny = sinPhi * sinTheta, nz = cosTheta;

							nx *= m_scale;
							ny *= m_scale;
							nz *= m_scale;

							vertices.writeFloat((float)nx);
							vertices.writeFloat((float)ny);
							vertices.writeFloat((float)nz);
						}
					}

					// Each grid quad makes two triangles of three indices. The indices are written
					// as 16-bit shorts, so the vertex count (2s+1)(s+1) must fit in 16 bits.
					uint numTriIndices = 6 * numSlices * numStacks;
					ByteArray indices = new ByteArray();
					indices.endian = Endian.LITTLE_ENDIAN;
					indices.length = 2 * numTriIndices;

					for (uint iSlice = 0; iSlice < numSlices; ++iSlice)
					{
						for (uint iStack = 0; iStack < numStacks; ++iStack)
						{
							// Grid vertex (slice, stack) has index slice*(numStacks+1)+stack,
							// matching the write order above; each quad joins neighbouring stacks
							// of two adjacent slices.
							indices.writeShort((int)((iSlice + 0) * (numStacks + 1) + iStack + 1));
							indices.writeShort((int)((iSlice + 1) * (numStacks + 1) + iStack + 0));
							indices.writeShort((int)((iSlice + 0) * (numStacks + 1) + iStack + 0));

							indices.writeShort((int)((iSlice + 1) * (numStacks + 1) + iStack + 0));
							indices.writeShort((int)((iSlice + 0) * (numStacks + 1) + iStack + 1));
							indices.writeShort((int)((iSlice + 1) * (numStacks + 1) + iStack + 1));
						}
					}

					SubGeometry subGeometry = new SubGeometry();
					subGeometry.SetVertexPositions(vertices, 0, 0, 0, 1, 1, 1);
					subGeometry.SetIndices(indices);
					subGeometry.CreateGPUResources(stage3DProxy);

					RxMaterial material = new RxMaterial(null);
					m_mesh = new Mesh(material);
					m_mesh.addSubGeometry(subGeometry);
					// Release comes only after the mesh has been handed the geometry.
					subGeometry.Release();
				}

				public virtual void SetShaderFamily(RxShaderFamilyPointLightBase shaderFamily)
				{
					var mat = m_mesh.material;
					var pass = mat.GetPass(0);
					pass.SetShaderFamily(shaderFamily);
					m_shaderFamily = shaderFamily;
				}

				public virtual RxShaderFamilyPointLightBase GetShaderFamily()
				{
					return m_shaderFamily;
				}

				public virtual void SetShaderFeatures(uint shaderFeatures)
				{
					var mat = m_mesh.material;
					var pass = mat.GetPass(0);
					pass.SetShaderFeatures(shaderFeatures);
					m_shaderFeatures = shaderFeatures;
				}

				public virtual uint GetShaderFeatures()
				{
					return m_shaderFeatures;
				}

				public virtual Mesh GetMesh()
				{
					return m_mesh;
				}

				public virtual void Render(Stage3DProxy stage3DProxy, RxPointLight pointLight, RxCamera3D camera, uint permutation)
				{
					// Does nothing until both the mesh and a shader family are set.
					if (m_mesh == null || m_shaderFamily == null)
						return;

					m_shaderFamily.SetPointLight(pointLight);

					var subMesh = m_mesh.subMeshes[0];

					// Resources are bound only if constants were set up, and the draw covers every
					// triangle of the mesh starting from index 0.
					if (m_shaderFamily.SetupConstants(stage3DProxy, permutation, subMesh) &&
						m_shaderFamily.BindResources(stage3DProxy, permutation, subMesh))
					{
						stage3DProxy.DrawTriangles(0, (int)subMesh.mesh.GetNumTriangles());
					}
				}
			}
		}
	}
}
