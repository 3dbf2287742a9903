using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// Safety process output data of a port.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class SafetyProcessData_t
    {
    }
}
