/*
 * Holds one named cooldown and when it ends, and serves as an element of the cooldown state
 * message's array. Sizing, writing and reading the end date all pass the caller's reference date
 * to the RxDate helpers, so the encoded date depends on that value on both sides.
 */
using _root;
using System;
using engine.network;
using flash.utils;


namespace game.messages.abilities
{
  public class RxAbilities_CooldownState : RxNetMessageBase
  {
    public double endDate = double.NaN; //:RxDate = RxDate.INDEFINITELY
    public string cooldownName;  //:String = ""
    public int clearOnDeath = 1; //:int = 1

    public const bool fixedSize = false;

    public RxAbilities_CooldownState()
    {
    }

    override public int GetBinarySize(double __referenceDate)
    {
      // The 4 covers the int32 clearOnDeath.
      return GetSize_String(cooldownName) + GetSize_RxDate(endDate, __referenceDate) + 4;
    }

    override public void ToBinary(ByteArray __data, double __referenceDate)
    {
      Write_RxDate(__data, endDate, __referenceDate);
      Write_String(__data, cooldownName);
      Write_int32(__data, clearOnDeath);
    }

    override public void FromBinary(ByteArray __data, double __referenceDate)
    {
      endDate = Read_RxDate(__data, __referenceDate);
      cooldownName = Read_String(__data);
      clearOnDeath = Read_int32(__data);
    }
  }
}
