/*
 * Exception for a discovery reply with the error flag set; it keeps the code and puts it into the
 * message in hex, together with its text.
 */
using System;

namespace CydaLor.Frame
{
    public class DiscoveryErrorException : GartaroException
    {
        public GartaroErrorCode ErrorCode { get; set; }

        public DiscoveryErrorException(GartaroErrorCode errorCode) : base(String.Format(
            "Error while node discovery errorCode 0x{0:x08} ('{1}')",
            (uint) errorCode, GartaroFrame.GetErrorText(errorCode)))
        {
            ErrorCode = errorCode;
        }
    }
}
