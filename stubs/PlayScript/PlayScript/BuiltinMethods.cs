// Stands in for the PlayScript runtime: calls of ActionScript methods on primitive values reached through untyped
// code (s.split(","), n.toFixed(2)): the runtime hands them to the static forms on _root.String and _root.Number.
using System;
using System.Reflection;
using PlayScript.DynamicRuntime;

namespace PlayScript
{
	internal static class BuiltinMethods
	{
		public static bool TryInvoke(object target, string name, object[] args, out object result)
		{
			result = null;
			Type holder = null;
			if (target is string) holder = typeof(_root.String);
			else if (PSConverter.IsNumber(target)) holder = typeof(_root.Number);
			if (holder == null)
			{
				if (name == "toString")
				{
					result = PSConverter.ValueToString(target);
					return true;
				}
				if (name == "hasOwnProperty" && args.Length == 1)
				{
					result = Dynamic.hasOwnProperty(target, args[0]);
					return true;
				}
				return false;
			}
			var all = new object[args.Length + 1];
			all[0] = target is string ? target : PSConverter.ToNumber(target);
			System.Array.Copy(args, 0, all, 1, args.Length);
			var method = Dynamic.FindMethod(holder, name, all.Length);
			if (method == null || !method.IsStatic) return false;
			try
			{
				result = method.Invoke(null, Dynamic.BindArguments(method.GetParameters(), all));
			}
			catch (TargetInvocationException e)
			{
				if (e.InnerException != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			return true;
		}
	}
}
