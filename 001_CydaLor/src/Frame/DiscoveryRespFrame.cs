/*
 * Discovery reply that carries a device name and a serial number after the header, together with
 * the parser that reads it.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class DiscoveryRespFrame : GartaroFrame
    {
        /// <summary>
        /// The name is built from exactly this many characters read from the frame, with no
        /// trimming.
        /// </summary>
        internal static readonly int DEVNAME_LENGTH = 16;

        internal readonly string DevName;
        internal readonly UInt32 Serial;

        internal DiscoveryRespFrame(string devName, uint serial) : this(0,
            new GartaroProtocol(SdoService.SVC_DISCOVER, true), devName, serial)
        {
        }

        internal DiscoveryRespFrame(byte subModId, GartaroProtocol prot, string devName, uint serial) : base(subModId,
            prot)
        {
            DevName = devName;
            Serial = serial;
        }

        internal static GartaroFrame ParseDiscoveryRespFrame(byte subModId, GartaroProtocol prot,
            in GartaroFrameReader frameReader)
        {
            // With the error flag set, the payload is a 32-bit error code and parsing stops with
            // an exception.
            if (prot.Error)
                throw new DiscoveryErrorException((GartaroErrorCode) frameReader.ReadUInt32());
            // A busy reply is turned into a discovery request that reuses the same protocol
            // object, with Response cleared in place.
            if (prot.Busy)
            {
                prot.Response = false;
                return new DiscoveryReqFrame(subModId, prot);
            }

            var devName = new string(frameReader.ReadChars(DEVNAME_LENGTH));
            var serial = frameReader.ReadUInt32();

            return new DiscoveryRespFrame(subModId, prot, devName, serial);
        }

        /// <summary>
        /// Writes only the header; DevName and Serial are not serialized.
        /// </summary>
        internal override GartaroFrameWriter ToByte()
        {
            return base.ToByte();
        }
    }
}
