/*
 * Pairs a callback delegate with its argument array. Both default to null and are stored as
 * passed.
 */
namespace _AS3_RxServerHostedTabularGameData_913
{
	public class RequestCallback : _root.Object
	{
		public System.Delegate callback;
		public global::_root.Array @params;
		public    RequestCallback(System.Delegate func = null, global::_root.Array @params = null)
		{
			this.callback = func;
			this.@params = @params;
		}
	}
}
