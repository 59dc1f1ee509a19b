using _root;
using flash.display;
using flash.geom;
using PlayScript;
using PlayScript.DynamicRuntime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using game.ui3d.core;
using engine.core;
using engine.localization;
using flash.utils;
using engine.asset;
using game.core;
using game.asset;
using game.ui3d.graphics;
using _AS3_RxTextLabel_1225;
using game.localization;

#pragma warning disable 109
namespace game.ui3d.controls{	
	/// <summary>
	/// Base label whose members are inert defaults: getters return null, false, zero or center
	/// alignment and setters do nothing. Subclasses supply the behaviour; the static members hold
	/// the shared font size and smoothing tables.
	/// </summary>
	public class RxTextLabel : RxUI3DElement
	{
		/// <summary>
		/// Labels never take mouse input themselves or pass it to children.
		/// </summary>
		public RxTextLabel():base()
		{
			// initialize property
			mouseChildren = false;
			
			// initialize property
			mouseEnabled = false;
		}
		
		
		/// <summary>
		/// The setter always routes through SetText, so overriding SetText is enough to change how
		/// text is assigned.
		/// </summary>
		virtual public string text
		{
			get
			{
				return null;
			}
			
			set
			{
				SetText( value );
			}
		}
		
		
		virtual public string htmlText
		{
			set
			{
				//nop
			}
		}
		
		
		virtual public bool useHTMLText
		{
			set
			{
				//nop
			}
		}
		
		
		virtual public string alignment
		{
			get
			{
				return ALIGN_CENTER;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public bool autoSize
		{
			get
			{
				return false;
			}
		}
		
		
		virtual public bool multiline
		{
			get
			{
				return false;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public bool wordWrap
		{
			get
			{
				return false;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public int numLines
		{
			get
			{
				return 0;
			}
		}
		
		
		virtual public uint fontColor
		{
			get
			{
				return 0;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public uint pointSize
		{
			get
			{
				return 0;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public double maxWidth
		{
			get
			{
				return 0;
			}
			
			set
			{
				//nop
			}
		}
		
		
		virtual public double minWidth
		{
			get
			{
				return 0;
			}
			
			set
			{
				//nop
			}
		}
		
		///
		/// Sets the text for this label.  This will simply set the property on the child - locale IDs are not handled by
		/// game.ui3d.controls.RxTextLabel.
		/// 
		/// @param value The text value to set
		virtual public void SetText(string value)
		{
		}
		
		///
		/// Sets the label to an integer, formatted using the thousands separator.  If the value is 0, a string that
		/// says "Free" will be displayed instead.
		/// 
		/// @param value The value to set the text label to.
		/// @param showFreeStringIfZero If true, the string "Free" will be displayed if the value is 0.
		/// @param customLocaleId An optional locale ID to use instead of locale_label_number.
		virtual public void SetTextToFormattedInt(int value, bool showFreeStringIfZero = false, int maxPossible = - 1, string customLocaleId = null)
		{
		}
		
		///
		/// Gets the locale ID that is currently assigned to this label.
		/// The locale ID can only be set by calling SetLocaleId().  A locale ID may not always be set - to see
		/// if one is set, use the IsNullOrEmpty static method of RxStringUtils class.
		virtual public string GetLocaleId()
		{
			return null;
		}
		
		///
		/// Returns an array of parameters assigned to this label, or null if there are none.
		virtual public Array GetLocaleParams()
		{
			return null;
		}
		
		
		virtual public void SetLocaleId(string localeId = null, Array localParams = null, bool force = false)
		{
		}
		
		///
		/// This function tells the field to render strikethrough lines.  The render will try to match the font color.  However
		/// if the worldRender for this object is already using a non-untextured renderGroup, there is no point -
		/// the UI background will draw over the lines.  In this case use SetRenderGroup( RxUIRenderGroup.groupRGBAStrikeUseHeight )
		/// and the correct color and height will be used to draw the strikethrough.
		/// 
		/// @param value True to enable the strikethrough or false to disable it
		virtual public void ToggleStrikethrough(bool value, uint lineColor = 0, double height = 2)
		{
		}
		
		///
		/// Sets the font whose name and size (in points) are specified.
		/// If the font size is not found in the font database, an empty new
		/// TextFormat object is created and set on the m_format.
		/// 
		/// @param fontName TThe name of the font used for text in this text format.
		/// @param sizeInPoints The point size of the text.
		/// @param isDefaultSize Indicates whether this font size is the default size. Some slots use custom sizes that are only to be specified from within the scene for that given slot.
		virtual public void SetFont(string fontName, int sizeInPoints = 14, bool isDefaultSize = true)
		{
		}
		
		///
		/// Called when RxFlashDevice.total_systemMemory_MB, which is the amount of RAM in the device, is set.  This is useful
		/// for tweaking the smoothing factor based on the RAM that's on the device.
		virtual public void RefreshSmoothingFactor()
		{
		}
		
		///
		/// Styles the text on the field according to the quality for the item.  The value passed in should be one of the values that
		/// returns from RxItemHelper.GetItemQualityValues(), unless its a Soto skin..
		/// 
		/// @param quality
		virtual public void StyleForItemQuality(string quality)
		{
		}
		
		/// <summary>
		/// Zero with showFreeStringIfZero wins over maxPossible. A maxPossible of -1 means no
		/// maximum, so 5 with max 10 gives the two-parameter label_number_with_max and 5 alone
		/// gives label_number.
		/// </summary>
		virtual public void SetLabelToFormattedInt(int value, bool showFreeStringIfZero = false, int maxPossible = - 1)
		{
			if(showFreeStringIfZero == true && value == 0)
			{
				//"Free"
				SetLocaleId("label_currency_free");
			}
			else
			{
				if(maxPossible == - 1)
				{
					//ie.  500,000
					SetLocaleId("label_number", Array_fn.Array(new int[]{value}));
				}
				else
				{
					//ie.  500,000 / 1,500,000
					SetLocaleId("label_number_with_max", Array_fn.Array(new int[]{value, maxPossible}));
				}
			}
		}
		
		///
		/// Returns true if the label does not have any text or a locale id assigned to it.
		virtual public bool IsEmpty()
		{
			return true;
		}
		
		///
		/// When true, the textfield gets slightly larger to fit the contents.  This is useful for when there are dialogs with
		/// long text contents - ie.  in german or french - even though we only expect this kind of overflow to have a few pixels
		/// worth of width.
		/// 
		/// @param value
		virtual public void SetSizeFontToFit(bool value)
		{
		}
		
		///
		/// For dynamic and vector text fields - sets the max lines
		virtual public void SetMaxLines(int value, bool sizeFontToFit = false)
		{
		}
		
		public const string ALIGN_LEFT = "left";
		
		public const string ALIGN_CENTER = "center";
		
		public const string ALIGN_RIGHT = "right";
		
		//constants
		const double POINT_TO_PIXEL_MULTIPLIER = 4.0 / 3.0;
		
		/// 
		/// Converts font size measured in points to pixels.
		public static int PointSizeToPixelSize(int pointSize)
		{
			// The ratio is 4/3, so 12 points gives 16 pixels and 16 pixels gives back 12 points.
			return PSConverter.ToInt(pointSize * POINT_TO_PIXEL_MULTIPLIER);
		}
		
		
		public static int PixelSizeToPointSize(int pixelSize)
		{
			return PSConverter.ToInt(pixelSize / POINT_TO_PIXEL_MULTIPLIER);
		}
		
		/// <summary>
		/// -1 marks the increase as not yet read; GetMappedFontSize reads it on first use.
		/// </summary>
		private static int s_globalPointSizeIncrease = - 1;
		///
		/// Returns the overall increase for text labels.  This comes from the "fontPointSizeIncrease_Apple,iPad" in the client_settings.json
		public static void GetGlobalPointSizeIncrease()
		{
			var hardwareString = RxFlashInfo.GetHardwareString();
			// Commas in the hardware string become underscores, so "Apple,iPad" looks up the
			// parameter "fontPointSizeIncrease_Apple_iPad".
			var increaseParam = "fontPointSizeIncrease_" + String.replace(hardwareString, ",","_");
			if(RxLaunchParameters.Exists(increaseParam))
			{
				s_globalPointSizeIncrease = RxLaunchParameters.GetInt(increaseParam);
			}
			else
			{
				// With no matching launch parameter the increase is 0, which also stops the lookup
				// from repeating.
				s_globalPointSizeIncrease = 0;
			}
		}
		
		static readonly PSSetIndex s_fontSizeMapSetter = new PSSetIndex();
		static readonly PSGetIndex s_fontSizeMapGetter = new PSGetIndex();
		static readonly PSSetIndex s_smoothingValueSetter = new PSSetIndex();
		static readonly PSGetIndex s_smoothingValuePrintGetter = new PSGetIndex();
		static readonly PSGetIndex s_smoothingFactorGetter = new PSGetIndex();
		
		/// 
		/// Builds the font size map from the FontSizeMap.csv.
		///
		/// Creates a Dictionary of Dictionaries.  The outermost Dictionary key is the locale.  The second Dictionary key
		/// is the input font size and the value is the output font size.
		public static void BuildFontSizeMap()
		{
			// The map is replaced before the asset check, so a missing CSV leaves an empty map
			// rather than null and later lookups do not rebuild it.
			s_fontSizeMap = new Dictionary(false);
			var asset = RxGlobalAssets.s_fontSizeMapCSV;
			if(asset == null)
			{
				return ;
			}
			// Row 0 holds the column headers, so data starts at row 1.
			for(int cur = 1; cur < asset.rows; cur++)
			{
				var locale = asset.GetColString("locale", cur);
				var inSize = asset.GetColInt("inSize", cur);
				// The global increase is added when the table is built. If it is still -1 here,
				// every mapped size comes out one point smaller.
				var outSize = asset.GetColInt("outSize", cur) + s_globalPointSizeIncrease;
				var sizeDictionary = PSConverter.UntypedToObject(s_fontSizeMap[locale]);
				if(sizeDictionary == null)
				{
					sizeDictionary = Object_fn.Object();
					s_fontSizeMap[locale] = sizeDictionary;
				}
				// A later row with the same locale and inSize overwrites the earlier one.
				s_fontSizeMapSetter.SetIndexToInt(sizeDictionary, inSize, outSize);
			}
		}
		
		
		public static int GetMappedFontSize(string locale, int inSize)
		{
			// The increase must be read before the map is built, because BuildFontSizeMap adds it
			// to every outSize.
			if(s_globalPointSizeIncrease == - 1)
			{
				GetGlobalPointSizeIncrease();
			}
			// On mobile, and for sizes that have no entry in the map, the result is the input size
			// plus the global increase.
			var outSize = inSize + s_globalPointSizeIncrease;
			if(RxTarget.IsMobile() == false)
			{
				//app translates to default size, web does not
				{
					if(s_fontSizeMap == null)
					{
						BuildFontSizeMap();
					}
					var sizeDictionary = PSConverter.UntypedToObject(s_fontSizeMap[locale]);
					// A mapped size replaces the input size entirely; the increase it carries was
					// added when the map was built.
					if(sizeDictionary != null && Dynamic.hasOwnProperty(sizeDictionary, inSize))
					{
						outSize = s_fontSizeMapGetter.GetIndexAsInt(sizeDictionary, inSize);
					}
				}
			}
			return outSize;
		}
		
		static Dictionary s_fontSizeMap;
		
		static Dictionary s_smoothingMap;
		
		/// 
		/// Builds the smoothing map
		public static void BuildSmoothingMap()
		{
			// As with the font size map, a missing asset or header row leaves an empty map, and
			// the column name is then never set.
			s_smoothingMap = new Dictionary(false);
			var asset = RxGlobalAssets.s_fontSmoothingCSV;
			if(asset == null)
			{
				return ;
			}
			
			var columnNames = asset.GetRowAsStringArray(0);
			if(columnNames == null)
			{
				return ;
			}
			// Every header except pointSize and fontType is treated as a smoothing column, which
			// is one per locale with an optional "_lores" suffix.
			columnNames = columnNames.filter(new System.Func<object, int, Array, bool>((element, index, array) => PSConverter.ImplicitToString(element) != "pointSize" && PSConverter.ImplicitToString(element) != "fontType"), null);
			for(int cur = 1; cur < asset.rows; cur++)
			{
				var fontType = asset.GetColString("fontType", cur);
				var fontHeightArr = PSConverter.UntypedToObject(s_smoothingMap[fontType]) as Vector<SmoothingEntry>;
				if(fontHeightArr == null)
				{
					fontHeightArr = new Vector<SmoothingEntry>(0, false);
					s_smoothingMap[fontType] = fontHeightArr;
				}
				var entry = new SmoothingEntry();
				entry.pointSize = asset.GetColInt("pointSize", cur);
				for(int curEntry = 0; curEntry < columnNames.length; curEntry++)
				{
					var colName = PSConverter.ImplicitToString(columnNames[curEntry]);
					s_smoothingValueSetter.SetIndexToNumber(entry.smoothingValues, columnNames[curEntry], asset.GetColNumber(colName, cur));
				}
				// Entries keep CSV row order. The lookup stops at the first larger point size, so
				// rows for a font must be listed in ascending pointSize.
				fontHeightArr.push(entry);
			}
			// The column is chosen once per build; a later locale or DPI change has no effect
			// until the map is rebuilt.
			s_smoothingFactorColumn = GetSmoothingColumnName();
		}
		
		static string GetSmoothingColumnName()
		{
			var locale = RxLocalizationManager.GetLocale();
			// The low-resolution column is used only on non-web targets without a hi-res screen.
			var isLower = RxScreenDPI.IsHiRes() == false && RxTarget.IsWeb() == false;
			var suffix = isLower ? "_lores" : string.Empty;
			var columnName = locale + suffix;
			var asset = RxGlobalAssets.s_fontSmoothingCSV;
			if(asset.ColExists(columnName) == false)
			{
				// A locale without its own column falls back to "en" with the same suffix.
				columnName = "en" + suffix;
			}
			return columnName;
		}
		
		
		/// <summary>
		/// Needs BuildSmoothingMap to have run already, since it indexes s_smoothingMap directly
		/// and writes only the active column.
		/// </summary>
		public static void SetGlobalSmoothingFactor(string fontType, uint size, double smoothing)
		{
			var fontHeightArr = PSConverter.UntypedToObject(s_smoothingMap[fontType]) as Vector<SmoothingEntry>;
			if(fontHeightArr == null)
			{
				fontHeightArr = new Vector<SmoothingEntry>(0, false);
				s_smoothingMap[fontType] = fontHeightArr;
			}
			SmoothingEntry mapping = null;
			for(int cur = 0; cur < fontHeightArr.length; cur++)
			{
				var check = fontHeightArr[cur];
				if(check.pointSize == size)
				{
					mapping = check;
					break;
				}
			}
			if(mapping == null)
			{
				mapping = new SmoothingEntry();
				mapping.pointSize = (int)(size);
				s_smoothingValueSetter.SetIndexToNumber(mapping.smoothingValues, s_smoothingFactorColumn, smoothing);
				fontHeightArr.push(mapping);
				// The vector is re-sorted by point size after an insert, keeping the ascending
				// order the lookup depends on.
				fontHeightArr.sort(new System.Func<object, object, int>(CompareSmoothing));
			}
			else
			{
				s_smoothingValueSetter.SetIndexToNumber(mapping.smoothingValues, s_smoothingFactorColumn, smoothing);
			}
		}
		
		
		public static void PrintSmoothingFactors()
		{
			var asset = RxGlobalAssets.s_fontSmoothingCSV;
			var columnNames = asset.GetRowAsStringArray(0);
			// The header line is the CSV's own header row, so the printed columns must line up
			// with the smoothingValues keys.
			var outputCsv = columnNames.join(",") + "\n";
			
			columnNames = columnNames.filter(new System.Func<object, int, Array, bool>((element, index, array) => PSConverter.ImplicitToString(element) != "pointSize" && PSConverter.ImplicitToString(element) != "fontType"), null);
			using(var keys = (System.Collections.Generic.IEnumerator<object>)Dictionary.GetKeyEnumerator(s_smoothingMap))
			{
				while(keys.MoveNext())
				{
					var fontType = PSConverter.ToString(keys.Current);
					var fontHeightArr = (Vector<SmoothingEntry>)PSConverter.UntypedToObject(s_smoothingMap[fontType]);
					for(int cur = 0; cur < fontHeightArr.length; cur++)
					{
						var mapping = fontHeightArr[cur];
						outputCsv += fontType + "," + (mapping.pointSize) + ",";
						for(int curEntry = 0; curEntry < columnNames.length; curEntry++)
						{
							var colName = PSConverter.ImplicitToString(columnNames[curEntry]);
							// A value missing for a column leaves an empty field, but the comma is
							// still written so columns stay aligned.
							if(Dynamic.hasOwnProperty(mapping.smoothingValues, colName))
							{
								outputCsv += s_smoothingValuePrintGetter.GetIndexImplicitToString(mapping.smoothingValues, colName);
							}
							if(curEntry < columnNames.length - 1)
							{
								outputCsv += ",";
							}
						}
						outputCsv += "\n";
					}
				}
			}
			RxLog.Debug("fontsmoothing.csv:\n" + outputCsv);
		}
		
		
		/// <summary>
		/// Orders entries by ascending pointSize; equal sizes compare as 0.
		/// </summary>
		static int CompareSmoothing( object obj1,  object obj2)
		{
			var entry1 = obj1 as SmoothingEntry;
			var entry2 = obj2 as SmoothingEntry;
			if(entry1.pointSize > entry2.pointSize)
			{
				return 1;
			}
			else if(entry1.pointSize < entry2.pointSize)
			{
				return - 1;
			}
			return 0;
		}
		
		static string s_smoothingFactorColumn;
		
		/// 
		/// Returns the smoothing factor that could be at the font size (pointSz), or is the next closest matching
		/// size lower than the font size (pointSz).  The smoothing factor is used to know how much "outline" to draw under
		/// the text, to make the text darker so it can be seen on the background.
		public static double GetSmoothingFactorForPointSize(string fontType, int pointSz)
		{
			// Built lazily on the first lookup.
			if(s_smoothingMap == null)
			{
				BuildSmoothingMap();
			}
			// 0.4 is returned when no entry is at or below pointSz. 0.2 is returned when neither
			// the font nor "all" has any entries.
			var smoothingFactor = 0.4;
			var smoothingFactorBackup = 0.4;
			SmoothingEntry lastEntry = null;
			bool useAll = false;
			int smoothingFactorSize = 0;
			var heightFactors = (Vector<SmoothingEntry>)PSConverter.UntypedToObject(s_smoothingMap[fontType]);
			if(heightFactors == null)
			{
				heightFactors = (Vector<SmoothingEntry>)PSConverter.UntypedToObject(s_smoothingMap["all"]);
				useAll = true;
			}
			if(heightFactors == null)
			{
				return 0.2;
			}
			var len = (int)heightFactors.length;
			for(int cur = 0; cur < len; cur++)
			{
				lastEntry = heightFactors[cur];
				// Picks the last entry whose size is at or below pointSz. With entries 10, 14 and
				// 20, a request for 16 uses 14 and a request for 8 uses none.
				if(lastEntry.pointSize > pointSz)
				{
					break;
				}
				else
				{
					smoothingFactorSize = lastEntry.pointSize;
					smoothingFactorBackup = s_smoothingFactorGetter.GetIndexToNumber(lastEntry.smoothingValues, s_smoothingFactorColumn);
				}
			}
			// Without an exact size match for the font, the "all" table is scanned as well, and
			// any entry it has at or below pointSz overrides the font's closer match.
			if(smoothingFactorSize != pointSz && useAll == false)
			{
				// When there are no "all" entries, the font's own match is kept.
				heightFactors = (Vector<SmoothingEntry>)PSConverter.UntypedToObject(s_smoothingMap["all"]);
				len = heightFactors == null ? 0 : (int)heightFactors.length;
				for(int cur = 0; cur < len; cur++)
				{
					lastEntry = heightFactors[cur];
					if(lastEntry.pointSize > pointSz)
					{
						break;
					}
					else
					{
						smoothingFactorBackup = s_smoothingFactorGetter.GetIndexToNumber(lastEntry.smoothingValues, s_smoothingFactorColumn);
					}
				}
			}
			smoothingFactor = smoothingFactorBackup;
			return smoothingFactor;
		}
	}
}
