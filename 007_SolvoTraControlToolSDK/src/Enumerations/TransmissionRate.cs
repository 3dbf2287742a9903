/*
 * COM1 to COM3 codes, with Unknown at 0 as the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum TransmissionRate
    {
        Unknown     = 0,
        COM1        = 1,
        COM2        = 2,
        COM3        = 3
    }
}
