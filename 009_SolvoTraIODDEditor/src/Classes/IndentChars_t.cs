/*
 * Lists the indentation choices, from one to four space characters.
 */
namespace SolvoTra.IODD_Editor.Classes
{
    public enum IndentChars_t
    {
        OneSpace,
        TwoSpace,
        ThreeSpace,
        FourSpace
    }
}
