/*
 * Validates a device's Features_t and returns an issue list. It checks the profile count against
 * the configured maximum and flags repeated profile ids. For version 1.1.3 devices it discourages
 * parameter and data-storage locks. It requires SupportedAccessLocks when the standard variable
 * V_DeviceAccessLocks exists. For version 1.1.3 devices it also requires the
 * identification-and-diagnosis profile and flags the lower function classes that profile already
 * covers. Each check runs independently and appends to one list, and static settings shared by all
 * callers supply the limit and the module name.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Profiles;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Checkers
{
    public static class FeaturesChecker
    {
        public static CheckerSettings CheckerSettings { get; set; } = new CheckerSettings();
        /// <summary>
        /// Used as the Module of every issue this class creates. It is static and settable, so a
        /// change affects all later calls.
        /// </summary>
        public static string BaseModuleName { get; set; } = "Features";


        /// <summary>
        /// Features and variableCollection, together with its StandardVariables, are dereferenced
        /// without null checks. Only ProfileCharacteristic and SupportedAccessLocks may be null.
        /// </summary>
        public static List<Issue_t> Validate(Features_t features, VariableCollection_t variableCollection, bool isV113Device)
        {
            List<Issue_t> issueList = new();

            // Number of implemented profiles
            MaximumValueProperty_t maxNumberOfProfilesSettings = CheckerSettings.UpperLimits.SetMaxVals.Find(x => x.PropertyId.Equals(PropertyId.MaximumNumberOfImplementedProfiles));
            // The comparison is strict, so a count equal to the maximum passes; with a maximum of
            // 4, five profiles raise FE_001. When ProfileCharacteristic is null, short-circuiting
            // skips the read of the looked-up setting.
            if (features.ProfileCharacteristic != null && features.ProfileCharacteristic.Count > maxNumberOfProfilesSettings.MaximumValue)
            {
                issueList.Add(
                    new Issue_t
                    {
                        Id = IssueId.FE_001,
                        Module = BaseModuleName,
                        Message = $"The number of implemented profiles ({features.ProfileCharacteristic.Count}) exceeds the allowed maximum ({maxNumberOfProfilesSettings.MaximumValue})."
                    }
                );
            }

            // Duplicated ProfileId
            if (features.ProfileCharacteristic != null)
            {
                // Groups by the id itself, so an id listed three times still yields one FE_002.
                // The message prints the id as four-digit hex and as decimal, for example "0x0001
                // (1)".
                var duplicateValues = features.ProfileCharacteristic.GroupBy(o => o)
                                                        .Where(x => x.Count() > 1)
                                                        .Select(x => x.Key);
                foreach (ushort duplicateValue in duplicateValues)
                {
                    issueList.Add(
                        new Issue_t
                        {
                            Id = IssueId.FE_002,
                            Module = BaseModuleName,
                            Message = $"The profile id: 0x{duplicateValue:X4} ({duplicateValue}) added multiple times in the profile characteristic."
                        }
                    );
                }
            }

            // Both lock checks depend on SupportedAccessLocksDefined(). They are independent, so a
            // device with both locks set gets both FE_004 and FE_005.
            if (features.SupportedAccessLocksDefined())
            {
                if (isV113Device && features.SupportedAccessLocks.Parameter)
                {
                    issueList.Add(
                        new Issue_t
                        {
                            Id = IssueId.FE_004,
                            Module = BaseModuleName,
                            Message = $"According IO-Link Interface and System Specification Version 1.1.3, it is highly recommended, that parameter lock shall not be implemented in the devices."
                        }
                    );
                }

                if (isV113Device && features.SupportedAccessLocks.DataStorage)
                {
                    issueList.Add(
                        new Issue_t
                        {
                            Id = IssueId.FE_005,
                            Module = BaseModuleName,
                            Message = $"According IO - Link Interface and System Specification Version 1.1.3, it is highly recommended, that dataStorage lock shall not be implemented in the devices."
                        }
                    );
                }
            }

            // Does SupportedAccessLocks attribute exist if V_DeviceAccessLocks std variable is defined
            if (variableCollection.StandardVariables.Exists(x => x.Id.Equals("V_DeviceAccessLocks")) && features.SupportedAccessLocks == null)
            {
                // This check uses a null test rather than SupportedAccessLocksDefined() and runs
                // for every device version. The id match is an exact, case-sensitive string
                // comparison.
                issueList.Add(
                    new Issue_t
                    {
                        Id = IssueId.FE_003,
                        Module = BaseModuleName,
                        Message = $"The SupportedAccessLocks shall be present if the standard variable V_DeviceAccessLocks is supported.",
                    });
            }

            // The profile-hierarchy rules below apply only to version 1.1.3 devices.
            if (isV113Device)
            {
                // A null list or a list without the identification-and-diagnosis profile id raises
                // only FE_006. This Issue_t is built through its constructor rather than an
                // initializer, so no message or specification is set here.
                if (features.ProfileCharacteristic == null || !features.ProfileCharacteristic.Exists(pid => pid.Equals(IdentificationAndDiagnosisProfile.Id)))
                {
                    Issue_t issue = new(IssueId.FE_006, BaseModuleName);
                    issueList.Add(issue);
                }
                else
                {
                    // This runs only when the identification-and-diagnosis profile is present.
                    // Each of the four lower function classes is tested separately and can add its
                    // own FE_007, so a list holding that profile plus DeviceDiagnosis and
                    // ProcessDataVariable yields two FE_007 issues.
                    if (features.ProfileCharacteristic.Exists(pid => pid.Equals(DeviceIdentificationProfile.Id)))
                    {
                        issueList.Add(
                            new Issue_t
                            {
                                Id = IssueId.FE_007,
                                Module = BaseModuleName,
                                Message = $"The function class '{DeviceIdentificationProfile.Name}' ({DeviceIdentificationProfile.Pid}) is already incorporated by the higher profile id '{IdentificationAndDiagnosisProfile.Name}' ({IdentificationAndDiagnosisProfile.Pid}), the function class shall not be omitted from the profile characteristic.",
                                Specification = "IOL_Common-Profile_D1091_Dec2020; Table 8"
                            }
                        );
                    }

                    // Shares the FE_007 Id with the sibling checks; only the profile names in the
                    // message tell the issues apart.
                    if (features.ProfileCharacteristic.Exists(pid => pid.Equals(DeviceDiagnosisProfile.Id)))
                    {
                        issueList.Add(
                            new Issue_t
                            {
                                Id = IssueId.FE_007,
                                Module = BaseModuleName,
                                Message = $"The function class '{DeviceDiagnosisProfile.Name}' ({DeviceDiagnosisProfile.Pid}) is already incorporated by the higher profile id '{IdentificationAndDiagnosisProfile.Name}' ({IdentificationAndDiagnosisProfile.Pid}), the function class shall not be omitted from the profile characteristic.",
                                Specification = "IOL_Common-Profile_D1091_Dec2020; Table 8"
                            }
                        );
                    }

                    if (features.ProfileCharacteristic.Exists(pid => pid.Equals(ProcessDataVariableProfile.Id)))
                    {
                        issueList.Add(
                            new Issue_t
                            {
                                Id = IssueId.FE_007,
                                Module = BaseModuleName,
                                Message = $"The function class '{ProcessDataVariableProfile.Name}' ({ProcessDataVariableProfile.Pid}) is already incorporated by the higher profile id '{IdentificationAndDiagnosisProfile.Name}' ({IdentificationAndDiagnosisProfile.Pid}), the function class shall not be omitted from the profile characteristic.",
                                Specification = "IOL_Common-Profile_D1091_Dec2020; Table 8"
                            }
                        );
                    }

                    // This is the last of the four covered function classes tested; each one found
                    // adds its own FE_007.
                    if (features.ProfileCharacteristic.Exists(pid => pid.Equals(ExtendedIdentificationProfile.Id)))
                    {
                        issueList.Add(
                            new Issue_t
                            {
                                Id = IssueId.FE_007,
                                Module = BaseModuleName,
                                Message = $"The function class '{ExtendedIdentificationProfile.Name}' ({ExtendedIdentificationProfile.Pid}) is already incorporated by the higher profile id '{IdentificationAndDiagnosisProfile.Name}' ({IdentificationAndDiagnosisProfile.Pid}), the function class shall not be omitted from the profile characteristic.",
                                Specification = "IOL_Common-Profile_D1091_Dec2020; Table 8"
                            }
                        );
                    }
                }
            }

            // The list may be empty. Issues appear in check order: count, duplicates, locks, the
            // V_DeviceAccessLocks rule, then the profile rules.
            return issueList;
        }
    }
}
