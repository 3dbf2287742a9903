using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The status of a wireless master port.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WPortStatus_t
    {
    }
}
