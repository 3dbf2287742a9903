/*
 * Represents one hardware id key of the metadata: an id pattern plus an optional product id and
 * product name, read from and written to a HardwareIdKey XML element. MetaInfoT builds each entry
 * of its HardwareIdKeyCollection through the XmlNode constructor, which checks the pattern with
 * ValidateIdPattern. The string constructors only reject a null pattern. ToXmlNode writes the same
 * attribute names that constructor reads.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;

namespace SolvoTra.IOLFWLibrary.Metadata_types
{
    public sealed class HardwareIdKeyT : NodeBase
    {
        public const string NodeName = "HardwareIdKey";

        public string IdPattern { get; set; }
        public string ProductName { get; set; }
        public string ProductId { get; set; }


        /// <summary>
        /// Compares all three fields with ordinary string equality, so keys match only when
        /// pattern, product id and product name are all equal, with null matching null.
        /// </summary>
        public bool Equals(HardwareIdKeyT key)
        {
            return (IdPattern == key.IdPattern && ProductId == key.ProductId && ProductName == key.ProductName);
        }

        public override System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xDoc)
        {
            XmlNode node = Utility.Helper.CreateXmlNode(HardwareIdKeyT.NodeName, xDoc);

            if (node.Attributes != null)
            {
                node.Attributes.Append(Utility.Helper.CreateXmlAttribute("idPattern", IdPattern, xDoc));
                // Blank or whitespace-only product fields are left out, so a key read back from
                // this output has null there instead of the blank value.
                if (!(String.IsNullOrWhiteSpace(ProductId))) node.Attributes.Append(Utility.Helper.CreateXmlAttribute("productId", ProductId, xDoc));
                if (!(String.IsNullOrWhiteSpace(ProductName))) node.Attributes.Append(Utility.Helper.CreateXmlAttribute("productName", ProductName, xDoc));

            }

            return node;
        }

        public static Boolean ValidateIdPattern(String idPattern)
        {
            // Needs a letter first, a letter, digit or asterisk last, and only letters, digits,
            // underscores or hyphens between, so at least two characters: "AB-1*" and "A*" pass,
            // while "A", "1AB" and "A*B" fail.
            return Regex.IsMatch(idPattern, "^[a-zA-Z][a-zA-Z0-9_-]*[a-zA-Z0-9*]$");
        }

        public HardwareIdKeyT(String idPattern)
        {
            if(idPattern == null)
                throw new ArgumentNullException("idPattern", "The 'idPattern' argument can't be null.");

            IdPattern = idPattern;
            ProductId = null;
            ProductName = null;
        }

        public HardwareIdKeyT(String idPattern, String productId, String productName)
        {
            if (idPattern == null)
                throw new ArgumentNullException("idPattern", "The 'idPattern' argument can't be null.");

            IdPattern = idPattern;
            ProductId = productId;
            ProductName = productName;
        }

        public HardwareIdKeyT(XmlNode hardwareIdKeyNode)
        {
            if (hardwareIdKeyNode == null)
                throw new ArgumentNullException("hardwareIdKeyNode", "HardwareIdKey xml node can't be NULL.");

            if (hardwareIdKeyNode.Attributes == null || hardwareIdKeyNode.Attributes.Count == 0)
                throw new MissingFieldException("The attribute 'idPattern' is missing from the HardwareIdKey node.");

            // Attributes other than the three known names are ignored, and an idPattern that fails
            // ValidateIdPattern stops construction with a FormatException.
            foreach (XmlAttribute xa in hardwareIdKeyNode.Attributes)
            {
                if (xa.LocalName.Equals("idPattern", StringComparison.Ordinal))
                {
                    if (ValidateIdPattern(xa.Value))
                    {
                        IdPattern = xa.Value;
                    }
                    else
                    {
                        throw new FormatException("The attribute 'idPattern' is not valid againts the regular expression defined in the specification.");
                    }
                }
                else if (xa.LocalName.Equals("productId", StringComparison.Ordinal))
                {
                    ProductId = xa.Value;
                }
                else if (xa.LocalName.Equals("productName", StringComparison.Ordinal))
                {
                    ProductName = xa.Value;
                }
            }
        }
    }
}
