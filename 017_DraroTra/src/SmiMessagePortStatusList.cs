/*
 * Parses and writes a port status reply, then exposes it as an SDK port status and as a list of
 * diagnosis events. Fixed status fields run from offset 8 to 20, an event count sits at offset 21,
 * and each event takes three bytes from offset 22. The GetEvent helpers split each event's
 * qualifier byte into bit fields, and GetDiagEntries combines them into SDK events.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;

namespace DraroTra
{
    public class SmiMessagePortStatusList : SmiMessage
    {
        private PortStatus m_portStatus;
        /// <summary>
        /// Filled only from received data; the builder constructor leaves it empty.
        /// </summary>
        private readonly List<PortEvent> m_portEvents;

        public PortStatus_t PortStatus => GetPortStatus();
        public List<Event_t> DiagEntries => GetDiagEntries();

        public SmiMessagePortStatusList(byte[] data)
            : base(data)
        {
            // Offsets: status 8, quality 9, revision 10, transmission rate 11, cycle-time code 12,
            // input length 13 and output length 14. Then come the big-endian vendor id at 15 to 16
            // and the device id at 17 to 20.
            m_portStatus = new PortStatus
            {
                Status = (PortStatusInfo)data[8],
                Quality = data[9],
                RevisionId = data[10],
                TransmissionRate = (TransmissionRate)data[11],
                MasterCycleTime = CycleTime.FromCode(data[12]),
                InputLength = data[13],
                OutputLength = data[14],
                VendorId = ByteArrayHelper.GetBigEndian16(data, 15),
                DeviceId = ByteArrayHelper.GetBigEndian32(data, 17)
            };

            m_portEvents = new List<PortEvent>();
            var numberOfEvents = data[21];
            // Event i starts at 22 + 3 * i, with the qualifier byte first and then a big-endian
            // 16-bit code. For example, two events occupy offsets 22 to 24 and 25 to 27.
            for (var i = 0; i < numberOfEvents; i++)
            {
                m_portEvents.Add(new PortEvent
                {
                    EventQualifier = data[22 + i * 3],
                    EventCode = ByteArrayHelper.GetBigEndian16(data, (uint) (22 + 3 * i + 1))
                });
            }
        }

        /// <summary>
        /// The 14 passed to the base covers offsets 8 to 21, which hold the status fields plus the
        /// event count. GetBytes writes that count as 0 because this constructor adds no events.
        /// </summary>
        public SmiMessagePortStatusList(byte clientId, byte port, PortStatus portStatus)
            : base(clientId, port, SMIArgBlockID.PortStatusList, SMIArgBlockID.VoidBlock, 14)
        {
            m_portStatus = portStatus;
            m_portEvents = new List<PortEvent>();
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ret[8] = (byte)m_portStatus.Status;
            ret[9] = m_portStatus.Quality;
            ret[10] = m_portStatus.RevisionId;
            ret[11] = (byte)m_portStatus.TransmissionRate;
            ret[12] = m_portStatus.MasterCycleTime.Code;
            ret[13] = m_portStatus.InputLength;
            ret[14] = m_portStatus.OutputLength;
            ByteArrayHelper.SetBigEndian16(ref ret, 15, m_portStatus.VendorId);
            ByteArrayHelper.SetBigEndian32(ref ret, 17, m_portStatus.DeviceId);

            // The count is cast to a byte, and each event adds three bytes after offset 21.
            ret[21] = (byte)m_portEvents.Count;
            for (var i = 0; i < m_portEvents.Count; i++)
            {
                ret[22 + 3 * i] = m_portEvents[i].EventQualifier;
                ByteArrayHelper.SetBigEndian16(ref ret, (uint)(22 + 3 * i + 1), m_portEvents[i].EventCode);
            }

            return ret;
        }

        /// <summary>
        /// Converts the raw fields to SDK values on each access; CycleTime turns the cycle-time
        /// code back into microseconds.
        /// </summary>
        private PortStatus_t GetPortStatus() => new PortStatus_t
        {
            PortStatus = ConvertPortStatusInfo(m_portStatus.Status),
            Revision = ConvertRevision(m_portStatus.RevisionId),
            Bitrate = m_portStatus.TransmissionRate,
            MasterCycleTime = m_portStatus.MasterCycleTime.Microseconds,
            ProcessDataInputLength = m_portStatus.InputLength,
            ProcessDataOutputLength = m_portStatus.OutputLength,
            PortQualityInfo = m_portStatus.Quality,
            VendorId = m_portStatus.VendorId,
            DeviceId = m_portStatus.DeviceId
        };

        /// <summary>
        /// Decodes each stored qualifier four ways and pairs the result with the event code. For
        /// example, 0xF4 gives mode Appears (bits 7-6 = 3), type Error (bits 5-4 = 3), source
        /// Device (bit 3 clear) and instance Application (bits 2-0 = 4).
        /// </summary>
        public List<Event_t> GetDiagEntries()
        {
            var ret = new List<Event_t>();

            for (var i = 0; i < m_portEvents.Count; ++i)
            {
                var qualifier = m_portEvents[i].EventQualifier;
                ret.Add(new Event_t(
                    GetEventMode(qualifier),
                    GetEventType(qualifier),
                    GetEventInstance(qualifier),
                    GetEventSource(qualifier),
                    m_portEvents[i].EventCode));
            }

            return ret;
        }

        /// <summary>
        /// Unlisted status values read as NotAvailable.
        /// </summary>
        private StatusInfo ConvertPortStatusInfo(PortStatusInfo status)
        {
            switch (status)
            {
                case PortStatusInfo.NoDevice: return StatusInfo.NoDevice;
                case PortStatusInfo.Deactivated: return StatusInfo.Deactivated;
                case PortStatusInfo.PortDiag: return StatusInfo.PortDiagnosis;
                case PortStatusInfo.Preoperate: return StatusInfo.Preoperate;
                case PortStatusInfo.Operate: return StatusInfo.Operate;
                case PortStatusInfo.DI_CQ: return StatusInfo.DigitalInput;
                case PortStatusInfo.DO_CQ: return StatusInfo.DigitalOutput;
                case PortStatusInfo.PortPowerOff: return StatusInfo.PortPowerOff;
                case PortStatusInfo.NotAvailable: return StatusInfo.NotAvailable;
                default: return StatusInfo.NotAvailable;
            }
        }

        /// <summary>
        /// Only 0x10 and 0x11 are recognized; any other byte is Undefined.
        /// </summary>
        private IOLinkRevision ConvertRevision(byte revision)
        {
            switch (revision)
            {
                case 0x10: return IOLinkRevision.V10;
                case 0x11: return IOLinkRevision.V11;
                default: return IOLinkRevision.Undefined;
            }
        }

        /// <summary>
        /// A field value of 0 reads as Reserved.
        /// </summary>
        private EventMode GetEventMode(byte eventQualifier)
        {
            switch ((eventQualifier >> 6) & 0x3)
            {
                case 0x01: return EventMode.SingleShot;
                case 0x02: return EventMode.Disappears;
                case 0x03: return EventMode.Appears;
                default: return EventMode.Reserved;
            }
        }

        private EventType GetEventType(byte eventQualifier)
        {
            switch ((eventQualifier >> 4) & 0x3)
            {
                case 0x01: return EventType.Notification;
                case 0x02: return EventType.Warning;
                case 0x03: return EventType.Error;
                default: return EventType.Reserved;
            }
        }

        /// <summary>
        /// Only the low three bits are used. Values 1 to 3, 6 and 7 read as Reserved.
        /// </summary>
        private EventInstance GetEventInstance(byte eventQualifier)
        {
            switch (eventQualifier & 0x07)
            {
                case 0x00: return EventInstance.Unknown;
                case 0x04: return EventInstance.Application;
                case 0x05: return EventInstance.System;
                default: return EventInstance.Reserved;
            }
        }

        /// <summary>
        /// Bit 3 set means the master raised the event; clear means the device did.
        /// </summary>
        private EventSource GetEventSource(byte eventQualifier)
        {
            return ((eventQualifier & 0x08) != 0) ? EventSource.Master : EventSource.Device;
        }
    }
}
