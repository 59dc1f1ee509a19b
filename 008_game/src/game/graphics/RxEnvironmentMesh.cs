/*
 * Builds and draws a flat quad spanned by four corner points. The quad is split into a grid of
 * cells that matches the virtual texture's slice grid, and each cell is textured with its own
 * slice or with a region of a thumbnail. Callers set the corners with SetCornerPoints and then
 * call CreateMesh, which bakes the corner positions into a GPU vertex buffer and index buffer.
 * Moving the corners later has no effect until CreateMesh runs again. Render draws only the cells
 * inside the virtual texture's mapped grid range, with one two-triangle draw per cell, and Delete
 * releases the mesh and drops all references.
 */
using System;
using PlayScript;

using away3d;

using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.resources;
using engine.graphics.renderable;
using engine.graphics.camera;
using game.graphics;
using game.graphics.shader;

namespace game.graphics
{	
    ///////////////////////////////////////////////////////////////////////////
    // class RxEnvironmentMesh
    ///////////////////////////////////////////////////////////////////////////
    public class RxEnvironmentMesh : _root.Object, RxIRenderable
    {
		/// <summary>
		/// The corner vectors are allocated here so that SetCornerPoints can copy into them. The
		/// grid stays 0 by 0 until CreateMesh reads its size from the texture info.
		/// </summary>
		public RxEnvironmentMesh()
		{
			m_virtualTexture 	= null;
			m_cornerPos0 		= new RxVector4 ();
			m_cornerPos1 		= new RxVector4 ();
			m_cornerPos2 		= new RxVector4 ();
			m_cornerPos3 		= new RxVector4 ();
			m_gridWidth			= 0;
			m_gridHeight		= 0;
			// these are filled in at creation time:
			m_thumbnailRect     = new flash.geom.Rectangle(0.0, 0.0, 1.0, 1.0);
			m_shaderFamily = null;
			m_mesh = null;
		}

		//-----------------------------------------------------------
		// public virtual methods
		//-----------------------------------------------------------
        public virtual void Delete()
        {
            // make sure we don't hang on to expired resources
            m_virtualTexture 	= null;
			// This nulls the corner vectors, so SetCornerPoints must not be called on a deleted
			// object. Render returns early afterwards because m_mesh and m_virtualTexture are
			// null.
			m_cornerPos0 		= null;
			m_cornerPos1 		= null;
			m_cornerPos2 		= null;
			m_cornerPos3 		= null;
			m_gridWidth			= 0;
			m_gridHeight		= 0;
			m_thumbnailRect 	= null;
			m_shaderFamily 		= null;
			
			if (m_mesh != null)
			{
				m_mesh.Release();
				m_mesh = null;
			}
        }
        
        /// <summary>
        /// Copies the values rather than keeping the caller's vectors. Corners 0 and 1 are the two
        /// ends of the edge at row coordinate 0, and corners 2 and 3 are the ends at row coordinate
        /// 1. Going from corner 0 to corner 1 runs along the grid's x direction.
        /// </summary>
        public virtual void     SetCornerPoints(RxVector4 pos0, RxVector4 pos1, RxVector4 pos2, RxVector4 pos3)
        {
			m_cornerPos0.Copy(pos0);
			m_cornerPos1.Copy(pos1);
			m_cornerPos2.Copy(pos2);
			m_cornerPos3.Copy(pos3);
		}
        
        /// <summary>
        /// Cells share no vertices: each cell gets four of its own, so every cell can carry a full
        /// 0..1 uv range for its slice. A 4 by 2 grid gives 32 vertices of 5 doubles each (position
        /// xyz, then uv), which is 160 values, plus 48 indices. If either buffer fails to create,
        /// the mesh is released and m_mesh is left null, which Render treats as nothing to draw.
        /// </summary>
        public virtual void     CreateMesh(global::away3d.Stage3DProxy stage3DProxy, RxVirtualTexture virtualTexture, RxShaderFamilyEnvironment shaderFamily)
        {
			m_virtualTexture 	= virtualTexture;
			RxGigaTextureInfo info = virtualTexture.GetGigaTextureInfo (); // fetch the info block
			m_gridWidth 	= info.GetGridWidth ();
			m_gridHeight	= info.GetGridHeight ();
			m_shaderFamily	= shaderFamily;
			
			uint numVertices = 4 * m_gridWidth * m_gridHeight;
			_root.Vector<double> meshvertices = new _root.Vector<double>(5 * numVertices, true );
			
			/////////////////////////////////////////////////////////////
			// Calculate vertexdata
			/////////////////////////////////////////////////////////////
			double _inverseGridWidth = 1.0 / m_gridWidth;
			double _inverseGridHeight = 1.0 / m_gridHeight;
			
			uint index = 0;
			double xmin, xmax, y0, y1;
			double left0x, left0y, left0z, right0x, right0y, right0z;
			double left1x, left1y, left1z, right1x, right1y, right1z;
			for (uint texY = 0; texY < m_gridHeight; ++texY )
			{
				// y0 and y1 are the normalized bottom and top of this row; row 1 of 2 gives 0.5
				// and 1.0. They interpolate along corners 0 to 2 and 1 to 3 to find the row's edge
				// points, and xmin and xmax then interpolate between those edges, which blends all
				// four corners bilinearly.
				y0 = texY*_inverseGridHeight;
				y1 = y0+_inverseGridHeight;
				
				// left and right edge of the row at its lower border
				left0x  = m_cornerPos0.x + y0*(m_cornerPos2.x-m_cornerPos0.x);
				left0y  = m_cornerPos0.y + y0*(m_cornerPos2.y-m_cornerPos0.y);
				left0z  = m_cornerPos0.z + y0*(m_cornerPos2.z-m_cornerPos0.z);
				right0x = m_cornerPos1.x + y0*(m_cornerPos3.x-m_cornerPos1.x);
				right0y = m_cornerPos1.y + y0*(m_cornerPos3.y-m_cornerPos1.y);
				right0z = m_cornerPos1.z + y0*(m_cornerPos3.z-m_cornerPos1.z);
				
				// left and right edge of the row at its upper border
				left1x  = m_cornerPos0.x + y1*(m_cornerPos2.x-m_cornerPos0.x);
				left1y  = m_cornerPos0.y + y1*(m_cornerPos2.y-m_cornerPos0.y);
				left1z  = m_cornerPos0.z + y1*(m_cornerPos2.z-m_cornerPos0.z);
				right1x = m_cornerPos1.x + y1*(m_cornerPos3.x-m_cornerPos1.x);
				right1y = m_cornerPos1.y + y1*(m_cornerPos3.y-m_cornerPos1.y);
				right1z = m_cornerPos1.z + y1*(m_cornerPos3.z-m_cornerPos1.z);
				for (uint texX = 0; texX < m_gridWidth; ++texX)
				{			
					xmin = texX*_inverseGridWidth;
					xmax = xmin+_inverseGridWidth;
					
					// vertex 0: position, uv (0,0)
					meshvertices[index] 		= left0x + xmin * (right0x-left0x);
					meshvertices[index+1] 		= left0y + xmin * (right0y-left0y);
					meshvertices[index+2] 		= left0z + xmin * (right0z-left0z);
					meshvertices[index+3] 		= 0;
					meshvertices[index+4] 		= 0;
					
					// vertex 1: position, uv (1,0)
					meshvertices[index+5] 		= left0x + xmax * (right0x-left0x);
					meshvertices[index+6] 		= left0y + xmax * (right0y-left0y);
					meshvertices[index+7] 		= left0z + xmax * (right0z-left0z);
					meshvertices[index+8] 		= 1;
					meshvertices[index+9] 		= 0;
					
					// vertex 2: position, uv (0,1)
					meshvertices[index+10] 		= left1x + xmin * (right1x-left1x);
					meshvertices[index+11] 		= left1y + xmin * (right1y-left1y);
					meshvertices[index+12] 		= left1z + xmin * (right1z-left1z);
					meshvertices[index+13] 		= 0;
					meshvertices[index+14] 		= 1;
					
					// vertex 3: position, uv (1,1)
					meshvertices[index+15] 		= left1x + xmax * (right1x-left1x);
					meshvertices[index+16] 		= left1y + xmax * (right1y-left1y);
					meshvertices[index+17] 		= left1z + xmax * (right1z-left1z);
					meshvertices[index+18] 		= 1;
					meshvertices[index+19] 		= 1;
					
					// The step of 20 is 4 vertices times 5 values, matching the float3, float2
					// layout declared when the vertex buffer is created.
					index 	+= 20;
				}
			}
			
			uint numTriangleVertices = 6 * m_gridWidth * m_gridHeight;
			_root.Vector<uint> indices = new _root.Vector<uint>(numTriangleVertices, true);
			// Create index data: we loop from left to right and from the bottom up:
			index = 0;
			for (uint texY = 0; texY < m_gridHeight; ++texY )
			{
				for (uint texX = 0; texX < m_gridWidth; ++texX )
				{			
					// Cells follow the same order as in the vertex loop, with four vertices per
					// cell; cell (2,1) in a 4-wide grid starts at vertex 4*(1*4+2)=24. Triangles
					// (0,1,2) and (2,1,3) cover the cell, and Render relies on each cell owning
					// exactly six consecutive indices.
					uint firstVertex = 4 * (texY * m_gridWidth + texX );
					indices[index] 		= firstVertex;
					indices[index+1] 	= firstVertex + 1;
					indices[index+2] 	= firstVertex + 2;
					indices[index+3] 	= firstVertex + 2;
					indices[index+4] 	= firstVertex + 1;
					indices[index+5] 	= firstVertex + 3;
					
					index += 6;
				}
			}

			// Create the mesh
            m_mesh = new RxMesh(null, null);

			// Setup vertex buffer
			RxGPUVertexBuffer vertexBuffer = m_mesh.GetVertexBuffer();
			if (!vertexBuffer.Create(stage3DProxy, (int)(numVertices), _root.Vector_fn.Vector<string>(_root.Array_fn.Array((object)new string[]{ "float3", "float2" })), false))
			{
				m_mesh.Release();
				m_mesh = null;
				return;
			}
			
			// upload the buffered data
			vertexBuffer.UploadFromVector( meshvertices, 0, 0 );
			
			// Setup Index buffer
            RxGPUIndexBuffer indexBuffer = m_mesh.GetIndexBuffer();
            if (!indexBuffer.Create(stage3DProxy, (int)(numTriangleVertices )))
            {
                m_mesh.Release();
                m_mesh = null;
                return;
            }
            
            indexBuffer.UploadFromVector(indices);
            
			// This runs only after both buffers have been created and uploaded.
			m_mesh.PrepareForBinding(stage3DProxy, null);
		}

        //---------------------------------------------------------------
        // implementation of the RxIRenderable interface:
        public virtual bool     IsSkinned()
        {
            return false;
        }
        
        public virtual bool     IsTranslucent(uint passIndex)
        {
			return false;
        }

        public virtual void     Render(global::away3d.Stage3DProxy stage3DProxy, uint permutation, uint passIndex, RxCamera3D camera)
        {
			if (m_virtualTexture == null || m_mesh == null)
			{
				return; // nothing to render
			}
			
			// ONE/ZERO blending makes each cell overwrite the target, and the mask leaves the
			// alpha channel untouched; this fits IsTranslucent returning false.
			stage3DProxy.SetBlendFactors(Stage3DProxy.BLEND_FACTOR_ONE, Stage3DProxy.BLEND_FACTOR_ZERO);
			// The draw loop below runs only if SetupConstants, BindResources and the mesh bind all
			// succeed. They are called in that order and evaluation stops at the first failure.
			stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGB);
          
			// prepare shaders, constants, etc...
			if (m_shaderFamily.SetupConstants(stage3DProxy, permutation, null) &&
				m_shaderFamily.BindResources(stage3DProxy, permutation, null) &&
				m_mesh.Bind( 0, uint.MaxValue) /*stream mask using all - only need the first stream*/)
			{
				uint fragmentRegUsage 	= m_shaderFamily.GetFragmentShaderRegUsage(permutation);
				// The mapped range is half-open: only cells with X0 <= texX < X1 and Y0 <= texY <
				// Y1 are drawn.
				uint xStart 			= (uint)m_virtualTexture.GetMappedGridX0();
				uint yStart   			= (uint)m_virtualTexture.GetMappedGridY0();
				uint xEnd  			    = (uint)m_virtualTexture.GetMappedGridX1();
				uint yEnd    		    = (uint)m_virtualTexture.GetMappedGridY1();
				
				// set certain texture sampler states:
				stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR);
		
				for (uint texY=yStart; texY < yEnd; ++texY)
				{
					// Index offset of the first drawn cell in this row, using the
					// six-indices-per-cell layout from CreateMesh. Row 1 with xStart 2 in a 4-wide
					// grid gives 36, and the inner loop adds 6 per cell.
					uint startIndex = 6 * (texY * m_gridWidth + xStart );
					for( uint texX=xStart; texX < xEnd; ++texX, startIndex += 6 )
					{
						// When bit 16 of the fragment register usage is clear, no texture is bound
						// for the cell and it is drawn with whatever texture is already bound.
						if ((fragmentRegUsage & ((uint)1 << 16)) != 0) // right now, all shaders just bind fragment texture register 0...
						{
							
							// try to bind the texture slice...
							RxGPUTexture2D texture = m_virtualTexture.GetSliceColorTexture(texX,texY);
							// A loaded slice uses its full 0..1 uv range, so a null rect is
							// passed. Otherwise the cell falls back to the thumbnail, and the
							// shader receives the sub-rectangle of the thumbnail that covers this
							// cell, written into the reused m_thumbnailRect.
							if (texture != null && texture.IsReady())
							{
								// need to overwrite the texture coordinate rect:
								m_shaderFamily.SetTexcoordRectShaderConst( stage3DProxy, null);
							}
							else
							{
								// fetch the thumbnail
								texture = m_virtualTexture.GetThumbnailTexture();
								m_virtualTexture.GetThumbnailTextureRect(m_thumbnailRect, texX, texY);
								// need to overwrite the texture coordinate rect:
								m_shaderFamily.SetTexcoordRectShaderConst( stage3DProxy, m_thumbnailRect);
							}
							if (texture == null)
							{
								// With neither a slice nor a thumbnail, the cell is not drawn; the
								// loop increment still advances startIndex.
								continue;
							}
							
							// bind the texture slot
							stage3DProxy.SetTexture(0, texture);
							
							// per texture mip filter state:
							if (texture.m_mipFilter != 0)
							{
								stage3DProxy.SetSamplerState(0, Stage3DProxy.SAMPLER_FILTER_LINEAR | texture.m_mipFilter);
							}
						}
						
						// draw the triangles
						stage3DProxy.DrawTriangles((int)startIndex, 2);
					}
				}
			}
        }

		//-----------------------------------------------------------
		// protected member data.
		//-----------------------------------------------------------
		
		private RxVirtualTexture 			m_virtualTexture;
		/// <summary>
		/// The corners are in SetCornerPoints order and are read only while CreateMesh builds the
		/// vertices.
		/// </summary>
		private RxVector4     	 			m_cornerPos0;
		private RxVector4     	 			m_cornerPos1;
		private RxVector4     	 			m_cornerPos2;
		private RxVector4     	 			m_cornerPos3;
		private uint     	 				m_gridWidth;
		private uint     	 				m_gridHeight;
		/// <summary>
		/// Scratch rectangle that Render reuses for every thumbnail lookup instead of allocating
		/// one per cell.
		/// </summary>
		private flash.geom.Rectangle		m_thumbnailRect;
		private RxShaderFamilyEnvironment	m_shaderFamily;
		private RxMesh           			m_mesh;
    }
} // package game.graphics
