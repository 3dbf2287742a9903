/*
 * A process input message. After the header, byte 8 is the pqi byte, byte 9 the data length, and
 * the data follows from byte 10. Payload wraps the data, the pqi byte and a validity flag in a new
 * ProcessDataInput_t on each read.
 */
using System;
using SolvoTra.ControlTool.SDK.Types;

namespace DraroTra
{
    public class SmiMessagePDIn : SmiMessage
    {
        private readonly byte m_pqi;
        private readonly byte m_dataLength;
        private readonly byte[] m_processData;

        public ProcessDataInput_t Payload
        {
            get {return GetPayload(); }
        }

        public SmiMessagePDIn(byte[] data)
            : base(data)
        {
            m_pqi = data[8];
            m_dataLength = data[9];

            m_processData = new byte[m_dataLength];
            // The copy uses the count in byte 9, not the remaining length of the array.
            Array.Copy(data, 10, m_processData, 0, m_dataLength);
        }

        public override byte[] GetBytes()
        {
            byte[] result = GetHeaderBytes();
            result[8] = m_pqi;
            result[9] = m_dataLength;
            Array.Copy(m_processData, 0, result, 10, m_dataLength);

            return result;
        }

        private ProcessDataInput_t GetPayload()
        {
            return new ProcessDataInput_t(m_processData, IsDataValid(), m_pqi);
        }

        private bool IsDataValid()
        {
            // The data is valid when bit 7 is set: 0x80 and 0xC3 are valid, 0x40 is not.
            return ((m_pqi & 0x80) == 0x80);
        }
    }
}
