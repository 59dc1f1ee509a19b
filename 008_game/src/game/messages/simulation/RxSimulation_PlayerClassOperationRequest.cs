/*
 * Asks for an operation on a player class, packed as two unsigned bytes (operation, then
 * playerClass) in a fixed two-byte message.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerClassOperationRequest : RxNetMessageBase
    {
        public RxSimulation_PlayerClassOperationRequest() { }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        /// <summary>
        /// OPERATION_SWITCH_TO_CLASS (0) and OPERATION_DEBUG_UNLOCK_CLASS (1) are the named values
        /// of operation; nothing in this class rejects other byte values.
        /// </summary>
        public const uint OPERATION_SWITCH_TO_CLASS = 0u;

        public const uint OPERATION_DEBUG_UNLOCK_CLASS = 1u;

        public uint operation;

        public uint playerClass;

        public const int messageId = 15926;

        public override bool IsFixedSize() { return fixedSize; }

        public const int binarySize = 2;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // operation must come before playerClass, matching FromBinary, or the two values
            // arrive swapped.
            Write_uint8(__data, this.operation);
            Write_uint8(__data, this.playerClass);
        }
        
        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.operation = Read_uint8(__data);
            this.playerClass = Read_uint8(__data);
        }
        
    }
}
