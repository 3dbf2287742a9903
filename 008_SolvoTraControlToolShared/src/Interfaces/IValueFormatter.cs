/*
 * Converts a string value to display form and back again.
 */
namespace SolvoTra.ControlTool.Shared.Interfaces
{
    public interface IValueFormatter
    {
        string FormatValue(string value);
        string ConvertBack(string value);
    }
}
