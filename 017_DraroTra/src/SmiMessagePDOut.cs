/*
 * A process output message. Byte 8 holds the output-enable flag, byte 9 the data length, and the
 * data follows from byte 10. It is either parsed from a received frame or built for sending with a
 * VoidBlock partner.
 */
using System;

namespace DraroTra
{
    public class SmiMessagePDOut : SmiMessage
    {
        private readonly byte m_outputEnable;
        private readonly byte m_dataLength;
        private readonly byte[] m_processData;

        public SmiMessagePDOut(byte[] data)
            : base(data)
        {
            m_outputEnable = data[8];
            m_dataLength = data[9];

            m_processData = new byte[m_dataLength];
            Array.Copy(data, 10, m_processData, 0, m_dataLength);
        }

        /// <summary>
        /// The payload is the data plus the flag and length bytes: 3 data bytes give payload 5,
        /// length field 7 and a 13-byte frame.
        /// </summary>
        public SmiMessagePDOut(byte clientId, byte port, byte[] processData, bool enable)
            : base(clientId, port, SMIArgBlockID.PDOut, SMIArgBlockID.VoidBlock, (ushort)(processData.Length + 2))
        {
            // A built message stores 1 or 0, while a parsed frame keeps byte 8 as received.
            m_outputEnable = (enable) ? (byte)1 : (byte)0;
            m_processData = processData;
            m_dataLength = (byte)m_processData.Length;
        }

        public override byte[] GetBytes()
        {
            byte[] result = GetHeaderBytes();
            result[8] = m_outputEnable;
            result[9] = m_dataLength;
            Array.Copy(m_processData, 0, result, 10, m_dataLength);

            return result;
        }
    }
}
