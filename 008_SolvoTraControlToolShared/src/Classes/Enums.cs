using System;
using System.ComponentModel;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// Defines log type (intention) of log entries.
    /// </summary>
    [Serializable()]
    public enum LogType : int
    {
        /// <summary>
        /// Notification log entry
        /// </summary>
        Notification = 0,

        /// <summary>
        /// Warning log entry
        /// </summary>
        Warning,

        /// <summary>
        /// Error log entry
        /// </summary>
        Error,
    }

    /// <summary>
    /// The IO-Link Master/Port connection states.
    /// </summary>
    [Serializable()]
    public enum ConnectionState : int
    {
        Offline = 0,

        Connecting,

        Disconnecting,

        CommunicationLost,

        Error,

        Online,

        Busy
    };

    /// <summary>
    /// The different Blob Protocol commands defined in IO-Link Specification Amendment 1
    /// </summary>
    [Serializable()]
    public enum BlobCommands : byte
    {
        Blob_Info_Read = 0x10,
        Blob_Info_Write = 0x11,
        Blob_Last = 0x30,
        Blob_Crc = 0x40,
        Blob_Abort = 0xF0,
        Blob_Start = 0xF1,
        Blob_Finish = 0xF2
    }

    [Serializable()]
    public enum ProcessDataStatus : int
    {
        Undefined = 0,
        Invalid,
        Valid,
    };

    [Serializable()]
    public enum BootmodeStatuses : byte
    {
        Inactive = 0,
        Active = 1,
        Unknown = 0xFF
    }

    [Serializable()]
    public enum BlockParametrizationStatuses :int
    {
        NotStarted = 0,
        Succeeded,
        Aborted,
        Failed,
        InvalidParameterSet
    }

    [Serializable()]
    public enum UILanguages : byte
    {
        [Description("en")]
        English = 0,
    }

    /// <summary>
    /// An enum holding the possible app themes.
    /// </summary>
    [Serializable()]
    public enum AppTheme : byte
    {
        Steel = 0,

        Teal,

        Blue,

        Ixbeza

    }
}
