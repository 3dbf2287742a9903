/*
 * Same values as WPortMode, plus Auto at 3.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WTrackMode
    {
        Inactive    = 0,
        Cyclic      = 1,
        Roaming     = 2,
        Auto        = 3
    }
}
