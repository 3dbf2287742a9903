using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// Process input data of a port with its validity and the port qualifier information (PQI).
    /// </summary>
    [Serializable]
    public class ProcessDataInput_t : ProcessData_t
    {
        public byte PortQualifierInformation { get; }

        public ProcessDataInput_t(byte[] data, bool valid, byte portQualifierInformation) : base(data, valid)
        {
            PortQualifierInformation = portQualifierInformation;
        }
    }
}
