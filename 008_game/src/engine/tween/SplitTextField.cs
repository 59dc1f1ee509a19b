/*
 * A sprite that takes a text field's place in the display list and shows its text as separate text
 * fields, one per character, word or line. The static split method walks each line of the source
 * and builds the pieces. Each piece gets a fixed set of display properties and its own characters'
 * formats, and is placed where that text sat. The pieces go into a container and the source is
 * removed from its parent. Setting the source, split type or either offset calls update, which
 * clears old pieces, swaps this sprite into the source's slot, copies its transform and splits
 * into itself.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

using Dynamic = PlayScript.Dynamic;
using Array = _root.Array;
using Array_fn = _root.Array_fn;

using flash.display;
using flash.events;
using flash.geom;
using flash.text;
using flash._classes;

namespace engine.tween
{
	public class SplitTextField : Sprite
	{
		/// <summary>
		/// Copied from the source onto every piece; selectable is then forced to false.
		/// </summary>
		private static readonly Array _propNames = Array_fn.Array("embedFonts", "alpha", "antiAliasType", "blendMode", "filters", "focusRect", "gridFitType", "mouseEnabled", "sharpness", "selectable", "textColor", "thickness");
		
		public const  string TYPE_CHARACTERS = "characters";
		public const  string TYPE_WORDS      = "words";
		public const  string TYPE_LINES      = "lines";
		
		public       Array   textFields;
		
		private      string  _splitType;
		
		private      TextField _source;
		private      double    _regOffsetX = double.NaN;
		private      double    _regOffsetY = double.NaN;
		
		
		/// <summary>
		/// With a source given, the split happens at once; without one, nothing is built until
		/// source is set.
		/// </summary>
		public         SplitTextField(TextField source = null, string splitType = TYPE_CHARACTERS, double regOffsetX = 0.0, double regOffsetY = 0.0) {
			_source     = source;
			_splitType  = splitType;
			_regOffsetX = regOffsetX;
			_regOffsetY = regOffsetY;
			
			this.mouseChildren = false;
			
			textFields  = Array_fn.Array();
			if(source != null)
			{
				update();
			}
		}
		public virtual TextField source
		{
			get {return _source;}
			set {
				_source = value;
				update();
			}
		}
		
		public virtual string splitType
		{
			get {return _splitType;}
			set {
				_splitType = value;
				update();
			}
		}
		
		public virtual double regOffsetX
		{
			get {return _regOffsetX;}
			set {
				_regOffsetX = value;
				update();
			}
		}
		public virtual double regOffsetY
		{
			get {return _regOffsetY;}
			set {
				_regOffsetY = value;
				update();
			}
		}
		
		
		/// <summary>
		/// True swaps this sprite into the source's slot in the parent, false puts the source back;
		/// without a source, nothing happens.
		/// </summary>
		public virtual bool activated
		{
			get
			{
				return this.parent != null;
			}
			set {
				if(_source == null)
					return;
				
				if(_source.parent != null && value != false)
				{
					_source.parent.addChildAt(this, _source.parent.getChildIndex(_source));
					_source.parent.removeChild(_source);
				}
				else if(this.parent != null && value != true)
				{
					this.parent.addChildAt(_source, this.parent.getChildIndex(this));
					this.parent.removeChild(this);
				}
			}
		}
		
		
		/// <summary>
		/// Pieces are inserted at the source's index in its own parent, or at the end of any other
		/// container.
		/// </summary>
		public static Array split(TextField source, string spitType = TYPE_CHARACTERS, DisplayObjectContainer container = null, Point offset = null)
		{
			if(container == null) container = source.parent;
			if(offset    == null) offset    = new Point(0, 0);
			
			uint index  = (uint)(container != source.parent ? container.numChildren : source.parent.getChildIndex(source));
			Array values;
			uint i = 0;
			
			source.appendText("");
			uint lineCount = (uint)source.numLines;
			var bounds = source.getBounds(source);
			double y = bounds.y + offset.y;
			Array fields = Array_fn.Array();
			TextFormat format;
			TextField field;
			double  x;
			var len = lineCount;
			for(uint j=0; j<len; j++)
			{
				string lineText = source.getLineText((int)j);
				uint   length;
				uint   startIndex = (uint)source.getLineOffset((int)j);
				var    metrics    = source.getLineMetrics((int)j);
				
				// Skips a line whose offset is at or past the end of the text, such as an empty
				// last line.
				if(source.text.Length <= startIndex) continue;
				
				format = source.getTextFormat((int)startIndex, (int)(startIndex+1));
				if(format.align == TextFormatAlign.LEFT)
				{
					x = bounds.x + offset.x;
				}
				else if(format.align == TextFormatAlign.CENTER)
				{
					x = bounds.x + offset.x - 2 + (source.width-metrics.width)*0.5;
				}
				else
				{
					x = bounds.x + offset.x - 4 + (source.width-metrics.width);
				}
				
				if(spitType == TYPE_CHARACTERS)
				{
					 values = _root.String.split(lineText, "", int.MaxValue);
				}
				else if(spitType == TYPE_WORDS)
				{
					 // Joining with "~#$ ~#$" and splitting on "~#$" keeps each space as its own
					 // piece: "a b" becomes "a", " ", "b". Double spaces leave empty pieces, which
					 // are skipped below.
					 values = _root.String.split(_root.String.split(lineText, " ", int.MaxValue).join("~#$ ~#$"), "~#$", int.MaxValue);
				}
				else
				{
					values = Array_fn.Array(lineText);
				}
				
				length = values.length;
				for(int n = 0;n < length;n++)
				{
					if(values[n].length == 0) continue;
					
					field = new TextField();
					for(int num = (int)_propNames.length;num-- != 0;)
					{
						((dynamic)field)[_propNames[num]] = ((dynamic)source)[_propNames[num]];
					}
					field.autoSize = TextFieldAutoSize.LEFT;
					field.wordWrap = false;
					field.multiline = false;
					field.selectable = false;
					field.text = values[n];
					uint j2 = values[n].length;
					// startIndex moves through the source one character at a time, so each piece
					// takes its own characters' formats. Align and leading are reset so the
					// piece's own layout does not shift the text.
					for(int i2 = 0;i2 < j2;i2++)
					{
						format = source.getTextFormat((int)startIndex, (int)(startIndex+1));
						startIndex++;
						format.align = TextFormatAlign.LEFT;
						format.leading = 0;
						field.defaultTextFormat = format;
						field.setTextFormat(format, i2, i2+1);
					}
					
					field.x = x;
					field.y = y;
					// Moves the piece down by the difference in ascent, so its baseline matches
					// the source line.
					double sa = metrics.ascent - field.getLineMetrics(0).ascent;
					if(PSConverter.ToBoolean(sa)) field.y += sa;
					// x advances even for dropped spaces, so the gap a space filled is kept.
					x += field.textWidth;
					
					// A plain space is dropped unless it is underlined, since the underline must
					// stay visible.
					if(values[n] != " " || PSConverter.ToBoolean(format.underline))
					{
						fields[i++] = field;
					}
				}
				
				y += metrics.height;
			}
			
			
			len = (uint)fields.length;
			// Inserting from last to first at one index leaves the pieces in text order, with the
			// first piece lowest.
			while(len-- != 0)
			{
				container.addChildAt((TextField)fields[len], (int)index);
			}
			
			if(source.parent != null)
			{
				source.parent.removeChild(source);
			}
			
			return fields;
		}
		
		public virtual void activate()
		{
			activated = true;
		}
		
		public virtual void deactivate()
		{
			activated = false;
		}
		
		/// <summary>
		/// Puts the source back in its slot before dropping the pieces and the reference.
		/// </summary>
		public virtual void destroy()
		{
			activated = false;
			clear();
			_source = null;
		}
		
		/// <summary>
		/// A nonzero registration offset moves this sprite's origin to that point in the source's
		/// space, and the pieces are shifted by its negative. The text thus stays where it was
		/// while the sprite rotates and scales about the offset. For example, with an offset of
		/// (10, 5) on an untransformed source, the sprite sits at (10, 5) and the pieces at (-10,
		/// -5).
		/// </summary>
		private void update()
		{
			clear();
			if(_source == null) return;
			
			DisplayObjectContainer parent;
			if(_source.parent != null)
			{
				parent = _source.parent;
				parent.addChildAt(this, parent.getChildIndex(_source));
				parent.removeChild(_source);
			}
			
			Matrix m = _source.transform.matrix;
			if(_regOffsetX != 0 || _regOffsetY != 0)
			{
				Point p = m.transformPoint(new Point(_regOffsetX, _regOffsetY));
				m.tx = p.x;
				m.ty = p.y;
			}
			
			this.transform.matrix = m;
			
			textFields = split(_source, _splitType, this, new Point(-_regOffsetX, -_regOffsetY));
		}
		
		private void clear()
		{
			int numTextFields = (int)textFields.length;
			while(--numTextFields > -1) this.removeChild((DisplayObject)textFields[numTextFields]);
			textFields = Array_fn.Array();
		}
		
	}
}
