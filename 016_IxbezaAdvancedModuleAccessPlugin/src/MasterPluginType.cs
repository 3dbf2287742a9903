using SolvoTra.ControlTool.SDK.Interfaces;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// The masters a master plugin is made for: the vendor id and the master id (null: every master of the vendor).
    /// </summary>
    internal class MasterPluginType : IMasterPluginType
    {
        public MasterPluginType(ushort vendorId, uint? masterId)
        {
            VendorId = vendorId;
            MasterId = masterId;
        }

        public ushort VendorId { get; }

        public uint? MasterId { get; }
    }
}
