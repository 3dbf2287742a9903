using System;
using System.Windows;

namespace SolvoTra.Common.WPF.ViewModels
{

    [Serializable]
    public class CommunicationServerConnectionConfigurationViewModel_t : AbstractViewModelBase_t
    {
	#region Properties
        /// <summary>
        /// A Byte, so client ids are limited to 0–255.
        /// </summary>
        public Byte ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                if (_clientId != value)
                {
                    _clientId = value;
                }
                OnPropertyChanged("ClientId");
            }
        }

        public String Address
        {
            get
            {
                return _address;
            }
            set
            {
                if (_address != value)
                {
                    _address = value;
                }
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// A UInt16, which holds port numbers 0–65535.
        /// </summary>
        public UInt16 Port
        {
            get
            {
                return _port;
            }
            set
            {
                if (_port != value)
                {
                    _port = value;
                }
                OnPropertyChanged("Port");
            }
        }

        public Visibility ClientIdVisibility
        {
            get
            {
                return _clientIdVisibility;
            }
            set
            {
                _clientIdVisibility = value;
                OnPropertyChanged("ClientIdVisibility");
            }
        }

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

	#endregion properties
	#region Methods
        public CommunicationServerConnectionConfigurationViewModel_t(Boolean isClientIdConfigurable, String csName)
        {
            // Collapsed rather than Hidden, so the client id field takes no layout space when it
            // is not configurable.
            ClientIdVisibility = isClientIdConfigurable ? Visibility.Visible : Visibility.Collapsed;
            CSName = csName;
            Reset();
        }

        /// <summary>
        /// Restores only the connection values; CSName and ClientIdVisibility keep what the
        /// constructor set.
        /// </summary>
        public override void Reset()
        {
            Address = "127.0.0.1";
            ClientId = 1;
            Port = 49850;
        }

        #endregion Methods

        #region Private fields
        private Byte _clientId;
        private String _address;
        private UInt16 _port;
        private Visibility _clientIdVisibility;
        private String _csName;
        #endregion Private fields
    }
}
