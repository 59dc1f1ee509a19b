using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// Thrown by base-class methods that a subclass must override.
	/// </summary>
	public class RxAbstractMethodError : _root.Error
	{
		public RxAbstractMethodError(string message = "Abstract method called; a subclass must override it") : base(message)
		{
		}
	}
}
