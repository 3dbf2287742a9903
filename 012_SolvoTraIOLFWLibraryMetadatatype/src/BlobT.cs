/*
 * Maps the Blob element of IOLFW metadata to its fileName attribute and back. Reading throws on a
 * null node or a missing attribute. Writing keeps only the file name part of FileName, so
 * "fw/app.bin" is written as "app.bin".
 */
using System;
using System.IO;
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    /// <summary>
    /// The binary data file (BLOB) of an IOLFW package
    /// </summary>
    public sealed class BlobT : NodeBase
    {
        public const string NodeName = "Blob";

        /// <summary>
        /// Name of the BLOB file inside the package
        /// </summary>
        public string FileName { get; set; }

        public override XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(BlobT.NodeName, xDoc);
            // The attribute is only added when the created node has an attribute collection;
            // otherwise the node is returned without it
            if (node.Attributes != null)
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("fileName", Path.GetFileName(FileName), xDoc));

            return node;
        }

        public BlobT()
        {
            FileName = string.Empty;
        }

        /// <summary>
        /// The attribute value is taken as written, with no path stripping, so a folder part only
        /// disappears once the object is written back through ToXmlNode
        /// </summary>
        public BlobT(XmlNode blobNode)
        {
            if (blobNode == null)
                throw new ArgumentNullException("blobNode", "Blob xml node can't be NULL.");

            XmlAttribute fileName = blobNode.Attributes?["fileName"];
            if (fileName == null)
                throw new MissingFieldException("The attribute 'fileName' is missing from the Blob node.");

            FileName = fileName.Value;
        }
    }
}
