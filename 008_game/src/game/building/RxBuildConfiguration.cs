namespace game.building
{
	/// <summary>
	/// Names the configuration this client was compiled in.
	/// </summary>
	public class RxBuildConfiguration : _root.Object
	{
		public RxBuildConfiguration()
		{
		}

		public static string GetConfiguration()
		{
#if DEBUG
			return "debug";
#else
			return "release";
#endif
		}
	}
}
