using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD.Datatypes
{
	[Serializable]
	public sealed class Array_t : ComplexDatatype_t, IEquivalent<Array_t>
	{
		private UInt16 _count;
		private List<ArrayItem_t> _items = null;
		
		/// <summary>
		/// The data type of the elements in the array
		/// </summary>
		private SimpleDatatype_t _baseType = null;
		private DatatypeRef_t _datatypeRef = null;

		/// <summary>
		/// The type name used in the XML attribute (xsi:type)
		/// </summary>
		public const string XsiTypeName = "ArrayT";
		/// <summary>
		/// The name of the XML element for the base datatype
		/// </summary>
		public const string ElementSimpleDatatype = "SimpleDatatype";
		public const string AttributeCount = "count";
		public const string ArgumentDatatypeId = "datatypeId";

		public const int MinimumCount = 1;

		#region Properties

		public UInt16 Count
		{
			get { return _count; }
			set { _count = value; }
		}
		public IEnumerable<ArrayItem_t> Items
		{
			get { return _items; }
		}
		public SimpleDatatype_t BaseType
		{
			get { return _baseType; }
			set { _baseType = value; }
		}
		public DatatypeRef_t DatatypeRef
		{
			get { return _datatypeRef; }
			set { _datatypeRef = value; }
		}

		#endregion

		/// <summary>
		/// Determines if two Array objects are equivalent
		/// </summary>
		public bool EquivalentTo(Array_t other)
		{
			if (other == null)
				return false;

			// Arrays are only equivalent when both base types are the same concrete simple type
			// with equivalent settings. An array defined by a DatatypeRef is never equivalent.
			if (this.Count != other.Count)
				return false;

			// Determine the kind of comparison to use on the BaseType
			// Datatype ref are not handled
			if (this.DatatypeRef != null)
				return false;

			// Only simple datatype can be used in an Array
			if (this.BaseType is Boolean_t && other.BaseType is Boolean_t)
				return ((Boolean_t)this.BaseType).EquivalentTo((Boolean_t)other.BaseType);
			else if (this.BaseType is UInteger_t && other.BaseType is UInteger_t)
				return ((UInteger_t)this.BaseType).EquivalentTo((UInteger_t)other.BaseType);
			else if (this.BaseType is Integer_t && other.BaseType is Integer_t)
				return ((Integer_t)this.BaseType).EquivalentTo((Integer_t)other.BaseType);
			else if (this.BaseType is Float32_t && other.BaseType is Float32_t)
				return ((Float32_t)this.BaseType).EquivalentTo((Float32_t)other.BaseType);
			else if (this.BaseType is String_t && other.BaseType is String_t)
				return ((String_t)this.BaseType).EquivalentTo((String_t)other.BaseType);
			else if (this.BaseType is OctetString_t && other.BaseType is OctetString_t)
				return ((OctetString_t)this.BaseType).EquivalentTo((OctetString_t)other.BaseType);
			else if (this.BaseType is Time_t && other.BaseType is Time_t)
				return ((Time_t)this.BaseType).EquivalentTo((Time_t)other.BaseType);
			else if (this.BaseType is TimeSpan_t && other.BaseType is TimeSpan_t)
				return ((TimeSpan_t)this.BaseType).EquivalentTo((TimeSpan_t)other.BaseType);
			else
				return false;
		}

		/// <summary>
		/// Returns the raw data value of the complex datatype
		/// </summary>
		public override byte[] GetActualRawValue()
		{
			int bitLength = this.BaseType.GetBitLength();
			// Items are packed with item 0 in the most significant bits. For example, Count 3 with
			// 4-bit items gives offsets 8, 4, 0 in a (12+7)/8 = 2-byte buffer.
			int bitOffset = (Count - 1) * bitLength;
			var rawArray = new byte[(bitLength*Count + 7) / 8];
			for (var i = 0; i < Count; i++)
			{
				// This assumes _items holds exactly Count entries in subindex order.
				InsertItemDataToComplex(rawArray, this._items[i].GetActualRawValue(), (ushort) bitLength, (ushort) bitOffset);
				// update bitOffset
				if (bitOffset >= bitLength)
					bitOffset = bitOffset - bitLength;		
			}
			return rawArray;
		}

		public override void ResetToTypeDefault()
		{
			foreach (ArrayItem_t arrayItem in this.Items)
			{
				arrayItem.SimpleDatatype.ResetToTypeDefault();
			}
		}
		
		/// <summary>
		/// Init the basetype member and call the initialization of the items.
		/// Do the same as InitializeItems but does not check for null basetype
		/// as this is required during the initialization.
		/// </summary>
		public void InitializeBaseType(SimpleDatatype_t simpleDatatype)
		{
			this._baseType = simpleDatatype;
			InitializeItems();
		}

		public override DataStorageValueState GetDataStorageValueState()
		{
			// Arrays always report that the data storage needs an update.
			return DataStorageValueState.NeedUpdate;
		}

		/// <summary>
		/// Returns a string with relevant type attributes.
		/// </summary>
		public override string GetTypeInfo()
		{
			return TextResource.arrayGetTypeInfoString;
		}

		/// <summary>
		/// Returns a string with relevant additional type attributes.
		/// </summary>
		public override string GetTypeAdditionalInfo()
		{
			return String.Format(TextResource.arrayGetTypeAdditionalInfoString, Count.ToString());
		}

		public void SetDefaultValue(string defaultValue)
		{
			string errorMessage;
			foreach (ArrayItem_t item in _items)
			{
				// The parse result is not checked, and every item is marked Default whether or not
				// the value was accepted.
				item.SimpleDatatype.TrySetValue(defaultValue, out errorMessage);
				item.SimpleDatatype.ValueState = ValueState.Default;
			}
		}
		
		public override void SetValue(UInt16 subIndex, string svalue, out string errorMessage)
		{
			var item = _items.Find(x => x.Subindex == subIndex);
			if (item != null)
			{
				item.SetValue(svalue, out errorMessage);
				return;
			}
			// Only reached when no item has the given subindex.
			errorMessage = TextResource.givenIndexDoesNotExistErrorString;
		}

		public override void SetValue(UInt16 subIndex, byte[] value)
		{
			var item = _items.Find(x => x.Subindex == subIndex);
			// An unknown subindex is silently ignored.
			if (item != null)
				item.SetRawData(value, ReceivedValueType.DeviceValue);
		}

		public override string GetValue(UInt16 subIndex)
		{
			var item = _items.Find(x => x.Subindex == subIndex);
			if(item != null && item.GetValue() != null)
				return item.GetValue();
			// The placeholder is returned both for an unknown subindex and for an item with no
			// value.
			return SimpleDatatype_t.UnkownValue;
		}

		public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
		{
			XmlNode xNode = xDoc.CreateElement(nodeName, namespaceUri);

			// Append the attributes to the node
			if (IsIdDefined())
				xNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, this.Id));
			xNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, "http://www.w3.org/2001/XMLSchema-instance"));
			xNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCount, this.Count.ToString()));
			// The attribute is only written when it is not true, so true is left implicit in the
			// XML.
			if (this.SubindexAccessSupported != true)
				xNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindexAccessSupported, this.SubindexAccessSupported.ToString().ToLower()));

			// The reference takes priority because BaseType may have been filled from that same
			// reference while parsing.
			if (this.DatatypeRef != null)
				xNode.AppendChild(this.DatatypeRef.ToXmlNode(xDoc, namespaceUri));
			else if (this.BaseType != null)
				xNode.AppendChild(this.BaseType.ToXmlNode(xDoc, ElementSimpleDatatype, version, namespaceUri));

			return xNode;
		}
		
		public override int GetLength()
		{
			// Lengths are in whole bytes, rounded up. For example, 3 items of 4 bits are 12 bits,
			// which is 2 bytes. Without a base type the length is 0.
			if (this.BaseType != null)
				return (GetBitLength() + 7) / 8;
			else
				return 0;
		}

		public override int GetBitLength()
		{
			if (this.BaseType != null)
				return (this.Count * BaseType.GetBitLength());
			else
				return 0;
		}

		public override List<SingleValue_t> GetSingleValues()
		{
			return (new List<SingleValue_t>());
		}

		public override List<ValueRange_t> GetValueRanges()
		{
			return (new List<ValueRange_t>());
		}

		public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
		{
			Int32 dataLength = GetLength(); // In bytes
			ushort itemDataLength = (ushort)BaseType.GetBitLength(); // In bits
			// Only a buffer of exactly GetLength() bytes is accepted; any other length throws.
			if (value != null && value.Length == dataLength)
			{
				for (int i = 0; i < Count; i++)
					SetArrayItemData(value, itemDataLength * (Count - 1 - i), _items[i], ReceivedValueType);
			}
			else
				throw new ArgumentException(String.Format("The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).", value.Length.ToString(), dataLength.ToString()));
		}

		public override byte[] GetRandomValue()
		{
			ushort itemDataLength = (ushort)BaseType.GetBitLength(); // In bits
			int bitOffset = (Count - 1) * itemDataLength;
			var rawArray = new byte[((int)itemDataLength * Count + 7) / 8];
			for (var i = 0; i < Count; i++)
			{
				InsertItemDataToComplex(rawArray, this._items[i].GetRandomData(), itemDataLength, (ushort) bitOffset);
				// update bitOffset
				if (bitOffset >= itemDataLength)
					bitOffset = bitOffset - itemDataLength;
			}
			return rawArray;
		}

		public override byte[] GetRawValue()
		{
			ushort itemDataLength = (ushort)BaseType.GetBitLength(); // In bits
			int bitOffset = (Count - 1) * itemDataLength;
			var rawArray = new byte[((int)itemDataLength * Count + 7) / 8];
			for (var i = 0; i < Count; i++)
			{
				InsertItemDataToComplex(rawArray, this._items[i].GetRawData(), itemDataLength, (ushort) bitOffset);
				// update bitOffset
				if (bitOffset >= itemDataLength)
					bitOffset = bitOffset - itemDataLength;
			}
			return rawArray;
		}

		public override ValueState GetValueState()
		{
			var state = ValueState.Synchornized;
			foreach (var item in this.Items)
			{
				// Precedence is Error, then Modified, then Default, then Synchornized. Error stops
				// the scan. A later Default never lowers Modified. With no items the result is
				// Synchornized.
				if (state == ValueState.Synchornized &&	item.SimpleDatatype.ValueState == ValueState.Default)
					state = ValueState.Default;
				else if (item.SimpleDatatype.ValueState == ValueState.Modified)
				{
					state = ValueState.Modified;
				}
				else if (item.SimpleDatatype.ValueState == ValueState.Error)
				{
					state = ValueState.Error;
					break;
				}
			}
			return state;
		}

		public override void SetValueState(ValueState valueState, UInt16 subindex = 0)
		{
			// Subindex = 0 sets every items
			if (subindex == 0)
			{
				foreach (var item in this.Items)
				{
					// Marking an item synchronized also copies its current raw value into
					// ActualValue.
					if (valueState == ValueState.Synchornized)
						item.SimpleDatatype.ActualValue = item.GetActualRawValue();
					item.SimpleDatatype.ValueState = valueState;
				}
			}
			else
			{
				foreach (var item in this.Items)
				{
					if (item.Subindex == subindex)
					{
						if (valueState == ValueState.Synchornized)
							item.SimpleDatatype.ActualValue = item.GetActualRawValue();
						item.SimpleDatatype.ValueState = valueState;
					}
				}
			}
		}

		public void SetArrayCount(UInt16 itemCount)
		{
			// This can only shrink the array. Items are 1-based, so removing subindexes above
			// itemCount keeps the first itemCount elements.
			if (itemCount > 0 && itemCount < this.Count && this.BaseType != null)
			{
				this._items.RemoveAll(x => x.Subindex > itemCount);
				this._count = itemCount;
			}
		}

		public ArrayItem_t GetArrayItem(UInt16 subindex)
		{
			return _items.Find(x => x.Subindex == subindex);
		}

		/// <summary>
		/// Sets the raw data to the corresponding item of the array.
		/// The value of the items is calculated according to the item size and the number of items in the array.
		/// </summary>
		private void SetArrayItemData(byte[] rawData, int bitOffset, ArrayItem_t arrayItem, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
		{
			// Copy the raw data array to calculate the item value
			var originalRawData = new byte[rawData.Length];
			// This works on a copy because the rotation and reversal below would otherwise alter
			// the caller's buffer, which SetRawValue passes unchanged to every item.
			Array.Copy(rawData, originalRawData, rawData.Length);

			// The simple datatype representing the item in the array
			if (arrayItem.SimpleDatatype == null)
				return;
			
			// The byte array containing the data of the current item
			byte[] finalRawData = null;
			
			// The number of bits defining the item size is needed
			int itemBitLength = arrayItem.SimpleDatatype.GetBitLength();

			// Move the bytes to align to the right side (rotation)
			while (bitOffset > 0)
			{
				// RotateRight is called once per bit of bitOffset, so the item whose bits start at
				// bitOffset ends up at bit 0 of the buffer.
				Utility.RotateRight(originalRawData);
				bitOffset--;
			}

			// Calculate the reversed raw data array
			// That's because the bytes are arranged in little endian, so the
			// bit index and bit offset are right aligned
			Array.Reverse(originalRawData);
			
			// Get the bit number to define the GetBitLength() for the simple datatype
			// The ByteCount is the number of complete bytes
			byte byteCount = (byte)(itemBitLength / 8);
			
			// The bitCount is the one being align to the left by the application to the item byte
			byte bitCount = (byte)(itemBitLength % 8);
			// This keeps only the low bitCount bits of the partial byte. For example, bitCount 3
			// gives 0xFF << 3 = 0x7F8, low byte 0xF8, inverted 0x07. With bitCount 0 the mask is
			// 0x00, which only touches a byte past the item.
			byte mask = (byte)~BitConverter.GetBytes(0xFF << bitCount)[0];
			// When the item is a whole number of bytes, byteCount can equal the buffer length, so
			// there is no partial byte to mask.
			if (byteCount < originalRawData.Length)
				originalRawData[byteCount] = (byte)(originalRawData[byteCount] & mask);
			
			// Calculate the byte array containing the item data
			finalRawData = new byte[(itemBitLength + 7) / 8];
			for (int i = 0; i < (itemBitLength + 7) / 8; i++)
				finalRawData[i] = originalRawData[i];
			
			// Fix Bitconverter little/big endian losing leading zeros
			Array.Reverse(finalRawData);
			
			// Set item raw data
			arrayItem.SetRawData(finalRawData, ReceivedValueType);
		}
		
		private void InitializeItems()
		{
			// Each item gets its own clone of the base type so values do not share state.
			// Subindexes run from 1 to Count. Existing items are not cleared before appending.
			for (int i = 0; i < Count; i++)
				_items.Add(new ArrayItem_t((byte)(i + 1), this.BaseType.Clone()));
		}

		public Array_t(UInt16 count, SimpleDatatype_t basetype)
		{
			if (basetype == null)
				throw new ArgumentNullException("The 'basetype' argument can't be null.");

			// The minimum count is only enforced by this constructor.
			if (count < MinimumCount)
				throw new Exception(String.Format("The array's count must be at least {0}.", MinimumCount.ToString()));

			_count = count;
			_baseType = basetype;
			_items = new List<ArrayItem_t>(Count);

			InitializeItems();
		}

		public Array_t(XmlNode arrayNode, DatatypeCollection_t datatypeCollection)
			: base(arrayNode)
		{
			var countAttribute = XmlHelper.GetAttribute(arrayNode, AttributeCount);
			if (countAttribute == null)
			{
				// When missing attributes are tolerated, the array falls back to a single element.
				if (ParserSettings.TolerateMissingAttributes)
					_count = 1;
				else
					throw new System.MissingFieldException("The 'count' attribute is missing in the node {0}.", arrayNode.LocalName);
			}
			else
			{
				try
				{
					_count = Convert.ToUInt16(countAttribute.Value);
				}
				catch (Exception)
				{
					// An unparsable count also falls back to 1 when parsing exceptions are
					// tolerated.
					if (ParserSettings.TolerateParsingExceptions)
						_count = 1;
					else
						throw;
				}
			}

			var subindexAccessSupported = XmlHelper.GetAttribute(arrayNode, AttributeSubindexAccessSupported);
			if (subindexAccessSupported != null)
				this.SubindexAccessSupported = XmlHelper.XmlAttributeToBoolean(subindexAccessSupported);

			_items = new List<ArrayItem_t>(Count);
			foreach (XmlNode e in arrayNode.ChildNodes)
			{
				if (e.LocalName.Equals(ElementSimpleDatatype))
				{
					this._baseType = XmlHelper.ParseSimpleDatatype(e);
				}
				else if (e.LocalName.Equals("DatatypeRef"))
				{
					this._datatypeRef = new DatatypeRef_t(e);
					if (_datatypeRef != null)
					{
						this._baseType = (SimpleDatatype_t)datatypeCollection.GetDatatype(_datatypeRef.DatatypeId);
						if (this.BaseType == null && !ParserSettings.TolerateMissingReferencedDatatype)
							throw new MissingMemberException(String.Format("Can't find the referenced datatype (with id:{0}) in the datatype collection.", _datatypeRef.DatatypeId));
					}
					else
						throw new MissingMemberException("The 'datatypeId' from the DatatypeRef node is missing.");
				}
			}
			// Items are only created once a base type is known. A DatatypeRef is resolved through
			// the collection, and the result is cast to SimpleDatatype_t.
			if (this.BaseType != null)
				InitializeItems();
		}

		public Array_t(XmlNode arrayNode) : base(arrayNode)
		{
			var countAttribute = XmlHelper.GetAttribute(arrayNode, AttributeCount);
			if (countAttribute == null)
			{
				if (ParserSettings.TolerateMissingAttributes)
					_count = 1;
				else
					throw new System.MissingFieldException("The 'count' attribute is missing in the node {0}.", arrayNode.LocalName);
			}
			else
			{
				try
				{
					_count = Convert.ToUInt16(countAttribute.Value);
				}
				catch (Exception)
				{
					if (ParserSettings.TolerateParsingExceptions)
						_count = 1;
					else
						throw;
				}
			}

			var subindexAccessSupported = XmlHelper.GetAttribute(arrayNode, AttributeSubindexAccessSupported);
			if (subindexAccessSupported != null)
				this.SubindexAccessSupported = XmlHelper.XmlAttributeToBoolean(subindexAccessSupported);

			_items = new List<ArrayItem_t>(Count);
			foreach (XmlNode e in arrayNode.ChildNodes)
			{
				if (e.LocalName.Equals(ElementSimpleDatatype))
				{
					this._baseType = XmlHelper.ParseSimpleDatatype(e);
					// This constructor does not resolve a DatatypeRef, so an array defined by
					// reference gets no items and no base type here.
					InitializeItems();
				}
				else if (e.LocalName.Equals("DatatypeRef"))
				{
					this._datatypeRef = new DatatypeRef_t(e);
				}
			}
		}
	}
}
