/*
 * Immutable pair of a content hash and a byte size, set once in the constructor and read through
 * getters; the size is kept as unsigned.
 */
using engine.core;
using flash.display;
using flash.events;
using flash.filters;
using flash.geom;
using flash.media;
using flash.system;
using flash.text;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;
using _root;

namespace engine.loader
{
	/// <summary>
	/// Base for RxFileManifest, which reuses m_hash and m_size to locate and check its own file.
	/// </summary>
	public class RxFileManifestEntry : _root.Object
	{
		public RxFileManifestEntry(string hash, int size)
		{
			m_hash = hash;
			m_size = (uint)size;
		}
		
		public virtual string hash
		{
			get
			{
				return m_hash;
			}
		}
		
		public virtual uint size
		{
			get
			{
				return m_size;
			}
		}
		
		protected string m_hash;
		protected uint m_size;
	}
}
