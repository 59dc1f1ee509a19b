namespace game.messages.guild
{
	/// <summary>
	/// Action codes sent in RxGuild_Action. Leave, delete and info are the server's
	/// RxGuild_ClientAction values; the member request has none there and takes the next free
	/// code.
	/// </summary>
	public class RxGuild_ActionType : _root.Object
	{
		public const int LEAVE = RxGuild_ClientAction.LEAVE;
		public const int DELETE = RxGuild_ClientAction.DELETE;
		public const int INFO = RxGuild_ClientAction.INFO;
		public const int MEMBER_REQUEST = RxGuild_ClientAction.__ENUM_MEMBER_COUNT;

		public RxGuild_ActionType()
		{
		}
	}
}
