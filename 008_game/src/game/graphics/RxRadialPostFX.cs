/*
 * Draws two full-screen effects, a radial vignette and a radial blur, using one two-ring mesh of
 * 32 segments. Create must run first: it loads the plain and noise shader variants and builds the
 * mesh. Each Render method returns without drawing if the mesh is missing, its effect is at
 * identity, the chosen program did not load, or a needed texture is not ready. Parameters stored
 * by the setters are packed into vertex and fragment constant registers on every draw. The noise
 * variants are chosen only when noise amplitude is positive and the stage is not in constrained
 * mode, which is also the only case in which they are loaded.
 */
using System;
using _root;
using Math = System.Math;
using Array = System.Array;
using Object = _root.Object;
using flash.geom;
using away3d;
using engine.core;
using engine.graphics;
using engine.graphics.shader;
using engine.graphics.resources;
using engine.graphics.material;
using engine.resource;
using engine.math;
namespace game.graphics
{
public class RxRadialPostFX : _root.Object
{
	// constructor
	public RxRadialPostFX()
	{
		// clear members
		m_radialMesh = null;
		m_vignetteShader = null;
		m_vignetteShaderWithNoise = null;
		m_radialBlurShader = null;
		m_radialBlurShaderWithNoise = null;
		m_innerRadius = 0.5;                      // default values are no effect
		m_outerRadius = Math.Sqrt(2.0);
		m_vignetteColor0 = new RxVector4(0.0,0.0,0.0,0.0);
		m_vignetteColor1 = new RxVector4(0.0,0.0,0.0,0.0);
		m_centerX = 0.0;
		m_centerY = 0.0;
		m_vignetteRadius = 1.0;
		m_vignettePower = 1.0;
		// Zero amplitude also keeps the noise shader variants from being chosen.
		m_noiseFreq = 1;                          // default values are no effect
		m_noiseAmp = 0;
		m_noisePhase = 0;
		m_blurAmount = 0;
		m_noiseTexture = null;
	}  

	// create
	public virtual void Create(Stage3DProxy stage3DProxy) 
	{
		// Create ignores CreateRadialMesh's result. A failure shows only as m_radialMesh staying
		// null, which makes both Render methods return early.
		CreateShaders(stage3DProxy);
		CreateRadialMesh(stage3DProxy);
	}

	/*-----------------------------------------------------------

	private members
	-----------------------------------------------------------*/

	// private members
	private RxMesh m_radialMesh;
	private RxGPUShaderProgram m_vignetteShader;
	private RxGPUShaderProgram m_vignetteShaderWithNoise;
	private RxGPUShaderProgram m_radialBlurShader;
	private RxGPUShaderProgram m_radialBlurShaderWithNoise;

	/*-----------------------------------------------------------

	shaders
	-----------------------------------------------------------*/

	// create shaders
	private void CreateShaders(Stage3DProxy stage3DProxy) 
	{
		// create shaders
		m_vignetteShader = new RxGPUShaderProgram();
		m_vignetteShaderWithNoise = new RxGPUShaderProgram();
		m_radialBlurShader = new RxGPUShaderProgram();
		m_radialBlurShaderWithNoise = new RxGPUShaderProgram();

		// load shaders
		m_vignetteShader.LoadShaders( stage3DProxy, "radialfx_vignette.vsh", "radialfx_vignette.psh" );
		m_radialBlurShader.LoadShaders( stage3DProxy, "radialfx_blur.vsh", "radialfx_blur.psh" );
		// In constrained mode the noise programs stay unloaded. The Render methods never pick them
		// there, because they test the same mode.
		if( !stage3DProxy.IsConstrainedMode() ) {
			m_vignetteShaderWithNoise.LoadShaders( stage3DProxy, "radialfx_vignette.vsh", "radialfx_vignette_noise.psh" );
			m_radialBlurShaderWithNoise.LoadShaders( stage3DProxy, "radialfx_blur.vsh", "radialfx_blur_noise.psh" );
		}
	}

	/*-----------------------------------------------------------

	radial
	-----------------------------------------------------------*/

	// create radial mesh
	private bool CreateRadialMesh(Stage3DProxy stage3DProxy)
	{
		// create mesh data
		uint num_vertices = 64;
		uint num_indices = 192;
		Vector<double> vertices = new Vector<double>(3 * num_vertices, true);
		Vector<uint> indices = new Vector<uint>(num_indices, true);
		uint i0, i1, i2;
		for( uint i=0; i<32; i++) {
			// For i = 8 the angle is π/2, so c = 0 and s = 1, and vertices 8 and 40 both get x,y =
			// (0,1).
			double angle = 2.0 * Math.PI * i / 32;
			double s = Math.Sin( angle );
			double c = Math.Cos( angle );
			// init vertices
			i0 = 3 * i;
			i1 = 3 * (i + 32);
			vertices[ i0 ] = c;
			vertices[ i0 + 1 ] = s;
			vertices[ i0 + 2 ] = 0;
			vertices[ i1 ] = c;
			vertices[ i1 + 1 ] = s;
			vertices[ i1 + 2 ] = 1;
			// init indices
			i0 = 6 * i;
			i1 = (i + 1) % 32;
			i2 = i + 32;
			indices[ i0 ] = i2;
			indices[ i0 + 1 ] = i;
			indices[ i0 + 2 ] = i1;
			indices[ i0 + 3 ] = i2;
			indices[ i0 + 4 ] = i1;
			indices[ i0 + 5 ] = i1 + 32;
		}

		// create mesh
		m_radialMesh = new RxMesh();
		RxGPUVertexBuffer vertexBuffer = m_radialMesh.GetVertexBuffer();
		// One float3 attribute per vertex. On failure the mesh is released and nulled so that both
		// Render methods skip drawing.
		if( !vertexBuffer.Create( stage3DProxy, (int)num_vertices, Vector_fn.Vector<string>(Array_fn.Array(new string[] { "float3" })) )) {
			m_radialMesh.Release();
			m_radialMesh = null;
			return false;
		}
		vertexBuffer.UploadFromVector( vertices, 0, 0 );

		// set indices (order is correct)
		RxGPUIndexBuffer indexBuffer = m_radialMesh.GetIndexBuffer();
		if( !indexBuffer.Create( stage3DProxy, (int)num_indices )) {
			m_radialMesh.Release();
			m_radialMesh = null;
			return false;
		}	
		indexBuffer.UploadFromVector( indices );

		// prep for binding
		m_radialMesh.PrepareForBinding( stage3DProxy, Vector_fn.Vector<uint>(Array_fn.Array(new int[] { 1 })) );

		return true;
	}

	/// <summary>
	/// Alpha-blends the vignette over the current target. Centre and radii go in vertex registers
	/// 0–1, and noise, the two colours and the falloff terms go in fragment registers 0–3.
	/// </summary>
	public virtual void RenderVignette(Stage3DProxy stage3DProxy)
	{
		// Nothing is drawn if mesh creation failed or if both vignette colours have zero alpha.
		if( m_radialMesh == null || IsVignetteIdentity()) return;

		// choose shader
		RxGPUShaderProgram shader;
		if( m_noiseAmp > 0 && !stage3DProxy.IsConstrainedMode()) {
			shader = m_vignetteShaderWithNoise;
		} else shader = m_vignetteShader;
		// If the chosen program did not load, nothing is drawn.
		if( shader.GetShaderProgram() == null ) return;

		// get constant buffers
		RxConstantBuffer vscb = stage3DProxy.vsConstBuffer;
		RxConstantBuffer fscb = stage3DProxy.fsConstBuffer;

		// set opengl state for rendering
		stage3DProxy.SetBlendFactors( Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA );

		// check texture inputs
		uint usage = shader.GetFragmentShader().GetRegUsage();
		if((usage & RxFragmentShaderRegUsage.SCENE_COPY ) != 0 ) {
			if( m_noiseTexture == null || !m_noiseTexture.IsReady() ) return;
			stage3DProxy.SetTexture( 0, m_noiseTexture );				
			stage3DProxy.SetSamplerState( 0, Stage3DProxy.SAMPLER_WRAP_UV | Stage3DProxy.SAMPLER_FILTER_LINEAR );
		} else stage3DProxy.SetTexture( 0, null );

		// set up constants
		vscb.SetFloat4( 0, m_centerX, m_centerY, 0, 0 );
		// The second component is the ring width, not the outer radius. With the defaults 0.5 and
		// √2 it is about 0.914.
		vscb.SetFloat4( 1, m_innerRadius, (m_outerRadius-m_innerRadius), 0, 0 );
		fscb.SetFloat4(0, m_noiseFreq, m_noiseAmp, m_noisePhase, 0);
		fscb.SetVector4(1, m_vignetteColor0);
		fscb.SetVector4(2, m_vignetteColor1);
		// Register 3 carries the reciprocal of the squared vignette radius and half the power.
		// With radius 2 and power 3 these are 0.25 and 1.5.
		fscb.SetFloat4(3, 0, 0, 1.0/(m_vignetteRadius*m_vignetteRadius), 0.5*m_vignettePower );

		// apply constants to GPU
		vscb.BindForVertexShader( stage3DProxy, 0, 2 );
		fscb.BindForFragmentShader( stage3DProxy, 0, 4 );

		// bind shader
		stage3DProxy.SetShaderProgram( shader );

		// bind vertex and index buffers
		if( m_radialMesh.Bind( 0, uint.MaxValue ))
		{
			// draw geometry
			stage3DProxy.DrawTriangles( 0, (int)m_radialMesh.GetNumTriangles());
		}

		// reset textures
		stage3DProxy.UnbindTextures( 0, 1 );
	}

	/// <summary>
	/// Draws the radial blur. Sampler 0 takes renderTarget's texture when the shader reads
	/// SCENE_COPY, and sampler 1 takes the noise texture when it reads NOISE. A missing input
	/// returns before constants are set, with the blend factors, and possibly sampler 0, already
	/// changed.
	/// </summary>
	public virtual void RenderBlur(Stage3DProxy stage3DProxy, RxRenderTarget renderTarget)
	{
		if( m_radialMesh == null || IsBlurIdentity()) return;

		// choose shader
		RxGPUShaderProgram shader;
		if( m_noiseAmp > 0 && !stage3DProxy.IsConstrainedMode()) {
			shader = m_radialBlurShaderWithNoise;
		} else shader = m_radialBlurShader;
		if( shader.GetShaderProgram() == null ) return;

		// get constant buffers
		RxConstantBuffer vscb = stage3DProxy.vsConstBuffer;
		RxConstantBuffer fscb = stage3DProxy.fsConstBuffer;
		
		// set opengl state for rendering
		stage3DProxy.SetBlendFactors( Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA, Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA );

		// check texture inputs
		uint usage = shader.GetFragmentShader().GetRegUsage();
		if((usage & RxFragmentShaderRegUsage.SCENE_COPY ) != 0 ) {
			if( renderTarget == null || renderTarget.GetTexture() == null ) return;
			stage3DProxy.SetTexture( 0, renderTarget.GetTexture() );					
			stage3DProxy.SetSamplerState( 0, Stage3DProxy.SAMPLER_FILTER_LINEAR );
		} else stage3DProxy.SetTexture( 0, null );
		if((usage & RxFragmentShaderRegUsage.NOISE ) != 0 ) {
			if( m_noiseTexture == null || !m_noiseTexture.IsReady() ) return;
			stage3DProxy.SetTexture( 1, m_noiseTexture );			
			stage3DProxy.SetSamplerState( 1, Stage3DProxy.SAMPLER_WRAP_UV | Stage3DProxy.SAMPLER_FILTER_LINEAR );
		} else stage3DProxy.SetTexture( 1, null );

		// set up constants
		Rectangle rect = renderTarget.GetNormalizedViewportRect();
		// Blur amount rides in w of vertex register 0, and the viewport width and height in zw of
		// register 1. These sit beside the same centre and ring width the vignette uses.
		vscb.SetFloat4( 0, m_centerX, m_centerY, 0, m_blurAmount );
		vscb.SetFloat4( 1, m_innerRadius, (m_outerRadius-m_innerRadius), rect.width, rect.height );
		fscb.SetFloat4(0, m_noiseFreq, m_noiseAmp, m_noisePhase, 0 );

		// apply constants to GPU
		vscb.BindForVertexShader( stage3DProxy, 0, 2 );
		// Only fragment register 0 (noise frequency, amplitude and phase) is bound for the blur.
		fscb.BindForFragmentShader( stage3DProxy, 0, 1 );

		// bind shader
		stage3DProxy.SetShaderProgram( shader );

		// bind vertex and index buffers
		if( m_radialMesh.Bind( 0, uint.MaxValue ))
		{
			// draw geometry
			stage3DProxy.DrawTriangles( 0, (int)m_radialMesh.GetNumTriangles());
		}
		
		// reset textures
		stage3DProxy.UnbindTextures( 0, 2 );
	}

	/*-----------------------------------------------------------

	get and set parameters
	-----------------------------------------------------------*/

	// getters and setters
	public virtual void SetCenter( double x, double y ) { m_centerX=x; m_centerY=y; }
	public virtual double GetCenterX() { return m_centerX; }
	public virtual double GetCenterY() { return m_centerY; }
	public virtual void SetInnerRadius( double innerRadius ) { m_innerRadius=innerRadius; }
	public virtual double GetInnerRadius() { return m_innerRadius; }
	public virtual void SetOuterRadius( double outerRadius ) { m_outerRadius=outerRadius; }
	public virtual double GetOuterRadius() { return m_outerRadius; }
	public virtual void SetNoiseFreq( double freq ) { m_noiseFreq=freq; }
	public virtual double GetNoiseFreq() { return m_noiseFreq; }
	public virtual void SetNoiseAmp( double amp ) { m_noiseAmp=amp; }
	public virtual double GetNoiseAmp() { return m_noiseAmp; }
	public virtual void SetNoisePhase( double phase ) { m_noisePhase=phase; }
	public virtual double GetNoisePhase() { return m_noisePhase; }
	/// <summary>
	/// Copies the components into the held vector, so later changes to the argument do not affect
	/// the effect.
	/// </summary>
	public virtual void SetVignetteColor0( RxVector4 color ) {
		 m_vignetteColor0.x = color.x;
		 m_vignetteColor0.y = color.y;
		 m_vignetteColor0.z = color.z;
		 m_vignetteColor0.w = color.w;
	}
	/// <summary>
	/// Each component is narrowed to float before it is stored.
	/// </summary>
	public virtual void SetVignetteColor0RGBA( double r, double g, double b, double a ) {
		 m_vignetteColor0.x = (float)r;
		 m_vignetteColor0.y = (float)g;
		 m_vignetteColor0.z = (float)b;
		 m_vignetteColor0.w = (float)a;
	}
	public virtual RxVector4 GetVignetteColor0() { return m_vignetteColor0; }
	public virtual void SetVignetteColor1( RxVector4 color ) {
		 m_vignetteColor1.x = color.x;
		 m_vignetteColor1.y = color.y;
		 m_vignetteColor1.z = color.z;
		 m_vignetteColor1.w = color.w;
	}
	public virtual void SetVignetteColor1RGBA( double r, double g, double b, double a ) {
		m_vignetteColor1.x = (float)r;
		m_vignetteColor1.y = (float)g;
		m_vignetteColor1.z = (float)b;
		m_vignetteColor1.w = (float)a;
	}
	public virtual RxVector4 GetVignetteColor1() { return m_vignetteColor1; }
	public virtual void SetVignetteRadius( double radius ) { m_vignetteRadius=radius; }
	public virtual double GetVignetteRadius() { return m_vignetteRadius; }
	public virtual void SetVignettePower( double power ) { m_vignettePower=power; }
	public virtual double GetVignettePower() { return m_vignettePower; }
	/// <summary>
	/// The vignette counts as off only when both colours have zero alpha.
	/// </summary>
	public virtual bool IsVignetteIdentity() { return m_vignetteColor0.w == 0 && m_vignetteColor1.w == 0; }
	public virtual void SetBlurAmount( double blurAmount ) { m_blurAmount=blurAmount; }
	public virtual double GetBlurAmount() { return m_blurAmount; }
	/// <summary>
	/// The comparison is exact: any nonzero amount, even a negative one, lets RenderBlur draw.
	/// </summary>
	public virtual bool IsBlurIdentity() { return m_blurAmount == 0; }

	/*-----------------------------------------------------------

	textures
	-----------------------------------------------------------*/

	// setters and getters
	public virtual void SetNoiseTexture( RxGPUTexture2D noiseTexture ) { 
		// The result of ChangeRefs on the old and new textures becomes the held noise texture. The
		// Render methods skip drawing when they need it and it is null or not ready.
		m_noiseTexture = (RxGPUTexture2D)RxGPUResource.ChangeRefs( m_noiseTexture, noiseTexture );
	}
	public virtual RxGPUTexture2D GetNoiseTexture() { return m_noiseTexture; }

	// private members
	private RxVector4 m_vignetteColor0;
	private RxVector4 m_vignetteColor1;
	/// <summary>
	/// These NaN initialisers are overwritten by the constructor's defaults before any use.
	/// </summary>
	private double m_centerX = double.NaN;
	private double m_centerY = double.NaN;
	private double m_innerRadius = double.NaN;
	private double m_outerRadius = double.NaN;
	private double m_noiseFreq = double.NaN;
	private double m_noiseAmp = double.NaN;
	private double m_noisePhase = double.NaN;
	private double m_vignetteRadius = double.NaN;
	private double m_vignettePower = double.NaN;
	private double m_blurAmount = double.NaN;
	private RxGPUTexture2D m_noiseTexture = null;
}
}
