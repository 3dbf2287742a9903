using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using SolvoTra.IODDCatalogWpf.Helper;
using SolvoTra.IODDCatalogWpf.Models;

namespace SolvoTra.IODDCatalogWpf.Views
{
    /// <summary>
    /// Imports the IODDs of a folder and its sub-folders into the catalog and shows how each import went.
    /// </summary>
    public partial class ImportWindow : Window
    {
        private readonly Devices _devices;
        private List<IoddFileDiscovery_t> _iodds = new List<IoddFileDiscovery_t>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportWindow"/> class.
        /// </summary>
        /// <param name="devices">The Devices tab that imports the IODDs.</param>
        public ImportWindow(Devices devices)
        {
            InitializeComponent();
            _devices = devices;
            Owner = Window.GetWindow(devices);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFolderDialog { Title = "Select the folder with the IODDs" };
            if (dialog.ShowDialog() == true)
            {
                folderTextBox.Text = dialog.FolderName;
                _iodds = new Discovery_t(dialog.FolderName).GetIodds().Select(x => new IoddFileDiscovery_t(x)).ToList();
                ioddsDataGrid.ItemsSource = _iodds;
                importButton.IsEnabled = _iodds.Count > 0;
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            bool overWrite = overWriteCheckBox.IsChecked == true;
            foreach (var iodd in _iodds.Where(x => x.ImportState != ImportState.Imported))
            {
                _devices.ImportIodd(iodd, overWrite);
            }
            ioddsDataGrid.Items.Refresh();
        }
    }
}
