using _root;

namespace engine.social
{
	/// <summary>
	/// Null check for member access on a value that may be null, raising the ActionScript error
	/// for it.
	/// </summary>
	public static class ThrowHelper
	{
		/// <summary>
		/// Returns value when it is not null, so the access can go on; throws a TypeError (#1009)
		/// when it is.
		/// </summary>
		public static T CheckNull<T>(T value)
		{
			if (value == null)
			{
				throw new TypeError("Error #1009: Cannot access a property or method of a null object reference.");
			}
			return value;
		}
	}
}
