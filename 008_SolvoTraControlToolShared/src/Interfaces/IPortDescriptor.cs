using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.ControlTool.Shared.Interfaces
{
    /// <summary>
    /// Defines all data for a specific port (ISDU Handler, IODD, ...)
    /// </summary>
    public interface IPortDescriptor
    {
        /// <summary>
        /// Gets the 1 based port number.
        /// </summary>
        /// <value>
        /// The port number.
        /// </value>
        ushort PortNumber { get; }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        /// <value>
        /// The name of the port.
        /// </value>
        string PortName { get; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        string DeviceName { get; }

        /// <summary>
        /// Gets the ISDU handler.
        /// </summary>
        /// <value>
        /// The ISDU handler.
        /// </value>
        IIsduHandler IsduHandler { get; }
        
        /// <summary>
        /// Gets the IODD model.
        /// </summary>
        /// <value>
        /// The IODD model.
        /// </value>
        IOLinkDeviceDescriptionBase_t IoddModel { get; }

        /// <summary>
        /// Gets the device variant.
        /// </summary>
        /// <value>
        /// The device variant.
        /// </value>
        DeviceVariant_t DeviceVariant { get; }
    }
}
