/*
 * Sends a telemetry event as a numeric type code plus a JSON string, under message id 44115. The
 * type travels as one unsigned byte ahead of the JSON, and FromBinary reads the two back in that
 * order. The TYPE_ constants cover codes 0 through 9, all of which fit in one byte.
 */
using engine.network;
using flash.utils;
namespace game.messages.viewer
{
    public class RxViewer_NoteTelemetryEventMessage : RxNetMessageBase
    {
        /// <summary>
        /// Declared as uint but serialized with Write_uint8, so only values from 0 to 255 carry
        /// over the wire.
        /// </summary>
        public uint type;

        public string json;

        public const uint TYPE_UI_KEY_SHORTCUT_EVENT = 2u;

        /// <summary>
        /// The KEY_ constants are string key names, separate from the numeric TYPE_ codes. This
        /// class itself never builds or parses json.
        /// </summary>
        public const string KEY_STAGE_HEIGHT = "client_stage_height";

        public const uint TYPE_FRIEND_REQUEST_CLOSED = 7u;

        public const uint TYPE_GAME_INVITES_SENT = 5u;

        public const uint TYPE_STAGE_RESIZED = 4u;

        public const uint TYPE_UI_ITEM_USE_EVENT = 3u;

        public const uint TYPE_UI_BUTTON_CLICK_EVENT = 0u;

        public const uint TYPE_UI_ITEM_EQUIP_EVENT = 1u;

        public const uint TYPE_IOS_GAME_INVITES_SENT = 9u;

        public const string KEY_STAGE_WIDTH = "client_stage_width";

        public const uint TYPE_FRIEND_REQUEST_OPENED_FAILED = 8u;

        public const uint TYPE_FRIEND_REQUEST_OPENED = 6u;

        public override int GetBinarySize(double __referenceDate)
        {
            // The + 1 is the single byte used by type.
            return GetSize_String(json) + 1;
        }

        public const int messageId = 44115;

        public override int GetId()
        {
            return messageId;
        }

        public const bool fixedSize = false;

        public override bool IsFixedSize()
        {
            return fixedSize;
        }

        public override bool IsCompressed()
        {
            return false;
        }

        public override void ToBinary(ByteArray __data, double __referenceDate)
        {
            Write_uint8(__data, type);
            Write_String(__data, json);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            type = Read_uint8(__data);
            json = Read_String(__data);
        }
    }
}
