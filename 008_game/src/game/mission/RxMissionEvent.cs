/*
 * Defines a Flash-style event for mission changes. Its type names are string constants, and it
 * carries an optional payload of operation, mission id, result, slot index and an initial-update
 * flag. The constructor stores the payload, read-only properties expose it, and clone builds an
 * identical event so the payload survives when the event is copied.
 */
using flash.events;
namespace game.mission
{
    public class RxMissionEvent : Event
    {
        public const string SCHEDULE_UPDATE = "scheduleUpdate";

        public const string OPERATION_RESULT = "operationResult";

        public const string MISSION_COMPLETED = "missionCompleted";

        public const string STATE_UPDATE = "stateUpdate";

        public const string OFFLINE_MISSION_UPDATE = "offlineMissionUpdate";

        public const string PARTICIPATED_LEADERBOARDS_UPDATE = "participatedLeaderboardsUpdate";

        /// <summary>
        /// Integer payload fields default to -1 and the mission id defaults to null when the caller
        /// supplies no value.
        /// </summary>
        protected int m_operation;

        protected string m_missionId;

        protected int m_result;

        protected int m_slotIndex;

        protected bool m_initialUpdate;

        public virtual int operation
        {
            get
            {
                return this.m_operation;
            }
        }

        public virtual string missionId
        {
            get
            {
                return this.m_missionId;
            }
        }

        public virtual int result
        {
            get
            {
                return this.m_result;
            }
        }

        public virtual int slotIndex
        {
            get
            {
                return this.m_slotIndex;
            }
        }

        public virtual bool initialUpdate
        {
            get
            {
                return this.m_initialUpdate;
            }
        }

        /// <summary>
        /// slotIndex comes before result in the parameter list. Positional callers, clone included,
        /// must keep that order or the two values will swap.
        /// </summary>
        public RxMissionEvent(string type, bool bubbles = false, bool cancelable = false, int operation = -1, string missionId = null, int slotIndex = -1, int result = -1, bool initialUpdate = false) : base(type, bubbles, cancelable)
        {
            this.m_operation = operation;
            this.m_missionId = missionId;
            this.m_slotIndex = slotIndex;
            this.m_result = result;
            this.m_initialUpdate = initialUpdate;
        }

        public override Event clone()
        {
            // Every field is passed through, so a copy made when a listener re-dispatches the
            // event keeps its full payload.
            return new RxMissionEvent(this.type, this.bubbles, this.cancelable, this.m_operation, this.m_missionId, this.m_slotIndex, this.m_result, this.m_initialUpdate);
        }
    }
}
