/*
 * SDO read request: header, object index and subindex, with no payload; the short constructor sets
 * the read service without the response flag.
 */
using System;
using CydaLor.Internal;

namespace CydaLor.Frame
{
    internal class SdoReadReqFrame : SdoFrame
    {
        public SdoReadReqFrame(byte subModuleId, UInt16 objIdx, byte subIdx) : this(subModuleId,
            new GartaroProtocol(SdoService.SVC_READ, false), objIdx, subIdx)
        {
        }

        public SdoReadReqFrame(byte subModuleId, GartaroProtocol prot, UInt16 objIdx, byte subIdx) : base(subModuleId, prot,
            objIdx, subIdx)
        {
        }
    }
}
