/*
 * Carries where a port's input and output data sit. Four single bytes (input offset, input length,
 * output offset and output length) occupy payload offsets 8 to 11. They are read from a received
 * array or given to the builder constructor.
 */
namespace DraroTra
{
    public class SmiMessagePortMapping : SmiMessage
    {
        private readonly byte m_offsetIn;
        private readonly byte m_lengthIn;
        private readonly byte m_offsetOut;
        private readonly byte m_lengthOut;

        public byte OffsetIn => m_offsetIn;

        public byte LengthIn => m_lengthIn;

        public byte OffsetOut => m_offsetOut;

        public byte LengthOut => m_lengthOut;

        public SmiMessagePortMapping(byte[] data)
            : base(data)
        {
            m_offsetIn = data[8];
            m_lengthIn = data[9];
            m_offsetOut = data[10];
            m_lengthOut = data[11];
        }

        /// <summary>
        /// The 4 passed to the base matches the four payload bytes that GetBytes writes.
        /// </summary>
        public SmiMessagePortMapping(byte clientId, byte port, byte offsetIn, byte lengthIn, byte offsetOut, byte lengthOut)
            : base (clientId, port, SMIArgBlockID.PortMapping, SMIArgBlockID.VoidBlock, 4)
        {
            m_offsetIn = offsetIn;
            m_lengthIn = lengthIn;
            m_offsetOut = offsetOut;
            m_lengthOut = lengthOut;
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ret[8] = m_offsetIn;
            ret[9] = m_lengthIn;
            ret[10] = m_offsetOut;
            ret[11] = m_lengthOut;

            return ret;
        }
    }
}
