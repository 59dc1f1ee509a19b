/*
 * Enumeration of actor state actions as the integer constants 0 to 13, with conversion between
 * each constant's name and its value. valueOf looks a name up in a lazily built static dictionary
 * and returns the matching number, and toString maps a number back to its name. Both throw
 * ArgumentError for anything outside the fourteen members, so valueOf(toString(n)) returns n for
 * every n from 0 to 13.
 */
using System.Collections.Generic;
using _root;

namespace game.messages.simulation
{
   public class RxSimulation_ActorStateAction : _root.Object
   {
      public const int attackActorEvent = 0;
      
      public const int breakCombo = 1;
      
      public const int breakStreak = 2;
      
      public const int deleteEvent = 3;
      
      public const int interactionEvent = 4;
      
      public const int playSeq = 5;
      
      public const int runActorEvent = 6;
      
      public const int runEvent = 7;
      
      public const int sleepEvent = 8;
      
      public const int speedEvent = 9;
      
      public const int setAllowMovementEvent = 10;
      
      public const int teleportEvent = 11;
      
      public const int wakeEvent = 12;
      
      public const int xpEvent = 13;
      
      /// <summary>
      /// One more than the highest value, and the capacity given to the name dictionary.
      /// </summary>
      public const int __ENUM_MEMBER_COUNT = 14;
      
      /// <summary>
      /// Shared by all calls; it stays null until the first valueOf with a non-null name builds it.
      /// </summary>
      private static Dictionary<string, int> nameToValue;
      
      public RxSimulation_ActorStateAction()
      {
      }
      
      public static int valueOf(string name)
      {
         int index = 0;
         // Null is rejected with its own message before the dictionary is touched.
         if (name == null)
         {
            throw new ArgumentError("null is not a valid enum constant type.");
         }
         if (name != null)
         {
            // Built only once, and later calls reuse the same table. Keys use the default string
            // comparer, so matching is case-sensitive: "xpEvent" gives 13, but "XpEvent" throws.
            if (nameToValue == null)
            {
               nameToValue = new Dictionary<string, int>(__ENUM_MEMBER_COUNT)
               {
                  { "attackActorEvent", 0 },
                  { "breakCombo", 1 },
                  { "breakStreak", 2 },
                  { "deleteEvent", 3 },
                  { "interactionEvent", 4 },
                  { "playSeq", 5 },
                  { "runActorEvent", 6 },
                  { "runEvent", 7 },
                  { "sleepEvent", 8 },
                  { "speedEvent", 9 },
                  { "setAllowMovementEvent", 10 },
                  { "teleportEvent", 11 },
                  { "wakeEvent", 12 },
                  { "xpEvent", 13 }
               };
            }
            if (nameToValue.TryGetValue(name, out index))
            {
               // Each found index is returned unchanged; for example "teleportEvent" looks up 11
               // and returns 11. The default branch falls through to the throw below.
               switch (index)
               {
                  case 0:
                     return 0;
                  case 1:
                     return 1;
                  case 2:
                     return 2;
                  case 3:
                     return 3;
                  case 4:
                     return 4;
                  case 5:
                     return 5;
                  case 6:
                     return 6;
                  case 7:
                     return 7;
                  case 8:
                     return 8;
                  case 9:
                     return 9;
                  case 10:
                     return 10;
                  case 11:
                     return 11;
                  case 12:
                     return 12;
                  case 13:
                     return 13;
                  default:
                     break;
               }
            }
         }
         // Reached for any name that is not one of the fourteen keys.
         throw new ArgumentError("Cannot convert passed string to valid enum constant");
      }
      
      public static string toString(int value)
      {
         // Inverse of valueOf: 8 returns "sleepEvent", while negative numbers and anything from 14
         // up reach the throw.
         switch (value)
         {
            case 0:
               return "attackActorEvent";
            case 1:
               return "breakCombo";
            case 2:
               return "breakStreak";
            case 3:
               return "deleteEvent";
            case 4:
               return "interactionEvent";
            case 5:
               return "playSeq";
            case 6:
               return "runActorEvent";
            case 7:
               return "runEvent";
            case 8:
               return "sleepEvent";
            case 9:
               return "speedEvent";
            case 10:
               return "setAllowMovementEvent";
            case 11:
               return "teleportEvent";
            case 12:
               return "wakeEvent";
            case 13:
               return "xpEvent";
         }
         throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
      }
   }
}
