using System;
using engine.core;
using engine.profile;
using flash.utils;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;
using String = System.String;


namespace engine.asset
{
	/// <summary>
	/// Base for csv assets. Subclasses supply GetString, Parse and AddRowFromJSON. Row 0 holds the
	/// column names and column 0 holds the row names, so data cells start at row 1.
	/// </summary>
	public class RxAssetCSV : RxAsset
	{
		// -------------------
		//  Protected members
		// -------------------
		protected const uint CONSTRUCTOR_MAGIC = (uint)0xABADF00D;
		/// <summary>
		/// Maps each name found in row 0 to its column index, and m_row maps each name in column 0
		/// to its row index.
		/// </summary>
		protected object m_col = null;
		protected object m_row = null;
		protected int m_numColumns = 0;
		protected int m_numRows = 0;
		
		// -------------------
		//  Constructor
		// -------------------
		public RxAssetCSV( uint magic ) : base()
		{
			// prevent improper use of API
			if( magic != CONSTRUCTOR_MAGIC )
			{
				// Only subclasses passing CONSTRUCTOR_MAGIC get past here; callers go through Load
				// or Create.
				throw new Error("don't instantiate this class directly");
			}
			
			m_col = Object_fn.Object();
			m_row = Object_fn.Object();
			
		}
		
		// -------------------
		//  Public methods
		// -------------------
		public virtual int rows						 {	get { return m_numRows; } }
		public virtual int columns					 {	get { return m_numColumns; } }
		private static bool s_enableBinaryFormat     = false;
		
		/** 
		 * Selects whether csv assets are loaded from the compressed binary format or from plain text.
		 **/
		public static void EnableBinaryFormat( bool value )
		{
			s_enableBinaryFormat = value;
		}
		
		/// Loads a csv asset
		/// It can be a compressed binary csv or plain text
		public static RxAssetCSV Load( String url, int priority=3, bool doProfiling=false )
		{
			// The flag is read on every Load, so set it before the first load. An asset already
			// registered under the url is reused and keeps the subclass it was created with.
			if (s_enableBinaryFormat)
			{
				return LoadBinary(url, priority, doProfiling);
			}
			return LoadText(url, priority );
		}
		
		public static RxAssetCSV Lookup( String url )
		{
			return LookupIgnoreType(url) as RxAssetCSV;
		}
		
		/// Creates a csv with no url. The returned object cannot be loaded or reloaded
		public static RxAssetCSV Create( String name )
		{
			// Always the text form, because only it accepts rows from AddRowFromJSON.
			RxAssetCSV csv = new RxAssetCSV_Text();
			csv.m_url = name;
			csv.AddToAssetDictionary( );
			return csv;
		}
		
		// -------------------
		//  Internal/Private methods
		// -------------------
		
		/// Loads a plain text csv asset
		private static RxAssetCSV LoadText( String url, int priority=3 )
		{
			// Reuses the asset registered for this url, so repeated loads queue the same object.
			RxAssetCSV csv = Lookup( url );
			if (csv == null)
			{
				csv = new RxAssetCSV_Text();
			}
			csv.Queue( url, priority );
			return csv;
		}
		
		
		/// Loads a binary compressed csv
		private static RxAssetCSV LoadBinary( String url, int priority=3, bool doProfiling=false )
		{
			RxAssetCSV csv = Lookup( url );
			if (csv == null)
			{
				csv = new RxAssetCSV_Binary();
			}
			if (doProfiling)
			{
				csv.EnableProfiling();
			}
			csv.Queue( url, priority );
			return csv;
		}
		
		// Returns an int for the cell at x,y. This method assumes you're
		// handling any special types correctly
		public virtual int GetInt( int x, int y )
		{
			return PSConverter.ToInt(GetString(x,y));
		}
		
		// Returns a number for the cell at x,y. This method assumes you're
		// handling any special types correctly
		public virtual double GetNumber( int x, int y )
		{
			String str = GetString(x,y);
			return RxString.ConvertToNumber( str, 0 );
		}
		
		// Returns a string for the cell at x,y. This method assumes you're
		// handling any special types correctly
		public virtual String GetString( int x, int y )
		{
			throw new Error("abstract method");
		}
		
		// Returns true if there's a column maped to @name, false otherwise
		public virtual bool ColExists( String name )
		{
			return ( m_col != null && PlayScript.Dynamic.hasOwnProperty(m_col, name) );
		}

		// Returns the number stored in column @columnName, row @rowIndex.
		// If entry is not defined, @defaultValue is returned
		public virtual int GetColInt( String columnName, int rowIndex, int defaultValue = 0 )
		{
			// A bad index is only logged and the lookup still runs. Row 0 returns the column's
			// header name.
			if (rowIndex <= 0)
			{
				ReportBadRowIndexError(rowIndex); 
			}
			
			if (!ColExists(columnName))
			{
				ReportMissingEntryError(false, columnName, String.Empty, rowIndex);
				return defaultValue;
			}
			
			string result = GetString(s_getIndex.GetIndexToInt(m_col, columnName), rowIndex); 
			// A null result comes from an out-of-range row or an empty cell, and both give
			// defaultValue.
			return (result == null ? defaultValue : PSConverter.ToInt(result));
		}

		// Returns the number stored in column @name. If entry is not
		// defined, 0 is returned
		public virtual double GetColNumber( String name, int entry )
		{
			if (entry <= 0)
			{
				ReportBadRowIndexError(entry); 
			}
			
			String str = this.GetColString(name,entry);
			return RxString.ConvertToNumber(str, 0);
		}
		
		// Returns the string stored in column @columnName, row @rowIndex.
		// If entry is not defined, null is returned
		public virtual String GetColString( String columnName, int rowIndex )
		{
			if (rowIndex <= 0)
			{
				ReportBadRowIndexError(rowIndex); 
			}
			
			if (!ColExists(columnName))
			{
				ReportMissingEntryError(false, columnName, String.Empty, rowIndex);
				return null;
			}
			return GetString( s_getIndex.GetIndexToInt(m_col, columnName),rowIndex);
		}
				
		// Returns the string stored in column @columnName, row @rowIndex split at commas
		// into an Array of Strings, or null if the entry is not defined
		public virtual Array GetColStringArray( String columnName, int rowIndex )
		{
			if (rowIndex <= 0)
			{
				ReportBadRowIndexError(rowIndex); 
			}
			
			return GenerateArrayFromCSVString(this.GetColString(columnName, rowIndex));
		}
		
		// Returns true if there's a row maped to @name, false otherwise
		public virtual bool RowExists( String name )
		{
			return ( m_row != null && PlayScript.Dynamic.hasOwnProperty(m_row, name) );
		}
		
		// Returns the number stored in @name, row @entry. If entry is not
		// defined, 0 is returned
		public virtual int GetRowInt( String name, int entry )
		{
			// Here name selects the row and entry is the column index, the reverse of GetColInt,
			// and entry is not range-checked.
			if (!RowExists(name))
			{
				ReportMissingEntryError(true, name, String.Empty, entry);
				return 0;
			}
			
			return PSConverter.ToInt(GetString(entry, s_getIndex.GetIndexToInt(m_row, name)));
		}
		
		/** Returns an object that maps each column name from row 0 to its value in @row,
		 * or null if @row is out of range.
		 **/
		public virtual object GetRowAsObject( int row )
		{
			// Row 0 is accepted, which maps each header name to itself.
			if (row < 0 || row >= m_numRows)
			{
				return null;
			}
			
			string column;
			object obj = Object_fn.Object();
			// If two columns share a header name, the later column's value wins.
			for (int column_index = 0; column_index < m_numColumns; column_index++)
			{
				column = this.GetString(column_index, 0);
				s_setIndex.SetIndexToString(obj, column, GetString(column_index, row));
			}
			return obj;
		}
		
		/** Returns an Array with the values of all the columns in @row,
		 * or null if @row is out of range.
		 **/
		public virtual Array GetRowAsStringArray( int row )
		{
			if (row < 0 || row >= m_numRows)
			{
				return null;
			}
			
			Array arr = new Array();
			for (int column_index = 0; column_index < m_numColumns; column_index++)
			{
				arr.push(GetString(column_index, row));
			}
			return arr;
		}

		// Returns a number value stored in @name, row @entry. If entry is not
		// defined, 0 is returned
		public virtual double GetRowNumber( String name, int entry )
		{
			String str = this.GetRowString(name,entry);
			return RxString.ConvertToNumber(str, 0);
		}
		
		// Returns a string value stored in @name, row @entry. If entry is not
		// defined, null is returned
		public virtual String GetRowString( String name, int entry )
		{
			if (!RowExists(name))
			{
				ReportMissingEntryError(true, name, String.Empty, entry);
				return null;
			}
			
			return GetString( entry,s_getIndex.GetIndexToInt(m_row, name) );
		}
				
		// 1:1 look up for a value at a specified column and row.
		// returns @defaultValue is the entry does not exist
		public virtual int GetMappedInt( String col, String row, int defaultValue = 0 )
		{
			String val = GetMappedString(col, row);
			// A null or empty cell counts as false and gives defaultValue; any other text is
			// converted.
			return (!PSConverter.ToBoolean(val)) ? defaultValue : PSConverter.ToInt(val);
		}

		public virtual uint GetMappedUInt( String col, String row, uint defaultValue = 0u)
		{
			String val = GetMappedString(col, row);
			return (!PSConverter.ToBoolean(val)) ? defaultValue : PSConverter.ToUInt(val);
		}
		
		// 1:1 look up for a value at a specified column and row.
		// returns @defaultValue is the entry does not exist
		public virtual double GetMappedNumber( String col, String row, double defaultValue = 0 )
		{
			String str = GetMappedString(col, row);
			return RxString.ConvertToNumber( str, defaultValue );
		}
		
		// 1:1 look up for a value at a specified column and row.
		// returns null if entry does not exist
		public virtual String GetMappedString( String col, String row )
		{
			// The column is checked first, so when both names are missing only the column is
			// reported.
			if (!ColExists(col))
			{
				ReportMissingEntryError(false, col, row);
				return null;
			}
			
			if (!RowExists(row))
			{
				ReportMissingEntryError(true, row, col);
				return null;
			}
			
			return GetString( s_getIndex.GetIndexToInt(m_col, col), s_getIndex.GetIndexToInt(m_row, row) );
		}
		
		// Returns the value at a specified column and row split at commas into an Array of Strings
		// 	@returns array of strings or null if invalid
		public virtual Array	GetMappedStringArray( String col, String row )
		{
			return GenerateArrayFromCSVString( GetMappedString(col, row) );
		}

		// Returns the number stored in in the row with a matching string in column 0.
		public virtual int GetRowNumberFromFirstColumnMapping( String row )
		{
			// Row names come from column 0 of every row, so the header's first cell maps to row 0.
			// Returns -1 when no row has this name.
			if( PlayScript.Dynamic.hasOwnProperty(m_row, row) )
			{
				return s_getIndex.GetIndexToInt(m_row, row);
			}
			return -1;
		}
		
		// Returns the number stored in in the column with a matching string in row 0of the CSV. 
		public virtual int GetColumnNumberFromFirstRowMapping( String column )
		{
			return s_getIndex.GetIndexToInt(m_col, column);
		}
		
		/**
		 * This method retrieves the parameter value associated with the name with startColName and rowName.
		 * If the paramName is not found, the search is carried out across the entire header before a NaN is returned.
		 * @param	rowName - the row to search for the parameter 
		 * @param 	startColName - the column to start the search before iterating the name/value pairs, stepping 2 steps at a time.
		 * @param	paramName - the parameter name
		 * @return 	the value associated with this param name.
		 */
		public virtual double GetParamValue( string paramName, string rowName, string startColName, bool useColumn = true )
		{
			string paramValueString = GetParamValueString( paramName, rowName, startColName, useColumn );
			// A missing or empty value gives NaN, not 0, so callers must test with isNaN.
			if (paramValueString == null || paramValueString == String.Empty)
			{
				return double.NaN;
			}
			return PSConverter.ToNumber(paramValueString);
		}
		
		/**
		 * This method retrieves the parameter value associated with the name with startColName and rowName.
		 * If the paramName is not found, the search is carried out across the entire header before a NULL is returned.
		 * @param	rowName - the row to search for the parameter 
		 * @param 	startColName - the column to start the search before iterating the name/value pairs, stepping 2 steps at a time.
		 * @param	paramName - the parameter name
		 * @return 	the value associated with this param name.
		 */
		public virtual string GetParamValueString( string paramName, string rowName, string startColName, bool useColumn = true )
		{
			string paramValue = null;
			
			if ( rowName != null )
			{
				// Find row in csv
				int targetRow = GetRowNumberFromFirstColumnMapping( rowName );
				// Names and values alternate from the start column. For example, with a start
				// column of 4, names are read at 4, 6 and 8 and values at 5, 7 and 9.
				int column = GetColumnNumberFromFirstRowMapping( startColName );
				bool found = false;
				
				// Fetch specified initial param string value
				for( ; column < columns; column += 2 )
				{
					string temp = GetString( column, targetRow );
					if( temp == paramName )
					{
						found = true;
						paramValue = GetString(column + 1, targetRow);
						break;
					}
				}
				
				// Search for it elsewhere if param not found
				if( !found )
				{
					// Falls back to a column named after the parameter in the same row.
					if( useColumn && ColExists(paramName))
					{
						paramValue = GetMappedString(paramName, rowName);
					}
				}
			}
			return paramValue;
		}
		
		public virtual void AddRowFromJSON(String row, String json)
		{
			throw new Error("abstract method");
		}
		
		// -------------------
		//  Protected methods
		// -------------------
		protected override bool Parse( ByteArray data, int size )
		{
			throw new Error("abstract method");
		}
		
		protected override void Delete()
		{
			m_col = null;
			m_row = null;
			base.Delete();
		}
		
		/**
		 * Replaces the column and the row with Hashonly variant to lower memory footprint. 
		 **/	
		protected virtual void OptimizeRowsAndColumns()
		{
			m_row = RxHashOnlySortedListObject.From(m_row);
			m_col = RxHashOnlySortedListObject.From(m_col);			
		}
		
		
		// -------------------
		//  Private methods
		// -------------------		
		
		// Splits @csvString at commas (ignoring whitespace before each comma)
		// into an Array of Strings. Returns null if @csvString is null
		private Array GenerateArrayFromCSVString(String csvString)
		{
			Array array = null;
			if (csvString != null)
			{
				// Only whitespace before a comma is removed, so "a , b" becomes "a" and " b".
				array = _root.String.split(csvString, new RegExp("\\s*,"), int.MaxValue);
			}
			return array;			
		}
		
		private void ReportMissingEntryError(bool row, String searchString, String otherString, int otherIndex = -1)
		{
			// Lookups of null or "none" are logged under a separate message from other misses.
			string message = SPECIAL_SEARCH_STRINGS.indexOf(searchString) != -1 ? "CSV data missing special search value" : "CSV data missing";
			
			if (row)
			{
				RxLog.Error(message, Object_fn.Object(new string[] { "name", "otherName", "otherIndex", "axis", "url" }, new object[] { searchString, otherString, otherIndex, "row", m_url }));
			}
			else
			{
				RxLog.Error(message, Object_fn.Object(new string[] { "name", "otherName", "otherIndex", "axis", "url" }, new object[] { searchString, otherString, otherIndex, "column", m_url }));
			}
			
		}
		
		private void ReportBadRowIndexError(int rowIndex)
		{
			string message = "CSV look up with invalid row index";
			
			RxLog.Error(message, Object_fn.Object(new string[] { "rowIndex", "url" }, new object[] { rowIndex, m_url }));			
		}
		
		static private readonly Array SPECIAL_SEARCH_STRINGS = Array_fn.Array( new object[] { null, "none" } );
		
		private static PSGetIndex s_getIndex = new PSGetIndex();
		private static PSSetIndex s_setIndex = new PSSetIndex();
	}
}
