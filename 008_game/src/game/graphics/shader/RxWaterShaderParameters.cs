/*
 * Holds the water shading settings. The constructor sets defaults: unit UV, bump and distortion
 * scales, no flow, clarity depth 100 and opaque white colors. ParseFromXMLNode overwrites these
 * from node attributes, and the getter and setter pairs read or change single values. An attribute
 * that reads as an empty string keeps the current value, so parsing layers over the defaults or
 * earlier settings.
 */
using System;

using PlayScript.DynamicRuntime;

using engine.math;
using engine.core;

namespace game.graphics.shader
{
	public class RxWaterShaderParameters : _root.Object
	{
		public RxVector4 m_shallowWaterColor;
		public RxVector4 m_deepWaterColor;
		
		public double m_uScale = double.NaN;
		public double m_vScale = double.NaN;
		public double m_idleFlowRate = double.NaN;
		public double m_flowDirU = double.NaN;
		public double m_flowDirV = double.NaN;
		public double m_bumpScale = double.NaN;
		public double m_distortScale = double.NaN;
		public double m_clarityDepth = double.NaN;
		
		/// <summary>
		/// Replaces the NaN initialisers so every numeric field starts with a usable value.
		/// </summary>
		public RxWaterShaderParameters()
		{
			m_uScale = 1.0;
			m_vScale = 1.0;
			m_bumpScale = 1.0;
			m_distortScale = 1.0;
			m_idleFlowRate = 0.0;
			m_flowDirU = 0.0;
			m_flowDirV = 0.0;
			m_clarityDepth = 100.0;
			m_shallowWaterColor = new RxVector4(1.0, 1.0, 1.0, 1.0);
			m_deepWaterColor = new RxVector4(1.0, 1.0, 1.0, 1.0);
		}
		
		////////////////////
		// Public Interface
		////////////////////
		
		public virtual void ParseFromXMLNode(RxXMLNode node)
		{
			// attribs is dynamic, so each lookup below is resolved at run time and assigned as a
			// string.
			dynamic attribs = node.GetAttributes();
			
			string uvScaleStr = attribs["uvScale"];
			string idleFlowRateStr = attribs["idleFlowRate"];
			string flowDirStr = attribs["flowDir"];
			string bumpScaleStr = attribs["bumpScale"];
			string distortScaleStr = attribs["distortScale"];
			string clarityDepthStr = attribs["clarityDepth"];
			string shallowWaterStr = attribs["shallowWaterColor"];
			string deepWaterStr = attribs["deepWaterColor"];
			
			if (uvScaleStr != string.Empty)
			{
				// Matches against the shared three-float pattern. Capture 1 is the U scale, and V
				// takes capture 2, or copies U when capture 2 is empty.
				_root.Array arr = _root.String.match(uvScaleStr, RxUtilities.s_regExpFloat3);
				m_uScale = PSConverter.ToNumber((object)arr[1]);
				m_vScale = (PSConverter.ImplicitToString((object)arr[2]) == string.Empty) ? PSConverter.ToNumber((object)arr[1]) : PSConverter.ToNumber((object)arr[2]);
			}
			
			if (idleFlowRateStr != string.Empty)
			{
				m_idleFlowRate = PSConverter.ToNumber(idleFlowRateStr);
			}
			
		  	if (flowDirStr != string.Empty)
			{
				// The flow direction uses the two-float pattern, with the same fallback of V to U.
				_root.Array arr = _root.String.match(flowDirStr, RxUtilities.s_regExpFloat2);
				m_flowDirU = PSConverter.ToNumber((object)arr[1]);
				m_flowDirV = (PSConverter.ImplicitToString((object)arr[2]) == string.Empty) ? PSConverter.ToNumber((object)arr[1]) : PSConverter.ToNumber((object)arr[2]);
			}
			
			if (bumpScaleStr != string.Empty)
			{
				m_bumpScale = PSConverter.ToNumber(bumpScaleStr);
			}
			
			if (distortScaleStr != string.Empty)
			{
				m_distortScale = PSConverter.ToNumber(distortScaleStr);
			}
			
			if (clarityDepthStr != string.Empty)
			{
				m_clarityDepth = PSConverter.ToNumber(clarityDepthStr);
			}
			
			if (shallowWaterStr != string.Empty)
			{
				// CopyFromString writes into the existing color vector.
				m_shallowWaterColor.CopyFromString(shallowWaterStr);
			}
			
			if (deepWaterStr != string.Empty)
			{
				m_deepWaterColor.CopyFromString(deepWaterStr);
			}
		}
				
		public virtual void SetUScale(double scale)
		{
			m_uScale = scale;
		}
		
		public virtual double GetUScale()
		{
			return m_uScale;
		}
		
		public virtual void SetVScale(double scale)
		{
			m_vScale = scale;
		}
		
		public virtual double GetVScale()
		{
			return m_vScale;
		}
		
		public virtual void SetIdleFlowRate(double idleFlowRate)
		{
			m_idleFlowRate = idleFlowRate;
		}
		
		public virtual double GetIdleFlowRate()
		{
			return m_idleFlowRate;
		}
		
		public virtual void SetFlowDirU(double dir)
		{
			m_flowDirU = dir;
		}
		
		public virtual double GetFlowDirU()
		{
			return m_flowDirU;
		}
		
		public virtual void SetFlowDirV(double dir)
		{
			m_flowDirV = dir;
		}
		
		public virtual double GetFlowDirV()
		{
			return m_flowDirV;
		}
		
		public virtual void SetBumpScale(double scale)
		{
			m_bumpScale = scale;
		}
		
		public virtual double GetBumpScale()
		{
			return m_bumpScale;
		}
				
		public virtual void SetDistortScale(double scale)
		{
			m_distortScale = scale;
		}
		
		public virtual double GetDistortScale()
		{
			return m_distortScale;
		}
		
		public virtual void SetClarityDepth(double depth)
		{
			m_clarityDepth = depth;
		}
		
		public virtual double GetClarityDepth()
		{
			return m_clarityDepth;
		}
		
		/// <summary>
		/// Copies the argument's components into the held vector instead of keeping the argument.
		/// </summary>
		public virtual void SetShallowWaterColor(RxVector4 color)
		{
			m_shallowWaterColor.Copy(color);
		}
		
		public virtual RxVector4 GetShallowWaterColor()
		{
			return m_shallowWaterColor;
		}
		
		public virtual void SetDeepWaterColor(RxVector4 color)
		{
			m_deepWaterColor.Copy(color);
		}
		
		public virtual RxVector4 GetDeepWaterColor()
		{
			return m_deepWaterColor;
		}
		
	}
}
