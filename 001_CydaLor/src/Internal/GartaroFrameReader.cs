using System.IO;
using System.Text;

namespace CydaLor.Internal
{
    /// <summary>
    /// Reads the fields of a GARTARO frame (little-endian numbers, raw string bytes).
    /// </summary>
    internal class GartaroFrameReader : BinaryReader
    {
        public GartaroFrameReader(Stream input) : base(input, Encoding.UTF8)
        {
        }
    }
}
