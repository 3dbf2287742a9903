using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// The variables of a device (VariableCollection element). Standard variable references are merged with the
    /// standard definitions; the merged variables are part of <see cref="Variables"/> too.
    /// </summary>
    [Serializable]
    public sealed class VariableCollection_t
    {
        private List<Variable_t> _variables;
        private List<StdVariableRef_t> _standardVariables;
        private DirectParameterOverlay _directParameterOverlay;
        private List<string> _conditionVariableIds;

        public const string NodeName = "VariableCollection";

        /// <summary>
        /// Gets all variables: the merged standard variables, the direct parameter overlay and the device variables.
        /// </summary>
        public List<Variable_t> Variables
        {
            get { return _variables; }
        }

        /// <summary>
        /// Gets the references to standard variables.
        /// </summary>
        public List<StdVariableRef_t> StandardVariables
        {
            get { return _standardVariables; }
        }

        /// <summary>
        /// Gets or sets the device specific overlay of the direct parameter page 2.
        /// </summary>
        public DirectParameterOverlay DirectParameterOverlay
        {
            get { return _directParameterOverlay; }
            set
            {
                if (_directParameterOverlay != null)
                {
                    _variables.Remove(_directParameterOverlay);
                }

                _directParameterOverlay = value;

                if (value != null)
                {
                    _variables.Add(value);
                }
            }
        }

        /// <summary>
        /// Finds a variable by its id.
        /// </summary>
        public Variable_t GetVariable(string id)
        {
            if (id == null)
            {
                return null;
            }

            return _variables.Find(x => id.Equals(x.Id, StringComparison.Ordinal));
        }

        /// <summary>
        /// Finds a variable by its index.
        /// </summary>
        public Variable_t GetVariable(int index)
        {
            return _variables.Find(x => x.Index == index);
        }

        /// <summary>
        /// Sets every variable to its default value.
        /// </summary>
        /// <param name="errorMessage">The refused default values, one a line; empty if all were set.</param>
        public void SetDefaultValues(out string errorMessage)
        {
            List<string> errors = new List<string>();

            foreach (Variable_t variable in _variables)
            {
                string error;
                variable.SetDefaultValue(out error);
                if (!string.IsNullOrEmpty(error))
                {
                    errors.Add(string.Format("{0}: {1}", variable.Id, error));
                }
            }

            errorMessage = string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// Gives the variables that conditions depend on a value where they have none yet (their type default),
        /// so that conditions can be evaluated before the device was read.
        /// </summary>
        public void InitializeConditionalVariables()
        {
            foreach (string id in _conditionVariableIds)
            {
                Variable_t variable = GetVariable(id);
                if (variable == null)
                {
                    continue;
                }

                SimpleDatatype_t simpleDatatype = variable.Datatype as SimpleDatatype_t;
                if (simpleDatatype != null && simpleDatatype.GetValue() == SimpleDatatype_t.UnkownValue)
                {
                    simpleDatatype.ResetToTypeDefault();
                }

                Record_t record = variable.Datatype as Record_t;
                if (record != null)
                {
                    foreach (RecordItem_t recordItem in record.RecordItems)
                    {
                        if (recordItem.SimpleDatatype != null && recordItem.GetValue() == SimpleDatatype_t.UnkownValue)
                        {
                            recordItem.SimpleDatatype.ResetToTypeDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notes a variable a condition depends on.
        /// </summary>
        internal void AddConditionVariable(string variableId)
        {
            if (variableId != null && !_conditionVariableIds.Contains(variableId))
            {
                _conditionVariableIds.Add(variableId);
            }
        }

        /// <summary>
        /// Creates the VariableCollection element: standard variables as StdVariableRef, then the direct
        /// parameter overlay and the device variables.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, IODDVersion version, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            XmlNode node = xDoc.CreateElement(NodeName, namespaceUri);

            foreach (StdVariableRef_t stdVariableRef in _standardVariables)
            {
                node.AppendChild(stdVariableRef.ToXmlNode(xDoc, namespaceUri));
            }

            if (_directParameterOverlay != null)
            {
                node.AppendChild(_directParameterOverlay.ToXmlNode(xDoc, version, namespaceUri));
            }

            foreach (Variable_t variable in _variables)
            {
                if (variable == _directParameterOverlay || _standardVariables.Exists(x => x.Variable == variable))
                {
                    continue;
                }

                node.AppendChild(variable.ToXmlNode(xDoc, version, namespaceUri));
            }

            return node;
        }

        public VariableCollection_t()
        {
            _variables = new List<Variable_t>();
            _standardVariables = new List<StdVariableRef_t>();
            _conditionVariableIds = new List<string>();
        }

        /// <summary>
        /// Parses the VariableCollection element. Standard variable references are merged with the standard
        /// definitions of the given IODD version, which must have been parsed before.
        /// </summary>
        public VariableCollection_t(XmlNode variableCollectionNode, DatatypeCollection_t datatypeCollection, IODDVersion ioddVersion)
            : this()
        {
            if (variableCollectionNode == null)
            {
                throw new MissingMemberException("VariableCollection node is missing from the IODD xml file.");
            }

            foreach (XmlNode node in variableCollectionNode.ChildNodes)
            {
                try
                {
                    if (node.LocalName.Equals(StdVariableRef_t.NodeName))
                    {
                        StdVariableRef_t stdVariableRef = new StdVariableRef_t(node);
                        Utility.MergeWithVariable(stdVariableRef, ioddVersion);
                        _standardVariables.Add(stdVariableRef);
                        _variables.Add(stdVariableRef.Variable);
                    }
                    else if (node.LocalName.Equals(Variable_t.NodeName))
                    {
                        _variables.Add(new Variable_t(node, datatypeCollection));
                    }
                    else if (node.LocalName.Equals(DirectParameterOverlay.DirectParameterOverlayNodeName) ||
                             node.LocalName.Equals(DirectParameterOverlay.StdDirectParameterRefNodeName))
                    {
                        DirectParameterOverlay = new DirectParameterOverlay(node, datatypeCollection);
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
}
