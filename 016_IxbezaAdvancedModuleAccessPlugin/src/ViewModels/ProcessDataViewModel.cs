/*
 * Maps device ports onto a 64-byte input stream and a 64-byte output stream of process data, shows
 * each stream byte as a colored rectangle, and reads, checks and writes that mapping through
 * ExtendedApi. CalculateStreamAndColorize and ValidateMappings each rebuild the two per-byte
 * multisets from PortMappings, and ColorizeStreamRectangles then paints conflicts, free bytes and
 * single owners from them. Device writes follow a fixed order: MasterParameterCmd Start, PQI
 * enable or disable, toggle bit interval, one SetPortMapping per port, then Finish; the callers
 * send Cancel after some failures. ReadProcessDataConfiguration stores a snapshot that
 * IsConfigurationActual compares against, and ApplyProcessDataConfiguration and
 * InitializeProcessData do nothing while that comparison holds. _updateNeeded links a successful
 * apply to the next InitializeProcessData, and the command bodies block further actions through
 * ButtonEnablerInstance until their finally block runs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using SolvoTra.ControlTool.SDK.Types;
using Ixbeza.AdvancedModuleAccessPlugin.Models;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using static Ixbeza.AdvancedModuleAccessPlugin.Models.Enumerations;
using MasterParameterCmd_t = Ixbeza.AdvancedModuleAccessPlugin.Models.Enumerations.MasterParameterCmd;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Commands;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Singletons;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels
{
    /// <summary>
    /// ViewModel to administrate the process data in the Dynamic IO section
    /// </summary>
    internal class ProcessDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Bounds enforced by the ToggleBitInterval setter: a value outside 1..10000 is dropped
        /// without any message, and the default is the starting value of the backing field.
        /// </summary>
        public const uint MinimumToggleBitInterval = 1;
        public const uint MaximumToggleBitInterval = 10000;
        public const uint DefaultToggleBitInterval = 100;

        private bool _isPQIenabled;
        private bool _isOnline;
        private bool _inBootloaderMode;
        private bool _isConfigured;
        /// <summary>
        /// Snapshot of PQI mode, toggle interval and port mappings as last read from the device. It
        /// is created only by ReadProcessDataConfiguration when every read succeeded. While it is
        /// null, IsConfigurationActual is false.
        /// </summary>
        private ProcessDataMappingInitValues _initValues;
        /// <summary>
        /// Set to true after ApplyProcessDataConfiguration has written successfully, and reset to
        /// false by ReadProcessDataConfiguration. While it is true, InitializeProcessData keeps the
        /// local PQI, interval and mapping values instead of reading them from the device.
        /// </summary>
        private bool _updateNeeded;
        private ICommand _refreshCommand;
        private ICommand _setCommand;
        private uint _toggleBitInterval = DefaultToggleBitInterval;

        /// <summary>
        /// Has no default value. Every device method below calls through it, so it must be assigned
        /// before any of them runs. Otherwise the resulting exception is caught and logged by those
        /// methods.
        /// </summary>
        public IGartaroCommunication ExtendedApi { get; set; }
        /// <summary>
        /// Receives the messages of the command bodies (refresh, set, switch PQI). The apply, read
        /// and initialize paths log through PluginMain.ApplicationMessageLogger instead.
        /// </summary>
        public ILogger LoggerInstance { get; set; }
        /// <summary>
        /// Shared gate: the command bodies set IsActionAllowed to false while they run, and
        /// CanFunctionExecute reads it to decide whether the Refresh and Set commands can run.
        /// </summary>
        public IButtonEnabler ButtonEnablerInstance { get; set; }

        /// <summary>
        /// Inidicates if the process data channel is 1 or 2. 
        /// True means: PQI is active, channel 2 / two process data domains.
        /// </summary>
        public bool IsPQIEnabled
        {
            get
            {
                return _isPQIenabled;
            }
            set
            {
                // Equal values return at once, so setting the same mode again neither recomputes
                // the stream nor raises PropertyChanged.
                if (_isPQIenabled != value)
                {
                    _isPQIenabled = value;
                    // Only offline edits count as configuration. When online, the mode comes from
                    // the device (refresh, initialize, switch) and IsConfigured is left unchanged.
                    if (!_isOnline)
                    {
                        _isConfigured = true;
                    }
                    // PQI mode decides whether EtherCat and dsPCIe ports take one extra input
                    // byte, so the stream layout must be rebuilt before the UI is told about the
                    // change.
                    CalculateStreamAndColorize();                   
                    OnPropertyChanged("IsPQIEnabled");
                }
            }
        }

        /// <summary>
        /// Inidicates if the plugin is online with the device or not.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                SetField(ref _isOnline, value);
            }
        }

        /// <summary>
        /// Inidicates if the plugin is online with the device in a bootloader mode or not.
        /// BootloaderMode means that the fw of the device is deleted so the device has no 
        /// user logic on it only the bootloader. In this mode the dynamic io plugin is not
        /// usable at all. 
        /// </summary>
        public bool InBootloaderMode
        {
            get
            {
                return _inBootloaderMode;
            }
            set
            {
                SetField(ref _inBootloaderMode, value);
            }
        }

        /// <summary>
        /// The interval of the toggle bit in milliseconds, shall be  greater than 0 and shall be
        /// less or eqaul to 10000. Default value is 100.
        /// </summary>
        public uint ToggleBitInterval
        {
            get
            {
                return _toggleBitInterval;
            }
            set
            {
                // Values out of range and unchanged values are both ignored without any message.
                // For example, 0 or 20000 leave the interval as it was, and 100 does nothing while
                // the interval is already 100.
                if ((value >= MinimumToggleBitInterval) &&
                    (value <= MaximumToggleBitInterval) &&
                    value != _toggleBitInterval)
                {
                    // Same rule as IsPQIEnabled: only a change made while offline marks the model
                    // as configured.
                    if (!_isOnline)
                    {
                        _isConfigured = true;
                    }
                    SetField(ref _toggleBitInterval, value);
                }
            }
        }

        /// <summary>
        /// Indicates if modifications have been done during the offline control.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                // Set to true by offline edits and by SetSettings. It is cleared when
                // SendConfiguration finishes (whether it succeeds or not) and when restoring
                // settings throws.
                return _isConfigured;
            }
        }

        /// <summary>
        /// Indicates if the configuration plugin is in the same state as when it has been initialized.
        /// </summary>
        public bool IsConfigurationActual
        {
            get
            {
                // Before a complete device read, or after a read where any call failed, there is
                // no snapshot. The configuration then counts as changed, so apply and initialize
                // go ahead.
                if (_initValues == null)
                {
                    return false;
                }
                else
                {
                    // Compares the current bound values with the snapshot taken when the mapping
                    // was read from the device.
                    return _initValues.IsConfigurationEqual(IsPQIEnabled, ToggleBitInterval, PortMappings);
                }
            }
        }

        /// <summary>
        /// The list of PortMappingViewModel which covers the mapping behaviour of the process date domains 
        /// to the IO ports.
        /// </summary>
        public ObservableCollection<PortMappingViewModel> PortMappings { get; } = new ObservableCollection<PortMappingViewModel>();

        /// <summary>
        /// List of Input bytes comprising the requested byte per process data (per byte in the stream).
        /// </summary>
        public ObservableCollection<StreamRectangle> StreamRectanglesInput { get; } = new ObservableCollection<StreamRectangle>();

        /// <summary>
        /// List of Output bytes comprising the requested byte per process data (per byte in the stream).
        /// </summary>
        public ObservableCollection<StreamRectangle> StreamRectanglesOutput { get; } = new ObservableCollection<StreamRectangle>();

        // A multiset for input bytes
        // List[i] contains the colors (port numbers) that are active in the current byte in the stream.
        private List<byte>[] _inputBytesMultiSet = new List<byte>[64];

        // A multiset for output bytes
        // List[i] contains the colors (port numbers) that are active in the current byte in the stream.
        private List<byte>[] _outputBytesMultiSet = new List<byte>[64];

        /// <summary>
        /// ProcessDataViewModel constructor
        /// </summary>
        public ProcessDataViewModel()
        {
            // Default collaborators. Both are public properties and can be replaced after
            // construction.
            LoggerInstance = new MessageBoxLogger();
            ButtonEnablerInstance = ButtonEnabler.Instance;
            // The multisets must exist before anything reads them, because the PQI and port
            // handlers rebuild and colorize from them.
            ReinitStreamFakeMultiSets();
            InitializeStreamRectangles();
        }

        /// <summary>
        /// Initialize the StreamRectanglesInput and StreamRectanglesOutput collections. 
        /// In this method we create new Rectangle objects(STreamRetangle), in other words
        /// we avoid creating new instances of this class because in the UI the Item-rendering
        /// preferred over the recreation.
        /// </summary>
        private void InitializeStreamRectangles()
        {
            // Clearing first lets this run again without leaving old rectangles behind. Each
            // direction ends with exactly 64 items, whose positions match stream bytes 0..63.
            StreamRectanglesInput.Clear();
            StreamRectanglesOutput.Clear();
            // The rectangles made here are reused for the whole lifetime of the view model. Later
            // updates only change Fill and IsPQI on them, so the item list bound in the view stays
            // the same.
            for (byte i = 0; i < 64; i++)
            {
                StreamRectanglesInput.Add(new StreamRectangle()
                {
                    Fill = new SolidColorBrush(ColorsHelper.WhiteSmokeBG),
                    Index = i
                });
                StreamRectanglesOutput.Add(new StreamRectangle()
                {
                    Fill = new SolidColorBrush(ColorsHelper.WhiteSmokeBG),
                    Index = i
                });
            }
        }

        /// <summary>
        /// Reinitialise the _inputBytesMultiSet, _outputBytesMultiSet attributes
        /// </summary>
        private void ReinitStreamFakeMultiSets()
        {
            // Gives every stream byte a new empty port list, which throws away the results of the
            // previous calculation. Callers fill the lists again right after this.
            for (int i = 0; i < 64; i++)
            {
                _inputBytesMultiSet[i] = new List<byte>();
                _outputBytesMultiSet[i] = new List<byte>();
            }
        }

        /// <summary>
        /// Sets the channel of the StreamRectanlge to the new color only if it is differs from the current Color
        /// </summary>
        /// <param name="inStream">Indicates if it is an input stream byte or not</param>
        /// <param name="streamByteIndex">>Indicates the index of the stream byte</param>
        /// <param name="newColor">the new color to set</param>
        private void SetStreamColorIfDifferent(bool inStream, int streamByteIndex, SolidColorBrush newColor)
        {
            // Only assigns Fill when the brush reference differs from the current one, which
            // avoids raising change events on rectangles whose color stays the same.
            if (inStream)
            {
                if ((StreamRectanglesInput[streamByteIndex].Fill != newColor) ||
                    ((StreamRectanglesInput[streamByteIndex].Fill as SolidColorBrush) != (newColor)))
                {
                    StreamRectanglesInput[streamByteIndex].Fill = newColor;
                }
            }
            else
            {
                if ((StreamRectanglesOutput[streamByteIndex].Fill != newColor) ||
                    ((StreamRectanglesOutput[streamByteIndex].Fill as SolidColorBrush) != (newColor)))
                {
                    StreamRectanglesOutput[streamByteIndex].Fill = newColor;
                }
            }
        }

        /// <summary>
        /// Sets the color of the StreamRectangle items based on the mapping setup.
        /// </summary>
        private void ColorizeStreamRectangles()
        {
            // Three cases per byte, for each direction: more than one port listed means conflict,
            // no port means unoccupied, and exactly one port means that port's brush. For example,
            // input byte 5 holding {1, 3} is painted with ConflictBrush, and {2} is painted with
            // the brush for port 2.
            for (int i = 0; i < 64; i++)
            {
                // *********** INPUT ***************
                // conflict handling input
                if (_inputBytesMultiSet[i].Count > 1)
                {
                    SetStreamColorIfDifferent(true, i, ColorsHelper.ConflictBrush);
                }
                // unoccupied handling input
                else if (_inputBytesMultiSet[i].Count == 0)
                {
                    // byte 0 of input stream container is always reserved for PQI flag
                    if (i == 0)
                    {
                        // This happens whether PQI is on or off, because an empty input byte 0
                        // always gets PQIbrush. If a port does land on byte 0 it is never listed
                        // there, since every fill loop skips input byte 0.
                        SetStreamColorIfDifferent(true, i, ColorsHelper.PQIbrush);
                    }
                    else
                    {
                        SetStreamColorIfDifferent(true, i, ColorsHelper.UnoccupiedBrush);
                    }
                }
                // occupied by valid port setups (the byte is occupied with one and only one port designation)
                else
                {
                    // First() is safe here because this branch is reached only when the list holds
                    // exactly one port number.
                    SetStreamColorIfDifferent(true, i, ColorsHelper.GetBrushForPortNumber(_inputBytesMultiSet[i].First()));
                }

                // *********** OUTPUT ***************
                
                // conflict handling output
                if (_outputBytesMultiSet[i].Count > 1)
                {
                    // The output stream has no reserved byte, so output byte 0 follows the same
                    // three rules as every other byte.
                    SetStreamColorIfDifferent(false, i, ColorsHelper.ConflictBrush);
                }
                // unoccupied handling output
                else if (_outputBytesMultiSet[i].Count == 0)
                {
                    SetStreamColorIfDifferent(false, i, ColorsHelper.UnoccupiedBrush);
                }
                // occupied by valid port setups (the byte is occupied with one and only one port designation)
                else
                {
                    SetStreamColorIfDifferent(false, i, ColorsHelper.GetBrushForPortNumber(_outputBytesMultiSet[i].First()));
                }
            }
        }

        /// <summary>
        /// Calculates the necessary changes in the Rectangle-view depending on if we have:
        ///     1. not allowed overlap
        ///     2. the PQI space
        ///     3. setup that overwrite on the PQI space
        ///     4. allowed but not configured bytes in the stream
        ///     5. valid port mapping designations
        /// </summary>
        private void CalculateStreamAndColorize()
        {
            // (re)calculate the fake lists again
            ReinitStreamFakeMultiSets();

            // re-eset input container flags
            foreach (var item in StreamRectanglesInput)
            {
                // The IsPQI highlight is worked out again from scratch each time. Without this
                // reset, a frame count byte from an earlier layout would stay marked after a port
                // moved or changed mode.
                item.IsPQI = false;
            }
                        
            // In PQI mode, input ranges depend on port mode. Without PQI, every port uses exactly
            // InputLength bytes starting at InputOffset.
            if (IsPQIEnabled)
            {
                foreach (var item in PortMappings)
                {
                    // fill in / fake the input
                    int toSetInputStreamStart = item.InputOffset;
                    // The end index is exclusive. For example, offset 10 and length 4 cover bytes
                    // 10..13.
                    int toSetInputStreamEnd = item.InputOffset + item.InputLength;

                    // for non-bypassed Ethernet ports, we take into account the additional byte for expected frame count 
                    if ((item.PortMode == PortMode.EtherCat) || (item.PortMode == PortMode.dsPCIe))
                    {
                        // EtherCat and dsPCIe ports take one more byte after their data for the
                        // expected frame count. For example, offset 10 and length 4 now cover
                        // bytes 10..14, with byte 14 as the frame count byte.
                        toSetInputStreamEnd++;

                        // Bytes outside 1..63 are silently dropped here, because this pass only
                        // draws the layout. ValidateMappings is what reports those bytes as
                        // errors.
                        for (int j = toSetInputStreamStart; j < toSetInputStreamEnd; j++)
                        {
                            // the valid stream (container) bytes (serial + ethernet) are in the range: [1, 63]
                            if (j <= 63 && j >= 1)
                            {
                                _inputBytesMultiSet[j].Add(item.PortNumber);
                            }
                        }

                        // highlight the additional expected frame count byte
                        if (toSetInputStreamEnd - 1 < StreamRectanglesInput.Count)
                        {
                            // Marks the last byte of the range (14 in the example above), as long
                            // as it lies inside the 64 rectangles. A range that ends past byte 63
                            // gets no highlight.
                            StreamRectanglesInput[toSetInputStreamEnd - 1].IsPQI = true;
                        }
                    }
                    // no additional byte for serial port configurations
                    else
                    {
                        // the valid stream (container) bytes (serial + ethernet) are in the range: [1, 63]
                        for (int j = toSetInputStreamStart; j < toSetInputStreamEnd; j++)
                        {
                            // the valid stream (container) bytes (serial + ethernet) are in the range: [1, 63]
                            if (j <= 63 && j >= 1)
                            {
                                // Serial-style ports (any mode other than EtherCat and dsPCIe) get
                                // exactly InputLength bytes. Bytes below 1 or above 63 are dropped
                                // as in the branch above.
                                _inputBytesMultiSet[j].Add(item.PortNumber);
                            }
                        }
                    }


                    // fill in / fake the output
                    for (int i = item.OutputOffset; i < (item.OutputOffset + item.OutputLength); i++)
                    {
                        // the valid stream (container) bytes are in the range: [0, 63]
                        if (i <= 63)
                        {
                            // Unlike input, output byte 0 is usable, so only the upper limit is
                            // checked. This output fill is the same in both PQI branches.
                            _outputBytesMultiSet[i].Add(item.PortNumber);
                        }
                    }

                }
            }
            // no port offset in the input container (for PDIn) when PQI is false
            else
            {
                // Without PQI, no port gets the extra frame count byte and no rectangle is marked
                // IsPQI. Input byte 0 is still excluded.
                foreach (var item in PortMappings)
                {
                    // fill in / fake the input
                    for (int i = item.InputOffset; i < (item.InputOffset + item.InputLength); i++)
                    {
                        // the valid stream (container) bytes are in the range: [1, 63]
                        if (i <= 63 && i >= 1)
                        {
                            _inputBytesMultiSet[i].Add(item.PortNumber);
                        }
                    }

                    // fill in / fake the output
                    for (int i = item.OutputOffset; i < (item.OutputOffset + item.OutputLength); i++)
                    {
                        // the valid stream (container) bytes are in the range: [0, 63]
                        if (i <= 63)
                        {
                            _outputBytesMultiSet[i].Add(item.PortNumber);
                        }
                    }
                }
            }
            // Painting must come last, because it reads the multisets that were just rebuilt
            // above.
            ColorizeStreamRectangles();
        }

        /// <summary>
        /// Executes the validation logic (basically the same can be found on the device side),
        /// but will be used in the development environment.
        /// </summary>
        /// <param name="msg">The message to express</param>
        /// <param name="branchFlags">The branch flags indicating where we go into the nested if-s</param>
        /// <returns>Bool controlike value indicating success</returns>
        private bool ValidateMappings(out string msg, out ValidateMappingsBranchFlags branchFlags)
        {
            // msg is appended only on error branches, so a true result always comes with an empty
            // message and flags equal to None.
            msg = String.Empty;
            branchFlags = ValidateMappingsBranchFlags.None;
            bool result = true;
            string portNumbersDisplay;

            // Port numbers grouped by error type. Using sets means a port is named once even when
            // several of its bytes break the same rule.
            HashSet<byte> PortsDetectedOnByteZeroPDIn = new HashSet<byte>();
            HashSet<byte> PortsDetectedOutofMaxRangeError1 = new HashSet<byte>();
            HashSet<byte> PortsDetectedOutofMaxRangeError2 = new HashSet<byte>();

            // Each entry is the comma-joined list of ports that share one byte. Identical lists
            // from different bytes collapse into one, so ports 1 and 2 overlapping on bytes 5 and
            // 6 give a single "1, 2" line.
            HashSet<string> InputOverlaps = new HashSet<string>();
            HashSet<string> OutputOverlaps = new HashSet<string>();

            // Rebuilds the same multisets that CalculateStreamAndColorize uses, so validating also
            // refreshes the painted stream to the checked layout.
            ReinitStreamFakeMultiSets();
            foreach (var item in PortMappings)
            {
                // fill in / fake the input
                if (IsPQIEnabled)
                {
                    // *************  ONLY PQI MODE *************
                    int toSetInputStreamStart = item.InputOffset;
                    // The end index is exclusive, and for EtherCat or dsPCIe it grows by one frame
                    // count byte just like in CalculateStreamAndColorize. The two calculations
                    // must stay in step, or the painted layout will not match what is checked.
                    int toSetInputStreamEnd = item.InputOffset + item.InputLength;

                    // If EtherCAT or dsPCIe, update start and end to include expected frame count byte
                    if (item.PortMode == PortMode.EtherCat || item.PortMode == PortMode.dsPCIe)
                    {
                        toSetInputStreamEnd++;
                    }

                    // Validate and add input bytes
                    for (int j = toSetInputStreamStart; j < toSetInputStreamEnd; j++)
                    {
                        // Bytes above 63 are out of range and stop the scan of this port's input
                        // at once, while byte 0 is flagged but the scan goes on. For example,
                        // offset 0 and length 3 flags byte 0 and still adds bytes 1 and 2.
                        if (j <= 63)
                        {
                            if (j >= 1)
                            {
                                _inputBytesMultiSet[j].Add(item.PortNumber);
                            }
                            else
                            {
                                // Input byte 0 is reserved, so any port whose range starts at
                                // offset 0 with a nonzero length fails here.
                                result = false;
                                branchFlags |= ValidateMappingsBranchFlags.PDIn_On_Byte_0;
                                PortsDetectedOnByteZeroPDIn.Add(item.PortNumber);
                            }
                        }
                        else
                        {
                            result = false;
                            branchFlags |= ValidateMappingsBranchFlags.PDIn_Exceeds_Maximum_Offset;
                            PortsDetectedOutofMaxRangeError1.Add(item.PortNumber);
                            // Only the first out-of-range byte is needed to report the port, and
                            // the remaining bytes would all be out of range too.
                            break;
                        }
                    }
                }
                else
                {
                    // *************  ONLY PQI DISABLED MODE *************
                    // no offset + occupied byte 0 case
                    for (int j = item.InputOffset; j < (item.InputOffset + item.InputLength); j++)
                    {
                        // Same rules as the PQI branch, but without the extra frame count byte.
                        // For example, an EtherCat port with offset 60 and length 4 passes here
                        // (bytes 60..63) but fails in PQI mode (bytes 60..64).
                        if (j <= 63)
                        {
                            if (j >= 1)
                            {
                                _inputBytesMultiSet[j].Add(item.PortNumber);
                            }
                            else
                            {
                                result = false;
                                branchFlags |= ValidateMappingsBranchFlags.PDIn_On_Byte_0;
                                PortsDetectedOnByteZeroPDIn.Add(item.PortNumber);
                            }
                        }
                        else
                        {
                            result = false;
                            branchFlags |= ValidateMappingsBranchFlags.PDIn_Exceeds_Maximum_Offset;
                            PortsDetectedOutofMaxRangeError1.Add(item.PortNumber);
                            break;
                        }
                    }
                }

                // fill in / fake the output
                for (int j = item.OutputOffset; j < (item.OutputOffset + item.OutputLength); j++)
                {
                    // the maximum stream (container) bytes is the 63
                    if (j <= 63)
                    {
                        // Output accepts bytes 0..63. Anything past 63 fails with its own flag and
                        // stops this port's output scan.
                        _outputBytesMultiSet[j].Add(item.PortNumber);
                    }
                    else
                    {
                        result = false;
                        branchFlags |= ValidateMappingsBranchFlags.PDOut_Exceeds_Maximum_Offset;
                        PortsDetectedOutofMaxRangeError2.Add(item.PortNumber);
                        break;
                    }
                }
            }

            // Range messages are written before overlap messages, in a fixed order: byte 0, input
            // maximum, then output maximum.
            if (branchFlags.HasFlag(ValidateMappingsBranchFlags.PDIn_On_Byte_0))
            {
                portNumbersDisplay = string.Join(", ", PortsDetectedOnByteZeroPDIn);
                // The number 1 printed here is the lowest allowed input offset.
                msg += string.Format("PDIn for port(s): '{0}' exceeds the minimum offset: '{1}'", portNumbersDisplay, 1) + Environment.NewLine;
            }
            if (branchFlags.HasFlag(ValidateMappingsBranchFlags.PDIn_Exceeds_Maximum_Offset))
            {
                portNumbersDisplay = string.Join(", ", PortsDetectedOutofMaxRangeError1);
                msg += string.Format("PDIn for port(s): '{0}' exceeds the maximum offset: '{1}'", portNumbersDisplay, 63) + Environment.NewLine;
            }
            if (branchFlags.HasFlag(ValidateMappingsBranchFlags.PDOut_Exceeds_Maximum_Offset))
            {
                portNumbersDisplay = string.Join(", ", PortsDetectedOutofMaxRangeError2);
                msg += string.Format("PDOut for port(s): '{0}' exceeds the maximum offset: '{1}'", portNumbersDisplay, 63) + Environment.NewLine;
            }

            // Overlap checking.
            for (int i = 0; i < 64; i++)
            {
                // Overlaps are only counted over bytes that passed the range checks, because
                // rejected bytes were never added to the multisets.
                if (_inputBytesMultiSet[i].Count > 1)
                {
                    result = false;
                    branchFlags |= ValidateMappingsBranchFlags.PDIn_Overlap;
                    string portDisplay = string.Join(", ", _inputBytesMultiSet[i]);
                    InputOverlaps.Add(portDisplay);
                }
                if (_outputBytesMultiSet[i].Count > 1)
                {
                    result = false;
                    branchFlags |= ValidateMappingsBranchFlags.PDOut_Overlap;
                    string portDisplay = string.Join(", ", _outputBytesMultiSet[i]);
                    OutputOverlaps.Add(portDisplay);
                }
            }

            // colorize the stream rectangles
            ColorizeStreamRectangles();

            // Overlap lines come after the range lines and appear once per distinct port list.
            // Each line ends with a newline, so the caller can show msg as is.
            foreach (var item in InputOverlaps)
            {
                msg += String.Format("PDIn overlaps for port series: '{0}'", item) + Environment.NewLine;
            }
            foreach (var item in OutputOverlaps)
            {
                msg += String.Format("PDOut overlaps for port series: '{0}'", item) + Environment.NewLine;
            }

            // False if any range or overlap rule failed. branchFlags then holds every failed rule
            // combined with OR.
            return result;
        }

        /// <summary>
        /// Unsubscribes all PortMappings from PropertyChanged before the main portMappings collections clears
        /// and eccording to arrive from the device new PortMappingsObject will be added for them will be added to the subscription
        /// </summary>
        private void UnsubscribePortMappingsFromPropertyChanged()
        {
            // Must run before PortMappings is cleared, because items removed while still
            // subscribed would keep triggering recalculation of this view model.
            foreach (var item in PortMappings)
            {
                item.PropertyChanged -= PortMappingViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Subscribes all PropertyChanged from PortMappings after the main PortMappings collections clears
        /// and ader arrive from the device the new PortMappings added for them will be added to the subscription
        /// </summary>
        private void SubscribePortMappingsFromPropertyChanged()
        {
            foreach (var item in PortMappings)
            {
                // Subscribes the items that are in the collection now. Items added later, for
                // example by SetSettings, are not covered by this call.
                item.PropertyChanged += PortMappingViewModel_PropertyChanged;
            }
        }


        /// <summary>
        /// Invokes when a changed in the portmapping collection occures.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the Property changed </param>
        private void PortMappingViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any subscribed port rebuilds the whole layout. The sender and
            // property name are not used.
            CalculateStreamAndColorize();
        }

        #region INTERFACE
        /// <summary>
        /// Initialises the PortMappings based on the connected device.
        /// </summary>
        /// <param name="numberOfPorts">The number of the ports of the device</param>
        public void InitializeProcessDataMappings(byte numberOfPorts)
        {
            // Invoke blocks until the UI thread has finished rebuilding, so the collection and the
            // layout are complete when this method returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UnsubscribePortMappingsFromPropertyChanged();

                // Clear the collection before adding new items
                PortMappings.Clear();
                // Ports are numbered from 1 and get default mapping values. Passing 0 leaves the
                // collection empty, and every input rectangle except byte 0 then shows as
                // unoccupied.
                for (byte i = 1; i <= numberOfPorts; i++)
                {
                    PortMappingViewModel newObject = new PortMappingViewModel();
                    newObject.PortNumber = i; 
                    PortMappings.Add(newObject);
                }

                // The subscription is made before recalculating, so later edits to these new items
                // also update the layout.
                SubscribePortMappingsFromPropertyChanged();
                CalculateStreamAndColorize();
            } );
        }

        /// <summary>
        /// PortModeChanged service
        /// </summary>
        /// <param name="portNumber">the port number</param>
        /// <param name="portMode">the target portmode</param>
        public void PortModeChanged(byte portNumber, PortMode portMode)
        {
            // Only the first port with that number whose mode actually differs gets updated. An
            // unknown port number or an unchanged mode causes no recalculation.
            bool stateChanged = false;

            foreach (var item in PortMappings)
            {
                if (item.PortNumber == portNumber && item.PortMode != portMode)
                {
                    stateChanged = true;
                    item.PortMode = portMode;
                    break;
                }
            }

            // The recalculation is queued on the UI thread and runs after this method returns, so
            // the layout is briefly out of date in the meantime.
            if (stateChanged) // Use BeginInvoke to dispatch the action asynchronously, this method is called from an event
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CalculateStreamAndColorize();
                }));
            }
        }

        /// <summary>
        /// GetSettings service
        /// </summary>
        /// <returns></returns>
        public Setting_t GetSettings()
        {
            // Saved shape: a "ProcessData" setting with "pqi" and "toggleBitInterval" attributes,
            // plus one "PortMapping" sub-setting per port. SetSettings reads back this same shape,
            // and port mode is not part of it.
            Setting_t processDataSetting = new Setting_t("ProcessData");
            processDataSetting.Attributes.Add(new Attribute_t("pqi", IsPQIEnabled.ToString()));
            processDataSetting.Attributes.Add(new Attribute_t("toggleBitInterval", ToggleBitInterval.ToString()));

            // With no ports, only the two top-level attributes are written.
            if (PortMappings.Count > 0)
            { 
                foreach (var item in PortMappings)
                {
                    // Each value is written with ToString and read back by SetSettings with
                    // byte.Parse, so every value must stay within 0..255.
                    Setting_t portMappingSetting = new Setting_t("PortMapping");
                    portMappingSetting.Attributes.Add(new Attribute_t("port", item.PortNumber.ToString()));
                    portMappingSetting.Attributes.Add(new Attribute_t("inputOffset", item.InputOffset.ToString()));
                    portMappingSetting.Attributes.Add(new Attribute_t("inputLength", item.InputLength.ToString()));
                    portMappingSetting.Attributes.Add(new Attribute_t("outputOffset", item.OutputOffset.ToString()));
                    portMappingSetting.Attributes.Add(new Attribute_t("outputLength", item.OutputLength.ToString()));

                    processDataSetting.SubSettings.Add(portMappingSetting);
                }
            }

            return processDataSetting;
        }

        /// <summary>
        /// SetSettings service
        /// </summary>
        /// <param name="settings">the Settings</param>
        public void SetSettings(Setting_t settings)
        {
            // A null setting or one with another name is ignored, and IsConfigured stays
            // unchanged.
            if (settings == null)
            {
                return;
            }
            if (!settings.Name.Equals("ProcessData"))
            {
                return;
            }
            try
            {
                // Set before any value is applied. If something throws later, the catch block
                // turns it back to false.
                _isConfigured = true;

                var pqi = settings.Attributes.Find(attr => attr.Name.Equals("pqi"));
                if (pqi != null)
                {
                    // Goes through the property, so a changed mode also rebuilds the stream
                    // layout. bool.Parse throws on any text other than true or false, and that
                    // throw ends the restore in the catch block.
                    IsPQIEnabled = bool.Parse(pqi.Value);
                }
                var toggleBit = settings.Attributes.Find(attr => attr.Name.Equals("toggleBitInterval"));
                if (toggleBit != null)
                {
                    // Goes through the property, so a stored value outside 1..10000 is ignored and
                    // the current interval stays.
                    ToggleBitInterval = uint.Parse(toggleBit.Value);
                }

                foreach (var item in settings.SubSettings)
                {
                    if (item.Name.Equals("PortMapping"))
                    {
                        var port = item.Attributes.Find(attr => attr.Name.Equals("port"));
                        var inputOffset = item.Attributes.Find(attr => attr.Name.Equals("inputOffset"));
                        var inputLength = item.Attributes.Find(attr => attr.Name.Equals("inputLength"));
                        var outputOffset = item.Attributes.Find(attr => attr.Name.Equals("outputOffset"));
                        var outputLength = item.Attributes.Find(attr => attr.Name.Equals("outputLength"));

                        // If any of the five attributes is missing, Find returns null and reading
                        // .Value throws. A number over 255 or other non-numeric text makes
                        // byte.Parse throw. Ports applied before the bad entry keep their new
                        // values.
                        byte portNum = byte.Parse(port.Value);
                        byte inputOffsetValue = byte.Parse(inputOffset.Value);
                        byte inputLengthValue = byte.Parse(inputLength.Value);
                        byte outputOffsetValue = byte.Parse(outputOffset.Value);
                        byte outputLengthValue = byte.Parse(outputLength.Value);

                        // Known ports are updated in place. Their subscription stays, so each
                        // property set may also trigger recalculation.
                        PortMappingViewModel match = PortMappings.FirstOrDefault(x => x.PortNumber == portNum);
                        if (match != null)
                        {
                            match.InputOffset = inputOffsetValue;
                            match.InputLength = inputLengthValue;
                            match.OutputOffset = outputOffsetValue;
                            match.OutputLength = outputLengthValue;
                        }
                        else
                        {
                            // A port number that is not in the collection gets a new entry. These
                            // entries are not subscribed to PropertyChanged at this point.
                            PortMappingViewModel newPortMappingVM = new PortMappingViewModel();
                            newPortMappingVM.PortNumber = portNum;
                            newPortMappingVM.InputOffset = inputOffsetValue;
                            newPortMappingVM.InputLength = inputLengthValue;
                            newPortMappingVM.OutputOffset = outputOffsetValue;
                            newPortMappingVM.OutputLength = outputLengthValue;

                            PortMappings.Add(newPortMappingVM);
                        }
                    }
                }

                // One final rebuild, so the layout reflects every restored port, including the
                // newly added ones.
                CalculateStreamAndColorize();
            }
            catch (Exception exception)
            {
                // A failed restore does not count as configured, even though some values may
                // already have changed.
                _isConfigured = false;
                PluginMain.ApplicationMessageLogger.LogError($"Restoring the saved Mapping settings failed, error message: {exception.Message}.");
            }
        }

        /// <summary>
        /// ReadProcessDataConfiguration execute
        /// </summary>
        public void ReadProcessDataConfiguration()
        {
            // Reads go into local variables only. The bound properties and PortMappings are not
            // changed here; this method only sets the comparison snapshot.
            bool isPQIEnabled = false;
            uint tbInterval = DefaultToggleBitInterval;
            List<PortMappingViewModel> portMappings = new List<PortMappingViewModel>();
            Result_t result = Result_t.GeneralErrorResult;
            try
            {
                bool wasThereNotSuccessResult = false;
                string msgBoxText = string.Empty;

                // Each failed call is recorded and the reading goes on, so a single log entry can
                // list every failure.
                result = ExtendedApi.IsPQIEnabled(out isPQIEnabled);
                if (result != Result_t.SuccessResult)
                {
                    wasThereNotSuccessResult = true;
                    msgBoxText +=
                        $"The '{nameof(ReadProcessDataConfiguration)}' service returned with negative result during" +
                        $" the call of '{nameof(ExtendedApi.IsPQIEnabled)}' with the following result: {result.ServiceResult}." +
                        Environment.NewLine;
                }

                result = ExtendedApi.GetToggleBitInterval(out tbInterval);
                if (result != Result_t.SuccessResult)
                {
                    wasThereNotSuccessResult = true;
                    msgBoxText +=
                        $"The '{nameof(ReadProcessDataConfiguration)}' service querying 'Toggle Bit Interval' returned with " +
                        $"negative result: {result.ServiceResult}." +
                        Environment.NewLine;
                }

                // read all mappings
                // NOTE: ports are numbered from 1
                for (byte portNumber = 1; portNumber <= PortMappings.Count; portNumber++)
                {
                    // The loop runs once per existing entry, for ports 1..Count. This assumes
                    // PortMappings holds ports numbered in order starting at 1.
                    byte offsetIn;
                    byte lengthIn;
                    byte offsetOut;
                    byte lengthOut;
                    // When this call fails, the out values are still used to build the entry
                    // below. Because of the failure, though, no snapshot is stored.
                    result = ExtendedApi.GetPortMapping(portNumber, out offsetIn, out lengthIn, out offsetOut, out lengthOut);
                    if (result != Result_t.SuccessResult)
                    {
                        wasThereNotSuccessResult = true;
                        msgBoxText +=
                            $"The '{nameof(ReadProcessDataConfiguration)}' service for port number: '{portNumber}' returned with " +
                            $"negative result: {result.ServiceResult} during the call of '{nameof(ExtendedApi.GetPortMapping)}'." +
                            Environment.NewLine;
                    }

                    // New objects are created instead of the bound ones, so the snapshot is not
                    // changed when the user edits the UI.
                    PortMappingViewModel tmp_portMapping = new PortMappingViewModel()
                    {
                        PortNumber = portNumber,
                        InputOffset = offsetIn,
                        InputLength = lengthIn,
                        OutputOffset = offsetOut,
                        OutputLength = lengthOut
                    };

                    // get the port mode for one port
                    PortConfiguration_t portConfiguration;
                    // A failed port configuration read is not counted as an error. The port simply
                    // keeps its default PortMode in the snapshot.
                    result = ExtendedApi.GetPortConfiguration(portNumber, out portConfiguration);
                    if (result == Result_t.SuccessResult)
                    {
                        tmp_portMapping.PortMode = portConfiguration.PortMode;
                    }

                    portMappings.Add(tmp_portMapping);
                }

                // A snapshot is stored only after a complete, error-free read. Otherwise,
                // _initValues keeps whatever value it had before.
                if (wasThereNotSuccessResult)
                {
                    PluginMain.ApplicationMessageLogger.LogError(msgBoxText);
                }
                else
                {
                    // After this, IsConfigurationActual compares against these values until the
                    // next successful read.
                    _initValues = new ProcessDataMappingInitValues(isPQIEnabled, tbInterval, portMappings);
                }
            }
            catch (Exception exception)
            {
                PluginMain.ApplicationMessageLogger.LogError(
                    $"Not handled exception occurred while initializing the process data mappings, error message is: {exception.Message}.");
            }
            finally
            {
                // This runs even when reading failed or threw, so the next InitializeProcessData
                // reads from the device again.
                _updateNeeded = false;
            }
        }


        /// <summary>
        /// ApplyProcessDataConfiguration service
        /// </summary> 
        public Result_t ApplyProcessDataConfiguration()
        {
            // This value is returned unchanged whenever nothing is sent, which covers both an
            // unchanged configuration and failed validation.
            Result_t result = Result_t.GeneralErrorResult;
            // If the current state equals the last read snapshot, nothing is validated or written.
            if (!IsConfigurationActual)
            {
                string msgText = string.Empty;
                ValidateMappingsBranchFlags validateMappingsBranchFlags;
                // Validation also repaints the stream rectangles. An invalid mapping is only
                // logged, and nothing is sent to the device.
                if (!ValidateMappings(out msgText, out validateMappingsBranchFlags))
                {
                    PluginMain.ApplicationMessageLogger.LogError(
                        string.Format("The current mapping values are invalid. Error message: {0}.", msgText));
                    
                }
                else
                {
                    // SendConfiguration returns at the first step that fails, so the device may
                    // already hold some of the new values.
                    result = SendConfiguration();
                    if (result != Result_t.SuccessResult)
                    {
                        try
                        {
                            // Cancel is sent for any failed result, including a failed Start,
                            // which ends the parameter session opened by Start. Its own failure or
                            // exception is only logged.
                            Result_t cancelResult = ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Cancel);
                            if (cancelResult != Result_t.SuccessResult)
                            {
                                PluginMain.ApplicationMessageLogger.LogError(
                                    $"Could not execute the 'Cancel' MasterParameterCmd, the service result is: {cancelResult.ServiceResult.ToString()}");
                            }
                        }
                        catch (Exception exception)
                        {
                            PluginMain.ApplicationMessageLogger.LogError(
                                $"Not handled exception occurred while configuring the Mapping, error message is: {exception.Message}.");
                        }
                    }
                    else
                    {
                        // Tells the next InitializeProcessData that the device now holds the local
                        // values, so it must not read them back and overwrite local state.
                        _updateNeeded = true;
                    }
                }
            }
            // Success is returned only when SendConfiguration succeeded. Otherwise the result is
            // the failing step's result, or GeneralErrorResult when nothing was sent.
            return result;
        }


        /// <summary>
        /// InitializeProcessData service
        /// </summary>
        public void InitializeProcessData()
        {
            // Runs only when the state differs from the snapshot. In the same way,
            // ButtonEnablerInstance is re-enabled in finally only on this path.
            if (!IsConfigurationActual)
            {
                List<PortMappingViewModel> mappings = new List<PortMappingViewModel>();
                try
                {
                    bool wasThereNotSuccessResult = false;
                    string msgBoxText = string.Empty;
                    Result_t result = Result_t.GeneralErrorResult;

                    // After a successful apply, the local PQI mode is kept as it is. Otherwise it
                    // is read from the device.
                    if (!_updateNeeded)
                    {
                        bool isPqiEnabled;
                        result = ExtendedApi.IsPQIEnabled(out isPqiEnabled);
                        if (result == Result_t.SuccessResult)
                        {
                            // Setting the property rebuilds the stream layout. When offline, a
                            // changed mode also sets IsConfigured.
                            IsPQIEnabled = isPqiEnabled;
                        }
                        else
                        {
                            wasThereNotSuccessResult = true;
                            msgBoxText +=
                                $"The '{nameof(InitializeProcessData)}' service returned with negative result during" +
                                $" the call of '{nameof(ExtendedApi.IsPQIEnabled)}' with the following result: {result.ServiceResult}." +
                                Environment.NewLine;
                        }
                    }

                    if (!_updateNeeded)
                    {
                        uint tbInterval;
                        result = ExtendedApi.GetToggleBitInterval(out tbInterval);
                        if (result != Result_t.SuccessResult)
                        {
                            wasThereNotSuccessResult = true;
                            msgBoxText +=
                                $"The '{nameof(InitializeProcessData)}' service querying 'Toggle Bit Interval' returned with " +
                                $"negative result: {result.ServiceResult}." +
                                Environment.NewLine;
                        }
                        else
                        {
                            // Goes through the range-checked property, so a device value outside
                            // 1..10000 is ignored.
                            ToggleBitInterval = tbInterval;
                        }
                    }

                    // New entries are built for ports i + 1, which assumes the entry at index i
                    // has port number i + 1.
                    for (byte i = 0; i < PortMappings.Count; i++)
                    {
                        // The local values are the starting point. They are replaced only when the
                        // device read below runs, and they stay when _updateNeeded is true.
                        byte offsetIn = PortMappings[i].InputOffset;
                        byte lengthIn = PortMappings[i].InputLength;
                        byte offsetOut = PortMappings[i].OutputOffset;
                        byte lengthOut = PortMappings[i].OutputLength;

                        if (!_updateNeeded)
                        {
                            // The out arguments are overwritten even when the call fails. A
                            // failure marks the whole read as failed.
                            result = ExtendedApi.GetPortMapping((byte)(i + 1), out offsetIn, out lengthIn, out offsetOut, out lengthOut);
                            if (result != Result_t.SuccessResult)
                            {
                                wasThereNotSuccessResult = true;
                                msgBoxText +=
                                    $"The '{nameof(InitializeProcessData)}' service for port number: '{i + 1}' returned with " +
                                    $"negative result: {result.ServiceResult} during the call of '{nameof(ExtendedApi.GetPortMapping)}'." +
                                    Environment.NewLine;
                            }
                        }

                        PortMappingViewModel tmp_portMapping = new PortMappingViewModel()
                        {
                            PortNumber = (byte)(i + 1),
                            InputOffset = offsetIn,
                            InputLength = lengthIn,
                            OutputOffset = offsetOut,
                            OutputLength = lengthOut
                        };

                        // get the port mode for one port
                        PortConfiguration_t portConfiguration;
                        // Port mode is read from the device even when _updateNeeded is true, and a
                        // failure keeps the default mode without being treated as an error.
                        result = ExtendedApi.GetPortConfiguration(tmp_portMapping.PortNumber, out portConfiguration);
                        if (result == Result_t.SuccessResult)
                        {
                            tmp_portMapping.PortMode = portConfiguration.PortMode;
                        }

                        mappings.Add(tmp_portMapping);                        
                    }

                    // On any failed read, the mappings are reset to defaults for the same number
                    // of ports instead of showing partial data.
                    if (wasThereNotSuccessResult)
                    {
                        // This reset runs synchronously on the UI thread through
                        // InitializeProcessDataMappings.
                        InitializeProcessDataMappings((byte)PortMappings.Count);
                        PluginMain.ApplicationMessageLogger.LogError(msgBoxText);
                    }
                    else
                    {
                        // The collection swap is queued on the UI thread. The built list is only
                        // handed to that queued action, and this method returns before the swap
                        // happens.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UnsubscribePortMappingsFromPropertyChanged();

                            PortMappings.Clear();
                            foreach (var item in mappings)
                            {                                
                                PortMappings.Add(item);
                            }
                            // The layout is rebuilt before the new items are subscribed.
                            // Subscribing must happen after the Clear and Add, because only the
                            // new items need the handler.
                            CalculateStreamAndColorize();
                            SubscribePortMappingsFromPropertyChanged();
                        }));
                    }
                }
                catch (Exception exception)
                {
                    // An exception has the same effect as a failed read: default mappings for the
                    // current port count.
                    InitializeProcessDataMappings((byte)PortMappings.Count);
                    PluginMain.ApplicationMessageLogger.LogError(
                        $"Not handled exception occurred while initializing the process data mappings, error message is: {exception.Message}.");
                }
                finally
                {
                    // Re-enables the UI actions. This only happens when the configuration was not
                    // actual, since otherwise the whole block is skipped.
                    ButtonEnablerInstance.IsActionAllowed = true;
                }
            }
        }

        internal Result_t SendConfiguration()
        {
            // Each step returns at the first failure, so the caller gets that step's result. Later
            // steps are never attempted.
            Result_t result = Result_t.GeneralErrorResult;
            try
            {
                // Start opens the device parameter session. Every write below relies on it, and
                // only Finish completes it.
                result = ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Start);
                if (result != Result_t.SuccessResult)
                {
                    PluginMain.ApplicationMessageLogger.LogError(
                        $"Could not execute the 'Start' MasterParameterCmd, the service result is: {result.ServiceResult.ToString()}");
                    return result;
                }

                // IsPQIEnabled
                if (IsPQIEnabled)
                {
                    // The device PQI mode is set to match the local flag before the mappings are
                    // written.
                    result = ExtendedApi.EnablePQI();
                }
                else
                {
                    result = ExtendedApi.DisablePQI();
                }

                if (result != Result_t.SuccessResult)
                {
                    PluginMain.ApplicationMessageLogger.LogError(
                        string.Format("The ApplyProcessDataConfiguration's SwitchPQIMode service returned with negative result: {0}.", result.ServiceResult));
                    return result;
                }

                // ToggleBitInterval
                result = ExtendedApi.SetToggleBitInterval(ToggleBitInterval);
                if (result != Result_t.SuccessResult)
                {
                    PluginMain.ApplicationMessageLogger.LogError(
                        string.Format("The ApplyProcessDataConfiguration's SetToggleBitInterval service returned with negative result: {0}.", result.ServiceResult));
                    return result;
                }

                // PortMappings
                foreach (var item in PortMappings)
                {
                    // SetPortMapping
                    result = ExtendedApi.SetPortMapping(item.PortNumber, item.InputOffset, item.InputLength, item.OutputOffset, item.OutputLength);
                    if (result != Result_t.SuccessResult)
                    {
                        PluginMain.ApplicationMessageLogger.LogError(
                            string.Format("The ApplyProcessDataConfiguration's SetPortMapping service for port: {0} returned with negative result: {1}.", item.PortNumber, result.ServiceResult));
                        return result;
                    }
                }

                // ParameterCmdFinish
                result = ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Finish);
                if (result != Result_t.SuccessResult)
                {
                    PluginMain.ApplicationMessageLogger.LogError(
                        $"Could not execute the 'Finish' MasterParameterCmd, the service result is: {result.ServiceResult.ToString()}");
                    return result;
                }

            }
            catch (Exception exception)
            {
                result = Result_t.GeneralErrorResult;
                PluginMain.ApplicationMessageLogger.LogError(
                    $"Not handled exception occurred while configuring the Mapping, error message is: {exception.Message}.");
            }
            finally
            {
                // Runs on every outcome, including early returns and exceptions. After any send
                // attempt, the model stops counting as configured.
                _isConfigured = false;
            }
            // Reached only after Finish succeeded or after an exception. Every other failure has
            // already returned.
            return result;
        }

        internal async Task RefreshPortMappingsFunctionBody()
        {
            try
            {
                // Blocks the Refresh and Set commands through CanFunctionExecute until the finally
                // block below runs.
                ButtonEnablerInstance.IsActionAllowed = false;

                string msgBoxText = string.Empty;
                bool wasThereNotSuccessResult = false;
                bool isPQIEnabled = false;
                UInt32 toggleBitInterval = 0;

                // Each device call runs on the thread pool and is awaited, which keeps the UI
                // responsive. When started from the UI thread, the property updates after each
                // await happen back on that thread.
                var result = await Task.Run(() => ExtendedApi.IsPQIEnabled(out isPQIEnabled));
                if (result != Result_t.SuccessResult)
                {
                    wasThereNotSuccessResult = true;
                    msgBoxText +=
                        $"The '{nameof(RefreshPortMappings)}' service querying 'IsPQIEnabled' returned with " +
                        $"negative result: {result.ServiceResult}." +
                        Environment.NewLine;
                }
                else
                {
                    // A failed read keeps the current mode. A successful read rebuilds the layout
                    // through the setter.
                    IsPQIEnabled = isPQIEnabled;
                }

                var result2 = await Task.Run(() => ExtendedApi.GetToggleBitInterval(out toggleBitInterval));
                if (result2 != Result_t.SuccessResult)
                {
                    wasThereNotSuccessResult = true;
                    msgBoxText +=
                        $"The '{nameof(RefreshPortMappings)}' service querying 'Toggle Bit Interval' returned with " +
                        $"negative result: {result2.ServiceResult}." +
                        Environment.NewLine;
                }
                else
                {
                    // Starts at 0 because a captured variable passed as out inside the lambda must
                    // be definitely assigned. The setter also ignores 0 and any other out-of-range
                    // result.
                    ToggleBitInterval = toggleBitInterval;
                }

                foreach (var PortMappingVM_Item in PortMappings)
                {
                    // These starting values are needed for definite assignment, since the out
                    // arguments are written inside the lambda. On failure they are never applied.
                    byte offsetIn = 1, lengthIn = 0, offsetOut = 0, lengthOut = 0;
                    var result3 = await Task.Run(() => ExtendedApi.GetPortMapping(PortMappingVM_Item.PortNumber, out offsetIn, out lengthIn, out offsetOut, out lengthOut));
                    if (result3 != Result_t.SuccessResult)
                    {
                        wasThereNotSuccessResult = true;
                        msgBoxText +=
                            $"The '{nameof(RefreshPortMappings)}' service for portnumber: '{PortMappingVM_Item.PortNumber}' returned with " +
                            $"negative result: {result3.ServiceResult}." +
                            Environment.NewLine;
                    }
                    else
                    {
                        // Only ports whose read succeeded are updated, so a failed port keeps its
                        // previous mapping in the UI.
                        PortMappingVM_Item.InputOffset = offsetIn;
                        PortMappingVM_Item.InputLength = lengthIn;
                        PortMappingVM_Item.OutputOffset = offsetOut;
                        PortMappingVM_Item.OutputLength = lengthOut;
                    }
                }

                // All failures are collected and shown together in one message, after every port
                // was tried.
                if (wasThereNotSuccessResult)
                {
                    LoggerInstance.LogMessage(msgBoxText, "Error");
                }
            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage(
                    $"An error occurred during the execution of '{nameof(RefreshPortMappings)}'" +
                    $" service. Error message: " + ex.Message + ".", "Error");
            }
            finally
            {
                // Re-enabled on every path, including exceptions.
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        internal async Task SetMappingsFunctionBody()
        {
            try
            {
                // Validation runs before anything is sent, and it also repaints the stream. The
                // early return below still reaches the finally block and re-enables actions.
                ButtonEnablerInstance.IsActionAllowed = false;

                string msgBoxText = string.Empty;
                ValidateMappingsBranchFlags validateMappingsBranchFlags;
                // msgBoxText is empty whenever validation passes, so later per-port failure text
                // starts from nothing.
                if (!ValidateMappings(out msgBoxText, out validateMappingsBranchFlags))
                {
                    LoggerInstance.LogMessage(msgBoxText, "Error", validateMappingsBranchFlags);
                    // The branch flags are passed to the logger along with the message. No device
                    // call has been made at this point.
                    return;
                }

                bool wasThereNotSuccessResult = false;
                // If Start fails, the whole write block below is skipped, so no Cancel is sent for
                // a session that never opened.
                var result = await Task.Run(() => ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Start));
                if (result != Result_t.SuccessResult)
                {
                    LoggerInstance.LogMessage(
                        $"The 'ParameterCmdStart' service returned with negative result: {result.ServiceResult}.", 
                        "Error");
                    wasThereNotSuccessResult = true;
                }

                // The steps below run in a fixed order and each runs only if the ones before it
                // succeeded: PQI mode, toggle interval, port mappings, Finish.
                if (!wasThereNotSuccessResult)
                {
                    // The device mode is set from the local flag. Nothing is read back here.
                    if (IsPQIEnabled)
                    {
                        var result2 = await Task.Run(() => ExtendedApi.EnablePQI());
                        result = result2;
                    }
                    else
                    {
                        var result3 = await Task.Run(() => ExtendedApi.DisablePQI());
                        result = result3;
                    }

                    if (result != Result_t.SuccessResult)
                    {
                        wasThereNotSuccessResult = true;
                        LoggerInstance.LogMessage(
                            $"The 'SwitchPQIMode' service returned with negative result: {result.ServiceResult}.",
                            "Error");
                    }

                    if (!wasThereNotSuccessResult)
                    {
                        // ToggleBitInterval is read inside the lambda on a worker thread, so it
                        // takes the value current at the moment the call runs.
                        var result4 = await Task.Run(() => ExtendedApi.SetToggleBitInterval(ToggleBitInterval));
                        result = result4;
                        if (result != Result_t.SuccessResult)
                        {
                            wasThereNotSuccessResult = true;
                            LoggerInstance.LogMessage(
                                $"The '{nameof(ExtendedApi.SetToggleBitInterval)}' service returned with negative result: {result.ServiceResult}.",
                                "Error");
                        }
                    }

                    if (!wasThereNotSuccessResult)
                    {
                        // Ports are written one by one in collection order, and writing stops at
                        // the first failure. Ports written before that are not rolled back apart
                        // from the Cancel below.
                        foreach (var PortMappingVM_Item in PortMappings)
                        {
                            var result5 = await Task.Run(() => ExtendedApi.SetPortMapping(
                                PortMappingVM_Item.PortNumber,
                                PortMappingVM_Item.InputOffset,
                                PortMappingVM_Item.InputLength,
                                PortMappingVM_Item.OutputOffset,
                                PortMappingVM_Item.OutputLength));

                            result = result5;

                            if (result != Result_t.SuccessResult)
                            {
                                wasThereNotSuccessResult = true;
                                msgBoxText +=
                                    $"The '{nameof(RefreshPortMappings)}' service for port number: '{PortMappingVM_Item.PortNumber}' returned with " +
                                    $"negative result: {result.ServiceResult}." +
                                    Environment.NewLine;
                                // Only the first failing port is reported, because the loop stops
                                // there.
                                break;
                            }
                        }

                        // When every port was written, Finish closes the session. If Finish fails,
                        // it is only logged and no Cancel follows.
                        if (wasThereNotSuccessResult)
                        {
                            LoggerInstance.LogMessage(msgBoxText, "Error");
                        }
                        else
                        {
                            // all port mappings VM are succesfully sent towards the device
                            var result6 = await Task.Run(() => ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Finish));

                            // A failed Finish does not set wasThereNotSuccessResult, so the Cancel
                            // block below does not run for it.
                            result = result6;
                            if (result != Result_t.SuccessResult)
                            {
                                LoggerInstance.LogMessage(
                                    $"The 'SetMappings_ParameterCmdFinish' service returned with negative result: {result.ServiceResult}.",
                                    "Error");
                            }
                        }
                    }

                    // Cancel is sent only when the PQI, interval or a port write failed after a
                    // successful Start.
                    if (wasThereNotSuccessResult)
                    {
                        var result7 = await Task.Run(() => ExtendedApi.MasterParameterCmd((byte)MasterParameterCmd_t.Cancel));
                        result = result7;
                        if (result != Result_t.SuccessResult)
                        {
                            LoggerInstance.LogMessage(
                                $"The 'SetMappings_ParameterCmdCancel' service returned with negative result: {result.ServiceResult}.",
                                "Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage(
                    $"An error occurred during the execution of '{nameof(SetMappings)}'" +
                    $" service. Error message: " + ex.Message + ".", "Error");
            }
            finally
            {
                // Re-enabled on every path, including a failed validation and exceptions.
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }

        internal void SwitchPQIModeFunctionBody()
        {
            try
            {
                // Unlike the two async bodies, every device call here runs on the calling thread.
                ButtonEnablerInstance.IsActionAllowed = false;

                // 1. call DisDDC / EnableDDC service
                Result_t result;
                // Asks the device for the opposite of the current local mode, so the local flag
                // picks the direction.
                if (IsPQIEnabled)
                {
                    result = ExtendedApi.DisablePQI();
                }
                else
                {
                    result = ExtendedApi.EnablePQI();
                }

                if (result != Result_t.SuccessResult)
                {
                    LoggerInstance.LogMessage(
                        $"The 'SwitchPQIMode' service returned with negative result: {result.ServiceResult}.", 
                        "Error");
                }
                else
                {
                    // 2. get the current PDC state
                    bool isPDC;
                    // The mode is read back instead of being trusted from the switch call, so the
                    // local flag only changes to what the device actually reports.
                    result = ExtendedApi.IsPQIEnabled(out isPDC);
                    if (result != Result_t.SuccessResult)
                    {
                        LoggerInstance.LogMessage(
                            $"The 'SwitchPQIMode' service returned with negative result during" +
                            $" the call of '{nameof(ExtendedApi.IsPQIEnabled)}' with the following result: {result.ServiceResult}.",
                            "Error");
                    }
                    else
                    {
                        // 3. set the new IsDDC value if the value changed
                        if (isPDC != IsPQIEnabled)
                        {
                            // Setting the property rebuilds the layout. When offline, it also
                            // marks the model as configured.
                            IsPQIEnabled = isPDC;
                        }
                        else
                        {
                            // The device reports the old mode even though the switch call
                            // succeeded. The message names the mode that was expected: if
                            // IsPQIEnabled is still false, the expected mode is Enabled.
                            LoggerInstance.LogMessage(
                                $"The 'SwitchPQIMode' service failed to set PQI mode to the expected value:" +
                                $" '{(!IsPQIEnabled ? "Enabled" : "Disabled")}'.",
                                "Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInstance.LogMessage(
                    $"An error occurred during the execution of 'SwitchPQIMode'" +
                    $" service. Error message: " + ex.Message + ".", "Error");
            }
            finally
            {
                ButtonEnablerInstance.IsActionAllowed = true;
            }
        }
        #endregion INTERFACE

        #region INTERNAL

        /// <summary>
        /// RefreshCommand
        /// </summary>
        public ICommand RefreshCommand
        {
            // Created on first access and reused afterwards. Both commands share the same
            // CanFunctionExecute gate.
            get { return _refreshCommand ?? (_refreshCommand = new RelayCommand(RefreshPortMappings, CanFunctionExecute)); }
        }

        /// <summary>
        /// SetCommand
        /// </summary>
        public ICommand SetCommand
        { get { return _setCommand ?? (_setCommand = new RelayCommand(SetMappings, CanFunctionExecute)); } }

        /// <summary>
        /// RefreshPortMappings
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private async Task RefreshPortMappings(object parameter)
        {
            // Thin adapter that gives RelayCommand the parameter-taking signature it needs. The
            // parameter is not used.
            await RefreshPortMappingsFunctionBody();
        }

        /// <summary>
        /// SetMappings
        /// </summary>
        /// <param name="parameter"></param>
        private async Task SetMappings(object parameter)
        {
            // Thin adapter with the same shape as RefreshPortMappings. The parameter is not used.
            await SetMappingsFunctionBody();
        }

        /// <summary>
        /// CanFunctionExecute
        /// </summary>
        /// <returns></returns>
        private bool CanFunctionExecute(object param)
        {
            // Both commands need a live device connection, and no other command body may be
            // running, which the body signals by clearing IsActionAllowed.
            return IsOnline && ButtonEnablerInstance.IsActionAllowed;
        }
        #endregion INTERNAL
    }
}
