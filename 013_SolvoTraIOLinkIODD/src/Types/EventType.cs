/*
 * Enumerates event categories: Notification, Warning, Error and Message, numbered 0 to 3.
 */
using System;
using System.Xml.Serialization;

namespace SolvoTra.IOLink.IODD.Types

{
    [Serializable()]
    public enum EventType : int
    {
        Notification = 0,
        Warning = 1,
        Error = 2,
        Message = 3
    }

}
