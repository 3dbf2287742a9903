/*
 * Writes a Settings_t object to a file path and reads one back from a path.
 */
namespace SolvoTra.IODDCatalogWpf.Models
{
    public interface ISerializer
    {
        void Serialize(string path, Settings_t obj);
        Settings_t Deserialize(string path);
    }
}
