// Stand-in for Android.Runtime.GeneratedEnumAttribute of Mono.Android: marks a parameter or return value
// whose Java int was bound to a C# enum.
using System;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}
