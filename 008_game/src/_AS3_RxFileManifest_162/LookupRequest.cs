/*
 * Pairs a path with a delegate in two public fields, set once by the constructor.
 */
using _root;

using System;

namespace _AS3_RxFileManifest_162
{
	public class LookupRequest : _root.Object
	{
		public string m_path;
		public Delegate m_callback;
		public LookupRequest(string path, Delegate callback)
		{
			m_path = path;
			m_callback = callback;
		}
	}
}
