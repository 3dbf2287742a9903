 
/*
 * Exposes a menu entry's description text and a type label as read-only strings.
 */
namespace SolvoTra.IOLink.IODD.Interfaces
{
    public interface IMenuItem
    {
        string Description { get; }
        string TypeOf { get; }
    }
}
