using flash.events;

namespace game.inventory
{
  public class RxInventoryEscrowEvent : Event
  {
    public const string STATUS_UPDATE = "update";
    // what kind of escrow we're talking about, are we accepting?  declining, etc...
    public uint escrowType;
    // what slot index we're dealing with in the inventory
    public uint slotIndex;
    
    public RxInventoryEscrowEvent(string type, uint inEscrowType, uint index) : base(type)
    {
      escrowType = inEscrowType;
      slotIndex = index;
    }

    /// <summary>
    /// Copies both escrow fields, so a duplicated or re-dispatched event keeps its slot and escrow
    /// type.
    /// </summary>
    public override Event clone()
    {
      return new RxInventoryEscrowEvent(this.type, this.escrowType, this.slotIndex);
    }
  }

}
