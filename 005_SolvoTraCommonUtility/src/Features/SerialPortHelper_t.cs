/*
 * Lists the serial ports the system reports and pairs each one with a device caption found through
 * a WMI query of Plug and Play entities. Each call queries again and nothing is cached, so
 * GetSerialPortDescription runs the full WMI query even for one port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace SolvoTra.Common.Utility.Features
{
    public class SerialPortHelper_t
    {
        public SerialPortHelper_t()
        {
        }

        public bool IsExists(string comPort)
        {
            // List.Contains compares strings ordinally and case-sensitively, so "com3" does not
            // match "COM3".
            return GetSerialPorts().Contains(comPort);
        }

        public string GetSerialPortDescription(string comPort)
        {
            string description;
            if (GetSerialPortsWithDescription().TryGetValue(comPort, out description))
            {
                return description;
            }
            else
            {
                // An unknown port gives an empty string, while a known port without a matching
                // caption gives its own name.
                return "";
            }
        }

        public List<string> GetSerialPorts()
        {
            return SerialPort.GetPortNames().Distinct().ToList();
        }

        public Dictionary<string, string> GetSerialPortsWithDescription()
        {
            Dictionary<string, string> ports = new Dictionary<string, string>();

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
            {
                // Duplicate names are removed because Dictionary.Add below throws on a repeated
                // key.
                List<string> comPortnames = SerialPort.GetPortNames().Distinct().ToList();
                List<string> captions = searcher.Get().Cast<ManagementBaseObject>().Select(p => p["Caption"].ToString()).ToList();
                foreach (string portName in comPortnames)
                {
                    // Searching for the name plus a closing parenthesis keeps COM1 from matching a
                    // caption ending in "(COM10)". The first matching caption wins.
                    string caption = captions.FirstOrDefault(p => p.Contains(portName + ")"));
                    ports.Add(portName, caption ?? portName);
                }
            }
            return ports;
        }
    }
}
