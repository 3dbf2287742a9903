using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// The local catalog: an XML database file with one IODD element a catalog entry.
    /// </summary>
    public sealed class XmlRepository_t : IRepository<BasicEntity_t>
    {
        private const string ElementRoot = "IODDCatalog";
        private const string ElementIodd = "IODD";

        private readonly string _databasePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlRepository_t"/> class.
        /// </summary>
        /// <param name="databasePath">The path of the XML database file.</param>
        public XmlRepository_t(string databasePath)
        {
            _databasePath = databasePath;
        }

        /// <summary>
        /// Gets whether the catalog holds no IODD.
        /// </summary>
        public bool IsEmpty
        {
            get { return GetAll().Count == 0; }
        }

        /// <summary>
        /// Creates the empty database file (and its folder) when it does not exist.
        /// </summary>
        public void CreateDatabase()
        {
            if (!File.Exists(_databasePath))
            {
                Save(NewDatabase());
            }
        }

        /// <summary>
        /// Adds the IODD to the catalog; its vendor, device, CRC and release date are read from its file.
        /// </summary>
        /// <param name="entity">The IODD.</param>
        public void Create(BasicEntity_t entity)
        {
            XmlHelper.Parse(ref entity);
            XmlDocument doc = Load();
            XmlElement item = doc.CreateElement(ElementIodd);
            item.SetAttribute("location", entity.IoddLocation);
            item.SetAttribute("vendorId", entity.VendorId.ToString(CultureInfo.InvariantCulture));
            item.SetAttribute("vendorName", entity.VendorName);
            item.SetAttribute("deviceId", entity.DeviceId.ToString(CultureInfo.InvariantCulture));
            item.SetAttribute("crc", entity.Crc.ToString(CultureInfo.InvariantCulture));
            item.SetAttribute("releaseDate", entity.ReleaseDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            doc.DocumentElement.AppendChild(item);
            Save(doc);
        }

        /// <summary>
        /// Gets every IODD of the catalog.
        /// </summary>
        public List<BasicEntity_t> GetAll()
        {
            var entities = new List<BasicEntity_t>();
            foreach (XmlElement item in Load().DocumentElement.GetElementsByTagName(ElementIodd))
            {
                entities.Add(new BasicEntity_t(item.GetAttribute("location"),
                    uint.Parse(item.GetAttribute("vendorId"), CultureInfo.InvariantCulture),
                    item.GetAttribute("vendorName"),
                    uint.Parse(item.GetAttribute("deviceId"), CultureInfo.InvariantCulture),
                    uint.Parse(item.GetAttribute("crc"), CultureInfo.InvariantCulture),
                    DateTime.ParseExact(item.GetAttribute("releaseDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture)));
            }
            return entities;
        }

        /// <summary>
        /// Removes the IODD from the catalog (every entry of its file location).
        /// </summary>
        /// <param name="entity">The IODD.</param>
        public void Delete(BasicEntity_t entity)
        {
            XmlDocument doc = Load();
            var items = new List<XmlElement>();
            foreach (XmlElement item in doc.DocumentElement.GetElementsByTagName(ElementIodd))
            {
                if (item.GetAttribute("location") == entity.IoddLocation)
                {
                    items.Add(item);
                }
            }
            items.ForEach(item => doc.DocumentElement.RemoveChild(item));
            Save(doc);
        }

        private XmlDocument Load()
        {
            return File.Exists(_databasePath) ? XmlHelper.LoadXml(_databasePath) ?? throw new InvalidDataException(_databasePath) : NewDatabase();
        }

        private static XmlDocument NewDatabase()
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement(ElementRoot));
            return doc;
        }

        private void Save(XmlDocument doc)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(_databasePath));
            Directory.CreateDirectory(folder);
            doc.Save(_databasePath);
        }
    }
}
