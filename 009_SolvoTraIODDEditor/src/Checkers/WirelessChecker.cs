/*
 * Checks an IODD's wireless parameter definitions and returns the problems it finds as a list of
 * Issue_t entries instead of throwing. Validate is the entry point. It reads the physical layer
 * flags of the wireless profile to decide whether the low-power and bridge parameters must exist
 * or must be absent, and it checks that every index in MandatoryParameters is defined. It also
 * flags the reserved index 0x5006, then passes each wireless variable it finds to a dedicated
 * Validate* method. Each of those methods checks access rights first, then resolves the variable's
 * datatype and compares its kind, bit length and items against fixed expectations, tagging all of
 * its findings with a single issue id.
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
    /// Holds no per-call state: each Validate call builds and returns a new issue list, and the
    /// static tables below are only read.
    /// </summary>
    public static class WirelessChecker
    {
        /// <summary>
        /// Index, display name and issue id for each parameter that every wireless device must
        /// define. Validate raises the listed id when the index appears in neither Variables nor
        /// StandardVariables, so the order of this list is the order of those issues. For example,
        /// an IODD without 0x5007 yields WIR_020 with the name 'WCycleTime'.
        /// </summary>
        public static List<Tuple<ushort, string, IssueId>> MandatoryParameters = new List<Tuple<ushort, string, IssueId>>()
        {
          new Tuple<ushort, string, IssueId>(0x0002, "System Command", IssueId.WIR_013),
          new Tuple<ushort, string, IssueId>(0x0015, "Serial Number", IssueId.WIR_014),
          new Tuple<ushort, string, IssueId>(0x5000,"WDeviceMode", IssueId.WIR_015 ),
          new Tuple<ushort, string, IssueId>(0x5001,"WirelessSystemMgmt",IssueId.WIR_016),
          new Tuple<ushort, string, IssueId>(0x5002,"WirelessSystemCfg",IssueId.WIR_017),
          new Tuple<ushort, string, IssueId>(0x5005,"WRadioInfo",IssueId.WIR_018),
          new Tuple<ushort, string, IssueId>(0x5007,"WCycleTime",IssueId.WIR_020),
        };

        /// <summary>
        /// Index and name used in the low-power presence test and its messages; Item1 equals the
        /// literal 0x5003 that Validate passes to GetVariable, so changing only one of them splits
        /// the presence test from the lookup.
        /// </summary>
        public static Tuple<ushort, string> WirelessQuality = new Tuple<ushort, string>(0x5003, "WirelessQuality");
        /// <summary>
        /// Index and name used in the bridge presence test and its messages; Item1 equals the
        /// literal 0x5004 that Validate passes to GetVariable.
        /// </summary>
        public static Tuple<ushort, string> WBridgeInfo = new Tuple<ushort, string>(0x5004, "WBridgeInfo");

        /// <summary>
        /// path becomes the Module of the issues raised directly here, and it is combined with a
        /// variable's Id to form the Module of issues raised by the per-parameter validators.
        /// TransportLayers.PhysicalLayer is dereferenced without a null check, so a profile lacking
        /// it makes this method throw a NullReferenceException instead of returning issues.
        /// </summary>
        public static List<Issue_t> Validate(VariableCollection_t variableCollection,
            DatatypeCollection_t datatypeCollection, IOLinkProcessDataCollection_t processDataCollection,
            WirelessCommNetworkProfile_t commNetworkProfile, string path = "Variables")
        {
            // Every check below appends to this list and none returns early, so a single call
            // reports all findings at once.
            List<Issue_t> issues = new List<Issue_t>();

            // WirelessQuality
            if (commNetworkProfile.TransportLayers.PhysicalLayer.IsLowPowerDevice)
            {
                // For a low-power device 0x5003 is required: if found, its access rights and type
                // are validated; if not, WIR_009 is raised and no type check runs.
                Variable_t wirelessQuality = variableCollection.GetVariable(0x5003);
                // The validator's Module is path combined with the variable's Id, so its findings
                // point at the variable itself, while the missing-parameter issue points at the
                // collection.
                if (wirelessQuality!=null)
                    issues.AddRange(ValidateWirelessQuality(wirelessQuality, datatypeCollection, Utility.Combine(path, wirelessQuality.Id)));
                else
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_009,
                        Module = path,
                        Message = $"The parameter: '{WirelessQuality.Item2}' (index: {WirelessQuality.Item1.ToUserFormat()}) is mandatory for low power wireless Device."
                    });
            }
            else
            {
                // For a device that is not low-power, the mere presence of 0x5003 in Variables
                // raises WIR_010; its type and access rights are not examined.
                if (variableCollection.Variables.Exists(x => x.Index == WirelessQuality.Item1))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_010,
                        Module = path,
                        Message = $"The parameter: '{WirelessQuality.Item2}' (index: {WirelessQuality.Item1.ToUserFormat()}) should be defined only for low power wireless Device."
                    });
                }
            }

            // WBridgeInfo
            if (commNetworkProfile.TransportLayers.PhysicalLayer.IsBridge)
            {
                // For a bridge device 0x5004 is required: if found, it is validated; otherwise
                // WIR_011 is raised.
                Variable_t wBridgeInfo = variableCollection.GetVariable(0x5004);
                // Same module scheme as the WirelessQuality branch: findings about the type use
                // path plus the variable's Id.
                if (wBridgeInfo!=null)
                    issues.AddRange(ValidateWBridgeInfo(wBridgeInfo, datatypeCollection, Utility.Combine(path, wBridgeInfo.Id)));
                else
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_011,
                        Module = path,
                        Message = $"The parameter: '{WBridgeInfo.Item2}' (index: {WBridgeInfo.Item1.ToUserFormat()}) is mandatory for wireless bridge Device."
                    });
                
                // no process data should be defined
                if (processDataCollection.Items.Count > 0)
                {
                    // A bridge carries no process data, so any entry in the process data
                    // collection raises WIR_019. This does not depend on whether WBridgeInfo
                    // exists, so a bridge can get both WIR_011 and WIR_019.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_019,
                        Module = path,
                        Message = $"Process data collection should be empty, process data is not relevant for Wireless Bridge."
                    });
                }
            }
            else
            {
                // For a device that is not a bridge, defining 0x5004 in Variables raises WIR_012,
                // whatever its content.
                if (variableCollection.Variables.Exists(x => x.Index == WBridgeInfo.Item1))
                {
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_012,
                        Module = path,
                        Message = $"The parameter: '{WBridgeInfo.Item2}' (index: {WBridgeInfo.Item1.ToUserFormat()}) should be defined only for wireless bridge Device."
                    });
                }
            }

            // exists parameters
            foreach (var parameter in MandatoryParameters)
            {
                // A parameter counts as present when either the device-specific Variables or the
                // StandardVariables hold its index; only when both lack it is the parameter's own
                // issue id raised. This loop only reports absence, and type checks run separately
                // below.
                if (!variableCollection.Variables.Exists(x => x.Index == parameter.Item1) &&
                    !variableCollection.StandardVariables.Exists(x => x.Variable.Index == parameter.Item1))
                    issues.Add(new Issue_t()
                    {
                        Id = parameter.Item3,
                        Module = path,
                        Message = $"The parameter: '{parameter.Item2}' (index: {parameter.Item1.ToUserFormat()}) is mandatory for wireless Device."
                    });
            }

            // WDeviceMode
            Variable_t wDeviceMode = variableCollection.GetVariable(0x5000);
            // Each block from here on validates a variable only when GetVariable returns it; a
            // null result adds nothing, and absence is reported only by the mandatory loop above.
            if (wDeviceMode!=null)
                issues.AddRange(ValidateWDeviceMode(wDeviceMode, datatypeCollection, Utility.Combine(path, wDeviceMode.Id)));

            // WirelessSystemMgmt
            Variable_t wirelessSystemMgmt = variableCollection.GetVariable(0x5001);
            // Checks read-only access and the 72-bit single-item record layout described on
            // ValidateWirelessSystemMgmt.
            if (wirelessSystemMgmt != null)
                issues.AddRange(ValidateWirelessSystemMgmt(wirelessSystemMgmt, datatypeCollection, Utility.Combine(path, wirelessSystemMgmt.Id)));

            // WirelessSystemCfg
            Variable_t WirelessSystemCfg = variableCollection.GetVariable(0x5002);
            // Checks read-only access and a 32-bit record type.
            if (WirelessSystemCfg != null)
                issues.AddRange(ValidateWirelessSystemCfg(WirelessSystemCfg, datatypeCollection, Utility.Combine(path, WirelessSystemCfg.Id)));

            //WRadioInfo
            Variable_t wRadioInfo = variableCollection.GetVariable(0x5005);
            // Checks read-only access and a 96-bit record with four items.
            if (wRadioInfo!=null)
                issues.AddRange(ValidateWRadioInfo(wRadioInfo, datatypeCollection, Utility.Combine(path, wRadioInfo.Id)));

            //AdaptiveHopTable
            Variable_t adaptiveHopTable = variableCollection.GetVariable(0x5006);
            // Index 0x5006 is not in MandatoryParameters and has no validator: any definition of
            // it is an issue on its own.
            if (adaptiveHopTable != null)
            {
                // WIR_008 is raised regardless of the variable's type or access rights.
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_008,
                    Module = path,
                    Message = $"The index: {adaptiveHopTable.Index.ToUserFormat()} ('AdaptiveHopTable') is used by wireless system and shall not be used in the IODD."
                });
            }

            //WCycleTime
            Variable_t wCycleTime = variableCollection.GetVariable(0x5007);
            // WCycleTime is the only parameter here that must be read/write.
            if (wCycleTime != null)
                issues.AddRange(ValidateWirelessCycleTime(wCycleTime, datatypeCollection, Utility.Combine(path, wCycleTime.Id)));

            // Issues come out in a fixed order: low-power check, bridge checks, missing mandatory
            // parameters, then per-variable findings for 0x5000, 0x5001, 0x5002, 0x5005, 0x5006
            // and 0x5007.
            return issues;
        }

        /// <summary>
        /// Requires WDeviceMode to be read-only and typed as an 8-bit unsigned integer whose single
        /// values are 0..5 with fixed names. Every finding uses WIR_002, and checks continue after
        /// a failure. Example: an 8-bit type with single values 0 'inactive', 1 'Start' and 6
        /// yields one issue for 6 exceeding 5, one for the name of 1 and four for the missing
        /// values 2..5. Value 0 passes because names are compared case-insensitively.
        /// </summary>
        internal static List<Issue_t> ValidateWDeviceMode(Variable_t deviceMode, DatatypeCollection_t datatypeCollection, string path)
        {
            // Access-rights and type findings accumulate here independently, so a writable
            // variable with a wrong type gets both.
            List<Issue_t> issues = new List<Issue_t>();

            // accessrights
            if (!deviceMode.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_002,
                    Module = path,
                    Message = $"The variable 'WDeviceMode' (index: {deviceMode.Index.ToUserFormat()}) must be read only."
                });

            // A DatatypeRef takes precedence over the inline Datatype; it is resolved against
            // datatypeCollection.
            var dataType = deviceMode.Datatype;
            if (deviceMode.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(deviceMode.DatatypeRef, datatypeCollection);

            // If neither an inline nor a resolved datatype exists, all type checks are skipped and
            // only the access-rights finding can appear.
            if (dataType!=null)
            {
                // Bit length, value bounds, value ranges and names are checked one after another
                // without early exit, so one bad type can produce several issues.
                if (dataType is UInteger_t uInt)
                {
                    // 8 bit
                    if(uInt.BitLength!=8)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_002,
                            Module = path,
                            Message = $"The WDeviceMode's data type must be 8-bit Unsigned Integer."
                        });

                    // single values 0..5
                    if(uInt.SingleValues.Exists(sv=> sv.ToUInt64()>5))
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_002,
                            Module = path,
                            Message = $"The WDeviceMode's data type can contain single values only in range of 0..5."
                        });

                    // value ranges
                    if (uInt.ValueRanges.Any())
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_002,
                            Module = path,
                            Message = $"The WDeviceMode's data type can not define a value range, only single values between 0..5 are permitted."
                        });

                    // single names
                    Dictionary<uint, string> expectedSingleValues = new Dictionary<uint, string>()
                    {
                        {0, "INACTIVE"},
                        {1, "STARTUP"},
                        {2, "IDENT_STARTUP"},
                        {3, "IDENT_CHANGE"},
                        {4, "PREOPERATE"},
                        {5, "OPERATE"},
                    };

                    // Each of the six expected values is looked up by number. Values above 5 were
                    // already flagged above, so this loop only reports expected values that are
                    // missing or misnamed.
                    foreach (var expectedSingleValue in expectedSingleValues)
                    {
                        // Find returns the first match, so when a value is listed twice only the
                        // name of its first entry is checked.
                        SingleValue_t singleValue = uInt.SingleValues.Find(sv => sv.ToUInt64() == expectedSingleValue.Key);
                        // A null result means the expected value is absent and goes to the final
                        // else branch.
                        if (singleValue != null)
                        {
                            // A value with no name and a value with the wrong name produce the
                            // same message.
                            if (singleValue.NameIsDefined())
                            {
                                // OrdinalIgnoreCase means 'operate' is accepted for 5, but
                                // 'OPERATING' is not.
                                if (!singleValue.Name.Value.Equals(expectedSingleValue.Value,
                                        StringComparison.OrdinalIgnoreCase))
                                    issues.Add(new Issue_t()
                                    {
                                        Id = IssueId.WIR_002,
                                        Module = path,
                                        Message =
                                            $"The data type's single value '{expectedSingleValue.Key.ToString()}' should have a name: '{expectedSingleValue.Value}'."
                                    });
                            }
                            else
                            {
                                // Unnamed single value: reported with the expected name so the
                                // user knows what to enter.
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.WIR_002,
                                    Module = path,
                                    Message =
                                        $"The data type's single value '{expectedSingleValue.Key.ToString()}' should have a name: '{expectedSingleValue.Value}'."
                                });
                            }
                        }
                        else
                        {
                            // One issue per missing value; an empty SingleValues list therefore
                            // yields six of these.
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.WIR_002,
                                Module = path,
                                Message =
                                    $"The WDeviceMode's data type should contain a single value '{expectedSingleValue.Key.ToString()}' with name '{expectedSingleValue.Value}'."
                            });
                        }
                    }

                }
                else
                {
                    // Any datatype other than UInteger_t gets this single issue and skips all
                    // value and name checks.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_002,
                        Module = path,
                        Message = $"The WDeviceMode's data type must be 8-bit Unsigned Integer."
                    });
                }
            }

            // Can hold only the access-rights issue when the datatype could not be determined.
            return issues;
        }
        /// <summary>
        /// Requires a read-only Record of 72 bits (9 octets) holding exactly one item at subindex 1
        /// named UniqueID and typed as an OctetString with fixed length 9. All findings use
        /// WIR_003.
        /// </summary>
        internal static List<Issue_t> ValidateWirelessSystemMgmt(Variable_t wirelessSystemManagement,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Findings accumulate without early return, apart from the nested branches noted
            // below.
            List<Issue_t> issues = new List<Issue_t>();

            //accessrights
            if (!wirelessSystemManagement.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_003,
                    Module = path,
                    Message = $"The variable 'WirelessSystemMgmt' (index: {wirelessSystemManagement.Index.ToUserFormat()}) must be read only."
                });

            // The reference is resolved against datatypeCollection and takes precedence over the
            // inline Datatype.
            var dataType = wirelessSystemManagement.Datatype;
            if (wirelessSystemManagement.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wirelessSystemManagement.DatatypeRef, datatypeCollection);


            // A null datatype skips every structural check.
            if (dataType!=null)
            {
                // A non-record datatype gets one issue and none of the length or item checks.
                if (dataType is Record_t record)
                {
                    // The bit length is checked on its own, so a correct 9-octet UniqueID item
                    // inside a record declared with another length still raises this issue.
                    if (record.BitLength != 72)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_003,
                            Module = path,
                            Message = $"The WirelessSystemMgmt's data type must be a Record with 9 octets (bit length: 72)."
                        });

                    // With zero items or with two or more, only the count issue is raised and the
                    // item checks below are skipped.
                    if (record.RecordItems.Count == 1)
                    {
                        // Safe to take First here because the count is exactly one.
                        var recordItem = record.RecordItems.First();
                        // A single item at any subindex other than 1 gets one issue and no name or
                        // type check.
                        if (recordItem.Subindex == 0x01)
                        {



                            // A null Name and a name other than UniqueID (case ignored) raise the
                            // same issue.
                            if (recordItem.Name == null ||
                                !recordItem.Name.Value.Equals("UniqueID", StringComparison.OrdinalIgnoreCase))
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.WIR_003,
                                    Module = path,
                                    Message = $"The record item's name at subindex '1' must be 'UniqueID'."
                                });



                            // The item's DatatypeRef overrides its inline SimpleDatatype. A
                            // resolved type that is not a SimpleDatatype_t becomes null through
                            // the as-cast and falls into the not-an-OctetString branch.
                            var rdt = recordItem.SimpleDatatype;
                            if (recordItem.DatatypeRef != null)
                                rdt = GenericChecker.ResolveProcessDataDatatype(recordItem.DatatypeRef,
                                    datatypeCollection) as SimpleDatatype_t;

                            // Only the OctetString kind and its fixed length are checked; any
                            // other simple type gets the else branch.
                            if (rdt is OctetString_t octetString)
                            {
                                // 9 octets times 8 bits matches the 72-bit record length checked
                                // above, so a consistent definition passes both checks.
                                if (octetString.FixedLength != 9)
                                    issues.Add(new Issue_t()
                                    {
                                        Id = IssueId.WIR_003,
                                        Module = path,
                                        Message = $"The 'UniqueId' record item's (subindex '1') data type must be OctetString with fixed length 9 octet."
                                    });
                            }
                            else
                            {
                                // Also reached when the item has no resolvable type at all.
                                issues.Add(new Issue_t()
                                {
                                    Id = IssueId.WIR_003,
                                    Module = path,
                                    Message = $"The 'UniqueId' record item's (subindex '1') data type must be OctetString."
                                });
                            }
                        }
                        else
                        {
                            // The item exists, but at the wrong subindex.
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.WIR_003,
                                Module = path,
                                Message = $"The WirelessSystemMgmt's data type must contain a record item at subindex '1'."
                            });
                        }
                    }
                    else
                    {
                        // The count issue replaces all item-level findings.
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_003,
                            Module = path,
                            Message = $"The WirelessSystemMgmt's data type must contain only one record item."
                        });
                    }
                }
                else
                {
                    // Record is the only datatype kind accepted.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_003,
                        Module = path,
                        Message = $"The WirelessSystemMgmt's data type must be Record."
                    });
                }
            }
            // Contains at most one access issue plus the structural findings from the branch that
            // ran.
            return issues;
        }

        /// <summary>
        /// Requires a read-only Record of exactly 32 bits; item count and layout are not checked.
        /// All findings use WIR_004.
        /// </summary>
        internal static List<Issue_t> ValidateWirelessSystemCfg(Variable_t wirelessSystemConfiguration,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Access and type findings are independent and may both appear.
            List<Issue_t> issues = new List<Issue_t>();

            //accessrights
            if (!wirelessSystemConfiguration.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_004,
                    Module = path,
                    Message = $"The variable 'WirelessSystemCfg' (index: {wirelessSystemConfiguration.Index.ToUserFormat()}) must be reada-only."
                });


            // The reference takes precedence over the inline datatype, as in the other validators.
            var dataType = wirelessSystemConfiguration.Datatype;
            if (wirelessSystemConfiguration.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wirelessSystemConfiguration.DatatypeRef, datatypeCollection);

            // A null datatype leaves only the access-rights finding.
            if (dataType != null)
            {
                // Only the record's total bit length is compared; its items are not inspected.
                if (dataType is Record_t record)
                {
                    // 32 bit
                    if (record.BitLength != 32)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_004,
                            Module = path,
                            Message = $"The parameter must have a record data type with 32 bit length."
                        });
                }
                else
                {
                    // Any non-record type gets this single issue.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_004,
                        Module = path,
                        Message = $"The parameter must have a record data type."
                    });
                }
            }
            // Returned list is empty when the variable is read-only and a 32-bit record, or
            // read-only with no determinable type.
            return issues;
        }

        /// <summary>
        /// Called from Validate only for low-power devices. Requires a read-only Record of exactly
        /// 16 bits, and all findings use WIR_005; items are not examined.
        /// </summary>
        internal static List<Issue_t> ValidateWirelessQuality(Variable_t wirelessQuality,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Findings accumulate without early return.
            List<Issue_t> issues = new List<Issue_t>();

            //accessrights
            if (!wirelessQuality.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_005,
                    Module = path,
                    Message = $"The variable 'WirelessQuality' (index: {wirelessQuality.Index.ToUserFormat()}) must be read only."
                });


            // The DatatypeRef, when set, replaces the inline datatype.
            var dataType = wirelessQuality.Datatype;
            if (wirelessQuality.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wirelessQuality.DatatypeRef, datatypeCollection);

            // A null datatype skips the type checks.
            if (dataType != null)
            {
                // Only the total bit length of the record is compared.
                if (dataType is Record_t record)
                {
                    // 16 bit
                    if (record.BitLength != 16)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_005,
                            Module = path,
                            Message = $"The parameter must have a record data type with 16 bit length."
                        });
                }
                else
                {
                    // Non-record types get this single issue.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_005,
                        Module = path,
                        Message = $"The parameter must have a record data type."
                    });
                }
            }

            // At most two issues: one for access and one for type.
            return issues;
        }

        /// <summary>
        /// Called from Validate only for bridge devices. Requires a read-only Record of 96 bits
        /// with exactly 5 items; the item types and offsets are not examined. All findings use
        /// WIR_006.
        /// </summary>
        internal static List<Issue_t> ValidateWBridgeInfo(Variable_t wBridgeInfo,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Findings accumulate without early return.
            List<Issue_t> issues = new List<Issue_t>();

            //accessrights
            if (!wBridgeInfo.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_006,
                    Module = path,
                    Message = $"The variable 'WBridgeInfo' (index: {wBridgeInfo.Index.ToUserFormat()}) must be read only."
                });

            // The DatatypeRef, when set, replaces the inline datatype.
            var dataType = wBridgeInfo.Datatype;
            if (wBridgeInfo.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wBridgeInfo.DatatypeRef, datatypeCollection);

            // A null datatype skips the type checks.
            if (dataType != null)
            {
                // Length and item count are checked separately, so a record wrong in both yields
                // two issues.
                if (dataType is Record_t record)
                {
                    // 96 bit
                    if (record.BitLength != 96)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_006,
                            Module = path,
                            Message = $"The parameter must have a record data type with 96 bit length."
                        });

                    // record count 5
                    if (record.RecordItems.Count != 5)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_006,
                            Module = path,
                            Message = $"The parameter must have a 5 record item defined."
                        });


                }
                else
                {
                    // Non-record types get this single issue.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_006,
                        Module = path,
                        Message = $"The parameter must have a record data type."
                    });
                }
            }

            // At most three issues: access, length and count.
            return issues;
        }

        /// <summary>
        /// Requires a read-only Record of 96 bits with exactly 4 items; item layout is not checked.
        /// All findings use WIR_007.
        /// </summary>
        internal static List<Issue_t> ValidateWRadioInfo(Variable_t wRadioInfo,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Findings accumulate without early return.
            List<Issue_t> issues = new List<Issue_t>();
            //accessrights
            if (!wRadioInfo.AccessRights.ReadOnly)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_007,
                    Module = path,
                    Message = $"The variable 'WRadioInfo' (index: {wRadioInfo.Index.ToUserFormat()}) must be read only."
                });

            // The DatatypeRef, when set, replaces the inline datatype.
            var dataType = wRadioInfo.Datatype;
            if (wRadioInfo.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wRadioInfo.DatatypeRef, datatypeCollection);

            // A null datatype skips the type checks.
            if (dataType != null)
            {
                // Length and item count are checked independently of each other.
                if (dataType is Record_t record)
                {
                    // 96 bit
                    if (record.BitLength != 96)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_007,
                            Module = path,
                            Message = $"The parameter must have a record data type with 96 bit length."
                        });

                    // record count 4
                    if (record.RecordItems.Count != 4)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_007,
                            Module = path,
                            Message = $"The parameter must have a 4 record item defined."
                        });


                }
                else
                {
                    // Non-record types get this single issue.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_007,
                        Module = path,
                        Message = $"The parameter must have a record data type."
                    });
                }
            }

            // At most three issues: access, length and count.
            return issues;
        }

        /// <summary>
        /// Unlike the other wireless parameters, WCycleTime must be read/write. Its type must be a
        /// 32-bit Record with four items at bit offsets 0, 8, 16 and 24, and all findings use
        /// WIR_021.
        /// </summary>
        internal static List<Issue_t> ValidateWirelessCycleTime(Variable_t wirelessCycleTime,
            DatatypeCollection_t datatypeCollection, string path)
        {
            // Findings accumulate without early return, so count and offset issues can appear
            // together.
            List<Issue_t> issues = new List<Issue_t>();

            //accessrights
            if (!wirelessCycleTime.AccessRights.ReadWrite)
                issues.Add(new Issue_t()
                {
                    Id = IssueId.WIR_021,
                    Module = path,
                    Message = $"The variable 'WCycleTime' (index: {wirelessCycleTime.Index.ToUserFormat()}) must be read/write."
                });


            // The DatatypeRef, when set, replaces the inline datatype.
            var dataType = wirelessCycleTime.Datatype;
            if (wirelessCycleTime.DatatypeRef != null)
                dataType = GenericChecker.ResolveProcessDataDatatype(wirelessCycleTime.DatatypeRef, datatypeCollection);

            // A null datatype leaves only the access-rights finding.
            if (dataType != null)
            {
                // Length, count and offsets are each checked, with no dependency between them.
                if (dataType is Record_t record)
                {
                    // 32 bit
                    if (record.BitLength != 32)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_021,
                            Module = path,
                            Message = $"The parameter must have a record data type with 32 bit length."
                        });

                    // record count 4
                    if (record.RecordItems.Count != 4)
                        issues.Add(new Issue_t()
                        {
                            Id = IssueId.WIR_021,
                            Module = path,
                            Message = $"The parameter must have a 4 record item defined."
                        });

                    // record offset
                    for (int i = 0; i < record.RecordItems.Count; i++)
                    {
                        // Offsets are compared by position in RecordItems, not by subindex, and
                        // the loop covers however many items exist. Example: items at offsets 0,
                        // 8, 24, 16 raise issues for item 3 (expected 16) and item 4 (expected
                        // 24); a fifth item would be expected at 32, in addition to the count
                        // issue.
                        if (record.RecordItems[i].BitOffset != i*8)
                            issues.Add(new Issue_t()
                            {
                                Id = IssueId.WIR_021,
                                Module = path,
                                Message = $"Item {i+1} of the record of 'WCycleTime' has an incorrect offset. The offset shall be {i*8}."
                            });
                    }
                }
                else
                {
                    // Non-record types get this single issue and no offset checks.
                    issues.Add(new Issue_t()
                    {
                        Id = IssueId.WIR_021,
                        Module = path,
                        Message = $"The parameter must have a record data type."
                    });
                }
            }
            // Can contain one issue per misplaced item in addition to the access, length and count
            // findings.
            return issues;
        }

    }
}
