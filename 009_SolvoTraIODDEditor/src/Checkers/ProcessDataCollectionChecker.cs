/*
 * Validates an IO-Link process data collection and returns every rule violation as a list of
 * Issue_t records, without stopping at the first problem. Validate first runs the collection-wide
 * rules: emptiness, the size limit, the wireless bridge restriction, consistent bit lengths,
 * conditions, and unique, pattern-matching ids. It then hands each element to ProcessDataCheck.
 * ProcessDataCheck checks one element's id, condition, input and output definitions, and for wired
 * devices calls CheckProcessDataMsequenceType for the presence and length rules tied to the
 * operate mode. The shared static CheckerSettings supplies the maximum element count and the id
 * patterns, so it has to be populated before Validate runs.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using Utility = SolvoTra.IOLink.IODD.Helper.Utility;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// Keeps no per-call state; the only static state is the two settable properties below, which
    /// every call reads.
    /// </summary>
    public static class ProcessDataCollectionChecker
    {
        /// <summary>
        /// Validate reads this for the MaximumNumberOfProcessDataElements limit and for the three
        /// id regex patterns; because it is static, replacing it changes the behaviour of every
        /// later call.
        /// </summary>
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();

        /// <summary>
        /// Used as the Module of collection-level issues and as the root that ProcessDataCheck
        /// extends with each element's id to build its path.
        /// </summary>
        public static string BaseModuleName { get; set; } = "ProcessDataCollection";

        /// <summary>
        /// Checks which of ProcessDataIn and ProcessDataOut may or must be present for the given
        /// operate mode, and, where the mode fixes a size, whether the resolved datatype's length
        /// fits it. PD_022 marks a definition that is not allowed, PD_023 a missing mandatory one,
        /// and PD_024 a length outside the range. path is used unchanged as the Module of every
        /// issue.
        /// </summary>
        public static List<Issue_t> CheckProcessDataMsequenceType(ProcessDataModel_t processDataModel, DatatypeCollection_t datatypeCollection, OperateModeType operateModeType, string path)
        {
            // Issues accumulate across both sides, so one call can add at most three issues; only
            // Type_2_6 reaches three, with one per side plus its combined length rule.
            var fails = new List<Issue_t>();

            // There is no default branch, so an operate mode not listed here returns the empty
            // list.
            switch (operateModeType)
            {
                // Modes in this group carry no process data at all, so any defined side is
                // reported.
                case OperateModeType.Type_0:
                case OperateModeType.Type_1_2:
                case OperateModeType.Type_1_V_8OD:
                case OperateModeType.Type_1_V_32OD:
                    if (!(processDataModel.ProcessDataIn is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is not allowed."
                        });
                    }
                    // Checked independently of the input test above, so a mode in this group with
                    // both sides defined gets two PD_022 issues.
                    if (!(processDataModel.ProcessDataOut is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is not allowed."
                        });
                    }
                    break;
                // Input only: the input is mandatory and limited to 1–8 bits, and the output is
                // forbidden.
                case OperateModeType.Type_2_1:
                    if (processDataModel.ProcessDataIn is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is mandatory."
                        });
                    }
                    else
                    {
                        // If the datatype cannot be resolved, the length rule is skipped and no
                        // issue is added here.
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            // The non-short-circuit | evaluates both comparisons, which gives the
                            // same result as || for these booleans. Example: a 12-bit input fails
                            // because 12 > 8, and a 0-bit input fails because 0 < 1.
                            if (length < 1 | length > 8)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input length is limited to: 1 - 8 bits."
                                });
                            }
                        }
                    }
                    // The output test runs whether or not the input passed.
                    if (!(processDataModel.ProcessDataOut is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is not allowed."
                        });
                    }
                    break;
                // Same shape as Type_2_1, but the input has to be 9–16 bits: an 8-bit input fails
                // and a 16-bit one passes.
                case OperateModeType.Type_2_2:
                    if (processDataModel.ProcessDataIn is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            if (length < 9 | length > 16)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input's length is limited to: 9 - 16 bits."
                                });
                            }
                        }
                    }
                    if (!(processDataModel.ProcessDataOut is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is not allowed."
                        });
                    }
                    break;
                // Output-only counterpart of Type_2_1: the input is forbidden, and the output is
                // mandatory and limited to 1–8 bits.
                case OperateModeType.Type_2_3:
                    if (!(processDataModel.ProcessDataIn is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is not allowed."
                        });
                    }
                    if (processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is mandatory."
                        });
                    }
                    else
                    {
                        // The whole output element, not its DatatypeRef, is handed to the
                        // resolver, the same as in the input cases.
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            if (length < 1 | length > 8)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output's length is limited to: 1 - 8 bits."
                                });
                            }
                        }
                    }
                    break;
                // Output-only counterpart of Type_2_2: the input is forbidden, and the output is
                // mandatory and limited to 9–16 bits.
                case OperateModeType.Type_2_4:
                    if (!(processDataModel.ProcessDataIn is null))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_022,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is not allowed."
                        });
                    }
                    if (processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            if (length < 9 | length > 16)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output's length is limited to: 9 - 16 bits."
                                });
                            }
                        }
                    }
                    break;
                // Both sides are mandatory and each is limited to 1–8 bits; each side is checked
                // on its own, so both can add issues in the same call.
                case OperateModeType.Type_2_5:
                    if (processDataModel.ProcessDataIn is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            if (length < 1 | length > 8)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input's length is limited to: 1 - 8 bits."
                                });
                            }
                        }
                    }
                    if (processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            var length = datatype.GetBitLength();
                            if (length < 1 | length > 8)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output's length is limited to: 1 - 8 bits."
                                });
                            }
                        }
                    }
                    break;
                // Both sides are mandatory, each is limited to 1–16 bits, and at least one has to
                // reach 9 bits. The lengths start at 0 and stay 0 when a side is missing or its
                // datatype does not resolve, which the final rule treats as short.
                case OperateModeType.Type_2_6:
                    var inputLength = 0;
                    var outputLength = 0;
                    if (processDataModel.ProcessDataIn is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            // Stored in the outer variable so the combined rule below can read it.
                            inputLength = datatype.GetBitLength();
                            if (inputLength < 1 || inputLength > 16)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input's length is limited to: 1 - 16 bits."
                                });
                            }
                        }
                    }
                    if (processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output definition is mandatory."
                        });
                    }
                    else
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            outputLength = datatype.GetBitLength();
                            if (outputLength < 1 || outputLength > 16)
                            {
                                fails.Add(new Issue_t
                                {
                                    Id = IssueId.PD_024,
                                    Module = path,
                                    Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data output's length is limited to: 1 - 16 bits."
                                });
                            }
                        }
                    }
                    // Passes when either side has 9 or more bits. Example: input 8 and output 12
                    // passes; input 8 and output 8 fails; a missing input with an 8-bit output
                    // also fails, adding this PD_024 after the PD_023 already recorded.
                    if (inputLength < 9 && outputLength < 9)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_024,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)} at least one of the process data input/output's length should be more than 9 bits."
                        });
                    }
                    break;
                // Uses GetLength rather than GetBitLength, and both sides are optional here.
                case OperateModeType.Type_Interleaved:
                    int analyzedInLenth = 0;
                    int analyzedOutLength = 0;
                    if (!(processDataModel.ProcessDataIn is null))
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            // Stays 0 when the input is absent or its datatype does not resolve;
                            // the rules below treat both cases as an empty channel.
                            analyzedInLenth = datatype.GetLength();
                        }
                    }
                    if (!(processDataModel.ProcessDataOut is null))
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            analyzedOutLength = datatype.GetLength();
                        }
                    }
                    // When one side is 0, the other has to be at least 3 on its own; when both are
                    // non-zero, only their sum has to reach 3.
                    if (analyzedInLenth == 0 || analyzedOutLength == 0)
                    {
                        // Example: in 0 and out 2 fails here, while in 0 and out 3 passes.
                        if (analyzedInLenth < 3 && analyzedOutLength < 3)
                        {
                            fails.Add(new Issue_t
                            {
                                Id = IssueId.PD_024,
                                Module = path,
                                Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)} one of the process data channels (in or out) can only be 0 if the other is at least 3 octets long."
                            });
                        }
                    }
                    else
                    {
                        // Example: in 1 and out 1 sum to 2 and fail, while in 1 and out 2 sum to 3
                        // and pass.
                        if(analyzedInLenth + analyzedOutLength < 3)
                        {
                            fails.Add(new Issue_t
                            {
                                Id = IssueId.PD_024,
                                Module = path,
                                Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, either the process data input's or process data output's length must be at least 1 bit long and the other 9 bits long."
                            });
                        }
                    }
                    break;
                // Both sides are optional and measured with GetLength. At least one side has to
                // reach 3 by itself, unlike Type_Interleaved, where two non-zero sides may add up
                // to 3.
                case OperateModeType.Type_2_V_1OD:
                    int inLength = 0;
                    int outLength = 0;
                    if (!(processDataModel.ProcessDataIn is null))
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataIn, datatypeCollection);
                        if (!(datatype is null))
                        {
                            inLength = datatype.GetLength();
                        }
                    }
                    if (!(processDataModel.ProcessDataOut is null))
                    {
                        var datatype = GenericChecker.ResolveProcessDataDatatype(processDataModel.ProcessDataOut, datatypeCollection);
                        if (!(datatype is null))
                        {
                            outLength = datatype.GetLength();
                        }
                    }
                    // Example: in 2 and out 2 fails even though they add up to 4, while in 0 and
                    // out 3 passes.
                    if (inLength < 3 && outLength < 3)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_024,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, either the process data input's or process data output's length must be at least 1 bit long and the other 9 bits long."
                        });
                    }
                    break;
                // For this mode and the two below, only the presence of at least one side is
                // checked, and no length rule applies.
                case OperateModeType.Type_2_V_2OD:
                    // Reported once as PD_023 only when both sides are missing; one defined side
                    // satisfies the mode.
                    if (processDataModel.ProcessDataIn is null && processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input or output definition is mandatory."
                        });
                    }
                    break;
                case OperateModeType.Type_2_V_8OD:
                    if (processDataModel.ProcessDataIn is null && processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input or output definition is mandatory."
                        });
                    }
                    break;
                case OperateModeType.Type_2_V_32OD:
                    if (processDataModel.ProcessDataIn is null && processDataModel.ProcessDataOut is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_023,
                            Module = path,
                            Message = $"For the M-Sequence Type: {Utility.GetEnumDescription(operateModeType)}, the process data input or output definition is mandatory."
                        });
                    }
                    break;
            }
            return fails;
        }

        /// <summary>
        /// Runs the collection-wide rules first and then ProcessDataCheck on every element, so one
        /// call collects both kinds of issues. networkType is used directly for the wireless bridge
        /// rule and passed on, while operateModeType is only passed on to the per-element checks.
        /// </summary>
        public static List<Issue_t> Validate(IOLinkProcessDataCollection_t processDataCollection, DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection, OperateModeType operateModeType, NetworkType networkType)
        {
            // module stays the base name for every issue added in this method; only
            // ProcessDataCheck extends it.
            var module = BaseModuleName;
            var fails = new List<Issue_t>();
            // An empty collection is reported without returning early; the later loops then have
            // nothing to iterate.
            if (processDataCollection.Items.Count == 0)
            {
                fails.Add(new Issue_t
                {
                    Id = IssueId.PD_001,
                    Module = module,
                    Message = $"The process data collection is empty."
                });
            }

            // A single PD_029 is added for the whole collection if any element defines an input or
            // output, however many elements do.
            if (networkType == NetworkType.WirelessBridge)
            {
                if (processDataCollection.Items.Exists(pd => pd.ProcessDataIn != null || pd.ProcessDataOut != null))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_029,
                        Module = module,
                        Message = $"The process data elements in the collection should not define process data input or output element, Wireless Bridge Devices does not have process data input or output."
                    });
                }
            }
            // The limit is found by PropertyId among the configured upper limits and compared with
            // the element count; for example, a limit of 4 with 5 elements gives PD_002.
            var maxSetProperties = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfProcessDataElements));
            if (processDataCollection.Items.Count > maxSetProperties.MaximumValue)
            {
                fails.Add(new Issue_t
                {
                    Id = IssueId.PD_002,
                    Module = module,
                    Message = $"The processDataCollection has too many elements. The maximum number of elements a process data collection can have is: {maxSetProperties.MaximumValue}",
                });
            }
            // With exactly one element, any condition on it is reported as PD_008.
            if (processDataCollection.Items.Count == 1)
            {
                // Items[0] and FirstOrDefault() name the same element here, since the count is
                // exactly one.
                if (!(processDataCollection.Items[0].Condition is null))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_008,
                        Module = module,
                        Message = $"The Process Data with Id: {processDataCollection.Items.FirstOrDefault().Id}, has an invalid condition set. If the collection has only one element, then the condition cannot be used."
                    });
                }
            }
            else if (processDataCollection.Items.Count > 1)
            {
                // The first element with an input serves as the reference, and elements without an
                // input are skipped. Exists stops at the first other input whose BitLength
                // differs, so a single PD_010 is added however many differ; for example, inputs of
                // 8, 8 and 16 bits give one PD_010.
                ProcessDataModel_t referenceProcessData = processDataCollection.Items.Find(x => !(x.ProcessDataIn is null));
                if (!(referenceProcessData is null))
                {
                    if (processDataCollection.Items.Exists(x => x != referenceProcessData && !(x.ProcessDataIn is null) && !x.ProcessDataIn.BitLength.Equals(referenceProcessData.ProcessDataIn.BitLength)))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_010,
                            Module = module,
                            Message = $"Inconsistency is discovered in the process data collection, not all process data input elements has the same bit length."
                        });
                    }
                }
                // Same rule for outputs, reusing the variable with a fresh reference.
                referenceProcessData = processDataCollection.Items.Find(x => !(x.ProcessDataOut is null));
                if (!(referenceProcessData is null))
                {
                    if (processDataCollection.Items.Exists(x => x != referenceProcessData && !(x.ProcessDataOut is null) && !x.ProcessDataOut.BitLength.Equals(referenceProcessData.ProcessDataOut.BitLength)))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_010,
                            Module = module,
                            Message = $"Inconsistency is discovered in the process data collection, not all process data output elements has the same bit length."
                        });
                    }
                }
                // All conditions have to use the same VariableId and Subindex as the first
                // conditioned element. Elements without a condition are skipped here and reported
                // by the loop below.
                referenceProcessData = processDataCollection.Items.Find(x => !(x.Condition is null));
                if (!(referenceProcessData is null))
                {
                    // A difference in either VariableId or Subindex triggers the issue, and one
                    // PD_007 is added however many elements differ.
                    if (processDataCollection.Items.Exists(x => x != referenceProcessData && !(x.Condition is null) && (!x.Condition.VariableId.Equals(referenceProcessData.Condition.VariableId) || !x.Condition.Subindex.Equals(referenceProcessData.Condition.Subindex))))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_007,
                            Module = module,
                            Message = $"The same parameter (Variable Id, Subindex) must be used for process data condition."
                        });
                    }
                }
                // Once there are several elements, every one needs a condition, and no two
                // conditions may be equivalent according to EquivalentTo.
                foreach (var item in processDataCollection.Items)
                {
                    // Each element without a condition gets its own PD_006; three unconditioned
                    // elements give three issues.
                    if (item.Condition is null)
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_006,
                            Module = module,
                            Message = $"The process data with id: {item.Id} has no condition set, conditioning is mandatory in case of multiple process data element."
                        });
                    }

                    // FindAll compares the current item with every other element, so a pair of
                    // equivalent conditions A and B adds two PD_028 issues, one while visiting A
                    // and one while visiting B. Elements without a condition are excluded on both
                    // sides, since they are already reported as PD_006.
                    foreach (var conditionEquals in processDataCollection.Items.FindAll(x => x != item && !(x.Condition is null) && !(item.Condition is null) && item.Condition.EquivalentTo(x.Condition)))
                    {
                        fails.Add(new Issue_t
                        {
                            Id = IssueId.PD_028,
                            Module = module,
                            Message = $"There are process data elements with the same condition ({conditionEquals.Condition})."
                            + " The condition value must be different, otherwise tools will not be able to distinguish which process data is the currently active."
                        });
                    }
                }
            }

            // These LINQ queries are deferred, so they are enumerated again by the duplicate check
            // and by each regex loop below, each time reading the current Items.
            IEnumerable<string> pdIds = processDataCollection.Items.Select(o => o.Id);
            // Elements without an input or output contribute no id to these sequences, so that
            // side is neither duplicate-checked nor pattern-checked.
            IEnumerable<string> inpdIds = processDataCollection.Items.Where(x => x.ProcessDataIn != null).Select(o => o.ProcessDataIn.Id);
            IEnumerable<string> outpdIds = processDataCollection.Items.Where(x => x.ProcessDataOut != null).Select(o => o.ProcessDataOut.Id);

            // Element ids, input ids and output ids are checked as one pool, so an input id equal
            // to its own element's id counts as a duplicate. Each repeated id is reported once;
            // ids A, A and A give a single PD_003 for A.
            foreach (var duplicated in pdIds.Concat(inpdIds).Concat(outpdIds).GroupBy(o => o).Where(x => x.Count() > 1).Select(x => x.Key))
            {
                fails.Add(new Issue_t
                {
                    Id = IssueId.PD_003,
                    Module = module,
                    Message = $"There are multiple process data elements in the collection with the same id ({duplicated})."
                });
            }

            // The three patterns are looked up by PropertyId in the shared settings and compiled
            // once per Validate call.
            var processDataRegex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ProcessDataIdRegularExpressionPattern));
            var processInDataRegex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ProcessDataInIdRegularExpressionPattern));
            var processOutDataRegex = CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.ProcessDataOutIdRegularExpressionPattern));

            // Each pattern string is compiled without options, so matching is case-sensitive.
            System.Text.RegularExpressions.Regex pdRgx = new System.Text.RegularExpressions.Regex(processDataRegex.RegularExpression);
            System.Text.RegularExpressions.Regex pdInRgx = new System.Text.RegularExpressions.Regex(processInDataRegex.RegularExpression);
            System.Text.RegularExpressions.Regex pdOutRgx = new System.Text.RegularExpressions.Regex(processOutDataRegex.RegularExpression);

            // Regex.IsMatch succeeds when the pattern matches any part of the id, so a configured
            // pattern has to anchor itself to constrain the whole id.
            foreach (var pdId in pdIds)
            {
                if (!pdRgx.IsMatch(pdId))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_004,
                        Module = module,
                        Message = $"The specified process data id: {pdId} does not matches with the specified regular expression: '{pdRgx.ToString()}'"
                    });
                }
            }
            // Input and output ids are matched against their own patterns, which may differ from
            // the element id pattern; all three kinds of mismatch share PD_004.
            foreach (var inpdId in inpdIds)
            {
                if (!pdInRgx.IsMatch(inpdId))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_004,
                        Module = module,
                        Message = $"The specified process data input id: {inpdId} does not matches with the specified regular expression: '{pdInRgx.ToString()}'"
                    });
                }
            }
            foreach (var outpdId in outpdIds)
            {
                if (!pdOutRgx.IsMatch(outpdId))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_004,
                        Module = module,
                        Message = $"The specified process data output id: {outpdId} does not matches with the specified regular expression: '{pdOutRgx.ToString()}'"
                    });
                }
            }
            // Per-element checks run last, so their issues follow all collection-level ones in the
            // returned list.
            foreach (var item in processDataCollection.Items)
            {
                fails.AddRange(ProcessDataCheck(item, variableCollection, operateModeType, datatypeCollection, networkType, module));
            }
            // An empty list means the collection passed every rule checked here.
            return fails;
        }

        /// <summary>
        /// Checks one element's id, its condition through GenericChecker.CheckCondition, the input
        /// and output definitions with the same rules, and, for wired networks, the operate-mode
        /// rules. path is reassigned to include the element id before any issue is created, so
        /// every issue from this method, including the M-sequence ones, carries that extended path.
        /// </summary>
        public static List<Issue_t> ProcessDataCheck(ProcessDataModel_t processData, VariableCollection_t variableCollection, OperateModeType operateModeType, DatatypeCollection_t datatypeCollection, NetworkType networkType, string path)
        {
            var fails = new List<Issue_t>();
            path = Classes.Utility.Combine(path, processData.Id);
            // Whitespace-only ids are rejected as well as null and empty ones.
            if (string.IsNullOrEmpty(processData.Id) || string.IsNullOrWhiteSpace(processData.Id))
            {
                fails.Add(new Issue_t
                {
                    Id = IssueId.PD_005,
                    Module = path,
                    Message = $"The process data id is mandatory."
                });
            }
            // Only a present condition is checked here; whether a condition is required depends on
            // the collection size and is decided in Validate.
            if (!(processData.Condition is null))
            {
                // Issues from the condition check carry the element path built above.
                fails.AddRange(GenericChecker.CheckCondition(processData.Condition, variableCollection, datatypeCollection, path));
            }
            if (!(processData.ProcessDataIn is null))
            {
                // An input with a missing id still goes through the remaining checks, and the id
                // then shows as blank in their messages.
                if (string.IsNullOrEmpty(processData.ProcessDataIn.Id) || string.IsNullOrWhiteSpace(processData.ProcessDataIn.Id))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_017,
                        Module = path,
                        Message = $"The process data input id is mandatory it must be specified."
                    });
                }
                // A zero length also fails the range check below, so it yields both PD_018 and
                // PD_019.
                if (processData.ProcessDataIn.BitLength == 0)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_018,
                        Module = path,
                        Message = $"The Process DataIn({processData.ProcessDataIn.Id}) bit length is not set. The bit length can not be zero."
                    });
                }
                // Example: 256 bits passes and 257 fails.
                if (processData.ProcessDataIn.BitLength < 1 || processData.ProcessDataIn.BitLength > 256)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_019,
                        Module = path,
                        Message = $"The process data input ({processData.ProcessDataIn.Id}) bit length is out of range. The allowed value range is 1..256."
                    });
                }
                // The inline Datatype is used unless DatatypeRef is set; in that case the
                // reference is resolved against the datatype collection and takes precedence.
                Datatype_t datatype = processData.ProcessDataIn.Datatype;
                if (!(processData.ProcessDataIn.DatatypeRef is null))
                {
                    // The resolver is given the reference here, while
                    // CheckProcessDataMsequenceType passes it the whole input element.
                    datatype = GenericChecker.ResolveProcessDataDatatype(processData.ProcessDataIn.DatatypeRef, datatypeCollection);
                }
                // Only record datatypes have their length compared with the declared BitLength;
                // other resolved datatypes pass this step without a length check.
                if (!(datatype is null))
                {
                    if (datatype is Record_t)
                    {
                        // Example: a declared 16 bits with a 24-bit record gives PD_020 quoting
                        // both values.
                        if (processData.ProcessDataIn.BitLength != datatype.GetBitLength())
                        {
                            fails.Add(new Issue_t
                            {
                                Id = IssueId.PD_020,
                                Module = path,
                                Message = $"The process data input ({processData.ProcessDataIn.Id}) bit length ({processData.ProcessDataIn.BitLength}) is not equal to the record's bit length ({datatype.GetBitLength()}). The two bit length must be equal."
                            });
                        }
                    }
                }
                else
                {
                    // Reached when there is no inline datatype and no reference is set, or when
                    // the reference did not resolve.
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_027,
                        Module = path,
                        Message = $"The process data input's ({processData.ProcessDataIn.Id}) data type is not found."
                    });
                }
                // Only a null Name is reported; an empty string passes.
                if (processData.ProcessDataIn.Name is null)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_021,
                        Module = path,
                        Message = $"The process data input's ({processData.ProcessDataIn.Id}) name is empty. The name is mandatory."
                    });
                }
            }

            // The output definition goes through the same rules as the input, with the same issue
            // ids.
            if (!(processData.ProcessDataOut is null))
            {
                if (string.IsNullOrEmpty(processData.ProcessDataOut.Id) || string.IsNullOrWhiteSpace(processData.ProcessDataOut.Id))
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_017,
                        Module = path,
                        Message = $"The process data output id is mandatory it must be specified."
                    });
                }
                // As for the input, zero bits yields both PD_018 and PD_019.
                if (processData.ProcessDataOut.BitLength == 0)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_018,
                        Module = path,
                        Message = $"The process data output ({processData.ProcessDataOut.Id}) bit length is not set. The bit length can not be zero."
                    });
                }
                if (processData.ProcessDataOut.BitLength < 1 || processData.ProcessDataOut.BitLength > 256)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_019,
                        Module = path,
                        Message = $"The process data output ({processData.ProcessDataOut.Id}) bit length is out of range. The allowed value range is 1..256."
                    });
                }
                Datatype_t datatype = processData.ProcessDataOut.Datatype;
                if (!(processData.ProcessDataOut.DatatypeRef is null))
                {
                    datatype = GenericChecker.ResolveProcessDataDatatype(processData.ProcessDataOut.DatatypeRef, datatypeCollection);
                }
                if (!(datatype is null))
                {
                    if (datatype is Record_t)
                    {
                        // Example: a declared 8 bits against an 8-bit record passes, while a
                        // declared 0 against an 8-bit record adds PD_020 on top of PD_018 and
                        // PD_019.
                        if (processData.ProcessDataOut.BitLength != datatype.GetBitLength())
                        {
                            fails.Add(new Issue_t
                            {
                                Id = IssueId.PD_020,
                                Module = path,
                                Message = $"The process data output ({processData.ProcessDataOut.Id}) bit length ({processData.ProcessDataOut.BitLength}) is not equal to the record's bit length ({datatype.GetBitLength()}). The two bit length must be equal."
                            });
                        }
                    }
                }
                else
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_027,
                        Module = path,
                        Message = $"The process data output's ({processData.ProcessDataOut.Id}) data type is not found."
                    });
                }
                if (processData.ProcessDataOut.Name is null)
                {
                    fails.Add(new Issue_t
                    {
                        Id = IssueId.PD_021,
                        Module = path,
                        Message = $"The process data output's ({processData.ProcessDataOut.Id}) name is empty. The name is mandatory."
                    });
                }
            }

            // The operate-mode rules apply only to wired devices; for every other network type
            // they are skipped.
            if (networkType == NetworkType.Wired)
            {
                // Receives the element path, so mode issues point to the element rather than to
                // the collection.
                fails.AddRange(CheckProcessDataMsequenceType(processData, datatypeCollection, operateModeType, path));
            }
            return fails;
        }
    }
}
