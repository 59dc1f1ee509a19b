using System;

namespace engine.core
{
	/// <summary>
	/// Error with an empty message, used to capture a stack trace.
	/// </summary>
	public class RxError : Error
	{
		public RxError()
		    : base(String.Empty)
		{
		}
	}
}
