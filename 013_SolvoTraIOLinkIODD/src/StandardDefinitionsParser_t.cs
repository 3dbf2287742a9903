/*
 * Reads standard definition files into static tables that stay filled until the caller clears
 * them. For each file, a first pass finds its ExternalTextCollection and sets it on the shared
 * base type, replacing any earlier one. A second pass then reads datatypes, variables, error
 * types, events or unit codes from the root's direct children. Nothing here clears the tables, so
 * repeated calls add to what is already there.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD
{
    public static class StandardDefinitionsParser_t
    {
        /// <summary>
        /// Keyed by event code; the first event seen for a code is kept.
        /// </summary>
        public static Dictionary<ushort, Event_t> StandardEvents = new Dictionary<ushort, Event_t>();
        public static List<ErrorType_t> StandardErrors = new List<ErrorType_t>();
        public static List<Variable_t> StandardVariables = new List<Variable_t>();
        public static List<Variable_t> StandardLegacyVariables = new List<Variable_t>();
        /// <summary>
        /// Keyed by unit code; a duplicate code throws from Add and aborts the rest of the unit
        /// file.
        /// </summary>
        public static Dictionary<ushort, UnitCode_t> UnitCodes = new Dictionary<ushort, UnitCode_t>();


        public static void ParseStandardDefinitions(string filePath, IODDVersion ioddVersion,Languages preferredLanguage)
        {
            XmlDocument xDoc = XmlHelper.LoadXml(filePath);
            if (xDoc == null)
            {
                throw new NullReferenceException(TextResource.fileDoesNotExistErrorString);
            }
            var nsmgr = new XmlNamespaceManager(xDoc.NameTable);

           
            DatatypeCollection_t dtc = null;
            var root = xDoc.DocumentElement;
            // First pass, so the text collection is set before any other section of this file is
            // built.
            foreach (XmlNode node in root)
            {
                if (node.Name == "ExternalTextCollection")
                {
                    IOLinkDeviceDescriptionBase_t.ExternalTextCollection = new ExternalTextCollection_t(node,preferredLanguage);
                }
            }
            // dtc stays null if VariableCollection comes before DatatypeCollection in the file,
            // and it is then passed on as null.
            foreach (XmlNode node in root)
            {
                if (node.Name == "DatatypeCollection")
                {
                    dtc = new DatatypeCollection_t(node);
                    continue;
                }


                if (node.Name == "VariableCollection")
                {
                    var vc = new VariableCollection_t(node, dtc, ioddVersion);
                    foreach (var variable in vc.Variables)
                    {
                        // Variables from V11 files go to StandardVariables; variables from any
                        // other version go to StandardLegacyVariables.
                        if (ioddVersion == Types.IODDVersion.V11)
                        {
                            StandardVariables.Add(variable);
                        }
                        else
                        {
                            StandardLegacyVariables.Add(variable);
                        }
                    }
                    continue;
                }
                if (node.Name == "ErrorTypeCollection")
                {
                    var et = new ErrorCollection_t(node);
                    foreach (var error in et.ErrorTypes)
                    {
                        // A plain list, so error types with the same code from the 1.1 and 1.0
                        // files are both kept.
                        StandardErrors.Add(error);
                    }
                    continue;
                }
                if (node.Name == "EventCollection")
                {
                    var ec = new EventCollection_t(node);
                    foreach (var E in ec.Events)
                    {
                       // TryAdd keeps the existing entry on a duplicate code instead of throwing.
                       StandardEvents.TryAdd(E.Code, E);                                                           
                    }

                }                
            }          
        }

        public static void ParseStandardUnitDefinitions(string filePath, Languages preferredLanguage)
        {
            XmlDocument xDoc = XmlHelper.LoadXml(filePath);
            if (xDoc == null)
            {
                throw new NullReferenceException(TextResource.fileDoesNotExistErrorString);
            }
            var nsmgr = new XmlNamespaceManager(xDoc.NameTable);
        
            var root = xDoc.DocumentElement;
            foreach (XmlNode node in root)
            {
                if (node.Name == "ExternalTextCollection")
                {
                    IOLinkDeviceDescriptionBase_t.ExternalTextCollection = new ExternalTextCollection_t(node, preferredLanguage);
                }
            }

            foreach (XmlNode node in root)
            {
                if (node.Name == "UnitCollection")
                {
                    foreach (var unitCodeNode in node.ChildNodes)
                    {
                        var u = new UnitCode_t((XmlNode)unitCodeNode);
                        UnitCodes.Add(u.Code, u);
                    }
                }                                         
            }
        }
    }

}
