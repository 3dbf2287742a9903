using System;

namespace SolvoTra.ControlTool.SDK.Types
{
    /// <summary>
    /// Diagnosis information the host hands to a master plug-in.
    /// No communication interface of the Control Tool fills it yet.
    /// </summary>
    [Serializable]
    public class DiagnosisInfo_t
    {
    }
}
