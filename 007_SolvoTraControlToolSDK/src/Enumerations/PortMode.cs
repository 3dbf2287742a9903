/*
 * Port modes 0–4 plus EtherCat at 128 and dsPCIe at 129. The underlying type is int, unlike the
 * byte-based FSPortMode.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.ControlTool.SDK.Enumerations
{
    [Serializable]
    public enum PortMode
    {
        Deactivated     =0,
        IoLinkManual    =1,
        IoLinkAutostart =2,
        DigitalInput    =3,
        DigitalOutput   =4,
        EtherCat        =128,
        dsPCIe          =129
    }
}
