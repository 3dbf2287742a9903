/*
 * Provides one shared SolidColorBrush per named WPF color, so converters such as
 * ProcessDataStatusToForegroundConverter_t return the same instances instead of allocating a brush
 * per conversion. The fields are static readonly, which fixes the reference but not the brush:
 * setting Color or Opacity on one of them changes every element that uses it. Each brush is
 * created during type initialization, before first use.
 */
using System.Windows.Media;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public static class ColorBrushes
    {
        public static readonly SolidColorBrush BlackBrush =  new SolidColorBrush(Colors.Black);
        public static readonly SolidColorBrush BrownBrush = new SolidColorBrush(Colors.Brown);
        public static readonly SolidColorBrush RedBrush = new SolidColorBrush(Colors.Red);
        public static readonly SolidColorBrush OrangeBrush = new SolidColorBrush(Colors.Orange);
        public static readonly SolidColorBrush YellowBrush = new SolidColorBrush(Colors.Yellow);
        public static readonly SolidColorBrush GreenBrush = new SolidColorBrush(Colors.Green);
        public static readonly SolidColorBrush BlueBrush = new SolidColorBrush(Colors.Blue);
        public static readonly SolidColorBrush VioletBrush = new SolidColorBrush(Colors.Violet);
        public static readonly SolidColorBrush GrayBrush = new SolidColorBrush(Colors.Gray);
        public static readonly SolidColorBrush LightGrayBrush = new SolidColorBrush(Colors.LightGray);
        public static readonly SolidColorBrush WhiteBrush = new SolidColorBrush(Colors.White);
        public static readonly SolidColorBrush PinkBrush = new SolidColorBrush(Colors.Pink);
        public static readonly SolidColorBrush GoldBrush = new SolidColorBrush(Colors.Gold);
        public static readonly SolidColorBrush TurquoiseBrush = new SolidColorBrush(Colors.Turquoise);
        public static readonly SolidColorBrush SilverBrush = new SolidColorBrush(Colors.Silver);
        /// <summary>
        /// Colors.Transparent has zero alpha, so this brush paints nothing while still being a
        /// non-null brush.
        /// </summary>
        public static readonly SolidColorBrush TransparentBrush = new SolidColorBrush(Colors.Transparent);
    }
}
