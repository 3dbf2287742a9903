/*
 * Holds a device's error types and converts them to and from an ErrorTypeCollection element.
 * Reading looks up StdErrorTypeRef children in the shared StandardErrors list by additional code
 * and parses ErrorType children directly. Writing turns entries with the standard code 0x80 back
 * into references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public sealed class ErrorCollection_t
    {
        private List<ErrorType_t> _errorTypes;

        public const String NodeName = "ErrorTypeCollection";
        public const String ErrorType = "ErrorType";

        public List<ErrorType_t> ErrorTypes { get { return _errorTypes; } }

        /// <summary>
        /// Serializes the ErrorCollection
        /// </summary>
        /// <returns></returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, String namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode n = xDoc.CreateElement(NodeName, namespaceUri);
            foreach (var err in ErrorTypes) {
                if (err.Code == ErrorType_t.StandardErrorCode) {
                    // Entries with code 0x80 are written as a StdErrorTypeRef built from their
                    // additional code alone, so their name and description are not written.
                    n.AppendChild(((StdErrorTypeRef_t)err).ToXmlNode(xDoc, namespaceUri));
                } else {
                    n.AppendChild(err.ToXmlNode(xDoc, namespaceUri));
                }

            }
            return n;
        }

        public ErrorType_t GetErrorType(UInt16 code, UInt16 additionalCode)
        {
            // Returns the first entry matching both codes, or null when none does.
            return ErrorTypes.Find(x => x.Code == code && x.AdditionalCode == additionalCode);
        }

        /// <summary>
        /// Simple constructor
        /// </summary>
        public ErrorCollection_t()
        {
            _errorTypes = new List<ErrorType_t>();
        }

        /// <summary>
        /// Constructor from XmlNode
        /// </summary>
        /// <param name="eventCollectionNode"></param>
        public ErrorCollection_t(XmlNode eventCollectionNode)
        {
            _errorTypes = new List<ErrorType_t>();
            // A null node throws NullReferenceException here; children with other names are
            // skipped.
            foreach (XmlNode node in eventCollectionNode.ChildNodes) {
                try {
                    if (node.LocalName.Equals("StdErrorTypeRef")) {
                        var stdError = new StdErrorTypeRef_t(node);
                        // The list receives the standard instance itself, shared with
                        // StandardErrors. A reference whose additional code is not in that list is
                        // dropped without error.
                        var err = StandardDefinitionsParser_t.StandardErrors.Find(x => x.AdditionalCode == stdError.AdditionalCode);
                        if (err != null) {
                            this.ErrorTypes.Add(err);
                        }
                    } else if (node.LocalName.Equals(ErrorType)) {
                        this.ErrorTypes.Add(new ErrorType_t(node));
                    }
                } catch {
                    // When parsing exceptions are tolerated, a failing child is skipped and the
                    // remaining children are still read.
                    if (!Helper.ParserSettings.TolerateParsingExceptions) {
                        throw;
                    }
                }
            }
        }
    }
}
