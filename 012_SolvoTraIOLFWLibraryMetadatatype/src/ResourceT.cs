/*
 * Describes an additional resource file by file name and short id, read from and written to a
 * Resource XML element inside MetaInfo's AdditionalResourceCollection. A new resource gets its id
 * from Utility.KeyGenerator.RandomString with KeyLength, while a resource read from XML keeps the
 * id and file name stored there.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    public sealed class ResourceT : NodeBase
    {
        public const string NodeName = "Resource";

        public const int KeyLength = 8;

        public string FileName { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Tests whether another resource has the same id or the same file name
        /// </summary>
        /// <param name="res">Second object</param>
        /// <returns>True if the id or the file name of the two objects are equal</returns>
        public Boolean Equals(ResourceT res)
        {
            return (Id == res.Id || FileName == res.FileName);
        }

        public override XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(ResourceT.NodeName, xDoc);
            if (node.Attributes != null)
            {
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("id", Id, xDoc));
                // Only the last path segment is written, so a FileName of C:\res\logo.png becomes
                // "logo.png" and reads back without its folder.
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("fileName", Path.GetFileName(FileName), xDoc));
            }

            return node;
        }

        public ResourceT(string fileName)
        {
            this.FileName = fileName;
            this.Id = Utility.KeyGenerator.RandomString(KeyLength);
        }

        public ResourceT(XmlNode resourceNode)
        {

            if (resourceNode == null)
                throw new ArgumentNullException("resourceNode", "Resource xml node can't be NULL.");

            // The count check only needs two attributes of any name; the names are matched in the
            // loop below, and unknown ones are ignored.
            if (resourceNode.Attributes == null || resourceNode.Attributes.Count < 2)
                throw new MissingFieldException("The attribute 'id' or 'fileName' is missing from the Resource node.");

            foreach (XmlAttribute xa in resourceNode.Attributes)
            {
                if (xa.LocalName.Equals("id", StringComparison.Ordinal))
                {
                    Id = xa.Value;
                }
                else if (xa.LocalName.Equals("fileName", StringComparison.Ordinal))
                {
                    FileName = xa.Value;
                }
            }
        }
    }
}
