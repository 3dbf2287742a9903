/*
 * Reply that carries an object's description, together with its parser and a conversion to
 * ObjectDescription.
 */
using System;
using System.IO;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoObjDescRespFrame : InfoFrame
    {
        public UInt16 ObjIdx { get; set; }
        public byte MaxSubIndex { get; set; }
        public ObjCode ObjCode { get; set; }

        /// <summary>
        /// Copies the index, the highest subindex and the object code into an ObjectDescription, so
        /// a parsed frame can be passed where one is expected.
        /// </summary>
        public static implicit operator ObjectDescription(InfoObjDescRespFrame objDescRespFrame)
        {
            return new ObjectDescription(objDescRespFrame.ObjIdx, objDescRespFrame.MaxSubIndex, objDescRespFrame.ObjCode);
        }

        /// <summary>
        /// The prot argument is not stored; the base builds a new info-service protocol with
        /// Response set, so flags such as Busy from the wire are not kept.
        /// </summary>
        public InfoObjDescRespFrame(byte subModuleId, GartaroProtocol prot, InfoService infoSvc) : base(subModuleId,
            infoSvc, true)
        {
        }

        internal static GartaroFrame ParseObjDescRespFrame(byte subModId, GartaroProtocol prot, InfoService infoSvc,
            in GartaroFrameReader frameReader)
        {
            var objDescRespFrame = new InfoObjDescRespFrame(subModId, prot, infoSvc);

            try
            {
                // The object index comes before the error check, so an error reply carries the
                // index followed by a 32-bit code.
                objDescRespFrame.ObjIdx = frameReader.ReadUInt16();

                if (prot.Error)
                {
                    var errorCode = (GartaroErrorCode) frameReader.ReadUInt32();
                    throw new InfoErrorException(infoSvc, errorCode);
                }

                objDescRespFrame.MaxSubIndex = frameReader.ReadByte();
                objDescRespFrame.ObjCode = (ObjCode) frameReader.ReadByte();
            }
            catch (EndOfStreamException)
            {
                // A reply that ends before the index or the two bytes after it is reported as
                // malformed.
                throw new MalformedFrameException();
            }

            return objDescRespFrame;
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();

            frame.Write((byte) InfoService.INFO_OBJDESC);
            frame.Write(ObjIdx);
            frame.Write(MaxSubIndex);
            frame.Write((byte) ObjCode);

            return frame;
        }
    }
}
