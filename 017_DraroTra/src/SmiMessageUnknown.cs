/*
 * Fallback for unrecognized data: keeps the parsed header and writes back only that.
 */
namespace DraroTra
{
    public class SmiMessageUnknown : SmiMessage
    {
        public SmiMessageUnknown(byte[] data) : base(data)
        {
        }

        public override byte[] GetBytes()
        {
            return GetHeaderBytes();
        }
    }
}
