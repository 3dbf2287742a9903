/*
 * Exception for an info-service reply with the error flag set; it carries the service, object
 * index, subindex and error code, and names them in its message.
 */
using System;

namespace CydaLor.Frame
{
    public class InfoErrorException : GartaroException
    {
        public UInt16 ObjIdx { get; set; }
        public byte SubIdx { get; set; }
        public InfoService Service { get; set; }
        public GartaroErrorCode ErrorCode { get; set; }

        /// <summary>
        /// The message shows the index and subindex as 4 and 2 hex digits, e.g. 0x1000 and 2 give
        /// "1000:02", and the code as 8 hex digits followed by its text.
        /// </summary>
        public InfoErrorException(InfoService svc, UInt16 objIdx, byte subIdx, GartaroErrorCode errorCode) : base(
            String.Format("Error while '{0}' {1:x04}:{2:x02} errorCode 0x{3:x08} ('{4}')", GartaroFrame.GetInfoServiceText(svc),
                objIdx, subIdx, (uint) errorCode, GartaroFrame.GetErrorText(errorCode)))
        {
            Service = svc;
            ObjIdx = objIdx;
            SubIdx = subIdx;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Same as above without a subindex, which is stored as 0.
        /// </summary>
        public InfoErrorException(InfoService svc, UInt16 objIdx, GartaroErrorCode errorCode) : base(
            String.Format("Error while '{0}' {1:x04} errorCode 0x{2:x08} ('{3}')", GartaroFrame.GetInfoServiceText(svc),
                objIdx, (uint) errorCode, GartaroFrame.GetErrorText(errorCode)))
        {
            Service = svc;
            ObjIdx = objIdx;
            SubIdx = 0;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// For when neither index is known; both are stored as 0 and left out of the message.
        /// </summary>
        public InfoErrorException(InfoService svc, GartaroErrorCode errorCode) : base(string.Format(
            "Error while '{0}' errorCode 0x{1:x08} ('{2}')", GartaroFrame.GetInfoServiceText(svc), (uint) errorCode,
            GartaroFrame.GetErrorText(errorCode)))
        {
            Service = svc;
            ObjIdx = 0;
            SubIdx = 0;
            ErrorCode = errorCode;
        }
    }
}
