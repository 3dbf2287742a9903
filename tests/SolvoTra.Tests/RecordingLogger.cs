using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;

namespace SolvoTra.Tests
{
    /// <summary>
    /// The host's logger for the plug-ins under test: keeps the errors they log.
    /// </summary>
    internal class RecordingLogger : ILogger
    {
        /// <summary>
        /// Only errors are kept, so tests can assert on what the plug-ins log as errors without the
        /// other log types getting in the way.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        public void Log(LogType logType, string message) { }

        public void LogError(string message) { Errors.Add(message); }

        public void LogWarning(string message) { }

        public void LogNotification(string message) { }
    }
}
