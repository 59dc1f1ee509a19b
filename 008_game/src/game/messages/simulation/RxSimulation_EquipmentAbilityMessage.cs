/*
 * Carries an actor id, an equipment ability name and an isActive byte that belongs to that actor
 * and ability.
 */
using flash.utils;

namespace game.messages.simulation
{
    public class RxSimulation_EquipmentAbilityMessage : engine.network.RxNetMessageBase
    {
        public int actorId;
        public string equipmentAbility;
        /// <summary>
        /// Sent as one byte via Write_uint8, so the value should stay within 0 to 255.
        /// </summary>
        public uint isActive;
        public const int messageId = 16588;
        public const bool fixedSize = false;

        public RxSimulation_EquipmentAbilityMessage()
        {
        }

        public override int GetBinarySize(double __referenceDate)
        {
            // The fixed 5 is 4 bytes for the actorId int32 plus 1 for isActive; only the ability
            // string varies in length.
            return engine.network.RxNetMessageBase.GetSize_String(this.equipmentAbility) + 5;
        }

        public override int GetId()
        {
            return RxSimulation_EquipmentAbilityMessage.messageId;
        }

        public override bool IsFixedSize()
        {
            return false;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        /// <summary>
        /// The wire order is isActive, then actorId, then the string, not the declaration order.
        /// FromBinary must follow the same sequence.
        /// </summary>
        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            engine.network.RxNetMessageBase.Write_uint8(__data, this.isActive);
            engine.network.RxNetMessageBase.Write_int32(__data, this.actorId);
            engine.network.RxNetMessageBase.Write_String(__data, this.equipmentAbility);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.isActive = engine.network.RxNetMessageBase.Read_uint8(__data);
            this.actorId = engine.network.RxNetMessageBase.Read_int32(__data);
            this.equipmentAbility = engine.network.RxNetMessageBase.Read_String(__data);
        }
    }
}
