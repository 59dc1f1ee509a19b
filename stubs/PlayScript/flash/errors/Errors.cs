// Stands in for the PlayScript runtime (flash API): the error classes of flash.errors.
namespace flash.errors
{
	public class IllegalOperationError : _root.Error
	{
		public IllegalOperationError(string message = "", int id = 0) : base(message, id)
		{
		}
	}

	public class IOError : _root.Error
	{
		public IOError(string message = "", int id = 0) : base(message, id)
		{
		}
	}

	public class EOFError : IOError
	{
		public EOFError(string message = "", int id = 0) : base(message, id)
		{
		}
	}
}
