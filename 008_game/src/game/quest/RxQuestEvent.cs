/*
 * A Flash event for quest state changes, level results and continue data; the constructor sets
 * only the type, and the sender fills the public fields that match that type.
 */
using flash.events;
using _root;
using game.messages.quest;
using game.messages.simulation;

namespace game.quest
{
	public class RxQuestEvent: Event
	{
		public const string QUEST_STATE_CHANGED = "questStateChanged";
		public const string LEVEL_COMPLETE = "levelComplete";
		public const string LEVEL_FAILED = "levelFailed";
		public const string LEVEL_CONTINUED = "levelContinued";
		public const string PLAYER_CONTINUE_DATA_RECEIVED = "continueDataReceived";
		
		public string questId;
		public uint oldState;
		public uint newState;
		public bool taskProgressChanged;
		
		public RxQuest_LevelContinue levelContinueData;
		
		public RxSimulation_PlayerContinueDataMessage continueDataMessage;
		
		public RxQuestEvent (string type, bool bubbles = false, bool cancelable = false)
			: base (type, bubbles, cancelable)
		{

		}
	
	}
}
