/*
 * Parses the shared test IODD into the object model and checks the result section by section, then
 * checks the ways the model is used afterwards. These cover switching languages with
 * IODDHandler_t.SetNewLanguage, writing the model out with ToXmlNode and parsing it back from a
 * temp file, how file names, the wireless revision and the antenna attribute are written, deep
 * copies made with Utility.Clone, and the parser's message when a section is missing. Texts live
 * in the static ExternalTextCollection, which both the language test and the round-trip test read,
 * and which the round-trip test changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using Xunit;

namespace SolvoTra.Tests.IOLinkIODD
{
    /// <summary>
    /// The collection is shared with the rule checker tests, so xUnit does not run these classes in
    /// parallel with each other.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class IoddParseTests
    {
        [Fact]
        public void ParseGivesTheDeviceAsWritten()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();

            Assert.Equal(888, iodd.DeviceBasicInfo.VendorId);
            Assert.Equal(4660u, iodd.DeviceBasicInfo.DeviceId);
            Assert.Equal("Test Device", iodd.DeviceBasicInfo.DeviceName);
            Assert.Equal(IODDVersion.V11, iodd.DeviceBasicInfo.IoddVersion);
            Assert.Equal(new[] { "TD-100", "TD-200" }, iodd.DeviceIdentity.DeviceVariantCollection.DeviceVariants.Select(x => x.ProductId));
            Assert.Equal(new ushort[] { 16384 }, iodd.Features.ProfileCharacteristic);
            Assert.True(iodd.Features.SupportedAccessLocks.DataStorage);

            // Standard variables are merged with the standard definitions and restricted as the device says.
            VariableCollection_t variables = iodd.VariableCollection;
            // The merged result has 10 standard variables.
            Assert.Equal(10, variables.StandardVariables.Count);
            // The variable at index 2 offers exactly 128, 130 and 160.
            Assert.Equal(new[] { "128", "130", "160" }, variables.GetVariable(2).Datatype.GetSingleValues().Select(x => x.Value));
            Assert.Equal("SolvoTra Test", ((String_t)variables.GetVariable("V_VendorName").Datatype).GetValue());
            Assert.Equal(8, ((String_t)variables.GetVariable("V_SerialNumber").Datatype).FixedLength);
            Assert.Equal(new[] { "0", "4" }, variables.GetVariable("V_DeviceStatus").Datatype.GetSingleValues().Select(x => x.Value));

            // Device variables with their datatypes and default values.
            Variable_t mode = variables.GetVariable("V_Mode");
            Assert.Equal("D_Mode", mode.DatatypeRef.DatatypeId);
            // The formatted value is the single value's name followed by the raw value in
            // parentheses, here 1.
            Assert.Equal("Standard (1)", ((UInteger_t)mode.Datatype).GetFormattedValue());
            Assert.Equal(new byte[] { 0xFF, 0xFB }, variables.GetVariable(66).GetRawData());
            Assert.Equal("Line A", ((String_t)variables.GetVariable("V_Label").Datatype).GetValue());
            var config = (Record_t)variables.GetVariable("V_Config").Datatype;
            Assert.Equal(new byte[] { 0x03, 0x00 }, config.GetRawValue());
            // Record item 2 carries a read-only access restriction.
            Assert.True(config.GetRecordItem(2).AccessRightRestriction.ReadOnly);
            Assert.Equal(4, ((Array_t)variables.GetVariable("V_Counters").Datatype).Count);
            Assert.IsType<UInteger_t>(iodd.DatatypeCollection.GetDatatype("D_Mode"));

            // Process data, bound to the process data variable.
            ProcessData_t processData = Assert.Single(iodd.ProcessDataCollection.Items);
            Assert.Equal("Distance", ((Record_t)processData.ProcessDataIn.Datatype).GetRecordItem(1).Name.Value);
            Assert.Equal(3, iodd.DeviceBasicInfo.ProcessDataInLength);
            Assert.Equal(1, iodd.DeviceBasicInfo.ProcessDataOutLength);
            // Same checks identity: the variable's datatype holds the very ProcessDataIn object of
            // the process data, not a copy.
            Assert.Same(processData.ProcessDataIn, ((ProcessDataUnion_t)variables.GetVariable("V_ProcessDataInput").Datatype).ProcessDataInOut);

            // Events and errors: standard references resolved, device ones parsed.
            Assert.Equal(new ushort[] { 0x4210, 0x8C10, 0x1800 }, iodd.EventCollection.Events.Select(x => x.Code));
            Assert.Equal(EventType.Warning, iodd.EventCollection.GetEvent(0x1800).EventType);
            // Errors with code 0x80 and 0x81 come back from the same GetError lookup.
            Assert.Equal("Index not available", iodd.GetError(0x80, 0x11).Name.Value);
            Assert.Equal("Teach-in failed", iodd.GetError(0x81, 0x01).Name.Value);
            Assert.Equal("Access denied", iodd.GetError(0x80, 0x23).Name.Value);

            // User interface: process data display, menus with references, buttons and conditions, role menus.
            ProcessDataRef_t pdRef = iodd.UserInterface.ProcessDataRefCollection.Items[0];
            // The first process data ref has no ProcessDataInfo of its own, yet per-item info
            // still gives a gradient of 0.1 and the unit mm.
            Assert.Null(pdRef.ProcessDataInfo);
            Assert.Equal(0.1m, pdRef.GetProcessDataRecordItemInfo(1).Gradient);
            Assert.Equal("mm", pdRef.GetProcessDataRecordItemInfo(1).UnitCode.Unit);
            Assert.Equal(DisplayFormats_t.Hex, iodd.UserInterface.ProcessDataRefCollection.Items[1].ProcessDataInfo.DisplayFormat.Format);
            Menu_t param = iodd.UserInterface.MenuCollection.Items.Find(x => x.Id == "M_Param");
            Assert.Equal(5, param.ReferenceCollection.Count);
            Assert.Same(mode, ((VariableRef_t)param.ReferenceCollection[0]).Variable);
            Assert.Equal("Filter", ((RecordItemRef_t)param.ReferenceCollection[2]).RecordItem.Name.Value);
            Assert.Equal("130", ((VariableRef_t)param.ReferenceCollection[4]).Button.ButtonValue);
            Condition_t fastMode = ((MenuRef_t)param.ReferenceCollection[3]).Condition;
            // The condition depends on V_Mode. It is false at the parsed value 1 and true once the
            // value is set to 2. This changes the parsed model, so it comes after the checks that
            // read V_Mode's value.
            Assert.False(fastMode.IsConditionMet());
            Assert.True(((UInteger_t)mode.Datatype).TrySetValue("2", out string error));
            Assert.True(fastMode.IsConditionMet());
            Assert.Equal("M_Observe", iodd.UserInterface.ObserverRoleMenuSet.ObservationMenu.MenuId);
            // The observer role defines no parameter menu, so that slot is null.
            Assert.Null(iodd.UserInterface.ObserverRoleMenuSet.ParameterMenu);
            Assert.Equal("M_Diag", iodd.UserInterface.SpecialistRoleMenuSet.DiagnosisMenu.MenuId);

            // Communication profile.
            PhysicalLayer_t physicalLayer = iodd.CommNetworkProfile.TransportLayers.PhysicalLayer;
            Assert.Equal(Bitrate.COM2, physicalLayer.Bitrate);
            Assert.Equal(2300u, physicalLayer.MinCycleTime);
            Assert.True(iodd.DeviceBasicInfo.IsduSupported);
            // The connection is looked up by the product id of the second variant.
            Connection_t connection = iodd.CommNetworkProfile.GetConnection("TD-200");
            Assert.Equal(ConnectionTypes.M12_4ConnectionT, connection.ConnectionType);
            Assert.Equal(4, connection.Wires.Count);
            Assert.Equal(new byte[] { 0x02 }, iodd.CommNetworkProfile.Test.Config1.Values);
            Assert.Equal(1, iodd.CommNetworkProfile.Test.Config7.EventATrigger.AppearValue);
        }

        [Fact]
        public void SetNewLanguageSwitchesTheTexts()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();
            // The test file provides English first and German second.
            Assert.Equal(new[] { Languages.EN, Languages.DE }, IOLinkDeviceDescriptionBase_t.ExternalTextCollection.Languages.Select(x => x.Language));

            // SetNewLanguage returns a separate model in German. The model parsed before keeps
            // English, as the last assertions show.
            IOLinkDeviceDescription_t german = IODDHandler_t.SetNewLanguage(Languages.DE, out string error);

            Assert.Equal("Testgerät", german.DeviceIdentity.DeviceName.Value);
            Assert.Equal("Betriebsart", german.VariableCollection.GetVariable("V_Mode").Name.Value);
            Assert.Equal("Schnell", german.VariableCollection.GetVariable("V_Mode").Datatype.GetSingleValues()[2].Name.Value);
            Assert.Equal("Threshold", german.VariableCollection.GetVariable("V_Threshold").Name.Value);   // not in German: the primary language's
            // An id that has no text in any language gives null.
            Assert.Null(IOLinkDeviceDescriptionBase_t.ExternalTextCollection.GetText("TI_Unknown"));
            Assert.Equal("Linse verschmutzt", german.EventCollection.GetEvent(0x1800).Name.Value);
            Assert.Equal("Mode", iodd.VariableCollection.GetVariable("V_Mode").Name.Value);

            // Switching back to English restores the English names.
            Assert.Equal("Mode", IODDHandler_t.SetNewLanguage(Languages.EN, out error).VariableCollection.GetVariable("V_Mode").Name.Value);
        }

        [Fact]
        public void ModelWrittenBackWithToXmlNodeParsesToTheSameValues()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();
            // Every language except English is removed from the static text collection before the
            // model is written.
            IOLinkDeviceDescriptionBase_t.ExternalTextCollection.Languages.RemoveAll(x => x.Language != Languages.EN);

            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The XML declaration is appended first and the root node second.
            doc.AppendChild(iodd.ToXmlNode(doc));
            string path = Path.Combine(TestPaths.TempFolder(), "Written-Device-IODD1.1.xml");
            doc.Save(path);

            // Parse returns null on failure and fills error, which becomes the assertion message
            // on the next line.
            IOLinkDeviceDescription_t again = IODDHandler_t.Parse(path, out string error);

            Assert.True(again != null, error);
            // Ids are paired with their indexes, so both order and placement have to match after
            // the round trip.
            Assert.Equal(iodd.VariableCollection.Variables.Select(x => x.Id + "@" + x.Index), again.VariableCollection.Variables.Select(x => x.Id + "@" + x.Index));
            Assert.Equal(iodd.VariableCollection.Variables.Select(x => x.Name.Value), again.VariableCollection.Variables.Select(x => x.Name.Value));
            // The raw data is compared as hex strings, so the byte contents are compared rather
            // than array references.
            Assert.Equal(iodd.VariableCollection.Variables.Select(x => Convert.ToHexString(x.GetRawData())), again.VariableCollection.Variables.Select(x => Convert.ToHexString(x.GetRawData())));
            Assert.Equal(iodd.VariableCollection.GetVariable(2).Datatype.GetSingleValues().Select(x => x.Value), again.VariableCollection.GetVariable(2).Datatype.GetSingleValues().Select(x => x.Value));
            Assert.True(((Record_t)iodd.ProcessDataCollection.Items[0].ProcessDataIn.Datatype).EquivalentTo((Record_t)again.ProcessDataCollection.Items[0].ProcessDataIn.Datatype));
            Assert.Equal(iodd.EventCollection.Events.Select(x => x.Code), again.EventCollection.Events.Select(x => x.Code));
            Assert.Equal(iodd.ErrorCollection.ErrorTypes.Select(x => x.Name.Value), again.ErrorCollection.ErrorTypes.Select(x => x.Name.Value));
            // Each menu id is joined with its reference count, so a lost reference changes the
            // string.
            Assert.Equal(iodd.UserInterface.MenuCollection.Items.Select(x => x.Id + x.ReferenceCollection.Count), again.UserInterface.MenuCollection.Items.Select(x => x.Id + x.ReferenceCollection.Count));
            Assert.Equal("mm", again.UserInterface.ProcessDataRefCollection.Items[0].GetProcessDataRecordItemInfo(1).UnitCode.Unit);
            Assert.Equal("TD-200", again.DeviceIdentity.DeviceVariantCollection.DeviceVariants[1].ProductId);
            Assert.Equal(2300u, again.CommNetworkProfile.TransportLayers.PhysicalLayer.MinCycleTime);
            Assert.Equal(65, again.CommNetworkProfile.Test.Config7.Index);
        }

        [Fact]
        public void FileNamesWirelessRevisionAndAntennaAreWrittenAsParsed()
        {
            var doc = new XmlDocument();
            var identity = new DeviceIdentity_t { VendorLogo = "Acme-logo.png" };
            // With V11 the vendor logo file name is written to the name attribute.
            Assert.Equal("Acme-logo.png", ((XmlElement)identity.ToXmlNode(doc, IODDVersion.V11)).GetElementsByTagName("VendorLogo")[0].Attributes["name"].Value);
            identity.DeviceName = new TextRef_t("TN_DeviceName", "Sensor");
            // With V10 the device name is still written, and exactly once.
            Assert.Single(((XmlElement)identity.ToXmlNode(doc, IODDVersion.V10)).GetElementsByTagName("DeviceName"));
            var variant = (XmlElement)new DeviceVariant_t { ProductId = "P1", DeviceSymbol = "Acme-pic.png", DeviceIcon = "Acme" }.ToXmlNode(doc, IODDVersion.V11);
            // The symbol is written as given, but the icon "Acme" is written as "Acme-icon.png".
            Assert.Equal(("Acme-pic.png", "Acme-icon.png"), (variant.GetAttribute("deviceSymbol"), variant.GetAttribute("deviceIcon")));

            // LoadXml replaces the document's content, so the same doc now holds the wireless
            // profile that is parsed next.
            doc.LoadXml("<CommNetworkProfile iolinkRevision=\"V1.1\" iolinkWirelessRevision=\"V1.0\"><TransportLayers><PhysicalLayer minCycleTime=\"5000\" maxTxPower=\"10\" doubleSlot=\"false\" hasInternalAntenna=\"true\" /></TransportLayers></CommNetworkProfile>");
            var written = (XmlElement)new WirelessCommNetworkProfile_t(doc.DocumentElement).ToXmlNode(doc);
            Assert.Equal("V1.0", written.GetAttribute("iolinkWirelessRevision"));
            Assert.Equal("true", ((XmlElement)written.GetElementsByTagName("PhysicalLayer")[0]).GetAttribute("hasInternalAntenna"));
        }

        [Fact]
        public void CloneGivesAnEqualSeparateCopy()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();

            IOLinkDeviceDescription_t copy = Utility.Clone(iodd);

            var original = (UInteger_t)iodd.VariableCollection.GetVariable("V_Threshold").Datatype;
            var copied = (UInteger_t)copy.VariableCollection.GetVariable("V_Threshold").Datatype;
            // Right after cloning, the copy's datatype has the same value as the original's and is
            // equivalent to it.
            Assert.Equal(original.GetValue(), copied.GetValue());
            Assert.True(copied.EquivalentTo(original));
            Assert.Equal(iodd.UserInterface.MenuCollection.Items.Count, copy.UserInterface.MenuCollection.Items.Count);

            // Setting 3000 on the copy leaves the original at "1000", so the two models do not
            // share datatype objects.
            Assert.True(copied.TrySetValue("3000", out string error));
            Assert.Equal("1000", original.GetValue());
        }

        [Fact]
        public void AnIoddWithAMissingSectionGivesTheParserMessage()
        {
            // The fixture is loaded without parsing, because this test parses a changed copy of
            // TestIodd instead.
            StandardDefinitionsFixture.Load();
            var doc = new XmlDocument();
            doc.Load(StandardDefinitionsFixture.TestIodd);
            // Only the first DeviceIdentity element is removed before the file is saved.
            XmlNode identity = doc.GetElementsByTagName("DeviceIdentity")[0];
            identity.ParentNode.RemoveChild(identity);
            string path = Path.Combine(TestPaths.TempFolder(), "Broken-Device-IODD1.1.xml");
            doc.Save(path);

            // Parse returns null for the broken file and reports the missing section in error.
            Assert.Null(IODDHandler_t.Parse(path, out string error));
            Assert.Equal("DeviceIdentity node is missing from the IODD xml file.", error);
        }
    }
}
