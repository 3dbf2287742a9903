using System;
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The capability of one master port.
    /// </summary>
    [Serializable]
    public class PortCapability_t
    {
        public PortType PortType { get; set; }
    }
}
