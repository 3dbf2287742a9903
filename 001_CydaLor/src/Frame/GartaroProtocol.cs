/*
 * Holds the single protocol byte of a frame as five flags plus a three-bit service, and converts
 * it both ways.
 */
using System;

namespace CydaLor.Frame
{
    internal class GartaroProtocol
    {
        /// <summary>
        /// Number of bytes the parsing constructor needs; any bytes beyond the first are ignored.
        /// </summary>
        internal static readonly int PROT_LENGTH = 1;


        protected internal bool Error { get; set; }
        protected internal bool Busy { get; set; }
        protected internal bool Notify { get; set; }
        protected internal bool Extented { get; set; }
        protected internal bool Response { get; set; }
        protected internal SdoService Service { get; set; }

        protected internal GartaroProtocol() : this(SdoService.SVC_READ, false)
        {
        }

        protected internal GartaroProtocol(in byte[] protBytes)
        {
            if (protBytes.Length < PROT_LENGTH) throw new MalformedFrameException("Not enough bytes for GARTARO protocol");

            var prot = protBytes[0];

            // Bit layout: bit 0 response, bits 1–3 service, bit 4 extended, bit 5 notify, bit 6
            // busy, bit 7 error; e.g. 0b1000_0101 gives Response, service 2 and Error.
            Response = (prot & 0b0001) > 0;
            Service = (SdoService) ((prot >> 1) & 0b0111);
            Extented = (prot >> 4 & 0b0001) > 0;
            Notify = (prot >> 5 & 0b0001) > 0;
            Busy = (prot >> 6 & 0b0001) > 0;
            Error = (prot >> 7 & 0b0001) > 0;
        }

        protected internal GartaroProtocol(SdoService service, bool response)
        {
            Error = false;
            Busy = false;
            Notify = false;
            Extented = false;
            Response = response;
            Service = service;
        }

        protected internal byte[] ToByte()
        {
            // Rebuilds the byte in the same layout; addition acts as OR because the fields don't
            // overlap, which holds only while the service value is below 8.
            var frameProt = (byte) (Convert.ToByte(Response)
                                    + (Convert.ToByte(Service) << 1)
                                    + (Convert.ToByte(Extented) << 4)
                                    + (Convert.ToByte(Notify) << 5)
                                    + (Convert.ToByte(Busy) << 6)
                                    + (Convert.ToByte(Error) << 7));

            return new[] {frameProt};
        }
    }
}
