using System;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// A container class to write system commands to the device.
    /// </summary>
    /// <seealso cref="WriteRequest_t" />
    [Serializable()]
    public class SystemCommandWriteRequest_t : WriteRequest_t
    {
        /// <summary>
        /// The system command index.
        /// </summary>
        public const ushort SystemCommandIndex = 2;

        /// <summary>
        /// The system command subindex.
        /// </summary>
        public const byte SystemCommandSubindex = 0;

        #region ### Constructors ###
        /// <summary>
        /// The enum is byte-backed, so the cast keeps the command value unchanged as the single
        /// data byte.
        /// </summary>
        public SystemCommandWriteRequest_t(StandardSystemCommands systemCommand) : base(SystemCommandIndex, SystemCommandSubindex, (byte)systemCommand)
        {
        }
        #endregion
    }

    /// <summary>
    /// Standard ISDU Device Command Codes according to IO-Link specification
    /// </summary>
    [Serializable()]
    public enum StandardSystemCommands : byte
    {
        ParamUploadStart = 0x01,

        ParamUploadEnd = 0x02,

        ParamDownloadStart = 0x03,

        ParamDownloadEnd = 0x04,

        ParamDownloadStore = 0x05,

        ParamBreak = 0x06,

        BM_UNLOCK_S = 0x50,

        BM_UNLOCK_F = 0x51,

        BM_UNLOCK_T = 0x52,

        BM_ACTIVATE = 0x53,

        DeviceReset = 0x80,

        ApplicationReset = 0x81,

        RestoreFactorySettings = 0x82,
    }
}
