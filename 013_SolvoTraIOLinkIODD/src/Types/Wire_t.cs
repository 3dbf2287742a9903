/*
 * Models one wire of an IO-Link device connection and converts it to and from IODD XML. The XML
 * constructor takes the wire kind from the element's local name. For M5, M8 and M12 connectors it
 * fixes the color and function of the standard wires from the connection type, and reads the color
 * and function attributes only where the connector leaves them open; cable and other connections
 * take both from the attributes. GetFunctionFromCode and GetFunctionAsString translate between the
 * XML function codes and WireFunction, and ToXmlNode writes the wire back as an element named
 * after WireName. The subclasses give preset wires without XML.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public class Wire_t
    {
        private WireColor _color;
        private WireFunction _function;
        /// <summary>
        /// Stays null unless the wire element has a Name child; ToXmlNode then omits the Name
        /// element.
        /// </summary>
        private TextRef_t _name; // [optional]
        private WireType _wireType;

        public const string AttributeColor = "color";
        public const string AttributeFunction = "function";

        public WireColor Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public WireFunction Function
        {
            get { return _function; }
            set { _function = value; }
        }

        public TextRef_t Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The wire kind, parsed from and written as the element name; an element named Wire2 gives
        /// WireType.Wire2.
        /// </summary>
        public WireType WireName
        {
            get { return _wireType; }
            set { _wireType = value; }
        }

        /// <summary>
        /// Sets color and function only, so Name stays null and WireName keeps its default value;
        /// ToXmlNode then writes the element under that default WireType name.
        /// </summary>
        public Wire_t(WireColor color, WireFunction function)
        {
            this._color = color;
            this._function = function;
        }

        /// <summary>
        /// connectionType decides which wires get fixed values. Failures while parsing the Name
        /// child are not caught here, unlike the failures inside the try block below.
        /// </summary>
        public Wire_t(XmlNode wireNode, ConnectionTypes connectionType)
        {
            if (wireNode == null)
            {
                throw new ArgumentNullException("wireNode");
            }

            XmlAttribute colorAttribute = XmlHelper.GetAttribute(wireNode, AttributeColor);
            XmlAttribute functionAttribute = XmlHelper.GetAttribute(wireNode, AttributeFunction);

            // If several Name children exist, the last one wins.
            foreach (XmlNode childNode in wireNode.ChildNodes)
            {
                if (childNode.LocalName.Equals("Name"))
                {
                    this._name = new TextRef_t(childNode);
                }
            }

            try
            {
                // Enum.Parse throws when the local name is not a WireType member, and the catch
                // below then handles it like a bad attribute.
                this._wireType = (WireType)Enum.Parse(typeof(WireType), wireNode.LocalName);

                // A connection type not listed in this switch leaves color and function at their
                // defaults.
                switch (connectionType)
                {
                    case ConnectionTypes.M5ConnectionT:
                    case ConnectionTypes.M8ConnectionT:
                    case ConnectionTypes.M12_4ConnectionT:
                        if (_wireType == WireType.Wire1)
                        {
                            this._color = WireColor.BN;
                            this._function = WireFunction.Power_supply_positive;
                        }
                        else if (_wireType == WireType.Wire2)
                        {
                            // On these connectors wire 2 is always white and any color attribute
                            // is ignored; its function comes only from the attribute and keeps its
                            // default when the attribute is absent.
                            this._color = WireColor.WH;

                            if (functionAttribute != null)
                            {
                                this._function = GetFunctionFromCode(functionAttribute.Value);
                            }
                        }
                        else if (_wireType == WireType.Wire3)
                        {
                            this._color = WireColor.BU;
                            this._function = WireFunction.Power_supply_negative;
                        }
                        else if (_wireType == WireType.Wire4)
                        {
                            this._color = WireColor.BK;
                            this._function = WireFunction.CQ;
                        }
                        else
                        {
                            // Wires other than 1 to 4 take color and function from the attributes,
                            // and each stays at its default when its attribute is missing.
                            if (colorAttribute != null)
                            {
                                this._color = (WireColor)Enum.Parse(typeof(WireColor), colorAttribute.Value);
                            }

                            if (functionAttribute != null)
                            {
                                this._function = GetFunctionFromCode(functionAttribute.Value);
                            }
                        }
                        break;
                    case ConnectionTypes.M12_5ConnectionT:
                        if (_wireType == WireType.Wire1)
                        {
                            this._color = WireColor.BN;
                            this._function = WireFunction.Power_supply_positive;
                        }
                        else if (_wireType == WireType.Wire2)
                        {
                            // Unlike the four-pin case, a five-pin M12 connector lets the color
                            // attribute override the white default for wire 2.
                            this._color = WireColor.WH;

                            if (colorAttribute != null)
                            {
                                this._color = (WireColor)Enum.Parse(typeof(WireColor), colorAttribute.Value);
                            }

                            if (functionAttribute != null)
                            {
                                this._function = GetFunctionFromCode(functionAttribute.Value);
                            }
                        }
                        else if (_wireType == WireType.Wire3)
                        {
                            this._color = WireColor.BU;
                            this._function = WireFunction.Power_supply_negative;
                        }
                        else if (_wireType == WireType.Wire4)
                        {
                            this._color = WireColor.BK;
                            this._function = WireFunction.CQ;
                        }
                        else
                        {
                            if (colorAttribute != null)
                            {
                                this._color = (WireColor)Enum.Parse(typeof(WireColor), colorAttribute.Value);
                            }

                            if (functionAttribute != null)
                            {
                                this._function = GetFunctionFromCode(functionAttribute.Value);
                            }
                        }
                        break;
                    case ConnectionTypes.CableConnectionT:
                    case ConnectionTypes.OtherConnectionT:
                        // Both values come only from the attributes here; there are no fixed wire
                        // assignments for these connection types.
                        if (colorAttribute != null)
                        {
                            this._color = (WireColor)Enum.Parse(typeof(WireColor), colorAttribute.Value);
                        }

                        if (functionAttribute != null)
                        {
                            this._function = GetFunctionFromCode(functionAttribute.Value);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // In tolerant mode any failure in the try block gives a yellow wire with function
                // Other instead of an exception. WireName keeps whatever value was parsed before
                // the failure.
                if (ParserSettings.TolerateMissingMembers)
                {
                    this._color = WireColor.YE;
                    this._function = WireFunction.Other;
                }
                else
                {
                    // Only the inner message is copied into the FormatException text; the caught
                    // exception is not attached as InnerException.
                    throw new FormatException(string.Format("An error occurred parsing the XML-node and value in the node name: {0}. Detailed error message: {1}", wireNode.LocalName, ex.Message));
                }
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "c/q" or " L+" throws.
        /// </summary>
        public static WireFunction GetFunctionFromCode(string code)
        {
            switch (code)
            {
                case "NC":
                    return WireFunction.NC;
                case "L+":
                    return WireFunction.Power_supply_positive;
                case "L-":
                    return WireFunction.Power_supply_negative;
                case "P24":
                    return WireFunction.P24;
                case "N24":
                    return WireFunction.N24;
                case "Other":
                    return WireFunction.Other;
                case "C/Q":
                    return WireFunction.CQ;
                default:
                    throw new Exception("Invalid function code!");
            }
        }

        /// <summary>
        /// Inverse of GetFunctionFromCode. The four functions whose codes differ from their enum
        /// names are mapped explicitly, and the rest fall back to the enum name; P24 becomes "P24",
        /// which GetFunctionFromCode reads back as P24.
        /// </summary>
        public static string GetFunctionAsString(WireFunction wireFunction)
        {
            switch (wireFunction)
            {
                case WireFunction.NC:
                    return "NC";
                case WireFunction.Power_supply_positive:
                    return "L+";
                case WireFunction.Power_supply_negative:
                    return "L-";
                case WireFunction.CQ:
                    return "C/Q";
                default:
                    return wireFunction.ToString();
            }
        }

        /// <summary>
        /// Color and function are always written, even when they were never set.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode wireNode = xDoc.CreateElement(WireName.ToString(), namespaceUri);
            wireNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeColor, Color.ToString()));
            wireNode.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeFunction, GetFunctionAsString(Function)));

            // Name is optional, so the child is written only when one was parsed or set.
            if (Name != null)
            {
                wireNode.AppendChild(this.Name.ToXmlNode(xDoc, "Name", namespaceUri));
            }

            return wireNode;
        }
    }

    /// <summary>
    /// Preset for the brown positive-supply wire. These presets match the fixed values the XML
    /// constructor assigns to wires 1, 3 and 4 on M5, M8 and M12 connectors.
    /// </summary>
    [Serializable]
    public class Wire1_t : Wire_t
    {
        public Wire1_t()
            : base(WireColor.BN, Types.WireFunction.Power_supply_positive)
        {
        }
    }

    [Serializable]
    public class Wire3_t : Wire_t
    {
        public Wire3_t()
            : base(WireColor.BU, Types.WireFunction.Power_supply_negative)
        {
        }
    }

    [Serializable]
    public class Wire4_t : Wire_t
    {
        public Wire4_t()
            : base(WireColor.BK, Types.WireFunction.CQ)
        {
        }
    }
}
