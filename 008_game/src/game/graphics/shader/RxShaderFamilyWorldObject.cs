/*
 * Sets up a family of world-object shaders. It turns material names into feature bits and maps
 * features, pipeline stage and skinning onto one of 36 loaded shader permutations. Before each
 * draw it fills the vertex and fragment constant registers. LoadShaderPermutations fills slots
 * 0-17 with worldobject.vsh and slots 18-35 with the same pixel shaders on a skinning vertex
 * shader, which is why GetPermutation adds half the array for skinned geometry. SetupConstants
 * records m_numUsedBones and BindResources reads it to pick vertex streams and bone registers, so
 * SetupConstants must run first for each renderable.
 */
using System;

using away3d;

using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.shader;
using engine.graphics.animation;

using game.graphics.vfx;

namespace game.graphics.shader
{
	public class RxShaderFamilyWorldObject : RxShaderFamilyUVProjectBase
	{
		/// <summary>
		/// Feature bits are ORed into one mask. FEATURE_DEFAULT is zero, so it adds no bit and
		/// stands for a mask with no other feature set.
		/// </summary>
		public const uint FEATURE_DEFAULT           = 0;
		public const uint FEATURE_NO_ZKILL          = (1<<0);
		public const uint FEATURE_SPECULAR          = (1<<1);
		public const uint FEATURE_UNLIT             = (1<<2);
		public const uint FEATURE_SOLID_COLOR       = (1<<3);
		public const uint FEATURE_HIGHLIGHT         = (1<<4);
		public const uint FEATURE_REFRACT           = (1<<5);
		public const uint FEATURE_REFLECT           = (1<<6);
		public const uint FEATURE_IMMUNE            = (1<<7);
		public const uint FEATURE_XRAY              = (1<<8);
		/// <summary>
		/// FADE sits in bit 31, apart from the other features, and GetPermutation masks it out
		/// before its default check.
		/// </summary>
		public const uint FEATURE_FADE              = (1u<<31);  // High bit for features
		
		// Constants
		private const uint BONE_CONSTS_START = 28;
		/// <summary>
		/// Bone registers begin at BONE_CONSTS_START (28), two per bone, so the 50-bone cap reaches
		/// 28 + 2 × 50 = 128, this end value.
		/// </summary>
		private const uint BONE_CONSTS_END = 128;
		private const uint BONE_CONSTS_PER_BONE = 2;
		private const uint BONE_CONSTS_MAX_BONES = 50;
				
		// Members
		protected double m_refractionScale = double.NaN;
		/// <summary>
		/// Stored as given. SetupConstants sends its reciprocal to fragment register 19.x, or 0
		/// when the bias is 0.
		/// </summary>
		protected double m_xrayBias = double.NaN;
		/// <summary>
		/// Bones uploaded by the last SetupConstants call, and 0 for unanimated renderables.
		/// BindResources uses it to add the skinning streams and bind two registers per bone.
		/// </summary>
		protected uint m_numUsedBones;
		/// <summary>
		/// Scratch matrix that SetupConstants refills from the fade-noise UV transform on each
		/// call.
		/// </summary>
		protected RxMatrix4x4 m_uvTransformMatrix;
		
		/// <summary>
		/// Replaces the NaN field initialisers with zeros and allocates the scratch UV matrix once.
		/// </summary>
		public RxShaderFamilyWorldObject(Stage3DProxy stage3DProxy, int lod)
			: base(stage3DProxy, lod)
		{
			m_numUsedBones = 0;
			m_refractionScale = 0.0;
			m_xrayBias = 0.0;
			m_uvTransformMatrix = new RxMatrix4x4();
		}
		
		/// <summary>
		/// Only the first keyword found, tested in the order base, specular, unlit, solid_color,
		/// refract, reflect, highlight, immune, xray, sets a bit, so "base_specular" yields 0.
		/// "_fade" is tested on its own and adds bit 31, so "specular_fade" gives 0x80000002.
		/// Matching is ordinal and case-sensitive. A null or empty name returns 0 with no warning.
		/// A name with no keyword logs a warning and returns 0, or just the fade bit.
		/// </summary>
		public static uint GetShaderFeaturesFromName(string name)
		{
			uint features = 0;
			if (!string.IsNullOrEmpty(name))
			{
				if (name.IndexOf("base", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_DEFAULT;
				}
				else if (name.IndexOf("specular", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_SPECULAR;
				}
				else if (name.IndexOf("unlit", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_UNLIT;
				}
				else if (name.IndexOf("solid_color", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_SOLID_COLOR;
				}
				else if (name.IndexOf("refract", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_REFRACT;
				}
				else if (name.IndexOf("reflect", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_REFLECT;
				}
				else if (name.IndexOf("highlight", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_HIGHLIGHT;
				}
				else if (name.IndexOf("immune", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_IMMUNE;
				}
				else if (name.IndexOf("xray", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_XRAY;
				}
				else
				{
				   RxLog.Warning("Unrecognized shader name: " + name);
				}
				
				if (name.IndexOf("_fade", StringComparison.Ordinal) != -1)
				{
					features |= FEATURE_FADE;
				}
			}
			
			return features;
		}

		////////////////////
		// Public Interface
		////////////////////
		public override uint GetNumVSConstants()
		{
			// These counts match the registers SetupConstants writes: vertex 21 through 27 is
			// seven, and fragment 16 through 21 is six.
			return 7;
		}
		
		public override uint GetNumFSConstants()
		{ 
			return 6;
		}
		
		/// <summary>
		/// Sent unchanged as fragment register 18.w, with or without FX params.
		/// </summary>
		public virtual void SetRefractionScale(double scale)
		{
			m_refractionScale = scale;
		}
		
		public virtual double GetRefractionScale()
		{
			return m_refractionScale;
		}
		
		public virtual void SetXrayBias(double bias)
		{
			m_xrayBias = bias;
		}
		
		public virtual double GetXrayBias()
		{
			return m_xrayBias;
		}
		
		/// <summary>
		/// Returns false when the base setup fails or an animated renderable cannot supply skinning
		/// data. On those early returns the registers already written stay in the buffers and
		/// m_numUsedBones keeps its earlier value.
		/// </summary>
		public override bool SetupConstants(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			if (!base.SetupConstants(stage3DProxy, permutation, renderable))
			{
				return false;
			}
			RxConstantBuffer vsBuffer = stage3DProxy.vsConstBuffer;
			RxConstantBuffer fsBuffer = stage3DProxy.fsConstBuffer;
					
			// Set the object to world transform
			vsBuffer.SetMatrix4x3Transposed(21u, renderable.sceneTransform);
			
			// Set the object color
			if (m_emissive.w > 0.0)
			{
				// FEATURE_HIGHLIGHT equals 16, so the color goes to fragment register 16. A
				// positive emissive alpha scales the color alpha, e.g. 0.5 × 0.4 = 0.2.
				fsBuffer.SetFloat4(RxShaderFamilyWorldObject.FEATURE_HIGHLIGHT, m_color.x, m_color.y, m_color.z, m_color.w * m_emissive.w);
			}
			else
			{
				fsBuffer.SetVector4(RxShaderFamilyWorldObject.FEATURE_HIGHLIGHT, m_color);
			}
			
			// Set the emissive color
			fsBuffer.SetVector4(17u, m_emissive);
			
			// A zero bias sends 0 instead of dividing by zero, and a bias of 4 sends 0.25.
			double invXrayBias = (m_xrayBias != 0.0) ? (1.0 / m_xrayBias) : 0.0;
			
			// Params of type RxWorldMaterialFXParams drive the noise, fade, edge and displacement
			// values. Any other params get neutral values from the else branch.
			RxWorldMaterialFXParams fxParams = m_params as RxWorldMaterialFXParams;
			if (fxParams != null)
			{
				// FX Params
				double noiseAmp = fxParams.GetFadeNoiseAmp();
				RxUVTransform fadePlaneTransform = fxParams.GetFadeNoiseUVTransform();
				double invEdgeWidth = fxParams.GetEdgeWidth();
				// A zero edge width sends double.MaxValue rather than an infinite reciprocal, and
				// a width of 0.5 sends 2.
				if (invEdgeWidth != 0.0)
				{
					invEdgeWidth = 1.0 / invEdgeWidth;
				}
				else
				{
					invEdgeWidth = double.MaxValue;
				}
				
				// UV Transform
				if (fadePlaneTransform != null)
				{
					// Fills the reused matrix from the transform and uploads two rows to vertex
					// registers 24 and 25.
					fadePlaneTransform.FillMatrix4x4(m_uvTransformMatrix);
					vsBuffer.SetMatrix4x2Transposed(24u, m_uvTransformMatrix);
				}
				else
				{
					// With no noise transform, registers 24 and 25 get the identity rows (1,0,0,0)
					// and (0,1,0,0).
					vsBuffer.SetFloat4(24u, 1.0, 0.0, 0.0, 0.0);
					vsBuffer.SetFloat4(25u, 0.0, 1.0, 0.0, 0.0);
				}
				
				// Displacement
				vsBuffer.SetFloat4(26u, fxParams.GetDisplacement(), 0.0, 0.0, 0.0);
				
				// Set the fade plane
				double fadePlaneFlag;
				// fadePlaneFlag goes to fragment register 20.z to record whether register 27 holds
				// a plane or zeros.
				if (fxParams.GetFadePlane() != null)
				{
					fadePlaneFlag = 1.0;
					vsBuffer.SetVector4(27u, fxParams.GetFadePlane().v);
				}
				else
				{
					fadePlaneFlag = 0.0;
					vsBuffer.SetFloat4(27u, 0.0, 0.0, 0.0, 0.0);
				}
				
				// Fade Distance
				double invFadeDistDiff = 1.0;
				// Spans of 0.00001 or less, reversed ranges included, keep the factor at 1 instead
				// of dividing by a tiny or negative span.
				if (fxParams.GetFadeDistEnd()-fxParams.GetFadeDistStart() > 0.00001)
				{
					invFadeDistDiff = 1.0 / (fxParams.GetFadeDistEnd()-fxParams.GetFadeDistStart());
				}
				
				// Constants
				fsBuffer.SetFloat4(18u, fxParams.GetAlphaThreshold(), fxParams.GetSpecular(), fxParams.GetShininess(), m_refractionScale);
				fsBuffer.SetFloat4(19u, invXrayBias, noiseAmp, invEdgeWidth, fxParams.GetFresnel());
				// 20.y places the fade distance within the start-end range. Start 10, end 20 and
				// distance 15 give 0.1 × 5 = 0.5.
				fsBuffer.SetFloat4(20u, invFadeDistDiff, (fxParams.GetFadeDistance() - fxParams.GetFadeDistStart()) * invFadeDistDiff, fadePlaneFlag, 0.0);
				fsBuffer.SetVector4(21u, fxParams.GetEdgeColor());
			}
			else
			{
				// With no FX params, the vertex registers get identity UV rows, zero displacement
				// and a zero plane. The fragment registers use this shader's own alpha threshold,
				// specular and shininess, with every fade and edge value zero.
				vsBuffer.SetFloat4(24u, 1.0, 0.0, 0.0, 0.0);
				vsBuffer.SetFloat4(25u, 0.0, 1.0, 0.0, 0.0);
				vsBuffer.SetFloat4(26u, 0.0, 0.0, 0.0, 0.0);
				vsBuffer.SetFloat4(27u, 0.0, 0.0, 0.0, 0.0);
				
				fsBuffer.SetFloat4(18u, m_alphaThreshold, m_specular, m_shininess, m_refractionScale);
				fsBuffer.SetFloat4(19u, invXrayBias, 0.0, 0.0, 0.0);
				fsBuffer.SetFloat4(20u, 0.0, 0.0, 0.0, 0.0);
				fsBuffer.SetFloat4(21u, 0.0, 0.0, 0.0, 0.0);
			}
			
			// Set up for character animation
			RxSkeletonAnimationState animationState = renderable.animationState;
			// Only animated renderables upload bones. Each check below rejects one that lacks a
			// SubMesh, a SkinnedSubGeometry, a used-bone list or skeleton data.
			if (animationState != null)
			{
				SubMesh subMesh = renderable as SubMesh;
				if (subMesh == null)
				{
					return false;
				}
				
				SkinnedSubGeometry subGeometry = subMesh.subGeometry as SkinnedSubGeometry;
				if (subGeometry == null)
				{
					return false;
				}
				
				_root.Vector<uint> usedBones = subGeometry.GetUsedBones();
				if (usedBones == null)
				{
					return false;
				}
				
				uint skeletonData = animationState.GetSkeletonSpaceRotTransPtr(0u);
				// A pointer equal to 0x80000000 is rejected before any bone is uploaded.
				if (skeletonData == 0x80000000u)
				{
					return false;
				}
				
				// Caps the count at 50 so uploads stay below register 128.
				m_numUsedBones = RxMath.MinUInt(subGeometry.GetNumUsedBones(), BONE_CONSTS_MAX_BONES);
				
				uint j = 0;
				// usedBones holds pairs of (first bone index, run length), and j counts bone slots
				// already filled. Take pairs [5,3, 20,4] and 7 used bones: the first run copies 3
				// bones from bone 5 into registers 28-33. The second copies 4 bones from bone 20
				// into registers 34-41, and j ends at 7.
				for (uint i = 0; i < usedBones.length && j < m_numUsedBones; i += 2)
				{
					uint boneIndex = usedBones[i];
					// Clamps a run to the slots still left under the cap.
					uint numBones = RxMath.MinUInt(usedBones[i+1], m_numUsedBones - j);
					
					// Fetch the rot and trans from the animation state, and store the matrices in the correct bone index
					vsBuffer.SetRotTransArrayPtr(BONE_CONSTS_START+BONE_CONSTS_PER_BONE*j, skeletonData, boneIndex, numBones);
					// The running slot offset is kept within the cap applied to
					// m_numUsedBones.
					j += numBones;
				}
			}
			else
			{
				// Zero makes BindResources skip the skinning streams and bone registers.
				m_numUsedBones = 0;
			}
			
			return true;
		}
		
		// Bind shader resources
		public override bool BindResources(Stage3DProxy stage3DProxy, uint permutation, IRenderable renderable)
		{
			// Binds vertex streams and, when the preceding SetupConstants uploaded bones, skinning
			// streams and bone registers. Returns false if base binding fails, the renderable is
			// not a SubMesh, skinning lacks a SkinnedSubGeometry, or the mesh is null or fails to
			// bind.
			if (!base.BindResources(stage3DProxy, permutation, renderable))
			{
				return false;
			}
			
			SubMesh subMesh = renderable as SubMesh;
			if (subMesh == null)
			{
				return false;
			}
			
			RxMesh mesh = renderable.mesh;
			
			// Always submit streams 0, 1 and 2
			uint vertexStreams = (1<<0) | (1<<1) | (1<<2);
			
			// Activate skinning
			if (m_numUsedBones != 0)
			{
				SkinnedSubGeometry subGeometry = subMesh.subGeometry as SkinnedSubGeometry;
				if (subGeometry == null)
				{
					return false;
				}
				
				// Streams 3 and 4 are both added only when bit 4 of the vertex shader's register
				// usage is set, making the mask 0x1F. Otherwise only stream 3 is added, for 0x0F,
				// on top of the base 0x07.
				uint regUsage = m_shaderPermutations[permutation].GetVertexShader().GetRegUsage();
				if ((regUsage & (1<<4)) != 0)
				{
					vertexStreams |= (1<<3) | (1<<4);
				}
				else
				{
					vertexStreams |= (1<<3);
				}
				
				// Binds the bone range SetupConstants wrote: 2 × m_numUsedBones registers from 28,
				// e.g. 14 registers for 7 bones.
				stage3DProxy.vsConstBuffer.BindForVertexShader(stage3DProxy, BONE_CONSTS_START, (int)(BONE_CONSTS_PER_BONE*m_numUsedBones));
			}
			
			// Bind mesh buffers
			if (mesh == null || !mesh.Bind(0u, vertexStreams))
			{
				return false;
			}
			
			return true;
		}
		
		// Unbind shader resources
		public override void UnbindResources(Stage3DProxy stage3DProxy, uint permutation)
		{
			// Adds nothing beyond the base unbinding.
			base.UnbindResources(stage3DProxy, permutation);
		}
		
		// Returns the the permutation using the passed state variables
		public override int GetPermutation(bool isSkinned, uint features, uint pipelineStage)
		{
			// Stays -1 for unknown stages, for stage 14 without IMMUNE or REFRACT, and for stages
			// 10 and 13 when only bits outside the checks below, such as REFRACT or IMMUNE, are
			// set.
			int index = -1;
			switch (pipelineStage)
			{
				case 10:
				case 13:
					// The first matching bit wins in this order, so HIGHLIGHT|SPECULAR picks 3.
					if ((features & RxShaderFamilyWorldObject.FEATURE_NO_ZKILL) != 0)
					{
						index = 0;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_HIGHLIGHT) != 0)
					{
						index = 3;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_XRAY) != 0)
					{
						index = 5;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_SPECULAR) != 0)
					{
						index = 8;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_UNLIT) != 0)
					{
						index = 10;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_SOLID_COLOR) != 0)
					{
						index = 12;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_REFLECT) != 0)
					{
						index = 16;
					}
					else if ((features & ~RxShaderFamilyWorldObject.FEATURE_FADE) == RxShaderFamilyWorldObject.FEATURE_DEFAULT)
					{
						// Default applies only when no bit except FADE is set.
						index = 6;
					}
				
					// FADE raises any chosen index by one, e.g. SPECULAR|FADE gives 8 + 1 = 9.
					if (index >= 0 && (features & RxShaderFamilyWorldObject.FEATURE_FADE) != 0)
					{
						++index;
					}
					break;
				case 14:
					if ((features & RxShaderFamilyWorldObject.FEATURE_IMMUNE) != 0)
					{
						index = 4;
					}
					else if ((features & RxShaderFamilyWorldObject.FEATURE_REFRACT) != 0)
					{
						// Refract picks 14 or 15 itself, since this stage has no shared FADE step.
						if ((features & RxShaderFamilyWorldObject.FEATURE_FADE) == 0)
						{
							index = 14;
						}
						else
						{
							index = 15;
						}
					}
					break;
				case 11:
					index = 1;
					break;
				case 12:
					index = 2;
					break;
			}
			
			// With 36 slots the skinned offset is 18, so index 9 becomes 27, which pairs
			// character_quattrans.vsh with the same pixel shader.
			if (index >= 0)
			{
				if (isSkinned)
				{
					// Note: We cache the non-skinning permutations in the first half of the m_shaderPermutations array, then we store the ones for skinning
					// in the second half.  Thus we need to go to the second half of the array if this is a skinned geometry
					index += ((int)m_shaderPermutations.length >> 1);
				}
			}
			
			return index;
		}
		
		////////////////////////
		// Protected Interface
		////////////////////////
		protected override void LoadShaderPermutations(Stage3DProxy stage3DProxy, int lod)
		{
			// Load the shaders
			CreatePermutations(36);
			// LOD 0 fills all 36 slots.
			if (lod == 0)
			{
				LoadShaders(stage3DProxy,  0, "worldobject.vsh",               "worldobject.psh");
				LoadShaders(stage3DProxy,  1, "worldobject.vsh",               "worldobject_zkill_depth.psh");
				LoadShaders(stage3DProxy,  2, "worldobject.vsh",               "worldobject_zkill_normals.psh");
				LoadShaders(stage3DProxy,  3, "worldobject.vsh",               "worldobject_zkill_highlight.psh");
				LoadShaders(stage3DProxy,  4, "worldobject.vsh",               "worldobject_zkill_immune.psh");
				LoadShaders(stage3DProxy,  5, "worldobject.vsh",               "worldobject_xray.psh");
				LoadShaders(stage3DProxy,  6, "worldobject.vsh",               "worldobject_zkill.psh");
				LoadShaders(stage3DProxy,  7, "worldobject.vsh",               "worldobject_zkill_fade.psh");
				LoadShaders(stage3DProxy,  8, "worldobject.vsh",               "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy,  9, "worldobject.vsh",               "worldobject_zkill_specular_fade.psh");
		  	    LoadShaders(stage3DProxy, 10, "worldobject.vsh",               "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 11, "worldobject.vsh",               "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 12, "worldobject.vsh",               "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 13, "worldobject.vsh",               "worldobject_zkill_solid_color_fade.psh");
			    LoadShaders(stage3DProxy, 14, "worldobject.vsh",               "worldobject_zkill_refract.psh");
				LoadShaders(stage3DProxy, 15, "worldobject.vsh",               "worldobject_zkill_refract_fade.psh");
				LoadShaders(stage3DProxy, 16, "worldobject.vsh",               "worldobject_zkill_reflect.psh");
				LoadShaders(stage3DProxy, 17, "worldobject.vsh",               "worldobject_zkill_reflect_fade.psh");
				LoadShaders(stage3DProxy, 18, "character_quattrans.vsh",       "worldobject.psh");
				LoadShaders(stage3DProxy, 19, "character_quattrans.vsh",       "worldobject_zkill_depth.psh");
				LoadShaders(stage3DProxy, 20, "character_quattrans.vsh",       "worldobject_zkill_normals.psh");
				LoadShaders(stage3DProxy, 21, "character_quattrans.vsh",       "worldobject_zkill_highlight.psh");
				LoadShaders(stage3DProxy, 22, "character_quattrans.vsh",       "worldobject_zkill_immune.psh");
				LoadShaders(stage3DProxy, 23, "character_quattrans.vsh",       "worldobject_xray.psh");
				LoadShaders(stage3DProxy, 24, "character_quattrans.vsh",       "worldobject_zkill.psh");
				LoadShaders(stage3DProxy, 25, "character_quattrans.vsh",       "worldobject_zkill_fade.psh");
				LoadShaders(stage3DProxy, 26, "character_quattrans.vsh",       "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy, 27, "character_quattrans.vsh",       "worldobject_zkill_specular_fade.psh");
				LoadShaders(stage3DProxy, 28, "character_quattrans.vsh",       "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 29, "character_quattrans.vsh",       "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 30, "character_quattrans.vsh",       "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 31, "character_quattrans.vsh",       "worldobject_zkill_solid_color_fade.psh");
				LoadShaders(stage3DProxy, 32, "character_quattrans.vsh",       "worldobject_zkill_refract.psh");
				LoadShaders(stage3DProxy, 33, "character_quattrans.vsh",       "worldobject_zkill_refract_fade.psh");
				LoadShaders(stage3DProxy, 34, "character_quattrans.vsh",       "worldobject_zkill_reflect.psh");
				LoadShaders(stage3DProxy, 35, "character_quattrans.vsh",       "worldobject_zkill_reflect_fade.psh");
			}
			else if (lod == 1)
			{
				// LOD 1 leaves slots 1, 2, 19 and 20 unloaded and loads constrained variants into
				// several slots.
				LoadShaders(stage3DProxy,  0, "worldobject.vsh",               "worldobject.psh");
				LoadShaders(stage3DProxy,  3, "worldobject.vsh",               "worldobject_zkill_highlight_constrained.psh");
				LoadShaders(stage3DProxy,  4, "worldobject.vsh",               "worldobject_zkill_immune_constrained.psh");
				LoadShaders(stage3DProxy,  5, "worldobject.vsh",               "worldobject_xray_constrained.psh");
				LoadShaders(stage3DProxy,  6, "worldobject.vsh",               "worldobject_zkill.psh");
				LoadShaders(stage3DProxy,  7, "worldobject.vsh",               "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy,  8, "worldobject.vsh",               "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy,  9, "worldobject.vsh",               "worldobject_zkill_specular_fade_constrained.psh");
		  	    LoadShaders(stage3DProxy, 10, "worldobject.vsh",               "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 11, "worldobject.vsh",               "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 12, "worldobject.vsh",               "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 13, "worldobject.vsh",               "worldobject_zkill_solid_color_fade.psh");
			    LoadShaders(stage3DProxy, 14, "worldobject.vsh",               "worldobject_zkill_refract_constrained.psh");
				LoadShaders(stage3DProxy, 15, "worldobject.vsh",               "worldobject_zkill_refract_fade_constrained.psh");
				LoadShaders(stage3DProxy, 16, "worldobject.vsh",               "worldobject_zkill_reflect_constrained.psh");
				LoadShaders(stage3DProxy, 17, "worldobject.vsh",               "worldobject_zkill_reflect_fade_constrained.psh");
				LoadShaders(stage3DProxy, 18, "character_quattrans_constrained.vsh",       "worldobject.psh");
				LoadShaders(stage3DProxy, 21, "character_quattrans_constrained.vsh",       "worldobject_zkill_highlight_constrained.psh");
				LoadShaders(stage3DProxy, 22, "character_quattrans_constrained.vsh",       "worldobject_zkill_immune_constrained.psh");
				LoadShaders(stage3DProxy, 23, "character_quattrans_constrained.vsh",       "worldobject_xray_constrained.psh");
				LoadShaders(stage3DProxy, 24, "character_quattrans_constrained.vsh",       "worldobject_zkill.psh");
				LoadShaders(stage3DProxy, 25, "character_quattrans_constrained.vsh",       "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy, 26, "character_quattrans_constrained.vsh",       "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy, 27, "character_quattrans_constrained.vsh",       "worldobject_zkill_specular_fade_constrained.psh");
				LoadShaders(stage3DProxy, 28, "character_quattrans_constrained.vsh",       "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 29, "character_quattrans_constrained.vsh",       "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 30, "character_quattrans_constrained.vsh",       "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 31, "character_quattrans_constrained.vsh",       "worldobject_zkill_solid_color_fade.psh");
				LoadShaders(stage3DProxy, 32, "character_quattrans_constrained.vsh",       "worldobject_zkill_refract_constrained.psh");
				LoadShaders(stage3DProxy, 33, "character_quattrans_constrained.vsh",       "worldobject_zkill_refract_fade_constrained.psh");
				LoadShaders(stage3DProxy, 34, "character_quattrans_constrained.vsh",       "worldobject_zkill_reflect_constrained.psh");
				LoadShaders(stage3DProxy, 35, "character_quattrans_constrained.vsh",       "worldobject_zkill_reflect_fade_constrained.psh");
			}
			else
			{
				// Any other LOD, negative values included, matches LOD 1 except the refract slots.
				// Slots 14 and 32 load the plain zkill shader, and slots 15 and 33 load the
				// constrained zkill fade shader.
				LoadShaders(stage3DProxy,  0, "worldobject.vsh",               "worldobject.psh");
				LoadShaders(stage3DProxy,  3, "worldobject.vsh",               "worldobject_zkill_highlight_constrained.psh");
				LoadShaders(stage3DProxy,  4, "worldobject.vsh",               "worldobject_zkill_immune_constrained.psh");
				LoadShaders(stage3DProxy,  5, "worldobject.vsh",               "worldobject_xray_constrained.psh");
				LoadShaders(stage3DProxy,  6, "worldobject.vsh",               "worldobject_zkill.psh");
				LoadShaders(stage3DProxy,  7, "worldobject.vsh",               "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy,  8, "worldobject.vsh",               "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy,  9, "worldobject.vsh",               "worldobject_zkill_specular_fade_constrained.psh");
		  	    LoadShaders(stage3DProxy, 10, "worldobject.vsh",               "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 11, "worldobject.vsh",               "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 12, "worldobject.vsh",               "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 13, "worldobject.vsh",               "worldobject_zkill_solid_color_fade.psh");
			    LoadShaders(stage3DProxy, 14, "worldobject.vsh",               "worldobject_zkill.psh");
				LoadShaders(stage3DProxy, 15, "worldobject.vsh",               "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy, 16, "worldobject.vsh",               "worldobject_zkill_reflect_constrained.psh");
				LoadShaders(stage3DProxy, 17, "worldobject.vsh",               "worldobject_zkill_reflect_fade_constrained.psh");
				LoadShaders(stage3DProxy, 18, "character_quattrans_constrained.vsh",       "worldobject.psh");
				LoadShaders(stage3DProxy, 21, "character_quattrans_constrained.vsh",       "worldobject_zkill_highlight_constrained.psh");
				LoadShaders(stage3DProxy, 22, "character_quattrans_constrained.vsh",       "worldobject_zkill_immune_constrained.psh");
				LoadShaders(stage3DProxy, 23, "character_quattrans_constrained.vsh",       "worldobject_xray_constrained.psh");
				LoadShaders(stage3DProxy, 24, "character_quattrans_constrained.vsh",       "worldobject_zkill.psh");
				LoadShaders(stage3DProxy, 25, "character_quattrans_constrained.vsh",       "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy, 26, "character_quattrans_constrained.vsh",       "worldobject_zkill_specular.psh");
				LoadShaders(stage3DProxy, 27, "character_quattrans_constrained.vsh",       "worldobject_zkill_specular_fade_constrained.psh");
				LoadShaders(stage3DProxy, 28, "character_quattrans_constrained.vsh",       "worldobject_zkill_unlit.psh");
				LoadShaders(stage3DProxy, 29, "character_quattrans_constrained.vsh",       "worldobject_zkill_unlit_fade.psh");
				LoadShaders(stage3DProxy, 30, "character_quattrans_constrained.vsh",       "worldobject_zkill_solid_color.psh");
				LoadShaders(stage3DProxy, 31, "character_quattrans_constrained.vsh",       "worldobject_zkill_solid_color_fade.psh");
				LoadShaders(stage3DProxy, 32, "character_quattrans_constrained.vsh",       "worldobject_zkill.psh");
				LoadShaders(stage3DProxy, 33, "character_quattrans_constrained.vsh",       "worldobject_zkill_fade_constrained.psh");
				LoadShaders(stage3DProxy, 34, "character_quattrans_constrained.vsh",       "worldobject_zkill_reflect_constrained.psh");
				LoadShaders(stage3DProxy, 35, "character_quattrans_constrained.vsh",       "worldobject_zkill_reflect_fade_constrained.psh");
			}
		}
	}
}
