/*
 * Holds a signed duration for IO-Link and converts it between text, TimeSpan and an 8-octet wire
 * form. Text comes in through TrySetValue: it is checked by a regex, parsed with the invariant "c"
 * format and bounded to ±int.MaxValue seconds. Device and storage octets come in through
 * SetRawValue and Decode. Encode and Decode map a TimeSpan to a big endian 64-bit number whose
 * upper 32 bits hold the whole seconds in two's complement and whose lower 32 bits hold a
 * non-negative fraction. Value and storage states follow ActualizeValueState and
 * ActualizeDataStorageValueState.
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
    /// A TimeSpanT built-in datatype: a signed duration, encoded in 8 octets as a big endian
    /// fixed point number of seconds with 32 fraction bits (units of 1/2^32 s).
    /// </summary>
    [Serializable]
    public sealed class TimeSpan_t : SimpleDatatype_t, IEquivalent<TimeSpan_t>
    {
        #region Members

        private TimeSpan? _currentValue;
        private TimeSpan? _previousValue;
        private TimeSpan? _dsValue;

        /// <summary>
        /// Checks the shape before parsing: an optional minus, optional days followed by a dot,
        /// two-digit hours, minutes and seconds, and one to seven fraction digits, as in
        /// -2.00:00:00.5.
        /// </summary>
        private static readonly Regex _timeSpanRegex = new Regex(@"^-?(\d+\.)?\d{2}:\d{2}:\d{2}(\.\d{1,7})?$");

        #endregion

        #region Static string

        /// <summary>
        /// The TimeSpanT XMLSchema type name.
        /// </summary>
        public const string XsiTypeName = "TimeSpanT";

        public const int TimeSpanLength = 8;

        #endregion

        #region Properties

        /// <summary>
        /// The pattern a time span value must follow: [-][d.]hh:mm:ss[.fffffff].
        /// </summary>
        public Regex TimeSpanRegex
        {
            get { return _timeSpanRegex; }
        }

        public TimeSpan? CurrentValue
        {
            get { return _currentValue; }
            private set
            {
                _previousValue = _currentValue;
                _currentValue = value;
            }
        }

        public TimeSpan? PreviousValue
        {
            get { return _previousValue; }
        }

        public TimeSpan? DataStorageValue
        {
            get { return _dsValue; }
        }

        #endregion

        /// <summary>
        /// TimeSpanT has no attributes, so all TimeSpanT types are equivalent.
        /// </summary>
        public bool EquivalentTo(TimeSpan_t other)
        {
            // Any non-null TimeSpan_t counts as equivalent, because the type carries no attributes
            // to compare.
            return other != null;
        }

        public override void ResetToTypeDefault()
        {
            // Goes through the setter, so the old value becomes PreviousValue; the value state is
            // not changed.
            CurrentValue = TimeSpan.Zero;
        }

        public override SimpleDatatype_t Clone()
        {
            // Returns a fresh instance; no values or states are copied.
            return new TimeSpan_t();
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
            return TextResource.timeSpanGetTypeInfoString;
        }

        public override string GetTypeAdditionalInfo()
        {
            return TextResource.timeSpanGetTypeAdditionalInfoString;
        }

        /// <summary>
        /// Tries to set the duration from a string like 01:30:00 or -2.00:00:00.5.
        /// </summary>
        public override bool TrySetValue(string svalue, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(svalue))
            {
                errorMessage = TextResource.valueCannotBeNullErrorString;
                return false;
            }

            TimeSpan value;
            // The input is trimmed for both checks; the regex rejects shapes such as one-digit
            // hours before TimeSpan.TryParseExact turns the text into a TimeSpan.
            if (!TimeSpanRegex.IsMatch(svalue.Trim()) || !TimeSpan.TryParseExact(svalue.Trim(), "c", CultureInfo.InvariantCulture, out value))
            {
                errorMessage = TextResource.valueFormatErrorString;
                return false;
            }

            // Whole seconds must fit the signed 32-bit upper half of the encoding:
            // "30000.00:00:00" is 2,592,000,000 s and is refused, while anything up to
            // 2,147,483,647 s in either direction is accepted.
            if (Math.Abs(value.TotalSeconds) > int.MaxValue)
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
            return CurrentValue.HasValue ? Format(CurrentValue.Value) : UnkownValue;
        }

        public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            // Only an 8-octet ActualValue is decoded; anything else shows "?".
            return ActualValue != null && ActualValue.Length == TimeSpanLength ? Format(Decode(ActualValue)) : UnkownValue;
        }

        public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
        {
            return DataStorageValue.HasValue ? Format(DataStorageValue.Value) : UnkownValue;
        }

        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            // Both null and a wrong length throw ArgumentException; a null array is reported as
            // length 0.
            if (value == null || value.Length != TimeSpanLength)
            {
                throw new ArgumentException(string.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).", value == null ? "0" : value.Length.ToString(), TimeSpanLength.ToString()));
            }

            TimeSpan span = Decode(value);

            // A device value updates CurrentValue, ActualValue and the state; any other kind only
            // records the storage value.
            if (ReceivedValueType == ReceivedValueType.DeviceValue)
            {
                CurrentValue = span;
                ActualValue = value;
                ValueState = ValueState.Synchornized;
            }
            else
            {
                _dsValue = span;
            }

            ActualizeDataStorageValueState();
        }

        public override byte[] GetRawValue()
        {
            // With no value yet, the result is the encoding of zero, eight 00 octets.
            return Encode(CurrentValue ?? TimeSpan.Zero);
        }

        public override byte[] GetRandomValue()
        {
            // A random whole number of seconds from 0 to int.MaxValue - 1, which lies inside the
            // range TrySetValue allows.
            return Encode(TimeSpan.FromSeconds(new Random().Next()));
        }

        public override int GetLength()
        {
            return TimeSpanLength;
        }

        public override int GetBitLength()
        {
            return TimeSpanLength * 8;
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

        private static string Format(TimeSpan span)
        {
            return span.ToString("c", CultureInfo.InvariantCulture);
        }

        private static byte[] Encode(TimeSpan span)
        {
            // Floor, not truncation, keeps the fraction non-negative for negative spans: -0.5 s is
            // -5,000,000 ticks, which gives seconds -1 and remainingTicks 5,000,000.
            long seconds = (long)Math.Floor((double)span.Ticks / TimeSpan.TicksPerSecond);
            long remainingTicks = span.Ticks - seconds * TimeSpan.TicksPerSecond;
            // remainingTicks is scaled to units of 1/2^32 s, so 5,000,000 ticks give 0x80000000
            // and -0.5 s becomes raw 0xFFFFFFFF80000000. The division truncates, so a single tick
            // yields fraction 429.
            long raw = (seconds << 32) | (long)(((ulong)remainingTicks << 32) / TimeSpan.TicksPerSecond);

            byte[] bytes = new byte[TimeSpanLength];
            for (int i = 0; i < TimeSpanLength; i++)
            {
                // Most significant octet first: bytes[0] takes bits 63..56 of raw.
                bytes[i] = (byte)(raw >> (56 - 8 * i));
            }
            return bytes;
        }

        private static TimeSpan Decode(byte[] value)
        {
            long raw = 0;
            for (int i = 0; i < TimeSpanLength; i++)
            {
                // Rebuilds the 64-bit number from the big endian octets.
                raw = (raw << 8) | value[i];
            }

            // The arithmetic shift keeps the sign, so 0xFFFFFFFF in the upper half reads as -1
            // second.
            long seconds = raw >> 32;
            long fraction = raw & 0xFFFFFFFFL;

            // The fraction is turned back into ticks, rounding down. 0x80000000 gives 5,000,000
            // ticks, so -1 s + 0.5 s = -0.5 s. Fraction 429 gives 0 ticks, so a 1-tick span comes
            // back as zero.
            return TimeSpan.FromTicks(seconds * TimeSpan.TicksPerSecond + ((fraction * TimeSpan.TicksPerSecond) >> 32));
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

        public TimeSpan_t()
            : base()
        {
        }

        /// <summary>
        /// Creates an instance of the TimeSpan_t from the corresponding XML node.
        /// </summary>
        public TimeSpan_t(XmlNode timeSpanNode)
            : base(timeSpanNode)
        {
        }

        #endregion
    }
}
