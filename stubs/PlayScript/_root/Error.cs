// Stands in for the PlayScript runtime: the ActionScript Error classes (thrown and caught as .NET exceptions)
// and Error_fn, the global function Error(...).
using System;
using System.Collections;

namespace _root
{
	public class Error : Exception
	{
		private string m_message;
		private int m_errorID;
		private string m_name;

		public Error() : this("", 0)
		{
		}

		public Error(object message, object id = null) : this(message == null ? "" : PlayScript.DynamicRuntime.PSConverter.ToString(message), id == null ? 0 : PlayScript.DynamicRuntime.PSConverter.ToInt(id))
		{
		}

		public Error(string message, int id = 0) : base(message)
		{
			m_message = message ?? "";
			m_errorID = id;
		}

		public Error(string message, int id, Exception innerException) : base(message, innerException)
		{
			m_message = message ?? "";
			m_errorID = id;
		}

		public virtual string message
		{
			get { return m_message; }
			set { m_message = value; }
		}

		public override string Message
		{
			get { return m_message; }
		}

		public virtual string name
		{
			get { return m_name ?? GetType().Name; }
			set { m_name = value; }
		}

		public int errorID
		{
			get { return m_errorID; }
		}

		public virtual string getStackTrace()
		{
			// Gives the .NET stack trace once the error has been thrown and the name: message text
			// before that, not an ActionScript call stack.
			return StackTrace ?? (name + ": " + message);
		}

		public virtual string toString()
		{
			return string.IsNullOrEmpty(message) ? name : name + ": " + message;
		}

		public override string ToString()
		{
			return toString();
		}
	}

	/// <summary>
	/// Only these subclasses exist in this stub; ActionScript also has EvalError, URIError,
	/// VerifyError and others.
	/// </summary>
	public class ArgumentError : Error
	{
		public ArgumentError() { }
		public ArgumentError(string message, int id = 0) : base(message, id) { }
		public ArgumentError(object message, object id = null) : base(message, id) { }
	}

	public class RangeError : Error
	{
		public RangeError() { }
		public RangeError(string message, int id = 0) : base(message, id) { }
		public RangeError(object message, object id = null) : base(message, id) { }
	}

	public class ReferenceError : Error
	{
		public ReferenceError() { }
		public ReferenceError(string message, int id = 0) : base(message, id) { }
		public ReferenceError(object message, object id = null) : base(message, id) { }
	}

	public class TypeError : Error
	{
		public TypeError() { }
		public TypeError(string message, int id = 0) : base(message, id) { }
		public TypeError(object message, object id = null) : base(message, id) { }
	}

	public class SecurityError : Error
	{
		public SecurityError() { }
		public SecurityError(string message, int id = 0) : base(message, id) { }
		public SecurityError(object message, object id = null) : base(message, id) { }
	}

	public class SyntaxError : Error
	{
		public SyntaxError() { }
		public SyntaxError(string message, int id = 0) : base(message, id) { }
		public SyntaxError(object message, object id = null) : base(message, id) { }
	}

	/// <summary>The global function Error(...): Error(x) converts x to an Error (an Error stays itself).</summary>
	public static class Error_fn
	{
		public static Error Error(object value = null)
		{
			if (value is Error) return (Error)value;
			if (value is Exception) return new Error(((Exception)value).Message, 0, (Exception)value);
			return new Error(value);
		}
	}
}
