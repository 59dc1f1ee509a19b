/*
 * Per-character render data for a line of text: the glyph, code, style and index, plus GPU sprite
 * info for the character and, when created, for its shadow.
 */
using System;
using PlayScript;
using engine.graphics.font;
using game.ui3d.graphics.utils;
using game.ui3d.util;
using engine.math;
using engine.graphics;
using PlayScript.DynamicRuntime;
using game.ui3d.core;
using System.Runtime.CompilerServices;

namespace _AS3_RxTextLineMetrics_1517
{
	public class CharInfo : _root.Object
	{
		public RxBitmapFontCharacter @char;

		public int charCode;

		public RxTextStyle style;

		public RxUIGPUSpriteInfo gpuVars;

		public RxUIGPUSpriteInfo shadowGpuVars;

		public int index;

		public CharInfo(RxUI3DElement owner) : base()
		{
			gpuVars = new RxUIGPUSpriteInfo(owner, false);
			gpuVars.type = (uint)2u;
			gpuVars.transformMatrix = new RxMatrix2D();
			gpuVars.uvCoords = new RxUVCoords();
		}

		/// <summary>
		/// Created only once, on first call. It copies the main sprite info and then gets its own
		/// matrix and an all-zero colour, so the two do not share a transform.
		/// </summary>
		public virtual void CreateShadowGPUVars()
		{
			if (shadowGpuVars == null)
			{
				shadowGpuVars = new RxUIGPUSpriteInfo(null, true);
				shadowGpuVars.Copy(gpuVars);
				shadowGpuVars.transformMatrix = new RxMatrix2D();
				shadowGpuVars.color = (RxVector4)(new RxVector4((double)0, (double)0, (double)0, (double)0));
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[_root.InlineAttribute()]
		public virtual void Clean()
		{
			// Cleans only the main sprite info; the shadow info is left unchanged.
			gpuVars.Clean(false);
		}
	}
}
