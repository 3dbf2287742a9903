/*
 * Message levels from Debug (0) to Error (3); Debug is the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum MessageType
    {
        Debug = 0,
        Notification = 1,
        Warning = 2,
        Error = 3,
    }
}
