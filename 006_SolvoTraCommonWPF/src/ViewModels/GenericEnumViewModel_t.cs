using System;
using System.Collections.ObjectModel;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Class that repsesents enum setting fo the STC.
    /// </summary>
    [Serializable]
    public class GenericEnumViewModel_t : GenericConfigurationViewModelBase_t
    {
        private ObservableCollection<GenericEnumItemViewModel_t> _itemSource;
        private GenericEnumItemViewModel_t _selectedItem;
        private string _defaultValue;

        /// <summary>
        /// Bindable enum item source.
        /// </summary>
        public ObservableCollection<GenericEnumItemViewModel_t> ItemSource
        {
            get
            {
                return _itemSource;
            }
            set
            {
                _itemSource = value;
                OnPropertyChanged(nameof(ItemSource));
            }
        }

        /// <summary>
        /// Bindable selected item source.
        /// </summary>
        public GenericEnumItemViewModel_t SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                // Clearing the selection stores an empty string, never null.
                if (_selectedItem != null)
                {
                    SelectedValue = value.Value;
                }
                else
                {
                    SelectedValue = "";
                }

                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="itemsSource">Prebuild item source.</param>
        /// <param name="defaultValue">Default value.</param>
        public GenericEnumViewModel_t(string name, ObservableCollection<GenericEnumItemViewModel_t> itemsSource, string defaultValue)
        {
            // ItemSource must be assigned before Reset, because UpdateSelectedItem iterates it.
            // Reset is virtual, so a derived override runs here, before the derived constructor
            // body.
            Name = name;
            ItemSource = itemsSource;
            _defaultValue = defaultValue;
            Reset();
        }

        /// <summary>
        /// Method to reset selected value to its default state.
        /// </summary>
        public override void Reset()
        {
            UpdateSelectedItem(_defaultValue);
        }

        internal void UpdateSelectedItem(string value)
        {
            // A null ItemSource throws here. With no match the current selection stays. The loop
            // does not stop at a match, so with duplicate values the last matching item is
            // selected.
            foreach (var item in ItemSource)
            {
                if (item.Value == value)
                {
                    SelectedItem = item;
                }
            }
        }
    }
}
