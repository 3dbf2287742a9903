/*
 * Adapts a Test_t model with up to four optional configurations (Config1, Config2, Config3 and
 * Config7) into string and boolean properties for data binding. Each ConfigNDefined flag creates
 * or discards the matching model object. The index, value and event-trigger properties read and
 * write through that object, and show an empty string or false while it is absent. User text is
 * parsed here: a "0x" prefix selects hexadecimal, and text that cannot be parsed or is out of
 * range raises a FormatException with a message for the user. Each successful write raises
 * OnPropertyChanged for the properties that depend on it, and Update raises them again after the
 * model has been changed from outside.
 */
using System;
using System.Collections.Generic;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class TestConfigViewModel_t : ViewModelBase_t
    {
        #region Properties

        #region Private

        /// <summary>
        /// The wrapped model, which every property reads and writes through. Only the constructors
        /// assign this field.
        /// </summary>
        private Test_t _testConfigModel;

        /// <summary>
        /// Each flag mirrors whether the matching ConfigN in the model is non-null. The
        /// constructors set the flags from the model and the ConfigNDefined setters keep them in
        /// step, so code that assigns ConfigN on the model directly leaves the flag stale.
        /// </summary>
        private bool _config1Defined;
        private bool _config2Defined;
        private bool _config3Defined;
        private bool _config7Defined;

        #endregion

        #region Public

        /// <summary>
        /// Returns the live model object. Changes made through it are not reflected in the Defined
        /// flags, and listeners only hear of them when Update is called.
        /// </summary>
        public Test_t TestConfig
        {
            get { return _testConfigModel; }
        }

        public bool Config1Defined
        {
            get { return _config1Defined; }

            // Setting true always builds a new Config1 from ConfigType.Config1, a zero second
            // argument and the one-byte list [0x00], so setting true on a config that is already
            // defined discards its edited index and values. Setting false drops the model object.
            // The flag is stored before the notifications because the Config1Index and
            // Config1Value getters test Config1Defined when listeners re-read them.
            set
            {
                _config1Defined = value;

                if (value == true)
                {
                    List<byte> initList = new List<byte>();
                    initList.Add(0x00);

                    _testConfigModel.Config1 = new Config_t(ConfigType.Config1, 0x0000, initList);
                }
                else
                {
                    _testConfigModel.Config1 = null;
                }

                OnPropertyChanged(nameof(Config1Defined));
                OnPropertyChanged(nameof(Config1Index));
                OnPropertyChanged(nameof(Config1Value));
            }
        }

        public bool Config2Defined
        {
            get { return _config2Defined; }

            // Same pattern as Config1Defined: true replaces Config2 with a new ConfigType.Config2
            // entry holding the single byte 0x00, false removes it, and then the index and value
            // text are announced again.
            set
            {
                _config2Defined = value;

                if (value == true)
                {
                    List<byte> initList = new List<byte>();
                    initList.Add(0x00);

                    _testConfigModel.Config2 = new Config_t(ConfigType.Config2, 0x0000, initList);
                }
                else
                {
                    _testConfigModel.Config2 = null;
                }

                OnPropertyChanged(nameof(Config2Defined));
                OnPropertyChanged(nameof(Config2Index));
                OnPropertyChanged(nameof(Config2Value));
            }
        }

        public bool Config3Defined
        {
            get { return _config3Defined; }

            set
            {
                _config3Defined = value;

                // Config3 starts with fourteen bytes counting up from 0x00 to 0x0D, not the single
                // zero byte used for Config1 and Config2.
                if (value == true)
                {
                    List<byte> initList = new List<byte>();
                    initList.Add(0x00);
                    initList.Add(0x01);
                    initList.Add(0x02);
                    initList.Add(0x03);
                    initList.Add(0x04);
                    initList.Add(0x05);
                    initList.Add(0x06);
                    initList.Add(0x07);
                    initList.Add(0x08);
                    initList.Add(0x09);
                    initList.Add(0x0A);
                    initList.Add(0x0B);
                    initList.Add(0x0C);
                    initList.Add(0x0D);

                    _testConfigModel.Config3 = new Config_t(ConfigType.Config3, 0x0000, initList);
                }
                else
                {
                    _testConfigModel.Config3 = null;
                }

                OnPropertyChanged(nameof(Config3Defined));
                OnPropertyChanged(nameof(Config3Index));
                OnPropertyChanged(nameof(Config3Value));
            }
        }

        public bool Config7Defined
        {
            get { return _config7Defined; }

            // True replaces Config7 with a new default Config7_t, which drops any event triggers
            // set before; false removes it. The trigger flags and trigger values all read through
            // Config7, so all six are announced again together with the index.
            set
            {
                _config7Defined = value;

                if (value == true)
                {
                    _testConfigModel.Config7 = new Config7_t();
                }
                else
                {
                    _testConfigModel.Config7 = null;
                }

                OnPropertyChanged(nameof(Config7Defined));
                OnPropertyChanged(nameof(Config7Index));
                OnPropertyChanged(nameof(EventATriggerDefined));
                OnPropertyChanged(nameof(EventBTriggerDefined));
                OnPropertyChanged(nameof(EventATriggerAppearValue));
                OnPropertyChanged(nameof(EventBTriggerAppearValue));
                OnPropertyChanged(nameof(EventATriggerDisappearValue));
                OnPropertyChanged(nameof(EventBTriggerDisappearValue));
            }
        }

        #endregion

        #region Public (indirect)

        /// <summary>
        /// Formats Config1's index with Classes.Utility.FormatNumber in the user's configured
        /// number format. It returns an empty string while Config1 is undefined, so the getter
        /// never dereferences a null Config1.
        /// </summary>
        public string Config1Index
        {
            get
            {
                if (Config1Defined == false)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config1.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Accepts decimal text, or hexadecimal text prefixed with "0x", in the range 0 to
            // 65535, using the invariant culture. "0x1F" becomes "1F" under HexNumber and stores
            // 31. "70000" overflows ushort, so TryParse fails and a FormatException reaches the
            // caller. Config1 must be defined because the result is written straight into it, and
            // a null value throws at StartsWith.
            set
            {
                ushort result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    // HexNumber does not accept the "0x" prefix itself, so it is removed first.
                    // Replace removes every occurrence of "0x", not only the leading one.
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                // In the decimal case NumberStyles.Integer still allows surrounding whitespace and
                // a leading sign. Text such as "-5" is outside the ushort range and ends in the
                // exception below.
                if (ushort.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config1.Index = result;

                    OnPropertyChanged(nameof(Config1Index));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (16bit unsigned integer) number.");
                }
            }
        }

        public string Config2Index
        {
            get
            {
                if (Config2Defined == false)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config2.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same parsing as Config1Index, writing Config2.Index. Config2 must be defined.
            set
            {
                ushort result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (ushort.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config2.Index = result;

                    OnPropertyChanged(nameof(Config2Index));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (16bit unsigned integer) number.");
                }
            }
        }

        public string Config3Index
        {
            get
            {
                if (Config3Defined == false)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config3.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same parsing as Config1Index, writing Config3.Index. Config3 must be defined.
            set
            {
                ushort result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (ushort.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config3.Index = result;

                    OnPropertyChanged(nameof(Config3Index));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (16bit unsigned integer) number.");
                }
            }
        }

        public string Config1Value
        {
            // Renders Config1's byte list with ListToString, using the user's number format and ",
            // " as the separator. It returns an empty string while Config1 is undefined.
            get
            {
                if (Config1Defined == false)
                {
                    return string.Empty;
                }

                return _testConfigModel.Config1.Values.ListToString(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, ", ");
            }

            // Text that contains "0x" anywhere goes to OctetStringToByteList, and any other text
            // goes to StringToByteList. The parsed list replaces Config1.Values as a whole, after
            // parsing has finished, so input that fails to parse leaves the stored bytes
            // unchanged.
            set
            {
                try
                {
                    List<byte> tempList = new List<byte>();

                    if (value.Contains("0x"))
                    {
                        tempList = IOLink.IODD.Helper.Utility.OctetStringToByteList(value);
                    }
                    else
                    {
                        tempList = IOLink.IODD.Helper.Utility.StringToByteList(value);
                    }

                    _testConfigModel.Config1.Values = tempList;

                    OnPropertyChanged(nameof(Config1Value));
                }
                catch
                {
                    // The catch without a filter turns every exception from the try block into
                    // this FormatException. That includes a null Config1 and an exception thrown
                    // by a change handler, so the original cause does not reach the caller.
                    throw new FormatException("Invalid input format, comma separated byte values are expected (with 0x prefix if the values are in hexadecimal form).");
                }
            }
        }

        public string Config2Value
        {
            get
            {
                if (Config2Defined == false)
                {
                    return string.Empty;
                }

                return _testConfigModel.Config2.Values.ListToString(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, ", ");
            }

            // Same two-parser choice and exception wrapping as Config1Value, replacing
            // Config2.Values.
            set
            {
                try
                {
                    List<byte> tempList = new List<byte>();

                    if (value.Contains("0x"))
                    {
                        tempList = IOLink.IODD.Helper.Utility.OctetStringToByteList(value);
                    }
                    else
                    {
                        tempList = IOLink.IODD.Helper.Utility.StringToByteList(value);
                    }

                    _testConfigModel.Config2.Values = tempList;

                    OnPropertyChanged(nameof(Config2Value));
                }
                catch
                {
                    throw new FormatException("Invalid input format, comma separated byte values are expected (with 0x prefix if the values are in hexadecimal form).");
                }
            }
        }

        public string Config3Value
        {
            get
            {
                if (Config3Defined == false)
                {
                    return string.Empty;
                }

                return _testConfigModel.Config3.Values.ListToString(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, ", ");
            }

            // Same two-parser choice and exception wrapping as Config1Value, replacing
            // Config3.Values.
            set
            {
                try
                {
                    List<byte> tempList = new List<byte>();

                    if (value.Contains("0x"))
                    {
                        tempList = IOLink.IODD.Helper.Utility.OctetStringToByteList(value);
                    }
                    else
                    {
                        tempList = IOLink.IODD.Helper.Utility.StringToByteList(value);
                    }

                    _testConfigModel.Config3.Values = tempList;

                    OnPropertyChanged(nameof(Config3Value));
                }
                catch
                {
                    throw new FormatException("Invalid input format, comma separated byte values are expected (with 0x prefix if the values are in hexadecimal form).");
                }
            }
        }

        public string Config7Index
        {
            // Empty while Config7 is undefined; otherwise Config7's index in the user's number
            // format.
            get
            {
                if (Config7Defined == false)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config7.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same 16-bit parsing as Config1Index, writing Config7.Index. Config7 must already
            // exist.
            set
            {
                ushort result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (ushort.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config7.Index = result;

                    OnPropertyChanged(nameof(Config7Index));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (16bit unsigned integer) number.");
                }
            }
        }

        public bool EventATriggerDefined
        {
            // False while Config7 is undefined, otherwise whether Config7 currently holds an
            // EventATrigger. There is no backing flag here, so the model is the only source for
            // this value.
            get
            {
                if (_config7Defined == false)
                {
                    return false;
                }
                else
                {
                    return _testConfigModel.Config7.EventATrigger != null;
                }
            }

            // True always installs a new EventTrigger_t, which discards earlier appear and
            // disappear values; false removes the trigger. Config7 must exist, because the trigger
            // is assigned on it without a check.
            set
            {
                if (value == true)
                {
                    _testConfigModel.Config7.EventATrigger = new EventTrigger_t();
                }
                else
                {
                    _testConfigModel.Config7.EventATrigger = null;
                }

                OnPropertyChanged(nameof(EventATriggerDefined));
                OnPropertyChanged(nameof(EventATriggerAppearValue));
                OnPropertyChanged(nameof(EventATriggerDisappearValue));
            }
        }

        public string EventATriggerAppearValue
        {
            get
            {
                // The || short-circuits, so EventATrigger is only read after Config7 is known to
                // exist. Both must be present for a value to be shown.
                if (Config7Defined == false || _testConfigModel.Config7.EventATrigger == null)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config7.EventATrigger.AppearValue, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Parses an 8-bit value. "0xFF" gives 255, while "0x100" is hex 256, overflows byte
            // and throws a FormatException. EventATrigger must exist before this is set.
            set
            {
                byte result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (byte.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config7.EventATrigger.AppearValue = result;

                    OnPropertyChanged(nameof(EventATriggerAppearValue));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (8bit unsigned integer) number (with 0x prefix in case of hexadecimal form).");
                }
            }
        }

        public string EventATriggerDisappearValue
        {
            get
            {
                if (Config7Defined == false || _testConfigModel.Config7.EventATrigger == null)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config7.EventATrigger.DisappearValue, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same 8-bit parsing as EventATriggerAppearValue, stored as EventATrigger's disappear
            // value.
            set
            {
                byte result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (byte.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config7.EventATrigger.DisappearValue = result;

                    OnPropertyChanged(nameof(EventATriggerDisappearValue));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (8bit unsigned integer) number (with 0x prefix in case of hexadecimal form).");
                }
            }
        }

        public bool EventBTriggerDefined
        {
            // Same rule as EventATriggerDefined, reading Config7.EventBTrigger.
            get
            {
                if (_config7Defined == false)
                {
                    return false;
                }
                else
                {
                    return _testConfigModel.Config7.EventBTrigger != null;
                }
            }

            // True installs a new EventTrigger_t as EventBTrigger, replacing any previous one;
            // false removes it. Config7 must exist.
            set
            {
                if (value == true)
                {
                    _testConfigModel.Config7.EventBTrigger = new EventTrigger_t();
                }
                else
                {
                    _testConfigModel.Config7.EventBTrigger = null;
                }

                OnPropertyChanged(nameof(EventBTriggerDefined));
                OnPropertyChanged(nameof(EventBTriggerAppearValue));
                OnPropertyChanged(nameof(EventBTriggerDisappearValue));
            }
        }

        public string EventBTriggerAppearValue
        {
            get
            {
                if (Config7Defined == false || _testConfigModel.Config7.EventBTrigger == null)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config7.EventBTrigger.AppearValue, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same 8-bit parsing as EventATriggerAppearValue, writing EventBTrigger's appear
            // value. EventBTrigger must exist.
            set
            {
                byte result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (byte.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config7.EventBTrigger.AppearValue = result;

                    OnPropertyChanged(nameof(EventBTriggerAppearValue));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (8bit unsigned integer) number (with 0x prefix in case of hexadecimal form).");
                }
            }
        }

        public string EventBTriggerDisappearValue
        {
            get
            {
                if (Config7Defined == false || _testConfigModel.Config7.EventBTrigger == null)
                {
                    return string.Empty;
                }

                return Classes.Utility.FormatNumber(_testConfigModel.Config7.EventBTrigger.DisappearValue, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true);
            }

            // Same 8-bit parsing, stored as EventBTrigger's disappear value.
            set
            {
                byte result = 0;
                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
                if (value.StartsWith("0x"))
                {
                    value = value.Replace("0x", "");
                    style = System.Globalization.NumberStyles.HexNumber;
                }

                if (byte.TryParse(value, style, System.Globalization.CultureInfo.InvariantCulture, out result) == true)
                {
                    _testConfigModel.Config7.EventBTrigger.DisappearValue = result;

                    OnPropertyChanged(nameof(EventBTriggerDisappearValue));
                }
                else
                {
                    throw new FormatException("Invalid input format, the input value must be a (8bit unsigned integer) number (with 0x prefix in case of hexadecimal form).");
                }
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Announces the Config1, Config2 and Config3 groups, the Config7 index and the four
        /// trigger values again, so bound views re-read them after the model was changed elsewhere.
        /// It only raises notifications; it does not recompute the _configNDefined flags from the
        /// model.
        /// </summary>
        public override void Update()
        {
            OnPropertyChanged(nameof(Config1Defined));
            OnPropertyChanged(nameof(Config1Index));
            OnPropertyChanged(nameof(Config1Value));

            OnPropertyChanged(nameof(Config2Defined));
            OnPropertyChanged(nameof(Config2Index));
            OnPropertyChanged(nameof(Config2Value));

            OnPropertyChanged(nameof(Config3Defined));
            OnPropertyChanged(nameof(Config3Index));
            OnPropertyChanged(nameof(Config3Value));

            OnPropertyChanged(nameof(Config7Defined));
            OnPropertyChanged(nameof(Config7Index));
            OnPropertyChanged(nameof(EventATriggerAppearValue));
            OnPropertyChanged(nameof(EventATriggerDisappearValue));
            OnPropertyChanged(nameof(EventBTriggerAppearValue));
            OnPropertyChanged(nameof(EventBTriggerDisappearValue));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with a new Test_t and clears all four configs explicitly, so the model matches
        /// the Defined flags, which all default to false.
        /// </summary>
        public TestConfigViewModel_t()
        {
            _testConfigModel = new Test_t();

            _testConfigModel.Config1 = null;
            _testConfigModel.Config2 = null;
            _testConfigModel.Config3 = null;
            _testConfigModel.Config7 = null;
        }

        /// <summary>
        /// Wraps the given model and sets each flag from whether the matching config is present. A
        /// null model throws at the first flag.
        /// </summary>
        public TestConfigViewModel_t(Test_t testConfigModel)
        {
            _testConfigModel = testConfigModel;

            _config1Defined = testConfigModel.Config1 != null;
            _config2Defined = testConfigModel.Config2 != null;
            _config3Defined = testConfigModel.Config3 != null;
            _config7Defined = testConfigModel.Config7 != null;
        }

        #endregion
    }
}
