/*
 * Exposes one IO-Link parameter reference for editing, turning the model's typed values into
 * strings and combo-box indices and parsing edits straight back into the wrapped model. Numbers
 * are shown in decimal or 0x-prefixed hexadecimal according to the user's number format setting,
 * and decimal or 0x input is accepted regardless of that setting. Picking a display format drives
 * other members: some formats reset unit code, gradient and offset, and the button format creates
 * the button that ButtonValue edits. Each setter raises change notifications for the properties
 * that depend on it, so bound views refresh together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable()]
    public sealed class ParameterRefViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// The wrapped model; every property reads and writes it directly, so edits take effect on
        /// it immediately and no separate copy is kept.
        /// </summary>
        private readonly IOLinkParameterRef_t _parameterRefModel;

        /// <summary>
        /// >Get the derive model of this ViewModel
        /// </summary>
        public IOLinkParameterRef_t ParameterReference
        {
            get { return _parameterRefModel; }
        }

        /// <summary>
        /// Gets and set the unique identification of the parameter.
        /// </summary>
        public string VariableId
        {
            get { return _parameterRefModel.VariableId; }
            set
            {
                // An empty id is rejected, so the model never gets an empty reference.
                if (string.IsNullOrEmpty(value))
                {
                    throw new NullReferenceException("The variable id is mandatory.");
                }

                // A notification is raised only on a real change.
                if (value != _parameterRefModel.VariableId)
                {
                    _parameterRefModel.VariableId = value;
                    OnPropertyChanged(nameof(VariableId));
                }
            }
        }

        /// <summary>
        /// Get and sets the subindex. Decimal or hexadecimal value (0x) hexadecimalvalues have to be provided must be provided.
        /// </summary>
        public string Subindex
        {
            get
            {
                // With a subindex of 31 the hexadecimal setting shows "0x1F" and the decimal
                // setting shows "31".
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hexadecimal)
                {
                    return string.Format("0x{0}", _parameterRefModel.Subindex.ToString("X"));
                }
                return _parameterRefModel.Subindex.ToString();
            }
            set
            {
                // Clearing the field resets the subindex to 0 without raising a notification.
                if (string.IsNullOrEmpty(value))
                {
                    _parameterRefModel.Subindex = 0;
                    return;
                }

                byte result = 0;
                var style = NumberStyles.Integer;

                // Only a lowercase "0x" prefix switches to hexadecimal parsing, and Replace
                // removes every "0x" in the text. For example, "0x1F" becomes "1F" and parses to
                // 31, while "0X1F" is parsed as a decimal integer and fails.
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", string.Empty);
                    style = NumberStyles.HexNumber;
                }

                // Anything outside 0..255, such as "256" or "0x100", fails the byte parse and
                // raises the FormatException below.
                if (byte.TryParse(value, style, CultureInfo.InvariantCulture, out result))
                {
                    _parameterRefModel.Subindex = result;
                    OnPropertyChanged(nameof(Subindex));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (8bit unsigned integer) number. For hexadecimal input use the 0x prefix.");
                }
            }
        }

        /// <summary>
        /// Gets and sets the access right restriction.
        /// </summary>
        public int AccessRightRestrictionSelectedIndex
        {
            get
            {
                // A missing or unrestricted restriction maps to index 0. A restricted one maps to
                // 1 or 2 when exactly one of Read and Write is set, and to 3 when ReadWrite is
                // set. Any other restricted combination also falls through to 0.
                if (_parameterRefModel.AccessRightRestriction != null && _parameterRefModel.AccessRightRestriction.IsRestricted)
                {
                    if (_parameterRefModel.AccessRightRestriction.Read && !_parameterRefModel.AccessRightRestriction.Write)
                    {
                        return 1; //Read
                    }
                    if (_parameterRefModel.AccessRightRestriction.Write && !_parameterRefModel.AccessRightRestriction.Read)
                    {
                        return 2; //Write
                    }
                    if (_parameterRefModel.AccessRightRestriction.ReadWrite)
                    {
                        return 3;
                    }
                }
                return 0; //No restriction
            }
            set
            {
                // The value is compared with the index computed from the model, so choosing the
                // entry already shown leaves the model and its restriction object alone.
                if (value == this.AccessRightRestrictionSelectedIndex)
                {
                    return;
                }

                // Indices 1, 2 and 3 create restrictions with the flag pairs (true, false),
                // (false, true) and (true, true). Index 0 and any out-of-range index remove the
                // restriction.
                switch (value)
                {
                    case 0:
                        _parameterRefModel.AccessRightRestriction = null;
                        break;
                    case 1:
                        _parameterRefModel.AccessRightRestriction = new AccessRightsRestriction_t(true, false);
                        break;
                    case 2:
                        _parameterRefModel.AccessRightRestriction = new AccessRightsRestriction_t(false, true);
                        break;
                    case 3:
                        _parameterRefModel.AccessRightRestriction = new AccessRightsRestriction_t(true, true);
                        break;
                    default:
                        _parameterRefModel.AccessRightRestriction = null;
                        break;
                }

                OnPropertyChanged(nameof(AccessRightRestrictionSelectedIndex));
            }
        }

        /// <summary>
        /// Gets and sets the display format.
        /// </summary>
        public int DisplatFormatSelectedIndex
        {
            get {

                // The combo box lists the display formats in the order of DisplayFormats_t (0 = Default, 14 = Button).
                if (_parameterRefModel.DisplayFormat != null)
                {
                    // The enum's numeric value is used as the combo-box index, and a missing
                    // display format counts as index 0.
                    return (int)_parameterRefModel.DisplayFormat.Format;
                }

                return 0;
            }
            set
            {
                if(value == this.DisplatFormatSelectedIndex)
                {
                    return;
                }

                // The index is cast straight to the enum, with no range check.
                DisplayFormats_t format = (DisplayFormats_t)value;
                // Default is stored as no display format at all, which the getters also read back
                // as Default.
                if (format == DisplayFormats_t.Default)
                {
                    _parameterRefModel.DisplayFormat = null;
                }
                else
                {
                    // For the button, binary and hexadecimal formats, these assignments go through
                    // the public setters. That clears the unit code, sets gradient to 1 and offset
                    // to 0, and raises their notifications.
                    if (format == DisplayFormats_t.Button || format == DisplayFormats_t.Bin || format == DisplayFormats_t.Hex)
                    {
                        this.UnitCode = string.Empty;
                        this.Gradient = "1";
                        this.Offset = "0";
                    }
                    // A new display format object replaces any existing one.
                    _parameterRefModel.DisplayFormat = new DisplayFormat_t() { Format = format };
                    if (format == DisplayFormats_t.Button)
                    {
                        // The button format needs a Button object, because ButtonValue
                        // dereferences it whenever IsButton is true.
                        _parameterRefModel.Button = new Button_t(string.Empty);
                    }
                }

                // IsButton and OffsetGradientEnabled are both derived from the display format, so
                // they are notified together with it.
                OnPropertyChanged(nameof(DisplatFormatSelectedIndex));
                OnPropertyChanged(nameof(IsButton));
                OnPropertyChanged(nameof(OffsetGradientEnabled));
            }
        }
        
        /// <summary>
        /// Get and sets the offset value which shall be used for the representation of OPC UA OffsetDatatypes.
        /// </summary>
        public string Offset
        {
            get { return _parameterRefModel.Offset.ToString(CultureInfo.InvariantCulture); }
            set
            {
                // An empty entry resets the offset to zero. The notification is raised whether or
                // not the value changed.
                if (string.IsNullOrEmpty(value))
                {
                    _parameterRefModel.Offset = decimal.Zero;
                }
                else if (this.Offset != value)
                {
                    // A comma is turned into a dot before the invariant parse, so "1,5" and "1.5"
                    // both give 1.5. Text that is not a number makes decimal.Parse throw.
                    _parameterRefModel.Offset = decimal.Parse(value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                OnPropertyChanged(nameof(Offset));
            }
        }

        /// <summary>
        /// Get and sets the gradient value which shall be used for the representation of OPC UA GradientDatatypes.
        /// </summary>
        public string Gradient
        {
            get { return _parameterRefModel.Gradient.ToString(CultureInfo.InvariantCulture); }
            set
            {
                // An empty entry resets the gradient to one, the identity factor, much as offset
                // resets to zero.
                if (string.IsNullOrEmpty(value))
                {
                    _parameterRefModel.Gradient = decimal.One;
                }
                else if(this.Gradient != value)
                {
                    // Parsed the same way as Offset: "0,25" becomes 0.25.
                    _parameterRefModel.Gradient = decimal.Parse(value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                OnPropertyChanged(nameof(Gradient));
            }
        }

        /// <summary>
        /// Get when needed a string, which identifies the display format.
        /// Returns default when the display format is not used.
        /// </summary>
        public string DisplayFormat
        {
            get
            {
                if (_parameterRefModel.DisplayFormat == null)
                {
                    return "Default";
                }
                return _parameterRefModel.DisplayFormat.DisplayFormatToString();
            }
            set
            {
                // The text is looked up in DisplayFormats, and that index goes through
                // DisplatFormatSelectedIndex. Text that is not in the list gives IndexOf -1, which
                // Math.Max turns into 0 (Default).
                DisplatFormatSelectedIndex = Math.Max(0, DisplayFormats.IndexOf(value));
                OnPropertyChanged(nameof(DisplayFormat));
            }
        }

        /// <summary>
        /// The display formats the user can choose from, in the order of DisplayFormats_t.
        /// </summary>
        public List<string> DisplayFormats
        {
            get
            {
                List<string> formats = new List<string>();
                // Enum.GetValues returns the values sorted by their underlying numbers, which
                // gives this list its order.
                foreach (DisplayFormats_t format in Enum.GetValues(typeof(DisplayFormats_t)))
                {
                    // A temporary DisplayFormat_t is created for each value only to reuse its
                    // string conversion.
                    formats.Add(new DisplayFormat_t() { Format = format }.DisplayFormatToString());
                }
                return formats;
            }
        }
        
        /// <summary>
        /// Gets and sets the unit code. Decimal or hexadecimal value (0x) hexadecimalvalues have to be provided must be provided.
        /// </summary>
        public string UnitCode
        {
            get
            {
                // No unit code is shown as an empty field.
                if(_parameterRefModel.UnitCode == null)
                {
                    return string.Empty;
                }

                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hexadecimal)
                {
                    return string.Format("0x{0}", _parameterRefModel.UnitCode.Code.ToString("X"));
                }
                return _parameterRefModel.UnitCode.Code.ToString();
            }
            set
            {
                // Clearing the field removes the unit code entirely instead of storing zero.
                if (string.IsNullOrEmpty(value))
                {
                    _parameterRefModel.UnitCode = null;
                    OnPropertyChanged(nameof(UnitCode));
                    return;
                }

                UInt16 result = 0;
                var style = NumberStyles.Integer;

                // The prefix follows the same rule as Subindex. For example, "0x3E9" parses as
                // hexadecimal to 1001, and values above 65535 fail.
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", string.Empty);
                    style = NumberStyles.HexNumber;
                }

                if (UInt16.TryParse(value, style, CultureInfo.InvariantCulture, out result))
                {
                    UnitCode_t unitCode;
                    // A code found in the standard definitions takes that entry with its unit and
                    // description. Otherwise a unit code is stored with the number and an empty
                    // second argument.
                    if (StandardDefinitionsParser_t.UnitCodes.TryGetValue(result, out unitCode))
                    {
                        _parameterRefModel.UnitCode = unitCode;
                    }
                    else
                    {
                        _parameterRefModel.UnitCode = new UnitCode_t(result, string.Empty);
                    }
                    OnPropertyChanged(nameof(UnitCode));
                    // The tooltip is built from the unit code, so it is refreshed here too.
                    OnPropertyChanged(nameof(ToolTipUnitCode));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (16bit unsigned integer) number. For hexadecimal input use the 0x prefix.");
                }
            }
        }

        /// <summary>
        /// Gets a tooltip for the UnitCode.
        /// </summary>
        public string ToolTipUnitCode
        {
            get
            {
                // Without a description the tooltip stays empty, even when a unit code is set.
                if(_parameterRefModel.UnitCode == null || _parameterRefModel.UnitCode.Description == null)
                {
                    return string.Empty;
                }
                return string.Format("Unit: {0}{1}Description: {2}", _parameterRefModel.UnitCode.Unit, Environment.NewLine, _parameterRefModel.UnitCode.Description.Value);
            }
        }

        /// <summary>
        /// When the display format is set to button, this function returns true.
        /// </summary>
        public bool IsButton
        {
            get
            {
                if (_parameterRefModel.DisplayFormat != null && _parameterRefModel.DisplayFormat.Format == DisplayFormats_t.Button)
                {
                    return true;
                }
                return false;

            }
        }

        /// <summary>
        /// Gets whether offset and gradient are editable or not
        /// </summary>
        public bool OffsetGradientEnabled
        {
            get 
            {
                // With no display format, which means Default, both values are editable.
                if (_parameterRefModel.DisplayFormat != null)
                {
                    // gradient and offset apply to the decimal formats only
                    return _parameterRefModel.DisplayFormat.Format == DisplayFormats_t.Default || _parameterRefModel.DisplayFormat.Format >= DisplayFormats_t.Dec && _parameterRefModel.DisplayFormat.Format <= DisplayFormats_t.Dec9;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets and sets the button value the respective variable will be set to. This value is mandatory.
        /// </summary>
        public string ButtonValue
        {
            get
            {
                // Outside button mode the value reads as empty and writes are ignored.
                if (!IsButton)
                {
                    return string.Empty;
                }

                return _parameterRefModel.Button.ButtonValue;
            }
            set
            {
                if (IsButton)
                {
                    // An empty value is rejected only in button mode.
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new Exception("The button value is mandatory.");
                    }

                    if(value != this.ButtonValue)
                    {
                        _parameterRefModel.Button.ButtonValue = value;
                        // For the system command variable, the values 128 to 131 also attach a
                        // matching standard description. Other values keep whatever description
                        // the button already had.
                        if(_parameterRefModel.VariableId == "V_SystemCommand")
                        {
                            //IODD 1.1.2 chapter B.3.8 System command
                            if (value == "128")
                            {
                                _parameterRefModel.Button.Description = new TextRef_t("TD_STD_SystemCommand_DeviceReset", "A warm start is triggered and the device will be set to an initial state. The communication will be interrupted by the device and then reinitiated by the master.");
                            }
                            else if (value == "129")
                            {
                                _parameterRefModel.Button.Description = new TextRef_t("TD_STD_SystemCommand_ApplicationReset", "The parameter of the technology-specific application are set to default values. Identification parameter remain unchanged. An upload to the data storage of the master will be executed, if activated in the port configuration of the master.");
                            }
                            else if (value == "130")
                            {
                                _parameterRefModel.Button.Description = new TextRef_t("TD_STD_SystemCommand_RestoreFactorySettings", "The parameter of the device are reset to factory settings. Note: A download of the data storage may be executed on the next power cycle and overwrite the factory default settings!");
                            }
                            else if (value == "131")
                            {
                                _parameterRefModel.Button.Description = new TextRef_t("TD_STD_SystemCommand_BackToBox", "The parameter of the device are set to factory default values and communication will be inhibited until the next power cycle. Note: Directly detach the device from the master port!");
                            }
                        }
                        OnPropertyChanged(nameof(ButtonValue));
                    }
                }
            }
        }

        public ParameterRefViewModel_t(IOLinkParameterRef_t parameterRef)
        {
            // The model must exist, because every property dereferences it without further checks.
            if (parameterRef == null)
            {
                throw new ArgumentNullException("parameterRef");
            }

            _parameterRefModel = parameterRef;
        }
    }
}
