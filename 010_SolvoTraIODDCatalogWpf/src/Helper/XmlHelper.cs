using System;
using System.Globalization;
using System.Xml;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// Reads the XML files of the catalog: the IODDs' identification and the vendor table.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Loads an XML file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The document, or null if the file is missing or cannot be read.</returns>
        public static XmlDocument LoadXml(string fileName)
        {
            try
            {
                return SolvoTra.IOLink.IODD.Helper.XmlHelper.LoadXml(fileName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills the entity with the vendor, device, stamp CRC and release date read from its IODD file.
        /// An entity whose file cannot be read stays as it is.
        /// </summary>
        /// <param name="entity">The entity, replaced with the filled one.</param>
        public static void Parse(ref BasicEntity_t entity)
        {
            XmlDocument doc = LoadXml(entity.IoddLocation);
            XmlElement identity = doc == null ? null : FirstElement(doc, "DeviceIdentity");
            if (identity == null)
            {
                return;
            }

            XmlElement stamp = FirstElement(doc, "Stamp");
            XmlElement documentInfo = FirstElement(doc, "DocumentInfo");
            uint.TryParse(identity.GetAttribute("vendorId"), out uint vendorId);
            uint.TryParse(identity.GetAttribute("deviceId"), out uint deviceId);
            uint.TryParse(stamp?.GetAttribute("crc"), out uint crc);
            DateTime.TryParse(documentInfo?.GetAttribute("releaseDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime releaseDate);
            entity = new BasicEntity_t(entity.IoddLocation, vendorId, identity.GetAttribute("vendorName"), deviceId, crc, releaseDate);
        }

        /// <summary>
        /// Gets the first element of the given local name, in any namespace.
        /// </summary>
        internal static XmlElement FirstElement(XmlDocument doc, string localName)
        {
            return doc.GetElementsByTagName(localName, "*")[0] as XmlElement;
        }
    }
}
