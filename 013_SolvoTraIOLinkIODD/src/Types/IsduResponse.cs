/*
 * Enumerates positive and negative outcomes of read and write requests, numbered 0 to 3.
 */
using System;
using System.Xml.Serialization;
 
namespace SolvoTra.IOLink.IODD.Types

{
    [Serializable()]
    public enum IsduResponse : int
    {
        ReadPositive = 0,
        ReadNegative = 1,
        WritePositive = 2,
        WriteNegative = 3
    }


}
