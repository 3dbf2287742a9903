/*
 * Request for the object list of a submodule: the two header bytes plus the info service byte,
 * nothing else.
 */
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class InfoObjListReqFrame : InfoFrame
    {
        public InfoObjListReqFrame(byte subModuleId) : base(subModuleId, new GartaroProtocol(SdoService.SVC_INFO, false),
            InfoService.INFO_OBJLIST)
        {
        }

        /// <summary>
        /// Used by the parser, which keeps the received protocol object.
        /// </summary>
        internal InfoObjListReqFrame(byte subModId, GartaroProtocol prot, InfoService infoSvc) : base(subModId, prot,
            infoSvc)
        {
        }

        internal override GartaroFrameWriter ToByte()
        {
            var frameWriter = base.ToByte();
            frameWriter.Write((byte) InfoService.INFO_OBJLIST);

            return frameWriter;
        }
    }
}
