namespace SolvoTra.IODD_Editor.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TextResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolvoTra.IODD_Editor.Resources.TextResources", typeof(TextResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string _018550x000x73F {
            get {
                return ResourceManager.GetString("_018550x000x73F", resourceCulture);
            }
        }
        
        public static string _0250 {
            get {
                return ResourceManager.GetString("_0250", resourceCulture);
            }
        }
        
        public static string _0255 {
            get {
                return ResourceManager.GetString("_0255", resourceCulture);
            }
        }
        
        public static string _02550x000xFF {
            get {
                return ResourceManager.GetString("_02550x000xFF", resourceCulture);
            }
        }
        
        public static string _065535 {
            get {
                return ResourceManager.GetString("_065535", resourceCulture);
            }
        }
        
        public static string _0655350x00xFFFF {
            get {
                return ResourceManager.GetString("_0655350x00xFFFF", resourceCulture);
            }
        }
        
        public static string _0AFAPAsFastAsPossible {
            get {
                return ResourceManager.GetString("_0AFAPAsFastAsPossible", resourceCulture);
            }
        }
        
        public static string _10 {
            get {
                return ResourceManager.GetString("_10", resourceCulture);
            }
        }
        
        public static string _11 {
            get {
                return ResourceManager.GetString("_11", resourceCulture);
            }
        }
        
        public static string _1167772150x0000010xFFFFFF {
            get {
                return ResourceManager.GetString("_1167772150x0000010xFFFFFF", resourceCulture);
            }
        }
        
        public static string _12550x010xFF {
            get {
                return ResourceManager.GetString("_12550x010xFF", resourceCulture);
            }
        }
        
        public static string _160px {
            get {
                return ResourceManager.GetString("_160px", resourceCulture);
            }
        }
        
        public static string _160px320px {
            get {
                return ResourceManager.GetString("_160px320px", resourceCulture);
            }
        }
        
        public static string _2010 {
            get {
                return ResourceManager.GetString("_2010", resourceCulture);
            }
        }
        
        public static string _25565535 {
            get {
                return ResourceManager.GetString("_25565535", resourceCulture);
            }
        }
        
        public static string _32000µs132800µsInStepsOf1600µs {
            get {
                return ResourceManager.GetString("_32000µs132800µsInStepsOf1600µs", resourceCulture);
            }
        }
        
        public static string _400µs6300µsInStepsOf100µs {
            get {
                return ResourceManager.GetString("_400µs6300µsInStepsOf100µs", resourceCulture);
            }
        }
        
        public static string _48px {
            get {
                return ResourceManager.GetString("_48px", resourceCulture);
            }
        }
        
        public static string _5000us315000usInStepsOf5000us {
            get {
                return ResourceManager.GetString("_5000us315000usInStepsOf5000us", resourceCulture);
            }
        }
        
        public static string _6400µs31600µsInStepsOf400µs {
            get {
                return ResourceManager.GetString("_6400µs31600µsInStepsOf400µs", resourceCulture);
            }
        }
        
        public static string _90px {
            get {
                return ResourceManager.GetString("_90px", resourceCulture);
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string AboutIODDDesignerStudio {
            get {
                return ResourceManager.GetString("AboutIODDDesignerStudio", resourceCulture);
            }
        }
        
        public static string AccesRightsDots {
            get {
                return ResourceManager.GetString("AccesRightsDots", resourceCulture);
            }
        }
        
        public static string AccessLocksSupport {
            get {
                return ResourceManager.GetString("AccessLocksSupport", resourceCulture);
            }
        }
        
        public static string AccessRight {
            get {
                return ResourceManager.GetString("AccessRight", resourceCulture);
            }
        }
        
        public static string AccessRightDots {
            get {
                return ResourceManager.GetString("AccessRightDots", resourceCulture);
            }
        }
        
        public static string AccessRightRestriction {
            get {
                return ResourceManager.GetString("AccessRightRestriction", resourceCulture);
            }
        }
        
        public static string AccessRightRestrictionDots {
            get {
                return ResourceManager.GetString("AccessRightRestrictionDots", resourceCulture);
            }
        }
        
        public static string AccessRights {
            get {
                return ResourceManager.GetString("AccessRights", resourceCulture);
            }
        }
        
        public static string AccessRightsDots {
            get {
                return ResourceManager.GetString("AccessRightsDots", resourceCulture);
            }
        }
        
        public static string AccessRightsStar {
            get {
                return ResourceManager.GetString("AccessRightsStar", resourceCulture);
            }
        }
        
        public static string ActionStartedMessage {
            get {
                return ResourceManager.GetString("ActionStartedMessage", resourceCulture);
            }
        }
        
        public static string ActivationRetryCount {
            get {
                return ResourceManager.GetString("ActivationRetryCount", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AddAllowedRange {
            get {
                return ResourceManager.GetString("AddAllowedRange", resourceCulture);
            }
        }
        
        public static string AddHardwareIdKeyPage {
            get {
                return ResourceManager.GetString("AddHardwareIdKeyPage", resourceCulture);
            }
        }
        
        public static string AdditionalCode {
            get {
                return ResourceManager.GetString("AdditionalCode", resourceCulture);
            }
        }
        
        public static string ADDITIONALCODECaps {
            get {
                return ResourceManager.GetString("ADDITIONALCODECaps", resourceCulture);
            }
        }
        
        public static string AdditionalCodeDots {
            get {
                return ResourceManager.GetString("AdditionalCodeDots", resourceCulture);
            }
        }
        
        public static string AdditionalCodeStar {
            get {
                return ResourceManager.GetString("AdditionalCodeStar", resourceCulture);
            }
        }
        
        public static string AdditionalDeviceIds {
            get {
                return ResourceManager.GetString("AdditionalDeviceIds", resourceCulture);
            }
        }
        
        public static string AdditionalInfo {
            get {
                return ResourceManager.GetString("AdditionalInfo", resourceCulture);
            }
        }
        
        public static string AdditionalResources {
            get {
                return ResourceManager.GetString("AdditionalResources", resourceCulture);
            }
        }
        
        public static string AdditionalSettings {
            get {
                return ResourceManager.GetString("AdditionalSettings", resourceCulture);
            }
        }
        
        public static string AddResourceToThePackage {
            get {
                return ResourceManager.GetString("AddResourceToThePackage", resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string Analog {
            get {
                return ResourceManager.GetString("Analog", resourceCulture);
            }
        }
        
        public static string AnalogPlusBinary {
            get {
                return ResourceManager.GetString("AnalogPlusBinary", resourceCulture);
            }
        }
        
        public static string APIKeyDots {
            get {
                return ResourceManager.GetString("APIKeyDots", resourceCulture);
            }
        }
        
        public static string AppearValueDots {
            get {
                return ResourceManager.GetString("AppearValueDots", resourceCulture);
            }
        }
        
        public static string AppearValueStar {
            get {
                return ResourceManager.GetString("AppearValueStar", resourceCulture);
            }
        }
        
        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string ArrayEditorPage {
            get {
                return ResourceManager.GetString("ArrayEditorPage", resourceCulture);
            }
        }
        
        public static string AskToImportDownloadedIODDs {
            get {
                return ResourceManager.GetString("AskToImportDownloadedIODDs", resourceCulture);
            }
        }
        
        public static string AttributesToNewLine {
            get {
                return ResourceManager.GetString("AttributesToNewLine", resourceCulture);
            }
        }
        
        public static string AttributesToNewLineToolTip {
            get {
                return ResourceManager.GetString("AttributesToNewLineToolTip", resourceCulture);
            }
        }
        
        public static string AvailableIODDs {
            get {
                return ResourceManager.GetString("AvailableIODDs", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Binary {
            get {
                return ResourceManager.GetString("Binary", resourceCulture);
            }
        }
        
        public static string BinaryLargeObjectBLOBFile {
            get {
                return ResourceManager.GetString("BinaryLargeObjectBLOBFile", resourceCulture);
            }
        }
        
        public static string Bit0 {
            get {
                return ResourceManager.GetString("Bit0", resourceCulture);
            }
        }
        
        public static string BitLength {
            get {
                return ResourceManager.GetString("BitLength", resourceCulture);
            }
        }
        
        public static string BITLENGTHCaps {
            get {
                return ResourceManager.GetString("BITLENGTHCaps", resourceCulture);
            }
        }
        
        public static string BitLengthDots {
            get {
                return ResourceManager.GetString("BitLengthDots", resourceCulture);
            }
        }
        
        public static string BitlengthStar {
            get {
                return ResourceManager.GetString("BitlengthStar", resourceCulture);
            }
        }
        
        public static string BitOffset {
            get {
                return ResourceManager.GetString("BitOffset", resourceCulture);
            }
        }
        
        public static string BitOffsetDots {
            get {
                return ResourceManager.GetString("BitOffsetDots", resourceCulture);
            }
        }
        
        public static string BitoffsetStar {
            get {
                return ResourceManager.GetString("BitoffsetStar", resourceCulture);
            }
        }
        
        public static string BitrateDots {
            get {
                return ResourceManager.GetString("BitrateDots", resourceCulture);
            }
        }
        
        public static string BitrateStar {
            get {
                return ResourceManager.GetString("BitrateStar", resourceCulture);
            }
        }
        
        public static string BlackBK {
            get {
                return ResourceManager.GetString("BlackBK", resourceCulture);
            }
        }
        
        public static string BlobTransferProfile {
            get {
                return ResourceManager.GetString("BlobTransferProfile", resourceCulture);
            }
        }
        
        public static string BlockParametrization {
            get {
                return ResourceManager.GetString("BlockParametrization", resourceCulture);
            }
        }
        
        public static string Blue {
            get {
                return ResourceManager.GetString("Blue", resourceCulture);
            }
        }
        
        public static string BlueBU {
            get {
                return ResourceManager.GetString("BlueBU", resourceCulture);
            }
        }
        
        public static string Boolean {
            get {
                return ResourceManager.GetString("Boolean", resourceCulture);
            }
        }
        
        public static string BridgeIODD {
            get {
                return ResourceManager.GetString("BridgeIODD", resourceCulture);
            }
        }
        
        public static string BrownBN {
            get {
                return ResourceManager.GetString("BrownBN", resourceCulture);
            }
        }
        
        public static string Build {
            get {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        
        public static string Button {
            get {
                return ResourceManager.GetString("Button", resourceCulture);
            }
        }
        
        public static string ButtonResetToDefault {
            get {
                return ResourceManager.GetString("ButtonResetToDefault", resourceCulture);
            }
        }
        
        public static string ButtonValue {
            get {
                return ResourceManager.GetString("ButtonValue", resourceCulture);
            }
        }
        
        public static string CableConnection {
            get {
                return ResourceManager.GetString("CableConnection", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Center {
            get {
                return ResourceManager.GetString("Center", resourceCulture);
            }
        }
        
        public static string CheckerConfiguration {
            get {
                return ResourceManager.GetString("CheckerConfiguration", resourceCulture);
            }
        }
        
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        public static string Clone {
            get {
                return ResourceManager.GetString("Clone", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        public static string CODECaps {
            get {
                return ResourceManager.GetString("CODECaps", resourceCulture);
            }
        }
        
        public static string CodedMSequenceCapability {
            get {
                return ResourceManager.GetString("CodedMSequenceCapability", resourceCulture);
            }
        }
        
        public static string CodeDots {
            get {
                return ResourceManager.GetString("CodeDots", resourceCulture);
            }
        }
        
        public static string CodeStar {
            get {
                return ResourceManager.GetString("CodeStar", resourceCulture);
            }
        }
        
        public static string Color {
            get {
                return ResourceManager.GetString("Color", resourceCulture);
            }
        }
        
        public static string COM148KbitS {
            get {
                return ResourceManager.GetString("COM148KbitS", resourceCulture);
            }
        }
        
        public static string COM2384KbitS {
            get {
                return ResourceManager.GetString("COM2384KbitS", resourceCulture);
            }
        }
        
        public static string COM32304KbitS {
            get {
                return ResourceManager.GetString("COM32304KbitS", resourceCulture);
            }
        }
        
        public static string CommonProfileDevice {
            get {
                return ResourceManager.GetString("CommonProfileDevice", resourceCulture);
            }
        }
        
        public static string Communication {
            get {
                return ResourceManager.GetString("Communication", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit1 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit1", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit2 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit2", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit3 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit3", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit4 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit4", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit5 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit5", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit6 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit6", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_Bit7 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_Bit7", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_MSequenceType {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_MSequenceType", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_OnRequestDataLength {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_OnRequestDataLength", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_RESERVED {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_RESERVED", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_0 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_0", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_1_11_2Interleaved {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_1_11_2Interleaved", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_1_2 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_1_2", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_1V32Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_1V32Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_1V8Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_1V8Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_1 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_1", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_2 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_2", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_3 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_3", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_4 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_4", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_5 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_5", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_V1Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_V1Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_V2Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_V2Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_V32Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_V32Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_V8Byte {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_V8Byte", resourceCulture);
            }
        }
        
        public static string CommunicationCharacteristicView_TYPE_2_VFormerTYPE_2_6 {
            get {
                return ResourceManager.GetString("CommunicationCharacteristicView_TYPE_2_VFormerTYPE_2_6", resourceCulture);
            }
        }
        
        public static string CompatibleWithV10 {
            get {
                return ResourceManager.GetString("CompatibleWithV10", resourceCulture);
            }
        }
        
        public static string CompatibleWithV10ToolTip1 {
            get {
                return ResourceManager.GetString("CompatibleWithV10ToolTip1", resourceCulture);
            }
        }
        
        public static string CompatibleWithV10ToolTip2 {
            get {
                return ResourceManager.GetString("CompatibleWithV10ToolTip2", resourceCulture);
            }
        }
        
        public static string Condition {
            get {
                return ResourceManager.GetString("Condition", resourceCulture);
            }
        }
        
        public static string CONDITIONCaps {
            get {
                return ResourceManager.GetString("CONDITIONCaps", resourceCulture);
            }
        }
        
        public static string ConnectionDialog {
            get {
                return ResourceManager.GetString("ConnectionDialog", resourceCulture);
            }
        }
        
        public static string ConnectionSymbol {
            get {
                return ResourceManager.GetString("ConnectionSymbol", resourceCulture);
            }
        }
        
        public static string CONNECTIONSYMBOLCaps {
            get {
                return ResourceManager.GetString("CONNECTIONSYMBOLCaps", resourceCulture);
            }
        }
        
        public static string CONNECTIONTYPE {
            get {
                return ResourceManager.GetString("CONNECTIONTYPE", resourceCulture);
            }
        }
        
        public static string ConnectorDesignerPage {
            get {
                return ResourceManager.GetString("ConnectorDesignerPage", resourceCulture);
            }
        }
        
        public static string ConnectorS {
            get {
                return ResourceManager.GetString("ConnectorS", resourceCulture);
            }
        }
        
        public static string ConnectorTypeDots {
            get {
                return ResourceManager.GetString("ConnectorTypeDots", resourceCulture);
            }
        }
        
        public static string ConnectorTypes {
            get {
                return ResourceManager.GetString("ConnectorTypes", resourceCulture);
            }
        }
        
        public static string ConnectorTypeStar {
            get {
                return ResourceManager.GetString("ConnectorTypeStar", resourceCulture);
            }
        }
        
        public static string ConPicPng {
            get {
                return ResourceManager.GetString("ConPicPng", resourceCulture);
            }
        }
        
        public static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        public static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        public static string CopyrightDots {
            get {
                return ResourceManager.GetString("CopyrightDots", resourceCulture);
            }
        }
        
        public static string CopyrightStar {
            get {
                return ResourceManager.GetString("CopyrightStar", resourceCulture);
            }
        }
        
        public static string CopyToClipboard {
            get {
                return ResourceManager.GetString("CopyToClipboard", resourceCulture);
            }
        }
        
        public static string CopyValuesFromDots {
            get {
                return ResourceManager.GetString("CopyValuesFromDots", resourceCulture);
            }
        }
        
        public static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        public static string CountDots {
            get {
                return ResourceManager.GetString("CountDots", resourceCulture);
            }
        }
        
        public static string CQ {
            get {
                return ResourceManager.GetString("CQ", resourceCulture);
            }
        }
        
        public static string CreateNewFileForEachExternalLanguage {
            get {
                return ResourceManager.GetString("CreateNewFileForEachExternalLanguage", resourceCulture);
            }
        }
        
        public static string createNewProject {
            get {
                return ResourceManager.GetString("createNewProject", resourceCulture);
            }
        }
        
        public static string CreatePackage {
            get {
                return ResourceManager.GetString("CreatePackage", resourceCulture);
            }
        }
        
        public static string CreateTemplate {
            get {
                return ResourceManager.GetString("CreateTemplate", resourceCulture);
            }
        }
        
        public static string CRLFRN {
            get {
                return ResourceManager.GetString("CRLFRN", resourceCulture);
            }
        }
        
        public static string CRR {
            get {
                return ResourceManager.GetString("CRR", resourceCulture);
            }
        }
        
        public static string CustomCommands {
            get {
                return ResourceManager.GetString("CustomCommands", resourceCulture);
            }
        }

        public static string Database {
            get {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }

        public static string DataStorageAccessLock {
            get {
                return ResourceManager.GetString("DataStorageAccessLock", resourceCulture);
            }
        }
        
        public static string DataStorageSupported {
            get {
                return ResourceManager.GetString("DataStorageSupported", resourceCulture);
            }
        }
        
        public static string DATATYPE {
            get {
                return ResourceManager.GetString("DATATYPE", resourceCulture);
            }
        }
        
        public static string DATATYPECaps {
            get {
                return ResourceManager.GetString("DATATYPECaps", resourceCulture);
            }
        }
        
        public static string DatatypeCollection {
            get {
                return ResourceManager.GetString("DatatypeCollection", resourceCulture);
            }
        }
        
        public static string DatatypeDots {
            get {
                return ResourceManager.GetString("DatatypeDots", resourceCulture);
            }
        }
        
        public static string DatatypeEditorDialog {
            get {
                return ResourceManager.GetString("DatatypeEditorDialog", resourceCulture);
            }
        }
        
        public static string DatatypeId {
            get {
                return ResourceManager.GetString("DatatypeId", resourceCulture);
            }
        }
        
        public static string DatatypeIdDots {
            get {
                return ResourceManager.GetString("DatatypeIdDots", resourceCulture);
            }
        }
        
        public static string DatatypeIdPrefix {
            get {
                return ResourceManager.GetString("DatatypeIdPrefix", resourceCulture);
            }
        }
        
        public static string DatatypeIdStar {
            get {
                return ResourceManager.GetString("DatatypeIdStar", resourceCulture);
            }
        }
        
        public static string DatatypeRef {
            get {
                return ResourceManager.GetString("DatatypeRef", resourceCulture);
            }
        }
        
        public static string Datatypes {
            get {
                return ResourceManager.GetString("Datatypes", resourceCulture);
            }
        }
        
        public static string DatatypeStar {
            get {
                return ResourceManager.GetString("DatatypeStar", resourceCulture);
            }
        }
        
        public static string DatatypeStarNoDots {
            get {
                return ResourceManager.GetString("DatatypeStarNoDots", resourceCulture);
            }
        }
        
        public static string DatatypeToolTip {
            get {
                return ResourceManager.GetString("DatatypeToolTip", resourceCulture);
            }
        }
        
        public static string DatatypeWindow {
            get {
                return ResourceManager.GetString("DatatypeWindow", resourceCulture);
            }
        }

        public static string Decimal {
            get {
                return ResourceManager.GetString("Decimal", resourceCulture);
            }
        }

        public static string Decimal0 {
            get {
                return ResourceManager.GetString("Decimal0", resourceCulture);
            }
        }
        
        public static string Decimal1 {
            get {
                return ResourceManager.GetString("Decimal1", resourceCulture);
            }
        }
        
        public static string Decimal2 {
            get {
                return ResourceManager.GetString("Decimal2", resourceCulture);
            }
        }
        
        public static string Decimal3 {
            get {
                return ResourceManager.GetString("Decimal3", resourceCulture);
            }
        }
        
        public static string Decimal4 {
            get {
                return ResourceManager.GetString("Decimal4", resourceCulture);
            }
        }
        
        public static string Decimal5 {
            get {
                return ResourceManager.GetString("Decimal5", resourceCulture);
            }
        }
        
        public static string Decimal6 {
            get {
                return ResourceManager.GetString("Decimal6", resourceCulture);
            }
        }
        
        public static string Decimal7 {
            get {
                return ResourceManager.GetString("Decimal7", resourceCulture);
            }
        }
        
        public static string Decimal8 {
            get {
                return ResourceManager.GetString("Decimal8", resourceCulture);
            }
        }
        
        public static string Decimal9 {
            get {
                return ResourceManager.GetString("Decimal9", resourceCulture);
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        public static string DefaultValueDots {
            get {
                return ResourceManager.GetString("DefaultValueDots", resourceCulture);
            }
        }
        
        public static string DefinedProductIds {
            get {
                return ResourceManager.GetString("DefinedProductIds", resourceCulture);
            }
        }
        
        public static string DefinedRanges {
            get {
                return ResourceManager.GetString("DefinedRanges", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DESCRIPTIONCaps {
            get {
                return ResourceManager.GetString("DESCRIPTIONCaps", resourceCulture);
            }
        }
        
        public static string DescriptionDots {
            get {
                return ResourceManager.GetString("DescriptionDots", resourceCulture);
            }
        }
        
        public static string DescriptionStar {
            get {
                return ResourceManager.GetString("DescriptionStar", resourceCulture);
            }
        }
        
        public static string DeviceFamilyDots {
            get {
                return ResourceManager.GetString("DeviceFamilyDots", resourceCulture);
            }
        }
        
        public static string DeviceFamilyStar {
            get {
                return ResourceManager.GetString("DeviceFamilyStar", resourceCulture);
            }
        }
        
        public static string DeviceFeatures {
            get {
                return ResourceManager.GetString("DeviceFeatures", resourceCulture);
            }
        }
        
        public static string DeviceId {
            get {
                return ResourceManager.GetString("DeviceId", resourceCulture);
            }
        }
        
        public static string DeviceIdDialog {
            get {
                return ResourceManager.GetString("DeviceIdDialog", resourceCulture);
            }
        }
        
        public static string DeviceIdDots {
            get {
                return ResourceManager.GetString("DeviceIdDots", resourceCulture);
            }
        }
        
        public static string DeviceIdentification {
            get {
                return ResourceManager.GetString("DeviceIdentification", resourceCulture);
            }
        }
        
        public static string DeviceIdentifierDots {
            get {
                return ResourceManager.GetString("DeviceIdentifierDots", resourceCulture);
            }
        }
        
        public static string DeviceIdentifierStar {
            get {
                return ResourceManager.GetString("DeviceIdentifierStar", resourceCulture);
            }
        }
        
        public static string DeviceIdStar {
            get {
                return ResourceManager.GetString("DeviceIdStar", resourceCulture);
            }
        }
        
        public static string DeviceInfo {
            get {
                return ResourceManager.GetString("DeviceInfo", resourceCulture);
            }
        }
        
        public static string DeviceIODD {
            get {
                return ResourceManager.GetString("DeviceIODD", resourceCulture);
            }
        }
        
        public static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }
        
        public static string DeviceNameDots {
            get {
                return ResourceManager.GetString("DeviceNameDots", resourceCulture);
            }
        }
        
        public static string DeviceNameStar {
            get {
                return ResourceManager.GetString("DeviceNameStar", resourceCulture);
            }
        }
        
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        public static string DeviceVariant {
            get {
                return ResourceManager.GetString("DeviceVariant", resourceCulture);
            }
        }
        
        public static string DeviceVariantDialog {
            get {
                return ResourceManager.GetString("DeviceVariantDialog", resourceCulture);
            }
        }
        
        public static string DeviceVariantPage {
            get {
                return ResourceManager.GetString("DeviceVariantPage", resourceCulture);
            }
        }
        
        public static string DeviceVariants {
            get {
                return ResourceManager.GetString("DeviceVariants", resourceCulture);
            }
        }
        
        public static string DeviceVariantsNoDots {
            get {
                return ResourceManager.GetString("DeviceVariantsNoDots", resourceCulture);
            }
        }
        
        public static string DiagnosisMenu {
            get {
                return ResourceManager.GetString("DiagnosisMenu", resourceCulture);
            }
        }
        
        public static string DiagnosisMenuHelpText {
            get {
                return ResourceManager.GetString("DiagnosisMenuHelpText", resourceCulture);
            }
        }
        
        public static string DirectoryName {
            get {
                return ResourceManager.GetString("DirectoryName", resourceCulture);
            }
        }
        
        public static string DirectParameterOverlay {
            get {
                return ResourceManager.GetString("DirectParameterOverlay", resourceCulture);
            }
        }
        
        public static string DirectParameterOverlayInformation {
            get {
                return ResourceManager.GetString("DirectParameterOverlayInformation", resourceCulture);
            }
        }

        public static string DirectParametersDots {
            get {
                return ResourceManager.GetString("DirectParametersDots", resourceCulture);
            }
        }
        
        public static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        public static string DisappearValueDots {
            get {
                return ResourceManager.GetString("DisappearValueDots", resourceCulture);
            }
        }
        
        public static string DisappearValueStar {
            get {
                return ResourceManager.GetString("DisappearValueStar", resourceCulture);
            }
        }
        
        public static string DISPLAYFORMATCaps {
            get {
                return ResourceManager.GetString("DISPLAYFORMATCaps", resourceCulture);
            }
        }
        
        public static string DisplayFormatDots {
            get {
                return ResourceManager.GetString("DisplayFormatDots", resourceCulture);
            }
        }
        
        public static string DocumentInfo {
            get {
                return ResourceManager.GetString("DocumentInfo", resourceCulture);
            }
        }
        
        public static string DoubleSlotDots {
            get {
                return ResourceManager.GetString("DoubleSlotDots", resourceCulture);
            }
        }
        
        public static string DoubleSlotStar {
            get {
                return ResourceManager.GetString("DoubleSlotStar", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string DownloadDirectory {
            get {
                return ResourceManager.GetString("DownloadDirectory", resourceCulture);
            }
        }
        
        public static string Dynamic {
            get {
                return ResourceManager.GetString("Dynamic", resourceCulture);
            }
        }
        
        public static string DynamicDots {
            get {
                return ResourceManager.GetString("DynamicDots", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string ELEMENTSCaps {
            get {
                return ResourceManager.GetString("ELEMENTSCaps", resourceCulture);
            }
        }
        
        public static string Encoding {
            get {
                return ResourceManager.GetString("Encoding", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorCollection {
            get {
                return ResourceManager.GetString("ErrorCollection", resourceCulture);
            }
        }
        
        public static string ErrorDialog {
            get {
                return ResourceManager.GetString("ErrorDialog", resourceCulture);
            }
        }
        
        public static string ErrorDialogPage {
            get {
                return ResourceManager.GetString("ErrorDialogPage", resourceCulture);
            }
        }
        
        public static string Errors {
            get {
                return ResourceManager.GetString("Errors", resourceCulture);
            }
        }
        
        public static string ErrorTypeProperties {
            get {
                return ResourceManager.GetString("ErrorTypeProperties", resourceCulture);
            }
        }

        public static string EventATrigger {
            get {
                return ResourceManager.GetString("EventATrigger", resourceCulture);
            }
        }

        public static string EventBTrigger {
            get {
                return ResourceManager.GetString("EventBTrigger", resourceCulture);
            }
        }
        
        public static string EventDialog {
            get {
                return ResourceManager.GetString("EventDialog", resourceCulture);
            }
        }
        
        public static string EventDialogPage {
            get {
                return ResourceManager.GetString("EventDialogPage", resourceCulture);
            }
        }
        
        public static string EventProperties {
            get {
                return ResourceManager.GetString("EventProperties", resourceCulture);
            }
        }
        
        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        public static string EventsCollection {
            get {
                return ResourceManager.GetString("EventsCollection", resourceCulture);
            }
        }
        
        public static string Exclude {
            get {
                return ResourceManager.GetString("Exclude", resourceCulture);
            }
        }
        
        public static string ExcludedFromDataStorage {
            get {
                return ResourceManager.GetString("ExcludedFromDataStorage", resourceCulture);
            }
        }
        
        public static string ExcludedFromDataStorageDots {
            get {
                return ResourceManager.GetString("ExcludedFromDataStorageDots", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExperimentalFeatures {
            get {
                return ResourceManager.GetString("ExperimentalFeatures", resourceCulture);
            }
        }
        
        public static string ExtractDirectory {
            get {
                return ResourceManager.GetString("ExtractDirectory", resourceCulture);
            }
        }
        
        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        public static string Fax4976121443631 {
            get {
                return ResourceManager.GetString("Fax4976121443631", resourceCulture);
            }
        }
        
        public static string Features {
            get {
                return ResourceManager.GetString("Features", resourceCulture);
            }
        }
        
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }

        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string FilePath {
            get {
                return ResourceManager.GetString("FilePath", resourceCulture);
            }
        }
        
        public static string Filters {
            get {
                return ResourceManager.GetString("Filters", resourceCulture);
            }
        }
        
        public static string FirmwareDescription {
            get {
                return ResourceManager.GetString("FirmwareDescription", resourceCulture);
            }
        }
        
        public static string FirmwareDescriptor {
            get {
                return ResourceManager.GetString("FirmwareDescriptor", resourceCulture);
            }
        }
        
        public static string FirmwareDescriptorPage {
            get {
                return ResourceManager.GetString("FirmwareDescriptorPage", resourceCulture);
            }
        }
        
        public static string FirmwareDownloadProfile {
            get {
                return ResourceManager.GetString("FirmwareDownloadProfile", resourceCulture);
            }
        }
        
        public static string FirmwareInfo {
            get {
                return ResourceManager.GetString("FirmwareInfo", resourceCulture);
            }
        }
        
        public static string FirmwareRevision {
            get {
                return ResourceManager.GetString("FirmwareRevision", resourceCulture);
            }
        }
        
        public static string FixedLength {
            get {
                return ResourceManager.GetString("FixedLength", resourceCulture);
            }
        }
        
        public static string FixedLengthRestrictionDots {
            get {
                return ResourceManager.GetString("FixedLengthRestrictionDots", resourceCulture);
            }
        }
        
        public static string FixedSqBrackets {
            get {
                return ResourceManager.GetString("FixedSqBrackets", resourceCulture);
            }
        }
        
        public static string Float {
            get {
                return ResourceManager.GetString("Float", resourceCulture);
            }
        }
        
        public static string ForDisplayingTheReferencedMenu {
            get {
                return ResourceManager.GetString("ForDisplayingTheReferencedMenu", resourceCulture);
            }
        }
        
        public static string FourSpaces {
            get {
                return ResourceManager.GetString("FourSpaces", resourceCulture);
            }
        }
        
        public static string Function {
            get {
                return ResourceManager.GetString("Function", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GoldGD {
            get {
                return ResourceManager.GetString("GoldGD", resourceCulture);
            }
        }
        
        public static string Gradient {
            get {
                return ResourceManager.GetString("Gradient", resourceCulture);
            }
        }
        
        public static string GradientDots {
            get {
                return ResourceManager.GetString("GradientDots", resourceCulture);
            }
        }
        
        public static string GrayGY {
            get {
                return ResourceManager.GetString("GrayGY", resourceCulture);
            }
        }
        
        public static string Green {
            get {
                return ResourceManager.GetString("Green", resourceCulture);
            }
        }
        
        public static string GreenGE {
            get {
                return ResourceManager.GetString("GreenGE", resourceCulture);
            }
        }
        
        public static string Grey {
            get {
                return ResourceManager.GetString("Grey", resourceCulture);
            }
        }
        
        public static string HardwareIdKeys {
            get {
                return ResourceManager.GetString("HardwareIdKeys", resourceCulture);
            }
        }
        
        public static string HaSInternalAntenna {
            get {
                return ResourceManager.GetString("HaSInternalAntenna", resourceCulture);
            }
        }
        
        public static string HaSInternalAntenna_Duplicate_1_ {
            get {
                return ResourceManager.GetString("HaSInternalAntenna_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string HeightDots {
            get {
                return ResourceManager.GetString("HeightDots", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Hexadecimal {
            get {
                return ResourceManager.GetString("Hexadecimal", resourceCulture);
            }
        }
        
        public static string Icon {
            get {
                return ResourceManager.GetString("Icon", resourceCulture);
            }
        }
        
        public static string ICONCaps {
            get {
                return ResourceManager.GetString("ICONCaps", resourceCulture);
            }
        }

        public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
        public static string IdDots {
            get {
                return ResourceManager.GetString("IdDots", resourceCulture);
            }
        }
        
        public static string IdentificationMenu {
            get {
                return ResourceManager.GetString("IdentificationMenu", resourceCulture);
            }
        }
        
        public static string IdentificationMenuDots {
            get {
                return ResourceManager.GetString("IdentificationMenuDots", resourceCulture);
            }
        }
        
        public static string IdentificationMenuHelpText {
            get {
                return ResourceManager.GetString("IdentificationMenuHelpText", resourceCulture);
            }
        }

        public static string Identifier {
            get {
                return ResourceManager.GetString("Identifier", resourceCulture);
            }
        }
        
        public static string IdentifierDots {
            get {
                return ResourceManager.GetString("IdentifierDots", resourceCulture);
            }
        }
        
        public static string IdPattern {
            get {
                return ResourceManager.GetString("IdPattern", resourceCulture);
            }
        }
        
        public static string IdStar {
            get {
                return ResourceManager.GetString("IdStar", resourceCulture);
            }
        }
        
        public static string ImageManagerView {
            get {
                return ResourceManager.GetString("ImageManagerView", resourceCulture);
            }
        }
        
        public static string Images {
            get {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }
        
        public static string ImageSelectorPage {
            get {
                return ResourceManager.GetString("ImageSelectorPage", resourceCulture);
            }
        }
        
        public static string ImageSize {
            get {
                return ResourceManager.GetString("ImageSize", resourceCulture);
            }
        }
        
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string IMPORTCaps {
            get {
                return ResourceManager.GetString("IMPORTCaps", resourceCulture);
            }
        }
        
        public static string ImportFromIODD {
            get {
                return ResourceManager.GetString("ImportFromIODD", resourceCulture);
            }
        }
        
        public static string ImportIODD {
            get {
                return ResourceManager.GetString("ImportIODD", resourceCulture);
            }
        }
        
        public static string ImportWindow {
            get {
                return ResourceManager.GetString("ImportWindow", resourceCulture);
            }
        }
        
        public static string InCaseOfRecordT {
            get {
                return ResourceManager.GetString("InCaseOfRecordT", resourceCulture);
            }
        }
        
        public static string Include {
            get {
                return ResourceManager.GetString("Include", resourceCulture);
            }
        }
        
        public static string INCLUDECaps {
            get {
                return ResourceManager.GetString("INCLUDECaps", resourceCulture);
            }
        }
        
        public static string Included {
            get {
                return ResourceManager.GetString("Included", resourceCulture);
            }
        }
        
        public static string IncreaseDocumentVersionOnBuild {
            get {
                return ResourceManager.GetString("IncreaseDocumentVersionOnBuild", resourceCulture);
            }
        }
        
        public static string IndentChars {
            get {
                return ResourceManager.GetString("IndentChars", resourceCulture);
            }
        }
        
        public static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        public static string IndexDots {
            get {
                return ResourceManager.GetString("IndexDots", resourceCulture);
            }
        }
        
        public static string IndexedServiceDataUnitISDUSupported {
            get {
                return ResourceManager.GetString("IndexedServiceDataUnitISDUSupported", resourceCulture);
            }
        }
        
        public static string IndexStar {
            get {
                return ResourceManager.GetString("IndexStar", resourceCulture);
            }
        }
        
        public static string InformationMessages {
            get {
                return ResourceManager.GetString("InformationMessages", resourceCulture);
            }
        }
        
        public static string InfoSolvotraDe {
            get {
                return ResourceManager.GetString("InfoSolvotraDe", resourceCulture);
            }
        }
        
        public static string InsertBuilderInfo {
            get {
                return ResourceManager.GetString("InsertBuilderInfo", resourceCulture);
            }
        }
        
        public static string Integer {
            get {
                return ResourceManager.GetString("Integer", resourceCulture);
            }
        }
        
        public static string InUse {
            get {
                return ResourceManager.GetString("InUse", resourceCulture);
            }
        }
        
        public static string IODD {
            get {
                return ResourceManager.GetString("IODD", resourceCulture);
            }
        }
        
        public static string IODDChecker {
            get {
                return ResourceManager.GetString("IODDChecker", resourceCulture);
            }
        }
        
        public static string IODDDocumentInformation {
            get {
                return ResourceManager.GetString("IODDDocumentInformation", resourceCulture);
            }
        }
        
        public static string IODDFileName {
            get {
                return ResourceManager.GetString("IODDFileName", resourceCulture);
            }
        }
        
        public static string IODDFileNameDots {
            get {
                return ResourceManager.GetString("IODDFileNameDots", resourceCulture);
            }
        }
        
        public static string IODDFinder {
            get {
                return ResourceManager.GetString("IODDFinder", resourceCulture);
            }
        }
        
        public static string IODDMerger {
            get {
                return ResourceManager.GetString("IODDMerger", resourceCulture);
            }
        }
        
        public static string IOLFWPackager {
            get {
                return ResourceManager.GetString("IOLFWPackager", resourceCulture);
            }
        }
        
        public static string IOLinkRevision {
            get {
                return ResourceManager.GetString("IOLinkRevision", resourceCulture);
            }
        }
        
        public static string IOLinkRevisionDots {
            get {
                return ResourceManager.GetString("IOLinkRevisionDots", resourceCulture);
            }
        }

        public static string IOLinkSafetyProfile {
            get {
                return ResourceManager.GetString("IOLinkSafetyProfile", resourceCulture);
            }
        }
        
        public static string IOLinkWirelessRevision {
            get {
                return ResourceManager.GetString("IOLinkWirelessRevision", resourceCulture);
            }
        }
        
        public static string IOLinkWirelessRevision_Duplicate_1_ {
            get {
                return ResourceManager.GetString("IOLinkWirelessRevision_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string IOLinkWirelessRevisionDots {
            get {
                return ResourceManager.GetString("IOLinkWirelessRevisionDots", resourceCulture);
            }
        }
        
        public static string IOLinkWirelessRevisionStar {
            get {
                return ResourceManager.GetString("IOLinkWirelessRevisionStar", resourceCulture);
            }
        }
        
        public static string IsBridge {
            get {
                return ResourceManager.GetString("IsBridge", resourceCulture);
            }
        }
        
        public static string ISDU {
            get {
                return ResourceManager.GetString("ISDU", resourceCulture);
            }
        }
        
        public static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }
        
        public static string ItemsCount {
            get {
                return ResourceManager.GetString("ItemsCount", resourceCulture);
            }
        }
        
        public static string ItemsSimple {
            get {
                return ResourceManager.GetString("ItemsSimple", resourceCulture);
            }
        }
        
        public static string KEYCaps {
            get {
                return ResourceManager.GetString("KEYCaps", resourceCulture);
            }
        }
        
        public static string KnownProfiles {
            get {
                return ResourceManager.GetString("KnownProfiles", resourceCulture);
            }
        }
        
        public static string L {
            get {
                return ResourceManager.GetString("L", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string LanguageDots {
            get {
                return ResourceManager.GetString("LanguageDots", resourceCulture);
            }
        }
        
        public static string Languages {
            get {
                return ResourceManager.GetString("Languages", resourceCulture);
            }
        }
        
        public static string LDash {
            get {
                return ResourceManager.GetString("LDash", resourceCulture);
            }
        }
        
        public static string LFCRNR {
            get {
                return ResourceManager.GetString("LFCRNR", resourceCulture);
            }
        }
        
        public static string LFN {
            get {
                return ResourceManager.GetString("LFN", resourceCulture);
            }
        }
        
        public static string LocalParametrizationAccessLock {
            get {
                return ResourceManager.GetString("LocalParametrizationAccessLock", resourceCulture);
            }
        }
        
        public static string LocalUserInterfaceLock {
            get {
                return ResourceManager.GetString("LocalUserInterfaceLock", resourceCulture);
            }
        }
        
        public static string LogoPng {
            get {
                return ResourceManager.GetString("LogoPng", resourceCulture);
            }
        }
        
        public static string LowerValue {
            get {
                return ResourceManager.GetString("LowerValue", resourceCulture);
            }
        }
        
        public static string LowerValueDots {
            get {
                return ResourceManager.GetString("LowerValueDots", resourceCulture);
            }
        }
        
        public static string LowerValueStar {
            get {
                return ResourceManager.GetString("LowerValueStar", resourceCulture);
            }
        }
        
        public static string LowPowerDevice {
            get {
                return ResourceManager.GetString("LowPowerDevice", resourceCulture);
            }
        }
        
        public static string LowPowerDevice_Duplicate_1_ {
            get {
                return ResourceManager.GetString("LowPowerDevice_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string M124Connection {
            get {
                return ResourceManager.GetString("M124Connection", resourceCulture);
            }
        }
        
        public static string M125Connection {
            get {
                return ResourceManager.GetString("M125Connection", resourceCulture);
            }
        }
        
        public static string M5Connection {
            get {
                return ResourceManager.GetString("M5Connection", resourceCulture);
            }
        }
        
        public static string M8Connection {
            get {
                return ResourceManager.GetString("M8Connection", resourceCulture);
            }
        }
        
        public static string Maintenance {
            get {
                return ResourceManager.GetString("Maintenance", resourceCulture);
            }
        }

        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }

        public static string MaximumTXPowerDots {
            get {
                return ResourceManager.GetString("MaximumTXPowerDots", resourceCulture);
            }
        }
        
        public static string MaximumTXPowerStar {
            get {
                return ResourceManager.GetString("MaximumTXPowerStar", resourceCulture);
            }
        }
        
        public static string MenuCollection {
            get {
                return ResourceManager.GetString("MenuCollection", resourceCulture);
            }
        }
        
        public static string MenuDependencyGraphWindow {
            get {
                return ResourceManager.GetString("MenuDependencyGraphWindow", resourceCulture);
            }
        }
        
        public static string MenuDialog {
            get {
                return ResourceManager.GetString("MenuDialog", resourceCulture);
            }
        }
        
        public static string MenuEditorPage {
            get {
                return ResourceManager.GetString("MenuEditorPage", resourceCulture);
            }
        }
        
        public static string MenuID {
            get {
                return ResourceManager.GetString("MenuID", resourceCulture);
            }
        }
        
        public static string MenuIdPrefix {
            get {
                return ResourceManager.GetString("MenuIdPrefix", resourceCulture);
            }
        }
        
        public static string MenuIdSelector {
            get {
                return ResourceManager.GetString("MenuIdSelector", resourceCulture);
            }
        }
        
        public static string MenuProperties {
            get {
                return ResourceManager.GetString("MenuProperties", resourceCulture);
            }
        }
        
        public static string MenuReferenceDialog {
            get {
                return ResourceManager.GetString("MenuReferenceDialog", resourceCulture);
            }
        }
        
        public static string MenuReferences {
            get {
                return ResourceManager.GetString("MenuReferences", resourceCulture);
            }
        }
        
        public static string MenuRefPage {
            get {
                return ResourceManager.GetString("MenuRefPage", resourceCulture);
            }
        }
        
        public static string Menus {
            get {
                return ResourceManager.GetString("Menus", resourceCulture);
            }
        }
        
        public static string Merge {
            get {
                return ResourceManager.GetString("Merge", resourceCulture);
            }
        }
        
        public static string MergedIODD {
            get {
                return ResourceManager.GetString("MergedIODD", resourceCulture);
            }
        }
        
        public static string MergedIODDSFolder {
            get {
                return ResourceManager.GetString("MergedIODDSFolder", resourceCulture);
            }
        }
        
        public static string MergeTexts {
            get {
                return ResourceManager.GetString("MergeTexts", resourceCulture);
            }
        }
        
        public static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        public static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        public static string MinimumCycleTimeDots {
            get {
                return ResourceManager.GetString("MinimumCycleTimeDots", resourceCulture);
            }
        }
        
        public static string MinimumCycleTimeStar {
            get {
                return ResourceManager.GetString("MinimumCycleTimeStar", resourceCulture);
            }
        }
        
        public static string ModifiesOtherVariables {
            get {
                return ResourceManager.GetString("ModifiesOtherVariables", resourceCulture);
            }
        }
        
        public static string ModifiesOtherVariablesDots {
            get {
                return ResourceManager.GetString("ModifiesOtherVariablesDots", resourceCulture);
            }
        }
        
        public static string Module {
            get {
                return ResourceManager.GetString("Module", resourceCulture);
            }
        }
        
        public static string Modules {
            get {
                return ResourceManager.GetString("Modules", resourceCulture);
            }
        }
        
        public static string MoveDownString {
            get {
                return ResourceManager.GetString("MoveDownString", resourceCulture);
            }
        }
        
        public static string MoveUpString {
            get {
                return ResourceManager.GetString("MoveUpString", resourceCulture);
            }
        }
        
        public static string MSequenceCapability {
            get {
                return ResourceManager.GetString("MSequenceCapability", resourceCulture);
            }
        }
        
        public static string MSEQUENCETYPE {
            get {
                return ResourceManager.GetString("MSEQUENCETYPE", resourceCulture);
            }
        }
        
        public static string N24 {
            get {
                return ResourceManager.GetString("N24", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NAMECaps {
            get {
                return ResourceManager.GetString("NAMECaps", resourceCulture);
            }
        }
        
        public static string NameDots {
            get {
                return ResourceManager.GetString("NameDots", resourceCulture);
            }
        }
        
        public static string NameStar {
            get {
                return ResourceManager.GetString("NameStar", resourceCulture);
            }
        }
        
        public static string NC {
            get {
                return ResourceManager.GetString("NC", resourceCulture);
            }
        }
        
        public static string NetworkProfileType {
            get {
                return ResourceManager.GetString("NetworkProfileType", resourceCulture);
            }
        }
        
        public static string NetworkProfileTypeDots {
            get {
                return ResourceManager.GetString("NetworkProfileTypeDots", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string NewLanguageDialog {
            get {
                return ResourceManager.GetString("NewLanguageDialog", resourceCulture);
            }
        }
        
        public static string NewLineChars {
            get {
                return ResourceManager.GetString("NewLineChars", resourceCulture);
            }
        }
        
        public static string NewMenuRef {
            get {
                return ResourceManager.GetString("NewMenuRef", resourceCulture);
            }
        }
        
        public static string NewParamRef {
            get {
                return ResourceManager.GetString("NewParamRef", resourceCulture);
            }
        }
        
        public static string NewProject {
            get {
                return ResourceManager.GetString("NewProject", resourceCulture);
            }
        }
        
        public static string NewTemplate {
            get {
                return ResourceManager.GetString("NewTemplate", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        public static string NotEditable {
            get {
                return ResourceManager.GetString("NotEditable", resourceCulture);
            }
        }

        public static string NotEditableFromTheTable {
            get {
                return ResourceManager.GetString("NotEditableFromTheTable", resourceCulture);
            }
        }
        
        public static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        public static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        public static string NotifyUserThatIODDHasErrorBeforeBuild {
            get {
                return ResourceManager.GetString("NotifyUserThatIODDHasErrorBeforeBuild", resourceCulture);
            }
        }
        
        public static string NotRestricted {
            get {
                return ResourceManager.GetString("NotRestricted", resourceCulture);
            }
        }
        
        public static string NumberFormat {
            get {
                return ResourceManager.GetString("NumberFormat", resourceCulture);
            }
        }
        
        public static string ObservationMenu {
            get {
                return ResourceManager.GetString("ObservationMenu", resourceCulture);
            }
        }
        
        public static string ObservationMenuHelpText {
            get {
                return ResourceManager.GetString("ObservationMenuHelpText", resourceCulture);
            }
        }
        
        public static string Observer {
            get {
                return ResourceManager.GetString("Observer", resourceCulture);
            }
        }
        
        public static string OctetString {
            get {
                return ResourceManager.GetString("OctetString", resourceCulture);
            }
        }
        
        public static string Offset {
            get {
                return ResourceManager.GetString("Offset", resourceCulture);
            }
        }
        
        public static string OffsetDots {
            get {
                return ResourceManager.GetString("OffsetDots", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OneSpace {
            get {
                return ResourceManager.GetString("OneSpace", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenProject {
            get {
                return ResourceManager.GetString("OpenProject", resourceCulture);
            }
        }
        
        public static string OPERATE {
            get {
                return ResourceManager.GetString("OPERATE", resourceCulture);
            }
        }
        
        public static string OperateMode {
            get {
                return ResourceManager.GetString("OperateMode", resourceCulture);
            }
        }
        
        public static string OrangeOG {
            get {
                return ResourceManager.GetString("OrangeOG", resourceCulture);
            }
        }
        
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        public static string OtherConnection {
            get {
                return ResourceManager.GetString("OtherConnection", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string OutputDirectory {
            get {
                return ResourceManager.GetString("OutputDirectory", resourceCulture);
            }
        }
        
        public static string OutputFiles {
            get {
                return ResourceManager.GetString("OutputFiles", resourceCulture);
            }
        }
        
        public static string P24 {
            get {
                return ResourceManager.GetString("P24", resourceCulture);
            }
        }
        
        public static string ParameterAccessLock {
            get {
                return ResourceManager.GetString("ParameterAccessLock", resourceCulture);
            }
        }
        
        public static string ParameterMenu {
            get {
                return ResourceManager.GetString("ParameterMenu", resourceCulture);
            }
        }
        
        public static string ParameterMenuHelpText {
            get {
                return ResourceManager.GetString("ParameterMenuHelpText", resourceCulture);
            }
        }
        
        public static string ParameterReference {
            get {
                return ResourceManager.GetString("ParameterReference", resourceCulture);
            }
        }
        
        public static string ParameterReferences {
            get {
                return ResourceManager.GetString("ParameterReferences", resourceCulture);
            }
        }
        
        public static string ParameterRefPage {
            get {
                return ResourceManager.GetString("ParameterRefPage", resourceCulture);
            }
        }
        
        public static string Parse {
            get {
                return ResourceManager.GetString("Parse", resourceCulture);
            }
        }
        
        public static string PhysicalLayer {
            get {
                return ResourceManager.GetString("PhysicalLayer", resourceCulture);
            }
        }
        
        public static string PID {
            get {
                return ResourceManager.GetString("PID", resourceCulture);
            }
        }
        
        public static string PID0x0001Brackets {
            get {
                return ResourceManager.GetString("PID0x0001Brackets", resourceCulture);
            }
        }
        
        public static string PID0x002FBrackets {
            get {
                return ResourceManager.GetString("PID0x002FBrackets", resourceCulture);
            }
        }
        
        public static string PID0x0030Brackets {
            get {
                return ResourceManager.GetString("PID0x0030Brackets", resourceCulture);
            }
        }
        
        public static string PID0x0031Brackets {
            get {
                return ResourceManager.GetString("PID0x0031Brackets", resourceCulture);
            }
        }
        
        public static string PID0x4001Brackets {
            get {
                return ResourceManager.GetString("PID0x4001Brackets", resourceCulture);
            }
        }
        
        public static string PIDs0x80000x80010x8002Brackets {
            get {
                return ResourceManager.GetString("PIDs0x80000x80010x8002Brackets", resourceCulture);
            }
        }
        
        public static string PIDs0x80000x8001Brackets {
            get {
                return ResourceManager.GetString("PIDs0x80000x8001Brackets", resourceCulture);
            }
        }
        
        public static string PIDs0x80000x8002Brackets {
            get {
                return ResourceManager.GetString("PIDs0x80000x8002Brackets", resourceCulture);
            }
        }
        
        public static string PinkPK {
            get {
                return ResourceManager.GetString("PinkPK", resourceCulture);
            }
        }
        
        public static string PinLayout {
            get {
                return ResourceManager.GetString("PinLayout", resourceCulture);
            }
        }
        
        public static string Pixel {
            get {
                return ResourceManager.GetString("Pixel", resourceCulture);
            }
        }
        
        public static string PredefinedCommands {
            get {
                return ResourceManager.GetString("PredefinedCommands", resourceCulture);
            }
        }
        
        public static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        public static string PREOPERATE {
            get {
                return ResourceManager.GetString("PREOPERATE", resourceCulture);
            }
        }
        
        public static string PreoperateMode {
            get {
                return ResourceManager.GetString("PreoperateMode", resourceCulture);
            }
        }
        
        public static string ProcessData {
            get {
                return ResourceManager.GetString("ProcessData", resourceCulture);
            }
        }
        
        public static string ProcessDataCollection {
            get {
                return ResourceManager.GetString("ProcessDataCollection", resourceCulture);
            }
        }
        
        public static string ProcessDataDisplay {
            get {
                return ResourceManager.GetString("ProcessDataDisplay", resourceCulture);
            }
        }
        
        public static string ProcessDataDisplayFormat {
            get {
                return ResourceManager.GetString("ProcessDataDisplayFormat", resourceCulture);
            }
        }
        
        public static string ProcessDataEditorPage {
            get {
                return ResourceManager.GetString("ProcessDataEditorPage", resourceCulture);
            }
        }
        
        public static string ProcessDataEditorWindow {
            get {
                return ResourceManager.GetString("ProcessDataEditorWindow", resourceCulture);
            }
        }
        
        public static string ProcessDataID {
            get {
                return ResourceManager.GetString("ProcessDataID", resourceCulture);
            }
        }
        
        public static string ProcessDataIdDots {
            get {
                return ResourceManager.GetString("ProcessDataIdDots", resourceCulture);
            }
        }
        
        public static string ProcessDataIdPrefix {
            get {
                return ResourceManager.GetString("ProcessDataIdPrefix", resourceCulture);
            }
        }
        
        public static string ProcessDataIdStar {
            get {
                return ResourceManager.GetString("ProcessDataIdStar", resourceCulture);
            }
        }
        
        public static string ProcessDataIn {
            get {
                return ResourceManager.GetString("ProcessDataIn", resourceCulture);
            }
        }
        
        public static string ProcessDataInOutId {
            get {
                return ResourceManager.GetString("ProcessDataInOutId", resourceCulture);
            }
        }
        
        public static string ProcessDataInputIdPrefix {
            get {
                return ResourceManager.GetString("ProcessDataInputIdPrefix", resourceCulture);
            }
        }
        
        public static string ProcessDataInputLength {
            get {
                return ResourceManager.GetString("ProcessDataInputLength", resourceCulture);
            }
        }
        
        public static string ProcessDataOut {
            get {
                return ResourceManager.GetString("ProcessDataOut", resourceCulture);
            }
        }
        
        public static string ProcessDataOutputIdPrefix {
            get {
                return ResourceManager.GetString("ProcessDataOutputIdPrefix", resourceCulture);
            }
        }
        
        public static string ProcessDataOutputLength {
            get {
                return ResourceManager.GetString("ProcessDataOutputLength", resourceCulture);
            }
        }
        
        public static string ProcessDataRefPage {
            get {
                return ResourceManager.GetString("ProcessDataRefPage", resourceCulture);
            }
        }
        
        public static string ProductId {
            get {
                return ResourceManager.GetString("ProductId", resourceCulture);
            }
        }
        
        public static string ProductIdDots {
            get {
                return ResourceManager.GetString("ProductIdDots", resourceCulture);
            }
        }
        
        public static string ProductIdentifierDots {
            get {
                return ResourceManager.GetString("ProductIdentifierDots", resourceCulture);
            }
        }
        
        public static string ProductIdentifierStar {
            get {
                return ResourceManager.GetString("ProductIdentifierStar", resourceCulture);
            }
        }
        
        public static string PRODUCTIDS {
            get {
                return ResourceManager.GetString("PRODUCTIDS", resourceCulture);
            }
        }
        
        public static string ProductIdSelectorPage {
            get {
                return ResourceManager.GetString("ProductIdSelectorPage", resourceCulture);
            }
        }
        
        public static string ProductIdSSmall {
            get {
                return ResourceManager.GetString("ProductIdSSmall", resourceCulture);
            }
        }
        
        public static string ProductIdSStar {
            get {
                return ResourceManager.GetString("ProductIdSStar", resourceCulture);
            }
        }
        
        public static string ProductIdStar {
            get {
                return ResourceManager.GetString("ProductIdStar", resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string ProductNameDots {
            get {
                return ResourceManager.GetString("ProductNameDots", resourceCulture);
            }
        }
        
        public static string ProfileWindow {
            get {
                return ResourceManager.GetString("ProfileWindow", resourceCulture);
            }
        }
        
        public static string ProjectTemplates {
            get {
                return ResourceManager.GetString("ProjectTemplates", resourceCulture);
            }
        }
        
        public static string ProjectTypes {
            get {
                return ResourceManager.GetString("ProjectTypes", resourceCulture);
            }
        }

        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        public static string PropertiesDots {
            get {
                return ResourceManager.GetString("PropertiesDots", resourceCulture);
            }
        }
        
        public static string ProtocolLayer {
            get {
                return ResourceManager.GetString("ProtocolLayer", resourceCulture);
            }
        }
        
        public static string RangeProperties {
            get {
                return ResourceManager.GetString("RangeProperties", resourceCulture);
            }
        }
        
        public static string RawFormatJSON {
            get {
                return ResourceManager.GetString("RawFormatJSON", resourceCulture);
            }
        }
        
        public static string ReadableSlashWritable {
            get {
                return ResourceManager.GetString("ReadableSlashWritable", resourceCulture);
            }
        }
        
        public static string ReadAndWrite {
            get {
                return ResourceManager.GetString("ReadAndWrite", resourceCulture);
            }
        }
        
        public static string ReadDashOnly {
            get {
                return ResourceManager.GetString("ReadDashOnly", resourceCulture);
            }
        }
        
        public static string ReadOnly {
            get {
                return ResourceManager.GetString("ReadOnly", resourceCulture);
            }
        }
        
        public static string RecentProjects {
            get {
                return ResourceManager.GetString("RecentProjects", resourceCulture);
            }
        }

        public static string RecordEditorPage {
            get {
                return ResourceManager.GetString("RecordEditorPage", resourceCulture);
            }
        }
        
        public static string RecordItem {
            get {
                return ResourceManager.GetString("RecordItem", resourceCulture);
            }
        }
        
        public static string RecordItemEditorPage {
            get {
                return ResourceManager.GetString("RecordItemEditorPage", resourceCulture);
            }
        }
        
        public static string RecordItemsDots {
            get {
                return ResourceManager.GetString("RecordItemsDots", resourceCulture);
            }
        }
        
        public static string RecordItemsStar {
            get {
                return ResourceManager.GetString("RecordItemsStar", resourceCulture);
            }
        }
        
        public static string RedRD {
            get {
                return ResourceManager.GetString("RedRD", resourceCulture);
            }
        }
        
        public static string ReferencedDatatypeInformation {
            get {
                return ResourceManager.GetString("ReferencedDatatypeInformation", resourceCulture);
            }
        }
        
        public static string ReferencedMenu {
            get {
                return ResourceManager.GetString("ReferencedMenu", resourceCulture);
            }
        }
        
        public static string ReleaseDate {
            get {
                return ResourceManager.GetString("ReleaseDate", resourceCulture);
            }
        }
        
        public static string ReleaseDateDots {
            get {
                return ResourceManager.GetString("ReleaseDateDots", resourceCulture);
            }
        }
        
        public static string ReleaseDateStar {
            get {
                return ResourceManager.GetString("ReleaseDateStar", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string ResetConfiguration {
            get {
                return ResourceManager.GetString("ResetConfiguration", resourceCulture);
            }
        }
        
        public static string ResizePictureDialog {
            get {
                return ResourceManager.GetString("ResizePictureDialog", resourceCulture);
            }
        }

        public static string ResourceId {
            get {
                return ResourceManager.GetString("ResourceId", resourceCulture);
            }
        }
        
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        public static string RevealReferencedMenus {
            get {
                return ResourceManager.GetString("RevealReferencedMenus", resourceCulture);
            }
        }
        
        public static string Rights {
            get {
                return ResourceManager.GetString("Rights", resourceCulture);
            }
        }
        
        public static string RoleMenuSets {
            get {
                return ResourceManager.GetString("RoleMenuSets", resourceCulture);
            }
        }
        
        public static string Rules {
            get {
                return ResourceManager.GetString("Rules", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string SelectedProfile {
            get {
                return ResourceManager.GetString("SelectedProfile", resourceCulture);
            }
        }
        
        public static string SetConfiguration {
            get {
                return ResourceManager.GetString("SetConfiguration", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string ShowDependency {
            get {
                return ResourceManager.GetString("ShowDependency", resourceCulture);
            }
        }
        
        public static string ShowEnglish {
            get {
                return ResourceManager.GetString("ShowEnglish", resourceCulture);
            }
        }
        
        public static string ShowIODDCheckerWarningsW {
            get {
                return ResourceManager.GetString("ShowIODDCheckerWarningsW", resourceCulture);
            }
        }
        
        public static string ShowKey {
            get {
                return ResourceManager.GetString("ShowKey", resourceCulture);
            }
        }
        
        public static string ShowLocation {
            get {
                return ResourceManager.GetString("ShowLocation", resourceCulture);
            }
        }
        
        public static string ShowOutputTestCasesP {
            get {
                return ResourceManager.GetString("ShowOutputTestCasesP", resourceCulture);
            }
        }
        
        public static string SilverSR {
            get {
                return ResourceManager.GetString("SilverSR", resourceCulture);
            }
        }
        
        public static string SimpleDataType {
            get {
                return ResourceManager.GetString("SimpleDataType", resourceCulture);
            }
        }
        
        public static string SimplifyTextIds {
            get {
                return ResourceManager.GetString("SimplifyTextIds", resourceCulture);
            }
        }
        
        public static string SingleValueDialogWindow {
            get {
                return ResourceManager.GetString("SingleValueDialogWindow", resourceCulture);
            }
        }
        
        public static string SingleValueEditor {
            get {
                return ResourceManager.GetString("SingleValueEditor", resourceCulture);
            }
        }
        
        public static string SingleValueEditorPage {
            get {
                return ResourceManager.GetString("SingleValueEditorPage", resourceCulture);
            }
        }
        
        public static string SingleValues {
            get {
                return ResourceManager.GetString("SingleValues", resourceCulture);
            }
        }
        
        public static string SingleValueSqBrackets {
            get {
                return ResourceManager.GetString("SingleValueSqBrackets", resourceCulture);
            }
        }
        
        public static string SmartSensorProfile {
            get {
                return ResourceManager.GetString("SmartSensorProfile", resourceCulture);
            }
        }
        
        public static string Specialist {
            get {
                return ResourceManager.GetString("Specialist", resourceCulture);
            }
        }
        
        public static string StandardDefinitionsV101 {
            get {
                return ResourceManager.GetString("StandardDefinitionsV101", resourceCulture);
            }
        }
        
        public static string StandardDefinitionsV11 {
            get {
                return ResourceManager.GetString("StandardDefinitionsV11", resourceCulture);
            }
        }
        
        public static string StandardDocuments {
            get {
                return ResourceManager.GetString("StandardDocuments", resourceCulture);
            }
        }
        
        public static string StandardErrors {
            get {
                return ResourceManager.GetString("StandardErrors", resourceCulture);
            }
        }
        
        public static string StandardErrorTypes {
            get {
                return ResourceManager.GetString("StandardErrorTypes", resourceCulture);
            }
        }
        
        public static string StandardEvents {
            get {
                return ResourceManager.GetString("StandardEvents", resourceCulture);
            }
        }
        
        public static string StandardInputSlashOutputSupported {
            get {
                return ResourceManager.GetString("StandardInputSlashOutputSupported", resourceCulture);
            }
        }
        
        public static string StandardInputSlashOutputSupportedStar {
            get {
                return ResourceManager.GetString("StandardInputSlashOutputSupportedStar", resourceCulture);
            }
        }
        
        public static string StandardSystemCommands {
            get {
                return ResourceManager.GetString("StandardSystemCommands", resourceCulture);
            }
        }
        
        public static string StandardUnitDefinitionsV101 {
            get {
                return ResourceManager.GetString("StandardUnitDefinitionsV101", resourceCulture);
            }
        }
        
        public static string StandardUnitDefinitionsV11 {
            get {
                return ResourceManager.GetString("StandardUnitDefinitionsV11", resourceCulture);
            }
        }
        
        public static string StandardVariableDetailsDots {
            get {
                return ResourceManager.GetString("StandardVariableDetailsDots", resourceCulture);
            }
        }
        
        public static string StandardVariables {
            get {
                return ResourceManager.GetString("StandardVariables", resourceCulture);
            }
        }
        
        public static string StandardWiredDevice {
            get {
                return ResourceManager.GetString("StandardWiredDevice", resourceCulture);
            }
        }
        
        public static string StandardWiredDeviceInformation {
            get {
                return ResourceManager.GetString("StandardWiredDeviceInformation", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartPage {
            get {
                return ResourceManager.GetString("StartPage", resourceCulture);
            }
        }
        
        public static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        public static string Subindex {
            get {
                return ResourceManager.GetString("Subindex", resourceCulture);
            }
        }
        
        public static string SubindexAccessSupported {
            get {
                return ResourceManager.GetString("SubindexAccessSupported", resourceCulture);
            }
        }
        
        public static string SubindexDots {
            get {
                return ResourceManager.GetString("SubindexDots", resourceCulture);
            }
        }
        
        public static string SubindexStar {
            get {
                return ResourceManager.GetString("SubindexStar", resourceCulture);
            }
        }
        
        public static string SupportedDeviceFeatures {
            get {
                return ResourceManager.GetString("SupportedDeviceFeatures", resourceCulture);
            }
        }
        
        public static string SupportedProfiles {
            get {
                return ResourceManager.GetString("SupportedProfiles", resourceCulture);
            }
        }
        
        public static string Symbol {
            get {
                return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        public static string SYMBOLCaps {
            get {
                return ResourceManager.GetString("SYMBOLCaps", resourceCulture);
            }
        }
        
        public static string SystemCommandEditor {
            get {
                return ResourceManager.GetString("SystemCommandEditor", resourceCulture);
            }
        }
        
        public static string SystemCommands {
            get {
                return ResourceManager.GetString("SystemCommands", resourceCulture);
            }
        }
        
        public static string SolvoTraGmbH {
            get {
                return ResourceManager.GetString("SolvoTraGmbH", resourceCulture);
            }
        }
        
        public static string SolvoTraGmbHIOLinkDeviceDescriptionEditorV20 {
            get {
                return ResourceManager.GetString("SolvoTraGmbHIOLinkDeviceDescriptionEditorV20", resourceCulture);
            }
        }
        
        public static string Tel4976121443640 {
            get {
                return ResourceManager.GetString("Tel4976121443640", resourceCulture);
            }
        }
        
        public static string TemplateDirectoryDots {
            get {
                return ResourceManager.GetString("TemplateDirectoryDots", resourceCulture);
            }
        }
        
        public static string TestConfig {
            get {
                return ResourceManager.GetString("TestConfig", resourceCulture);
            }
        }
        
        public static string TestConfig1 {
            get {
                return ResourceManager.GetString("TestConfig1", resourceCulture);
            }
        }
        
        public static string TestConfig2 {
            get {
                return ResourceManager.GetString("TestConfig2", resourceCulture);
            }
        }
        
        public static string TestConfig3 {
            get {
                return ResourceManager.GetString("TestConfig3", resourceCulture);
            }
        }
        
        public static string TestConfig7 {
            get {
                return ResourceManager.GetString("TestConfig7", resourceCulture);
            }
        }
        
        public static string TestValue1Information {
            get {
                return ResourceManager.GetString("TestValue1Information", resourceCulture);
            }
        }
        
        public static string TestValue2Information {
            get {
                return ResourceManager.GetString("TestValue2Information", resourceCulture);
            }
        }
        
        public static string TestValue3Information {
            get {
                return ResourceManager.GetString("TestValue3Information", resourceCulture);
            }
        }
        
        public static string TestValue7Information {
            get {
                return ResourceManager.GetString("TestValue7Information", resourceCulture);
            }
        }
        
        public static string TestValueDots {
            get {
                return ResourceManager.GetString("TestValueDots", resourceCulture);
            }
        }
        
        public static string TestValueStar {
            get {
                return ResourceManager.GetString("TestValueStar", resourceCulture);
            }
        }
        
        public static string TextId {
            get {
                return ResourceManager.GetString("TextId", resourceCulture);
            }
        }
        
        public static string TextIdDots {
            get {
                return ResourceManager.GetString("TextIdDots", resourceCulture);
            }
        }
        
        public static string TextReferences {
            get {
                return ResourceManager.GetString("TextReferences", resourceCulture);
            }
        }
        
        public static string TextRefSelectorPage {
            get {
                return ResourceManager.GetString("TextRefSelectorPage", resourceCulture);
            }
        }
        
        public static string Texts {
            get {
                return ResourceManager.GetString("Texts", resourceCulture);
            }
        }
        
        public static string TextSelectorWindow {
            get {
                return ResourceManager.GetString("TextSelectorWindow", resourceCulture);
            }
        }
        
        public static string ThemeDots {
            get {
                return ResourceManager.GetString("ThemeDots", resourceCulture);
            }
        }
        
        public static string TheSpecifiedNameMustBeAValidFileName {
            get {
                return ResourceManager.GetString("TheSpecifiedNameMustBeAValidFileName", resourceCulture);
            }
        }
        
        public static string ThreeSpaces {
            get {
                return ResourceManager.GetString("ThreeSpaces", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string TimeSpan {
            get {
                return ResourceManager.GetString("TimeSpan", resourceCulture);
            }
        }
        
        public static string ToggleAdvancedSettings {
            get {
                return ResourceManager.GetString("ToggleAdvancedSettings", resourceCulture);
            }
        }
        
        public static string Tools {
            get {
                return ResourceManager.GetString("Tools", resourceCulture);
            }
        }
        
        public static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        public static string TurquoiseTQ {
            get {
                return ResourceManager.GetString("TurquoiseTQ", resourceCulture);
            }
        }
        
        public static string TwoSpaces {
            get {
                return ResourceManager.GetString("TwoSpaces", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }

        public static string TYPECaps {
            get {
                return ResourceManager.GetString("TYPECaps", resourceCulture);
            }
        }

        public static string TypeDots {
            get {
                return ResourceManager.GetString("TypeDots", resourceCulture);
            }
        }

        public static string TypeStar {
            get {
                return ResourceManager.GetString("TypeStar", resourceCulture);
            }
        }
        
        public static string UInteger {
            get {
                return ResourceManager.GetString("UInteger", resourceCulture);
            }
        }
        
        public static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        public static string UnitCode {
            get {
                return ResourceManager.GetString("UnitCode", resourceCulture);
            }
        }
        
        public static string UnitCodeDots {
            get {
                return ResourceManager.GetString("UnitCodeDots", resourceCulture);
            }
        }
        
        public static string UnitCodes {
            get {
                return ResourceManager.GetString("UnitCodes", resourceCulture);
            }
        }
        
        public static string UnitCodeSelectorPage {
            get {
                return ResourceManager.GetString("UnitCodeSelectorPage", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UploadDate {
            get {
                return ResourceManager.GetString("UploadDate", resourceCulture);
            }
        }
        
        public static string UpperValue {
            get {
                return ResourceManager.GetString("UpperValue", resourceCulture);
            }
        }
        
        public static string UpperValueDots {
            get {
                return ResourceManager.GetString("UpperValueDots", resourceCulture);
            }
        }
        
        public static string UpperValueStar {
            get {
                return ResourceManager.GetString("UpperValueStar", resourceCulture);
            }
        }
        
        public static string USASCII {
            get {
                return ResourceManager.GetString("USASCII", resourceCulture);
            }
        }
        
        public static string UseIndenting {
            get {
                return ResourceManager.GetString("UseIndenting", resourceCulture);
            }
        }
        
        public static string UsePassword {
            get {
                return ResourceManager.GetString("UsePassword", resourceCulture);
            }
        }
        
        public static string UserInterface {
            get {
                return ResourceManager.GetString("UserInterface", resourceCulture);
            }
        }
        
        public static string UTF16BigEndian {
            get {
                return ResourceManager.GetString("UTF16BigEndian", resourceCulture);
            }
        }
        
        public static string UTF16LittleEndian {
            get {
                return ResourceManager.GetString("UTF16LittleEndian", resourceCulture);
            }
        }
        
        public static string UTF8 {
            get {
                return ResourceManager.GetString("UTF8", resourceCulture);
            }
        }
        
        public static string UTF8RequiredByTheIODDSpecification {
            get {
                return ResourceManager.GetString("UTF8RequiredByTheIODDSpecification", resourceCulture);
            }
        }
        
        public static string V101IODDCheckerPath {
            get {
                return ResourceManager.GetString("V101IODDCheckerPath", resourceCulture);
            }
        }
        
        public static string V11IODDCheckerPath {
            get {
                return ResourceManager.GetString("V11IODDCheckerPath", resourceCulture);
            }
        }
        
        public static string ValidatorSettings {
            get {
                return ResourceManager.GetString("ValidatorSettings", resourceCulture);
            }
        }
        
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        public static string ValueDots {
            get {
                return ResourceManager.GetString("ValueDots", resourceCulture);
            }
        }
        
        public static string ValueRangeEditor {
            get {
                return ResourceManager.GetString("ValueRangeEditor", resourceCulture);
            }
        }
        
        public static string ValueRangeEditorPage {
            get {
                return ResourceManager.GetString("ValueRangeEditorPage", resourceCulture);
            }
        }
        
        public static string ValueRanges {
            get {
                return ResourceManager.GetString("ValueRanges", resourceCulture);
            }
        }
        
        public static string ValueStar {
            get {
                return ResourceManager.GetString("ValueStar", resourceCulture);
            }
        }
        
        public static string Variable {
            get {
                return ResourceManager.GetString("Variable", resourceCulture);
            }
        }
        
        public static string VariableCollection {
            get {
                return ResourceManager.GetString("VariableCollection", resourceCulture);
            }
        }
        
        public static string VariableEditorDialog {
            get {
                return ResourceManager.GetString("VariableEditorDialog", resourceCulture);
            }
        }
        
        public static string VariableEditorPage {
            get {
                return ResourceManager.GetString("VariableEditorPage", resourceCulture);
            }
        }
        
        public static string VariableId {
            get {
                return ResourceManager.GetString("VariableId", resourceCulture);
            }
        }
        
        public static string VariableIdDots {
            get {
                return ResourceManager.GetString("VariableIdDots", resourceCulture);
            }
        }
        
        public static string VariableIdentifier {
            get {
                return ResourceManager.GetString("VariableIdentifier", resourceCulture);
            }
        }
        
        public static string VariableIdentifierDots {
            get {
                return ResourceManager.GetString("VariableIdentifierDots", resourceCulture);
            }
        }
        
        public static string VariableIdPrefix {
            get {
                return ResourceManager.GetString("VariableIdPrefix", resourceCulture);
            }
        }
        
        public static string VariableIdStar {
            get {
                return ResourceManager.GetString("VariableIdStar", resourceCulture);
            }
        }
        
        public static string VariableIndexSelector {
            get {
                return ResourceManager.GetString("VariableIndexSelector", resourceCulture);
            }
        }
        
        public static string Variables {
            get {
                return ResourceManager.GetString("Variables", resourceCulture);
            }
        }
        
        public static string VDD17 {
            get {
                return ResourceManager.GetString("VDD17", resourceCulture);
            }
        }
        
        public static string VendorId {
            get {
                return ResourceManager.GetString("VendorId", resourceCulture);
            }
        }
        
        public static string VendorIdDots {
            get {
                return ResourceManager.GetString("VendorIdDots", resourceCulture);
            }
        }
        
        public static string VendorIdDots_ {
            get {
                return ResourceManager.GetString("VendorIdDots:", resourceCulture);
            }
        }
        
        public static string VendorIdentifierDots {
            get {
                return ResourceManager.GetString("VendorIdentifierDots", resourceCulture);
            }
        }
        
        public static string VendorIdentifierStar {
            get {
                return ResourceManager.GetString("VendorIdentifierStar", resourceCulture);
            }
        }
        
        public static string VendorIdSelector {
            get {
                return ResourceManager.GetString("VendorIdSelector", resourceCulture);
            }
        }
        
        public static string VendorIdTable {
            get {
                return ResourceManager.GetString("VendorIdTable", resourceCulture);
            }
        }
        
        public static string VendorInfo {
            get {
                return ResourceManager.GetString("VendorInfo", resourceCulture);
            }
        }
        
        public static string VendorInformation {
            get {
                return ResourceManager.GetString("VendorInformation", resourceCulture);
            }
        }
        
        public static string VendorLogo {
            get {
                return ResourceManager.GetString("VendorLogo", resourceCulture);
            }
        }
        
        public static string VendorName {
            get {
                return ResourceManager.GetString("VendorName", resourceCulture);
            }
        }
        
        public static string VendorNameBrackets {
            get {
                return ResourceManager.GetString("VendorNameBrackets", resourceCulture);
            }
        }
        
        public static string VendorNameDashPictureName {
            get {
                return ResourceManager.GetString("VendorNameDashPictureName", resourceCulture);
            }
        }
        
        public static string VendorNameDeviceName {
            get {
                return ResourceManager.GetString("VendorNameDeviceName", resourceCulture);
            }
        }
        
        public static string VendorNameDots {
            get {
                return ResourceManager.GetString("VendorNameDots", resourceCulture);
            }
        }
        
        public static string VendorNameStar {
            get {
                return ResourceManager.GetString("VendorNameStar", resourceCulture);
            }
        }
        
        public static string Vendors {
            get {
                return ResourceManager.GetString("Vendors", resourceCulture);
            }
        }

        public static string VendorSpecificErrors {
            get {
                return ResourceManager.GetString("VendorSpecificErrors", resourceCulture);
            }
        }
        
        public static string VendorSpecificErrorTypes {
            get {
                return ResourceManager.GetString("VendorSpecificErrorTypes", resourceCulture);
            }
        }
        
        public static string VendorSpecificEvents {
            get {
                return ResourceManager.GetString("VendorSpecificEvents", resourceCulture);
            }
        }
        
        public static string VendorSpecificEventsText {
            get {
                return ResourceManager.GetString("VendorSpecificEventsText", resourceCulture);
            }
        }
        
        public static string VendorSpecificVariableCollection {
            get {
                return ResourceManager.GetString("VendorSpecificVariableCollection", resourceCulture);
            }
        }
        
        public static string VendorSpecificVariables {
            get {
                return ResourceManager.GetString("VendorSpecificVariables", resourceCulture);
            }
        }
        
        public static string VendorTextDots {
            get {
                return ResourceManager.GetString("VendorTextDots", resourceCulture);
            }
        }
        
        public static string VendorTextStar {
            get {
                return ResourceManager.GetString("VendorTextStar", resourceCulture);
            }
        }
        
        public static string VendorURLDots {
            get {
                return ResourceManager.GetString("VendorURLDots", resourceCulture);
            }
        }
        
        public static string VendorURLStar {
            get {
                return ResourceManager.GetString("VendorURLStar", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string VersionDots {
            get {
                return ResourceManager.GetString("VersionDots", resourceCulture);
            }
        }
        
        public static string VersionStar {
            get {
                return ResourceManager.GetString("VersionStar", resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        public static string VioletVT {
            get {
                return ResourceManager.GetString("VioletVT", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string Wentzingerstr21D79106FreiburgImBreisgau {
            get {
                return ResourceManager.GetString("Wentzingerstr21D79106FreiburgImBreisgau", resourceCulture);
            }
        }
        
        public static string WhiteWH {
            get {
                return ResourceManager.GetString("WhiteWH", resourceCulture);
            }
        }

        public static string WidthDots {
            get {
                return ResourceManager.GetString("WidthDots", resourceCulture);
            }
        }

        public static string Wired {
            get {
                return ResourceManager.GetString("Wired", resourceCulture);
            }
        }

        public static string Wireless {
            get {
                return ResourceManager.GetString("Wireless", resourceCulture);
            }
        }
        
        public static string WirelessBridge {
            get {
                return ResourceManager.GetString("WirelessBridge", resourceCulture);
            }
        }
        
        public static string WirelessBridgeDeviceMerger {
            get {
                return ResourceManager.GetString("WirelessBridgeDeviceMerger", resourceCulture);
            }
        }
        
        public static string WirelessBridgeInformation {
            get {
                return ResourceManager.GetString("WirelessBridgeInformation", resourceCulture);
            }
        }
        
        public static string WirelessDevice {
            get {
                return ResourceManager.GetString("WirelessDevice", resourceCulture);
            }
        }
        
        public static string WirelessDeviceInformation {
            get {
                return ResourceManager.GetString("WirelessDeviceInformation", resourceCulture);
            }
        }
        
        public static string WirelessDraftSupport {
            get {
                return ResourceManager.GetString("WirelessDraftSupport", resourceCulture);
            }
        }
        
        public static string WirelessMinimumCycleTimePdInDots {
            get {
                return ResourceManager.GetString("WirelessMinimumCycleTimePdInDots", resourceCulture);
            }
        }
        
        public static string WirelessMinimumCycleTimePdInStar {
            get {
                return ResourceManager.GetString("WirelessMinimumCycleTimePdInStar", resourceCulture);
            }
        }
        
        public static string WirelessMinimumCycleTimePdOutDots {
            get {
                return ResourceManager.GetString("WirelessMinimumCycleTimePdOutDots", resourceCulture);
            }
        }
        
        public static string WirelessMinimumCycleTimePdOutStar {
            get {
                return ResourceManager.GetString("WirelessMinimumCycleTimePdOutStar", resourceCulture);
            }
        }
        
        public static string WithBOM {
            get {
                return ResourceManager.GetString("WithBOM", resourceCulture);
            }
        }
        
        public static string WithDevice {
            get {
                return ResourceManager.GetString("WithDevice", resourceCulture);
            }
        }
        
        public static string WriteByteOrderMarkToolTip {
            get {
                return ResourceManager.GetString("WriteByteOrderMarkToolTip", resourceCulture);
            }
        }
        
        public static string WriteDashOnly {
            get {
                return ResourceManager.GetString("WriteDashOnly", resourceCulture);
            }
        }
        
        public static string WriteOnly {
            get {
                return ResourceManager.GetString("WriteOnly", resourceCulture);
            }
        }
        
        public static string WriteStampOnBuildS {
            get {
                return ResourceManager.GetString("WriteStampOnBuildS", resourceCulture);
            }
        }
        
        public static string XMLFileSettings {
            get {
                return ResourceManager.GetString("XMLFileSettings", resourceCulture);
            }
        }
        
        public static string XmlWriterSettings {
            get {
                return ResourceManager.GetString("XmlWriterSettings", resourceCulture);
            }
        }
        
        public static string YellowYE {
            get {
                return ResourceManager.GetString("YellowYE", resourceCulture);
            }
        }
        
        public static string Zero {
            get {
                return ResourceManager.GetString("Zero", resourceCulture);
            }
        }
    }
}
