/*
 * Two serializable types. ImageDatabase indexes, by file name, the image files a device
 * description refers to: each variant's icon and symbol, then the connection symbols of a wireless
 * or cable physical layer. Only files that exist in the directory are loaded.
 * IoddBuiltNotification_t is a GenericNotification_t that records when it was created.
 */
using System;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Classes {
    [Serializable]
    public sealed class ImageDatabase 
    {
        /// <summary>
        /// Assigned only after every image has been scanned; changing it later does not reload or
        /// move the cached images.
        /// </summary>
        private string _directoryPath;
        /// <summary>
        /// Directory path where the database was built
        /// </summary>
        public string DirectoryPath {
            get => _directoryPath;
            set => _directoryPath = value;
        }

        /// <summary>
        /// Keyed by the file name as written in the description; the first use of a name decides
        /// its image type.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ImageViewModel_t> _imageFiles = new System.Collections.Generic.Dictionary<string, ImageViewModel_t>();

        /// <summary>
        /// Get an image by its file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ImageViewModel_t GetImage(string fileName) {
            // An unknown name leaves retVal null, so callers get null rather than an exception.
            _imageFiles.TryGetValue(fileName, out var retVal);
            return retVal;
        }

        public ImageDatabase(string directoryPath, SolvoTra.IOLink.IODD.Types.DeviceIdentity_t deviceIdentity, SolvoTra.IOLink.IODD.Types.CommNetworkProfileBase_t commNetworkProfile) {
            // Only directoryPath is checked; a null deviceIdentity or commNetworkProfile fails
            // with NullReferenceException when dereferenced.
            if(directoryPath == null) {
                throw new ArgumentNullException(nameof(directoryPath));
            }

            // Get all the icons and symbols
            ImageViewModel_t checkImage = null;
            foreach(var dv in deviceIdentity.DeviceVariantCollection.DeviceVariants) {
                if(!string.IsNullOrEmpty(dv.DeviceIcon)) {
                    // Names already in the dictionary are skipped, so a file used by several
                    // variants is loaded once and keeps the type of its first use, e.g. an icon of
                    // one variant reused as another's symbol stays Icon. Missing files are skipped
                    // without error.
                    if(!_imageFiles.TryGetValue(dv.DeviceIcon, out checkImage)) {
                        if(System.IO.File.Exists(directoryPath + "//" + dv.DeviceIcon)) {
                            _imageFiles.Add(dv.DeviceIcon, new ImageViewModel_t(directoryPath + "//" + dv.DeviceIcon, Enums.ImageType.Icon));
                        }
                    }
                }

                if(!string.IsNullOrEmpty(dv.DeviceSymbol)) {
                    if(!_imageFiles.TryGetValue(dv.DeviceSymbol, out checkImage)) {
                        if(System.IO.File.Exists(directoryPath + "//" + dv.DeviceSymbol)) {
                            _imageFiles.Add(dv.DeviceSymbol, new ImageViewModel_t(directoryPath + "//" + dv.DeviceSymbol, Enums.ImageType.Symbol));
                        }
                    }
                }
            }

            // Get all the communication symbols
            var conns = new System.Collections.Generic.List<SolvoTra.IOLink.IODD.Types.Connection_t>();
            // The PhysicalLayer cast throws InvalidCastException if the layer is not a
            // PhysicalLayer_t, and profile types other than these two add no connections.
            if(commNetworkProfile is SolvoTra.IOLink.IODD.Types.WirelessCommNetworkProfile_t wirelessProfile) {
                foreach(var conn in ((SolvoTra.IOLink.IODD.Types.PhysicalLayer_t)wirelessProfile.TransportLayers.PhysicalLayer).Connections) {
                    conns.Add(conn);
                }
            } else if(commNetworkProfile is SolvoTra.IOLink.IODD.Types.CommNetworkProfile_t cableProfile) {
                foreach(var conn in ((SolvoTra.IOLink.IODD.Types.PhysicalLayer_t)cableProfile.TransportLayers.PhysicalLayer).Connections) {
                    conns.Add(conn);
                }
            }

            foreach(var conn in conns) {
                if(!string.IsNullOrEmpty(conn.ConnectionSymbol)) {
                    if(!_imageFiles.TryGetValue(conn.ConnectionSymbol, out checkImage)) {
                        if(System.IO.File.Exists(directoryPath + "//" + conn.ConnectionSymbol)) {
                            _imageFiles.Add(conn.ConnectionSymbol, new ImageViewModel_t(directoryPath + "//" + conn.ConnectionSymbol, Enums.ImageType.CommunicationSymbol));
                        }
                    }
                }
            }

            _directoryPath = directoryPath;
        }
    }

    /// <summary>
    /// An Notification that is designed to just be IODD built as a notification
    /// </summary>
    [Serializable]
    public sealed class IoddBuiltNotification_t : GenericNotification_t {
        /// <summary>
        /// The constructor overwrites the initializer, so the kept value is the local time at the
        /// end of construction.
        /// </summary>
        public DateTime BuiltTime { get; set; } = DateTime.Now;

        public IoddBuiltNotification_t(string title, string description, string path) : base(title,description,path) {
            BuiltTime = DateTime.Now;
        }
    }
}
