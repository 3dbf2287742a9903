/*
 * ISDU request direction; Read is 0 and therefore the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum IsduDirection
    {
        Read     = 0,
        Write    = 1
    }
}
