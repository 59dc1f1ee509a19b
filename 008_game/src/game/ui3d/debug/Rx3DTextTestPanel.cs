/*
 * Drives a debug panel that shows up to two sample 3D text labels and lets outside code restyle
 * them. OnChildrenCreated builds the label container and the first label, so the methods that walk
 * m_textFields need a successful children pass first. Most setters act on the label at
 * m_selectedIndex and do nothing when the index is out of range, then requeue every label for
 * rendering; the getters return a fixed default in that case. Vertical offsets are kept relative
 * to TEXT_FIELD_Y_POS, and PrintDataAsFlashFilters logs the font and each label's position, glow
 * and shadow as Flash filter settings.
 */
using PlayScript;

using _root;
using flash.geom;
using game.asset;
using game.ui3d.controls;
using game.ui3d.core;

using engine.core;
namespace game.ui3d.debug
{
	public class Rx3DTextTestPanel : RxPanel
	{
		/// <summary>
		/// AddTextFieldAtIndex returns without adding anything once this many labels exist.
		/// </summary>
		public const int MAX_TEXT_FIELDS = 2;
		
		/// <summary>
		/// Labels are placed at this y; offsets read and written through the selected-text methods
		/// and printed by PrintDataAsFlashFilters are relative to it, so an offset of 10 puts a
		/// label at y 200.
		/// </summary>
		private const double TEXT_FIELD_Y_POS = 190.0;
		
		private RxShape m_background;
		private RxUI3DElement m_textFieldContainer;
		private Vector<RxTextLabelPrimitive> m_textFields;
		
		/// <summary>
		/// Style applied to each newly added label; SetFont and SetFontSize also reapply font and
		/// size to existing labels.
		/// </summary>
		private string m_currentText = "Sample Text";
		private string m_currentFont = "header";
		private int m_currentFontSize = 24;
		
		/// <summary>
		/// Starts at -1, so every selected-label getter returns its default until SetSelectedIndex
		/// is called; the index is not range-checked when stored.
		/// </summary>
		private int m_selectedIndex = -1;
	
		public Rx3DTextTestPanel()
			: base("3d_text_designer_core")
		{
			
		}
		
		public override void Show(bool animate = true, int targetLayer = -1, bool checkForEnvironmentClicks = false, int childIndex = -1)
		{
			// Ignores the caller's arguments and always shows without animation on layer 11.
			base.Show(false, 11, false, -1);
		}
		
		override protected void OnSkinPartAdded(string name, RxUI3DElement element)
		{
			if (name == "background")
			{
				m_background = element as RxShape;	
			}
			
		}
		
		override protected void OnChildrenCreated(bool success)
		{
			base.OnChildrenCreated(success);
			
			// Only a successful pass creates m_textFields and the container; the setters and loops
			// below read m_textFields without a null check, so they rely on this having run.
			if (success)
			{
				m_textFields = new Vector<RxTextLabelPrimitive>();
				
				// Create a container for the text fields.
				m_textFieldContainer = new RxUI3DElement();
				m_textFieldContainer.x = 0.0;
				m_textFieldContainer.y = 0.0;
				m_textFieldContainer.width = 480.0;
				m_textFieldContainer.height = 480.0;
				m_textFieldContainer.name = "textfieldContainer";
				addChild(m_textFieldContainer);
				
				// Always make sure we have at least one text input to manipulate.
				AddTextFieldAtIndex(-1);
				
				// The panel is widened to 640 after the 480-wide container is added, and its
				// bounds are invalidated afterwards.
				width = 640.0;
				InvalidateBounds(false);
			}
		}
		
		public virtual void SetSelectedIndex(int idx)
		{
			m_selectedIndex = idx;
		}
		
		public virtual int GetSelectedIndex()
		{
			return m_selectedIndex;
		}
		
		public virtual void SetFont(string fntName)
		{
			m_currentFont = fntName;
			
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				// Each label gets the current font and size together, so SetFont keeps the last
				// size and SetFontSize keeps the last font.
				textPrim.SetFont(m_currentFont, m_currentFontSize, true);
			}
			
			ForceReRender();
		}
		
		public virtual void SetFontSize(int szPts)
		{
			m_currentFontSize = szPts;
			
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				textPrim.SetFont(m_currentFont, m_currentFontSize, true);
			}
			
			ForceReRender();
		}
		
		public virtual double GetSelectedTextXOffset()
		{
			double val = 0.0;
			
			// Getters check range and null; the matching setters below check the range.
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{

				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				
				val = prim.x;
			}
			
			return val;
		}
		
		public virtual double GetSelectedTextYOffset()
		{
			double val = 0.0;
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				
				// Reports the offset from TEXT_FIELD_Y_POS, so a label at y 200 reports 10.
				val = prim.y - TEXT_FIELD_Y_POS;
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldOffset(double xPos, double yPos)
		{
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				
				prim.x = xPos;
				
				prim.y = yPos + TEXT_FIELD_Y_POS;
			}
			
			// Requeues every label for rendering even when no label is selected.
			ForceReRender();
		}
		
		public virtual string GetSelectedTextFieldColorAsString()
		{
			string val = "FFFFFF";
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{ 
				
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				uint color = prim.color.PackBGRA();
				// toString(16) gives hex digits without zero padding, and when more than six
				// remain the first two are cut off. Example: 0xFF112233 becomes ff112233, then
				// 112233, while 0x0000FF stays ff.
				val = Extensions.toString (color, 16);
				if(String.get_length(val) > 6)
					val = String.substr(val, 2.0, int.MaxValue);
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldFontColor(uint color)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				// The colour is written into the label's existing color object through UnpackBGR;
				// the getter above reads it back with PackBGRA.
				prim.color.UnpackBGR(color);
			}
			
			ForceReRender();
		}
		
		public virtual string GetSelectedTextFieldGlowColorAsString()
		{
			string val = "000000";
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				uint color = prim.glowColor;
				// Same hex formatting as the font colour getter; 000000 is returned when nothing
				// is selected.
				val = Extensions.toString(color, 16);
				if(String.get_length(val) > 6)
					val = String.substr(val, 2.0, int.MaxValue);
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldGlowColor(uint color)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.glowColor = color;
			}
			
			ForceReRender();
		}
		
		public virtual double GetSelectedTextFieldGlowStrength()
		{
			double val = 0.0;
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				val = prim.glowStrength;
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldGlowStrength(double val)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.glowStrength = val;
			}
			
			ForceReRender();
		}
		
		public virtual bool GetSelectedTextFieldGlowIsOutline()
		{
			bool val = false;
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{ 
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				val = prim.glowIsOutline;
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldGlowIsOutline(bool val)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.glowIsOutline = val;
			}
			
			ForceReRender();
		}
		
		public virtual string GetSelectedTextFieldShadowColorAsString()
		{
			string val = "000000";
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				uint color = prim.shadowColor;
				val = Extensions.toString(color, 16);
				if(String.get_length(val) > 6)
					val = String.substr(val, 2.0, int.MaxValue);
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldShadowColor(uint color)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.shadowColor = color;
			}
			
			ForceReRender();
		}
		
		public virtual double GetSelectedTextFieldShadowBlur()
		{
			double val = 0.0;
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				val = prim.shadowBlur;
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldShadowBlur(double val)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.shadowBlur = val;
			}
			
			ForceReRender();
		}
		
		public virtual Point GetSelectedTextFieldShadowOffset()
		{
			Point val = new Point(0.0, 0.0);
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{ 
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				// The coordinates are copied into a new Point, so changing the result does not
				// move the label's shadow.
				val.setTo(prim.shadowOffset.x, prim.shadowOffset.y);
				
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldShadowOffset(Point p)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				// Copies p into the label's own shadowOffset point, so the caller keeps p, and
				// then invalidates the label's bounds.
				prim.shadowOffset.setTo(p.x, p.y);
				prim.InvalidateBounds(false);
				
			}
			
			ForceReRender();
		}
		
		public virtual double GetSelectedTextFieldShadowAlpha()
		{
			double val = 0.0;
			
			if(m_selectedIndex >= 0 && m_textFields != null && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				val = prim.shadowAlpha;
			}
			
			return val;
		}
		
		public virtual void SetSelectedTextFieldShadowAlpha(double val)
		{
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.shadowAlpha = val;
			}
			
			ForceReRender();
		}
		
		public virtual void SetBackgroundVisible(bool value)
		{
			// Does nothing if the skin had no background part of type RxShape.
			if(m_background != null)
			{
				m_background.visible = value;
			}
		}
		
		public virtual void SetBackgroundColor(uint color)
		{
			if(m_background != null)
			{
				m_background.SetColorFromRGB(color);
			}
		}
		
		public virtual void SetSampleText(string value)
		{
			// Changes only the existing labels; m_currentText keeps its value, so labels added
			// later still show the initial sample text.
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				textPrim.text = value;
			}
		}
		
		public virtual void SetSmoothingValue(double value)
		{
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				textPrim.RefreshSmoothingFactor();
			}
		}
		
		private void ForceReRender()
		{
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				textPrim.ForceRequeueForRenderer();
			}
		}
		
		public virtual void SetSelectedTextOffset(double sx, double sy)
		{
			// Unlike the other selected-label setters, this one neither adds TEXT_FIELD_Y_POS nor
			// requeues labels for rendering: sx becomes the horizontal scale and sy the raw y.
			if(m_selectedIndex >= 0 && m_selectedIndex < (int)m_textFields.length)
			{
				RxTextLabelPrimitive prim = m_textFields[m_selectedIndex];
				prim.scaleX = sx;
				prim.y = sy;
			}
		}
		
		public virtual void AddTextFieldAtIndex(int idx)
		{
			// At MAX_TEXT_FIELDS labels (two), the call does nothing.
			if(m_textFields.length >= MAX_TEXT_FIELDS)
			{
				return;
			}
			
			RxTextLabelPrimitive testTextPrim = new RxTextLabelPrimitive();
			// The index goes into the name, so the default call from OnChildrenCreated names the
			// label testlabel-1.
			testTextPrim.name = "testlabel" + idx;
			testTextPrim.SetFont(m_currentFont, m_currentFontSize, true);
			testTextPrim.x = 0.0;
			testTextPrim.y = TEXT_FIELD_Y_POS;
			testTextPrim.width = 480.0;
			testTextPrim.height = 100.0;
			testTextPrim.SetColor(1.0, 1.0, 1.0, 1.0);
			testTextPrim.alignment = "center";
			testTextPrim.text = m_currentText;
			
			// A non-negative index places the label at that child position in the container; a
			// negative one appends it as the last child.
			if(idx >= 0)
			{
				m_textFieldContainer.addChildAt(testTextPrim, idx);
			}
			else
			{
				m_textFieldContainer.addChild(testTextPrim);
			}
			
			// An index at or past the list end appends; a negative index is clamped to 0 and
			// inserts at the front of the list. Example: with one label, idx 1 pushes the new one
			// second, while idx -1 puts it first in the list even though it was added last to the
			// container.
			if(idx >= (int)m_textFields.length)
			{
				m_textFields.push(testTextPrim);
			}
			else
			{
				if (idx < 0) idx = 0;
				m_textFields.splice(idx, 0, new RxTextLabelPrimitive[]{testTextPrim});
			}
		}
		
		public virtual void RemoveTextFieldAtIndex(int idx)
		{
			// Out-of-range indices are ignored; otherwise the label is detached from the container
			// and dropped from the list, and m_selectedIndex is left unchanged.
			if(idx < (int)m_textFields.length && idx >= 0)
			{
				RxTextLabelPrimitive textField = m_textFields[idx];
				textField.removeFromParent();
				m_textFields.splice(idx, 1);
			}
		}
		
		public virtual int GetNumTextFields()
		{
			return (int)(m_textFields.length);	
		}
		
		
		private string GetFontName()
		{
			string fontName = null;
			// Scans every row of the font types table and keeps the xflFont of the last row whose
			// fontType matches m_currentFont, or Not Found when no row matches.
			int numRows = RxGlobalAssets.s_fontTypesCSV.rows;
 
			for(int idx = 0; idx < numRows; idx++)
			{
				dynamic rowObj = RxGlobalAssets.s_fontTypesCSV.GetRowAsObject(idx);
				if(rowObj.fontType == m_currentFont)
				{
						fontName = rowObj.xflFont;
				}
			}
			
			if(fontName == null)
			{
				fontName = "Not Found";
			}
			
			return fontName;
		}
		
		
		public virtual void PrintDataAsFlashFilters()
		{
			string hexColor = string.Empty;
			// Text fields are numbered from 1 in the log.
			int idx = 1;
			
			string output = "\nFont Size: " + m_currentFontSize + "\nFont: " + GetFontName();
			foreach (RxTextLabelPrimitive textPrim in m_textFields)
			{
				
				output += "\nText Field #" + idx + 
					"\n\tx:" + textPrim.x + 
						"\n\ty:" + (textPrim.y - TEXT_FIELD_Y_POS) + 
						"\n\tfilters:";
				
				//GLOW
				if(textPrim.glowStrength != 0.0)
				{
					// A glow is logged only when its strength is non-zero; blur is strength times
					// 10, so 0.5 gives 5, strength is always logged as 500 percent, and outline
					// glows report LOW quality, others MEDIUM.
					output += "\n\t\tGlow:";
					
					output += "\n\t\t\tblurX: " + (textPrim.glowStrength * 10.0);
					output += "\n\t\t\tblurY: " + (textPrim.glowStrength * 10.0);
					
					// Uses glowColor for the logged glow colour.
					uint color = textPrim.glowColor;
					hexColor = Extensions.toString(color, 16);
					if(String.get_length(hexColor) > 6)
						hexColor = String.substr(hexColor, 2.0, int.MaxValue);
					
					output += "\n\t\t\tcolor: #" + hexColor;
					output += "\n\t\t\tstrength: 500%";
					output += "\n\t\t\tquality: " + ((textPrim.glowIsOutline) ? "LOW" : "MEDIUM");
					
				}
				
				
				//SHADOW
				if(textPrim.shadowAlpha != 0.0)
				{
					// A shadow is logged only when its alpha is non-zero, and its strength is
					// alpha as a percent, so 0.6 gives 60%.
					hexColor = Extensions.toString(textPrim.shadowColor, 16);
					if(String.get_length(hexColor) > 6)
						hexColor = String.substr(hexColor, 2.0, int.MaxValue);
					
					Point p = textPrim.shadowOffset;
					double ang = 0.0;
					double dist = 0;
					// Offsets on an axis map to fixed angles with y pointing down: (0,5) gives 270
					// degrees at distance 5, (0,-5) gives 90, (-4,0) gives 180 and (4,0) gives 0.
					// A zero or NaN x takes this first branch, so (0,0) logs 90 degrees at
					// distance 0.
					if(p.x == 0.0 || isNaN_fn.isNaN(p.x))
					{
						dist = Math.abs(p.y);
						ang = p.y > 0.0 ? 270.0 : 90.0;
					}
					else if(p.y == 0.0 || isNaN_fn.isNaN(p.y))
					{
						dist = Math.abs(p.x);
						ang = p.x < 0.0 ? 180.0 : 0.0;
					}
					else
					{
						// The angle uses the same y-down convention as the axis cases and lies in
						// 0..360 degrees. Example: offset (3,4) gives about 306.87 degrees and distance 5.
						double rads = System.Math.Atan2(-p.y, p.x);
						ang = 180.0 * rads / System.Math.PI;
						if(ang < 0.0) ang += 360.0;
						dist = System.Math.Sqrt(p.x * p.x + p.y * p.y);
					}
					
					output += "\n\t\tDrop Shadow:";
					output += "\n\t\t\tblurX: " + textPrim.shadowBlur * 10.0;
					output += "\n\t\t\tblurY: " + textPrim.shadowBlur * 10.0;
					output += "\n\t\t\tcolor: #" + hexColor;
					output += "\n\t\t\tstrength: " + (textPrim.shadowAlpha * 100.0)+ "%";
					output += "\n\t\t\tangle: " + ang + " deg";
					output += "\n\t\t\tdist: " + dist + " px";
					
				}
				
				idx++;
			}
			
			
			// The whole report goes out as a single RxLog.Info call.
			RxLog.Info(output);
		}
	}
}
