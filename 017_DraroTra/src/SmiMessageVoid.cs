/*
 * Header-only message with a void argument block and no payload, naming the partner block that the
 * caller passes.
 */
namespace DraroTra
{
    public class SmiMessageVoid : SmiMessage
    {
        public SmiMessageVoid(byte[] data) : base(data)
        {
        }

        public SmiMessageVoid(byte clientId, byte port, SMIArgBlockID partnerId)
            : base(clientId, port, SMIArgBlockID.VoidBlock, partnerId, 0)
        {
        }

        public override byte[] GetBytes()
        {
            return GetHeaderBytes();
        }
    }
}
