/*
 * Builds a 4x4 transform from an XML node's scale, rotation and position attributes, applied in
 * that order onto an identity matrix. GetMatrix returns the matrix until Delete drops it.
 */
using System;

namespace engine.graphics
{
	public class RxInstanceTransform : _root.Object 
	{
		protected math.RxMatrix4x4 m_matrix;
		
		public RxInstanceTransform()
		{
			m_matrix = new math.RxMatrix4x4();
		}

		public virtual void ParseFromXMLNode(core.RxXMLNode node)
		{
			dynamic attrib = node.GetAttributes();
			string scaleStr = attrib["scale"];
			string rotStr = attrib["rotation"];
			string posStr = attrib["position"];

			m_matrix.Identity();
			var vec = new math.RxVector4(0, 0, 0, 0);

			if (scaleStr != String.Empty)
			{
				var scale = PlayScript.DynamicRuntime.PSConverter.ToNumber(scaleStr);
				// A scale of 0 is skipped, so the matrix keeps unit scale.
				if (scale != 0)
					m_matrix.PostMulScale(scale, scale, scale);
			}

			if (rotStr != String.Empty)
			{
				vec.CopyFromString(rotStr);
				// Angles are read as degrees and multiplied by pi/180, so 90 becomes about 1.5708
				// radians.
				m_matrix.PostMulRotateX(vec.x * 0.017453292519943295);
				m_matrix.PostMulRotateY(vec.y * 0.017453292519943295);
				m_matrix.PostMulRotateZ(vec.z * 0.017453292519943295);
			}

			if (posStr != String.Empty)
			{
				vec.CopyFromString(posStr);
				m_matrix.PostMulTranslate(vec.x, vec.y, vec.z);
			}
		}

		public virtual void Delete()
		{
			m_matrix = null;
		}

		public virtual math.RxMatrix4x4 GetMatrix()
		{
			return m_matrix;
		}
	} 
}
