/*
 * Byte pin 2 modes for fail-safe ports; 2 to 4 have no member.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum FSPin2Configuration : byte
    {
        Disabled        = 0,
        DigitalInput    = 1,
        Power2          = 5
    }
}
