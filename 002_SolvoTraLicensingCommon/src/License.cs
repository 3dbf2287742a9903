/*
 * Plain data holder for a license: a hardware ID, a time-limited or unlimited type, and creation
 * and expiration dates.
 */
namespace SolvoTra.Licensing.Common
{
    using System;

    public class License
    {
        public string HWID { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Leaves HWID null, both dates at DateTime.MinValue and LicenseType at TimeLimited, the
        /// enum's zero value.
        /// </summary>
        public License()
        {
        }
    }

    public enum LicenseType
    {
        TimeLimited = 0,
        Unlimited = 1
    }
}
