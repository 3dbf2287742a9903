/*
 * Lets the user pick a vendor from an XML vendor-ID table whose path comes from the application
 * settings. When the window loads, the table is parsed on a background task, and each entry with a
 * nonzero ID and a non-empty manufacturer name is queued onto the dispatcher and added to Vendors,
 * the list's items source. A text filter matches rows by name or by the decimal ID. Confirming a
 * row by double-click or the Select button stores its ID and name in VendorId and VendorName and
 * closes with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolvoTra.IODD_Editor.Classes;
using static System.Windows.MessageBox;
using static System.Windows.MessageBoxButton;
using static System.Windows.MessageBoxImage;
using SolvoTra.IOLink.IODD.Helper;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for VendorIdSelector.xaml
    /// </summary>
    public partial class VendorIdSelector
    {
        /// <summary>
        /// Row item for the vendor list, pairing a numeric vendor ID with its manufacturer name.
        /// </summary>
        private class VendorIdModel
        {
            public ushort VendorId { get; set; }

            public string Name { get; set; }

            public VendorIdModel() { }

            public VendorIdModel(ushort vendorId, string name)
            {
                VendorId = vendorId;
                Name     = name;
            }
        }
        
        #region Properties

        /// <summary>
        /// Stays 0, like VendorName stays null, unless a row is confirmed; callers should read both
        /// only after a true dialog result.
        /// </summary>
        public ushort VendorId { get; protected set; }

        public string VendorName { get; protected set; }

        private ObservableCollection<VendorIdModel> Vendors { get; } = new ObservableCollection<VendorIdModel>();

        #endregion

        public VendorIdSelector()
        {
            InitializeComponent();
            ListViewVendors.ItemsSource = Vendors;
            FilterListView.SetDataGrid(ListViewVendors);
            SetDefaultFilter();
        }

        #region Private Members

        private void SetDefaultFilter()
        {
            FilterListView.ModelFilter = delegate(object x, string s)
                                         {
                                             var vendor = (VendorIdModel) x;
                                             // The ID is matched as decimal text, so filter text
                                             // "12" matches vendor 312 as well as any name
                                             // containing "12".
                                             return vendor.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
                                                    vendor.VendorId.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
                                         };
        }
        
        private Task ParseVendorCatalog()
        {
            // Runs the parse on a task so loading the file does not block the window; any
            // exception here faults the task and surfaces at the await in Window_Loaded.
            return Task.Factory.StartNew(() =>
            {
                var vendorTableXml = XmlHelper.LoadXml(ApplicationSettings_t.GetInstance().Standards.VendorIdTablePath);
                foreach (System.Xml.XmlNode vendorData in vendorTableXml.DocumentElement)
                {
                    if (vendorData.Attributes != null)
                    {
                        foreach (System.Xml.XmlAttribute vendorAttribute in vendorData.Attributes)
                        {
                            // Both values are reset for every attribute, so only the pass over an
                            // attribute named "ID" can yield an entry; for example, an element
                            // with ID="26" and one other attribute produces one candidate, not
                            // two.
                            ushort vendorId = 0;
                            var    name     = string.Empty;
                            
                            if (vendorAttribute.Name == "ID")
                            {
                                // Non-numeric text or a value above 65535 throws here and ends the
                                // whole parse; entries already queued remain in the list.
                                vendorId = ushort.Parse(vendorAttribute.Value);
                            }
                            
                            foreach (System.Xml.XmlNode node in vendorData.ChildNodes)
                            {
                                if (node.Name == "ManufacturerInfo")
                                {
                                    foreach (System.Xml.XmlNode n in node.ChildNodes)
                                    {
                                        if (n.Name == "ManufacturerName")
                                        {
                                            // If several ManufacturerName nodes exist, the last
                                            // one wins.
                                            name = n.InnerText;
                                        }
                                    }
                                }
                            }
                            
                            if (vendorId != 0 && !string.IsNullOrEmpty(name))
                            {
                                // Vendors is bound to the list, so it must be changed on the UI
                                // thread; BeginInvoke queues the add without waiting, so rows
                                // appear while parsing continues.
                                Dispatcher.BeginInvoke(new Action(delegate
                                                                  {
                                                                      Vendors.Add(new VendorIdModel(vendorId, name));
                                                                  }));
                            }
                        }
                    }
                }
            });
        }
        #endregion

        #region Events Handling

        private void ListViewVendors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ListViewVendors.SelectedItem is VendorIdModel vendorModel)
            {
                VendorId     = vendorModel.VendorId;
                VendorName   = vendorModel.Name;
                DialogResult = true;
                Close();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (ListViewVendors.SelectedItem is VendorIdModel vendorModel)
            {
                VendorId     = vendorModel.VendorId;
                VendorName   = vendorModel.Name;
                DialogResult = true;
                Close();
            }
            else
            {
                MessageBox.Show("Please select a vendor...", "Warning", OK, Warning);
            }
        }

        /// <summary>
        /// Parse failures are caught here and reported in a message box instead of escaping this
        /// async void handler.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await ParseVendorCatalog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't parse the vendor table, inner exception: " + ex.Message, "Error", OK, Error);
            }
        }

        #endregion
    }
}
