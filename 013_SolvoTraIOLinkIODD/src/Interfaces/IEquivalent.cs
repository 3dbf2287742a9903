using SolvoTra.IOLink.IODD.Interfaces;
 
namespace SolvoTra.IOLink.IODD.Interfaces
{
    /// <summary>
    /// UInteger_t implements this by comparing definition data only, and returns false for null.
    /// </summary>
    public interface IEquivalent<T>
    {
        /// <summary>
        /// Checks if the data of another type is equivalent to the data of this object.
        /// </summary>
        /// <returns>Returns true if data is equivalent otherwise false.</returns>
        bool EquivalentTo(T other);
    }
}
