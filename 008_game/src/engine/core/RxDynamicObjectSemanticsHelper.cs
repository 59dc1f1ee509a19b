using System.Collections;
using _root;
using PlayScript.DynamicRuntime;

namespace engine.core
{
	/// <summary>
	/// Reads the dynamic property names of an object, in enumeration order.
	/// </summary>
	public class RxDynamicObjectSemanticsHelper : _root.Object
	{
		public RxDynamicObjectSemanticsHelper() : base()
		{
		}

		public static int GetKeyCount(PlayScript.DynObject.IDynamicObjectSemantics obj)
		{
			int count = 0;
			IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(obj);
			while (keys.MoveNext())
			{
				count++;
			}
			return count;
		}

		/// <summary>
		/// Writes the names into names from index 0 on. The vector must hold at least
		/// GetKeyCount entries; names beyond its length are left out.
		/// </summary>
		public static void GetKeyNames(PlayScript.DynObject.IDynamicObjectSemantics obj, Vector<string> names)
		{
			int i = 0;
			IEnumerator keys = PlayScript.Dynamic.GetKeyEnumerator(obj);
			while (keys.MoveNext() && i < names.length)
			{
				names[i] = PSConverter.ToString(keys.Current);
				i++;
			}
		}
	}
}
