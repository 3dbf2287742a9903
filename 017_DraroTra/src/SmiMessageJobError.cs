/*
 * A reply saying a job failed. After the header, bytes 8-9 hold the big-endian id of the block
 * that caused the error, and bytes 10 and 11 hold an error code and an additional code. GetService
 * uses that id to find the service of the failed job.
 */
namespace DraroTra
{
    public class SmiMessageJobError : SmiMessage
    {
        private readonly SMIArgBlockID m_originalId;
        private readonly byte m_errorCode;
        private readonly byte m_additionalCode;

        public SMIArgBlockID OriginalId
        {
            get { return m_originalId; }
        }

        public byte ErrorCode
        {
            get { return m_errorCode; }
        }


        public byte AdditionalCode
        {
            get { return m_additionalCode; }
        }

        public SmiMessageJobError(byte[] data)
        : base(data)
        {
            m_originalId = (SMIArgBlockID)ByteArrayHelper.GetBigEndian16(data, 8);
            m_errorCode = data[10];
            m_additionalCode = data[11];
        }

        public override byte[] GetBytes()
        {
            // The array is sized from the parsed length field, so a field of 6 gives exactly the
            // 12 bytes written here.
            byte[] result = GetHeaderBytes();

            ByteArrayHelper.SetBigEndian16(ref result, 8, (ushort)m_originalId);
            result[10] = m_errorCode;
            result[11] = m_additionalCode;

            return result;
        }
    }
}
