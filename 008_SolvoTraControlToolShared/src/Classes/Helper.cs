/*
 * Formats and decodes IO-Link values for display and for building requests. It turns a master
 * identification into labelled rows and maps ISDU error code pairs to localized text. It converts
 * byte arrays to and from comma-separated strings and decodes the packed process data length,
 * cycle time, offset time and revision bytes. All methods are static and stateless, so they can be
 * called from any thread in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Resources;
using SolvoTra.ControlTool.Shared.ViewModels;

namespace SolvoTra.ControlTool.Shared.Classes
{
    /// <summary>
    /// Static class with helper methods.
    /// </summary>
    public static class Helper
    {
        #region ### MasterIdentification ###
        /// <summary>
        /// Gets the IO-Link master identification properties.
        /// </summary>
        /// <param name="masterIdentification">The master identification.</param>
        /// <returns><see cref="List{T}"/> of properties.</returns>
        public static List<MasterInfoProperty_t> GetPropertyInfos(MasterIdentification_t masterIdentification)
        {
            // Rows are added in a fixed display order. Optional text fields are added only when
            // non-empty. The master's own extra properties are appended last, unchanged.
            var props = new List<MasterInfoProperty_t>();
            // Shows the value as zero-padded hex followed by decimal; for example, a vendor id of
            // 418 becomes "0x01A2 (418)".
            props.Add(new MasterInfoProperty_t("Vendor Id", string.Format("0x{0} ({1})", masterIdentification.VendorId.ToString("X4"), masterIdentification.VendorId.ToString())));

            if (!string.IsNullOrEmpty(masterIdentification.VendorName))
                props.Add(new MasterInfoProperty_t("Vendor Name", masterIdentification.VendorName));

            props.Add(new MasterInfoProperty_t("Master Id", string.Format("0x{0} ({1})", masterIdentification.MasterId.ToString("X8"), masterIdentification.MasterId.ToString())));
            props.Add(new MasterInfoProperty_t("Master Type", masterIdentification.MasterType.ToString()));

            if (!string.IsNullOrEmpty(masterIdentification.MasterName))
                props.Add(new MasterInfoProperty_t("Master Name", masterIdentification.MasterName));

            props.Add(new MasterInfoProperty_t("Number of IO-Link Ports", masterIdentification.NumberOfPorts.ToString()));
            props.Add(new MasterInfoProperty_t("Port Power On/Off", masterIdentification.PortPowerOnOff ? "Supported" : "Not Supported"));
            props.Add(new MasterInfoProperty_t("Batch Read", masterIdentification.BatchRead ? "Supported" : "Not Supported"));
            props.Add(new MasterInfoProperty_t("Batch Write", masterIdentification.BatchWrite ? "Supported" : "Not Supported"));

            if(!string.IsNullOrEmpty(masterIdentification.AdditionalInformation))
                props.Add(new MasterInfoProperty_t("Additional Info", masterIdentification.AdditionalInformation));

            // AdditionalProperties is iterated directly, so it must not be null.
            foreach(var prop in masterIdentification.AdditionalProperties)
                props.Add(prop);

            return props;
        }
        #endregion

        #region ### ErrorDescription ###
        /// <summary>
        /// Generates an error description from the standard IO-Link error message codes.
        /// </summary>
        /// <param name="errorcode">The error code.</param>
        /// <param name="additionalCode">The additional code.</param>
        /// <returns>String describing the error.</returns>
        public static string GetErrorDescription(byte errorcode, byte additionalCode)
        {
            // Any code pair not matched below keeps this undefined-error text.
            string error = TextResources.Utility_GetErrorDescription_UndefinedError;

            //Derrived from IEC61131-9
            if (errorcode == 0x80)
            {
                // Under error code 0x80, only the listed additional codes get a specific text; for
                // example, 0x80/0x11 gives the index-not-available text, while 0x80/0x50 stays
                // undefined.
                switch (additionalCode)
                {
                    case 0x00: error = TextResources.Utility_GetErrorDescription_DeviceApplicationErrorNoDetails; break;
                    case 0x11: error = TextResources.Utility_GetErrorDescription_IndexNotAvailable; break;
                    case 0x12: error = TextResources.Utility_GetErrorDescription_SubindexNotAvailable; break;
                    case 0x20: error = TextResources.Utility_GetErrorDescription_ServiceTemporarilyNotAvailable; break;
                    case 0x21: error = TextResources.Utility_GetErrorDescription_ServiceTemporarilyNotAvailableLocalControl; break;
                    case 0x22: error = TextResources.Utility_GetErrorDescription_ServiceTemporarilyNotAvailableDeviceControl; break;
                    case 0x23: error = TextResources.Utility_GetErrorDescription_AccessDenied; break;
                    case 0x30: error = TextResources.Utility_GetErrorDescription_ParameterValueOutOfRange; break;
                    case 0x31: error = TextResources.Utility_GetErrorDescription_ParameterValueAboveLimit; break;
                    case 0x32: error = TextResources.Utility_GetErrorDescription_ParameterValueBelowLimit; break;
                    case 0x33: error = TextResources.Utility_GetErrorDescription_ParameterLengthOverrun; break;
                    case 0x34: error = TextResources.Utility_GetErrorDescription_ParameterLengthUnderrun; break;
                    case 0x35: error = TextResources.Utility_GetErrorDescription_FunctionNotAvailable; break;
                    case 0x36: error = TextResources.Utility_GetErrorDescription_FunctionTemporarilyUnavailable; break;
                    case 0x40: error = TextResources.Utility_GetErrorDescription_InvalidParameterSet; break;
                    case 0x41: error = TextResources.Utility_GetErrorDescription_InconsistentParameterSet; break;
                    case 0x82: error = TextResources.Utility_GetErrorDescription_ApplicationNotReady; break;
                }
            }
            else if (errorcode == 0x81)
            {
                // With 0x81, every additional code maps to the same vendor-specific text.
                error = TextResources.Utility_GetErrorDescription_VendorSpecific;
            }
            else if (errorcode == 0x10)
            {
                // The master-side codes 0x10, 0x11, 0x56 and 0x57 are recognized only with
                // additional code 0x00; any other additional code leaves the text undefined.
                if (additionalCode == 0x00)
                {
                    error = TextResources.Utility_GetErrorDescription_MasterCommunicationError;
                }
            }
            else if (errorcode == 0x11)
            {
                if (additionalCode == 0x00)
                {
                    error = TextResources.Utility_GetErrorDescription_MasterISDUTimeout;
                }
            }
            else if (errorcode == 0x56)
            {
                if (additionalCode == 0x00)
                {
                    error = TextResources.Utility_GetErrorDescription_MasterISDUChecksumError;
                }
            }
            else if (errorcode == 0x57 && additionalCode == 0x00)
            {
                error = TextResources.Utility_GetErrorDescription_MasterISDUIllegalServicePrimitive;
            }
            return error;
        }
        #endregion

        #region ### Converter ###
        /// <summary>
        /// Converts the a byte array to a string representation.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns>String representation of the array.</returns>
        public static string ByteArrayToString(byte[] array)
        {
            // A null array and an empty array both give an empty string.
            if (array != null)
            {
                string result = string.Empty;
                for (int i = 0; i < array.Length; i++)
                {
                    // A separator is appended after every byte except the last. "X" does not pad,
                    // so {0x0A, 0xFF} becomes "0xA, 0xFF".
                    if (i + 1 < array.Length)
                        result += string.Format("0x{0}, ", array[i].ToString("X"));
                    else
                        result += string.Format("0x{0}", array[i].ToString("X"));
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Bytes the array to decimal string.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns>String representation of the array.</returns>
        public static string ByteArrayToDecimalString(byte[] array)
        {
            // A null array and an empty array both give an empty string.
            if (array != null)
            {
                string result = string.Empty;
                for (int i = 0; i < array.Length; i++)
                {
                    // Gives ", " between elements only; for example, {10, 255} becomes "10, 255".
                    if (i + 1 < array.Length)
                        result += string.Format("{0}, ", array[i].ToString());
                    else
                        result += string.Format("{0}", array[i].ToString());
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Calculates the lenght of the Process Data in bytes.
        /// </summary>
        /// <param name="pd">The Process Data description byte.</param>
        /// <returns>Length of Process Data in bytes.</returns>
        public static ushort CalculateProcessDataLength(byte pd)
        {
            UInt16 length;

            // Bit 7 selects the unit of the length field, and bits 0 to 4 hold the length value;
            // bits 5 and 6 are ignored.
            byte _PD = (byte)(pd >> 7);
            byte _BYTELEN = (byte)(pd & 0b00011111);

            // For example, 0x10 is 16 bits, which gives (16+7)/8 = 2 bytes, and 0x00 gives 0
            // bytes. In byte mode, 0x81 gives 1+1 = 2 bytes.
            if (_PD == 0)
            {
                //Length given in bits, rounded up to whole bytes
                length = (UInt16)((_BYTELEN + 7) / 8);
            }
            else
            {
                //Length given in bytes
                length = (UInt16)(_BYTELEN + 1);
            }

            return length;
        }

        /// <summary>
        /// Calculates the cycle time in µs.
        /// </summary>
        /// <param name="ct">The cycle time.</param>
        /// <returns>Cycle time in µs.</returns>
        public static uint CalculateCycleTime(byte ct)
        {
            // The top two bits are a time-base selector and the low six bits are a multiplier.
            uint min = ct;
            if(min > 0)
            { 
                uint mult = min >> 6;
                uint time = min & 0x3F;

                // For example, 0x0A gives mult 0 and time 10, so 1000 µs. 0x50 gives mult 1 and
                // time 16, so 6400+6400 = 12800 µs. Selectors 2 and 3 both use the 32000 µs base.
                if (mult == 0)
                    min = time * 100; //µs
                else if (mult == 1)
                    min = 6400 + (time * 400); //µs
                else
                    min = 32000 + (time * 1600); //µs
            }
            else
            {
                min = 0;
            }

            return min;
        }

        /// <summary>
        /// Strings to byte array.
        /// </summary>
        /// <param name="svalue">The svalue.</param>
        /// <returns>A byte array.</returns>
        public static byte[] StringToByteArray(string svalue)
        {
            // svalue must not be null. Tokens that do not parse as a byte are skipped silently, so
            // the result can be shorter than the number of tokens.
            var data = new List<byte>(32);
            
            // Spaces act as separators like commas. For example, "0x1A 0x2B,5" splits into "0x1A",
            // "0x2B" and "5", giving {0x1A, 0x2B, 0x05}. Adjacent separators produce empty tokens,
            // which fail to parse and are dropped.
            svalue = svalue.Replace(" ", ",");

            var values = svalue.Split(',');
            foreach(var sval in values)
            {
                // The prefix check is case-sensitive, so "0X1A" is parsed as decimal and dropped.
                // Values above 255, such as "300", are dropped as well.
                if (sval.StartsWith("0x"))
                {
                    if (byte.TryParse(sval.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var val))
                        data.Add(val);
                }
                else
                {
                    // Decimal tokens are parsed with the current culture.
                    if (byte.TryParse(sval, out var val))
                        data.Add(val);
                }
            }

            return data.ToArray();
        }

        public static string GetRevision(byte revision)
        {
            // The high nibble is the major number and the low nibble is the minor number; for
            // example, 0x12 becomes "V1.2" and 0xAB becomes "V10.11".
            byte major = (byte)(revision >> 4);
            byte minor = (byte)(revision & 0x0F);
            return string.Format("V{0}.{1}", major.ToString(), minor.ToString());
        }

        public static uint CalculateOffsetTime(byte ot)
        {
            // Same packing as the cycle time: the top two bits select one of four bases and the
            // low six bits are the multiplier.
            uint min = ot;
            if(min > 0)
            {
                uint mult = min >> 6;
                uint time = min & 0x3F;

                // Each of the four selectors has its own base and step. For example, 0x45 gives
                // 640+5*40 = 840 µs, and 0xC2 gives 44160+2*2560 = 49280 µs.
                if (mult == 0)
                    min = time * 10; // µs
                else if (mult == 1)
                    min = 640 + (time * 40); // µs
                else if (mult == 2)
                    min = 3200 + (time * 640); // µs
                else
                    min = 44160 + (time * 2560); // µs
            }
            else
            {
                min = 0;
            }

            return min;
        }
        #endregion
    }
}
