/*
 * Coordinates the communication server setup: the executable path and its argument text, the
 * options parsed from that executable, and the address, port and client id used to connect. A
 * change of the definition's CSPath starts a background parse of the executable. A successful
 * parse replaces the dynamic configuration view model and copies its argument string into the
 * definition. Each CSArgument change of the configuration view model is copied into the
 * definition's CSArguments. While the server is started locally, the connection port follows the
 * available-port option among the parsed options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using SolvoTra.Common.WPF;
using SolvoTra.Common.WPF.CommunicationServerConfigurationParser;

namespace SolvoTra.Common.WPF.ViewModels
{
    public class CommunicationServerConfigurationsViewModel_t : AbstractViewModelBase_t
    {
	#region Properties
        /// <summary>
        /// Acts only on a switch to true. It restores the connection defaults and, in expert mode,
        /// takes the port from the parsed options, or 49850 when there is no configuration view
        /// model. The notification is raised even when the value is unchanged.
        /// </summary>
        public Boolean StartCSLocally
        {
            get
            {
                return _startCS;
            }

            set
            {
                if (_startCS != value)
                {
                    _startCS = value;
                    if (_startCS)
                    {
                        CSConnectionConfigurationViewModel.Reset();
                        if (_isExpertModeActivated)
                            CSConnectionConfigurationViewModel.Port = CSConfigurationViewModel == null ? (UInt16)49850 : CSConfigurationViewModel.GetConfiguredPort();
                    }
                    
                }

                OnPropertyChanged("StartCSLocally");
            }
        }

        /// <summary>
        /// Leaving expert mode pushes the definition's argument text into the configuration view
        /// model, which parses it and rebuilds its own string. Its CSArgument notification then
        /// copies the rebuilt string back into the definition, so hand-typed text is replaced by
        /// the regenerated form.
        /// </summary>
        public Boolean IsExpertModeActivated
        {
            get
            {
                return _isExpertModeActivated;
            }
            set
            {
                _isExpertModeActivated = value;
                CSDefinitionViewModel.IsExpertModeActivated = value;
                if (!_isExpertModeActivated)
                {
                    CSConfigurationViewModel.CSArgument = CSDefinitionViewModel.CSArguments;
                }
                OnPropertyChanged("IsExpertModeActivated");
            }
        }

        public DynamicConfigurationsViewModel_t CSConfigurationViewModel
        {
            get
            {
                return _csConfigurationViewModel;
            }
            set
            {
                _csConfigurationViewModel = value;
                OnPropertyChanged("CSConfigurationViewModel");
            }
        }
        public CommunicationServerDefinitionViewModel_t CSDefinitionViewModel { get; set; }
        public CommunicationServerConnectionConfigurationViewModel_t CSConnectionConfigurationViewModel { get; set; }
        public String CSName
        {
            get
            {
                return _csName;
            }
            set
            {
                _csName = value;
                OnPropertyChanged("CSName");
            }
        }
        #endregion public properties

        #region Constructor
        /// <summary>
        /// The three child view models and their handlers are created before Reset, because Reset
        /// and the property setters dereference all of them. The first configuration view model is
        /// built from an empty list and holds no options until a parse succeeds.
        /// </summary>
        public CommunicationServerConfigurationsViewModel_t(Boolean isClientIdConfigurable, String defaultCSPath, String csName)
        {
            CSName = csName;
            CSConnectionConfigurationViewModel = new CommunicationServerConnectionConfigurationViewModel_t(isClientIdConfigurable, csName);
            CSDefinitionViewModel = new CommunicationServerDefinitionViewModel_t(defaultCSPath);
            CSDefinitionViewModel.PropertyChanged += STCSDefinitionViewModel_PropertyChanged;
            CSConfigurationViewModel = new DynamicConfigurationsViewModel_t(new List<Configuration_t>());
            CSConfigurationViewModel.PropertyChanged += DynamicConfigurationViewModel_PropertyChanged;
            Reset();
        }
        #endregion Constructor

        #region private methods
        /// <summary>
        /// Only CSPath triggers a parse. The definition raises that notification on every
        /// assignment, so loading the same path again also parses again.
        /// </summary>
        void STCSDefinitionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CSPath")
            {
                ParseCSOptions();
            }
        }

        /// <summary>
        /// Keeps the definition's argument text equal to the generated string and, when the server
        /// is started locally, moves the connection port to the configured port.
        /// </summary>
        void DynamicConfigurationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CSArgument")
            {
                CSDefinitionViewModel.CSArguments = CSConfigurationViewModel.CSArgument;
                if (StartCSLocally)
                {
                    CSConnectionConfigurationViewModel.Port = CSConfigurationViewModel.GetConfiguredPort();
                }
            }
        }

        /// <summary>
        /// The connection is reset before StartCSLocally is set to true. On the first call the flag
        /// switches from false and resets the connection again, and expert mode is still off, so
        /// the port stays at its default. Resetting the definition loads the default path, which
        /// starts a parse through the CSPath handler.
        /// </summary>
        public override void Reset()
        {
            CSConnectionConfigurationViewModel.Reset();
            StartCSLocally = true;
            CSDefinitionViewModel.Reset();
            IsExpertModeActivated = false;
            ParseCSOptions();
        }

        /// <summary>
        /// The parse runs on a thread-pool task. After the await, the code continues on the
        /// caller's synchronization context when there is one. On failure it returns early and
        /// keeps the current options and arguments.
        /// </summary>
        private async void ParseCSOptions()
        {
            Boolean parseResult = false;
            List<Configuration_t> configurations = null;
            //ParseCSOptions parse the STCS to get the configured items
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                parseResult = ConfigurationParser_t.TryParse(CSDefinitionViewModel.CSPath, out configurations);
            });

            if (!parseResult)
            {
                return;
            }

            // Detaches from the old instance so that its later changes no longer rewrite the
            // definition's arguments or the port.
            CSConfigurationViewModel.PropertyChanged -= DynamicConfigurationViewModel_PropertyChanged;
            CSConfigurationViewModel = new DynamicConfigurationsViewModel_t(configurations);
            CSConfigurationViewModel.PropertyChanged += DynamicConfigurationViewModel_PropertyChanged;

            // The new view model's string is built from the parsed defaults, so a new path
            // replaces the definition's arguments with those defaults.
            CSDefinitionViewModel.CSArguments = CSConfigurationViewModel.CSArgument;
            if (StartCSLocally)
            {
                CSConnectionConfigurationViewModel.Port = CSConfigurationViewModel.GetConfiguredPort();
            }
        }

        #endregion private Methods

	#region Private fields
        private Boolean _startCS;
        private Boolean _isExpertModeActivated;
        private DynamicConfigurationsViewModel_t _csConfigurationViewModel;
        private String _csName;
	
	#endregion private fields

    }
}
