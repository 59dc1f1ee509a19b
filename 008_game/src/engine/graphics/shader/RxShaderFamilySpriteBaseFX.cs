using away3d;
using engine.resource;
using engine.graphics.material;
using engine.graphics.resources;
using engine.math;

namespace engine.graphics.shader
{
	public class  RxShaderFamilySpriteBaseFX : RxShaderFamilyBaseFX
	{
		
		
		/// <summary>
		/// Set by copying, so the caller's vector stays independent.
		/// </summary>
		protected RxVector4	m_position;											// owned by 'RxShaderFamily*' instance
																				// this pointer is assumed to be set only when used from the renderable parent which implements 'RxIRenderable'
		protected RxVector4	m_dimensionConst;										// owned by 'RxShaderFamily*' instance

		public RxShaderFamilySpriteBaseFX(Stage3DProxy stage3DProxy, int lod)
			: base(stage3DProxy,lod)
		{
			m_position = new RxVector4((double)(  0.0),(double)(  0.0),(double)(  0.0),(double)(  1.0));
			// Packs sprite width in x, height in y and depth bias in z of one vector.
			m_dimensionConst = new RxVector4((double)(  0.0),(double)(  0.0),(double)(  0.0),(double)(  0.0));
		}

		/*virtual*/ public virtual void SetPosition(RxVector4 pos)
		{
			m_position.Copy(pos);
		}

		/*virtual*/ public virtual RxVector4 GetPosition()
		{
			return m_position;
		}

		/*virtual*/ public virtual void SetWidth(double width)
		{
			m_dimensionConst.x = (float)width;
		}

		/*virtual*/ public virtual double GetWidth()
		{
			return m_dimensionConst.x;
		}

		/*virtual*/ public virtual void SetHeight(double height)
		{
			m_dimensionConst.y = (float)height;
		}

		/*virtual*/ public virtual double GetHeight()
		{
			return m_dimensionConst.y;
		}

		/*virtual*/ public virtual void SetDepthBias(double depthBias)
		{
			m_dimensionConst.z = (float)depthBias;
		}

		/*virtual*/ public virtual double GetDepthBias()
		{
			return m_dimensionConst.z;
		}
	}
}
