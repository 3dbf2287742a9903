/*
 * Models the top-level IOLinkFWData element: a crc attribute kept as text, plus DocumentInfo,
 * MetaInfo and Blob children whose reading and writing are handed to their own types. The XmlNode
 * constructor checks the crc and builds whichever children it finds, then throws if any of the
 * three is absent. ToXmlNode emits DocumentInfo, MetaInfo and Blob in that order, whatever order
 * they were read in.
 */
using System;
using System.Linq;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    public sealed class IoLinkFwDataT : NodeBase
    {
        public const string NodeName = "IOLinkFWData";

        public string Crc { get; set; }
        public BlobT Blob { get; set; }
        public DocumentInfoT DocumentInfo { get; set; }
        public MetaInfoT MetaInfo { get; set; }


        public override System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(IoLinkFwDataT.NodeName, xDoc);
            if (node.Attributes != null)
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("crc", Crc, xDoc));
            if (DocumentInfo != null) node.AppendChild(DocumentInfo.ToXmlNode(xDoc));
            if (MetaInfo != null) node.AppendChild(MetaInfo.ToXmlNode(xDoc));
            if (Blob != null) node.AppendChild(Blob.ToXmlNode(xDoc));

            return node;
        }
        /// <summary>
        /// Starts with an empty crc and freshly constructed children rather than nulls, so
        /// ToXmlNode writes all three child elements.
        /// </summary>
        public IoLinkFwDataT()
        {
            Crc = "";
            Blob = new BlobT();
            DocumentInfo = new DocumentInfoT();
            MetaInfo = new MetaInfoT();
        }

        public IoLinkFwDataT(XmlNode ioLinkFwDataNode)
        {
            if (ioLinkFwDataNode == null)
                throw new ArgumentNullException("ioLinkFwDataNode", "IOLinkFWData xml node can't be NULL.");

            if (ioLinkFwDataNode.Attributes == null || ioLinkFwDataNode.Attributes.Count == 0)
                throw new MissingFieldException("The attribute 'crc' is missing from the IOLinkFWData node.");
            foreach (XmlAttribute xa in ioLinkFwDataNode.Attributes)
            {
                if (xa.LocalName.Equals("crc", StringComparison.Ordinal))
                {
                    uint testVal;
                    // The crc must parse as a 32-bit unsigned number, so "4294967295" passes while
                    // "-1" or "0x1F" is rejected; the original text is stored, not the parsed
                    // value.
                    if (!uint.TryParse(xa.Value, out testVal)) {
                        throw new FormatException("The attribute 'crc' value has an incorrect format, can't convert to a 32 bit unsigned integer.");
                    }

                    Crc = xa.Value;
                } 
            }

            // Children with other names are skipped; if a known name repeats, the later element
            // replaces the object built from the earlier one.
            foreach (XmlNode xn in ioLinkFwDataNode.ChildNodes)
            {
                if (xn.LocalName.Equals("Blob", StringComparison.Ordinal))
                {
                    Blob = new BlobT(xn);
                }
                else if (xn.LocalName.Equals("MetaInfo", StringComparison.Ordinal))
                {
                    MetaInfo = new MetaInfoT(xn);
                }
                else if (xn.LocalName.Equals("DocumentInfo", StringComparison.Ordinal))
                {
                    DocumentInfo = new DocumentInfoT(xn);
                }
            }

            // This constructor assigns these fields only from matching children, so a null here
            // means that child never appeared.
            if (Blob == null) throw new MissingMemberException("The xml node 'Blob' is missing.");
            if (DocumentInfo == null) throw new MissingMemberException("The xml node 'DocumentInfo' is missing.");
            if(MetaInfo == null) throw new MissingMemberException("The xml node 'MetaInfo' is missing.");
        }
    }
}
