/*
 * Tooltip panel that fills a title label and a description label from a plain string or from a
 * dynamic object's properties, then sizes a background and an arrow around them. Skin parts are
 * captured into fields as the skin is built. SetData, SetTitleId, SetTitleFont and SetMessageId
 * each queue themselves with their arguments through an init callback until children exist, and
 * replay once they do. LayoutChildren stacks the content, stretches the background to it plus
 * padding, centres the arrow below and reports the measured size, and a container resize
 * invalidates bounds so this is redone.
 */
using engine.resource;
using flash.display;
using flash.events;
using flash.geom;
using game.actor;
using game.ui3d.core;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;
using engine.math;
using Array = _root.Array;

namespace game.ui3d.controls
{
	public class RxTooltip : RxTooltipBase
	{
		//======================================
		// INSTANCE PROPERTIES
		//======================================
		protected RxBitmap m_background;
		protected RxTextLabel m_titleField;
		protected RxTextLabel m_descriptionField;
		protected RxUI3DElement m_container;
		protected RxBitmap m_arrow;

		/// <summary>
		/// Lower bound for each label's maxWidth: a label gets the larger of its skin width and
		/// this value, so a 180-wide skin label gets 240 and a 300-wide one keeps 300.
		/// </summary>
		protected double m_maxFieldWidth = 240;
		/// <summary>
		/// LayoutChildren adds only the right and bottom values; left and top are stored by
		/// SetPadding.
		/// </summary>
		protected double m_paddingLeft = 5;
		protected double m_paddingTop = 5;
		protected double m_paddingRight = 5;
		protected double m_paddingBottom = 5;

		//======================================
		// CONSTRUCTOR
		//======================================
		public RxTooltip(string xflFileName = "tooltips", string symbolName = "basicTooltip", bool preloadBitmaps = false) : base(xflFileName, symbolName, preloadBitmaps)
		{
		}
		
		/// <summary>
		/// Calls the base first so inherited parts still register, then binds each named skin
		/// element to its field, running that element's setup when it arrives.
		/// </summary>
		protected override void RegisterSkinParts()
		{
			base.RegisterSkinParts();
			DefineSkinPart("background", true, new Action<RxBitmap>((RxBitmap element) =>
			{
				m_background = element;
				// Turns mouse input back on for the background, although the base constructor
				// disables it on the tooltip itself.
				m_background.mouseEnabled = true;
			}));
			DefineSkinPart("container", true, new Action<RxUI3DElement>((RxUI3DElement element) =>
			{
				m_container = element;
				// The last argument makes this a weak-reference listener, so the container does
				// not keep the tooltip alive.
				m_container.addEventListener("resize", new Action<Event>(OnContainerResized), false, 0, true);
			}));
			DefineSkinPart("arrow", true, new Action<RxUI3DElement>((RxUI3DElement element) =>
			{
				// The as cast leaves m_arrow null when the arrow element is not a bitmap, and
				// LayoutChildren then skips the arrow.
				m_arrow = element as RxBitmap;
			}));
			DefineSkinPart("titleField", true, new Action<RxTextLabel>((RxTextLabel element) =>
			{
				m_titleField = element;
				// Clears the label's starting text so only content set later is shown.
				m_titleField.text = null;
				m_titleField.maxWidth = RxMath.MaxNumber(m_titleField.width, m_maxFieldWidth);
				m_titleField.multiline = true;
				m_titleField.useHTMLText = true;
			}));
			DefineSkinPart("descriptionField", true, new Action<RxTextLabel>((RxTextLabel element) =>
			{
				m_descriptionField = element;
				m_descriptionField.text = null;
				m_descriptionField.maxWidth = RxMath.MaxNumber(m_descriptionField.width, m_maxFieldWidth);
				m_descriptionField.useHTMLText = true;
			}));
		}
		
		/// <summary>
		/// Falsy data such as null clears both labels, a string becomes the title locale id, and
		/// any other object is read by property name.
		/// </summary>
		public override void SetData(object data)
		{
			bool hasProp;
			
			if (m_childrenCreated)
			{
				if (!PSConverter.ToBoolean(data))
				{
					SetTitleId(null);
					SetMessageId(null);
				}
				
				else if (data is string)
					SetTitleId(PSConverter.ToString(data));
				
				else
				{
					// Read once and applied to both labels, so a single useHtmlText value sets
					// HTML mode for the title and the description alike.
					hasProp = HasProp(data, "useHtmlText");

					// set title
					if (m_titleField != null)
					{
						// a TooltipContent
						if (hasProp)
							m_titleField.useHTMLText = GetProp("useHtmlText").GetMemberImplicitToBoolean(data);
						
						// Title sources are tried in the order titleId, localeId, text, htmlText
						// and only the first present one is used; an object with both titleId and
						// text shows the titleId.
						if (HasProp(data, "titleId"))
							SetTitleId(GetProp("titleId").GetMemberToString(data), GetParams(data, "titleParams"));
						
						// a LocaleContent
						else if (HasProp(data, "localeId"))
							SetTitleId(GetProp("localeId").GetMemberToString(data), GetParams(data, "localeParams"));

						// a TextContent
						else if (HasProp(data, "text"))
							m_titleField.SetText(GetProp("text").GetMemberToString(data));
						
						// an HtmlTextContent
						else if (HasProp(data, "htmlText"))
							m_titleField.SetText(GetProp("htmlText").GetMemberToString(data));
						
						// additional properties
						if (HasProp(data, "width"))
							m_titleField.width = GetProp("width").GetMemberToNumber(data);
						// These properties are independent of each other and of which title source
						// was used, and each is applied only when present.
						if (HasProp(data, "maxLines"))
							m_titleField.SetMaxLines(GetProp("maxLines").GetMemberToInt(data), true);
						if (HasProp(data, "maxWidth"))
							m_titleField.maxWidth = GetProp("maxWidth").GetMemberToNumber(data);
						if (HasProp(data, "minWidth"))
							m_titleField.minWidth = GetProp("minWidth").GetMemberToNumber(data);
						if (HasProp(data, "multiline"))
							m_titleField.multiline = GetProp("multiline").GetMemberImplicitToBoolean(data);
						if (HasProp(data, "alignment"))
							m_titleField.alignment = GetProp("alignment").GetMemberImplicitToString(data);
					}

					// set description
					if (m_descriptionField != null)
					{
						if (hasProp)
							m_descriptionField.useHTMLText = GetProp("useHtmlText").GetMemberImplicitToBoolean(data);

						// The description has only this locale-id source, with no plain-text
						// fallback.
						if (HasProp(data, "descriptionId"))
							 SetMessageId(GetProp("descriptionId").GetMemberToString(data), GetParams(data, "descriptionParams"));
						
						// The same width and multiline values that were applied to the title are
						// applied here too.
						if (HasProp(data, "width"))
							m_descriptionField.width = GetProp("width").GetMemberToNumber(data);
						if (HasProp(data, "multiline"))
							m_descriptionField.multiline = GetProp("multiline").GetMemberImplicitToBoolean(data);
					}
				}
			}
			
			else
				AddInternalInitCallback(new Action<object>(SetData), PlayScript.Support.CreateArgumentsArray(new Action<object>(SetData), new object[] { data }));
		}
		
		/// <summary>
		/// Passes the id and optional params to the title label and invalidates display state; with
		/// no title skin part it does nothing.
		/// </summary>
		public virtual void SetTitleId(string value, Array @params=null)
		{
			if (m_childrenCreated)
			{
				if (m_titleField != null)
				{
					m_titleField.SetLocaleId(value, @params, false);
					InvalidateDisplayState();
				}
			}
			
			else
				AddInternalInitCallback(new Action<string, Array>(SetTitleId), PlayScript.Support.CreateArgumentsArray(new Action<string, Array>(SetTitleId), new object[] { value, @params }));
		}

		/// <summary>
		/// Queued until children exist, like the other setters; then applies the font and the
		/// colour to the title label.
		/// </summary>
		public virtual void SetTitleFont(string fontName, uint color)
		{
			if (m_childrenCreated)
			{
				m_titleField.SetFont(fontName, 14, true);
				m_titleField.fontColor = color;
			}
			
			else
				AddInternalInitCallback(new Action<string, uint>(SetTitleFont), PlayScript.Support.CreateArgumentsArray(new Action<string, uint>(SetTitleFont), new object[] { fontName, color }));
		}

		public virtual void SetMessageId(string value, Array @params=null)
		{
			if (m_childrenCreated)
			{
				if (m_descriptionField != null)
				{
					m_descriptionField.SetLocaleId(value, @params, false);
					InvalidateDisplayState();
				}
			}
			
			else
				AddInternalInitCallback(new Action<string, Array>(SetMessageId), PlayScript.Support.CreateArgumentsArray(new Action<string, Array>(SetMessageId), new object[] { value, @params }));
		}

		/// <summary>
		/// Only stores the values, so new padding takes effect at the next layout; note the
		/// parameter order is left, right, top, bottom.
		/// </summary>
		public virtual void SetPadding(double paddingLeft, double paddingRight, double paddingTop, double paddingBottom)
		{
			m_paddingLeft = paddingLeft;
			m_paddingTop = paddingTop;
			m_paddingBottom = paddingBottom;
			m_paddingRight = paddingRight;
		}

		protected override void LayoutChildren()
		{
			// y tracks the running bottom and rightEdge the widest right edge; both start at 0, so
			// absent parts add nothing.
			double y = 0;
			double rightEdge = 0;
			
			if (m_container != null)
			{
				// When a container exists its bounds stand for the whole content, and the labels
				// are not repositioned here.
				y = m_container.bottom;
				rightEdge = m_container.right;
			}
			
			else
			{
				if (m_titleField != null)
				{
					y = m_titleField.bottom;
					rightEdge = m_titleField.right;
				}

				if (m_descriptionField != null)
				{
					// Places the description directly under the title, or at y 0 when there is no
					// title field.
					m_descriptionField.y = y;
					y = m_descriptionField.bottom;
					rightEdge = RxMath.MaxNumber(rightEdge, m_descriptionField.right);
				}
			}
			
			// resize background
			if (m_background != null)
			{
				// Stretches from the background's own origin to the content edge plus padding;
				// with x 0 and rightEdge 240, width is 240 + 5 - 0 = 245.
				m_background.width = rightEdge + m_paddingRight - m_background.x;
				m_background.height = y + m_paddingBottom - m_background.y;
				
				// use actual bounds of background
				// for further layout below
				rightEdge = m_background.right;
				y = m_background.bottom;
			}
			
			// position arrow
			if (m_arrow != null)
			{
				// Centres the arrow across 0 to rightEdge: rightEdge 245 and arrow width 20 give x
				// 112.5, with its top at the current bottom.
				m_arrow.x = (rightEdge - m_arrow.width) / 2;
				m_arrow.y = y;
				y = m_arrow.bottom;
			}
			
			// update measured sizes
			m_measuredWidth = rightEdge;
			m_measuredHeight = y;
		}
		
		protected virtual void OnContainerResized(Event @event)
		{
			// Marks bounds invalid when the container reports a resize.
			InvalidateBounds(false);
		}

		private static bool HasProp(object data, string name)
		{
			// Checks own properties only, through the PlayScript dynamic runtime.
			return PlayScript.Dynamic.hasOwnProperty(data, name);
		}

		private static PSGetMember GetProp(string name)
		{
			// Builds a fresh member getter on every lookup.
			return new PSGetMember(name);
		}

		private static Array GetParams(object data, string name)
		{
			// A missing property yields null params.
			object value = HasProp(data, name) ? GetProp(name).GetMemberToUntyped(data) : null;
			return (Array)PSConverter.UntypedToObject(value);
		}
	}
}
