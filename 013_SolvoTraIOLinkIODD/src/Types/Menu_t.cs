/*
 * Models the menus of an IODD user interface and converts them between XML and objects.
 * MenuCollection_t parses each Menu child into a Menu_t, which keeps its entries in one list of
 * IMenuItem so that variable, record item and menu references stay in document order. MenuRef_t
 * serves both as a MenuRef entry and as the four top level menus of a role set in MenuRole_t;
 * these differ only in element name, which is why its ToXmlNode takes the node name. Every parsing
 * constructor receives the VariableCollection_t and passes it on to the reference and condition
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A menu of the user interface (Menu element): a name and its entries (variable, record item and menu references).
    /// </summary>
    [Serializable]
    public sealed class Menu_t
    {
        public const string NodeName = "Menu";
        public const string AttributeId = "id";
        public const string ElementName = "Name";

        public string Id { get; set; }

        public TextRef_t Name { get; set; }

        /// <summary>
        /// Gets the entries in the order of the IODD: <see cref="VariableRef_t"/>, <see cref="RecordItemRef_t"/> and <see cref="MenuRef_t"/>.
        /// </summary>
        public List<IMenuItem> ReferenceCollection { get; private set; }

        /// <summary>
        /// Creates the Menu element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);
            // The id is written first, before the Name and the entries.
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeId, Id));

            // A menu created with Menu_t(string) has no Name, so the Name element is written only
            // when one has been set.
            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, ElementName, namespaceUri));
            }

            // Each entry writes itself through its own class. A MenuRef_t is given
            // MenuRef_t.NodeName because the same class also writes role menu elements under other
            // names. An entry of any other IMenuItem type is left out without notice.
            foreach (IMenuItem item in ReferenceCollection)
            {
                if (item is VariableRef_t)
                {
                    node.AppendChild(((VariableRef_t)item).ToXmlNode(xDoc, version, namespaceUri));
                }
                else if (item is RecordItemRef_t)
                {
                    node.AppendChild(((RecordItemRef_t)item).ToXmlNode(xDoc, version, namespaceUri));
                }
                else if (item is MenuRef_t)
                {
                    node.AppendChild(((MenuRef_t)item).ToXmlNode(xDoc, MenuRef_t.NodeName, namespaceUri));
                }
            }

            return node;
        }

        /// <summary>
        /// The entry list starts empty; Id and Name stay null.
        /// </summary>
        public Menu_t()
        {
            ReferenceCollection = new List<IMenuItem>();
        }

        /// <summary>
        /// Creates an empty menu.
        /// </summary>
        /// <param name="id">The menu id.</param>
        public Menu_t(string id)
            : this()
        {
            Id = id;
        }

        /// <summary>
        /// Parses a Menu element and resolves the variables it references.
        /// </summary>
        public Menu_t(XmlNode menuNode, VariableCollection_t variableCollection)
            : this()
        {
            // The id is checked before the per-child try blocks, so a Menu without an id is
            // rejected even under tolerant parser settings.
            XmlAttribute id = XmlHelper.GetAttribute(menuNode, AttributeId);
            if (id == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeId, NodeName));
            }

            Id = id.Value;

            foreach (XmlNode node in menuNode.ChildNodes)
            {
                // Each child is parsed on its own. With TolerateParsingExceptions set, a bad entry
                // is dropped and the rest are still read; otherwise the exception is rethrown
                // unchanged.
                try
                {
                    if (node.LocalName.Equals(ElementName))
                    {
                        // If there are several Name children, the last one wins.
                        Name = new TextRef_t(node);
                    }
                    else if (node.LocalName.Equals(VariableRef_t.NodeName))
                    {
                        ReferenceCollection.Add(new VariableRef_t(node, variableCollection));
                    }
                    else if (node.LocalName.Equals(RecordItemRef_t.NodeName))
                    {
                        ReferenceCollection.Add(new RecordItemRef_t(node, variableCollection));
                    }
                    else if (node.LocalName.Equals(MenuRef_t.NodeName))
                    {
                        ReferenceCollection.Add(new MenuRef_t(node, variableCollection));
                    }
                }
                catch
                {
                    if (!ParserSettings.TolerateParsingExceptions)
                    {
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A reference to a menu (MenuRef element, or a menu of a role menu set), optionally shown under a condition.
    /// </summary>
    [Serializable]
    public sealed class MenuRef_t : MenuItemBase_t, IMenuItem
    {
        public const string NodeName = "MenuRef";
        public const string AttributeMenuId = "menuId";

        public string MenuId { get; set; }

        /// <summary>
        /// Gets or sets the condition under which the menu is shown; null if it is always shown.
        /// </summary>
        public Condition_t Condition { get; set; }

        /// <summary>
        /// Creates the element of this reference.
        /// </summary>
        /// <param name="nodeName">MenuRef, or the role menu name (IdentificationMenu, ...).</param>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // The element name comes from the caller, so one object can be written as MenuRef or
            // as a role menu such as ParameterMenu.
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, AttributeMenuId, MenuId));

            if (Condition != null)
            {
                node.AppendChild(Condition.ToXmlNode(xDoc, namespaceUri));
            }

            return node;
        }

        /// <summary>
        /// Description and TypeOf come from MenuItemBase_t; both constructors set them to the menu
        /// id and the MenuRef name.
        /// </summary>
        public MenuRef_t(string menuId)
        {
            MenuId = menuId;
            Description = menuId;
            TypeOf = NodeName;
        }

        /// <summary>
        /// Parses a MenuRef element (or a role menu element) with its condition.
        /// </summary>
        public MenuRef_t(XmlNode menuRefNode, VariableCollection_t variableCollection)
        {
            // The message uses the actual element name because role menu elements are parsed by
            // this constructor too.
            XmlAttribute menuId = XmlHelper.GetAttribute(menuRefNode, AttributeMenuId);
            if (menuId == null)
            {
                throw new MissingFieldException(string.Format("The '{0}' attribute is missing from the {1} node.", AttributeMenuId, menuRefNode.LocalName));
            }

            MenuId = menuId.Value;

            // Only Condition children are read; if there are several, the last one wins, and
            // without one the menu counts as always shown.
            foreach (XmlNode node in menuRefNode.ChildNodes)
            {
                if (node.LocalName.Equals(Condition_t.NodeName))
                {
                    Condition = new Condition_t(node, variableCollection);
                }
            }

            // TypeOf is MenuRef even when the parsed element was a role menu such as
            // DiagnosisMenu.
            Description = MenuId;
            TypeOf = NodeName;
        }
    }

    /// <summary>
    /// The menus of the user interface (MenuCollection element).
    /// </summary>
    [Serializable]
    public sealed class MenuCollection_t
    {
        public const string NodeName = "MenuCollection";

        public List<Menu_t> Items { get; private set; }

        /// <summary>
        /// Creates the MenuCollection element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            // Menus are written in list order.
            foreach (Menu_t menu in Items)
            {
                node.AppendChild(menu.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        public MenuCollection_t()
        {
            Items = new List<Menu_t>();
        }

        /// <summary>
        /// Parses the MenuCollection element.
        /// </summary>
        public MenuCollection_t(XmlNode menuCollectionNode, VariableCollection_t variableCollection)
            : this()
        {
            // Children other than Menu are ignored. A Menu that fails outside its per-entry
            // tolerance, such as one without an id, stops the whole collection.
            foreach (XmlNode node in menuCollectionNode.ChildNodes)
            {
                if (node.LocalName.Equals(Menu_t.NodeName))
                {
                    Items.Add(new Menu_t(node, variableCollection));
                }
            }
        }
    }

    /// <summary>
    /// The top level menus of a user role (ObserverRoleMenuSet, MaintenanceRoleMenuSet, SpecialistRoleMenuSet).
    /// </summary>
    [Serializable]
    public sealed class MenuRole_t
    {
        /// <summary>
        /// Child element names of a role set; the name of the set itself is passed in by the caller
        /// of ToXmlNode.
        /// </summary>
        public const string ElementIdentificationMenu = "IdentificationMenu";
        public const string ElementParameterMenu = "ParameterMenu";
        public const string ElementObservationMenu = "ObservationMenu";
        public const string ElementDiagnosisMenu = "DiagnosisMenu";

        public MenuRef_t IdentificationMenu { get; set; }

        public MenuRef_t ParameterMenu { get; set; }

        public MenuRef_t ObservationMenu { get; set; }

        public MenuRef_t DiagnosisMenu { get; set; }

        /// <summary>
        /// Creates the role menu set element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // Menus are always written in the fixed order identification, parameter, observation,
            // diagnosis, whatever order they were parsed in.
            XmlNode node = xDoc.CreateElement(nodeName, namespaceUri);
            AppendMenu(xDoc, node, IdentificationMenu, ElementIdentificationMenu, namespaceUri);
            AppendMenu(xDoc, node, ParameterMenu, ElementParameterMenu, namespaceUri);
            AppendMenu(xDoc, node, ObservationMenu, ElementObservationMenu, namespaceUri);
            AppendMenu(xDoc, node, DiagnosisMenu, ElementDiagnosisMenu, namespaceUri);
            return node;
        }

        /// <summary>
        /// Writes one role menu under its element name and skips it when it is null.
        /// </summary>
        private static void AppendMenu(XmlDocument xDoc, XmlNode node, MenuRef_t menu, string elementName, string namespaceUri)
        {
            if (menu != null)
            {
                node.AppendChild(menu.ToXmlNode(xDoc, elementName, namespaceUri));
            }
        }

        public MenuRole_t()
        {
        }

        /// <summary>
        /// Parses a role menu set element.
        /// </summary>
        public MenuRole_t(XmlNode menuRoleNode, VariableCollection_t variableCollection)
        {
            // Unknown children are ignored, and a repeated role element replaces the earlier one.
            // A missing menuId throws from MenuRef_t, and nothing here catches it.
            foreach (XmlNode node in menuRoleNode.ChildNodes)
            {
                if (node.LocalName.Equals(ElementIdentificationMenu))
                {
                    IdentificationMenu = new MenuRef_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementParameterMenu))
                {
                    ParameterMenu = new MenuRef_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementObservationMenu))
                {
                    ObservationMenu = new MenuRef_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementDiagnosisMenu))
                {
                    DiagnosisMenu = new MenuRef_t(node, variableCollection);
                }
            }
        }
    }
}
