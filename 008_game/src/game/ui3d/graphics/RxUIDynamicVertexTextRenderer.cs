/*
 * Writes the per-vertex fields of text quads into the shared vertex buffer and puts the stage size
 * and quad count in the reserved constants. Each vertex holds a corner (2 floats), two transform
 * rows (6), UV (2), depth (1), then smoothing, packed color, packed glow and an outline flag, for
 * 15 four-byte values, or 60 bytes. A field whose refresh bit is clear is skipped by advancing the
 * position by the same byte count, so it keeps its earlier bytes and the layout stays aligned.
 */
using flash.geom;
using flash.utils;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using engine.graphics.shader;
using engine.graphics.cs;
using engine.graphics;
using engine.math;

namespace game.ui3d.graphics
{
	public class RxUIDynamicVertexTextRenderer : RxUIDynamicVertexRenderer
	{
		private const int SIZE_OF_FLOAT = 4;
		private const int SIZE_OF_UINT = 4;

		protected override void WriteReservedConstants(int totalQuads, RxConstantBuffer buffer)
		{
			// write project params
			double stageWidth = RxUI3DStage.instance.width;
			double stageHeight = RxUI3DStage.instance.height;
			// ps1, ps2, ps3, ps4
			buffer.SetFloat4(0, stageWidth, stageHeight, totalQuads, 0);
		}

		public override void WriteInfoForVertex(Point vertexPosition, RxUIGPUSpriteInfo quadInfo, engine.graphics.cs.ByteArray buffer, uint flags = 0)
		{
			// The corner is written on every call, whatever the flags.
			buffer.writeFloat((float)vertexPosition.x);
			buffer.writeFloat((float)vertexPosition.y);

			if ((flags & RxUIDynamicVertexSet.REFRESH_TRANSFORM) != 0)
			{
				RxMatrix2D matrix = quadInfo.transformMatrix;
				// write the rows
				buffer.writeFloat((float)matrix.a);
				buffer.writeFloat((float)matrix.c);
				buffer.writeFloat((float)matrix.x);
				buffer.writeFloat((float)matrix.b);
				buffer.writeFloat((float)matrix.d);
				buffer.writeFloat((float)matrix.y);
			}
			else
			{
				// The six skipped floats take 24 bytes.
				buffer.position += 6 * SIZE_OF_FLOAT;
			}

			if ((flags & RxUIDynamicVertexSet.REFRESH_UV) != 0)
			{
				// u1 and v1 act as extents: with u0 = 0.25 and u1 = 0.5, corner x = 1 gives 0.75.
				buffer.writeFloat((float)(quadInfo.uvCoords.u0 + vertexPosition.x * quadInfo.uvCoords.u1));
				buffer.writeFloat((float)(quadInfo.uvCoords.v0 + vertexPosition.y * quadInfo.uvCoords.v1));
			}
			else
			{
				buffer.position += 2 * SIZE_OF_FLOAT;
			}

			if ((flags & RxUIDynamicVertexSet.REFRESH_DEPTH) != 0)
			{
				buffer.writeFloat((float)quadInfo.depthIndex);
			}
			else
			{
				buffer.position += SIZE_OF_FLOAT;
			}

			if ((flags & RxUIDynamicVertexSet.REFRESH_COLOR) != 0)
			{
				buffer.writeFloat((float)quadInfo.textSmoothing);

				// finalColor takes precedence when set, and its w is replaced by alpha before
				// packing.
				if (quadInfo.finalColor != null)
					s_tmpColor.Copy(quadInfo.finalColor);
				else
					s_tmpColor.Copy(quadInfo.color);
				s_tmpColor.w = (float)quadInfo.alpha;

				uint packedColor = s_tmpColor.PackRGBA();
				buffer.writeUnsignedInt(packedColor);

				// The glow follows the same rule, with glowStrength as its w.
				if (quadInfo.finalGlowColor != null)
					s_tmpColor.Copy(quadInfo.finalGlowColor);
				else
					s_tmpColor.Copy(quadInfo.glowColor);
				s_tmpColor.w = (float)quadInfo.glowStrength;

				uint packedGlowColor = s_tmpColor.PackRGBA();
				buffer.writeUnsignedInt(packedGlowColor);
				
				buffer.writeFloat(quadInfo.useOutlineRenderer ? 1 : 0);
			}
			else
			{
				// The two uints are also four bytes each, so skipping four values matches the
				// written size.
				buffer.position += 4 * SIZE_OF_FLOAT;
			}
		}
	}
}
