/*
 * Turns a font CSV asset into text styles and registers font classes embedded in a SWF. LoadFonts
 * stores the CSV for later lookups, fills a shared map from font name to base style name, and
 * registers each listed font class in the Flash font list. GetFontAttributesForStyle and
 * GenerateTextFormatForStyle read the stored CSV, so they return the _sans 12 defaults until
 * LoadFonts has run.
 */
using System;
using PlayScript;
using _root;
using flash.display;
using flash.text;
using engine.localization;
using engine.asset;
using engine.core;
using game.localization;

namespace game.ui.core
{
	public class RxFontLibrary : _root.Object
	{
		/// <summary>
		/// Maps a font name to a base style name; entries build up across LoadFonts calls and are
		/// never cleared.
		/// </summary>
		private static dynamic s_styleMap = Object_fn.Object();

		// faster access on style retrieval
		private static RxAssetCSV s_currentFont;
		
		public RxFontLibrary():base()
		{
		}
		
		public static void LoadFonts(RxAssetCSV fontCSV, RxAssetSWF swfCSV)
		{
			s_currentFont = fontCSV;
			
			string locale = RxLocalizationManager.GetLocale();
			
			// A locale with no column falls back to the default locale for both the style map and
			// the font id lookups.
			if (!fontCSV.ColExists(locale))
			{
				locale = RxLocalizationManager.GetDefaultLocale();
			}
			
			var styleMap = fontCSV.GetMappedString(locale, "styleMap");

			if (!string.IsNullOrEmpty(styleMap))
			{
				var styles = styleMap.split(",");
				string style;
				_root.Array parts;
				
				foreach (object styleItem in styles)
				{
					style = (string)styleItem;
					// Each entry has the form name=base, so "Foo=header" maps Foo to header.
					parts = style.split("=");
					
					s_styleMap[parts[0]] = parts[1];
				}
			}			
			
			var fontIds = fontCSV.GetMappedString(locale, "fontIds");
			var mc = swfCSV.GetMovieClip();
			var classNames = fontIds.split(",");
			
			if (mc != null && mc.loaderInfo != null)
			{
				foreach (object classNameItem in classNames)
				{
					var className = (string)classNameItem;
					
					// A class that cannot be resolved or registered only logs a warning, so the
					// remaining fonts still load.
					try
					{
						Type fontClass = mc.loaderInfo.applicationDomain.getDefinition(className) as Type;
						
						//add the font to the global font list
						Font.registerFont(fontClass);
					}
					catch (Exception)
					{
						RxLog.Warning("Failed to get font class", 
							Object_fn.Object(new string[]{"className"},new object[]{ className}));
					}
				}
			}
			else
			{
				RxLog.Warning("Failed to load fontIds: " + fontIds);
			}
		}

		public static TextFormat GenerateTextFormatForStyle(string style, uint color = 0xffffff, string align = "left")
		{
			var fontAttrs = GetFontAttributesForStyle(style);
			var textFormat = new TextFormat(fontAttrs.fontName, fontAttrs.fontSize, color, fontAttrs.bold,
				null, null, null, null, align);
			return textFormat;
		}

		public static dynamic GetFontAttributesForStyle(string style)
		{
			dynamic attrs = Object_fn.Object(new string[]{ "fontName", "fontSize", "bold" },new object[] { "_sans", 12, false });
			
			var fontCSV = s_currentFont;
			
			if (fontCSV != null)
			{
				var locale = RxLocalizationManager.GetLocale();
				var mapping = fontCSV.GetMappedString(locale, style);

				if (!string.IsNullOrEmpty(mapping))
				{
					// The mapping has the form name,size[,bold]: "Foo,14,bold" gives Foo, 14 and
					// bold true, while fewer than two values keeps the defaults.
					var vars = mapping.split(",");

					if (vars.length >= 2)
					{
						attrs.fontName = vars[0];
						attrs.fontSize = vars[1];

						//per text designer
						if (vars.length > 2) attrs.bold = (string)vars[2] == "bold";
					}
				}
			}
			return attrs;
		}
		
		//returns the name of style we should use for a specific font and size
		public static string GetStyleNameForFont(string fontName, int size)
		{
			//style name is in the map
			var baseStyleName = Dynamic.hasOwnProperty(s_styleMap, fontName) ? s_styleMap[fontName] + size : null;
			
			// The size is appended to the mapped base name, so Foo with 24 gives header24; an
			// unmapped font gives null.
			return baseStyleName;
		}
	}
}
