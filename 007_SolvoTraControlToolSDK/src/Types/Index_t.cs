using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// An index (with subindex) of a device parameter, as a batch read names it.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class Index_t
    {
    }
}
