using SolvoTra.ControlTool.SDK.Enumerations;

namespace Ixbeza.AdvancedModuleAccessPlugin.Models
{
    /// <summary>
    /// The process data mapping of one port: where its input and output data lie in the module's process data streams.
    /// </summary>
    internal class PortModel
    {
        /// <summary>
        /// The port number (starting with 1).
        /// </summary>
        public byte PortNumber { get; set; }

        /// <summary>
        /// The offset of the port's input data in the input stream (byte 0 is reserved for the PQI).
        /// </summary>
        public byte InputOffset { get; set; } = 1;

        /// <summary>
        /// The length of the port's input data.
        /// </summary>
        public byte InputLength { get; set; }

        /// <summary>
        /// The offset of the port's output data in the output stream.
        /// </summary>
        public byte OutputOffset { get; set; }

        /// <summary>
        /// The length of the port's output data.
        /// </summary>
        public byte OutputLength { get; set; }

        /// <summary>
        /// The mode the port is configured to.
        /// </summary>
        public PortMode PortMode { get; set; }
    }
}
