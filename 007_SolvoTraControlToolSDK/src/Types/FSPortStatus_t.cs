using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The status of a fail-safe master port.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class FSPortStatus_t
    {
    }
}
