/*
 * Validates the variable section of an IODD device description and returns a list of Issue_t
 * records, each holding an IssueId, a module path that locates the problem and a readable message.
 * Validate is the entry point. It first checks the collection as a whole: emptiness, mandatory
 * standard variables, the count limit, and duplicate indexes and ids. When ISDU is supported it
 * then hands each standard variable to CheckStandardVariable and each device-specific variable to
 * CheckVariable; otherwise it hands only the direct parameter overlay to
 * CheckDirectParameterOverlay. Each method builds a fresh list and only appends to it, so one
 * defect can produce several issues. The static CheckerSettings and the public index range lists
 * are shared by every call and supply the regular expression, length limit, count limit and
 * reserved ranges the checks use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// Contains methods for checking Variables.
    /// </summary>
    public static class VariableChecker
    {
        /// <summary>
        /// The base module's name.
        /// </summary>
        public static String BaseModuleName = "Variables";
        /// <summary>
        /// The checker settings based on checker settings file.
        /// </summary>
        public static CheckerSettings CheckerSettings
        {
            // Read again on every check rather than cached, so assigning a different settings
            // object changes the variable id pattern, the maximum id length and the maximum
            // variable count used by all later calls; the initializer provides a default instance
            // until something replaces it.
            get;
            set;
        } = new CheckerSettings();

        /// <summary>
        /// The ranges reserved for profiles.
        /// </summary>
        public static List<Range_t<UInt16>> ProfileRanges = new List<Range_t<ushort>>()
        {
            new Range_t<UInt16>(48,63),
            new Range_t<UInt16>(16384,20479)
        };

        /// <summary>
        /// The reserved ranges.
        /// </summary>
        public static List<Range_t<UInt16>> ReservedRanges = new List<Range_t<ushort>>()
        {
            new Range_t<UInt16>(0,12),
            new Range_t<UInt16>(16,24),
            new Range_t<UInt16>(27,48),
            new Range_t<UInt16>(255,255),
            new Range_t<UInt16>(20480,65535)
        };

        /// <summary>
        /// The ranges reserved for wireless device indexes.
        /// </summary>
        public static List<Range_t<UInt16>> WirelessReservedRanges = new List<Range_t<ushort>>()
        {
            new Range_t<UInt16>(0,12),
            new Range_t<UInt16>(16,24),
            new Range_t<UInt16>(27,48),
            new Range_t<UInt16>(255,255),
            new Range_t<UInt16>(20736,65535)
        };

        /// <summary>
        /// List which contains variables which can be excluded from data storage attribute.
        /// </summary>
        public static List<String> VariablesExcludedFromDataStorageAttribute = new List<String>()
        {
            "V_DeviceAccessLocks","V_ApplicationSpecificTag","V_OffsetTime"
        };

        /// <summary>
        /// Check the setup of the direct parameter overlay.
        /// </summary>
        /// <param name="directParameterOverlay">The direct parameter overlay.</param>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <param name="isduSupported">is isdu protocol supported.</param>
        /// <returns>Returns the list of issues.</returns>
        public static List<Issue_t> CheckDirectParameterOverlay(SolvoTra.IOLink.IODD.Types.Variable_t directParameterOverlay, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, bool isduSupported = false)
        {
            // Each rule below runs independently of the others and only appends to this list, so a
            // single overlay can collect several issues; nothing is thrown for a failed rule, and
            // the caller receives the list as built.
            List<Issue_t> issues = new List<Issue_t>();

            // The first module path combines the base name with the Id; it is replaced by a longer
            // path that includes 'DirectParameterOverlay' once the Id is known to be non-empty, so
            // a missing Id is reported under this shorter path.
            string module = Classes.Utility.Combine(BaseModuleName, directParameterOverlay.Id);
            if (!String.IsNullOrEmpty(directParameterOverlay.Id))
            {
                module = Classes.Utility.Combine(BaseModuleName, "DirectParameterOverlay", directParameterOverlay.Id);

                try
                {
                    // The pattern is looked up in the settings by PropertyId. If no entry exists,
                    // Find returns null and dereferencing it throws; that, like a pattern the
                    // Regex constructor rejects, ends in the empty catch below, and the Id format
                    // check is then not performed at all.
                    Regex regex = new Regex(CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.VariableIdRegularExpressionPattern)).RegularExpression);
                    // IsMatch succeeds when the pattern matches any part of the Id, so only an
                    // anchored pattern constrains the whole Id; a non-match adds VAR_014 with both
                    // the Id and the pattern text in the message.
                    if (!regex.IsMatch(directParameterOverlay.Id))
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_014,
                            Module = module,
                            Message = string.Format("The direct parameter overlay with the Id: {0} does not matches with the specified regular expression: '{1}'.", directParameterOverlay.Id, regex.ToString())
                        });
                }
                catch
                {
                    //ignore
                }
            }
            else
            {
                // A null or empty Id gives VAR_013, and the regular expression check is skipped
                // because it only runs on a non-empty Id.
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_013,
                    Module = module,
                    Message = string.Format("The id must be specified for the direct parameter.")
                });
            }

            // The dynamic flag needs read access: an overlay marked dynamic but not readable gives
            // VAR_007, whatever its write access is.
            if (directParameterOverlay.Dynamic && !directParameterOverlay.AccessRights.Read)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_007,
                    Module = module,
                    Message = string.Format("The dynamic attribute can be set only if the direct parameter overlay is readable.")
                });
            }

            // The flag for modifying other variables needs write access; a read-only overlay with
            // this flag set gives VAR_008.
            if (directParameterOverlay.ModifiesOtherVariables && !directParameterOverlay.AccessRights.Write)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_008,
                    Module = module,
                    Message = string.Format("The modifies other variables attribute can be set only if the direct parameter overlay is writable.")
                });
            }

            if (directParameterOverlay.ExcludedFromDataStorage)
            {
                // Exclusion from data storage is only allowed when both read and write are
                // granted; a read-only or write-only overlay with the flag set gives VAR_012, and
                // without the flag nothing is checked here.
                if (!directParameterOverlay.AccessRights.Write || !directParameterOverlay.AccessRights.Read)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_012,
                        Module = module,
                        Message = string.Format("Setting the excluded from data storage flag is not permitted for the direct parameter overlay (only for readable-writable parameters).")
                    });
                }
            }
            // A null Name, an empty value or a value of only whitespace all give VAR_004.
            if (directParameterOverlay.Name == null || String.IsNullOrEmpty(directParameterOverlay.Name.Value) || String.IsNullOrWhiteSpace(directParameterOverlay.Name.Value))
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_004,
                    Module = module,
                    Message = string.Format("The name for the direct parameter overlay is not specified.")
                });
            }

            // The text reference check still runs for a non-null Name whose value is blank, so
            // such a name can yield both VAR_004 above and whatever CheckNameTextRef reports.
            if (directParameterOverlay.Name != null)
            {
                issues.AddRange(GenericChecker.CheckNameTextRef(directParameterOverlay.Name, module, "name"));
            }

            // A missing description gives VAR_005; a present one is passed to the shared text
            // reference check instead, so exactly one of the two paths runs.
            if (directParameterOverlay.Description == null)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_005,
                    Module = module,
                    Message = string.Format("The description for the direct parameter overlay is not specified.")
                });
            }
            else
            {
                issues.AddRange(GenericChecker.CheckDescrptionTextRef(directParameterOverlay.Description, module));
            }
            // Validate only calls this method when ISDU is not supported and passes that flag
            // through, so this branch always runs there. Device-specific variables are then
            // rejected outright, and standard variables are limited to the two direct-parameter
            // ids.
            if (!isduSupported)
            {
                // Any device-specific variable at all, even one, gives a single VAR_034.
                if (variableCollection.Variables.Any())
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_034,
                        Module = module,
                        Message = string.Format("Variables can not be defined if ISDU is not supported.")
                    });
                }

                // Ids are compared exactly. Exists stops at the first offending entry, so a list
                // holding V_DirectParameters_1, V_ProductName and V_SystemCommand still gives only
                // one VAR_034 from this check.
                if (variableCollection.StandardVariables.Exists(element => !element.Id.Equals("V_DirectParameters_1") && !element.Id.Equals("V_DirectParameters_2")))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_034,
                        Module = module,
                        Message = string.Format("If ISDU is not supported only the 'V_DirectParameters_1' and 'V_DirectParameters_2' standard variables can be included.")
                    });
                }
            }

            // The inline datatype is the default; a DatatypeRef, when present, replaces it with
            // the collection entry whose Id matches. If no entry matches, Find returns null and
            // VAR_022 is added.
            Datatype_t datatype = directParameterOverlay.Datatype;
            if (directParameterOverlay.DatatypeRef != null)
            {
                datatype = datatypeCollection.Items.Find(x => x.Id.Equals(directParameterOverlay.DatatypeRef.DatatypeId));
                if (datatype == null)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_022,
                        Module = module,
                        Message = string.Format("The referenced data type (datatype id: {0}) is not found in the data type collection.", directParameterOverlay.DatatypeRef.DatatypeId)
                    });
                }
            }

            // The overlay must be a record of 1 to 128 bits: a BitLength of 0 or of 136 gives
            // VAR_033, while 128 passes. Because 'is' is false for null, an unresolved reference
            // reaches the else branch and yields VAR_032 in addition to VAR_022.
            if (datatype is Record_t)
            {
                var datatypeAsRecord = (Record_t)datatype;
                if (datatypeAsRecord.BitLength == 0 || datatypeAsRecord.BitLength > 128)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_033,
                        Module = module,
                        Message = string.Format("The record of the direct parameter overlay cannot be larger than 128 bit.")
                    });
                }
            }
            else
            {
                // A non-record datatype gives VAR_032 but is still validated by its own
                // type-specific checker below, so further issues can follow.
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_032,
                    Module = module,
                    Message = string.Format("The datatype of the direct parameter overlay should be Record type.")
                });
            }

            if (datatype != null)
            {
                // Issues from the type checkers are filed under the overlay's module path with
                // 'datatype' appended.
                string datatypeModule = Classes.Utility.Combine(module, "datatype");
                // The type-specific validator is chosen by runtime type and the first matching
                // branch wins; the array and record validators also receive the collection so they
                // can resolve referenced types. A datatype that matches none of these branches
                // gets no further validation.
                if (datatype is Boolean_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateBooleanType((Boolean_t)datatype, datatypeModule));
                }
                else if (datatype is UInteger_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateUIntegerType((UInteger_t)datatype, datatypeModule));
                }
                else if (datatype is Integer_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateIntegerType((Integer_t)datatype, datatypeModule));
                }
                else if (datatype is Float32_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateFloatType((Float32_t)datatype, datatypeModule));
                }
                else if (datatype is String_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateStringType((String_t)datatype, datatypeModule));
                }
                else if (datatype is OctetString_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateOctetStringType((OctetString_t)datatype, datatypeModule));
                }
                else if (datatype is Array_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateArrayType((Array_t)datatype, datatypeCollection, datatypeModule));
                }
                else if (datatype is Record_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateRecordType((Record_t)datatype, datatypeCollection, datatypeModule));
                }

            }

            // The list is returned as built; Validate appends it to its own result.
            return issues;
        }

        /// <summary>
        /// Checks the standard variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="processDataCollection">The process data collection.</param>
        /// <param name="isProfile">indicates whether variables for development of IODD Profile Device are allowed or not.</param>
        /// <param name="isV113Compilant">Indicates that this variable is used in a device compilant with specification V1.1.3</param>
        /// <returns>The identified issues.</returns>
        public static List<Issue_t> CheckStandardVariable(SolvoTra.IOLink.IODD.Types.StdVariableRef_t variable, IOLinkProcessDataCollection_t processDataCollection, bool isProfile = false, bool isV113Compilant = true)
        {
            // One standard variable reference is checked in independent passes: the data storage
            // flag, the fixed length restriction, the use of the process data variables, the
            // default value, the value lists and the record item references. Its Id decides which
            // of these passes can add issues.
            List<Issue_t> issues = new List<Issue_t>();

            // Issues from this method use the base name combined with the standard variable's Id.
            string module = Classes.Utility.Combine(BaseModuleName, variable.Id);

            var st = IOLink.IODD.StandardDefinitionsParser_t.StandardVariables.Find(item => item.Id == variable.Id);

            if (variable.ExcludedFromDataStorage)
            {
                // The access rights are taken from the underlying Variable that the reference
                // points to, so the exclusion flag is judged against the standard definition's
                // read and write rights.
                if (!variable.Variable.AccessRights.Read || !variable.Variable.AccessRights.Write)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_012,
                        Module = module,
                        Message = string.Format("Setting the excluded from data storage flag is not permitted for the variable (only for readable-writable parameters).")
                    });
                }
            }

            // The restriction may only narrow the standard size: it is compared with FixedLength
            // for strings and octet strings and with Count for arrays. With a standard length of
            // 64, a restriction of 32 passes, 64 gives VAR_020 as redundant and 80 gives VAR_018.
            if (variable.FixedLengthRestriction != null)
            {
                if (variable.Variable.Datatype is String_t)
                {
                    var dt = (String_t)variable.Variable.Datatype;
                    // The restriction is already known to be non-null here, so this lifted
                    // comparison behaves like a plain numeric comparison and the else branch reads
                    // its Value.
                    if (variable.FixedLengthRestriction > dt.FixedLength)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_018,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Octet) is greater than the allowed maximum by the Standard Definition ({1} Octet).", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.FixedLength), NumberFormat.Decimal, true)),
                        });
                    }
                    else if (variable.FixedLengthRestriction.Value == dt.FixedLength)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_020,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Octet) is equal to the default fixed length ({1} Octet), the fixed length restriction definition is redundant.", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.FixedLength), NumberFormat.Decimal, true)),
                        });
                    }
                    // The application-specific tag also has a lower bound of 16 octets, checked
                    // independently of the upper bound: a restriction of 8 against a standard
                    // length of 32 gives only VAR_019, since 8 is neither above nor equal to 32.
                    if (variable.Id.Equals("V_ApplicationSpecificTag"))
                    {
                        uint vstAppSTagMinimumSize = 16; //UOM: byte

                        if (variable.FixedLengthRestriction.Value < vstAppSTagMinimumSize)
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_019,
                                Module = module,
                                Message = string.Format("The defined fixed length restriction ({0} octet) shall be greater or equal to ({1} octet).", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(vstAppSTagMinimumSize, NumberFormat.Decimal, true))
                            });
                        }
                    }
                }
                else if (variable.Variable.Datatype is OctetString_t)
                {
                    // Octet strings follow the same rule as strings, but without an extra lower
                    // bound for any particular Id.
                    var dt = (OctetString_t)variable.Variable.Datatype;
                    if (variable.FixedLengthRestriction > dt.FixedLength)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_018,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Octet) is greater than the allowed maximum by the Standard Definition ({1} Octet).", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.FixedLength), NumberFormat.Decimal, true)),
                        });
                    }
                    else if (variable.FixedLengthRestriction.Value == dt.FixedLength)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_020,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Octet) is equal to the default fixed length ({1} Octet), the fixed length restriction definition is redundant.", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.FixedLength), NumberFormat.Decimal, true)),
                        });
                    }
                }
                else if (variable.Variable.Datatype is Array_t)
                {
                    // Arrays are compared by item count rather than octets, and the messages state
                    // the sizes in items.
                    var dt = (Array_t)variable.Variable.Datatype;
                    if (variable.FixedLengthRestriction > dt.Count)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_018,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Item) is greater than the allowed maximum by the Standard Definition ({1} Item).", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.Count), NumberFormat.Decimal, true)),
                        });
                    }
                    else if (variable.FixedLengthRestriction.Value == dt.Count)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_020,
                            Module = module,
                            Message = string.Format("The defined fixed length restriction ({0} Item) is equal to the default fixed length ({1} Item), the fixed length restriction definition is redundant.", Classes.Utility.FormatNumber(Convert.ToUInt32(variable.FixedLengthRestriction.Value), NumberFormat.Decimal, true), Classes.Utility.FormatNumber(Convert.ToUInt32(dt.Count), NumberFormat.Decimal, true)),
                        });
                    }
                }
                else
                {
                    // A restriction on any other datatype, for example an integer, gives VAR_024
                    // naming the Id and the type information of the datatype.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_024,
                        Module = module,
                        Message = string.Format("The fixed length restriction is set to {0} which is {1}.It shall only be set to standard variables of type string, octet string or array.", variable.Id, variable.Variable.Datatype.GetTypeInfo()),
                    });
                }
            }

            if (variable.Id.Equals("V_ProcessDataInput"))
            {
                // Exists over an empty process data collection is false, so V_ProcessDataInput
                // without any entry that defines ProcessDataIn gives VAR_023.
                if (!processDataCollection.Items.Exists(x => x.ProcessDataIn != null))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_023,
                        Module = module,
                        Message = string.Format("The 'V_ProcessDataInput' shall only be used if there are any process data input defined.")
                    });
                }
            }

            if (variable.Id.Equals("V_ProcessDataOutput"))
            {
                // The same rule applies to V_ProcessDataOutput, checked against ProcessDataOut.
                if (!processDataCollection.Items.Exists(x => x.ProcessDataOut != null))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_023,
                        Module = module,
                        Message = string.Format("The 'V_ProcessDataOutput' shall only be used if there are any process data output defined.")
                    });
                }
            }

            // Default values are only checked for string and unsigned integer standard variables;
            // other datatypes, and null or empty defaults, skip this block.
            if (!String.IsNullOrEmpty(variable.DefaultValue))
            {
                if (variable.Variable.Datatype is String_t)
                {
                    var dt = (String_t)variable.Variable.Datatype;

                    // The effective limit is the fixed length restriction when one is set,
                    // otherwise the standard FixedLength; a restriction of 16 on a 32-octet string
                    // caps the default at 16 octets.
                    int maximumStringLength = variable.FixedLengthRestriction == null ? dt.FixedLength : (int)variable.FixedLengthRestriction.Value;
                    // The length is counted in UTF-8 bytes, not characters: 'Gerät-01' has 8
                    // characters but 9 bytes, so it gives VAR_060 against a limit of 8.
                    int byteSizeOfStringValue = Encoding.UTF8.GetByteCount(variable.DefaultValue);

                    if (byteSizeOfStringValue > maximumStringLength)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_060,
                            Module = module,
                            Message = string.Format("The default value's ({0}) length: {1} octet exceeds the maximum allowed string length {2} octet.", variable.DefaultValue, byteSizeOfStringValue.ToString(), maximumStringLength.ToString())
                        });
                    }
                }
                else if (variable.Variable.Datatype is UInteger_t)
                {
                    var dt = (UInteger_t)variable.Variable.Datatype;
                    // An empty datatype collection is passed, so nothing can be resolved through
                    // it while the unsigned integer default is validated.
                    issues.AddRange(GenericChecker.ValidateDefaultValue(Classes.Utility.Combine(module, "defaultValue"), dt, new DatatypeCollection_t(), variable.DefaultValue));
                }
            }

            // Value lists are only accepted for V_SystemCommand, V_DirectParameters_1 and
            // V_OffsetTime; any other Id carrying at least one of the three lists gets a single
            // VAR_027.
            if (variable.StdSingleValueRefs.Count != 0 || variable.SingleValues.Count != 0 || variable.ValueRanges.Count != 0)
            {
                if (variable.Id.Equals("V_SystemCommand"))
                {
                    // Each single value of V_SystemCommand must parse as a byte: '256', '-1' and
                    // '0x10' all fail TryParse and give VAR_029, one issue for each failing value.
                    foreach (var elem in variable.SingleValues)
                    {
                        byte result;
                        if (!byte.TryParse(elem.Value, out result))
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_029,
                                Module = module,
                                Message = String.Format("The single value has invalid value set: {0}. The default value must be in 0..255.", elem)
                            });
                        }
                    }
                    // System command values in these ranges are reserved. Find returns the first
                    // range that contains the value, so the list order decides which name is
                    // reported: 131 matches the Back-to-box entry before any 131 to 159 range
                    // added below.
                    List<Range_t<byte>> NumericRanges = new List<Range_t<byte>>()
                    {
                        new Range_t<byte>(0,63,"Reserved (0-63)"),
                        new Range_t<byte>(128,128,"Reserved for DeviceReset (128)"),
                        new Range_t<byte>(129,129,"Reserved for ApplicationReset (129)"),
                        new Range_t<byte>(130,130,"Reserved for FactoryReset (130)"),
                        new Range_t<byte>(131,131,"Reserved for Back-to-box (131)"),
                    };
                    // Values 64 to 127 are rejected only for non-profile devices; with isProfile
                    // set they pass unless another range matches.
                    if (!isProfile)
                        NumericRanges.Add(new Range_t<byte>(64, 127, "Reserved for Profiles (64-127)"));

                    // The flag picks either 131 to 159 or 132 to 159 as the final reserved block.
                    // Validate always passes true, so a value of 140 is then reported under
                    // 'Reserved (132-159)', and values 160 to 255 never match any range.
                    if (!isV113Compilant)
                        NumericRanges.Add(new Range_t<byte>(131, 159, "Reserved for 'Back to Box' in the V113Compilant (131-159)"));
                    else
                        NumericRanges.Add(new Range_t<byte>(132, 159, "Reserved (132-159)"));

                    //query duplicated singleValues for VAR_025.
                    var duplicatedSingleValues =
                        variable.SingleValues
                        .GroupBy(x => x.Value)
                        .Where(x => x.Count() > 1).Select(x => x.Key);

                    // Duplicates are found by grouping the raw Value strings, so '5' and '05'
                    // count as different entries even though both parse to 5. The query is
                    // deferred and is evaluated again on each enumeration below.
                    if (duplicatedSingleValues.Any())
                    {
                        // The duplicates are joined into one message: duplicated '5' and '7' build
                        // '5, 7, ', and TrimEnd removes the trailing comma and space, giving a
                        // single VAR_025 for all duplicates.
                        String singleValues = "";
                        foreach (var singleValue in duplicatedSingleValues)
                        {
                            singleValues = singleValues + singleValue + ", ";
                        }

                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_025,
                            Module = module,
                            Message = String.Format("The single value: {0} is defined multiple times.", singleValues.TrimEnd(new char[] { ' ', ',' }))
                        });
                    }

                    // Values that fail to parse were already reported above and are skipped here;
                    // each parsed value that lies in a reserved range gives its own VAR_027, for
                    // example 10 is reported under 'Reserved (0-63)'.
                    foreach (var singleVal in variable.SingleValues)
                    {
                        byte singleValueAsByte;
                        if (byte.TryParse(singleVal.Value, out singleValueAsByte))
                        {
                            // Both bounds are inclusive, so a single-value range such as 128 to
                            // 128 matches exactly one number.
                            var numericRange = NumericRanges.Find(x => singleValueAsByte >= x.Minimum && singleValueAsByte <= x.Maximum);
                            if (numericRange != null)
                            {
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.VAR_027,
                                    Module = module,
                                    Message = String.Format("The single value has invalid value set: {0}. It is in the range: {1}.", Classes.Utility.FormatNumber(singleValueAsByte, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true), numericRange.Name)
                                });
                            }
                        }
                    }
                }
                else if (variable.Id.Equals("V_DirectParameters_1"))
                {
                    // For V_DirectParameters_1 the values checked come from the single values of
                    // the first standard record item reference only; later references are not
                    // examined by this branch, and an empty reference list yields no values at
                    // all.
                    foreach (var elem in variable.StdRecordItemRefs.Take(1).SelectMany(x => x.SingleValues))
                    {
                        byte result;
                        if (!byte.TryParse(elem.Value, out result))
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_029,
                                Module = module,
                                Message = String.Format("The single value has invalid value set: {0}. The default value must be in 0..255.", Classes.Utility.FormatNumber((byte)result, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                            });
                        }
                    }

                    // The same reserved table is used as for V_SystemCommand; only the label of
                    // the 131 to 159 block differs when the V1.1.3 flag is false.
                    List<Range_t<byte>> NumericRanges = new List<Range_t<byte>>()
                    {
                        new Range_t<byte>(0,63,"Reserved (0-63)"),
                        new Range_t<byte>(128,128,"Reserved for DeviceReset (128)"),
                        new Range_t<byte>(129,129,"Reserved for ApplicationReset (129)"),
                        new Range_t<byte>(130,130,"Reserved for FactoryReset (130)"),
                        new Range_t<byte>(131,131,"Reserved for Back-to-box (131)"),
                    };
                    if (!isProfile)
                        NumericRanges.Add(new Range_t<byte>(64, 127, "Reserved for Profiles (64-127)"));

                    if (!isV113Compilant)
                        NumericRanges.Add(new Range_t<byte>(131, 159, "Reserved range (131-159)"));
                    else
                        NumericRanges.Add(new Range_t<byte>(132, 159, "Reserved (132-159)"));

                    //query duplicated singleValues for VAR_025.
                    var duplicatedSingleValues =
                        variable.StdRecordItemRefs.Take(1).SelectMany(x => x.SingleValues)
                        .GroupBy(x => x.Value)
                        .Where(x => x.Count() > 1).Select(x => x.Key);

                    // String.Join produces the list directly, for example '5, 7', so no trailing
                    // separator has to be trimmed.
                    if (duplicatedSingleValues.Any())
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_025,
                            Module = module,
                            Message = String.Format("The single value: {0} is defined multiple times.", String.Join(", ", duplicatedSingleValues))
                        });
                    }

                    //check if the single values are in the ranges
                    foreach (var singleVal in variable.StdRecordItemRefs.Take(1).SelectMany(x => x.SingleValues))
                    {
                        byte singleValueAsByte;
                        if (byte.TryParse(singleVal.Value, out singleValueAsByte))
                        {
                            var numericRange = NumericRanges.Find(x => singleValueAsByte >= x.Minimum && singleValueAsByte <= x.Maximum);
                            if (numericRange != null)
                            {
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.VAR_027,
                                    Module = module,
                                    Message = String.Format("The single value has invalid value set: {0}. It is in the range: {1}.", Classes.Utility.FormatNumber(singleValueAsByte, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true), numericRange.Name)
                                });
                            }
                        }
                    }
                }
                else if (variable.Id.Equals("V_OffsetTime"))
                {
                    // V_OffsetTime single values are only checked for byte parsing and duplicates;
                    // no reserved ranges apply to them.
                    foreach (var elem in variable.SingleValues)
                    {
                        byte result;
                        if (!byte.TryParse(elem.Value, out result))
                        {
                            // Unlike V_SystemCommand, a value that does not parse as a byte is
                            // reported here as VAR_027, with the raw text in the message.
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_027,
                                Module = module,
                                Message = String.Format("The single value: {0} can not be converted to an unsigned integer 8bit.", elem.Value)
                            });
                        }
                        else if (result > 255)
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_029,
                                Module = module,
                                Message = String.Format("The single value has invalid value set: {0}. The default value must be in 0..255.", Classes.Utility.FormatNumber((byte)result, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                            });
                        }
                    }

                    //query duplicated singleValues for VAR_025.
                    var duplicatedSingleValues =
                        variable.SingleValues
                        .GroupBy(x => x.Value)
                        .Where(x => x.Count() > 1).Select(x => x.Key);

                    // As above, all duplicated strings are collected into one VAR_025 message, for
                    // example '3, 9'.
                    if (duplicatedSingleValues.Any())
                    {
                        var singleValues = "";
                        foreach (var singleValue in duplicatedSingleValues.Select(x => x))
                        {
                            singleValues = singleValues + singleValue + ", ";
                        }
                        singleValues = singleValues.TrimEnd(new char[] { ' ', ',' });
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_025,
                            Module = module,
                            Message = String.Format("The single value: {0} is/are defined multiple times.", singleValues)
                        });
                        singleValues = "";
                    }
                }
                else
                {
                    // Any other standard variable carrying value lists lands here and gets one
                    // VAR_027, however many entries it has.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_027,
                        Module = module,
                        Message = String.Format("StdSingleValueRef, SingleValue, ValueRange can only be set for the variables: 'V_SystemCommand' and 'V_OffsetTime'.")
                    });
                }
            }

            // Standard record item references are only allowed for V_DirectParameters_1 and
            // V_DeviceAccessLocks; any other Id gets one VAR_027. The per-reference loop further
            // down runs for every Id.
            if (variable.StdRecordItemRefs.Count > 0)
            {
                if (variable.Id.Equals("V_DirectParameters_1"))
                {
                    //check if there is a RecordItemRef element with the subindex '16'
                    if (variable.DefaultValue != null)
                    {
                        // V_DirectParameters_1 must reference subindex 16 only; whether one or
                        // several references use another subindex, Exists yields a single VAR_030.
                        if (variable.StdRecordItemRefs.Exists(x => x.Subindex != 16))
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_030,
                                Module = module,
                                Message = String.Format("The 'V_DirectParameters_1' can only have references with the subindex 16.")
                            });
                        }

                        // Each standard single value reference must parse as a byte and be one of
                        // 128, 129, 130 or 131: '132' gives VAR_027 and 'abc' gives VAR_029, one
                        // issue for each offending reference.
                        foreach (var singleValue in variable.StdSingleValueRefs)
                        {
                            byte singleValueAsByte;
                            if (byte.TryParse(singleValue.Value, out singleValueAsByte))
                            {
                                if (!(singleValueAsByte == 128 || singleValueAsByte == 129 || singleValueAsByte == 130 || singleValueAsByte == 131))
                                {
                                    issues.Add(new Issue_t()
                                    {
                                        Id = IssueId.VAR_027,
                                        Module = module,
                                        Message = String.Format("The 'V_DirectParameters_1' can only have the following single value references: 128, 129, 130, 131.")
                                    });
                                }
                            }
                            else
                            {
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.VAR_029,
                                    Module = module,
                                    Message = String.Format("The single value has invalid value set: {0}. The default value must be in 0..255.", Classes.Utility.FormatNumber((byte)singleValueAsByte, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                                });
                            }
                        }

                        // This reserved table is applied to the variable's own single values, not
                        // to those of the record item references checked earlier.
                        List<Range_t<byte>> NumericRanges = new List<Range_t<byte>>()
                        {
                            new Range_t<byte>(0,63,"Reserved (0-63)"),
                            new Range_t<byte>(128,128,"Reserved for DeviceReset (128)"),
                            new Range_t<byte>(129,129,"Reserved for ApplicationReset (129)"),
                            new Range_t<byte>(130,130,"Reserved for FactoryReset (130)"),
                            new Range_t<byte>(131,131,"Reserved for Back-to-box (131)"),
                        };
                        if (!isProfile)
                            NumericRanges.Add(new Range_t<byte>(64, 127, "Reserved for Profiles (64-127)"));

                        if (!isV113Compilant)
                            NumericRanges.Add(new Range_t<byte>(131, 159, "Reserved for 'Back to Box' in the V113Compilant (131-159)"));
                        else
                            NumericRanges.Add(new Range_t<byte>(132, 159, "Reserved (132-159)"));

                        //check if the single values are in the ranges
                        foreach (var singleVal in variable.SingleValues)
                        {
                            byte singleValueAsByte;
                            if (byte.TryParse(singleVal.Value, out singleValueAsByte))
                            {
                                var numericRange = NumericRanges.Find(x => singleValueAsByte >= x.Minimum && singleValueAsByte <= x.Maximum);
                                if (numericRange != null)
                                {
                                    issues.Add(new Issue_t()
                                    {
                                        Id = IssueId.VAR_027,
                                        Module = module,
                                        Message = String.Format("The single value has invalid value set: {0}. It is in the range: {1}.", Classes.Utility.FormatNumber(singleValueAsByte, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true), numericRange.Name)
                                    });
                                }
                            }
                        }

                        byte defaultValueAsByte;
                        // The default must parse as a byte and appear in one of the two value
                        // lists. Membership is tested on the parsed number's decimal text, so
                        // '0130' parses to 130 and matches a single value '130', but not one
                        // written as '0130'.
                        if (byte.TryParse(variable.DefaultValue, out defaultValueAsByte))
                        {
                            if (!variable.StdSingleValueRefs.Exists(x => x.Value.Equals(defaultValueAsByte.ToString())) && !variable.SingleValues.Exists(x => x.Value.Equals(defaultValueAsByte.ToString())))
                            {

                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.VAR_031,
                                    Module = module,
                                    Message = String.Format("The default value has invalid value set: {0}. The value has to be in the single values or the standard single value references.", Classes.Utility.FormatNumber(defaultValueAsByte, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                                });
                            }
                        }
                        else
                        {
                            // A default that does not parse as a byte, such as '300', gives
                            // VAR_031 with the raw text.
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_031,
                                Module = module,
                                Message = String.Format("The default value has invalid value set: {0}. The default value must be in 0..255.", variable.DefaultValue)
                            });
                        }
                    }
                    else
                    {
                        // Without a default value none of the subindex, value or default checks
                        // above run; only this VAR_031 is reported for them.
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_031,
                            Module = module,
                            Message = String.Format("The default value must be set.")
                        });
                    }
                }
                else if (variable.Id.Equals("V_DeviceAccessLocks"))
                {
                    // Device access lock references may only use subindexes 1 to 4; all offenders
                    // are collected and named in a single VAR_027.
                    var ispItemRef = variable.StdRecordItemRefs.FindAll(x => x.Subindex < 1 || x.Subindex > 4);
                    if (ispItemRef.Count > 0)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_027,
                            Module = module,
                            Message = String.Format("The standard record item references an invalid subindex: {0}.", String.Join(", ", ispItemRef))
                        });
                    }

                    // A reference with a null default value gives one VAR_027, and the content
                    // check in the else branch is then skipped, so Equals is never called on a
                    // null default.
                    if (variable.StdRecordItemRefs.Find(x => x.DefaultValue == null) != null)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_027,
                            Module = module,
                            Message = String.Format("An standard record item reference has an invalid DefaultValue set. It cannot be empty."),
                        });
                    }
                    else
                    {
                        // Defaults are compared exactly and case-sensitively against '0', '1',
                        // 'true' and 'false': 'True' or '2' gives VAR_027, once for the whole
                        // list.
                        if (variable.StdRecordItemRefs.Exists(x => !x.DefaultValue.Equals("0") && !x.DefaultValue.Equals("1") && !x.DefaultValue.Equals("true") && !x.DefaultValue.Equals("false")))
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_027,
                                Module = module,
                                Message = String.Format("An StdSingleValueRef has an invalid DefaultValue set. It should be either '0, false, 1, true'.")
                            });
                        }
                    }

                    // Value lists at the variable level are not allowed for V_DeviceAccessLocks;
                    // any one of them gives a single VAR_027.
                    if (variable.StdSingleValueRefs.Any() || variable.SingleValues.Any() || variable.ValueRanges.Any())
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_027,
                            Module = module,
                            Message = String.Format("The SingleValue, ValueRange, StdSingleValueRef attributes are not allowed in the 'V_DeviceAccesLocks'.")
                        });
                    }
                }
                else
                {
                    // Any Id other than the two allowed ones gets one VAR_027 naming that Id.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_027,
                        Module = module,
                        Message = String.Format("The standard record item attribute is set to: {0}. It is only allowed to the 'V_DirectParameters_1' and the 'V_DeviceAccessLocks'.", variable.Id)
                    });
                }


                // These per-reference checks run for every Id that has record item references,
                // after the Id-specific checks above.
                foreach (var stdRecordItemRef in variable.StdRecordItemRefs)
                {
                    // A reference without single values, standard single value references or value
                    // ranges gives VAR_026, one issue for each such reference.
                    if (stdRecordItemRef.SingleValues.Count() == 0 && stdRecordItemRef.StdSingleValueRefs.Count() == 0 && stdRecordItemRef.ValueRanges.Count() == 0)
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_026,
                            Module = module,
                            Message = String.Format("A record item with no additional information is set. Record items should always have at least one of the optional attributes set.")
                        });
                    }

                    //recordItems statics can only exist for the 'V_DirectParameters_1'. 
                    if (!variable.Id.Equals("V_DirectParameters_1"))
                    {
                        // For every Id except V_DirectParameters_1, a reference that carries any
                        // of the three lists gives VAR_027.
                        if (stdRecordItemRef.SingleValues.Any() || stdRecordItemRef.StdSingleValueRefs.Any() || stdRecordItemRef.ValueRanges.Any())
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_027,
                                Module = module,
                                Message = String.Format("The attributes: StdSingleValueRef, SingleValue, ValueRange; are only applicable to the standard variable V_DirectParameters_1.")
                            });
                        }
                    }

                    //recordItemRefSubindexes should be unique
                    if (variable.StdRecordItemRefs.FindAll(o => (stdRecordItemRef != o) && (o.Subindex == stdRecordItemRef.Subindex)).Count > 0)
                    {
                        // Each reference is compared with every other entry, so a shared subindex
                        // is reported once per entry involved: two references with subindex 16
                        // give two VAR_025 issues, three give three. These issues use the base
                        // module name rather than the variable's path.
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_025,
                            Module = BaseModuleName,
                            Message = String.Format("There are multiple recordItemRefs with the same Subindex. Subindexes should be unique in all recordItemRefs in a StdVariableRef.")
                        });
                    }
                }
            }
            // Returns the issues from all passes; Validate appends them to its own list.
            return issues;
        }

        /// <summary>
        /// Checks the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <param name="isProfile">if set to <c>true</c> [is profile].</param>
        /// <param name="isWireless">if set to <c>true</c> [is wireless].</param>
        /// <returns>The identified issues.</returns>
        public static List<Issue_t> CheckVariable(SolvoTra.IOLink.IODD.Types.Variable_t variable, SolvoTra.IOLink.IODD.Types.DatatypeCollection_t datatypeCollection, bool isProfile = false, bool isWireless = false)
        {
            // A device-specific variable is checked for its attribute flags, Id format and length,
            // index ranges, name and description, and then its datatype and default values,
            // including the defaults of individual record items.
            List<Issue_t> issues = new List<Issue_t>();

            // The module path shows the index in hex and decimal, for example index 64 gives '0x40
            // (64)', and the Id is appended in parentheses when present, so issues stay traceable
            // even without an Id.
            string module = Classes.Utility.Combine(BaseModuleName, String.Format("0x{0} ({1})", variable.Index.ToString("X"), variable.Index.ToString()));

            if (!String.IsNullOrEmpty(variable.Id))
            {
                module += String.Format("({0})", variable.Id);
            }
            // As for the overlay, the dynamic flag requires read access (VAR_007) and the flag for
            // modifying other variables requires write access (VAR_008).
            if (variable.Dynamic && !variable.AccessRights.Read)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_007,
                    Module = module,
                    Message = string.Format("The dynamic attribute can be set only if the variable is readable.")
                });
            }

            if (variable.ModifiesOtherVariables && !variable.AccessRights.Write)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_008,
                    Module = module,
                    Message = string.Format("The modifies other variables attribute can be set only if the variable is writable.")
                });
            }

            if (variable.ExcludedFromDataStorage)
            {
                // For device variables, an exclusion flag without both read and write access is
                // reported as VAR_009, not as the VAR_012 used for overlays and standard
                // variables.
                if (!variable.AccessRights.Write || !variable.AccessRights.Read)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_009,
                        Module = module,
                        Message = string.Format("The excluded from data storage attribute can be set only if the variable is readable and writable.")
                    });
                }
            }

            if (!String.IsNullOrEmpty(variable.Id))
            {
                try
                {
                    // As in the overlay check, a missing settings entry or an invalid pattern
                    // throws into the empty catch, and then the Id is not matched at all.
                    Regex regex = new Regex(CheckerSettings.RegularExpressions.SetRegex.Find(x => x.PropertyId.Equals(PropertyId.VariableIdRegularExpressionPattern)).RegularExpression);
                    if (!regex.IsMatch(variable.Id))
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_014,
                            Module = module,
                            Message = string.Format("The specified variable Id: {0} does not matches with the specified regular expression: '{1}'.", variable.Id, regex.ToString())
                        });
                }
                catch
                {
                    //ignore
                }

                // The Id length limit comes from the settings and counts UTF-16 characters: with a
                // maximum of 64, a 70-character Id gives VAR_015.
                MaximumValueProperty_t idLengthMaximum = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumVariableIdLength));
                if (variable.Id.Length > idLengthMaximum.MaximumValue)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_015,
                        Module = module,
                        Message = string.Format("The length of the variable id ({0}) exceeds the maximum allowed ({1} character).", variable.Id, idLengthMaximum.MaximumValue.ToString())
                    });
                }
            }
            else
            {
                // A missing Id gives VAR_013, and the index in the message is formatted in the
                // number format of the user settings.
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_013,
                    Module = module,
                    Message = string.Format("The id must be specified for the variable in the index: {0}.", Classes.Utility.FormatNumber(variable.Index, ApplicationSettings_t.GetInstance().UserSettings.NumberFormat, true))
                });
            }

            if (!isWireless)
            {
                // The ranges are inclusive: 0 to 12, 16 to 24, 27 to 48, 255 and 20480 to 65535.
                // Index 12 gives VAR_016 while 13 passes, and the message lists every reserved
                // range.
                if (ReservedRanges.Exists(x => (x.Minimum <= variable.Index) && (variable.Index <= x.Maximum)))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_016,
                        Module = module,
                        Message = string.Format("The variable is defined in a reserved index range. ({0})", string.Join(", ", ReservedRanges.Select(o => o.ToString())))
                    });
                }
            }
            else
            {
                // The wireless list differs only in its top range, which starts at 20736, so
                // wireless devices may also use indexes 20480 to 20735.
                if (WirelessReservedRanges.Exists(x => (x.Minimum <= variable.Index) && (variable.Index <= x.Maximum)))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_016,
                        Module = module,
                        Message = string.Format("The variable is defined in a reserved index range. ({0})", string.Join(", ", WirelessReservedRanges.Select(o => o.ToString())))
                    });
                }
            }

            if (!isProfile)
            {
                // Non-profile devices may not use 48 to 63 or 16384 to 20479. Index 48 also lies
                // in the reserved range 27 to 48, so a wired non-profile variable at 48 gets both
                // VAR_016 and VAR_006.
                if (ProfileRanges.Exists(x => (x.Minimum <= variable.Index) && (variable.Index <= x.Maximum)))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_006,
                        Module = module,
                        Message = string.Format("The variable is defined in a reserved index range for profiles. ({0})", string.Join(", ", ProfileRanges.Select(o => o.ToString())))
                    });
                }
            }

            // A null Name, an empty value or a value of only whitespace give VAR_004, and a
            // non-null Name is still passed to the text reference check below.
            if (variable.Name == null || String.IsNullOrEmpty(variable.Name.Value) || String.IsNullOrWhiteSpace(variable.Name.Value))
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_004,
                    Module = module,
                    Message = string.Format("The name for the variable is not specified.")
                });
            }

            if (variable.Name != null)
            {
                issues.AddRange(GenericChecker.CheckNameTextRef(variable.Name, module, "name"));
            }

            // A missing description gives VAR_005; a present one is checked as a text reference
            // instead.
            if (variable.Description == null)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_005,
                    Module = module,
                    Message = string.Format("The description for the variable is not specified.")
                });
            }
            else
            {
                issues.AddRange(GenericChecker.CheckDescrptionTextRef(variable.Description, module));
            }

            // The inline datatype is used unless a DatatypeRef is present; resolving the reference
            // is left to GenericChecker.ResolveProcessDataDatatype, and a null result gives
            // VAR_022.
            Datatype_t datatype = variable.Datatype;
            if (variable.DatatypeRef != null)
            {
                //check if the variable was derived correctly.
                datatype = GenericChecker.ResolveProcessDataDatatype(variable.DatatypeRef, datatypeCollection);

                if (datatype == null)
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_022,
                        Module = module,
                        Message = string.Format("The referenced data type (datatype id: {0}) is not found in the data type collection.", variable.DatatypeRef.DatatypeId)
                    });
                }
            }
            // When no datatype could be obtained, all type, record item and default value checks
            // below are skipped.
            if (datatype != null)
            {
                string datatypeModule = Classes.Utility.Combine(module, "datatype");
                if (datatype is Boolean_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateBooleanType((Boolean_t)datatype, datatypeModule));
                }
                else if (datatype is UInteger_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateUIntegerType((UInteger_t)datatype, datatypeModule));
                }
                else if (datatype is Integer_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateIntegerType((Integer_t)datatype, datatypeModule));
                }
                else if (datatype is Float32_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateFloatType((Float32_t)datatype, datatypeModule));
                }
                else if (datatype is String_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateStringType((String_t)datatype, datatypeModule));
                }
                else if (datatype is OctetString_t)
                {
                    issues.AddRange(DatatypeChecker.ValidateOctetStringType((OctetString_t)datatype, datatypeModule));
                }
                else if (datatype is Array_t)
                {
                    // The null check on AccessRights guards only this write-only test; an array
                    // variable that is write-only gives VAR_058 before the array itself is
                    // validated.
                    if (variable.AccessRights != null)
                        if (variable.AccessRights.WriteOnly)
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_058,
                                Module = module,
                                Message = string.Format("For array data type the write-only access right is not permitted.")
                            });
                        }
                    issues.AddRange(DatatypeChecker.ValidateArrayType((Array_t)datatype, datatypeCollection, datatypeModule));
                }
                else if (datatype is Record_t)
                {
                    // Record variables follow the same write-only rule, with a message that names
                    // the record type.
                    if (variable.AccessRights != null)
                        if (variable.AccessRights.WriteOnly)
                        {
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.VAR_058,
                                Module = module,
                                Message = string.Format("For record data type the write-only access right is not permitted.")
                            });
                        }
                    issues.AddRange(DatatypeChecker.ValidateRecordType((Record_t)datatype, datatypeCollection, datatypeModule));

                    // Record item infos carry default values for individual subindexes of the
                    // record; each is checked against the datatype of the matching record item.
                    if (variable.RecordItemInfos != null && variable.RecordItemInfos.Any())
                    {
                        foreach (var item in variable.RecordItemInfos)
                        {
                            if (item != null)
                            {
                                // Infos are matched to record items by Subindex; an info whose
                                // subindex has no record item, or a null info, is skipped without
                                // an issue.
                                SolvoTra.IOLink.IODD.Types.RecordItem_t recordItem = ((Record_t)datatype).RecordItems.Find(x => x.Subindex.Equals(item.Subindex));
                                if (recordItem != null)
                                {
                                    if (item.DefaultValue != null)
                                    {
                                        SimpleDatatype_t recordItemDatatype = null;
                                        // A record item's type comes from its DatatypeRef when
                                        // present, otherwise from its inline SimpleDatatype; a
                                        // resolved type that is not a SimpleDatatype_t leaves the
                                        // type null, and the default is then not validated.
                                        if (recordItem.DatatypeRef != null)
                                        {
                                            //resolving the datatype.
                                            Datatype_t resolvedRecordItemDatatype = GenericChecker.ResolveProcessDataDatatype(recordItem.DatatypeRef, datatypeCollection);

                                            if (resolvedRecordItemDatatype != null)
                                            {
                                                if (resolvedRecordItemDatatype is SimpleDatatype_t)
                                                    recordItemDatatype = (SimpleDatatype_t)resolvedRecordItemDatatype;
                                            }
                                        }
                                        else
                                        {
                                            recordItemDatatype = recordItem.SimpleDatatype;
                                        }

                                        // Issues are filed under a path naming the subindex, for
                                        // example 'Subindex: 3', followed by 'defaultValue'.
                                        if (recordItemDatatype != null)
                                            issues.AddRange(GenericChecker.ValidateDefaultValue(Classes.Utility.Combine(module, "Record", string.Format("Subindex: {0}", item.Subindex), "defaultValue"), recordItemDatatype, datatypeCollection, item.DefaultValue));
                                    }
                                }
                            }
                        }
                    }
                }
                // The variable's own default value is validated against the whole resolved
                // datatype, after the type-specific checks and only when a datatype was obtained.
                if (variable.DefaultValue != null)
                {
                    issues.AddRange(GenericChecker.ValidateDefaultValue(Classes.Utility.Combine(module, "defaultValue"), datatype, datatypeCollection, variable.DefaultValue));
                }
            }

            // The list holds the issues from every check above; Validate appends it to the
            // collection-wide result.
            return issues;
        }

        /// <summary>
        /// Validates the variable's details and modules.
        /// </summary>
        /// <param name="variableCollection">The variable collection.</param>
        /// <param name="datatypeCollection">The datatype collection.</param>
        /// <param name="processDataCollection">The process data collection.</param>
        /// <param name="features">the device features.</param>
        /// <param name="isProfile">indicates whether variables for development of IODD Profile Device are allowed or not.</param>
        /// <param name="isIsduSupported">indicates whether isdu is supported.</param>
        /// <param name="isWireless">indicates whether the device is a wireless device</param>
        /// <param name="isV113Device">if the IODD is a v113 device.</param>
        /// <returns>
        /// The identify issues.
        /// </returns>
        public static List<Issue_t> Validate(SolvoTra.IOLink.IODD.Types.VariableCollection_t variableCollection, SolvoTra.IOLink.IODD.Types.DatatypeCollection_t datatypeCollection, IOLinkProcessDataCollection_t processDataCollection, Features_t features, bool isProfile = false, bool isIsduSupported = true, bool isWireless = false, bool isV113Device = false)
        {
            // Collection-wide rules run first and every rule runs regardless of earlier results;
            // the per-variable checks follow at the end and append to the same list.
            List<Issue_t> issues = new List<Issue_t>();

            string module = BaseModuleName;

            // An empty collection means no device-specific and no standard variables; it gives
            // VAR_010, and the mandatory-variable checks below then add their own issues too.
            if (variableCollection.Variables.Count == 0 && variableCollection.StandardVariables.Count == 0)
            {
                issues.Add(new Issue_t()
                {
                    Id = IssueId.VAR_010,
                    Module = module,
                    Message = "The variable collection is empty."
                });
            }

            // Outside V1.1.3 devices both direct-parameter variables are required. They are
            // identified by Variable.Index 0 and 1, not by Id, and missing either or both gives a
            // single VAR_011.
            if (!isV113Device)
            {
                //There should be always V_DirectParameters_1 and V_DirectParameters_2 defined in the ProcessDataVariableCollection_t
                if (!variableCollection.StandardVariables.Exists(x => x.Variable.Index == 0) || !variableCollection.StandardVariables.Exists(x => x.Variable.Index == 1))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_011,
                        Module = module,
                        Message = "The variable 'V_DirectParameters_1' and 'V_DirectParameters_2' must be always included / added."
                    });
                }
            }
            else
            {
                // V1.1.3 devices only require the standard variable at index 0.
                if (!variableCollection.StandardVariables.Exists(x => x.Variable.Index == 0))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_011,
                        Module = module,
                        Message = "The variable 'V_DirectParameters_1' must be always included / added."
                    });
                }
                if (isIsduSupported)
                {
                    // With ISDU on a V1.1.3 device, a standard variable at index 1 gives VAR_059,
                    // which only recommends against it.
                    if (variableCollection.StandardVariables.Exists(x => x.Variable.Index == 1))
                    {
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.VAR_059,
                            Module = module,
                            Message = "It is recommended not to use the variable 'V_DirectParameters_2'."
                        });
                    }
                }
            }
            if (!isIsduSupported)
            {
                // Without ISDU, any device-specific variable, or a standard variable at an index
                // above 1, gives a single VAR_017.
                if (variableCollection.Variables.Count > 0 || variableCollection.StandardVariables.Exists(x => x.Variable.Index > 1))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_017,
                        Module = module,
                        Message = "Only the variables 'V_DirectParameters_1' and 'V_DirectParameters_2' can be added if ISDU is not supported."
                    });
                }
            }
            else
            {
                // With ISDU, V_ProductName and V_SystemCommand must both be present, matched by
                // exact Id; each one missing gives its own issue, VAR_021 or VAR_062.
                if (!variableCollection.StandardVariables.Exists(x => x.Id.Equals("V_ProductName")))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_021,
                        Module = module,
                        Message = "The parameter 'V_ProductName' is mandatory if ISDU is supported."
                    });
                }
                if (!variableCollection.StandardVariables.Exists(x => x.Id.Equals("V_SystemCommand")))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.VAR_062,
                        Module = module,
                        Message = "The parameter 'V_SystemCommand' is mandatory if ISDU is supported."
                    });
                }
            }

            // The limit comes from the settings and is compared with device-specific and standard
            // variables together: with a maximum of 100, 90 variables plus 15 standard variables
            // give VAR_002.
            MaximumValueProperty_t NrOfVariablesRule = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfVariables));
            if (variableCollection.Variables.Count + variableCollection.StandardVariables.Count > NrOfVariablesRule.MaximumValue)
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.VAR_002, module, String.Format("The number of defined variables ({0}) exceeds the allowed maximum ({1}).", variableCollection.Variables.Count.ToString(), NrOfVariablesRule.MaximumValue.ToString())));
            }

            //Query the variables with same index.
            var duplicatedIndexs =
                        variableCollection.Variables
                        .GroupBy(o => o.Index)
                        .Where(x => x.Count() > 1).Select(x => x.Key);

            // One VAR_001 is added per duplicated index, not per copy. The index appears as four
            // hex digits and in decimal, so 20 is shown as '0x0014 (20)'. Standard variables are
            // not part of this grouping.
            foreach (ushort index in duplicatedIndexs)
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.VAR_001, module, String.Format("The index: 0x{0} ({1}) is defined more than once.", index.ToString("X4"), index.ToString())));
            }

            //Query the variables with same id.
            var duplicatedIds =
                        variableCollection.Variables
                        .GroupBy(o => o.Id)
                        .Where(x => x.Count() > 1).Select(x => x.Key);

            // Ids are grouped exactly and case-sensitively, and each duplicated Id gives one
            // VAR_003; as with indexes, only device-specific variables are compared.
            foreach (string id in duplicatedIds)
            {
                issues.Add(IssueFactory_t.CreateIssue(IssueId.VAR_003, module, String.Format("The id: {0} is defined more than once.", id)));
            }

            if (isIsduSupported)
            {
                foreach (StdVariableRef_t variable in variableCollection.StandardVariables)
                {
                    // The V1.1.3 flag of CheckStandardVariable is always passed as true here,
                    // independent of isV113Device, so its reserved system command range is 132 to
                    // 159.
                    issues.AddRange(CheckStandardVariable(variable, processDataCollection, isProfile, true));
                }

                foreach (Variable_t variable in variableCollection.Variables)
                {
                    // Each device-specific variable is checked with the profile and wireless
                    // flags, which select the index ranges it may use.
                    issues.AddRange(CheckVariable(variable, datatypeCollection, isProfile, isWireless));
                }
            }
            else if (variableCollection.DirectParameterOverlay != null)
            {
                // The overlay is checked only when ISDU is not supported and an overlay exists;
                // isIsduSupported is false on this path, so the overlay check also applies its
                // no-ISDU rules to the whole collection.
                issues.AddRange(CheckDirectParameterOverlay(variableCollection.DirectParameterOverlay, variableCollection, datatypeCollection, isIsduSupported));
            }

            // The combined issues of the collection-wide and per-variable checks are returned in
            // the order they were found.
            return issues;
        }
    }
}
