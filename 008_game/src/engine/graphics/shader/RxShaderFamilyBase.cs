using System;
using _root;
using away3d;
using PlayScript.DynamicRuntime;
using engine.graphics.camera;
using engine.graphics.resources;
using engine.graphics.renderable;
using engine.math;

namespace engine.graphics.shader
{

	/// <summary>
	/// Base of all shader families: holds one GPU program per permutation and, per pass, one
	/// renderable list per permutation for opaque and for translucent objects, filled by
	/// AddRenderable and drained by RenderObjects.
	/// </summary>
	public class  RxShaderFamilyBase : _root.Object
	{
		
		
		/// <summary>
		/// Global switch checked in AddRenderable; while true no renderable is queued, so
		/// RenderObjects finds empty lists and draws nothing.
		/// </summary>
		public static bool	s_disableRenderCalls;

		
		
		protected bool	m_enabled;
		protected _root.Vector<RxGPUShaderProgram>	m_shaderPermutations;								// owned by 'RxShaderFamily*' instance
		protected _root.Vector<_root.Vector<RxRenderableList>>	m_renderableListsOpaque;					// owned by 'RxShaderFamily*' instance
																									// note: first dimension is pass-index, second is shader permutation
		protected _root.Vector<_root.Vector<RxRenderableList>>	m_renderableListsTranslucent;				// owned by 'RxShaderFamily*' instance
																									// note: first dimension is pass-index, second is shader permutation
		protected _root.Vector<uint>	m_totalRenderablesOpaque;									// owned by 'RxShaderFamily*' instance
		protected _root.Vector<uint>	m_totalRenderablesTranslucent;								// owned by 'RxShaderFamily*' instance
		protected RxMatrix4x4	m_worldMatrix;										// owned by 'RxShaderFamily*' instance
																					// this pointer is assumed to be set only when used from the renderable parent which implements 'RxIRenderable'
		protected RxVector4	m_color;												// owned by 'RxShaderFamily*' instance
		protected RxVector4	m_emissive;											// owned by 'RxShaderFamily*' instance
		protected double	m_alphaThreshold;										// owned by 'RxShaderFamily'
		protected double	m_specular;											// owned by 'RxShaderFamily'
		protected double	m_shininess;											// owned by 'RxShaderFamily'
		protected object	m_params;												// owned by 'RxShaderFamily*' instance
																					// this pointer is assumed to be set only when used from the renderable parent which implements 'RxIRenderable'
		protected RxGPUTexture2D	m_baseTexture;									// owned by 'RxShaderFamily*' instance

		/// <summary>
		/// LoadShaderPermutations is virtual and runs last, so the fields above already hold their
		/// defaults when a subclass override runs; fields a subclass sets in its own constructor
		/// are not yet set at that point.
		/// </summary>
		public RxShaderFamilyBase(Stage3DProxy stage3DProxy, int lod)
		{
			m_enabled = true;
			m_shaderPermutations = null;
			m_renderableListsOpaque = new _root.Vector<_root.Vector<RxRenderableList>>((uint)( 0), false);
			m_renderableListsTranslucent = new _root.Vector<_root.Vector<RxRenderableList>>((uint)( 0), false);
			m_totalRenderablesOpaque = new _root.Vector<uint>((uint)( 0), false);
			m_totalRenderablesTranslucent = new _root.Vector<uint>((uint)( 0), false);
			m_worldMatrix = null;
			m_color = new RxVector4((double)(  1.0),(double)(  1.0),(double)(  1.0),(double)(  1.0));
			m_emissive = new RxVector4((double)(  0.0),(double)(  0.0),(double)(  0.0),(double)(  0.0));
			this.m_alphaThreshold = (double)( 0.0);
			this.m_specular = (double)( 0.0);
			this.m_shininess = (double)( 1.0);
			m_params = null;
			m_baseTexture = null;

			// load shader programs
			LoadShaderPermutations(stage3DProxy,lod);
		}
		/*virtual*/ public virtual uint GetNumVSConstants()
		{
			return (uint)( 0);
		}
		/*virtual*/ public virtual uint GetNumFSConstants()
		{
			return (uint)( 0);
		}

		/*virtual*/ public virtual uint GetNumTangentVectors()
		{
			return (uint)( 0);
		}

		// common accessors 
		/*virtual*/ public virtual void CreatePermutations(uint numPermutations) {
			// Fixed-length vector with null slots; a slot is filled only when OnAsmShaderLoaded
			// fires for that permutation, so lookups must cope with null until loading completes.
			m_shaderPermutations = new _root.Vector<RxGPUShaderProgram>(numPermutations, true);
		}

		[Inline]
		/*virtual*/ public virtual void SetEnabled(bool enabled)
		{
			m_enabled = enabled;
		}

		[Inline]
		/*virtual*/ public virtual void SetWorldMatrix(RxMatrix4x4 worldMatrix)
		{
			m_worldMatrix = worldMatrix;
		}

		[Inline]
		/*virtual*/ public virtual void SetColor(RxVector4 color)
		{
			// Copies components instead of keeping the caller's vector, so later changes to the
			// argument do not affect this family.
			m_color.x = color.x;
			m_color.y = color.y;
			m_color.z = color.z;
			m_color.w = color.w;
		}

		[Inline]
		/*virtual*/ public virtual void SetColorRGBA(double r, double g, double b, double a)
		{
			// Components are narrowed to float, so doubles lose precision here.
			m_color.x = (float)r;
			m_color.y = (float)g;
			m_color.z = (float)b;
			m_color.w = (float)a;
		}

		[Inline]
		/*virtual*/ public virtual RxVector4 GetColor()
		{
			// Returns the internal vector itself; writing to it changes the family's color.
			return m_color;
		}

		[Inline]
		/*virtual*/ public virtual void SetEmissive(RxVector4 emissive)
		{
			m_emissive.x = emissive.x;
			m_emissive.y = emissive.y;
			m_emissive.z = emissive.z;
			m_emissive.w = emissive.w;
		}

		[Inline]
		/*virtual*/ public virtual void SetEmissiveRGBA(double r, double g, double b, double a)
		{
			m_emissive.x = (float)r;
			m_emissive.y = (float)g;
			m_emissive.z = (float)b;
			m_emissive.w = (float)a;
		}

		[Inline]
		/*virtual*/ public virtual RxVector4 GetEmissive()
		{
			return m_emissive;
		}

		[Inline]
		/*virtual*/ public virtual void SetAlphaThreshold(double alphaThreshold)
		{
			m_alphaThreshold = alphaThreshold;
		}

		[Inline]
		/*virtual*/ public virtual double GetAlphaThreshold()
		{
			return m_alphaThreshold;
		}

		[Inline]
		/*virtual*/ public virtual void SetSpecular(double specular)
		{
			m_specular = specular;
		}

		[Inline]
		/*virtual*/ public virtual double GetSpecular()
		{
			return m_specular;
		}

		[Inline]
		/*virtual*/ public virtual void SetShininess(double shininess)
		{
			m_shininess = shininess;
		}

		[Inline]
		/*virtual*/ public virtual double GetShininess()
		{
			return m_shininess;
		}

		[Inline]
		/*virtual*/ public virtual void SetParams(object @params)
		{
			m_params = @params;
		}

		[Inline]
		/*virtual*/ public virtual object GetParams()
		{
			return m_params;
		}

		[Inline]
		/*virtual*/ public virtual void SetBaseTexture(RxGPUTexture2D texture)
		{
			m_baseTexture = texture;
		}

		// must only be called from RxSort::Sort().
		// note: when called from RxIRenderable, 'RxIRenderable::GetShaderFamily()->SetWorldMatrix()'
		// must have been setup correctly beforehand!
		[Inline]
		/*virtual*/ public virtual RxGPUShaderProgram GetShader(uint permutation)
		{
			RxGPUShaderProgram shader = null;
			// Out-of-range permutations yield null rather than throwing; an in-range slot can
			// still be null while its program is loading.
			if(permutation < (uint)m_shaderPermutations.length) {
				shader = m_shaderPermutations[permutation];
			}
			return shader;
		}

		[Inline]
		/*virtual*/ public virtual uint GetVertexShaderRegUsage(uint permutation)
		{
			uint usage = (uint)( 0u);
			// Unlike GetShader, this dereferences the slot, so it expects the program for an
			// in-range permutation to be loaded.
			if(permutation < (uint)m_shaderPermutations.length) {
				RxGPUShaderProgram shader = m_shaderPermutations[permutation];
				usage = (uint)shader.GetVertexShader().GetRegUsage();
			}
			return usage;
		}

		[Inline]
		/*virtual*/ public virtual uint GetFragmentShaderRegUsage(uint permutation)
		{
			uint usage = (uint)( 0u);
			if(permutation < (uint)m_shaderPermutations.length) {
				RxGPUShaderProgram shader = m_shaderPermutations[permutation];
				usage = (uint)shader.GetFragmentShader().GetRegUsage();
			}
			return usage;
		}

		// common shader family methods
		/*virtual*/ public virtual void ClearRenderableLists(bool translucent)
		{
			_root.Vector<_root.Vector<RxRenderableList>> renderableListsArray;
			_root.Vector<uint> totalRenderablesArray;
			if(translucent == true) {
				renderableListsArray = m_renderableListsTranslucent;
				totalRenderablesArray = m_totalRenderablesTranslucent;
			} else {
				renderableListsArray = m_renderableListsOpaque;
				totalRenderablesArray = m_totalRenderablesOpaque;
			}

			// Lists are cleared, not freed, so their capacity is reused next frame; passes that
			// never got a list still have their count reset.
			for(int i = (int)( 0u); i < (long)renderableListsArray.length; ++i) {
				if(renderableListsArray[i] != null) {
					for(int j = (int)( 0); j < (long)renderableListsArray[i].length; ++j) {
						renderableListsArray[i][j].ClearRenderables();
					}
				}
				totalRenderablesArray[i] = (uint)( 0);	// reset renderable count
			}
		}

		/*virtual*/ public virtual uint AddRenderable(RxIRenderable renderable, uint features, uint pipelineStage, uint passIndex)
		{
			// Translucency is queried per pass, so one renderable can be opaque in one pass and
			// translucent in another.
			bool translucent = renderable.IsTranslucent(passIndex);

			// note: if rendering is disabled, don't bother to add renderables and quit here
			// this fast path is an important optimization for shared geometry instances because it avoids
			// allocating render-lists entirely, which can get big for these renderables
			if(s_disableRenderCalls == true) return (uint)( 0);

			// note: permutation can actually be '-1', e.g. in the case of sorter backends (ones not actually rendering anything)
			// note: this lookup depends on the current renderable's material and mesh parameters as well as 'features'
			int permutation = GetPermutation(renderable.IsSkinned(),features,pipelineStage);
			// A negative permutation means this family has no program for the combination; the
			// renderable is dropped and 0 is reported as added.
			if(permutation < (int)( 0)) return (uint)( 0);

			// get the renderable list matching the corresponding permutation and pass
			_root.Vector<RxRenderableList> renderableLists = this.GetRenderableList(passIndex, translucent);
			// Null when m_shaderPermutations was never created; such families queue nothing.
			if(renderableLists == null) return (uint)( 0);

			// append the renderable to the appropriate list
			renderableLists[permutation].AddRenderable(renderable);

			// increment the total number of renderables used by this shader
			if(translucent == true) {
				// Per-pass totals let RenderObjects skip empty passes without scanning every
				// permutation list.
				m_totalRenderablesTranslucent[passIndex] = m_totalRenderablesTranslucent[passIndex] + 1u;
			} else {
				m_totalRenderablesOpaque[passIndex] = m_totalRenderablesOpaque[passIndex] + 1u;
			}
			// Returns the number of renderables queued, 0 or 1.
			return (uint)( 1);
		}

		/*virtual*/ public virtual bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// Fails while disabled or while this permutation's program has not loaded yet.
			if(m_enabled == false || m_shaderPermutations[permutation] == null) return false;
			return true;
		}

		/*virtual*/ public virtual bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			return true;
		}

		/*virtual*/ public virtual void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
		}

		// note: common states for this shader family, call on frame-by-frame basis;
		// note: sets state, but does nothing really useful by default
		/*virtual*/ public virtual void SetCommonStates(Stage3DProxy stage3DProxy, RxCamera3D camera)
		{
		}

		/*virtual*/ public virtual void RenderObjects(Stage3DProxy stage3DProxy, RxCamera3D camera, bool translucent)
		{
			// A disabled family still empties its queue so stale renderables are not drawn when it
			// is enabled again.
			if(m_enabled == false) {
				ClearRenderableLists(translucent);
				return;
			}

			// get the renderable list arrays matching the corresponding permutation and pass
			_root.Vector<_root.Vector<RxRenderableList>> renderableListsArray;
			_root.Vector<uint> totalRenderablesArray;
			if(translucent == true) {
				renderableListsArray = m_renderableListsTranslucent;
				totalRenderablesArray = m_totalRenderablesTranslucent;
			} else {
				renderableListsArray = m_renderableListsOpaque;
				totalRenderablesArray = m_totalRenderablesOpaque;
			}

			// check if we have enough render lists
			uint numRenderablePasses = renderableListsArray.length;
			// No pass was ever queued, so common states are neither set nor restored.
			if(numRenderablePasses == 0u) return;

			// set/enable common shader states
			this.SetCommonStates(stage3DProxy,camera);

			// iterate over all render lists contained in the array
			for(uint j = (uint)( 0u); j < numRenderablePasses; ++j) {
				// check if batch doesn't hold any renderables
				if(totalRenderablesArray[j] == 0u) continue;

				// Outer loop is the pass index j, inner loop the permutation i, matching the list
				// layout [pass][permutation].
				var shaderPermutationsArray = m_shaderPermutations;
				uint numShaderPermutations = renderableListsArray[j].length;
				for(uint i = (uint)( 0u); i < numShaderPermutations; ++i) {
					RxRenderableList renderableList = renderableListsArray[j][i];

					// check if renderable list holds any renderables
					uint numRenderables = renderableList.GetNumRenderables();
					// Renderables queued for a permutation whose program is still loading are
					// skipped this frame and discarded by the clear below.
					if(numRenderables == 0u || shaderPermutationsArray[i] == null) continue;

					// set the shader program and setup common shader constants
					if(stage3DProxy.SetShaderProgram(shaderPermutationsArray[i]) == false) continue;

					// render renderables
					_root.Vector<RxIRenderable> renderables = renderableList.GetRenderables();
					for(uint k = (uint)( 0u); k < numRenderables; ++k) {
						// Each renderable receives permutation and pass so it can call back into
						// SetupConstants and BindResources for its own draw.
						renderables[k].Render(stage3DProxy, (uint)i, (uint)j, camera);
					}
					
					// unbind shader resources
					this.UnbindResources(stage3DProxy, (uint)i);
				}
			}
			// Runs only when SetCommonStates ran, keeping the two paired.
			this.RestoreDefaults(stage3DProxy);

			// clear renderable lists
			this.ClearRenderableLists(translucent);
		}

		// note: restores states that have been changed by 'SetCommonStates' on frame basis
		/*virtual*/ public virtual void RestoreDefaults(Stage3DProxy stage3DProxy)
		{
		}

		/*virtual*/ public virtual int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			// Default maps every combination to -1, so the base family accepts no renderables.
			return (int)( -1);
		}

		protected virtual void LoadShaders(Stage3DProxy stage3DProxy, uint permutation, string vertexShaderURL, string fragmentShaderURL)
		{
			var shader = new RxGPUShaderProgram();
			// Loading reports back through OnAsmShaderLoaded with the permutation index boxed as
			// the parameter.
			shader.LoadShaders(stage3DProxy, vertexShaderURL, fragmentShaderURL, OnAsmShaderLoaded, (object)permutation);
		}

		protected virtual void LoadShaderPermutations(Stage3DProxy stage3DProxy, int lod)
		{
		}
		
		protected virtual void OnAsmShaderLoaded(RxGPUShaderProgram shader, object param)
		{
			uint permutation = PSConverter.ToUInt(param);
			// Requires CreatePermutations to have been called with enough slots before the load
			// completes.
			m_shaderPermutations[permutation] = shader;
		}

		private _root.Vector<RxRenderableList> GetRenderableList(uint passIndex, bool translucent)
		{
			// check if the shader permutation array has been initialized already; this is uninitialized for shader family
			// backends which don't maintain a list of renderables, but just send triangles directly to the GPU,
			// e.g. RxIndexBufferShaderFamily
			if(m_shaderPermutations == null) return null;

			// get the renderable list arrays matching the current translucency mode and pass-index
			_root.Vector<_root.Vector<RxRenderableList>> renderableListsArray;
			_root.Vector<uint> totalRenderablesArray;
			if(translucent == true) {
				renderableListsArray = m_renderableListsTranslucent;
				totalRenderablesArray = m_totalRenderablesTranslucent;
			} else {
				renderableListsArray = m_renderableListsOpaque;
				totalRenderablesArray = m_totalRenderablesOpaque;
			}

			// resize array to account for passes used so far
			if(passIndex >= renderableListsArray.length) {
				// Growing both vectors together keeps the opaque or translucent counts aligned
				// index for index with the lists.
				renderableListsArray.length = passIndex + 1u;
				totalRenderablesArray.length = passIndex + 1u;
			}

			// create new renderable list instance if the current index is uninitialized
			if(renderableListsArray[passIndex] == null) {
				uint numShaderPermutations = (uint)m_shaderPermutations.length;
				// Sized to the permutation count at first use of this pass; calling
				// CreatePermutations later does not resize lists that already exist.
				renderableListsArray[passIndex] = new _root.Vector<RxRenderableList>((uint)numShaderPermutations, true);
				for(uint i = (uint)( 0u); i < numShaderPermutations; ++i) {
					// Each list starts with a capacity hint of 32.
					renderableListsArray[passIndex][i] = new RxRenderableList(32u);
				}
				totalRenderablesArray[passIndex] = (uint)( 0u);
			}
			return renderableListsArray[passIndex];
		}
	}
}
