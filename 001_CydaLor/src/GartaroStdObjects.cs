namespace CydaLor
{
    /// <summary>
    /// Object dictionary indices are ushort. 0x10xx holds device info and 0x20xx holds device
    /// areas.
    /// </summary>
    public static class GartaroStdObjects
    {
        #region Object Offsets which represent output parameters
        // ---- area _AMAPRM_DEVINFO ----
        public const ushort DEVNAME = 0x1008; // device name
        public const ushort HWVERSION = 0x1009; // device hardware version
        public const ushort SWVERSION = 0x100A; // device software version

        // ---- area _AMAPRM_UDAP ----
        public const ushort CAPABILITY = 0x2000; // query possible features and current settings
        public const ushort NOTIFY = 0x2001; // status notification from device
        public const ushort DATETIME = 0x2002; // device realtime clock
        public const ushort LICENSE = 0x2003; // query device license features
        public const ushort MAINTENANCE = 0x2004; // do maintenance commands
        public const ushort FWUP = 0x2005; // firmware update commands
        public const ushort MXUP = 0x2006; // metric reference update commands
        public const ushort CALIBRATION = 0x2007; // device calibration handling
        public const ushort COMMISSIONING = 0x2008; // device commissioning information set
        public const ushort DIAGBUFF = 0x2009; // handles GARTARO buffer output modes
        public const ushort DIAGADDITIONAL = 0x200A; // handles GARTARO internal states
        /// <summary>
        /// Jumps from 0x200A to 0x2017, so 0x200B to 0x2016 are not assigned here.
        /// </summary>
        public const ushort SWINFO = 0x2017; // device software metadata
        public const ushort IDENT = 0x2018; // identification of device
        public const ushort TESTBLOB = 0x2020; // testing blob output object
        public const ushort TESTNOTIFICATION = 0x2021; // testing notification output object

        // ---- area _AMAPRM_SUBMOD ----
        public const ushort SUBMOD_ORDERCODE = 0x2040; // order code of device
        public const ushort SUBMOD_PRODVER = 0x2041; // product version of device
        public const ushort SUBMOD_SERIAL = 0x2042; // serial number of device
        public const ushort SUBMOD_PORTLABEL = 0x2043; // port label of device
        public const ushort SUBMOD_COMMCHANNEL = 0x2044; // protocol channel (IO-Link, SLICEBUS, TCP, UDP, ...)
        public const ushort SUBMOD_SUBMODID = 0x2045; // Id of submodule in sensor head
        
        // slice object dictionary
        public const ushort SLICEMASTER = 0x20A0; // include data of all sice objects
        public const ushort SLICEMDL = 0x20A1; // include data of all sice objects
        public const ushort SLICENDL = 0x20A2; // include data of NetworkNodeList
        public const ushort SLICECNTRLVER = 0x20A3; // GARTARO controller version 
        #endregion
    }
}
