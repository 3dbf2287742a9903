using System;
using System.IO;
using CydaLor.Internal;

namespace CydaLor
{
    /// <summary>
    /// One entry of the device's diagnosis buffer (object 0x2009).
    /// Record layout: Time (UInt32, seconds since 1970-01-01 UTC), EventId, ParamA, ParamB, ParamC (UInt16 each).
    /// </summary>
    public class DiagEntry
    {
        public UInt32 Time { get; }
        public UInt16 EventId { get; }
        public UInt16 ParamA { get; }
        public UInt16 ParamB { get; }
        public UInt16 ParamC { get; }

        internal DiagEntry(GartaroFrameReader reader)
        {
            try
            {
                Time = reader.ReadUInt32();
                EventId = reader.ReadUInt16();
                ParamA = reader.ReadUInt16();
                ParamB = reader.ReadUInt16();
                ParamC = reader.ReadUInt16();
            }
            catch (EndOfStreamException)
            {
                throw new Frame.MalformedFrameException("Diagnosis entry too short");
            }
        }
    }
}
