/*
 * Six contiguous codes, 0 to 5, for device check and backup/restore behaviour; 0 is the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum ValidationAndBackupMode
    {
        NoDeviceCheckCompatibleOrBackupAndRestore = 0,
        TypeCompatibleDeviceV10 = 1,
        TypeCompatibleDeviceV11 = 2,
        TypeCompatibleDeviceV11BackupAndRestore = 3,
        TypeCompatibleDeviceV11Restore = 4,
        NoDeviceCheckCompatibleOrRestore = 5
    }
}
