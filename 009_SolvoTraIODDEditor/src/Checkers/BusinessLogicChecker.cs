/*
 * Checks the collections of a device description against rules that span several collections, and
 * returns every breach found as an Issue_t in a list. A single static method runs the checks in
 * sections: device variants, data types, variables, menus and texts, then ordering and
 * octet-alignment advice for record items. The sections share only the result list and the
 * reserved-name list. Each section checks its own inputs for null, so a caller may pass null for
 * any collection and that section is skipped. A breach adds an entry instead of stopping the run,
 * so one model can produce many issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// A stateless holder for the validation pass. The only shared data is the reserved-name list,
    /// which the variable section reads.
    /// </summary>
    public static class BusinessLogicChecker
    {
        /// <summary>
        /// Ids reserved for standard variables. Validate compares each ordinary variable's Id
        /// against this list with List.Contains, which is an exact, case-sensitive match. The list
        /// is a public static mutable field, so anything added to it at runtime changes which ids
        /// are reported as reserved.
        /// </summary>
        public static List<string> StandardVariableNames = new List<string>()
        {
            // StdVariables
            "V_SystemCommand",
            "V_DeviceAccessLocks",
            "V_VendorName",
            "V_VendorText",
            "V_ProductName",
            "V_ProductID",
            "V_ProductText",
            "V_SerialNumber",
            "V_HardwareRevision",
            "V_FirmwareRevision",
            "V_ApplicationSpecificTag",
            "V_ErrorCount",
            "V_DeviceStatus",
            "V_DetailedDeviceStatus",
            "V_ProcessDataInput",
            "V_ProcessDataOutput",
            "V_OffsetTime"
        };

        /// <summary>
        /// Returns issues in section order, so consumers that show them get a stable grouping. Each
        /// collection is used only where that section needs it. For example, processDataCollection
        /// is read only by the menu check, and eventCollection is not read in any check.
        /// </summary>
        public static List<Issue_t> Validate(
            DeviceVariantCollection_t deviceVariantCollection,
            VariableCollection_t variableCollection,
            IOLinkProcessDataCollection_t processDataCollection,
            IOLinkMenuCollection_t menuCollection,
            DatatypeCollection_t datatypeCollection,
            EventCollection_t eventCollection,
            ExternalTextCollection_t externalTextCollection)
        {
            // The one accumulator for every section. It is returned as is, with no de-duplication,
            // so the same rule can appear once per offending element.
            var result = new List<Issue_t>();

            #region DeviceVariantCollection
            // This check needs both collections, because it relates the number of variants to the
            // presence of a standard variable.
            if (variableCollection != null && deviceVariantCollection != null)
            {
                // Looks only in StandardVariables for V_ProductID, not in ordinary Variables. A
                // model that lists it only as an ordinary variable still fails this test and is
                // reported separately by the reserved-id check below.
                if (variableCollection.StandardVariables.Exists(item => item.Id.Equals("V_ProductID")) == false)
                {
                    // One variant needs no product-id selector. For example, with 3 variants and
                    // no V_ProductID, DI_022 is raised and its message shows "(3)".
                    if (deviceVariantCollection.DeviceVariants.Count > 1)
                    {
                        result.Add(
                            new Issue_t()
                            {
                                Id = IssueId.DI_022,
                                Module = "DeviceVariantCollection",
                                Message = string.Format("There are multiple device variants defined ({0}), the standard variable 'V_ProductID' must be included.", deviceVariantCollection.DeviceVariants.Count)
                            }
                        );
                    }
                }
            }
            #endregion

            #region DatatypeCollection
            if (datatypeCollection != null)
            {
                foreach (var entry in datatypeCollection.Items)
                {
                    // A null, empty or whitespace-only id such as "  " counts as missing. Each
                    // such data type adds its own DT_025, so two id-less types give two identical
                    // issues.
                    if (string.IsNullOrEmpty(entry.Id) || string.IsNullOrWhiteSpace(entry.Id))
                    {
                        result.Add(
                            new Issue_t()
                            {
                                Id = IssueId.DT_025,
                                Module = "DatatypeCollection",
                                Message = string.Format("There is a data type without id. Data types must have their id attribute set.")
                            }
                        );
                    }
                }
            }
            #endregion

            #region VariableCollection
            // Gathers every ordinary variable that uses a reserved id. They are reported together
            // in one VAR_052 issue instead of one issue per variable.
            var useOfStdVariables = new List<string>();

            if (variableCollection != null)
            {
                foreach (var entry in variableCollection.Variables)
                {
                    // A reserved id that appears twice is added twice. For example, two variables
                    // named V_VendorName give the text "V_VendorName, V_VendorName" in the
                    // message.
                    if (StandardVariableNames.Contains(entry.Id))
                    {
                        useOfStdVariables.Add(entry.Id);
                    }
                }
            }

            if (useOfStdVariables.Count > 0)
            {
                result.Add(
                    new Issue_t()
                    {
                        Id = IssueId.VAR_052,
                        Module = "Variables",
                        Message = string.Format("There are variables set with a reserved id from the StdVariables. ({0})", String.Join(", ", useOfStdVariables))
                    }
                );
            }

            // The null-conditional operator makes this null when there is no variable collection,
            // which also skips the next check.
            var productIdVariable = variableCollection?.GetVariable("V_ProductID");
            // Check of there exists a corresponding variavnle that has a 
            // default value that migth not be matching an existing device variant
            // that is plausible.
            if (productIdVariable != null && deviceVariantCollection != null)
            {
                // All three conditions must hold: more than one variant, a non-empty default, and
                // no variant whose ProductId equals it. For example, variants "A" and "B" with
                // default "C" raise VAR_061. A default of "B", or any default with a single
                // variant, does not. A null or empty default is treated as not set.
                if (deviceVariantCollection.DeviceVariants.Count > 1 && 
                    string.IsNullOrEmpty(productIdVariable.DefaultValue) == false &&
                    deviceVariantCollection.DeviceVariants.Exists(variant => variant.ProductId.Equals(productIdVariable.DefaultValue)) == false)
                {
                    result.Add(
                        new Issue_t()
                        {
                            Id = IssueId.VAR_061,
                            Module = "Variables",
                            Message = string.Format("The default value ({0}) defined for the 'V_ProductID' is not found in the device variant collection (as product id).", productIdVariable.DefaultValue)
                        }
                    );
                }
            }            

            // Continue with additional checks
            // For V_ProcessDataInput and V_ProcessDataOutput standard variables
            if (variableCollection != null)
            {
                // Unlike the check above, any non-null DefaultValue is reported here, including an
                // empty string. These two issues reuse the VAR_052 id and name the module
                // "VariableCollection", not "Variables".
                var standardProcessInVariable = variableCollection.StandardVariables.Find(x => x.Id == "V_ProcessDataInput");
                if (standardProcessInVariable?.DefaultValue != null)
                {
                    result.Add(
                        new Issue_t()
                        {
                            Id = IssueId.VAR_052,
                            Module = "VariableCollection",
                            Message = string.Format("The default value attribute is invalidly set to the 'V_ProcessDatatInput'. The default value is not allowed in this variable reference.")
                        }
                    );
                }

                // Mirrors the input check for the output-side standard variable, which is looked
                // up and tested the same way.
                var standardProcessOutVariable = variableCollection.StandardVariables.Find(x => x.Id == "V_ProcessDataOutput");
                if (standardProcessOutVariable?.DefaultValue != null)
                {
                    result.Add(
                        new Issue_t()
                        {
                            Id = IssueId.VAR_052,
                            Module = "VariableCollection",
                            Message = string.Format("The default value attribute is invalidly set to the 'V_ProcessDataOutput'. The default value is not allowed in this variable reference.")
                        }
                    );
                }
            }

            // Array subIndexAccess must be allowed for the DPO
            var dpoDatatype = variableCollection?.DirectParameterOverlay?.Datatype as ComplexDatatype_t;
            if (dpoDatatype != null)
            {
                if (dpoDatatype.SubindexAccessSupported == false)
                {
                    result.Add(
                        new Issue_t()
                        {
                            Id = IssueId.VAR_057,
                            Module = "VariableCollection",
                            Message = string.Format("The DirectParameterOverlay must have it's 'subindexAccessSupported' flag set to true. It is currently set to false.")
                        }
                    );
                }
            }
            #endregion

            #region Variables
            if (variableCollection != null)
            {
                foreach (var variable in variableCollection.Variables)
                {
                    if (variable.RecordItemInfos != null)
                    {
                        foreach (var recordItemInfo in variable.RecordItemInfos)
                        {
                            // Starts from the variable's inline data type. A DatatypeRef, when
                            // present, takes precedence and is resolved against the data type
                            // collection.
                            var datatype = variable.Datatype;

                            if (variable.DatatypeRef != null)
                            {
                                datatype = GenericChecker.ResolveProcessDataDatatype(variable.DatatypeRef, datatypeCollection);
                            }

                            // If the reference cannot be resolved to a data type, this
                            // recordItemInfo is skipped with no issue.
                            if (datatype != null)
                            {
                                if (datatype is Record_t record)
                                {
                                    // Matches the info to a record item by equal Subindex. The
                                    // first match is enough, because only the existence of a match
                                    // matters.
                                    var firsRecordItem = record.RecordItems.Find(x => x.Subindex.Equals(recordItemInfo.Subindex));
                                    if (firsRecordItem == null)
                                    {
                                        // The subindex is printed in the user's chosen number
                                        // format, read from the application settings instance each
                                        // time an issue is built.
                                        result.Add(
                                            new Issue_t()
                                            {
                                                Id = IssueId.VAR_056,
                                                Module = "VariableCollection",
                                                Message = string.Format("The variable ({0}) has a recordItemInfo with the subindex of '{1}' that references a non existent recordItem.", variable.Id, Utility.FormatNumber(recordItemInfo.Subindex, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                                            }
                                        );
                                    }
                                }
                                else
                                {
                                    // A recordItemInfo on a data type that is not a record cannot
                                    // point at any record item. It therefore gets the same VAR_056
                                    // message as an unmatched subindex, once per info.
                                    result.Add(
                                        new Issue_t()
                                        {
                                            Id = IssueId.VAR_056,
                                            Module = "VariableCollection",
                                            Message = string.Format("The variable ({0}) has a recordItemInfo with the subindex of '{1}' that references a non existent recordItem.", variable.Id, Utility.FormatNumber(recordItemInfo.Subindex, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                                        }
                                    );
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region MenuCollection
            // Checks every menu parameter reference that IsButton reports as true. A variable used
            // that way must not also drive a condition.
            if (menuCollection != null && variableCollection != null)
            {
                // Item.VariableId must not be conditional (Variable Must) in menus
                if (menuCollection != null && variableCollection != null)
                {
                    foreach (var menu in menuCollection.Items)
                    {
                        if (menu.ParameterRefCollection != null)
                        {
                            foreach (var variableRef in menu.ParameterRefCollection)
                            {
                                if (variableRef.IsButton())
                                {
                                    // Looks for any process-data item conditioned on the same
                                    // variable. When Condition is null, the expression evaluates
                                    // to null, which is not true, so items without a condition
                                    // never match.
                                    if (processDataCollection != null && Utility.ExistsEx(processDataCollection.Items, x => x.Condition?.VariableId.Equals(variableRef.VariableId) == true))
                                    {
                                        result.Add(
                                            new Issue_t()
                                            {
                                                Id = IssueId.ME_040,
                                                Module = "MenuCollection",
                                                Message = string.Format("The element '{0}' is used as condition. There shall be no conditional variables set here.", variableRef.VariableId)
                                            }
                                        );                                    
                                    }

                                    // Each menu reference in this menu whose condition uses the
                                    // button's variable adds its own ME_040. One variable can
                                    // therefore be reported several times, once from process data
                                    // and once per matching menu reference.
                                    foreach (var entry in menu.MenuRefCollection)
                                    {
                                        if (entry.Condition?.VariableId.Equals(variableRef.VariableId) == true)
                                        {
                                            result.Add(
                                                new Issue_t()
                                                {
                                                    Id = IssueId.ME_040,
                                                    Module = "MenuCollection",
                                                    Message = string.Format("The element '{0}' is used as condition. There shall be no conditional variables set here.", variableRef.VariableId)
                                                }
                                            );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region ExternalTextCollection
            // Only the primary language is inspected. Any value other than Languages.EN raises
            // EXT_003.
            if (externalTextCollection != null)
            {
                if (externalTextCollection.PrimaryLanguage.Language != Languages.EN)
                {
                    result.Add(
                        new Issue_t()
                        {
                            Id = IssueId.EXT_003,
                            Module = "Languages",
                            Message = string.Format("The primary language is not set to English. The primary language shall be English.")
                        }
                    );
                }
            }
            #endregion

            // ********************************************************
            // Additional IODD supplier recommendations

            #region Recommendations from TechnicalClarification 2.5.11

            #region DatatypeCollection
            if (datatypeCollection != null)
            {
                // This section and the rest give advice rather than hard rules. Their issues are
                // still added to the same result list.
                foreach (var element in datatypeCollection.Items)
                {
                    var record = element as Record_t;
                    if (record != null)
                    {
                        // Starts at 0 and is unsigned, so the first item can never be flagged. For
                        // subindices 1, 3, 2, only the step from 3 to 2 is reported. For 5, 1, 2,
                        // only 1 is reported. Equal neighbours are not reported, because the test
                        // is strictly greater-than. Each drop adds its own DT_027, so one record
                        // can yield several.
                        uint lastSubindex = 0;
                        for (int i = 0; i < record.RecordItems.Count; ++i)
                        {
                            uint currentSubindex = record.RecordItems[i].Subindex;
                            if (lastSubindex > currentSubindex)
                            {
                                result.Add(
                                    new Issue_t()
                                    {
                                        Id = IssueId.DT_027,
                                        Module = "DatatypeCollection",
                                        Message = string.Format("The Subindices within the IODD shall be listed in ascending order. The rule is violated in '{0}'", element.Id)
                                    }
                                );
                            }

                            // Compares each item only with its direct predecessor, not with the
                            // running maximum. In 4, 9, 5, 6 the drop from 9 to 5 is reported, but
                            // 6 is not, because 6 is greater than 5.
                            lastSubindex = currentSubindex;
                        }
                    }
                }
            }
            #endregion

            #region VariableCollection
            if (variableCollection?.Variables != null)
            {
                foreach (var variable in variableCollection.Variables)
                {
                    // Uses only the variable's inline data type. Unlike the recordItemInfo check
                    // above, a DatatypeRef is not resolved here, so referenced records are covered
                    // only by the data type loop before this.
                    var record = variable.Datatype as Record_t;
                    if (record != null)
                    {
                        uint lastSubindex = 0;
                        for (int i = 0; i < record.RecordItems.Count; ++i)
                        {
                            uint currentSubindex = record.RecordItems[i].Subindex;
                            if (lastSubindex > currentSubindex)
                            {
                                result.Add(
                                    new Issue_t()
                                    {
                                        Id = IssueId.DT_027,
                                        Module = "VariableCollection",
                                        Message = string.Format("The Subindices within the IODD shall be listed in ascending order.The rule is violated in '{0}'", variable.Id)
                                    }
                                );
                            }

                            lastSubindex = currentSubindex;
                        }
                    }
                }
            }
            #endregion

            if (datatypeCollection != null)
            {
                // Checks bit placement only for records in the data type collection. Records
                // defined inline on variables are not checked here.
                foreach (var element in datatypeCollection.Items)
                {
                    var record = element as Record_t;
                    if (record != null)
                    {
                        foreach (var recordItem in record.RecordItems)
                        {
                            // 6.1.3.9 Float_32 => Recommendation does not align
                            if (recordItem.SimpleDatatype is Float32_t || recordItem.SimpleDatatype is String_t || recordItem.SimpleDatatype is OctetString_t || recordItem.SimpleDatatype is Time_t || recordItem.SimpleDatatype is TimeSpan_t)
                            {
                                // 5.8.2 Aligning with octet boundaries
                                if (recordItem.BitOffset % 8 != 0 || (recordItem.BitOffset + recordItem.GetBitLength()) % 8 != 0)
                                {
                                    result.Add(
                                        new Issue_t()
                                        {
                                            Id = IssueId.DT_028,
                                            Module = "DatatypeCollection",
                                            Message = string.Format("The Float32T, StringT, OctetStringT, TimeT and TimeSpanT type of recordItems should align with octet boundaries.")
                                        }
                                    );
                                }
                            }

                            // 6.1.3.1 Integer_8, Integer_16, Integer_32 
                            if (recordItem.SimpleDatatype is Integer_t || recordItem.SimpleDatatype is UInteger_t)
                            {
                                // 6.1.3.1 SimpleDatatype Integer and UInteger
                                if (recordItem.GetBitLength() >= 58)
                                {
                                    // 5.8.2 Aligning with octet boundaries
                                    if (recordItem.BitOffset % 8 != 0 || (recordItem.BitOffset + recordItem.GetBitLength()) % 8 != 0)
                                    {
                                        result.Add(
                                            new Issue_t()
                                            {
                                                Id = IssueId.DT_028,
                                                Module = "DatatypeCollection",
                                                Message = string.Format("The IntegerT and UIntegerT type of recordItems should align with octet boundaries.")
                                            }
                                        );
                                    }
                                }
                                else if (recordItem.GetBitLength() >= 8)
                                {
                                    // 5.8.2 Aligning with octet boundaries
                                    if (recordItem.BitOffset % 8 != 0 || (recordItem.BitOffset + recordItem.GetBitLength()) % 8 != 0)
                                    {
                                        result.Add(
                                            new Issue_t()
                                            {
                                                Id = IssueId.DT_028,
                                                Module = "DatatypeCollection",
                                                Message = string.Format("The IntegerT and UIntegerT type of recordItems should align with octet boundaries.")
                                            }
                                        );
                                    }
                                }
                                else if (recordItem.GetBitLength() < 8)
                                {
                                    // Integers narrower than a byte may sit at any bit position
                                    // but must not cross into the next octet. Offset 6 with length
                                    // 4 gives 6 + 4 = 10 > 8, so it is reported. Offset 9 with
                                    // length 3 gives 1 + 3 = 4, so it passes.
                                    if ((recordItem.BitOffset % 8) + recordItem.GetBitLength() > 8)
                                    {
                                        result.Add(
                                            new Issue_t()
                                            {
                                                Id = IssueId.DT_028,
                                                Module = "DatatypeCollection",
                                                Message = string.Format("The IntegerT and UIntegerT type of recordItems should align with octet boundaries.")
                                            }
                                        );
                                    }
                                }
                            }
                        }

                    }
                }
            }
            #endregion

            // If every argument is null, or no rule is broken, the list comes back empty, never
            // null.
            return result;
        }
    }
}
