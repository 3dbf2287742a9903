/*
 * Reads and writes the attributes that say how process data is shown (display format, gradient,
 * offset and unit code) on elements such as ProcessDataRef and ProcessDataRecordItemInfo. The
 * static helpers do the parsing and writing, so callers can test or write these attributes without
 * an instance. The node constructor reads all four attributes, and AppendToXmlNode writes them
 * back. Gradient and offset fall back to the shared defaults and are written only when they differ
 * from them, so default values are left out of the output. ProcessDataRecordItemInfo_t adds a
 * required subindex and its own element.
 */
using System;
using System.Globalization;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// How process data is shown: display format, gradient, offset and unit (attributes of a ProcessDataRef).
    /// </summary>
    [Serializable]
    public class ProcessDataInfo_t
    {
        public const string AttributeGradient = "gradient";
        public const string AttributeOffset = "offset";

        public DisplayFormat_t DisplayFormat { get; set; }

        public decimal Gradient { get; set; }

        public decimal Offset { get; set; }

        public UnitCode_t UnitCode { get; set; }

        /// <summary>
        /// Checks whether the element has any of the display attributes.
        /// </summary>
        internal static bool HasDisplayAttributes(XmlNode node)
        {
            // True if any one of the four attributes is present; ProcessDataRef_t creates an info
            // only when this holds, so a reference without them keeps a null ProcessDataInfo.
            return XmlHelper.GetAttribute(node, DisplayFormat_t.AttributeName) != null ||
                   XmlHelper.GetAttribute(node, AttributeGradient) != null ||
                   XmlHelper.GetAttribute(node, AttributeOffset) != null ||
                   XmlHelper.GetAttribute(node, UnitCode_t.AttributeUnitCode) != null;
        }

        internal static decimal ParseDecimal(XmlNode node, string attributeName, decimal defaultValue)
        {
            XmlAttribute attribute = XmlHelper.GetAttribute(node, attributeName);
            // Parsed with the invariant culture and Float style, so "0.5" or "1e-3" read the same
            // on every machine; text that is not a number throws a FormatException.
            return attribute != null ? decimal.Parse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture) : defaultValue;
        }

        internal static UnitCode_t ParseUnitCode(XmlNode node)
        {
            XmlAttribute unitCode = XmlHelper.GetAttribute(node, UnitCode_t.AttributeUnitCode);
            // An absent attribute gives null, not a default unit; a value above 65535 or a
            // non-number throws from Convert.ToUInt16.
            return unitCode != null ? UnitCode_t.FromCode(Convert.ToUInt16(unitCode.Value)) : null;
        }

        /// <summary>
        /// Appends the display attributes that differ from their defaults to the element.
        /// </summary>
        internal static void AppendDisplayAttributes(XmlDocument xDoc, XmlNode node, IODDVersion version, DisplayFormat_t displayFormat, decimal gradient, decimal offset, UnitCode_t unitCode)
        {
            // A null from ToXmlAttribute means the format adds no attribute for this version, and
            // nothing is appended.
            XmlAttribute format = displayFormat != null ? displayFormat.ToXmlAttribute(xDoc, version) : null;
            if (format != null)
            {
                node.Attributes.Append(format);
            }

            // The constructors use the same defaults, so a value left out here is read back as the
            // default and a round trip keeps it.
            if (gradient != Constants.DefaultGradient)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeGradient, gradient.ToString(CultureInfo.InvariantCulture)));
            }

            if (offset != Constants.DefaultOffset)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeOffset, offset.ToString(CultureInfo.InvariantCulture)));
            }

            if (unitCode != null)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, UnitCode_t.AttributeUnitCode, unitCode.Code.ToString()));
            }
        }

        /// <summary>
        /// Appends the display attributes of this info to the element.
        /// </summary>
        internal void AppendToXmlNode(XmlDocument xDoc, XmlNode node, IODDVersion version)
        {
            AppendDisplayAttributes(xDoc, node, version, DisplayFormat, Gradient, Offset, UnitCode);
        }

        public ProcessDataInfo_t()
        {
            // UnitCode stays null, so AppendDisplayAttributes writes no unit code for a new info.
            DisplayFormat = new DisplayFormat_t();
            Gradient = Constants.DefaultGradient;
            Offset = Constants.DefaultOffset;
        }

        /// <summary>
        /// Reads the display attributes of the element.
        /// </summary>
        public ProcessDataInfo_t(XmlNode node)
        {
            // If the element has no display format attribute, null is passed to the
            // DisplayFormat_t constructor.
            DisplayFormat = new DisplayFormat_t(XmlHelper.GetAttribute(node, DisplayFormat_t.AttributeName));
            Gradient = ParseDecimal(node, AttributeGradient, Constants.DefaultGradient);
            Offset = ParseDecimal(node, AttributeOffset, Constants.DefaultOffset);
            UnitCode = ParseUnitCode(node);
        }
    }

    /// <summary>
    /// How one record item of process data is shown (ProcessDataRecordItemInfo element).
    /// </summary>
    [Serializable]
    public sealed class ProcessDataRecordItemInfo_t : ProcessDataInfo_t
    {
        public const string NodeName = "ProcessDataRecordItemInfo";
        public const string AttributeSubindex = "subindex";

        public byte Subindex { get; set; }

        /// <summary>
        /// Creates the ProcessDataRecordItemInfo element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // The subindex is written before the display attributes that AppendToXmlNode adds.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, Subindex.ToString()));
            AppendToXmlNode(xDoc, node, version);
            return node;
        }

        public ProcessDataRecordItemInfo_t()
        {
        }

        public ProcessDataRecordItemInfo_t(XmlNode node)
            : base(node)
        {
            XmlAttribute subindex = XmlHelper.GetAttribute(node, AttributeSubindex);
            if (subindex == null)
            {
                // This throws whatever ParserSettings says, whereas ProcessData_t lets
                // TolerateMissingAttributes excuse a missing id.
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeSubindex, NodeName));
            }

            // The base constructor has already read the display attributes, and Convert.ToByte
            // throws for subindexes above 255.
            Subindex = Convert.ToByte(subindex.Value);
        }
    }
}
