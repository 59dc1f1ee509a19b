/*
 * Holds the per-material shading settings of a world effect: which attachment nodes and sub-meshes
 * it applies to, an optional fade plane with fade distances and noise, and scalar and color terms
 * such as alpha threshold, specular, shininess, fresnel, displacement, fade distance, edge width
 * and edge color. ParseFromXML fills the fields from an XML node's attributes and from child
 * animator tags, seeding each plain value from its animator. Instance clones a set for a new
 * effect and gives the clone its own animators, which Delete later releases. Start restarts every
 * animator, and Update advances them and copies their current values into the plain fields that
 * the getters return.
 */
using System;
using System.Runtime.CompilerServices;
using PlayScript;
using PlayScript.DynamicRuntime;
using _root;

using game.actor;
using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.camera;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.graphics.animation;

namespace game.graphics.vfx
{
	public class RxWorldMaterialFXParams: _root.Object
	{
		/// <summary>
		/// Set only by a disableBasePass attribute equal to "1".
		/// </summary>
		private bool m_disableBasePass;
		/// <summary>
		/// Bit k is set when attachment slot name k of RxCharacterModels.ATTACHMENT_SLOT_NAMES was
		/// found in the attachment attribute; uint.MaxValue selects every node.
		/// </summary>
		private uint m_nodeIDsMask;
		/// <summary>
		/// Uses the same bit layout over RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES, filled
		/// from the slot attribute; uint.MaxValue selects all sub-meshes.
		/// </summary>
		private uint m_subMeshIDsMask;
		/// <summary>
		/// Null unless both fadePos and fadeDir were parsed.
		/// </summary>
		private RxPlane m_fadePlane;
		/// <summary>
		/// The NaN initializers run before the constructor body, which replaces every one of them
		/// with a default before any other code can read them.
		/// </summary>
		private double m_fadeDistStart = double.NaN;
		private double m_fadeDistEnd = double.NaN;
		private double m_fadeNoiseAmp = double.NaN;
		/// <summary>
		/// Each plain value from here on is paired with an optional animator. While the animator is
		/// set, Update overwrites the value from it on every call; otherwise the value stays as
		/// parsed or defaulted.
		/// </summary>
		private RxUVTransform m_fadeNoiseUVTransform;
		private RxAnimatedParamUVTransform m_animFadeNoiseUVTransform;
		private double m_alphaThreshold = double.NaN;
		private RxAnimatedParamScalar m_animAlphaThreshold;
		private double m_specular = double.NaN;
		private RxAnimatedParamScalar m_animSpecular;
		private double m_shininess = double.NaN;
		private RxAnimatedParamScalar m_animShininess;
		private double m_fresnel = double.NaN;
		private RxAnimatedParamScalar m_animFresnel;
		private double m_displacement = double.NaN;
		private RxAnimatedParamScalar m_animDisplacement;
		private double m_fadeDistance = double.NaN;
		private RxAnimatedParamScalar m_animFadeDistance;
		private double m_edgeWidth = double.NaN;
		private RxAnimatedParamScalar m_animEdgeWidth;
		private RxVector4 m_edgeColor;
		private RxAnimatedParamVector4 m_animEdgeColor;

		/// <summary>
		/// The defaults describe an effect that applies to every node and sub-mesh, keeps the base
		/// pass on, and has no fade plane and no animators.
		/// </summary>
		public RxWorldMaterialFXParams()
		{
			// defaults:
			m_disableBasePass = false;
			m_nodeIDsMask = uint.MaxValue;
			m_subMeshIDsMask = uint.MaxValue;
			m_fadePlane = null;

			// don't fade parts at all by default
			m_fadeDistStart = 0.0;
			m_fadeDistEnd = 0.0;
			m_fadeNoiseAmp = 1.0;
			m_fadeNoiseUVTransform = null;
			m_animFadeNoiseUVTransform = null;

			m_alphaThreshold = 0.0;
			m_animAlphaThreshold = null;
			m_specular = 0.0;
			m_animSpecular = null;
			m_shininess = 1.0;
			m_animShininess = null;
			m_fresnel = 0.0;
			m_animFresnel = null;
			m_displacement = 0.0;
			m_animDisplacement = null;
			m_fadeDistance = 0.0;
			m_animFadeDistance = null;
			m_edgeWidth = 0.0;
			m_animEdgeWidth = null;
			// The edge color gets its own vector here, and Instance copies into that vector rather
			// than sharing the source's.
			m_edgeColor = new RxVector4(0.0, 0.0, 0.0, 0.0);
			m_animEdgeColor = null;
		}

		public virtual RxWorldMaterialFXParams Instance()
		{
			// The clone starts from constructor defaults, and every field is then overwritten
			// below.
			RxWorldMaterialFXParams params_ = new RxWorldMaterialFXParams();
			bool allocOk_ = true;

			params_.m_disableBasePass = m_disableBasePass;
			params_.m_nodeIDsMask = m_nodeIDsMask;
			params_.m_subMeshIDsMask = m_subMeshIDsMask;
			// The fade plane and the non-animated noise UV transform are assigned by reference, so
			// the clone and the source share those objects.
			params_.m_fadePlane = m_fadePlane;

			params_.m_fadeDistStart = m_fadeDistStart;
			params_.m_fadeDistEnd = m_fadeDistEnd;
			params_.m_fadeNoiseAmp = m_fadeNoiseAmp;
			params_.m_fadeNoiseUVTransform = m_fadeNoiseUVTransform;
			params_.m_animFadeNoiseUVTransform = null;
			// Each animator is duplicated through AllocInstance. A null result marks the whole
			// clone as failed, but the later animators are still allocated so that one Delete can
			// release them together.
			if(m_animFadeNoiseUVTransform != null) {
				params_.m_animFadeNoiseUVTransform = (RxAnimatedParamUVTransform)m_animFadeNoiseUVTransform.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animFadeNoiseUVTransform != null;
			}

			params_.m_alphaThreshold = m_alphaThreshold;
			params_.m_animAlphaThreshold = null;
			if(m_animAlphaThreshold != null) {
				params_.m_animAlphaThreshold = (RxAnimatedParamScalar)m_animAlphaThreshold.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animAlphaThreshold != null;
			}

			params_.m_specular = m_specular;
			params_.m_animSpecular = null;
			if(m_animSpecular != null) {
				params_.m_animSpecular = (RxAnimatedParamScalar)m_animSpecular.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animSpecular != null;
			}

			params_.m_shininess = m_shininess;
			params_.m_animShininess = null;
			if(m_animShininess != null) {
				params_.m_animShininess = (RxAnimatedParamScalar)m_animShininess.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animShininess != null;
			}

			params_.m_fresnel = m_fresnel;
			params_.m_animFresnel = null;
			if(m_animFresnel != null) {
				params_.m_animFresnel = (RxAnimatedParamScalar)m_animFresnel.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animFresnel != null;
			}

			params_.m_displacement = m_displacement;
			params_.m_animDisplacement = null;
			if(m_animDisplacement != null) {
				params_.m_animDisplacement = (RxAnimatedParamScalar)m_animDisplacement.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animDisplacement != null;
			}

			params_.m_fadeDistance = m_fadeDistance;
			params_.m_animFadeDistance = null;
			if(m_animFadeDistance != null) {
				params_.m_animFadeDistance = (RxAnimatedParamScalar)m_animFadeDistance.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animFadeDistance != null;
			}

			params_.m_edgeWidth = m_edgeWidth;
			params_.m_animEdgeWidth = null;
			if(m_animEdgeWidth != null) {
				params_.m_animEdgeWidth = (RxAnimatedParamScalar)m_animEdgeWidth.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animEdgeWidth != null;
			}

			// Copies the components into the clone's own vector instead of sharing the source's.
			params_.m_edgeColor.Copy(m_edgeColor);
			params_.m_animEdgeColor = null;
			if(m_animEdgeColor != null) {
				params_.m_animEdgeColor = (RxAnimatedParamVector4)m_animEdgeColor.AllocInstance(false);
				allocOk_ = allocOk_ && params_.m_animEdgeColor != null;
			}

			// If any animator allocation failed, the partly built clone is deleted and the caller
			// gets null, so callers must check the result.
			if(!allocOk_) {
				params_.Delete();
				params_ = null;
			}

			return params_;
		}

		/// <summary>
		/// Releases every animator through DeleteInstance and nulls it, which also makes later
		/// Start and Update calls skip it. The fade plane and edge color references are only
		/// dropped.
		/// </summary>
		public virtual void Delete()
		{
			m_fadePlane = null;

			if(m_animFadeNoiseUVTransform != null) {
				m_animFadeNoiseUVTransform.DeleteInstance(false);
				m_animFadeNoiseUVTransform = null;
			}

			if(m_animAlphaThreshold != null) {
				m_animAlphaThreshold.DeleteInstance(false);
				m_animAlphaThreshold = null;
			}

			if(m_animSpecular != null) {
				m_animSpecular.DeleteInstance(false);
				m_animSpecular = null;
			}

			if(m_animShininess != null) {
				m_animShininess.DeleteInstance(false);
				m_animShininess = null;
			}

			if(m_animFresnel != null) {
				m_animFresnel.DeleteInstance(false);
				m_animFresnel = null;
			}

			if(m_animDisplacement != null) {
				m_animDisplacement.DeleteInstance(false);
				m_animDisplacement = null;
			}

			if(m_animFadeDistance != null) {
				m_animFadeDistance.DeleteInstance(false);
				m_animFadeDistance = null;
			}

			if(m_animEdgeWidth != null) {
				m_animEdgeWidth.DeleteInstance(false);
				m_animEdgeWidth = null;
			}

			m_edgeColor = null;

			if(m_animEdgeColor != null) {
				m_animEdgeColor.DeleteInstance(false);
				m_animEdgeColor = null;
			}
		}

		/// <summary>
		/// Parses only when the node has attributes; otherwise every field, including the
		/// animators, keeps its previous value.
		/// </summary>
		public virtual void ParseFromXML(RxXMLNode node)
		{
			int k;
			string str_;
			var attr = node.GetAttributes();

			if(PSConverter.ToBoolean(attr)) {
				// Any value other than the exact string "1" leaves the base pass enabled.
				m_disableBasePass = ((dynamic)attr).disableBasePass == "1";

				str_ = ((dynamic)attr).attachment;
				// Each slot name found as a substring of the attribute sets its bit. For example,
				// if the names at indices 0 and 2 appear, the mask becomes 1 | 4 = 5. A missing
				// attribute restores uint.MaxValue.
				if(PSConverter.ToBoolean(str_)) {
					m_nodeIDsMask = 0u;
					for(k = 0; k < RxCharacterModels.ATTACHMENT_SLOT_NAMES.length; ++k) {
						if(_root.String.search(str_, RxCharacterModels.ATTACHMENT_SLOT_NAMES[k]) != -1) {
							m_nodeIDsMask |= (uint)(1 << k);
						}
					}
				} else {
					m_nodeIDsMask = uint.MaxValue;
				}

				str_ = ((dynamic)attr).slot;
				if(PSConverter.ToBoolean(str_)) {
					m_subMeshIDsMask = 0u;
					for(k = 0; k < RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES.length; ++k) {
						if(_root.String.search(str_, RxCharacterSlotDefinition.CHARACTER_SLOT_NAMES[k]) != -1) {
							m_subMeshIDsMask |= (uint)(1 << k);
						}
					}
				} else {
					m_subMeshIDsMask = uint.MaxValue;
				}

				// Cleared first so that a re-parse without fadePos and fadeDir leaves no stale
				// plane.
				m_fadePlane = null;
				str_ = ((dynamic)attr).fadePos;
				if(PSConverter.ToBoolean(str_)) {
					var pos = new RxVector4(0.0, 0.0, 0.0, 0.0);
					pos.CopyFromString(str_);

					str_ = ((dynamic)attr).fadeDir;
					if(PSConverter.ToBoolean(str_)) {
						var dir = new RxVector4(0.0, 0.0, 0.0, 0.0);
						dir.CopyFromString(str_);

						// The direction is normalized in place before it becomes the plane normal,
						// so the plane's distance term is in world units.
						RxVector4.Normalize3(dir, dir);
						// Setting d = -dot(pos, dir) puts pos on the plane. For pos (0, 2, 0) and
						// dir (0, 5, 0), dir normalizes to (0, 1, 0) and the plane becomes (0, 1,
						// 0, -2).
						m_fadePlane = new RxPlane(dir.x, dir.y, dir.z, -RxVector4.DotProduct3(pos, dir));
					}
				}

				// These three values are read whenever attributes exist, so a missing attribute
				// replaces the default with whatever PSConverter.ToNumber yields for it.
				str_ = ((dynamic)attr).fadeDistStart;
				m_fadeDistStart = PSConverter.ToNumber(str_);

				str_ = ((dynamic)attr).fadeDistEnd;
				m_fadeDistEnd = PSConverter.ToNumber(str_);

				str_ = ((dynamic)attr).fadeNoiseAmp;
				m_fadeNoiseAmp = PSConverter.ToNumber(str_);

				// Each recognized child tag creates a fresh animator from its XML and seeds the
				// matching plain value with the animator's current value, so the getters are valid
				// before the first Update. Unknown tags are ignored.
				foreach(RxXMLNode child in node.GetChildren()) {
					switch(child.GetTag()) {
					case "animFadeNoiseUVTransform":
						m_animFadeNoiseUVTransform = new RxAnimatedParamUVTransform();
						m_animFadeNoiseUVTransform.SetupFromXML(child);
						m_fadeNoiseUVTransform = m_animFadeNoiseUVTransform.GetValue();
						break;
					case "animAlphaThreshold":
						m_animAlphaThreshold = new RxAnimatedParamScalar();
						m_animAlphaThreshold.SetupFromXML(child);
						m_alphaThreshold = m_animAlphaThreshold.GetValue();
						break;
					case "animSpecular":
						m_animSpecular = new RxAnimatedParamScalar();
						m_animSpecular.SetupFromXML(child);
						m_specular = m_animSpecular.GetValue();
						break;
					case "animShininess":
						m_animShininess = new RxAnimatedParamScalar();
						m_animShininess.SetupFromXML(child);
						m_shininess = m_animShininess.GetValue();
						break;
					case "animFresnel":
						m_animFresnel = new RxAnimatedParamScalar();
						m_animFresnel.SetupFromXML(child);
						m_fresnel = m_animFresnel.GetValue();
						break;
					case "animDisplacement":
						m_animDisplacement = new RxAnimatedParamScalar();
						m_animDisplacement.SetupFromXML(child);
						m_displacement = m_animDisplacement.GetValue();
						break;
					case "animFadeDistance":
						m_animFadeDistance = new RxAnimatedParamScalar();
						m_animFadeDistance.SetupFromXML(child);
						m_fadeDistance = m_animFadeDistance.GetValue();
						break;
					case "animEdgeWidth":
						m_animEdgeWidth = new RxAnimatedParamScalar();
						m_animEdgeWidth.SetupFromXML(child);
						m_edgeWidth = m_animEdgeWidth.GetValue();
						break;
					case "animEdgeColor":
						m_animEdgeColor = new RxAnimatedParamVector4();
						m_animEdgeColor.SetupFromXML(child);
						// The edge color takes the reference the animator returns instead of
						// copying it.
						m_edgeColor = m_animEdgeColor.GetValue();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Restarts each animator that is present. The plain values keep their last numbers until
		/// the next Update reads the animators again.
		/// </summary>
		public virtual void Start()
		{
			if(m_animFadeNoiseUVTransform != null) {
				m_animFadeNoiseUVTransform.Restart();
			}

			if(m_animAlphaThreshold != null) {
				m_animAlphaThreshold.Restart();
			}

			if(m_animSpecular != null) {
				m_animSpecular.Restart();
			}

			if(m_animShininess != null) {
				m_animShininess.Restart();
			}

			if(m_animFresnel != null) {
				m_animFresnel.Restart();
			}

			if(m_animDisplacement != null) {
				m_animDisplacement.Restart();
			}

			if(m_animFadeDistance != null) {
				m_animFadeDistance.Restart();
			}

			if(m_animEdgeWidth != null) {
				m_animEdgeWidth.Restart();
			}

			if(m_animEdgeColor != null) {
				m_animEdgeColor.Restart();
			}
		}

		/// <summary>
		/// Advances each animator by deltaTime and pulls its value into the paired field; fields
		/// without an animator are left untouched.
		/// </summary>
		public virtual void Update(double deltaTime)
		{
			if(m_animFadeNoiseUVTransform != null) {
				m_animFadeNoiseUVTransform.Update(deltaTime);
				m_fadeNoiseUVTransform = m_animFadeNoiseUVTransform.GetValue();
			}

			if(m_animAlphaThreshold != null) {
				m_animAlphaThreshold.Update(deltaTime);
				m_alphaThreshold = m_animAlphaThreshold.GetValue();
			}

			if(m_animSpecular != null) {
				m_animSpecular.Update(deltaTime);
				m_specular = m_animSpecular.GetValue();
			}

			if(m_animShininess != null) {
				m_animShininess.Update(deltaTime);
				m_shininess = m_animShininess.GetValue();
			}

			if(m_animFresnel != null) {
				m_animFresnel.Update(deltaTime);
				m_fresnel = m_animFresnel.GetValue();
			}

			if(m_animDisplacement != null) {
				m_animDisplacement.Update(deltaTime);
				m_displacement = m_animDisplacement.GetValue();
			}

			if(m_animFadeDistance != null) {
				m_animFadeDistance.Update(deltaTime);
				m_fadeDistance = m_animFadeDistance.GetValue();
			}

			if(m_animEdgeWidth != null) {
				m_animEdgeWidth.Update(deltaTime);
				m_edgeWidth = m_animEdgeWidth.GetValue();
			}

			if(m_animEdgeColor != null) {
				m_animEdgeColor.Update(deltaTime);
				// The edge color is copied into the existing vector, so a reference obtained
				// earlier from GetEdgeColor sees the new value.
				m_edgeColor.Copy(m_animEdgeColor.GetValue());
			}
		}

		/// <summary>
		/// Multiplies the static fade distances and the fade-distance animator's start, mid and end
		/// keys by scale. For scale 2, a fadeDistStart of 1 and a fadeDistEnd of 3 become 2 and 6.
		/// Calling it twice compounds the scale.
		/// </summary>
		public virtual void ScaleFadeDistances(double scale)
		{
			m_fadeDistStart *= scale;
			m_fadeDistEnd *= scale;
			m_fadeDistance *= scale;
			if(m_animFadeDistance != null) {
				m_animFadeDistance.SetValues(scale * m_animFadeDistance.GetValueStart(),
					scale * m_animFadeDistance.GetValueMid(),
					scale * m_animFadeDistance.GetValueEnd()
				);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual bool IsBasePassDisabled() { return m_disableBasePass; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual uint GetNodeIDsMask() { return m_nodeIDsMask; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual uint GetSubMeshIDsMask() { return m_subMeshIDsMask; }

		/// <summary>
		/// Null when no fade plane was parsed, so callers must check before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual RxPlane GetFadePlane() { return m_fadePlane; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetFadeDistStart() { return m_fadeDistStart; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetFadeDistEnd() { return m_fadeDistEnd; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetFadeNoiseAmp() { return m_fadeNoiseAmp; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual RxUVTransform GetFadeNoiseUVTransform() { return m_fadeNoiseUVTransform; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetAlphaThreshold() { return m_alphaThreshold; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetSpecular() { return m_specular; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetShininess() { return m_shininess; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetFresnel() { return m_fresnel; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetDisplacement() { return m_displacement; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetFadeDistance() { return m_fadeDistance; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual double GetEdgeWidth() { return m_edgeWidth; }

		/// <summary>
		/// Returns the internal vector, not a copy, so callers see Update's in-place changes, and
		/// any edits they make affect these params.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[Inline]

		public virtual RxVector4 GetEdgeColor() { return m_edgeColor; }
	}
}
