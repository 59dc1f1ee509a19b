namespace game.messages.guild
{
	/// <summary>
	/// Guild feature flags, the bit numbers of RxGuild_PersistedFlags.
	/// </summary>
	public class RxGuild_Flag : _root.Object
	{
		public const uint EMERGENCY_SHUTDOWN = RxGuild_PersistedFlags.IS_EMERGENCY_SHUTOFF;
		public const uint FORCE_USE_NEW_FLOW = RxGuild_PersistedFlags.USING_NEW_FLOW;

		public RxGuild_Flag()
		{
		}
	}
}
