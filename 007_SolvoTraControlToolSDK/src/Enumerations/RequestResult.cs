/*
 * Two-state outcome; Succeeded is 0 and therefore the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum RequestResult
    {
        Succeeded,
        Failed
    }
}
