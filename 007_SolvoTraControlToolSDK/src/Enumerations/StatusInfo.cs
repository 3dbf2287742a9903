/*
 * Byte port states 0–6, plus 254 for port power off and 255 for not available. It matches
 * FSStatusInfo by number at 0–2, 5–6, 254 and 255. It differs at 3 and 4 and lacks 7 and 8, so
 * converting between the two by number is not one-to-one.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum StatusInfo : byte
    {
        NoDevice                    = 0,
        Deactivated                 = 1,
        PortDiagnosis               = 2,
        Preoperate                  = 3,
        Operate                     = 4,
        DigitalInput                = 5,
        DigitalOutput               = 6,
        PortPowerOff                = 254,
        NotAvailable                = 255
    }
}
