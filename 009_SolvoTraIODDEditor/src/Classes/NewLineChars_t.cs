/*
 * Lists the line-ending choices: CRLF, CR, LF, and the reversed pair LFCR.
 */
namespace SolvoTra.IODD_Editor.Classes
{
    public enum NewLineChars_t
    {
        CRLF,
        CR,
        LF,
        LFCR
    }
}
