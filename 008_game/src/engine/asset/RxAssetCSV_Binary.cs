/*
 * Reads a packed table: a header with a 2-byte column count and 3-byte row and string counts, then
 * a grid of 3-byte string indices stored row by row, then the length-prefixed UTF strings. Parse
 * fills the grid and the string list, then maps row 0 names to column indices and column 0 names
 * to row indices. GetString resolves any cell through the grid and the string list.
 */
using System;
using engine.core;
using engine.profile;
using flash.utils;
using PlayScript.DynamicRuntime;
using _root;
using String = System.String;


namespace engine.asset
{
	public class RxAssetCSV_Binary : RxAssetCSV
	{
		// -------------------
		//  Private members
		// -------------------
		private Vector<String> m_strings;
		private ByteArray      m_binaryArray;
		
		private static PSSetIndex s_setIndex = new PSSetIndex();
		
		// -------------------
		//  Constructor
		// -------------------
		public RxAssetCSV_Binary() : base( CONSTRUCTOR_MAGIC )
		{
		}
		
		// -------------------
		//  Public methods
		// -------------------
		
		public static void ClearStringPool()
		{
		}
			
		public override String GetString( int col, int row )
		{
			if ( 0 <= row && row < m_numRows && 0 <= col && col < m_numColumns)
			{
				// Each cell takes 3 bytes in row-major order, so with 4 columns the cell at column
				// 1, row 2 starts at 2*4*3 + 1*3 = 27.
				m_binaryArray.position = (uint)(row * m_numColumns * 3 + col * 3);
				int index = (int)((m_binaryArray.readUnsignedByte() << 16) + m_binaryArray.readUnsignedShort());

				// Index 0 marks an empty cell and gives null; index n names m_strings[n-1].
				if (0 < index && index <= m_strings.length)
				{
					return m_strings[index-1];
				}
			}
			return null;
		}

		public override void AddRowFromJSON(String row, String json)
		{
			throw new Error("Unimplemented; use RxAssetCSV_Text instead for "+m_url);
		}

		public override String GetUnmappedURL(String url)
		{
			int skip = "binary/".Length;
			// Drops the 7-character "binary/" prefix and everything from the first dot, so
			// "binary/data/units.bcsv" becomes "data/units.csv".
			string unmappedURL = PSConverter.ImplicitToString(_root.String.split(_root.String.substring(url, skip, int.MaxValue), ".", int.MaxValue)[0]) + ".csv";

			return unmappedURL;
		}
		
		// -------------------
		//  Protected methods
		// -------------------
		protected override String GetMappedURL(String url)
		{
			return ("binary/"+(_root.String.replace(url, ".csv", ".bcsv")));
		}
		
		protected override bool Parse( ByteArray data, int size )
		{
			string tag = "decompress-"+m_url;
			
			RxProfiler.BeginSection(tag);
			RxSPF.Work3( data );
			RxProfiler.EndSection(tag);
						
			// An empty buffer is flagged corrupt, yet Parse still returns true and leaves the grid
			// unset.
			if( data.length == 0 )
			{
				FlagAsCorrupt();
				return true;
			}
			
			m_numColumns    = (int)data.readUnsignedShort();
			m_numRows       = (int)((data.readUnsignedByte() << 16) + data.readUnsignedShort());
			int numStrings	= (int)((data.readUnsignedByte() << 16) + data.readUnsignedShort()); 
			
			int remainingBytes = m_numColumns*m_numRows*3;

			m_binaryArray = new ByteArray();m_binaryArray.mLeakDebug = "CSV_Binary 97";
			data.readBytes(m_binaryArray,0,(uint)remainingBytes);
			
			m_strings = new Vector<string>( (uint)numStrings, true );
			for( int i = 0; i < numStrings; i++ )
			{
				int utf_length  = (int)data.readUnsignedShort();
				string utf_data = data.readUTFBytes((uint)utf_length);
				m_strings[i]    = utf_data;
			}
			
			for( int i = 0; i < m_numColumns; i++ )
			{
				// The maps are filled after the grid and strings exist, because GetString needs
				// both; a repeated header name keeps the last index given to it.
				s_setIndex.SetIndexToInt(m_col, GetString(i, 0), i);
			}
			
			for( int i = 0; i < m_numRows; i++ )
			{
				s_setIndex.SetIndexToInt(m_row, GetString(0, i), i);
			}
			
			data.clear();
			return true;
		}
			
		protected override void Delete()
		{
			m_strings = null;
			if (m_binaryArray != null)
			{
				m_binaryArray.clear();
			}
			m_binaryArray = null;
			base.Delete();
		}
		
	}
}
