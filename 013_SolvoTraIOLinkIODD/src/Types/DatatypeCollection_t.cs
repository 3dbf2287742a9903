using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The datatypes defined once in an IODD and referenced by DatatypeRef (DatatypeCollection element).
    /// </summary>
    [Serializable]
    public sealed class DatatypeCollection_t
    {
        private List<Datatype_t> _items;

        public const string NodeName = "DatatypeCollection";

        /// <summary>
        /// Gets the datatypes.
        /// </summary>
        public List<Datatype_t> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Finds a datatype by its id.
        /// </summary>
        /// <param name="id">The datatype id.</param>
        /// <returns>The datatype or null.</returns>
        public Datatype_t GetDatatype(string id)
        {
            if (id == null)
            {
                return null;
            }

            return _items.Find(x => id.Equals(x.Id, StringComparison.Ordinal));
        }

        /// <summary>
        /// Gets a copy of the datatype a DatatypeRef references in the collection (which may be null);
        /// null if the datatype is missing and that is tolerated.
        /// </summary>
        internal static Datatype_t GetReferencedDatatype(DatatypeCollection_t datatypeCollection, DatatypeRef_t datatypeRef)
        {
            Datatype_t referenced = datatypeCollection != null ? datatypeCollection.GetDatatype(datatypeRef.DatatypeId) : null;

            if (referenced == null && !ParserSettings.TolerateMissingReferencedDatatype)
            {
                throw new MissingMemberException(string.Format("Can't find the referenced data type (with id:{0}) in the data type collection.", datatypeRef.DatatypeId));
            }
            return referenced != null ? referenced.Clone() : null;
        }

        /// <summary>
        /// Creates the DatatypeCollection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            foreach (Datatype_t datatype in Items)
            {
                node.AppendChild(datatype.ToXmlNode(xDoc, Datatype_t.NodeName, version, namespaceUri));
            }

            return node;
        }

        public DatatypeCollection_t()
        {
            _items = new List<Datatype_t>();
        }

        /// <summary>
        /// Parses the DatatypeCollection element. A datatype whose record items reference
        /// datatypes defined further down is parsed once those are known.
        /// </summary>
        public DatatypeCollection_t(XmlNode datatypeCollectionNode)
            : this()
        {
            if (datatypeCollectionNode == null)
            {
                throw new MissingMemberException("DatatypeCollection node is missing from the IODD xml file.");
            }

            List<XmlNode> pending = new List<XmlNode>();
            foreach (XmlNode node in datatypeCollectionNode.ChildNodes)
            {
                if (node.LocalName.Equals(Datatype_t.NodeName))
                {
                    pending.Add(node);
                }
            }

            Exception lastError = null;
            bool progress = true;
            while (pending.Count > 0 && progress)
            {
                progress = false;
                foreach (XmlNode node in pending.ToArray())
                {
                    try
                    {
                        _items.Add(XmlHelper.ParseDatatype(node, this));
                        pending.Remove(node);
                        progress = true;
                    }
                    catch (MissingMemberException ex)
                    {
                        lastError = ex;
                    }
                }
            }

            if (pending.Count > 0 && !ParserSettings.TolerateParsingExceptions)
            {
                throw lastError;
            }
        }
    }
}
