/*
 * Presents one process data reference as editable text for data binding, and writes every accepted
 * edit straight into the wrapped IOLinkProcessDataRef_t. Setters parse the user's text and leave
 * the model unchanged when parsing fails. Most setters then raise a change notification, so the
 * bound control shows the stored value again. The number format in the shared application settings
 * decides whether subindex and unit code are shown in hexadecimal or decimal. Choosing a display
 * format also drives other fields: binary and hexadecimal reset unit, gradient and offset, and
 * OffsetGradientEnabled tells the view whether those two may be edited.
 */
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using System;
using System.Globalization;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class ProcessDataRefViewModel_t: ViewModelBase_t
    {
        /// <summary>
        /// The model that every property reads and writes. It is fixed at construction, so all
        /// edits land in the object passed to the constructor, or in the one the parameterless
        /// constructor creates.
        /// </summary>
        private readonly IOLinkProcessDataRef_t _processDataRefModel;
        public IOLinkProcessDataRef_t ProcessDataRefModel
        {
            get { return _processDataRefModel; }
        }

        public string ProcessDataId
        {
            get { return _processDataRefModel.ProcessDataName; }
            // Empty or unchanged names are ignored, so the name can never be cleared. The
            // notification is still raised, so a rejected edit is replaced by the stored name.
            set
            {
                if (!string.IsNullOrEmpty(value) && value != _processDataRefModel.ProcessDataName)
                {
                    _processDataRefModel.ProcessDataName = value;
                }
                OnPropertyChanged("ProcessDataId");
            }
        }

        public string Subindex
        {
            get
            {
                // Hexadecimal output is padded to two digits: subindex 10 shows as "0x0A", and in
                // decimal as "10".
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hexadecimal)
                {
                    return string.Format("0x{0}", _processDataRefModel.Subindex.ToString("X2"));
                }
                return _processDataRefModel.Subindex.ToString();
            }
            set
            {
                // Empty input resets the subindex to 0.
                if(string.IsNullOrEmpty(value))
                {
                    _processDataRefModel.Subindex = 0;
                }
                else
                {
                    byte newIndex = 0x00;
                    var style = NumberStyles.Integer;
                    // Only a lowercase "0x" prefix switches to hexadecimal parsing. So "0x1F"
                    // gives 31, while "1F" fails as a decimal number.
                    if (value.StartsWith("0x"))
                    {
                        value = value.Replace("0x", string.Empty);
                        style = NumberStyles.HexNumber;
                    }

                    // Text that is not a number or exceeds 255, for example "300", fails here and
                    // leaves the stored subindex unchanged.
                    if (byte.TryParse(value, style, CultureInfo.InvariantCulture, out newIndex))
                    {
                        _processDataRefModel.Subindex = newIndex;
                    }                    
                }
                OnPropertyChanged("Subindex");
            }
        }

        // The combo box lists the display formats in the order of DisplayFormats_t: 0 - Default, 1 - Bin, 2 - Hex,
        // 3 - Dec, 4..13 - Dec.0..Dec.9 (Button is no display format of process data).
        public int DisplayFormatSelectedIndex
        {
            get
            {
                // Button is treated like no format, so both select combo index 0.
                if (_processDataRefModel.DisplayFormat == null || _processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Button)
                {
                    return 0;
                }
                // The enum value is used directly as the combo index, which relies on the order
                // given in the comment above.
                return (int)_processDataRefModel.DisplayFormat.Format;
            }
            set
            {
                // Reselecting the current entry returns early, so it does not reset unit, gradient
                // and offset.
                if (value == DisplayFormatSelectedIndex) { return; }
                DisplayFormats_t format = (DisplayFormats_t)value;
                if (format == DisplayFormats_t.Default || format == DisplayFormats_t.Button)
                {
                    // Default and Button both remove the format from the model instead of storing
                    // it.
                    _processDataRefModel.DisplayFormat = null;
                }
                else
                {
                    if (format == DisplayFormats_t.Bin || format == DisplayFormats_t.Hex)
                    {
                        // These assignments go through the property setters, which clear the unit
                        // code, set gradient 1 and offset 0, and raise their own notifications.
                        UnitCode = string.Empty;
                        Gradient = "1";
                        Offset = "0";
                    }
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = format };
                }
                OnPropertyChanged("DisplayFormatSelectedIndex");
                // OffsetGradientEnabled depends on the format just stored, so the view must
                // re-read it.
                OnPropertyChanged("OffsetGradientEnabled");
            }
        }

        public string Offset
        {
            get { return _processDataRefModel.Offset.ToString(CultureInfo.InvariantCulture); }
            set
            {
                try
                {
                    // Empty text stores 0. The finally block still raises the notification after
                    // this return.
                    if (string.IsNullOrEmpty(value))
                    {
                        _processDataRefModel.Offset = 0;
                        return;
                    }
                    decimal offset;
                    // A comma is accepted as the decimal separator, so "-1,5" becomes -1.5.
                    // Thousands separators and exponents fail parsing and leave the offset
                    // unchanged. Text equal to the current value is skipped.
                    if (Offset != value && decimal.TryParse(value.Replace(",", "."), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset))
                    {
                        _processDataRefModel.Offset = offset;
                    }
                }
                finally
                {
                    OnPropertyChanged("Offset");
                }
            }
        }

        public string DisplayFormat
        {
            get
            {
                if (_processDataRefModel.DisplayFormat == null)
                {
                    // A missing format is shown as "Default", matching the null that
                    // DisplayFormatSelectedIndex stores for Default and Button.
                    return "Default";
                }
                return _processDataRefModel.DisplayFormat.DisplayFormatToString();
            }
        }

        public string Gradient
        {
            get { return _processDataRefModel.Gradient.ToString(CultureInfo.InvariantCulture); }
            set
            {
                try
                {
                    // Uses the same parsing rules as Offset. Empty text stores a gradient of 0
                    // here, not the 1 that Bin and Hex selections write.
                    if (string.IsNullOrEmpty(value))
                    {
                        _processDataRefModel.Gradient = 0;
                        return;
                    }
                    decimal gradient;
                    if (Gradient != value && decimal.TryParse(value.Replace(",", "."), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out gradient))
                    {
                        _processDataRefModel.Gradient = gradient;
                    }
                }
                finally
                {
                    OnPropertyChanged("Gradient");
                }
            }
        }

        public string UnitCode
        {
            get
            {
                if(_processDataRefModel.UnitCode == null)
                {
                    return string.Empty;
                }

                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hexadecimal)
                {
                    // Hexadecimal output is not padded, so code 1001 shows as "0x3E9".
                    return string.Format("0x{0}", (_processDataRefModel.UnitCode.Code.ToString("X")));
                }
                return _processDataRefModel.UnitCode.Code.ToString();                
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Empty text removes the unit entirely, which also empties Unit, UnitToolTip
                    // and ToolTipUnitCode.
                    _processDataRefModel.UnitCode = null;
                }
                else
                {
                    ushort newUnitCode = 0x00;
                    var style = NumberStyles.Integer;
                    // Same prefix rule as Subindex, but parsed as 16-bit, so values up to 65535
                    // (0xFFFF) are accepted.
                    if (value.StartsWith("0x"))
                    {
                        value = value.Replace("0x", string.Empty);
                        style = NumberStyles.HexNumber;
                    }

                    if (ushort.TryParse(value, style, CultureInfo.InvariantCulture, out newUnitCode))
                    {
                        UnitCode_t unitCode;
                        // Known codes take the shared definition from the standard definitions,
                        // which carries unit text and description. Unknown codes get a bare
                        // UnitCode_t with empty unit text.
                        if (StandardDefinitionsParser_t.UnitCodes.TryGetValue(newUnitCode, out unitCode))
                        {
                            _processDataRefModel.UnitCode = unitCode;
                        }
                        else
                        {
                            _processDataRefModel.UnitCode = new UnitCode_t(newUnitCode, string.Empty);
                        }
                    }
                }
                OnPropertyChanged("UnitCode");
                // The combined tooltip is built from the unit code, so it is refreshed along with
                // it.
                OnPropertyChanged("ToolTipUnitCode");
            }
        }

        public string Unit
        {
            get
            {
                if (_processDataRefModel.UnitCode == null)
                {
                    return string.Empty;
                }
                // The unit text is shown in square brackets.
                return string.Format("[{0}]", _processDataRefModel.UnitCode.Unit);
            }
        }
        
        /// <summary>
        /// Name and Description come only from the constructor and are not stored in the model.
        /// </summary>
        public string Name { get; private set; }
        
        public string Description { get; private set; }

        public string UnitToolTip
        {
            get
            {
                // Empty when there is no unit, or when the unit has no description.
                if (_processDataRefModel.UnitCode == null || _processDataRefModel.UnitCode.Description == null)
                {
                    return string.Empty;
                }
                return _processDataRefModel.UnitCode.Description.Value;
            }
        }

        public string ToolTipUnitCode
        {
            get
            {
                if (_processDataRefModel.UnitCode == null)
                {
                    return string.Empty;
                }
                // Two lines, unit text then description, separated by the platform line break.
                return string.Format("Unit: {0}{1}Description: {2}", _processDataRefModel.UnitCode.Unit, Environment.NewLine, _processDataRefModel.UnitCode.Description.Value);
            }
        }

        public bool OffsetGradientEnabled
        {
            get
            {
                // A missing format counts as default display, so offset and gradient stay
                // editable. The range test relies on Dec through Dec9 being contiguous in
                // DisplayFormats_t, so Bin, Hex and Button yield false.
                if (_processDataRefModel.DisplayFormat != null)
                {
                    // gradient and offset apply to the decimal formats only
                    return _processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Default || _processDataRefModel.DisplayFormat.Format >= DisplayFormats_t.Dec && _processDataRefModel.DisplayFormat.Format <= DisplayFormats_t.Dec9;
                }
                return true;
            }
        }

        public ProcessDataRefViewModel_t(IOLinkProcessDataRef_t processDataRef, string name, string description)
        {
            // A null reference is rejected, because every property dereferences the model.
            if (processDataRef == null)
            {
                throw new ArgumentNullException("processDataRef");
            }
            _processDataRefModel = processDataRef;
            Name = name;
            Description = description;
        }

        public ProcessDataRefViewModel_t()
        {
            // Starts with an empty name and a new ProcessDataInfo_t. Name and Description stay
            // null.
            _processDataRefModel = new IOLinkProcessDataRef_t(string.Empty, new ProcessDataInfo_t());
        }
    }
}
