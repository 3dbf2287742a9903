/*
 * Reads and writes the Features element of an IODD and its optional SupportedAccessLocks child.
 * Each class has a parsing constructor that takes an XmlNode and a ToXmlNode method that builds
 * the element again in a given XmlDocument and namespace. Features_t reads its two boolean
 * attributes and splits the profile attribute on whitespace into ushort ids. It hands a
 * SupportedAccessLocks child to the second class, which reads four boolean attributes the same
 * way. On output, booleans are written as "true" or "false", the profile list is joined with
 * single spaces and left out when empty, and the lock element appears only when it is set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The features of a device (Features element): block parameterization, data storage, profiles and access locks.
    /// </summary>
    [Serializable]
    public sealed class Features_t
    {
        /// <summary>
        /// These names are used both by the parsing constructor and by ToXmlNode, so reading and
        /// writing refer to the same element and attributes.
        /// </summary>
        public const string NodeName = "Features";
        public const string AttributeBlockParameter = "blockParameter";
        public const string AttributeDataStorage = "dataStorage";
        public const string AttributeProfileCharacteristic = "profileCharacteristic";

        public bool BlockParameter { get; set; }

        public bool DataStorage { get; set; }

        /// <summary>
        /// Gets or sets the profile ids the device supports.
        /// </summary>
        public List<ushort> ProfileCharacteristic { get; set; }

        /// <summary>
        /// Gets or sets the access locks the device supports; null if it supports none.
        /// </summary>
        public SupportedAccessLocks_t SupportedAccessLocks { get; set; }

        /// <summary>
        /// True when the device declares access locks; ToXmlNode uses the same null test to decide
        /// whether to write the child element.
        /// </summary>
        public bool SupportedAccessLocksDefined()
        {
            return SupportedAccessLocks != null;
        }

        /// <summary>
        /// Creates the Features element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // Both flags are always written, whether or not the parsed element carried the
            // attributes.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeBlockParameter, BlockParameter ? "true" : "false"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDataStorage, DataStorage ? "true" : "false"));

            // A null list and an empty list both leave the attribute out; ids 1 and 32768, for
            // example, are joined to "1 32768".
            if (ProfileCharacteristic != null && ProfileCharacteristic.Count > 0)
            {
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeProfileCharacteristic, string.Join(" ", ProfileCharacteristic)));
            }

            if (SupportedAccessLocks != null)
            {
                node.AppendChild(SupportedAccessLocks.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// The profile list starts empty so ToXmlNode and the parser can use it directly;
        /// SupportedAccessLocks stays null, which means no locks are declared.
        /// </summary>
        public Features_t()
        {
            ProfileCharacteristic = new List<ushort>();
        }

        /// <summary>
        /// Parses the Features element.
        /// </summary>
        public Features_t(XmlNode featuresNode)
            : this()
        {
            // A missing Features element is always an error, and no parser setting relaxes it.
            if (featuresNode == null)
            {
                throw new MissingMemberException("Features node is missing from the IODD xml file.");
            }

            BlockParameter = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(featuresNode, AttributeBlockParameter));
            DataStorage = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(featuresNode, AttributeDataStorage));

            // Without the attribute the profile list stays empty.
            XmlAttribute profiles = XmlHelper.GetAttribute(featuresNode, AttributeProfileCharacteristic);
            if (profiles != null)
            {
                // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps
                // from repeated spaces, so "1  2" gives 1 and 2. Convert.ToUInt16 throws on text
                // that is not a number or on a value above 65535, which ends the whole Features
                // parse.
                foreach (string profile in profiles.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    ProfileCharacteristic.Add(Convert.ToUInt16(profile));
                }
            }

            // Only SupportedAccessLocks children are read; if there are several, the last one
            // wins.
            foreach (XmlNode node in featuresNode.ChildNodes)
            {
                if (node.LocalName.Equals(SupportedAccessLocks_t.NodeName))
                {
                    SupportedAccessLocks = new SupportedAccessLocks_t(node);
                }
            }
        }
    }

    /// <summary>
    /// The access locks a device supports (SupportedAccessLocks element), as in the standard variable DeviceAccessLocks.
    /// </summary>
    [Serializable]
    public sealed class SupportedAccessLocks_t
    {
        public const string NodeName = "SupportedAccessLocks";
        public const string AttributeParameter = "parameter";
        public const string AttributeDataStorage = "dataStorage";
        public const string AttributeLocalParameterization = "localParameterization";
        public const string AttributeLocalUserInterface = "localUserInterface";

        public bool Parameter { get; set; }

        public bool DataStorage { get; set; }

        public bool LocalParametrization { get; set; }

        public bool LocalUserInterface { get; set; }

        /// <summary>
        /// Creates the SupportedAccessLocks element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // All four lock flags are always written, so an element parsed without some of these
            // attributes is written back with every one of them present.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeParameter, Parameter ? "true" : "false"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeDataStorage, DataStorage ? "true" : "false"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeLocalParameterization, LocalParametrization ? "true" : "false"));
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeLocalUserInterface, LocalUserInterface ? "true" : "false"));
            return node;
        }

        /// <summary>
        /// All four flags start as false.
        /// </summary>
        public SupportedAccessLocks_t()
        {
        }

        /// <summary>
        /// Parses the SupportedAccessLocks element.
        /// </summary>
        public SupportedAccessLocks_t(XmlNode node)
        {
            // Each flag is read on its own from its attribute, so the four are independent of one
            // another.
            Parameter = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(node, AttributeParameter));
            DataStorage = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(node, AttributeDataStorage));
            LocalParametrization = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(node, AttributeLocalParameterization));
            LocalUserInterface = XmlHelper.XmlAttributeToBoolean(XmlHelper.GetAttribute(node, AttributeLocalUserInterface));
        }
    }
}
