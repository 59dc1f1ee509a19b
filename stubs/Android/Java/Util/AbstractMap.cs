// Stand-in for Java.Util.AbstractMap of Mono.Android (java.util.AbstractMap): a map of Java objects; its keys
// come out as .NET values (strings for java.lang.String keys).
using System.Collections;

namespace Java.Util
{
	public abstract class AbstractMap : Java.Lang.Object
	{
		public abstract Java.Lang.Object Get (object key);

		public abstract ICollection KeySet ();
	}
}
