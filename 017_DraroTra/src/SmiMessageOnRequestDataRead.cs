/*
 * A read request carrying only an index and a subindex in a 3-byte payload, so GetBytes produces
 * an 11-byte frame. Its block id OnRequestRead and partner OnRequestWrite make GetService give
 * DeviceRead both for this request and for an OnRequestWrite reply.
 */
namespace DraroTra
{
    class SmiMessageOnRequestDataRead : SmiMessage
    {
        private readonly ushort m_index;
        private readonly byte m_subindex;

        public SmiMessageOnRequestDataRead(byte[] data)
            : base(data)
        {
            m_index = ByteArrayHelper.GetBigEndian16(data, 8);
            m_subindex = data[10];
        }

        public SmiMessageOnRequestDataRead(byte clientId, byte port, ushort index, byte subindex)
            : base(clientId, port, SMIArgBlockID.OnRequestRead, SMIArgBlockID.OnRequestWrite, 3)
        {
            m_index = index;
            m_subindex = subindex;
        }
        public override byte[] GetBytes()
        {
            byte[] result = GetHeaderBytes();

            ByteArrayHelper.SetBigEndian16(ref result, 8, m_index);
            result[10] = m_subindex;

            return result;
        }
    }
}
