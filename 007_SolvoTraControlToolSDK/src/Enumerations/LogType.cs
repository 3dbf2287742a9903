/*
 * Implicit values 0–2 follow declaration order, so inserting a member renumbers the later ones.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum LogType
    {
        Notification,
        Warning,
        Error,
    }
}
