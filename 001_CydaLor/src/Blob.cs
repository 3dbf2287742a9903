using System;
using System.IO;
using CydaLor.Frame;

namespace CydaLor
{
    /// <summary>
    /// Transfers a blob (firmware image, MX file, large SMI message ...) over a blob object of the object dictionary.
    /// The object's subindices: 1 = size (UInt32; writing it starts a download, reading it starts an upload),
    /// 2 = data (one segment per SDO frame), 3 = control (write 0 = abort, 1 = finish).
    /// </summary>
    internal class Blob
    {
        internal const byte SubIdxSize = 1;
        internal const byte SubIdxData = 2;
        internal const byte SubIdxControl = 3;
        internal const byte CmdAbort = 0;
        internal const byte CmdFinish = 1;

        /// <summary>
        /// Bytes written per SDO frame (a frame must fit one 4096 byte receive)
        /// </summary>
        internal const int SegmentSize = 1024;

        private readonly GartaroNode node;
        private readonly UInt16 objIdx;

        internal Blob(GartaroNode node, UInt16 objIdx)
        {
            this.node = node;
            this.objIdx = objIdx;
        }

        /// <summary>
        /// Reads the whole blob held by the device
        /// </summary>
        internal byte[] Read()
        {
            var size = node.SdoReadUInt32(objIdx, SubIdxSize);
            var data = new MemoryStream();
            while (data.Length < size)
            {
                var segment = node.SdoReadBytes(objIdx, SubIdxData);
                if (segment.Length == 0)
                {
                    throw new MalformedFrameException($"Blob 0x{objIdx:X4} ended after {data.Length} of {size} bytes");
                }
                data.Write(segment, 0, segment.Length);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Writes the blob in segments and lets the device take it over; a failed transfer is aborted on the device
        /// </summary>
        internal void Write(byte[] data)
        {
            node.SdoWrite(objIdx, SubIdxSize, (UInt32)data.Length);
            try
            {
                for (int offset = 0; offset < data.Length; offset += SegmentSize)
                {
                    var segment = new byte[Math.Min(SegmentSize, data.Length - offset)];
                    Array.Copy(data, offset, segment, 0, segment.Length);
                    node.SdoWrite(objIdx, SubIdxData, segment);
                }
                node.SdoWrite(objIdx, SubIdxControl, CmdFinish);
            }
            catch (SdoErrorException)
            {
                TryAbort();
                throw;
            }
        }

        /// <summary>
        /// Aborts a running transfer on the device
        /// </summary>
        internal void Abort()
        {
            node.SdoWrite(objIdx, SubIdxControl, CmdAbort);
        }

        private void TryAbort()
        {
            try
            {
                Abort();
            }
            catch (GartaroException)
            {
                // the original error is the one to report
            }
        }
    }
}
