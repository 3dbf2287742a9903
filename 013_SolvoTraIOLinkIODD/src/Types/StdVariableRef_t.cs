/*
 * Models a device's reference to a standard variable, or to one item of a standard record
 * variable, together with the default value, single values and value ranges the device adds or
 * restricts. Both classes share two static helpers: ParseValue sorts each child element into one
 * of four lists by local name, and AppendValues writes those lists back. Because the lists are
 * written one after the other, children that were interleaved in the source come back grouped by
 * kind. Every list is created in a constructor and has a private setter, so none of them is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A reference to a variable of the standard definitions (StdVariableRef element) with the restrictions
    /// and additions the device makes; <see cref="Variable"/> is the merged variable.
    /// </summary>
    [Serializable]
    public sealed class StdVariableRef_t
    {
        #region Constants

        public const string NodeName = "StdVariableRef";
        public const string AttributeId = "id";
        public const string AttributeDefaultValue = "defaultValue";
        public const string AttributeExcludedFromDataStorage = "excludedFromDataStorage";
        public const string AttributeFixedLengthRestriction = "fixedLengthRestriction";

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id of the standard variable.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Null when the attribute is absent; only a non-empty value is written back, so an empty
        /// defaultValue attribute is dropped on output.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// False unless the attribute is present and read as true; only true is written, so false
        /// and absent look the same after writing.
        /// </summary>
        public bool ExcludedFromDataStorage { get; set; }

        /// <summary>
        /// Gets or sets the length the device restricts a string, octet string or array to.
        /// </summary>
        public ushort? FixedLengthRestriction { get; set; }

        /// <summary>
        /// Gets the device specific single values added to the standard ones.
        /// </summary>
        public List<SingleValue_t> SingleValues { get; private set; }

        /// <summary>
        /// Gets the device specific value ranges added to the standard ones.
        /// </summary>
        public List<ValueRange_t> ValueRanges { get; private set; }

        /// <summary>
        /// Gets the standard single values the device supports.
        /// </summary>
        public List<StdSingleValueRef_t> StdSingleValueRefs { get; private set; }

        /// <summary>
        /// Gets the standard value ranges the device supports.
        /// </summary>
        public List<StdValueRangeRef_t> StdValueRangeRefs { get; private set; }

        /// <summary>
        /// Gets the restrictions of the record items of a standard record variable.
        /// </summary>
        public List<StdRecordItemRef_t> StdRecordItemRefs { get; private set; }

        /// <summary>
        /// Gets or sets the standard variable merged with this reference.
        /// </summary>
        public Variable_t Variable { get; set; }

        #endregion

        #region Public functions

        /// <summary>
        /// Creates the StdVariableRef element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // The id is written unconditionally, since parsing requires it.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));

            if (!string.IsNullOrEmpty(DefaultValue))
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultValue, DefaultValue));
            }

            // Null means the attribute was absent; a restriction of 0 is still written because
            // only HasValue is tested.
            if (FixedLengthRestriction.HasValue)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFixedLengthRestriction, FixedLengthRestriction.Value.ToString()));
            }

            if (ExcludedFromDataStorage)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeExcludedFromDataStorage, "true"));
            }

            // Value elements are written before the StdRecordItemRef children, in the grouped
            // order AppendValues uses.
            StdRecordItemRef_t.AppendValues(xDoc, node, StdSingleValueRefs, SingleValues, StdValueRangeRefs, ValueRanges, namespaceUri);

            // Each record item writes its own subindex, default value and value lists as a child
            // element.
            foreach (StdRecordItemRef_t stdRecordItemRef in StdRecordItemRefs)
            {
                node.AppendChild(stdRecordItemRef.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// All five lists exist before the other constructors run their bodies, so parsing can add
        /// to them without null checks.
        /// </summary>
        public StdVariableRef_t()
        {
            SingleValues = new List<SingleValue_t>();
            ValueRanges = new List<ValueRange_t>();
            StdSingleValueRefs = new List<StdSingleValueRef_t>();
            StdValueRangeRefs = new List<StdValueRangeRef_t>();
            StdRecordItemRefs = new List<StdRecordItemRef_t>();
        }

        /// <summary>
        /// Creates a reference to a standard variable, with the variable's default value.
        /// </summary>
        public StdVariableRef_t(Variable_t variable)
            : this()
        {
            // The variable is dereferenced without a check, so null throws NullReferenceException;
            // only id and default value are taken, and the value lists stay empty.
            Id = variable.Id;
            DefaultValue = variable.DefaultValue;
            Variable = variable;
        }

        /// <summary>
        /// Parses a StdVariableRef element.
        /// </summary>
        public StdVariableRef_t(XmlNode stdVariableRefNode)
            : this()
        {
            if (stdVariableRefNode == null)
            {
                throw new MissingMemberException("StdVariableRef node is missing from the IODD xml file.");
            }

            XmlAttribute id = XmlHelper.GetAttribute(stdVariableRefNode, AttributeId);
            // Unlike ProcessDataInOut_t, a missing id throws regardless of
            // ParserSettings.TolerateMissingAttributes.
            if (id == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeId, NodeName));
            }

            // Id is the only attribute that must be present; every other attribute keeps its
            // default when absent.
            Id = id.Value;

            XmlAttribute defaultValue = XmlHelper.GetAttribute(stdVariableRefNode, AttributeDefaultValue);
            if (defaultValue != null)
            {
                DefaultValue = defaultValue.Value;
            }

            XmlAttribute fixedLength = XmlHelper.GetAttribute(stdVariableRefNode, AttributeFixedLengthRestriction);
            if (fixedLength != null)
            {
                // Convert.ToUInt16 throws for non-numeric text and for values above 65535.
                FixedLengthRestriction = Convert.ToUInt16(fixedLength.Value);
            }

            ExcludedFromDataStorage = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(stdVariableRefNode, AttributeExcludedFromDataStorage));

            // ChildNodes also returns text and comment nodes; their local names, such as #text,
            // match no known element, so ParseValue skips them.
            foreach (XmlNode node in stdVariableRefNode.ChildNodes)
            {
                if (node.LocalName.Equals(StdRecordItemRef_t.NodeName))
                {
                    StdRecordItemRefs.Add(new StdRecordItemRef_t(node));
                }
                else
                {
                    // Any other element is handed to ParseValue; names it does not know are
                    // ignored without error.
                    StdRecordItemRef_t.ParseValue(node, StdSingleValueRefs, SingleValues, StdValueRangeRefs, ValueRanges);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The restrictions and additions a device makes to one record item of a standard record variable (StdRecordItemRef element).
    /// </summary>
    [Serializable]
    public sealed class StdRecordItemRef_t
    {
        public const string NodeName = "StdRecordItemRef";
        public const string AttributeSubindex = "subindex";
        public const string AttributeDefaultValue = "defaultValue";

        /// <summary>
        /// Gets or sets the subindex of the record item.
        /// </summary>
        public ushort Subindex { get; set; }

        /// <summary>
        /// Null when the attribute is absent; parsing keeps the text as written, without checking
        /// it against the item's type.
        /// </summary>
        public string DefaultValue { get; set; }

        public List<SingleValue_t> SingleValues { get; private set; }

        public List<ValueRange_t> ValueRanges { get; private set; }

        public List<StdSingleValueRef_t> StdSingleValueRefs { get; private set; }

        public List<StdValueRangeRef_t> StdValueRangeRefs { get; private set; }

        /// <summary>
        /// Creates the StdRecordItemRef element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));

            // Same rule as for the variable: a null or empty default is not written.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDefaultValue, DefaultValue));
            }

            // No nested record items here: a record item reference only carries values.
            AppendValues(xDoc, node, StdSingleValueRefs, SingleValues, StdValueRangeRefs, ValueRanges, namespaceUri);
            return node;
        }

        /// <summary>
        /// Adds a StdSingleValueRef, SingleValue, StdValueRangeRef or ValueRange element to the matching list.
        /// </summary>
        internal static void ParseValue(XmlNode node, List<StdSingleValueRef_t> stdSingleValueRefs, List<SingleValue_t> singleValues, List<StdValueRangeRef_t> stdValueRangeRefs, List<ValueRange_t> valueRanges)
        {
            // Matching is on LocalName, so a namespace prefix makes no difference; the caller's
            // lists must not be null, and an element of any other name adds nothing.
            if (node.LocalName.Equals(StdSingleValueRef_t.NodeName))
            {
                stdSingleValueRefs.Add(new StdSingleValueRef_t(node));
            }
            else if (node.LocalName.Equals(SingleValue_t.NodeName))
            {
                singleValues.Add(new SingleValue_t(node));
            }
            else if (node.LocalName.Equals(StdValueRangeRef_t.NodeName))
            {
                stdValueRangeRefs.Add(new StdValueRangeRef_t(node));
            }
            else if (node.LocalName.Equals(ValueRange_t.NodeName))
            {
                valueRanges.Add(new ValueRange_t(node));
            }
        }

        /// <summary>
        /// Writes all StdSingleValueRefs, then SingleValues, then StdValueRangeRefs, then
        /// ValueRanges; for example, a source order of SingleValue, StdSingleValueRef comes back as
        /// StdSingleValueRef, SingleValue.
        /// </summary>
        internal static void AppendValues(XmlDocument xDoc, XmlNode node, List<StdSingleValueRef_t> stdSingleValueRefs, List<SingleValue_t> singleValues, List<StdValueRangeRef_t> stdValueRangeRefs, List<ValueRange_t> valueRanges, string namespaceUri)
        {
            foreach (StdSingleValueRef_t item in stdSingleValueRefs)
            {
                node.AppendChild(item.ToXmlNode(xDoc, namespaceUri));
            }

            foreach (SingleValue_t item in singleValues)
            {
                node.AppendChild(item.ToXmlNode(xDoc, namespaceUri));
            }

            foreach (StdValueRangeRef_t item in stdValueRangeRefs)
            {
                node.AppendChild(item.ToXmlNode(xDoc, namespaceUri));
            }

            foreach (ValueRange_t item in valueRanges)
            {
                node.AppendChild(item.ToXmlNode(xDoc, namespaceUri));
            }
        }

        /// <summary>
        /// Chains with subindex 0 and null lists, which the full constructor replaces with empty
        /// ones.
        /// </summary>
        public StdRecordItemRef_t()
            : this(0, null, null, null, null)
        {
        }

        /// <summary>
        /// Lets a caller build a record item reference from ready lists; any null list becomes an
        /// empty one.
        /// </summary>
        public StdRecordItemRef_t(ushort subindex, List<StdSingleValueRef_t> stdSingleValueRefs, List<SingleValue_t> singleValues, List<StdValueRangeRef_t> stdValueRangeRefs, List<ValueRange_t> valueRanges)
        {
            Subindex = subindex;
            // Given lists are stored as they are, not copied, so the caller and this object share
            // them.
            StdSingleValueRefs = stdSingleValueRefs ?? new List<StdSingleValueRef_t>();
            SingleValues = singleValues ?? new List<SingleValue_t>();
            StdValueRangeRefs = stdValueRangeRefs ?? new List<StdValueRangeRef_t>();
            ValueRanges = valueRanges ?? new List<ValueRange_t>();
        }

        /// <summary>
        /// Parses a StdRecordItemRef element.
        /// </summary>
        public StdRecordItemRef_t(XmlNode stdRecordItemRefNode)
            : this()
        {
            // The node is not checked for null, and a missing subindex throws regardless of
            // ParserSettings.
            XmlAttribute subindex = XmlHelper.GetAttribute(stdRecordItemRefNode, AttributeSubindex);
            if (subindex == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeSubindex, NodeName));
            }

            // Subindex must be a number from 0 to 65535, or Convert.ToUInt16 throws.
            Subindex = Convert.ToUInt16(subindex.Value);

            XmlAttribute defaultValue = XmlHelper.GetAttribute(stdRecordItemRefNode, AttributeDefaultValue);
            if (defaultValue != null)
            {
                DefaultValue = defaultValue.Value;
            }

            foreach (XmlNode node in stdRecordItemRefNode.ChildNodes)
            {
                // A StdRecordItemRef nested here is not recognised by ParseValue and is dropped.
                ParseValue(node, StdSingleValueRefs, SingleValues, StdValueRangeRefs, ValueRanges);
            }
        }
    }
}
