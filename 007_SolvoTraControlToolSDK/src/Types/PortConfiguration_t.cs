using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The configuration of a wired master port, as read from and written to the master.
    /// </summary>
    [Serializable]
    public class PortConfiguration_t : AbstractPortConfiguration_t
    {
    }
}
