namespace game.messages.guild
{
	/// <summary>
	/// Guild fields a leader can change with RxGuild_InfoUpdate, numbered as RxGuild_UpdateField.
	/// </summary>
	public class RxGuild_Info : _root.Object
	{
		public const uint MOTTO = RxGuild_UpdateField.MOTTO;
		public const uint MOTD = RxGuild_UpdateField.MOTD;
		public const uint ICON = RxGuild_UpdateField.ICON;
		public const uint INVITE_PERMISSIONS = RxGuild_UpdateField.INVITE_PERMISSIONS;

		public RxGuild_Info()
		{
		}
	}
}
