/*
 * Mutable holder for one Dictionary reference, shared and replaced through Get and Set; it starts
 * as null.
 */
using System;
using PlayScript;
using PlayScript.DynamicRuntime;

namespace _AS3_Rx3DDragManager_1202
{
	public class TypeDictionaryObject : _root.Object
	{
		private flash.utils.Dictionary mDictionary;

		public TypeDictionaryObject() : base()
		{
		}

		public virtual flash.utils.Dictionary Get()
		{
			return mDictionary;
		}

		public virtual void Set(flash.utils.Dictionary dictionary)
		{
			mDictionary = dictionary;
		}
	}
}
