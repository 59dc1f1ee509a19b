/*
 * Holds the two vote type codes: portal is 0 and map is 1.
 */
using engine.network;
using flash.utils;
namespace game.messages.party
{
public class RxParty_VoteType : RxNetMessageBase
{
public const uint MAP_VOTE=1;
public const uint PORTAL_VOTE=0;

public RxParty_VoteType() {}
}
}
