/*
 * Exception for an SDO read or write reply with the error flag set.
 */
using System;

namespace CydaLor.Frame
{
    public class SdoErrorException : GartaroException
    {
        public UInt16 ObjIdx { get; set; }
        public byte SubIdx { get; set; }
        public SdoService Service { get; set; }
        public GartaroErrorCode ErrorCode { get; set; }

        /// <summary>
        /// The message names the service, shows index:subindex as 4 and 2 hex digits, and gives the
        /// code as 8 hex digits followed by its text.
        /// </summary>
        public SdoErrorException(SdoService svc, UInt16 objIdx, byte subIdx, GartaroErrorCode errorCode) : base(
            String.Format("Error while '{0}' {1:x04}:{2:x02} errorCode 0x{3:x08} ('{4}')",
                GartaroFrame.GetSdoServiceText(svc),
                objIdx, subIdx, (uint) errorCode, GartaroFrame.GetErrorText(errorCode)))
        {
            Service = svc;
            ObjIdx = objIdx;
            SubIdx = subIdx;
            ErrorCode = errorCode;
        }
    }
}
