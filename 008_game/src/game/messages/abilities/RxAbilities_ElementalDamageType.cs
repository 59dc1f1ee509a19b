/*
 * Maps the seven elemental damage types to the ints 0 to 6 and back, with __ENUM_MEMBER_COUNT as
 * their count. valueOf matches names exactly and case-sensitively, so valueOf("lightning") gives 2
 * while "Lightning" throws; toString(2) gives "lightning", and any int outside 0 to 6 throws an
 * ArgumentError.
 */
using _root;
using System;
using engine.network;
using engine.network;


namespace game.messages.abilities
{
  public class RxAbilities_ElementalDamageType : _root.Object
  {
    public const int fire = 0;
    public const int ice = 1;
    public const int lightning = 2;
    public const int earth = 3;
    public const int nature = 4;
    public const int light = 5;
    public const int shadow = 6;
    public const int __ENUM_MEMBER_COUNT = 7;
    public RxAbilities_ElementalDamageType() { }

    /// <summary>
    /// Null is rejected with its own ArgumentError before the switch runs.
    /// </summary>
    public static int valueOf(string s) { if(s == null) throw new ArgumentError("null is not a valid enum constant type."); switch (s) { case "fire": return 0; case "ice": return 1; case "lightning": return 2; case "earth": return 3; case "nature": return 4; case "light": return 5; case "shadow": return 6;  } throw new ArgumentError("Cannot convert passed string to valid enum constant"); }
    public static string toString(int value) { switch (value) { case 0: return "fire"; case 1: return "ice"; case 2: return "lightning"; case 3: return "earth"; case 4: return "nature"; case 5: return "light"; case 6: return "shadow";  } throw new ArgumentError("Cannot convert passed int to valid enum constant string."); }
  }
}
