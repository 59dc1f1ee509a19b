/*
 * Error subclass whose constructor passes an empty message to the base.
 */
using System;
using _root;
using String = System.String;

namespace engine.core
{
	public class RxError : Error
	{
		public RxError()
		    : base(String.Empty)
		{
		}
	}
}
