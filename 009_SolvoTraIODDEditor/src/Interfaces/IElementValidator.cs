/*
 * Contract for an element that validates itself and reports pass or fail as a bool.
 */
namespace SolvoTra.IODD_Editor.Interfaces
{
    public interface IElementValidator
    {
        bool Validate();
    }
}
