/*
 * Request for an object's description: header, info service byte, then the 16-bit object index.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoObjDescReqFrame : InfoFrame
    {
        public UInt16 ObjIdx { get; set; }

        public InfoObjDescReqFrame(byte subModId, ushort objIdx) : this(subModId, objIdx,
            new GartaroProtocol(SdoService.SVC_INFO, false), InfoService.INFO_OBJDESC)
        {
        }

        internal InfoObjDescReqFrame(byte subModId, ushort objIdx, GartaroProtocol prot, InfoService infoSvc) : base(
            subModId, prot, infoSvc)
        {
            ObjIdx = objIdx;
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();
            // The service byte is written as INFO_OBJDESC whatever InfoSvc holds, so the wire form
            // always matches this request type.
            frame.Write((byte) InfoService.INFO_OBJDESC);
            frame.Write(ObjIdx);

            return frame;
        }
    }
}
