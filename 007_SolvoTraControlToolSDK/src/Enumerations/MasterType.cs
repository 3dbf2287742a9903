/*
 * Byte codes 0 to 4 for master kinds, with 1 reserved.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum MasterType : byte
    {
        Unspecific          = 0,
        Reserved            = 1,
        AccordingToV113     = 2,
        FailsafeMaster      = 3,
        WirelessMaster      = 4
    }
}
