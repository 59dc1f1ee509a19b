/*
 * Holds a log message, an optional data object and a stack trace, exposed through three getters.
 */
using System;
using _root;
using String = System.String;
using Object = _root.Object;

namespace engine.core
{
	public class RxException : Object
	{
		String m_callstack;
		Object m_data;
		String m_message;
		
		public RxException(String logMessage, Object data = null, Error error = null)
			: base()
		{
			m_message = logMessage;
			m_data = data;
			// Without a passed error, a new Error is created so the trace records where this
			// exception was constructed.
			m_callstack = (error != null) ? error.getStackTrace() : new Error(String.Empty).getStackTrace();
		}
		
		public virtual String GetCallstack()
		{
			return m_callstack;
		}
		
		public virtual Object GetData()
		{
			return m_data;
		}
		
		public virtual String GetMessage()
		{
			return m_message;
		}
	}
}
