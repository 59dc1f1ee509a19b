/*
 * Holds style names as static strings, most built as a base name followed by a point size. Bold
 * variants put "Bold" before the size, and the international set inserts "International" after the
 * base. GetStyleNameForFont produces the same shape by appending a size to a mapped base name, so
 * a base of header with size 24 yields the value of HEADER_24. One color value sits with the
 * styles.
 */
using System;
using PlayScript;
using _root;

namespace game.ui.core
{
	public class RxFontStyleConstants : _root.Object
	{
		public RxFontStyleConstants():base()
		{
		}
		
		
		/// <summary>
		/// These fields are static but neither readonly nor const, so any code can reassign them at
		/// runtime, and a value read early can differ from one read after a reassignment.
		/// </summary>
		public static string TEXT_11 = "text11";
		public static string TEXT_12 = "text12";		
		public static string TEXT_13 = "text13";
		public static string TEXT_14 = "text14";
		public static string TEXT_15 = "text15";
		/// <summary>
		/// Sizes are not contiguous: there is no 16 or 19 here, so a computed name such as text16
		/// matches no constant.
		/// </summary>
		public static string TEXT_17 = "text17";
		public static string TEXT_18 = "text18";
		public static string TEXT_20 = "text20";		
		public static string TEXT_24 = "text24";
		public static string TEXT_30 = "text30";

		/// <summary>
		/// Bold names put Bold before the size, giving textBold11 rather than text11Bold.
		/// </summary>
		public static string TEXT_11_BOLD = "textBold11";
		public static string TEXT_12_BOLD = "textBold12";
		public static string TEXT_14_BOLD = "textBold14";
		public static string TEXT_15_BOLD = "textBold15";
		public static string TEXT_18_BOLD = "textBold18";
		public static string TEXT_22_BOLD = "textBold22";
		public static string TEXT_30_BOLD = "textBold30";
		
		public static string TEXT_36_BOLD = "textBold36";
		public static string TEXT_50_BOLD = "textBold50";
		public static string TEXT_72_BOLD = "textBold72";

		/// <summary>
		/// Header sizes start at 17, so there is no header11 or header12 among these.
		/// </summary>
		public static string HEADER_17 = "header17";
		public static string HEADER_18 = "header18";
		public static string HEADER_20 = "header20";
		public static string HEADER_24  = "header24";
		public static string HEADER_30 = "header30";
		public static string HEADER_36 = "header36";
		public static string HEADER_48 = "header48";
		public static string HEADER_60 = "header60";

		/// <summary>
		/// Number display sizes run from 12 to 100 with gaps; for example, there is no 22.
		/// </summary>
		public static string NUMBER_DISPLAY_12 = "numberDisplay12";
		public static string NUMBER_DISPLAY_14 = "numberDisplay14";
		public static string NUMBER_DISPLAY_16 = "numberDisplay16";
		public static string NUMBER_DISPLAY_18 = "numberDisplay18";		
		public static string NUMBER_DISPLAY_20 = "numberDisplay20";
		public static string NUMBER_DISPLAY_24 = "numberDisplay24";
		public static string NUMBER_DISPLAY_30 = "numberDisplay30";
		public static string NUMBER_DISPLAY_36 = "numberDisplay36";
		public static string NUMBER_DISPLAY_50 = "numberDisplay50";	
		public static string NUMBER_DISPLAY_60 = "numberDisplay60";
		public static string NUMBER_DISPLAY_100 = "numberDisplay100";

		/** INTERNATIONAL FONTS */
		public static string TEXT_INTERNATIONAL_11 = "textInternational11";
		/// <summary>
		/// Each international name mirrors a TEXT_ entry with International after text, and the set
		/// covers the same sizes from 11 to 30.
		/// </summary>
		public static string TEXT_INTERNATIONAL_12 = "textInternational12";
		public static string TEXT_INTERNATIONAL_13 = "textInternational13";
		public static string TEXT_INTERNATIONAL_14 = "textInternational14";
		public static string TEXT_INTERNATIONAL_15 = "textInternational15";
		public static string TEXT_INTERNATIONAL_17 = "textInternational17";
		public static string TEXT_INTERNATIONAL_18 = "textInternational18";
		public static string TEXT_INTERNATIONAL_20 = "textInternational20";
		public static string TEXT_INTERNATIONAL_24 = "textInternational24";
		public static string TEXT_INTERNATIONAL_30 = "textInternational30";
		
		/// <summary>
		/// Bold international sizes match the plain bold set: 11, 12, 14, 15, 18, 22 and 30, then
		/// 36, 50 and 72.
		/// </summary>
		public static string TEXT_INTERNATIONAL_11_BOLD = "textInternationalBold11";
		public static string TEXT_INTERNATIONAL_12_BOLD = "textInternationalBold12";
		public static string TEXT_INTERNATIONAL_14_BOLD = "textInternationalBold14";
		public static string TEXT_INTERNATIONAL_15_BOLD = "textInternationalBold15";
		public static string TEXT_INTERNATIONAL_18_BOLD = "textInternationalBold18";
		public static string TEXT_INTERNATIONAL_22_BOLD = "textInternationalBold22";
		public static string TEXT_INTERNATIONAL_30_BOLD = "textInternationalBold30";
		
		public static string TEXT_INTERNATIONAL_36_BOLD = "textInternationalBold36";
		public static string TEXT_INTERNATIONAL_50_BOLD = "textInternationalBold50";
		public static string TEXT_INTERNATIONAL_72_BOLD = "textInternationalBold72";
		
		/// <summary>
		/// International headers cover the same eight sizes as the HEADER_ set, from 17 to 60.
		/// </summary>
		public static string HEADER_INTERNATIONAL_17 = "headerInternational17";
		public static string HEADER_INTERNATIONAL_18 = "headerInternational18";
		public static string HEADER_INTERNATIONAL_20 = "headerInternational20";
		public static string HEADER_INTERNATIONAL_24  = "headerInternational24";
		public static string HEADER_INTERNATIONAL_30 = "headerInternational30";
		public static string HEADER_INTERNATIONAL_36 = "headerInternational36";
		public static string HEADER_INTERNATIONAL_48 = "headerInternational48";
		public static string HEADER_INTERNATIONAL_60 = "headerInternational60";
		
		/// <summary>
		/// This is a uint RGB color in the same form as the color parameter of
		/// GenerateTextFormatForStyle, not a style name.
		/// </summary>
		public static uint COLOR_BUTTON = 0xE9BF6D;
	}
}
