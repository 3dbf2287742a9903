using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using SolvoTra.Licensing.Common;

namespace SolvoTra.Licensing.Client
{
    /// <summary>
    /// Holds the verified license state. LicenseIsValid, CurrentLicense and CurrentLicenseString
    /// are set together only after the signature, HWID, expiry and deactivation checks all pass.
    /// </summary>
    public class LicenseManager
    {
        private string CurrentLicenseString;
        private string _licenseFileProgramDataPath;
        private string _registryStoreLocationRelativeToHKLMHive;

        HardwareFingerprint _hwFingerprint = null;

        public string AdditionalStringForHwid { get; set; } = string.Empty;

        public void DeactivateLicense()
        {
            // Must run before Reset. The registry value name comes from CurrentLicense and needs
            // LicenseIsValid to still be true.
            WriteLicenseDataToDeactivationStore();

            // This deletion is at a file level.
            try
            {
                // A failed delete is ignored, and the in-memory state is cleared either way.
                File.Delete(BuildFilePath(_licenseFileProgramDataPath));
            }
            catch (Exception)
            {
            }

            Reset();
        }

        public bool LicenseIsValid { get; private set; }
        public SolvoTra.Licensing.Common.License CurrentLicense { get; private set; }
        /// <summary>
        /// Recomputed on every read, which runs the WMI queries again.
        /// </summary>
        public string Hwid { get { return _hwFingerprint.GetHWID(AdditionalStringForHwid); } }
        public string DeactivationKey { get; private set; }

        public LicenseManager(string licenseFileProgramDataPath, string registryKeyLocation)
        {
            _licenseFileProgramDataPath = licenseFileProgramDataPath;
            _hwFingerprint = new HardwareFingerprint();
            _registryStoreLocationRelativeToHKLMHive = registryKeyLocation;

            Reset();
        }

        public void Reset()
        {
            CurrentLicense = null;
            LicenseIsValid = false;
            CurrentLicenseString = string.Empty;
        }

        public void LoadAndVerifyLicenseFromBase64(string base64License)
        {
            Reset();

            try
            {
                byte[] data = Convert.FromBase64String(base64License);
                var licenseString = Encoding.UTF8.GetString(data);

                XmlDocument licenseXmlDoc = new XmlDocument();
                // External resources are not resolved while parsing the license text.
                licenseXmlDoc.XmlResolver = null;
                // Whitespace must stay as it was signed, or the reference digest no longer
                // matches.
                licenseXmlDoc.PreserveWhitespace = true;
                licenseXmlDoc.LoadXml(licenseString);

                X509Certificate2 verifyingCert = new X509Certificate2(_publicKey);

                RSACryptoServiceProvider providerRSA = (RSACryptoServiceProvider)verifyingCert.PublicKey.Key;

                SignedXml signedXml = new SignedXml(licenseXmlDoc);

                //Find the "Signature" node and create a new XmlNodeList object.
                XmlNodeList nodeList = licenseXmlDoc.GetElementsByTagName("Signature");

                // Exactly one Signature element is accepted. Zero or several leave the manager
                // reset.
                if (nodeList.Count < 1 || nodeList.Count > 1) return; // invalid license

                // Load the signature node.
                signedXml.LoadXml((XmlElement)nodeList[0]);

                bool cpOk = signedXml.CheckSignature(providerRSA);

                if (cpOk == true)
                {
                    // valid, signed license.

                    // remove signature node
                    nodeList = licenseXmlDoc.GetElementsByTagName("Signature");
                    // The signature was checked on the full document. The serializer then reads
                    // the document without that element.
                    licenseXmlDoc.DocumentElement.RemoveChild(nodeList[0]);

                    // deserialize the whole signed document into the License object.
                    XmlSerializer licenseSerializer = new XmlSerializer(typeof(Common.License));

                    using (var licenseStringReader = new StringReader(licenseXmlDoc.OuterXml))
                    {
                        Common.License license = (Common.License)licenseSerializer.Deserialize(licenseStringReader);

                        // verify HWID
                        string liveHwid = _hwFingerprint.GetHWID(AdditionalStringForHwid);
                        // The signed HWID must match this machine exactly (ordinal comparison),
                        // and AdditionalStringForHwid is part of it.
                        if (license.HWID.Equals(liveHwid))
                        {
                            bool licenseIsExpired = false;

                            // For a prompted license, check whether the license has expired.
                            if (license.LicenseType == LicenseType.TimeLimited)
                            {
                                double diff = license.ExpirationDate.Subtract(DateTime.UtcNow).TotalSeconds;
                                // Less than one second remaining counts as expired.
                                licenseIsExpired = diff < 1.0;
                            }

                            if (!licenseIsExpired)
                            {
                                bool activationStatusValid = CheckPreviousActivationStatus(license);
                                if (activationStatusValid)
                                {
                                    CurrentLicense = license;
                                    CurrentLicenseString = base64License;
                                    LicenseIsValid = true;

                                    // Generate, and keep, the Deactivation Key.
                                    DeactivationKey = GenerateDeactivationKey();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // If there's any deserialization error, any other error reading the license, just fall back to inactivated,
                // unlicensed resetting the license.
                Reset();
            }
        }

        public void WriteLicenseDataToDeactivationStore()
        {
            string deactivationKey = GetDeactivationKey();
            SHA512CryptoServiceProvider sha512 = new SHA512CryptoServiceProvider();

            byte[] bytesIn = Encoding.ASCII.GetBytes(deactivationKey);

            // Run the result through a sha512 hash to make it unreadable as a string; convert it to hex.
            // The store is kept in HKLM.
            byte[] keyHashBytes = sha512.ComputeHash(bytesIn);
            // Hex of 64 bytes gives a 128-character value name. CheckPreviousActivationStatus must
            // derive it the same way (same input, ASCII, SHA-512, hex) to find it.
            string keyNameAsString = BitConverter.ToString(keyHashBytes).Replace("-", "");

            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_registryStoreLocationRelativeToHKLMHive);

            // Read and write counter.  If no counter, set it to 1.  If counter, add one to it.
            string keyFullyQualifiedForRegistry = @"HKEY_LOCAL_MACHINE\" + _registryStoreLocationRelativeToHKLMHive;
            // Null when the key or value is absent, which starts the count at 1.
            object counter = Microsoft.Win32.Registry.GetValue(keyFullyQualifiedForRegistry, keyNameAsString, null);
            if (counter == null)
            {
                // no counter set, so set it to 1.
                Microsoft.Win32.Registry.SetValue(keyFullyQualifiedForRegistry, keyNameAsString, 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                // add one to the count.
                int value = (int)counter;
                // The counter only rises. This class never removes a deactivation value.
                value += 1;

                // write count back to same key.
                Microsoft.Win32.Registry.SetValue(keyFullyQualifiedForRegistry, keyNameAsString, value, Microsoft.Win32.RegistryValueKind.DWord);

                Microsoft.Win32.Registry.SetValue(keyFullyQualifiedForRegistry, "ACCERR", 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }

        // A Deactivation key is generated from the HWID of the machine, the additional string and the license creation date.
        private string GetDeactivationKey()
        {
            // Without a valid license this returns the empty string instead of reading
            // CurrentLicense.
            if (!LicenseIsValid) return string.Empty;

            // The input is "additional/ticks", e.g. "abc/638000000000000000".
            // GenerateDeactivationKey uses a different order, with ticks first and the full HWID
            // after.
            return (_hwFingerprint.GetHWID(string.Format("{0}/{1}", AdditionalStringForHwid, CurrentLicense.CreationDate.Ticks)));
        }

        public void LoadLicenseFromProgramData()
        {
            string licenseString = LoadLicenseStringFromProgramData();
            // A missing or unreadable file yields null. That fails Base64 decoding inside the try
            // and leaves the manager reset.
            LoadAndVerifyLicenseFromBase64(licenseString);
        }

        public void WriteValidLicenseToProgramData()
        {
            if (LicenseIsValid)
            {
                WriteLicenseToProgramData(CurrentLicenseString);
            }
        }

        public void DumpLicenseData()
        {
            // Requires a loaded license, because CurrentLicense is null otherwise.
            Console.WriteLine(CurrentLicense.HWID);
        }

        // Basically a copy of HWID but different content but same method.
        private string GenerateDeactivationKey()
        {
            // License is checked previously in this code path.
            string id = string.Format("{0}/{1}", CurrentLicense.CreationDate.Ticks, _hwFingerprint.GetHWID(AdditionalStringForHwid));

            // Example input "638000000000000000/" followed by the 88-character HWID. The output is
            // again 88 Base64 characters.
            byte[] bytesIn = UTF8Encoding.UTF8.GetBytes(id);

            SHA512CryptoServiceProvider sha512 = new SHA512CryptoServiceProvider();
            byte[] hash = sha512.ComputeHash(bytesIn);

            String passwordAsString = Convert.ToBase64String(hash);

            return passwordAsString;
        }

        // Returns false if the license has previously been deactivated on this machine.
        private bool CheckPreviousActivationStatus(SolvoTra.Licensing.Common.License license)
        {
            // Must build the same string as GetDeactivationKey so the value name matches what
            // deactivation wrote.
            string deactivationKey = _hwFingerprint.GetHWID(string.Format("{0}/{1}", AdditionalStringForHwid, license.CreationDate.Ticks));
            SHA512CryptoServiceProvider sha512 = new SHA512CryptoServiceProvider();

            // use same methods as elsewhere.
            byte[] bytesIn = Encoding.ASCII.GetBytes(deactivationKey);

            // Run the result through a sha512 hash to make it unreadable as a string; convert it to hex.
            byte[] keyHashBytes = sha512.ComputeHash(bytesIn);
            string keyNameAsString = BitConverter.ToString(keyHashBytes).Replace("-", "");

            string keyFullyQualifiedForRegistry = @"HKEY_LOCAL_MACHINE\" + _registryStoreLocationRelativeToHKLMHive;
            object counter = Microsoft.Win32.Registry.GetValue(keyFullyQualifiedForRegistry, keyNameAsString, null);
            if (counter == null)
            {
                // no counter key set so we aren't previously deactivated.
                return true;
            }
            else
            {
                // There's an existing key!  It's our way of storing that the license has been deactivated.
                // add one to the count.
                int value = (int)counter;
                // Each rejected load of a deactivated license raises the counter again.
                value += 1;

                // write count back to same key.
                Microsoft.Win32.Registry.SetValue(keyFullyQualifiedForRegistry, keyNameAsString, value, Microsoft.Win32.RegistryValueKind.DWord);

                // Any existing value means deactivated, whatever its count.
                return false;
            }
        }

        private string LoadLicenseStringFromProgramData()
        {
            try
            {
                string licenseString = null;

                string path = BuildFilePath(_licenseFileProgramDataPath);

                // File >> ReadAllLines
                if (File.Exists(path))
                {
                    string[] lines = File.ReadAllLines(path);
                    // Only the first line is read. An empty file throws here and yields null.
                    licenseString = lines[0];
                    licenseString = licenseString.Trim();

                    return licenseString;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        private void WriteLicenseToProgramData(string licenseString)
        {
            string path = BuildFilePath(_licenseFileProgramDataPath);

            // make any directories leading to the filepath.
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            // Trimmed here and on load. Only one line is written, matching the first-line read.
            licenseString = licenseString.Trim();

            // Overwrites any existing license file.
            using (StreamWriter sw = new StreamWriter(path))
            {
                sw.WriteLine(licenseString);
            }
        }

        private string BuildFilePath(string relativePath)
        {
            // Paths are relative to the machine-wide application data folder, not a per-user one.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string path = Path.Combine(folderPath, relativePath);
            return path;
        }

        // Placeholder for the DER-encoded license signing certificate.
        private static byte[] _publicKey
            = new byte[] { 0 };
    }
}
