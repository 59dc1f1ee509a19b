/*
 * Holds bit flags that describe attack outcomes. It declares no fields and overrides nothing, so
 * it serves only as a container of constants.
 */
using engine.network;

namespace game.messages.simulation
{
   public class RxSimulation_AttackFlags : RxNetMessageBase
   {
      /// <summary>
      /// Each flag is a different single power of two, from 1 up to 65536, so flags can be combined
      /// with | and tested with &amp;. For example, FLAG_CRIT | FLAG_TARGET_KILLED gives 1 + 8192 =
      /// 8193.
      /// </summary>
      public const int FLAG_TARGET_RETALIATED = 256;
      
      public const int FLAG_ATTACKER_KILLED = 16384;
      
      public const int FLAG_BLOCK = 16;
      
      public const int FLAG_KNOCKBACK_CHANCE = 1024;
      
      public const int FLAG_STUN_CHANCE = 2048;
      
      public const int FLAG_SUPER_CRIT = 2;
      
      public const int FLAG_AVOID = 65536;
      
      public const int FLAG_HITTYPE_RESISTED = 64;
      
      public const int FLAG_DODGE = 8;
      
      public const int FLAG_TARGET_KILLED = 8192;
      
      public const int FLAG_UNSCORED_TARGET = 512;
      
      public const int FLAG_CRIT = 1;
      
      public const int FLAG_IMMUNE = 32;
      
      public const int FLAG_ATTACKRATE_CHANCE = 4096;
      
      public const int FLAG_PARRY = 4;
      
      public const int FLAG_HITTYPE_IMMUNE = 128;
      
      public RxSimulation_AttackFlags()
      {
      }
   }
}
