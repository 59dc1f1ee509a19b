/*
 * Holds everything the GPU UI renderers need to draw one quad: type, texture, UVs, transform,
 * alpha, tint, color matrix, clip rectangle and glow. It is also a node in the intrusive doubly
 * linked RxUIGPUSpriteInfoList. Most vector and matrix setters copy into an instance the object
 * owns, but color and transformMatrix are plain assignments, so they can alias the owner element's
 * data. Copy transfers only a subset of these fields.
 */
using engine.core;
using engine.graphics;
using engine.graphics.resources;
using engine.math;
using game.ui3d.core;
using flash.geom;
using System.Runtime.CompilerServices;

using PlayScript;
using _root;
namespace game.ui3d.graphics.utils
{
	public class RxUIGPUSpriteInfo : Object
	{
		
		/// <summary>
		/// IsRenderable only tests for TYPE_INVALID, so any nonzero type counts as renderable.
		/// </summary>
		public const uint TYPE_INVALID = 0;
		public const uint TYPE_BITMAP = 1;
		public const uint TYPE_TEXT = 2;
		public const uint TYPE_SHAPE = 3;
		public const uint TYPE_CIRCLE = 4;
		
		/// <summary>
		/// Link fields belong to RxUIGPUSpriteInfoList. AddItem and RemoveItem rewrite them, so set
		/// them only through the list.
		/// </summary>
		public RxUIGPUSpriteInfo prev;
		public RxUIGPUSpriteInfo next;
		public int layerIndex = -1;
		/// <summary>
		/// Both layerIndex and depthIndex start at -1 until assigned. depthIndex reaches the shader
		/// in the w slot of the first matrix row.
		/// </summary>
		public double depthIndex = -1;
		public virtual RxUI3DElement owner
		{
			get
			{
				return m_owner;
			}
		}
		private RxUI3DElement m_owner;
		public RxUIGPURenderer renderer;
		/// <summary>
		/// Back-reference to the list holding this node, or null. The list compares it with itself
		/// to decide whether an add or remove applies.
		/// </summary>
		public RxUIGPUSpriteInfoList spriteInfoList;
		public bool canRender;
		public uint type;
		public RxGPUTexture2D texture;
		public virtual RxUVCoords uvCoords
		{
			get
			{
				return m_uvCoords;
			}
			set
			{
				m_uvCoords = value;
			}
		}
		private RxUVCoords m_uvCoords;
		public double alpha = 1;
		protected RxVector4 m_color;
		public RxMatrix2D transformMatrix;
		public Rectangle clipRect;
		public double textSmoothing = 0.4;
		public bool useOutlineRenderer = false;
		public bool visible = false;
		public RxUIDynamicVertexSet vertexSet;
		public int vertexSetOffset;
		/// <summary>
		/// The getter lazily creates white at zero strength (1, 1, 1, 0), while the setter lazily
		/// creates zero and then copies the value in. Either way the stored vector is owned here,
		/// never the caller's.
		/// </summary>
		public virtual RxVector4 glowColor
		{
			get
			{
				if (m_glowColor == null)
				{
					m_glowColor = new RxVector4(1, 1, 1, 0);
				}
				return m_glowColor;
			}
			set
			{
				if (m_glowColor == null)
				{
					m_glowColor = new RxVector4(0, 0, 0, 0);
				}
				m_glowColor.Copy(value);
			}
		}
		protected RxVector4 m_glowColor;
		public virtual double glowStrength
		{
			get
			{
				return m_glowStrength;
			}
			set
			{
				m_glowStrength = value;
			}
		}
		protected double m_glowStrength;
		/// <summary>
		/// Assigning null drops the stored vector. Any other value is copied into an owned vector,
		/// so later changes to the source do not show up here.
		/// </summary>
		public virtual RxVector4 finalColor
		{
			get
			{
				return m_finalColor;
			}
			set
			{
				if (value != null)
				{
					if (m_finalColor == null)
					{
						m_finalColor = new RxVector4(0, 0, 0, 0);
					}
					m_finalColor.Copy(value);
				}
				else
				{
					m_finalColor = null;
				}
			}
		}
		protected RxVector4 m_finalColor;
		public virtual RxVector4 finalGlowColor
		{
			get
			{
				return m_finalGlowColor;
			}
			set
			{
				if (value != null)
				{
					if (m_finalGlowColor == null)
					{
						m_finalGlowColor = new RxVector4(0, 0, 0, 0);
					}
					m_finalGlowColor.Copy(value);
				}
				else
				{
					m_finalGlowColor = null;
				}
			}
		}
		protected RxVector4 m_finalGlowColor;
		/// <summary>
		/// Stored by reference, unlike the glow and final colors. With useReference, the
		/// constructor points this at the owner's color, so the owner's later color changes are
		/// seen without re-copying.
		/// </summary>
		public virtual RxVector4 color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
			}
		}
		/// <summary>
		/// Null clears the matrix. Otherwise the value is copied, so shared constants such as
		/// RxColorMatrixConstants are never aliased or changed through this object.
		/// </summary>
		public virtual RxColorMatrix colorMatrix
		{
			get
			{
				return m_colorMatrix;
			}
			set
			{
				if (value == null)
				{
					m_colorMatrix = null;
				}
				else
				{
					if (m_colorMatrix == null)
					{
						m_colorMatrix = new RxColorMatrix();
					}
					m_colorMatrix.Copy(value);
				}
			}
		}
		protected RxColorMatrix m_colorMatrix;
		/// <summary>
		/// With a null owner every field keeps its default, including a null color and
		/// transformMatrix. The text renderer reads color without a check, so such infos must be
		/// filled in before text rendering.
		/// </summary>
		public RxUIGPUSpriteInfo(RxUI3DElement owner, bool useReference = true)
		{
			if (owner != null)
			{
				m_owner = owner;
				transformMatrix = m_owner.concatenatedMatrix;
				if (useReference)
				{
					color = m_owner.color;
				}
				else
				{
					color = new RxVector4(0, 0, 0, 0);
					color.Copy(m_owner.color);
				}
			}
		}
		/// <summary>
		/// Nulls color only in the non-reference mode, so callers should pass the same flag they
		/// gave the constructor.
		/// </summary>
		public virtual void Clean(bool useReference = true)
		{
			if (!(useReference))
			{
				color = null;
			}
		}
		/// <summary>
		/// Copies the draw state only. It leaves color, colorMatrix, glow, depth, layer, list
		/// links, renderer and vertex set as they were. If src has no UVs, the existing UVs are
		/// kept rather than cleared.
		/// </summary>
		public virtual void Copy(RxUIGPUSpriteInfo src)
		{
			m_owner = src.owner;
			canRender = src.canRender;
			type = src.type;
			texture = src.texture;
			alpha = src.alpha;
			transformMatrix = src.transformMatrix;
			clipRect = src.clipRect;
			textSmoothing = src.textSmoothing;
			useOutlineRenderer = src.useOutlineRenderer;
			visible = src.visible;
			if (src.uvCoords != null)
			{
				if (uvCoords == null)
				{
					uvCoords = new RxUVCoords();
				}
				uvCoords.Copy(src.uvCoords);
			}
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual bool IsRenderable()
		{
			return type != TYPE_INVALID;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual bool HasColorMatrix()
		{
			// Null and identity matrices both report false, so an identity matrix counts as having
			// no color matrix.
			return m_colorMatrix != null && m_colorMatrix.IsIdentity() == false;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[InlineAttribute]
		public virtual bool HasClipRect()
		{
			return clipRect != null;
		}
	}
}
