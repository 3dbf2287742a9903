/*
 * Turns an IODD device description file into an IOLinkDeviceDescription_t model, and can rebuild
 * that model for another text language. ParseStandardDefinition must run first: it fills the
 * shared standard definition tables and sets the three flags that Parse checks before it reads any
 * file. Parse checks the file name, loads the XML into the static xDoc, builds every section
 * through ParseSections and then adds the language files found beside it. SetNewLanguage reuses
 * the same xDoc, so it needs an earlier Parse that got as far as loading the document. All callers
 * share the one static document, the flags and the text collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.Resources;

namespace SolvoTra.IOLink.IODD
{
    public static class IODDHandler_t
    {
        /// <summary>
        /// Set by ParseStandardDefinition: true when the 1.1 standard definitions file parsed
        /// without an exception. Parse refuses to run while it is false.
        /// </summary>
        public static bool IsStandard11Parsed;
        /// <summary>
        /// Same rule for the 1.0 standard definitions file.
        /// </summary>
        public static bool IsStandard10Parsed;
        /// <summary>
        /// Same rule for the 1.1 standard unit definitions file.
        /// </summary>
        public static bool IsStandardUnit11Parsed;
         
        /// <summary>
        /// Language passed to the standard definition parsers; Parse builds its own text collection
        /// with English instead.
        /// </summary>
        public static Languages Preferredlanguage;

        #region Private Properties

        /// <summary>
        /// Document from the last load by Parse, kept between calls so SetNewLanguage can rebuild
        /// the model without reading the file again. Each Parse call replaces it.
        /// </summary>
        private static XmlDocument xDoc;


        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the model, or null with errorMessage set. Before touching the disk it checks, in
        /// this order, the 1.1 flag, the 1.0 flag, the unit flag and the file name. A load or
        /// section failure is caught and turned into its message. A non-null result can still carry
        /// a non-empty errorMessage, passed out from VariableCollection.SetDefaultValues.
        /// </summary>
        public static IOLinkDeviceDescription_t Parse(string ioddPath, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (!IsStandard11Parsed)
            {
                errorMessage = TextResource.standardDefinitions11NotParsedErrorString;
                return null;
            }

            else if (!IsStandard10Parsed)
            {
                errorMessage = TextResource.standardDefinitions10NotParsedErrorString;
                return null;
            }

            else if (!IsStandardUnit11Parsed)
            {
                errorMessage = TextResource.standardUnitDefinitions11NotParsedErrorString;
                return null;
            }

            else if (!ValidateXmlName(ioddPath,out errorMessage))
            {
               
                return null;
            }



            // Cleared first: if the load below fails, xDoc stays null and SetNewLanguage reports
            // an error rather than reusing an earlier document.
            xDoc = null;

            try
            {
                xDoc = XmlHelper.LoadXml(ioddPath);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return null;
            }

            // A null result from the loader is not caught here; it reaches the caller as a
            // NullReferenceException instead of a null return.
            if (xDoc == null)
            {
                throw new NullReferenceException(TextResource.fileDoesNotExistErrorString);
            }

            var nsmgr = new XmlNamespaceManager(xDoc.NameTable);

            var iol = new IOLinkDeviceDescription_t();

            try
            {
                // Any exception while building the sections is caught, but xDoc stays loaded even
                // then, so SetNewLanguage can still run on it.
                ParseSections(iol, ioddPath, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return null;
            }

            return iol;
        }

        /// <summary>
        /// Builds the sections of the model from the loaded document, then reads the language files beside the IODD.
        /// </summary>
        private static void ParseSections(IOLinkDeviceDescription_t iol, string ioddPath, out string errorMessage)
        {
            // The text collection on the shared base type is replaced first and built with
            // English; the language files found below are added to this same collection.
            IOLinkDeviceDescriptionBase_t.ExternalTextCollection = new ExternalTextCollection_t(GetElementByName("ExternalTextCollection", xDoc), Languages.EN);
            iol.CommNetworkProfile = new CommNetworkProfile_t(GetElementByName("CommNetworkProfile", xDoc));
            // Optional sections fall back to empty objects when their element is missing.
            // DatatypeCollection must exist before VariableCollection, which takes it along with
            // the revision from CommNetworkProfile.
            iol.DatatypeCollection = GetElementByName("DatatypeCollection", xDoc) != null ? new DatatypeCollection_t(GetElementByName("DatatypeCollection", xDoc)) : new DatatypeCollection_t();
            iol.Features = GetElementByName("Features", xDoc) != null ? new Features_t(GetElementByName("Features", xDoc)) : new Features_t();
            iol.VariableCollection = new VariableCollection_t(GetElementByName("VariableCollection", xDoc), iol.DatatypeCollection, iol.CommNetworkProfile.IoLinkRevision);
            // Overwrites errorMessage; this is the only step here that reports a problem without
            // throwing.
            iol.VariableCollection.SetDefaultValues(out errorMessage);
            // ProcessDataCollection and UserInterface both take the finished VariableCollection,
            // so they must come after it.
            iol.ProcessDataCollection = new ProcessDataCollection_t(GetElementByName("ProcessDataCollection", xDoc), iol.DatatypeCollection, iol.VariableCollection);
            iol.DocumentInfo = new DocumentInfo_t(GetElementByName("DocumentInfo", xDoc));
            iol.ProfileHeader = new ProfileHeader_t(GetElementByName("ProfileHeader", xDoc));
            iol.DeviceIdentity = new DeviceIdentity_t(GetElementByName("DeviceIdentity", xDoc));
            iol.UserInterface = new UserInterface_t(GetElementByName("UserInterface", xDoc), iol.VariableCollection, iol.ProcessDataCollection);
            iol.Stamp = new Stamp_t(GetElementByName("Stamp", xDoc));
            iol.IoddLocation = ioddPath;
            // Runs only after every section above has been built.
            iol.VariableCollection.InitializeConditionalVariables();

            var events = GetElementByName("EventCollection", xDoc);
            var ecl = GetElementByName("ErrorTypeCollection", xDoc);

            iol.EventCollection = events != null ? new EventCollection_t(events) : new EventCollection_t();
            iol.ErrorCollection = ecl != null ? new ErrorCollection_t(ecl) : new ErrorCollection_t();

            // Must come after the sections above: it reads DeviceIdentity, CommNetworkProfile,
            // Features and ProcessDataCollection.
            iol.DeviceBasicInfo = ConstructDeviceBasicInfo(iol);

            //External text files

            var directory = new DirectoryInfo((Path.GetDirectoryName(Path.GetFullPath(ioddPath))));
            // Language files are matched by name. For an IODD named Sensor-IODD1.1.xml, a file
            // Sensor-IODD1.1-de.xml in the same folder matches, while the IODD itself does not,
            // because its name lacks the trailing dash. The extension test is case-sensitive.
            foreach (var file in directory.GetFiles())
            {
                if (file.Name.Contains((Path.GetFileNameWithoutExtension(ioddPath)) + "-")
                    && Path.GetExtension(file.Name) == ".xml")
                {
                    // A failure inside ParseLanguageFile escapes ParseSections and makes Parse
                    // return null.
                    ParseLanguageFile(file.FullName);
                }
            }
        }

        /// <summary>
        /// Clears every standard table first, then parses the three files one by one, so a failure
        /// in one file does not stop the others. Each flag is set to true before its parse and back
        /// to false on any exception. The files are parsed in the order 1.1, 1.0, units.
        /// </summary>
        public static void ParseStandardDefinition(string standard11, string standard10, string standardUnit11)
        {
            StandardDefinitionsParser_t.StandardErrors.Clear();

            StandardDefinitionsParser_t.StandardEvents.Clear();

            StandardDefinitionsParser_t.StandardVariables.Clear();

            StandardDefinitionsParser_t.StandardLegacyVariables.Clear();

            StandardDefinitionsParser_t.UnitCodes.Clear();

            IsStandard11Parsed = true;

            try
            {
                // The 1.1 and 1.0 files both feed StandardErrors and StandardEvents. When the 1.0
                // file has an event code already added from the 1.1 file, the 1.1 entry is kept.
                StandardDefinitionsParser_t.ParseStandardDefinitions(standard11, Types.IODDVersion.V11,Preferredlanguage);
            }
            catch (Exception)
            {
                IsStandard11Parsed = false;
            }

            IsStandard10Parsed = true;
            try
            {
                StandardDefinitionsParser_t.ParseStandardDefinitions(standard10, Types.IODDVersion.V10,Preferredlanguage);
            }
            catch (Exception)
            {
                IsStandard10Parsed = false;
            }

            IsStandardUnit11Parsed = true;
            try
            {
                StandardDefinitionsParser_t.ParseStandardUnitDefinitions(standardUnit11,Preferredlanguage);
            }
            catch (Exception)
            {
                IsStandardUnit11Parsed = false;
            }
        }

        /// <summary>
        /// True only when all three flags that Parse checks are set.
        /// </summary>
        public static bool IsStandardDefinitionsLoaded()
        {
            return  IsStandard11Parsed && IsStandard10Parsed && IsStandardUnit11Parsed ;
        }

        /// <summary>
        /// Makes the loaded language that matches the argument the primary one, then rebuilds every
        /// section from the stored xDoc. If no loaded language matches, the primary language stays
        /// as it was. Unlike Parse, nothing here catches exceptions, the text collection and
        /// language files are not reloaded, and IoddLocation is left unset.
        /// </summary>
        public static IOLinkDeviceDescription_t SetNewLanguage(Languages language, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Check that xDoc exists!

            if (xDoc == null)
            {
                errorMessage = TextResource.xmlModelIsNullErrorString;
                return null;
            }


            // If several entries share the language, the last one wins.
            foreach (Language_t lang in IOLinkDeviceDescriptionBase_t.ExternalTextCollection.Languages)
            {
                if (lang.Language == language)
                {
                    IOLinkDeviceDescriptionBase_t.ExternalTextCollection.PrimaryLanguage = lang;
                }
            }

           var iol = new IOLinkDeviceDescription_t();

          
            iol.CommNetworkProfile = new CommNetworkProfile_t(GetElementByName("CommNetworkProfile", xDoc));
            iol.DatatypeCollection = GetElementByName("DatatypeCollection", xDoc) != null ? new DatatypeCollection_t(GetElementByName("DatatypeCollection", xDoc)) : new DatatypeCollection_t();
            iol.Features = GetElementByName("Features", xDoc) != null ? new Features_t(GetElementByName("Features", xDoc)) : new Features_t();
            iol.VariableCollection = new VariableCollection_t(GetElementByName("VariableCollection", xDoc), iol.DatatypeCollection, iol.CommNetworkProfile.IoLinkRevision);
            iol.VariableCollection.SetDefaultValues(out errorMessage);
            iol.ProcessDataCollection = new ProcessDataCollection_t(GetElementByName("ProcessDataCollection", xDoc), iol.DatatypeCollection, iol.VariableCollection);
            iol.DocumentInfo = new DocumentInfo_t(GetElementByName("DocumentInfo", xDoc));
            iol.ProfileHeader = new ProfileHeader_t(GetElementByName("ProfileHeader", xDoc));
            iol.DeviceIdentity = new DeviceIdentity_t(GetElementByName("DeviceIdentity", xDoc));
            iol.UserInterface = new UserInterface_t(GetElementByName("UserInterface", xDoc), iol.VariableCollection, iol.ProcessDataCollection);
            iol.Stamp = new Stamp_t(GetElementByName("Stamp", xDoc));

           
            iol.VariableCollection.InitializeConditionalVariables();

            var events = GetElementByName("EventCollection", xDoc);
            var ecl = GetElementByName("ErrorTypeCollection", xDoc);

            iol.EventCollection = events != null ? new EventCollection_t(events) : new EventCollection_t();
            iol.ErrorCollection = ecl != null ? new ErrorCollection_t(ecl) : new ErrorCollection_t();

            iol.DeviceBasicInfo = ConstructDeviceBasicInfo(iol);

            return iol;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Appends the Language element of one language file to the shared text collection without
        /// replacing the entries already there.
        /// </summary>
        private static void ParseLanguageFile(string xmlPath)
        {
            XmlDocument xmlDoc = XmlHelper.LoadXml(xmlPath);
            if (xmlDoc == null)
            {
                throw new NullReferenceException(TextResource.fileDoesNotExistErrorString);
            }
            var language = new Language_t(GetElementByName("Language", xmlDoc));
            IOLinkDeviceDescriptionBase_t.ExternalTextCollection.Languages.Add(language);
        }

        /// <summary>
        /// Returns the first element anywhere in the document, in document order, whose qualified
        /// name equals name, or null when there is none. Because matching is on the qualified name,
        /// a prefixed element such as ns:Features is not found.
        /// </summary>
        private static XmlNode GetElementByName(string name, XmlDocument doc)
        {
            foreach (object node in doc.GetElementsByTagName(name))
            {
                return (XmlNode)node;
            }
            return null;
        }

        /// <summary>
        /// Copies summary fields from sections that are already built. Only DeviceName is guarded:
        /// a null name, a missing value or any exception while reading it gives an empty string.
        /// </summary>
        private static DeviceBasicInfo_t ConstructDeviceBasicInfo(IOLinkDeviceDescription_t iol)
        {
            var deviceBasicInfo = new DeviceBasicInfo_t();
            deviceBasicInfo.VendorId = iol.DeviceIdentity.VendorId;
            deviceBasicInfo.VendorName = iol.DeviceIdentity.VendorName;
            deviceBasicInfo.DeviceId = iol.DeviceIdentity.DeviceId;
            deviceBasicInfo.VendorText = iol.DeviceIdentity.VendorText.Value;
            deviceBasicInfo.VendorUrl = iol.DeviceIdentity.VendorUrl.Value;
            deviceBasicInfo.VendorLogo = iol.DeviceIdentity.VendorLogo;
            deviceBasicInfo.IoddVersion = iol.CommNetworkProfile.IoLinkRevision;
            deviceBasicInfo.DataStorageSupported = iol.Features.DataStorage;
            deviceBasicInfo.BlockParameter = iol.Features.BlockParameter;
            try
            {
                if (iol.DeviceIdentity.DeviceName != null && iol.DeviceIdentity.DeviceName.Value != null)
                {
                  deviceBasicInfo.DeviceName = iol.DeviceIdentity.DeviceName.Value;
                }
                else
                {
                    deviceBasicInfo.DeviceName = string.Empty;
                }
            }
            catch (Exception ) 
            {
                deviceBasicInfo.DeviceName = string.Empty;
            }
            deviceBasicInfo.DeviceFamily = iol.DeviceIdentity.DeviceFamily.Value;
            deviceBasicInfo.DeviceVariantCollection = iol.DeviceIdentity.DeviceVariantCollection;
            deviceBasicInfo.MinCycleTime = iol.CommNetworkProfile.TransportLayers.PhysicalLayer.MinCycleTime;
            deviceBasicInfo.Bitrate = iol.CommNetworkProfile.TransportLayers.PhysicalLayer.Bitrate;
            deviceBasicInfo.SioSupported = iol.CommNetworkProfile.TransportLayers.PhysicalLayer.SioSupported;
            deviceBasicInfo.MSequenceCapability = iol.CommNetworkProfile.TransportLayers.PhysicalLayer.MSequenceCapability;
            deviceBasicInfo.ProcessDataInLength = iol.ProcessDataCollection.GetProcessDataInLength();
            deviceBasicInfo.ProcessDataOutLength = iol.ProcessDataCollection.GetProcessDataOutLength();
            deviceBasicInfo.IsduSupported = iol.CommNetworkProfile.TransportLayers.PhysicalLayer.IsduSupported;

            return deviceBasicInfo;
        }

        /// <summary>
        /// Accepts names containing -IODD1.0.1.xml or -IODD1.1.xml; a 1.0 name gets its own error.
        /// The 1.0.1 suffix does not contain the 1.0 suffix, so Sensor-IODD1.0.1.xml is accepted
        /// while Sensor-IODD1.0.xml is refused. Only the file name is examined, not the content.
        /// </summary>
        private static bool ValidateXmlName(string xmlPath, out string errorMessage)
        {
            string version10xml = "-IODD1.0.xml";
            string version101xml = "-IODD1.0.1.xml";
            string version11xml = "-IODD1.1.xml";
            errorMessage = string.Empty;
            
            if(Path.GetFileName(xmlPath).Contains(version101xml) || Path.GetFileName(xmlPath).Contains(version11xml))
            {
                return true;
            }
            else if(Path.GetFileName(xmlPath).Contains(version10xml))
            {
                errorMessage = TextResource.v10IODDNotSupportedErrorString;
                return false;
            }
            else
            {
                errorMessage = TextResource.invalidIODDFileErrorString;
                return false;
            }
        }
        #endregion

    }
}
