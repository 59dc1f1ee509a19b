/*
 * Base file cache reached through one shared instance, which Initialize fills with an
 * RxFileCacheMobile. Enable, Disable and ShowDialog do nothing here, while every other operation
 * throws RxAbstractMethodError until a subclass overrides it.
 */
using System;
using PlayScript;

namespace engine.loader
{
	using engine.core;
	using flash;
	using _root;
	using flash.utils;
	public class RxFileCache : Object
	{
		public static RxFileCache instance;
		public RxFileCache ()
		{
		}
		public static void Initialize ()
		{
			// Must run before instance is read, since instance stays null until then; calling it
			// again replaces the instance.
			RxFileCache.instance = new RxFileCacheMobile();
		}
		public virtual void Enable ()
		{
		}
		public virtual void Disable ()
		{
		}
		public virtual bool ShowDialog (Delegate closeDialogCallback = null)
		{
			return false;
		}
		public virtual bool ReadFile (string resolvedPath, int expectedSize, Delegate callback)
		{
			throw new RxAbstractMethodError();
		}
		public virtual void WriteFile (string resolvedPath, ByteArray bytes, Delegate callback)
		{
			throw new RxAbstractMethodError();
		}
		public virtual void RemoveFile (string localPath)
		{
			throw new RxAbstractMethodError();
		}
		public virtual bool IsInCache (string resolvedPath)
		{
			throw new RxAbstractMethodError();
		}
		public virtual string GetNativePath (string resolvedPath)
		{
			throw new RxAbstractMethodError();
		}
		public virtual void Clear ()
		{
			throw new RxAbstractMethodError();
		}
		public virtual string GetStatus ()
		{
			throw new RxAbstractMethodError();
		}
	}
}
