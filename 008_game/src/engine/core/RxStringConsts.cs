using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// Shared string constants.
	/// </summary>
	public class RxStringConsts : _root.Object
	{
		public const string EMPTY = "";

		public RxStringConsts() : base()
		{
		}
	}
}
