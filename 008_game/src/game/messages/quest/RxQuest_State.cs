namespace game.messages.quest
{
	/// <summary>
	/// Quest states passed with quest state changes: a started quest is one in progress.
	/// </summary>
	public class RxQuest_State : _root.Object
	{
		public const uint STARTED = RxQuest_QuestStateChanged.STATE_IN_PROGRESS;
		public const uint COMPLETED = RxQuest_QuestStateChanged.STATE_COMPLETE;

		public RxQuest_State()
		{
		}
	}
}
