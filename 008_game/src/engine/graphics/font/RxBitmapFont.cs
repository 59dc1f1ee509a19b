/*
 * Loads bitmap font descriptions (XML with info, common, pages, chars and kernings nodes) into a
 * per-code character map with atlas images, then serves glyph lookup, string width and line-break
 * checks to text layout. Load reuses a registered font asset or makes a new one and queues it, and
 * parsing goes through GetMappedURL and Parse into ParseFontData. Static helpers build a locale
 * and font-type cache from a CSV once, then choose a font name and a dynamic-atlas flag for a
 * style. When a glyph in selected Unicode ranges is missing and the dynamic atlas is enabled,
 * GetCharacter hands back a pending placeholder and AddDynamicCharacter loads a per-character
 * texture, blends it into a render-target page, records the glyph and fires the registered
 * callbacks once no loads are pending. The allow-add flag, debug flag, style cache and atlas
 * filter are static and shared by every font instance.
 */
using _root;
using PlayScript;
using flash.display;
using flash.events;
using flash.geom;
using flash.system;
using flash.utils;
using engine.asset;
using engine.core;
using engine.graphics;
using engine.graphics.resources;
using engine.graphics.postfx;
using engine.loader;
using engine.network;
namespace engine.graphics.font
{
	using PlayScript.DynamicRuntime;
	
	/// <summary>
	/// Builds on the XML asset type, so loading, URL mapping and parsing follow that pipeline; the
	/// font is only usable for lookups after Parse has run.
	/// </summary>
	public class RxBitmapFont : RxAssetXML
	{
		const uint SPACE_CHAR_CODE = 32; 
		static readonly Array s_allowedGukeys = Array_fn.Array();
		const string DYNAMIC_ATLAS_EVENT_NAME = "DynamicAtlasEvent";
		/// <summary>
		/// Original per-character textures are four times the SDF cell size; the constructor
		/// multiplies the SDF atlas size by this, so the default 512 becomes 2048 in original
		/// space.
		/// </summary>
		const double SDF_REDUCTION_SCALE = 4;
		const double SDF_SCALE_FACTOR = 1 / SDF_REDUCTION_SCALE;
		const int DEFAULT_DYNAMIC_ATLAS_SDF_TEXTURE_WIDTH = 512;
		const int DEFAULT_DYNAMIC_ATLAS_SDF_TEXTURE_HEIGHT = 512;
		/// <summary>
		/// One dynamic glyph occupies a 32x32 cell in the SDF atlas, which is 128x128 in original
		/// space (32 * 4); with a 512 atlas that gives 16 cells per row, 16 rows and 256 glyphs per
		/// page.
		/// </summary>
		const int DYNAMIC_CHARACTER_SDF_TEXTURE_WIDTH = 32;
		const int DYNAMIC_CHARACTER_SDF_TEXTURE_HEIGHT = 32;
		const int DYNAMIC_CHARACTER_ORIGINAL_TEXTURE_WIDTH = 128;
		const int DYNAMIC_CHARACTER_ORIGINAL_TEXTURE_HEIGHT = 128;
		const int DYNAMIC_CHARACTER_WIDTH = 128;
		const int DYNAMIC_CHARACTER_HEIGHT = 128;
		/// <summary>
		/// Fixed metrics given to every dynamically loaded glyph, since no per-glyph metrics are
		/// read for them.
		/// </summary>
		const double DYNAMIC_CHARACTER_X_OFFSET = -7;
		const double DYNAMIC_CHARACTER_Y_OFFSET = 7;
		const double DYNAMIC_CHARACTER_X_ADVANCE = 102;
		/// <summary>
		/// Code substituted while a loadable glyph is missing and the dynamic atlas is on;
		/// GetCharacter's own comment calls it the ellipsis.
		/// </summary>
		const uint DYNAMIC_CHARACTER_DEFAULT = 0x2026;
		/// <summary>
		/// Read by GetMappedURL, so it only changes URLs mapped after it is set.
		/// </summary>
		static bool s_enableBinaryFormat = false;
		/// <summary>
		/// Shared by all fonts; the ready callback sets it to false the first time an SDF page
		/// target comes back with zero size, which stops further dynamic requests everywhere.
		/// </summary>
		static bool s_allowAddDynamicCharacter = true;
		/// <summary>
		/// Built once from the first CSV handed to a lookup; CSV arguments on later calls are
		/// ignored while it is non-null.
		/// </summary>
		static object s_styleCache;
		static bool s_debugme = false;
		/// <summary>
		/// One filter shared by every font, created by the first constructor call and used to
		/// composite glyphs into dynamic pages.
		/// </summary>
		static engine.graphics.postfx.RxFilterMulti s_dynamicAtlasTextureFilter = null;
		protected bool m_is3DUIFont;
		/// <summary>
		/// Maps code to the RxBitmapFontCharacter parsed from the file; dynamic glyphs are kept
		/// apart in m_dynamicCharMap.
		/// </summary>
		object m_charMap = Object_fn.Object();
		/// <summary>
		/// Indexed by the page id from the pages node; a character's m_atlas indexes this when it
		/// is not dynamic.
		/// </summary>
		Vector<engine.asset.RxAssetImage> m_atlases;
		bool m_enableDynamicAtlas;
		int m_dynamicAtlasOriginalTextureWidth;
		int m_dynamicAtlasOriginalTextureHeight;
		int m_dynamicAtlasSDFTextureWidth = DEFAULT_DYNAMIC_ATLAS_SDF_TEXTURE_WIDTH;
		int m_dynamicAtlasSDFTextureHeight = DEFAULT_DYNAMIC_ATLAS_SDF_TEXTURE_HEIGHT;
		/// <summary>
		/// These three are derived in the constructor from the SDF atlas size and the SDF cell
		/// size.
		/// </summary>
		int m_dynamicCharactersPerRow;
		int m_dynamicRowsPerPage;
		int m_dynamicCharactersPerPage;
		/// <summary>
		/// Incremented for each accepted request and decremented in each ready callback; reaching
		/// zero fires the dynamic atlas event.
		/// </summary>
		int m_numPendingDynamicChars;
		/// <summary>
		/// Slot allocator for dynamic glyphs: the request index picks page, row and column, and the
		/// shown code never decrements it, so a request that fails still uses up its slot.
		/// </summary>
		int m_numRequestedDynamicChars;
		/// <summary>
		/// Counts glyphs that reached the dynamic map; used only in log output here.
		/// </summary>
		int m_numDynamicChars;
		/// <summary>
		/// One entry per dynamic page; each successful glyph replaces the page entry with the
		/// freshly composited target.
		/// </summary>
		Vector<RxRenderTarget> m_dynamicAtlases;
		/// <summary>
		/// Set of codes requested but not yet ready; the ready callback deletes the code on success
		/// and on failure.
		/// </summary>
		object m_requestedDynamicChars = Object_fn.Object();
		object m_dynamicCharMap = Object_fn.Object();
		/// <summary>
		/// Carries DYNAMIC_ATLAS_EVENT_NAME to listeners added through AddDynamicAtlasCallback.
		/// </summary>
		flash.events.EventDispatcher m_dynamicAtlasEventDispatcher = new flash.events.EventDispatcher();
		string m_face;
		bool m_bold;
		string m_name;
		/// <summary>
		/// Holds the first char id seen in the file, used as the fallback glyph; it stays -1 if the
		/// file has no chars.
		/// </summary>
		int m_defaultCharacter = -1;
		/// <summary>
		/// These stay NaN until the info and common nodes are parsed, so metrics read before Parse
		/// are NaN.
		/// </summary>
		double m_lineHeight = double.NaN;
		double m_size = double.NaN;
		double m_base = double.NaN;
		object m_localeTypeMap;
		/// <summary>
		/// Fraction of the line height that GetExtraSpace returns; with the default 0.25 and
		/// lineHeight 40 the extra space is 10.
		/// </summary>
		double m_extraWidthFraction=0.25;
		
		public RxBitmapFont() : base()
		{
			// The static filter is created once, on the stage proxy, by whichever font is
			// constructed first.
			if( s_dynamicAtlasTextureFilter == null )
			{
				s_dynamicAtlasTextureFilter = new RxFilterMulti();
				s_dynamicAtlasTextureFilter.CreateFromURLs( RxRenderGlobals.GetStage3DProxy(),
														   "filter_texc1.vsh",
														   "filter_texture_tint.psh",
														   2,
														   false );
			}
			
			// Launch parameter overrides must be applied before the derived sizes below, which are
			// computed only here and read by every later slot computation.
			if( RxLaunchParameters.Exists( "dynamicAtlasSDFTextureWidth" ) )
			{
				m_dynamicAtlasSDFTextureWidth = RxLaunchParameters.GetInt( "dynamicAtlasSDFTextureWidth" );
			}
			
			if( RxLaunchParameters.Exists( "dynamicAtlasSDFTextureHeight" ) )
			{
				m_dynamicAtlasSDFTextureHeight = RxLaunchParameters.GetInt( "dynamicAtlasSDFTextureHeight" );
			}
			
			// For the default 512x512 SDF atlas this gives a 2048x2048 original-space page.
			m_dynamicAtlasOriginalTextureWidth = (int)(SDF_REDUCTION_SCALE * m_dynamicAtlasSDFTextureWidth);
			m_dynamicAtlasOriginalTextureHeight = (int)(SDF_REDUCTION_SCALE * m_dynamicAtlasSDFTextureHeight);
			// The division truncates, so an SDF width of 500 gives 15 cells per row (15.625
			// truncated) and the leftover pixels are never used.
			m_dynamicCharactersPerRow    = (int)(m_dynamicAtlasSDFTextureWidth  / (double)DYNAMIC_CHARACTER_SDF_TEXTURE_WIDTH);
			m_dynamicRowsPerPage         = (int)(m_dynamicAtlasSDFTextureHeight / (double)DYNAMIC_CHARACTER_SDF_TEXTURE_HEIGHT);
			m_dynamicCharactersPerPage = m_dynamicCharactersPerRow * m_dynamicRowsPerPage;
			
			// If the current user's id is listed in s_allowedGukeys, dynamic adding is re-enabled
			// and debug logging is switched on for all fonts.
			if( -1 != s_allowedGukeys.indexOf( RxUserCredentials.GetID() ) )
			{
				s_allowAddDynamicCharacter = true;
				s_debugme = true;
			}
			
			// Overrides the extra-width fraction used by GetExtraSpace.
			if( RxLaunchParameters.Exists( "fontExtraWidthFraction" ) )
			{
				m_extraWidthFraction = RxLaunchParameters.GetNumber( "fontExtraWidthFraction" );
			}
		}
		
		public virtual double baseline {get { return m_base; }}
		public virtual double lineHeight {get { return m_lineHeight; }}
		public virtual double size {get { return m_size; }}
		public virtual bool bold {get { return m_bold; }}
		/// <summary>
		/// The name is also part of each dynamic character URL, so it must be set before any
		/// dynamic glyph is requested.
		/// </summary>
		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}
		public virtual string face {get { return m_face; }}

		/// <summary>
		/// Switches every later mapping to the binary .bfnt variant under the binary/ prefix.
		/// </summary>
		public static void EnableBinaryFormat( bool value )
		{
			s_enableBinaryFormat = value;
		}
		
		/// <summary>
		/// The 3D flag is set before Queue because ParseFontData branches on it; on a reused font
		/// it replaces whatever flag an earlier caller set.
		/// </summary>
		public static RxBitmapFont Load( string url, int priority=3, bool is3DFont=false )
		{
			// We'll use an already loaded font Asset if it's there
			RxBitmapFont font = Lookup(url) as RxBitmapFont;
			
			font = font == null ? new RxBitmapFont() : font;
			font.SetIsFont3DUI( is3DFont );
			font.Queue(url, priority);
			
			return font;
		}
		
		/// <summary>
		/// Linear scan over every row, including row 0, comparing the fontType column as a string;
		/// it stops at the first match and returns false for an empty CSV.
		/// </summary>
		public static bool FontExists( string fontType, RxAssetCSV fontTypesCSV )
		{
			bool result = false;
			
			for( int i=0,len=fontTypesCSV.rows; i<len; ++i )
			{
				object row = fontTypesCSV.GetRowAsObject(i);
				// Each dynamic-access site is created on first use, kept in a static holder and
				// reused by later calls.
				if( RxBitmapFont.FontExistsSites.Site0 == null ) RxBitmapFont.FontExistsSites.Site0 = new PSGetMember("fontType");
				if( RxBitmapFont.FontExistsSites.Site0.GetMemberImplicitToString(row) == fontType )
				{
					result = true;
					break;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Style fonts always load as 3D fonts at priority 1; the name and dynamic-atlas flag are
		/// set after queuing, which works because GetCharacter and AddDynamicCharacter read them at
		/// lookup time.
		/// </summary>
		public static RxBitmapFont LoadForStyle( string fontType, string currentLocale, RxAssetCSV bitmapFontsCSV)
		{
			string fontName = GetFontNameForTypeAndLocale( bitmapFontsCSV, fontType, currentLocale );
			RxBitmapFont font = RxBitmapFont.Load( GetFontURL( fontName ), 1, true );
			font.name = fontName;
			font.m_enableDynamicAtlas = GetEnableDynamicAtlasForTypeAndLocale( bitmapFontsCSV, fontType, currentLocale );
			
			return font;
		}
		
		/// <summary>
		/// Looks up s_styleCache[locale][fontType]; when the locale or the type is missing the
		/// result is "bitter", so an unknown locale with type "title" yields "bitter".
		/// </summary>
		public static string GetFontNameForTypeAndLocale( RxAssetCSV bitmapFontsCSV, string fontType, string locale )
		{
			if( s_styleCache == null )
			{
				BuildStyleCache( bitmapFontsCSV );
			}
			
			string fontName = null;
			
			if( RxBitmapFont.FontNameSites.Site0 == null ) RxBitmapFont.FontNameSites.Site0 = new PSGetIndex();
			object localeTypeFontMap = RxBitmapFont.FontNameSites.Site0.GetIndexImplicitToObject(s_styleCache, locale);
			// A missing locale converts to false here, so the type lookup is skipped and the
			// fallback applies.
			if( PSConverter.ToBoolean( localeTypeFontMap ) )
			{
				if( RxBitmapFont.FontNameSites.Site1 == null ) RxBitmapFont.FontNameSites.Site1 = new PSGetIndex();
				fontName = RxBitmapFont.FontNameSites.Site1.GetIndexImplicitToString(localeTypeFontMap, fontType);
			}
			
			// Default to bitter if there was no match
			if( fontName == null )
			{
				fontName = "bitter";
			}
			
			return fontName;
		}
		
		/// <summary>
		/// Reads the "enableDynamicAtlas_" + fontType flag kept in the same per-locale map as the
		/// font names; an unknown locale gives false.
		/// </summary>
		public static bool GetEnableDynamicAtlasForTypeAndLocale( RxAssetCSV bitmapFontsCSV, string fontType, string locale )
		{
			if( s_styleCache == null )
			{
				BuildStyleCache( bitmapFontsCSV );
			}
			
			bool enableDynamicAtlasForLocaleType = false;
			
			if( RxBitmapFont.DynamicAtlasEnabledSites.Site0 == null ) RxBitmapFont.DynamicAtlasEnabledSites.Site0 = new PSGetIndex();
			object localeTypeBoolAtlasMap = RxBitmapFont.DynamicAtlasEnabledSites.Site0.GetIndexImplicitToObject(s_styleCache, locale);
			if( localeTypeBoolAtlasMap != null )
			{
				if( RxBitmapFont.DynamicAtlasEnabledSites.Site1 == null ) RxBitmapFont.DynamicAtlasEnabledSites.Site1 = new PSGetIndex();
				enableDynamicAtlasForLocaleType = RxBitmapFont.DynamicAtlasEnabledSites.Site1.GetIndexImplicitToBoolean(localeTypeBoolAtlasMap, "enableDynamicAtlas_"+fontType);
			}
			
			return enableDynamicAtlasForLocaleType;
		}
		
		/// <summary>
		/// Builds s_styleCache[locale][fontType] = bmFont name and
		/// s_styleCache[locale]["enableDynamicAtlas_" + fontType] = flag; with a null CSV the cache
		/// stays empty but non-null, so it is not rebuilt and every lookup falls back.
		/// </summary>
		static void BuildStyleCache( RxAssetCSV bitmapFontsCSV )
		{
			s_styleCache = Object_fn.Object();
			string locale = null;
			
			if( bitmapFontsCSV != null )
			{
				// Starts at row 1, so row 0 of the CSV never enters the cache.
				for( int i=1,len=bitmapFontsCSV.rows; i<len; ++i )
				{
					locale = bitmapFontsCSV.GetColString("locale", i);
					if( RxBitmapFont.StyleCacheSites.Site0 == null ) RxBitmapFont.StyleCacheSites.Site0 = new PSGetIndex();
					object localeTypeMap = RxBitmapFont.StyleCacheSites.Site0.GetIndexImplicitToObject(s_styleCache, locale);
					if( localeTypeMap == null )
					{
						localeTypeMap = Object_fn.Object();
						if( RxBitmapFont.StyleCacheSites.Site1 == null ) RxBitmapFont.StyleCacheSites.Site1 = new PSSetIndex();
						RxBitmapFont.StyleCacheSites.Site1.SetIndexToObject(s_styleCache, locale, localeTypeMap);
					}
					
					string fontType = bitmapFontsCSV.GetColString("fontType", i);
					string name = bitmapFontsCSV.GetColString("bmFont", i);
					
					// Only a value of exactly 1 enables the atlas; a missing cell defaults to 0
					// and gives false.
					bool enableDynamicAtlas = ( 1 == bitmapFontsCSV.GetColInt("enableDynamicAtlas", i, 0) );
					
					if( RxBitmapFont.StyleCacheSites.Site2 == null ) RxBitmapFont.StyleCacheSites.Site2 = new PSSetIndex();
					// A later row with the same locale and font type overwrites the earlier name
					// and flag.
					RxBitmapFont.StyleCacheSites.Site2.SetIndexToString(localeTypeMap, fontType, name);
					if( RxBitmapFont.StyleCacheSites.Site3 == null ) RxBitmapFont.StyleCacheSites.Site3 = new PSSetIndex();
					RxBitmapFont.StyleCacheSites.Site3.SetIndexToBoolean(localeTypeMap, "enableDynamicAtlas_"+fontType, enableDynamicAtlas);
				}
			}
			else
			{
				RxLog.Error( "Failed to initialize font style cache because bitmapFontsCSV is null" );
			}
		}
		
		public static RxBitmapFont Lookup( string url )
		{
			return RxAsset.LookupWithType(url, typeof(RxBitmapFont)) as RxBitmapFont;
		}
		
		/// <summary>
		/// For "bitter" this gives "ui/fonts/bitter.fnt", which Load uses as the asset key.
		/// </summary>
		public static string GetFontURL( string fileName )
		{
			return "ui/fonts/" + fileName + ".fnt";
		}
		
		/// <summary>
		/// Sums xadvance plus kerning for each glyph, then trims the first glyph's left offset and
		/// swaps the last glyph's advance for its visible right edge. Example: A (xadvance 10,
		/// xoffset 1, width 8) then B (xadvance 12, xoffset 2, width 9, kerning -1 after A): 10 +
		/// 11 = 21, minus 1 = 20, plus 9 + 2 - 12 = 19. Null or empty input gives 0.
		/// </summary>
		public virtual double GetStringWidth( string str )
		{
			double width = 0;
			if( str != null )
			{
				RxBitmapFontCharacter ci;
				RxBitmapFontCharacter firstCi = null;
				RxBitmapFontCharacter lastCi = null;
				uint c;
				uint prevc = 0;
				for( int i=0; i<str.Length; ++i )
				{
					// charCodeAt yields UTF-16 code units, so a code above 0xFFFF is looked up as
					// two separate surrogate codes.
					c = (uint)_root.String.charCodeAt( str, i );
					
					// GetCharacter returns a fallback or placeholder for missing codes, so unknown
					// characters still add width; a glyph still loading is measured with its
					// placeholder's metrics.
					ci = GetCharacter( c );
					if( ci != null )
					{
						if( firstCi == null )
						{
							firstCi = ci;
						}
						lastCi = ci;
						width += ci.xadvance + ci.GetKerning( prevc );
					}
					
					// The previous code advances even when no glyph is found, so kerning always
					// pairs neighbouring characters of the string.
					prevc = c;
				}
				if( firstCi != null )
				{
					width -= firstCi.xoffset;
				}
				if( lastCi != null )
				{
					width += lastCi.width + lastCi.xoffset - lastCi.xadvance;
				}
			}
			
			return width;
		}
		
		/// <summary>
		/// Only codes in these ranges are ever requested from the dynamic atlas; other missing
		/// codes just use the fallback glyph.
		/// </summary>
		static bool GetCharacterDynamicLoadable( uint charCode )
		{
			return ((charCode >= 0x20a1) && (charCode <= 0x20b0)) || // currency symbols
			       ((charCode >= 0x3400) && (charCode <= 0x4DBF)) || // CJK extension A
			       ((charCode >= 0x4E00) && (charCode <= 0x9FFF)) || // CJK basic (unified ideographs)
			       ((charCode >= 0xff00) && (charCode <= 0xff65)) || // fullwidth digits and punctuation, halfwidth punctuation
			       ((charCode >= 0xffe0) && (charCode <= 0xffe6)); // fullwidth signs
		}

		/// <summary>
		/// Order: glyph from the file; else the file's first glyph (or the ellipsis for loadable
		/// codes when the dynamic atlas is on); then an already loaded dynamic glyph overrides
		/// that; otherwise a pending clone is returned, and the load is requested on the first
		/// call.
		/// </summary>
		public virtual RxBitmapFontCharacter GetCharacter( uint charCode )
		{
			// Retrieve a standard character
			if( RxBitmapFont.CharacterSites.Site0 == null ) RxBitmapFont.CharacterSites.Site0 = new PSGetIndex();
			RxBitmapFontCharacter ci = RxBitmapFont.CharacterSites.Site0.GetIndexToReference<RxBitmapFontCharacter>(m_charMap, RxBitmapFont.CharacterSites.Site0.ConvertIndex(m_charMap, charCode));
			
			// Handle unavailable standard character
			if( ci == null )
			{
				if( RxBitmapFont.CharacterSites.Site1 == null ) RxBitmapFont.CharacterSites.Site1 = new PSGetIndex();
				// Falls back to the first char parsed from the file; this is null if the file
				// defined no characters.
				ci = RxBitmapFont.CharacterSites.Site1.GetIndexToReference<RxBitmapFontCharacter>(m_charMap, m_defaultCharacter);
				// Select loadable character
				if( GetCharacterDynamicLoadable( charCode ) )
				{
					// Select the ellipsis character instead, if font supports dynamically loading characters
					if( m_enableDynamicAtlas )
					{
						if( RxBitmapFont.CharacterSites.Site2 == null ) RxBitmapFont.CharacterSites.Site2 = new PSGetIndex();
						ci = RxBitmapFont.CharacterSites.Site2.GetIndexToReference<RxBitmapFontCharacter>(m_charMap, RxBitmapFont.CharacterSites.Site2.ConvertIndex(m_charMap, DYNAMIC_CHARACTER_DEFAULT));
					}
					
					if( s_debugme )
					{
						RxLog.Debug( "RxBitmapFont.GetCharacter( 0x" + charCode.toString(16) + " " + charCode + " ) not in charmap");
					}
				}
				
				// Use an already loaded dynamic character
				if( RxBitmapFont.CharacterSites.Site3 == null ) RxBitmapFont.CharacterSites.Site3 = new PSGetIndex();
				// The dynamic map is checked for every missing code, not only loadable ones.
				RxBitmapFontCharacter c = RxBitmapFont.CharacterSites.Site3.GetIndexToReference<RxBitmapFontCharacter>(m_dynamicCharMap, RxBitmapFont.CharacterSites.Site3.ConvertIndex(m_dynamicCharMap, charCode));
				if( c != null )
				{
					ci = c;
				}
				else
				{
					// Request loadable character
					if( RxBitmapFont.CharacterSites.Site4 == null ) RxBitmapFont.CharacterSites.Site4 = new PSGetIndex();
					// A code already in flight gets a clone of the placeholder marked pending, so
					// the shared entry in m_charMap is left unflagged.
					if( RxBitmapFont.CharacterSites.Site4.GetIndexImplicitToBoolean(m_requestedDynamicChars, RxBitmapFont.CharacterSites.Site4.ConvertIndex(m_requestedDynamicChars, charCode)) )
					{
						if( s_debugme )
						{
							RxLog.Debug( "already requested dynamic char", Object_fn.Object(new string[]{ "charCode" }, new object[]{ "0x" + charCode.toString(16) }) );
						}
						ci = ci.clone();
						ci.m_isDynamicAtlasPendingLoad = true;
					}
					else if( m_enableDynamicAtlas && s_allowAddDynamicCharacter && GetCharacterDynamicLoadable( charCode ) )
					{
						AddDynamicCharacter( charCode );
						ci = ci.clone();
						ci.m_isDynamicAtlasPendingLoad = true;
					}
				}
			}
			
			return ci;
		}
		
		/// <summary>
		/// Reserves a slot, starts an async texture load and, when the texture is ready, composites
		/// the glyph into its page and registers it. The gates are checked again because this
		/// method is public.
		/// </summary>
		public virtual void AddDynamicCharacter( uint charCode )
		{
			if( !m_enableDynamicAtlas || !s_allowAddDynamicCharacter )
			{
				return;
			}
			
			if( s_debugme )
			{
				RxLog.Debug( "RxBitmapFont.AddDynamicCharacter( " + charCode.toString(16) + " " + charCode + " )" );
			}
			
			// Only loaded glyphs are checked here; GetCharacter checks the requested set before
			// calling, so the same code is not assigned two slots from that path.
			if( PlayScript.Dynamic.hasOwnProperty( m_dynamicCharMap, charCode ) )
			{
				if( s_debugme )
				{
					RxLog.Debug( "exists" );
				}
				return;
			}
			
			++m_numPendingDynamicChars;
			
			// Slot from the request index; with 16 per row, 16 rows and 256 per page, index 300
			// gives row (int)(18.75 % 16) = 2, column 300 % 16 = 12, page (int)(300 / 256) = 1,
			// the 44th cell of page 1.
			int row = (int)( ( ( (double)m_numRequestedDynamicChars / (double)m_dynamicCharactersPerRow ) ) % m_dynamicRowsPerPage );
			int col = ( m_numRequestedDynamicChars % m_dynamicCharactersPerRow );
			int page = (int)( m_numRequestedDynamicChars / (double)m_dynamicCharactersPerPage );
			
			// The counter advances before the async load, so requests made before earlier textures
			// arrive still get distinct slots.
			m_numRequestedDynamicChars++;
			
			// The character object is captured by the callback and filled in only when the texture
			// is ready.
			RxBitmapFontCharacter ci = new RxBitmapFontCharacter();
			if( RxBitmapFont.RequestSites.Site0 == null ) RxBitmapFont.RequestSites.Site0 = new PSSetIndex();
			RxBitmapFont.RequestSites.Site0.SetIndexToBoolean(m_requestedDynamicChars, RxBitmapFont.RequestSites.Site0.ConvertIndex(m_requestedDynamicChars, charCode), true);
			
			RxLoggly.AddContext( "numRequestedDynamicChars", _root.@int.toString(m_numRequestedDynamicChars) );
			
			if( s_debugme )
			{
				RxLog.Debug( "request add char " + m_numRequestedDynamicChars + " at [ " + page + " ] ( " + row + " " + col + " ) pending " + m_numPendingDynamicChars);
			}
			
			if( m_dynamicAtlases == null )
			{
				m_dynamicAtlases = new Vector<RxRenderTarget>();
			}
			
			// Pages are added one at a time as the index crosses a page boundary, each starting as
			// an empty RxRenderTarget; when a page has no texture yet, its first glyph takes the
			// plain copy path below.
			if( page >= m_dynamicAtlases.length )
			{
				m_dynamicAtlases.length = (uint)(page + 1);
				m_dynamicAtlases[page] = new RxRenderTarget();
			}
			
			// Code 0x4e2d with name "bitter" gives "ui/fonts/characters/bitter/u4e2d.png" before
			// GPU texture mapping; toString(16) gives lowercase hex.
			string url = "ui/fonts/characters/" + m_name + "/u" + charCode.toString(16) + ".png";
			if( s_debugme )
			{
				RxLog.Debug( "url " + url );
			}
			url = RxFilePath.GetGpuTextureUrl( url );
			if( s_debugme )
			{
				RxLog.Debug( "url " + url );
			}
			
			engine.asset.RxAssetImage image = RxAssetImage.Load( url, 2, RxAssetImage.TYPE_GPU_TEXTURE );
			
			// Runs once the GPU texture is ready and uses the page, row, column and character
			// object captured above.
			image.GetGPUTexture().OnReady( delegate() {
				if( s_debugme )
				{
					RxLog.Debug( "gpu texture ready [ " + page + " ] ( " + row + " " + col + " ) image url " + image.GetURL() + " loading " + image.IsLoading() + " loaded " + image.IsLoaded() + " corrupt " + image.IsCorrupt() + " width " + image.GetWidth() + " height " + image.GetHeight() + " format " + image.GetGPUFormat() + " " + engine.graphics.resources.RxGPUTextureBase.GetFormatStringStage3D( image.GetGPUFormat() ) );
				}
			    
			    bool isAddCharSuccessful = false;
			    RxRenderTarget atlasSDFTarget = null;
			    // A new full-size SDF target is made for every glyph; the composite is drawn into
			    // it and it then becomes the page.
			    atlasSDFTarget = new RxRenderTarget();
			    atlasSDFTarget.Create( RxRenderGlobals.GetStage3DProxy(), (uint)m_dynamicAtlasSDFTextureWidth, (uint)m_dynamicAtlasSDFTextureHeight, 0 );
			    
			    // Check if render target is enabled
			    if( 0 < atlasSDFTarget.GetTextureWidth() && 0 < atlasSDFTarget.GetTextureHeight() )
			    {
			    	isAddCharSuccessful = true;
			    }
			    
			    if( isAddCharSuccessful )
			    {
			    	RxLog.Debug( "success char " + m_numDynamicChars + " code 0x" + charCode.toString(16));
			    	
			    	// Create temporary render target holding the newly loaded character SDF texture
			    	RxRenderTarget characterSDFTarget = new RxRenderTarget();
			    	RxGPUTexture2D characterTexture = image.GetGPUTexture();
			    	characterSDFTarget.Create( RxRenderGlobals.GetStage3DProxy(), characterTexture.GetWidth(), characterTexture.GetHeight(), characterTexture.GetFormat() );
			    	// The texture Create made is released (and the target's count with it) before the
			    	// character's texture takes its place.
			    	characterSDFTarget.Delete();
			    	characterSDFTarget.SetTexture( characterTexture );
			    	characterSDFTarget.SetViewport( characterTexture.GetWidth(), characterTexture.GetHeight(), 0, 0 );
			    	
			    	// With a 2048 original-space page each cell spans 128 / 2048 = 0.0625 of the
			    	// page, so column 12 starts at u 0.75.
			    	double uScale = DYNAMIC_CHARACTER_WIDTH  / (double)m_dynamicAtlasOriginalTextureWidth;
			    	double vScale = DYNAMIC_CHARACTER_HEIGHT / (double)m_dynamicAtlasOriginalTextureHeight;
			    	double uOffset = col * uScale;
			    	double vOffset = row * vScale;
			    	ci.m_charCode = charCode;
			    	ci.m_atlas    = (uint)page;
			    	ci.m_isDynamicAtlas = true;
			    	// Pixel coordinates are in original space, so column 12 gives u0 1536, and u0n
			    	// 1536 / 2048 = 0.75 matches uOffset.
			    	ci.m_u0       = col * DYNAMIC_CHARACTER_WIDTH;
			    	ci.m_v0       = row * DYNAMIC_CHARACTER_HEIGHT;
			    	ci.m_width    = DYNAMIC_CHARACTER_WIDTH;
			    	ci.m_height   = DYNAMIC_CHARACTER_HEIGHT;
			    	ci.m_xoffset  = DYNAMIC_CHARACTER_X_OFFSET;
			    	ci.m_yoffset  = DYNAMIC_CHARACTER_Y_OFFSET;
			    	ci.m_xadvance = DYNAMIC_CHARACTER_X_ADVANCE;
			    	ci.m_u0n      = ci.m_u0     / (double)m_dynamicAtlasOriginalTextureWidth;
			    	ci.m_v0n      = ci.m_v0     / (double)m_dynamicAtlasOriginalTextureHeight;
			    	ci.m_width2   = DYNAMIC_CHARACTER_WIDTH  / (double)m_dynamicAtlasOriginalTextureWidth;
			    	ci.m_height2  = DYNAMIC_CHARACTER_HEIGHT / (double)m_dynamicAtlasOriginalTextureHeight;
			    	
			    	// An existing page is redrawn whole (rect 0,0,1,1) together with the new glyph
			    	// at its cell, so earlier glyphs on the page carry over into the new target.
			    	if( m_dynamicAtlases[page] != null && m_dynamicAtlases[page].GetTexture() != null )
			    	{
				    	// Blend copy render target holding the newly loaded character SDF texture.
			    		atlasSDFTarget.SetClearColor( 1, 0, 1, 1 );
			    		m_dynamicAtlases[page].SetViewport( m_dynamicAtlases[page].GetTexture().width, m_dynamicAtlases[page].GetTexture().height, 0, 0 );
			    		
			    		Vector<RxRenderTarget> filterInTargets = new Vector<RxRenderTarget>(2);
			    		filterInTargets[0] = m_dynamicAtlases[page];
			    		filterInTargets[1] = characterSDFTarget;
			    		s_dynamicAtlasTextureFilter.SetDstRectCoordsByIndex(0, 0, 0, 1, 1);
			    		s_dynamicAtlasTextureFilter.SetDstRectCoordsByIndex(1, uOffset, vOffset, uScale, vScale);
			    		if( s_debugme )
			    		{
			    			RxLog.Debug( "filter multi" );
			    		}
			    		s_dynamicAtlasTextureFilter.FilterMulti( RxRenderGlobals.GetStage3DProxy(), atlasSDFTarget, filterInTargets );
			    		if( s_debugme )
			    		{
			    			RxLog.Debug( "filter multi done" );
			    		}
			    	}
			    	else
			    	{
			    		// Copy render target holding the newly loaded character SDF texture
			    		atlasSDFTarget.SetClearColor( 1, 0, 0, 1 );
			    		// The viewport sits at the cell's pixel position in SDF space, so column
			    		// 12, row 2 starts at (384, 64).
			    		atlasSDFTarget.SetViewport( SPACE_CHAR_CODE, SPACE_CHAR_CODE, (uint)(col * DYNAMIC_CHARACTER_SDF_TEXTURE_WIDTH), (uint)(row * DYNAMIC_CHARACTER_SDF_TEXTURE_HEIGHT) );
			    		
			    		// First glyph on a page: only the glyph is drawn, into its normalized
			    		// cell.
			    		s_dynamicAtlasTextureFilter.SetDstRectCoords( uOffset, vOffset, uScale, vScale );
			    		if( s_debugme )
			    		{
			    			RxLog.Debug( "filter" );
			    		}
			    		s_dynamicAtlasTextureFilter.Filter( RxRenderGlobals.GetStage3DProxy(), atlasSDFTarget, characterSDFTarget );
			    		if( s_debugme )
			    		{
			    			RxLog.Debug( "filter done" );
			    		}
			    	}
			    	
			    	++m_numDynamicChars;
			    	// The new target replaces the page entry, so GetAtlasTexture hands renderers
			    	// the composited texture from here on.
			    	m_dynamicAtlases[page] = atlasSDFTarget;
			    	
			    	if( RxBitmapFont.DynamicCharMapSites.Site0 == null ) RxBitmapFont.DynamicCharMapSites.Site0 = new PSSetIndex();
			    	// Registered only on success; later GetCharacter calls for this code return it
			    	// instead of a placeholder.
			    	RxBitmapFont.DynamicCharMapSites.Site0.SetIndexToReference<RxBitmapFontCharacter>(m_dynamicCharMap, RxBitmapFont.DynamicCharMapSites.Site0.ConvertIndex(m_dynamicCharMap, charCode), ci);
	            }
	            else
	            {
	            	RxLog.Debug( "fail char " + m_numDynamicChars + " code 0x" + charCode.toString(16) );
	            	
	            	// One failure turns dynamic adding off for every font, so later missing codes
	            	// keep their fallback glyphs.
	            	s_allowAddDynamicCharacter = false;
	            	atlasSDFTarget.Delete();
	            }
	            
	            // Removed on both paths, so GetCharacter stops flagging this code as pending.
	            PlayScript.Support.Delete(m_requestedDynamicChars, charCode);
	            
			    // Listeners are told only when the last outstanding load completes, so a burst of
			    // requests produces a single event.
			    if( 0 == --m_numPendingDynamicChars )
			    {
			    	if( s_debugme )
			    	{
			    		RxLog.Debug( "last pending load done" );
			    	}
			    	ExecuteDynamicAtlasCallbacks();
			    }
			    
			    if( s_debugme )
			    {
			    	RxLog.Debug( "OnTextureReady done, chars " + m_numDynamicChars + "  pending " + m_numPendingDynamicChars );
			    }
			} );
			if( s_debugme )
			{
				RxLog.Debug( "image url " + image.GetURL() + " loading " + image.IsLoading() + " loaded " + image.IsLoaded() + " corrupt " + image.IsCorrupt() + " width " + image.GetWidth() + " height " + image.GetHeight() + " format " + image.GetGPUFormat() + " " + engine.graphics.resources.RxGPUTextureBase.GetFormatStringStage3D( image.GetGPUFormat() ) );
			}
		}
		
		/// <summary>
		/// Dynamic glyphs have no image asset and give null here; GetAtlasTexture covers both
		/// kinds.
		/// </summary>
		public virtual engine.asset.RxAssetImage GetAtlas( RxBitmapFontCharacter ci )
		{
			return ci.m_isDynamicAtlas ? null : m_atlases[ci.m_atlas];
		}
		
		public virtual engine.graphics.resources.RxGPUTexture2D GetAtlasTexture( RxBitmapFontCharacter ci )
		{
			// m_atlas means a dynamic page index for dynamic glyphs and a file page id otherwise;
			// a null page entry gives a null texture.
			return ci.m_isDynamicAtlas ? ( m_dynamicAtlases[ci.m_atlas] == null ? null : m_dynamicAtlases[ci.m_atlas].GetTexture() ) : ( m_atlases[ci.m_atlas] == null ? null : m_atlases[ci.m_atlas].GetGPUTexture() );
		}
		
		public virtual engine.asset.RxAssetImage GetAtlasByIndex( uint index )
		{
			return m_atlases[index];
		}
		
		/// <summary>
		/// The index must refer to an existing dynamic page; there is no null check.
		/// </summary>
		public virtual engine.graphics.resources.RxGPUTexture2D GetDynamicAtlasTextureByIndex( uint index )
		{
			return m_dynamicAtlases[index].GetTexture();
		}
		
		public virtual double GetBaseLine()
		{
			return m_base;
		}
		
		public virtual double GetLineHeight()
		{
			return m_lineHeight;
		}
		
		/// <summary>
		/// With the default 0.25 and lineHeight 40 this returns 10; it is NaN before parsing.
		/// </summary>
		public virtual double GetExtraSpace()
		{
			return m_extraWidthFraction * m_lineHeight;
		}
		
		public virtual void SetIsFont3DUI( bool value )
		{
			m_is3DUIFont = value;
		}
		
		/// <summary>
		/// With the binary format on, "ui/fonts/bitter.fnt" becomes "binary/ui/fonts/bitter.bfnt".
		/// </summary>
		protected override string GetMappedURL(string url)
		{
			if( s_enableBinaryFormat )
				url = "binary/" + _root.String.replace(url, ".fnt", ".bfnt");
			
			return url;
		}
		
		/// <summary>
		/// The XML is turned into a node tree and released before ParseFontData reads the tree; the
		/// tree and raw bytes are then freed. It returns true unless ParseFontData throws.
		/// </summary>
		protected override bool Parse(ByteArray data, int size)
		{
			base.Parse(data, size);
			
			if (m_xmlNode == null)
			{
				m_xmlNode = new RxXMLNode();
				m_xmlNode.InitializeFromXML(m_xml);
				flash.system.System.disposeXML(m_xml);
				m_xml = null;
			}
			
			ParseFontData();
			
			m_xmlNode.Delete();
			m_xmlNode = null;
			
			data.clear();
			return true;
		}
		
		void ParseFontData()
		{
			// Page image files are relative to the font file's folder, so "ui/fonts/bitter.fnt"
			// gives "ui/fonts/", and a URL without a slash gives an empty base.
			string urlBase = m_url;
			int pathIdx = urlBase.LastIndexOf('/');
			if (pathIdx >= 0)
				urlBase = urlBase.Substring(0, pathIdx + 1);
			else
				urlBase = string.Empty;
			
			double atlasWidth = 0;
			double atlasHeight = 0;
			// Per-page sizes keyed by page id, taken from optional w and h attributes and used
			// instead of scaleW/scaleH for 3D fonts.
			object atlasesWidth = Object_fn.Object();
			object atlasesHeight = Object_fn.Object();
			Vector<RxXMLNode> children = m_xmlNode.GetChildren();
			
			// Node order matters: common must come before chars for base and atlas size, and pages
			// before chars for per-page sizes. Unknown tags are ignored.
			foreach (RxXMLNode node in children)
			{
				object attr = node.GetAttributes();
				Vector<RxXMLNode> subChildren = node.GetChildren();
				string nodename = node.GetTag();
				
				switch(nodename)
				{
					case "info":
					{
						if( RxBitmapFont.FontDataSites.Site0 == null ) RxBitmapFont.FontDataSites.Site0 = new PSGetIndex();
						m_face = RxBitmapFont.FontDataSites.Site0.GetIndexImplicitToString(attr, "face");
						if( RxBitmapFont.FontDataSites.Site1 == null ) RxBitmapFont.FontDataSites.Site1 = new PSGetIndex();
						m_size = RxBitmapFont.FontDataSites.Site1.GetIndexToNumber(attr, "size");
						if( RxBitmapFont.FontDataSites.Site2 == null ) RxBitmapFont.FontDataSites.Site2 = new PSGetIndex();
						m_bold = RxBitmapFont.FontDataSites.Site2.GetIndexImplicitToString(attr, "bold") == "1";
						continue;
					}
					case "common":
					{
						if( RxBitmapFont.FontDataSites.Site3 == null ) RxBitmapFont.FontDataSites.Site3 = new PSGetIndex();
						m_lineHeight = RxBitmapFont.FontDataSites.Site3.GetIndexToNumber(attr, "lineHeight");
						if( RxBitmapFont.FontDataSites.Site4 == null ) RxBitmapFont.FontDataSites.Site4 = new PSGetIndex();
						m_base = RxBitmapFont.FontDataSites.Site4.GetIndexToNumber(attr, "base");
						
						// The atlas size is read only for 3D fonts, because only they compute
						// normalized coordinates.
						if( m_is3DUIFont )
						{
							if( RxBitmapFont.FontDataSites.Site5 == null ) RxBitmapFont.FontDataSites.Site5 = new PSGetIndex();
							atlasWidth = RxBitmapFont.FontDataSites.Site5.GetIndexToNumber(attr, "scaleW");
							if( RxBitmapFont.FontDataSites.Site6 == null ) RxBitmapFont.FontDataSites.Site6 = new PSGetIndex();
							atlasHeight = RxBitmapFont.FontDataSites.Site6.GetIndexToNumber(attr, "scaleH");
						}
						continue;
					}
					case "pages":
					{
						uint numAtlases = subChildren.length;
						if (numAtlases < 1)
							throw new Error("bitmap font requires at least 1 atlas image");
						else
						{
							// The fixed-length vector holds one slot per page node, so each page
							// id has to lie within 0 to count - 1.
							m_atlases = new Vector<RxAssetImage>(numAtlases, true);
							
							foreach (RxXMLNode atlasNode in subChildren)
							{
								object atlasAttr = atlasNode.GetAttributes();
								
								if( RxBitmapFont.FontDataSites.Site7 == null ) RxBitmapFont.FontDataSites.Site7 = new PSGetIndex();
								uint id = RxBitmapFont.FontDataSites.Site7.GetIndexToUInt(atlasAttr, "id");
								// Two pages with the same id are rejected instead of one replacing
								// the other.
								if (m_atlases[id] != null)
									throw new Error("bitmap font contains redundant page id");

								if( RxBitmapFont.FontDataSites.Site8 == null ) RxBitmapFont.FontDataSites.Site8 = new PSGetIndex();
								string imgFile = RxBitmapFont.FontDataSites.Site8.GetIndexImplicitToString(atlasAttr, "file");
								
								string imgFilePath;
								
								if( m_is3DUIFont )
								{
									// Lazy Hack !!!
									if( _root.String.indexOf( imgFile, "sdf_", 0 ) == -1 )
									{
										imgFile = "sdf_" + imgFile;
									}
									imgFilePath = urlBase + imgFile;
									imgFilePath = RxFilePath.GetGpuTextureUrl( imgFilePath );
									m_atlases[id] = RxAssetImage.Load( imgFilePath, 2, RxAssetImage.TYPE_GPU_TEXTURE );
								}
								else
								{
									imgFilePath = urlBase + imgFile;
									m_atlases[id] = RxAssetImage.Load(imgFilePath, 3, 480 * 64);
								}
								
								// -1 marks a missing attribute; page sizes are stored only when
								// both are positive, otherwise the common scaleW and scaleH apply.
								double pageWidth = -1;
								double pageHeight = -1;
								
								if( PlayScript.Dynamic.hasOwnProperty(atlasAttr, "w") )
								{	
									if( RxBitmapFont.FontDataSites.Site9 == null ) RxBitmapFont.FontDataSites.Site9 = new PSGetIndex();
									pageWidth = RxBitmapFont.FontDataSites.Site9.GetIndexToNumber(atlasAttr, "w");
								}
								if( PlayScript.Dynamic.hasOwnProperty(atlasAttr, "h") )
								{
									if( RxBitmapFont.FontDataSites.SiteA == null ) RxBitmapFont.FontDataSites.SiteA = new PSGetIndex();
									pageHeight = RxBitmapFont.FontDataSites.SiteA.GetIndexToNumber(atlasAttr, "h");
								}
									
								if( pageWidth > 0 && pageHeight > 0 )
								{
									if( RxBitmapFont.FontDataSites.SiteB == null ) RxBitmapFont.FontDataSites.SiteB = new PSSetIndex();
									RxBitmapFont.FontDataSites.SiteB.SetIndexToNumber(atlasesWidth, RxBitmapFont.FontDataSites.SiteB.ConvertIndex(atlasesWidth, id), pageWidth);
									if( RxBitmapFont.FontDataSites.SiteC == null ) RxBitmapFont.FontDataSites.SiteC = new PSSetIndex();
									RxBitmapFont.FontDataSites.SiteC.SetIndexToNumber(atlasesHeight, RxBitmapFont.FontDataSites.SiteC.ConvertIndex(atlasesHeight, id), pageHeight);
								}
							}
						}
						continue;
					}
					case "chars":
					{
						uint charCount = subChildren.length;
						if (charCount < 1)
							RxLog.Warning("bitmap font with no characters");

						foreach (RxXMLNode charNode in subChildren)
						{
							object charAttr = charNode.GetAttributes();

							if( RxBitmapFont.FontDataSites.SiteD == null ) RxBitmapFont.FontDataSites.SiteD = new PSGetIndex();
							uint id = RxBitmapFont.FontDataSites.SiteD.GetIndexToUInt(charAttr, "id");
							// The first char parsed becomes the fallback glyph, even when that id
							// turns out to be a duplicate.
							if (m_defaultCharacter == -1)
								m_defaultCharacter = (int)id;
							// The first definition of a code wins; later ones are skipped with a
							// warning.
							if (PlayScript.Dynamic.hasOwnProperty(m_charMap, id))
							{
								RxLog.Warning("ignoring duplicate character definition");
								continue;
							}

							RxBitmapFontCharacter c = new RxBitmapFontCharacter();
							c.m_charCode = id;
							if( RxBitmapFont.FontDataSites.SiteE == null ) RxBitmapFont.FontDataSites.SiteE = new PSGetIndex();
							c.m_atlas    = RxBitmapFont.FontDataSites.SiteE.GetIndexToUInt(charAttr, "page");
							if( RxBitmapFont.FontDataSites.SiteF == null ) RxBitmapFont.FontDataSites.SiteF = new PSGetIndex();
							c.m_u0       = RxBitmapFont.FontDataSites.SiteF.GetIndexToNumber(charAttr, "x");
							if( RxBitmapFont.FontDataSites.Site10 == null ) RxBitmapFont.FontDataSites.Site10 = new PSGetIndex();
							c.m_v0       = RxBitmapFont.FontDataSites.Site10.GetIndexToNumber(charAttr, "y");
							if( RxBitmapFont.FontDataSites.Site11 == null ) RxBitmapFont.FontDataSites.Site11 = new PSGetIndex();
							c.m_width    = RxBitmapFont.FontDataSites.Site11.GetIndexToNumber(charAttr, "width");
							if( RxBitmapFont.FontDataSites.Site12 == null ) RxBitmapFont.FontDataSites.Site12 = new PSGetIndex();
							c.m_height   = RxBitmapFont.FontDataSites.Site12.GetIndexToNumber(charAttr, "height");
							if( RxBitmapFont.FontDataSites.Site13 == null ) RxBitmapFont.FontDataSites.Site13 = new PSGetIndex();
							c.m_xoffset  = RxBitmapFont.FontDataSites.Site13.GetIndexToNumber(charAttr, "xoffset");
							// 3D fonts keep yoffset as given; others store it relative to the
							// baseline, so yoffset 5 with base 30 becomes -25, and NaN if common
							// came after chars.
							if( m_is3DUIFont )
							{
								if( RxBitmapFont.FontDataSites.Site14 == null ) RxBitmapFont.FontDataSites.Site14 = new PSGetIndex();
								c.m_yoffset  = RxBitmapFont.FontDataSites.Site14.GetIndexToNumber(charAttr, "yoffset");
							}
							else
							{
								if( RxBitmapFont.FontDataSites.Site15 == null ) RxBitmapFont.FontDataSites.Site15 = new PSGetIndex();
								c.m_yoffset  = RxBitmapFont.FontDataSites.Site15.GetIndexToNumber(charAttr, "yoffset") - m_base;
							}
							if( RxBitmapFont.FontDataSites.Site16 == null ) RxBitmapFont.FontDataSites.Site16 = new PSGetIndex();
							c.m_xadvance = RxBitmapFont.FontDataSites.Site16.GetIndexToNumber(charAttr, "xadvance");
							
							// Normalized coordinates divide by this page's size, so x 256 on a
							// 1024-wide page gives 0.25; a page without w and h uses the common
							// size.
							if( m_is3DUIFont )
							{
								uint atlasId = c.m_atlas;
								
								double charAtlasWidth = atlasWidth;
								double charAtlasHeight = atlasHeight;
								
								if( PlayScript.Dynamic.hasOwnProperty(atlasesWidth, atlasId) &&
								    PlayScript.Dynamic.hasOwnProperty(atlasesHeight, atlasId) )
								{	
									if( RxBitmapFont.FontDataSites.Site17 == null ) RxBitmapFont.FontDataSites.Site17 = new PSGetIndex();
									charAtlasWidth = RxBitmapFont.FontDataSites.Site17.GetIndexToNumber(atlasesWidth, RxBitmapFont.FontDataSites.Site17.ConvertIndex(atlasesWidth, atlasId));
									if( RxBitmapFont.FontDataSites.Site18 == null ) RxBitmapFont.FontDataSites.Site18 = new PSGetIndex();
									charAtlasHeight = RxBitmapFont.FontDataSites.Site18.GetIndexToNumber(atlasesHeight, RxBitmapFont.FontDataSites.Site18.ConvertIndex(atlasesHeight, atlasId));
								}
								
								if( RxBitmapFont.FontDataSites.Site19 == null ) RxBitmapFont.FontDataSites.Site19 = new PSGetIndex();
								c.m_u0n      = RxBitmapFont.FontDataSites.Site19.GetIndexToNumber(charAttr, "x")      / charAtlasWidth;
								if( RxBitmapFont.FontDataSites.Site1A == null ) RxBitmapFont.FontDataSites.Site1A = new PSGetIndex();
								c.m_v0n      = RxBitmapFont.FontDataSites.Site1A.GetIndexToNumber(charAttr, "y")      / charAtlasHeight;
								if( RxBitmapFont.FontDataSites.Site1B == null ) RxBitmapFont.FontDataSites.Site1B = new PSGetIndex();
								c.m_width2   = RxBitmapFont.FontDataSites.Site1B.GetIndexToNumber(charAttr, "width")  / charAtlasWidth;
								if( RxBitmapFont.FontDataSites.Site1C == null ) RxBitmapFont.FontDataSites.Site1C = new PSGetIndex();
								c.m_height2  = RxBitmapFont.FontDataSites.Site1C.GetIndexToNumber(charAttr, "height") / charAtlasHeight;
							}

							if( RxBitmapFont.FontDataSites.Site1D == null ) RxBitmapFont.FontDataSites.Site1D = new PSSetIndex();
							RxBitmapFont.FontDataSites.Site1D.SetIndexToReference<RxBitmapFontCharacter>(m_charMap, RxBitmapFont.FontDataSites.Site1D.ConvertIndex(m_charMap, id), c);
						}
						continue;
					}
					case "kernings":
					{
						// Kerning is stored on the second character keyed by the first, matching
						// GetStringWidth, which asks the current glyph for the previous code.
						foreach (RxXMLNode kernNode in subChildren)
						{
							object kernAttr = kernNode.GetAttributes();
							if( RxBitmapFont.FontDataSites.Site1E == null ) RxBitmapFont.FontDataSites.Site1E = new PSGetIndex();
							uint id1 = RxBitmapFont.FontDataSites.Site1E.GetIndexToUInt(kernAttr, "first");
							if( RxBitmapFont.FontDataSites.Site1F == null ) RxBitmapFont.FontDataSites.Site1F = new PSGetIndex();
							uint id2 = RxBitmapFont.FontDataSites.Site1F.GetIndexToUInt(kernAttr, "second");
							if( RxBitmapFont.FontDataSites.Site20 == null ) RxBitmapFont.FontDataSites.Site20 = new PSGetIndex();
							int offset = RxBitmapFont.FontDataSites.Site20.GetIndexToInt(kernAttr, "amount");
							if( RxBitmapFont.FontDataSites.Site21 == null ) RxBitmapFont.FontDataSites.Site21 = new PSGetIndex();
							RxBitmapFontCharacter c = RxBitmapFont.FontDataSites.Site21.GetIndexToReference<RxBitmapFontCharacter>(m_charMap, RxBitmapFont.FontDataSites.Site21.ConvertIndex(m_charMap, id2));
							if (c.m_kernings == null)
								c.m_kernings = Object_fn.Object();
							if( RxBitmapFont.FontDataSites.Site22 == null ) RxBitmapFont.FontDataSites.Site22 = new PSSetIndex();
							RxBitmapFont.FontDataSites.Site22.SetIndexToNumber(c.m_kernings, RxBitmapFont.FontDataSites.Site22.ConvertIndex(c.m_kernings, id1), offset);
						}
						continue;
					}
				}
			}
		}
		
		/// <summary>
		/// Listeners receive a plain event each time the pending dynamic loads drop back to zero.
		/// </summary>
		public virtual void AddDynamicAtlasCallback( System.Delegate callback )
		{
			m_dynamicAtlasEventDispatcher.addEventListener( DYNAMIC_ATLAS_EVENT_NAME, callback );
		}
		
		public virtual void RemoveDynamicAtlasCallback( System.Delegate callback )
		{
			m_dynamicAtlasEventDispatcher.removeEventListener( DYNAMIC_ATLAS_EVENT_NAME, callback );
		}
		
		public virtual void ExecuteDynamicAtlasCallbacks()
		{
			m_dynamicAtlasEventDispatcher.dispatchEvent( new flash.events.Event( DYNAMIC_ATLAS_EVENT_NAME ) );
		}
		
		/// <summary>
		/// Only zh_tw has rules here; every other locale allows a break only after a space. For
		/// zh_tw no space is needed, but a break is refused before a character in the start list
		/// (such as "。") or after one in the end list (such as "(").
		/// </summary>
		public virtual bool GetLineBreakAllowed( uint lastCharCode, uint charCode, string locale )
		{
			object rulesByCharacter = Object_fn.Object(new string[]{ "zh_tw" }, new object[]{
				Object_fn.Object(new string[]{ "forbiddenStartCharacters", "forbiddenEndCharacters", "requireSpace" },
				                 new object[]{ "!%),.:;>?]}¢¨°…‰′″›、。〃〉》」』】〕〗〞︶︺︾﹀﹂﹚﹜﹞！＂％＇），．：；？］｜｝～￠",
				                               "$([{£¥〈《「『【〔〖＄（［｛￡￥",
				                               false })
			});
			
			if( RxBitmapFont.LineBreakSites.Site0 == null ) RxBitmapFont.LineBreakSites.Site0 = new PSGetIndex();
			object localeRules = RxBitmapFont.LineBreakSites.Site0.GetIndexImplicitToObject(rulesByCharacter, locale);
			
			if( RxBitmapFont.LineBreakSites.Site1 == null ) RxBitmapFont.LineBreakSites.Site1 = new PSGetMember("requireSpace");
			// A locale without rules counts as requiring a space.
			bool requireSpace = null == localeRules || PSConverter.ToBoolean( RxBitmapFont.LineBreakSites.Site1.GetMemberToUntyped(localeRules) );
			if( requireSpace && lastCharCode != SPACE_CHAR_CODE )
			{
				return false;
			}
			
			if( null != localeRules )
			{
				if( RxBitmapFont.LineBreakSites.Site2 == null ) RxBitmapFont.LineBreakSites.Site2 = new PSGetMember("forbiddenStartCharacters");
				string forbiddenStartCharacters = RxBitmapFont.LineBreakSites.Site2.GetMemberImplicitToString(localeRules);
				// The code is turned into a one-character string and searched in the list; a null
				// list forbids nothing.
				bool forbiddenStartCharactersConditional = null == forbiddenStartCharacters || -1 == _root.String.indexOf(forbiddenStartCharacters, _root.String.fromCharCode( new object[]{ charCode } ), 0);
				if( !forbiddenStartCharactersConditional )
				{
					return false;
				}
				
				if( RxBitmapFont.LineBreakSites.Site3 == null ) RxBitmapFont.LineBreakSites.Site3 = new PSGetMember("forbiddenEndCharacters");
				string forbiddenEndCharacters = RxBitmapFont.LineBreakSites.Site3.GetMemberImplicitToString(localeRules);
				bool forbiddenEndCharactersConditional = null == forbiddenEndCharacters || -1 == _root.String.indexOf(forbiddenEndCharacters, _root.String.fromCharCode( new object[]{ lastCharCode } ), 0);
				if( !forbiddenEndCharactersConditional )
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Holders for call-site objects; each field is created by its first user and reused by
		/// later calls.
		/// </summary>
		static class FontExistsSites
		{
			public static PSGetMember Site0;
		}
		
		static class FontNameSites
		{
			public static PSGetIndex Site0;
			public static PSGetIndex Site1;
		}
		
		static class DynamicAtlasEnabledSites
		{
			public static PSGetIndex Site0;
			public static PSGetIndex Site1;
		}
		
		static class StyleCacheSites
		{
			public static PSGetIndex Site0;
			public static PSSetIndex Site1;
			public static PSSetIndex Site2;
			public static PSSetIndex Site3;
		}
		
		static class CharacterSites
		{
			public static PSGetIndex Site0;
			public static PSGetIndex Site1;
			public static PSGetIndex Site2;
			public static PSGetIndex Site3;
			public static PSGetIndex Site4;
		}
		
		static class RequestSites
		{
			public static PSSetIndex Site0;
		}
		
		static class DynamicCharMapSites
		{
			public static PSSetIndex Site0;
		}
		
		static class LineBreakSites
		{
			public static PSGetIndex Site0;
			public static PSGetMember Site1;
			public static PSGetMember Site2;
			public static PSGetMember Site3;
		}
		
		static class FontDataSites
		{
			public static PSGetIndex Site0;
			public static PSGetIndex Site1;
			public static PSGetIndex Site2;
			public static PSGetIndex Site3;
			public static PSGetIndex Site4;
			public static PSGetIndex Site5;
			public static PSGetIndex Site6;
			public static PSGetIndex Site7;
			public static PSGetIndex Site8;
			public static PSGetIndex Site9;
			public static PSGetIndex SiteA;
			public static PSSetIndex SiteB;
			public static PSSetIndex SiteC;
			public static PSGetIndex SiteD;
			public static PSGetIndex SiteE;
			public static PSGetIndex SiteF;
			public static PSGetIndex Site10;
			public static PSGetIndex Site11;
			public static PSGetIndex Site12;
			public static PSGetIndex Site13;
			public static PSGetIndex Site14;
			public static PSGetIndex Site15;
			public static PSGetIndex Site16;
			public static PSGetIndex Site17;
			public static PSGetIndex Site18;
			public static PSGetIndex Site19;
			public static PSGetIndex Site1A;
			public static PSGetIndex Site1B;
			public static PSGetIndex Site1C;
			public static PSSetIndex Site1D;
			public static PSGetIndex Site1E;
			public static PSGetIndex Site1F;
			public static PSGetIndex Site20;
			public static PSGetIndex Site21;
			public static PSSetIndex Site22;
		}
	}
}
