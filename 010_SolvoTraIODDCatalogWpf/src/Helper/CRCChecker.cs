using System;
using System.IO;
using IODDCheckerWrapper;
using IODDCheckerWrapper.Types;

namespace SolvoTra.IODDCatalogWpf.Helper
{
    /// <summary>
    /// Checks the CRC of an IODD's stamp with the IODD checker the IODD needs (its path set in IODDChecker).
    /// </summary>
    public static class CRCChecker
    {
        /// <summary>
        /// Validates the stamp CRC of the IODD.
        /// </summary>
        /// <param name="ioddPath">The IODD path.</param>
        /// <returns><c>true</c> if the checker finds the stamp valid.</returns>
        /// <exception cref="FileNotFoundException">The checker the IODD needs does not exist.</exception>
        public static bool Validate(string ioddPath)
        {
            var version = Enum.Parse<CheckerVersion>(Utility.GetRequiredChecker(ioddPath).ToString());
            string checker = version == CheckerVersion.V113 ? IODDChecker.IoddV113CheckerPath : version == CheckerVersion.V11 ? IODDChecker.IoddV11CheckerPath : IODDChecker.IoddV101CheckerPath;
            if (!File.Exists(checker))
            {
                throw new FileNotFoundException(checker);
            }
            return IODDChecker.Validate(ioddPath, new CheckerProperties { CrcOnly = true }, version, out _) == CheckerResult.Ok;
        }
    }
}
