/*
 * Byte wireless port status: pairing results 0–2, port states 3–6 and 255 for not available. The
 * default, 0, is PairingSuccess.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WStatusInfo : byte
    {
        PairingSuccess      = 0,
        PairingTimeout      = 1,
        PairingWrongSlotType= 2,
        Inactive            = 3,
        PortReady           = 4,
        ComReady            = 5,
        Operate             = 6,
        NotAvailable        = 255
    }
}
