/*
 * Byte pin 2 modes; values 3 and 4 have no member.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum Pin2Configuration : byte
    {
        NotSupported    = 0,
        DigitalInput    = 1,
        DigitalOutput   = 2,
        PortPower2      = 5
    }
}
