/*
 * Holds one diagnosis buffer entry as read-only values: a time stamp, an event ID and three event
 * parameters, all set once by the constructor.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// An entry of the master's diagnosis buffer.
    /// </summary>
    [Serializable]
    public class DiagEntry_t
    {
        public uint Time { get; }
        public ushort EventId { get; }
        public ushort ParamA { get; }
        public ushort ParamB { get; }
        public ushort ParamC { get; }

        /// <summary>
        /// Stores each argument as given, without checks.
        /// </summary>
        public DiagEntry_t(uint time, ushort eventId, ushort paramA, ushort paramB, ushort paramC)
        {
            Time = time;
            EventId = eventId;
            ParamA = paramA;
            ParamB = paramB;
            ParamC = paramC;
        }
    }
}
