/*
 * A user control that searches an online IODD catalog over HTTP and downloads matching device
 * description archives. A vendor list, loaded in the background from a local XML table, fills the
 * vendor combo box. The search handler pages through JSON results into the bound device list. Each
 * row's download button fetches the zip archive into the configured download directory, extracts
 * it into a sibling folder and raises IODDDownloaded with the expected XML path. FeedbackAvailable
 * carries status text, with null clearing it, and ViewModel.DownloadEnabled is turned off while a
 * search or download is running.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for IoddFinderControl.xaml
    /// </summary>
    public partial class IODDFinderControl : UserControl
    {
        /// <summary>
        /// Read on every use, so a base address changed in the user settings applies to the next
        /// request. Paths such as "drivers" and "ioddarchive" are appended to it directly, so the
        /// setting is expected to end with a slash.
        /// </summary>
        private static string ioddfinderApiUrl => ApplicationSettings_t.GetInstance().UserSettings.IoddFinderBaseAddress;

        /// <summary>
        /// Raised with a status message when a query or download starts and with null when it ends;
        /// the sender argument is always null.
        /// </summary>
        public event EventHandler<string> FeedbackAvailable;
        /// <summary>
        /// Raised only after a successful download and extraction, and only when the user settings
        /// ask whether to import; the bool carries the user's Yes/No answer.
        /// </summary>
        public event IoddDownloadedEventHandler IODDDownloaded;
        public delegate void IoddDownloadedEventHandler(string filePath, bool import);

        /// <summary>
        /// Serves as the DataContext, so the XAML bindings for vendor ID, product filters, result
        /// count and the download-enabled state all read from this instance.
        /// </summary>
        public IoddFinderViewModel_t ViewModel { get; protected set; } = new IoddFinderViewModel_t();
        private ObservableCollection<VendorIdModel> Vendors { get; } = new ObservableCollection<VendorIdModel>();
        private ObservableCollection<DeviceEntity_t> Devices { get; } = new ObservableCollection<DeviceEntity_t>();

        #region Constructor

        /// <summary>
        /// ItemsSource is assigned before ParseVendorCatalog starts, so vendors added later on the
        /// UI thread appear in the combo box. The catalog task is not awaited, so the constructor
        /// returns while the vendor XML is still loading.
        /// </summary>
        public IODDFinderControl()
        {
            InitializeComponent();
            DataContext = ViewModel;
            ComboBoxVendors.ItemsSource = Vendors;
            ListViewDevices.ItemsSource = Devices;
            ParseVendorCatalog();
            // The filter control is attached to the device list first, and then given the default
            // predicate in SetDefaultFilter.
            FilterListView.SetDataGrid(ListViewDevices);
            SetDefaultFilter();
        }

        #endregion Constructor
        #region DataModels

        /// <summary>
        /// Mirrors one page of the paged JSON reply from the "drivers" query; the search loop reads
        /// Number, Last and TotalElements to decide whether to request another page.
        /// </summary>
        class RootEntity_t
        {
            [JsonProperty("last")]
            public bool Last { get; set; }
            [JsonProperty("totalPages")]
            public long TotalPages { get; set; }
            [JsonProperty("totalElements")]
            public long TotalElements { get; set; }
            [JsonProperty("number")]
            public long Number { get; set; }
            [JsonProperty("numberOfElements")]
            public long NumberOfElements { get; set; }
            [JsonProperty("size")]
            public long Size { get; set; }
            [JsonProperty("content")]
            public List<DeviceEntity_t> DeviceEntities = new List<DeviceEntity_t>();
        }

        /// <summary>
        /// One device entry from the catalog. VendorId, DeviceId and IOLinkRevision are also the
        /// values that DownloadIodd sends back to request the archive.
        /// </summary>
        class DeviceEntity_t
        {
            [JsonProperty("hasMoreVersions")]
            public bool HasMoreVersions { get; set; }
            [JsonProperty("deviceId")]
            public uint DeviceId { get; set; }
            [JsonProperty("vendorId")]
            public uint VendorId { get; set; }
            [JsonProperty("versionString")]
            public string Version { get; set; }
            [JsonProperty("productId")]
            public string ProductId { get; set; }
            [JsonProperty("productName")]
            public string ProductName { get; set; }
            [JsonProperty("ioLinkRev")]
            public string IOLinkRevision { get; set; }
            [JsonProperty("uploadDate")]
            public long MilisecondsSinceEpoch { get; set; }

            /// <summary>
            /// Converts the JSON upload timestamp, given in milliseconds since the Unix epoch in
            /// UTC; for example 86400000 gives midnight UTC at the start of the second day after
            /// the epoch.
            /// </summary>
            public DateTime UploadDate
            {
                get
                {
                    System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    return dtDateTime.AddMilliseconds(MilisecondsSinceEpoch);
                }
            }
        }

        /// <summary>
        /// One entry for the vendor combo box. The ushort ID is what gets written into
        /// ViewModel.VendorIdString when the entry is selected.
        /// </summary>
        private class VendorIdModel
        {
            public VendorIdModel()
            {
            }

            public VendorIdModel(ushort vendorId, string name)
            {
                VendorId = vendorId;
                Name = name;
            }

            public ushort VendorId { get; set; }
            public string Name { get; set; }
        }

        #endregion DataModels
        #region Methods

        /// <summary>
        /// Downloads the iodd from the ioddfinder maintained by the IO-Link consortium
        /// </summary>
        /// <param name="device"></param>
        /// <returns>Return with a tuple where Item1 the Http status code and Item2 the path of the downloaded file</returns>
        private Task<Tuple<int, string>> DownloadIodd(DeviceEntity_t device)
        {
            // Captured by the task lambda and overwritten only when the server answers with an
            // HTTP error, so a result of OK means the file was written to fileZipPath.
            int statusCode = (int)HttpStatusCode.OK;
            string fileZipPath = string.Empty;
            return Task.Factory.StartNew(() =>
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("X-API-KEY", Encoding.UTF8.GetString(Convert.FromBase64String("aW30XtFDlRv7OWrYG7zyyAF4Z0bVRNfJYAwRDCSLveDDoH3FBQHlUq==")));

                    try
                    {
                        // Device fields are formatted as decimal numbers, and the revision string
                        // is passed exactly as it came from the search result.
                        string url = $@"{ioddfinderApiUrl}ioddarchive?vendorId={device.VendorId.ToString()}&deviceId={device.DeviceId.ToString()}&ioLinkRev={device.IOLinkRevision}";

                        byte[] data = client.DownloadData(url);
                        // The file name is taken from the text after "filename=" (9 characters) in
                        // the Content-Disposition header, with quotes removed and any directory
                        // part dropped by GetFileName; for example, attachment;
                        // filename="Sensor.zip" gives Sensor.zip. A missing header throws an
                        // exception that is not a WebException, so the click handler's general
                        // catch reports it.
                        string fileName = Path.GetFileName(client.ResponseHeaders["Content-Disposition"].Substring(client.ResponseHeaders["Content-Disposition"].IndexOf("filename=") + 9).Replace("\"", ""));
                        string downloadDirectory = ApplicationSettings_t.GetInstance().UserSettings.DownloadDirectory;
                        fileZipPath = Path.Combine(downloadDirectory, fileName);
                        // Rejects any name that resolves outside the download directory before
                        // anything is written there.
                        if (!IsInsideFolder(downloadDirectory, fileZipPath))
                        {
                            throw new InvalidDataException($"The file name '{fileName}' received from the server is not valid.");
                        }
                        client.DownloadFile(url, fileZipPath);
                    }
                    catch (WebException ex)
                    {
                        // HTTP error replies become a status code in the result, with no
                        // exception. Other WebExceptions, such as failed name resolution or
                        // timeouts, are rethrown and reach the WebException handler in the click
                        // method.
                        if (ex.Response is HttpWebResponse)
                        {
                            statusCode = (int)(ex.Response as HttpWebResponse).StatusCode;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                return new Tuple<int, string>(statusCode, fileZipPath);
            });
        }

        private Task ParseVendorCatalog()
        {
            return Task.Factory.StartNew(() =>
            {
                // Each child of the root element that has attributes and an ID attribute, with a
                // ManufacturerInfo/ManufacturerName child, becomes one vendor. Entries with ID 0
                // or an empty name are skipped.
                XmlDocument doc = XmlHelper.LoadXml(ApplicationSettings_t.GetInstance().Standards.VendorIdTablePath);
                List<VendorIdModel> vendors = new List<VendorIdModel>();
                foreach (XmlNode node in doc.DocumentElement)
                {
                    if (node.Attributes != null)
                    {
                        foreach (XmlAttribute att in node.Attributes)
                        {
                            // Reset for every attribute, so only the ID attribute can produce a
                            // non-zero vendor ID; a non-numeric ID makes ushort.Parse throw and
                            // ends the task.
                            ushort vendorId = 0;
                            string name = string.Empty;
                            //Get the vendorId from attribu
                            if (att.Name == "ID")
                            {
                                vendorId = ushort.Parse(att.Value);
                            }

                            //Get the vendor name
                            foreach (XmlNode child in node.ChildNodes)
                            {
                                if (child.Name == "ManufacturerInfo")
                                {
                                    foreach (XmlNode innerChild in child.ChildNodes)
                                    {
                                        if (innerChild.Name == "ManufacturerName")
                                        {
                                            // If several ManufacturerName nodes exist, the last
                                            // one wins.
                                            name = innerChild.InnerText;
                                        }
                                    }
                                }
                            }
                            if (vendorId != 0 && !string.IsNullOrEmpty(name))
                            {
                                vendors.Add(new VendorIdModel(vendorId, name));
                            }
                        }
                    }
                }
                // Sorted by name with culture-sensitive string comparison before display.
                vendors.Sort((x, y) => { return x.Name.CompareTo(y.Name); });
                // The bound ObservableCollection and the combo box belong to the UI thread, so the
                // results built on the worker thread are added through the dispatcher. Selecting
                // index 0 raises SelectionChanged, which puts the first vendor's ID into the view
                // model.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (VendorIdModel vendor in vendors)
                    {
                        Vendors.Add(vendor);
                    }
                    //Select the first vendor
                    if (vendors.Count > 0)
                    {
                        ComboBoxVendors.SelectedIndex = 0;
                    }
                }));
            });
        }

        /// <summary>
        /// Performs a plain GET with gzip/deflate decompression and returns the whole body as text.
        /// Non-success HTTP replies throw a WebException from GetResponseAsync, which the search
        /// handler reports.
        /// </summary>
        private async Task<string> GetAsync(string uri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            WebResponse response = await request.GetResponseAsync();
            using (var httpWebResponse = (HttpWebResponse)response)
            {
                using (var stream = httpWebResponse.GetResponseStream())
                {
                    using (var reader = new StreamReader(stream))
                    {
                        return await reader.ReadToEndAsync();
                    }
                }
            }
        }

        private void SetDefaultFilter()
        {
            // Matches a row when the filter text occurs, ignoring case, in the product name, the
            // decimal device ID or the product ID; for example, "12" matches device ID 312.
            FilterListView.ModelFilter = (x, s) =>
            {
                DeviceEntity_t device = (DeviceEntity_t)x;
                return ((device.ProductName.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (device.DeviceId.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (device.ProductId.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0));
            };
        }

        /// <summary>
        /// Extracts the downloaded archive file
        /// </summary>
        /// <param name="zipPath"></param>
        /// <returns>Path to the extracted iodd file</returns>
        private void ExtractFile(string zipPath, out string ioddFilePath)
        {
            ioddFilePath = string.Empty;
            try
            {
                // Extracts next to the archive into a folder named after it, so C:\dl\Sensor.zip
                // is extracted into C:\dl\Sensor and existing files there are overwritten.
                string outputFolder = Path.Combine(Path.GetDirectoryName(zipPath), Path.GetFileNameWithoutExtension(zipPath));
                Directory.CreateDirectory(outputFolder);
                using (Ionic.Zip.ZipFile archive = Ionic.Zip.ZipFile.Read(zipPath))
                {
                    foreach (Ionic.Zip.ZipEntry e in archive)
                    {
                        // Every entry is checked before it is extracted, so an entry name such as
                        // ..\x.xml stops the extraction with an exception, and entries already
                        // written stay on disk.
                        if (!IsInsideFolder(outputFolder, Path.Combine(outputFolder, e.FileName)))
                        {
                            throw new InvalidDataException($"The archive entry '{e.FileName}' points outside of the output folder.");
                        }
                        e.Extract(outputFolder, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                // The archive is deleted only after all entries were extracted.
                File.Delete(zipPath);
                // The returned path is built from the archive name rather than from the entries,
                // so it assumes the zip holds an XML file with the same base name; for Sensor.zip
                // it is C:\dl\Sensor\Sensor.xml, whether or not that file exists.
                ioddFilePath = Path.Combine(outputFolder, $"{Path.GetFileNameWithoutExtension(zipPath)}.xml");
            }
            catch (Exception ex)
            {
                // Every failure, including the path check, is wrapped in a generic exception whose
                // message the caller shows to the user.
                throw new Exception("ExtractFile exception occurred.", ex);
            }
        }

        /// <summary>
        /// Both paths are fully resolved before the comparison, so ".." segments are collapsed. The
        /// separator added to the base stops C:\dl2\a.zip from counting as inside C:\dl. The
        /// comparison ignores case, and an empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        #endregion Methods
        #region User Events

        private async void ButtonSearchVendor_Click(object sender, RoutedEventArgs e)
        {
            // Despite its name, this flag means another page is still to be fetched; it starts
            // true and is then set to the inverse of the reply's Last field.
            bool last = true;
            long number = 0;
            string url = string.Empty;
            Devices.Clear();
            try
            {
                ViewModel.DownloadEnabled = false;
                ViewModel.AvailableIodds = 0;
                FeedbackAvailable?.Invoke(null, "Querying devices...");
                while (last)
                {
                    // A product ID, when given, switches to a URL that contains it; product name,
                    // device ID and revision are then appended as further query parameters.
                    url = $@"{ioddfinderApiUrl}drivers?vendorId={ViewModel.VendorId.ToString()}&page={number.ToString()}";
                    if (!string.IsNullOrEmpty(ViewModel.ProductId))
                    {
                        url = $@"{ioddfinderApiUrl}drivers?vendorId={ViewModel.VendorId.ToString()}&productId={ViewModel.ProductId}&page={number.ToString()}";
                    }
                    if (!string.IsNullOrEmpty(ViewModel.ProductName))
                    {
                        url = $@"{url}&productName={ViewModel.ProductName}";
                    }
                    if (!string.IsNullOrEmpty(ViewModel.DeviceIdString))
                    {
                        url = $@"{url}&deviceId={ViewModel.DeviceIdString}";
                    }
                    // Combo index 0 means any revision; 1 and 2 restrict the search to revisions
                    // 1.0 and 1.1.
                    if (ComboBoxIOLinkRevision.SelectedIndex > 0)
                    {
                        if (ComboBoxIOLinkRevision.SelectedIndex == 1)
                        {
                            url = $@"{url}&ioLinkRev=1.0";
                        }
                        else if (ComboBoxIOLinkRevision.SelectedIndex == 2)
                        {
                            url = $@"{url}&ioLinkRev=1.1";
                        }
                    }
                   
                    RootEntity_t obj = JsonConvert.DeserializeObject<RootEntity_t>(await GetAsync(url));

                    foreach (DeviceEntity_t device in obj.DeviceEntities)
                    {
                        Devices.Add(device);
                    }
                    // The next page number comes from the server's own page number rather than a
                    // local counter, and the total count is refreshed from every page.
                    number = obj.Number + 1;
                    last = !obj.Last;
                    ViewModel.AvailableIodds = obj.TotalElements;
                }
            }
            catch (Exception ex)
            {
                // Any failure stops paging, but devices from pages already received stay in the
                // list.
                MessageBox.Show($@"Not handled error occurred while querying the available devices. Error message: {ex.Message}. Please check the Internet connection.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The finally block runs on success and failure alike, so the status text is
                // always cleared and the buttons are enabled again.
                FeedbackAvailable?.Invoke(null, null);
                ViewModel.DownloadEnabled = true;
            }
        }
        private async void ButtonDownloadIodd_Click(object sender, RoutedEventArgs e)
        {
            // Checked before anything is downloaded, because both the file name check and the file
            // write depend on this directory.
            if (!Directory.Exists(ApplicationSettings_t.GetInstance().UserSettings.DownloadDirectory))
            {
                MessageBox.Show("The download directory does not exists, please set a new download location in the Settings page.", "Error");
                return;
            }
            // The button sits inside a list row, so its DataContext is the device of that row.
            DeviceEntity_t device = (sender as Button).DataContext as DeviceEntity_t;
            if (device != null)
            {
                ViewModel.DownloadEnabled = false;
                FeedbackAvailable?.Invoke(null, "Downloading the IODD ...");
                try
                {
                    var result = await DownloadIodd(device);
                    FeedbackAvailable?.Invoke(null, null);
                    // A non-OK status leaves nothing to extract, and no message is shown for it.
                    if (result.Item1 == (int)HttpStatusCode.OK)
                    {
                        try
                        {
                            string ioddPath = string.Empty;
                            ExtractFile(result.Item2, out ioddPath);

                            // When the import question is turned off, IODDDownloaded is not
                            // raised, and the extracted files simply stay in the download
                            // directory.
                            if (ApplicationSettings_t.GetInstance().UserSettings.AskToImportDownloadedIodd)
                            {
                                var answer = MessageBox.Show("Would you like to import the downloaded IODD?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                IODDDownloaded?.Invoke(ioddPath, answer == MessageBoxResult.Yes);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show($@"Extracting the downloaded IODD failed with the error message: {ex.Message}.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
                catch (WebException ex)
                {
                    MessageBox.Show($@"Not handled exception occurred during the download process, error message: {ex.InnerException?.Message ?? ex.Message}. Please check the Internet connection.", "Error");
                }
                catch (Exception ex)
                {
                    MessageBox.Show($@"Not handled exception occurred during the download process, error message: {ex.Message}.", "Error");
                }
                finally
                {
                    ViewModel.DownloadEnabled = true;
                }
            }
        }

        /// <summary>
        /// Copies the selected vendor's numeric ID into the view model, which the search URL then
        /// uses.
        /// </summary>
        private void ComboBoxVendors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vendor = ComboBoxVendors.SelectedItem as VendorIdModel;
            if (vendor != null)
            {
                ViewModel.VendorIdString = vendor.VendorId.ToString();
            }
        }

        /// <summary>
        /// Repeats the selection handler when focus leaves the combo box, so the view model again
        /// holds the ID of the selected vendor.
        /// </summary>
        private void ComboBoxVendors_LostFocus(object sender, RoutedEventArgs e)
        {
            var vendor = ComboBoxVendors.SelectedItem as VendorIdModel;
            if (vendor != null)
            {
                ViewModel.VendorIdString = vendor.VendorId.ToString();
            }
        }
        #endregion User Events
    }
}
