/*
 * Gathers a list of images of one kind and sets the display limits for that kind. Each constructor
 * fills the list directly: from a given list, from the distinct Icon or Symbol images of device
 * variants, or from stock connector pictures on disk followed by the distinct symbols of
 * connections. It then derives MaxLength and ImageStretch from the image type. Duplicates are
 * found through ImageViewModel_t.Equals, which compares image Ids. Because the constructors write
 * the fields directly, no change notifications are raised during construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    [SuppressMessage("Microsoft.Portability", "CA1905:WidenLiteralStringsFromString")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
    public sealed class ImageManagerViewModel_t : ViewModelBase_t
    {
        private ImageType _imageType;

        /// <summary>
        /// Gets/Sets the ImageType.
        /// </summary>
        public ImageType ImageType
        {
            get => _imageType;
            // Changing the type later does not rerun InitializeImageMaximumDimensions, so
            // MaxLength and ImageStretch keep the values derived at construction.
            set
            {
                _imageType = value;
                OnPropertyChanged(nameof(ImageType));
            }
        }

        private List<ImageViewModel_t> _imageList = new List<ImageViewModel_t>();

        /// <summary>
        /// Gets/Sets the list of images.
        /// </summary>
        public List<ImageViewModel_t> ImageList
        {
            get => _imageList;
            set
            {
                _imageList = value;
                OnPropertyChanged(nameof(ImageList));
            }
        }

        private Stretch _stretch;

        /// <summary>
        /// Gets/Sets the stretch mode of the images.
        /// </summary>
        public Stretch ImageStretch
        {
            get => _stretch;
            set
            {
                _stretch = value;
                OnPropertyChanged(nameof(ImageStretch));
            }
        }

        private int _maxLength = 48;

        /// <summary>
        /// Gets/Sets the maximum image length.
        /// </summary>
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                _maxLength = value;
                OnPropertyChanged(nameof(MaxLength));
            }
        }

        /// <summary>
        /// Takes each variant's Icon or Symbol, as chosen by imageType, skipping nulls and Ids
        /// already added; any other image type yields an empty list.
        /// </summary>
        private List<ImageViewModel_t> SetImagesFromVariantCollection(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, ImageType imageType)
        {
            List<ImageViewModel_t> IList = new List<ImageViewModel_t>();

            foreach (DeviceVariantViewModel_t variant in deviceVariantCollection)
            {
                if (imageType == ImageType.Icon)
                {
                    if ((variant.Icon != null) && (!IList.Exists(x => x.Equals(variant.Icon))))
                    {
                        IList.Add(variant.Icon);
                    }
                }
                else if (imageType == ImageType.Symbol)
                {
                    if ((!IList.Exists(x => x.Equals(variant.Symbol))) && (variant.Symbol != null))
                    {
                        IList.Add(variant.Symbol);
                    }
                }
            }

            return IList;
        }

        /// <summary>
        /// Collects connection symbols, skipping nulls and keeping only the first image with each
        /// Id, in collection order.
        /// </summary>
        private List<ImageViewModel_t> SetImagesFromConnectionCollection(ObservableCollection<ConnectionViewModel_t> connectionCollection)
        {
            List<ImageViewModel_t> IList = new List<ImageViewModel_t>();

            foreach (ConnectionViewModel_t connection in connectionCollection)
            {
                if ((connection.Symbol != null) && (!IList.Exists(x => x.Equals(connection.Symbol))))
                {
                    IList.Add(connection.Symbol);
                }
            }

            return IList;
        }

        /// <summary>
        /// Icons are limited to 48 and both symbol kinds to 160, all unstretched; other types, such
        /// as Logo, keep the current values, which start at 48.
        /// </summary>
        private void InitializeImageMaximumDimensions()
        {
            switch (this.ImageType)
            {
                case ImageType.Icon:
                    MaxLength = 48;
                    ImageStretch = Stretch.None;
                    break;
                case ImageType.Symbol:
                    MaxLength = 160;
                    ImageStretch = Stretch.None;
                    break;
                case ImageType.CommunicationSymbol:
                    MaxLength = 160;
                    ImageStretch = Stretch.None;
                    break;
                default:
                    break;
            }
        }

        public ImageManagerViewModel_t()
        {
            _imageList = new List<ImageViewModel_t>();

            _imageType = ImageType.CommunicationSymbol;

            InitializeImageMaximumDimensions();
        }

        public ImageManagerViewModel_t(List<ImageViewModel_t> imageList, ImageType imageType)
        {
            // A null list is replaced by an empty one; otherwise the caller's list object itself
            // is kept, so later changes to it show up here.
            if (imageList == null)
            {
                imageList = new List<ImageViewModel_t>();
            }

            _imageList = imageList;

            _imageType = imageType;

            InitializeImageMaximumDimensions();
        }

        public ImageManagerViewModel_t(ObservableCollection<DeviceVariantViewModel_t> deviceVariantCollection, ImageType imageType)
        {
            // Unlike the list constructor, this one throws on a null collection instead of
            // substituting an empty one.
            if (deviceVariantCollection == null)
            {
                throw new ArgumentNullException(nameof(deviceVariantCollection));
            }

            _imageList = SetImagesFromVariantCollection(deviceVariantCollection, imageType);

            _imageType = imageType;

            InitializeImageMaximumDimensions();
        }

        public ImageManagerViewModel_t(ObservableCollection<ConnectionViewModel_t> connectionCollection)
        {
            if (connectionCollection == null)
            {
                throw new ArgumentNullException(nameof(connectionCollection));
            }

            _imageList = new List<ImageViewModel_t>();

            // Stock connector pictures live in a fixed folder under the user's local application
            // data folder. Each file that exists is added, in this order, before any symbol taken
            // from the connections.
            string connectionFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoTra", "IODD Studio", "Images");
            string imagePath2 = Path.Combine(connectionFolder, "m5.png");
            string imagePath3 = Path.Combine(connectionFolder, "m8.png");
            string imagePath4 = Path.Combine(connectionFolder, "m12-4.png");
            string imagePath5 = Path.Combine(connectionFolder, "m12-5.png");

            if (File.Exists(imagePath2))
            {
                _imageList.Add(new ImageViewModel_t(imagePath2, ImageType.CommunicationSymbol));
            }

            if (File.Exists(imagePath3))
            {
                _imageList.Add(new ImageViewModel_t(imagePath3, ImageType.CommunicationSymbol));
            }

            if (File.Exists(imagePath4))
            {
                _imageList.Add(new ImageViewModel_t(imagePath4, ImageType.CommunicationSymbol));
            }

            if (File.Exists(imagePath5))
            {
                _imageList.Add(new ImageViewModel_t(imagePath5, ImageType.CommunicationSymbol));
            }

            // This appends without checking against the stock images already in the list;
            // duplicates are only removed among the connection symbols themselves.
            _imageList.AddRange(SetImagesFromConnectionCollection(connectionCollection));

            _imageType = ImageType.CommunicationSymbol;

            InitializeImageMaximumDimensions();
        }
    }
}
