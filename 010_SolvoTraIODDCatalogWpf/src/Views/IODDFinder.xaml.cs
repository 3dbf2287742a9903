/*
 * Searches a remote IODD finder REST endpoint for IO-Link device descriptions, lists the matching
 * devices in a filterable list, and downloads and unpacks the chosen zip archive into the
 * configured download directory. InitializeIoddFinder binds the Vendors and Devices collections to
 * the controls, fills the vendor list in the background from an XML vendor table, and installs a
 * text filter over the device list. The search button pages through the drivers query into
 * Devices. The download button, or the blocking DownloadIodd path used by callers, fetches the
 * archive and unpacks it with ExtractFile. Both report the extracted XML path through
 * IODDDownloaded. All URLs, the API key and the directories come from the shared
 * MainWindow.Settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using Ionic.Zip;
using Newtonsoft.Json;
using SolvoTra.IODDCatalogWpf.Helper;
using System.Threading.Tasks;
using System.Windows;
using SolvoTra.IODDCatalogWpf.ViewModels;

namespace SolvoTra.IODDCatalogWpf.Views
{
    public partial class IODDFinder : UserControl
    {
        #region Variables
        /// <summary>
        /// Serves as the DataContext. It holds the search inputs (vendor, device ID, product ID and
        /// name), the DownloadEnabled flag and the AvailableIodds count shown to the user.
        /// </summary>
        public IoddFinderViewModel_t ViewModel { get; protected set; } = new();

        #region Entities to parse the json result from the IODDfinder.

        /// <summary>
        /// A vendor entry for the vendor combo box, built by ParseVendorCatalog from the ID
        /// attribute and ManufacturerName of the vendor table.
        /// </summary>
        private class VendorIdModel
        {
            public VendorIdModel() { }

            public VendorIdModel(ushort vendorId, string name)
            {
                VendorId = vendorId;
                Name = name;
            }

            public ushort VendorId { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// One page of the drivers query result. ButtonSearchVendor_Click uses Last and Number to
        /// decide whether to fetch another page, and TotalElements for the result count.
        /// DeviceEntities is an initialised field, so a reply without "content" leaves it empty
        /// rather than null.
        /// </summary>
        private class RootEntity_t
        {
            [JsonProperty("last")]
            public bool Last { get; set; }

            [JsonProperty("totalPages")]
            public long TotalPages { get; set; }

            [JsonProperty("totalElements")]
            public long TotalElements { get; set; }

            [JsonProperty("content")]
            public List<DeviceEntity_t> DeviceEntities = new();

            [JsonProperty("number")]
            public long Number { get; set; }

            [JsonProperty("numberOfElements")]
            public long NumberOfElements { get; set; }

            [JsonProperty("size")]
            public long Size { get; set; }
        }

        /// <summary>
        /// One device entry in a drivers result. It is bound to the rows of the device list, and
        /// its VendorId, DeviceId and IOLinkRevision build the archive URL in DownloadIodd.
        /// </summary>
        private class DeviceEntity_t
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
            /// Converts the Unix timestamp in milliseconds to a UTC DateTime. For example,
            /// 86,400,000 gives exactly one day after the epoch start.
            /// </summary>
            public DateTime UploadDate 
            {
                get
                {
                    DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    return dateTime.AddMilliseconds(MilisecondsSinceEpoch);
                }
            }
        }
        #endregion

        /// <summary>
        /// Vendors is filled once on the UI thread by ParseVendorCatalog. Devices is cleared and
        /// refilled by each search. Both are the item sources of their controls.
        /// </summary>
        private readonly ObservableCollection<VendorIdModel> Vendors = new ObservableCollection<VendorIdModel>();
        private readonly ObservableCollection<DeviceEntity_t> Devices = new ObservableCollection<DeviceEntity_t>();

        /// <summary>
        /// The default view over Devices. Its Filter is SetModelFilter, and
        /// TextBoxSearchText_TextChanged refreshes it.
        /// </summary>
        private CollectionView _collectionView;

        /// <summary>
        /// A predicate taking a device item and the search text. When it is null, every item is
        /// shown. SetDefaultFilter assigns it on each InitializeIoddFinder call, so a predicate set
        /// from outside before that call is replaced.
        /// </summary>
        private Func<object, string, bool>? _modelFilter;
        public Func<object, string, bool>? ModelFilter
        {
            get { return _modelFilter; }
            set { _modelFilter = value; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Sends status text to the host. The sender is always null, and a null message marks the
        /// end of a busy phase.
        /// </summary>
        public event EventHandler<string> FeedbackAvailable;
        /// <summary>
        /// Receives the path of the extracted IODD XML and whether the host should import it.
        /// </summary>
        public delegate void IoddDownloadedEventHandler(string filePath, bool import);
        public event IoddDownloadedEventHandler IODDDownloaded;
        #endregion

        public IODDFinder()
        {
            InitializeComponent();
            InitializeIoddFinder();
        }

        /// <summary>
        /// Runs from the constructor and again each time MainWindow becomes visible. The item
        /// sources must be set before GetDefaultView so that the view wraps Devices. The vendor
        /// load is not awaited; its UI-thread step skips filling when Vendors already has entries,
        /// so repeated calls do not duplicate vendors.
        /// </summary>
        internal void InitializeIoddFinder()
        {
            DataContext = ViewModel;
            ComboBoxVendors.ItemsSource = Vendors;
            ListViewDevices.ItemsSource = Devices;

            ParseVendorCatalog();
            _collectionView = (CollectionView)CollectionViewSource.GetDefaultView(ListViewDevices.ItemsSource);
            _collectionView.Filter = SetModelFilter;
            SetDefaultFilter();
        }

        /// <summary>
        /// Searches the IODDfinder for the IODD
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="ioLinkRevision"></param>
        /// <param name="productId"></param>
        /// <returns>The found device or null.</returns>
        private DeviceEntity_t? SearchIODD(ushort vendorId, uint deviceId, string ioLinkRevision, string productId)
        {
            // Runs the query on a pool thread and blocks the caller with Result until it finishes.
            // Only the revisions "1.0" and "1.1" add an ioLinkRev parameter; any other string
            // searches all revisions.
            return Task.Factory.StartNew(() =>
            {
                string uri = MainWindow.Settings.IoddFinderBaseAddress + string.Format("drivers?vendorId={0}&deviceId={1}", vendorId.ToString(),
                    deviceId.ToString());
                if (ioLinkRevision.Equals("1.0"))
                    uri = string.Format("{0}&ioLinkRev=1.0", uri);
                else if (ioLinkRevision.Equals("1.1"))
                {
                    uri = string.Format("{0}&ioLinkRev=1.1", uri);
                }

                RootEntity_t? result = JsonConvert.DeserializeObject<RootEntity_t>(GetAsync(uri).Result);
                // Zero entries give null and a single entry is returned as is. With several
                // entries, the first one whose ProductId equals productId wins, otherwise the
                // first entry. For example, entries with product IDs A and B and a productId of
                // "B" give the second entry, while "C" gives the first.
                if (result.DeviceEntities.Count == 0) return null;
                if (result.DeviceEntities.Count == 1) return result.DeviceEntities[0];

                foreach (DeviceEntity_t device in result.DeviceEntities)
                {
                    // string.Equals is an ordinal, case-sensitive comparison, so "abc" does not
                    // match "ABC".
                    if (device.ProductId.Equals(productId)) return device;
                }

                return result.DeviceEntities[0];
            }).Result;
        }

        /// <summary>
        /// Sets the device information that used to search for the corresponding IODD.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="productId"></param>
        /// <param name="version"></param>
        public void SetDeviceInfo(ushort vendorId, uint deviceId, string productId, SolvoTra.IOLink.IODD.Types.IODDVersion version)
        {
            // Selecting the vendor raises ComboBoxVendors_SelectionChanged, which writes
            // VendorIdString. VendorIdString is set again below, so the ID applies even when the
            // vendor table has no matching vendor.
            if (Vendors != null)
            {
                VendorIdModel? foundVendor = Vendors.FirstOrDefault(vendor => vendor.VendorId == vendorId);
                if (foundVendor != null) ComboBoxVendors.SelectedItem = foundVendor;
            }
            ViewModel.VendorIdString = vendorId.ToString();
            ViewModel.DeviceIdString = deviceId.ToString();
            ViewModel.ProductId = productId ?? string.Empty;
            // ProductName is cleared so that a name typed for an earlier search does not narrow
            // the next query.
            ViewModel.ProductName = string.Empty;
            // Index 2 maps to ioLinkRev=1.1 and index 1 to ioLinkRev=1.0 in
            // ButtonSearchVendor_Click. Index 0, meaning no revision filter, is never chosen here.
            if (version == SolvoTra.IOLink.IODD.Types.IODDVersion.V11)
                ComboBoxIOLinkRevision.SelectedIndex = 2;
            else
                ComboBoxIOLinkRevision.SelectedIndex = 1;
        }

        /// <summary>
        /// Checks if the IODD is available for download from the IODDfinder.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="ioLinkRevision"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal bool IoddAvailable(ushort vendorId, uint deviceId, string ioLinkRevision, string productId)
        {
            // Performs a full blocking network query through SearchIODD; the found entry itself is
            // discarded.
            return SearchIODD(vendorId, deviceId, ioLinkRevision, productId) != null;
        }

        /// <summary>
        /// Downloads the IODD with the specified parameters.
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="deviceId"></param>
        /// <param name="ioLinkRevision"></param>
        /// <param name="productId"></param>
        internal void DownloadIodd(ushort vendorId, uint deviceId, string ioLinkRevision, string productId)
        {
            // Queries once to check availability and again inside the task to get the entry. When
            // nothing is found, no feedback is sent and no event is raised. Unlike the download
            // button, this path raises IODDDownloaded with import set to true without asking the
            // user.
            if (IoddAvailable(vendorId, deviceId, ioLinkRevision, productId))
            {
                FeedbackAvailable?.Invoke(null, "Downloading the IODD ...");
                var downloadIoddTask =
                    Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            Tuple<int, string> result =
                                await DownloadIodd(SearchIODD(vendorId, deviceId, ioLinkRevision, productId));
                            // The status is cleared before the result is checked. A status other
                            // than 200 therefore ends the process with no message.
                            FeedbackAvailable?.Invoke(null, null);
                            if (result.Item1 == 200)
                            {
                                try
                                {
                                    string ioddPath = string.Empty;
                                    ExtractFile(result.Item2, out ioddPath);
                                    IODDDownloaded?.Invoke(ioddPath, true);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(string.Format("Extracting the downloaded IODD failed with the error message: {0}.", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }
                        catch (WebException webEx)
                        {
                            // A WebException that reaches this catch has no HTTP response, for
                            // example a connection failure, because DownloadIodd turns HTTP errors
                            // into a status code. The inner exception's message is preferred when
                            // there is one.
                            MessageBox.Show(string.Format("Not handled exception occurred during the download process, error message: {0}. Please check the Internet connection.", webEx.InnerException?.Message ?? webEx.Message), "Error");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format("Not handled exception occurred during the download process, error message: {0}.", ex.Message), "Error");
                        }
                    });
                downloadIoddTask.Wait();
            }
        }

        /// <summary>
        /// The filter callback of _collectionView. An empty search text or a null ModelFilter shows
        /// every device.
        /// </summary>
        private bool SetModelFilter(object item)
        {
            if (ModelFilter == null || string.IsNullOrEmpty(TextBoxSearchText.Text))
                return true;
            else
                return ModelFilter(item, TextBoxSearchText.Text);
        }

        #region Privates
        /// <summary>
        /// Downloads the IODD
        /// </summary>
        /// <param name="device"></param>
        /// <returns>statusCode and path of the downloaded file.</returns>
        private Task<Tuple<int, string>> DownloadIodd(DeviceEntity_t? device)
        {
            int statusCode = 200;
            string fileZipPath = string.Empty;

            return Task.Factory.StartNew(() =>
            {
                using (var webClient = new WebClient())
                {
                    // The API key header is added to this WebClient before its requests. GetAsync
                    // does not send it.
                    webClient.Headers.Add("X-API-KEY", MainWindow.Settings.ApiKey);

                    try
                    {
                        string uri = MainWindow.Settings.IoddFinderBaseAddress + string.Format(
                            "ioddarchive?vendorId={0}&deviceId={1}&ioLinkRev={2}",
                            device.VendorId.ToString(), device.DeviceId.ToString(), device.IOLinkRevision);
                        // The archive is requested once only to read the file name from the
                        // Content-Disposition header; these bytes are not saved, and DownloadFile
                        // fetches the archive again. For example, 'attachment; filename="x.zip"'
                        // yields the text after "filename=", the quotes are removed to give x.zip,
                        // and GetFileName drops any directory part.
                        byte[] dataBuffer = webClient.DownloadData(uri);
                        string fileName = Path.GetFileName(webClient.ResponseHeaders["Content-Disposition"]
                            .Substring(webClient.ResponseHeaders["Content-Disposition"].IndexOf("filename=") + 9)
                            .Replace("\"", ""));
                        fileZipPath = Path.Combine(MainWindow.Settings.DownloadDirectory, fileName);
                        // Rejects an empty name, or a combined path that resolves outside the
                        // download directory, before anything is written.
                        if (string.IsNullOrEmpty(fileName) || !IsInsideDirectory(MainWindow.Settings.DownloadDirectory, fileZipPath))
                            throw new InvalidDataException(string.Format("The file name '{0}' of the downloaded IODD is not valid.", fileName));
                        webClient.DownloadFile(uri, fileZipPath);
                    }
                    catch (WebException webEx) when (webEx.Response is HttpWebResponse response)
                    {
                        statusCode = (int)response?.StatusCode;
                    }
                }

                return new Tuple<int, string>(statusCode, fileZipPath);
            });
        }

        /// <summary>
        /// Parses the vendor table on a pool thread and posts the sorted result to the UI thread.
        /// For every attribute of every child element, vendorId is reset, and it is set only when
        /// the attribute is named ID. The name is the last ManufacturerName under ManufacturerInfo.
        /// An entry is added only when the ID is non-zero and the name is non-empty, so each
        /// element contributes at most one vendor. ushort.Parse accepts values from 0 to 65535.
        /// </summary>
        private Task ParseVendorCatalog()
        {
            return Task.Factory.StartNew(() =>
            {
                XmlDocument? doc = XmlHelper.LoadXml(MainWindow.Settings.VendorTable);
                List<VendorIdModel> vendors = new List<VendorIdModel>();
                if (doc == null) return;
                foreach (XmlNode childNode in doc.DocumentElement)
                {
                    foreach (XmlAttribute attr in childNode.Attributes)
                    {
                        ushort vendorId = 0;
                        string name = string.Empty;
                        if (attr.Name == "ID")
                            vendorId = ushort.Parse(attr.Value);

                        foreach (XmlNode node in childNode.ChildNodes)
                        {
                            if (node.Name == "ManufacturerInfo")
                            {
                                foreach (XmlNode subNode in node.ChildNodes)
                                {
                                    if (subNode.Name == "ManufacturerName")
                                        name = subNode.InnerText;
                                }
                            }
                        }

                        if (vendorId != 0 && !string.IsNullOrEmpty(name))
                            vendors.Add(new VendorIdModel(vendorId, name));
                    }
                }

                // Sorts by vendor name with the culture-sensitive CompareTo, so the combo box
                // lists vendors alphabetically.
                vendors.Sort((x, y) => x.Name.CompareTo(y.Name));
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Skips filling when an earlier InitializeIoddFinder call has already filled
                    // the list.
                    if (Vendors.Count > 0) return;
                    foreach (var vendor in vendors)
                    {
                        Vendors.Add(vendor);
                    }

                    // Selecting the first vendor raises SelectionChanged, which copies its ID into
                    // VendorIdString. It runs only when nothing was selected, so a vendor chosen
                    // by SetDeviceInfo is kept.
                    if (vendors.Count > 0 && ComboBoxVendors.SelectedItem == null) ComboBoxVendors.SelectedIndex = 0;
                }));
            });
        }

        /// <summary>
        /// Performs a plain GET with gzip and deflate decompression and returns the whole body as a
        /// string. GetResponseAsync throws a WebException for error status codes, which the callers
        /// catch.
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
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return await reader.ReadToEndAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Matches the search text case-insensitively as a substring of ProductName, of the decimal
        /// text of DeviceId, or of ProductId. For example, "12" matches device ID 4120.
        /// </summary>
        private void SetDefaultFilter()
        {
            ModelFilter = (x, s) =>
            {
                DeviceEntity_t model = (DeviceEntity_t)x;
                if (model.ProductName.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    model.DeviceId.ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    model.ProductId.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                else
                    return false;
            };
        }

        /// <summary>
        /// Unpacks into a folder named after the zip, next to it: D\foo.zip goes to D\foo\.
        /// Existing files are overwritten, the zip is deleted, and the returned path is
        /// D\foo\foo.xml. That path is built from the zip name and is not checked for existence.
        /// Any failure is rethrown wrapped, with the original as inner exception.
        /// </summary>
        private void ExtractFile(string zipPath, out string ioddFilePath)
        {
            ioddFilePath = string.Empty;
            try
            {
                string extractPath = Path.Combine(Path.GetDirectoryName(zipPath),
                    Path.GetFileNameWithoutExtension(zipPath));
                Directory.CreateDirectory(extractPath);
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    foreach (ZipEntry ze in zip)
                    {
                        // The check runs per entry just before that entry is extracted. When a
                        // later entry is rejected, the earlier entries are already on disk and the
                        // zip is not deleted.
                        if (!IsInsideDirectory(extractPath, Path.Combine(extractPath, ze.FileName)))
                            throw new InvalidDataException(string.Format("The archive entry '{0}' is not valid.", ze.FileName));
                        ze.Extract(extractPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                }

                File.Delete(zipPath);
                ioddFilePath = Path.Combine(extractPath,
                    string.Format("{0}.xml", Path.GetFileNameWithoutExtension(zipPath)));
            }
            catch (Exception ex)
            {
                throw new Exception("ExtractFile exception occurred.", ex);
            }
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath, and the base gets a trailing separator so
        /// that C:\dl does not accept C:\dl2\x. An empty base means the current directory. For
        /// example, base C:\dl and path C:\dl\..\x.zip resolve to C:\x.zip, which does not start
        /// with C:\dl\, so the result is false.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Events
        /// <summary>
        /// Clears the list and then requests page after page until the server reports the last
        /// page. Continuations after await resume on the UI thread, so Devices is changed directly.
        /// On an error the loop stops and the pages already added stay in the list. The finally
        /// block always clears the status and re-enables downloads.
        /// </summary>
        private async void ButtonSearchVendor_Click(object sender, RoutedEventArgs e)
        {
            bool moreResult = true;
            long page = 0;
            string uri = string.Empty;
            this.Devices.Clear();
            try
            {
                ViewModel.DownloadEnabled = false;
                ViewModel.AvailableIodds = 0;
                FeedbackAvailable?.Invoke(null, "Querying devices...");
                while (moreResult)
                {
                    uri = MainWindow.Settings.IoddFinderBaseAddress + string.Format("drivers?vendorId={0}&page={1}",
                        ViewModel.VendorId.ToString(), page.ToString());

                    if (!string.IsNullOrEmpty(ViewModel.ProductId))
                    {
                        // A non-empty product ID replaces the whole base query rather than being
                        // appended. The name, device ID and revision are appended afterwards.
                        uri = MainWindow.Settings.IoddFinderBaseAddress + string.Format("drivers?vendorId={0}&productId={1}&page={2}",
                            ViewModel.VendorId.ToString(), ViewModel.ProductId, page.ToString());
                    }

                    if (!string.IsNullOrEmpty(ViewModel.ProductName))
                    {
                        uri = string.Format("{0}&productName={1}", uri, ViewModel.ProductName);
                    }

                    if (!string.IsNullOrEmpty(ViewModel.DeviceIdString))
                    {
                        uri = string.Format("{0}&deviceId={1}", uri, ViewModel.DeviceIdString);
                    }

                    // Index 0 adds no revision, index 1 adds 1.0 and index 2 adds 1.1, the same
                    // mapping SetDeviceInfo uses.
                    if(ComboBoxIOLinkRevision.SelectedIndex > 0)
                    {
                        if(ComboBoxIOLinkRevision.SelectedIndex == 1)
                            uri = string.Format("{0}&ioLinkRev=1.0", uri);
                        else if(ComboBoxIOLinkRevision.SelectedIndex == 2)
                            uri = string.Format("{0}&ioLinkRev=1.1", uri);
                    }

                    RootEntity_t result =
                        JsonConvert.DeserializeObject<RootEntity_t>(await GetAsync(uri));
                    foreach (DeviceEntity_t device in result.DeviceEntities)
                    {
                        Devices.Add(device);
                    }

                    // The next page comes from the server's page number. For example, Number 0
                    // with Last false requests page 1 next, and Last true ends the loop.
                    page = result.Number + 1;
                    moreResult = !result.Last;
                    // Set on every page, so the count shows the server's total rather than the
                    // number of rows loaded so far.
                    ViewModel.AvailableIodds = result.TotalElements;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Not handled error occurred while querying the available devices. Error message: {0}. Please check the Internet connection.", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                FeedbackAvailable?.Invoke(null, null);
                ViewModel.DownloadEnabled = true;
            }
        }

        /// <summary>
        /// The device comes from the DataContext of the clicked row button. The directory is
        /// checked before anything is downloaded. After extraction the user chooses whether to
        /// import, and the answer is passed through IODDDownloaded. A non-200 status ends the
        /// process silently, and downloads are re-enabled in finally.
        /// </summary>
        private async void ButtonDownloadIodd_Click(object sender, RoutedEventArgs e)
        {
            if(!Directory.Exists(MainWindow.Settings.DownloadDirectory))
            {
                MessageBox.Show("The download directory does not exists, please set a new download location in the Settings page.", "Error");
                return;
            }
            
            DeviceEntity_t? deviceEntity = ((Button)sender).DataContext as DeviceEntity_t;
            if (deviceEntity != null)
            {
                ViewModel.DownloadEnabled = false;
                FeedbackAvailable?.Invoke(null, "Downloading the IODD ...");
                try
                {
                    Tuple<int, string> result = await DownloadIodd(deviceEntity);
                    FeedbackAvailable?.Invoke(null, null);
                    if (result.Item1 == 200)
                    {
                        try
                        {
                            string ioddPath = string.Empty;
                            ExtractFile(result.Item2, out ioddPath);
                            MessageBoxResult importResult = MessageBox.Show("IODD download completed. Do you want to import the downloaded IODD?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            IODDDownloaded?.Invoke(ioddPath, importResult == MessageBoxResult.Yes);
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(string.Format("Extracting the downloaded IODD failed with the error message: {0}.", exception.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
                catch (WebException webEx)
                {
                    MessageBox.Show(string.Format("Not handled exception occurred during the download process, error message: {0}. Please check the Internet connection.", webEx.InnerException?.Message ?? webEx.Message), "Error");
                }
                catch (Exception exception)
                {
                    MessageBox.Show(string.Format("Not handled exception occurred during the download process, error message: {0}.", exception.Message), "Error");
                }
                finally
                {
                    ViewModel.DownloadEnabled = true;
                }
            }
        }

        /// <summary>
        /// Copies the selected vendor's ID into the view model. A non-vendor selection, such as
        /// null, leaves VendorIdString unchanged.
        /// </summary>
        private void ComboBoxVendors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VendorIdModel? model = ComboBoxVendors.SelectedItem as VendorIdModel;
            if (model != null) ViewModel.VendorIdString = model.VendorId.ToString();
        }

        /// <summary>
        /// Repeats the same copy when the combo box loses focus, overwriting VendorIdString with
        /// the selected vendor's ID again.
        /// </summary>
        private void ComboBoxVendors_LostFocus(object sender, RoutedEventArgs e)
        {
            VendorIdModel? model = ComboBoxVendors.SelectedItem as VendorIdModel;
            if (model != null) ViewModel.VendorIdString = model.VendorId.ToString();
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e) 
        {
            // Clearing the text raises TextChanged, which refreshes the view so that every device
            // is shown again.
            TextBoxSearchText.Text = string.Empty;
        }

        private void TextBoxSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null-conditional operator skips the refresh while _collectionView is not yet
            // set.
            _collectionView?.Refresh();
        }

        /// <summary>
        /// Re-fetches the default view and reassigns the filter. Because the item source is still
        /// Devices, this is the same view that InitializeIoddFinder set up.
        /// </summary>
        private void TextBoxSearchText_GotFocus(object sender, RoutedEventArgs e)
        { 
            if (ListViewDevices.ItemsSource != null)
            {
                _collectionView = (CollectionView)CollectionViewSource.GetDefaultView(ListViewDevices.ItemsSource);
                _collectionView.Filter = SetModelFilter;
            }
        }
        #endregion
    }
}
