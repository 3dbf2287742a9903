/*
 * Marks whether an event came from the device or the master.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum EventSource
    {
        Device      = 0,
        Master      = 1
    }
}
