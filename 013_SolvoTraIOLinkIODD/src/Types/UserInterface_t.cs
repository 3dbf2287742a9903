/*
 * Reads the UserInterface element into five members and writes it back: the process data
 * references, the menu collection and the three role menu sets. The parsing constructor first runs
 * the default constructor, so every member starts as an empty object, and then replaces each
 * member whose child element is present. The variable collection and the process data collection
 * are taken as arguments so that menus and process data references can be built against them
 * during parsing. ToXmlNode writes the members in a fixed order and omits only an empty process
 * data reference collection.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The user interface of a device (UserInterface element): how process data is shown, the menus
    /// and the top level menus of the three user roles.
    /// </summary>
    [Serializable]
    public sealed class UserInterface_t
    {
        public const string NodeName = "UserInterface";
        public const string ElementObserverRoleMenuSet = "ObserverRoleMenuSet";
        public const string ElementMaintenanceRoleMenuSet = "MaintenanceRoleMenuSet";
        public const string ElementSpecialistRoleMenuSet = "SpecialistRoleMenuSet";

        public ProcessDataRefCollection_t ProcessDataRefCollection { get; set; }

        public MenuCollection_t MenuCollection { get; set; }

        /// <summary>
        /// All three role sets share the type MenuRole_t, so the element name is supplied from
        /// these constants when writing.
        /// </summary>
        public MenuRole_t ObserverRoleMenuSet { get; set; }

        public MenuRole_t MaintenanceRoleMenuSet { get; set; }

        public MenuRole_t SpecialistRoleMenuSet { get; set; }

        /// <summary>
        /// Creates the UserInterface element.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            // Process data references are written only when present and non-empty. The other four
            // members are used without a null check, so they must be non-null, which both
            // constructors ensure.
            if (ProcessDataRefCollection != null && ProcessDataRefCollection.Items.Count > 0)
            {
                node.AppendChild(ProcessDataRefCollection.ToXmlNode(xDoc, version, namespaceUri));
            }

            node.AppendChild(MenuCollection.ToXmlNode(xDoc, version, namespaceUri));
            // MenuRole_t receives the element name because one type serves Observer, Maintenance
            // and Specialist.
            node.AppendChild(ObserverRoleMenuSet.ToXmlNode(xDoc, ElementObserverRoleMenuSet, namespaceUri));
            node.AppendChild(MaintenanceRoleMenuSet.ToXmlNode(xDoc, ElementMaintenanceRoleMenuSet, namespaceUri));
            node.AppendChild(SpecialistRoleMenuSet.ToXmlNode(xDoc, ElementSpecialistRoleMenuSet, namespaceUri));

            return node;
        }

        public UserInterface_t()
        {
            // Non-null defaults let ToXmlNode run on a fresh instance, and let a parsed element
            // that lacks a child keep an empty member.
            ProcessDataRefCollection = new ProcessDataRefCollection_t();
            MenuCollection = new MenuCollection_t();
            ObserverRoleMenuSet = new MenuRole_t();
            MaintenanceRoleMenuSet = new MenuRole_t();
            SpecialistRoleMenuSet = new MenuRole_t();
        }

        /// <summary>
        /// Parses the UserInterface element; menus resolve the variables, process data references the process data.
        /// </summary>
        public UserInterface_t(XmlNode userInterfaceNode, VariableCollection_t variableCollection, ProcessDataCollection_t processDataCollection)
            : this()
        {
            // With no node, the tolerant setting returns the empty defaults from this(); otherwise
            // parsing stops with MissingMemberException.
            if (userInterfaceNode == null)
            {
                if (ParserSettings.TolerateMissingMembers)
                {
                    return;
                }
                throw new MissingMemberException("UserInterface node is missing from the IODD xml file.");
            }

            // Child order does not matter. Unknown children are skipped, and a repeated element
            // replaces the earlier one, so the last occurrence wins.
            foreach (XmlNode node in userInterfaceNode.ChildNodes)
            {
                if (node.LocalName.Equals(ProcessDataRefCollection_t.NodeName))
                {
                    ProcessDataRefCollection = new ProcessDataRefCollection_t(node, processDataCollection);
                }
                else if (node.LocalName.Equals(MenuCollection_t.NodeName))
                {
                    MenuCollection = new MenuCollection_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementObserverRoleMenuSet))
                {
                    ObserverRoleMenuSet = new MenuRole_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementMaintenanceRoleMenuSet))
                {
                    MaintenanceRoleMenuSet = new MenuRole_t(node, variableCollection);
                }
                else if (node.LocalName.Equals(ElementSpecialistRoleMenuSet))
                {
                    SpecialistRoleMenuSet = new MenuRole_t(node, variableCollection);
                }
            }
        }
    }
}
