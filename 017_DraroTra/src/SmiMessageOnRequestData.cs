/*
 * A message with block id OnRequestWrite. After the header come a big-endian index at bytes 8-9, a
 * subindex at byte 10, and data from byte 11 on. It is either parsed from a received frame or
 * built as a write request whose partner is VoidBlock.
 */
using System;

namespace DraroTra
{
    public class SmiMessageOnRequestData : SmiMessage
    {
        private readonly UInt16 m_index;
        private readonly byte m_subindex;
        private readonly byte[] m_data;

        public byte[] Data
        {
            get { return m_data; }
        }

        public SmiMessageOnRequestData(byte[] data)
            : base(data)
        {
            m_index = ByteArrayHelper.GetBigEndian16(data, 8);
            m_subindex = data[10];

            // Data takes every byte after offset 10 in the array, not a count from the length
            // field.
            m_data = new byte[data.Length - 11];
            Array.Copy(data, 11, m_data, 0, data.Length - 11);
        }

        /// <summary>
        /// The payload is the data plus 3 bytes of index and subindex: 4 data bytes give payload 7,
        /// length field 9 and a 15-byte frame. Data then returns this same array.
        /// </summary>
        public SmiMessageOnRequestData(byte clientId, byte port, UInt16 index, byte subindex, byte[] data)
            : base(clientId, port, SMIArgBlockID.OnRequestWrite, SMIArgBlockID.VoidBlock, (ushort)(data.Length + 3))
        {
            m_index = index;
            m_subindex = subindex;
            m_data = data;
        }

        public override byte[] GetBytes()
        {
            byte[] result = GetHeaderBytes();

            ByteArrayHelper.SetBigEndian16(ref result, 8, m_index);
            result[10] = m_subindex;
            Array.Copy(m_data, 0, result, 11, m_data.Length);

            return result;
        }
    }
}
