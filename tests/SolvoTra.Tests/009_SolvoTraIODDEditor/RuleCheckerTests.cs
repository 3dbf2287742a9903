/*
 * Tests the editor's rule checker by parsing the shared test IODD, planting faults in the parsed
 * object model, running RuleChecker_t.Validate and looking for the expected issue ids. A theory
 * drives one case per checker area from the Faults table, and the text before the colon chooses
 * the change to make. The facts check that the unchanged model raises none of the table's ids,
 * that entries lacking optional parts raise no false VAR_027, how direct parameters mix standard
 * command references with their own single values, and that settings applied through
 * RuleChecker_t.ApplySettings change severities and allowed event ranges. Both the checker
 * settings and ExternalTextCollection are static, so their state outlives a single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.IODDEditor
{
    /// <summary>
    /// The editor's rule checker over the shared test IODD: each fault is put into the parsed model.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class RuleCheckerTests
    {
        /// <summary>
        /// One fault in each checker's area and the issue it must raise.
        /// </summary>
        public static readonly TheoryData<string, IssueId> Faults = new TheoryData<string, IssueId>
        {
            { "document info: released yesterday", IssueId.DI_015 },
            { "identity: no vendor id", IssueId.DI_011 },
            { "features: profile listed twice", IssueId.FE_002 },
            { "communication: cycle time below 400 µs", IssueId.COM_029 },
            { "datatypes: id used twice", IssueId.DT_008 },
            { "variables: index in the reserved range", IssueId.VAR_016 },
            { "process data: input without name", IssueId.PD_021 },
            { "menus: reference to a missing menu", IssueId.ME_013 },
            { "menus: menus referencing each other", IssueId.ME_007 },
            { "events: code in a reserved range", IssueId.E_002 },
            { "errors: vendor error with code 0x82", IssueId.ER_001 },
            { "test config: Config1 on a missing index", IssueId.TC_007 },
            { "texts: empty text", IssueId.EXT_001 },
            { "wireless: WDeviceMode missing", IssueId.WIR_015 },
            { "safety: safety parameter outside its index range", IssueId.SFT_007 },
            { "blob: profile without V_BLOB_ID", IssueId.BLOB_001 },
            { "business logic: device variable with a standard id", IssueId.VAR_052 },
        };

        /// <summary>
        /// Every test starts from this model, so a model left unchanged passes DI_015. The
        /// "document info" case then overwrites the date with yesterday to make DI_015 fire.
        /// </summary>
        private static IOLinkDeviceDescription_t ParseTestIodd()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();
            // DI_015 asks for today's release date; the file's date is fixed, so the tests set it.
            iodd.DocumentInfo.ReleaseDate = DateTime.Today;
            return iodd;
        }

        /// <summary>
        /// Only the issue ids are kept, so a test can assert on an id without looking at module or
        /// severity. commNetworkProfile is handed to Validate as given, and it is null unless a
        /// test passes a profile of its own.
        /// </summary>
        private static List<IssueId> Check(IOLinkDeviceDescription_t iodd, CommNetworkProfileBase_t commNetworkProfile = null)
        {
            return RuleChecker_t.Validate(iodd, commNetworkProfile).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Builds the smallest device variable the tests need: an 8-bit unsigned datatype and a
        /// name that reuses V_Mode's text id. Only the id and the index change between the tests
        /// that use it.
        /// </summary>
        private static Variable_t NewVariable(string id, ushort index)
        {
            return new Variable_t { Id = id, Index = index, AccessRights = new AccessRights_t(true, false), Datatype = new UInteger_t { BitLength = 8 }, Name = new TextRef_t("TI_V_Mode", "Mode") };
        }

        [Theory]
        [MemberData(nameof(Faults))]
        public void EachCheckerReportsTheFaultInItsArea(string fault, IssueId expected)
        {
            IOLinkDeviceDescription_t iodd = ParseTestIodd();
            // This stays null for every area except "wireless", which swaps in a separate profile
            // for Validate.
            CommNetworkProfileBase_t commNetworkProfile = null;
            // Only the area prefix is used, e.g. "menus: menus referencing each other" becomes
            // "menus". Both menu rows share that prefix, so the case guarded by when has to come
            // before the unguarded "menus" case, which takes the other row.
            switch (fault.Split(':')[0])
            {
                case "document info": iodd.DocumentInfo.ReleaseDate = DateTime.Today.AddDays(-1); break;
                case "identity": iodd.DeviceIdentity.VendorId = 0; break;
                // The parsed model already lists 0x4000 (16384), so adding it again lists that
                // profile twice.
                case "features": iodd.Features.ProfileCharacteristic.Add(0x4000); break;
                // 300 is below the 400 bound named in the row's fault text.
                case "communication": iodd.CommNetworkProfile.TransportLayers.PhysicalLayer.MinCycleTime = 300; break;
                // The parsed collection already holds a datatype with id D_Mode, so this is a
                // second datatype with the same id.
                case "datatypes": iodd.DatatypeCollection.Items.Add(new UInteger_t { Id = "D_Mode", BitLength = 8 }); break;
                // Index 5 is the reserved index named in the row.
                case "variables": iodd.VariableCollection.GetVariable("V_Mode").Index = 5; break;
                case "process data": iodd.ProcessDataCollection.Items[0].ProcessDataIn.Name = null; break;
                // The second menu gets a reference to an id that no menu in the collection has.
                case "menus" when expected == IssueId.ME_013: iodd.UserInterface.MenuCollection.Items[1].ReferenceCollection.Add(new MenuRef_t("M_Missing")); break;
                // The third menu gets a reference back to M_Param. The test expects this to be
                // reported as menus referencing each other.
                case "menus": iodd.UserInterface.MenuCollection.Items[2].ReferenceCollection.Add(new MenuRef_t("M_Param")); break;
                // Event 6144 is 0x1800. Moving it to 0x3000 puts it in the range the row calls
                // reserved. The settings test later allows 0x3000–0x30FF, which suppresses the
                // same issue.
                case "events": iodd.EventCollection.GetEvent(6144).Code = 0x3000; break;
                // The vendor error with code 0x81 is moved to 0x82.
                case "errors": iodd.ErrorCollection.ErrorTypes.Find(x => x.Code == 0x81).Code = 0x82; break;
                case "test config": iodd.CommNetworkProfile.Test.Config1.Index = 99; break;
                // The text is changed through the static ExternalTextCollection, not through iodd,
                // and the checker is expected to pick it up from there.
                case "texts": IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage.TextCollection["TI_V_Label"] = string.Empty; break;
                // A fresh wireless profile is passed as the second argument to Validate. The row
                // expects WDeviceMode to be missing from it.
                case "wireless": commNetworkProfile = new WirelessCommNetworkProfile_t(); break;
                case "safety": iodd.VariableCollection.Variables.Add(NewVariable("V_FSP_Limit", 100)); break;
                case "blob": iodd.Features.ProfileCharacteristic.Add(0x0030); break;
                // The id V_VendorText is given to a device variable, and the row expects this to
                // be flagged as a standard id.
                case "business logic": iodd.VariableCollection.Variables.Add(NewVariable("V_VendorText", 100)); break;
            }

            // Contains is used rather than equality, because the change may raise other issues as
            // well.
            Assert.Contains(expected, Check(iodd, commNetworkProfile));
        }

        [Fact]
        public void TheCleanIoddRaisesNoneOfTheseIssues()
        {
            List<IssueId> issues = Check(ParseTestIodd());

            // Each Faults row is an object[] whose second element is the IssueId. The clean model
            // may raise other ids, but none of the ones in the table.
            Assert.Empty(issues.Intersect(Faults.Select(x => (IssueId)x[1])));
        }

        [Fact]
        public void EntriesWithoutTheirOptionalPartsAreCheckedWithoutFalseIssues()
        {
            IOLinkDeviceDescription_t iodd = ParseTestIodd();
            // V_DirectParameters_1 with a single value but no record item ref, a BLOB id value without a name
            iodd.VariableCollection.StandardVariables.Find(x => x.Id == "V_DirectParameters_1").SingleValues.Add(new SingleValue_t("128", null));
            // Adding profile 0x0030 means a V_BLOB_ID variable is needed, so one is added next at
            // index 49.
            iodd.Features.ProfileCharacteristic.Add(0x0030);
            Variable_t blobId = NewVariable("V_BLOB_ID", 49);
            var type = new Integer_t { BitLength = 16 };
            type.SingleValues.Add(new SingleValue_t("0", new TextRef_t("TN_BLOB_ID_Idle", "Idle")));
            // This value has no name, which is the nameless BLOB id value the comment above
            // describes.
            type.SingleValues.Add(new SingleValue_t("2", null));
            blobId.Datatype = type;
            iodd.VariableCollection.Variables.Add(blobId);

            // No profile is passed, so the parameter's default of null is used.
            List<Issue_t> issues = RuleChecker_t.Validate(iodd);

            // BLOB_009 has to be reported. The false issue ruled out next is VAR_027 on
            // V_DeviceAccessLocks.
            Assert.Contains(issues, x => x.Id == IssueId.BLOB_009);
            // V_DeviceAccessLocks' record item ref holds no values
            Assert.DoesNotContain(issues, x => x.Id == IssueId.VAR_027 && x.Module.EndsWith("V_DeviceAccessLocks"));
        }

        [Fact]
        public void DirectParametersTakeTheStandardCommandsAsReferencesAndOwnCommandsAsSingleValues()
        {
            IOLinkDeviceDescription_t iodd = ParseTestIodd();
            StdVariableRef_t directParameters = iodd.VariableCollection.StandardVariables.Find(x => x.Id == "V_DirectParameters_1");
            // The default value 128 is also offered as a standard single-value reference on the
            // next lines, together with record item ref subindex 16 and the device's own value
            // 160.
            directParameters.DefaultValue = "128";
            directParameters.StdRecordItemRefs.Add(new StdRecordItemRef_t { Subindex = 16 });
            directParameters.StdSingleValueRefs.Add(new StdSingleValueRef_t("128"));
            directParameters.SingleValues.Add(new SingleValue_t("160", new TextRef_t("TI_SystemCommand_Teach", "Teach")));

            // With 128 as a reference and 160 as an own single value, VAR_027 must not be raised
            // for this variable.
            Assert.DoesNotContain(RuleChecker_t.Validate(iodd), x => x.Id == IssueId.VAR_027 && x.Module.EndsWith("V_DirectParameters_1"));

            // Adding 132 as a standard reference has to turn VAR_027 on, while 128 was accepted.
            // Validate runs again on the same changed model.
            directParameters.StdSingleValueRefs.Add(new StdSingleValueRef_t("132"));
            Assert.Contains(RuleChecker_t.Validate(iodd), x => x.Id == IssueId.VAR_027 && x.Module.EndsWith("V_DirectParameters_1"));
        }

        [Fact]
        public void TheUsersSeveritiesAndRangesAreTheOnesUsed()
        {
            IOLinkDeviceDescription_t iodd = ParseTestIodd();
            // These two lines plant faults that would raise E_002 and DI_011 under the default
            // settings.
            iodd.EventCollection.GetEvent(6144).Code = 0x3000;
            iodd.DeviceIdentity.VendorId = 0;
            CheckerSettings settings = new CheckerSettings();
            settings.Rules.SetRules.Find(x => x.Id == IssueId.DI_011).Type = IssueType.Disabled;
            // The model is expected to raise ME_021 anyway, because the assertion below reads the
            // Type of the issue it finds.
            settings.Rules.SetRules.Find(x => x.Id == IssueId.ME_021).Type = IssueType.Error;
            // The event moved to 0x3000 falls inside the added range 0x3000–0x30FF, so E_002 must
            // disappear.
            settings.AllowedEventRanges.SetRanges.First(x => x.PropertyId == PropertyId.AllowedEventRangesWithProfile).AllowedRange.Add(new SolvoTra.IODD_Editor.Classes.Range_t<int>(0x3000, 0x30FF));
            // ApplySettings changes state that Validate uses on later calls. The finally block
            // reinstalls default settings, so tests that run afterwards see the defaults even if
            // an assertion fails.
            try
            {
                RuleChecker_t.ApplySettings(settings);
                List<Issue_t> issues = RuleChecker_t.Validate(iodd);

                Assert.DoesNotContain(issues, x => x.Id == IssueId.DI_011 || x.Id == IssueId.E_002);
                Assert.Equal(IssueType.Error, issues.Find(x => x.Id == IssueId.ME_021).Type);
            }
            finally
            {
                RuleChecker_t.ApplySettings(new CheckerSettings());
            }
        }
    }
}
