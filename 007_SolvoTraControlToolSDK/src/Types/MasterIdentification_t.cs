using System;
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The identification of an IO-Link master as its communication interface reports it.
    /// </summary>
    [Serializable]
    public class MasterIdentification_t
    {
        #region ### Properties ###
        public ushort VendorId { get; }
        public string VendorName { get; set; }
        public uint MasterId { get; }
        public MasterType MasterType { get; }
        public string MasterName { get; set; }
        public byte NumberOfPorts { get; }

        /// <summary>
        /// Gets or sets whether the master can switch the port power on and off.
        /// </summary>
        public bool PortPowerOnOff { get; set; }
        public bool BatchRead { get; set; }
        public bool BatchWrite { get; set; }
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Gets the further (vendor specific) properties of the master.
        /// </summary>
        public List<MasterInfoProperty_t> AdditionalProperties { get; } = new List<MasterInfoProperty_t>();

        /// <summary>
        /// Gets the capabilities of the ports, one entry a port.
        /// </summary>
        public List<PortCapability_t> PortCapabilities { get; } = new List<PortCapability_t>();
        #endregion

        #region ### Constructors ###
        /// <summary>
        /// Initializes a new instance of the <see cref="MasterIdentification_t"/> class.
        /// </summary>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="masterId">The master id.</param>
        /// <param name="numberOfPorts">The number of IO-Link ports.</param>
        /// <param name="masterType">The master type.</param>
        public MasterIdentification_t(ushort vendorId, uint masterId, byte numberOfPorts, MasterType masterType)
        {
            VendorId = vendorId;
            MasterId = masterId;
            NumberOfPorts = numberOfPorts;
            MasterType = masterType;
        }
        #endregion
    }
}
