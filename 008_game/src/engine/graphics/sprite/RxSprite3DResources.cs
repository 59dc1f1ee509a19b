/*
 * Builds the GPU geometry that sprite rendering shares: four vertices whose first two values span
 * -0.5 to +0.5 and whose last two span 0 to 1, indexed as two triangles, plus a slot for the
 * shader family that RxSprite3D.Render requires.
 */
using _root;
using PlayScript;
using engine.graphics.renderable;
using engine.graphics.resources;
using engine.graphics.shader;
using away3d;

namespace engine.graphics.sprite
{
	public class RxSprite3DResources : _root.Object
	{		
		public RxSprite3DResources(Stage3DProxy stage3DProxy)
		{
			m_renderable = new RxRenderableVertexBuffer();
			RxMesh mesh = m_renderable.GetMesh();
			
			Vector<double> vertices = Vector_fn.Vector<double>(new double[] {
                -0.5, +0.5, 0, 0,
                +0.5, +0.5, 1, 0,
                -0.5, -0.5, 0, 1,
                +0.5, -0.5, 1, 1});
			
			RxGPUVertexBuffer vertexBuffer = mesh.GetVertexBuffer();
			
			vertexBuffer.Create(stage3DProxy, 4, Vector_fn.Vector<string>(Array_fn.Array(new string[] {"float4"})), false);
			vertexBuffer.UploadFromVector(vertices, 0, 0);
			
			// Triangles 0,1,2 and 2,1,3 share the edge between vertices 1 and 2, so six indices
			// cover all four vertices.
			Vector<uint> indices = Vector_fn.Vector<uint>(new int[] {0, 1, 2, 2, 1, 3});
			
			RxGPUIndexBuffer indexBuffer = mesh.GetIndexBuffer();
			
			indexBuffer.Create(stage3DProxy, 6);
			indexBuffer.UploadFromVector(indices);
			
			mesh.PrepareForBinding(stage3DProxy, Vector_fn.Vector<uint>(Array_fn.Array(new int[] {1})));
			// Stays null until SetShaderFamily is called; while it is null, RxSprite3D.Render logs
			// an error and draws nothing.
			m_shaderFamily = null;
		}

        public virtual RxRenderableVertexBuffer GetRenderable()
        {
            return m_renderable;
        }

        public virtual void SetShaderFamily(RxShaderFamilySpriteBaseFX shaderFamily)
        {
            m_shaderFamily = shaderFamily;
        }

        public virtual RxShaderFamilySpriteBaseFX GetShaderFamily()
        {
            return m_shaderFamily;
        }
		
		RxRenderableVertexBuffer m_renderable;
        RxShaderFamilySpriteBaseFX m_shaderFamily;
	}
}
