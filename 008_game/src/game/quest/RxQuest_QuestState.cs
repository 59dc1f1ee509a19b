using game.messages.quest;

namespace game.quest
{
	/// <summary>
	/// Quest states as RxQuest_QuestStateChanged carries them.
	/// </summary>
	public class RxQuest_QuestState : _root.Object
	{
		public const uint HIDDEN = RxQuest_QuestStateChanged.STATE_HIDDEN;
		public const uint IN_PROGRESS = RxQuest_QuestStateChanged.STATE_IN_PROGRESS;
		public const uint COMPLETED = RxQuest_QuestStateChanged.STATE_COMPLETE;
		public const uint FAILED = RxQuest_QuestStateChanged.STATE_FAILED;

		public RxQuest_QuestState()
		{
		}
	}
}
