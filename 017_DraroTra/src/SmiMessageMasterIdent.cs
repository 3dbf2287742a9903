/*
 * Parses a master identification reply and exposes it as the SDK identification type. The
 * constructor reads fixed fields from offset 8 and then one port-type byte per port. GetBytes
 * writes the same layout back, and Payload converts the stored fields into a new SDK object on
 * every access. There is no constructor for building this message, so it only comes from received
 * data.
 */
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;

namespace DraroTra
{
    public class SmiMessageMasterIdent : SmiMessage
    {
        private readonly ushort m_vendorId;
        private readonly uint m_masterId;
        private readonly MasterType m_masterType;
        private readonly Features_1 m_features1;
        private readonly byte m_features2;
        private readonly byte m_numberOfPorts;
        private readonly PortType[] m_PortTypes;

        public MasterIdentification_t Payload => GetPayload();

        public SmiMessageMasterIdent(byte[] data) : base(data)
        {
            m_vendorId = ByteArrayHelper.GetBigEndian16(data, 8);
            m_masterId = ByteArrayHelper.GetBigEndian32(data, 10);
            m_masterType = (MasterType) data[14];
            m_features1 = (Features_1) data[15];
            m_features2 = data[16];
            m_numberOfPorts = data[17];
            // The port count at offset 17 sizes the array, and the port types follow from offset
            // 18. For example, a count of 4 reads offsets 18 to 21.
            m_PortTypes = new PortType[m_numberOfPorts];
            for (byte i = 0; i < m_numberOfPorts; i++)
            {
                m_PortTypes[i] = (PortType) data[18 + i];
            }
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ByteArrayHelper.SetBigEndian16(ref ret, 8, m_vendorId);
            ByteArrayHelper.SetBigEndian32(ref ret, 10, m_masterId);
            ret[14] = (byte) m_masterType;
            ret[15] = (byte) m_features1;
            ret[16] = m_features2;
            ret[17] = m_numberOfPorts;
            for (byte i = 0; i < m_numberOfPorts; i++)
            {
                ret[18 + i] = (byte) m_PortTypes[i];
            }

            return ret;
        }

        /// <summary>
        /// Turns three bits of the first feature byte into booleans. The second feature byte is
        /// kept for GetBytes but is not carried into the result.
        /// </summary>
        private MasterIdentification_t GetPayload()
        {
            var ret = new MasterIdentification_t(m_vendorId, m_masterId, m_numberOfPorts,
                ConvertMasterType(m_masterType))
            {
                BatchRead = (m_features1 & Features_1.ParamReadBatch) != 0,
                BatchWrite = (m_features1 & Features_1.ParamWriteBatch) != 0,
                PortPowerOnOff = (m_features1 & Features_1.PortPowerOffOn) != 0
            };

            for (byte i = 0; i < m_numberOfPorts; i++)
            {
                // Casts between the two port-type enums by numeric value, so the pairing depends
                // on both enums giving the same number to each type.
                var portCaps = new PortCapability_t {PortType = (SolvoTra.ControlTool.SDK.Enumerations.PortType)m_PortTypes[i]};
                ret.PortCapabilities.Add(portCaps);
            }

            return ret;
        }

        /// <summary>
        /// Unknown wire values fall back to Unspecific.
        /// </summary>
        private SolvoTra.ControlTool.SDK.Enumerations.MasterType ConvertMasterType(MasterType masterType)
        {
            switch (masterType)
            {
                case MasterType.Unspecific: return SolvoTra.ControlTool.SDK.Enumerations.MasterType.Unspecific;
                case MasterType.MasterAccordingV113: return SolvoTra.ControlTool.SDK.Enumerations.MasterType.AccordingToV113;
                case MasterType.FsMaster: return SolvoTra.ControlTool.SDK.Enumerations.MasterType.FailsafeMaster;
                case MasterType.WirelessMaster: return SolvoTra.ControlTool.SDK.Enumerations.MasterType.WirelessMaster;
                default: return SolvoTra.ControlTool.SDK.Enumerations.MasterType.Unspecific;
            }
        }
    }
}
