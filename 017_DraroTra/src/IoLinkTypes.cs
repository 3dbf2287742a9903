namespace DraroTra
{
    using System;

    /**
     * The command to activate the parameter writing or reading in the master digital
     */
    public enum MasterParameterCommands : byte {
        Start = 0x01,
        Finish = 0x02,
        Cancel = 0x03,
    }

    /**
     * The power mode of the port from the PortPowerOffOn service.
     */
    public enum PortPowerMode : byte {
        PowerCycle = 0,
        Off = 1,
        On = 2
    }

    /**
     * The port type.
     */
    enum PortType : byte {
        ClassA = 0,
        ClassAWithPower = 1,
        ClassB = 2,
        FsPortAWithoutOSSDe = 3,
        FsPortAWithOSSDe = 4,
        FsPortB = 5,
        WirelessMaster = 6,
    }

    /**
     * The master type.
     */
    enum MasterType : byte
    {
        Unspecific = 0,
        /// <summary>
        /// The value 1 has no name here, so a byte of 1 cast to this enum keeps an unnamed value.
        /// </summary>
        MasterAccordingV113 = 2,
        FsMaster = 3,
        WirelessMaster = 4,
    }

    /// <summary>
    /// Each member is a single bit (0x01, 0x02, 0x04), so one byte can hold several features
    /// together and each one is tested with a mask.
    /// </summary>
    enum Features_1 : byte
    {
        ParamWriteBatch = 0x01,
        ParamReadBatch = 0x02,
        PortPowerOffOn = 0x04,
    }

    /**
     * The description of a port mode.
     */
    public struct PortMode
    {
        public /* TMasterPortMode */ byte Mode;
        public /* TMasterPortValidation */ byte Validation;
        public /* TPdoutBehaviour */ byte IqBehaviour;
        public CycleTime PortCycleTime;
        public /* TVendorID */ UInt16 VendorId;
        public /* TDeviceID */ UInt32 DeviceId;
    }

    /**
     * The description of the port status.
     */
    public struct PortStatus
    {
        public PortStatusInfo Status;
        public /* TPdinOutBehaviour */ byte Quality;
        public /* TRevisionID */ byte RevisionId;
        public SolvoTra.ControlTool.SDK.Enumerations.TransmissionRate TransmissionRate;
        public CycleTime MasterCycleTime;
        public byte InputLength;
        public byte OutputLength;
        public /* TVendorID */ UInt16 VendorId;
        public /* TDeviceID */ UInt32 DeviceId;
    }

    /*
     * Port status info, the values corresponds to the enumeration as described in the specification.
     */
    public enum PortStatusInfo : byte {
        NoDevice = 0,
        Deactivated = 1,
        PortDiag = 2,
        Preoperate = 3,
        Operate = 4,
        DI_CQ = 5,
        DO_CQ = 6,
        /// <summary>
        /// These two states sit at the top of the byte range, apart from the contiguous states 0 to
        /// 6.
        /// </summary>
        PortPowerOff = 0xfe,
        NotAvailable = 0xff,
    }

    /**
     * port event
     */
    struct PortEvent
    {
        public /* TIoddEventQualifier */ byte EventQualifier;
        public /* TIoddEventCode */ UInt16 EventCode;
    }

    /// <summary>
    /// The port event objects run in port order. Port n is 0x4010 + n, so port 3 is 0x4013.
    /// </summary>
    public static class IoLinkObjects
    {
        /// <summary>
        /// Each response object directly follows its request: large is 0x4000/0x4001, small is
        /// 0x4002/0x4003.
        /// </summary>
        public const UInt16 SMI_LargeRequest = 0x4000;
        public const UInt16 SMI_LargeResponse = 0x4001;
        public const UInt16 SMI_SmallRequest = 0x4002;
        public const UInt16 SMI_SmallResponse = 0x4003;


        public const UInt16 PORT_1_Event = 0x4011;
        public const UInt16 PORT_2_Event = 0x4012;
        public const UInt16 PORT_3_Event = 0x4013;
        public const UInt16 PORT_4_Event = 0x4014;
    }


}
