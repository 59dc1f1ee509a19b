/*
 * Reports an action taken on a UI panel as three strings under message id 19151. Size, write and
 * read all cover the same fields, and the wire order is action, vendor, panel.
 */
using engine.network;
using flash.utils;
namespace game.messages.telemetry
{
    public class RxTelemetry_UIPanelActionEvent : RxNetMessageBase
    {
        public string panelId;

        public string action;

        public string vendorId;

        public override int GetBinarySize(double __referenceDate)
        {
            return GetSize_String(panelId) + GetSize_String(action) + GetSize_String(vendorId);
        }

        public const int messageId = 19151;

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
            // Action goes first on the wire even though it is declared second. FromBinary reads in
            // this same order, so the two methods must change together.
            Write_String(__data, action);
            Write_String(__data, vendorId);
            Write_String(__data, panelId);
        }

        public override void FromBinary(ByteArray __data, double __referenceDate)
        {
            action = Read_String(__data);
            vendorId = Read_String(__data);
            panelId = Read_String(__data);
        }
    }
}
