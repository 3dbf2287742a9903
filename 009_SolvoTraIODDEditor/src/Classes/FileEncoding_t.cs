/*
 * Lists the file encodings that can be chosen: UTF-8, and UTF-16 in big-endian or little-endian
 * byte order.
 */
namespace SolvoTra.IODD_Editor.Classes
{
    public enum FileEncoding_t
    {
        Utf8,
        Utf16BigEndian,
        Utf16LittleEndian
    }
}
