/*
 * Checks an IODD device description against the BLOB profile and the
 * firmware-download-with-bootloader profile, and returns every rule violation as a list of Issue_t
 * entries. Validate is the entry point. It looks for profile ids 48 and 49 in the feature's
 * profile characteristics and runs the matching group of checks. The helpers each build and return
 * their own issue list, which Validate appends to its result; FindMenuInTree is the exception and
 * returns only a yes/no answer for a recursive menu search. Validate overwrites the shared static
 * Path with "Variables" before any check runs and passes it down as the location prefix for
 * issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class BlobProfileChecker
    {
        /// <summary>
        /// Shared static location label. Validate overwrites it on every call, so its initial value
        /// never reaches an issue produced by Validate.
        /// </summary>
        public static string Path = "Blob Profile";
        /// <summary>
        /// Requires a single value whose Value string equals the given value exactly. If it is
        /// missing, FWDL_003 is reported. If it is present but its Name or TextId is null or
        /// differs from id, FWDL_002 is reported. At most one issue is returned.
        /// </summary>
        public static List<Issue_t> CheckValueAndTextId(string value, string id, StdVariableRef_t systemCommandVariable, string path)
        {
            List<Issue_t> issues = new List<Issue_t>();
            // Find returns the first match only, so a duplicated value is judged by its first
            // occurrence.
            SingleValue_t singleValue = systemCommandVariable.SingleValues.Find(x => x.Value.Equals(value));
            if (singleValue != null)
            {
                if(singleValue.Name == null || singleValue.Name.TextId == null || !singleValue.Name.TextId.Equals(id))
                {
                    issues.Add(new Issue_t(IssueId.FWDL_002, path, $"The system command: {value} must have the text id: {id}."));
                }
            }
            else
            {
                issues.Add(new Issue_t(IssueId.FWDL_003, path, $"It is mandatory to have a system command with value: {value} if firmware download profile is supported."));
            }
            return issues;
        }

        /// <summary>
        /// Companion to CheckValueAndTextId that checks the display name rather than the text id. A
        /// missing value yields no issue here, because CheckValueAndTextId already reports it as
        /// FWDL_003. Callers therefore run both for the same value.
        /// </summary>
        public static List<Issue_t> CheckNameTextIdAndValue(string value, string name, StdVariableRef_t systemCommandVariable, string path)
        {
            List<Issue_t> issues = new List<Issue_t>();
            SingleValue_t singleValue = systemCommandVariable.SingleValues.Find(x => x.Value.Equals(value));
            if (singleValue != null)
            {
                // Only the Name's Value text is compared. A null Name counts as a mismatch and
                // yields FWDL_004.
                if (singleValue.Name == null || !singleValue.Name.Value.Equals(name))
                {
                    issues.Add(new Issue_t(IssueId.FWDL_004, path, $"The system command: {value} must have the name: '{name}'."));
                }
            }
            return issues;
        }

        /// <summary>
        /// Checks the variable at a fixed index against an expected id, access rights, datatype
        /// kind, encoding, length, text id and name. For String_t, wantedFixedLength is compared
        /// with FixedLength in octets. For UInteger_t, it is compared with BitLength in bits. Only
        /// the runtime type of wantedDatatype is used, never its property values. If no variable
        /// has the index, only FWDL_013 is returned.
        /// </summary>
        public static List<Issue_t> CheckIndex(ushort index, AccessRightsRestriction_t wantedAccessRights, string wantedId, Datatype_t wantedDatatype, StringEncoding? wantedEncoding, ushort wantedFixedLength, string wantedTextId, string wantedName, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, string path)
        {
            List<Issue_t> issues = new List<Issue_t>();
            // Adds a segment showing the index in hex and decimal. For example, 17342 becomes
            // "0x43BE (17342)" under the incoming path.
            path = Utility.Combine(path, $"0x{index.ToString("X")} ({index.ToString()})");
            Variable_t variable = variableCollection.Variables.Find(x => x.Index == index);

            if (variable != null)
            {
                // On an id mismatch only FWDL_005 is reported, and every remaining check is
                // skipped for this variable.
                if (!variable.Id.Equals(wantedId))
                {
                    issues.Add(new Issue_t(IssueId.FWDL_005, path, $"The variable with the index: {index} has invalid id. It should be: '{wantedId}'."));
                }
                else
                {
                    // Appends the id directly to the index segment, so later issues read like
                    // "0x43BE (17342)(V_HW_ID_Key)".
                    path = path + $"({wantedId})";
                    // The variable's read/write flags are copied into a restriction object so
                    // EquivalentTo can compare them with the wanted rights.
                    AccessRightsRestriction_t variableRights = new AccessRightsRestriction_t(variable.AccessRights.Read, variable.AccessRights.Write);
                    if (!variableRights.EquivalentTo(wantedAccessRights))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_006, path, $"The variable's access right is invalid. It should be: {wantedAccessRights.ToString()}."));
                    }
                    Datatype_t datatype = variable.Datatype;
                    // A DatatypeRef takes precedence over an inline Datatype and is resolved
                    // against the collection. If it cannot be resolved, datatype stays null and
                    // all type checks are skipped.
                    if (variable.DatatypeRef != null)
                    {
                        datatype = GenericChecker.ResolveProcessDataDatatype(variable.DatatypeRef, datatypeCollection);
                    }
                    if (datatype != null)
                    {
                        // Compares exact runtime types. A subclass of the wanted type would also
                        // count as a mismatch.
                        if (!datatype.GetType().Equals(wantedDatatype.GetType()))
                        {
                            issues.Add(new Issue_t(IssueId.FWDL_007, path, $"The variable's data type is invalid. It should be: {wantedDatatype.GetType()}."));
                        }
                        else
                        {
                            // Encoding and length are only examined when the types already match,
                            // so a wrong type produces just FWDL_007.
                            if (datatype is String_t string_t)
                            {
                                if (!string_t.Encoding.Equals(wantedEncoding))
                                {
                                    issues.Add(new Issue_t(IssueId.FWDL_008, path, $"The variable has invalid string encoding set. It should be: {wantedEncoding}."));
                                }
                                if (!string_t.FixedLength.Equals(wantedFixedLength))
                                {
                                    issues.Add(new Issue_t(IssueId.FWDL_009, path, $"The variable's data type has invalid fixed length set. It should be: {wantedFixedLength} octet."));
                                }
                            }
                            else if (datatype is UInteger_t uint_t)
                            {
                                if (uint_t.BitLength != wantedFixedLength)
                                {
                                    issues.Add(new Issue_t(IssueId.FWDL_010, path, $"The variable's data type has invalid bit length set. It should be: {wantedFixedLength} bit."));
                                }
                            }
                        }
                    }
                    // The text id is checked only when a Name exists. A missing Name is reported
                    // once, through FWDL_012 below.
                    if (variable.Name != null && !variable.Name.TextId.Equals(wantedTextId))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_011, path, $"The used text id for the name is invalid. It should be: {wantedTextId}"));
                    }
                    if (variable.Name == null || !variable.Name.Value.Equals(wantedName))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_012, path, $"The used name is invalid for the parameter. It should be: {wantedName}"));
                    }
                }
            }
            else
            {
                issues.Add(new Issue_t(IssueId.FWDL_013, path, $"The variable '{wantedId}' (index: {index}) is mandatory."));
            }
            return issues;
        }

        /// <summary>
        /// Range variant of CheckIndex. It runs the exact-length check with wantedLength, then
        /// replaces any fixed-length verdict with a range test on [lengthMin, lengthMax]. For
        /// example, with range 1..64 and wanted 16, a FixedLength of 32 first yields FWDL_009,
        /// which is removed, and then passes the range test, so no length issue remains.
        /// </summary>
        public static List<Issue_t> CheckIndex(ushort index, AccessRightsRestriction_t wantedAccessRights, string wantedId, Datatype_t wantedDatatype, StringEncoding? wantedEncoding, ushort lengthMin, ushort lengthMax, ushort wantedLength, string wantedTextId, string wantedName, VariableCollection_t variableCollection, DatatypeCollection_t datatypeCollection, string path)
        {
            List<Issue_t> issues = CheckIndex(index, wantedAccessRights, wantedId, wantedDatatype, wantedEncoding, wantedLength, wantedTextId, wantedName, variableCollection, datatypeCollection, path);
            // Drops every FWDL_009 from the exact check. UInteger_t length problems use FWDL_010
            // and are unaffected.
            issues.RemoveAll(issue => issue.Id == IssueId.FWDL_009);
            // The path is rebuilt here because the first overload changed only its own copy of the
            // parameter.
            path = Utility.Combine(path, $"0x{index.ToString("X")} ({index.ToString()})");
            Variable_t variable = variableCollection.Variables.Find(x => x.Index == index);
            // Repeats the lookup and id test so the range check only runs where the first overload
            // got past the id check.
            if (variable != null && variable.Id.Equals(wantedId))
            {
                path = path + $"({wantedId})";
                Datatype_t datatype = variable.Datatype;
                if (variable.DatatypeRef != null)
                {
                    datatype = GenericChecker.ResolveProcessDataDatatype(variable.DatatypeRef, datatypeCollection);
                }
                if (datatype is String_t string_t)
                {
                    // Both bounds are inclusive. A length equal to lengthMin or lengthMax passes.
                    if (string_t.FixedLength < lengthMin || string_t.FixedLength > lengthMax)
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_009, path, $"The variable's data type has invalid fixed length set. It should be in range: [{lengthMin},{lengthMax}] octet."));
                    }
                }
            }
            return issues;
        }

        /// <summary>
        /// Depth-first search that reports whether wantedVariableId is referenced by menu or by any
        /// menu reachable through its menu references. visitedMenus is shared across the whole
        /// recursion and is filled as menus are entered, so callers must pass a fresh list. A
        /// second visit returns false, which stops cycles. For example, if A references B and B
        /// references A, the search enters A, then B, and the return to A ends at once.
        /// </summary>
        public static bool FindMenuInTree(string wantedVariableId, IOLinkMenu_t menu, List<IOLinkMenu_t> menuCollection, List<string> visitedMenus)
        {
            if (visitedMenus.Exists(x => x.Equals(menu.MenuId)))
            {
                return false;
            }
            // The menu is marked before its children are searched, so a self-reference cannot
            // recurse.
            visitedMenus.Add(menu.MenuId);
            // Direct parameter references are checked before any submenu is searched.
            foreach (IOLinkParameterRef_t paramReference in menu.ParameterRefCollection)
            {
                if (paramReference.VariableId.Equals(wantedVariableId))
                {
                    return true;
                }
            }
            if (menu.MenuRefCollection.Count > 0)
            {
                foreach (IOLinkMenuRef_t menuReference in menu.MenuRefCollection)
                {
                    // Referenced ids with no matching menu in menuCollection are skipped silently.
                    IOLinkMenu_t menuT = menuCollection.Find(x => x.MenuId.Equals(menuReference.MenuId));
                    if (menuT != null)
                    {
                        if (FindMenuInTree(wantedVariableId, menuT, menuCollection, visitedMenus))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the BLOB checks when profile 48 is present and the firmware-download checks when
        /// profile 49 is present. Both can run in one call, and their issues go into one list. The
        /// userInterface argument may be null or lack a menu collection, in which case the
        /// menu-related checks are skipped. documentInfo, deviceIdentity and commNetworkProfileBase
        /// are not read here.
        /// </summary>
        public static List<Issue_t> Validate(DocumentInfo_t documentInfo,DeviceIdentity_t deviceIdentity, Features_t features, CommNetworkProfileBase_t commNetworkProfileBase, DatatypeCollection_t datatypeCollection, VariableCollection_t variableCollection, IOLinkUserInterface_t userInterface)
        {
            List<Issue_t> issues = new List<Issue_t>();
            Path = "Variables";
            if (features.ProfileCharacteristic.Contains(48)) //Blob profile
            {
                // The BLOB variable is located by id, not by index. Its index is then checked
                // separately so a misplaced V_BLOB_ID is reported as BLOB_002 rather than as
                // missing.
                Variable_t v_blod_id = variableCollection.Variables.Find(x => (x.Id.Equals("V_BLOB_ID")));
                if (v_blod_id != null)
                {
                    if (v_blod_id.Index != 49)
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_002, Path, $"The 'V_BLOB_ID' variable has invalid index value. The index can only be set to 49."));
                    }
                    if (!v_blod_id.AccessRights.ReadOnly)
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_003, Path, $"The 'V_BLOB_ID' variable has invalid access right restriction set. The restriction can only be read-only."));
                    }

                    Datatype_t datatype = v_blod_id.Datatype;
                    if (v_blod_id.DatatypeRef != null)
                    {
                        datatype = GenericChecker.ResolveProcessDataDatatype(v_blod_id.DatatypeRef, datatypeCollection);
                    }
                    // If a DatatypeRef cannot be resolved, datatype is null and every datatype and
                    // single-value check is skipped.
                    if (datatype != null)
                    {
                        if (!(datatype is Integer_t))
                        {
                            issues.Add(new Issue_t(IssueId.BLOB_004, Path, $"The 'V_BLOB_ID' variable has invalid data type set. The data type can only be a signed integer."));
                        }
                        // The bit length is checked independently of the kind, so a 32-bit
                        // unsigned type gets both BLOB_004 and BLOB_005.
                        if (datatype.GetBitLength() != 16)
                        {
                            issues.Add(new Issue_t(IssueId.BLOB_005, Path, $"The 'V_BLOB_ID' variable has invalid bit length set. The variable must be a 16 bit signed integer."));
                        }
                        foreach (SingleValue_t singleValue_t in datatype.GetSingleValues())
                        {
                            // TryParse leaves wantedValue at 0 when the text is not an integer, so
                            // such a value falls inside the range test.
                            int.TryParse(singleValue_t.Value, out int wantedValue);
                            // Inclusive range. For example, -8191 and 8191 pass, but 8192 yields
                            // BLOB_006. The issue is added once per offending single value.
                            if (wantedValue < -8191 || wantedValue > 8191)
                            {
                                issues.Add(new Issue_t(IssueId.BLOB_006, Path, $"The 'V_BLOB_ID' variable has an invalid single value set. The range for single values is: -8191..8191."));
                            }
                            // Value "0" must carry the text id TN_BLOB_ID_Idle, and its name is
                            // checked only once that text id is correct. Every other value just
                            // needs a text id beginning with TN_BLOB_ID_.
                            if (singleValue_t.Value.Equals("0"))
                            {
                                if (singleValue_t.Name == null || !singleValue_t.Name.TextId.Equals("TN_BLOB_ID_Idle"))
                                {
                                    issues.Add(new Issue_t(IssueId.BLOB_007, Path, $"The 'V_BLOB_ID' variable has an invalid single value set. the single value '0' must have the text id: 'TN_BLOB_ID_Idle'."));
                                }
                                else if (singleValue_t.Name.Value == null || !singleValue_t.Name.Value.Equals("Idle, no BLOB transfer active"))
                                {
                                    issues.Add(new Issue_t(IssueId.BLOB_008, Path, $"The 'V_BLOB_ID' variable's single value: '0' (TN_BLOB_ID_Idle) must have the name: 'Idle, no BLOB transfer active'."));
                                }
                            }
                            else if(singleValue_t.Name == null || singleValue_t.Name.TextId == null || !singleValue_t.Name.TextId.StartsWith("TN_BLOB_ID_"))
                            {
                                issues.Add(new Issue_t(IssueId.BLOB_009, Path, $"The single values defined for 'V_BLOB_ID' must have a text id that start with 'TN_BLOB_ID_'."));
                            }
                        }
                        // Any occurrence of value "1" yields BLOB_010, on top of whatever the loop
                        // above reported for it.
                        if (datatype.GetSingleValues().Count(x => x.Value.Equals("1")) != 0)
                        {
                            issues.Add(new Issue_t(IssueId.BLOB_010, Path, $"The value '1' can not appear as a single value in the 'V_BLOB_ID' variable."));
                        }
                        // Comparing the count with exactly 1 catches both a missing "0" and a
                        // duplicated one.
                        if (datatype.GetSingleValues().Count(x => x.Value.Equals("0")) != 1)
                        {
                            issues.Add(new Issue_t(IssueId.BLOB_011, Path, $"The value '0' with name: 'Idle, no BLOB transfer active' must be defined as a single value in the 'V_BLOB_ID' variable."));
                        }
                    }
                    // As in CheckIndex, the text id is compared only when a Name exists. A missing
                    // Name surfaces as BLOB_013.
                    if (v_blod_id.Name != null && !v_blod_id.Name.TextId.Equals("TN_BLOB_ID"))
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_012, Path, $"The V_BLOB_ID parameter's name's text id is set to an invalid value. It must be set to 'TN_BLOB_ID'."));
                    }
                    if (v_blod_id.Name == null || !v_blod_id.Name.Value.Equals("ID of BLOB that is currently transferred"))
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_013, Path, $"The 'V_BLOB_ID' parameter's name must be set to: 'ID of BLOB that is currently transferred'."));
                    }
                    if (userInterface != null && userInterface.MenuCollection != null)
                    {
                        // Only the parameter references held directly in each menu are scanned.
                        // Menu references are not followed here.
                        if (userInterface.MenuCollection.Items.Exists(x => x.ParameterRefCollection.Exists(v => v.VariableId.Equals("V_BLOB_ID"))))
                        {
                            issues.Add(new Issue_t(IssueId.BLOB_014, "User Interface", $"The variable 'V_BLOB_ID' can not appear in a menu."));
                        }
                    }
                    // Any variable at index 50 is flagged, whatever its id.
                    if (variableCollection.Variables.Exists(x => x.Index == 50))
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_015, Path, $"The variable BLOB_CHANNEL (index: 50) exist, can not be present in the IODD."));
                    }
                    // This requirement is only checked when V_BLOB_ID exists. When it is missing,
                    // only BLOB_001 is reported.
                    if (!features.ProfileCharacteristic.Contains(16384))
                    {
                        issues.Add(new Issue_t(IssueId.BLOB_016, Path, $"The Profile Characteristic does not contain the 16384 value. The value is mandatory."));
                    }
                }
                else
                {
                    issues.Add(new Issue_t(IssueId.BLOB_001, Path, $"The parameter 'V_BLOB_ID' is required when the BLOB profile is supported (Profile Id: 48)."));
                }
            }
            else
            {
                // Without profile 48, a variable at index 49 is flagged whatever its id.
                if (variableCollection.Variables.Exists(x => x.Index == 49))
                {
                    issues.Add(new Issue_t(IssueId.BLOB_017, Path, $"The parameter 'V_BLOB_ID' (index: 49) is defined but the BLOB profile is not supported."));
                }
            }

            if (features.ProfileCharacteristic.Contains(49)) //FW Download with Bootloader
            {
                // The system command is looked up among the standard variable references, not the
                // ordinary variables.
                StdVariableRef_t v_systemCommand = variableCollection.StandardVariables.Find(x => x.Id.Equals("V_SystemCommand"));
                if (v_systemCommand != null)
                {
                    // Each call reports FWDL_003 if its value is missing. The name checks below
                    // stay silent for missing values, so each missing command is reported once.
                    issues.AddRange(CheckValueAndTextId("80", "TN_SystemCommand_BM_UNLOCK_S", v_systemCommand, Path));
                    issues.AddRange(CheckValueAndTextId("81", "TN_SystemCommand_BM_UNLOCK_F", v_systemCommand, Path));
                    issues.AddRange(CheckValueAndTextId("82", "TN_SystemCommand_BM_UNLOCK_T", v_systemCommand, Path));
                    // Value 83 must be absent entirely. Any occurrence yields FWDL_018.
                    if (v_systemCommand.SingleValues.Exists(x => x.Value.Equals("83")))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_018, Path, $"The definition of system command: 83 (BM_ACTIVATE) is not permitted. It must be excluded from the IODD."));
                    }
                    issues.AddRange(CheckNameTextIdAndValue("80", "Start unlocking sequence", v_systemCommand, Path));
                    issues.AddRange(CheckNameTextIdAndValue("81", "Unlocking command 1", v_systemCommand, Path));
                    issues.AddRange(CheckNameTextIdAndValue("82", "Unlocking command 2", v_systemCommand, Path));
                }
                else
                {
                    issues.Add(new Issue_t(IssueId.FWDL_001, Path, $"The 'System Command' standard variable is mandatory when firmware download profile is supported."));
                }
                // Index 17341 is optional, so it is validated only when present. An absent
                // password variable gives no issue.
                if (variableCollection.Variables.Exists(x => x.Index == 17341))
                {
                    issues.AddRange(CheckIndex(17341, new AccessRightsRestriction_t(false, true), "V_FW-Password", new String_t { FixedLength = 16 }, StringEncoding.UTF8, 16, "TN_FW-Password", "Firmware password", variableCollection, datatypeCollection, Path));
                }
                // The range overload lets the hardware key string be 1 to 64 octets long instead
                // of exactly 16.
                issues.AddRange(CheckIndex(17342, new AccessRightsRestriction_t(true, false), "V_HW_ID_Key", new String_t { FixedLength = 16 }, StringEncoding.UTF8, 1, 64, 16, "TN_HW_ID_Key", "Hardware Identification Key", variableCollection, datatypeCollection, Path));
                // The bootmode status must be an unsigned integer, and 8 is compared with its
                // BitLength. A null encoding is passed because encoding is only examined for
                // strings.
                issues.AddRange(CheckIndex(17343, new AccessRightsRestriction_t(true, false), "V_BootmodeStatus", new UInteger_t(), null, 8, "TN_BootmodeStatus", "Bootmode status", variableCollection, datatypeCollection, Path));
                // Looked up by index alone, so single values are checked even when CheckIndex
                // reported a wrong id.
                Variable_t v_bootmodeStatus = variableCollection.Variables.Find(x => (x.Index == 17343));
                if (v_bootmodeStatus != null)
                {
                    Datatype_t datatype = v_bootmodeStatus.Datatype;
                    if (v_bootmodeStatus.DatatypeRef != null)
                    {
                        datatype = GenericChecker.ResolveProcessDataDatatype(v_bootmodeStatus.DatatypeRef, datatypeCollection);
                    }
                    if (datatype != null)
                    {
                        SingleValue_t singleValue0 = datatype.GetSingleValues().Find(x => x.Value.Equals("0"));
                        if (singleValue0 != null)
                        {
                            // For each of the values 0 and 1, the name is checked first and the
                            // text id only once the name is right. All these cases share FWDL_014
                            // and differ only in the message.
                            if (singleValue0.Name == null || !singleValue0.Name.Value.Equals("Bootloader is inactive"))
                            {
                                issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The single value: '0' within the variable must have the name: 'Bootloader is inactive'."));
                            }
                            else if (!singleValue0.Name.TextId.Equals("TN_BootmodeStatus_Inactive"))
                            {
                                issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The single value: '0 - Bootloader is inactive' must have the text id: 'TN_BootmodeStatus_Inactive'."));
                            }
                        }
                        else
                        {
                            issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The variable in index: 0x43BF (17343) (Bootmode Status) must contain a single value: 0 - 'Bootloader is inactive'."));
                        }

                        SingleValue_t singleValue1 = datatype.GetSingleValues().Find(x => x.Value.Equals("1"));
                        if (singleValue1 != null)
                        {
                            if (singleValue1.Name == null || !singleValue1.Name.Value.Equals("Bootloader is active"))
                            {
                                issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The single value: '1' within the variable must have the name: 'Bootloader is active'."));
                            }
                            else if (!singleValue1.Name.TextId.Equals("TN_BootmodeStatus_Active"))
                            {
                                issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The single value: '1 - Bootloader is active' must have the text id: 'TN_BootmodeStatus_Active'."));
                            }
                        }
                        else
                        {
                            issues.Add(new Issue_t(IssueId.FWDL_014, Path, $"The variable in index: 0x43BF (17343) (Bootmode Status) must contain a single value: 1 - 'Bootloader is active'."));
                        }
                    }
                }
                // Every check from here to the end, including the 16384 feature value, runs only
                // when a menu collection exists.
                if (userInterface?.MenuCollection != null)
                {
                    // A V_SystemCommand reference is flagged only if it has a Button whose value
                    // is 80, 81, 82 or 83. References without a button are allowed.
                    if (userInterface.MenuCollection.Items.Exists(menu => menu.ParameterRefCollection.Exists(param => param.VariableId.Equals("V_SystemCommand") && (param.Button != null && (param.Button.ButtonValue == "80" || param.Button.ButtonValue == "81" || param.Button.ButtonValue == "82" || param.Button.ButtonValue == "83")))))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_015, "User Interface", $"The system command: 80, 81, 82 and 83 can not appear in the menu collection as button."));
                    }
                    if (!features.ProfileCharacteristic.Contains(16384))
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_016, "Features", $"The profile characteristic does not contain the 16384 value. The value is mandatory."));
                    }
                    // A missing role menu set or identification menu is reported with the same
                    // FWDL_017 as a failed search.
                    if (userInterface.SpecialistRoleMenuSet != null && userInterface.SpecialistRoleMenuSet.IdentificationMenu != null)
                    {
                        // A menu id that GetMenu cannot resolve counts as not referencing
                        // V_HW_ID_Key. When it resolves, FindMenuInTree searches submenus too, so
                        // the key may sit below the identification menu.
                        IOLinkMenu_t menu = userInterface.MenuCollection.GetMenu(userInterface.SpecialistRoleMenuSet.IdentificationMenu);
                        // A new visited list is needed because FindMenuInTree treats any menu
                        // already in the list as a dead end.
                        List<string> visitedMenus = new List<string>();
                        if (menu == null || !FindMenuInTree("V_HW_ID_Key", menu, userInterface.MenuCollection.Items, visitedMenus))
                        {
                            issues.Add(new Issue_t(IssueId.FWDL_017, "User Interface / Role Menu Sets / Identification", $"The identification menu used in the Specialist Role must reference the variable: 'V_HW_ID_Key'. Referencing the parameter is mandatory when firmware download profile is supported."));
                        }
                    }
                    else
                    {
                        issues.Add(new Issue_t(IssueId.FWDL_017, "User Interface / Role Menu Sets / Identification", $"The identification menu used in the Specialist Role must reference the variable: 'V_HW_ID_Key'. Referencing the parameter is mandatory when firmware download profile is supported."));
                    }
                }
            }
            // Issues come out grouped by check, with BLOB issues before firmware-download ones.
            // Within each group they follow the order of the checks above.
            return issues;
        }
    }
}
