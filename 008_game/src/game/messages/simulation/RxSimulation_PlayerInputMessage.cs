/*
 * Encodes one player input in a fixed sixteen-byte message: the button action, the acting player,
 * a target actor, two nodes, an input id and an ability. The BUTTON_ constants are the values
 * buttonName takes. ToBinary and FromBinary share a field order that differs from the declaration
 * order.
 */
using engine.network;
using flash.utils;
using _root;
using engine.core;
namespace game.messages.simulation
{
    public class RxSimulation_PlayerInputMessage : RxNetMessageBase
    {
        public RxSimulation_PlayerInputMessage() { }

        public int playerIndex;

        /// <summary>
        /// Holds one of the BUTTON_ values, 0 through 11; BUTTON_MAX is 12, one past the highest
        /// named action, and the value travels in one byte.
        /// </summary>
        public uint buttonName;

        public const uint BUTTON_RUN_FROM_ATTACK = 3u;

        public const uint BUTTON_BUFF = 4u;

        public const uint BUTTON_CONNECTED = 10u;

        public const uint BUTTON_TOGGLE_BUFF_OFF = 11u;

        public const uint BUTTON_RUN_TO_ACTOR = 1u;

        public const uint BUTTON_NOTIFY_TARGET = 7u;

        public const uint BUTTON_MAX = 12u;

        public const uint BUTTON_ATTACK = 2u;

        public const uint BUTTON_RUN = 0u;

        public const uint BUTTON_TELEPORT = 8u;

        public int actorId;

        public const uint BUTTON_INTERACT = 5u;

        public const uint BUTTON_CLEAR_IDLE = 9u;

        public const uint BUTTON_PURCHASE_INTERACT = 6u;

        public uint localHeroNode;

        public uint node;

        public uint inputId;

        public uint abilityId;

        public uint abilityIndex;

        public const int messageId = 4288;

        public override bool IsFixedSize() { return fixedSize; }

        /// <summary>
        /// 16 is three uint16 fields (6 bytes), the int8 playerIndex (1), the int32 actorId (4),
        /// the uint8 buttonName (1) and two more uint16 fields (4).
        /// </summary>
        public const int binarySize = 16;

        public const bool fixedSize = true;

        public override bool IsCompressed() { return false; }

        public override int GetBinarySize(double __referenceDate) { return binarySize; }

        public override int GetId() { return messageId; }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            // This sequence is the wire layout. FromBinary reads the same eight fields in the same
            // order, so reordering only one side corrupts every later field. The 16-bit fields
            // hold only 0–65535.
            Write_uint16(__data, this.abilityIndex);
            Write_uint16(__data, this.localHeroNode);
            Write_uint16(__data, this.abilityId);
            Write_int8(__data, this.playerIndex);
            Write_int32(__data, this.actorId);
            Write_uint8(__data, this.buttonName);
            Write_uint16(__data, this.node);
            Write_uint16(__data, this.inputId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            this.abilityIndex = Read_uint16(__data);
            this.localHeroNode = Read_uint16(__data);
            this.abilityId = Read_uint16(__data);
            this.playerIndex = Read_int8(__data);
            this.actorId = Read_int32(__data);
            this.buttonName = Read_uint8(__data);
            this.node = Read_uint16(__data);
            this.inputId = Read_uint16(__data);
        }
        
    }
}
