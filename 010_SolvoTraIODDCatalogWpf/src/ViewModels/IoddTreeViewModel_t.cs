using System.Collections.Generic;
using System.ComponentModel;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.ViewModels
{
    /// <summary>
    /// The catalog tree shown in the Devices tab.
    /// </summary>
    public class IoddTreeViewModel_t : INotifyPropertyChanged
    {
        private List<ITreeItem> _items = new List<ITreeItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the vendor folders of the tree.
        /// </summary>
        public List<ITreeItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items)));
            }
        }
    }
}
