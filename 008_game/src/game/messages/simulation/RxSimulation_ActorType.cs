/*
 * Enumeration of actor kinds as the integer constants 0 to 14, with conversion between each
 * constant's name and its value. valueOf looks a name up in a lazily built static dictionary and
 * returns the matching number, and toString maps a number back to its name. Both throw
 * ArgumentError for anything outside the fifteen members, so valueOf(toString(n)) returns n for
 * every n from 0 to 14.
 */
using System.Collections.Generic;
using _root;

namespace game.messages.simulation
{
   public class RxSimulation_ActorType : _root.Object
   {
      public const int grunt = 0;
      
      public const int range = 1;
      
      public const int flag = 2;
      
      public const int petMoveable = 3;
      
      public const int petFixed = 4;
      
      public const int hero = 5;
      
      public const int heroSpawn = 6;
      
      public const int noncombat = 7;
      
      public const int portal = 8;
      
      public const int explosive = 9;
      
      public const int item = 10;
      
      public const int projectile = 11;
      
      public const int building = 12;
      
      public const int petRaidSpawn = 13;
      
      public const int waypoint = 14;
      
      /// <summary>
      /// One more than the highest value (waypoint, 14), and the capacity given to the name
      /// dictionary.
      /// </summary>
      public const int __ENUM_MEMBER_COUNT = 15;
      
      /// <summary>
      /// Shared by all calls; it stays null until the first valueOf with a non-null name builds it.
      /// </summary>
      private static Dictionary<string, int> nameToValue;
      
      public RxSimulation_ActorType()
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
            // comparer, so matching is case-sensitive: "portal" gives 8, but "Portal" throws.
            if (nameToValue == null)
            {
               nameToValue = new Dictionary<string, int>(__ENUM_MEMBER_COUNT)
               {
                  { "grunt", 0 },
                  { "range", 1 },
                  { "flag", 2 },
                  { "petMoveable", 3 },
                  { "petFixed", 4 },
                  { "hero", 5 },
                  { "heroSpawn", 6 },
                  { "noncombat", 7 },
                  { "portal", 8 },
                  { "explosive", 9 },
                  { "item", 10 },
                  { "projectile", 11 },
                  { "building", 12 },
                  { "petRaidSpawn", 13 },
                  { "waypoint", 14 }
               };
            }
            if (nameToValue.TryGetValue(name, out index))
            {
               // Each found index is returned unchanged; for example "heroSpawn" looks up 6 and
               // returns 6. The default branch falls through to the throw below.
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
                  case 14:
                     return 14;
                  default:
                     break;
               }
            }
         }
         // Reached for any name that is not one of the fifteen keys.
         throw new ArgumentError("Cannot convert passed string to valid enum constant");
      }
      
      public static string toString(int value)
      {
         // Inverse of valueOf: 12 returns "building", while negative numbers and anything from 15
         // up reach the throw.
         switch (value)
         {
            case 0:
               return "grunt";
            case 1:
               return "range";
            case 2:
               return "flag";
            case 3:
               return "petMoveable";
            case 4:
               return "petFixed";
            case 5:
               return "hero";
            case 6:
               return "heroSpawn";
            case 7:
               return "noncombat";
            case 8:
               return "portal";
            case 9:
               return "explosive";
            case 10:
               return "item";
            case 11:
               return "projectile";
            case 12:
               return "building";
            case 13:
               return "petRaidSpawn";
            case 14:
               return "waypoint";
         }
         throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
      }
   }
}
