/*
 * Converts between an offset time written as decimal text and a one-byte code whose top two bits
 * pick a range and whose low six bits count steps within it. FormatValue decodes through
 * Helper.CalculateOffsetTime and divides by 1000; ConvertBack encodes. Text that does not parse
 * comes back unchanged in both directions.
 */
using System;
using System.Globalization;
using SolvoTra.ControlTool.Shared.Classes;
using SolvoTra.ControlTool.Shared.Interfaces;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    [Serializable]
    public class OffsetTimeFormatter_t : IValueFormatter
    {
        public string ConvertBack(string value)
        {
            if (String.IsNullOrEmpty(value)) { return value; }

            if (Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out Single offsetTime))
            {

                byte mult = 0;
                byte timB = 0;

                // Steps are 0.01, 0.04, 0.64 and 2.56 from bases 0, 0.64, 3.2 and 44.16,
                // truncating: 10.0 gives (10 - 3.2) / 0.64 = 10.6, so 10 with multiplier 2, and (2
                // << 6) | 10 = 138. Values above 126.08 leave both parts 0 and encode as 0.
                if (offsetTime <= 0.63f)
                {
                    timB = (byte)(offsetTime / 0.01f);
                    mult = 0;
                }
                else if (offsetTime <= 3.16f)
                {
                    timB = (byte)((offsetTime - 0.64f) / 0.04f);
                    mult = 1;
                }
                else if (offsetTime <= 43.52f)
                {
                    timB = (byte)((offsetTime - 3.2f) / 0.64f);
                    mult = 2;
                }
                else if (offsetTime <= 126.08f)
                {
                    timB = (byte)((offsetTime - 44.16f) / 2.56f);
                    mult = 3;
                }

                byte result = (byte)(((mult << 6) | timB));
                return result.ToString();
            }
            else
            {
                return value;
            }
        }

        public string FormatValue(string value)
        {
            if (Byte.TryParse(value, out Byte offsetTimeIndex))
            {
                return ((float)(Helper.CalculateOffsetTime(offsetTimeIndex)) / 1000.0f).ToString(CultureInfo.InvariantCulture);
            }
            else { return value; }
        }
    }
}
