/*
 * Holds a node's IP address, device name and serial number as settable properties.
 */
using System.Net;

namespace CydaLor
{
   public class GartaroNodeInfo
   {
      public IPAddress NodeIp
      {
         get;
         set;
      }
      
      public string DeviceName
      {
         get;
         set;
      }

      public uint Serial
      {
         get;
         set;
      }


      /// <summary>
      /// Delegates to the full constructor with IPAddress.Any, "Dummy" and 42, so no property
      /// starts out null.
      /// </summary>
      public GartaroNodeInfo() : this(IPAddress.Any, "Dummy", 42)
      {
      }

      public GartaroNodeInfo(IPAddress ip, string deviceName, uint serial)
      {
         NodeIp = ip;
         DeviceName = deviceName;
         Serial = serial;
      }
   }
}
