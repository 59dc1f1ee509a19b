/*
 * Enumeration of actor teams as the integers 0 to 4, with name-to-value and value-to-name
 * conversion. valueOf switches directly on the name with no lookup table, and toString switches on
 * the number. Both throw ArgumentError for anything outside the five members.
 */
using _root;

namespace game.messages.simulation
{
   public class RxSimulation_ActorTeam : _root.Object
   {
      public const int enemy = 0;
      
      public const int friendly = 1;
      
      public const int spawner = 2;
      
      public const int neutral = 3;
      
      public const int unspecified = 4;
      
      /// <summary>
      /// One more than the highest value, unspecified (4).
      /// </summary>
      public const int __ENUM_MEMBER_COUNT = 5;
      
      public RxSimulation_ActorTeam()
      {
      }
      
      public static int valueOf(string name)
      {
         if (name == null)
         {
            throw new ArgumentError("null is not a valid enum constant type.");
         }
         if (name != null)
         {
            // Matching is exact and case-sensitive: "neutral" returns 3, but "Neutral" falls
            // through to the throw.
            switch (name)
            {
               case "enemy":
                  return 0;
               case "friendly":
                  return 1;
               case "spawner":
                  return 2;
               case "neutral":
                  return 3;
               case "unspecified":
                  return 4;
            }
         }
         throw new ArgumentError("Cannot convert passed string to valid enum constant");
      }
      
      public static string toString(int value)
      {
         switch (value)
         {
            case 0:
               return "enemy";
            case 1:
               return "friendly";
            case 2:
               return "spawner";
            case 3:
               return "neutral";
            case 4:
               return "unspecified";
            default:
               // Any value other than 0 to 4, such as 5 or -1, ends here.
               throw new ArgumentError("Cannot convert passed int to valid enum constant string.");
         }
      }
   }
}
