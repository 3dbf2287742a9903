/*
 * Holds the endpoint settings for an Ethernet connection as three strings (address, port and
 * slot), converts them to and from one colon-separated text form, and checks them before use.
 * Deserialize and Serialize make the text round trip. Validate runs the private checks, and those
 * checks call the public typed getters, so GetIpPort and GetSlot are only known not to throw after
 * Validate has returned true.
 */
using System;
using System.Net;
using SolvoTra.ControlTool.SDK.Communication;

namespace DraroTra
{
    public class PelnoliaEthernetConnectionConfiguration : IConnectionConfiguration
    {
        public string IpAddress { get; set; }
        public string IpPort { get; set; }
        public string Slot { get; set; }

        public PelnoliaEthernetConnectionConfiguration()
        {
            System.Diagnostics.Trace.WriteLine($"Create {this} {GetHashCode():X8}");
        }

        /// <summary>
        /// Expects text of the form address:port:slot with exactly three parts. Any other count,
        /// including an address that itself contains ':', throws FormatException and leaves the
        /// properties unchanged.
        /// </summary>
        public void Deserialize(string connectionConfiguration)
        {
            System.Diagnostics.Trace.WriteLine($"{this}.Deserialize  {connectionConfiguration}");
            var array = connectionConfiguration.Split(':');
            if (array.Length != 3)
                throw new FormatException();


            IpAddress = array[0];
            IpPort = array[1];
            Slot = array[2];
        }

        public string Serialize()
        {
            System.Diagnostics.Trace.WriteLine($"{this}.Serialize");
            return IpAddress + ":" + IpPort + ":" + Slot;
        }

        /// <summary>
        /// Checks the address, then the port, then the slot, and stops at the first failure, so
        /// message names only that one problem.
        /// </summary>
        public bool Validate(out string message)
        {
            bool ret = false;
            System.Diagnostics.Trace.WriteLine($"{this}.Validate {GetHashCode():X8}");

            if (!CheckIpAddress())
            {
                message = "The provided IP Address is not valid.";
            }
            else if (!CheckIpPort())
            {
                message = "The provided IP Port is not valid.";
            }
            else if (!CheckSlot())
            {
                message = "The provided SliceBus Slot is not valid.";
            }
            else
            {
                message = "The provided connection settings ok";
                ret = true;
            }

            return ret;
        }

        public IPAddress GetIpAddress()
        {
            return IPAddress.TryParse(IpAddress, out var ip) ? ip : null;
        }

        public ushort GetIpPort()
        {
            return Convert.ToUInt16(IpPort);
        }

        public byte GetSlot()
        {
            return Convert.ToByte(Slot);
        }

        private bool CheckIpAddress()
        {
            return GetIpAddress() != null;
        }

        private bool CheckIpPort()
        {
            try
            {
                GetIpPort();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts slots 1 to 64. Text that is not a number or exceeds 255 makes GetSlot throw; the
        /// exception is caught here and the slot is reported as invalid.
        /// </summary>
        private bool CheckSlot()
        {
            try
            {
                var slot = GetSlot();
                return slot >= 1 && slot <= 64;
            }
            catch
            {
                return false;
            }
        }
    }
}
