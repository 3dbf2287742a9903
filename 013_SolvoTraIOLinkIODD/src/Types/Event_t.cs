/*
 * Converts between an Event element and an Event_t in both directions, holding a 16-bit code, an
 * event type and optional name and description texts. The parsing constructor reads the code
 * before the type, so a type error can report the code. The explicit conversion turns an event
 * into a StdEventRef_t that keeps only the code.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// An event a device can report (Event element): code, type, name and description.
    /// </summary>
    [Serializable]
    public sealed class Event_t
    {
        public const string NodeName = "Event";
        public const string AttributeCode = "code";
        public const string AttributeType = "type";
        public const string ElementName = "Name";
        public const string ElementDescription = "Description";

        public ushort Code { get; set; }

        public EventType EventType { get; set; }

        public TextRef_t Name { get; set; }

        public TextRef_t Description { get; set; }

        /// <summary>
        /// Creates the Event element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // The code is written as a decimal string and the type as its enum member name, which
            // the parser reads back case-insensitively.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeCode, Code.ToString()));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeType, EventType.ToString()));

            // A null Name, as left by the parsing constructor when no Name child exists, writes no
            // element.
            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            if (Description != null)
            {
                node.AppendChild(Description.ToXmlNode(xDoc, ElementDescription, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// A standard event is written as a reference to the standard definitions.
        /// </summary>
        public static explicit operator StdEventRef_t(Event_t eventType)
        {
            // Only the code carries over; the name, description and event type are dropped.
            return new StdEventRef_t(eventType.Code);
        }

        public Event_t()
        {
            // A new event starts as a Notification with an empty name text.
            EventType = EventType.Notification;
            Name = new TextRef_t();
        }

        public Event_t(int code, EventType eventType, TextRef_t name)
        {
            // In the default unchecked context, the cast keeps only the low 16 bits, so 65537
            // becomes 1.
            Code = (ushort)code;
            EventType = eventType;
            Name = name;
        }

        /// <summary>
        /// Parses an Event element.
        /// </summary>
        public Event_t(XmlNode eventNode)
        {
            // This constructor does not chain to the default one, so Name stays null unless a Name
            // child is present.
            if (eventNode == null)
            {
                throw new MissingMemberException("Event node is missing from the IODD xml file.");
            }

            XmlAttribute code = XmlHelper.GetAttribute(eventNode, AttributeCode);
            if (code == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeCode, NodeName));
            }

            // Convert.ToUInt16 throws on non-numeric text or values above 65535. The tolerance
            // settings do not cover this.
            Code = Convert.ToUInt16(code.Value);

            XmlAttribute type = XmlHelper.GetAttribute(eventNode, AttributeType);
            EventType eventType;
            // ignoreCase is true, so "notification" matches Notification.
            if (type != null && Enum.TryParse(type.Value, true, out eventType))
            {
                EventType = eventType;
            }
            else if (ParserSettings.TolerateParsingExceptions)
            {
                EventType = EventType.Notification;
            }
            else
            {
                throw new FormatException(string.Format("The '{0}' attribute of the event {1} is missing or invalid.", AttributeType, Code.ToString()));
            }

            // Later duplicates of Name or Description replace earlier ones.
            foreach (XmlNode node in eventNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementName))
                {
                    Name = new TextRef_t(node);
                }
                else if (node.LocalName.Equals(ElementDescription))
                {
                    Description = new TextRef_t(node);
                }
            }
        }
    }
}
