using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The configuration of a wireless master port.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WPortConfiguration_t
    {
    }
}
