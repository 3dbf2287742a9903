/*
 * Identifies a master plugin by vendor id and a nullable master id.
 */
namespace SolvoTra.ControlTool.SDK.Interfaces
{
    public interface IMasterPluginType
    {
        ushort VendorId { get; }
        uint? MasterId { get; }
    }
}
