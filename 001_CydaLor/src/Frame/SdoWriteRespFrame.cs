/*
 * Reply to an SDO write; it has no payload, only the header, object index and subindex.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class SdoWriteRespFrame : SdoFrame
    {
        public SdoWriteRespFrame(byte subModuleId, GartaroProtocol prot, ushort objIdx, byte subIdx) : base(subModuleId, prot, objIdx, subIdx)
        {
        }

        internal static GartaroFrame ParseSdoWriteRespFrame(byte subModId, GartaroProtocol prot, UInt16 objIdx, byte subIdx,
            in GartaroFrameReader frameReader)
        {
            // A busy reply is turned back into a write request with no WriteData, with Response
            // cleared on the shared protocol object.
            if (prot.Busy)
            {
                prot.Response = false;
                return new SdoWriteReqFrame(subModId, prot, objIdx, subIdx);
            }

            return new SdoWriteRespFrame(subModId, prot, objIdx, subIdx);
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();

            return frame;
        }
    }
}
