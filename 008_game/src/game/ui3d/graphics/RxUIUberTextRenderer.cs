/*
 * Writes the per-glyph shader constants for the signed-distance-field text shaders. It follows the
 * same layout as the bitmap renderer, but uses ten rows per sprite to add a tint color, edge
 * smoothing and glow. The base renderer calls WriteReservedConstants for register 0 and then
 * WriteInfoForSprite for each quad.
 */
using away3d;



using engine.core;
using engine.graphics.resources;
using engine.graphics.shader;
using engine.math;
using game.ui3d.controls;
using game.ui3d.core;
using game.ui3d.graphics.utils;

using flash.utils;
using flash.geom;


using PlayScript;
namespace game.ui3d.graphics
{
	public class RxUIUberTextRenderer : RxUIGPURenderer
	{
		
		/// <summary>
		/// The 10 handed to the base matches the ten float4 rows WriteInfoForSprite fills per
		/// sprite (index through index + 9).
		/// </summary>
		public RxUIUberTextRenderer(Stage3DProxy stage3dProxy, string vertexShaderUrl = "ui_uber_text_sdf.vsh", string pixelShaderUrl = "ui_uber_text_sdf.psh") : base(stage3dProxy, vertexShaderUrl, pixelShaderUrl, 1, 10, 3)
		{
		}
		protected override void WriteReservedConstants(int totalQuads, RxConstantBuffer buffer)
		{
			buffer.SetFloat4((uint)0, RxUI3DStage.instance.width, RxUI3DStage.instance.height, totalQuads, 0);
		}
		protected override void WriteInfoForSprite(RxUIGPUSpriteInfo info, RxConstantBuffer buffer, int index)
		{
			RxMatrix2D transform = info.transformMatrix;
			buffer.SetFloat4((uint)index, transform.a, transform.c, transform.x, info.depthIndex);
			// The second matrix row carries textSmoothing in w here, where the bitmap layout
			// carries alpha; alpha moves to the color row below.
			buffer.SetFloat4((uint)(index + 1), transform.b, transform.d, transform.y, info.textSmoothing);
			buffer.SetFloat4((uint)(index + 2), info.uvCoords.u0, info.uvCoords.v0, info.uvCoords.u1, info.uvCoords.v1);
			// Reads info.color without a null check, so every text sprite info needs a color, from
			// its owner or assigned directly.
			buffer.SetFloat4((uint)(index + 3), info.color.x, info.color.y, info.color.z, info.alpha);
			RxColorMatrix colorMatrix = info.colorMatrix;
			buffer.SetFloat4((uint)(index + 4), colorMatrix.m00, colorMatrix.m01, colorMatrix.m02, colorMatrix.m03);
			buffer.SetFloat4((uint)(index + 5), colorMatrix.m10, colorMatrix.m11, colorMatrix.m12, colorMatrix.m13);
			buffer.SetFloat4((uint)(index + 6), colorMatrix.m20, colorMatrix.m21, colorMatrix.m22, colorMatrix.m23);
			buffer.SetFloat4((uint)(index + 7), colorMatrix.m30, colorMatrix.m31, colorMatrix.m32, colorMatrix.m33);
			// Offsets are divided by 255 here: an offset of 16 reaches the shader as about 0.0627,
			// whereas the bitmap renderer sends 16 as is.
			buffer.SetFloat4((uint)(index + 8), colorMatrix.m04 / 255d, colorMatrix.m14 / 255d, colorMatrix.m24 / 255d, colorMatrix.m34 / 255d);
			// Glow color goes in xyz and glow strength in w, as the last row of the sprite's
			// block.
			buffer.SetFloat4((uint)(index + 9), info.glowColor.x, info.glowColor.y, info.glowColor.z, info.glowStrength);
		}
	}
}
