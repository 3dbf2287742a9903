/*
 * Holds the MetaInfo element of the firmware metadata: vendor and revision attributes, a password
 * flag, an activation retry count and four lists of child objects, each list wrapped in its own
 * collection element. The XmlNode constructor reads the attributes first and rejects a zero vendor
 * id or a missing revision. It then allocates the lists and fills them from the matching
 * collection elements, handing each entry to HardwareIdKeyT, ResourceT, FwDescriptionT or
 * InfoMessageT. ToXmlNode reverses this, leaving out attributes that hold their defaults and
 * collection elements that would be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    public sealed class MetaInfoT : NodeBase
    {
        /// <summary>
        /// Starting capacity for each of the four lists; the lists still grow past it as entries
        /// are added.
        /// </summary>
        internal const int InitListCapacity = 5;

        public const string NodeName = "MetaInfo";
        public const string HardwareIdKeyCollectionNodeName = "HardwareIdKeyCollection";
        public const string AdditionalResourceCollectionNodeName = "AdditionalResourceCollection";
        public const string InfoMessageCollectionNodeName = "InfoMessageCollection";
        public const string FwDescriptionCollectionNodeName = "FWDescriptionCollection";

        private ushort _vendorId;
        public ushort VendorId
        {
            get
            {
                return _vendorId;
            }
            set
            {
                _vendorId = value;
            }
        }
        public string VendorName { get; set; }
        public string FwRevision { get; set; }
        public bool PasswordRequired { get; set; }
        public ushort FwActivationRetryCount { get; set; }
        public List<HardwareIdKeyT> HardwareIdKeyCollection { get; set; }
        public List<ResourceT> AdditionalResourceCollection { get; set; }
        public List<FwDescriptionT> FwDescriptionCollection { get; set; }
        public List<InfoMessageT> InfoMessageCollection { get; set; }


        /// <summary>
        /// Replaces all four lists with new empty ones, so calling it discards any entries already
        /// held.
        /// </summary>
        private void AllocateCollections()
        {
            HardwareIdKeyCollection = new List<HardwareIdKeyT>(InitListCapacity);
            AdditionalResourceCollection = new List<ResourceT>(InitListCapacity);
            InfoMessageCollection = new List<InfoMessageT>(InitListCapacity);
            FwDescriptionCollection = new List<FwDescriptionT>(InitListCapacity);
        }


        /// <summary>
        /// Accepts only digit strings that fit in a ushort and are at least 1, so "1" and "65535"
        /// pass while "", "0", "+5", " 7" and "65536" fail; the regex rejects the signs and spaces
        /// that UInt16.TryParse alone would allow.
        /// </summary>
        public static bool ValidateVendorId(String text)
        {
            ushort vId;

            if (Regex.IsMatch(text, "^[0-9]*$") &&
                    !String.IsNullOrWhiteSpace(text) &&
                    UInt16.TryParse(text, out vId) &&
                    vId >= 1)
            {
                return true;
            }

            return false;
        }

        public override System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(MetaInfoT.NodeName, xDoc);

            if (node.Attributes != null)
            {
                // VendorId and fwRevision are always written, even at the parameterless
                // constructor's defaults of 0 and an empty string.
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("vendorId", VendorId.ToString(), xDoc));
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("fwRevision", FwRevision, xDoc));
                if (VendorName != null) node.Attributes.Append(Utility.Helper.CreateXmlAttribute("vendorName", VendorName, xDoc));
                // The flag is written only when true, as lowercase "true"; when it is absent it
                // reads back as false, because the XmlNode constructor leaves the property at its
                // default.
                if (PasswordRequired == true) node.Attributes.Append(Utility.Helper.CreateXmlAttribute("fwPasswordRequired", PasswordRequired.ToString().ToLower(), xDoc));
                // 3 is the default both constructors assign, so it is left out and a missing
                // attribute reads back as 3; any other value, 0 included, is written.
                if (FwActivationRetryCount != 3) node.Attributes.Append(Utility.Helper.CreateXmlAttribute("fwActivationRetryCount", FwActivationRetryCount.ToString(), xDoc));

            }

            // Each list gets its own wrapper element, which is filled first and attached below
            // only if it ends up with children.
            XmlNode hwCollectionNode = Utility.Helper.CreateXmlNode(MetaInfoT.HardwareIdKeyCollectionNodeName, xDoc);
            XmlNode addResCollectionNode = Utility.Helper.CreateXmlNode(MetaInfoT.AdditionalResourceCollectionNodeName, xDoc);
            XmlNode infoMsgCollectionNode = Utility.Helper.CreateXmlNode(MetaInfoT.InfoMessageCollectionNodeName, xDoc);
            XmlNode fwDescCollectionNode = Utility.Helper.CreateXmlNode(MetaInfoT.FwDescriptionCollectionNodeName, xDoc);

            //Description Collection is not mandatory at all !!
            foreach (FwDescriptionT fd in FwDescriptionCollection)
            {
                fwDescCollectionNode.AppendChild(fd.ToXmlNode(xDoc));
            }
            //HardwareIdKey Collection is mandatory!!
            foreach (HardwareIdKeyT hw in HardwareIdKeyCollection)
            {
                hwCollectionNode.AppendChild(hw.ToXmlNode(xDoc));
            }
            foreach (ResourceT ar in AdditionalResourceCollection)
            {
                addResCollectionNode.AppendChild(ar.ToXmlNode(xDoc));
            }


            foreach (InfoMessageT im in InfoMessageCollection)
            {
                infoMsgCollectionNode.AppendChild(im.ToXmlNode(xDoc));
            }


            // An empty wrapper is dropped, so a kind with no entries writes no collection element;
            // wrappers go in the order description, hardware id key, additional resource, info
            // message.
            if (fwDescCollectionNode.ChildNodes.Count != 0) node.AppendChild(fwDescCollectionNode);
            if (hwCollectionNode.ChildNodes.Count != 0) node.AppendChild(hwCollectionNode);
            if (addResCollectionNode.ChildNodes.Count != 0) node.AppendChild(addResCollectionNode);
            if (infoMsgCollectionNode.ChildNodes.Count != 0) node.AppendChild(infoMsgCollectionNode);

            return node;
        }

        public MetaInfoT()
        {
            PasswordRequired = false;
            VendorName = null;
            FwRevision = string.Empty;
            FwActivationRetryCount = 3;
            _vendorId = 0;

            AllocateCollections();
        }

        public MetaInfoT(XmlNode metaInfoNode) {

            if(metaInfoNode == null)
                throw new ArgumentNullException("metaInfoNode", "The metaInfoNode argument can't be null.");

            // Set before the attributes are read, so a missing fwActivationRetryCount keeps the
            // default that ToXmlNode omits.
            FwActivationRetryCount = 3;

            if (metaInfoNode.Attributes != null)
            {
                foreach (XmlAttribute xa in metaInfoNode.Attributes)
                {
                    if (xa.LocalName.Equals("vendorId", StringComparison.Ordinal))
                    {
                        // Parses straight into the backing field; non-numeric text or a value
                        // above 65535 throws here, while a parsed 0 is caught by the check after
                        // the loop.
                        if (!UInt16.TryParse(xa.Value, out _vendorId))
                        {
                            throw new FormatException("The attribute's 'vendorId' value has an incorrect format, can't convert to a unsigned short value.");
                        }
                    }
                    else if (xa.LocalName.Equals("fwRevision", StringComparison.Ordinal))
                    {
                        FwRevision = xa.Value;
                    }
                    else if (xa.LocalName.Equals("vendorName", StringComparison.Ordinal))
                    {
                        VendorName = xa.Value;
                    }
                    else if (xa.LocalName.Equals("fwActivationRetryCount", StringComparison.Ordinal))
                    {
                        // UInt16.Parse throws FormatException or OverflowException on a bad value,
                        // with no custom message as vendorId gets.
                        FwActivationRetryCount = UInt16.Parse(xa.Value);
                    }
                    else if (xa.LocalName.Equals("fwPasswordRequired", StringComparison.Ordinal))
                    {
                        PasswordRequired = Utility.Helper.StringToBoolean(xa.Value);
                    }
                }
            }

            // 0 serves as the marker for a missing vendorId, so an explicit vendorId="0" is
            // reported as missing too; FwRevision stays null only when no fwRevision attribute was
            // present.
            if (_vendorId == 0) throw new MissingFieldException("The attribute 'vendorId' is missing from the MetaInfo xml node.");
            if (FwRevision == null) throw new MissingFieldException("The attribute 'fwRevision' is missing from the MetaInfo xml node.");

            // Lists are allocated only after the attribute checks pass, just before the child loop
            // fills them.
            AllocateCollections();

            // Only the four known collection names are read and other children are skipped; a
            // collection element that appears twice adds its entries to the same list.
            foreach (XmlNode xn in metaInfoNode.ChildNodes)
            {
                if (xn.LocalName.Equals(FwDescriptionCollectionNodeName, StringComparison.Ordinal))
                {
                    foreach (XmlNode descriptionNode in xn)
                    {
                        // XML comments inside a collection are skipped; every other child is
                        // passed to the entry type's constructor.
                        if (descriptionNode.NodeType == XmlNodeType.Comment) continue;
                        FwDescriptionCollection.Add(new FwDescriptionT(descriptionNode));
                    }
                }
                else if (xn.LocalName.Equals(HardwareIdKeyCollectionNodeName, StringComparison.Ordinal))
                {
                    foreach (XmlNode hwIdKeyNode in xn)
                    {
                        if (hwIdKeyNode.NodeType == XmlNodeType.Comment) continue;
                        HardwareIdKeyCollection.Add(new HardwareIdKeyT(hwIdKeyNode));
                    }
                }
                else if (xn.LocalName.Equals(AdditionalResourceCollectionNodeName, StringComparison.Ordinal))
                {
                    foreach (XmlNode resNode in xn)
                    {
                        if (resNode.NodeType == XmlNodeType.Comment) continue;
                        AdditionalResourceCollection.Add(new ResourceT(resNode));
                    }
                }
                else if (xn.LocalName.Equals(InfoMessageCollectionNodeName, StringComparison.Ordinal))
                {
                    foreach (XmlNode infoMessageNode in xn)
                    {
                        if (infoMessageNode.NodeType == XmlNodeType.Comment) continue;
                        InfoMessageCollection.Add(new InfoMessageT(infoMessageNode));
                    }
                }
            }
            // Checked after all collections are read, so the hardware id keys may appear anywhere
            // among the children, but at least one must exist.
            if (HardwareIdKeyCollection.Count == 0) throw new MissingMemberException("At least one hardware is key must be added.");
        }
    }
}
