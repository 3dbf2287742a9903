using System;
using System.Linq;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Models
{
    /// <summary>
    /// Base class for all models from IODD xml file. It is intended to be the base class instead of the AbstractParameterBase_t 
    /// class because the model classes can represent not only parameters, also they can represent other IODD items.
    /// </summary>
    [Serializable]
    public abstract class AbstractModelBase_t
    {
        /// <summary>
        /// Settable by any caller or subclass; nothing in this base class clears it, so a message
        /// stays until it is overwritten.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Get the name of the IODD model item.
        /// </summary>
        /// <returns></returns>
        public abstract string GetName();
    }
}
