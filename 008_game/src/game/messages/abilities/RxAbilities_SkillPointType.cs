/*
 * Maps the two skill point kinds to 0 and 1 and back by exact name. Both valueOf and toString
 * throw ArgumentError on anything else, such as null, "SkillPoint" or 2.
 */
using _root;
using System;
using engine.network;
using engine.network;


namespace game.messages.abilities
{
  public class RxAbilities_SkillPointType : _root.Object
  {
    public const int skillPoint = 0;
    public const int advancedSkillPoint = 1;
    public const int __ENUM_MEMBER_COUNT = 2;
    public RxAbilities_SkillPointType() { }

    public static int valueOf(string s) { if(s == null) throw new ArgumentError("null is not a valid enum constant type."); switch (s) { case "skillPoint": return 0; case "advancedSkillPoint": return 1;  } throw new ArgumentError("Cannot convert passed string to valid enum constant"); }
    public static string toString(int value) { switch (value) { case 0: return "skillPoint"; case 1: return "advancedSkillPoint";  } throw new ArgumentError("Cannot convert passed int to valid enum constant string."); }
  }
}
