/*
 * Parses comma-separated text into a jagged vector of rows, one vector of cells per nonblank line,
 * and serves cells by column and row. Parse splits each line on commas outside quotes, unquotes
 * cells and drops comment cells. It then maps each line's first cell to its row index and the
 * header row's cells to column indices, and compacts both maps. AddRowFromJSON can later add or
 * extend rows and columns in the same grid and maps.
 */
using System;
using engine.core;
using flash.utils;
using PlayScript.DynamicRuntime;
using _root;
using Array = _root.Array;
using String = System.String;


namespace engine.asset
{
	public class RxAssetCSV_Text : RxAssetCSV
	{
		private static RegExp s_stripCR         = new RegExp("\\r", "g");
		private static RegExp s_emptyRow        = new RegExp("\\S+");
		private static RegExp s_splitRow        = new RegExp(",(?=(?:[^\\\"]*\\\"[^\\\"]*\\\")*(?![^\\\"]*\\\"))");
		private static RegExp s_stripQuotes     = new RegExp("^\\\"(.*)\\\"$");
		private static RegExp s_singlefyQuotes  = new RegExp("\\\"\\\"", "g");
		private static RegExp s_comment         = new RegExp("^\\/\\/(.*)");
		
		private static PSGetIndex s_getIndex    = new PSGetIndex();
		private static PSSetIndex s_setIndex    = new PSSetIndex();
		
		// -------------------
		//  Private members
		// -------------------
		private Vector<Vector<String>> m_array;
		
		// -------------------
		//  Constructor
		// -------------------
		public RxAssetCSV_Text() : base( CONSTRUCTOR_MAGIC )
		{
			m_array = new Vector<Vector<String>>(0, false);
		}

		// -------------------
		//  Public methods
		// -------------------

		public override string GetString( int col, int row )
		{
			if ( 0 <= row && row < m_array.length )
			{
				Vector<String> cols = m_array[row];
				// Rows can differ in length, so a column past the end of this row yields null
				// rather than an error.
				if (col < cols.length)
				{
					return cols[col];
				}
			}
			return null;
		}

		public override void AddRowFromJSON(String row, String json)
		{
			Vector<string> rowArray;
			if (RowExists(row))
			{
				// An existing row is fetched through the index stored for its name and filled in
				// place.
				rowArray = s_getIndex.GetIndexToReference<Vector<string>>(m_array, s_getIndex.GetIndexToUntyped(m_row, row));
			}
			else
			{
				// A new row takes the next index, holds its own name in cell 0 like parsed rows,
				// and is appended.
				s_setIndex.SetIndexToUInt(m_row, row, m_array.length);
				rowArray = new Vector<string>(0, false);
				rowArray.push(row);
				this.m_array.push(rowArray);
			}

			if (json != null && json.Length > 0)
			{
				object jsonObj;
				string key;
				uint index;

				try {
					jsonObj = JSON.parse(json);
				} catch (System.Exception) {
					RxLog.Error("RxAssetCSV_Text: Bad JSON data", Object_fn.Object(new string[] { "url", "row", "json" }, new object[] { m_url, row, json }));
					// On bad JSON the row is still created or kept; only its cell values are
					// skipped.
					return;
				}

				System.Collections.IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(jsonObj);
				while (keys.MoveNext()) {
					key = PSConverter.ToString(keys.Current);

					if (this.ColExists(key)) {
						index = s_getIndex.GetIndexToUInt(m_col, key);
					} else {
						// An unknown key becomes a new column at the end of the header row, so
						// with a header of 5 names the key gets index 5.
						index = m_array[0].length;
						s_setIndex.SetIndexToUInt(m_col, key, index);
						// Register new column by storing ref to name in Row 0
						m_array[0].push(key);
					}

					if (index >= rowArray.length) {
						// A short row is grown so the index fits, and the cells it skips over get
						// no value.
						rowArray.length = index+1;
					}

					rowArray[(index)] = s_getIndex.GetIndexImplicitToString(jsonObj, key);
				}
			}
		}

		protected override bool Parse( ByteArray data, int size )
		{
            flash.system.System.useCodePage = true;
            object intern = Object_fn.Object();
            string raw    = _root.String.replace( data.readUTFBytes((uint)size), s_stripCR, "" );                      
            Array rows    = _root.String.split(raw, "\n", int.MaxValue);
            
            for (int i=0; i < rows.length; i++)
            {
                String line = PSConverter.ImplicitToString(rows[i]);
                // A line with no non-whitespace character is skipped, so blank lines take no row
                // index.
                if( _root.String.search(line, s_emptyRow) != -1 )
                {
                    // split by comma only if comma is not followed by an uneven number of " symbols
                    // This should escape "2,3","4" to be split as if they were a single cell,
                    // but also allow  "2,3",""  or ""hello""  or "2,""3""" to be split correctly;
                    Vector<String> vec = Vector_fn.Vector<String>(_root.String.split(line, s_splitRow, int.MaxValue));
                    // The row key is the raw first cell, taken before quote stripping and comment
                    // removal, and its index is the position this line gets once pushed.
                    s_setIndex.SetIndexToUInt(m_row, vec[0], m_array.length);
                    for( int j = 0; j < vec.length; j++ )
                    {
                        String cell = vec[j];
                        if (cell.Length < 1)
                        {
                            vec[j] = null;
                            continue;
                        }
                        // Attempt to find quoted strings that look like "string ""subtext"" text",
                        // which should become: the string "subtext" text   This does not handle
                        // unnecessary double quotes in non quoted text, such as this text: "
                        if (_root.String.charAt(cell, 0) == "\"")
                        {
                            // For example "a ""b"" c" loses its outer quotes and then becomes a
                            // "b" c.
                            cell = _root.String.replace(cell, s_stripQuotes, "$1");
                            cell = _root.String.replace(cell, s_singlefyQuotes, "\"");
                        }
                        if (_root.String.charAt(cell, 0) == "/")                       
                        {
                            // Treat empty string as comment to avoid creating a string that's "17// comment" where the 17 is in another col
                            cell = _root.String.replace(cell, s_comment, "");                       
                        }
                        if (cell.Length < 1)
                        {
                            vec[j] = null;
                            continue;
                        }
                       
                        vec[j] = RxString.InternLocal(intern, cell);
                    }   
                    this.m_array.push(vec);
                }
            }
		
			// process first row
			for( int i = 0; i < m_array[0].length; i++ )
			{
				// Header cells map names to column indices; a repeated name keeps its last index.
				s_setIndex.SetIndexToInt(m_col, m_array[0][i], i);
			}
			m_numRows    = (int)m_array.length;
			// The column count is the header row's width; later rows may be shorter or longer.
			m_numColumns = (int)m_array[0].length;

			data.clear();			
            flash.system.System.useCodePage = false;			
			OptimizeRowsAndColumns();
			return true;
		}
		
		protected override void Delete()
		{
			m_array = null;
			base.Delete();
		}
	}
}
