using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// This class is a wrapper for GenericEnumViewModel_t. 
    /// It's designe for STCs that are used from different hosts. It's used to choose 
    /// host IP address of a host where the application is running.
    /// </summary>
    public class HostIpAdressConfiguratorViewModel_t : GenericEnumViewModel_t
    {
        private HostIpAdressSelectorViewModel_t _hostIpAdressSelectorViewModel;
        public HostIpAdressSelectorViewModel_t HostIpAdressSelectorViewModel
        {
            get
            {
                return _hostIpAdressSelectorViewModel;
            }
            set
            {
                _hostIpAdressSelectorViewModel = value;
                OnPropertyChanged(nameof(HostIpAdressSelectorViewModel));
            }
        }

        private List<string> ItemSource = new List<string>();

        /// <summary>
        /// This field is separate from the base class's private default. The base constructor calls
        /// Reset before this field is assigned.
        /// </summary>
        private readonly string _defaultValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the configuration file.</param>
        /// <param name="defaultValue">Default value from the configuration file.</param>
        public HostIpAdressConfiguratorViewModel_t(string name, string defaultValue)
            : base(name, new ObservableCollection<GenericEnumItemViewModel_t>(), defaultValue)
        {
            _defaultValue = defaultValue;
            HostIpAdressSelectorViewModel = new HostIpAdressSelectorViewModel_t();
            // Subscribe before Reset so that the selection Reset makes is copied into
            // SelectedValue.
            HostIpAdressSelectorViewModel.PropertyChanged += HostIpAdressSelectorViewModel_PropertyChanged;
            Reset();

            foreach (var item in HostIpAdressSelectorViewModel.ItemSource)
            {
                if (item.Value == defaultValue)
                {
                    HostIpAdressSelectorViewModel.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Method to reset selected value to its default state.
        /// </summary>
        public override void Reset()
        {
            // Null while the base constructor calls Reset, because the selector is created only in
            // this constructor.
            if (HostIpAdressSelectorViewModel != null)
            {
                if (HostIpAdressSelectorViewModel.RefreshCommand != null)
                {
                    // The refresh rebuilds the address list and keeps the selector's current value
                    // where it still exists. The default value is then selected if it is listed.
                    HostIpAdressSelectorViewModel.RefreshCommand.Execute(null);
                }

                foreach (var item in HostIpAdressSelectorViewModel.ItemSource)
                {
                    if (item.Value == _defaultValue)
                    {
                        HostIpAdressSelectorViewModel.SelectedItem = item;
                    }
                }
            }
        }

        private void HostIpAdressSelectorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedValue))
            {
                // nameof resolves to "SelectedValue", the same name the selector raises from
                // SetSelectedValue.
                SelectedValue = HostIpAdressSelectorViewModel.SelectedValue;
            }
        }
    }
}
