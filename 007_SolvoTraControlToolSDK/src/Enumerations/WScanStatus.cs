/*
 * Overall scan state from GetScanStatus; NoScan is 0 and the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WScanStatus
    {
        NoScan      = 0,
        Scanning    = 1,
        Ended       = 2
    }
}
