/*
 * Supplies the page domain; GetPageDomain here returns null, so callers must handle null.
 */
using _root;
using System;
using String = System.String;

namespace engine.core
{
	public class RxPageDomain : _root.Object
	{
		#region getters and setters

		public static String GetPageDomain()
		{
			return null;
		}

		#endregion getters and setters
	}
}
