/*
 * Discovery request made of only the two header bytes, submodule 0 by default, since ToByte adds
 * nothing to the base.
 */
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class DiscoveryReqFrame : GartaroFrame
    {
        internal DiscoveryReqFrame() : base(0, SdoService.SVC_DISCOVER, false)
        {
        }

        internal DiscoveryReqFrame(byte subModId, GartaroProtocol prot) : base(subModId, prot)
        {
        }

        internal override GartaroFrameWriter ToByte()
        {
            return base.ToByte();
        }
    }
}
