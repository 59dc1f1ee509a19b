/*
 * Groups ability constants and defines no fields or serialization; the two negative values tell
 * apart ranks locked by level and by points.
 */
using _root;
using engine.network;
using engine.network;


namespace game.messages.abilities
{
  public class RxAbilities_Constants : RxNetMessageBase
  {
    public const int SKILL_RANK_LOCKED_BY_LEVEL = -1;
    public const int SKILL_RANK_LOCKED_BY_POINTS = -2;
    public const uint INVALID_SKILL_ID = 0;

    public RxAbilities_Constants()
    {
    }
  }
}
