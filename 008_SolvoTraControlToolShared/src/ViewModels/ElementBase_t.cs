using System;
using System.ComponentModel;

namespace SolvoTra.ControlTool.Shared.ViewModels
{
    /// <summary>
    /// Base of the view models of device elements that are read from and written to the device by ISDU.
    /// A request built from an element keeps the element as its original element.
    /// </summary>
    [Serializable]
    public abstract class ElementBase_t : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the ISDU index of the element.
        /// </summary>
        public abstract ushort GetIndex();

        /// <summary>
        /// Gets the ISDU subindex of the element.
        /// </summary>
        public abstract byte GetSubindex();

        /// <summary>
        /// Gets the raw data bytes of the element to be written.
        /// </summary>
        public abstract byte[] GetData();
    }
}
