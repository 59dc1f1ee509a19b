/*
 * Packs each bitmap sprite's transform, depth, alpha, UV rectangle and color matrix into float4
 * shader constants for the uber sprite shaders. RxUIGPURenderer drives the work: it calls
 * WriteReservedConstants once for the shared row at register 0, then WriteInfoForSprite per sprite
 * at a given base register.
 */
using engine.math;
using engine.graphics.shader;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using flash.utils;
using flash.geom;




using engine.core;
using engine.graphics.resources;
using game.ui3d.controls;

using away3d;

using PlayScript;
namespace game.ui3d.graphics
{
	public class RxUIUberBitmapRenderer : RxUIGPURenderer
	{
		/// <summary>
		/// The 8 passed to the base equals the number of float4 rows WriteInfoForSprite writes per
		/// sprite (index through index + 7), and the 1 equals the rows WriteReservedConstants
		/// writes.
		/// </summary>
		public RxUIUberBitmapRenderer(Stage3DProxy stage3DProxy, string vertexShaderUrl = "ui_uber_sprite.vsh", string pixelShaderUrl = "ui_uber_sprite.psh") : base(stage3DProxy, vertexShaderUrl, pixelShaderUrl, 1, 8, 3)
		{
			m_requiresTexture = true;
		}
		protected override void WriteReservedConstants(int totalQuads, RxConstantBuffer buffer)
		{
			// Register 0 carries stage width, stage height and the quad count, with 0 in w.
			buffer.SetFloat4((uint)0, RxUI3DStage.instance.width, RxUI3DStage.instance.height, totalQuads, 0);
		}
		protected override void WriteInfoForSprite(RxUIGPUSpriteInfo info, RxConstantBuffer buffer, int index)
		{
			RxMatrix2D transform = info.transformMatrix;
			// These two rows hold the affine matrix row by row: x' = a*x + c*y + x and y' = b*x +
			// d*y + y. Depth and alpha ride in the spare w slots.
			buffer.SetFloat4((uint)index, transform.a, transform.c, transform.x, info.depthIndex);
			buffer.SetFloat4((uint)(index + 1), transform.b, transform.d, transform.y, info.alpha);
			buffer.SetFloat4((uint)(index + 2), info.uvCoords.u0, info.uvCoords.v0, info.uvCoords.u1, info.uvCoords.v1);
			RxColorMatrix colorMatrix = info.colorMatrix;
			buffer.SetFloat4((uint)(index + 3), colorMatrix.m00, colorMatrix.m01, colorMatrix.m02, colorMatrix.m03);
			buffer.SetFloat4((uint)(index + 4), colorMatrix.m10, colorMatrix.m11, colorMatrix.m12, colorMatrix.m13);
			buffer.SetFloat4((uint)(index + 5), colorMatrix.m20, colorMatrix.m21, colorMatrix.m22, colorMatrix.m23);
			buffer.SetFloat4((uint)(index + 6), colorMatrix.m30, colorMatrix.m31, colorMatrix.m32, colorMatrix.m33);
			// The offset column goes out unscaled, unlike the text renderer, which divides it by
			// 255.
			buffer.SetFloat4((uint)(index + 7), colorMatrix.m04, colorMatrix.m14, colorMatrix.m24, colorMatrix.m34);
		}
	}
}
