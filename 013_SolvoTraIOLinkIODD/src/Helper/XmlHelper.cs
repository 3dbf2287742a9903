/*
 * Helpers for reading and writing IODD XML. They build attributes for serialization, read boolean
 * attributes, load documents without comments or validation, find attributes by local name, and
 * map a node's xsi:type value to the matching datatype object. The datatype parsers only choose
 * the class; each constructor then reads the node itself. The overload that takes a
 * DatatypeCollection_t passes it on to the array and record constructors. GetAttribute is an
 * extension method on XmlNode, and DatatypeRef_t uses it to read its datatypeId. No state is kept
 * between calls.
 */
using System;
using System.Linq;
using System.Xml;

using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;


namespace SolvoTra.IOLink.IODD.Helper
{
    /// <summary>
    /// A static class used to parse IODD definition files.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Creates the XML attribute.
        /// </summary>
        /// <param name="xDoc">The x document.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <returns></returns>
        public static XmlAttribute CreateXmlAttribute(XmlDocument xDoc, string attributeName, string attributeValue)
        {
            // The attribute is created without a namespace, so it is unqualified. The caller must
            // still append it to a node, as DatatypeRef_t.ToXmlNode does.
            XmlAttribute attribute = xDoc.CreateAttribute(attributeName);
            attribute.Value = attributeValue;
            return attribute;
        }

        /// <summary>
        /// Creates the XML attribute.
        /// </summary>
        /// <param name="xDoc">The x document.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="xmlNamespace">The XML namespace.</param>
        /// <param name="namespaceUri">The namespace URI.</param>
        /// <returns></returns>
        public static XmlAttribute CreateXmlAttribute(XmlDocument xDoc, string attributeName, string attributeValue, string xmlNamespace, string namespaceUri = @"http://www.w3.org/2001/XMLSchema-instance")
        {
            // The prefix goes in xmlNamespace. The default URI is the XML Schema instance
            // namespace, which holds the xsi:type attribute that ParseDatatype reads.
            XmlAttribute attribute = xDoc.CreateAttribute(xmlNamespace, attributeName, namespaceUri);
            attribute.Value = attributeValue;
            return attribute;
        }

        /// <summary>
        /// Converts the xml attribute to boolean.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        public static bool XmlAttributeToBoolean(XmlAttribute attribute)
        {
            // Only a missing attribute, "0", or "false" in any letter case reads as false. Every
            // other value reads as true, including "", "no" and " false" with surrounding spaces.
            if (attribute == null
                || attribute.Value.Equals(@"0")
                || attribute.Value.Equals(@"false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses the given datatype xml node and create the correct datatype subclass with it.
        /// </summary>
        /// <param name="datatypeNode">The datatype node.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <returns></returns>
        public static Datatype_t ParseDatatype(XmlNode datatypeNode, DatatypeCollection_t datatypeCollection)
        {
            // The indexer matches the qualified name, so the attribute must be written with the
            // literal prefix xsi; a different prefix bound to the same namespace is not found. A
            // null node throws here.
            if (datatypeNode.Attributes["xsi:type"] != null)
            {
                string type = datatypeNode.Attributes["xsi:type"].Value;
                // Comparisons are ordinal and case-sensitive, so "booleanT" falls through to the
                // default below.
                if (type.Equals("BooleanT"))
                {
                    return new Boolean_t(datatypeNode);
                }
                if (type.Equals("Float32T"))
                {
                    return new Float32_t(datatypeNode);
                }
                if (type.Equals("StringT"))
                {
                    return new String_t(datatypeNode);
                }
                if (type.Equals("OctetStringT"))
                {
                    return new OctetString_t(datatypeNode);
                }
                if (type.Equals("TimeT"))
                {
                    return new Time_t(datatypeNode);
                }
                if (type.Equals("TimeSpanT"))
                {
                    return new TimeSpan_t(datatypeNode);
                }
                if (type.Equals("UIntegerT"))
                {
                    return new UInteger_t(datatypeNode);
                }
                if (type.Equals("IntegerT"))
                {
                    return new Integer_t(datatypeNode);
                }
                if (type.Equals("ArrayT"))
                {
                    // Only the array and record constructors take the datatype collection; the
                    // other types are built from the node alone.
                    return new Array_t(datatypeNode, datatypeCollection);
                }
                if (type.Equals("RecordT"))
                {
                    return new Record_t(datatypeNode, datatypeCollection);
                }
                // Any other type value gives an empty ProcessDataUnion_t, while a node without
                // xsi:type gives an empty Boolean_t.
                return new ProcessDataUnion_t();
            }
            return new Boolean_t();
        }

        /// <summary>
        /// Parses the given datatype xml node and create the correct datatype subclass with it.
        /// </summary>
        /// <param name="datatypeNode"></param>
        /// <returns></returns>
        public static Datatype_t ParseDatatype(XmlNode datatypeNode)
        {
            // Same dispatch as the overload above, except that array and record are built without
            // a datatype collection.
            if (datatypeNode.Attributes["xsi:type"] != null)
            {
                string type = datatypeNode.Attributes["xsi:type"].Value;
                if (type.Equals("BooleanT"))
                {
                    return new Boolean_t(datatypeNode);
                }
                if (type.Equals("Float32T"))
                {
                    return new Float32_t(datatypeNode);
                }
                if (type.Equals("StringT"))
                {
                    return new String_t(datatypeNode);
                }
                if (type.Equals("OctetStringT"))
                {
                    return new OctetString_t(datatypeNode);
                }
                if (type.Equals("TimeT"))
                {
                    return new Time_t(datatypeNode);
                }
                if (type.Equals("TimeSpanT"))
                {
                    return new TimeSpan_t(datatypeNode);
                }
                if (type.Equals("UIntegerT"))
                {
                    return new UInteger_t(datatypeNode);
                }
                if (type.Equals("IntegerT"))
                {
                    return new Integer_t(datatypeNode);
                }
                if (type.Equals("ArrayT"))
                {
                    return new Array_t(datatypeNode);
                }
                if (type.Equals("RecordT"))
                {
                    return new Record_t(datatypeNode);
                }
                return new ProcessDataUnion_t();
            }
            return new Boolean_t();
        }

        /// <summary>
        /// Parses the given simple datatype xml node and create the correct simple datatype subclass with it.
        /// </summary>
        /// <param name="simpleDatatypeNode">The simple datatype node.</param>
        /// <returns></returns>
        public static SimpleDatatype_t ParseSimpleDatatype(XmlNode simpleDatatypeNode)
        {
            // A null node is accepted here and yields an empty Boolean_t, whereas ParseDatatype
            // throws on a null node.
            if (simpleDatatypeNode == null)
            {
                return new Boolean_t();
            }
            if (simpleDatatypeNode.Attributes["xsi:type"] != null)
            {
                string type = simpleDatatypeNode.Attributes["xsi:type"].Value;
                if (type.Equals("BooleanT"))
                {
                    return new Boolean_t(simpleDatatypeNode);
                }
                if (type.Equals("Float32T"))
                {
                    return new Float32_t(simpleDatatypeNode);
                }
                if (type.Equals("StringT"))
                {
                    return new String_t(simpleDatatypeNode);
                }
                if (type.Equals("OctetStringT"))
                {
                    return new OctetString_t(simpleDatatypeNode);
                }
                if (type.Equals("TimeT"))
                {
                    return new Time_t(simpleDatatypeNode);
                }
                if (type.Equals("TimeSpanT"))
                {
                    return new TimeSpan_t(simpleDatatypeNode);
                }
                if (type.Equals("UIntegerT"))
                {
                    return new UInteger_t(simpleDatatypeNode);
                }
                if (type.Equals("IntegerT"))
                {
                    return new Integer_t(simpleDatatypeNode);
                }
                // Only simple types are recognized. ArrayT, RecordT and any unknown value fall
                // back to an empty Boolean_t.
                return new Boolean_t();
            }
            return new Boolean_t();
        }

        /// <summary>
        /// Loads an XML document from the specified file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns></returns>
        public static XmlDocument LoadXml(string fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.ValidationType = ValidationType.None;
            // Comments are dropped and no schema validation runs. A missing or unreadable file
            // fails here in XmlReader.Create, before the try block.
            XmlReader reader = XmlReader.Create(fileName, settings);
            XmlDocument xDoc = new XmlDocument();

            try
            {
                xDoc.Load(reader);
            }
            catch (Exception)
            {
                // The original exception is rethrown unchanged. The finally block still closes the
                // reader whether Load succeeds or fails.
                throw;
            }
            finally
            {
                reader.Close();
            }
            return xDoc;
        }

        /// <summary>
        /// Loads an XML document from the given stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public static XmlDocument LoadXml(System.IO.Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.ValidationType = ValidationType.None;
            // XmlReaderSettings.CloseInput is false by default, so closing the reader below leaves
            // the caller's stream open for the caller to dispose.
            XmlReader reader = XmlReader.Create(stream, settings);
            XmlDocument xDoc = new XmlDocument();

            try
            {
                xDoc.Load(reader);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                reader.Close();
            }
            return xDoc;
        }

        /// <summary>
        /// Gets an attribute using its local name from the given XML node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="attributeLocalName">Name of the attribute local.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">node
        /// or
        /// attributeLocalName</exception>
        public static XmlAttribute GetAttribute(this XmlNode node, string attributeLocalName)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (attributeLocalName == null)
            {
                throw new ArgumentNullException("attributeLocalName");
            }

            // Compares only LocalName and ignores prefix and namespace, so a request for "type"
            // matches both type and xsi:type; the first match in attribute order wins. The node
            // must be an element, since other node kinds have no attribute collection.
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.LocalName == attributeLocalName)
                {
                    return attr;
                }
            }
            // Null means the attribute was not found; DatatypeRef_t checks for this to handle a
            // missing datatypeId.
            return null;
        }
    }
}
