/*
 * Reply to an SDO read that keeps all bytes after the subindex as raw data for the caller to
 * decode.
 */
using System;
using System.IO;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class SdoReadRespFrame : SdoFrame
    {
        public GartaroFrameReader ResponseData { get; set; }

        public SdoReadRespFrame(byte subModuleId, GartaroProtocol prot, ushort objIdx, byte subIdx) : base(subModuleId, prot, objIdx, subIdx)
        {
        }

        internal static GartaroFrame ParseSdoReadRespFrame(byte subModId, GartaroProtocol prot, UInt16 objIdx, byte subIdx,
            in GartaroFrameReader frameReader)
        {
            // A busy reply becomes a read request for the same object, reusing the same protocol
            // object with Response cleared.
            if (prot.Busy)
            {
                prot.Response = false;
                return new SdoReadReqFrame(subModId, prot, objIdx, subIdx);
            }

            // Copies everything after the subindex into a stream of its own, so the data stays
            // readable once the parse reader is gone.
            var dataCopy = new MemoryStream();
            frameReader.BaseStream.CopyTo(dataCopy);
            dataCopy.Position = 0;     //make the copy readable from pos 0

            var responseFrame = new SdoReadRespFrame(subModId, prot, objIdx, subIdx);
            responseFrame.ResponseData = new GartaroFrameReader(dataCopy);
            return responseFrame;
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();

            byte[] responseData = null;
            using (var copyStream = new MemoryStream())
            {
                // CopyTo reads from ResponseData's current position and leaves it at the end, so a
                // second ToByte call adds no payload.
                ResponseData.BaseStream.CopyTo(copyStream);
                responseData = copyStream.ToArray();
            }

            frame.Write((byte[])responseData);

            return frame;
        }
    }
}
