using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// An IO-Link event: its qualifier (mode, type, instance, source) and its event code.
    /// </summary>
    [Serializable]
    public class Event_t
    {
        #region ### Properties ###
        public EventMode Mode { get; }
        public EventType Type { get; }
        public EventInstance Instance { get; }
        public EventSource Source { get; }
        public ushort Code { get; }

        /// <summary>
        /// Gets the event qualifier byte (mode, type, source and instance as coded by IO-Link).
        /// </summary>
        public byte Attributes { get; }
        #endregion

        #region ### Constructors ###
        /// <summary>
        /// Initializes a new event; its qualifier byte is coded from mode, type, source and instance.
        /// </summary>
        public Event_t(EventMode mode, EventType type, EventInstance instance, EventSource source, ushort code)
            : this(mode, type, instance, source, code, (byte)(((int)mode << 6) | ((int)type << 4) | ((int)source << 3) | ((int)instance & 0x07)))
        {
        }

        /// <summary>
        /// Initializes a new event with the qualifier byte as received.
        /// </summary>
        public Event_t(EventMode mode, EventType type, EventInstance instance, EventSource source, ushort code, byte attributes)
        {
            Mode = mode;
            Type = type;
            Instance = instance;
            Source = source;
            Code = code;
            Attributes = attributes;
        }
        #endregion
    }
}
