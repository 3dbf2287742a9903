/*
 * Builds outgoing request frames with the 8-byte header that SmiMessage parses. The header holds
 * the client id, the port, an expected partner block id, a big-endian length of payload plus 2,
 * and the block id.
 */
namespace DraroTra
{
    class SmiArgBlockFactory
    {
        private static void SetHeader(ref byte[] data, byte clientId, byte port,
            SMIArgBlockID blockId,
            SMIArgBlockID partnerId,
            ushort size)
        {
            data[0] = clientId;
            data[1] = port;
            ByteArrayHelper.SetBigEndian16(ref data, 2, (ushort)partnerId);
            // The length counts the 2-byte block id too, so an empty void block stores 2.
            ByteArrayHelper.SetBigEndian16(ref data, 4, (ushort)(size + 2));
            ByteArrayHelper.SetBigEndian16(ref data, 6, (ushort)blockId);
        }

        public static byte[] GetVoidBlock(byte clientId, byte port, SMIArgBlockID expectedId)
        {

            byte[] result = new byte[8];
            SetHeader(ref result, clientId, port, SMIArgBlockID.VoidBlock, expectedId, 0);
            return result;
        }

        public static byte[] GetMasterIdentificationRequest(byte clientId)
        {
            // Uses port 0, with MasterIdentification as the expected reply block.
            return GetVoidBlock(clientId, 0, SMIArgBlockID.MasterIdentification);
        }
    }
}
