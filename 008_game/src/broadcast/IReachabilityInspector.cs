namespace broadcast
{
	/// <summary>
	/// What reports whether the device has a network connection.
	/// </summary>
	public interface IReachabilityInspector
	{
		bool IsConnected();
	}
}
