using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// General helpers of the editor: paths of issues, number formatting, collection helpers, files and
    /// images, and the IO-Link timing calculations of the communication characteristics.
    /// The helpers of 013 (Clone, CreateUniqueId, GetEnumDescription, ...) stay in SolvoTra.IOLink.IODD.Helper.Utility.
    /// </summary>
    public static class Utility
    {
        #region Text and numbers

        /// <summary>
        /// Joins the non-empty parts of a path (module / element / ...) with " / ".
        /// </summary>
        public static string Combine(params string[] parts)
        {
            return string.Join(" / ", parts.Where(x => !string.IsNullOrEmpty(x)));
        }

        /// <summary>
        /// Formats a number as decimal or hexadecimal (with the "0x" prefix when asked for).
        /// </summary>
        public static string FormatNumber(this ulong number, NumberFormat numberFormat, bool withPrefix)
        {
            if (numberFormat == NumberFormat.Hexadecimal)
            {
                return (withPrefix ? "0x" : string.Empty) + number.ToString("X", CultureInfo.InvariantCulture);
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }

        public static string FormatNumber(this uint number, NumberFormat numberFormat, bool withPrefix) => FormatNumber((ulong)number, numberFormat, withPrefix);

        public static string FormatNumber(this ushort number, NumberFormat numberFormat, bool withPrefix) => FormatNumber((ulong)number, numberFormat, withPrefix);

        public static string FormatNumber(this byte number, NumberFormat numberFormat, bool withPrefix) => FormatNumber((ulong)number, numberFormat, withPrefix);

        /// <summary>
        /// Formats a signed number; negative numbers are always written in decimal.
        /// </summary>
        public static string FormatNumber(this long number, NumberFormat numberFormat, bool withPrefix)
        {
            return number < 0 ? number.ToString(CultureInfo.InvariantCulture) : FormatNumber((ulong)number, numberFormat, withPrefix);
        }

        public static string FormatNumber(this int number, NumberFormat numberFormat, bool withPrefix) => FormatNumber((long)number, numberFormat, withPrefix);

        /// <summary>
        /// Parses a number written in decimal or, with the "0x" prefix, in hexadecimal.
        /// </summary>
        /// <returns>False when the text is no number or does not fit into T.</returns>
        public static bool StringToNumber<T>(string text, out T number) where T : struct, IConvertible
        {
            number = default(T);
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            text = text.Trim();
            try
            {
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    if (!ulong.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong hex))
                    {
                        return false;
                    }
                    number = (T)Convert.ChangeType(hex, typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }

                if (!decimal.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out decimal value))
                {
                    return false;
                }
                number = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gives a name that is not among the existing ones: the name itself, else name_1, name_2, ...
        /// </summary>
        public static string CreateUniqueName(string name, IEnumerable<string> existingNames)
        {
            HashSet<string> names = new HashSet<string>(existingNames.Where(x => x != null));
            string result = name;
            for (int i = 1; names.Contains(result); i++)
            {
                result = $"{name}_{i}";
            }
            return result;
        }

        #endregion Text and numbers

        #region Collections

        /// <summary>
        /// Finds the first item that matches the predicate.
        /// </summary>
        public static bool FindItem<T>(this IEnumerable<T> collection, Predicate<T> predicate, out T item)
        {
            foreach (T candidate in collection)
            {
                if (predicate(candidate))
                {
                    item = candidate;
                    return true;
                }
            }

            item = default(T);
            return false;
        }

        /// <summary>
        /// Tells whether an item matches the predicate.
        /// </summary>
        public static bool ExistsEx<T>(this IEnumerable<T> collection, Predicate<T> predicate)
        {
            return FindItem(collection, predicate, out _);
        }

        /// <summary>
        /// Finds an item equal to the given one (for comparable items: comparing to 0, for example an event with the same code).
        /// </summary>
        public static bool ContainsItem<T>(this IEnumerable<T> collection, T item, out T found)
        {
            return FindItem(collection, x => item is IComparable comparable ? comparable.CompareTo(x) == 0 : Equals(item, x), out found);
        }

        /// <summary>
        /// Finds the first item that matches the predicate.
        /// </summary>
        public static bool ContainsItem<T>(this IEnumerable<T> collection, Predicate<T> predicate, out T found)
        {
            return FindItem(collection, predicate, out found);
        }

        /// <summary>
        /// Puts the new item at the place of the old one (appends it when the old one is not in the list).
        /// </summary>
        public static void ReplaceItem<T>(this IList<T> collection, T oldItem, T newItem)
        {
            int index = collection.IndexOf(oldItem);
            if (index < 0)
            {
                collection.Add(newItem);
            }
            else
            {
                collection[index] = newItem;
            }
        }

        /// <summary>
        /// Sorts a collection of comparable items in place.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection) where T : IComparable
        {
            List<T> sorted = collection.OrderBy(x => x).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int index = i + collection.Skip(i).ToList().IndexOf(sorted[i]);
                if (index != i)
                {
                    collection.Move(index, i);
                }
            }
        }

        /// <summary>
        /// The selected rows of a data grid.
        /// </summary>
        public static List<T> GetSelectedItems<T>(this DataGrid dataGrid)
        {
            return dataGrid.SelectedItems.OfType<T>().ToList();
        }

        /// <summary>
        /// Tells whether the bindings of a control hold valid values.
        /// </summary>
        public static bool IsBindingValid(this DependencyObject control)
        {
            return !System.Windows.Controls.Validation.GetHasError(control);
        }

        #endregion Collections

        #region Files and images

        /// <summary>
        /// Tells whether the current user can create files in the directory.
        /// </summary>
        /// <param name="throwIfFails">Rethrows the reason when the directory is not writable.</param>
        public static bool IsDirectoryWritable(string path, bool throwIfFails)
        {
            try
            {
                string file = Path.Combine(path, Path.GetRandomFileName());
                using (FileStream stream = File.Create(file, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch
            {
                if (throwIfFails)
                {
                    throw;
                }
                return false;
            }
        }

        /// <summary>
        /// Deletes the files and sub directories of a directory.
        /// </summary>
        public static void ClearDirectory(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Deletes the files and sub directories of a directory.
        /// </summary>
        /// <param name="message">Why it failed; empty when it worked.</param>
        public static bool ClearDirectory(string path, out string message)
        {
            try
            {
                ClearDirectory(path);
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads an image without keeping its file open.
        /// </summary>
        public static System.Drawing.Image OpenImage(string path)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                return new System.Drawing.Bitmap(System.Drawing.Image.FromStream(stream));
            }
        }

        /// <summary>
        /// Gives a copy of the image drawn at the new size.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image image, int width, int height)
        {
            System.Drawing.Bitmap result = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }

        /// <summary>
        /// Lets the user pick a PNG image.
        /// </summary>
        /// <returns>True when an image was picked and loaded.</returns>
        public static bool ShowImageSelector(ref System.Drawing.Image image)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "PNG images (*.png)|*.png", CheckFileExists = true };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            image = OpenImage(dialog.FileName);
            return true;
        }

        #endregion Files and images

        #region IO-Link timing

        /// <summary>
        /// The OPERATE M-sequence type coded in the M-sequence capability (bits 1-3) for the given process data
        /// lengths in octets (IO-Link specification, table of the M-sequence types).
        /// </summary>
        public static OperateModeType GetOperateType(byte mSequenceCapability, int processDataInLength, int processDataOutLength)
        {
            bool withoutProcessData = processDataInLength == 0 && processDataOutLength == 0;
            switch ((mSequenceCapability >> 1) & 0x07)
            {
                case 0:
                    if (withoutProcessData) return OperateModeType.Type_0;
                    if (processDataInLength > 2 || processDataOutLength > 2) return OperateModeType.Type_Interleaved;
                    if (processDataOutLength == 0) return processDataInLength == 1 ? OperateModeType.Type_2_1 : OperateModeType.Type_2_2;
                    if (processDataInLength == 0) return processDataOutLength == 1 ? OperateModeType.Type_2_3 : OperateModeType.Type_2_4;
                    return processDataInLength == 1 && processDataOutLength == 1 ? OperateModeType.Type_2_5 : OperateModeType.Type_2_6;
                case 1:
                    return withoutProcessData ? OperateModeType.Type_1_2 : OperateModeType.Type_Interleaved;
                case 4:
                    return OperateModeType.Type_2_V_1OD;
                case 5:
                    return OperateModeType.Type_2_V_2OD;
                case 6:
                    return withoutProcessData ? OperateModeType.Type_1_V_8OD : OperateModeType.Type_2_V_8OD;
                case 7:
                    return withoutProcessData ? OperateModeType.Type_1_V_32OD : OperateModeType.Type_2_V_32OD;
                default:
                    return OperateModeType.Type_0;
            }
        }

        /// <summary>
        /// The PREOPERATE M-sequence type coded in the M-sequence capability (bits 4-5).
        /// </summary>
        public static PreoperateModeType GetPreoperateType(byte mSequenceCapability)
        {
            return (PreoperateModeType)((mSequenceCapability >> 4) & 0x03);
        }

        /// <summary>
        /// The OPERATE M-sequence code (bits 1-3 of the M-sequence capability) of an M-sequence type.
        /// </summary>
        public static byte GetOperateTypeCode(OperateModeType operateModeType)
        {
            switch (operateModeType)
            {
                case OperateModeType.Type_1_2: return 1;
                case OperateModeType.Type_2_V_1OD: return 4;
                case OperateModeType.Type_2_V_2OD: return 5;
                case OperateModeType.Type_1_V_8OD:
                case OperateModeType.Type_2_V_8OD: return 6;
                case OperateModeType.Type_1_V_32OD:
                case OperateModeType.Type_2_V_32OD: return 7;
                default: return 0;
            }
        }

        /// <summary>
        /// The number of on-request data octets an M-sequence type carries.
        /// </summary>
        public static int GetOperateTypeOnRequestDataLength(OperateModeType operateModeType)
        {
            switch (operateModeType)
            {
                case OperateModeType.Type_Interleaved:
                case OperateModeType.Type_1_2:
                case OperateModeType.Type_2_V_2OD: return 2;
                case OperateModeType.Type_1_V_8OD:
                case OperateModeType.Type_2_V_8OD: return 8;
                case OperateModeType.Type_1_V_32OD:
                case OperateModeType.Type_2_V_32OD: return 32;
                default: return 1;
            }
        }

        /// <summary>
        /// The longest duration of one M-sequence in µs, rounded up: the master sends MC, CKT and the output
        /// process data, the device answers with the input process data, the on-request data and CKS; each octet is
        /// an 11-bit UART frame, plus the device's response time (10 bit times at most) and the gaps between the
        /// master's (1 bit time) and the device's (3 bit times) frames.
        /// </summary>
        public static uint CalculateShortestCycleTime(int onRequestDataLength, int processDataInLength, int processDataOutLength, Bitrate bitrate)
        {
            int masterOctets = 2 + processDataOutLength;
            int deviceOctets = processDataInLength + onRequestDataLength + 1;
            int bitTimes = (masterOctets + deviceOctets) * 11 + 10 + (masterOctets - 1) + (deviceOctets - 1) * 3;
            double bitsPerSecond = bitrate == Bitrate.COM1 ? 4800 : bitrate == Bitrate.COM2 ? 38400 : 230400;
            return (uint)Math.Ceiling(bitTimes * 1000000.0 / bitsPerSecond);
        }

        /// <summary>
        /// Rounds a cycle time in µs up to the next one the MinCycleTime coding can express: 0.4-6.3 ms in steps
        /// of 0.1 ms, 6.4-31.6 ms in steps of 0.4 ms, 32-132.8 ms in steps of 1.6 ms.
        /// </summary>
        public static uint NormalizeCycleTime(uint cycleTime)
        {
            if (cycleTime <= 400)
            {
                return 400;
            }
            if (cycleTime <= 6300)
            {
                return RoundUp(cycleTime, 0, 100);
            }
            if (cycleTime <= 31600)
            {
                return RoundUp(Math.Max(cycleTime, 6400), 6400, 400);
            }
            if (cycleTime <= 132800)
            {
                return RoundUp(Math.Max(cycleTime, 32000), 32000, 1600);
            }
            return cycleTime;
        }

        private static uint RoundUp(uint value, uint offset, uint step)
        {
            return offset + (value - offset + step - 1) / step * step;
        }

        #endregion IO-Link timing
    }
}
