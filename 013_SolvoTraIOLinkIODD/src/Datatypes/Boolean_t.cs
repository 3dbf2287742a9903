namespace SolvoTra.IOLink.IODD.Datatypes
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using SolvoTra.IOLink.IODD.Interfaces;
	using SolvoTra.IOLink.Resources;
	using SolvoTra.IOLink.IODD.Helper;
	using SolvoTra.IOLink.IODD.Types;


	/// <summary>
	/// IODD BooleanT: one byte on the wire, stored as FalseValue (0) or TrueValue (255). Any
	/// nonzero byte read in counts as true. When single values are defined, string input must match
	/// one of them.
	/// </summary>
	[Serializable]
	public sealed class Boolean_t : NumericType_t, IEquivalent<Boolean_t>
	{

		#region Definition

		private List<SingleValue_t> _singleValues;
		/// <summary>
		/// CurrentValue and _previousValue form a one-step history that ActualizeValueState relies
		/// on. _dsValue is the data storage copy and is set only by SetRawValue with a non-device
		/// ReceivedValueType.
		/// </summary>
		private int? _currentValue;
		private int? _previousValue;
		private int? _dsValue;


		public const int MaxNumberOfSingleValues = 2;
		public const int FalseValue = 0;
		/// <summary>
		/// True is 255, not 1, in CurrentValue, GetRawValue and ConvertButtonValueToByteArray.
		/// ConvertToByteArray and the Dec display format use 1 instead.
		/// </summary>
		public const int TrueValue = 255;
		public const string FalseStringValue = "false";
		public const string TrueStringValue = "true";




		/// <summary>
		/// The Xsi Type Name of the <see cref="Boolean_t"/>.
		/// <para>This constant string contains the string <c>BooleanT</c>.</para>
		/// </summary>
		public new const string XsiTypeName = "BooleanT";

		#endregion

		#region Methods

		#region Getter / Setter

		/// <summary>
		/// Get<para></para> the actual current value.
		/// </summary>
		public int? CurrentValue
		{
			get
			{
				return _currentValue;
			}
			private set
			{
				// The previous value is captured on every assignment, even an equal one. Assigning
				// the same value twice makes both equal, so ActualizeValueState then leaves
				// ValueState alone.
				this._previousValue = CurrentValue;
				this._currentValue = value;
			}
		}

		public int? PreviousValue
		{
			get
			{
				return _previousValue;
			}
		}

		public List<SingleValue_t> SingleValues
		{
			get
			{
				return _singleValues;
			}
		}

		public int? DataStorageValue
		{
			get
			{
				return _dsValue;
			}
		}

		#endregion


		/// <summary>
		/// Check<para></para> whether another <see cref="Boolean_t"/> is equivalent to this.
		/// <para>Two equivalent <see cref="Boolean_t"/> contain
		/// the same single values.</para>
		/// </summary>
		/// <param name="other">The object, which should be compared with this object.</param>
		/// <returns><c>True</c> if the other <see cref="Boolean_t"/> is equivalent to this object, otherwise <c>false</c>.</returns>
		public bool EquivalentTo(Boolean_t other)
		{
			// Only the single values are compared, position by position in list order. Current and
			// data storage values are ignored.
			if (other == null)
			{
				return false;
			}
			if (this.SingleValues.Count != other.SingleValues.Count)
			{
				return false;
			}
			for (int i = 0; i < this.SingleValues.Count; i++)
			{
				if (!this.SingleValues[i].EquivalentTo(other.SingleValues[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reset<para></para> the value of this <see cref="Boolean_t"/> to the default value.
		/// </summary>
		public override void ResetToTypeDefault()
		{
			// Goes through the property, so the previous value shifts, but ValueState is not
			// updated here.
			this.CurrentValue = Boolean_t.FalseValue;
		}

		/// <summary>
		/// Clone<para></para> this object.
		/// </summary>
		/// <returns></returns>
		public override SimpleDatatype_t Clone()
		{
			Boolean_t boolObj = new Boolean_t(this);
			return boolObj;
		}


		/// <summary>
		/// Get<para></para> the type information, such as len, fixlen, readAccess, writeAccess etc.
		/// </summary>
		/// <returns>The type information as a formatted string.</returns>
		public override string GetTypeInfo()
		{
			// len, fixlen, readAccess, writeAccess

			return TextResource.booleanGetTypeInfoString;
		}

		/// <summary>
		/// Get<para></para> some additional information about this type, such as the single values.
		/// </summary>
		/// <returns>The additional information about this type as a formatted string.</returns>
		public override string GetTypeAdditionalInfo()
		{
			// Single values
			return TextResource.booleanGetTypeAdditionalInfoString;
		}

		/// <summary>
		/// Get<para></para> the list of single values.
		/// </summary>
		/// <returns></returns>
		public override List<SingleValue_t> GetSingleValues()
		{
			return this._singleValues;
		}

		/// <summary>
		/// Simple datatypes do not have value ranges.
		/// </summary>
		/// <returns></returns>
		public override List<ValueRange_t> GetValueRanges()
		{
			// Returns a new empty list on every call, so items added by a caller are not kept.
			return new List<ValueRange_t>();
		}


		/// <summary>
		/// Set<para></para> this <see cref="Boolean_t"/>'s <see cref="CurrentValue"/> to its <paramref name="bvalue"/>.
		/// </summary>
		/// <param name="bvalue">The boolean value.</param>
		public void SetValue(bool bvalue)
		{
			// Unlike TrySetValue, this skips the single value check, so a state with no matching
			// single value can still be set.
			this.CurrentValue = bvalue ? Boolean_t.TrueValue : Boolean_t.FalseValue;
			this.ActualizeValueState();
		}

		/// <summary>
		/// Try<para></para> to set this object's <see cref="CurrentValue"/>
		/// to its <paramref name="svalue"/>.
		/// </summary>
		/// <param name="svalue">The string representation of the new value.</param>
		/// <param name="errorMessage">OnError, _errorMessage will be filled with an explanation about why the set failed.</param>
		/// <returns>
		/// True <para></para> if the parse was successful, otherwise False. 
		/// </returns>
		public override bool TrySetValue(string svalue, out string errorMessage)
		{
			errorMessage = string.Empty;

			// Input like "Name (true)" is first reduced by ExtractSingleValueFromString. "0"/"1"
			// must then match exactly, "false"/"true" in any case. Spaces are not stripped here,
			// unlike in TrySetFormattedValue.
			if (!string.IsNullOrEmpty(svalue))
			{
				// check if value is a defined single value
				if (svalue.Contains("("))
				{
					// extract the value
					svalue = ExtractSingleValueFromString(svalue);
				}

				// check if svalue is FalseValue or TrueValue
				if (svalue.Equals("0") || svalue.Equals(FalseStringValue, StringComparison.OrdinalIgnoreCase))
				{
					// SetValue(int) fails only when single values are defined and none matches
					// this state.
					if (SetValue(Boolean_t.FalseValue))
					{
						return true;
					}
					else
					{
						errorMessage = TextResource.singleValueErrorString;
						return false;
					}
				}
				else if (svalue.Equals("1") || svalue.Equals(TrueStringValue, StringComparison.OrdinalIgnoreCase))
				{
					if (SetValue(Boolean_t.TrueValue))
					{
						return true;
					}
					else
					{
						errorMessage = TextResource.singleValueErrorString;
						return false;
					}
				}
				else
				{
					errorMessage = TextResource.valueMustBeTrueFalseErrorString;
					return false;
				}
			}

			// Reached for null or empty input.
			errorMessage = TextResource.valueCannotBeNullErrorString;
			return false;
		}

		/// <summary>
		/// Get<para></para> the current value as byte array.
		/// </summary>
		/// <returns></returns>
		public override byte[] GetRawValue()
		{
			// Any nonzero current value is sent as 255. An unset value is sent as 0, the same as
			// false.
			if (this.CurrentValue.HasValue)
			{
				switch (this.CurrentValue.Value)
				{
					case Boolean_t.FalseValue:
						return new byte[] { 0 };
					default:
						return new byte[] { Boolean_t.TrueValue };
				}
			}
			else
				return new byte[] { 0 };
		}

		/// <summary>
		/// Get<para></para> the current value as string.
		/// <para>The string will contain the boolean value. It will be <c>true</c> or <c>false</c>.</para>
		/// </summary>
		/// <returns></returns>
		public override string GetValue()
		{
			if (this.CurrentValue.HasValue)
			{
				switch (this.CurrentValue.Value)
				{
					case Boolean_t.FalseValue:
						return FalseStringValue;
					default:
						return TrueStringValue;
				}
			}

			// An unset value gives UnkownValue rather than "false".
			return SimpleDatatype_t.UnkownValue;
		}

		/// <summary>
		/// Get<para></para> the device's actual value.
		/// </summary>
		/// <param name="displayFormat">Some formatting will be applied, such as a value for representing a hexa value (eg. for displaying colors).</param>
		/// <param name="offset">The offset.</param>
		/// <param name="gradient">The gradient.</param>
		/// <returns></returns>
		public override string GetActualValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
		{
			string actualValueString = SimpleDatatype_t.UnkownValue;

			// Only a one-byte device value is shown; null or any other length leaves UnkownValue.
			// Example: byte 0x01 shows as "true", or "<name> (true)" when a named single value
			// matches 255.
			if (this.ActualValue != null && this.ActualValue.Length == 1)
			{
				int actualValue = this.ActualValue[0] == 0 ? FalseValue : TrueValue;

				SingleValue_t singleValue = this.SingleValues.Find(x => x.ToBoolean() == actualValue);

				actualValueString = ApplyFormatting(actualValue, displayFormat);

				if (singleValue != null && singleValue.NameIsDefined())
				{
					actualValueString = string.Format("{0} ({1})", singleValue.Name.Value, actualValueString);
				}
			}

			return actualValueString;

		}

		/// <summary>
		/// Simple<para></para> datatypes support only one value, i.e. it is the current value.
		/// Therefore the <paramref name="ReceivedValueType"/> parameter is not used.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="ReceivedValueType"></param>
		public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
		{
			// Only one-byte data is accepted. Nonzero bytes are normalised to TrueValue for the
			// stored value, but ActualValue keeps the received array as it came.
			if (value != null && value.Length == 1)
			{
				int temp = value[0] == 0 ? 0 : TrueValue;

				// ValueState is set to Synchornized before ActualizeDataStorageValueState runs,
				// because that method compares against the data storage value only in that state.
				if (ReceivedValueType == ReceivedValueType.DeviceValue)
				{
					CurrentValue = temp;
					ValueState = ValueState.Synchornized;
					ActualValue = value;
				}
				else
				{
					this._dsValue = temp;
				}

				ActualizeDataStorageValueState();
			}
			else
			{
				throw new ArgumentException(string.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type (1 byte).", value.Length.ToString()));
			}
		}
	
		/// <summary>
		/// Set<para></para> the new <see cref="ValueState"/>.
		/// </summary>
		/// <param name="valueState">The new value state.</param>
		/// <param name="subindex">Since simple data types do not support subindexing, the subindex parameter is ignored.</param>
		public override void SetValueState(ValueState valueState, ushort subindex = 0)
		{
			if (valueState == ValueState.Synchornized)
			{
				// ActualValue is rebuilt from CurrentValue before the state changes, so a
				// synchronised object reports its current value as the device value.
				this.ActualValue = GetRawValue();
			}
			this.ValueState = valueState;
			ActualizeDataStorageValueState();
		}

		/// <summary>
		/// Get<para></para> a new random value from the list of single values.
		/// <para>If the list of single values is empty then a new random value will be generated.</para>
		/// </summary>
		/// <returns></returns>
		public override byte[] GetRandomValue()
		{
			Random random = new Random();

			// With no single values the index is 0 or 1; otherwise it ranges over the list count.
			// Index 0 always yields false and any other index true, whatever the single value at
			// that index holds.
			int randomIndex = SingleValues.Count > 0 ? random.Next(0, SingleValues.Count) : random.Next(0, MaxNumberOfSingleValues);

			switch (randomIndex)
			{
				case 0:
					return new byte[] { FalseValue };

				default:
					return new byte[] { TrueValue };
			}
		}

		/// <summary>
		/// Get<para></para> the current value as a formatted string.
		/// </summary>
		/// <param name="displayFormat">Some formating will be applied, such a hexa value representation.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="gradient">The gradient.</param>
		/// <returns></returns>
		public override string GetFormattedValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
		{
			string actualValueString = SimpleDatatype_t.UnkownValue;

			if (this.CurrentValue.HasValue)
			{
				// A nonzero value is matched against the single values as TrueValue, while
				// formatting uses the stored value itself.
				int actualValue = this.CurrentValue.Value == 0 ? FalseValue : TrueValue;
				SingleValue_t singleValue = this.SingleValues.Find(x => x.ToBoolean() == actualValue);

				actualValueString = ApplyFormatting(CurrentValue.Value, displayFormat);

				if (singleValue != null && singleValue.NameIsDefined())
				{
					actualValueString = string.Format("{0} ({1})", singleValue.Name.Value, actualValueString);
				}
			}

			return actualValueString;
		}

		/// <summary>
		/// Get<para></para> the data storage value as a formatted string.
		/// </summary>
		/// <param name="displayFormat">Some formatting will be applied, such a hexa value representation.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="gradient">The gradient.</param>
		/// <returns></returns>
		public override string GetDataStorageValue(DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
		{
			string actualValueString = SimpleDatatype_t.UnkownValue;

			if (this.DataStorageValue.HasValue)
			{
				// Same lookup as GetFormattedValue, applied to the data storage copy. An unset
				// copy gives UnkownValue.
				int actualValue = this.DataStorageValue.Value == 0 ? FalseValue : TrueValue;

				SingleValue_t singleValue = this.SingleValues.Find(x => x.ToBoolean() == actualValue);

				actualValueString = ApplyFormatting(DataStorageValue.Value, displayFormat);

				if (singleValue != null && singleValue.NameIsDefined())
				{
					actualValueString = string.Format("{0} ({1})", singleValue.Name.Value, actualValueString);
				}
			}

			return actualValueString;
		}

		/// <summary>
		/// Try<para></para> to set this object's <see cref="CurrentValue"/>
		/// to its <paramref name="svalue"/>.
		/// </summary>
		/// <param name="svalue">The formatted string representation of the new value.</param>
		/// <param name="errorMessage">
		/// OnError, the <paramref name="errorMessage"/> will be filled with an explanation about why the set failed.
		/// </param>
		/// <param name="displayFormat">The <see cref="DisplayFormat_t"/> of the <paramref name="svalue"/>.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="gradient">The gradient.</param>
		/// <returns>
		/// True if the parse was successful, otherwise False.
		/// </returns>
		public override bool TrySetFormattedValue(string svalue, out string errorMessage, DisplayFormat_t displayFormat = null, decimal offset = 0, decimal gradient = 1)
		{
			errorMessage = string.Empty;

			if (!string.IsNullOrEmpty(svalue))
			{
				// check if value is a defined single value
				if (svalue.Contains("("))
				{
					// extract the value
					svalue = ExtractSingleValueFromString(svalue);
				}

				// Spaces are removed before matching, so " true " and "t r u e" are both accepted.
				string temp = svalue.Replace(" ", string.Empty);

				// check if svalue is FalseValue or TrueValue
				if (temp.Equals(FalseStringValue, StringComparison.OrdinalIgnoreCase) || temp.Equals("0", StringComparison.OrdinalIgnoreCase))
				{
					if (SetValue(Boolean_t.FalseValue))
					{
						return true;
					}
					else
					{
						errorMessage = TextResource.singleValueErrorString;
						return false;
					}
				}
				else if (temp.Equals(TrueStringValue, StringComparison.OrdinalIgnoreCase) || temp.Equals("1", StringComparison.OrdinalIgnoreCase))
				{
					if (SetValue(Boolean_t.TrueValue))
					{
						return true;
					}
					else
					{
						errorMessage = TextResource.singleValueErrorString;
						return false;
					}
				}
				else
				{
					errorMessage = TextResource.valueMustBeTrueFalseErrorString;
					return false;
				}
			}

			errorMessage = TextResource.valueCannotBeNullErrorString;
			return false;
		}

		/// <summary>
		/// Convert<para></para> the given value to an byte array.
		/// </summary>
		/// <param name="value">The value in string type.</param>
		/// <returns>A byte array containing the value.</returns>
		/// <exception cref="ArgumentNullException">OnError, <paramref name="value"/> is <c>null</c>.</exception>
		public override byte[] ConvertToByteArray(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(value);
			}

			// Unrecognised text gives 0 instead of an error. True becomes 1 here, while
			// ConvertButtonValueToByteArray gives TrueValue.
			if (value.Equals(FalseStringValue, StringComparison.OrdinalIgnoreCase) || value.Equals("0", StringComparison.OrdinalIgnoreCase))
			{
				return new byte[] { 0 };
			}
			else if (value.Equals(TrueStringValue, StringComparison.OrdinalIgnoreCase) || value.Equals("1", StringComparison.OrdinalIgnoreCase))
			{
				return new byte[] { 1 };
			}
			else
			{
				return new byte[] { 0 };
			}

		}

		public override byte[] ConvertButtonValueToByteArray(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(value);
			}

			if (value.Equals(FalseStringValue, StringComparison.OrdinalIgnoreCase) || value.Equals("0", StringComparison.OrdinalIgnoreCase))
			{
				return new byte[] { 0 };
			}
			else if (value.Equals(TrueStringValue, StringComparison.OrdinalIgnoreCase) || value.Equals("1", StringComparison.OrdinalIgnoreCase))
			{
				// Button input sends TrueValue (255) for true.
				return new byte[] {TrueValue};
			}
			else
			{
				return new byte[] { 0 };
			}
		}

		/// <summary>
		/// Get<para></para> the <c>length</c> of this object in bytes.
		/// </summary>
		/// <returns></returns>
		public override int GetLength()
		{
			// 1 byte ...
			return 1;
		}

		/// <summary>
		/// Get<para></para> the <c>length</c> of this object in bits.
		/// </summary>
		/// <returns></returns>
		public override int GetBitLength()
		{
			// ... or 1 bit
			return 1;
		}


		/// <summary>
		/// Create<para></para> an XML representation for this object in the given document.
		/// <para>This method is invoked by <see cref="SimpleDatatype_t.ToXmlNode(XmlDocument,string,Types.IODDVersion,string)"/>. 
		/// </para>
		/// </summary>
		/// <param name="xDoc">The XML document.</param>
		/// <param name="nodeName">The name of this object in the XML file.</param>
		/// <param name="version">The IODD version of the XML file.</param>
		/// <param name="namespaceUri">The namespace of all nodes in the XML file.</param>
		/// <returns>An XML node for this object.</returns>
		public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
		{
			// The id attribute is written only when defined. Single values follow the xsi:type
			// attribute in list order.
			XmlNode xBoolean = xDoc.CreateElement(nodeName, namespaceUri);

			if (this.IsIdDefined())
			{
				xBoolean.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, Boolean_t.AttributeId, this.Id));
			}

			xBoolean.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, Boolean_t.XsiTypeName, Boolean_t.AttributeXsiTypeNamespace, "http://www.w3.org/2001/XMLSchema-instance"));

			foreach (SingleValue_t singleValue in this.SingleValues)
			{
				xBoolean.AppendChild(singleValue.ToXmlNode(xDoc, namespaceUri));
			}

			return xBoolean;
		}


		/// <summary>
		/// Apply<para></para> formatting to a value.
		/// </summary>
		/// <param name="value">The value to format.</param>
		/// <param name="displayFormat">The formatting, e.g. hexadecimal value.</param>
		/// <returns>A formatted string.</returns>
		public static string ApplyFormatting(int value, DisplayFormat_t displayFormat = null)
		{
			// No format, or any format other than Dec, gives "false"/"true"; Dec gives "0" or "1".
			// Example: 255 with Dec is "1", and with null it is "true".
			if (displayFormat == null ||
				displayFormat.Format != DisplayFormats_t.Dec)
			{
				switch (value)
				{
					case FalseValue:
						return FalseStringValue;
					default:
						return TrueStringValue;
				}
			}
			else
			{
				if (displayFormat.Format == DisplayFormats_t.Dec)
				{
					if (value == FalseValue)
					{
						return value.ToString();
					}
					else
					{
						return "1";
					}
				}
				else
				{
					return string.Empty;
				}

			}
		}

		/// <summary>
		/// Check<para></para> if the given value is defined as a single value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool IsSingleValue(int value)
		{
			// Each single value's ToBoolean() is compared with the 0/255 encoding passed in.
			return this.SingleValues.Exists(x => x.ToBoolean() == value);
		}

		/// <summary>
		/// Set<para></para> this <see cref="Boolean_t"/>'s value to the specified value.
		/// </summary>
		/// <param name="value">The new value.</param>
		/// <returns></returns>
		private bool SetValue(int value)
		{
			// With no single values any value is accepted; otherwise the value must match one of
			// them.
			if (this.SingleValues.Count > 0)
			{
				if (IsSingleValue(value))
				{
					this.CurrentValue = value;
					ActualizeValueState();

					return true;
				}
				else
					return false;

			}
			else
			{
				CurrentValue = value;
				ActualizeValueState();
				return true;
			}
		}

		/// <summary>
		/// Actualize<para></para> <see cref="ValueState"/>.
		/// </summary>
		private void ActualizeValueState()
		{
			// ValueState becomes Modified on the first assignment or on a change. An unchanged
			// value keeps the existing state, so a Synchornized object set to the same value stays
			// Synchornized.
			if (this.PreviousValue == null)
			{
				this.ValueState = Types.ValueState.Modified;
			}
			else if (this.CurrentValue != this.PreviousValue)
			{
				this.ValueState = Types.ValueState.Modified;
			}
		}

		private void ActualizeDataStorageValueState()
		{
			// When synchronised with a known current value: UpToDate if equal to the data storage
			// value, NeedUpdate if not, Unknown if there is none. Otherwise UpToDate once a data
			// storage value exists, and left unchanged if none does.
			if (ValueState == ValueState.Synchornized && CurrentValue != null)
			{
				if (_dsValue != null)
				{
					if (CurrentValue == _dsValue)
					{
						DsValueState = DataStorageValueState.UpToDate;
					}
					else
					{
						DsValueState = DataStorageValueState.NeedUpdate;
					}
				}
				else
				{
					DsValueState = DataStorageValueState.Unknown;
				}
			}
			else
			{
				if (_dsValue != null)
				{
					DsValueState = DataStorageValueState.UpToDate;
				}
			}
		}


		#endregion

		#region Constructors

		/// <summary>
		/// Create<para></para> a new instance of <see cref="Boolean_t"/>.
		/// </summary>
		public Boolean_t()
		{
			// The capacity reflects the two single values a boolean may have; it does not limit
			// the list.
			this._singleValues = new List<SingleValue_t>(MaxNumberOfSingleValues);
		}

		/// <summary>
		/// Create<para></para> a new instance of <see cref="Boolean_t"/>
		/// from another <see cref="Boolean_t"/>.
		/// </summary>
		/// <param name="objectToClone">The object to be cloned.</param>
		public Boolean_t(Boolean_t objectToClone)
		{
			// Copies the single value list but shares its SingleValue_t objects. The current,
			// previous and data storage values of this class start unset.
			if (objectToClone.SingleValues == null)
			{
				this._singleValues = new List<SingleValue_t>(MaxNumberOfSingleValues);
			}
			else
			{
				this._singleValues = new List<SingleValue_t>(objectToClone.SingleValues);
			}
		}

		/// <summary>
		/// Create<para></para> a new instance of <see cref="Boolean_t"/>
		/// from an XML node.
		/// </summary>
		/// <param name="booleanNode">The XML node containing the boolean definition.</param>
		public Boolean_t(XmlNode booleanNode)
			: base(booleanNode)
		{
			this._singleValues = new List<SingleValue_t>(MaxNumberOfSingleValues);

			foreach (XmlNode childNode in booleanNode.ChildNodes)
			{
				// Matched by local name only, so the namespace prefix does not matter.
				if (childNode.LocalName.Equals("SingleValue"))
				{
					this.SingleValues.Add(new SingleValue_t(childNode));
				}
			}

			// More than two single values are rejected only when ParserSettings.ValidateInput is
			// on; otherwise all of them are kept.
			if (SingleValues.Count > MaxNumberOfSingleValues && ParserSettings.ValidateInput)
			{
				throw new Exception("A boolean type can only have two single value defined.");
			}
		}
		#endregion



	}
}
