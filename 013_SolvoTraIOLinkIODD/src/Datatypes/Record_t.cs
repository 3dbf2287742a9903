using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Recordt built-in datatype.
    /// </summary>
    [Serializable]
    public sealed class Record_t : ComplexDatatype_t, IEquivalent<Record_t>
    {
        #region Members
        /// <summary>
        /// The XML constructors keep this list sorted by Subindex. Items added later through
        /// RecordItems keep whatever position they are added at.
        /// </summary>
        private List<RecordItem_t> _recordItems;
        /// <summary>
        /// The length in octets is derived by rounding this up; see GetLength.
        /// </summary>
        private ushort _bitLength; //in bit!!
        #endregion
        #region Static string
        /// <summary>
        ///  The RecordT XMLSchema type name.
        /// </summary>
        public const string XsiTypeName = "RecordT";
        /// <summary>
        /// The string constant for the BitLength attribute.
        /// </summary>
        public const string AttributeBitlengthName = "bitLength";
        /// <summary>
        /// The minimum bit length value.
        /// </summary>
        public const int MinimumBitlengthValue = 1;
        /// <summary>
        /// The maximum bit length value.
        /// </summary>
        public const int MaximumBitlengthValue = 1856;
        #endregion
        #region Properties
        /// <summary>
        /// The list of record items.
        /// </summary>
        public List<RecordItem_t> RecordItems
        {
            get { return _recordItems; }
        }
        /// <summary>
        /// The bit length of a record type.
        /// </summary>
        public ushort BitLength
        {
            get { return _bitLength; }
            // No check against MinimumBitlengthValue or MaximumBitlengthValue is made here.
            set { _bitLength = value; }
        }
        #endregion

        /// <summary>
        /// Check whether the current RecordT type is equivalent with the other type.
        /// </summary>
        /// <param name="other">The other type to compare with.</param>
        /// <returns></returns>
        public bool EquivalentTo(Record_t other)
        {
            if (other == null) return false;
            if (BitLength != other.BitLength) return false;
            // Items are compared pairwise by list position, so both records need the same item
            // order. The XML constructors give subindex order.
            if (RecordItems.Count != other.RecordItems.Count) return false;

            for (int i = 0; i < RecordItems.Count; i++)
            {
                if (!RecordItems[i].EquivalentTo(other.RecordItems[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the actual value of a record type as pure byte array.
        /// </summary>
        /// <returns>An octet sequence with the current values of a record.</returns>
        public override byte[] GetActualRawValue()
        {
            // The buffer size comes from BitLength. Each item is placed at its own BitOffset with
            // the bit length of its simple datatype.
            var returnVal = new byte[GetLength()];

            foreach (var recordItem in RecordItems)
            {
                InsertItemDataToComplex(returnVal, recordItem.GetActualRawValue(), (ushort)recordItem.SimpleDatatype.GetBitLength(), recordItem.BitOffset);
            }

            return returnVal;
        }

        /// <summary>
        /// Resets the current value of a record type to its type default.
        /// </summary>
        public override void ResetToTypeDefault()
        {
            foreach (var recItem in RecordItems)
            {
                recItem.SimpleDatatype.ResetToTypeDefault();
            }
        }

        /// <summary>
        /// Gets the data storage value state of the record item list.
        /// </summary>
        /// <returns></returns>
        public override DataStorageValueState GetDataStorageValueState()
        {
            // A record is always reported as needing a data storage update. Item states are not
            // consulted.
            return DataStorageValueState.NeedUpdate;
        }

        /// <summary>
        /// Get the current ValueState of a RecordT.
        /// This function needs to look at the value states of each recordItem.
        /// </summary>
        /// <returns></returns>
        public override ValueState GetValueState()
        {
            // Starts as Synchronized, so an empty record reports Synchronized.
            ValueState vs = ValueState.Synchornized;

            foreach (var item in RecordItems)
            {
                // Default is taken only while nothing worse has been seen. {Default, Modified}
                // gives Modified, and {Modified, Default} stays Modified.
                if (vs == ValueState.Synchornized && item.SimpleDatatype.ValueState == Types.ValueState.Default)
                {
                    vs = ValueState.Default;
                }
                else if (item.SimpleDatatype.ValueState == Types.ValueState.Modified)
                {
                    vs = ValueState.Modified;
                }
                else if (item.SimpleDatatype.ValueState == Types.ValueState.Error)
                {
                    // Error outranks every other state, so the scan stops here.
                    vs = ValueState.Error;
                    break;
                }
            }

            return vs;
        }

        /// <summary>
        /// Sets the value state of a record.
        /// </summary>
        /// <param name="valueState">The value state to set.</param>
        /// <param name="subindex">Set only the corresponding record item.</param>
        public override void SetValueState(ValueState valueState, ushort subindex = 0)
        {
            // Subindex 0 addresses the whole record. Any other value addresses only items with
            // that subindex, and an unknown subindex changes nothing.
            if (subindex == 0)
            {
                foreach (var item in RecordItems)
                {
                    if (valueState == Types.ValueState.Synchornized)
                    {
                        // On synchronisation, each item's raw data is captured as its actual value
                        // before the state is set.
                        item.SimpleDatatype.ActualValue = item.GetRawData();
                    }

                    item.SimpleDatatype.ValueState = valueState;
                }
            }
            else
            {
                foreach (var item in RecordItems)
                {
                    if (item.Subindex == subindex)
                    {
                        if (valueState == Types.ValueState.Synchornized)
                        {
                            item.SimpleDatatype.ActualValue = item.GetRawData();
                        }

                        item.SimpleDatatype.ValueState = valueState;
                    }
                }
            }
            
        }

        /// <summary>
        /// Gets the type information of a record type. A record is in this context a key word.
        /// </summary>
        /// <returns>A string containing the type information.</returns>
        public override string GetTypeInfo()
        {
            return TextResource.recordGetTypeInfoString;
        }
        /// <summary>
        /// Gets the additional type information of a record. The additional type information for a record is just the count of record item in the record.
        /// </summary>
        /// <returns>A string containing the additional type information.</returns>
        public override string GetTypeAdditionalInfo()
        {
            // The format string receives the item count and then the bit length.
            return string.Format(TextResource.recordGetTypeAdditionalInfoString, _recordItems.Count, this.BitLength.ToString());
        }

        /// <summary>
        /// Gets a record type as XML node.
        /// </summary>
        /// <param name="xDoc">The xml document where the corresponding node should be added.</param>
        /// <param name="nodeName">The name of the node.</param>
        /// <param name="version">The version of the IODD to create.</param>
        /// <param name="namespaceUri">The IODD namespace.</param>
        /// <returns>A record type as xml node.</returns>
        public override XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined())
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));
            }
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeXsiType, XsiTypeName, AttributeXsiTypeNamespace, IODD_Constants.XMLSchemaInstanceNamespaceUri));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBitlengthName, BitLength.ToString()));
            // The attribute is written only when false, so true is left to the absence of the
            // attribute.
            if (!this.SubindexAccessSupported)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindexAccessSupported, SubindexAccessSupported.ToString().ToLower()));
            }
            
            // Items are written in subindex order, independent of their order in the list.
            foreach (RecordItem_t recordItem in this.RecordItems.OrderBy(x=>x.Subindex))
            {
                node.AppendChild(recordItem.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// Sets the value of a record type with raw data received from the device.
        /// </summary>
        /// <param name="value">A octet sequence to wrapp in a record.</param>
        public override void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            int length = GetLength();

            // The data must be exactly GetLength octets. For example, a BitLength of 20 requires 3
            // octets.
            if (value != null && value.Length != 0 && value.Length == length)
            {
                var recordItems = this.RecordItems;
                foreach (var recordItem in recordItems)
                {
                    // Each item extracts its bits from the complete buffer. SetRecordItemData
                    // works on a copy, so value is not changed between items.
                    SetRecordItemData(value, recordItem, ReceivedValueType);
                }
            }
            else
            {
                throw new ArgumentException(
                    string.Format(
                        "The received data length ({0} byte) does not corresponds with the length defined by the data type ({1} byte).",
                        value.Length.ToString(), length.ToString()));
            }
        }

        /// <summary>
        /// Gets the raw value of a record.
        /// </summary>
        /// <returns>The raw data of a record.</returns>
        public override byte[] GetRawValue()
        {
            byte[] completeRawData = new byte[GetLength()];

            foreach (var recordItem in this.RecordItems)
            {
                InsertItemDataToComplex(completeRawData, recordItem.GetRawData(), (ushort)recordItem.SimpleDatatype.GetBitLength(), recordItem.BitOffset);
            }

            return completeRawData;
        }

        /// <summary>
        /// Gets a random value fitting for record.
        /// </summary>
        /// <returns>A random value fitting for record.</returns>
        public override byte[] GetRandomValue()
        {
            byte[] completeRawData = new byte[GetLength()];

            foreach (var recordItem in this.RecordItems)
            {
                InsertItemDataToComplex(completeRawData, recordItem.GetRandomData(), (ushort)recordItem.SimpleDatatype.GetBitLength(), recordItem.BitOffset);
            }

            return completeRawData;
        }

        /// <summary>
        /// Determines the type length of a record in octet.
        /// </summary>
        /// <returns>The raw data length in octet.</returns>
        public override int GetLength()
        {
            // Rounds up to whole octets: 1 gives 1, 8 gives 1, 9 gives 2, and 1856 gives 232.
            return (BitLength + 7) / 8;
        }

        /// <summary>
        /// Gets the bit length of a record. 
        /// </summary>
        /// <returns>The raw data bit length of a record.</returns>
        public override int GetBitLength()
        {
            return BitLength;
        }


        /// <summary>
        /// Tries to set the value of a record item contained by the record.
        /// </summary>
        /// <param name="subIndex">The subindex of the record item.</param>
        /// <param name="svalue">The value to set.</param>
        /// <param name="errorMessage">The detailed error message.</param>
        public override void SetValue(ushort subIndex, string svalue, out string errorMessage)
        {
            // An unknown subindex reports an error message instead of throwing.
            RecordItem_t recitem = _recordItems.Find(x => x.Subindex == subIndex);
            if (recitem != null)
            {
                recitem.SetValue(svalue, out errorMessage);
            }
            else
            {
                errorMessage = TextResource.givenIndexDoesNotExistErrorString;
            }
        }

        /// <summary>
        /// Sets the value of a record item contained by the record.
        /// </summary>
        /// <param name="subIndex">The subindex of the record item.</param>
        /// <param name="value"> The value to set.</param>
        public override void SetValue(ushort subIndex, byte[] value)
        {
            RecordItem_t recitem = _recordItems.Find(x => x.Subindex == subIndex);
            if (recitem != null)
            {
                // Unlike the string overload, an unknown subindex is ignored without feedback.
                recitem.SetRawData(value, ReceivedValueType.DeviceValue);
            }
        }

        /// <summary>
        /// Gets the value of a record item contained by the arecord.
        /// </summary>
        /// <param name="subIndex">The subindex of the record item.</param>
        /// <returns>The value of the record item.</returns>
        public override string GetValue(ushort subIndex)
        {
            RecordItem_t recitem = _recordItems.Find(x => x.Subindex == subIndex);
            if (recitem != null)
            {
                // An item without a value reads as UnkownValue, just like a missing item.
                return recitem.GetValue() ?? SimpleDatatype_t.UnkownValue;
            }

            return SimpleDatatype_t.UnkownValue;
        }

        /// <summary>
        /// Gets a single record item.
        /// </summary>
        /// <param name="subindex">The subindex of the record item.</param>
        /// <returns>The record item.</returns>
        public RecordItem_t GetRecordItem(ushort subindex)
        {
            // Returns null when no item has this subindex.
            return _recordItems.Find(x => x.Subindex == subindex);
        }

        /// <summary>
        /// Sets the raw data of a record item.
        /// </summary>
        /// <param name="rawData">The raw data.</param>
        /// <param name="recordItem">The record item.</param>
        private void SetRecordItemData(byte[] rawData, RecordItem_t recordItem, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue)
        {
            //Firstly, make a copy of the whole IODD data. This will be modified later on..
            byte[] rawDataCopy = new byte[rawData.Length];

            // Each item starts from the unmodified record data. Without this copy, the rotations
            // would shift the caller's buffer for all following items.
            Array.Copy(rawData, rawDataCopy, rawData.Length);

            //check the existence of the simple datatype in the record item
            if (recordItem.SimpleDatatype == null)
            {
                // An item without a simple datatype receives no data.
                return;
            }

            byte[] pRetRecData = null;

            int bitLength = recordItem.SimpleDatatype.GetBitLength();
            //Rotate the rawdata area for offset position within record.
            for (int bOffset = 0; bOffset < recordItem.BitOffset; bOffset++)
            {
                Utility.RotateRight(rawDataCopy);
            }

            // Bit offsets count from the last octet. After reversing, index 0 holds that octet, so
            // the item's bits are taken from the front.
            Array.Reverse(rawDataCopy);

            //Filter the bit. Only the specified length of bits are needed from the start.
            byte cnt_byte = (byte)(bitLength / 8);
            byte cnt_bit = (byte)(bitLength % 8);
            // Clears the unused high bits of the last partial octet. For example, with bitLength
            // 12, cnt_byte is 1 and cnt_bit is 4, so the mask is ~0xF0 = 0x0F. When cnt_bit is 0,
            // the mask is 0x00 on an octet outside the copied range. Index 0 of GetBytes is the
            // low byte on little-endian platforms.
            byte mask = (byte)~(BitConverter.GetBytes(0xFF << cnt_bit))[0];
            // When the item reaches the end of the buffer, there is no partial octet to mask.
            if (cnt_byte < rawDataCopy.Length)
            {
                rawDataCopy[cnt_byte] &= mask;
            }

            // Sized to whole octets, for example 2 octets for 12 bits.
            pRetRecData = new byte[(bitLength + 7) / 8];

            for (int i = 0; i < (bitLength + 7) / 8; i++)
            {
                pRetRecData[i] = rawDataCopy[i];
            }

            // Restores the original octet order before handing the data to the item.
            Array.Reverse(pRetRecData);
            recordItem.SetRawData(pRetRecData, ReceivedValueType);
        }

        #region Constructors
        /// <summary>
        /// Creates an instance of a RecordT. This is by default an empty record type.
        /// </summary>
        public Record_t(ushort bitLength = 8)
            : base()
        {
            _recordItems = new List<RecordItem_t>();
            // With no argument, the record is 8 bits long and has no items.
            _bitLength = bitLength;
        }

        /// <summary>
        /// Creates an instance of the Record_t from the corresponding XML node.
        /// </summary>
        /// <param name="recordNode">An XmlNode containing the XML data to create the Record_t from.</param>
        /// <param name="datatypeCollection">Reference to datatype collection too resolve id references.</param>
        public Record_t(XmlNode recordNode, DatatypeCollection_t datatypeCollection)
            : base(recordNode)
        {
            _recordItems = new List<RecordItem_t>();

            XmlAttribute attBitLength = XmlHelper.GetAttribute(recordNode, AttributeBitlengthName);
            if (attBitLength == null)
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    // A missing bitLength attribute is tolerated as a 1-bit record.
                    _bitLength = 1;
                }
                else
                {
                    throw new MissingFieldException("The 'bitLength' attribute is missing in the node {0}.", recordNode.LocalName);
                }
            }
            else
            {
                try
                {
                    // Any value from 0 to 65535 is accepted. The minimum and maximum constants are
                    // not applied.
                    _bitLength = Convert.ToUInt16(attBitLength.Value);
                }
                catch (Exception)
                {
                    if (ParserSettings.TolerateParsingExceptions)
                    {
                        _bitLength = 1;
                    }
                    else throw;
                }
            }

            XmlAttribute attSubindexAccessSupported = XmlHelper.GetAttribute(recordNode, AttributeSubindexAccessSupported);

            if (attSubindexAccessSupported != null)
            {
                SubindexAccessSupported = XmlHelper.XmlAttributeToBoolean(attSubindexAccessSupported);
            }

            foreach (XmlNode node in recordNode.ChildNodes)
            {
                try
                {
                    // Only RecordItem children become items. When parsing exceptions are
                    // tolerated, a failing item is left out and parsing continues.
                    if (node.LocalName.Equals("RecordItem"))
                    {
                        _recordItems.Add(new RecordItem_t(node, datatypeCollection));
                    }
                }
                catch (Exception)
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                    {
                        throw;
                    }
                }
            }
            // Sorting by subindex fixes the order that EquivalentTo and the raw-value methods
            // iterate in.
            _recordItems = _recordItems.OrderBy(x => x.Subindex).ToList();
        }

        /// <summary>
        /// Creates an instance of the Record_t from the corresponding XML node.
        /// </summary>
        /// <param name="recordNode">An XmlNode containing the XML data to create the Record_t from.</param>
        public Record_t(XmlNode recordNode)
            : base(recordNode)
        {
            // Same as the constructor above, except that record items are built without a datatype
            // collection.
            _recordItems = new List<RecordItem_t>();

            XmlAttribute attBitLength = XmlHelper.GetAttribute(recordNode, AttributeBitlengthName);
            if (attBitLength == null)
            {
                if (ParserSettings.TolerateMissingAttributes)
                {
                    _bitLength = 1;
                }
                else
                {
                    throw new MissingFieldException("The 'bitLength' attribute is missing in the node {0}.", recordNode.LocalName);
                }
            }
            else
            {
                try
                {
                    _bitLength = Convert.ToUInt16(attBitLength.Value);
                }
                catch (Exception)
                {
                    if (ParserSettings.TolerateParsingExceptions)
                    {
                        _bitLength = 1;
                    }
                    else throw;
                }
            }

            XmlAttribute attSubindexAccessSupported = XmlHelper.GetAttribute(recordNode, AttributeSubindexAccessSupported);

            if (attSubindexAccessSupported != null)
            {
                SubindexAccessSupported = XmlHelper.XmlAttributeToBoolean(attSubindexAccessSupported);
            }

            foreach (XmlNode node in recordNode.ChildNodes)
            {
                try
                {
                    if (node.LocalName.Equals("RecordItem"))
                    {
                        _recordItems.Add(new RecordItem_t(node));
                    }
                }
                catch (Exception)
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                    {
                        throw;
                    }
                }
            }

            // Sorted for the same reason as in the constructor above.
            _recordItems = _recordItems.OrderBy(x => x.Subindex).ToList();
        }
        #endregion
    }
}
