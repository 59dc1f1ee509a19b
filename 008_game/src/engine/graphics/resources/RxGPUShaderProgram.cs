/*
 * Builds and caches GPU shader programs from a vertex shader and a fragment shader that load
 * asynchronously. Lookup shares one program per vertex and fragment URL pair through a static
 * cache, and ReleaseShader drops the cache entry when the last reference goes. Each shader reports
 * completion through a callback. When both have reported, a Program3D slot is created for every
 * fragment-shader permutation and each one is uploaded. GetShaderProgram then picks a permutation
 * from the texture formats and uploads any slot still missing.
 */
using System;
using System.Runtime.CompilerServices;
using _root;
using flash.display3D;
using away3d;
using engine.core;
using engine.graphics.shader;
using PlayScript;
using PlayScript.DynamicRuntime;

using Object = System.Object;

namespace engine.graphics.resources
{
	
	public class RxGPUShaderProgram : RxGPUResource
	{
		private RxVertexShader m_vertexShader;
		private RxFragmentShader m_fragmentShader;
		/// <summary>
		/// Parallel to m_shaderProgramPermutationError, both sized to the fragment shader's
		/// permutation count; a slot stays null until its upload succeeds.
		/// </summary>
		private Vector<Program3D> m_shaderProgramPermutations;
		private Vector<bool> m_shaderProgramPermutationError;
		private Delegate m_onCompleteFunc;
		private string m_vertexShaderURL;
		private string m_fragmentShaderURL;
		private Stage3DProxy m_stage3DProxy;
		private object m_param;
		private bool m_vertexLoaded;
		private bool m_fragmentLoaded;
		
		public RxGPUShaderProgram() : base()
		{
		}
		
		public override int GetResourceTypeIdentifier()
		{
			return RESOURCE_TYPE_GPU_SHADER_PROGRAM;
		}
		
		/// <summary>
		/// Keyed by "vertexUrl::fragmentUrl"; for example "a.vs" and "b.fs" share the entry
		/// "a.vs::b.fs".
		/// </summary>
		private static object s_shaderCache = Object_fn.Object();
		private static readonly PSGetIndex s_shaderCacheGetSite = new PSGetIndex();
		private static readonly PSSetIndex s_shaderCacheSetSite = new PSSetIndex();
		private static readonly PSInvoke s_onCompleteInvokeSite = new PSInvoke(2);
		
		public static RxGPUShaderProgram Lookup(Stage3DProxy stage3dProxy, string vertexShaderUrl, string fragmentShaderUrl)
		{
			var url = vertexShaderUrl + "::" + fragmentShaderUrl;
			var program = s_shaderCacheGetSite.GetIndexToReference<RxGPUShaderProgram>(s_shaderCache, url);
			if (program == null) {
				program = new RxGPUShaderProgram();
				// The program is cached before loading starts, so a second Lookup during the
				// asynchronous load receives the same instance with an added reference.
				s_shaderCacheSetSite.SetIndexToReference<RxGPUShaderProgram>(s_shaderCache, url, program);
				program.LoadShaders(stage3dProxy, vertexShaderUrl, fragmentShaderUrl, null, null);
			} else {
				program.AddReference();
			}
			return program;
		}
		
		public static void ReleaseShader(RxGPUShaderProgram shader)
		{
			var url = shader.m_vertexShaderURL + "::" + shader.m_fragmentShaderURL;
			// Releases only when the pair is still cached; the entry is removed once Release
			// reports zero remaining references.
			if (Dynamic.hasOwnProperty(s_shaderCache, url)) {
				int refs = shader.Release();
				if (refs == 0) {
					Support.Delete(s_shaderCache, url);
				}
			}
		}
		
		public virtual void LoadShaders(Stage3DProxy stage3DProxy, string vertexShaderURL, string fragmentShaderURL, Delegate onCompleteFunc = null, object param = null)
		{
			this.m_vertexShaderURL = vertexShaderURL;
			this.m_fragmentShaderURL = fragmentShaderURL;
			this.m_onCompleteFunc = onCompleteFunc;
			this.m_param = param;
			this.m_stage3DProxy = stage3DProxy;
			m_vertexShader = new RxVertexShader();
			m_fragmentShader = new RxFragmentShader();
			// The same handler is passed for both callback parameters of Load, so either outcome
			// marks the shader as loaded.
			m_vertexShader.Load(stage3DProxy, vertexShaderURL, new Action<RxShaderBase, object>(OnVertexShaderLoaded), new Action<RxShaderBase, object>(OnVertexShaderLoaded), null);
			m_fragmentShader.Load(stage3DProxy, fragmentShaderURL, new Action<RxShaderBase, object>(OnFragmentShaderLoaded), new Action<RxShaderBase, object>(OnFragmentShaderLoaded), null);
		}
		
		private void OnVertexShaderLoaded(RxShaderBase shader, object param)
		{
			m_vertexLoaded = true;
			// Whichever shader finishes second triggers OnBothShadersLoaded, so the program is
			// built only after both are available.
			if (m_fragmentLoaded) {
				OnBothShadersLoaded();
			}
		}
		
		private void OnFragmentShaderLoaded(RxShaderBase shader, object param)
		{
			m_fragmentLoaded = true;
			if (m_vertexLoaded) {
				OnBothShadersLoaded();
			}
		}
		
		private void OnBothShadersLoaded()
		{
			CreateShaderProgramPermutations(m_stage3DProxy);
			
			if (m_onCompleteFunc != null) {
				s_onCompleteInvokeSite.InvokeAction2<RxGPUShaderProgram, object>(m_onCompleteFunc, this, m_param);
			}
		}
		
		public override bool Recreate(Stage3DProxy stage3DProxy)
		{
			// DeleteResource first, because CreateResource refuses to replace existing permutation
			// vectors; the new vectors start empty, and slots fill later through GetShaderProgram.
			DeleteResource();
			CreateResource();
			return true;
		}
		
		protected override void Delete()
		{
			if (m_vertexShader != null) {
				m_vertexShader.Delete();
				m_vertexShader = null;
			} 
			if (m_fragmentShader != null) {
				m_fragmentShader.Delete();
				m_fragmentShader = null;
			} 
			// Disposes the uploaded programs and decrements the counters before base.Delete
			// removes this object from the shared registry.
			DeleteResource();
			this.m_onCompleteFunc = null;
			this.m_vertexShaderURL = null;
			this.m_fragmentShaderURL = null;
			base.Delete();
		}
		
		private void CreateShaderProgramPermutations(Stage3DProxy stage3DProxy)
		{
			this.m_stage3DProxy = stage3DProxy;
			// Clears any earlier programs and error flags before allocating fresh vectors, then
			// uploads every permutation eagerly.
			DeleteResource();
			CreateResource();
			int numPermutations = m_fragmentShader.GetNumPermutations();
			for (int permutation = 0; permutation < numPermutations; permutation++) {
				UploadPermutation(permutation);
			}
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual RxVertexShader GetVertexShader()
		{
			return m_vertexShader;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining), _root.Inline]
		public virtual RxFragmentShader GetFragmentShader()
		{
			return m_fragmentShader;
		}
		
		public virtual Program3D GetShaderProgram(Vector<uint> textureFormats = null)
		{
			if (m_fragmentShader != null) {
				// The fragment shader maps the texture formats to a permutation index; a missing
				// slot is uploaded on demand, and null is returned when no vectors exist or the
				// upload fails.
				int permutation = (int)m_fragmentShader.GetPermutationIndex(textureFormats);
				if (m_shaderProgramPermutations != null) {
					if (m_shaderProgramPermutations[permutation] == null) {
						UploadPermutation(permutation);
					}
					return m_shaderProgramPermutations[permutation];
				}
			}
			return null;
		}
		
		private void UploadPermutation(int permutation)
		{
			if (m_shaderProgramPermutations == null) {
				return;
			}
			if (permutation >= m_shaderProgramPermutations.length) {
				RxLog.Error("RxGPUShaderProgram: Illegal permutation", _root.Object_fn.Object(new string[] { "permutation", "numPermutations" }, new object[] { permutation, m_shaderProgramPermutations.length }));
				return;
			}
			if (m_shaderProgramPermutations[permutation] != null) {
				RxLog.Error("RxGPUShaderProgram: Shader already uploaded", null);
				return;
			}
			// A permutation whose upload failed is not retried until DeleteResource discards the
			// error flags.
			if (m_shaderProgramPermutationError[permutation]) {
				return;
			}
			if (m_vertexShader == null || m_vertexShader.GetMicrocode() == null) {
				RxLog.Error("RxGPUShaderProgram: Missing vertex shader", null);
				return;
			}
			// Returns silently while the device is unavailable, leaving the slot null so a later
			// GetShaderProgram call can retry.
			if (!m_stage3DProxy.IsDeviceReady()) {
				return;
			}
			if (IsResourceLimitReached()) {
				return;
			}
			
			Program3D program = null;
			int attempts;
			// Up to three attempts. A first-try success breaks with attempts still at 3, so no
			// warning is logged. Success on the second try leaves 2 and logs the warning. If all
			// three throw, program stays null and the error is logged only on the last attempt.
			for (attempts = 3; attempts > 0; attempts--) {
				try {
					program = m_stage3DProxy.context3D.createProgram();
				} catch (Exception err) {
					var error = Support.ConvertException(err);
					if (attempts == 1) {
						RxLog.Error("RxGPUShaderProgram: Failed to create program", _root.Object_fn.Object(new string[] { "errorMessage" }, new object[] { error.message }));
					}
					continue;
				}
				break;
			}
			if (program != null && attempts < 3) {
				RxLog.Warning("RxGPUShaderProgram: create retry occurred", null);
			}

			bool uploaded = false;
			if (program != null) {
				if (Program3D.Verbose) {
					_root.trace_fn.trace("Uploading shaders: " + m_vertexShaderURL + ", " + m_fragmentShaderURL);
				}
				var microcodeVertex = m_vertexShader.GetMicrocode();
				var microcodeFragment = m_fragmentShader.GetMicrocodePermutation(permutation);
				try {
					uploaded = program.uploadFromShaders(microcodeVertex, microcodeFragment);
				} catch (Exception err) {
					var error = Support.ConvertException(err);
				}
				if (uploaded) {
					// Register-usage masks are ORed in, so they accumulate across permutations.
					uint attributeUsageMask = (uint)program.attributeUsageMask;
					m_vertexShader.SetRegUsage(m_vertexShader.GetRegUsage() | attributeUsageMask);
					// Multiplying by 65536 moves the sampler mask into the upper 16 bits, for
					// example 0x3 becomes 0x30000, which keeps it apart from attribute bits kept
					// in the vertex shader's mask.
					uint samplerUsageMask = (uint)(program.samplerUsageMask * 65536);
					m_fragmentShader.SetRegUsage(m_fragmentShader.GetRegUsage() | samplerUsageMask);
				} else {
					RxLog.Error("RxGPUShaderProgram: Shader program upload failed", _root.Object_fn.Object(new string[] { "vertexURL", "fragmentURL" }, new object[] { m_vertexShaderURL, m_fragmentShaderURL }));
				}
				
				if (uploaded) {
					m_shaderProgramPermutations[permutation] = program;
					// Counted once per uploaded permutation, matching the one decrement per
					// non-null slot in DeleteResource.
					IncrementResourceCount();
					m_size = 1;
				} else {
					m_shaderProgramPermutationError[permutation] = true;
				}
			}
		}
		
		private void CreateResource()
		{
			if (m_shaderProgramPermutations == null) {
				if (m_fragmentShader != null) {
					int numPermutations = m_fragmentShader.GetNumPermutations();
					if (numPermutations > 0) {
						// Fixed-length vectors whose slots start null and false, one per
						// permutation.
						m_shaderProgramPermutations = new Vector<Program3D>((uint)numPermutations, true);
						m_shaderProgramPermutationError = new Vector<bool>((uint)numPermutations, true);
					} else {
						RxLog.Error("RxGPUShaderProgram: No permutations", null);
					}
				} else {
					RxLog.Error("RxGPUShaderProgram: Fragment shader missing", null);
				}
			} else {
				RxLog.Error("RxGPUShaderProgram: Cannot overwrite existing resource", null);
			}
		}
		
		private void DeleteResource()
		{
			if (m_shaderProgramPermutations != null) {
				for (int i = 0; i < m_shaderProgramPermutations.length; i++) {
					var program = m_shaderProgramPermutations[i];
					if (program != null) {
						program.dispose();
						DecrementResourceCount();
					}
				}
				// Nulling both vectors lets CreateResource allocate again and resets all error
				// flags.
				m_shaderProgramPermutations = null;
				m_shaderProgramPermutationError = null;
			}
		}
		
		protected override string ToString()
		{
			return "vertex: " + m_vertexShaderURL + " fragment: " + m_fragmentShaderURL + " permutations: " + m_fragmentShader.GetNumPermutations() + " size: " + m_size;
		}
		
	}
	
}
