// Stands in for the PlayScript runtime: the call sites the PlayScript compiler emits for untyped ('*' / Object)
// expressions: member get/set (PSGetMember, PSSetMember), index get/set (PSGetIndex, PSSetIndex), calls of
// function values (PSInvoke) and of members (PSInvokeMember). Each converts the result as the site asks.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PlayScript.DynamicRuntime
{
	/// <summary>obj.name read on an untyped obj.</summary>
	public class PSGetMember
	{
		private readonly string m_name;

		public PSGetMember(string name)
		{
			m_name = name;
		}

		public static object GetMemberValue(object target, string name)
		{
			if (target == null) return null;
			return Dynamic.GetMember(target, name);
		}

		public object GetMemberToUntyped(object o) { return Dynamic.GetMember(o, m_name); }
		public object GetMemberToObject(object o) { return Dynamic.GetMember(o, m_name); }
		public string GetMemberToString(object o) { return PSConverter.ToString(Dynamic.GetMember(o, m_name)); }
		public string GetMemberImplicitToString(object o) { return PSConverter.ImplicitToString(Dynamic.GetMember(o, m_name)); }
		public double GetMemberToNumber(object o) { return PSConverter.ToNumber(Dynamic.GetMember(o, m_name)); }
		public int GetMemberToInt(object o) { return PSConverter.ToInt(Dynamic.GetMember(o, m_name)); }
		public uint GetMemberToUInt(object o) { return PSConverter.ToUInt(Dynamic.GetMember(o, m_name)); }
		public bool GetMemberToBoolean(object o) { return PSConverter.ToBoolean(Dynamic.GetMember(o, m_name)); }
		public bool GetMemberImplicitToBoolean(object o) { return PSConverter.ToBoolean(Dynamic.GetMember(o, m_name)); }
		public T GetMemberToReference<T>(object o) { return PSConverter.ConvertTo<T>(Dynamic.GetMember(o, m_name)); }
	}

	/// <summary>obj.name = value on an untyped obj.</summary>
	public class PSSetMember
	{
		private readonly string m_name;

		public PSSetMember(string name)
		{
			m_name = name;
		}

		public string SetMemberToString(object o, string value) { Dynamic.SetMember(o, m_name, value); return value; }
		public double SetMemberToNumber(object o, double value) { Dynamic.SetMember(o, m_name, value); return value; }
		public int SetMemberToInt(object o, int value) { Dynamic.SetMember(o, m_name, value); return value; }
		public bool SetMemberToBoolean(object o, bool value) { Dynamic.SetMember(o, m_name, value); return value; }
		public T SetMemberToReference<T>(object o, T value) { Dynamic.SetMember(o, m_name, value); return value; }
	}

	/// <summary>obj[key] read on an untyped obj.</summary>
	public class PSGetIndex
	{
		public PSGetIndex()
		{
		}

		public object ConvertIndex(object o, uint key) { return key; }

		public object GetIndexToUntyped(object o, object key) { return Dynamic.GetIndex(o, key); }
		public object GetIndexImplicitToObject(object o, object key) { return Dynamic.GetIndex(o, key); }
		public string GetIndexToString(object o, object key) { return PSConverter.ToString(Dynamic.GetIndex(o, key)); }
		public string GetIndexImplicitToString(object o, object key) { return PSConverter.ImplicitToString(Dynamic.GetIndex(o, key)); }
		public double GetIndexToNumber(object o, object key) { return PSConverter.ToNumber(Dynamic.GetIndex(o, key)); }
		public int GetIndexToInt(object o, object key) { return PSConverter.ToInt(Dynamic.GetIndex(o, key)); }
		public int GetIndexAsInt(object o, object key) { return PSConverter.AsInt(Dynamic.GetIndex(o, key)); }
		public uint GetIndexToUInt(object o, object key) { return PSConverter.ToUInt(Dynamic.GetIndex(o, key)); }
		public bool GetIndexToBoolean(object o, object key) { return PSConverter.ToBoolean(Dynamic.GetIndex(o, key)); }
		public bool GetIndexImplicitToBoolean(object o, object key) { return PSConverter.ToBoolean(Dynamic.GetIndex(o, key)); }
		public T GetIndexToReference<T>(object o, object key) { return PSConverter.ConvertTo<T>(Dynamic.GetIndex(o, key)); }
		public T GetIndex<T>(object o, object key) { return PSConverter.ConvertTo<T>(Dynamic.GetIndex(o, key)); }
	}

	/// <summary>obj[key] = value on an untyped obj.</summary>
	public class PSSetIndex
	{
		public PSSetIndex()
		{
		}

		public object ConvertIndex(object o, uint key) { return key; }

		public string SetIndexToString(object o, object key, string value) { Dynamic.SetIndex(o, key, value); return value; }
		public double SetIndexToNumber(object o, object key, double value) { Dynamic.SetIndex(o, key, value); return value; }
		public int SetIndexToInt(object o, object key, int value) { Dynamic.SetIndex(o, key, value); return value; }
		public uint SetIndexToUInt(object o, object key, uint value) { Dynamic.SetIndex(o, key, value); return value; }
		public bool SetIndexToBoolean(object o, object key, bool value) { Dynamic.SetIndex(o, key, value); return value; }
		public object SetIndexToObject(object o, object key, object value) { Dynamic.SetIndex(o, key, value); return value; }
		public T SetIndexToReference<T>(object o, object key, T value) { Dynamic.SetIndex(o, key, value); return value; }
	}

	/// <summary>fn(args...) where fn is an untyped function value.</summary>
	public class PSInvoke
	{
		private readonly int m_argCount;

		public PSInvoke(int argCount)
		{
			m_argCount = argCount;
		}

		private static object Call(object fn, params object[] args)
		{
			return Dynamic.Invoke(fn, args);
		}

		public void InvokeAction0(object fn) { Call(fn); }
		public void InvokeAction1<A1>(object fn, A1 a1) { Call(fn, a1); }
		public void InvokeAction2<A1, A2>(object fn, A1 a1, A2 a2) { Call(fn, a1, a2); }
		public void InvokeAction3<A1, A2, A3>(object fn, A1 a1, A2 a2, A3 a3) { Call(fn, a1, a2, a3); }
		public void InvokeAction4<A1, A2, A3, A4>(object fn, A1 a1, A2 a2, A3 a3, A4 a4) { Call(fn, a1, a2, a3, a4); }
		public void InvokeAction5<A1, A2, A3, A4, A5>(object fn, A1 a1, A2 a2, A3 a3, A4 a4, A5 a5) { Call(fn, a1, a2, a3, a4, a5); }
		public R InvokeFunc0<R>(object fn) { return PSConverter.ConvertTo<R>(Call(fn)); }
		public R InvokeFunc1<A1, R>(object fn, A1 a1) { return PSConverter.ConvertTo<R>(Call(fn, a1)); }
		public R InvokeFunc3<A1, A2, A3, R>(object fn, A1 a1, A2 a2, A3 a3) { return PSConverter.ConvertTo<R>(Call(fn, a1, a2, a3)); }
		public object InvokeOverflow(object fn, params object[] args) { return Call(fn, args); }
	}

	/// <summary>obj.name(args...) on an untyped obj.</summary>
	public class PSInvokeMember
	{
		private readonly string m_name;
		private readonly int m_argCount;

		public PSInvokeMember(string name, int argCount)
		{
			m_name = name;
			m_argCount = argCount;
		}

		private object Call(object o, params object[] args)
		{
			return Dynamic.InvokeMember(o, m_name, args);
		}

		public void InvokeAction1<A1>(object o, A1 a1) { Call(o, a1); }
		public void InvokeAction2<A1, A2>(object o, A1 a1, A2 a2) { Call(o, a1, a2); }
		public R InvokeFunc0<R>(object o) { return PSConverter.ConvertTo<R>(Call(o)); }
		public R InvokeFunc1<A1, R>(object o, A1 a1) { return PSConverter.ConvertTo<R>(Call(o, a1)); }
		public R InvokeFunc3<A1, A2, A3, R>(object o, A1 a1, A2 a2, A3 a3) { return PSConverter.ConvertTo<R>(Call(o, a1, a2, a3)); }
	}
}
