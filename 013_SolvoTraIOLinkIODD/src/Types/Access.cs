/*
 * Access flags where ReadWrite equals ReadOnly | WriteOnly and SubidexAccessDenied is a separate
 * bit.
 */
using System;
using System.Xml.Serialization;
 
namespace SolvoTra.IOLink.IODD.Types
{
    [Flags]
    [Serializable()]
    public enum Access : int
    {
        NotGiven = 0,
        ReadOnly = 1,
        WriteOnly = 2,
        ReadWrite = 3,
        SubidexAccessDenied = 4
    }
}
