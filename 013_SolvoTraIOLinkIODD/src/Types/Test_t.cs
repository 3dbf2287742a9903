/*
 * Reads the Test element of a device description into objects and writes it back to XML. Test_t
 * holds up to three Config_t entries and one Config7_t, and its parser hands each child element to
 * the matching constructor by local name. Config_t carries an index and a list of octets.
 * Config7_t carries an index and at most two EventTrigger_t children, each a pair of byte values.
 * A missing required index or trigger attribute raises MissingFieldException, and child elements
 * the parser does not know are skipped. ToXmlNode on each type writes only its non-null parts,
 * with the parent appending what each child returns.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The test configuration of a device for the IO-Link device tester (Test element).
    /// </summary>
    [Serializable]
    public sealed class Test_t
    {
        /// <summary>
        /// Used only as the element name when writing; the parsing constructor does not check the
        /// name of the node it is given.
        /// </summary>
        public const string NodeName = "Test";

        /// <summary>
        /// Config1 to Config3 stay null when their element is absent, and ToXmlNode then leaves
        /// them out.
        /// </summary>
        public Config_t Config1 { get; set; }

        public Config_t Config2 { get; set; }

        public Config_t Config3 { get; set; }

        public Config7_t Config7 { get; set; }

        /// <summary>
        /// Creates the Test element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            // The array literal fixes the output order as Config1, Config2, Config3, whatever
            // order they had in the parsed file.
            foreach (Config_t config in new[] { Config1, Config2, Config3 })
            {
                if (config != null)
                {
                    node.AppendChild(config.ToXmlNode(xDoc, namespaceUri));
                }
            }

            if (Config7 != null)
            {
                node.AppendChild(Config7.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        public Test_t()
        {
        }

        /// <summary>
        /// Parses the Test element.
        /// </summary>
        public Test_t(XmlNode testNode)
        {
            // A repeated ConfigN element replaces the earlier one, so the last occurrence wins;
            // text and comment nodes match no case and are ignored.
            foreach (XmlNode node in testNode.ChildNodes)
            {
                switch (node.LocalName)
                {
                    // The ConfigType is passed in because Config_t has no element name of its own
                    // and needs it later to write itself back.
                    case "Config1": Config1 = new Config_t(node, ConfigType.Config1); break;
                    case "Config2": Config2 = new Config_t(node, ConfigType.Config2); break;
                    case "Config3": Config3 = new Config_t(node, ConfigType.Config3); break;
                    case "Config7": Config7 = new Config7_t(node); break;
                }
            }
        }
    }

    /// <summary>
    /// A test configuration that writes a value to an index (Config1, Config2 or Config3 element).
    /// </summary>
    [Serializable]
    public sealed class Config_t
    {
        public const string AttributeIndex = "index";
        public const string AttributeTestValue = "testValue";

        /// <summary>
        /// Gets or sets which configuration this is; it names the element.
        /// </summary>
        public ConfigType ConfigType { get; set; }

        /// <summary>
        /// Unsigned 16-bit, so the index is limited to 0 to 65535.
        /// </summary>
        public ushort Index { get; set; }

        /// <summary>
        /// Gets or sets the octets of the test value.
        /// </summary>
        public List<byte> Values { get; set; }

        /// <summary>
        /// Creates the Config element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // The element name is the enum member name; for example, ConfigType.Config2 writes a
            // Config2 element.
            XmlNode node = xDoc.CreateElement(ConfigType.ToString(), namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIndex, Index.ToString()));
            // Each octet becomes two upper-case hex digits with a 0x prefix, joined by commas; for
            // example, Values {1, 171} gives "0x01,0xAB", and an empty list gives an empty
            // attribute.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeTestValue, string.Join(",", Values.ConvertAll(x => string.Format("0x{0}", x.ToString("X2"))))));
            return node;
        }

        public Config_t()
        {
            // Starts with an empty list so that a parsed element without a test value still
            // serializes.
            Values = new List<byte>();
        }

        /// <summary>
        /// The int index is cast to ushort, which in an unchecked context keeps only the low 16
        /// bits; for example, 65537 becomes 1. A null list is replaced by an empty one so that
        /// ToXmlNode can join it.
        /// </summary>
        public Config_t(ConfigType configType, int index, List<byte> values)
        {
            ConfigType = configType;
            Index = (ushort)index;
            Values = values ?? new List<byte>();
        }

        /// <summary>
        /// Parses a Config1, Config2 or Config3 element.
        /// </summary>
        public Config_t(XmlNode configNode, ConfigType configType)
            : this()
        {
            ConfigType = configType;

            XmlAttribute index = XmlHelper.GetAttribute(configNode, AttributeIndex);
            if (index == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeIndex, configNode.LocalName));
            }

            // Convert.ToUInt16 on the text throws FormatException for non-numeric text and
            // OverflowException for values above 65535 or below 0.
            Index = Convert.ToUInt16(index.Value);

            XmlAttribute testValue = XmlHelper.GetAttribute(configNode, AttributeTestValue);
            // A testValue that is absent or only whitespace leaves the empty list set by the
            // default constructor.
            if (testValue != null && testValue.Value.Trim().Length > 0)
            {
                Values = Utility.OctetStringToByteList(testValue.Value);
            }
        }
    }

    /// <summary>
    /// The test configuration of the event triggers (Config7 element).
    /// </summary>
    [Serializable]
    public sealed class Config7_t
    {
        /// <summary>
        /// Serves both as the written element name and in the error message of the parser.
        /// </summary>
        public const string NodeName = "Config7";
        public const string AttributeIndex = "index";

        public ushort Index { get; set; }

        public EventTrigger_t EventATrigger { get; set; }

        public EventTrigger_t EventBTrigger { get; set; }

        /// <summary>
        /// Creates the Config7 element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeIndex, Index.ToString()));

            if (EventATrigger != null)
            {
                node.AppendChild(EventATrigger.ToXmlNode(xDoc, namespaceUri));
            }

            if (EventBTrigger != null)
            {
                node.AppendChild(EventBTrigger.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        public Config7_t()
        {
        }

        /// <summary>
        /// Parses the Config7 element; its first two EventTrigger elements are the triggers A and B.
        /// </summary>
        public Config7_t(XmlNode config7Node)
        {
            XmlAttribute index = XmlHelper.GetAttribute(config7Node, AttributeIndex);
            if (index == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeIndex, NodeName));
            }

            // Same conversion rules as Config_t.Index: decimal text in 0 to 65535, otherwise an
            // exception.
            Index = Convert.ToUInt16(index.Value);

            // Only EventTrigger children count; any other child element is skipped.
            foreach (XmlNode node in config7Node.ChildNodes)
            {
                if (!node.LocalName.Equals(EventTrigger_t.NodeName))
                {
                    continue;
                }

                // The first trigger fills A and the second fills B; a third or later trigger
                // matches neither branch and is dropped.
                if (EventATrigger == null)
                {
                    EventATrigger = new EventTrigger_t(node);
                }
                else if (EventBTrigger == null)
                {
                    EventBTrigger = new EventTrigger_t(node);
                }
            }
        }
    }

    /// <summary>
    /// The values that make the device raise and clear a test event (EventTrigger element).
    /// </summary>
    [Serializable]
    public sealed class EventTrigger_t
    {
        public const string NodeName = "EventTrigger";
        public const string AttributeAppearValue = "appearValue";
        public const string AttributeDisappearValue = "disappearValue";

        /// <summary>
        /// A single byte, so 0 to 255; it is written as decimal text.
        /// </summary>
        public byte AppearValue { get; set; }

        public byte DisappearValue { get; set; }

        /// <summary>
        /// Creates the EventTrigger element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeAppearValue, AppearValue.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDisappearValue, DisappearValue.ToString()));
            return node;
        }

        public EventTrigger_t()
        {
        }

        /// <summary>
        /// Parses an EventTrigger element.
        /// </summary>
        public EventTrigger_t(XmlNode eventTriggerNode)
        {
            XmlAttribute appear = XmlHelper.GetAttribute(eventTriggerNode, AttributeAppearValue);
            XmlAttribute disappear = XmlHelper.GetAttribute(eventTriggerNode, AttributeDisappearValue);

            // Both attributes are required. When both are missing, the message names appearValue,
            // because the check tests appear first.
            if (appear == null || disappear == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", appear == null ? AttributeAppearValue : AttributeDisappearValue, NodeName));
            }

            // Convert.ToByte throws OverflowException for text such as "256" and FormatException
            // for non-numeric text.
            AppearValue = Convert.ToByte(appear.Value);
            DisappearValue = Convert.ToByte(disappear.Value);
        }
    }
}
