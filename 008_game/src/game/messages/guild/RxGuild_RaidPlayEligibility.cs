namespace game.messages.guild
{
	/// <summary>
	/// Values of RxGuild_RaidStateMessage.playEligibility. PLAY_ELIGIBLE is the first: the player
	/// may play the active raid.
	/// </summary>
	public class RxGuild_RaidPlayEligibility : _root.Object
	{
		public const uint PLAY_ELIGIBLE = 0;

		public RxGuild_RaidPlayEligibility()
		{
		}
	}
}
