/*
 * Wraps IODD menu entries for the editor. The first type is a parameter reference that stands for
 * a record-item reference (subindex above zero) or a variable reference (subindex zero). The
 * second is a menu reference with an optional condition. Both are built from parsed model objects
 * through their constructors and written back with ToXmlNode. They are compared with EquivalentTo
 * and rendered for display through Description, TypeOf and ToString. The XML output depends on the
 * IODD version: V10 writes buttons as attributes, and any version other than V11 renames three
 * variable ids. TypeOf and ToString read the user's number format from the application settings
 * singleton.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IODD_Editor;
using System.Xml.Serialization;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// IOLink Parameter Reference.
    /// </summary>
    [Serializable] // Need for Copy&Paste function.
    public sealed class IOLinkParameterRef_t : IEquivalent<IOLinkParameterRef_t>, IMenuItem
    {
        private string _variableId;
        private byte _subindex;
        /// <summary>
        /// Gradient 1 and offset 0 are the neutral values that the constructors assign. ToXmlNode,
        /// TypeOf and ToString leave out gradient and offset while they hold exactly these values.
        /// </summary>
        private decimal _gradient;
        private decimal _offset;

        private UnitCode_t _unitCode;
        private AccessRightsRestriction_t _accessRightRestriction;
        private DisplayFormat_t _displayFormat;
        private Button_t _button;

        public string Description
        {
            // Subindex 0 shows the bare id, so id "V_X" with subindex 0 gives "V_X". With subindex
            // 3 the same id gives "V_X [3]".
            get  {
                if (Subindex == 0)
                    return VariableId;
                else
                    return string.Format("{0} [{1}]", VariableId, Subindex.ToString());
            }
        }

        public string TypeOf
        {
            get
            {
                // A button takes precedence, and no other property appears in the text once Button
                // is set.
                if (Button!=null)
                    return string.Format("[Display Format: Button, Value: {0}]", Button.ButtonValue);
                else
                {
                    string displayFormatStr = string.Empty;
                    string accessRightRestrictionStr = string.Empty;
                    string unitCodeStr = string.Empty;
                    string gradientStr = string.Empty;
                    string offsetStr = string.Empty;

                    // Reads DisplayFormat without a null check, so a non-null format is expected
                    // here. Every constructor assigns one.
                    displayFormatStr = string.Format("Display Format: {0}", DisplayFormat.Format.ToString());

                    // Each optional piece carries its own leading ", ", so the pieces simply
                    // concatenate after the display format text.
                    accessRightRestrictionStr = AccessRightRestriction != null ? string.Format(", AccessRight Restriction: {0}", AccessRightRestriction.GetAccessRightsDescription()) : string.Empty;

                    unitCodeStr = UnitCode != null ? string.Format(", Unit Code: {0}", Utility.FormatNumber(UnitCode.Code, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)) : string.Empty;

                    // Gradient is shown only when it is not 1, and offset only when it is not 0.
                    // Invariant culture keeps "." as the decimal separator.
                    gradientStr = Gradient != 1 ? string.Format(", Gradient: {0}", Gradient.ToString(CultureInfo.InvariantCulture)) : string.Empty;

                    offsetStr = Offset != 0 ? string.Format(", Offset: {0}", Offset.ToString(CultureInfo.InvariantCulture)) : string.Empty;

                    // With format F and only gradient 0.5 set, the pattern gives "[Display Format:
                    // F , Gradient: 0.5]". The space in the pattern comes before the first leading
                    // comma.
                    if (accessRightRestrictionStr != string.Empty
                        || unitCodeStr != string.Empty
                        || gradientStr != string.Empty
                        || offsetStr != string.Empty)
                        return string.Format("[{0} {1}{2}{3}{4}]",displayFormatStr, accessRightRestrictionStr, unitCodeStr, gradientStr, offsetStr);
                    else
                        return string.Format("[{0}]", displayFormatStr);
                }
            }
        }

        /// <summary>
        /// ToXmlNode picks between these two element names from Subindex.
        /// </summary>
        public const string RecordItemRefNodeName = "RecordItemRef";
        public const string VariableRefNodeName = "VariableRef";

        /// <summary>
        /// These attribute names are used by ToXmlNode when it writes the element.
        /// </summary>
        public const string AttributeSubindex = "subindex";
        public const string AttributeVariableId = "variableId";
        public const string AttributeGradient = "gradient";
        public const string AttributeOffset = "offset";
        public const string AttributeUnitCode = "unitCode";
        public const string AttributeAccessRightRestriction = "accessRightRestriction";
        public const string AttributeButtonValue = "buttonValue";

        /// <summary>
        /// Gets and sets a reference to the id of a variable.
        /// </summary>
        public string VariableId 
        {
            get { return _variableId; }
            set { _variableId = value; }
        }

        /// <summary>
        /// Gets and sets the subindex of this variable.
        /// </summary>
        public byte Subindex 
        {
            get { return _subindex; }
            set { _subindex = value; }
        }

        /// <summary>
        /// Gets and sets the optional button control for this variable.
        /// </summary>
        public Button_t Button 
        {
            get { return _button;  } 
            set { _button = value; }
        }

        /// <summary>
        /// Gets and sets an optional offset of this variable.
        /// </summary>
        public decimal Offset 
        {
            get { return _offset;  } 
            set { _offset = value; }
        }

        /// <summary>
        /// Gets and sets an optional gradient of this variable.
        /// </summary>
        public decimal Gradient 
        {
            get { return _gradient; } 
            set { _gradient = value; }
        }

        /// <summary>
        /// Gets and sets an optional unit code of this variable.
        /// </summary>
        public UnitCode_t UnitCode 
        {
            get { return _unitCode; } 
            set { _unitCode = value; }
        }

        /// <summary>
        /// Gets and sets an optional access restriction of this variable.
        /// </summary>
        public AccessRightsRestriction_t AccessRightRestriction 
        {
            get { return _accessRightRestriction; } 
            set { _accessRightRestriction = value; }
        }

        /// <summary>
        /// Gets and sets an optional  display format of this variable.
        /// </summary>
        public DisplayFormat_t DisplayFormat 
        {
            get { return _displayFormat; } 
            set { _displayFormat = value; }
        }

        /// <summary>
        /// Leaves VariableId and UnitCode null. The display format starts at the enum's default
        /// value, which ToString treats as "nothing to show".
        /// </summary>
        public IOLinkParameterRef_t()
        {
            _offset = 0;
            _gradient = 1;
            _accessRightRestriction = null;
            _button = null;
            _displayFormat = new DisplayFormat_t(){ Format = default(DisplayFormats_t) };
        }
        /// <summary>
        /// Rejects a null id. Subindex 0 makes this object serialize as a VariableRef element.
        /// </summary>
        public IOLinkParameterRef_t(string variableId, byte subindex)
        {
            if (variableId == null)
                throw new ArgumentNullException("variable");

            _variableId = variableId;
            _subindex = subindex;
            _offset = 0;
            _gradient = 1;
            _accessRightRestriction = null;
            _button = null;
            _displayFormat = new DisplayFormat_t() { Format = default(DisplayFormats_t) };
        }
        /// <summary>
        /// The display format is forced to Button when the source has a button. Otherwise it takes
        /// the source's format, and if that is null, the enum default.
        /// </summary>
        public IOLinkParameterRef_t(RecordItemRef_t recordItemRef)
        {
            if (recordItemRef == null)
                throw new ArgumentNullException("recordItemRef");

            _variableId = recordItemRef.VariableId;
            _subindex = recordItemRef.Subindex;
            _gradient = recordItemRef.Gradient;
            _offset = recordItemRef.Offset;
            _unitCode = recordItemRef.UnitCode;
            _accessRightRestriction = recordItemRef.AccessRightRestriction;
            _displayFormat = recordItemRef.Button != null ? new DisplayFormat_t() { Format = DisplayFormats_t.Button } : recordItemRef.DisplayFormat != null ? recordItemRef.DisplayFormat : new DisplayFormat_t() { Format = default(DisplayFormats_t) };
            _button = recordItemRef.Button;
        }
        /// <summary>
        /// Subindex is fixed at 0, so the object writes back as a VariableRef element.
        /// </summary>
        public IOLinkParameterRef_t(VariableRef_t variableRef)
        {
            if (variableRef == null)
                throw new ArgumentNullException("variableRef");

            _variableId = variableRef.VariableId;
            _subindex = 0;
            _gradient = variableRef.Gradient;
            _offset = variableRef.Offset;
            _unitCode = variableRef.UnitCode;
            _accessRightRestriction = variableRef.AccessRightRestriction;
            _displayFormat = variableRef.Button != null ? new DisplayFormat_t() { Format = DisplayFormats_t.Button } : variableRef.DisplayFormat != null ? variableRef.DisplayFormat : new DisplayFormat_t() { Format = default(DisplayFormats_t) };
            _button = variableRef.Button;
        }


        /// <summary>
        /// Converts a potential IOLinkParameterRef to XmlNode.
        /// </summary>
        /// <param name="xDoc">The document to create the node</param>
        /// <param name="namespaceUri">The namespace Uri</param>
        /// <returns>A new XmlNode</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            // Subindex 0 yields a VariableRef element, and any other value yields a RecordItemRef
            // element.
            XmlNode node = xDoc.CreateElement(this.Subindex == 0 ? VariableRefNodeName : RecordItemRefNodeName, namespaceUri);

            // V11 writes the id as stored. Every other version maps three ids to alternate names,
            // for example "V_ProcessDataInput" becomes "V_ProcessDataIn", and leaves any other id
            // unchanged.
            if (version == IODDVersion.V11)
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVariableId, this.VariableId));
            else
            {
                var varLabel = this.VariableId;
                if (varLabel.Equals("V_ProcessDataInput"))
                    varLabel = "V_ProcessDataIn";
                else if (varLabel.Equals("V_ProcessDataOutput"))
                    varLabel = "V_ProcessDataOut";
                else if (varLabel.Equals("V_ApplicationSpecificTag"))
                    varLabel = "V_ApplicationSpecificName";

                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeVariableId, varLabel));
            }

            // The attribute is written only for a non-zero subindex, which matches the element
            // choice above.
            if (this.Subindex > 0)
                node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeSubindex, this._subindex.ToString()));

            // When a button is present, gradient, offset, unit code, display format and access
            // restriction are not written at all.
            if (Button != null)
            {
                // V10 encodes the button as a displayFormat attribute with the Button format plus
                // a buttonValue attribute. Later versions append a child element built by
                // Button.ToXmlNode.
                if (version == IODDVersion.V10) // IODD Version 1.0
                {
                    DisplayFormat_t displayFormat_t = new DisplayFormat_t() { Format = DisplayFormats_t.Button };
                    XmlAttribute displayFormatAttribute = displayFormat_t.ToXmlAttribute(xDoc, version);
                    node.Attributes.Append(displayFormatAttribute);
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeButtonValue, Button.ButtonValue));
                }
                else
                    node.AppendChild(Button.ToXmlNode(xDoc, namespaceUri));
            }
            else
            {
                // Invariant culture keeps the XML independent of the user's locale: 0.5 is written
                // as "0.5", never "0,5".
                if (Gradient != 1)
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeGradient, this._gradient.ToString(CultureInfo.InvariantCulture)));

                if (Offset != 0)
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeOffset, this._offset.ToString(CultureInfo.InvariantCulture)));

                // The unit code is written as the raw Code.ToString(). TypeOf and ToString format
                // it with the user's number format instead.
                if (UnitCode != null)
                    node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeUnitCode, this._unitCode.Code.ToString()));

                // The Button format is skipped here because buttons go through the branch above.
                // When ToXmlAttribute returns null, no attribute is added.
                if (DisplayFormat != null && DisplayFormat.Format != DisplayFormats_t.Button)
                {
                    XmlAttribute displayFormatAttr = DisplayFormat.ToXmlAttribute(xDoc, version);
                    if (displayFormatAttr != null)
                    {
                        node.Attributes.Append(displayFormatAttr);
                    }
                }

                if (AccessRightRestriction != null)
                {
                    XmlAttribute accessRightRestrictionAttr = AccessRightRestriction.ToXmlAttribute(xDoc);

                    if (accessRightRestrictionAttr != null)
                        node.Attributes.Append(accessRightRestrictionAttr);
                }              
            }
            return node;
        }

        public bool IsButton()
        {
            return Button != null ? true : false;
        }

        /// <summary>
        /// All of VariableId, Offset, Gradient and Subindex must match. The optional members are
        /// compared only when this object's value is non-null, so a null UnitCode here matches any
        /// UnitCode on the other side. Any exception raised by a nested comparison is caught and
        /// yields false.
        /// </summary>
        public bool EquivalentTo(IOLinkParameterRef_t other)
        {
            if (other == null)
                return false;

            bool equivalent = false;

            try
            {
                // String != compares by value, so two distinct string instances holding the same
                // id count as equal.
                if (VariableId != other.VariableId || Offset != other.Offset || Gradient != other.Gradient)
                    return false;

                if (Subindex != other.Subindex)
                    return false;

                if (UnitCode != null && !UnitCode.EquivalentTo(other.UnitCode))
                    return false;

                if (AccessRightRestriction != null && !AccessRightRestriction.EquivalentTo(other.AccessRightRestriction))
                    return false;

                if (DisplayFormat != null && !DisplayFormat.EquivalentTo(other.DisplayFormat))
                    return false;

                if (Button != null && !Button.EquivalentTo(other.Button))
                    return false;

                return true;
            }
            catch
            {
                equivalent = false;
            }
            return equivalent;
        }

        /// <summary>
        /// Convert IOLinkParameterRef object to string format.
        /// </summary>
        /// <returns>A string that represents the current version.</returns>
        public override string ToString()
        {
            // Like TypeOf, a button replaces all other output.
            if (Button != null)
                return string.Format("[Display Format: Button, Value: {0}]", Button.ButtonValue);
            else
            {
                // Returns an empty string when the format is null or the enum default, even if
                // gradient, offset or unit code are set.
                if (DisplayFormat == null) 
                    return string.Empty;

                if (DisplayFormat.Format == default(DisplayFormats_t))
                    return string.Empty;

                string displayFormatStr = string.Empty;
                string accessRightRestrictionStr = string.Empty;
                string unitCodeStr = string.Empty;
                string gradientStr = string.Empty;
                string offsetStr = string.Empty;

                displayFormatStr = string.Format("Display Format: {0}", DisplayFormat.Format.ToString());

                // These pieces end with ", " instead of starting with it, and offset, which comes
                // last, has none. Gradient 2 alone with format F gives "[Display Format: F,
                // Gradient: 2, ]".
                accessRightRestrictionStr = AccessRightRestriction != null ? string.Format("AccessRight Restriction: {0}, ", AccessRightRestriction.GetAccessRightsDescription()) : string.Empty;

                unitCodeStr = UnitCode != null ? string.Format("Unit Code: {0}, ", Utility.FormatNumber(UnitCode.Code, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)) : string.Empty;

                gradientStr = Gradient != 1 ? string.Format("Gradient: {0}, ", Gradient.ToString(CultureInfo.InvariantCulture)) : string.Empty;

                offsetStr = Offset != 0 ? string.Format("Offset: {0}", Offset.ToString(CultureInfo.InvariantCulture)) : string.Empty;

                return string.Format("[{0}, {1}{2}{3}{4}]", displayFormatStr, accessRightRestrictionStr, unitCodeStr, gradientStr, offsetStr);
            }
        }
    }

    /// <summary>
    /// IOLink Menu Reference.
    /// </summary>
    [Serializable]
    public sealed class IOLinkMenuRef_t : IEquivalent<IOLinkMenuRef_t>, IMenuItem
    {
        public const string ElementCondition = "Condition";

        /// <summary>
        /// An attribute of this element.
        /// </summary>
        private string _menuId;

        /// <summary>
        /// An condition instance for this element.
        /// </summary>
        private IOLinkCondition_t _condition;

        /// <summary>
        /// The menu reference is listed by its id alone.
        /// </summary>
        public string Description { get { return MenuId; } }

        public string TypeOf
        {
            get
            {
                // With a condition this shows the variable, subindex and value, for example
                // "MenuRef [Condition: V_X[0] = 1]". Without one it shows the constant "MenuRef".
                if (Condition != null)
                    return string.Format("MenuRef [Condition: {0}[{1}] = {2}]", Condition.VariableId, Condition.Subindex, Condition.ConditionValue);

                return NodeName;
            }
        }

        /// <summary>
        /// A string containing the menu id of this reference.
        /// </summary>
        public string MenuId
        {
            get
            {
                return _menuId;
            }
            set
            {
                // The setter rejects null. The constructors write the field directly, so this
                // check applies only to later assignments.
                if (value != null)
                    _menuId = value;
                else
                    throw new ArgumentNullException("The 'MenuId' can't set to null.");
            }
        }

        /// <summary>
        /// An condition instance for this element.
        /// </summary>
        public IOLinkCondition_t Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                _condition = value;
            }
        }

        public const string NodeName = "MenuRef";

        /// <summary>
        /// The name of the attribute.
        /// </summary>
        public const string AttributeId = "menuId";


        /// <summary>
        /// Converts a potential IOLinkMenuRef as a XmlNode.
        /// </summary>
        /// <param name="xDoc">The document to create the node</param>
        /// <param name="namespaceUri">The namespace Uri</param>
        /// <returns>A new XmlNode</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // The menuId attribute is written unconditionally, using whatever MenuId holds.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, this.MenuId));//a menuId always need for a MenuRef
            // The condition is nested as a child element in the same namespace.
            if (Condition != null)
                node.AppendChild(Condition.ToXmlNode(xDoc, namespaceUri));
            return node;
        }

        /// <summary>
        /// Both ids must be non-null and equal by string.Equals, which compares ordinally. The
        /// condition is compared only when this object has one, so a missing condition here matches
        /// any condition on the other side.
        /// </summary>
        public bool EquivalentTo(IOLinkMenuRef_t other)
        {
            if (other == null)
                return false;

            if (MenuId != null && other.MenuId != null && MenuId.Equals(other.MenuId))
            {
                if (Condition != null && !Condition.EquivalentTo(other.Condition))
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert IOLinkMenuRef object to string format.
        /// </summary>
        /// <returns>A string that represents the current version.</returns>
        public override string ToString()
        {
            // Without a condition the text is empty, so list views show nothing beyond
            // Description.
            if (Condition != null)
                return string.Format("[Condition: {0}[{1}] = {2}]", Condition.VariableId, Condition.Subindex, Condition.ConditionValue);
            else
                return string.Empty;
        }

        /// <summary>
        /// Leaves both MenuId and Condition null until they are assigned.
        /// </summary>
        public IOLinkMenuRef_t()
        {
        }
        public IOLinkMenuRef_t(string menuId)
        {
            _menuId = menuId;
            _condition = null;
        }
        /// <summary>
        /// Copies the id and wraps the model's condition in a new IOLinkCondition_t. A null source
        /// condition stays null.
        /// </summary>
        public IOLinkMenuRef_t(MenuRef_t menuRef)
        {
            if (menuRef == null)
                throw new ArgumentNullException("menuRef");
            _menuId = menuRef.MenuId;
            _condition = menuRef.Condition != null ? new IOLinkCondition_t(menuRef.Condition) : null;
        }
    }
}
