/*
 * Describes one glyph of a bitmap font. InitFromXML fills in its atlas page, source rectangle,
 * offsets and advance from a character element, and GetKerning looks up the adjustment for a given
 * previous character. clone makes a field-by-field duplicate. The static GetAddExtraSpace tests
 * whether two adjacent codes pair a Latin-1 character with a code at or above 0x3400. Numeric
 * fields start as NaN, so a glyph that was never initialized reads NaN from its getters.
 */
using PlayScript;
using PlayScript.Expando;
using _root;

using engine.core;
using engine.math;
using engine.resource;

namespace engine
{
	namespace graphics
	{
		namespace font
		{
			public class RxBitmapFontCharacter : Object
			{
				internal uint m_charCode;
				internal uint m_atlas;
				internal bool m_isDynamicAtlas;
				internal bool m_isDynamicAtlasPendingLoad;

				internal double m_u0 = double.NaN;
				internal double m_v0 = double.NaN;
				internal double m_u0n = double.NaN;
				internal double m_v0n = double.NaN;
				internal double m_width = double.NaN;
				internal double m_height = double.NaN;
				internal double m_width2 = double.NaN;
				internal double m_height2 = double.NaN;
				internal double m_xoffset = double.NaN;
				internal double m_yoffset = double.NaN;
				internal double m_xadvance = double.NaN;
				internal object m_kernings;

				// CUSTOM PROPERTIES START

				internal RxUVCoords m_uvCoords;

				// CUSTOM PROPERTIES END

				public virtual double xoffset { get { return m_xoffset; } }
				public virtual double yoffset { get { return m_yoffset; } }
				public virtual double u_norm { get { return m_u0n; } }
				public virtual double v_norm { get { return m_v0n; } }
				public virtual double width2 { get { return m_width2; } }
				public virtual double height2 { get { return m_height2; } }

				public virtual double width { get { return m_width; } }
				public virtual double height { get { return m_height; } }
				public virtual double u { get { return m_u0; } }
				public virtual double v { get { return m_v0; } }
				public virtual double xadvance { get { return m_xadvance; } }
				public virtual uint code { get { return m_charCode; } }

				public virtual bool isDynamicAtlasPendingLoad { get { return m_isDynamicAtlasPendingLoad; } }

				public RxBitmapFontCharacter() {}

				/// <summary>
				/// The test is symmetric because it checks both orders: 0x41 with 0x4E00 is true
				/// whichever comes first, while two codes that are both at or above 0x3400, or both
				/// in 0x20–0xFF, give false.
				/// </summary>
				public static bool GetAddExtraSpace(uint charCode, uint otherCharCode)
				{
					return GetAddExtraSpaceOrdered(charCode, otherCharCode) || GetAddExtraSpaceOrdered(otherCharCode, charCode);
				}

				private static bool GetAddExtraSpaceOrdered(uint charCode, uint otherCharCode)
				{
					// a latin-1 character next to a cjk (or later) character
					return charCode >= 0x20 && charCode <= 0xFF && otherCharCode >= 0x3400;
				}

				/// <summary>
				/// Kernings are keyed by the previous character's code, and a missing table or a
				/// missing key yields 0, meaning no adjustment.
				/// </summary>
				public virtual double GetKerning(uint previousCharacter)
				{
					if (m_kernings != null && PlayScript.Dynamic.hasOwnProperty(m_kernings, previousCharacter))
					{
						return (double)((dynamic)m_kernings)[previousCharacter];
					}
					return 0;
				}

				/// <summary>
				/// Reads the glyph's code, atlas page, rectangle and metrics from the element's
				/// attributes. The y offset is stored relative to the given baseline, so yoffset 10
				/// with baseline 12 stores -2.
				/// </summary>
				public virtual void InitFromXML(uint charId, XML xml, double baseline)
				{
					m_charCode = (uint)xml.attribute("id");
					m_atlas = (uint)xml.attribute("page");
					m_u0 = (double)xml.attribute("x");
					m_v0 = (double)xml.attribute("y");
					m_width = (double)xml.attribute("width");
					m_height = (double)xml.attribute("height");
					m_xoffset = (double)xml.attribute("xoffset");
					double yOffset = (double)xml.attribute("yoffset");
					m_yoffset = yOffset - baseline;
					m_xadvance = (double)xml.attribute("xadvance");
				}

				// Copy the definition and its properties.
				public virtual RxBitmapFontCharacter clone()
				{
					RxBitmapFontCharacter def = new RxBitmapFontCharacter();
					def.m_charCode = m_charCode;
					def.m_atlas = m_atlas;
					def.m_isDynamicAtlas = m_isDynamicAtlas;
					def.m_isDynamicAtlasPendingLoad = m_isDynamicAtlasPendingLoad;

					def.m_u0 = m_u0;
					def.m_v0 = m_v0;
					def.m_u0n = m_u0n;
					def.m_v0n = m_v0n;
					def.m_width = m_width;
					def.m_height = m_height;
					def.m_width2 = m_width2;
					def.m_height2 = m_height2;
					def.m_xoffset = m_xoffset;
					def.m_yoffset = m_yoffset;
					def.m_xadvance = m_xadvance;
					// The copy gets the result of the kerning table's own clone call, and a null
					// table stays null.
					def.m_kernings = m_kernings != null ? (object)((dynamic)m_kernings).clone() : null;

					// CUSTOM PROPERTIES START

					def.m_uvCoords = m_uvCoords == null ? null : m_uvCoords.clone();

					// CUSTOM PROPERTIES END

					return def;
				}
			}
		}
	}
}
