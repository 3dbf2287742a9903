/*
 * Header-only message with no payload bytes. SmiThread treats receiving one as the signal to
 * reread the response through the blob path.
 */
namespace DraroTra
{
    public class SmiMessageLargeSmi : SmiMessage
    {
        public SmiMessageLargeSmi(byte[] data) : base(data)
        {
        }

        public SmiMessageLargeSmi(byte clientId, byte port, SMIArgBlockID partnerId)
            : base(clientId, port, SMIArgBlockID.LargeSmi, partnerId, 0)
        {
        }

        public override byte[] GetBytes()
        {
            return GetHeaderBytes();
        }
    }
}
