/*
 * Lists buff group names as string constants. With no fields and no serializer overrides, it works
 * only as a holder of constants.
 */
using engine.network;

namespace game.messages.simulation
{
   public class RxSimulation_BuffGroupConstants : RxNetMessageBase
   {
      /// <summary>
      /// Every value ends with '*', and casing differs between names, such as "guild*" and "Aura*",
      /// so comparisons must use them exactly as written.
      /// </summary>
      public const string BUFF_GROUP_RETURN_BONUS = "RetBonus*";
      
      public const string BUFF_GROUP_ITEM = "Item*";
      
      public const string BUFF_GROUP_INHERITED = "Inherited*";
      
      public const string BUFF_GROUP_GUILD = "guild*";
      
      public const string BUFF_GROUP_TIMED_BONUS = "TimedBonus*";
      
      public const string BUFF_GROUP_AURA = "Aura*";
      
      public const string BUFF_GROUP_DEBUFF = "debuff*";
      
      public const string BUFF_GROUP_ITEM_BOOST = "Boost*";
      
      public const string BUFF_GROUP_ABILITY = "Ability*";
      
      public RxSimulation_BuffGroupConstants()
      {
      }
   }
}
