/*
 * Sends a player's current and maximum energy as two 4-byte floats in a fixed eight-byte message,
 * with the maximum first.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerEnergyUpdateMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerEnergyUpdateMessage() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public const int messageId = 64500;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 8;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        /// <summary>
        /// Both values default to NaN, so a field left unset is sent as NaN.
        /// </summary>
        public double energy = double.NaN;

        public double energyMax = double.NaN;

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // Written max first, then current, the reverse of the declaration order. FromBinary
            // matches this order, and each double is narrowed to a 4-byte float.
            Write_float(__data, this.energyMax);
            Write_float(__data, this.energy);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.energyMax = Read_float(__data);
            this.energy = Read_float(__data);
        }
        
    }
}
