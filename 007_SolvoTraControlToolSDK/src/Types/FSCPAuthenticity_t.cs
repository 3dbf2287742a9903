using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The FSCP authenticity a fail-safe master returns on access.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class FSCPAuthenticity_t
    {
    }
}
