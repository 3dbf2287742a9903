/*
 * Gives metadata node types a shared virtual ToXmlNode; this base version emits only an element
 * named GenericNode.
 */
using System.Xml;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    public class NodeBase
    {
        public virtual XmlNode ToXmlNode(XmlDocument xDoc)
        {
            XmlNode xnode = Utility.Helper.CreateXmlNode("GenericNode", xDoc);
            return xnode;
        }
    }
}
