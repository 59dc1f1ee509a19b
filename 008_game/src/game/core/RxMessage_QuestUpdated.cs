/*
 * Quest update message of type 5 naming a quest and flagging whether its state changed and whether
 * its progress changed.
 */
using engine.core;

namespace game.core
{
	public class RxMessage_QuestUpdated : game.core.RxMessage
	{
		/// <summary>
		/// The taskChanged argument is stored as m_progressChanged and read back through
		/// progressChanged.
		/// </summary>
		public RxMessage_QuestUpdated(string questId, bool stateChanged, bool taskChanged)
		{
			this.m_questId = questId;
			this.m_stateChanged = stateChanged;
			this.m_progressChanged = taskChanged;
		}
		
		public override uint type
		{
			get
			{
				return 5u;
			}
		}
		
		public virtual string questId
		{
			get
			{
				return this.m_questId;
			}
		}
		
		public virtual bool progressChanged
		{
			get
			{
				return this.m_progressChanged;
			}
		}
		
		public virtual bool stateChanged
		{
			get
			{
				return this.m_stateChanged;
			}
		}

		private string m_questId;
		private bool m_progressChanged;
		private bool m_stateChanged;
	}
}
