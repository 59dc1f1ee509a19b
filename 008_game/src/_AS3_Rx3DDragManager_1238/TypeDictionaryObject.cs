/*
 * Wraps a single Dictionary reference so it can be handled as an object: Set stores the reference
 * and Get returns it.
 */
using System;
using System.Collections.Generic;
using flash.utils;
using flash.display;
using PlayScript;
using PlayScript.Expando;
using game;
using _root;
using flash.errors;

namespace _AS3_Rx3DDragManager_1238
{
	public class TypeDictionaryObject : _root.Object {
		
		/// <summary>
		/// Stays null until Set is called.
		/// </summary>
		private Dictionary mDictionary = null;
		
		public TypeDictionaryObject() {
		}
		
		public virtual Dictionary Get()
		{
			return this.mDictionary;
		}
		
		public virtual void Set(Dictionary dictionary)
		{
			this.mDictionary = dictionary;
		}
		
	}
}
