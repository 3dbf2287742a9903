using System;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Utility
{
    /// <summary>
    /// XML helpers of the IOLFW metadata types
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Creates an element of the given document
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <param name="xDoc">Document the element belongs to</param>
        /// <returns>The new element, not yet appended</returns>
        public static XmlNode CreateXmlNode(string name, XmlDocument xDoc)
        {
            return xDoc.CreateElement(name);
        }

        /// <summary>
        /// Creates an attribute of the given document
        /// </summary>
        /// <param name="name">Name of the attribute (a prefixed name such as xml:lang is allowed)</param>
        /// <param name="value">Value of the attribute</param>
        /// <param name="xDoc">Document the attribute belongs to</param>
        /// <returns>The new attribute, not yet appended</returns>
        public static XmlAttribute CreateXmlAttribute(string name, string value, XmlDocument xDoc)
        {
            XmlAttribute attribute = xDoc.CreateAttribute(name);
            attribute.Value = value ?? string.Empty;
            return attribute;
        }

        /// <summary>
        /// Converts an xsd:boolean text ("true", "false", "1", "0") to a boolean
        /// </summary>
        /// <param name="text">Text to convert</param>
        /// <returns>The boolean value of the text</returns>
        public static bool StringToBoolean(string text)
        {
            return XmlConvert.ToBoolean(text);
        }

        /// <summary>
        /// Loads an XML file, comments left out
        /// </summary>
        /// <param name="fileName">Path of the XML file</param>
        /// <returns>The loaded document</returns>
        public static XmlDocument LoadXml(string fileName)
        {
            XmlDocument xDoc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(fileName, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true }))
            {
                xDoc.Load(reader);
            }
            return xDoc;
        }
    }
}
