/*
 * Checks that LicenseManager refuses licences it cannot verify: it must not report them valid,
 * keep them, or write them to ProgramData. Each manager gets a fresh GUID-named relative path, so
 * tests never share a licence file.
 */
using System;
using System.IO;
using System.Text;
using SolvoTra.Licensing.Client;
using Xunit;

namespace SolvoTra.Tests.Licensing
{
    public class LicenseManagerTests
    {
        /// <summary>
        /// Well-formed licence XML whose Signature has an empty SignedInfo, so signature
        /// verification cannot succeed.
        /// </summary>
        private const string UnsignedLicence =
            "<License><HWID>x</HWID><LicenseType>Unlimited</LicenseType>" +
            "<CreationDate>2026-01-01T00:00:00</CreationDate><ExpirationDate>2099-01-01T00:00:00</ExpirationDate>" +
            "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo /><SignatureValue>AAAA</SignatureValue></Signature></License>";

        /// <summary>
        /// Input that is not base64 and a base64 licence without a signature both end with no
        /// exception, LicenseIsValid false and CurrentLicense null.
        /// </summary>
        [Theory]
        [InlineData("not base64 at all")]
        [InlineData("PExpY2Vuc2UvPg==")]   // "<License/>": no signature
        public void LicenceThatCannotBeVerifiedIsRefused(string base64)
        {
            var manager = new LicenseManager(Path.Combine("solvotra-tests", Guid.NewGuid().ToString("N"), "l.lic"), @"SOFTWARE\SolvoTraTests");

            manager.LoadAndVerifyLicenseFromBase64(base64);
            Assert.False(manager.LicenseIsValid);
            Assert.Null(manager.CurrentLicense);
        }

        [Fact]
        public void OnlyAValidLicenceIsStoredAndLoaded()
        {
            string relative = Path.Combine("solvotra-tests", Guid.NewGuid().ToString("N"), "l.lic");
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), relative);
            var manager = new LicenseManager(relative, @"SOFTWARE\SolvoTraTests");

            manager.LoadAndVerifyLicenseFromBase64(Convert.ToBase64String(Encoding.UTF8.GetBytes(UnsignedLicence)));
            Assert.False(manager.LicenseIsValid);
            // No valid licence is held, so nothing is written: no file appears at
            // CommonApplicationData plus the relative path.
            manager.WriteValidLicenseToProgramData();
            Assert.False(File.Exists(path));

            // Loading with no file present leaves the licence invalid, yet Hwid is still filled.
            manager.LoadLicenseFromProgramData();
            Assert.False(manager.LicenseIsValid);
            Assert.False(string.IsNullOrEmpty(manager.Hwid));
        }
    }
}
