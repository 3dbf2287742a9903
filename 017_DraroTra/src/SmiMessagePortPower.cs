/*
 * Switches a port's power on or off. The mode byte sits at offset 8 and a big-endian 16-bit off
 * time at offsets 9 and 10.
 */
using SolvoTra.ControlTool.SDK.Enumerations;

namespace DraroTra
{
    public class SmiMessagePortPower : SmiMessage
    {
        private readonly PortPowerMode m_portPowerMode;
        private readonly ushort m_powerOffTime;

        public SmiMessagePortPower(byte[] data)
            : base(data)
        {
            m_portPowerMode = (PortPowerMode) data[8];
            m_powerOffTime = ByteArrayHelper.GetBigEndian16(data, 9);
        }

        public SmiMessagePortPower(byte clientId, byte port, bool powerOn)
            : base(clientId, port, SMIArgBlockID.PortPowerOffOn, SMIArgBlockID.VoidBlock, 3)
        {
            m_portPowerMode = (powerOn) ? PortPowerMode.On : PortPowerMode.Off;
            // The builder always sends 1000 as the off time, which is written as the bytes 03 E8.
            m_powerOffTime = 1000;
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();

            ret[8] = (byte) m_portPowerMode;
            ByteArrayHelper.SetBigEndian16(ref ret, 9, m_powerOffTime);

            return ret;
        }
    }
}
