/*
 * Holds a one-byte cycle time code and converts it to and from microseconds. The top two bits of
 * the code select a time base and the low six bits a multiplier. Code stores the byte as given,
 * while Microseconds and FromMicroseconds round a duration up to the next step that a code can
 * express.
 */
namespace DraroTra
{
    public struct CycleTime
    {
        /// <summary>
        /// Code 0, which decodes to 0 microseconds.
        /// </summary>
        public static readonly CycleTime AFAP = new CycleTime(0);

        private byte m_value;

        public byte Code
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public uint Microseconds
        {
            get { return CodeToUs(m_value); }
            set { m_value = UsToCode(value); }
        }

        public CycleTime(byte code)
        {
            m_value = code;
        }

        public static CycleTime FromCode(byte code)
        {
            return new CycleTime(code);
        }

        public static CycleTime FromMicroseconds(uint microseconds)
        {
            return new CycleTime(UsToCode(microseconds));
        }

        private static uint CodeToUs(byte code)
        {
            // Example: code 0x45 has divider 1 and raster 5, giving 6400 + 400 * 5 = 8400
            // microseconds. Codes with both top bits set decode to 0.
            uint divider = (uint)((uint)code >> 6);
            uint raster = code & 0x3Fu;
            uint uSeconds;

            switch (divider)
            {
                case 0:
                    uSeconds = 100 * raster;
                    break;

                case 1:
                    uSeconds = (6400u + (400u * raster));
                    break;

                case 2:
                    uSeconds = (32000u + (1600u * raster));
                    break;

                default:
                    uSeconds = 0;
                    break;
            }

            return uSeconds;
        }

        private static byte UsToCode(uint microseconds)
        {
            uint divider;
            uint raster;
            // The bases cover 0 to 6300 in steps of 100, 6400 to 31600 in steps of 400, and 32000
            // to 132800 in steps of 1600. Adding the step minus one before dividing rounds up, so
            // 150 becomes raster 2, which decodes to 200.
            if (microseconds <= 6300u)
            {
                divider = 0x00;
                raster = (microseconds + 99) / 100;
            }
            else if (microseconds <= 31600u)
            {
                divider = 0x01;
                raster = ((microseconds - 6400) + 399) / 400;
            }
            else if (microseconds <= 132800)
            {
                divider = 0x02;
                raster = ((microseconds - 32000) + 1599) / 1600;
            }
            else
            {
                // Durations above 132800 map to code 0, the same code as 0 microseconds.
                divider = 0x00;
                raster = 0u;
            }

            return (byte)((divider << 6) | raster);
        }

    }
}
