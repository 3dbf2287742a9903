using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A log message raised by a communication interface.
    /// </summary>
    [Serializable]
    public class LogItem_t
    {
        public MessageType MessageType { get; }
        public string Message { get; }

        public LogItem_t(MessageType messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }
    }
}
