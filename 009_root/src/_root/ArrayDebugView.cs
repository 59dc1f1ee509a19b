/*
 * Wraps an array for debugger display, exposing whatever ToDebugValues returns for it.
 */
namespace _root
{
	using System;
	using System.Diagnostics;

	class ArrayDebugView
	{
		Array mArray;

		public ArrayDebugView (Array array)
		{
			mArray = array;
		}

		/// <summary>
		/// RootHidden lists the returned elements directly, without showing a Values node above
		/// them.
		/// </summary>
		[DebuggerBrowsable (DebuggerBrowsableState.RootHidden)]
		public object[] Values
		{
			get
			{
				return mArray.ToDebugValues ();
			}
		}
	}
}
