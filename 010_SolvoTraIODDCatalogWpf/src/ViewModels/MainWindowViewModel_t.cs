using System.ComponentModel;

namespace SolvoTra.IODDCatalogWpf.ViewModels
{
    /// <summary>
    /// The view model of the catalog window: which tabs are shown and whether the window takes input.
    /// </summary>
    public class MainWindowViewModel_t : INotifyPropertyChanged
    {
        private bool _uiEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets whether the Devices tab is shown.
        /// </summary>
        public bool DevicesVisible { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the IODDfinder tab is shown.
        /// </summary>
        public bool IoddFinderVisible { get; set; } = true;

        /// <summary>
        /// Gets the tab selected first: the Devices tab if it is shown, else the IODDfinder tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return DevicesVisible ? 0 : 1; }
        }

        /// <summary>
        /// Gets or sets whether the window takes input (not while the previous catalog is imported).
        /// </summary>
        public bool UIEnabled
        {
            get { return _uiEnabled; }
            set
            {
                _uiEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UIEnabled)));
            }
        }
    }
}
