namespace game.ui.core
{
	/// <summary>
	/// systemTrigger values of the HUD toaster table for reminder popups.
	/// </summary>
	public class RxPopupReminders : _root.Object
	{
		public const string NOTIFICATION_TYPE_HAS_UNSPENT_SKILL_POINTS = "unspentSkillPoints";

		public RxPopupReminders()
		{
		}
	}
}
