/*
 * Fail-safe port status as a byte: states 0–8, 254 for port power off and 255 for not available.
 * Any other byte casts to an unnamed value.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum FSStatusInfo : byte
    {
        NoDevice        =0,
        Deactivated     =1,
        PortDiagnosis   =2,
        Reserved        =3,
        DeviceOnline    =4,
        DigitalInput    =5,
        DigitalOutput   =6,
        OSSDE           =7,
        SCL_Enabled     =8,
        PortPowerOff    =254,
        NotAvailable    =255
    }
}
