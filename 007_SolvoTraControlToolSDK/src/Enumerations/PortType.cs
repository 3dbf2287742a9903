/*
 * Contiguous codes 0–6 for ClassA and ClassB ports, three failsafe kinds and WirelessMaster.
 * ClassA (0) is the default.
 */
using System;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum PortType
    {
        ClassA                                  = 0,
        ClassAWithPowerOnOff                    = 1,
        ClassB                                  = 2,
        FailsafePortWithoutSafetyDigitalInputs  = 3,
        FailsafePortWithSafetyDigitalInputs     = 4,
        FailsafePortB                           = 5,
        WirelessMaster                          = 6
    }
}
