/*
 * Holds one world visual-effect definition read from an XML node: its kind, quad size, and
 * particle-emitter or material sub-parameters, plus the timing, offset, rotation, layer, animated
 * tracks, joint and targeting settings kept in base-class fields. The constructor only sets
 * neutral defaults, so the getters return meaningful data only after ParseFromXML has succeeded.
 * Parsing reads the type first, then the shared attributes, then child nodes for animated
 * parameters. Delete runs the base cleanup and then drops the name and sub-parameter references.
 */
using System;
using System.Runtime.CompilerServices;

using _root;
using PlayScript.DynamicRuntime;
using engine.core;
using engine.math;
using engine.graphics;
using engine.graphics.animation;
using engine.graphics.vfx;
using game.graphics;
using game.graphics.particles;


namespace game.graphics.vfx
{
    /// <summary>
    /// Definition object whose getters expose what ParseFromXML stored; the timing, transform,
    /// animation and skeleton values live in fields of RxWorldFXParamsBase.
    /// </summary>
    public class RxWorldFXParams : RxWorldFXParamsBase
    {
		#region CONSTANTS

		/// <summary>
		/// Kind codes kept in m_type, picked in ParseFromXML from the "type" attribute by exact,
		/// case-sensitive match: "Sprite", "quad", "Mesh", "particles", "pointLight", "material"
		/// and "partSwap" map to these values in that order.
		/// </summary>
		public const uint SPRITE				= 0;
		public const uint QUAD					= 1;
		public const uint MESH					= 2;
		public const uint PARTICLES				= 3;
        public const uint POINT_LIGHT           = 4;
        public const uint MATERIAL              = 5;
		public const uint PART_SWAP				= 6;

		#endregion
		#region PRIVATE MEMBERS

		#pragma warning disable 1591
		private uint m_type;
        private string m_name;
		/// <summary>
		/// The NaN initializers run before the constructor body, which then sets both sizes to 0.0,
		/// so a new instance reports zero until parsed.
		/// </summary>
		private double m_quadWidth = double.NaN;
		private double m_quadHeight = double.NaN;
        /// <summary>
        /// m_emitterParams is only assigned for PARTICLES, and m_materialParams only for MATERIAL
        /// and PART_SWAP; other types leave them as they were, null after construction.
        /// </summary>
        RxParticleEmitterParams m_emitterParams;
        RxWorldMaterialFXParams m_materialParams;
		#pragma warning restore 1591

		#endregion
		#region INIT/DEINIT

        /// <summary>
        /// Constructor
        /// </summary>
        public RxWorldFXParams() : base()
        {
			m_type = SPRITE;
			m_name = null;
			m_quadWidth = 0.0;
			m_quadHeight = 0.0;
            m_emitterParams = null;
            m_materialParams = null;
        }

		/// <summary>
		/// Parses all fx definitions from an xml node
		/// </summary>
		/// <param name="node"> An instance of RxXMLNode to be parsed </param>
		/// <param name="url"> An URL corresponding to wherever these particle params are defined (for debugging purposes) </param>
        public override bool ParseFromXML(RxXMLNode node, string url)
        {
            dynamic attr = node.GetAttributes();
            var children = node.GetChildren();

            // Default size for types that read no width or height; Sprite, quad and particles
            // overwrite both values from their attributes.
            m_quadWidth = 100.0;
            m_quadHeight = 100.0;

            // Parse specific type
			string strVFXtype;
            strVFXtype = attr["type"];
            if (strVFXtype == "Sprite")
            {
                m_type = SPRITE;
                m_quadWidth = PSConverter.ToNumber(attr["width"]);
                m_quadHeight = PSConverter.ToNumber(attr["height"]);
            }
            else if (strVFXtype == "Mesh")
            {
                m_type = MESH;
            }
            else if (strVFXtype == "quad")
            {
				m_type = QUAD;
				m_quadWidth = PSConverter.ToNumber(attr["width"]);
				m_quadHeight = PSConverter.ToNumber(attr["height"]);
            }
            else if (strVFXtype == "particles")
            {
				m_type = PARTICLES;
				m_quadWidth = PSConverter.ToNumber(attr["width"]);
				m_quadHeight = PSConverter.ToNumber(attr["height"]);
                m_emitterParams = new RxParticleEmitterParams();

                {
                    RxXMLNode child;
                    // Every "emitter" child is parsed into the same emitter params object, in
                    // document order, so later children can overwrite values set by earlier ones.
                    for (var it = Vector<RxXMLNode>.GetValueEnumerator(children); it.MoveNext();)
                    {
                        child = it.Current;
                        if (child.GetTag() == "emitter")
                            m_emitterParams.ParseFromXML(child);
                    }
                }
            }
            else if (strVFXtype == "pointLight")
            {
                m_type = POINT_LIGHT;
            }
            else if (strVFXtype == "material")
            {
                m_type = MATERIAL;
                m_materialParams = new RxWorldMaterialFXParams();

                {
                    RxXMLNode child;
                    // As with emitters, each "material" child is parsed into the single new
                    // material params object.
                    for (var it = Vector<RxXMLNode>.GetValueEnumerator(children); it.MoveNext();)
                    {
                        child = it.Current;
                        if (child.GetTag() == "material")
                            m_materialParams.ParseFromXML(child);
                    }
                }
            }
            else if (strVFXtype == "partSwap")
            {
                m_type = PART_SWAP;
                m_materialParams = new RxWorldMaterialFXParams();

                {
                    RxXMLNode child;
                    for (var it = Vector<RxXMLNode>.GetValueEnumerator(children); it.MoveNext();)
                    {
                        child = it.Current;
                        if (child.GetTag() == "material")
                            m_materialParams.ParseFromXML(child);
                    }
                }
            }
            else
            {
                // An unknown type logs the value and URL and returns false before the name, timing
                // and transform are read, so those fields keep their earlier values.
                RxLog.Error("RxWorldFXParams(): Invalid vfx type in RxWorldFXParams",
                    Object_fn.Object(new string[] { "vfxType", "url" }, new object[] { strVFXtype, url }));
                return false;
            }


            // Parse vfx name.
            m_name = attr["name"];
            // A non-empty URL is prefixed to the name for debugging, e.g. URL "fx.xml" and name
            // "spark" give "fx.xml spark".
            if (PSConverter.ToBoolean(url))
                m_name = url + " " + m_name;

			// Parse VFX settings
			string strBuffer;
			strBuffer = attr["startTime"];
			m_startTime = PSConverter.ToNumber(strBuffer);
						
			strBuffer = attr["endTime"];
			m_endTime = PSConverter.ToNumber(strBuffer);

			// Time scale is not read from XML; it is always reset to 1.0 here.
			m_timeScale = 1.0;
			
			strBuffer = attr["offset"];
			if(PSConverter.ToBoolean(strBuffer))
				m_offset.CopyFromString(strBuffer);
			// w is forced to 1 so the offset acts as a position, while rotation below gets w = 0
			// because it holds three Euler angles.
			m_offset.w = 1.0f;

			strBuffer = attr["rotation"];
			if(PSConverter.ToBoolean(strBuffer))
				m_rotation.CopyFromString(strBuffer);
			m_rotation.w = 0.0f;
					
            // Angles are read in degrees and multiplied by π/180, so 90 becomes about 1.5708
            // radians; X is applied first, then Y and Z are post-multiplied, and the offset
            // translation comes last so it is not rotated by these angles.
            m_worldMatrix.RotateX(m_rotation.x * 0.0174532925199432958);
            m_worldMatrix.PostMulRotateY(m_rotation.y *0.0174532925199432958);
            m_worldMatrix.PostMulRotateZ(m_rotation.z *0.0174532925199432958);

            m_worldMatrix.PostMulTranslate(m_offset.x,m_offset.y,m_offset.z);

			strBuffer = attr["depthBias"];
			m_depthBias = PSConverter.ToNumber(strBuffer);

			strBuffer = attr["envDepthBias"];
			m_envDepthBias = PSConverter.ToNumber(strBuffer);
            
			strBuffer = attr["layer"];
			// The render layer is read as an unsigned integer from the "layer" attribute.
			m_layer = PSConverter.ToUInt(strBuffer);

			RxXMLNode srcNode;

            // Second pass over all children; each recognised tag creates a fresh animated
            // parameter, so if a tag repeats, the last one wins, and tags not listed, such as
            // "emitter" or "material", are skipped.
            for (var it2 = Vector<RxXMLNode>.GetValueEnumerator(node.GetChildren()); it2.MoveNext();)
            {
                srcNode = it2.Current;
                switch (srcNode.GetTag())
                {
                    case "animColor":
                        {
                            m_animColor = new RxAnimatedParamVector4();
                            m_animColor.SetupFromXML(srcNode);
                        }
                        break;

                    case "animColor2":
                        {
                            m_animColor2 = new RxAnimatedParamVector4();
                            m_animColor2.SetupFromXML(srcNode);
                        }
                        break;

                    case "animEmissive":
                        {
                            m_animEmissive = new RxAnimatedParamScalar();
                            m_animEmissive.SetupFromXML(srcNode);
                        }
                        break;

                    case "animUVTransform":
                        {
                            m_animUVTransform = new RxAnimatedParamUVTransform();
                            m_animUVTransform.SetupFromXML(srcNode);
                        }
                        break;

                    // The tag is compared exactly as written here, so the XML must use this
                    // spelling to fill m_animUVTransform2.
                    case "animUVTransfom2":
                        {
                            m_animUVTransform2 = new RxAnimatedParamUVTransform();
                            m_animUVTransform2.SetupFromXML(srcNode);
                        }
                        break;

                    case "animScale":
                        {
                            m_animScale = new RxAnimatedParamScalar();
                            m_animScale.SetupFromXML(srcNode);
                        }
                        break;

                    case "animTranslate":
                        {
                            m_animTranslate = new RxAnimatedParamVector4();
                            m_animTranslate.SetupFromXML(srcNode);
                        }
                        break;
                }
            }


            // Skeleton
            string jointName;
            jointName = attr["joint"];
            // The joint name is resolved to an ID through RxModel's static lookup; what a missing
            // name yields depends on that method.
            m_jointID = RxModel.GetJointID(jointName);
            // These flags are true only when the attribute is exactly "1"; any other value,
            // including "true", gives false.
            m_tracking = attr["tracking"] == "1";
            m_ignoreOrientation = attr["ignoreOrientation"] == "1";

            m_targeting = attr["targeting"] == "1";
            strBuffer = attr["targetPivotOffset"];
            // Each targeting vector is overwritten only when its attribute is non-empty; otherwise
            // it keeps its existing value.
            if (PSConverter.ToBoolean(strBuffer)) m_targetPivotOffset.CopyFromString(strBuffer);
            strBuffer = attr["targetDistScale"];
            if (PSConverter.ToBoolean(strBuffer)) m_targetDistScale.CopyFromString(strBuffer);
            strBuffer = attr["targetDistScaleMin"];
            if (PSConverter.ToBoolean(strBuffer)) m_targetDistScaleMin.CopyFromString(strBuffer);
            strBuffer = attr["targetDistScaleMax"];
            if (PSConverter.ToBoolean(strBuffer)) m_targetDistScaleMax.CopyFromString(strBuffer);

            return true;
        }

		#endregion
		#region MAIN METHODS
		#endregion
		#region STATIC METHODS
		#endregion
		#region METHODS

		/// <summary>
		/// Returns one of the kind constants above, SPRITE if parsing never set it.
		/// </summary>
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual uint GetType()
        {
            return m_type;
        }

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual string GetName()
        {
            return m_name;
        }

		/// <summary>
		/// Quad size is 0 before parsing, 100 for types without size attributes, and the parsed
		/// width or height for Sprite, quad and particles.
		/// </summary>
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual double GetQuadWidth()
        {
            return m_quadWidth;
        }

		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual double GetQuadHeight()
        {
            return m_quadHeight;
        }

		/// <summary>
		/// Null unless the type parsed was "particles".
		/// </summary>
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual RxParticleEmitterParams GetEmitterParams()
        {
            return m_emitterParams;
        }

		/// <summary>
		/// Null unless the type parsed was "material" or "partSwap".
		/// </summary>
		[Inline]
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public virtual RxWorldMaterialFXParams GetMaterialParams()
        {
            return m_materialParams;
        }

        /// <summary>
        /// Base cleanup runs first, then the references are cleared; the emitter and material
        /// params objects themselves are not deleted here.
        /// </summary>
        protected override void Delete()
        {
            base.Delete();

            m_name = null;
            m_emitterParams = null;
            m_materialParams = null;

        } // Delete()

		#endregion
	
    } // RxWorldFXParams
}
