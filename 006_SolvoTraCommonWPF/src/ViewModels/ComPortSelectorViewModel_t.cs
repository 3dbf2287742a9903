/*
 * Lists the machine's serial ports with their descriptions as selectable items and keeps the
 * selected item and its string value in step. The nested refresh command clears the list and
 * reloads it from SerialPortHelper_t. It restores the previous selection when a port with the same
 * value is still present; otherwise it picks the first port. Setting SelectedItem writes
 * SelectedValue through the virtual SetSelectedValue, so derived selectors can react to value
 * changes. The constructor creates ItemSource before Reset because the refresh clears and fills
 * that collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolvoTra.Common.Utility.Features;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    [Serializable]
    public class ComPortSelectorViewModel_t : AbstractViewModelBase_t
    {
        #region Properties

        public ObservableCollection<GenericEnumItemViewModel_t> ItemSource
        {
            get
            {
                return _itemSource;
            }

            set
            {
                _itemSource = value;
                OnPropertyChanged("ItemSource");
            }
        }

        /// <summary>
        /// A null item, which refresh sets before reloading, turns SelectedValue into "" so that
        /// listeners see no port selected instead of the old value.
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
                if (_selectedItem != null)
                {
                    SelectedValue = value.Value;
                }
                else
                {
                    SelectedValue = "";
                }
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Writes go through the virtual SetSelectedValue. A direct write here does not change
        /// SelectedItem; only the SelectedItem setter keeps item and value together.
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

        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }

            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Created on first read, so Reset can run it from the constructor without an explicit
        /// assignment.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new RefreshCommand_t(this);
                }
                return _refreshCommand;
            }

            set
            {
                _refreshCommand = value;
                OnPropertyChanged("RefreshCommand");
            }
        }

        #endregion Properties

        #region Constructor

        public ComPortSelectorViewModel_t()
        {
            ItemSource = new ObservableCollection<GenericEnumItemViewModel_t>();
            Reset();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Virtual hook for derived selectors; this version stores the value and raises
        /// "SelectedValue".
        /// </summary>
        public virtual void SetSelectedValue(string value)
        {
            _selectedValue = value;
            OnPropertyChanged("SelectedValue");
        }

        public override void Reset()
        {
            RefreshCommand.Execute(null);
        }

        public class RefreshCommand_t : ICommand
        {
            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// Captures the old value first, because clearing SelectedItem on the next line resets
            /// SelectedValue to "". Example: the old value is "COM3" and the helper returns COM1
            /// and COM3, so COM3 is selected again. If COM3 is gone, COM1 is picked as the first
            /// entry.
            /// </summary>
            public async void Execute(object parameter = null)
            {
                var currentSelectedValue = _viewModel.SelectedValue;
                _viewModel.SelectedItem = null;
                _viewModel.ItemSource.Clear();

                var serialPortHelper = new SerialPortHelper_t();
                var portsList = serialPortHelper.GetSerialPortsWithDescription();
                foreach (var port in portsList)
                {
                    // Entries with an empty port name or empty description are skipped, so they
                    // cannot become the selection.
                    if (!string.IsNullOrEmpty(port.Key) && !string.IsNullOrEmpty(port.Value))
                    {
                        _viewModel.ItemSource.Add(new GenericEnumItemViewModel_t( port.Key,port.Value));
                        // Every match assigns SelectedItem, so if several entries share the old
                        // value, the last of them stays selected.
                        if (_viewModel.ItemSource.Last().Value == currentSelectedValue)
                        {
                            _viewModel.SelectedItem = _viewModel.ItemSource.Last();
                        }
                    }
                }

                // When no ports are found, nothing is selected and SelectedValue stays "".
                if (_viewModel.SelectedItem  == null && _viewModel.ItemSource.Count >= 1)
                {
                    //Select first port by default
                    _viewModel.SelectedItem = _viewModel.ItemSource[0];
                }
            }

            #region Constructor

            public RefreshCommand_t(ComPortSelectorViewModel_t viewModel)
            {
                _viewModel = viewModel;
            }

            #endregion Constructor

            #region Private fields

            private ComPortSelectorViewModel_t _viewModel;

            #endregion Private fields
        }

        #endregion Public Methods

        #region Private fields

        private ObservableCollection<GenericEnumItemViewModel_t> _itemSource;
        private GenericEnumItemViewModel_t _selectedItem;
        protected string _selectedValue;
        private Visibility _visibility;
        private ICommand _refreshCommand;

        #endregion Private fields
    }
}
