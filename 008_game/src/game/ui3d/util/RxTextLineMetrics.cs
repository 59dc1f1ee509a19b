/*
 * Stores the layout of one text line: its bounds, its baseline and a reusable pool of CharInfo
 * entries, one for each laid-out character. m_numChars counts the live entries. Reset and
 * TrimDataToLength only change that count, so existing CharInfo objects and their GPU sprite data
 * are kept and overwritten by later AddCharacterInfo calls instead of being allocated again. The
 * per-character accessors index the pool directly, and the shadow accessors create shadow sprite
 * data the first time it is needed.
 */
using System;
using PlayScript;
using engine.graphics.font;
using engine.math;
using flash.geom;
using game.ui3d.core;
using game.ui3d.graphics.utils;
using _AS3_RxTextLineMetrics_1558;

namespace game.ui3d.util
{
	public class RxTextLineMetrics : global::_root.Object
	{
		/// <summary>
		/// Starting capacity of the pool.
		/// </summary>
		private const int DEFAULT_SIZE = 64;

		private const int SIZE_INCREMENT = 32;

		private double m_width;

		private double m_height;

		private double m_x;

		private double m_y;

		private double m_baselineY;

		private int m_numChars;

		/// <summary>
		/// Entries past m_numChars keep stale data for reuse; slots that were never filled stay
		/// null.
		/// </summary>
		private _root.Vector<CharInfo> m_charInfoList;

		public RxTextLineMetrics()
		{
			this.m_charInfoList = new _root.Vector<CharInfo>(DEFAULT_SIZE);
		}

		public virtual double width
		{
			get
			{
		 		return m_width;
			}

			set
			{
				m_width = value;
			}
		}

		public virtual double height
		{
			get
			{
		 		return m_height;
			}

			set
			{
				m_height = value;
			}
		}

		public virtual double x
		{
			get
			{
		 		return m_x;
			}

			set
			{
				m_x = value;
			}
		}

		public virtual double y
		{
			get
			{
		 		return m_y;
			}

			set
			{
				m_y = value;
			}
		}

		public virtual double baselineY
		{
			get
			{
		 		return m_baselineY;
			}

			set
			{
				m_baselineY = value;
			}
		}

		public virtual int numCharacters
		{
			get
			{
		 		return m_numChars;
			}
		}

		public virtual void Clean()
		{
			// Walks the whole pool, including stale entries beyond m_numChars, and skips slots
			// that were never filled.
			if (this.m_charInfoList != null)
			{
				for (var i = 0; i < m_charInfoList.length; i++)
				{
					var charInfo = m_charInfoList[i];
					if (charInfo != null)
					{
						charInfo.Clean();
					}
				}
			}
		}

		public virtual void Reset()
		{
			// Only the count, width, height and x are reset; y and baselineY keep their previous
			// values.
			m_numChars = 0;
			this.width = 0;
			this.height = 0;
			this.x = 0;
		}

		public virtual void TrimDataToLength(int length)
		{
			// Only the live count changes, so entries past the new length stay in the pool for
			// reuse.
			m_numChars = length;
		}

		public virtual void AddCharacterInfo(RxUI3DElement owner, int charCode, RxBitmapFontCharacter charData, RxTextStyle style, int index)
		{
			// The pool grows in steps of 32: adding the 65th character to a 64-slot pool extends
			// it to 96 slots.
			if (m_numChars >= m_charInfoList.length)
			{
				m_charInfoList.length += SIZE_INCREMENT;
			}
			// A slot that already holds a CharInfo is reused, and owner is used only when a new
			// CharInfo is created.
			var charInfo = (m_charInfoList[m_numChars]);
			if (charInfo == null)
			{
				charInfo = new CharInfo(owner);
				m_charInfoList[m_numChars] = charInfo;
			}
			charInfo.charCode = charCode;
			charInfo.@char = charData;
			charInfo.style = style;
			charInfo.index = index;

			m_numChars++;
		}

		public virtual int GetLastCharIndex()
		{
			// Returns 0 both for an empty line and when the last character's index is 0.
			var index = 0;
			if (m_numChars > 0)
			{
				var charInfo = m_charInfoList[m_numChars-1];
				if (charInfo != null)
				{
					index = charInfo.index;
				}
			}
			return index;
		}

		public virtual void SetCharacterMatrix(int idx, RxMatrix2D matrix)
		{
			// Only indices below the live count are written; any other index is ignored.
			if (idx < m_numChars)
			{
				m_charInfoList[idx].gpuVars.transformMatrix.Copy(matrix);
			}
		}

		public virtual void SetCharacterShadowMatrix(int idx, RxMatrix2D shadowMatrix)
		{
			if (idx < m_numChars)
			{
				var charInfo = m_charInfoList[idx];
				if (charInfo.shadowGpuVars == null)
				{
					charInfo.CreateShadowGPUVars();
				}
				charInfo.shadowGpuVars.transformMatrix.Copy(shadowMatrix);
			}
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual RxBitmapFontCharacter GetChar(int charIndex)
		{
			// Callers must pass an index below numCharacters, because entries past it may hold
			// data from an earlier line.
			return m_charInfoList[charIndex].@char;
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual int CharCodeAt(int idx)
		{
			return m_charInfoList[idx].charCode;
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual RxTextStyle StyleForCharAt(int idx)
		{
			return m_charInfoList[idx].style;
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual RxUIGPUSpriteInfo GetGpuVarForCharAt(int index)
		{
			return m_charInfoList[index].gpuVars;
		}

		[_root.InlineAttribute][System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public virtual RxUIGPUSpriteInfo GetShadowGpuVarsForCharAt(int index)
		{
			var charInfo = m_charInfoList[index];
			if (charInfo.shadowGpuVars == null)
			{
				charInfo.CreateShadowGPUVars();
			}
			return charInfo.shadowGpuVars;
		}
	}
}
