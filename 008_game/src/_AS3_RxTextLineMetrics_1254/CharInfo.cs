using System;

using flash.utils;
using _root;

#if !UNIFIED
	using engine.graphics;
	using engine.math;
	using game.ui3d.util;
	using game.ui.events;
	using engine.resource;
	using game.ui3d.core;
	using game.ui3d.graphics.utils;
	using engine.graphics.font;
#endif

namespace _AS3_RxTextLineMetrics_1254
{
	/** @private **/
	public class CharInfo : _root.Object
	{
		public RxBitmapFontCharacter @char;
		public int charCode;
		public RxTextStyle style;
		public RxUIGPUSpriteInfo gpuVars;
		public RxUIGPUSpriteInfo shadowGpuVars;
		public int index;
		
		public CharInfo(RxUI3DElement owner)
		{
			gpuVars = new RxUIGPUSpriteInfo(owner, false);
			gpuVars.type = 2;
			gpuVars.transformMatrix = new RxMatrix2D();
			gpuVars.uvCoords = new RxUVCoords();
		}
		
		public virtual void CreateShadowGPUVars()
		{
			if(shadowGpuVars == null)
			{
				shadowGpuVars = new RxUIGPUSpriteInfo(null, true);
				shadowGpuVars.Copy(gpuVars);
				// scale set to 1.0 by default, ClearMatrix will reset gpu vars to default value
				shadowGpuVars.transformMatrix = new RxMatrix2D();
				// color set to 0 by default, Fill() will reset gpu vars to default value' 
				shadowGpuVars.color = new RxVector4(0, 0, 0, 0);
			}
		}
	
		[Inline]
		public virtual void Clean()
		{
			gpuVars.Clean(false);
		}
	}
}
