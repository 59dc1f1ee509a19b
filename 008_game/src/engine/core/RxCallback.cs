using System;
using _root;

namespace engine.core
{
	/// <summary>
	/// A function paired with the data it needs. Callers invoke m_function themselves with the
	/// arguments their protocol uses (often the callback itself, so the function can read m_data).
	/// </summary>
	public class RxCallback : _root.Object
	{
		/// <summary>
		/// Untyped, so callers can call it directly with their own arguments.
		/// </summary>
		public dynamic m_function;
		public dynamic m_data;

		private static readonly PlayScript.DynamicRuntime.PSInvoke s_invokeSite = new PlayScript.DynamicRuntime.PSInvoke(0);

		public RxCallback(Delegate f, object data = null) : base()
		{
			m_function = f;
			m_data = data;
		}

		/// <summary>
		/// Calls the function with no arguments. Does nothing once the callback has been deleted.
		/// </summary>
		public virtual void Invoke()
		{
			object function = m_function;
			if (function != null)
			{
				s_invokeSite.InvokeAction0(function);
			}
		}

		/// <summary>
		/// Drops the function and the data, so a deleted callback is never called again.
		/// </summary>
		public virtual void Delete()
		{
			m_function = null;
			m_data = null;
		}
	}
}
