/*
 * Wraps one Flash Stage3D and the Context3D it obtains: a context is requested at construction,
 * retried once with a constrained profile on failure, and each time one arrives the back buffer,
 * fallback textures and render state are rebuilt. Render state setters compare against cached
 * copies of what was last sent, call the context only on change, and count those changes for
 * profiling. Textures, vertex streams and the index buffer are tracked per slot, and the texture
 * formats decide which shader program permutation is used, checked again at draw time. Numeric
 * enum constants become Context3D strings through fixed lookup vectors. Callers should wait for
 * the context callback and IsDeviceReady before drawing, since most setters use the context
 * directly.
 */
using _root;
using System;
using flash.display3D;
using flash.display;
using flash.geom;
using flash.utils;
using engine.core;
using engine.math;
using engine.graphics.shader;
using engine.graphics.resources;
using engine.graphics.postfx;
namespace away3d
{
	///////////////////////////////////////////////////////////
	// Stage3DProxy
	///////////////////////////////////////////////////////////

	public class Stage3DProxy : flash.events.EventDispatcher
	{
		/// <summary>
		/// Stores the stage objects, allocates the constant buffers, the eight-slot caches and the
		/// enum maps, then asks the Stage3D for a context. The result arrives later through
		/// OnContext3DUpdate or OnContext3DError. If the request throws synchronously, the error is
		/// logged and contextCallback is invoked at once with no context set.
		/// </summary>
		public Stage3DProxy( flash.display.Stage stage, flash.display.Stage3D stage3D, Delegate contextCallback )
		{
			RxLog.Info( "Stage size " + stage.stageWidth + " x " + stage.stageHeight + "  size " + stage.width + " x " + stage.height + "  full screen size " + stage.fullScreenWidth + " x " + stage.fullScreenHeight );

			m_stage = stage;
			m_stage3D = stage3D;
			m_stage3D.x = 0.0;
			m_stage3D.y = 0.0;
		
			// -1 matches no surface, so the first SetRenderTarget call passes its early-out and
			// binds something, even with a null target and surface 0.
			m_renderSurfaceSelector = -1;		

			// create event handlers
			m_contextCallback = contextCallback;

			// create constant buffers
			vsConstBuffer = new RxConstantBuffer( (uint)MAX_VS_CONSTANTS );
			fsConstBuffer = new RxConstantBuffer( (uint)MAX_FS_CONSTANTS );

			// set defaults
			m_backBufferWidth = 0;
			m_backBufferHeight = 0;
			m_antiAlias = 0;
			m_enableDepthAndStencil = true;
			// One Rectangle for the whole lifetime; SetScissorRect writes its fields in place and
			// passes it to the context.
			m_scissorRect = (flash.geom.Rectangle)new flash.geom.Rectangle( 0, 0, 0, 0 );
			m_scissorEnabled = false;
			m_nullTexture2D = null;
			m_nullTextureCube = null;
			m_textureBlitter = null;
			m_disableDrawCalls = false;

			// active resource arrays
			m_activeVertexBuffers = new Vector<RxGPUVertexBuffer>( 8, true );
			m_activeTextures = new Vector<RxGPUTextureBase>( 8, true );
			m_samplerStates = new Vector<uint>( 8, true );

			// Initialize state maps
			InitializeBlendFactorMap();
			InitializeTriangleFaceMap();
			InitializeCompareModeMap();
			InitializeStencilOpMap();
			// These maps must be filled before any state setter runs, since the setters index them
			// with the numeric constants.
			InitializeSamplerStateMaps();

			// Dynamic shader state
			m_textureFormats = new Vector<uint>( 8, true ); // max number of texture
			m_textureFormatsDirty = true;

			// profiling
			m_frameBufferMemory = 0;
			ResetProfileStats();

			// Init the device based on the given rendering profile
			Vector<string> profiles = Vector_fn.Vector<string>( new string[] { "baselineExtended", "baseline" } );
			// Listeners are attached before the request so the creation or error event is
			// received; the create event also fires on later recreations, which is how
			// m_wasDeviceLost gets set.
			m_stage3D.addEventListener( flash.events.Event.CONTEXT3D_CREATE, new Action<flash.events.Event>( OnContext3DUpdate ) );
			m_stage3D.addEventListener( flash.events.ErrorEvent.ERROR, new Action<flash.events.ErrorEvent>( OnContext3DError ) );
			try
			{
				m_stage3D.requestContext3DMatchingProfiles( profiles );
			}
			catch ( Exception exception )
			{
				Error error = PlayScript.Support.ConvertException( exception );
				RxLog.Error( "Stage3DProxy: Unable to create render context", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				if ( m_contextCallback != null ) m_contextCallback.DynamicInvoke();
			}
		}

		public virtual flash.display3D.Context3D context3D { get { return m_context3D; } }

		public virtual bool visible { set { m_stage3D.visible = value; } }

		public virtual RxGPUTexture2D renderTarget { get { return m_renderTarget; } }

		public virtual int backBufferWidth { get { return m_backBufferWidth; } }

		public virtual int backBufferHeight { get { return m_backBufferHeight; } }

		/// <summary>
		/// Schedules at most one delayed retry for the life of the proxy: m_isRetry is set on the
		/// first call and never cleared, so later calls return false and the caller reports the
		/// failure itself. The retry asks for "baselineConstrained" after a delay, and its outcome
		/// again lands in OnContext3DUpdate or OnContext3DError.
		/// </summary>
		private bool RetryCreateContext()
		{
			if ( !m_isRetry )
			{
				m_isRetry = true;

				// Wait a bit, then try again.
				Timer timer = new Timer( 100, 1 );

				timer.addEventListener<flash.events.TimerEvent>( flash.events.TimerEvent.TIMER_COMPLETE, ( flash.events.TimerEvent e ) =>
				{
					try
					{
						m_stage3D.requestContext3D( "auto", "baselineConstrained" );
					}

					catch ( Exception exception )
					{
						Error error = PlayScript.Support.ConvertException( exception );
						RxLog.Error( "Stage3DProxy: Exception on context retry", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
						// Even when the retry request throws, the owner still gets its callback,
						// with no usable context.
						if ( m_contextCallback != null ) m_contextCallback.DynamicInvoke();
					}
				} );

				timer.start();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Handles every create event, first creation and recreation alike. On success it caches
		/// the context, detects hardware and constrained mode, uploads the constant buffers,
		/// rebuilds the back buffer and fallback textures and resets the state cache.
		/// contextCallback runs at the end unless a retry was scheduled, in which case the retry's
		/// own event brings the callback.
		/// </summary>
		private void OnContext3DUpdate( flash.events.Event @event )
		{
			// A context whose profile is null is treated as a failed creation and gets the single
			// retry.
			if ( m_stage3D.context3D != null && m_stage3D.context3D.profile == null )
			{
				// Rendering context creation failed, most likely trying to render too
				// much with a software fallback context.
				// Retry creating a context with a reduced profile.

				bool isRetry = RetryCreateContext();
				if ( isRetry )
				{
					return;
				}
			}

			if ( (Context3D)m_stage3D.context3D != null )
			{
				// m_isInitialized is true only if a context arrived before, so m_wasDeviceLost is
				// false on the first creation and true on every later one.
				m_wasDeviceLost = m_isInitialized;
				m_isInitialized = true;
				m_context3D = m_stage3D.context3D;

				RxLog.Info( "context3D.profile = " + m_context3D.profile );
				RxLog.Info( "context3D.driverInfo = " + m_context3D.driverInfo );

				// Check if hardware acceleration is available
				m_isHardwareAccelerated = (_root.String.indexOf(m_context3D.driverInfo, "Software Hw_disabled", 0) == -1);
				m_isConstrainedMode = (m_context3D.profile == "baselineConstrained");

				context3D.createStencilBuffer(true);
				// The constant arrays are given to each new context before any shader binds its
				// constants.
				context3D.SetVertexConstants( vsConstBuffer.GetConstants() );
				context3D.SetFragmentConstants( fsConstBuffer.GetConstants() );
				// VAO use starts as whatever the context supports; SetUseVAO can turn it off
				// later.
				m_useVAO = context3D.SupportsVAO();

				m_context3D.enableErrorChecking = false;
				m_context3D.enableErrorChecking = false;
				RxLog.Info( "context3D.enableErrorChecking = " + m_context3D.enableErrorChecking );

				if ( m_isHardwareAccelerated )
				{
					// Initialize back buffer
					if ( m_backBufferWidth != 0 && m_backBufferHeight != 0 )
					{
						// Clamp back buffer size to stage3D's available size
						uint viewWidth = RxMath.MinUInt( (uint)m_stage.stageWidth, m_stage.fullScreenWidth );
						if ( viewWidth < 32 ) viewWidth = 32;

						uint viewHeight = RxMath.MinUInt( (uint)m_stage.stageHeight, m_stage.fullScreenHeight );
						if ( viewHeight < 32 ) viewHeight = 32;

						// Try to resize the back buffer
						ConfigureBackBuffer( (int)viewWidth, (int)viewHeight, m_antiAlias, m_enableDepthAndStencil );
					}

					// Create null texture 2D
					if ( m_nullTexture2D == null )
					{
						// A 1x1 bitmap filled with 0xFF808080, used by SetTexture in place of a
						// texture that has no GPU object yet; created once and kept across later
						// context creations.
						var nullBitmap2D = new BitmapData( 1, 1, true, 0xFF808080 );
						m_nullTexture2D = new RxGPUTexture2D();
						m_nullTexture2D.CreateFromBitmapData( this, nullBitmap2D, 0, null );
					}

					// Create null cube texture
					if ( m_nullTextureCube == null )
					{
						var nullBitmap = new BitmapData( 1, 1, true, 0xFF808080 );
						// The same bitmap serves all six cube faces.
						var nullCubeFaces = Vector_fn.Vector<BitmapData>(new BitmapData[] { nullBitmap, nullBitmap, nullBitmap, nullBitmap, nullBitmap, nullBitmap });

						m_nullTextureCube = new RxGPUTextureCube();
						m_nullTextureCube.CreateFromCubeFaceBitmapData( this, nullCubeFaces, 0, false );
					}
				}

				// Reset the state cache as the context may have been lost
				ResetStateCache();
			}

			else
			{
				RxLog.Error( "Stage3DProxy: Rendering context is null" );
			}

			// Runs after a null context too, so the callback has to check IsDeviceReady itself.
			if ( m_contextCallback != null ) m_contextCallback.DynamicInvoke();
		}

		/// <summary>
		/// Creation error: the single retry is tried first, and only once it is used up is the
		/// error logged and the callback invoked.
		/// </summary>
		private void OnContext3DError( flash.events.ErrorEvent @event )
		{
			bool isRetry = RetryCreateContext();
			if ( isRetry )
			{
				return;
			}

			RxLog.Error( "Stage3DProxy: Failed to create a context", Object_fn.Object( new string[] { "errorMessage" }, new object[] { @event.text } ) );
			if ( m_contextCallback != null ) m_contextCallback.DynamicInvoke();
		}

		// CONTEXT

		public virtual bool IsHardwareAccelerated()
		{
			// Set in OnContext3DUpdate; false until a context has arrived.
			return m_isHardwareAccelerated;
		}

		public virtual bool IsConstrainedMode()
		{
			return m_isConstrainedMode;
		}

		/// <summary>
		/// Lets IsDeviceReady accept a software context.
		/// </summary>
		public virtual void SetAutomated()
		{
			m_isAutomated = true;
		}

		public virtual bool IsDeviceReady()
		{
			// Ready needs a context that is hardware accelerated or running automated, and whose
			// driverInfo does not report disposal.
			return (m_context3D != null) ? ((m_isAutomated || m_isHardwareAccelerated) && !IsDeviceDisposed()) : false;
		}

		private bool IsDeviceDisposed()
		{
			// Disposal is detected only by the "Disposed" substring in driverInfo.
			if ( m_context3D != null && _root.String.indexOf(m_context3D.driverInfo, "Disposed", 0) != -1 )
			{
				return true;
			}

			return false;
		}

		public virtual bool WasDeviceLost()
		{
			// Stays true once set, since m_isInitialized is never cleared.
			return m_wasDeviceLost;
		}

		public virtual string GetProfile()
		{
			return (m_context3D != null) ? m_context3D.profile : null;
		}

		public virtual string GetDriver()
		{
			return (m_context3D != null) ? m_context3D.driverInfo : null;
		}

		// STATE

		public virtual bool SetVertexBuffer( uint index, RxGPUVertexBuffer vertexBuffer, uint componentsMask )
		{
			// Binds the components of vertexBuffer picked by componentsMask to consecutive stream
			// slots starting at index, then unbinds every later slot still holding a buffer. A
			// buffer that isn't ready is treated as null and false is returned; its slots end up
			// null, so a later call with the same buffer binds it once ready. The early check
			// compares only the slot at index, so repeating the same buffer there does nothing
			// even with a different mask.
			bool result = true;

			if ( m_activeVertexBuffers[index] != vertexBuffer )
			{
				// don't bind any buffers that aren't ready
				if ( vertexBuffer != null && !vertexBuffer.IsReady() )
				{
					vertexBuffer = null;
					result = false;
				}

				if ( vertexBuffer == null )
				{
					// Null clears slot index and every slot after it, not just one.
					for ( uint i = index; i < m_activeVertexBuffers.length; i++ )
					{
						if ( m_activeVertexBuffers[i] != null )
						{
							m_context3D.setVertexBufferAt( (int)i, null, 0, "float4" );
							m_activeVertexBuffers[i] = null;
							++m_numVertexBufferChanges;
						}
					}
				}

				else
				{
					// Add the active Stream3Ds to the stack of components
					uint numComponents = (uint)vertexBuffer.GetNumComponents();
					VertexBuffer3D vb = vertexBuffer.GetVertexBuffer();
					uint stream3DOffset = index;
					for ( uint i = 0; i < numComponents; ++i )
					{
						if ( ( ( (uint)1 << (int)i ) & componentsMask ) != 0 )
						{
							m_context3D.setVertexBufferAt( (int)stream3DOffset, vb, vertexBuffer.GetComponentOffset( (int)i ), vertexBuffer.GetComponentFormat( (int)i ) );
							// Every slot a buffer fills records that same buffer.
							m_activeVertexBuffers[stream3DOffset] = vertexBuffer;
							++stream3DOffset;
						}
					}

					// Adds the full component count, including components the mask skipped.
					m_numVertexBufferChanges += numComponents;

					// Clear any remaining active Stream3Ds in the stack
					for ( uint i = stream3DOffset; i < m_activeVertexBuffers.length; i++ )
					{
						if ( m_activeVertexBuffers[i] != null )
						{
							m_context3D.setVertexBufferAt( (int)i, null, 0, "float4" );
							m_activeVertexBuffers[i] = null;
							++m_numVertexBufferChanges;
						}
					}
				}
			}

			return result;
		}

		public virtual bool SetIndexBuffer( RxGPUIndexBuffer indexBuffer)
		{
			// A buffer that isn't ready is bound as null and reported by returning false; the
			// cache then holds null, so the same buffer binds on a later call once ready.
			bool result = true;

			if ( m_activeIndexBuffer != indexBuffer)
			{
				// don't bind any buffers that aren't ready
				if ( indexBuffer != null && !indexBuffer.IsReady())
				{
					indexBuffer = null;
					result = false;
				}

				m_activeIndexBuffer = indexBuffer;
				IndexBuffer3D ib = (m_activeIndexBuffer == null) ? null : m_activeIndexBuffer.GetIndexBuffer();
				context3D.setIndexBuffer(ib);
			}

			return result;
		}

		public virtual void UnbindVertexArray()
		{
			// Binding id 0 clears any vertex array binding.
			context3D.bindVertexArray( 0 );
		}

		public virtual void UnbindBuffers()
		{
			// Clears the vertex array, all eight stream slots through the all-bits mask, and the
			// index buffer.
			context3D.bindVertexArray( 0 );
			SetVertexBuffer( 0, null, 0xFFFFFFFF );
			SetIndexBuffer( null );
		}

		public virtual void SetTexture( int index, RxGPUTextureBase gpuTexture )
		{
			// Use the null texture instead of leaving the texture unbound
			if ( gpuTexture != null && gpuTexture.GetTexture() == null )
			{
				gpuTexture = (gpuTexture is RxGPUTextureCube) ? (RxGPUTextureBase)m_nullTextureCube : m_nullTexture2D;
			}

			// if the texture is not already active, perform update
			if ( m_activeTextures[index] != gpuTexture )
			{
				flash.display3D.textures.TextureBase texture = null;
				uint format = 0;
				if ( gpuTexture != null )
				{
					texture = gpuTexture.GetTexture();
					format = gpuTexture.GetFormat();
				}

				m_context3D.setTextureAt( index, texture );
				// Any texture change marks the formats dirty, so the next SetShaderProgram or
				// DrawTriangles picks a permutation for the new formats.
				m_textureFormats[index] = format;
				m_activeTextures[index] = gpuTexture;
				m_textureFormatsDirty = true;
				m_numTextureChanges++;
			}
		}

		public virtual void UnbindTextures( uint start, uint count )
		{
			// Clears units from start up to start + count, capped at the vector length; e.g. start
			// 6, count 5 clears units 6 and 7. Not counted in the texture-change statistic.
			uint end = start + count;
			int i;
			for ( i = (int)start; i < end && i < m_activeTextures.length; i++ )
			{
				if ( m_activeTextures[i] != null )
				{
					m_context3D.setTextureAt( i, null );
					m_textureFormats[i] = 0;
					m_activeTextures[i] = null;
				}
			}
		}

		public virtual void SetSamplerState( uint index, uint samplerState )
		{
			// Cached per unit; ResetStateCache sets every entry to 0, matching the clamp, nearest,
			// mipnone state it sends.
			if ( m_samplerStates[index] == samplerState )
			{
				return; // no change
			}

			m_samplerStates[index] = samplerState;

			// Packed layout: wrap in bits 0-1, filter in bit 2, mip filter in bits 3-4. Example:
			// SAMPLER_WRAP_UV | SAMPLER_FILTER_LINEAR | SAMPLER_MIPFILTER_LINEAR = 3 | 4 | 16 =
			// 23, which gives wrap 3 "repeat", filter (23 >> 2) & 1 = 1 "linear", mip (23 >> 3) &
			// 3 = 2 "miplinear".
			uint wrap = (uint)((samplerState >> (int)SAMPLER_WRAP_BIT_OFFSET) & SAMPLER_WRAP_BIT_MASK);
			uint filter = (uint)((samplerState >> (int)SAMPLER_FILTER_BIT_OFFSET) & SAMPLER_FILTER_BIT_MASK);
			uint mipFilter = (uint)((samplerState >> (int)SAMPLER_MIPFILTER_BIT_OFFSET) & SAMPLER_MIPFILTER_BIT_MASK);

			// Wrap values 0 and 2 map to clamp, 1 and 3 to repeat, so only the U bit decides; a
			// V-only wrap of 2 clamps.
			string wrapMode = m_samplerStateWrapMap[wrap];
			string filterMode = m_samplerStateFilterMap[filter];
			string mipFilterMode = m_samplerStateMipFilterMap[mipFilter];

			m_context3D.setSamplerStateAt( (int)index, wrapMode, filterMode, mipFilterMode );
		}

		public virtual bool SetShaderProgram( RxGPUShaderProgram shaderProgram)
		{
			// Same program with unchanged formats needs no work; the result still tells whether a
			// usable permutation is bound.
			if ( shaderProgram == m_activeShaderProgram && !m_textureFormatsDirty )
			{
				return m_activeShaderProgramPermutation != null;
			}

			RxVertexShader vertexShader = shaderProgram.GetVertexShader();
			RxFragmentShader fragmentShader = shaderProgram.GetFragmentShader();
			// With a missing shader, false is returned and the previously active program stays
			// bound and cached.
			if ( vertexShader == null || fragmentShader == null)
			{
				return false;
			}

			// update the shader constants before using the shader
			vertexShader.BindShaderConstants( this, "vertex" );
			fragmentShader.BindShaderConstants( this, "fragment" );

			// update the shader
			m_activeShaderProgram = shaderProgram;
			// The permutation is chosen from the per-unit formats SetTexture recorded; a null
			// result is not sent to the context, and DrawTriangles then skips draws until a later
			// call finds one.
			m_activeShaderProgramPermutation = (m_activeShaderProgram == null) ? null : m_activeShaderProgram.GetShaderProgram( m_textureFormats );
			if ( m_activeShaderProgramPermutation != null )
			{
				context3D.setProgram( m_activeShaderProgramPermutation );
			}

			m_textureFormatsDirty = false;
			m_numShaderChanges++;

			return m_activeShaderProgramPermutation != null;
		}

		/// <summary>
		/// Called from DrawTriangles so that textures bound after SetShaderProgram still get a
		/// matching permutation; the program is set only when the lookup returns a different one,
		/// and nothing happens while the formats are unchanged.
		/// </summary>
		private void PatchShaderProgram()
		{
			if ( m_activeShaderProgram == null || !m_textureFormatsDirty )
			{
				return;
			}

			// The active texture formats changed. Look up a compatible shader program
			Program3D newProgram = m_activeShaderProgram.GetShaderProgram( m_textureFormats );
			if ( newProgram != m_activeShaderProgramPermutation )
			{
				m_activeShaderProgramPermutation = newProgram;
				m_context3D.setProgram( m_activeShaderProgramPermutation );
				m_numShaderChanges++;
			}

			m_textureFormatsDirty = false;
		}

		/// <summary>
		/// Always stores the requested settings, so OnContext3DUpdate can apply a size later, and
		/// configures the context only if one exists. The Stage3D is hidden while
		/// configureBackBuffer runs. A failure is rethrown as RxException carrying the sizes, stage
		/// size, driver and message.
		/// </summary>
		public virtual void ConfigureBackBuffer( int backBufferWidth, int backBufferHeight, int antiAlias, bool enableDepthAndStencil )
		{
			// note: be cautious about anti-aliasing if an app uses multiple Stage3Ds, as FP10 has sync problems with vblank

			// Store the requested back buffer size
			m_backBufferWidth = backBufferWidth;
			m_backBufferHeight = backBufferHeight;
			m_antiAlias = antiAlias;
			m_enableDepthAndStencil = enableDepthAndStencil;

			// Try to configure if the context exists
			if ( m_context3D != null )
			{
				try
				{
					// TEMP: https://helpx.adobe.com/flash-player/kb/context3d-cant-be-created-iphone.html#1
					m_stage3D.visible = false;

					m_context3D.configureBackBuffer( m_backBufferWidth, m_backBufferHeight, antiAlias, enableDepthAndStencil, false );
					// Estimated bytes: width × height × 12 with depth and stencil, × 8 without;
					// e.g. 1024 × 768 × 12 = 9,437,184.
					m_frameBufferMemory = (uint)(m_backBufferWidth * m_backBufferHeight);
					if ( enableDepthAndStencil )
					{
						m_frameBufferMemory *= 12; // four bytes RGBA, four bytes depth, four bytes stencil )
					}
					else
					{
						m_frameBufferMemory *= 8; // four bytes RGBA, four bytes depth
					}

					// TEMP: https://helpx.adobe.com/flash-player/kb/context3d-cant-be-created-iphone.html#1
					m_stage3D.visible = true;
				}
					
				catch ( Exception exception )
				{
					Error error = PlayScript.Support.ConvertException( exception );
					string driver = (m_context3D == null) ? "null" : m_context3D.driverInfo;

					throw Error_fn.Error( new RxException( "Unable to configure render buffer",
							Object_fn.Object(
								new string[] { "backBufferWidth", "backBufferHeight", "stageWidth", "stageHeight", "driver", "errorMessage" },
								new object[] { m_backBufferWidth, m_backBufferHeight, m_stage.stageWidth, m_stage.stageHeight, driver, error.message } ) ) );
				}
			}
		}

	
		/// <summary>
		/// Switches rendering between a texture and the back buffer. Returns at once without a
		/// context or when target and surface are unchanged. Texture targets get counter-clockwise
		/// front faces and the back buffer clockwise, which GetFlipY reads. Failures are only
		/// logged: the cached fields are updated and the change is counted anyway.
		/// </summary>
		public virtual void SetRenderTarget( RxGPUTexture2D target, bool enableDepthAndStencil = false, int antiAlias = 0, int surfaceSelector = 0, bool preserveDepthStencil = false )
		{
			if ( m_context3D == null )
			{
				return;
			}

			// if both render target and render surface are the same, return quickly
			if ( m_renderTarget == target && surfaceSelector == m_renderSurfaceSelector )
			{
				return;
			}

			// Clear the depth and stencil buffers when a new render target is chosen
			bool clearDepthStencil = !m_preserveDepthStencil;

			m_renderTarget = target;
			m_antiAlias = antiAlias;
			m_renderSurfaceSelector = surfaceSelector;
			m_enableDepthAndStencil = enableDepthAndStencil;
			m_preserveDepthStencil = preserveDepthStencil;

			// A target with no GPU texture falls back to the back buffer while m_renderTarget
			// still records that target, so repeating the call with the same surface returns
			// early.
			if ( target != null && target.GetTexture() != null )
			{
				// Render to the selected texture
				try
				{
					// https://helpx.adobe.com/flash-player/kb/context3d-cant-be-created-iphone.html#1
					m_context3D.setRenderToTexture( target.GetTexture(), enableDepthAndStencil, m_antiAlias, surfaceSelector, clearDepthStencil );
				}
				catch ( Exception exception )
				{
					Error error = PlayScript.Support.ConvertException( exception );
					RxLog.Error( "Stage3DProxy: Exception on setting render target", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				} 

				m_context3D.setFrontFaceCCW( true );
			}

			else
			{
				// Render to the back buffer
				try
				{
					m_context3D.setRenderToBackBuffer( clearDepthStencil );
				}
				catch ( Exception exception )
				{
					Error error = PlayScript.Support.ConvertException( exception );
					RxLog.Error( "Stage3DProxy: Exception on setting render target", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				}

				m_context3D.setFrontFaceCCW( false );
			}

			m_numRenderTargetChanges++;
		}

		public virtual bool GetFlipY()
		{
			var flipY = true;

			// True while front faces are clockwise, which SetRenderTarget sets for the back
			// buffer; false for texture targets. Needs a context.
			flipY = !m_context3D.getFrontFaceCCW();

			return flipY;
		}

		public virtual void DisableScissor()
		{
			// The context is called only when the scissor was enabled.
			if ( !m_scissorEnabled )
			{
				return;
			}

			m_scissorEnabled = false;
			m_context3D.setScissorRectangle( null );
			m_numStateChanges++;
		}

		public virtual void SetScissorRect( double x, double y, double width, double height )
		{
			// An identical rectangle is skipped only while enabled; after DisableScissor the same
			// rectangle is sent again.
			if ( m_scissorEnabled && m_scissorRect.x == x && m_scissorRect.y == y && m_scissorRect.width == width && m_scissorRect.height == height )
			{
				return; // scissor rectangle did not change. ignore the call
			}

			m_scissorEnabled = true;
			m_scissorRect.x = x;
			m_scissorRect.y = y;
			m_scissorRect.width = width;
			m_scissorRect.height = height;
			m_context3D.setScissorRectangle( m_scissorRect );
			m_numStateChanges++;
		}

		// RENDERING HELPERS

		public virtual flash.display.Stage GetStage()
		{
			return m_stage;
		}

		public virtual RxGPUTexture2D GetNullTexture2D()
		{
			return m_nullTexture2D;
		}

		public virtual void SetTextureBlitter( RxTextureBlitter blitter )
		{
			m_textureBlitter = blitter;
		}

		public virtual RxTextureBlitter GetTextureBlitter()
		{
			return m_textureBlitter;
		}

		public virtual void DisableDrawCalls( bool disable )
		{
			// While set, DrawTriangles returns at once: no shader patching, no draw and no count.
			m_disableDrawCalls = disable;
		}

		/// <summary>
		/// Returns false when the context's clear throws; the call is counted either way.
		/// </summary>
		public virtual bool Clear( double r, double g, double b, double a, double depth, uint stencil, uint mask )
		{
			var result = true;

			try
			{
				m_context3D.clear( r, g, b, a, depth, stencil, mask );
			}
			catch ( Exception exception )
			{
				Error error = PlayScript.Support.ConvertException( exception );
				RxLog.Error( "Stage3DProxy: Exception on clear", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				result = false;
			}

			++m_numClearCalls;

			return result;
		}

		/// <summary>
		/// Unbinds streams, the index buffer and all eight texture units before presenting, so each
		/// frame starts with empty bindings that the caches agree with. Returns false if present
		/// throws.
		/// </summary>
		public virtual bool Present()
		{
			var result = true;

			// Unbind resources
			UnbindBuffers();
			UnbindTextures( 0, 8 );

			try
			{
				m_context3D.present();
			}
			catch ( Exception exception )
			{
				Error error = PlayScript.Support.ConvertException( exception );
				RxLog.Error( "Stage3DProxy: Exception on present", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Draws only while a shader permutation is active. The VAO path draws the bound vertex
		/// array; otherwise the cached index buffer is passed explicitly. An exception is logged
		/// and the draw is still counted.
		/// </summary>
		public virtual void DrawTriangles( int firstIndex, int numTriangles )
		{
			if ( m_disableDrawCalls )
			{
				return;
			}

			PatchShaderProgram();

			if ( m_activeShaderProgramPermutation != null )
			{
				try
				{
					if (m_useVAO)
					{
						m_context3D.drawTrianglesVAO( firstIndex, numTriangles);
					}
					else
					{
						m_context3D.drawTriangles( m_activeIndexBuffer.GetIndexBuffer(), firstIndex, numTriangles );
					}
				}
				catch ( Exception exception )
				{
					Error error = PlayScript.Support.ConvertException( exception );
					RxLog.Error( "Stage3DProxy: drawTriangles() failed", Object_fn.Object( new string[] { "errorMessage" }, new object[] { error.message } ) );
				}

				++m_numDrawCalls;
			}
		}

		private void InitializeBlendFactorMap()
		{
			// Ten slots, one for each BLEND_FACTOR constant 0 to 9.
			m_blendFactorMap = new Vector<string>( 10, true );
			m_blendFactorMap[BLEND_FACTOR_DESTINATION_ALPHA] = "destinationAlpha";
			m_blendFactorMap[BLEND_FACTOR_DESTINATION_COLOR] = "destinationColor";
			m_blendFactorMap[BLEND_FACTOR_ONE] = "one";
			m_blendFactorMap[BLEND_FACTOR_ONE_MINUS_DESTINATION_ALPHA] = "oneMinusDestinationAlpha";
			m_blendFactorMap[BLEND_FACTOR_ONE_MINUS_DESTINATION_COLOR] = "oneMinusDestinationColor";
			m_blendFactorMap[BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA] = "oneMinusSourceAlpha";
			m_blendFactorMap[BLEND_FACTOR_ONE_MINUS_SOURCE_COLOR] = "oneMinusSourceColor";
			m_blendFactorMap[BLEND_FACTOR_SOURCE_ALPHA] = "sourceAlpha";
			m_blendFactorMap[BLEND_FACTOR_SOURCE_COLOR] = "sourceColor";
			m_blendFactorMap[BLEND_FACTOR_ZERO] = "zero";
		}

		private void InitializeTriangleFaceMap()
		{
			// Indexed by the TRIANGLE_FACE constants 0 to 3, used for culling and stencil faces.
			m_triangleFaceMap = new Vector<string>( 4, true );
			m_triangleFaceMap[TRIANGLE_FACE_NONE] = "none";
			m_triangleFaceMap[TRIANGLE_FACE_BACK] = "back";
			m_triangleFaceMap[TRIANGLE_FACE_FRONT] = "front";
			m_triangleFaceMap[TRIANGLE_FACE_FRONT_AND_BACK] = "frontAndBack";
		}

		private void InitializeCompareModeMap()
		{
			// Indexed by the COMPARE_MODE constants 0 to 7, shared by depth and stencil tests.
			m_compareModeMap = new Vector<string>( 8, true );
			m_compareModeMap[COMPARE_MODE_ALWAYS] = "always";
			m_compareModeMap[COMPARE_MODE_EQUAL] = "equal";
			m_compareModeMap[COMPARE_MODE_GREATER] = "greater";
			m_compareModeMap[COMPARE_MODE_GREATER_EQUAL] = "greaterEqual";
			m_compareModeMap[COMPARE_MODE_LESS] = "less";
			m_compareModeMap[COMPARE_MODE_LESS_EQUAL] = "lessEqual";
			m_compareModeMap[COMPARE_MODE_NEVER] = "never";
			m_compareModeMap[COMPARE_MODE_NOT_EQUAL] = "notEqual";
		}

		private void InitializeStencilOpMap()
		{
			// Indexed by the STENCIL_OP constants 0 to 7.
			m_stencilOpMap = new Vector<string>( 8, true );
			m_stencilOpMap[STENCIL_OP_KEEP] = "keep";
			m_stencilOpMap[STENCIL_OP_SET] = "set";
			m_stencilOpMap[STENCIL_OP_ZERO] = "zero";
			m_stencilOpMap[STENCIL_OP_INVERT] = "invert";
			m_stencilOpMap[STENCIL_OP_DECREMENT_SATURATE] = "decrementSaturate";
			m_stencilOpMap[STENCIL_OP_DECREMENT_WRAP] = "decrementWrap";
			m_stencilOpMap[STENCIL_OP_INCREMENT_SATURATE] = "incrementSaturate";
			m_stencilOpMap[STENCIL_OP_INCREMENT_WRAP] = "incrementWrap";
		}

		private void InitializeSamplerStateMaps()
		{
			// Indexed by the fields SetSamplerState unpacks: wrap 0 to 3, filter 0 to 1, mip
			// filter 0 to 2.
			m_samplerStateWrapMap = new Vector<string>( 4, true );
			m_samplerStateWrapMap[0] = "clamp";
			m_samplerStateWrapMap[1] = "repeat";
			m_samplerStateWrapMap[2] = "clamp";
			m_samplerStateWrapMap[3] = "repeat";

			m_samplerStateFilterMap = new Vector<string>( 2, true );
			m_samplerStateFilterMap[0] = "nearest";
			m_samplerStateFilterMap[1] = "linear";

			m_samplerStateMipFilterMap = new Vector<string>( 3, true );
			m_samplerStateMipFilterMap[0] = "mipnone";
			m_samplerStateMipFilterMap[1] = "mipnearest";
			m_samplerStateMipFilterMap[2] = "miplinear";
		}

		public virtual void SetBlendFactors( uint srcBlend, uint dstBlend )
		{
			// Both factors must match the cache to skip; the cache is written only after the
			// context call.
			if ( srcBlend == m_srcBlend && dstBlend == m_dstBlend )
			{
				return;
			}

			string srcFactor = m_blendFactorMap[srcBlend];
			string dstFactor = m_blendFactorMap[dstBlend];
			m_context3D.setBlendFactors( srcFactor, dstFactor );
			m_srcBlend = srcBlend;
			m_dstBlend = dstBlend;
			m_numStateChanges++;
		}

		public virtual void SetColorMask( uint mask )
		{
			// Any nonzero mask is widened to RGBA, so only all-on or all-off reach the context;
			// e.g. COLOR_MASK_R (0x1) becomes 0xF.
			if ( mask != 0 )
			{
				mask = COLOR_MASK_RGBA;
			}

			if ( mask == m_colorMask )
			{
				return;
			}

			m_context3D.setColorMask( ( mask & COLOR_MASK_R ) != 0, ( mask & COLOR_MASK_G ) != 0, ( mask & COLOR_MASK_B ) != 0, ( mask & COLOR_MASK_A ) != 0 );
			m_colorMask = mask;
			m_numStateChanges++;
		}

		public virtual void SetCulling( uint cullFace )
		{
			// cullFace is a TRIANGLE_FACE constant, used directly as the map index.
			if ( cullFace == m_cullFace )
			{
				return;
			}

			string triangleFace = m_triangleFaceMap[cullFace];
			m_context3D.setCulling( triangleFace );
			m_cullFace = cullFace;
			m_numStateChanges++;
		}

		public virtual void SetDepthTest( bool depthWrite, uint depthCompareMode )
		{
			// Depth write and compare mode are cached and sent together; a change in either
			// resends both.
			if ( depthWrite == m_depthWrite && depthCompareMode == m_depthCompareMode )
			{
				return;
			}

			string compareMode = m_compareModeMap[depthCompareMode];
			m_context3D.setDepthTest( depthWrite, compareMode );
			m_depthWrite = depthWrite;
			m_depthCompareMode = depthCompareMode;
			m_numStateChanges++;
		}

		public virtual void SetStencilActions( uint stencilFace, uint stencilCompareMode, uint stencilOpBothPass, uint stencilOpDepthFail, uint stencilOpDepthPassStencilFail )
		{
			// All five values are compared; any difference resends all of them in one call.
			if ( stencilFace == m_stencilFace && stencilCompareMode == m_stencilCompareMode && stencilOpBothPass == m_stencilOpBothPass && stencilOpDepthFail == m_stencilOpDepthFail && stencilOpDepthPassStencilFail == m_stencilOpDepthPassStencilFail )
			{
				return;
			}

			string triangleFace = m_triangleFaceMap[stencilFace];
			string compareMode = m_compareModeMap[stencilCompareMode];
			string opBothPass = m_stencilOpMap[stencilOpBothPass];
			string opDepthFail = m_stencilOpMap[stencilOpDepthFail];
			string opDepthPassStencilFail = m_stencilOpMap[stencilOpDepthPassStencilFail];

			m_context3D.setStencilActions( triangleFace, compareMode, opBothPass, opDepthFail, opDepthPassStencilFail );
			m_stencilFace = stencilFace;
			m_stencilCompareMode = stencilCompareMode;
			m_stencilOpBothPass = stencilOpBothPass;
			m_stencilOpDepthFail = stencilOpDepthFail;
			m_stencilOpDepthPassStencilFail = stencilOpDepthPassStencilFail;
			m_numStateChanges++;
		}

		public virtual void SetStencilReferenceValue( uint @ref, uint readMask, uint writeMask )
		{
			// Reference and both masks are sent together whenever any of them changes.
			if ( @ref == m_stencilRef && readMask == m_stencilReadMask && writeMask == m_stencilWriteMask )
			{
				return;
			}

			m_context3D.setStencilReferenceValue( @ref, readMask, writeMask );
			m_stencilRef = @ref;
			m_stencilReadMask = readMask;
			m_stencilWriteMask = writeMask;
			m_numStateChanges++;
		}

		public virtual void SetUseVAO( bool useVAO )
		{
			// VAO use can only be turned on where the context supports it; needs a context.
			if (context3D.SupportsVAO())
			{
				m_useVAO = useVAO;
			}
			else
			{
				m_useVAO = false;
			}
		}

		public virtual bool GetUseVAO()
		{
			return m_useVAO;
		}

		public virtual uint GetFrameBufferMemory()
		{
			// The estimate computed by ConfigureBackBuffer; 0 until a back buffer has been
			// configured.
			return m_frameBufferMemory;
		}

		public virtual uint GetNumClearCalls()
		{
			return m_numClearCalls;
		}

		public virtual uint GetNumDrawCalls()
		{
			return m_numDrawCalls;
		}

		public virtual uint GetNumStateChanges()
		{
			return m_numStateChanges;
		}

		public virtual uint GetNumShaderChanges()
		{
			return m_numShaderChanges;
		}

		public virtual uint GetNumTextureChanges()
		{
			return m_numTextureChanges;
		}

		public virtual uint GetNumRenderTargetChanges()
		{
			return m_numRenderTargetChanges;
		}

		public virtual uint GetNumVertexBufferChanges()
		{
			return m_numVertexBufferChanges;
		}

		public virtual void ResetProfileStats()
		{
			// Zeroes the seven counters; m_frameBufferMemory is kept, as it describes the current
			// back buffer.
			m_numClearCalls = 0;
			m_numDrawCalls = 0;
			m_numStateChanges = 0;
			m_numShaderChanges = 0;
			m_numTextureChanges = 0;
			m_numRenderTargetChanges = 0;
			m_numVertexBufferChanges = 0;
		}

		public static Vector<uint> GetBlendModeEnums( string blendMode )
		{
			// Returns a new two-entry vector, source factor first, destination second.
			Vector<uint> result = new Vector<uint>( 2, true );

			if ( blendMode != null )
			{
				switch ( blendMode )
				{
					case "AlphaBlend":
						// "AlphaBlend" becomes source alpha and one minus source alpha; each named
						// mode returns its own pair.
						result[0] = Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA;
						result[1] = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA;
						return result;
					case "AlphaAdd":
						result[0] = Stage3DProxy.BLEND_FACTOR_SOURCE_ALPHA;
						result[1] = Stage3DProxy.BLEND_FACTOR_ONE;
						return result;
					case "Add":
						result[0] = Stage3DProxy.BLEND_FACTOR_ONE;
						result[1] = Stage3DProxy.BLEND_FACTOR_ONE;
						return result;
					case "Mul":
						result[0] = Stage3DProxy.BLEND_FACTOR_DESTINATION_COLOR;
						result[1] = Stage3DProxy.BLEND_FACTOR_ZERO;
						return result;
					case "MulInv":
						result[0] = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_DESTINATION_COLOR;
						result[1] = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_COLOR;
						return result;
					case "PreMulAlphaBlend":
						result[0] = Stage3DProxy.BLEND_FACTOR_ONE;
						result[1] = Stage3DProxy.BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA;
						return result;
				}
			}

			// Null or unknown names fall through to one and zero, which writes the source
			// unchanged.
			result[0] = Stage3DProxy.BLEND_FACTOR_ONE;
			result[1] = Stage3DProxy.BLEND_FACTOR_ZERO;
			return result;
		}

		private void ResetStateCache()
		{
			// set a known state - https://helpx.adobe.com/flash-player/kb/context3d-cant-be-created-iphone.html#1
			m_srcBlend = BLEND_FACTOR_ONE;
			m_dstBlend = BLEND_FACTOR_ZERO;
			m_context3D.setBlendFactors( "one", "zero" );

			m_colorMask = COLOR_MASK_RGBA;
			m_context3D.setColorMask( true, true, true, true );

			m_cullFace = TRIANGLE_FACE_NONE;
			m_context3D.setCulling( "none" );

			m_depthWrite = true;
			m_depthCompareMode = COMPARE_MODE_ALWAYS;
			m_context3D.setDepthTest( true, "always" );

			m_stencilFace = TRIANGLE_FACE_FRONT_AND_BACK;
			m_stencilCompareMode = COMPARE_MODE_ALWAYS;
			m_stencilOpBothPass = STENCIL_OP_KEEP;
			m_stencilOpDepthFail = STENCIL_OP_KEEP;
			m_stencilOpDepthPassStencilFail = STENCIL_OP_KEEP;
			m_context3D.setStencilActions( "frontAndBack", "always", "keep", "keep", "keep" );

			m_stencilRef = 0;
			m_stencilReadMask = 0;
			m_stencilWriteMask = 0;
			m_context3D.setStencilReferenceValue( 0, 0, 0 );

			// All eight units get clamp, nearest, mipnone, which packs to 0.
			for ( int i = 0; i < 8; i++ )
			{
				m_samplerStates[i] = 0;
				m_context3D.setSamplerStateAt( i, "clamp", "nearest", "mipnone" );
			}

			// Clears the stream, index and texture caches as well as the context bindings.
			UnbindBuffers();
			UnbindTextures( 0, 8 );

			m_renderTarget = null;
			// The next SetRenderTarget reads this and keeps depth and stencil instead of clearing
			// them.
			m_preserveDepthStencil = true;
		}

		public const uint MAX_VS_CONSTANTS = 128; // Maximum number of vertex shader constants per Stage3D
		public const uint MAX_FS_CONSTANTS = 28; // Maximum number of fragment shader constants per Stage3D

		// Blending factors
		public const uint BLEND_FACTOR_DESTINATION_ALPHA = 0;
		public const uint BLEND_FACTOR_DESTINATION_COLOR = 1;
		public const uint BLEND_FACTOR_ONE = 2;
		public const uint BLEND_FACTOR_ONE_MINUS_DESTINATION_ALPHA = 3;
		public const uint BLEND_FACTOR_ONE_MINUS_DESTINATION_COLOR = 4;
		public const uint BLEND_FACTOR_ONE_MINUS_SOURCE_ALPHA = 5;
		public const uint BLEND_FACTOR_ONE_MINUS_SOURCE_COLOR = 6;
		public const uint BLEND_FACTOR_SOURCE_ALPHA = 7;
		public const uint BLEND_FACTOR_SOURCE_COLOR = 8;
		public const uint BLEND_FACTOR_ZERO = 9;

		// Color mask
		public const uint COLOR_MASK_R = 0x1;
		public const uint COLOR_MASK_G = 0x2;
		public const uint COLOR_MASK_B = 0x4;
		public const uint COLOR_MASK_A = 0x8;
		public const uint COLOR_MASK_RGB = (COLOR_MASK_R | COLOR_MASK_G | COLOR_MASK_B);
		public const uint COLOR_MASK_RGBA = (COLOR_MASK_R | COLOR_MASK_G | COLOR_MASK_B | COLOR_MASK_A);

		// Triangle face culling
		public const uint TRIANGLE_FACE_NONE = 0;
		public const uint TRIANGLE_FACE_BACK = 1;
		public const uint TRIANGLE_FACE_FRONT = 2;
		public const uint TRIANGLE_FACE_FRONT_AND_BACK = 3;

		// Comparison modes
		public const uint COMPARE_MODE_ALWAYS = 0;
		public const uint COMPARE_MODE_EQUAL = 1;
		public const uint COMPARE_MODE_GREATER = 2;
		public const uint COMPARE_MODE_GREATER_EQUAL = 3;
		public const uint COMPARE_MODE_LESS = 4;
		public const uint COMPARE_MODE_LESS_EQUAL = 5;
		public const uint COMPARE_MODE_NEVER = 6;
		public const uint COMPARE_MODE_NOT_EQUAL = 7;

		// Stencil actions
		public const uint STENCIL_OP_KEEP = 0;
		public const uint STENCIL_OP_SET = 1;
		public const uint STENCIL_OP_ZERO = 2;
		public const uint STENCIL_OP_INVERT = 3;
		public const uint STENCIL_OP_DECREMENT_SATURATE = 4;
		public const uint STENCIL_OP_DECREMENT_WRAP = 5;
		public const uint STENCIL_OP_INCREMENT_SATURATE = 6;
		public const uint STENCIL_OP_INCREMENT_WRAP = 7;

		// Sampler state 
		public const uint SAMPLER_CLAMP_U = 0;
		public const uint SAMPLER_CLAMP_V = 0;
		public const uint SAMPLER_CLAMP_UV = (SAMPLER_CLAMP_U | SAMPLER_CLAMP_V);
		public const uint SAMPLER_WRAP_U = 1;
		public const uint SAMPLER_WRAP_V = 2;
		public const uint SAMPLER_WRAP_UV = (SAMPLER_WRAP_U | SAMPLER_WRAP_V);

		/// <summary>
		/// The filter sits in bit 2 (values 0 and 4) and the mip filter in bits 3-4 (values 0, 8
		/// and 16), so they can be OR'd with the wrap bits.
		/// </summary>
		public const uint SAMPLER_FILTER_NEAREST = (0 & 1) << 2;
		public const uint SAMPLER_FILTER_LINEAR = (1 & 1) << 2;

		public const uint SAMPLER_MIPFILTER_NONE = (0 & 3) << 3;
		public const uint SAMPLER_MIPFILTER_NEAREST = (1 & 3) << 3;
		public const uint SAMPLER_MIPFILTER_LINEAR = (2 & 3) << 3;

		// Sampler state masks and offsets
		public const uint SAMPLER_WRAP_BIT_OFFSET = 0;
		public const uint SAMPLER_WRAP_BIT_MASK = 3;
		public const uint SAMPLER_FILTER_BIT_OFFSET = 2;
		public const uint SAMPLER_FILTER_BIT_MASK = 1;
		public const uint SAMPLER_MIPFILTER_BIT_OFFSET = 3;
		public const uint SAMPLER_MIPFILTER_BIT_MASK = 3;

		// Shader constant buffers
		public RxConstantBuffer vsConstBuffer;
		public RxConstantBuffer fsConstBuffer;

		// Stage and Stage3D
		private flash.display.Stage m_stage;
		private Stage3D m_stage3D;

		// Context state
		private Context3D m_context3D;
		/// <summary>
		/// Turns true at the first context and stays true; it decides m_wasDeviceLost.
		/// </summary>
		private bool m_isInitialized;
		/// <summary>
		/// Limits RetryCreateContext to one retry for the life of the proxy.
		/// </summary>
		private bool m_isRetry;
		private bool m_isHardwareAccelerated;
		private bool m_isConstrainedMode;
		private bool m_wasDeviceLost;
		/// <summary>
		/// Invoked with no arguments once each creation attempt has resolved, whether or not a
		/// context exists.
		/// </summary>
		private Delegate m_contextCallback;

		// Dynamic shader state
		private RxGPUShaderProgram m_activeShaderProgram;
		/// <summary>
		/// The Program3D actually set on the context; null when no permutation fits, which blocks
		/// draws.
		/// </summary>
		private Program3D m_activeShaderProgramPermutation;

		// State cache
		private int m_backBufferWidth;
		private int m_backBufferHeight;
		private int m_antiAlias;
		private bool m_enableDepthAndStencil;

		/// <summary>
		/// One entry per stream slot; a buffer with several bound components fills several entries.
		/// </summary>
		private Vector<RxGPUVertexBuffer> m_activeVertexBuffers;
		private RxGPUIndexBuffer m_activeIndexBuffer;
		private Vector<RxGPUTextureBase> m_activeTextures;

		private RxGPUTexture2D m_renderTarget;
		private int m_renderSurfaceSelector;
		private bool m_preserveDepthStencil;

		private flash.geom.Rectangle m_scissorRect;
		private bool m_scissorEnabled;

		// null texture for unbound texture units
		private RxGPUTexture2D m_nullTexture2D;
		private RxGPUTextureCube m_nullTextureCube;
		private RxTextureBlitter m_textureBlitter;

		// temp flag for debugging
		private bool m_disableDrawCalls;

		// cached states
		private uint m_srcBlend;
		/// <summary>
		/// Numeric constants last sent to the context, compared by the setters to skip unchanged
		/// state.
		/// </summary>
		private uint m_dstBlend;
		private uint m_colorMask;
		private uint m_cullFace;
		private bool m_depthWrite;
		private uint m_depthCompareMode;
		private uint m_stencilFace;
		private uint m_stencilCompareMode;
		private uint m_stencilOpBothPass;
		private uint m_stencilOpDepthFail;
		private uint m_stencilOpDepthPassStencilFail;
		private uint m_stencilRef;
		private uint m_stencilReadMask;
		private uint m_stencilWriteMask;
		private Vector<uint> m_samplerStates;
		private Vector<string> m_blendFactorMap;
		private Vector<string> m_triangleFaceMap;
		private Vector<string> m_compareModeMap;
		private Vector<string> m_stencilOpMap;
		private Vector<string> m_samplerStateWrapMap;
		private Vector<string> m_samplerStateFilterMap;
		private Vector<string> m_samplerStateMipFilterMap;
		/// <summary>
		/// Format per texture unit, kept by SetTexture and read when a shader permutation is
		/// chosen.
		/// </summary>
		private Vector<uint> m_textureFormats;
		private bool m_textureFormatsDirty;
		/// <summary>
		/// Chooses between the vertex-array draw and the index-buffer draw in DrawTriangles.
		/// </summary>
		private bool m_useVAO;

		// profiling
		private uint m_frameBufferMemory;

		private uint m_numClearCalls;
		private uint m_numDrawCalls;
		private uint m_numStateChanges;
		private uint m_numShaderChanges;
		private uint m_numTextureChanges;
		private uint m_numRenderTargetChanges;
		private uint m_numVertexBufferChanges;

		private bool m_isAutomated;			// set to true if running in a automated context 
	};
}
