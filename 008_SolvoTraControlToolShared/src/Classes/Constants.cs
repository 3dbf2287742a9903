/*
 * Gathers application-wide values: the paths of two JSON configuration files, 16-bit index values,
 * size limits, display strings and a serial port name pattern. Everything is static and read
 * directly by other code, so changing a value here changes it for every user.
 */
using System;
using System.IO;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public static class Constants
    {
        #region MemberVariables
        // global paths
        public static String ApplicationConfigurationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ixbeza", "IO-Link Control Tool", "applicationConfig.json");
        /// <summary>
        /// Both paths resolve under the user's Personal (Documents) folder; Path.Combine only
        /// builds the string, and nothing is created on disk here.
        /// </summary>
        public static String MastersConfigurationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ixbeza", "IO-Link Control Tool", "MastersConfiguration.json");
        #endregion

        #region DataManager

        // special channel indices
        public const UInt16 BlobIdChannelIndex = 0x31;
        public const UInt16 BlobChannelIndex = 0x32;

        public const UInt16 PasswordIndex = 0x43BD;

        public const UInt16 BootmodeStatusIndex = 0x43BF;

        public const UInt16 HardwareKeyIndex = 0x43BE;

        // blob
        public const UInt16 DirectParameterPageIndex = 0x0000;
        public const UInt16 FirmwareDownloadBlobId = 0x0001;
        #endregion

        #region IODDDevice

        public const String PortConfigurationExtension = "prtcnf";

        public const Int32 SerialNumberLength = 0x10;
        public const Char StringTerminateChar = '\0';

        public const UInt16 DetailedDeviceStatusIndex = 0x25;
        public const UInt16 OffsetTimeIndex = 0x30;
        #endregion

        #region Master - WPF

        public const String SupportedFlagValueString = "✓";
        public const String NotsupportedFlagValueString= "✕";
        #endregion

        #region Strings

        public const UInt16 SerialNumberVariableIndex = 0x15;
        #endregion

        #region IODLayer

        public const Int32 MaximumProcessDataLength = 32;
        public const Int32 MaximumIsduLength = 232;
        public const String ManufacturerName = "Ixbeza";
        public const String ProductName = "IO-Link Control Tool";
        #endregion

        public const String UUID_TEC = "{4394C115-6E1B-11E7-907B-A6006AD3DBA0}";
        /// <summary>
        /// Anchored and case-sensitive: "COM3" and "COM255" match, while "COM1234", "com3" and
        /// "COM" do not.
        /// </summary>
        public const String SerialPortRegex = @"^COM[0-9]{1,3}$";
    }
}
