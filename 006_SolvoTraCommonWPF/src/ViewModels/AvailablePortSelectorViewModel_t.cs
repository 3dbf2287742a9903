/*
 * Offers a port-number option limited to 1–65535 whose refresh command finds a free TCP port and
 * writes it into SelectedValue. The command starts at the option's default port, checks it against
 * the machine's active TCP listeners, and moves upward until it finds a port with no listener. The
 * constructor stores 49850 in _defaultValue when the given default is not a UInt16, before it
 * creates the command. The nested command reads the owner's _defaultValue and writes the owner's
 * SelectedValue on every run.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace SolvoTra.Common.WPF.ViewModels
{
    public class AvailablePortSelectorViewModel_t : GenericRangeViewModel_t
    {
        #region public fields
        /// <summary>
        /// A refresh action with no disabled state, so CanExecute returns true for any parameter.
        /// </summary>
        public class RefreshCommand_t : ICommand
        {
            #region Public method

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// Example: the default is "49850" and ports 49850 and 49851 have listeners. The port
            /// starts at 49849 and is raised to 49850 (in use), then 49851 (in use), then 49852
            /// (free), so SelectedValue becomes "49852". If the default does not parse, the search
            /// starts from 49850.
            /// </summary>
            public void Execute(object parameter)
            {
                bool PortIsUsed = true;
                UInt16 SelectedPort;
                try
                {
                    SelectedPort = UInt16.Parse(_viewModel._defaultValue);
                }
                catch (Exception)
                {
                    SelectedPort = 49850;
                }

                // Starts one below the default so that the first increment in the do-while tests
                // the default port itself.
                UInt16 port = (UInt16)(SelectedPort - 1);
                do
                {
                    port++;
                    PortIsUsed = PortInUse(port);
                }
                while (PortIsUsed);

                if (!PortIsUsed)
                {
                    _viewModel.SelectedValue = port.ToString();
                }
                else
                {
                    _viewModel.SelectedValue = "";
                    MessageBox.Show("Automatic listening TCP port detection failed.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            /// <summary>
            /// Looks only at active TCP listeners reported by IPGlobalProperties and stops at the
            /// first listener whose port matches.
            /// </summary>
            public static bool PortInUse(UInt16 port)
            {
                bool inUse = false;

                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();

                foreach (IPEndPoint endPoint in ipEndPoints)
                {
                    if (endPoint.Port == port)
                    {
                        inUse = true;
                        break;
                    }
                }
                return inUse;
            }
            #endregion public method

            #region Private fields

            private AvailablePortSelectorViewModel_t _viewModel;

            #endregion Private fields

            #region Constructor

            public RefreshCommand_t(AvailablePortSelectorViewModel_t viewModel)
            {
                _viewModel = viewModel;
            }

            #endregion Constructor
        }
        #endregion public fields

        #region properties

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                _refreshCommand = value;
                OnPropertyChanged("RefreshCommand");
            }
        }
        #endregion properties

        #region Constructor
        /// <summary>
        /// The base receives the range bounds as the strings "1" and "65535", and receives the
        /// caller's default unchanged.
        /// </summary>
        public AvailablePortSelectorViewModel_t(string name,string defaultValue) : base(name,defaultValue, "1", "65535")
        {
            UInt16 result;
            // A default such as "abc" or "70000" fails the UInt16 parse, so 49850 replaces it in
            // _defaultValue.
            if (!UInt16.TryParse(defaultValue, out result))
            {
                _defaultValue = "49850";
            }

            // Created after _defaultValue is settled, because Execute reads that field each time
            // it runs.
            RefreshCommand = new RefreshCommand_t(this);
        }
        #endregion Constructor

        #region Private field
        private ICommand _refreshCommand;
        #endregion private field
    }
}
