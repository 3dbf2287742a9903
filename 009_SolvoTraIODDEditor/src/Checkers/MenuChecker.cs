/*
 * Validates the user-interface part of an IO-Link device description: menus, their parameter and
 * sub-menu references, the role menu sets and the process data display references. Every check
 * adds findings to an Issue_t list and does not throw, and callers merge the lists with AddRange.
 * Validate is the entry point. It first checks the menu collection as a whole (count, duplicate
 * ids, unreferenced menus, tree depth, cross references), then passes process data references to
 * CheckProcessDataRefCollection and each menu to CheckMenu, which calls CheckParameterRef and
 * CheckMenuRef. A parameter reference is resolved to a variable and a datatype, possibly through a
 * record item at a subindex, and then dispatched to button, simple or complex datatype rules.
 * Limits and the menu id pattern are read from the shared static CheckerSettings property, so it
 * must be set up before validation runs.
 */
namespace SolvoTra.IODD_Editor.Checkers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SolvoTra.IOLink.IODD;
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;
    using SolvoTra.IODD_Editor.Classes;
    using Types = SolvoTra.IOLink.IODD.Types;

    /// <summary>
    /// The <see cref="MenuChecker"/> class provides methods to check and validate different aspects of IODD files.
    /// </summary>
    public static class MenuChecker
    {
        /// <summary>
        /// Check the menu parameter reference.
        /// </summary>
        /// <param name="parameterRef">The <see cref="IOLinkParameterRef_t"/> element.</param>
        /// <param name="variableCollection">A collection of <see cref="Variable_t"/> items.</param>
        /// <param name="datatypeCollection">A collection of <see cref="Datatype_t"/> items.</param>
        /// <param name="isV113Device">Indicates whether the device IODD is V1.1.3 or not.</param>
        /// <param name="path">Current path name.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckParameterRef(IOLinkParameterRef_t parameterRef, Types.VariableCollection_t variableCollection, Types.DatatypeCollection_t datatypeCollection, bool isV113Device, string path)
        {
            // Problems are collected in this list and returned to CheckMenu, which merges them
            // with the issues of the other references in the same menu. Nothing here throws for a
            // bad reference; every finding becomes an ME_ or DT_ issue whose Module is the path
            // built below.
            var issues = new List<Issue_t>();

            // Without a variable id nothing else can be resolved. Only ME_030 is raised, and the
            // whole else branch with every other check is skipped, so an empty id never also
            // produces ME_029.
            if (string.IsNullOrEmpty(parameterRef.VariableId))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_030,
                    Module = path,
                    Message = string.Format("The menu references a parameter with empty id."),
                });
            }
            else
            {
                // The path names the referenced item so that issues from several references in one
                // menu can be told apart. With subindex 0 only the variable id is added to the
                // menu path. With subindex 3 the segment becomes "V_X (Subindex: 3)", joined on
                // through Utility.Combine.
                if (parameterRef.Subindex == 0)
                {
                    path = Utility.Combine(path, parameterRef.VariableId);
                }
                else
                {
                    path = Utility.Combine(path, string.Format("{0} (Subindex: {1})", parameterRef.VariableId, parameterRef.Subindex));
                }

                // GetVariable returns null for an unknown id. In that case both access-right
                // checks below are skipped, and the existence test further down reports the
                // reference as ME_029 instead.
                var variable = variableCollection.GetVariable(parameterRef.VariableId);

                if (variable != null)
                {
                    // A restriction may only narrow the variable's own rights, never grant the
                    // missing direction. A write restriction on a read-only item, or a read
                    // restriction on a write-only item, is reported as ME_037.
                    if (parameterRef.AccessRightRestriction != null)
                    {
                        // The effective right is computed for the referenced subindex through the
                        // datatype collection, so a record item's own rights can decide rather
                        // than the variable's alone.
                        var accessRight = variable.GetAccessRight(parameterRef.Subindex, datatypeCollection);

                        // Read-only and write-only are tested as exclusive branches. A read-write
                        // variable passes with any restriction, because narrowing read-write in
                        // either direction is allowed.
                        if (accessRight.ReadOnly)
                        {
                            if (parameterRef.AccessRightRestriction.Write)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_037,
                                    Module = path,
                                    Message = string.Format("The referenced variable / record item has read-only access right, the defined restriction (write-only) is invalid."),
                                });
                            }
                        }
                        else if (accessRight.WriteOnly)
                        {
                            if (parameterRef.AccessRightRestriction.Read)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_037,
                                    Module = path,
                                    Message = string.Format("The referenced variable / record item has write-only access right, the defined restriction (read-only) is invalid.", parameterRef.VariableId),
                                });
                            }
                        }
                    }

                    // Button display needs the resolved right to be exactly write-only. Read-write
                    // and read-only both yield ME_038. This runs on its own, apart from the
                    // restriction check above, so one reference can produce both ME_037 and
                    // ME_038.
                    if (parameterRef.IsButton())
                    {
                        // The access right is computed again with the same subindex and datatype
                        // collection, because the value from the restriction branch is scoped to
                        // that block.
                        var accessRight = variable.GetAccessRight(parameterRef.Subindex, datatypeCollection);

                        if (!accessRight.WriteOnly)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_038,
                                Module = path,
                                Message = string.Format("The referenced variable / record item must have write-only access right when the display format 'Button' is used."),
                            });
                        }
                    }
                }

                // Existence is tested with ordinal, case-sensitive comparison across both the
                // device variables and the standard variables, and a match in either list is
                // enough. For example "v_deviceaccesslocks" does not match "V_DeviceAccessLocks".
                if (!variableCollection.Variables.Exists(x => x.Id.Equals(parameterRef.VariableId, StringComparison.Ordinal)) &&
                    !variableCollection.StandardVariables.Exists(x => x.Id.Equals(parameterRef.VariableId, StringComparison.Ordinal)))
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_029,
                        Module = path,
                        Message = string.Format("The referenced parameter with id: '{0}' does not exist in the variable collection.", parameterRef.VariableId),
                    });
                }

                // The variable is looked up a second time. All datatype-driven checks in this
                // block run only when the id resolves, so an unknown id ends with the ME_029
                // reported above.
                var var = variableCollection.GetVariable(parameterRef.VariableId);

                if (var != null)
                {
                    // The inline datatype is the default. A DatatypeRef, when present, takes
                    // precedence and is resolved through the datatype collection; the result may
                    // still be null if the reference cannot be resolved.
                    var datatype = var.Datatype;

                    // When the reference cannot be resolved the datatype is null. For subindex 0
                    // this leads to the simple check, which then matches no case; for a nonzero
                    // subindex it matches neither the record nor the array branch.
                    if (var.DatatypeRef != null)
                    {
                        datatype = GenericChecker.ResolveProcessDataDatatype(var.DatatypeRef, datatypeCollection);
                    }

                    // For V1.1.3 devices, subindex 1 and subindex 2 of the predefined
                    // V_DeviceAccessLocks variable may not appear in a menu. Each gets its own
                    // issue (ME_046, ME_047), and the checks after it still run. The variable is
                    // matched by its Index, not by its id.
                    if (isV113Device && var.Index == PredefinedVariableIndex.V_DeviceAccessLocks && parameterRef.Subindex == 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_046,
                            Module = path,
                            Message = string.Format("IODD Menu shall not contain reference to V_DeviceAccessLocks subindex=1 (Parameter Access Lock)."),
                        });
                    }

                    if (isV113Device && var.Index == PredefinedVariableIndex.V_DeviceAccessLocks && parameterRef.Subindex == 2)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_047,
                            Module = path,
                            Message = string.Format("IODD Menu shall not contain reference to V_DeviceAccessLocks subindex=2 (Data Storage Lock)."),
                        });
                    }

                    // Subindex 0 addresses the whole variable. The check is chosen by the button
                    // display first, then by complex or simple datatype. A nonzero subindex
                    // addresses one element and is handled in the else branch, where only records
                    // and arrays are examined.
                    if (parameterRef.Subindex == 0)
                    {
                        if (parameterRef.IsButton())
                        {
                            // ButtonChecker validates the display format, scaling, unit and button
                            // value against the resolved datatype. A button on V_SystemCommand in
                            // a V1.1.3 device is also checked against the system command button
                            // rules.
                            issues.AddRange(ButtonChecker(parameterRef, datatype, path));

                            if (isV113Device)
                            {
                                if (var.Index == PredefinedVariableIndex.V_SystemCommand)
                                {
                                    issues.AddRange(SystemCommandButtonChecker(parameterRef.Button, path));
                                }
                            }
                        }
                        else if (datatype is ComplexDatatype_t)
                        {
                            // Records and arrays referenced as a whole go to the complex checker.
                            // It applies record display rules or checks the array's element type.
                            issues.AddRange(CheckParameterRefWithComplexDatatypeDefinition(parameterRef, datatype as ComplexDatatype_t, datatypeCollection, path));
                        }
                        else
                        {
                            // The as-cast yields null when the datatype is neither complex nor
                            // simple, for example when a DatatypeRef could not be resolved. The
                            // simple checker's type-pattern switch matches no case for null and
                            // returns an empty list.
                            issues.AddRange(CheckParameterRefWithSimpleDatatypeDefinition(parameterRef, datatype as SimpleDatatype_t, path));
                        }
                    }
                    else
                    {
                        // A nonzero subindex only means something for records and arrays. For any
                        // other datatype, or an unresolved one, this branch adds no subindex
                        // issue.
                        if (datatype is Record_t record)
                        {
                            // ME_027 is raised when the record does not allow access to individual
                            // subindices. The record item is still looked up and checked below, so
                            // one reference can produce both this issue and item-level issues.
                            if (record.SubindexAccessSupported == false)
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_027,
                                    Module = path,
                                    Message = string.Format("The variable ({0}) containing the record item does not support individual subindex access.", parameterRef.VariableId),
                                });
                            }

                            // Record items are matched by their declared Subindex, not by list
                            // position. Subindex 5 finds the item declared with Subindex 5 even if
                            // it is first in the list. If no item matches, ME_028 is reported.
                            var recordItem = record.RecordItems.Find(x => x.Subindex == parameterRef.Subindex);

                            if (recordItem != null)
                            {
                                // Same resolution order as for the variable: the inline simple
                                // datatype, replaced by the resolved DatatypeRef when one exists.
                                // If neither yields a datatype, the item gets no further checks
                                // and no issue.
                                Datatype_t recDT = recordItem.SimpleDatatype;

                                if (recordItem.DatatypeRef != null)
                                {
                                    recDT = GenericChecker.ResolveProcessDataDatatype(recordItem.DatatypeRef, datatypeCollection);
                                }

                                if (recDT != null)
                                {
                                    if (parameterRef.IsButton())
                                    {
                                        // A button on a record item is validated against the
                                        // item's own datatype, and the V_SystemCommand rules apply
                                        // as they do at subindex 0.
                                        issues.AddRange(ButtonChecker(parameterRef, recDT, path));

                                        if (isV113Device)
                                        {
                                            if (var.Index == PredefinedVariableIndex.V_SystemCommand)
                                            {
                                                issues.AddRange(SystemCommandButtonChecker(parameterRef.Button, path));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A record item that is not a button is checked with the
                                        // simple datatype rules. A resolved datatype that is not
                                        // simple becomes null through the cast and produces no
                                        // issues.
                                        issues.AddRange(CheckParameterRefWithSimpleDatatypeDefinition(parameterRef, recDT as SimpleDatatype_t, path));
                                    }
                                }
                            }
                            else
                            {
                                // The subindex is formatted with the user's configured number
                                // format before it is placed in the message, so the displayed
                                // value follows the application settings.
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_028,
                                    Module = path,
                                    Message = string.Format("The referenced subindex ({1}) is not exists in the variable ({0}).", parameterRef.VariableId, parameterRef.Subindex.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)),
                                });
                            }
                        }
                        else if (datatype is Array_t array)
                        {
                            // Arrays referenced with a nonzero subindex go to the complex checker,
                            // which reports ME_026 and returns at once, because arrays may only be
                            // referenced whole.
                            issues.AddRange(CheckParameterRefWithComplexDatatypeDefinition(parameterRef, array, datatypeCollection, path));
                        }
                    }

                    // The unit code check runs whatever the subindex branch did. The code must
                    // match, by numeric Code, one of the values in the standard definition
                    // UnitCodes collection, which are scanned in full each time.
                    if (parameterRef.UnitCode != null)
                    {
                        if (!StandardDefinitionsParser_t.UnitCodes.ToList().Select(o => o.Value).ExistsEx(unitCode => unitCode.Code == parameterRef.UnitCode.Code))
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_039,
                                Module = path,
                                Message = string.Format("The variable's({0}) unitCode ({1}) is not in the standard definitions.", var.Id, parameterRef.UnitCode.Code.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)),
                            });
                        }
                    }
                }
            }

            // The list may be empty. The caller concatenates it with the results of all other
            // references in the menu.
            return issues;
        }

        /// <summary>
        /// Checks a parameter reference treated as a button: the Button display format, no
        /// gradient, offset or unit code, a button value that fits the datatype, and a write-only
        /// access restriction. It is called for subindex 0, for record items and for arrays shown
        /// as buttons, each time with the datatype the caller resolved.
        /// </summary>
        public static List<Issue_t> ButtonChecker(IOLinkParameterRef_t parameterRef, Datatype_t datatype, string path)
        {
            var issues = new List<Issue_t>();

            // A reference handled as a button must also carry the Button display format. Any other
            // format gives ME_023, and the remaining checks still run.
            if (parameterRef.DisplayFormat.Format != DisplayFormats_t.Button)
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_023,
                    Module = path,
                    Message = string.Format("The button item is displayed as other value. The button item can only be displayed as a button."),
                });
            }

            // A gradient of 1 and an offset of 0 are the neutral scaling. Any other value, in
            // either field or both, yields a single ME_024.
            if (parameterRef.Gradient != 1 || parameterRef.Offset != 0)
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_024,
                    Module = path,
                    Message = string.Format("The gradient/offset cannot be set to a Button."),
                });
            }

            if (parameterRef.UnitCode != null)
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_025,
                    Module = path,
                    Message = string.Format("The unit code cannot be set to a Button."),
                });
            }

            // The button value is validated by the datatype's runtime type. Boolean values must be
            // one of four literals. Unsigned and signed integer values must parse and match a
            // declared single value. Any other datatype, including null, yields ME_023.
            switch (datatype)
            {
                case IOLink.IODD.Datatypes.Boolean_t x:
                {
                    // Only "1", "0", "true" and "false" are accepted, and the switch compares
                    // case-sensitively. "True" or "yes" fall to the default branch.
                    switch (parameterRef.Button.ButtonValue)
                    {
                        case "1":
                        case "0":
                        case "true":
                        case "false":
                            // The literal is wrapped in a SingleValue_t so that both sides are
                            // compared after the same ToBoolean conversion rather than as raw
                            // strings.
                            var btnval = new SingleValue_t { Value = parameterRef.Button.ButtonValue };
                            if (!x.SingleValues.Exists(y => y.ToBoolean().Equals(btnval.ToBoolean())))
                            {
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_031,
                                    Module = path,
                                    Message = string.Format("The button with the value of: '{0}' is not defined as a single value in the referenced parameter's datatype({1}).", parameterRef.Button.ButtonValue, "BooleanT"),
                                });
                            }

                            break;
                        // An unrecognised literal returns at once. The access-restriction and
                        // empty-value checks after the switch are not run for it, so only this
                        // ME_031 comes from the value part.
                        default:
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_031,
                                Module = path,
                                Message = string.Format("The button with the value of: '{0}' is not defined as a single value in the referenced parameter's datatype({1}).", parameterRef.Button.ButtonValue, "BooleanT"),
                            });
                            return issues;
                    }

                    break;
                }

                case IOLink.IODD.Datatypes.UInteger_t x:
                {
                    // ulong.TryParse uses the default integer style, so a negative or non-decimal
                    // value such as "-1" or "0x10" fails and gets ME_031. Checking continues after
                    // this, so the bit-length and single-value tests still run.
                    if (!(ulong.TryParse(parameterRef.Button.ButtonValue, out ulong val)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_031,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' is not defined as a single value in the referenced parameter's datatype({1}).", parameterRef.Button.ButtonValue, "BooleanT"),
                        });
                    }

                    // Bit lengths outside 2..64 make the datatype itself invalid for this check.
                    // The method returns here, which skips the single-value lookup and the
                    // access-restriction checks. A bit length of 8 passes, 1 or 65 does not.
                    if ((x.BitLength > 64) || (x.BitLength < 2))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.DT_010,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' is invalid, because the value is out of range({1}...{2}).", parameterRef.Button.ButtonValue, 2, 64),
                        });

                        return issues;
                    }

                    // Single values are matched by exact string, not by number. "05" does not
                    // match a single value declared as "5", and a value that failed to parse will
                    // not match either.
                    if (!x.SingleValues.Exists(y => y.Value.Equals(parameterRef.Button.ButtonValue)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_031,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' is missing a corresponding single value.", parameterRef.Button.ButtonValue),
                        });
                    }

                    break;
                }

                case IOLink.IODD.Datatypes.Integer_t x:
                {
                    // long.TryParse accepts a leading minus sign, so "-3" parses for an Integer_t,
                    // while "3.5" or "abc" raise ME_031.
                    if (!long.TryParse(parameterRef.Button.ButtonValue, out long val))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_031,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' is invalid, because the value is out of range({1}...{2}).", parameterRef.Button.ButtonValue, 2, 64),
                        });
                    }

                    // Same 2..64 bit-length guard as for unsigned integers, reported as DT_011
                    // with an early return that skips the remaining checks.
                    if ((x.BitLength > 64) || (x.BitLength < 2))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.DT_011,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' has invalid value.", parameterRef.Button.ButtonValue),
                        });

                        return issues;
                    }

                    // As for unsigned integers, the button value must equal the string of one
                    // declared single value exactly, for example "-3" against "-3".
                    if (!x.SingleValues.Exists(y => y.Value.Equals(parameterRef.Button.ButtonValue)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_031,
                            Module = path,
                            Message = string.Format("The button with the value of: '{0}' is missing a corresponding single value.", parameterRef.Button.ButtonValue),
                        });
                    }

                    break;
                }

                default:
                    // Float, string, time, array, record or an unresolved null datatype all land
                    // here, because only the boolean and integer types can carry a button value.
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_023,
                        Module = path,
                        Message = string.Format("The display format 'Button' is only allowed for variable / record item with data type: Boolean_t, UInteger_t or Integer_t."),
                    });
                    break;
            }

            if (parameterRef.Button != null)
            {
                // A restriction counts only when IsRestricted holds. It then has to equal
                // WriteOnlyAccessRight (read false, write true); anything else gives ME_032. A
                // write-only restriction, or one that is not restricted, passes.
                if (parameterRef.AccessRightRestriction != null && parameterRef.AccessRightRestriction.IsRestricted && !parameterRef.AccessRightRestriction.EquivalentTo(WriteOnlyAccessRight))
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_032,
                        Module = path,
                        Message = string.Format("The applied access right restriction is invalid, the display format 'Button' can only be applied to write-only rights."),
                    });
                }

                // A button element with no value is reported as ME_031 separately from the value
                // checks above.
                if (parameterRef.Button.ButtonValue == null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_031,
                        Module = path,
                        Message = string.Format("The button element's value cannot be empty."),
                    });
                }
            }

            return issues;
        }

        /// <summary>
        /// Extra rules for buttons on V_SystemCommand in V1.1.3 devices. For the command values 128
        /// to 131 no action-started message may be present, and the description must match the
        /// standard system command definition in both value and text id. Other values produce no
        /// issues.
        /// </summary>
        public static List<Issue_t> SystemCommandButtonChecker(Button_t button, string path)
        {
            var issues = new List<Issue_t>();
            // The button value is added to the path so that issues for several buttons on the same
            // variable can be told apart, for example "...(ButtonValue=130)". The path change
            // stays local to this method.
            path += "(ButtonValue=" + button.ButtonValue + ")";
            // The values are compared as strings. "0x80" or "0128" do not enter this branch even
            // if they denote the same numbers.
            if (button.ButtonValue == "128" || button.ButtonValue == "129" || button.ButtonValue == "130" || button.ButtonValue == "131")
            {
                if (button.ActionStartedMessage != null)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_044,
                        Module = path,
                        Message = string.Format("ActionStartedMessages shall be omitted for buttons referencing the System Command: Device Reset (128) or Application Reset (129) or Restore Factory Settings (130) or Back-to-Box (131)."),
                    });
                }

                // Description checks apply only to commands found in the system command definition
                // dictionary, looked up by the same string. A value in 128..131 without an entry
                // gets only the action-started message check.
                if (SystemCommandDefinitionsParser_t.SystemCommandDefinitonDictionary.TryGetValue(button.ButtonValue, out var sysCmd))
                {
                    // A missing description gives one ME_045. A present one is checked for value
                    // and text id separately, so a wrong description can yield two ME_045 issues.
                    if (button.Description == null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_045,
                            Module = path,
                            Message = string.Format("The description element is mandatory for the button referencing the system command: {0}, and the 'value' must be: '{1}'.", button.ButtonValue, sysCmd.Value),
                        });
                    }
                    else
                    {
                        // string.Equals here is ordinal and case-sensitive, so a description
                        // differing only in letter case is still reported.
                        if (!button.Description.Value.Equals(sysCmd.Value))
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_045,
                                Module = path,
                                Message = string.Format("The description element is mandatory for the button referencing the system command: {0}, and the 'value' must be: '{1}'.", button.ButtonValue, sysCmd.Value),
                            });
                        }

                        if (!button.Description.TextId.Equals(sysCmd.TextId))
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_045,
                                Module = path,
                                Message = string.Format("The description element is mandatory for the button referencing the system command: {0}, and the 'textId' must be: '{1}'.", button.ButtonValue, sysCmd.TextId),
                            });
                        }
                    }
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks the parameter reference with simple datatype definition.
        /// </summary>
        /// <param name="parameterRef">The parameter references.</param>
        /// <param name="simpleDatatype">The simple datatype.</param>
        /// <param name="path">Current path name.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckParameterRefWithSimpleDatatypeDefinition(IOLinkParameterRef_t parameterRef, SimpleDatatype_t simpleDatatype, string path)
        {
            // Rules per simple datatype: which display formats it may use and whether gradient,
            // offset and unit code may be set. A null datatype, or a type with no case here,
            // returns an empty list.
            var issues = new List<Issue_t>();

            switch (simpleDatatype)
            {
                // Booleans cannot be shown as Bin, Hex or Dec1..Dec9, and cannot carry scaling or
                // a unit. Plain Dec and Default are allowed.
                case IOLink.IODD.Datatypes.Boolean_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type boolean cannot be displayed as binary."),
                        });
                    }

                    // Hex and the Dec1..Dec9 range form one else-if chain, so at most one issue
                    // comes from it. The range test relies on Dec1 to Dec9 being contiguous
                    // members of DisplayFormats_t; Dec5, for example, lies between them.
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type boolean cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && parameterRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type boolean cannot be displayed as Dec.x."),
                        });
                    }

                    // A gradient other than 1 or an offset other than 0 gives one combined ME_024
                    // for booleans.
                    if (parameterRef.Gradient != 1 || parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient/offset cannot be set to a boolean datatype."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with boolean."),
                        });
                    }

                    break;
                }

                // Unsigned integers may use any display format and may carry a unit code. Gradient
                // and offset are rejected only while the value is shown as Bin or Hex, each
                // reported on its own.
                case UInteger_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype displayed as binary."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype displayed as binary."),
                            });
                        }
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype displayed as Hexadecimal."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype displayed as Hexadecimal."),
                            });
                        }
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype."),
                            });
                        }
                    }

                    break;
                }

                // Signed integers follow the same rule: gradient and offset are rejected only for
                // Bin and Hex display, and a unit code is always allowed.
                case Integer_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to an Integer datatype."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to an Integer datatype."),
                            });
                        }
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to an Integer datatype."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to an Integer datatype."),
                            });
                        }
                    }

                    break;
                }

                // Float32 cannot be shown as Bin or Hex (ME_023). In either of those formats a
                // non-neutral gradient or offset is reported too. Decimal formats, scaling and
                // units are accepted.
                case Float32_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The float datatype cannot be shown as binary."),
                        });

                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a float datatype displayed as binary."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a float datatype displayed as binary."),
                            });
                        }
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The float datatype cannot be shown as hexadecimal."),
                        });

                        if (parameterRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a float datatype displayed as hexadecimal."),
                            });
                        }

                        if (parameterRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a float datatype displayed as hexadecimal."),
                            });
                        }
                    }

                    break;
                }

                // Strings allow only formats outside Bin, Hex, Dec and Dec1..Dec9, which in
                // practice leaves Default. Gradient, offset and unit code are always rejected,
                // each as its own issue.
                case String_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as binary."),
                        });
                    }

                    // Hex, Dec1..Dec9 and plain Dec are tested as one chain. The Dec test comes
                    // after the range test, so Dec1 never also counts as Dec.
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && parameterRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as Dec.x."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as Decimal"),
                        });
                    }

                    if (parameterRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a string datatype."),
                        });
                    }

                    if (parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a string datatype."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with string."),
                        });
                    }

                    break;
                }

                // OctetString follows the string rules exactly: no Bin, Hex or decimal formats, no
                // scaling and no unit code.
                case OctetString_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as binary."),
                        });
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && parameterRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as Dec.x."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as Decimal"),
                        });
                    }

                    if (parameterRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a OctetString datatype."),
                        });
                    }

                    if (parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a OctetString datatype."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with OctetString."),
                        });
                    }

                    break;
                }

                // Time follows the same rules as strings and octet strings; only non-numeric
                // display formats and unscaled, unit-free references pass.
                case Time_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as binary."),
                        });
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && parameterRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as Dec.x."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as Decimal"),
                        });
                    }

                    if (parameterRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a Time datatype."),
                        });
                    }

                    if (parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a Time datatype."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with Time."),
                        });
                    }

                    break;
                }

                // TimeSpan uses the same rules as Time, each violation reported as its own issue.
                case TimeSpan_t _:
                {
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as binary."),
                        });
                    }

                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && parameterRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as Dec.x."),
                        });
                    }
                    else if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as Decimal"),
                        });
                    }

                    if (parameterRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a TimeSpan datatype."),
                        });
                    }

                    if (parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a TimeSpan datatype."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with TimeSpan."),
                        });
                    }

                    break;
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks the parameter reference with complex datatype definition.
        /// </summary>
        /// <param name="parameterRef">The parameter reference.</param>
        /// <param name="complexDatatype">The complex datatype.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <param name="path">Current path name.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckParameterRefWithComplexDatatypeDefinition(IOLinkParameterRef_t parameterRef, ComplexDatatype_t complexDatatype, Types.DatatypeCollection_t datatypeCollection, string path)
        {
            // Rules for records and arrays referenced as a whole or through a subindex. Arrays are
            // checked by their element type; records by their display, scaling and unit settings.
            var issues = new List<Issue_t>();

            switch (complexDatatype)
            {
                case Array_t x:
                {
                    // Arrays can only be referenced whole. Any nonzero subindex returns at once
                    // with ME_026 as the only issue, skipping the button and element-type checks.
                    if (parameterRef.Subindex > 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_026,
                            Module = path,
                            Message = string.Format("The referenced array with the Id of: {0}, is referenced via the subindex of its own element. Arrays can only be referenced as a whole.", parameterRef.VariableId),
                        });
                        return issues;
                    }

                    // The element type is the inline BaseType unless a DatatypeRef is present. An
                    // unresolvable reference leaves it null, and the element checks below are then
                    // skipped.
                    Datatype_t arrayDt = x.BaseType;

                    if (x.DatatypeRef != null)
                    {
                        arrayDt = GenericChecker.ResolveProcessDataDatatype(x.DatatypeRef, datatypeCollection);
                    }

                    // Arrays may not be shown as buttons. ME_023 is raised, but the button rules
                    // are still run against the element type, so a UInteger_t array can also get
                    // ME_031 for its button value.
                    if (parameterRef.DisplayFormat.Format == DisplayFormats_t.Button)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("Arrays cannot display button elements."),
                        });
                        if (arrayDt != null)
                        {
                            issues.AddRange(ButtonChecker(parameterRef, arrayDt, path));
                        }
                    }

                    // The simple-type rules for the element type run in every case, including
                    // after a button error, so display or scaling problems of the elements are
                    // reported as well.
                    if (arrayDt != null)
                    {
                        issues.AddRange(CheckParameterRefWithSimpleDatatypeDefinition(parameterRef, arrayDt as SimpleDatatype_t, path));
                    }

                    break;
                }

                // Records referenced as a whole may not carry a unit code, gradient or offset, and
                // may only use the Default display format. Each violation is its own issue.
                case Record_t x:
                {
                    // ME_027 needs both a record without individual subindex access and a nonzero
                    // subindex on the reference.
                    if (x.SubindexAccessSupported == false && parameterRef.Subindex > 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_027,
                            Module = path,
                            Message = string.Format("The subindexAccessSupported is set to false for the Record_t, record item access will modify the complete parameter value."),
                        });
                    }

                    if (parameterRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be set to a record."),
                        });
                    }

                    if (parameterRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a TimeSpan data type."),
                        });
                    }

                    if (parameterRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a TimeSpan data type."),
                        });
                    }

                    // Any format other than Default, not only Button, raises ME_023 for a record.
                    if (parameterRef.DisplayFormat.Format != DisplayFormats_t.Default)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("Records cannot be displayed as a button."),
                        });
                    }

                    break;
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks the menu reference.
        /// </summary>
        /// <param name="menuRef">The menu reference.</param>
        /// <param name="variableCollection">A collection of <see cref="Variable_t"/> items.</param>
        /// <param name="menuCollection">A collection of <see cref="IOLinkMenu_t"/> items.</param>
        /// <param name="datatypeCollection">A collection of <see cref="Datatype_t"/> items.</param>
        /// <param name="path">Current path name.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckMenuRef(IOLinkMenuRef_t menuRef, Types.VariableCollection_t variableCollection, IOLinkMenuCollection_t menuCollection, Types.DatatypeCollection_t datatypeCollection, string path)
        {
            var issues = new List<Issue_t>();

            // A null reference yields an empty list rather than an exception.
            if (menuRef == null)
            {
                return issues;
            }

            // A sub-menu reference without an id gives ME_011, and neither existence nor condition
            // is checked for it.
            if (string.IsNullOrEmpty(menuRef.MenuId))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_011,
                    Module = path,
                    Message = string.Format("The menu references a sub-menu with empty id."),
                });
            }
            else
            {
                // The referenced id must equal, ordinally, the MenuId of some menu in the
                // collection. A case difference yields ME_013.
                if (!menuCollection.Items.Exists(x => x.MenuId.Equals(menuRef.MenuId, StringComparison.Ordinal)))
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_013,
                        Module = path,
                        Message = string.Format("The referenced menu with id: '{0}' does not exist in the menu collection.", menuRef.MenuId),
                    });
                }

                // An attached condition is validated against the variables and datatypes. Its
                // issues get a path naming the sub-menu, for example ".../MenuRef: M_Sub", so they
                // can be told apart from the parent menu's own issues.
                if (menuRef.Condition != null)
                {
                    issues.AddRange(GenericChecker.CheckCondition(menuRef.Condition, variableCollection, datatypeCollection, Utility.Combine(path, string.Format("MenuRef: {0}", menuRef.MenuId))));
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks a menu with its parameter and menu references,
        /// It returns a collection of issues.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="menuCollection">The menu collection.</param>
        /// <param name="isObserverRole">Indicates whether the menu is referenced from the observer role menu.</param>
        /// <param name="isV113Device">Indicates  whether the device iodd is V1.1.3 or not..</param>
        /// <param name="path">Current path name.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckMenu(IOLinkMenu_t menu, Types.VariableCollection_t variableCollection, IOLinkMenuCollection_t menuCollection, Types.DatatypeCollection_t datatypeCollection, bool isObserverRole, bool isV113Device, string path)
        {
            var issues = new List<Issue_t>();
            var menuPath = Utility.Combine(path, menu.MenuId);

            if (menu != null)
            {
                // A menu without an id stops here. ME_004 is the only issue for it, and neither
                // its references nor its limits are checked.
                if (string.IsNullOrEmpty(menu.MenuId))
                {
                    issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_004, menuPath, string.Format("There is a menu without id.")));
                    return issues;
                }

                // The menu id pattern comes from the shared CheckerSettings. An empty pattern
                // turns the id format check off.
                var regPattern = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.MenuIdRegularExpressionPattern));
                if (!string.IsNullOrEmpty(regPattern.RegularExpression))
                {
                    // A pattern that is not a valid regular expression throws when the Regex is
                    // built. The empty catch swallows this, so the check is skipped for that menu
                    // and validation continues.
                    try
                    {
                        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(regPattern.RegularExpression);
                        // IsMatch succeeds if the pattern matches anywhere in the id unless it is
                        // anchored. "^M_" requires the prefix, while "M_" also accepts "XM_1".
                        if (!reg.IsMatch(menu.MenuId))
                        {
                            issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_005, menuPath, string.Format("The menu id: {0} does not matches with the regular expression: {1}.", menu.MenuId, regPattern.RegularExpression)));
                        }
                    }
                    catch
                    {
                    }
                }

                // A menu with neither sub-menu nor parameter references is reported as ME_006, but
                // the remaining checks still run.
                if (menu.MenuRefCollection.Count == 0 && menu.ParameterRefCollection.Count == 0)
                {
                    issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_006, menuPath, "The menu does not have a single variable / record item / menu reference."));
                }

                // The maximum comes from CheckerSettings. Only a strictly greater ItemCount is
                // reported, so 64 items against a maximum of 64 passes and 65 raises ME_012.
                var val = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfMenuElements));
                if (menu.ItemCount > val.MaximumValue)
                {
                    issues.Add(new Issue_t
                    {
                        Id = IssueId.ME_012,
                        Module = menuPath,
                        Message = string.Format("The menu's item count ({0}) exceeds the maximum allowed item count ({1}).", menu.ItemCount.ToString(), val.MaximumValue.ToString()),
                    });
                }

                // Menus reachable from the observer role should not offer writable parameters. A
                // reference is collected when its restriction allows write, or when it has no
                // restriction and the resolved variable or record item is writable. All collected
                // ids go into a single ME_021.
                if (isObserverRole)
                {
                    // Resolves write access for an id and subindex. Subindex 0 uses the variable's
                    // own rights. For a nonzero subindex, a matching record item's restriction
                    // takes precedence, otherwise the variable's rights apply. An unknown variable
                    // counts as not writable.
                    Func<string, byte, bool> isVariableWritable = (string id, byte subindex) =>
                    {
                        var variable = variableCollection.GetVariable(id);

                        if (variable != null)
                        {
                            if (subindex == 0)
                            {
                                return variable.AccessRights.Write;
                            }
                            else
                            {
                                // A referenced datatype is searched by id in the datatype
                                // collection. If it is missing, is not a record, or has no item
                                // with that subindex, the variable's own write right decides.
                                if (variable.DatatypeRef != null)
                                {
                                    var dt = datatypeCollection.Items.Find(x => x.Id.Equals(variable.DatatypeRef.DatatypeId));

                                    if (dt != null)
                                    {
                                        if (dt is Record_t record)
                                        {
                                            var recordItem = record.RecordItems.Find(x => x.Subindex == subindex);

                                            if (recordItem != null)
                                            {
                                                if (recordItem.AccessRightRestriction != null)
                                                {
                                                    return recordItem.AccessRightRestriction.Write;
                                                }
                                                else
                                                {
                                                    return variable.AccessRights.Write;
                                                }
                                            }
                                        }
                                    }

                                    return variable.AccessRights.Write;
                                }
                                else if (variable.Datatype != null)
                                {
                                    // An inline record is handled the same way as a referenced
                                    // one. An inline non-record datatype, or no datatype at all,
                                    // falls through to the final false.
                                    if (variable.Datatype is Record_t record)
                                    {
                                        var recordItem = record.RecordItems.Find(x => x.Subindex == subindex);

                                        if (recordItem != null)
                                        {
                                            if (recordItem.AccessRightRestriction != null)
                                            {
                                                return recordItem.AccessRightRestriction.Write;
                                            }
                                            else
                                            {
                                                return variable.AccessRights.Write;
                                            }
                                        }

                                        return variable.AccessRights.Write;
                                    }
                                }
                            }
                        }

                        return false;
                    };

                    // A restriction, when present, decides by itself and the variable is not
                    // consulted. A restriction with write true counts as writable even if the
                    // variable is read-only.
                    var writableParameterList = menu.ParameterRefCollection.FindAll(x =>
                        ((x.AccessRightRestriction != null) && x.AccessRightRestriction.Write) ||
                        ((x.AccessRightRestriction == null) && isVariableWritable(x.VariableId, x.Subindex)));

                    // One issue per menu, listing the variable ids comma-separated. A variable
                    // referenced twice appears twice in the list.
                    if (writableParameterList.Count > 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_021,
                            Module = menuPath,
                            Message = string.Format("The menu ({0}) is referenced in the Observer role and has parameter(s) with write access consider limiting the rights to read only ({1}).", menu.MenuId, string.Join(", ", writableParameterList.Select(x => x.VariableId))),
                        });
                    }
                }

                // Every parameter and sub-menu reference is checked under the menu's path, so the
                // issues carry the menu id as context. This runs whether or not the observer check
                // above found anything.
                foreach (var parameterRef in menu.ParameterRefCollection)
                {
                    issues.AddRange(CheckParameterRef(parameterRef, variableCollection, datatypeCollection, isV113Device, menuPath));
                }

                foreach (var sub in menu.MenuRefCollection)
                {
                    issues.AddRange(CheckMenuRef(sub, variableCollection, menuCollection, datatypeCollection, menuPath));
                }
            }

            return issues;
        }

        /// <summary>
        /// Each of the three role sets must name an identification menu, otherwise ME_009 is raised
        /// for that role. Only a role that names one has its menu ids checked against the
        /// collection.
        /// </summary>
        public static List<Issue_t> CheckMenuRoles(IOLinkUserInterface_t userInterface)
        {
            var issues = new List<Issue_t>();
            // Issues from this method share the "User Interface" / "Role Menu Sets" path, extended
            // by the role name.
            var path = Utility.Combine("User Interface", "Role Menu Sets");

            if (string.IsNullOrEmpty(userInterface.ObserverRoleMenuSet.IdentificationMenu))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_009,
                    Module = Utility.Combine(path, "Observer"),
                    Message = string.Format("The identification menu is mandatory for the observer menu role set."),
                });
            }
            else
            {
                issues.AddRange(CheckMenuRole(userInterface.ObserverRoleMenuSet, userInterface.MenuCollection, Utility.Combine(path, "Observer")));
            }

            if (string.IsNullOrEmpty(userInterface.MaintenanceRoleMenuSet.IdentificationMenu))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_009,
                    Module = Utility.Combine(path, "Maintenance"),
                    Message = string.Format("The identification menu is mandatory for the maintenance menu role set."),
                });
            }
            else
            {
                issues.AddRange(CheckMenuRole(userInterface.MaintenanceRoleMenuSet, userInterface.MenuCollection, Utility.Combine(path, "Maintenance")));
            }

            if (string.IsNullOrEmpty(userInterface.SpecialistRoleMenuSet.IdentificationMenu))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_009,
                    Module = Utility.Combine(path, "Specialist"),
                    Message = string.Format("The identification menu is mandatory for the specialist menu role set."),
                });
            }
            else
            {
                issues.AddRange(CheckMenuRole(userInterface.SpecialistRoleMenuSet, userInterface.MenuCollection, Utility.Combine(path, "Specialist")));
            }

            return issues;
        }

        /// <summary>
        /// Each non-empty menu slot of a role must name an existing menu; an empty slot is
        /// accepted. string.Equals compares ordinally, so a case difference counts as a missing
        /// menu and gives ME_010.
        /// </summary>
        private static List<Issue_t> CheckMenuRole(IOLinkMenuRole_t menuRole, IOLinkMenuCollection_t menuCollection, string path)
        {
            var issues = new List<Issue_t>();

            if (menuRole != null)
            {
                if (!string.IsNullOrEmpty(menuRole.IdentificationMenu))
                {
                    if (!menuCollection.Items.Exists(x => x.MenuId.Equals(menuRole.IdentificationMenu)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_010,
                            Module = Utility.Combine(path, "Identification Menu"),
                            Message = string.Format("The referenced menu ({0}) is not exist in the menu collection.", menuRole.IdentificationMenu),
                        });
                    }
                }

                if (!string.IsNullOrEmpty(menuRole.DiagnosisMenu))
                {
                    if (!menuCollection.Items.Exists(x => x.MenuId.Equals(menuRole.DiagnosisMenu)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_010,
                            Module = Utility.Combine(path, "Diagnosis Menu"),
                            Message = string.Format("The referenced menu ({0}) is not exist in the menu collection.", menuRole.DiagnosisMenu),
                        });
                    }
                }

                if (!string.IsNullOrEmpty(menuRole.ParameterMenu))
                {
                    if (!menuCollection.Items.Exists(x => x.MenuId.Equals(menuRole.ParameterMenu)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_010,
                            Module = Utility.Combine(path, "Parameter Menu"),
                            Message = string.Format("The referenced menu ({0}) is not exist in the menu collection.", menuRole.ParameterMenu),
                        });
                    }
                }

                if (!string.IsNullOrEmpty(menuRole.ObservationMenu))
                {
                    if (!menuCollection.Items.Exists(x => x.MenuId.Equals(menuRole.ObservationMenu)))
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_010,
                            Module = Utility.Combine(path, "Observation Menu"),
                            Message = string.Format("The referenced menu ({0}) is not exist in the menu collection.", menuRole.ObservationMenu),
                        });
                    }
                }
            }

            return issues;
        }

        /// <summary>
        /// Checks the process data ref collection.
        /// </summary>
        /// <param name="processDataRefCollection">The process data reference collection.</param>
        /// <param name="processDataCollection">The process data collection.</param>
        /// <param name="datatypeCollection">A collection of <see cref="Datatype_t"/> items.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckProcessDataRefCollection(IOLinkProcessDataRefCollection_t processDataRefCollection, IOLinkProcessDataCollection_t processDataCollection, Types.DatatypeCollection_t datatypeCollection)
        {
            // Validates the process data display references: that process data exists at all, that
            // no reference is duplicated, and that each reference resolves to a datatype whose
            // display settings fit.
            var issues = new List<Issue_t>();
            // BaseModuleName is a public mutable static field, so the path uses whatever value it
            // holds at call time.
            var path = Utility.Combine(BaseModuleName, "Process Data Display");

            // References without any process data are reported once as ME_035. Each reference is
            // still examined below and will then get ME_033.
            if (processDataCollection.Items.Count == 0 && processDataRefCollection.Items.Count > 0)
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_035,
                    Module = path,
                    Message = string.Format("Process data reference can not be defined, the process data collection is empty."),
                });
            }

            // Duplicates are detected by grouping with ProcessDataRefEqualityComparer. Each group
            // with more than one member yields one ME_034 using its first element, so three
            // identical references give one issue, not two.
            foreach (var item in processDataRefCollection.Items.GroupBy(x => x, new ProcessDataRefEqualityComparer()).Where(x => x.Count() > 1).Select(x => x.Key))
            {
                issues.Add(new Issue_t
                {
                    Id = IssueId.ME_034,
                    Module = path,
                    Message = string.Format("There are multiple process data references referring the same process data id: {0} (Subindex: {1}).", item.ProcessDataName, item.Subindex.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)),
                });
            }

            foreach (var item in processDataRefCollection.Items)
            {
                // The item path shows the name and the formatted subindex, for example "PD_In
                // [0]", so issues for references to the same data can be told apart.
                var itemPath = Utility.Combine(path, item.ProcessDataName + " [" + item.Subindex.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true) + "]");

                // A reference with an empty process data name is skipped without any issue.
                if (!string.IsNullOrEmpty(item.ProcessDataName))
                {
                    // The first process data entry whose input or output id equals the name is
                    // taken, compared ordinally.
                    var processDataModel = processDataCollection.Items.Find(x =>
                        (x.ProcessDataIn != null && x.ProcessDataIn.Id.Equals(item.ProcessDataName)) ||
                        (x.ProcessDataOut != null && x.ProcessDataOut.Id.Equals(item.ProcessDataName)));

                    if (processDataModel == null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_033,
                            Module = itemPath,
                            Message = string.Format("The referenced process data input / output id does not exist in the process data collection as a process data input or output element."),
                        });
                    }
                    else
                    {
                        Datatype_t datatype = null;

                        // Input is tested before output. If both ids of one entry equal the name,
                        // the input datatype is used.
                        if (processDataModel.ProcessDataIn != null && processDataModel.ProcessDataIn.Id.Equals(item.ProcessDataName))
                        {
                            datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        }
                        else if (processDataModel.ProcessDataOut != null && processDataModel.ProcessDataOut.Id.Equals(item.ProcessDataName))
                        {
                            datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        }

                        // Subindex 0 addresses the whole process data value and is dispatched by
                        // complex or simple datatype. An unresolved, null datatype matches neither
                        // branch and yields no issue.
                        if (item.Subindex == 0)
                        {
                            if (datatype is ComplexDatatype_t)
                            {
                                issues.AddRange(ComplexDatatypeDisplayCheck(item, datatype, datatypeCollection, itemPath));
                            }
                            else if (datatype is SimpleDatatype_t)
                            {
                                issues.AddRange(SimpleDatatypeDisplayCheck(item, datatype, itemPath));
                            }
                        }
                        else
                        {
                            // A nonzero subindex must select a record item, resolved the same way
                            // as for menu parameters: the inline simple type, replaced by a
                            // resolved DatatypeRef.
                            if (datatype is Record_t record)
                            {
                                var recordItem = record.RecordItems.Find(x => x.Subindex == item.Subindex);

                                if (recordItem != null)
                                {
                                    Datatype_t dt = recordItem.SimpleDatatype;

                                    if (recordItem.DatatypeRef != null)
                                    {
                                        dt = GenericChecker.ResolveProcessDataDatatype(recordItem.DatatypeRef, datatypeCollection);
                                    }

                                    if (dt != null)
                                    {
                                        issues.AddRange(SimpleDatatypeDisplayCheck(item, dt, itemPath));
                                    }
                                }
                                else
                                {
                                    issues.Add(new Issue_t
                                    {
                                        Id = IssueId.ME_028,
                                        Module = itemPath,
                                        Message = string.Format("The referenced subindex ({0}) does not exist in the record.", item.Subindex.FormatNumber(ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true)),
                                    });
                                }
                            }
                            else if (datatype is Array_t array)
                            {
                                // Arrays with a nonzero subindex go to the complex check, which
                                // reports ME_026 and returns.
                                issues.AddRange(ComplexDatatypeDisplayCheck(item, array, datatypeCollection, itemPath));
                            }
                            else
                            {
                                // A nonzero subindex on a simple or unresolved datatype has
                                // nothing to select, so ME_036 is raised.
                                issues.Add(new Issue_t
                                {
                                    Id = IssueId.ME_036,
                                    Module = itemPath,
                                    Message = string.Format("The subindex must be 0 because the underlaying data type of the process data element is a simple data type."),
                                });
                            }
                        }
                    }
                }
            }

            return issues;
        }

        /// <summary>
        /// Display rules for process data references, matching the menu parameter rules but
        /// reporting format problems as ME_042 instead of ME_023. The datatype is matched by its
        /// runtime type; anything unlisted yields no issues.
        /// </summary>
        public static List<Issue_t> SimpleDatatypeDisplayCheck(IOLinkProcessDataRef_t processDataRef, Datatype_t datatype, string path)
        {
            var issues = new List<Issue_t>();

            switch (datatype)
            {
                case IOLink.IODD.Datatypes.Boolean_t _:
                {
                    // In the boolean case a missing DisplayFormat is tolerated and only the
                    // scaling and unit checks apply.
                    if (processDataRef.DisplayFormat != null)
                    {
                        if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_042,
                                Module = path,
                                Message = string.Format("The type boolean cannot be displayed as binary."),
                            });
                        }

                        if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_042,
                                Module = path,
                                Message = string.Format("The type boolean cannot be displayed as hexadecimal."),
                            });
                        }
                        else if (processDataRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && processDataRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_042,
                                Module = path,
                                Message = string.Format("The type boolean cannot be displayed as Dec.x."),
                            });
                        }
                    }

                    if (processDataRef.Gradient != 1 || processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient/offset cannot be set to a boolean datatype."),
                        });
                    }

                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with boolean."),
                        });
                    }

                    break;
                }

                // Unsigned integers may use any format and a unit code. Gradient and offset are
                // rejected only for Bin and Hex display.
                case UInteger_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype displayed as binary."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype displayed as binary."),
                            });
                        }
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype displayed as Hexadecimal."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype displayed as Hexadecimal."),
                            });
                        }
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a UInteger datatype."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a UInteger datatype."),
                            });
                        }
                    }

                    break;
                }

                // Signed integers: gradient and offset are rejected only for Bin and Hex display;
                // decimal display, scaling and units are otherwise allowed.
                case Integer_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to an Integer datatype."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to an Integer datatype."),
                            });
                        }
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to an Integer datatype."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to an Integer datatype."),
                            });
                        }
                    }

                    break;
                }

                // Float32 may not be shown as Bin or Hex (ME_042), and a non-neutral gradient or
                // offset in those formats adds ME_024 issues.
                case Float32_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The float datatype cannot be displayed as binary."),
                        });

                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a float datatype displayed as binary."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a float datatype displayed as binary."),
                            });
                        }
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The float datatype cannot be displayed as hexadecimal."),
                        });

                        if (processDataRef.Gradient != 1)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The gradient cannot be set to a float datatype displayed as hexadecimal."),
                            });
                        }

                        if (processDataRef.Offset != 0)
                        {
                            issues.Add(new Issue_t
                            {
                                Id = IssueId.ME_024,
                                Module = path,
                                Message = string.Format("The offset cannot be set to a float datatype displayed as hexadecimal."),
                            });
                        }
                    }

                    break;
                }

                // Strings, octet strings, Time and TimeSpan below all reject Bin, Hex, Dec1..Dec9
                // and Dec, as well as any gradient, offset or unit code.
                case String_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as binary."),
                        });
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && processDataRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as Dec.x."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type string cannot be displayed as Decimal"),
                        });
                    }

                    if (processDataRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a string datatype."),
                        });
                    }

                    if (processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a string datatype."),
                        });
                    }

                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with string."),
                        });
                    }

                    break;
                }

                case OctetString_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as binary."),
                        });
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && processDataRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as Dec.x."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type OctetString cannot be displayed as Decimal"),
                        });
                    }

                    if (processDataRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a OctetString datatype."),
                        });
                    }

                    if (processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a OctetString datatype."),
                        });
                    }

                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with OctetString."),
                        });
                    }

                    break;
                }

                case Time_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as binary."),
                        });
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && processDataRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as Dec.x."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type Time cannot be displayed as Decimal"),
                        });
                    }

                    if (processDataRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a Time datatype."),
                        });
                    }

                    if (processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a Time datatype."),
                        });
                    }

                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with Time."),
                        });
                    }

                    break;
                }

                case TimeSpan_t _:
                {
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Bin)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as binary."),
                        });
                    }

                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Hex)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as hexadecimal."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format >= DisplayFormats_t.Dec1 && processDataRef.DisplayFormat.Format <= DisplayFormats_t.Dec9)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as Dec.x."),
                        });
                    }
                    else if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Dec)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_042,
                            Module = path,
                            Message = string.Format("The type TimeSpan cannot be displayed as Decimal"),
                        });
                    }

                    if (processDataRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a TimeSpan datatype."),
                        });
                    }

                    if (processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a TimeSpan datatype."),
                        });
                    }

                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be used with TimeSpan."),
                        });
                    }

                    break;
                }
            }

            return issues;
        }

        /// <summary>
        /// Display rules for process data of complex type. Arrays are checked through their element
        /// type; records by their unit, scaling and display settings.
        /// </summary>
        public static List<Issue_t> ComplexDatatypeDisplayCheck(IOLinkProcessDataRef_t processDataRef, Datatype_t datatype, Types.DatatypeCollection_t datatypeCollection, string path)
        {
            var issues = new List<Issue_t>();

            switch (datatype)
            {
                case Array_t array:
                {
                    // Arrays may only be referenced whole, so a nonzero subindex returns
                    // immediately with ME_026.
                    if (processDataRef.Subindex > 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_026,
                            Module = path,
                            Message = string.Format("Element's with array  as data type can only be referenced as a whole, subindex can not be specified.", processDataRef.ProcessDataName),
                        });
                        return issues;
                    }

                    // Button display is rejected for arrays, and the element-type checks below
                    // still run.
                    if (processDataRef.DisplayFormat.Format == DisplayFormats_t.Button)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("Button display format is not permitted for the array data type."),
                        });
                    }

                    // A DatatypeRef is resolved first, and an unresolvable one skips the element
                    // checks. Without a reference the inline BaseType is checked, and a null base
                    // type produces no issues.
                    if (array.DatatypeRef != null)
                    {
                        var dt = GenericChecker.ResolveProcessDataDatatype(array.DatatypeRef, datatypeCollection);

                        if (dt != null)
                        {
                            issues.AddRange(SimpleDatatypeDisplayCheck(processDataRef, dt, path));
                        }
                    }
                    else
                    {
                        issues.AddRange(SimpleDatatypeDisplayCheck(processDataRef, array.BaseType, path));
                    }

                    break;
                }

                // Records may carry no unit code, gradient or offset, and only the Default display
                // format. A null display format is accepted here.
                case Record_t record:
                {
                    if (processDataRef.UnitCode != null)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_025,
                            Module = path,
                            Message = string.Format("The unit code cannot be set to a record."),
                        });
                    }

                    if (processDataRef.Gradient != 1)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The gradient cannot be set to a record data type."),
                        });
                    }

                    if (processDataRef.Offset != 0)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_024,
                            Module = path,
                            Message = string.Format("The offset cannot be set to a record data type."),
                        });
                    }

                    if (processDataRef.DisplayFormat != null && processDataRef.DisplayFormat.Format != DisplayFormats_t.Default)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_023,
                            Module = path,
                            Message = string.Format("The display format definition is not allowed for record data type."),
                        });
                    }

                    break;
                }
            }

            return issues;
        }

        /// <summary>
        /// Looks up the V_ProcessDataInput variable and the menus referencing it; no issues are reported.
        /// </summary>
        /// <param name="userInterface">The user interface.</param>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="processDataCollection">The <see cref="IOLinkProcessDataCollection_t"/></param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> CheckProcessDataInputConditioning(IOLinkUserInterface_t userInterface, Types.VariableCollection_t variableCollection, IOLinkProcessDataCollection_t processDataCollection)
        {
            var issues = new List<Issue_t>();

            var hasProcessDataIn = variableCollection.GetVariable(PredefinedVariableIndex.V_ProcessDataInput) != null;

            var references = userInterface.MenuCollection.Items.FindAll(x => x.ParameterRefCollection.Exists(item => item.VariableId.Equals("V_ProcessDataInput")));

            return issues;
        }

        /// <summary>
        /// Validates the user interface, performs the following checks:
        /// 1. There must not be defined empty menu collection.
        /// 2. The number of menus must not exceed the configured maximum.
        /// 3. The referenced menus in the role menu sets must be exist in the menu collection.
        /// 4. Multiple menus with the same menu Id can not be defined.
        /// 5. Each menu must be referenced from a menu role set or from another menu as a sub-menu reference.
        /// 6. Each defined menu must be in a tree structure.
        /// 7. The sub-menu level can not exceed 3 level below the top menu.
        /// 8. There must not be a menu which refers a menu and is at the same time referenced by the later.
        /// 9. The identification menu is mandatory for each menu role sets.
        /// </summary>
        /// <param name="userInterface">The user interface.</param>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="processDataCollection">The <see cref="IOLinkProcessDataCollection_t"/></param>
        /// <param name="datatypeCollection">A collection of <see cref="Datatype_t"/> items.</param>
        /// <param name="isV113Device">Indicates  whether the device iodd is V1.1.3 or not.</param>
        /// <returns>A collection of <see cref="Issue_t"/> items about the issues found.</returns>
        public static List<Issue_t> Validate(IOLinkUserInterface_t userInterface, Types.VariableCollection_t variableCollection, IOLinkProcessDataCollection_t processDataCollection, Types.DatatypeCollection_t datatypeCollection, bool isV113Device = false)
        {
            // Checks run in a fixed order: collection-wide rules, role sets, duplicate ids,
            // unreferenced menus, graph shape, process data references, each menu, then the
            // V_DeviceAccessLocks usage rule for non-V1.1.3 devices. All issues go into one list.
            var issues = new List<Issue_t>();
            var menuCollection = userInterface.MenuCollection;

            _conditionalVariables.Clear();

            // An empty collection is reported as ME_022, but validation continues, so role-set
            // issues can follow.
            if (userInterface.MenuCollection.Items.Count == 0)
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_022, BaseModuleName, "The menu collection is empty."));
            }

            // The maximum number of menus comes from CheckerSettings. Only a strictly greater
            // count raises ME_020.
            var value = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumMenusAllowed));
            if (menuCollection.Items.Count > value.MaximumValue)
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_020, BaseModuleName, string.Format("The number of defined menus ({0}) exceeds the allowed maximum ({1}).", menuCollection.Items.Count.ToString(), value.MaximumValue.ToString())));
            }

            issues.AddRange(CheckMenuRoles(userInterface));

            // Menu ids are grouped with default string equality. Each duplicated id yields one
            // ME_002 whatever the number of copies.
            foreach (var id in menuCollection.Items.GroupBy(o => o.MenuId).Where(x => x.Count() > 1).Select(x => x.Key))
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_002, BaseModuleName, string.Format("There is multiple menu defined with the id: {0}.", id)));
            }

            // A menu counts as referenced if any role set names it or another menu lists it as a
            // sub-menu. The x != menu test keeps a menu that only references itself from counting
            // as referenced.
            foreach (var menu in menuCollection.Items)
            {
                if (userInterface.ObserverRoleMenuSet != null && userInterface.ObserverRoleMenuSet.IsMenuReferenced(menu.MenuId))
                {
                    continue;
                }

                if (userInterface.MaintenanceRoleMenuSet != null && userInterface.MaintenanceRoleMenuSet.IsMenuReferenced(menu.MenuId))
                {
                    continue;
                }

                if (userInterface.SpecialistRoleMenuSet != null && userInterface.SpecialistRoleMenuSet.IsMenuReferenced(menu.MenuId))
                {
                    continue;
                }

                if (!menuCollection.Items.Exists(x => x != menu && x.MenuRefCollection.Exists(y => y.MenuId.Equals(menu.MenuId))))
                {
                    issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_003, BaseModuleName, string.Format("The menu id: {0} is not referenced (by top level menu or other menu).", menu.MenuId)));
                }
            }

            // For each menu a graph of its sub-menu references is built from the collection. A
            // tree is checked for depth, and anything that is not a tree is searched for a cross
            // reference.
            foreach (var menu in menuCollection.Items)
            {
                var g = MenuGraph_t.CreateGraph(menu, menuCollection);

                if (g.IsTree())
                {
                    // Only a MaxDepth greater than 3 raises ME_008, so a depth of exactly 3
                    // passes.
                    if (g.MaxDepth() > 3)
                    {
                        issues.Add(new Issue_t
                        {
                            Id = IssueId.ME_008,
                            Module = BaseModuleName,
                            Message = "The menu with id: " + g.Name + " exceeds the allowed sub menu level (At most three level below is acceptable).",
                        });
                    }
                }
                else
                {
                    // FindCrossReference yields the name of the other menu involved. Only a
                    // non-empty result is reported as ME_007.
                    var res = MenuGraph_t.FindCrossReference(g);

                    if (!string.IsNullOrEmpty(res))
                    {
                        issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_007, BaseModuleName, string.Format("Cross reference is found between the menus: {0} and {1}.", g.Name, res)));
                    }
                }
            }

            // Process data references are optional; a null collection skips their validation
            // entirely.
            if (userInterface.ProcessDataRefCollection != null)
            {
                issues.AddRange(CheckProcessDataRefCollection(userInterface.ProcessDataRefCollection, processDataCollection, datatypeCollection));
            }

            // Each menu gets the full per-menu check. Whether the observer role set references it
            // decides if writable parameters are flagged inside CheckMenu.
            foreach (var menu in menuCollection.Items)
            {
                issues.AddRange(CheckMenu(menu, variableCollection, menuCollection, datatypeCollection, userInterface.ObserverRoleMenuSet.IsMenuReferenced(menu.MenuId), isV113Device, BaseModuleName));
            }

            // For non-V1.1.3 devices, when the standard variable V_DeviceAccessLocks is defined,
            // at least one menu reachable from the specialist role must reference it without a
            // read-only restriction; otherwise one ME_048 is raised.
            if (!isV113Device)
            {
                if (variableCollection.StandardVariables.Find(x => x.Id.Equals("V_DeviceAccessLocks", StringComparison.Ordinal)) != null)
                {
                    var refMenus = userInterface.MenuCollection.Items.FindAll(menu => menu.ParameterRefCollection.Exists(p => p.VariableId.Equals("V_DeviceAccessLocks", StringComparison.Ordinal)));
                    // No menu references the variable at all, so the same ME_048 is raised without
                    // searching the role.
                    if (refMenus.Count == 0)
                    {
                        issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_048, BaseModuleName, $"Standard Variable 'V_DeviceAccessLocks' with read-write access right and not excluded from data storage is not used in specialist role or has access right restriction read-only."));
                    }
                    else
                    {
                        // res becomes true at the first qualifying reference. The inner break
                        // leaves the parameter loop, and the test after it leaves the menu loop.
                        bool res = false;
                        foreach (var menu in refMenus)
                        {
                            foreach (var paramRef in menu.ParameterRefCollection.FindAll(p => p.VariableId.Equals("V_DeviceAccessLocks")))
                            {
                                // A missing restriction, or one whose ReadOnly is false, counts as
                                // writable use. Only then is the menu's reachability from the
                                // specialist role checked.
                                if (paramRef.AccessRightRestriction == null || paramRef.AccessRightRestriction.ReadOnly == false)
                                {
                                    if (IsMenuReferencedInRole(menu, userInterface))
                                    {
                                        res = true;
                                        break;
                                    }
                                }
                            }

                            if (res)
                            {
                                break;
                            }
                        }

                        if (!res)
                        {
                            issues.Add(IssueFactory_t.CreateIssue(IssueId.ME_048, BaseModuleName, $"Standard Variable 'V_DeviceAccessLocks' with read-write access right and not excluded from data storage is not used in specialist role or has access right restriction read-only."));
                        }
                    }
                }
            }

            return issues;
        }

        /// <summary>
        /// Returns true if the specialist role names the menu directly, or if it can be reached
        /// through sub-menu references from any of the role's four root menus. A missing specialist
        /// role set gives false.
        /// </summary>
        private static bool IsMenuReferencedInRole(IOLinkMenu_t menu, IOLinkUserInterface_t userInterface)
        {
            if (userInterface.SpecialistRoleMenuSet == null)
            {
                return false;
            }

            if (userInterface.SpecialistRoleMenuSet.IsMenuReferenced(menu.MenuId))
            {
                return true;
            }

            // Roots are gathered in the order identification, observation, parameter, diagnosis.
            // Ids that do not resolve to a menu are left out.
            var menuList = new List<IOLinkMenu_t>();

            if (!string.IsNullOrEmpty(userInterface.SpecialistRoleMenuSet.IdentificationMenu))
            {
                var referenceMenu = userInterface.MenuCollection.GetMenu(userInterface.SpecialistRoleMenuSet.IdentificationMenu);
                if (referenceMenu != null)
                {
                    menuList.Add(referenceMenu);
                }
            }

            if (!string.IsNullOrEmpty(userInterface.SpecialistRoleMenuSet.ObservationMenu))
            {
                var referenceMenu = userInterface.MenuCollection.GetMenu(userInterface.SpecialistRoleMenuSet.ObservationMenu);
                if (referenceMenu != null)
                {
                    menuList.Add(referenceMenu);
                }
            }

            if (!string.IsNullOrEmpty(userInterface.SpecialistRoleMenuSet.ParameterMenu))
            {
                var referenceMenu = userInterface.MenuCollection.GetMenu(userInterface.SpecialistRoleMenuSet.ParameterMenu);
                if (referenceMenu != null)
                {
                    menuList.Add(referenceMenu);
                }
            }

            if (!string.IsNullOrEmpty(userInterface.SpecialistRoleMenuSet.DiagnosisMenu))
            {
                var referenceMenu = userInterface.MenuCollection.GetMenu(userInterface.SpecialistRoleMenuSet.DiagnosisMenu);
                if (referenceMenu != null)
                {
                    menuList.Add(referenceMenu);
                }
            }

            // A single visited set is shared by all roots, so each menu id is explored at most
            // once over the whole search. This also bounds the work when menus reference each
            // other in a cycle.
            var visitedMenuIds = new HashSet<string>();
            foreach (var references in menuList)
            {
                // A root already reached as a sub-menu of an earlier root has been explored, so it
                // is skipped.
                if (visitedMenuIds.Contains(references.MenuId))
                {
                    continue;
                }

                if (IsMenuReferenced(references, menu, userInterface.MenuCollection, visitedMenuIds))
                {
                    return true;
                }

                // The root id is added only after its subtree has been searched without success. A
                // later root listing it as a sub-menu then skips it.
                visitedMenuIds.Add(references.MenuId);
            }

            return false;
        }

        /// <summary>
        /// Depth-first search over sub-menu references. Each id is marked visited before it is
        /// compared, and the method returns true as soon as an id equals the target's MenuId
        /// ordinally.
        /// </summary>
        private static bool IsMenuReferenced(this IOLinkMenu_t menuToCheck, IOLinkMenu_t menuReference, IOLinkMenuCollection_t menuCollection, HashSet<string> visitedMenuIds)
        {
            foreach (var menuRef in menuToCheck.MenuRefCollection)
            {
                if (visitedMenuIds.Contains(menuRef.MenuId))
                {
                    continue;
                }

                // Marking an id before recursing stops cyclic references such as A to B to A from
                // recursing forever. A menu reached twice is searched only the first time.
                visitedMenuIds.Add(menuRef.MenuId);
                if (menuRef.MenuId.Equals(menuReference.MenuId, StringComparison.Ordinal))
                {
                    return true;
                }

                // A sub-menu id with no matching menu is marked visited but not followed further.
                var relMenu = menuCollection.GetMenu(menuRef.MenuId);
                if (relMenu != null && relMenu.IsMenuReferenced(menuReference, menuCollection, visitedMenuIds))
                {
                    return true;
                }
            }

            return false;
        }

        private static readonly List<string> _conditionalVariables = new List<string>();

        /// <summary>
        /// The base module name.
        /// </summary>
        public static string BaseModuleName = "User Interface";

        /// <summary>
        /// Write only access rights.
        /// </summary>
        private static readonly AccessRightsRestriction_t WriteOnlyAccessRight = new AccessRightsRestriction_t { Read = false, Write = true };

        /// <summary>
        /// Shared by every call in this class. CheckMenu and Validate read the menu id pattern and
        /// the upper limits from it, so replacing or changing it affects every later validation.
        /// </summary>
        public static CheckerSettings CheckerSettings { set; get; } = new CheckerSettings();
    }
}
