/*
 * Holds a UTC point in time for IO-Link and converts it between text, DateTime and an 8-octet
 * NTP-style wire form. TrySetValue accepts date and time text with T or a space between them,
 * treats it as UTC and bounds it to the 2^32 seconds that follow Epoch. SetRawValue decodes device
 * or storage octets. Encode splits the offset from Epoch into unsigned whole seconds and a
 * fraction in 1/2^32 s, and Decode reverses it. Value and storage states follow
 * ActualizeValueState and ActualizeDataStorageValueState, with the CurrentValue setter keeping
 * PreviousValue.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// A TimeT built-in datatype: a point in time, encoded in 8 octets as in NTP
    /// (seconds since 1900-01-01 00:00:00 UTC and the fraction of a second in 1/2^32 s, both big endian).
    /// </summary>
    [Serializable]
    public sealed class Time_t : SimpleDatatype_t, IEquivalent<Time_t>
    {
        #region Members

        private DateTime? _currentValue;
        private DateTime? _previousValue;
        private DateTime? _dsValue;

        /// <summary>
        /// Checks the shape: a four-digit year, two-digit month, day, hour, minute and second, T or
        /// a space between date and time, and one to seven fraction digits, with no zone or offset
        /// suffix.
        /// </summary>
        private static readonly Regex _timeRegex = new Regex(@"^\d{4}-\d{2}-\d{2}[T ]\d{2}:\d{2}:\d{2}(\.\d{1,7})?$");

        #endregion

        #region Static string

        /// <summary>
        /// The TimeT XMLSchema type name.
        /// </summary>
        public const string XsiTypeName = "TimeT";

        /// <summary>
        /// The format of a time value as string.
        /// </summary>
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// 4 octets for the seconds and 4 for the fraction.
        /// </summary>
        public const int TimeLength = 8;

        /// <summary>
        /// The origin of the time scale.
        /// </summary>
        public static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion

        #region Properties

        /// <summary>
        /// The pattern a time value must follow, e.g. 2024-01-31 12:00:00.
        /// </summary>
        public Regex TimeRegex
        {
            get { return _timeRegex; }
        }

        public DateTime? CurrentValue
        {
            get { return _currentValue; }
            private set
            {
                _previousValue = _currentValue;
                _currentValue = value;
            }
        }

        public DateTime? PreviousValue
        {
            get { return _previousValue; }
        }

        public DateTime? DataStorageValue
        {
            get { return _dsValue; }
        }

        #endregion

        /// <summary>
        /// TimeT has no attributes, so all TimeT types are equivalent.
        /// </summary>
        public bool EquivalentTo(Time_t other)
        {
            // Any non-null Time_t counts as equivalent, because the type carries no attributes to
            // compare.
            return other != null;
        }

        public override void ResetToTypeDefault()
        {
            // The type default is Epoch, which encodes as eight zero octets. It is set through the
            // setter, so the old value becomes PreviousValue and the value state is kept.
            CurrentValue = Epoch;
        }

        public override SimpleDatatype_t Clone()
        {
            // Returns a fresh instance; no values or states are copied.
            return new Time_t();
        }

        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            if (valueState == ValueState.Synchornized)
            {
                // Declaring the value synchronized stores the encoded current value as the device
                // octets.
                ActualValue = GetRawValue();
            }
            ValueState = valueState;
            ActualizeDataStorageValueState();
        }

        public override string GetTypeInfo()
        {
            return TextResource.timeGetTypeInfoString;
        }

        public override string GetTypeAdditionalInfo()
        {
            return TextResource.timeGetTypeAdditionalInfoString;
        }

        /// <summary>
        /// Tries to set the time from a string like 2024-01-31 12:00:00 (UTC).
        /// </summary>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(svalue))
            {
                errorMessage = TextResource.valueCannotBeNullErrorString;
                return false;
            }

            DateTime value;
            // 'T' is swapped for a space before parsing. AssumeUniversal together with
            // AdjustToUniversal makes the zone-free text count as UTC and yields a DateTime of UTC
            // kind.
            if (!TimeRegex.IsMatch(svalue.Trim()) ||
                !DateTime.TryParse(svalue.Trim().Replace('T', ' '), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value))
            {
                errorMessage = TextResource.valueFormatErrorString;
                return false;
            }

            // The seconds field is an unsigned 32-bit count, so only Epoch up to, but not
            // including, Epoch plus 4,294,967,296 seconds can be encoded; anything earlier would
            // give a negative offset.
            if (value < Epoch || value >= Epoch.AddSeconds(uint.MaxValue + 1.0))
            {
                errorMessage = TextResource.valueIsOutOfRangeErrorString;
                return false;
            }

            CurrentValue = value;
            ActualizeValueState();
            return true;
        }

        public override string GetValue()
        {
            // TimeFormat shows milliseconds only; digits below a millisecond stay in CurrentValue
            // but are not displayed.
            return CurrentValue.HasValue ? Format(CurrentValue.Value) : UnkownValue;
        }

        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Only an 8-octet ActualValue is decoded; anything else shows "?".
            return ActualValue != null && ActualValue.Length == TimeLength ? Format(Decode(ActualValue)) : UnkownValue;
        }

        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            return DataStorageValue.HasValue ? Format(DataStorageValue.Value) : UnkownValue;
        }

        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            if (value == null || value.Length != TimeLength)
            {
                // Both null and a wrong length throw ArgumentException; a null array is reported
                // as length 0.
                throw new ArgumentException(string.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).", value == null ? "0" : value.Length.ToString(), TimeLength.ToString()));
            }

            DateTime time = Decode(value);

            // A device value updates CurrentValue, ActualValue and the state; any other kind only
            // records the storage value.
            if (ReceivedValueType == ReceivedValueType.DeviceValue)
            {
                CurrentValue = time;
                ActualValue = value;
                ValueState = ValueState.Synchornized;
            }
            else
            {
                _dsValue = time;
            }

            ActualizeDataStorageValueState();
        }

        public override byte[] GetRawValue()
        {
            // With no value yet, the result is the encoding of Epoch, eight zero octets.
            return Encode(CurrentValue ?? Epoch);
        }

        public override byte[] GetRandomValue()
        {
            // Random whole seconds after Epoch, below int.MaxValue, so the result always falls
            // inside the encodable range.
            return Encode(Epoch.AddSeconds(new Random().Next()));
        }

        public override int GetLength()
        {
            return TimeLength;
        }

        public override int GetBitLength()
        {
            return TimeLength * 8;
        }

        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined())
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            }
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, IODD_Constants.XMLSchemaInstanceNamespaceUri));

            return node;
        }

        private static string Format(DateTime time)
        {
            return time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }

        private static byte[] Encode(DateTime time)
        {
            TimeSpan sinceEpoch = time - Epoch;
            // Expects a time in the range TrySetValue enforces; for example, Epoch plus 1.5 s
            // gives seconds 1.
            uint seconds = (uint)Math.Floor(sinceEpoch.TotalSeconds);
            // remainingTicks is the part below one second, 5,000,000 ticks in the 1.5 s example.
            // The fraction scales it to 1/2^32 s, here 0x80000000, so the octets become 00 00 00
            // 01 80 00 00 00.
            long remainingTicks = sinceEpoch.Ticks - (long)seconds * TimeSpan.TicksPerSecond;
            uint fraction = (uint)((remainingTicks << 32) / TimeSpan.TicksPerSecond);

            return new byte[]
            {
                (byte)(seconds >> 24), (byte)(seconds >> 16), (byte)(seconds >> 8), (byte)seconds,
                (byte)(fraction >> 24), (byte)(fraction >> 16), (byte)(fraction >> 8), (byte)fraction
            };
        }

        private static DateTime Decode(byte[] value)
        {
            // Rebuilds the big endian seconds. The cast to uint makes a first octet of 0x80 or
            // more read as a large positive count rather than a negative int.
            uint seconds = (uint)(value[0] << 24 | value[1] << 16 | value[2] << 8 | value[3]);
            uint fraction = (uint)(value[4] << 24 | value[5] << 16 | value[6] << 8 | value[7]);
            // The fraction is turned back into ticks, rounding down: 0x80000000 gives 5,000,000
            // ticks.
            long ticks = ((long)fraction * TimeSpan.TicksPerSecond) >> 32;

            // Both steps add to the UTC Epoch, so the result keeps UTC kind.
            return Epoch.AddSeconds(seconds).AddTicks(ticks);
        }

        private void ActualizeValueState()
        {
            // A null previous value counts as a change; setting the value equal to the previous
            // one leaves the state as it was.
            if (PreviousValue == null || PreviousValue != CurrentValue)
            {
                ValueState = ValueState.Modified;
            }
        }

        private void ActualizeDataStorageValueState()
        {
            // Compared only for a synchronized, known device value: equal gives UpToDate,
            // different gives NeedUpdate, and no storage value gives Unknown.
            if (ValueState == ValueState.Synchornized && CurrentValue != null)
            {
                if (_dsValue != null)
                {
                    DsValueState = _dsValue == CurrentValue ? DataStorageValueState.UpToDate : DataStorageValueState.NeedUpdate;
                }
                else
                {
                    DsValueState = DataStorageValueState.Unknown;
                }
            }
            else if (_dsValue != null)
            {
                // Without a synchronized device value, a known storage value is reported UpToDate;
                // with neither, the state is unchanged.
                DsValueState = DataStorageValueState.UpToDate;
            }
        }

        #region Constructors

        public Time_t()
            : base()
        {
        }

        /// <summary>
        /// Creates an instance of the Time_t from the corresponding XML node.
        /// </summary>
        public Time_t(XmlNode timeNode)
            : base(timeNode)
        {
        }

        #endregion
    }
}
