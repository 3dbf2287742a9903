/*
 * Defines two master-level messages, each addressing port 0 with a void partner block. One carries
 * a 32-bit toggle interval and the other a single enable flag, both at payload offset 8.
 */
namespace DraroTra
{
    public class SmiMessageToggleInterval : SmiMessage
    {
        public uint ToggleInterval { get; }

        public SmiMessageToggleInterval(byte[] data) : base(data)
        {
            ToggleInterval = ByteArrayHelper.GetBigEndian32(data, 8);
        }

        public SmiMessageToggleInterval(byte clientId, uint toggleInterval) : base(clientId, 0,
            SMIArgBlockID.ToggleInterval, SMIArgBlockID.VoidBlock, 4)
        {
            ToggleInterval = toggleInterval;
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            // Written big-endian, so an interval of 500 becomes the bytes 00 00 01 F4 at offsets 8
            // to 11.
            ByteArrayHelper.SetBigEndian32(ref ret, 8, ToggleInterval);

            return ret;
        }
    }

    public class SmiMessagePqiEnable : SmiMessage
    {
        public bool PQIEnable { get; }

        public SmiMessagePqiEnable(byte[] data) : base(data)
        {
            // Any nonzero byte reads as true, but GetBytes writes back only 1 or 0.
            PQIEnable = (data[8] > 0);
        }
        public SmiMessagePqiEnable(byte clientId, bool pqiEnable) : base(clientId, 0,
            SMIArgBlockID.PqiEnable, SMIArgBlockID.VoidBlock, 1)
        {
            PQIEnable = pqiEnable;
        }
        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ret[8] = (byte) (PQIEnable ? 1:0);

            return ret;
        }
    }
}
