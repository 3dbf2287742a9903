/*
 * Describes one byte cell of a drawn process-data stream: its size, margin, brush and a byte index
 * that decides the marking line, label visibility and tooltip. Only Fill and IsPQI raise change
 * notifications, so changes to Width, Height, Index or Margin are not announced to bindings.
 */
using System.Windows;
using System.Windows.Media;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels;

namespace Ixbeza.AdvancedModuleAccessPlugin.Models {
    internal class StreamRectangle : ViewModelBase
    {
        #region Fields

        private static readonly int LineWidthExpanded = 1;
        private static readonly int LineWidthCollapsed = 0;
        /// <summary>
        /// Every eighth byte (index 0, 8, 16 and so on) gets the wider line and visible text.
        /// </summary>
        private static readonly int MarkingOffset = 8;
        private SolidColorBrush _fill;
        private bool _isPQI;

        #endregion

        #region Properties

        public double Width { get; set; }

        public double Height { get; set; }

        public byte Index { get; set; }

        public Thickness Margin { get; set; }

        public SolidColorBrush Fill
        {
            get => _fill;
            set
            {
                _fill = value;
                OnPropertyChanged("Fill");
            }
        }

        public bool IsPQI
        {
            get => _isPQI;
            set
            {
                // Notifies only on a real change, and also for PQIText and ToolTipText, which are
                // computed from this flag.
                if (_isPQI != value)
                {
                    _isPQI = value;
                    OnPropertyChanged("IsPQI");
                    OnPropertyChanged("PQIText");
                    OnPropertyChanged("ToolTipText");
                }
            }
        }

        /// <summary>
        /// Reads through Fill, so it depends on a brush having been assigned.
        /// </summary>
        public Color FillColor => Fill.Color;

        public int LineWidth
        {
            // For example, Index 16 gives 16 % 8 == 0 and width 1, while Index 17 gives width 0.
            get => Index % MarkingOffset == 0 ? LineWidthExpanded : LineWidthCollapsed;
        }

        public bool TextVisible
        {
            get => Index % MarkingOffset == 0;
        }

        public string PQIText
        {
            get
            {
                return IsPQI ? "PQI" : string.Empty;
            }
        }

        public string ToolTipText
        {
            get
            {
                // With Index 3 and IsPQI set, this yields "Offset: 3 | This byte is reserved to
                // PQI".
                return IsPQI ? $"Offset: {Index.ToString()} | This byte is reserved to PQI" : $"Offset: {Index.ToString()}";
            }
        }

        #endregion
    }
}
