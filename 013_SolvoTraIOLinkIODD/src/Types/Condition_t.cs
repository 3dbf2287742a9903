using System;
using System.Globalization;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A condition on the value of a variable or record item (Condition element of a ProcessData or MenuRef).
    /// </summary>
    [Serializable]
    public sealed class Condition_t
    {
        public const string NodeName = "Condition";
        public const string AttributeVariableId = "variableId";
        public const string AttributeSubindex = "subindex";
        public const string AttributeValue = "value";

        /// <summary>
        /// Gets or sets the id of the variable the condition depends on.
        /// </summary>
        public string VariableId { get; set; }

        /// <summary>
        /// Gets or sets the subindex of the record item the condition depends on; 0 for the whole variable.
        /// </summary>
        public byte Subindex { get; set; }

        /// <summary>
        /// Gets or sets the value for which the condition is met.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the variable the condition depends on.
        /// </summary>
        public Variable_t Variable { get; set; }

        /// <summary>
        /// Checks whether the current value of the variable (or record item) equals the condition value.
        /// </summary>
        public bool IsConditionMet()
        {
            if (Variable == null || Variable.Datatype == null)
            {
                return false;
            }

            SimpleDatatype_t datatype = Variable.Datatype as SimpleDatatype_t;
            if (Subindex > 0 && Variable.Datatype is Record_t)
            {
                RecordItem_t recordItem = ((Record_t)Variable.Datatype).GetRecordItem(Subindex);
                datatype = recordItem != null ? recordItem.SimpleDatatype : null;
            }

            if (datatype == null)
            {
                return false;
            }

            string current = datatype.GetValue();
            if (current == null || current == SimpleDatatype_t.UnkownValue)
            {
                return false;
            }

            string expected = Normalize(Value);
            current = Normalize(current);

            decimal currentNumber;
            decimal expectedNumber;
            if (decimal.TryParse(current, NumberStyles.Float, CultureInfo.InvariantCulture, out currentNumber) &&
                decimal.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out expectedNumber))
            {
                return currentNumber == expectedNumber;
            }

            return string.Equals(current, expected, StringComparison.Ordinal);
        }

        private static string Normalize(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            value = value.Trim();
            if (value.Equals(Boolean_t.TrueStringValue, StringComparison.OrdinalIgnoreCase))
            {
                return "1";
            }

            if (value.Equals(Boolean_t.FalseStringValue, StringComparison.OrdinalIgnoreCase))
            {
                return "0";
            }

            return value;
        }

        /// <summary>
        /// Creates the Condition element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVariableId, VariableId ?? string.Empty));

            if (Subindex > 0)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));
            }

            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeValue, Value ?? string.Empty));
            return node;
        }

        public Condition_t()
        {
        }

        /// <summary>
        /// Parses a Condition element and resolves its variable.
        /// </summary>
        public Condition_t(XmlNode conditionNode, VariableCollection_t variableCollection)
        {
            if (conditionNode == null)
            {
                throw new MissingMemberException("Condition node is missing from the IODD xml file.");
            }

            XmlAttribute variableId = XmlHelper.GetAttribute(conditionNode, AttributeVariableId);
            XmlAttribute value = XmlHelper.GetAttribute(conditionNode, AttributeValue);

            if (variableId == null || value == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", variableId == null ? AttributeVariableId : AttributeValue, NodeName));
            }

            VariableId = variableId.Value;
            Value = value.Value;

            XmlAttribute subindex = XmlHelper.GetAttribute(conditionNode, AttributeSubindex);
            if (subindex != null)
            {
                Subindex = Convert.ToByte(subindex.Value);
            }

            if (variableCollection != null)
            {
                Variable = variableCollection.GetVariable(VariableId);
                variableCollection.AddConditionVariable(VariableId);

                if (Variable == null && !ParserSettings.TolerateMissingMembers)
                {
                    throw new MissingMemberException(string.Format("The variable '{0}' of a condition is not defined.", VariableId));
                }
            }
        }
    }
}
