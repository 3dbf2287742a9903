/*
 * Holds the fields of an IODD profile header as strings and converts them between XML and objects
 * in both directions. The parameterless constructor fills every field with fixed defaults. The
 * parsing constructor runs it first and then overwrites only the fields whose elements it finds,
 * so absent elements keep their defaults. ToXmlNode writes five top-level elements followed by a
 * nested ISO15745Reference element holding the last three fields, the same nesting the parser
 * reads. Null properties are written as empty elements rather than skipped.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The profile header of an IODD (ProfileHeader element, ISO 15745).
    /// </summary>
    [Serializable]
    public sealed class ProfileHeader_t
    {
        public const string NodeName = "ProfileHeader";
        public const string ElementProfileIdentification = "ProfileIdentification";
        public const string ElementProfileRevision = "ProfileRevision";
        public const string ElementProfileName = "ProfileName";
        public const string ElementProfileSource = "ProfileSource";
        public const string ElementProfileClassID = "ProfileClassID";
        /// <summary>
        /// ISO15745Reference is only a wrapper element with no property of its own; it groups the
        /// three names that follow.
        /// </summary>
        public const string ElementISO15745Reference = "ISO15745Reference";
        public const string ElementISO15745Part = "ISO15745Part";
        public const string ElementISO15745Edition = "ISO15745Edition";
        public const string ElementProfileTechnology = "ProfileTechnology";

        public string ProfileIdentification { get; set; }

        public string ProfileRevision { get; set; }

        public string ProfileName { get; set; }

        public string ProfileSource { get; set; }

        public string ProfileClassID { get; set; }

        /// <summary>
        /// This and the next two properties are read from and written inside the ISO15745Reference
        /// element, not directly under ProfileHeader.
        /// </summary>
        public string ISO15745Part { get; set; }

        public string ISO15745Edition { get; set; }

        public string ProfileTechnology { get; set; }

        /// <summary>
        /// Creates the ProfileHeader element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // CreateElement does not attach the node to xDoc, so the caller must append the
            // returned node. The children get the same namespaceUri so they stay in one namespace.
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            AppendText(xDoc, node, ElementProfileIdentification, ProfileIdentification, namespaceUri);
            AppendText(xDoc, node, ElementProfileRevision, ProfileRevision, namespaceUri);
            AppendText(xDoc, node, ElementProfileName, ProfileName, namespaceUri);
            AppendText(xDoc, node, ElementProfileSource, ProfileSource, namespaceUri);
            AppendText(xDoc, node, ElementProfileClassID, ProfileClassID, namespaceUri);

            // The three reference fields are appended to their wrapper first, and the wrapper is
            // appended last, so it follows ProfileClassID in the output.
            XmlNode reference = xDoc.CreateElement(ElementISO15745Reference, namespaceUri);
            AppendText(xDoc, reference, ElementISO15745Part, ISO15745Part, namespaceUri);
            AppendText(xDoc, reference, ElementISO15745Edition, ISO15745Edition, namespaceUri);
            AppendText(xDoc, reference, ElementProfileTechnology, ProfileTechnology, namespaceUri);
            node.AppendChild(reference);

            return node;
        }

        private static void AppendText(XmlDocument xDoc, XmlNode node, string name, string text, string namespaceUri)
        {
            XmlNode child = xDoc.CreateElement(name, namespaceUri);
            // A null property becomes an empty element, so every element is always written.
            // Parsing that output reads the property back as an empty string, not null.
            child.InnerText = text ?? string.Empty;
            node.AppendChild(child);
        }

        /// <summary>
        /// Creates the profile header of an IO-Link device IODD.
        /// </summary>
        public ProfileHeader_t()
        {
            // These values also serve as the starting point for parsing, so an IODD that lacks one
            // of the elements keeps these values rather than null.
            ProfileIdentification = "IO Device Profile";
            ProfileRevision = "1.1";
            ProfileName = "Device Profile for IO Devices";
            ProfileSource = "IO-Link Consortium";
            ProfileClassID = "Device";
            ISO15745Part = "1";
            ISO15745Edition = "1";
            ProfileTechnology = "IODD";
        }

        /// <summary>
        /// Parses the ProfileHeader element.
        /// </summary>
        public ProfileHeader_t(XmlNode profileHeaderNode)
            : this()
        {
            // When TolerateMissingMembers is set, a missing node yields an object holding only the
            // defaults above; otherwise a MissingMemberException is thrown.
            if (profileHeaderNode == null)
            {
                if (ParserSettings.TolerateMissingMembers)
                {
                    return;
                }
                throw new MissingMemberException("ProfileHeader node is missing from the IODD xml file.");
            }

            foreach (XmlNode node in profileHeaderNode.ChildNodes)
            {
                // Matching uses LocalName, so namespace prefixes do not matter. Unknown children
                // fall through the switch and are ignored, and a repeated element overwrites the
                // value of an earlier one.
                switch (node.LocalName)
                {
                    case ElementProfileIdentification: ProfileIdentification = node.InnerText; break;
                    case ElementProfileRevision: ProfileRevision = node.InnerText; break;
                    case ElementProfileName: ProfileName = node.InnerText; break;
                    case ElementProfileSource: ProfileSource = node.InnerText; break;
                    case ElementProfileClassID: ProfileClassID = node.InnerText; break;
                    case ElementISO15745Reference:
                        // Only the three nested names are read inside ISO15745Reference and other
                        // children are ignored. A second reference element overwrites the values
                        // of the first.
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            switch (child.LocalName)
                            {
                                case ElementISO15745Part: ISO15745Part = child.InnerText; break;
                                case ElementISO15745Edition: ISO15745Edition = child.InnerText; break;
                                case ElementProfileTechnology: ProfileTechnology = child.InnerText; break;
                            }
                        }
                        break;
                }
            }
        }
    }
}
