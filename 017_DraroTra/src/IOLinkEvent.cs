/*
 * Wraps a notification's event id and three parameters and turns them into an Event_t. The low
 * byte of ParamA is the port, ParamC is the event code, and the low byte of ParamB is an attribute
 * byte. That attribute byte is unpacked into mode, type, instance and source only for event id
 * 0x1300.
 */
using System;
using CydaLor;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace DraroTra
{
    public class IoLinkEvent
    {        
        public ushort EventId { get; set; }
        public ushort ParamA { get; set; }
        public ushort ParamB { get; set; }
        public ushort ParamC { get; set; }

        public IoLinkEvent(GartaroNotification notification)
            : this(notification.EventId, notification.ParamA, notification.ParamB, notification.ParamC)
        {
        }

        public IoLinkEvent(ushort eventId, ushort paramA, ushort paramB, ushort paramC)
        {
            this.EventId = eventId;
            this.ParamA = paramA;
            this.ParamB = paramB;
            this.ParamC = paramC;
        }

        public byte GetPort()
        {
            // Only the low byte of ParamA is kept.
            return (byte)ParamA;
        }

        public Event_t GetIoLinkEvent()
        {
            EventMode mode = EventMode.SingleShot;
            EventType type = EventType.Notification;
            EventInstance instance = EventInstance.Application;
            EventSource source = EventSource.Device;
            UInt16 code = ParamC;

            byte attributes = (byte)ParamB;

            // Other ids keep the defaults set above. Example for 0x1300 with attributes 0xD1:
            // instance = 1 from bits 0-2, source = 0 from bit 3, type = 1 from bits 4-5 and mode =
            // 3 from bits 6-7.
            switch (EventId)
            {
                case 0x1300:
                    instance = (EventInstance)(attributes & 0x07);
                    source = (EventSource)((attributes >> 3) & 0x01);
                    type = (EventType)((attributes >> 4) & 0x03);
                    mode = (EventMode)((attributes >> 6) & 0x03);
                    break;
            }

            return (new Event_t(mode, type, instance, source, code, attributes));
        }


    }
}
