using System.IO;
using System.Text;

namespace CydaLor.Internal
{
    /// <summary>
    /// Writes the fields of a GARTARO frame into a memory stream.
    /// Numbers go out little-endian (the CANopen byte order), strings as their raw bytes without length prefix.
    /// </summary>
    internal class GartaroFrameWriter : BinaryWriter
    {
        public GartaroFrameWriter() : base(new MemoryStream(), Encoding.UTF8)
        {
        }

        /// <summary>
        /// Writes the characters of the string, without length prefix and without terminator
        /// </summary>
        public override void Write(string value)
        {
            Write(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }
    }
}
