/*
 * Builds a machine identifier from WMI by reading the first processor's ProcessorId, the first
 * baseboard's SerialNumber and the C: volume serial. GetHWID puts a caller string before these,
 * then returns the Base64 SHA-512 of the UTF-8 text. Each reader turns any exception into an empty
 * string, so an unreadable part drops out and hashing still proceeds.
 */
using System;
using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace SolvoTra.Licensing.Client
{
    internal class HardwareFingerprint
    {
        private string GetProcessorId()
        {
            try
            {
                // This has to be done in a Windows/WMI dependent way for now.
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("Select ProcessorId From Win32_processor");

                ManagementObjectCollection mbsList = searcher.Get();
                string id = string.Empty;
                // Only the first returned object is read, and an empty collection leaves id empty.
                foreach (ManagementObject mo in mbsList)
                {
                    id = mo["ProcessorId"].ToString();
                    break;
                }
                return id;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private string GetDriveCSerialNumber()
        {
            try
            {
                // This has to be done in a Windows/WMI dependent way for now.
                ManagementObject disk = new ManagementObject("Win32_LogicalDisk.deviceid=\"c:\"");
                // Get loads the instance's properties before VolumeSerialNumber is read.
                disk.Get();
                return disk["VolumeSerialNumber"].ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private string GetMotherboardID()
        {
            try
            {
                // This has to be done in a Windows/WMI dependent way for now.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select SerialNumber From Win32_BaseBoard");

                ManagementObjectCollection mbsList = searcher.Get();
                string id = string.Empty;
                foreach (ManagementObject mo in mbsList)
                {
                    id = mo["SerialNumber"].ToString();
                    break;
                }
                return id;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string GetHWID(string additionalString)
        {
            // This is just a shonky little concatenation.
            string id = additionalString + GetProcessorId() + GetMotherboardID() + GetDriveCSerialNumber();

            byte[] bytesIn = Encoding.UTF8.GetBytes(id);

            SHA512CryptoServiceProvider sha512 = new SHA512CryptoServiceProvider();
            byte[] hash = sha512.ComputeHash(bytesIn);

            // Converting to base64.
            String passwordAsString = Convert.ToBase64String(hash);

            return passwordAsString;
        }
    }
}
