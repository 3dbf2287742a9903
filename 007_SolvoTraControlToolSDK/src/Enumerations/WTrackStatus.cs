/*
 * Track states 0–4; Roaming is 3 here but 2 in WTrackMode.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WTrackStatus
    {
        Stop        = 0,
        Cyclic      = 1,
        Scan        = 2,
        Roaming     = 3,
        Pairing     = 4
    }
}
