// Stand-in for Java.Util.AbstractList of Mono.Android (java.util.AbstractList): a list of Java objects.
namespace Java.Util
{
	public abstract class AbstractList : Java.Lang.Object
	{
		public abstract Java.Lang.Object Get (int location);

		public abstract int Size ();
	}
}
