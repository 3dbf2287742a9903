namespace SolvoTra.ControlTool.SDK.Interfaces
{
    /// <summary>
    /// DeviceId may be null, while VendorId always has a value.
    /// </summary>
    public interface IPortPluginType
    {
        ushort VendorId { get; }
        uint? DeviceId { get; }
    }
}
