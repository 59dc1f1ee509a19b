/*
 * Defines, as string constants, the task type names a quest record can use, such as "kill", "talk"
 * and "proximitylocation". The class adds no fields and no serialization of its own, so it
 * declares only these constants and the constructor.
 */
namespace game.messages.quest {
    public class RxQuest_StateRecord : engine.network.RxNetMessageBase {
        public const System.String TASK_TYPE_STRING_TIME = "time";
        public const System.String TASK_TYPE_STRING_TIMER = "timer";
        public const System.String TASK_TYPE_STRING_USE = "use";
        public const System.String TASK_TYPE_STRING_DRINK = "drink";
        public const System.String TASK_TYPE_STRING_DEATH = "death";
        public const System.String TASK_TYPE_STRING_FOOD = "food";
        public const System.String TASK_TYPE_STRING_EVENT = "event";
        public const System.String TASK_TYPE_STRING_TALK = "talk";
        public const System.String TASK_TYPE_STRING_PROXIMITY_NPC = "proximitynpc";
        public const System.String TASK_TYPE_STRING_KILL = "kill";
        public const System.String TASK_TYPE_STRING_PROXIMITY_LOCATION = "proximitylocation";
         public RxQuest_StateRecord() { }
    }
}
