using System;
using _root;
using Object = _root.Object;
using away3d;
using engine.core;
using engine.resource;
using engine.graphics;
using engine.graphics.postfx;
using engine.graphics.shader;
using engine.graphics.resources;
using engine.math;
using engine.graphics.material;
namespace game.graphics 
{
/// <summary>
/// Filter that packs scene depth into a texture whose width is set through SetTextureWidth.
/// </summary>
public class RxPackDepthFilter : RxFilter
{

	// Constructor
	public RxPackDepthFilter()
	{
		m_width = 0;
	}

	// Setup
	public virtual void SetTextureWidth(uint width) { m_width = width; }
	protected override void SetupVertexShaderConstants(Stage3DProxy stage3DProxy) 
	{
		// The second source rect is the first shifted right by one texel. With width 512 that is
		// 1/512, about 0.00195 in UV. A width left at 0 divides by zero and gives infinity.
		m_srcRects[ 1 ].x = m_srcRects[ 0 ].x + 1.0 / m_width;
		m_srcRects[ 1 ].y = m_srcRects[ 0 ].y;
		m_srcRects[ 1 ].width = m_srcRects[ 0 ].width;
		m_srcRects[ 1 ].height = m_srcRects[ 0 ].height;
		// The rects are adjusted before the base uploads the vertex constants.
		base.SetupVertexShaderConstants( stage3DProxy );
	}

	// Shader variables
	private uint m_width;
	private Vector<double> m_widthScale = new Vector<double>( 4, true );
	
	// override the step setup in order to set up the constant that we need to scale the red channel by
	protected override void SetupFragmentShaderConstants(Stage3DProxy stage3DProxy) 
	{
		m_widthScale[ 0 ] = 1.0;
		m_widthScale[ 1 ] = 1.0;
		m_widthScale[ 2 ] = 1.0;
		m_widthScale[ 3 ] = 1.0;
		// Uploads one float4 of all ones to fragment register 0.
		stage3DProxy.context3D.setProgramConstantsFromVector( "fragment", 0, m_widthScale, 1 );
	}

	// Rendering
	public override void Render(Stage3DProxy stage3DProxy) 
	{
		// this stops anisotropic filtering because bad texels on the edge are sampled
		// and look like noise in the outputted depth texture
		stage3DProxy.SetSamplerState( 0, 0 );
		base.Render( stage3DProxy );
	}
}
}
