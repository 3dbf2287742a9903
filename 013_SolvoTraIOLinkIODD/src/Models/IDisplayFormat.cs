/*
 * Supplies unit, gradient, offset and display format, matching the parameters of the datatypes'
 * formatting methods.
 */
using SolvoTra.IOLink.IODD.Types;
 
namespace SolvoTra.IOLink.IODD.Models
{
    public interface IDisplayFormat
    {
        string GetUnit();
        decimal GetGradient();
        decimal GetOffset();
        DisplayFormat_t GetDisplayFormat();
    }
}
