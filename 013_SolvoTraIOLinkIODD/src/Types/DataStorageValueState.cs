using System;
using System.Xml.Serialization;
 
namespace SolvoTra.IOLink.IODD.Types
{
   [Serializable()]
   public enum DataStorageValueState : int
   {
       /// <summary>
       /// Unknown is 0 and therefore the default of an unset field. UInteger_t also sets it when
       /// synchronized without a data storage value.
       /// </summary>
       Unknown = 0,
       /// <summary>
       /// Temporary values are not stored in data storage.
       /// </summary>
       NotInDataStorage = 1,
       /// <summary>
       /// DataStorage value is up to date
       /// </summary>
       UpToDate = 2,
       /// <summary>
       /// DataStorage value needs an update
       /// </summary>
       NeedUpdate = 3
   }
}
