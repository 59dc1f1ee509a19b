/*
 * Pairs a callback delegate with an argument array; either one is null when left out of the
 * constructor.
 */
using System;

using PlayScript;
using _root;

namespace _AS3_RxServerHostedTabularGameData_816
{
	/** @private **/
	public class RequestCallback : _root.Object
	{
		public Delegate callback;
		public _root.Array @params;
		
		public RequestCallback(Delegate func = null, _root.Array @params = null)
		{
			callback = func;
			this.@params = @params;
		}
	}
}
