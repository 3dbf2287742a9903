using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Types;

namespace Ixbeza.AdvancedModuleAccessPlugin.Models
{
    /// <summary>
    /// Gives the message of an entry of the module's diagnosis buffer in the requested language.
    /// </summary>
    internal static class DiagMessageHandler
    {
        /// <summary>
        /// The messages of the event ids the module writes to its diagnosis buffer, per language.
        /// {0}, {1}, {2} stand for the parameters A, B and C.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<ushort, string>> Messages = new Dictionary<string, Dictionary<ushort, string>>
        {
            ["en"] = new Dictionary<ushort, string>
            {
                [0x0001] = "Module powered on",
                [0x0010] = "Modes activated (mask 0x{0:X4})",
                [0x0011] = "Modes deactivated (mask 0x{0:X4})",
                [0x0020] = "Locate started for {0} s",
                [0x0030] = "Factory reset performed",
                [0x0040] = "Firmware updated",
                [0x0041] = "MX firmware updated",
            }
        };

        /// <summary>
        /// Returns the message of the given entry in the given language (English, when the language is unknown).
        /// </summary>
        /// <param name="diagEntry">The entry read from the master.</param>
        /// <param name="language">The language code, for example "en".</param>
        public static string GetMessage(DiagEntry_t diagEntry, string language)
        {
            if (!Messages.TryGetValue(language ?? string.Empty, out Dictionary<ushort, string> messages))
            {
                messages = Messages["en"];
            }
            if (messages.TryGetValue(diagEntry.EventId, out string format))
            {
                return string.Format(format, diagEntry.ParamA, diagEntry.ParamB, diagEntry.ParamC);
            }
            return $"Unknown event 0x{diagEntry.EventId:X4}";
        }
    }
}
