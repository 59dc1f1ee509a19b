// Stands in for the PlayScript runtime: the attributes the PlayScript compiler puts on compiled members
// ([Inline] for functions ActionScript marks inline, [AsUntyped] for untyped '*' values).
using System;

namespace _root
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class InlineAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class inlineAttribute : Attribute
	{
	}
}

namespace PlayScript
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class AsUntypedAttribute : Attribute
	{
	}
}
