using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// Safety process input data of a port.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class SafetyProcessDataInput_t
    {
    }
}
