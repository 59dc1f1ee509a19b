// Stands in for the PlayScript runtime: PlayScript.Dynamic, the dynamic property access that the compiled code
// uses for untyped values (obj[key], for-in / for-each, hasOwnProperty, delete). It works on the runtime's own
// values (Object, Array, Vector, Dictionary, ExpandoObject, XML) and on the project's classes by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PlayScript.DynamicRuntime;

namespace PlayScript
{
	public static class Dynamic
	{
		// --- property access by name -------------------------------------------------------------

		/// <summary>Reads target[name]; a missing property reads as undefined (null).</summary>
		public static object GetIndex(object target, object key)
		{
			object value;
			TryGetIndex(target, key, out value);
			return value;
		}

		public static bool TryGetIndex(object target, object key, out object value)
		{
			value = null;
			if (target == null) throw new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference.");
			if (key is int || key is uint || key is double)
			{
				double d = PSConverter.ToNumber(key);
				int i = (int)d;
				if (i == d && i >= 0)
				{
					var arr = target as _root.Array;
					if (arr != null)
					{
						value = i < arr.Count ? arr.List[i] : null;
						return i < arr.Count;
					}
					var vec = target as _root.IVector;
					if (vec != null)
					{
						if (i < vec.length)
						{
							value = vec.GetUntyped(i);
							return true;
						}
						return false;
					}
					var list = target as IList;
					if (list != null && !(target is IDictionary))
					{
						if (i < list.Count)
						{
							value = list[i];
							return true;
						}
						return false;
					}
					var str = target as string;
					if (str != null)
					{
						return false;
					}
				}
			}
			var dict = target as IDictionary;
			if (dict != null)
			{
				if (key != null && dict.Contains(key))
				{
					value = dict[key];
					return true;
				}
				if (key != null && !(key is string) && dict.Contains(PSConverter.ToString(key)))
				{
					value = dict[PSConverter.ToString(key)];
					return true;
				}
				return false;
			}
			return TryGetMember(target, PSConverter.ToString(key), out value);
		}

		/// <summary>Writes target[key] = value.</summary>
		public static void SetIndex(object target, object key, object value)
		{
			if (target == null) throw new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference.");
			if (key is int || key is uint || key is double)
			{
				double d = PSConverter.ToNumber(key);
				int i = (int)d;
				if (i == d && i >= 0)
				{
					var arr = target as _root.Array;
					if (arr != null)
					{
						arr[i] = value;
						return;
					}
					var vec = target as _root.IVector;
					if (vec != null)
					{
						vec.SetUntyped(i, value);
						return;
					}
					var list = target as IList;
					if (list != null && !(target is IDictionary))
					{
						while (list.Count <= i && !list.IsFixedSize) list.Add(null);
						list[i] = value;
						return;
					}
				}
			}
			var dict = target as IDictionary;
			if (dict != null)
			{
				dict[key ?? "null"] = value;
				return;
			}
			SetMember(target, PSConverter.ToString(key), value);
		}

		public static object GetMember(object target, string name)
		{
			object value;
			TryGetMember(target, name, out value);
			return value;
		}

		/// <summary>Reads a named property: dynamic properties first, then the class's own fields, properties and methods.</summary>
		public static bool TryGetMember(object target, string name, out object value)
		{
			value = null;
			if (target == null) throw new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference (reading " + name + ").");
			if (name == null) return false;
			var obj = target as _root.Object;
			if (obj != null)
			{
				if (obj.TryGetValue(name, out value)) return true;
				if (TryGetReflectedMember(target, name, out value)) return true;
				var arr = target as _root.Array;
				if (arr != null && name == "length")
				{
					value = arr.length;
					return true;
				}
				return false;
			}
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null)
			{
				if (expando.__TryGetDynamicValue(name, out value)) return true;
				return TryGetReflectedMember(target, name, out value);
			}
			var dict = target as IDictionary;
			if (dict != null)
			{
				if (dict.Contains(name))
				{
					value = dict[name];
					return true;
				}
				return false;
			}
			var str = target as string;
			if (str != null)
			{
				if (name == "length")
				{
					value = str.Length;
					return true;
				}
				return false;
			}
			var xml = target as _root.XML;
			if (xml != null)
			{
				value = xml.GetChildOrAttribute(name);
				return true;
			}
			var xmlList = target as _root.XMLList;
			if (xmlList != null)
			{
				value = xmlList.child(name);
				return true;
			}
			var list = target as ICollection;
			if (list != null && name == "length")
			{
				value = list.Count;
				return true;
			}
			var cls = target as Type;
			if (cls != null) return TryGetStaticMember(cls, name, out value);
			return TryGetReflectedMember(target, name, out value);
		}

		/// <summary>A class's own static field, constant or property (an ActionScript class object's properties).</summary>
		public static bool TryGetStaticMember(Type cls, string name, out object value)
		{
			value = null;
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			FieldInfo field = cls.GetField(name, flags);
			if (field != null)
			{
				value = field.GetValue(null);
				return true;
			}
			PropertyInfo property = cls.GetProperty(name, flags);
			if (property != null && property.CanRead)
			{
				value = property.GetValue(null);
				return true;
			}
			return false;
		}

		/// <summary>Writes a named property: the class's own field or property if it has one, otherwise a dynamic property.</summary>
		public static void SetMember(object target, string name, object value)
		{
			if (target == null) throw new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference (writing " + name + ").");
			var obj = target as _root.Object;
			if (obj != null)
			{
				if (name == "length" && target is _root.Array)
				{
					((_root.Array)target).length = PSConverter.ToUInt(value);
					return;
				}
				obj[name] = value;
				return;
			}
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null)
			{
				if (TrySetReflectedMember(target, name, value)) return;
				expando.__SetDynamicValue(name, value);
				return;
			}
			var dict = target as IDictionary;
			if (dict != null)
			{
				dict[name] = value;
				return;
			}
			var xml = target as _root.XML;
			if (xml != null)
			{
				xml.SetChild(name, value);
				return;
			}
			if (!TrySetReflectedMember(target, name, value))
			{
				throw new _root.ReferenceError("Error #1056: Cannot create property " + name + " on " + target.GetType().FullName + ".");
			}
		}

		// --- hasOwnProperty / delete / setProperty -----------------------------------------------

		public static bool hasOwnProperty(object target, object name)
		{
			if (target == null) return false;
			var obj = target as _root.Object;
			if (obj != null) return obj.hasOwnProperty(PSConverter.ToString(name));
			var dict = target as IDictionary;
			if (dict != null) return name != null && (dict.Contains(name) || (!(name is string) && dict.Contains(PSConverter.ToString(name))));
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null) return expando.__HasDynamicValue(PSConverter.ToString(name)) || HasReflectedMember(target, PSConverter.ToString(name));
			var xml = target as _root.XML;
			if (xml != null) return xml.hasOwnProperty(PSConverter.ToString(name));
			string s = PSConverter.ToString(name);
			var list = target as IList;
			if (list != null)
			{
				int i;
				if (int.TryParse(s, out i)) return i >= 0 && i < list.Count;
			}
			return HasReflectedMember(target, s);
		}

		public static bool hasOwnProperty(object target, string name)
		{
			return hasOwnProperty(target, (object)name);
		}

		public static void setProperty(object target, object name, object value)
		{
			SetIndex(target, name, value);
		}

		/// <summary>delete target[key]: true when the property is gone afterwards.</summary>
		public static bool DeleteProperty(object target, object key)
		{
			if (target == null) return true;
			var dict = target as IDictionary;
			if (dict != null)
			{
				if (key == null) return true;
				if (dict.Contains(key)) dict.Remove(key);
				else if (!(key is string))
				{
					string s = PSConverter.ToString(key);
					if (dict.Contains(s)) dict.Remove(s);
				}
				return true;
			}
			var obj = target as _root.Object;
			if (obj != null) return obj.deleteProperty(PSConverter.ToString(key));
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null) return expando.__DeleteDynamicValue(key);
			var xml = target as _root.XML;
			if (xml != null) return xml.DeleteChild(PSConverter.ToString(key));
			return false;
		}

		// --- for-in and for-each -----------------------------------------------------------------

		/// <summary>for (k in target): the keys of a dictionary or object, the indices of a list.</summary>
		public static IEnumerator GetKeyEnumerator(object target)
		{
			return KeyList(target).GetEnumerator();
		}

		public static IList<object> KeyList(object target)
		{
			var keys = new List<object>();
			if (target == null) return keys;
			var dict = target as IDictionary;
			if (dict != null)
			{
				foreach (var k in dict.Keys) keys.Add(k);
				return keys;
			}
			var arr = target as _root.Array;
			if (arr != null)
			{
				for (int i = 0; i < arr.Count; i++) keys.Add(i.ToString());
				foreach (var k in arr.DynamicKeys()) keys.Add(k);
				return keys;
			}
			var vec = target as _root.IVector;
			if (vec != null)
			{
				for (int i = 0; i < vec.length; i++) keys.Add(i.ToString());
				return keys;
			}
			var obj = target as _root.Object;
			if (obj != null)
			{
				foreach (var k in obj.DynamicKeys()) keys.Add(k);
				return keys;
			}
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null)
			{
				foreach (var k in expando.__GetDynamicNames()) keys.Add(k);
				return keys;
			}
			var xmlList = target as _root.XMLList;
			if (xmlList != null)
			{
				for (int i = 0; i < xmlList.length(); i++) keys.Add(i.ToString());
				return keys;
			}
			var list = target as IList;
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++) keys.Add(i.ToString());
				return keys;
			}
			return keys;
		}

		/// <summary>for each (v in target): the values of a dictionary, object or list.</summary>
		public static IEnumerator GetValueEnumerator(object target)
		{
			return ValueList(target).GetEnumerator();
		}

		public static IList<object> ValueList(object target)
		{
			var values = new List<object>();
			if (target == null) return values;
			var dict = target as IDictionary;
			if (dict != null)
			{
				foreach (var v in dict.Values) values.Add(v);
				return values;
			}
			var arr = target as _root.Array;
			if (arr != null)
			{
				values.AddRange(arr.List);
				foreach (var k in arr.DynamicKeys()) values.Add((object)arr[k]);
				return values;
			}
			var xml = target as _root.XML;
			if (xml != null)
			{
				values.Add(xml);
				return values;
			}
			var enumerable = target as IEnumerable;
			if (enumerable != null && !(target is string) && (target is _root.IVector || target is _root.XMLList || target is IList))
			{
				foreach (var v in enumerable) values.Add(v);
				return values;
			}
			var obj = target as _root.Object;
			if (obj != null)
			{
				foreach (var k in obj.DynamicKeys()) values.Add((object)obj[k]);
				return values;
			}
			var expando = target as PlayScript.Expando.IDynamicObject;
			if (expando != null)
			{
				foreach (var k in expando.__GetDynamicNames()) values.Add(expando.__GetDynamicValue(PSConverter.ToString(k)));
				return values;
			}
			if (enumerable != null && !(target is string))
			{
				foreach (var v in enumerable) values.Add(v);
			}
			return values;
		}

		// --- calls -------------------------------------------------------------------------------

		/// <summary>Calls a delegate with ActionScript argument rules: missing arguments take their defaults
		/// (or null), extra arguments are dropped unless the delegate takes a params array.</summary>
		public static object InvokeDelegate(Delegate fn, object[] args)
		{
			if (fn == null) throw new _root.TypeError("Error #1006: value is not a function.");
			args = args ?? new object[0];
			var method = fn.Method;
			var parameters = method.GetParameters();
			// closures over instance methods may carry a hidden first parameter (Closure) in DynamicMethods
			var callArgs = BindArguments(parameters, args);
			try
			{
				return fn.DynamicInvoke(callArgs);
			}
			catch (TargetInvocationException e)
			{
				if (e.InnerException != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>Calls an Array/Vector callback (element, index, collection), passing as many arguments as it takes.</summary>
		public static object InvokeCallback(Delegate fn, object item, int index, object collection)
		{
			return InvokeDelegate(fn, new object[] { item, index, collection });
		}

		internal static object[] BindArguments(ParameterInfo[] parameters, object[] args)
		{
			var callArgs = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				var p = parameters[i];
				if (i == parameters.Length - 1 && p.ParameterType.IsArray && p.IsDefined(typeof(ParamArrayAttribute), false))
				{
					var elementType = p.ParameterType.GetElementType();
					int n = System.Math.Max(0, args.Length - i);
					if (n == 1 && args[i] != null && p.ParameterType.IsInstanceOfType(args[i]))
					{
						callArgs[i] = args[i];
						break;
					}
					var rest = System.Array.CreateInstance(elementType, n);
					for (int j = 0; j < n; j++) rest.SetValue(PSConverter.ConvertTo(args[i + j], elementType), j);
					callArgs[i] = rest;
					break;
				}
				if (i < args.Length)
				{
					callArgs[i] = PSConverter.ConvertTo(args[i], p.ParameterType);
				}
				else if (p.HasDefaultValue)
				{
					callArgs[i] = p.DefaultValue;
				}
				else
				{
					callArgs[i] = p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
				}
			}
			return callArgs;
		}

		/// <summary>target.name(args...) on an untyped target: a method of its class, or a function stored in a property.</summary>
		public static object InvokeMember(object target, string name, object[] args)
		{
			if (target == null) throw new _root.TypeError("Error #1009: Cannot access a property or method of a null object reference (calling " + name + ").");
			args = args ?? new object[0];
			MethodInfo best = FindMethod(target.GetType(), name, args.Length);
			// A class is an object too: cls.name(...) calls its static method.
			if (best == null && target is Type)
			{
				best = FindMethod((Type)target, name, args.Length);
				if (best != null && !best.IsStatic) best = null;
			}
			if (best != null)
			{
				try
				{
					return best.Invoke(best.IsStatic ? null : target, BindArguments(best.GetParameters(), args));
				}
				catch (TargetInvocationException e)
				{
					if (e.InnerException != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
			}
			object member;
			if (TryGetMember(target, name, out member))
			{
				var d = member as Delegate;
				if (d != null) return InvokeDelegate(d, args);
			}
			// ActionScript methods the runtime maps onto static helpers (string, number, Array/XML statics)
			object result;
			if (BuiltinMethods.TryInvoke(target, name, args, out result)) return result;
			throw new _root.TypeError("Error #1006: " + name + " is not a function.");
		}

		/// <summary>Invokes a function value: a delegate, or a class (ActionScript `Class(x)` is a cast).</summary>
		public static object Invoke(object fn, object[] args)
		{
			var d = fn as Delegate;
			if (d != null) return InvokeDelegate(d, args);
			// Only a delegate can be called here, so a class passed as fn throws this TypeError;
			// in ActionScript, calling a class as Class(x) converts or casts x instead.
			throw new _root.TypeError("Error #1006: value is not a function.");
		}

		// --- reflection over the project's classes -----------------------------------------------

		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		private const BindingFlags AllMembers = InstanceMembers | BindingFlags.Static;

		private sealed class MemberCacheEntry
		{
			public FieldInfo Field;
			public PropertyInfo Property;
			public MethodInfo Method;
		}

		private static readonly Dictionary<Type, Dictionary<string, MemberCacheEntry>> s_members = new Dictionary<Type, Dictionary<string, MemberCacheEntry>>();

		/// <summary>The runtime's own infrastructure members are not ActionScript properties.</summary>
		private static bool IsRuntimeBase(Type declaring)
		{
			return declaring == typeof(object) || declaring == typeof(_root.Object) || declaring == typeof(System.Dynamic.DynamicObject) || declaring == typeof(Exception)
				|| declaring == typeof(PlayScript.Expando.ExpandoObject) || declaring == typeof(PlayScript.Expando.ObjectExpando);
		}

		private static MemberCacheEntry LookupMember(Type type, string name)
		{
			Dictionary<string, MemberCacheEntry> members;
			lock (s_members)
			{
				if (!s_members.TryGetValue(type, out members))
				{
					members = new Dictionary<string, MemberCacheEntry>();
					s_members[type] = members;
				}
				MemberCacheEntry entry;
				if (members.TryGetValue(name, out entry)) return entry;
				entry = new MemberCacheEntry();
				for (var t = type; t != null && !IsRuntimeBase(t); t = t.BaseType)
				{
					var p = t.GetProperty(name, AllMembers | BindingFlags.DeclaredOnly);
					if (p != null && p.GetIndexParameters().Length == 0)
					{
						entry.Property = p;
						break;
					}
					var f = t.GetField(name, AllMembers | BindingFlags.DeclaredOnly);
					if (f != null)
					{
						entry.Field = f;
						break;
					}
					foreach (var m in t.GetMethods(AllMembers | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsSpecialName)
						{
							entry.Method = m;
							break;
						}
					}
					if (entry.Method != null) break;
				}
				if (entry.Property == null && entry.Field == null && entry.Method == null) entry = null;
				members[name] = entry;
				return entry;
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo best = null;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(AllMembers | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					int required = 0;
					bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
					foreach (var p in ps) if (!p.HasDefaultValue && !p.IsDefined(typeof(ParamArrayAttribute), false)) required++;
					if (argCount < required) continue;
					if (argCount > ps.Length && !hasParams) continue;
					if (best == null || ps.Length == argCount) best = m;
				}
				if (best != null) return best;
			}
			return null;
		}

		public static bool TryGetReflectedMember(object target, string name, out object value)
		{
			value = null;
			var entry = LookupMember(target.GetType(), name);
			if (entry == null) return false;
			if (entry.Property != null)
			{
				// An override that only sets (RxBitmap's width) reads through the getter it inherits.
				var getter = entry.Property.GetMethod ?? target.GetType().GetMethod("get_" + name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
				if (getter == null) return false;
				value = getter.Invoke(getter.IsStatic ? null : target, null);
				return true;
			}
			if (entry.Field != null)
			{
				value = entry.Field.GetValue(entry.Field.IsStatic ? null : target);
				return true;
			}
			if (entry.Method != null)
			{
				value = MethodToDelegate(entry.Method, target);
				return true;
			}
			return false;
		}

		public static bool TrySetReflectedMember(object target, string name, object value)
		{
			var entry = LookupMember(target.GetType(), name);
			if (entry == null) return false;
			if (entry.Property != null && entry.Property.CanWrite)
			{
				entry.Property.SetValue(entry.Property.SetMethod.IsStatic ? null : target, PSConverter.ConvertTo(value, entry.Property.PropertyType));
				return true;
			}
			if (entry.Field != null && !entry.Field.IsInitOnly && !entry.Field.IsLiteral)
			{
				entry.Field.SetValue(entry.Field.IsStatic ? null : target, PSConverter.ConvertTo(value, entry.Field.FieldType));
				return true;
			}
			return false;
		}

		public static bool HasReflectedMember(object target, string name)
		{
			var entry = LookupMember(target.GetType(), name);
			return entry != null && (entry.Property != null || entry.Field != null);
		}

		/// <summary>A bound method as a delegate value (ActionScript method closure).</summary>
		internal static Delegate MethodToDelegate(MethodInfo method, object target)
		{
			var types = new List<Type>();
			foreach (var p in method.GetParameters()) types.Add(p.ParameterType);
			Type delegateType;
			if (method.ReturnType == typeof(void))
			{
				delegateType = System.Linq.Expressions.Expression.GetActionType(types.ToArray());
			}
			else
			{
				types.Add(method.ReturnType);
				delegateType = System.Linq.Expressions.Expression.GetFuncType(types.ToArray());
			}
			return method.IsStatic ? method.CreateDelegate(delegateType) : method.CreateDelegate(delegateType, target);
		}
	}
}
