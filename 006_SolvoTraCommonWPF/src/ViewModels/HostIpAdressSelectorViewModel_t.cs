using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// This class is a standalone selector similar to GenericEnumViewModel_t. 
    /// It's designe for STCs that are used from different hosts. It's used to choose 
    /// host IP address of a host where the application is running.
    /// </summary>
    public class HostIpAdressSelectorViewModel_t : AbstractViewModelBase_t
    {
        private ICommand _refreshCommand;
        private ObservableCollection<GenericEnumItemViewModel_t> _itemSource;
        private GenericEnumItemViewModel_t _selectedItem;
        protected string _selectedValue;
        private Visibility _visibility;

        /// <summary>
        /// Bindable refresh command. Refreshes item source and sets selected value.
        /// Default behavior is to add all active IP4 addresses and preserve 
        /// selected value.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Created lazily on first read. The setter can replace it, including with null,
                // which Reset in the configurator checks for.
                if (_refreshCommand == null)
                {
                    _refreshCommand = new RefreshCommand_t(this);
                }

                return _refreshCommand;
            }
            set
            {
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }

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
                // Clearing the selection stores an empty string, never null.
                _selectedItem = value;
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

        /// <summary>
        /// Inner comand class that provides default behavior for RefreshCommand.
        /// This can be taken as a sample for custom implementation.
        /// </summary>
        public class RefreshCommand_t : ICommand
        {
            private HostIpAdressSelectorViewModel_t _viewModel;
            public RefreshCommand_t(HostIpAdressSelectorViewModel_t viewModel)
            {
                _viewModel = viewModel;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // The existing collection is cleared, not replaced, so bindings keep the same
                // instance.
                if (_viewModel.ItemSource == null)
                {
                    _viewModel.ItemSource = new ObservableCollection<GenericEnumItemViewModel_t>();
                }
                else
                {
                    _viewModel.ItemSource.Clear();
                }

                // Captured before any SelectedItem assignment below, because each assignment
                // overwrites SelectedValue.
                string value = _viewModel.SelectedValue;
                // A name resolution failure throws SocketException, which reaches the caller.
                var hostsIpAdresses = Dns.GetHostAddresses(Dns.GetHostName());
                // Loopback is always the first entry, so the list is never empty after a refresh.
                _viewModel.ItemSource.Add(new GenericEnumItemViewModel_t(IPAddress.Loopback.ToString(), IPAddress.Loopback.ToString() + " - Localhost (Loopback)"));
                if (_viewModel.ItemSource.Last().Value == value)
                {
                    _viewModel.SelectedItem = _viewModel.ItemSource.Last();
                }

                foreach (var hostIpAdress in hostsIpAdresses)
                {
                    // Only IPv4 addresses are listed. Loopback is skipped because it was already
                    // added.
                    if ((hostIpAdress.AddressFamily == AddressFamily.InterNetwork) && (!hostIpAdress.Equals(IPAddress.Loopback)))
                    {
                        // "Unknown" is used when no network interface lists this address.
                        string name = GetNetworkInterface(hostIpAdress)?.Name ?? "Unknown";
                        _viewModel.ItemSource.Add(new GenericEnumItemViewModel_t(hostIpAdress.ToString(), hostIpAdress.ToString() + " - " + name));

                        // If several entries carry the saved value, the last one ends up selected.
                        if (_viewModel.ItemSource.Last().Value == value)
                        {
                            _viewModel.SelectedItem = _viewModel.ItemSource.Last();
                        }
                    }
                }

                // Clearing the list does not reset SelectedItem. This fallback to loopback
                // therefore applies only when nothing had been selected before.
                if (_viewModel.SelectedItem == null)
                {
                    if (_viewModel.ItemSource.Count >= 1)
                    {
                        _viewModel.SelectedItem = _viewModel.ItemSource[0];
                    }
                }
            }

            /// <summary>
            /// Returns the first interface whose unicast addresses include the address, or null if
            /// none do. Each call scans every interface.
            /// </summary>
            private NetworkInterface GetNetworkInterface(IPAddress ipAddress)
            {
                foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (var unicastAddress in netInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (unicastAddress.Address.Equals(ipAddress))
                        {
                            return netInterface;
                        }
                    }
                }

                return null;
            }
        }
    }
}
