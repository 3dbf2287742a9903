/*
 * Wireless port modes; Inactive is 0 and the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum WPortMode
    {
        Inactive    = 0,
        Cyclic      = 1,
        Roaming     = 2
    }
}
