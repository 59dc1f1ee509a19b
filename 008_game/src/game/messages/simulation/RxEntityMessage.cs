namespace game.messages.simulation
{
	/// <summary>
	/// Entity notifications an NPC script listens for. No RxMessage of these kinds is broadcast
	/// yet, so they are numbered after the broadcast kinds (game.core.RxMessage.eNumTypes on) and
	/// never share a listener list with them.
	/// </summary>
	public enum RxEntityMessage
	{
		EVENT = (int)game.core.RxMessage.eNumTypes,
		DESTROY,
		UPDATE_FACTION,
		SPAWN,
		TARGET_SET,
		PLAY_VFX
	}
}
