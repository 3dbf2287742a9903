using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// The access data of a fail-safe master.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class FSMasterAccess_t
    {
    }
}
