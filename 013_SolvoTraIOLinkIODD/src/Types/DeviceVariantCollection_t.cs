using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// Defines a list of device variants.
    /// </summary>
    [Serializable]
    public sealed class DeviceVariantCollection_t
    {
        /// <summary>
        /// Holds the list of device variants.
        /// </summary>
        private List<DeviceVariant_t> _deviceVariants;

        /// <summary>
        /// Defines the xml Node name.
        /// </summary>
        public const string NodeName = "DeviceVariantCollection";

        /// <summary>
        /// Returns the list of device variants.
        /// </summary>
        public List<DeviceVariant_t> DeviceVariants
        {
            // This returns the live list, so callers adding to it directly bypass the duplicate
            // check in AddDeviceVariant.
            get
            {
                return _deviceVariants;
            }
        }

        /// <summary>
        /// Returns an XmlNode representation of the current object.
        /// </summary>
        /// <param name="xDoc">The XmlDoc that will host the node.</param>
        /// <param name="name">The name of the xml node.</param>
        /// <param name="ioddVersion">The iodd version.</param>
        /// <param name="namespaceUri">The namespaceUri, by default it is "http://www.io-link.com/IODD/2010/10".</param>
        /// <returns>The newly added xml node.</returns>
        public XmlNode ToXmlNode(XmlDocument xDoc, String name, IODDVersion ioddVersion, string namespaceUri = "http://www.io-link.com/IODD/2010/10")
        {
            XmlNode deviceVariantCollectionNode = xDoc.CreateElement(name, namespaceUri);
            // Variants are written in list order: parse order, followed by any later additions at
            // the end.
            foreach (DeviceVariant_t deviceVariant in this._deviceVariants)
            {
                deviceVariantCollectionNode.AppendChild(deviceVariant.ToXmlNode(xDoc, ioddVersion, namespaceUri));
            }

            return deviceVariantCollectionNode;
        }

        /// <summary>
        /// Gets a device variant by its statement.
        /// </summary>
        /// <param name="productId">Product Id.</param>
        /// <returns>A device variant matching the productId.</returns>
        public DeviceVariant_t GetDeviceVariant(string productId)
        {
            // The match is ordinal and case-sensitive. It returns the first hit, or null if there
            // is none.
            return _deviceVariants.Find(x => x.ProductId.Equals(productId));
        }

        /// <summary>
        /// Remove a Device Variant by its productId.
        /// </summary>
        /// <param name="device">The device variant to remove.</param>
        /// <returns>True if the device variant was found and removed from the list.</returns>
        public bool RemoveDeviceVariant(DeviceVariant_t deviceVariant)
        {
            // DeviceVariant_t does not override Equals, so this matches by reference and removes
            // only the first occurrence.
            return _deviceVariants.Remove(deviceVariant);
        }

        /// <summary>
        /// Remove a device variant by its productId.
        /// </summary>
        /// <param name="productId">The device variant is to remove.</param>
        public void RemoveDeviceVariant(string productId)
        {
            // The match is ordinal and case-sensitive. Every variant with that ProductId is
            // removed, and nothing happens if none match.
            _deviceVariants.RemoveAll(x => x.ProductId.Equals(productId));
        }


        /// <summary>
        /// Adds a device variant.
        /// </summary>
        /// <param name="variant">The device variant to add.</param>
        public void AddDeviceVariant(DeviceVariant_t deviceVariant, Boolean overrideExisting = false)
        {
            //if a device variant with the same productId exists, either override or return.
            if (this._deviceVariants.Exists(x => x.ProductId.Equals(deviceVariant.ProductId, StringComparison.OrdinalIgnoreCase)))
            {
                // Without overrideExisting, a duplicate is ignored silently. With it, entries with
                // exactly that ProductId are removed and the new one is appended at the end, so
                // its position changes.
                if (overrideExisting)
                {
                    this.RemoveDeviceVariant(deviceVariant.ProductId);
                    this._deviceVariants.Add(deviceVariant);
                }

                return;
            }
            else //no variant exists add new one.
            {
                this._deviceVariants.Add(deviceVariant);
            }
        }

        /// <summary>
        /// Check if a Device Variant already exists matching the product id.
        /// </summary>
        /// <param name="ProductId">Product Id.</param>
        /// <returns>True if a variant exists matching the product id or false.</returns>
        public bool Exists(string productId)
        {
            return _deviceVariants.Exists(x => x.ProductId.Equals(productId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Check if a variant device exists matching the product id.
        /// </summary>
        /// <param name="deviceVariant">The device variant.</param>
        /// <returns>True if a variant exists matching the product id or false.</returns>
        public bool Exists(DeviceVariant_t deviceVariant)
        {
            return _deviceVariants.Exists(x => x.ProductId.Equals(deviceVariant.ProductId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the count of variants.
        /// </summary>
        /// <returns>The count of variants.</returns>
        public int GetDeviceVariantCount()
        {
            return _deviceVariants.Count();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceVariantCollection_t()
        {
            _deviceVariants = new List<DeviceVariant_t>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceVariantCollectionsNode">The device xml node.</param>
        public DeviceVariantCollection_t(XmlNode deviceVariantCollectionsNode)
        {
            _deviceVariants = new List<DeviceVariant_t>();
            if (deviceVariantCollectionsNode == null)
            {
                throw new MissingMemberException("DeviceVariantCollection node is missing from the IODD xml file.");
            }

            // Only children named exactly "DeviceVariant" are parsed (case-sensitive, prefix
            // ignored). Comments, whitespace and other elements are skipped, and duplicate
            // ProductIds are kept as they are.
            foreach (XmlNode node in deviceVariantCollectionsNode.ChildNodes)
            {
                //Check if local name contains the node name.
                if (node.LocalName.Equals(DeviceVariant_t.NodeName))
                {
                    _deviceVariants.Add(new DeviceVariant_t(node));
                }
            }
        }
    }
}
