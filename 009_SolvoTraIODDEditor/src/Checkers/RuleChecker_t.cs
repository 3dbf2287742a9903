/*
 * Runs a fixed series of static rule checkers over a parsed IODD model and gathers their issues
 * into one list. ApplySettings stores one settings object in static fields of Issue_t and of
 * several checkers, so it has to run before Validate for those rules to use it, and it holds for
 * every later call. Validate first derives what the checkers need: a variable collection without
 * the standard variables, editor copies of the process data and user interface, version, profile
 * and ISDU flags, and the M-sequence mode types. It then calls the checkers in a fixed order, adds
 * the wireless and safety checks only when their conditions hold, and drops disabled issues at the
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Types;
using static SolvoTra.IODD_Editor.Classes.Enums;

namespace SolvoTra.IODD_Editor.Checkers
{
    /// <summary>
    /// Runs the built-in rule checkers over an IODD model with one set of checker settings.
    /// </summary>
    public static class RuleChecker_t
    {
        /// <summary>
        /// Hands the settings to every checker that reads them and to <see cref="Issue_t"/>, which takes the
        /// severity of each rule from them.
        /// </summary>
        public static void ApplySettings(CheckerSettings checkerSettings)
        {
            // Only the checkers assigned here receive settings; the other checkers that Validate
            // calls get none from this method.
            Issue_t.CheckerSettings = checkerSettings;
            GenericChecker.CheckerSettings = checkerSettings;
            DocumentInfoChecker.CheckerSettings = checkerSettings;
            DeviceIdentityChecker.CheckerSettings = checkerSettings;
            FeaturesChecker.CheckerSettings = checkerSettings;
            CommNetworkChecker.CheckerSettings = checkerSettings;
            DatatypeChecker.CheckerSettings = checkerSettings;
            VariableChecker.CheckerSettings = checkerSettings;
            ProcessDataCollectionChecker.CheckerSettings = checkerSettings;
            MenuChecker.CheckerSettings = checkerSettings;
            EventChecker.CheckerSettings = checkerSettings;
            ExternalTextChecker.CheckerSettings = checkerSettings;
        }

        /// <summary>
        /// Checks the IODD with every checker that applies to it and gives the issues whose rule is not disabled.
        /// </summary>
        /// <param name="iodd">The parsed (or edited) IODD.</param>
        /// <param name="commNetworkProfile">The profile to check instead of the IODD's wired one (a wireless device's).</param>
        public static List<Issue_t> Validate(IOLinkDeviceDescription_t iodd, CommNetworkProfileBase_t commNetworkProfile = null)
        {
            // With no profile given, the IODD's own profile is checked.
            commNetworkProfile ??= iodd.CommNetworkProfile;

            // The parsed collection holds the standard variables among its variables (the lookups of references and
            // indexes need them); the editor's own collection, which the variable rules expect, holds the device's variables only.
            VariableCollection_t merged = iodd.VariableCollection;
            VariableCollection_t variables = new VariableCollection_t();
            variables.StandardVariables.AddRange(merged.StandardVariables);
            // Leaves out the DirectParameterOverlay and every variable that backs a standard
            // variable entry; the overlay is set separately on the next lines.
            variables.Variables.AddRange(merged.Variables.Where(x => x != merged.DirectParameterOverlay && !merged.StandardVariables.Exists(s => s.Variable == x)));
            variables.DirectParameterOverlay = merged.DirectParameterOverlay;
            DatatypeCollection_t datatypes = iodd.DatatypeCollection;
            // The editor's own copies are built from the model here, because the checkers below
            // expect those types.
            IOLinkProcessDataCollection_t processData = new IOLinkProcessDataCollection_t(iodd.ProcessDataCollection);
            IOLinkUserInterface_t userInterface = new IOLinkUserInterface_t(iodd.UserInterface);
            ExternalTextCollection_t texts = IOLinkDeviceDescriptionBase_t.ExternalTextCollection;
            bool isV113Device = merged.IsV113Device();
            bool isProfile = iodd.Features.ProfileCharacteristic.Count > 0;
            // ISDU counts as supported for any profile that is not the wired CommNetworkProfile_t;
            // for a wired profile the physical layer's flag decides.
            bool isduSupported = !(commNetworkProfile is CommNetworkProfile_t wired) || wired.TransportLayers.PhysicalLayer.IsduSupported;
            // Only a WirelessCommNetworkProfile_t counts as wireless; every other profile is
            // treated as wired.
            NetworkType networkType = commNetworkProfile is WirelessCommNetworkProfile_t ? NetworkType.Wireless : NetworkType.Wired;

            // The Type_0 defaults remain for non-wired profiles; only a wired profile derives the
            // modes from its M-sequence capability and the process data lengths.
            OperateModeType operateModeType = OperateModeType.Type_0;
            PreoperateModeType preoperateModeType = PreoperateModeType.Type_0;
            if (commNetworkProfile is CommNetworkProfile_t wiredProfile)
            {
                byte mSequenceCapability = wiredProfile.TransportLayers.PhysicalLayer.MSequenceCapability;
                operateModeType = Utility.GetOperateType(mSequenceCapability, iodd.ProcessDataCollection.GetProcessDataInLength(), iodd.ProcessDataCollection.GetProcessDataOutLength());
                preoperateModeType = Utility.GetPreoperateType(mSequenceCapability);
            }

            // Issues appear in the list in the order the checkers are called below.
            List<Issue_t> issues = new List<Issue_t>();
            issues.AddRange(DocumentInfoChecker.Validate(iodd.DocumentInfo));
            issues.AddRange(DeviceIdentityChecker.Validate(iodd.DeviceIdentity));
            issues.AddRange(FeaturesChecker.Validate(iodd.Features, variables, isV113Device));
            issues.AddRange(CommNetworkChecker.Validate(commNetworkProfile, processData, operateModeType, preoperateModeType, iodd.DeviceIdentity, "Communication"));
            issues.AddRange(DatatypeChecker.Validate(datatypes, variables, processData));
            issues.AddRange(VariableChecker.Validate(variables, datatypes, processData, iodd.Features, isProfile, isduSupported, networkType != NetworkType.Wired, isV113Device));
            issues.AddRange(ProcessDataCollectionChecker.Validate(processData, datatypes, merged, operateModeType, networkType));
            issues.AddRange(MenuChecker.Validate(userInterface, merged, processData, datatypes, isV113Device));
            // Errors that match a standard error by both code and additional code, and events
            // whose code is a standard event, are skipped, so only device-specific entries are
            // checked.
            issues.AddRange(ErrorChecker.Validate(iodd.ErrorCollection.ErrorTypes.Where(x => !StandardDefinitionsParser_t.StandardErrors.Exists(s => s.Code == x.Code && s.AdditionalCode == x.AdditionalCode))));
            issues.AddRange(EventChecker.Validate(iodd.EventCollection.Events.Where(x => !StandardDefinitionsParser_t.StandardEvents.ContainsKey(x.Code)), iodd.Features, commNetworkProfile.CompatibleWith));
            // A profile without a Test element is checked as an empty Test_t; the last argument
            // tells whether the IODD declares any events at all.
            issues.AddRange(TestConfigChecker.Validate(commNetworkProfile.Test ?? new Test_t(), merged, datatypes, isduSupported, iodd.EventCollection.Events.Count > 0));
            issues.AddRange(ExternalTextChecker.Validate(texts));
            if (commNetworkProfile is WirelessCommNetworkProfile_t wirelessProfile)
            {
                issues.AddRange(WirelessChecker.Validate(merged, datatypes, processData, wirelessProfile));
            }
            // The safety rules run when the safety profile is declared or any variable id starts
            // with "V_FSP_"; variables with a null id do not match.
            if (iodd.Features.ProfileCharacteristic.Contains(Profiles.SafetyProfile.Id) || merged.Variables.Exists(x => x.Id != null && x.Id.StartsWith("V_FSP_")))
            {
                issues.AddRange(SafetyChecker.Validate(merged, datatypes, processData, iodd.UserInterface.MenuCollection, "Safety"));
            }
            issues.AddRange(BlobProfileChecker.Validate(iodd.DocumentInfo, iodd.DeviceIdentity, iodd.Features, commNetworkProfile, datatypes, merged, userInterface));
            issues.AddRange(BusinessLogicChecker.Validate(iodd.DeviceIdentity.DeviceVariantCollection, variables, processData, userInterface.MenuCollection, datatypes, iodd.EventCollection, texts));

            // Disabled issues are removed only after every checker has run, so the individual
            // checkers can report them without filtering.
            issues.RemoveAll(x => x.Type == IssueType.Disabled);
            return issues;
        }
    }
}
