/*
 * SDO write request: header, object index and subindex, followed by whatever bytes WriteData
 * holds.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class SdoWriteReqFrame : SdoFrame
    {
        /// <summary>
        /// Payload to write; when it is null, only the header, index and subindex are sent.
        /// </summary>
        public GartaroFrameWriter WriteData { get; set; }

        public SdoWriteReqFrame(byte subModuleId, UInt16 objIdx, byte subIdx) : this(subModuleId,
            new GartaroProtocol(SdoService.SVC_WRITE, false), objIdx, subIdx)
        {
        }

        public SdoWriteReqFrame(byte subModuleId, GartaroProtocol prot, UInt16 objIdx, byte subIdx) : base(subModuleId, prot,
            objIdx, subIdx)
        {
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frame = base.ToByte();

            if (WriteData == null)
                return frame;

            byte[] writeData = null;
            using (var copyStream = new System.IO.MemoryStream())
            {
                // Rewinds first, so the whole written payload is sent whatever the writer's
                // position is.
                WriteData.BaseStream.Position = 0L;
                WriteData.BaseStream.CopyTo(copyStream);
                writeData = copyStream.ToArray();
            }
            frame.Write((byte[])writeData);

            return frame;
        }
    }
}
