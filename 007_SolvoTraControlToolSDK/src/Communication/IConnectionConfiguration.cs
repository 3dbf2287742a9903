/*
 * Contract for a connection setting that checks itself and round-trips through a string.
 */
using System.Windows.Controls;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IConnectionConfiguration
    {
        bool Validate(out string message);
        string Serialize();
        void Deserialize(string connectionConfiguration);
    }
}
