/*
 * Event type codes 1 to 3, with 0 reserved and default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum EventType
    {
        Reserved    = 0,
        Notification= 1,
        Warning     = 2,
        Error       = 3,
    }
}
