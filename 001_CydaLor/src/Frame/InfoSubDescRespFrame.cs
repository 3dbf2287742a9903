/*
 * Reply that carries a subindex's data type, length and access rights, together with its parser
 * and a conversion to SubindexDescription.
 */
using System;
using System.IO;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoSubDescRespFrame : InfoFrame
    {
        public UInt16 ObjIdx { get; set; }
        public byte SubIdx { get; set; }
        public Datatype Datatype { get; set; }
        public UInt16 Sublength { get; set; }
        public AccessType Access { get; set; }

        /// <summary>
        /// Copies all five parsed fields into a SubindexDescription.
        /// </summary>
        public static implicit operator SubindexDescription(InfoSubDescRespFrame subDescRespFrame)
        {
            return new SubindexDescription(subDescRespFrame.ObjIdx, 
                subDescRespFrame.SubIdx, 
                subDescRespFrame.Datatype,
                subDescRespFrame.Sublength,
                subDescRespFrame.Access);
        }

        /// <summary>
        /// prot is not stored; the base builds a fresh info protocol with Response set.
        /// </summary>
        public InfoSubDescRespFrame(byte subModuleId, GartaroProtocol prot, InfoService infoSvc) : base(subModuleId,
            infoSvc, true)
        {
        }

        internal static GartaroFrame ParseSubDescRespFrame(byte subModId, GartaroProtocol prot, InfoService infoSvc,
            in GartaroFrameReader frameReader)
        {
            var subDescRespFrame = new InfoSubDescRespFrame(subModId, prot, infoSvc);

            try
            {
                // The index and subindex come before the error check, so an error reply is the
                // index, the subindex, then a 32-bit code.
                subDescRespFrame.ObjIdx = frameReader.ReadUInt16();
                subDescRespFrame.SubIdx = frameReader.ReadByte();

                if (prot.Error)
                {
                    var errorCode = (GartaroErrorCode) frameReader.ReadUInt32();
                    throw new InfoErrorException(infoSvc, errorCode);
                }

                // Data type, length and access are each read as 16-bit values; the enums receive
                // the raw numbers without any range check.
                subDescRespFrame.Datatype = (Datatype) frameReader.ReadUInt16();
                subDescRespFrame.Sublength = frameReader.ReadUInt16();
                subDescRespFrame.Access = (AccessType) frameReader.ReadUInt16();
            }
            catch (EndOfStreamException)
            {
                // A reply cut short anywhere in this block is reported as malformed.
                throw new MalformedFrameException();
            }

            return subDescRespFrame;
        }

        /// <summary>
        /// Serializes only the header, the INFO_OBJDESC service byte and ObjIdx; SubIdx and the
        /// description fields are not written.
        /// </summary>
        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();
            frame.Write((byte) InfoService.INFO_OBJDESC);
            frame.Write(ObjIdx);
            return frame;
        }
    }
}
