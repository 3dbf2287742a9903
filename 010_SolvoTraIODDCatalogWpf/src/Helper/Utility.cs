using System;
using System.Xml;
using IODDCheckerWrapper;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// Helpers of the IODD import.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Gets the IODD checker an IODD needs: V1.0.1 for an IODD 1.0.1, V1.1 for an IODD 1.1,
        /// V1.1.3 for an IODD 1.1 stamped by the checker V1.1.3 or later.
        /// </summary>
        /// <param name="ioddPath">The IODD path.</param>
        public static IODDCheckerVersion GetRequiredChecker(string ioddPath)
        {
            XmlDocument doc = XmlHelper.LoadXml(ioddPath);
            XmlElement checker = doc == null ? null : XmlHelper.FirstElement(doc, "Checker");
            bool isV113Device = Version.TryParse(checker?.GetAttribute("version").TrimStart('V'), out Version version) && version >= new Version(1, 1, 3);
            return Enum.Parse<IODDCheckerVersion>(IODDChecker.GetIODDCheckerVersion(ioddPath, isV113Device).ToString());
        }
    }
}
