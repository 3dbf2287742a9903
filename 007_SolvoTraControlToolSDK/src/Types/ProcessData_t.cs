using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// Process data of a port with its validity.
    /// </summary>
    [Serializable]
    public class ProcessData_t
    {
        public byte[] Data { get; }
        public bool IsValid { get; }

        public ProcessData_t(byte[] data, bool valid)
        {
            Data = data;
            IsValid = valid;
        }
    }
}
