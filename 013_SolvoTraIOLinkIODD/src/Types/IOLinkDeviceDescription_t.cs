/*
 * Builds the complete IODevice element from a device description. ToXmlNode writes DocumentInfo
 * and ProfileHeader, then a ProfileBody holding DeviceIdentity and a DeviceFunction with the
 * features and the run time collections, then the communication profile, the texts and the stamp.
 * The IODD version comes from CommNetworkProfile.IoLinkRevision and is passed to each section
 * whose writer takes a version. The parameterless constructor creates every section that ToXmlNode
 * uses without a null check.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// A parsed IODD: the document information, identity, features, communication profile and stamp
    /// besides the run time sections of <see cref="IOLinkDeviceDescriptionBase_t"/>.
    /// </summary>
    [Serializable]
    public class IOLinkDeviceDescription_t : IOLinkDeviceDescriptionBase_t
    {
        /// <summary>
        /// Root and wrapper element names; the wrappers exist only in the written XML and have no
        /// class of their own.
        /// </summary>
        public const string NodeName = "IODevice";
        public const string ElementProfileBody = "ProfileBody";
        public const string ElementDeviceFunction = "DeviceFunction";

        public DocumentInfo_t DocumentInfo { get; set; }

        public ProfileHeader_t ProfileHeader { get; set; }

        public DeviceIdentity_t DeviceIdentity { get; set; }

        public Features_t Features { get; set; }

        public CommNetworkProfile_t CommNetworkProfile { get; set; }

        public Stamp_t Stamp { get; set; }

        /// <summary>
        /// Gets or sets the summary of the device, built when the IODD is parsed.
        /// </summary>
        public DeviceBasicInfo_t DeviceBasicInfo { get; set; }

        /// <summary>
        /// Creates the IODevice element of the whole IODD, in the IODD version of the communication profile.
        /// The texts are those of <see cref="IOLinkDeviceDescriptionBase_t.ExternalTextCollection"/>.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument xDoc, string namespaceUri = IODD_Constants.DefaultNamespaceUri)
        {
            // Read before anything is built so that every version-dependent section is written in
            // the same revision; a null CommNetworkProfile throws here.
            IODDVersion version = CommNetworkProfile.IoLinkRevision;

            XmlElement root = xDoc.CreateElement(NodeName, namespaceUri);
            root.SetAttribute("xmlns:xsi", IODD_Constants.XMLSchemaInstanceNamespaceUri);

            root.AppendChild(DocumentInfo.ToXmlNode(xDoc, namespaceUri));
            root.AppendChild(ProfileHeader.ToXmlNode(xDoc, namespaceUri));

            // The order of the AppendChild calls sets the order of the elements in the output, so
            // moving a call moves that section in the written IODD.
            XmlNode profileBody = xDoc.CreateElement(ElementProfileBody, namespaceUri);
            profileBody.AppendChild(DeviceIdentity.ToXmlNode(xDoc, version, namespaceUri));

            XmlNode deviceFunction = xDoc.CreateElement(ElementDeviceFunction, namespaceUri);
            deviceFunction.AppendChild(Features.ToXmlNode(xDoc, namespaceUri));

            // Datatypes, process data, errors and events are left out when they are empty, while
            // VariableCollection and UserInterface are always written.
            if (DatatypeCollection.Items.Count > 0)
            {
                deviceFunction.AppendChild(DatatypeCollection.ToXmlNode(xDoc, version, namespaceUri));
            }

            deviceFunction.AppendChild(VariableCollection.ToXmlNode(xDoc, version, namespaceUri));

            if (ProcessDataCollection.Items.Count > 0)
            {
                deviceFunction.AppendChild(ProcessDataCollection.ToXmlNode(xDoc, version, namespaceUri));
            }

            if (ErrorCollection.ErrorTypes.Count > 0)
            {
                deviceFunction.AppendChild(ErrorCollection.ToXmlNode(xDoc, namespaceUri));
            }

            if (EventCollection.Events.Count > 0)
            {
                deviceFunction.AppendChild(EventCollection.ToXmlNode(xDoc, version, namespaceUri));
            }

            deviceFunction.AppendChild(UserInterface.ToXmlNode(xDoc, version, namespaceUri));
            profileBody.AppendChild(deviceFunction);
            root.AppendChild(profileBody);

            root.AppendChild(CommNetworkProfile.ToXmlNode(xDoc, namespaceUri));

            // The texts come from the static property that all descriptions share, so the output
            // holds whatever collection was assigned to it last, not necessarily the texts of this
            // description.
            if (ExternalTextCollection != null)
            {
                root.AppendChild(ExternalTextCollection.ToXmlNode(xDoc, namespaceUri));
            }

            // The constructor creates a Stamp, but it can be set to null, and then no Stamp
            // element is written.
            if (Stamp != null)
            {
                root.AppendChild(Stamp.ToXmlNode(xDoc, namespaceUri));
            }

            return root;
        }

        public IOLinkDeviceDescription_t()
        {
            DocumentInfo = new DocumentInfo_t();
            ProfileHeader = new ProfileHeader_t();
            DeviceIdentity = new DeviceIdentity_t();
            Features = new Features_t();
            CommNetworkProfile = new CommNetworkProfile_t();
            Stamp = new Stamp_t();
        }
    }
}
