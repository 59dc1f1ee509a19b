/*
 * Wraps a set of RxTextLabel children so they act as one label. Setters and mutating methods pass
 * each value to every child. Getters read from the first child and fall back to null, 0, false or
 * left alignment when there are no children. Width and height convert between the group's scale
 * and the children's. The z sort layer is stored on the group, so labels added later pick up the
 * same layer.
 */
using _root;
using flash.display;
using flash.events;
using flash.geom;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;
using game.ui3d.core;
using engine.core;
using game.ui3d.graphics;

#pragma warning disable 109
namespace game.ui3d.controls{	
	/// <summary>
	/// RxTextLabel has no children.  When you add an RxTextLabel to
	/// an RxTextLabelGroup, the RxTextLabel is added to an RxUI3DElement
	/// that is a parent of the RxTextLabelGroup.
	/// </summary>
	public class RxTextLabelGroup : RxTextLabel
	{
		public RxTextLabelGroup():base(){}
		
		public override string text
		{
			get
			{
				// Reading text assumes all children show the same string, so only the first child
				// is consulted.
				if(m_children == null || m_children.length <= 0)
				{
					return null;
				}
				return (m_children[0] as RxTextLabel).text;
			}
			set
			{
				SetText( value );
			}
		}
		
		
		public override string htmlText
		{
			set
			{
				foreach(var child in m_children)
				{
					// The cast cannot fail for children added through addChildAt, which only
					// admits RxTextLabel instances.
					var label = (RxTextLabel)child;
					label.htmlText = value;
				}
			}
		}
		
		
		public override bool useHTMLText
		{
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.useHTMLText = value;
				}
			}
		}
		
		
		public override string alignment
		{
			get
			{
				if(m_children != null && m_children.length > 0)
				{
					return (m_children[0] as RxTextLabel).alignment;
				}
				// With no children this reports left, while the base label always reports center.
				return RxTextLabel.ALIGN_LEFT;
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.alignment = value;
				}
			}
		}
		
		
		public override bool autoSize
		{
			get
			{
				// The short-circuit makes this false when there are no children, and only then is
				// the first child left unread.
				return (m_children != null && m_children.length > 0 && (m_children[0] as RxTextLabel).autoSize);
			}
		}
		
		
		public override bool multiline
		{
			get
			{
				return (m_children != null && m_children.length > 0 && (m_children[0] as RxTextLabel).multiline);
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.multiline = value;
				}
			}
		}
		
		
		public override bool wordWrap
		{
			get
			{
				return (m_children != null && m_children.length > 0 && (m_children[0] as RxTextLabel).wordWrap);
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.wordWrap = value;
				}
			}
		}
		
		
		public override int numLines
		{
			get
			{
				if(m_children != null && m_children.length > 0)
				{
					return (m_children[0] as RxTextLabel).numLines;
				}
				return 0;
			}
		}
		
		
		public override uint pointSize
		{
			get
			{
				if(m_children != null && m_children.length > 0)
				{
					return (m_children[0] as RxTextLabel).pointSize;
				}
				return 0;
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.pointSize = value;
				}
			}
		}
		
		
		public override double maxWidth
		{
			get
			{
				// The getter always reports 0, even though the setter forwards the value to every
				// child.
				return 0;
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.maxWidth = value;
				}
			}
		}
		
		
		public override double width
		{
			get
			{
				// Reports the first child's width in the group's scale: a child 100 wide at scaleX
				// 0.5 reads as 50.
				return PSConverter.ToNumber((m_children == null || m_children.length <= 0)? null : (object)(m_children[0].width * scaleX));
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					// Dividing by scaleX lets the child's width times the group scale equal the
					// requested value: asking for 50 at scaleX 0.5 gives each child 100.
					label.width = value / scaleX;
				}
			}
		}
		
		
		public override double height
		{
			get
			{
				// Same as width, using the first child's height and scaleY.
				return PSConverter.ToNumber((m_children == null || m_children.length <= 0)? null : (object)(m_children[0].height * scaleY));
			}
			
			set
			{
				foreach(var child in m_children)
				{
					var label = (RxTextLabel)child;
					label.height = value / scaleY;
				}
			}
		}
		
		public override void SetText(string value)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetText(value);
			}
		}
		
		
		/// <summary>
		/// The override declares no default for showFreeStringIfZero, so calls made through an
		/// RxTextLabelGroup reference must pass it.
		/// </summary>
		public override void SetTextToFormattedInt(int value, bool showFreeStringIfZero, int maxPossible = - 1, string customLocaleId = null)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetTextToFormattedInt(value, showFreeStringIfZero, maxPossible, customLocaleId);
			}
		}
		
		
		public override string GetLocaleId()
		{
			if(m_children != null && m_children.length > 0)
			{
				return (m_children[0] as RxTextLabel).GetLocaleId();
			}
			return null;
		}
		
		
		public override Array GetLocaleParams()
		{
			if(m_children != null && m_children.length > 0)
			{
				var label = m_children[0] as RxTextLabel;
				return label.GetLocaleParams();
			}
			return null;
		}
		
		
		/// <summary>
		/// localeId has no default here, unlike the base declaration, so calls typed as the group
		/// must supply it.
		/// </summary>
		public override void SetLocaleId(string localeId, Array localParams = null, bool force = false)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetLocaleId(localeId, localParams, force);
			}
		}
		
		
		public override void ToggleStrikethrough(bool value, uint lineColor = 0, double height = 2)
		{
			if(m_children != null && m_children.length > 0)
			{
				// Only the last child gets the strikethrough, and only when at least one child
				// exists.
				var label = m_children[m_children.length - 1] as RxTextLabel;
				label.ToggleStrikethrough(value, lineColor, height);
			}
		}
		
		
		public override bool IsEmpty()
		{
			// Only the first child is checked: the group is empty if it has no children or its
			// first child is empty.
			return (m_children == null || m_children.length <= 0 || (m_children[0] as RxTextLabel).IsEmpty());
		}
		
		///
		/// For RxTextLabelGroup - calls RefreshSmoothingFactor on each of the children
		public override void RefreshSmoothingFactor()
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.RefreshSmoothingFactor();
			}
		}
		
		
		
		public override void SetSizeFontToFit(bool value)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetSizeFontToFit(value);
			}
		}
		
		public override void SetMaxLines(int value, bool sizeFontToFit = false)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetMaxLines(value, sizeFontToFit);
			}
		}
		
		protected override void OnChildAdded(RxUI3DElement child, int index)
		{
			// The base handling runs first, then the new child takes the layer last stored by
			// SetZSortLayer.
			base.OnChildAdded(child, index);
			child.SetZSortLayer(m_zSortLayer);
		}
		
		public override void addChildAt(RxUI3DElement child, int index)
		{
			if( child is RxTextLabel )
			{
				// Only RxTextLabel children reach the base insertion.
				base.addChildAt(child, index);
			}
			else
			{
				// Rejected children are logged with the group's and the child's names and are not
				// added.
				RxLog.Error("Tried to add an non-text element to RxTextFieldGroup.", Object_fn.Object(new string[]{"name", "childName"}, new object[]{name, child.name}) );
				return ;
			}
		}
		
		
		public override RxUIRenderGroup GetRenderGroup()
		{
			// Render group comes from the first child; null when there are none.
			return ((m_children == null || m_children.length <= 0)? null : m_children[0].GetRenderGroup());
		}
		
		public override void SetRenderGroup(RxUIRenderGroup group, bool recurse)
		{
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetRenderGroup(group, recurse);
			}
		}
		
		
		public override void SetZSortLayer(int value)
		{
			// Stored before forwarding so that OnChildAdded can apply the same layer to children
			// added later.
			m_zSortLayer = value;
			foreach(var child in m_children)
			{
				var label = (RxTextLabel)child;
				label.SetZSortLayer(value);
			}
		}
	}
}
