using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace CydaLor
{
   /// <summary>
   /// Adds no members of its own and behaves exactly as a list of IPAddress.
   /// </summary>
   public class IPNetWorkCollection : List<System.Net.IPAddress>
   {

   }
}
