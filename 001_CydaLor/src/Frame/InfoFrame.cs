/*
 * Base for info-service frames, which put the SDO info service in the protocol byte and a one-byte
 * info service right after the header. ParseInfoHeader reads that byte and hands the rest of the
 * frame to the matching response parser.
 */
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal abstract class InfoFrame : GartaroFrame
    {
        protected internal InfoService InfoSvc { get; set; }

        /// <summary>
        /// Default: submodule 0, object-list request.
        /// </summary>
        public InfoFrame() : this(0, InfoService.INFO_OBJLIST, false)
        {
        }

        public InfoFrame(byte subModuleId, InfoService infoSvc, bool response) : base(subModuleId,
            SdoService.SVC_INFO, response)
        {
            InfoSvc = infoSvc;
        }

        internal InfoFrame(byte subModuleId, GartaroProtocol prot, InfoService infoSvc) : base(subModuleId, prot)
        {
            InfoSvc = infoSvc;
        }

        internal static GartaroFrame ParseInfoHeader(byte subModId, GartaroProtocol prot, in GartaroFrameReader frameReader)
        {
            // Consumes the info service byte, so sub-parsers start at the payload.
            var infoSvc = (InfoService) frameReader.ReadByte();

            // Responses go to one of three parsers; any other info service value is rejected as
            // malformed.
            if (prot.Response)
            {
                switch (infoSvc)
                {
                    case InfoService.INFO_OBJLIST:
                        return InfoObjListRespFrame.ParseObjListRespFrame(subModId, prot, infoSvc, frameReader);
                    case InfoService.INFO_OBJDESC:
                        return InfoObjDescRespFrame.ParseObjDescRespFrame(subModId, prot, infoSvc, frameReader);
                    case InfoService.INFO_SUBDESC:
                        return InfoSubDescRespFrame.ParseSubDescRespFrame(subModId, prot, infoSvc, frameReader);
                    default:
                        throw new MalformedFrameException("Not implemented");
                }
            }

            // Of the requests, only an object list, which has no payload, can be parsed; every
            // other value ends in MalformedFrameException.
            switch (infoSvc)
            {
                case InfoService.INFO_OBJLIST:
                    return new InfoObjListReqFrame(subModId, prot, infoSvc);
                case InfoService.INFO_OBJDESC:
                    throw new MalformedFrameException("Not implemented");
                case InfoService.INFO_SUBDESC:
                    throw new MalformedFrameException("Not implemented");
                default:
                    throw new MalformedFrameException("Not implemented");
            }
        }
    }
}
