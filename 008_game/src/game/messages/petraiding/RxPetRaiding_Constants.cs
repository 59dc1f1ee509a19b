/*
 * Defines a single shared string constant for pet raiding slots.
 */
using engine.network;
using flash.utils;
namespace game.messages.petraiding
{
public class RxPetRaiding_Constants : RxNetMessageBase
{
public const string EMPTY_SLOT_NAME = "";

public RxPetRaiding_Constants() {}
}
}
