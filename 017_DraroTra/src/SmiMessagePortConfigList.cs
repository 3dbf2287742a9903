/*
 * Converts a port configuration between a ten-byte payload and the SDK configuration type. A
 * received array, an SDK configuration or a raw PortMode can each fill the single stored PortMode.
 * GetBytes serializes it, and Payload converts it back to SDK values on each access. The paired
 * Convert methods, overloaded by argument type, translate each wire byte to and from its SDK enum.
 */
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;

namespace DraroTra
{
    public class SmiMessagePortConfigList : SmiMessage
    {
        /// <summary>
        /// Holds the raw wire values. Every constructor fills it, and GetBytes and GetPayload read
        /// it.
        /// </summary>
        private PortMode m_portConfig;

        public PortConfiguration_t Payload => GetPayload();

        public SmiMessagePortConfigList(byte[] data)
            : base(data)
        {
            // Payload layout: mode, validation, IQ behaviour and cycle-time code sit at offsets 8
            // to 11. They are followed by a big-endian 16-bit vendor id at offsets 12 to 13 and a
            // 32-bit device id at offsets 14 to 17.
            m_portConfig = new PortMode
            {
                Mode = data[8],
                Validation = data[9],
                IqBehaviour = data[10],
                PortCycleTime = CycleTime.FromCode(data[11]),
                VendorId = ByteArrayHelper.GetBigEndian16(data, 12),
                DeviceId = ByteArrayHelper.GetBigEndian32(data, 14)
            };
        }

        /// <summary>
        /// The cycle time arrives in microseconds and CycleTime turns it into a code. The 10 passed
        /// to the base matches the ten payload bytes that GetBytes writes at offsets 8 to 17.
        /// </summary>
        public SmiMessagePortConfigList(byte clientId, byte port, AbstractPortConfiguration_t portConfig)
            : base(clientId, port, SMIArgBlockID.PortConfigList, SMIArgBlockID.VoidBlock, 10)
        {
            m_portConfig = new PortMode
            {
                Mode = ConvertPortMode(portConfig.PortMode),
                Validation = ConvertValidation(portConfig.ValidationAndBackup),
                IqBehaviour = ConvertIqBehaviour(portConfig.Pin2Configuration),
                PortCycleTime = CycleTime.FromMicroseconds(portConfig.CycleTime),
                VendorId = portConfig.VendorId,
                DeviceId = portConfig.DeviceId
            };
        }

        /// <summary>
        /// Stores the given PortMode as is, with no conversion, so its bytes go onto the wire
        /// unchanged.
        /// </summary>
        public SmiMessagePortConfigList(byte clientId, byte port, PortMode portMode)
            : base(clientId, port, SMIArgBlockID.PortConfigList, SMIArgBlockID.VoidBlock, 10)
        {
            m_portConfig = portMode;
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ret[8] = m_portConfig.Mode;
            ret[9] = m_portConfig.Validation;
            ret[10] = m_portConfig.IqBehaviour;
            ret[11] = m_portConfig.PortCycleTime.Code;
            ByteArrayHelper.SetBigEndian16(ref ret, 12, m_portConfig.VendorId);
            ByteArrayHelper.SetBigEndian32(ref ret, 14, m_portConfig.DeviceId);

            return ret;
        }

        /// <summary>
        /// Builds a new SDK object on each call. Wire bytes outside the known mapping come out as
        /// the fallback values of the Convert methods.
        /// </summary>
        private PortConfiguration_t GetPayload() => new PortConfiguration_t
        {
            PortMode = ConvertPortMode(m_portConfig.Mode),
            Pin2Configuration = ConvertIqBehaviour(m_portConfig.IqBehaviour),
            ValidationAndBackup = ConvertValidation(m_portConfig.Validation),
            VendorId = m_portConfig.VendorId,
            DeviceId = m_portConfig.DeviceId,
            CycleTime = m_portConfig.PortCycleTime.Microseconds
        };

        /// <summary>
        /// Bytes 0 to 4 map one-to-one; any other byte reads as Deactivated.
        /// </summary>
        private SolvoTra.ControlTool.SDK.Enumerations.PortMode ConvertPortMode(byte mode)
        {
            switch (mode)
            {
                case 0: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.Deactivated;
                case 1: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.IoLinkManual;
                case 2: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.IoLinkAutostart;
                case 3: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.DigitalInput;
                case 4: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.DigitalOutput;
                default: return SolvoTra.ControlTool.SDK.Enumerations.PortMode.Deactivated;
            }
        }

        /// <summary>
        /// Inverse of the byte overload. An enum value it does not list becomes 0xff, and reading
        /// that byte back yields Deactivated.
        /// </summary>
        private byte ConvertPortMode(SolvoTra.ControlTool.SDK.Enumerations.PortMode mode)
        {
            switch (mode)
            {
                case SolvoTra.ControlTool.SDK.Enumerations.PortMode.Deactivated: return 0;
                case SolvoTra.ControlTool.SDK.Enumerations.PortMode.IoLinkManual: return 1;
                case SolvoTra.ControlTool.SDK.Enumerations.PortMode.IoLinkAutostart: return 2;
                case SolvoTra.ControlTool.SDK.Enumerations.PortMode.DigitalInput: return 3;
                case SolvoTra.ControlTool.SDK.Enumerations.PortMode.DigitalOutput: return 4;
                default: return 0xff;
            }
        }

        /// <summary>
        /// Only 0, 1, 2 and 5 are mapped. Bytes 3 and 4, and every other byte, read as
        /// NotSupported.
        /// </summary>
        private Pin2Configuration ConvertIqBehaviour(byte behaviour)
        {
            switch (behaviour)
            {
                case 0: return Pin2Configuration.NotSupported;
                case 1: return Pin2Configuration.DigitalInput;
                case 2: return Pin2Configuration.DigitalOutput;
                case 5: return Pin2Configuration.PortPower2;
                default: return Pin2Configuration.NotSupported;
            }
        }

        /// <summary>
        /// Unlisted values are written as 0, the same byte as NotSupported.
        /// </summary>
        private byte ConvertIqBehaviour(Pin2Configuration behaviour)
        {
            switch (behaviour)
            {
                case Pin2Configuration.NotSupported: return 0;
                case Pin2Configuration.DigitalInput: return 1;
                case Pin2Configuration.DigitalOutput: return 2;
                case Pin2Configuration.PortPower2: return 5;
                default: return 0;
            }
        }

        /// <summary>
        /// Values 0 to 4 map in order. Any other mode, including NoDeviceCheckCompatibleOrRestore,
        /// is written as 5.
        /// </summary>
        private byte ConvertValidation(ValidationAndBackupMode validation)
        {
            switch (validation)
            {
                case ValidationAndBackupMode.NoDeviceCheckCompatibleOrBackupAndRestore: return 0;
                case ValidationAndBackupMode.TypeCompatibleDeviceV10: return 1;
                case ValidationAndBackupMode.TypeCompatibleDeviceV11: return 2;
                case ValidationAndBackupMode.TypeCompatibleDeviceV11BackupAndRestore: return 3;
                case ValidationAndBackupMode.TypeCompatibleDeviceV11Restore: return 4;
                default: return 5;
            }
        }

        /// <summary>
        /// Byte 5 and every other byte above 4 read as NoDeviceCheckCompatibleOrRestore, so that
        /// mode survives a round trip through byte 5.
        /// </summary>
        private ValidationAndBackupMode ConvertValidation(byte validation)
        {
            switch (validation)
            {
                case 0: return ValidationAndBackupMode.NoDeviceCheckCompatibleOrBackupAndRestore;
                case 1: return ValidationAndBackupMode.TypeCompatibleDeviceV10;
                case 2: return ValidationAndBackupMode.TypeCompatibleDeviceV11;
                case 3: return ValidationAndBackupMode.TypeCompatibleDeviceV11BackupAndRestore;
                case 4: return ValidationAndBackupMode.TypeCompatibleDeviceV11Restore;
                default: return ValidationAndBackupMode.NoDeviceCheckCompatibleOrRestore;
            }
        }

    }
}
