// Stands in for the PlayScript runtime: PlayScript.Support, the helpers the compiler calls for ActionScript
// statements that C# lacks (delete, the `in` operator, new on a class value, rest/arguments arrays, turning a
// caught .NET exception into an ActionScript Error).
using System;
using System.Collections;
using System.Reflection;
using PlayScript.DynamicRuntime;

namespace PlayScript
{
	public static class Support
	{
		/// <summary>delete target[key].</summary>
		public static bool Delete(object target, object key)
		{
			return Dynamic.DeleteProperty(target, key);
		}

		/// <summary>key in target: true when target has the property (or list index, or dictionary key).</summary>
		public static bool DynamicIn(object target, object key)
		{
			return Dynamic.hasOwnProperty(target, key);
		}

		/// <summary>new cls(args...) for a class value (a Type or _root.Class).</summary>
		public static object DynamicNew(object cls, object[] args)
		{
			Type type = cls as Type;
			if (type == null && cls is _root.Class) type = ((_root.Class)cls).Type;
			if (type == null) throw new _root.TypeError("Error #1007: Instantiation attempted on a non-constructor.");
			args = args ?? new object[0];
			foreach (var ctor in type.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
			{
				var ps = ctor.GetParameters();
				int required = 0;
				foreach (var p in ps) if (!p.HasDefaultValue && !p.IsDefined(typeof(ParamArrayAttribute), false)) required++;
				bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
				if (args.Length < required || (args.Length > ps.Length && !hasParams)) continue;
				try
				{
					return ctor.Invoke(Dynamic.BindArguments(ps, args));
				}
				catch (TargetInvocationException e)
				{
					if (e.InnerException != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}
			throw new _root.ArgumentError("Error #1063: Argument count mismatch on " + type.FullName + ". Got " + args.Length + ".");
		}

		/// <summary>The `arguments` array of a function: its arguments as an Array.</summary>
		public static _root.Array CreateArgumentsArray(Delegate callee, params object[] args)
		{
			return new _root.Array(args ?? new object[0]);
		}

		/// <summary>The ...rest parameter as an Array.</summary>
		public static _root.Array CreateVariadicArray(object[] args)
		{
			return new _root.Array(args ?? new object[0]);
		}

		/// <summary>A caught exception as an ActionScript Error (an Error stays itself; others keep their message).</summary>
		public static _root.Error ConvertException(Exception e)
		{
			if (e == null) return null;
			var err = e as _root.Error;
			if (err != null) return err;
			if (e is NullReferenceException) return new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference. (" + e.Message + ")", 1009);
			if (e is InvalidCastException) return new _root.TypeError("Error #1034: Type Coercion failed: " + e.Message, 1034);
			if (e is ArgumentOutOfRangeException || e is IndexOutOfRangeException) return new _root.RangeError(e.Message, 1125);
			if (e is ArgumentException) return new _root.ArgumentError(e.Message, 0);
			return new _root.Error(e.Message, 0, e);
		}
	}

	/// <summary>A function value that takes any arguments (ActionScript function(...args)).</summary>
	public delegate TResult FuncP<TResult>(params object[] args);

	/// <summary>PlayScript's Number helpers: conversions of numbers (ToString, ToInt32, ToUInt32) and the
	/// ActionScript Number statics for code that reaches Number through this namespace.</summary>
	public static class Number
	{
		public const double NaN = double.NaN;

		public static string ToString(double value) { return PSConverter.NumberToString(value); }
		public static string ToString(double value, int radix) { return PSConverter.NumberToString(value, radix); }
		public static string ToString(object value) { return PSConverter.ValueToString(value); }
		public static int ToInt32(double value) { return PSConverter.DoubleToInt(value); }
		public static int ToInt32(object value) { return PSConverter.ToInt(value); }
		public static uint ToUInt32(double value) { return PSConverter.DoubleToUInt(value); }
		public static uint ToUInt32(object value) { return PSConverter.ToUInt(value); }
		public static int ToInt(double value) { return PSConverter.DoubleToInt(value); }
		public static int ToInt(object value) { return PSConverter.ToInt(value); }
		public static uint ToUInt(double value) { return PSConverter.DoubleToUInt(value); }
		public static uint ToUInt(object value) { return PSConverter.ToUInt(value); }
		public static double ToNumber(object value) { return PSConverter.ToNumber(value); }

		public static string toString(double value, double radix = 10) { return PSConverter.NumberToString(value, (int)radix); }
	}

	/// <summary>The runtime's log: trace output and the Debug/Warn/Error lines of native code.</summary>
	public static class Logger
	{
		/// <summary>Where log lines go; the host may point it elsewhere. Console by default.</summary>
		public static Action<string> Output = line => Console.WriteLine(line);

		public static void Trace(string message) { Output(message); }
		public static void Debug(string message) { Output("[debug] " + message); }
		public static void Info(string message) { Output("[info] " + message); }
		public static void Warn(string message) { Output("[warn] " + message); }
		public static void Error(string message) { Output("[error] " + message); }
	}
}

namespace Playscript
{
	/// <summary>The runtime's logger under the lower-case namespace native code uses.</summary>
	public static class Logger
	{
		public static void Debug(string message) { PlayScript.Logger.Debug(message); }
		public static void Info(string message) { PlayScript.Logger.Info(message); }
		public static void Warn(string message) { PlayScript.Logger.Warn(message); }
		public static void Error(string message) { PlayScript.Logger.Error(message); }
	}
}
