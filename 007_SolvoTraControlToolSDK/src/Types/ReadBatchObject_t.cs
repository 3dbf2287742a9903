using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// A parameter read by a batch read.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class ReadBatchObject_t
    {
    }
}
