using System.Windows.Media;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Types;
using Ixbeza.AdvancedModuleAccessPlugin.Models;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    /// <summary>
    /// ViewModel for the port mapping tab page.
    /// Is needed to enable and disable the masks of the tab page, depending on the state of the master.
    /// </summary>
    internal class PortMappingViewModel : ViewModelBase
    {
        /// <summary>
        /// Value, which reflects the max. length of of the input and output stream. Is the same for ingoing and outgoing.
        /// </summary>
        public const byte MaxLengthValue = 32;

        /// <summary>
        /// Value, which reflects the min. input offset value. Lowest offset value.
        /// </summary>
        public const byte MinInputOffsetValue = 1;

        /// <summary>
        /// Value, which reflects the max. offset value. Is the same for ingoing and outgoing.
        /// </summary>
        public const byte MaxOffsetValue = 63;

        /// <summary>
        /// Value, which reflects the stream length for ingoing and outgoing per port.
        /// </summary>
        public const byte MaxStreamLengthValue = 64;

        /// <summary>
        /// Created once in the constructor and owned by this view model. The setters below check
        /// ranges before writing to it.
        /// </summary>
        private readonly PortModel _portMappingModel;

        /// <summary>
        /// Interface which can be asked, if the UI runs in online or offline state.
        /// </summary>
        public SolvoTra.ControlTool.SDK.Communication.IWiredCommunication CommunicationInterface { get; set; }

        /// <summary>
        /// Reference to the model object.
        /// </summary>
        public PortModel PortModel => _portMappingModel;

        /// <summary>
        /// Port color property to be bound by the UI.
        /// </summary>
        public SolidColorBrush PortColor
        {
            get
            {
                // Computed on every read from PortNumber. The PortNumber setter raises a
                // notification only for PortNumber.
                return ColorsHelper.GetBrushForPortNumber(PortNumber);
            }
        }

        /// <summary>
        /// The port number to be bound, which port these settings represent.
        /// </summary>
        public byte PortNumber
        {
            get
            {
                return _portMappingModel.PortNumber;
            }
            set
            {
                _portMappingModel.PortNumber = value;
                OnPropertyChanged(nameof(PortNumber));
            }
        }

        /// <summary>
        /// The ingoing stream length for the selected port.
        /// <br>Min. value is 0.</br>
        /// <br>Max. value is defined by MaxLengthValue.</br>
        /// </summary>
        public byte InputLength
        {
            get
            {
                return _portMappingModel.InputLength;
            }
            set
            {
                // Values above MaxLengthValue (32) are dropped without notification, and the model
                // keeps its old length. The byte type already keeps the minimum at 0.
                if (value <= MaxLengthValue)
                {
                    _portMappingModel.InputLength = value;
                    OnPropertyChanged(nameof(InputLength));
                }
            }
        }

        /// <summary>
        /// The outgoing stream length for the selected port.
        /// <br>Min. value is 0.</br>
        /// <br>Max. value is defined by MaxLengthValue.</br>
        /// </summary>
        public byte OutputLength
        {
            get
            {
                return _portMappingModel.OutputLength;
            }
            set
            {
                // Same rule as InputLength: values above 32 are ignored.
                if (value <= MaxLengthValue)
                {
                    _portMappingModel.OutputLength = value;
                    OnPropertyChanged(nameof(OutputLength));
                }
            }
        }

        /// <summary>
        /// The ingoing stream offset for the selected port.
        /// <br>Max. value is defined by MaxOffsetValue.</br>
        /// <br>Min. value is defined by MinInputOffsetValue.</br>
        /// </summary>
        public byte InputOffset
        {
            get
            {
                return _portMappingModel.InputOffset;
            }
            set
            {
                // The accepted range is 1 to 63. For example, 0 or 64 is ignored and the old
                // offset stays.
                if (value <= MaxOffsetValue && value >= MinInputOffsetValue)
                {
                    _portMappingModel.InputOffset = value;
                    OnPropertyChanged(nameof(InputOffset));
                }
            }
        }

        /// <summary>
        /// The outgoing stream offset for the selected port.
        /// <br>Max. value is defined by MaxOffsetValue.</br>
        /// </summary>
        public byte OutputOffset
        {
            get
            {
                return _portMappingModel.OutputOffset;
            }
            set
            {
                // Unlike the input offset, 0 is accepted here, so the range is 0 to 63.
                if (value <= MaxOffsetValue)
                {
                    _portMappingModel.OutputOffset = value;
                    OnPropertyChanged(nameof(OutputOffset));
                }
            }
        }

        /// <summary>
        /// The port mode for the selected port.
        /// </summary>
        public PortMode PortMode
        {
            get 
            {
                return _portMappingModel.PortMode;
            }
            set
            {
                    // The model is written and the change is notified only when the mode actually
                    // changes.
                    if (value != PortMode)
                    {
                        _portMappingModel.PortMode = value;
                        OnPropertyChanged(nameof(PortMode));
                    }
            }
        }

        /// <summary>
        /// The constructor, which creates all need instances for GUI bindings.
        /// </summary>
        public PortMappingViewModel() :
            base()
        {
            // The same instance is exposed through PortModel. Writes made directly on it skip
            // these range checks and raise no notifications from this view model.
            _portMappingModel = new PortModel();
        }
    }
}
