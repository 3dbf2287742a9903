/*
 * Base for SDO read and write frames: a header, then a 16-bit object index and one subindex byte,
 * with a parser shared by both services.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class SdoFrame : GartaroFrame
    {
        public UInt16 ObjIdx { get; set; }
        public byte SubIdx { get; set; }

        public SdoFrame(byte subModuleId, GartaroProtocol prot, UInt16 objIdx, byte subIdx) : base(subModuleId, prot)
        {
            ObjIdx = objIdx;
            SubIdx = subIdx;
        }

        internal static GartaroFrame ParseSdoHeader(byte subModId, GartaroProtocol prot, in GartaroFrameReader frameReader)
        {
            // Index and subindex are read before the error check, so the exception can report
            // them.
            var objIdx = frameReader.ReadUInt16();
            var subIdx = frameReader.ReadByte();

            if (prot.Error)
            {
                var errorCode = (GartaroErrorCode) frameReader.ReadUInt32();
                throw new SdoErrorException(prot.Service, objIdx, subIdx, errorCode);
            }

            // Only responses are parsed; an SDO request frame falls through to the exception
            // below.
            if (prot.Response)
                switch (prot.Service)
                {
                    case SdoService.SVC_READ:
                        return SdoReadRespFrame.ParseSdoReadRespFrame(subModId, prot, objIdx, subIdx, frameReader);
                    case SdoService.SVC_WRITE:
                        return SdoWriteRespFrame.ParseSdoWriteRespFrame(subModId, prot, objIdx, subIdx, frameReader);
                }

            throw new MalformedFrameException("Unknown SDO frame");
        }

        /// <summary>
        /// Subclasses append their payload after the index and subindex written here.
        /// </summary>
        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();

            frame.Write(ObjIdx);
            frame.Write(SubIdx);

            return frame;
        }
    }
}
