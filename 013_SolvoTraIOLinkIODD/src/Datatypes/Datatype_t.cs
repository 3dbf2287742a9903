using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Common structure for complex and simple datatypes.
    /// </summary>
    [Serializable]
    public abstract class Datatype_t
    {
        #region Fields

        private string _id;

        #endregion

        #region Constants

        /// <summary>
        /// "type" with the "xsi" prefix forms the xsi:type attribute that derived types write.
        /// UInteger_t binds it to the XMLSchema-instance namespace.
        /// </summary>
        public const string AttributeId = "id";
        public const string NodeName = "Datatype";
        public const string AttributeXsiType = "type";
        public const string AttributeXsiTypeNamespace = "xsi";

        #endregion

        #region Properties

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Resets values to their defaults.
        /// </summary>
        public abstract void ResetToTypeDefault();

        /// <summary>
        /// Sets raw value.
        /// </summary>
        /// <param name="value">The value of byte array.</param>
        /// <param name="ReceivedValueType">Determines if the byte array is the device value or a datastorage value</param>
        public abstract void SetRawValue(byte[] value, ReceivedValueType ReceivedValueType = ReceivedValueType.DeviceValue);

        /// <summary>
        /// Gets raw value. This value corresponds with the value from the device.
        /// </summary>
        /// <returns>The value of byte array.</returns>
        public abstract byte[] GetRawValue();

        /// <summary>
        /// Gets actual value.
        /// </summary>
        /// <remarks>The actual value contains the latest communicated device value.</remarks>
        /// <returns>The value of byte array.</returns>
        public abstract byte[] GetActualRawValue();

        /// <summary>
        /// Returns a value, which is compatible to the current data type.
        /// </summary>
        /// <returns>The value of byte array.</returns>
        public abstract byte[] GetRandomValue();

        public abstract int GetLength();
        public abstract int GetBitLength();
        public abstract string GetTypeInfo();
        public abstract string GetTypeAdditionalInfo();

        /// <summary>
        /// Gets current value state.
        /// </summary>
        public abstract ValueState GetValueState();

        /// <summary>
        /// Gets state of datastorage value.
        /// </summary>
        public abstract DataStorageValueState GetDataStorageValueState();

        /// <summary>
        /// Sets value state.
        /// </summary>
        public abstract void SetValueState(ValueState valueState, ushort subindex = 0);

        /// <summary>
        /// A whitespace-only id counts as defined. Only null or "" is treated as absent.
        /// </summary>
        public bool IsIdDefined()
        {
            return string.IsNullOrEmpty(Id) == false;
        }

        /// <summary>
        /// Creates a deep copy of this datatype.
        /// </summary>
        public virtual Datatype_t Clone()
        {
            return Utility.Clone<Datatype_t>(this);
        }

        /// <summary>
        /// The base returns a new empty list on every call, so callers can iterate without a null
        /// check. Adding to that list stores nothing.
        /// </summary>
        public virtual List<SingleValue_t> GetSingleValues()
        {
            return new List<SingleValue_t>();
        }

        public virtual List<ValueRange_t> GetValueRanges()
        {
            return new List<ValueRange_t>();
        }

        /// <summary>
        /// The element is created without a namespace. The id attribute is written only when
        /// IsIdDefined is true.
        /// </summary>
        public virtual XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = xDoc.CreateElement(Datatype_t.NodeName);

            if (IsIdDefined() == true)
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, Datatype_t.AttributeId, Id));

            return node;
        }

        /// <summary>
        /// The element goes into namespaceUri, which defaults to the IODD 2010/10 namespace.
        /// Overrides add their own attributes and children.
        /// </summary>
        public virtual XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);

            if (IsIdDefined() == true)
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, Datatype_t.AttributeId, Id));

            return node;
        }

        #endregion

        #region Constructors

        protected Datatype_t()
        {

        }

        /// <summary>
        /// If the id attribute is missing, Id stays null. IsIdDefined is then false and ToXmlNode
        /// leaves the id out again when writing.
        /// </summary>
        protected Datatype_t(XmlNode node)
        {
            XmlAttribute xattribute = XmlHelper.GetAttribute(node, Datatype_t.AttributeId);
            if (xattribute != null)
                this.Id = xattribute.Value;
        }

        #endregion
    }
}
