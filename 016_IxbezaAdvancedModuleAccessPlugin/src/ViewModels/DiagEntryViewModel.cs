using System;
using SolvoTra.ControlTool.SDK.Types;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    /// <summary>
    /// One row of the diagnosis tab page: an entry of the master's diagnosis buffer with its message.
    /// </summary>
    internal class DiagEntryViewModel
    {
        /// <summary>
        /// Creates the row of the given entry.
        /// </summary>
        /// <param name="diagEntry">The entry read from the master.</param>
        /// <param name="message">The message of the entry's event.</param>
        public DiagEntryViewModel(DiagEntry_t diagEntry, string message)
        {
            DiagEntry = diagEntry;
            Message = message;
        }

        /// <summary>
        /// The entry read from the master.
        /// </summary>
        public DiagEntry_t DiagEntry { get; }

        /// <summary>
        /// The time of the entry (the master counts seconds since 1970-01-01 UTC).
        /// </summary>
        public string Time => DateTimeOffset.FromUnixTimeSeconds(DiagEntry.Time).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss");

        public string EventId => $"0x{DiagEntry.EventId:X4}";

        public string ParamA => $"0x{DiagEntry.ParamA:X4}";

        public string ParamB => $"0x{DiagEntry.ParamB:X4}";

        public string ParamC => $"0x{DiagEntry.ParamC:X4}";

        /// <summary>
        /// The message of the entry's event.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// The entry as a line of the export: time, event id, parameters A to C and message, separated by commas.
        /// </summary>
        public string ToCSVLine()
        {
            return $"{Time}, {EventId}, {ParamA}, {ParamB}, {ParamC}, {Message}";
        }
    }
}
