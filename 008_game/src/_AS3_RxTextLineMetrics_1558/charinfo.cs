/*
 * Holds one laid-out glyph of a text line: its character code, glyph data, style and position
 * index, plus the GPU sprite data used to draw it and an optional second sprite for its shadow,
 * built only on request as a copy of the main sprite with black, fully transparent color.
 */
using System;
using engine.graphics.font;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using game.ui3d.util;

namespace _AS3_RxTextLineMetrics_1558
{
	public class CharInfo : global::_root.Object
	{
		public int charCode;

		public RxBitmapFontCharacter @char;

		public RxTextStyle style;

		public RxUIGPUSpriteInfo gpuVars;

		public RxUIGPUSpriteInfo shadowGpuVars;

		public int index;

		public CharInfo(RxUI3DElement owner)
		{
			gpuVars = new RxUIGPUSpriteInfo(owner);
			gpuVars.type = 2;
			gpuVars.transformMatrix = new engine.math.RxMatrix2D();
			gpuVars.uvCoords = new engine.graphics.RxUVCoords();
		}

		public virtual void CreateShadowGPUVars()
		{
			if (shadowGpuVars == null)
			{
				shadowGpuVars = new RxUIGPUSpriteInfo(null, true);
				shadowGpuVars.Copy(gpuVars);
				// Gives the shadow its own matrix object, so moving the shadow does not move the
				// main glyph.
				shadowGpuVars.transformMatrix = new engine.math.RxMatrix2D();
				shadowGpuVars.color = new engine.math.RxVector4(0, 0, 0, 0);
			}
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual void Clean()
		{
			gpuVars.Clean();
		}
	}
}
