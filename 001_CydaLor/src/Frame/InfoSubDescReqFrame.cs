/*
 * Request for the description of one subindex: header, info service byte, 16-bit object index,
 * then the subindex byte.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoSubDescReqFrame : InfoFrame
    {
        public UInt16 ObjIdx { get; set; }
        public byte SubIdx { get; set; }

        /// <summary>
        /// InfoSvc is set to INFO_OBJDESC here, while ToByte writes INFO_SUBDESC, so the byte on
        /// the wire does not depend on InfoSvc.
        /// </summary>
        public InfoSubDescReqFrame(byte subModId, ushort objIdx, byte subIdx) : this(subModId, objIdx, subIdx,
            new GartaroProtocol(SdoService.SVC_INFO, false), InfoService.INFO_OBJDESC)
        {
        }

        internal InfoSubDescReqFrame(byte subModId, ushort objIdx, byte subIdx, GartaroProtocol prot, InfoService infoSvc)
            : base(subModId, prot, infoSvc)
        {
            ObjIdx = objIdx;
            SubIdx = subIdx;
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();
            frame.Write((byte) InfoService.INFO_SUBDESC);
            frame.Write(ObjIdx);
            frame.Write(SubIdx);

            return frame;
        }
    }
}
