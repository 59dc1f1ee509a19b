/*
 * Holds the layout of a texture split into a grid of slices, reads it from an XML node in
 * ParseFromXML, and builds the file URLs of each slice. Every slice has a color file and a depth
 * file, whose prefixes and extensions are stored at indices TEXTURE_TYPE_COLOR and
 * TEXTURE_TYPE_DEPTH. Slices are numbered row by row, and GetSliceURLs zero-pads that number to a
 * width derived from the slice count. All sizes stay 0 until ParseFromXML has run.
 */
using System;
using PlayScript;
using PlayScript.Expando;
using PlayScript.DynamicRuntime;

using engine.asset;
using engine.core;
using engine.loader;

namespace game.graphics
{
	///////////////////////////////////////////////////////////////////////////
	// class RxGigaTextureInfo
	///////////////////////////////////////////////////////////////////////////
	public class RxGigaTextureInfo : _root.Object
	{
		//-----------------------------------------------------------
		// public member data.
		//-----------------------------------------------------------
		public const uint TEXTURE_TYPE_COLOR = 0;
		public const uint TEXTURE_TYPE_DEPTH = 1;
		/// <summary>
		/// Length of the prefix and extension vectors; the type values index them directly.
		/// </summary>
		public const uint NUM_TEXTURE_TYPES  = 2;

		public RxGigaTextureInfo()
		{
			this.m_thumbnail = string.Empty;
			this.m_path      = string.Empty;
			this.m_prefixes = new _root.Vector<string>(2u, true);
			this.m_extensions = new _root.Vector<string>(2u, true);
			this.m_gridWidth = (uint)0;
			this.m_gridHeight = (uint)0;
			this.m_numSlices = (uint)0;
			this.m_numDigits = (uint)0;
			this.m_sliceWidth = (uint)0;
			this.m_sliceHeight = (uint)0;
			this.m_totalWidth = (uint)0;
			this.m_totalHeight = (uint)0;
			this.m_callback = null;
		}

		//-----------------------------------------------------------
		// public virtual methods
		//-----------------------------------------------------------
		public virtual string  GetThumbnailURL()
		{
			// Empty when no thumbnail was given; otherwise the thumbnail file is joined onto the
			// directory path.
			string url = string.Empty;
			if (!string.IsNullOrEmpty(m_thumbnail))
			{
				url = m_path + m_thumbnail;
			}
			return(url);
		}
		
		public virtual string GetPrefix(uint type)
		{
			return(m_prefixes[type]);
		}
		
		public virtual string GetExtension(uint type)
		{
			return(m_extensions[type]);
		}
		
		public virtual uint GetGridWidth()
		{
			return(m_gridWidth);
		}
		
		public virtual uint GetGridHeight()
		{
			return(m_gridHeight);
		}
		
		public virtual uint GetNumSlices()
		{
			return(m_numSlices);
		}

		public virtual uint GetSliceWidth()
		{
			return(m_sliceWidth);
		}
		
		public virtual uint GetSliceHeight()
		{
			return(m_sliceHeight);
		}
		
		public virtual uint GetTotalWidth()
		{
			return(m_totalWidth);
		}
		
		public virtual uint GetTotalHeight()
		{
			return(m_totalHeight);
		}
		
		public virtual string  GetPath()
		{
			return(m_path);
		}
		
		/// <summary>
		/// Row-major order: in a 4-wide grid, cell (1,2) is slice 9.
		/// </summary>
		public virtual uint GetSliceIndex( uint x, uint y)
		{
			// y is row-major swizzled...
			return( y * m_gridWidth + x );
		}
		
		public virtual _root.Vector<string>  GetSliceURLs(uint index)
		{
			uint i;

			// construct the index:
			string numstring = string.Empty;
			// Builds a string of m_numDigits zeros from which the padding is cut.
			for (i=0; i < m_numDigits; ++i)
			{
				 numstring = _root.String.concat(numstring, "0");
			}

			string istring = PSConverter.ToString(index);
			uint currlen = (uint)_root.String.get_length(istring);
			// With 3 digits, index 7 becomes "007". Numbers that already have m_numDigits digits
			// or more are left as they are.
			if (currlen < m_numDigits)
			{
				string padding = _root.String.slice( numstring, 0, PSConverter.ToInt(m_numDigits - currlen) );
				istring = _root.String.concat(padding, istring);
			}
			
			
			_root.Vector<string> urls = new _root.Vector<string>(2u, true);
			for (i=0; i < 2u; ++i)
			{
				// Element 0 is the color file and element 1 the depth file; each is prefix, padded
				// number, a dot and the extension.
				urls[i] = m_prefixes[i] + istring + "." + m_extensions[i];
			}
			
			return(urls);
		}
		
		//---------------------------------------------------------------
		public virtual bool  ParseFromXML(string url, RxXMLNode node)
		{
			// parse out the xml:
			dynamic attribs = node.GetAttributes();
			
			m_thumbnail			= PSConverter.ImplicitToString( (object)attribs["thumbnail"] );
			// An empty or missing thumbnail attribute is left unchanged, and GetThumbnailURL then
			// returns an empty string.
			if (PSConverter.ToBoolean(m_thumbnail))
			{
				m_thumbnail		= RxFilePath.GetGpuTextureUrl(m_thumbnail); // fix extension
			}
			
			m_prefixes[0]		= PSConverter.ImplicitToString( (object)attribs["prefixColor"] );
			m_prefixes[1]		= PSConverter.ImplicitToString( (object)attribs["prefixDepth"] );
			
			// derive the color texture format and its folder from the platform's gpu texture url:
			string dummyUrl			= RxFilePath.GetGpuTextureUrl("engine/dummy.atf");
			// The color extension is the text after the last dot of the converted dummy URL, and
			// the color folder is its second-to-last path segment. For a result such as "a/b/c.d"
			// that gives "d" and "b/".
			int dotIndex			= _root.String.lastIndexOf(dummyUrl, ".", int.MaxValue);
			string colorExtension	= _root.String.substring(dummyUrl, dotIndex + 1, int.MaxValue);
			_root.Array dummyParts	= _root.String.split(dummyUrl, "/", int.MaxValue);
			string colorFolder		= PSConverter.ImplicitToString(dummyParts[dummyParts.length - 2d]) + "/";
			string depthFolder		= "pvr7z/";
			string depthExtension	= "7z";
			m_extensions[0]		= colorExtension;
			m_extensions[1]		= depthExtension;
			
			m_gridWidth			= PSConverter.ToUInt( (object)attribs["gridWidth"] );
			m_gridHeight		= PSConverter.ToUInt( (object)attribs["gridHeight"] );
			
			m_numSlices			= m_gridWidth*m_gridHeight;
			// Digit count for the slice numbers: a 10 by 10 grid has 100 slices, and floor(log10
			// 100)+1 gives 3 digits.
			double log10 = _root.Math.log(m_numSlices) / _root.Math.LN10;
			m_numDigits			= PSConverter.ToUInt( _root.Math.floor(log10) ) + 1;
			
			m_sliceWidth		= PSConverter.ToUInt( (object)attribs["sliceWidth"] );
			m_sliceHeight		= PSConverter.ToUInt( (object)attribs["sliceHeight"] );
			m_totalWidth		= m_gridWidth*m_sliceWidth;
			m_totalHeight		= m_gridHeight*m_sliceHeight;
			
			// turn the relative url into an absolute one
			m_path				= RxFilePath.MergePath(url,string.Empty);
			
			// prepend path and format folder to the prefixes:
			if (PSConverter.ToBoolean(m_prefixes[0]))
			{
				// any '/' chars?
				_root.Vector<string> parts = RxFilePath.SplitPath(m_prefixes[0]);
				// The format folder goes between the two parts returned by SplitPath, and m_path
				// is put in front of the whole. An empty prefix is skipped and stays empty.
				m_prefixes[0] = m_path + parts[0] + colorFolder + parts[1];
			}
			if (PSConverter.ToBoolean(m_prefixes[1]))
			{
				// any '/' chars?
				_root.Vector<string> parts = RxFilePath.SplitPath(m_prefixes[1]);
				m_prefixes[1] = m_path + parts[0] + depthFolder + parts[1];
			}
			
			// Returns true in every case.
			return(true);
		}

		//-----------------------------------------------------------
		// protected member data.
		//-----------------------------------------------------------
		private string        		m_thumbnail; // file of a low res version of the entire field, relative to m_path, optional
		private string        		m_path; // absolute path to the directory containing the slices
		private _root.Vector<string> 		m_prefixes;
		private _root.Vector<string>		m_extensions;
		private uint        		m_gridWidth;
		private uint        		m_gridHeight;
		private uint        		m_numSlices;
		private uint        		m_numDigits;
		private uint        		m_sliceWidth;
		private uint        		m_sliceHeight;
		private uint				m_totalWidth;
		private uint 				m_totalHeight;
		
		private Delegate   m_callback;
	}
}
