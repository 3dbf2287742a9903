/*
 * Log takes a LogType; LogError, LogWarning and LogNotification mirror its three members.
 */
using System.Windows;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface ILogger
    {
        void Log(LogType logType, string message);

        void LogError(string message);

        void LogWarning(string message);

        void LogNotification(string message);
    }
}
