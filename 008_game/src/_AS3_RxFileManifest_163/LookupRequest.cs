/*
 * Pairs a path with a callback delegate, both stored as given at construction.
 */
namespace _AS3_RxFileManifest_163
{
	public class LookupRequest : global::_root.Object
	{
		public    LookupRequest(string path, System.Delegate callback)
		{
			m_path = path;
			m_callback = callback;
		}

		public string m_path;
		public System.Delegate m_callback;
	}
}
