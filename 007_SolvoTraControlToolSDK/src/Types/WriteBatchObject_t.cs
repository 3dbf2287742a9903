using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A parameter written by a batch write.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class WriteBatchObject_t
    {
    }
}
