using System.Windows.Media;
using SolvoTra.ControlTool.Shared.Classes;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// The colours of the process data stream view: one colour a port, and the colours of conflicting,
    /// PQI and unoccupied bytes. The brushes are the shared ones of <see cref="ColorBrushes"/>.
    /// </summary>
    internal static class ColorsHelper
    {
        /// <summary>
        /// Background colour of a stream byte, before the mapping has been calculated.
        /// </summary>
        public static readonly Color WhiteSmokeBG = Colors.WhiteSmoke;

        /// <summary>
        /// Brush of a stream byte which is mapped to more than one port.
        /// </summary>
        public static SolidColorBrush ConflictBrush => ColorBrushes.RedBrush;

        /// <summary>
        /// Brush of the input stream byte reserved for the PQI.
        /// </summary>
        public static SolidColorBrush PQIbrush => ColorBrushes.GrayBrush;

        /// <summary>
        /// Brush of a stream byte which is mapped to no port.
        /// </summary>
        public static SolidColorBrush UnoccupiedBrush => ColorBrushes.WhiteBrush;

        private static readonly SolidColorBrush[] PortBrushes =
        {
            ColorBrushes.BlueBrush, ColorBrushes.GreenBrush, ColorBrushes.OrangeBrush, ColorBrushes.VioletBrush,
            ColorBrushes.BrownBrush, ColorBrushes.GoldBrush, ColorBrushes.TurquoiseBrush, ColorBrushes.PinkBrush
        };

        /// <summary>
        /// Returns the brush of a port (port numbers start with 1; the colours repeat after 8 ports).
        /// </summary>
        public static SolidColorBrush GetBrushForPortNumber(byte portNumber)
        {
            return PortBrushes[(portNumber + PortBrushes.Length - 1) % PortBrushes.Length];
        }
    }
}
