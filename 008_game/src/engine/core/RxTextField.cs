using PlayScript;
using PlayScript.DynamicRuntime;
using _root;
using flash.display;
using flash.events;
using flash.geom;
using flash.text;
namespace engine.core
{
	/// <summary>Spawns a simple RxTextField based on a graphical UI.</summary>
	public class RxTextField : _root.Object
	{
		private TextField m_textField;
		
		public RxTextField(string fontName, bool multiline, bool acceptsInput, int fontSize = (int)(12)) : base()
		{
			m_textField = new TextField();
			m_textField.background = true;
			m_textField.border = true;
			m_textField.mouseEnabled = true;
			m_textField.mouseWheelEnabled = true;
			m_textField.multiline = multiline;
			m_textField.selectable = true;
			m_textField.type = acceptsInput ? "input" : "dynamic";
			// Wrapping is always on, so width alone decides where lines break.
			m_textField.wordWrap = true;
			
			var format = new TextFormat();
			format.font = fontName == null ? "Courier" : fontName;
			format.size = fontSize;
			m_textField.defaultTextFormat = format;
			
			m_textField.x = 0;
			m_textField.y = 0;
			m_textField.width = 100;
			m_textField.height = 100;
			
			// Applies the default white text on black with a grey border at full opacity.
			SetColors(0xFFFFFF, 0x000000, 0x808080, 1);
		}
		
		/// <summary>Offsets the text field to the specified XY position.</summary>
		public virtual void SetDimensions(int x, int y, int width, int height)
		{
			m_textField.x = (double)x;
			m_textField.y = (double)y;
			m_textField.width = (double)width;
			m_textField.height = (double)height;
		}
		
		/// <summary>Assigns color values to the text.</summary>
		public virtual void SetColors(uint textColor, uint backgroundColor, uint borderColor, double alpha)
		{
			var textR = (textColor >> 16) & 0xFF;
			var textG = (textColor >>  8) & 0xFF;
			var textB = (textColor      ) & 0xFF;
			
			var backR = (backgroundColor >> 16) & 0xFF;
			var backG = (backgroundColor >>  8) & 0xFF;
			var backB = (backgroundColor      ) & 0xFF;
			
			var borderR = (borderColor >> 16) & 0xFF;
			var borderG = (borderColor >>  8) & 0xFF;
			var borderB = (borderColor      ) & 0xFF;

			double tr = textR;
			double tg = textG;
			double tb = textB;
			
			// Per-channel scale from text to background colour; with the defaults white text on
			// black gives -1 on each channel.
			var o = ((double)backR - textR) / 255.0;
			var p = ((double)backG - textG) / 255.0;
			var q = ((double)backB - textB) / 255.0;

			// Colours are remapped relative to the text colour so the colour transform below maps
			// them back; if a text channel equals the background channel the divisor is 0.
			textR = PSConverter.ToUInt((textR - tr) / o);
			textG = PSConverter.ToUInt((textG - tg) / p);
			textB = PSConverter.ToUInt((textB - tb) / q);
			
			backR = PSConverter.ToUInt((backR - tr) / o);
			backG = PSConverter.ToUInt((backG - tg) / p);
			backB = PSConverter.ToUInt((backB - tb) / q);

			borderR = PSConverter.ToUInt((borderR - tr) / o);
			borderG = PSConverter.ToUInt((borderG - tg) / p);
			borderB = PSConverter.ToUInt((borderB - tb) / q);

			m_textField.textColor       = (uint)((textR << 16) | (textG << 8) | textB);
			m_textField.backgroundColor = (uint)((backR << 16) | (backG << 8) | backB);
			m_textField.borderColor     = (uint)((borderR << 16) | (borderG << 8) | borderB);
			
			// The multipliers and text-colour offsets applied here produce the rendered colours;
			// TransformColor reproduces this per channel.
			m_textField.transform.colorTransform = new ColorTransform(o, p, q, alpha, tr, tg, tb, 0);
		}
		
		/// <summary>Applies the current transformation to the specified color to determine the rendered form, if any.</summary>
		public virtual uint TransformColor(uint color)
		{
			var colorR = (color >> 16) & 0xFF;
			var colorG = (color >>  8) & 0xFF;
			var colorB = (color      ) & 0xFF;
			
			var m = m_textField.transform.colorTransform;
			
			// Channel results are not clamped to 0..255 before packing.
			colorR = PSConverter.ToUInt(m.redMultiplier * colorR + m.redOffset);
			colorG = PSConverter.ToUInt(m.greenMultiplier * colorG + m.greenOffset);
			colorB = PSConverter.ToUInt(m.blueMultiplier * colorB + m.blueOffset);
			
			return (colorR << 16) | (colorG << 8) | colorB;
		}
		
		/// <summary>Clears the text value.</summary>
		public virtual void ClearText()
		{
			m_textField.text = string.Empty;
		}
		
		/// <summary>Adds specified text to the end of the text field.</summary>
		public virtual void AddText(string text)
		{
			m_textField.appendText(text);
			ScrollToBottom();
		}
		
		/// <summary>Replaces the text contents in the field.</summary>
		public virtual void SetText(string text)
		{
			m_textField.text = text;
			ScrollToBottom();
		}
		
		/// <summary>Gets the text contents of the field.</summary>
		public virtual string GetText()
		{
			return m_textField.text;
		}
		
		/// <summary>Gets the raw Flash text field object.</summary>
		public virtual TextField GetTextField()
		{
			return m_textField;
		}

		/// <summary>Scrolls the text to the bottom of the text field.</summary>
		public virtual void ScrollToBottom()
		{
			// Only scrolls when nothing is selected, so the user's selection is not jumped away
			// from.
			if (m_textField.selectionBeginIndex == m_textField.selectionEndIndex)
				m_textField.scrollV = m_textField.maxScrollV;
		}
		
	}
}
