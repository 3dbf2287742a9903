using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The result of a wireless scan for one device.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WScanStatus_t
    {
    }
}
