// Stands in for the PlayScript runtime: PS, the short-named helpers that some compiled files call
// without importing PlayScript (truthiness, untyped casts, and the Dynamic property helpers).
using System.Collections;
using PlayScript.DynamicRuntime;

public static class PS
{
	public static bool ToBoolean(object value)
	{
		return PSConverter.ToBoolean(value);
	}

	public static object CastUntyped(object value)
	{
		return PSConverter.UntypedToObject(value);
	}

	public static class Dynamic
	{
		public static bool hasOwnProperty(object target, string name)
		{
			return PlayScript.Dynamic.hasOwnProperty(target, name);
		}

		public static IEnumerator GetValueEnumerator(object target)
		{
			return PlayScript.Dynamic.GetValueEnumerator(target);
		}
	}
}
