/*
 * Event mode codes: one-shot, disappearing or appearing, with 0 reserved.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum EventMode
    {
        Reserved    = 0,
        SingleShot  = 1,
        Disappears  = 2,
        Appears     = 3
    }
}
