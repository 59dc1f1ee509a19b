/*
 * Holds one Dictionary reference, read through Get and replaced through Set.
 */
using System;

using flash.utils;
using PlayScript;
using _root;

namespace _AS3_Rx3DDragManager_973
{
	/** @private **/
	public class TypeDictionaryObject : _root.Object
	{
		private Dictionary mDictionary;
		
		public TypeDictionaryObject()
		{
		}
		
		public virtual Dictionary Get()
		{
			// Null until Set is first called.
			return mDictionary;
		}
		
		public virtual void Set(Dictionary dictionary)
		{
			mDictionary = dictionary;
		}
	}
}
