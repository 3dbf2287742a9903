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
        private readonly IOLinkProcessDataRef_t _processDataRefModel;
        public IOLinkProcessDataRef_t ProcessDataRefModel
        {
            get { return _processDataRefModel; }
        }

        public string ProcessDataId
        {
            get { return _processDataRefModel.ProcessDataName; }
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
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hex)
                {
                    return string.Format("0x{0}", _processDataRefModel.Subindex.ToString("X2"));
                }
                return _processDataRefModel.Subindex.ToString();
            }
            set
            {
                if(string.IsNullOrEmpty(value))
                {
                    _processDataRefModel.Subindex = 0;
                }
                else
                {
                    byte newIndex = 0x00;
                    var style = NumberStyles.Integer;
                    if (value.StartsWith("0x"))
                    {
                        value = value.Replace("0x", string.Empty);
                        style = NumberStyles.HexNumber;
                    }

                    if (byte.TryParse(value, style, CultureInfo.InvariantCulture, out newIndex))
                    {
                        _processDataRefModel.Subindex = newIndex;
                    }                    
                }
                OnPropertyChanged("Subindex");
            }
        }

        // 0 - Default
        // 1 - Binary
        // 2 - OctDec
        // 3 - Decimal
        // 4 - OctHex
        // 5 - Hex
        // 6 - RawBits
        // 7 - Boolean
        // 8 - Ascii
        // 9 - Char
        // 10 - UInt
        // 11 - Iutf8
        // 12 - DateAscii
        // 13 - TimeOfDayAscii
        // 14 - TimeDiffAscii
        public int DisplayFormatSelectedIndex
        {
            get
            {
                if (_processDataRefModel.DisplayFormat == null || _processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Default)
                {
                    return 0;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Binary)
                {
                    return 1;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.OctDec)
                {
                    return 2;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Decimal)
                {
                    return 3;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.OctHex)
                {
                    return 4;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Hex)
                {
                    return 5;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.RawBits)
                {
                    return 6;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Boolean)
                {
                    return 7;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Ascii)
                {
                    return 8;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Char)
                {
                    return 9;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.UInt)
                {
                    return 10;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Iutf8)
                {
                    return 11;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.DateAscii)
                {
                    return 12;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.TimeOfDayAscii)
                {
                    return 13;
                }
                if (_processDataRefModel.DisplayFormat.Format == DisplayFormats_t.TimeDiffAscii)
                {
                    return 14;
                }
                return 0;
            }
            set
            {
                if (value == DisplayFormatSelectedIndex) { return; }
                if (value == 0)
                {
                    _processDataRefModel.DisplayFormat = null;
                }
                else if (value == 1)
                {
                    UnitCode = string.Empty;
                    Gradient = "1";
                    Offset = "0";
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Binary };
                }
                else if (value == 2)
                {
                    UnitCode = string.Empty;
                    Gradient = "1";
                    Offset = "0";
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.OctDec };
                }
                else if (value == 3)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Decimal };
                }
                else if (value == 4)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.OctHex };
                }
                else if (value == 5)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Hex };
                }
                else if (value == 6)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.RawBits };
                }
                else if (value == 7)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Boolean };
                }
                else if (value == 8)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Ascii };
                }
                else if (value == 9)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Char };
                }
                else if (value == 10)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.UInt };
                }
                else if (value == 11)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.Iutf8 };
                }
                else if (value == 12)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.DateAscii };
                }
                else if (value == 13)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.TimeOfDayAscii };
                }
                else if (value == 14)
                {
                    _processDataRefModel.DisplayFormat = new DisplayFormat_t { Format = DisplayFormats_t.TimeDiffAscii };
                }
                OnPropertyChanged("DisplayFormatSelectedIndex");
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
                    if (string.IsNullOrEmpty(value))
                    {
                        _processDataRefModel.Offset = 0;
                        return;
                    }
                    decimal offset;
                    if (Offset != value && decimal.TryParse(value.Replace(",", "."), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out offset))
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
                    if (string.IsNullOrEmpty(value))
                    {
                        _processDataRefModel.Gradient = 0;
                        return;
                    }
                    decimal gradient;
                    if (Gradient != value && decimal.TryParse(value.Replace(",", "."), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out gradient))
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

                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Hex)
                {
                    return string.Format("0x{0}", (_processDataRefModel.UnitCode.Code.ToString("X")));
                }
                return _processDataRefModel.UnitCode.Code.ToString();                
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _processDataRefModel.UnitCode = null;
                }
                else
                {
                    ushort newUnitCode = 0x00;
                    var style = NumberStyles.Integer;
                    if (value.StartsWith("0x"))
                    {
                        value = value.Replace("0x", string.Empty);
                        style = NumberStyles.HexNumber;
                    }

                    if (ushort.TryParse(value, style, CultureInfo.InvariantCulture, out newUnitCode))
                    {
                        UnitCode_t unitCode;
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
                return string.Format("[{0}]", _processDataRefModel.UnitCode.Unit);
            }
        }
        
        public string Name { get; private set; }
        
        public string Description { get; private set; }

        public string UnitToolTip
        {
            get
            {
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
                return string.Format("Unit: {0}{1}Description: {2}", _processDataRefModel.UnitCode.Unit, Environment.NewLine, _processDataRefModel.UnitCode.Description.Value);
            }
        }

        public bool OffsetGradientEnabled
        {
            get
            {
                if (_processDataRefModel.DisplayFormat != null)
                {
                    if (_processDataRefModel.DisplayFormat.Format < DisplayFormats_t.OctHex || _processDataRefModel.DisplayFormat.Format > DisplayFormats_t.TimeOfDayAscii)
                    {
                        return _processDataRefModel.DisplayFormat.Format == DisplayFormats_t.Decimal;
                    }
                }
                return true;
            }
        }

        public ProcessDataRefViewModel_t(IOLinkProcessDataRef_t processDataRef, string name, string description)
        {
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
            _processDataRefModel = new IOLinkProcessDataRef_t(string.Empty, new ProcessDataInfo_t());
        }
    }
}
