/*
 * Codes for an event's instance; values jump from 0 to 4.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum EventInstance
    {
        Unknown         = 0,
        Application     = 4,
        System          = 5,
        Reserved        = 6
    }
}
