using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// Base class of the editor's view models: raises PropertyChanged for the bound properties.
    /// </summary>
    [Serializable]
    public class ViewModelBase_t : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property (the calling member when left out).
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value changes.
        /// </summary>
        /// <returns>True when the value has changed.</returns>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for every property (the bound view refreshes all values).
        /// </summary>
        public virtual void Update()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Brings the view model back to its initial state; nothing to do in the base.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
