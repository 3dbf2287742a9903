using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A unit of the standard unit definitions (Unit element): its code, abbreviation and name.
    /// </summary>
    [Serializable]
    public sealed class UnitCode_t : IEquivalent<UnitCode_t>
    {
        public const string NodeName = "Unit";
        public const string AttributeCode = "code";
        public const string AttributeAbbreviation = "abbr";
        public const string AttributeTextId = "textId";
        public const string AttributeUnitCode = "unitCode";

        /// <summary>
        /// Gets or sets the unit code.
        /// </summary>
        public ushort Code { get; set; }

        /// <summary>
        /// Gets or sets the abbreviation of the unit, e.g. °C.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        public TextRef_t Description { get; set; }

        public bool EquivalentTo(UnitCode_t other)
        {
            return other != null && Code == other.Code;
        }

        public override string ToString()
        {
            return Unit ?? string.Empty;
        }

        /// <summary>
        /// Returns the unit of the standard unit definitions with the given code; an unknown code
        /// gives a unit without abbreviation.
        /// </summary>
        internal static UnitCode_t FromCode(ushort code)
        {
            UnitCode_t unitCode;
            if (StandardDefinitionsParser_t.UnitCodes.TryGetValue(code, out unitCode))
            {
                return unitCode;
            }

            return new UnitCode_t(code, string.Empty);
        }

        public UnitCode_t(ushort code, string unit)
        {
            Code = code;
            Unit = unit;
        }

        /// <summary>
        /// Parses a Unit element of the standard unit definitions.
        /// </summary>
        public UnitCode_t(XmlNode unitNode)
        {
            if (unitNode == null)
            {
                throw new MissingMemberException("Unit node is missing from the unit definitions.");
            }

            XmlAttribute code = XmlHelper.GetAttribute(unitNode, AttributeCode);
            if (code == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeCode, NodeName));
            }

            Code = Convert.ToUInt16(code.Value);

            XmlAttribute abbreviation = XmlHelper.GetAttribute(unitNode, AttributeAbbreviation);
            Unit = abbreviation != null ? abbreviation.Value : string.Empty;

            if (XmlHelper.GetAttribute(unitNode, AttributeTextId) != null)
            {
                Description = new TextRef_t(unitNode);
            }
        }
    }
}
