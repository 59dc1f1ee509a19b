/*
 * Holds one Dictionary reference behind a getter and setter so it can be shared and replaced as
 * one object. Get returns null until Set is called.
 */
namespace _AS3_Rx3DDragManager_1120
{
	public class TypeDictionaryObject : global::_root.Object
	{
		public    TypeDictionaryObject()
		{
		}

		public virtual flash.utils.Dictionary Get()
		{
			return this.mDictionary;
		}

		public virtual void Set(flash.utils.Dictionary dictionary)
		{
			this.mDictionary = dictionary;
		}

		private flash.utils.Dictionary mDictionary;
	}
}
