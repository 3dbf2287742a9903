namespace DraroTra
{
    /// <summary>
    /// Members take implicit values 0 to 24 from their declaration order, not protocol identifiers.
    /// Inserting a member shifts every later value, including Unknown.
    /// </summary>
    public enum SmiService : int
    {
        MasterIdentification,
        PortConfiguration,
        ReadBackConfiguration,
        PortStatus,
        DSToParServ,
        ParServToDS,
        PDIn,
        PDOut,
        PDInOut,
        PDInIQ,
        PDOutIQ,
        PDReadbackOutIQ,
        DeviceWrite,
        DeviceRead,
        ParamWriteBatch, // since protocol version 1.13
        ParamReadBatch, // since protocol version 1.13
        PortPowerOffOn, // since protocol version 1.13
        DeviceEvent, // since protocol version 1.13
        PortEvent, // since protocol version 1.13
        MasterParamCmd, // since protocol version 1.13
        PqiEnable, // since protocol version 1.14
        PortMapping, // since protocol version 1.14
        GetToggleInterval, // since protocol version 1.14
        SetToggleInterval, // since protocol version 1.14
        Unknown,
    }

    /**
     * The service identifiers from the specification.
     */
    public enum SMIArgBlockID : int
    {
        /// <summary>
        /// Unlike SmiService, these are explicit protocol block identifiers, so reordering members
        /// leaves them unchanged. Only a literal edit changes the value sent or matched.
        /// </summary>
        MasterIdentification = 0x0001,
        PDIn = 0x1001,
        PDOut = 0x1002,
        PDInOut = 0x1003, // since protocol version 1.13
        PDInIQ = 0x1ffe,
        PDOutIQ = 0x1fff,
        OnRequestWrite = 0x3000,
        OnRequestRead = 0x3001,
        DSData = 0x7000,
        DeviceParBatch = 0x7001, // since protocol version 1.13
        IndexList = 0x7002, // since protocol version 1.13
        PortPowerOffOn = 0x7003, // since protocol version 1.13
        PortConfigList = 0x8000,
        PortStatusList = 0x9000,
        DeviceEvent = 0xa000, // since protocol version 1.13
        PortEvent = 0xa001, // since protocol version 1.13
        PqiEnable = 0xb000, // since protocol version 1.14
        ToggleInterval = 0xb001, // since protocol version 1.14
        PortMapping = 0xb010, // since protocol version 1.14
        MasterParamCmd = 0xb020, // since protocol version 1.13

        /**
         * Identifier used for transfers greater than 256 bytes.
         */
        LargeSmi = 57599, // 0xe0bf

        /**
         * Identifier used to signal a void block.
         */
        VoidBlock = 65520, // 0xfff0

        /**
         * Signals a error in a job.
         */
        JobError = 65535, // 0xffff
    }
}
