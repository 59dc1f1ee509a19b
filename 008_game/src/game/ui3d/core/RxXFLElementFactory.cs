using System;
using System.Collections.Generic;
using System.Reflection;
using PlayScript;
using PlayScript.DynamicRuntime;
using engine.core;
using game.ui3d.controls;
using game.ui3d.layouts;
using game.ui3d.util;

namespace game.ui3d.core
{
	/// <summary>
	/// Builds the element for one child entry of an XFL json layer frame. The entry's "type3d", or
	/// else its "type", chooses the kind:
	///   "shape"  - an RxShape filled with "color" (0xRRGGBB);
	///   "text"   - an RxTextLabelPrimitive ("textType" "input" gives an RxTextInput) styled from
	///              "font", "size", "color", "align", "multiline", "wordWrap", "width", "height", "html" and filled
	///              from "localeId" or "text";
	///   "bitmap" - an RxBitmap showing "url", nine-sliced when "scale9Grid" is [left, top, width,
	///              height];
	///   "symbol" - a "componentClass" of "Bitmap" is a bitmap as above (the url may also come from
	///              the library symbol); otherwise the class comes from "componentClass" or from the
	///              parenthesised part of the symbol name, "(button)okButton" or
	///              "(game.ui3d.controls.RxBusyIndicator)busyIndicator", sized by "width" and "height" when
	///              the entry gives them. A symbol with neither class is a
	///              plain RxUI3DElement, whose named children stay skin parts of the element the
	///              file is loaded into.
	/// A data grid or element container also takes its layout from the entry: "layout" is
	/// "vertical" or "horizontal" (a linear layout), "verticalGrid", "horizontalGrid" or "simple",
	/// sized by "gridWidth", "gridHeight", "itemWidth", "itemHeight", "horizontalGap",
	/// "verticalGap", "align" and "sizeToContent". A data grid builds its cells as "cellClass",
	/// or the class named in "cellSymbol", from "cellXFL"/"cellSymbol" when given.
	/// Position, scale, alpha and the size of shapes and bitmaps are applied afterwards by
	/// RxUI3DElement.ParseFrameProperties; symbol children then build their own layers.
	/// </summary>
	public class RxXFLElementFactory : _root.Object
	{
		/// <summary>
		/// Short class names written in symbol names.
		/// </summary>
		private static readonly Dictionary<string, Type> s_aliases = new Dictionary<string, Type>
		{
			{ "button", typeof(RxButton) },
			{ "checkbox", typeof(RxCheckbox) },
			{ "menu", typeof(RxMenu) },
			{ "dropdown", typeof(RxDropdownMenu) },
			{ "collapsibleView", typeof(RxCollapsibleView) },
		};

		/// <summary>
		/// Resolved class names; null marks a name that matched no element class.
		/// </summary>
		private static readonly Dictionary<string, Type> s_resolvedTypes = new Dictionary<string, Type>();

		public RxXFLElementFactory()
		{
		}

		public static RxUI3DElement CreateElement(object childInfo, object symbolLibrary)
		{
			if (childInfo == null)
			{
				return null;
			}
			string type = GetString(childInfo, "type3d") ?? GetString(childInfo, "type");
			switch (type)
			{
				case "shape":
					return CreateShape(childInfo);
				case "text":
					return CreateText(childInfo);
				case "bitmap":
					return CreateBitmap(childInfo, null);
				case "symbol":
					return CreateSymbol(childInfo, symbolLibrary);
			}
			RxLog.Error("RxXFLElementFactory: unknown child type", _root.Object_fn.Object(
				new string[] { "type", "name" },
				new object[] { type, GetString(childInfo, "name") }));
			return null;
		}

		private static RxUI3DElement CreateShape(object childInfo)
		{
			RxShape shape = new RxShape();
			if (Has(childInfo, "color"))
			{
				shape.SetColorFromRGB(PSConverter.ToUInt(Get(childInfo, "color")));
			}
			return shape;
		}

		private static RxUI3DElement CreateText(object childInfo)
		{
			RxTextLabelPrimitive label = GetString(childInfo, "textType") == "input" ? new RxTextInput() : new RxTextLabelPrimitive();
			if (Has(childInfo, "font"))
			{
				int size = Has(childInfo, "size") ? PSConverter.ToInt(Get(childInfo, "size")) : 14;
				label.SetFont(GetString(childInfo, "font"), size, true);
			}
			if (Has(childInfo, "color"))
			{
				label.SetColorFromRGB(PSConverter.ToUInt(Get(childInfo, "color")));
			}
			if (Has(childInfo, "align"))
			{
				label.alignment = GetString(childInfo, "align");
			}
			if (Has(childInfo, "multiline"))
			{
				label.multiline = PSConverter.ToBoolean(Get(childInfo, "multiline"));
			}
			if (Has(childInfo, "wordWrap"))
			{
				label.wordWrap = PSConverter.ToBoolean(Get(childInfo, "wordWrap"));
			}
			if (Has(childInfo, "width"))
			{
				label.width = PSConverter.ToNumber(Get(childInfo, "width"));
			}
			if (Has(childInfo, "height"))
			{
				label.height = PSConverter.ToNumber(Get(childInfo, "height"));
			}
			if (Has(childInfo, "html"))
			{
				label.useHTMLText = PSConverter.ToBoolean(Get(childInfo, "html"));
			}
			if (Has(childInfo, "localeId"))
			{
				label.SetLocaleId(GetString(childInfo, "localeId"));
			}
			else if (Has(childInfo, "text"))
			{
				label.text = GetString(childInfo, "text");
			}
			return label;
		}

		private static RxUI3DElement CreateBitmap(object childInfo, object symbolInfo)
		{
			RxBitmap bitmap = new RxBitmap();
			object source = Has(childInfo, "url") || symbolInfo == null ? childInfo : symbolInfo;
			string url = GetString(source, "url");
			if (url != null)
			{
				_root.Array grid = Get(source, "scale9Grid") as _root.Array;
				if (grid != null && grid.length == 4)
				{
					bitmap.SetScale9Url(url, PSConverter.ToNumber(grid[0]), PSConverter.ToNumber(grid[1]), PSConverter.ToNumber(grid[2]), PSConverter.ToNumber(grid[3]), RxBitmap.SCALE9_TYPE_SCALE9);
				}
				else
				{
					bitmap.SetUrl(url);
				}
			}
			return bitmap;
		}

		private static RxUI3DElement CreateSymbol(object childInfo, object symbolLibrary)
		{
			string symbolName = GetString(childInfo, "symbolName");
			string componentClass = GetString(childInfo, "componentClass");
			if (componentClass == "Bitmap")
			{
				object symbolInfo = symbolName == null ? null : RxXFLUtils.GetSymbolInfoFromLibrary(symbolName, symbolLibrary);
				return CreateBitmap(childInfo, symbolInfo);
			}
			string className = componentClass;
			if (className == null && symbolName != null)
			{
				className = RxXFLElement.GetSymbolTypeFromSymbolName(symbolName);
			}
			Type type = null;
			if (className != null && className != "symbol")
			{
				type = ResolveType(className);
				if (type == null)
				{
					RxLog.Warning("RxXFLElementFactory: no element class for symbol", _root.Object_fn.Object(
						new string[] { "class", "symbol" },
						new object[] { className, symbolName }));
				}
			}
			if (type != null)
			{
				try
				{
					RxUI3DElement element = (RxUI3DElement)Support.DynamicNew(type, new object[0]);
					ConfigureLayoutProvider(element, childInfo);
					if (Has(childInfo, "width"))
					{
						element.width = PSConverter.ToNumber(Get(childInfo, "width"));
					}
					if (Has(childInfo, "height"))
					{
						element.height = PSConverter.ToNumber(Get(childInfo, "height"));
					}
					return element;
				}
				catch (Exception e)
				{
					// A class whose constructor needs arguments, or fails, is built as a plain
					// container so the rest of the layout still loads.
					RxLog.Error("RxXFLElementFactory: could not create element", _root.Object_fn.Object(
						new string[] { "class", "symbol", "error" },
						new object[] { type.FullName, symbolName, e.Message }));
				}
			}
			return new RxUI3DElement();
		}

		private static void ConfigureLayoutProvider(RxUI3DElement element, object childInfo)
		{
			RxDataGrid grid = element as RxDataGrid;
			RxUIElementContainer container = element as RxUIElementContainer;
			if (grid == null && container == null)
			{
				return;
			}
			RxLayoutBase layout = CreateLayout(childInfo);
			if (layout != null)
			{
				if (grid != null)
				{
					grid.SetLayout(layout);
				}
				else
				{
					container.SetLayout(layout);
				}
			}
			if (grid != null)
			{
				string cellSymbol = GetString(childInfo, "cellSymbol");
				string cellClass = GetString(childInfo, "cellClass");
				if (cellClass == null && cellSymbol != null)
				{
					cellClass = RxXFLElement.GetSymbolTypeFromSymbolName(cellSymbol);
				}
				if (cellClass != null || cellSymbol != null)
				{
					Type cellType = cellClass != null && cellClass != "symbol" ? ResolveType(cellClass) : null;
					// A cell without a class of its own is an RxXFLElement, which loads the cell
					// symbol.
					grid.SetListCellClass(cellType != null ? cellType : typeof(RxXFLElement));
					if (Has(childInfo, "cellXFL"))
					{
						grid.SetListCellXFLInfo(GetString(childInfo, "cellXFL"), cellSymbol);
					}
				}
			}
		}

		private static RxLayoutBase CreateLayout(object childInfo)
		{
			RxLayoutBase layout;
			switch (GetString(childInfo, "layout"))
			{
				case "vertical":
				case "horizontal":
					RxLinearLayout linear = new RxLinearLayout();
					linear.SetVerticalLayout(GetString(childInfo, "layout") == "vertical");
					if (Has(childInfo, "itemWidth") && Has(childInfo, "itemHeight"))
					{
						linear.SetItemSizes(GetNumber(childInfo, "itemWidth"), GetNumber(childInfo, "itemHeight"));
					}
					layout = linear;
					break;
				case "verticalGrid":
					RxVerticalGridLayout vertical = new RxVerticalGridLayout();
					if (Has(childInfo, "gridWidth")) vertical.SetGridWidth((int)GetNumber(childInfo, "gridWidth"));
					if (Has(childInfo, "gridHeight")) vertical.SetGridHeight((int)GetNumber(childInfo, "gridHeight"));
					if (Has(childInfo, "itemWidth")) vertical.SetItemWidth(GetNumber(childInfo, "itemWidth"));
					if (Has(childInfo, "itemHeight")) vertical.SetItemHeight((int)GetNumber(childInfo, "itemHeight"));
					layout = vertical;
					break;
				case "horizontalGrid":
					RxHorizontalGridLayout horizontal = new RxHorizontalGridLayout();
					if (Has(childInfo, "gridWidth")) horizontal.SetGridWidth((int)GetNumber(childInfo, "gridWidth"));
					if (Has(childInfo, "gridHeight")) horizontal.SetGridHeight((int)GetNumber(childInfo, "gridHeight"));
					if (Has(childInfo, "itemWidth")) horizontal.SetItemWidth(GetNumber(childInfo, "itemWidth"));
					if (Has(childInfo, "itemHeight")) horizontal.SetItemHeight((int)GetNumber(childInfo, "itemHeight"));
					layout = horizontal;
					break;
				case "simple":
					layout = new RxSimpleLayout();
					break;
				default:
					return null;
			}
			if (Has(childInfo, "horizontalGap"))
			{
				layout.SetHorizontalGap(GetNumber(childInfo, "horizontalGap"));
			}
			if (Has(childInfo, "verticalGap"))
			{
				layout.SetVerticalGap(GetNumber(childInfo, "verticalGap"));
			}
			if (Has(childInfo, "align"))
			{
				layout.align = GetString(childInfo, "align");
			}
			if (Has(childInfo, "sizeToContent"))
			{
				layout.SetSizeToContent(PSConverter.ToBoolean(Get(childInfo, "sizeToContent")));
			}
			return layout;
		}

		/// <summary>
		/// An alias, then a full class name, then the simple name alone among the element classes
		/// (symbols may name a class by an older package). Only RxUI3DElement classes count.
		/// </summary>
		private static Type ResolveType(string className)
		{
			Type type;
			if (s_resolvedTypes.TryGetValue(className, out type))
			{
				return type;
			}
			if (!s_aliases.TryGetValue(className, out type))
			{
				type = FindElementType(className);
			}
			s_resolvedTypes[className] = type;
			return type;
		}

		private static Type FindElementType(string className)
		{
			Assembly assembly = typeof(RxXFLElementFactory).Assembly;
			Type type = assembly.GetType(className, false);
			if (IsElementType(type))
			{
				return type;
			}
			string simpleName = className.Substring(className.LastIndexOf('.') + 1);
			foreach (Type candidate in assembly.GetTypes())
			{
				if (candidate.Name == simpleName && IsElementType(candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		private static bool IsElementType(Type type)
		{
			return type != null && !type.IsAbstract && typeof(RxUI3DElement).IsAssignableFrom(type);
		}

		private static bool Has(object info, string key)
		{
			return PlayScript.Dynamic.hasOwnProperty(info, key);
		}

		private static object Get(object info, string key)
		{
			return Has(info, key) ? ((dynamic)info)[key] : null;
		}

		private static double GetNumber(object info, string key)
		{
			return PSConverter.ToNumber(Get(info, key));
		}

		private static string GetString(object info, string key)
		{
			object value = Get(info, key);
			return value == null ? null : PSConverter.ToString(value);
		}
	}
}
