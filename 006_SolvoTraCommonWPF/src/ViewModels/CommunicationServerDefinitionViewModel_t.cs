/*
 * Holds the path to the server executable and its argument text, with two commands that set the
 * path. One command loads the default path given at construction; the other lets the user pick an
 * .exe file through a Windows Forms open-file dialog. Both commands only assign CSPath, and that
 * setter raises "CSPath" even when the path is unchanged. As a result, listeners such as the
 * parent, which parses the executable on that notification, react to every load or browse. Reset
 * runs the load-default command, so the constructor creates the commands before calling Reset.
 */
using System.Windows.Input;
using WinForms = System.Windows.Forms;

namespace SolvoTra.Common.WPF.ViewModels
{
    public class CommunicationServerDefinitionViewModel_t : AbstractViewModelBase_t
    {
	#region Constructor
        /// <summary>
        /// The commands must exist before Reset, because Reset executes LoadDefaultCommand.
        /// </summary>
        public CommunicationServerDefinitionViewModel_t(string _defaultCSPath)
        {
            BrowseCommand = new BrowseCommand_t(this);
            LoadDefaultCommand = new LoadDefaultCommand_t(this,_defaultCSPath);
            Reset();
        }
        #endregion Constructor

        #region public classes
        /// <summary>
        /// Keeps the default path given at construction. Running it again after the user browsed
        /// elsewhere puts that default path back.
        /// </summary>
        public class LoadDefaultCommand_t : ICommand
        {
            #region Private fields

            private readonly string _defaultCSPath;
            private CommunicationServerDefinitionViewModel_t _viewModel;

            #endregion Private fields

            #region Constructor

            public LoadDefaultCommand_t(CommunicationServerDefinitionViewModel_t viewModel,string defaultCSPath)
            {
                _viewModel = viewModel;
                _defaultCSPath = defaultCSPath;
            }

            #endregion Constructor

            #region Methods

            public event System.EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// A null default path makes CSPath null.
            /// </summary>
            public void Execute(object parameter)
            {
                _viewModel.CSPath = _defaultCSPath;
            }
            #endregion Methods
        }

        public class BrowseCommand_t : ICommand
        {
            #region public Methods

            public event System.EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// Blocks until the dialog closes. The filter shows only .exe files, and cancelling
            /// leaves CSPath as it was.
            /// </summary>
            public void Execute(object parameter)
            {
                WinForms.OpenFileDialog openFileDialog = new WinForms.OpenFileDialog
                {
                    Title = "Select STCS Executable",
                    DefaultExt = "exe",
                    Filter = "Application (*.exe)|*.exe"
                };

                if (openFileDialog.ShowDialog() == WinForms.DialogResult.OK)
                {
                    _viewModel.CSPath = openFileDialog.FileName;
                }
            }
            #endregion public Methods

            #region private fields
            private CommunicationServerDefinitionViewModel_t _viewModel;
            #endregion private fields
            #region Constructor

            public BrowseCommand_t(CommunicationServerDefinitionViewModel_t viewModel)
            {
                _viewModel = viewModel;
            }

            #endregion Constructor
        }
        #endregion public methods

        #region properties
        public ICommand LoadDefaultCommand
        {
            get
            {
                return _loadDefaultCommand;
            }
            set
            {
                _loadDefaultCommand = value;
                OnPropertyChanged("LoadDefaultCommand");
            }
        }

        public ICommand BrowseCommand
        {
            get
            {
                return _browseCommand;
            }
            set
            {
                _browseCommand = value;
                OnPropertyChanged("BrowseCommand");
            }
        }

        public string CSPath
        {
            get
            {
                return _CSPath;
            }

            set
            {
                if (_CSPath != value)
                {
                    _CSPath = value;
                }
                OnPropertyChanged("CSPath");
            }
        }
        /// <summary>
        /// Stored in _CSConfigOptions and holds the whole argument string; like CSPath, it raises a
        /// notification on every set.
        /// </summary>
        public string CSArguments
        {
            get
            {
                return _CSConfigOptions;
            }

            set
            {
                if (_CSConfigOptions != value)
                {
                    _CSConfigOptions = value;
                }
                OnPropertyChanged("CSArguments");
            }
        }

        /// <summary>
        /// Only stored and notified here; nothing in this class reads it.
        /// </summary>
        public bool IsExpertModeActivated
        {
            get
            {
                return _isExpertModeActivated;
            }

            set
            {
                _isExpertModeActivated = value;
                OnPropertyChanged("IsExpertModeActivated");
            }
        }

        #endregion properties
        /// <summary>
        /// Restores only the path; CSArguments and IsExpertModeActivated keep their values.
        /// </summary>
        public override void Reset()
        {
            LoadDefaultCommand.Execute(null);
        }

        #region Private fields

        private ICommand _loadDefaultCommand;
        private ICommand _browseCommand;

        private string _CSPath;
        private string _CSConfigOptions;
        private bool _isExpertModeActivated;
	#endregion private fields

    }
}
