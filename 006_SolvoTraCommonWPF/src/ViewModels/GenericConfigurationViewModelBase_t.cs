using System;
using System.Windows;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Base class for bindable view-models.
    /// </summary>
    [Serializable]
    public class GenericConfigurationViewModelBase_t : AbstractViewModelBase_t
    {
        private string _name;
        /// <summary>
        /// Derived classes can write this field directly, which skips the change notification.
        /// </summary>
        protected string _selectedValue;
        private Visibility _visibility;

        /// <summary>
        /// Bindable name of the item containing settings.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Bindable selected value of the item.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                // All assignments go through the virtual setter. An override therefore sees every
                // change, including those made by derived SelectedItem setters.
                SetSelectedValue(value);
            }
        }

        /// <summary>
        /// Sets selected value. This method can be derrived for custom behavior on property change.
        /// </summary>
        /// <param name="value">Value.</param>
        public virtual void SetSelectedValue(string value)
        {
            // Raised even when the value is unchanged.
            _selectedValue = value;
            OnPropertyChanged(nameof(SelectedValue));
        }

        /// <summary>
        /// Visibility attribute for an item.
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }

        /// <summary>
        /// Method to reset selected value to its default state.
        /// </summary>
        public override void Reset()
        {

        }
    }
}
