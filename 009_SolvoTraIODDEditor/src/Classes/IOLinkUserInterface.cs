/*
 * Wraps the IODD model's user interface (conditions, menus, role menu sets and process data
 * references) in editable types and writes them back as XML. Each constructor that takes a model
 * object copies its values into the editor type. Each ToXmlNode builds its element from the
 * editor's state, from the user interface down through the menu collection to each menu's
 * references. A menu keeps its references both in one ordered list and in one list per kind, and
 * its constructor fills both. A role menu set holds only menu ids and turns them back into menu
 * references when written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Interfaces;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// The editor's condition of a menu reference or of process data: the value a variable (or record item) must have.
    /// </summary>
    [Serializable]
    public sealed class IOLinkCondition_t : IEquivalent<IOLinkCondition_t>
    {
        public string VariableId { get; set; } = string.Empty;

        public byte Subindex { get; set; }

        public string ConditionValue { get; set; } = string.Empty;

        public IOLinkCondition_t()
        {
        }

        public IOLinkCondition_t(Condition_t condition)
        {
            VariableId = condition.VariableId;
            Subindex = condition.Subindex;
            ConditionValue = condition.Value;
        }

        /// <summary>
        /// The condition in the IODD model.
        /// </summary>
        public Condition_t ToCondition()
        {
            return new Condition_t { VariableId = VariableId, Subindex = Subindex, Value = ConditionValue };
        }

        /// <summary>
        /// Writes the Condition element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // Writing through ToCondition leaves the element's layout to the model's Condition_t.
            return ToCondition().ToXmlNode(xDoc, namespaceUri);
        }

        public bool EquivalentTo(IOLinkCondition_t other)
        {
            // Compares all three values with ordinal string equality, and a null other gives
            // false. Two conditions on "V_Mode", subindex 0, value "1" are equivalent even when
            // they are different instances.
            return other != null && VariableId == other.VariableId && Subindex == other.Subindex && ConditionValue == other.ConditionValue;
        }

        public override string ToString()
        {
            // A condition on "V_Mode", subindex 0, value "1" reads "V_Mode[0] = 1".
            return string.Format("{0}[{1}] = {2}", VariableId, Subindex, ConditionValue);
        }
    }

    /// <summary>
    /// The editor's menu: its references in order, and split by kind into menu references and parameter references.
    /// </summary>
    [Serializable]
    public sealed class IOLinkMenu_t
    {
        public string MenuId { get; set; }

        public TextRef_t Name { get; set; }

        /// <summary>
        /// All references (<see cref="IOLinkParameterRef_t"/> and <see cref="IOLinkMenuRef_t"/>) in their order.
        /// </summary>
        public List<IMenuItem> ReferenceCollection { get; } = new List<IMenuItem>();

        /// <summary>
        /// ToXmlNode writes only ReferenceCollection, while the menu graph follows only
        /// MenuRefCollection. A reference added to just one list is therefore written but not
        /// followed, or followed but not written.
        /// </summary>
        public List<IOLinkMenuRef_t> MenuRefCollection { get; } = new List<IOLinkMenuRef_t>();

        public List<IOLinkParameterRef_t> ParameterRefCollection { get; } = new List<IOLinkParameterRef_t>();

        /// <summary>
        /// Counts menu and parameter references together.
        /// </summary>
        public int ItemCount => ReferenceCollection.Count;

        public IOLinkMenu_t(string menuId)
        {
            MenuId = menuId;
        }

        public IOLinkMenu_t(Menu_t menu)
            : this(menu.Id)
        {
            Name = menu.Name;
            foreach (IMenuItem item in menu.ReferenceCollection)
            {
                // A MenuRef_t becomes a menu reference; every other item becomes a parameter
                // reference.
                if (item is MenuRef_t menuRef)
                {
                    IOLinkMenuRef_t reference = new IOLinkMenuRef_t(menuRef);
                    MenuRefCollection.Add(reference);
                    // The same instance goes into both lists, so a change to it shows in both.
                    ReferenceCollection.Add(reference);
                }
                else
                {
                    // An item that is neither a MenuRef_t nor a RecordItemRef_t is cast to
                    // VariableRef_t, which throws InvalidCastException for any other kind.
                    IOLinkParameterRef_t reference = item is RecordItemRef_t recordItemRef ? new IOLinkParameterRef_t(recordItemRef) : new IOLinkParameterRef_t((VariableRef_t)item);
                    ParameterRefCollection.Add(reference);
                    ReferenceCollection.Add(reference);
                }
            }
        }

        /// <summary>
        /// Writes the Menu element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(Menu_t.NodeName, namespaceUri);
            node.Attributes.Append(XmlHelper.CreateXmlAttribute(xDoc, Menu_t.AttributeId, MenuId));
            // Without a name, the Menu element has no name child.
            if (Name != null)
            {
                node.AppendChild(Name.ToXmlNode(xDoc, Menu_t.ElementName, namespaceUri));
            }

            // Keeps the mixed order of menu and parameter references. Items of any other type are
            // skipped.
            foreach (IMenuItem item in ReferenceCollection)
            {
                if (item is IOLinkMenuRef_t menuRef)
                {
                    node.AppendChild(menuRef.ToXmlNode(xDoc, namespaceUri));
                }
                else if (item is IOLinkParameterRef_t parameterRef)
                {
                    // Only parameter references take the IODD version; menu references are written
                    // the same way for every version.
                    node.AppendChild(parameterRef.ToXmlNode(xDoc, version, namespaceUri));
                }
            }
            return node;
        }
    }

    /// <summary>
    /// The editor's menu collection.
    /// </summary>
    [Serializable]
    public sealed class IOLinkMenuCollection_t
    {
        public List<IOLinkMenu_t> Items { get; } = new List<IOLinkMenu_t>();

        public IOLinkMenuCollection_t()
        {
        }

        public IOLinkMenuCollection_t(MenuCollection_t menuCollection)
        {
            // Keeps the model's menu order, which is the order ToXmlNode writes them in.
            Items.AddRange(menuCollection.Items.Select(x => new IOLinkMenu_t(x)));
        }

        /// <summary>
        /// The menu with the id, null when there is none.
        /// </summary>
        public IOLinkMenu_t GetMenu(string menuId)
        {
            // A null id returns null without a search. Find stops at the first match, so with
            // duplicate ids the first menu wins, and ids are compared case-sensitively.
            return menuId == null ? null : Items.Find(x => menuId.Equals(x.MenuId));
        }

        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(MenuCollection_t.NodeName, namespaceUri);
            foreach (IOLinkMenu_t menu in Items)
            {
                node.AppendChild(menu.ToXmlNode(xDoc, version, namespaceUri));
            }
            return node;
        }
    }

    /// <summary>
    /// The editor's role menu set: the ids of the four top level menus (null or empty when not set).
    /// </summary>
    [Serializable]
    public sealed class IOLinkMenuRole_t
    {
        public string IdentificationMenu { get; set; }

        public string ParameterMenu { get; set; }

        public string ObservationMenu { get; set; }

        public string DiagnosisMenu { get; set; }

        public IOLinkMenuRole_t()
        {
        }

        /// <summary>
        /// The parameters come in the order identification, observation, diagnosis, parameter. This
        /// differs from the order of the properties, so callers must pass them in this order.
        /// </summary>
        public IOLinkMenuRole_t(string identificationMenu, string observationMenu, string diagnosisMenu, string parameterMenu)
        {
            IdentificationMenu = identificationMenu;
            ObservationMenu = observationMenu;
            DiagnosisMenu = diagnosisMenu;
            ParameterMenu = parameterMenu;
        }

        public IOLinkMenuRole_t(MenuRole_t menuRole)
        {
            // A role without a menu reference gets a null id.
            IdentificationMenu = menuRole.IdentificationMenu?.MenuId;
            ParameterMenu = menuRole.ParameterMenu?.MenuId;
            ObservationMenu = menuRole.ObservationMenu?.MenuId;
            DiagnosisMenu = menuRole.DiagnosisMenu?.MenuId;
        }

        /// <summary>
        /// Tells whether one of the four top level menus is the menu with the id.
        /// </summary>
        public bool IsMenuReferenced(string menuId)
        {
            // A null or empty id gives false, so roles that are not set never match. For example,
            // "M_Ident" matches when IdentificationMenu is "M_Ident".
            return !string.IsNullOrEmpty(menuId) && (menuId == IdentificationMenu || menuId == ParameterMenu || menuId == ObservationMenu || menuId == DiagnosisMenu);
        }

        /// <summary>
        /// Writes the role menu set element with the given name.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string nodeName, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // A null or empty id becomes no reference (null), never a reference to an empty id.
            MenuRole_t menuRole = new MenuRole_t
            {
                IdentificationMenu = string.IsNullOrEmpty(IdentificationMenu) ? null : new MenuRef_t(IdentificationMenu),
                ParameterMenu = string.IsNullOrEmpty(ParameterMenu) ? null : new MenuRef_t(ParameterMenu),
                ObservationMenu = string.IsNullOrEmpty(ObservationMenu) ? null : new MenuRef_t(ObservationMenu),
                DiagnosisMenu = string.IsNullOrEmpty(DiagnosisMenu) ? null : new MenuRef_t(DiagnosisMenu),
            };
            // The element name is passed in because the same type writes the observer, maintenance
            // and specialist role sets.
            return menuRole.ToXmlNode(xDoc, nodeName, namespaceUri);
        }
    }

    /// <summary>
    /// The editor's user interface: menus, the three role menu sets and the process data references.
    /// </summary>
    [Serializable]
    public sealed class IOLinkUserInterface_t
    {
        /// <summary>
        /// The defaults let a new user interface be written without setup. ToXmlNode checks only
        /// ProcessDataRefCollection for null, so setting any other part to null makes it throw.
        /// </summary>
        public IOLinkMenuCollection_t MenuCollection { get; set; } = new IOLinkMenuCollection_t();

        public IOLinkMenuRole_t ObserverRoleMenuSet { get; set; } = new IOLinkMenuRole_t();

        public IOLinkMenuRole_t MaintenanceRoleMenuSet { get; set; } = new IOLinkMenuRole_t();

        public IOLinkMenuRole_t SpecialistRoleMenuSet { get; set; } = new IOLinkMenuRole_t();

        public IOLinkProcessDataRefCollection_t ProcessDataRefCollection { get; set; } = new IOLinkProcessDataRefCollection_t();

        public IOLinkUserInterface_t()
        {
        }

        public IOLinkUserInterface_t(UserInterface_t userInterface)
        {
            // Each part is converted on its own. The menu ids in the role sets are copied as they
            // are and not checked against the menu collection.
            MenuCollection = new IOLinkMenuCollection_t(userInterface.MenuCollection);
            ObserverRoleMenuSet = new IOLinkMenuRole_t(userInterface.ObserverRoleMenuSet);
            MaintenanceRoleMenuSet = new IOLinkMenuRole_t(userInterface.MaintenanceRoleMenuSet);
            SpecialistRoleMenuSet = new IOLinkMenuRole_t(userInterface.SpecialistRoleMenuSet);
            ProcessDataRefCollection = new IOLinkProcessDataRefCollection_t(userInterface.ProcessDataRefCollection);
        }

        /// <summary>
        /// Writes the UserInterface element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(UserInterface_t.NodeName, namespaceUri);
            // Process data references are written only when there is at least one, and they come
            // before the menus in the element.
            if (ProcessDataRefCollection != null && ProcessDataRefCollection.Items.Count > 0)
            {
                node.AppendChild(ProcessDataRefCollection.ToXmlNode(xDoc, version, namespaceUri));
            }
            // The menu collection and all three role sets are always written, even when empty, in
            // this fixed order after the process data.
            node.AppendChild(MenuCollection.ToXmlNode(xDoc, version, namespaceUri));
            node.AppendChild(ObserverRoleMenuSet.ToXmlNode(xDoc, UserInterface_t.ElementObserverRoleMenuSet, namespaceUri));
            node.AppendChild(MaintenanceRoleMenuSet.ToXmlNode(xDoc, UserInterface_t.ElementMaintenanceRoleMenuSet, namespaceUri));
            node.AppendChild(SpecialistRoleMenuSet.ToXmlNode(xDoc, UserInterface_t.ElementSpecialistRoleMenuSet, namespaceUri));
            return node;
        }
    }
}
