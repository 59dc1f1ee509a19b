/*
 * Holds the settings RxFileLoader reads for each download: a source name, compared with "cdn" for
 * rate tracking, a timeout in seconds where zero disables it, the retry count and whether
 * downloads use the file cache.
 */
using _root;
using System;

namespace engine.loader
{
	public class RxFileLoaderProfile : _root.Object
	{
		private string m_name;
		private int m_timeout;
		private int m_retries;
		private bool m_cache;
		
		public RxFileLoaderProfile(string name, int timeout, int retries, bool cache)
		{
			m_name = name;
			m_timeout = timeout;
			m_retries = retries;
			m_cache = cache;
		}
		
		public virtual string name
		{
			get
			{
				return (m_name);
			}
		}
		
		public virtual int timeout
		{
			get
			{
				return (m_timeout);
			}
		}
		
		public virtual int retries
		{
			get
			{
				return (m_retries);
			}
		}
		
		public virtual bool cache
		{
			get
			{
				return (m_cache);
			}
		}
	}
}
