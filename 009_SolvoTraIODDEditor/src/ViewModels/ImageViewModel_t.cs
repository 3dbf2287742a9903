/*
 * Wraps one image together with its base file name and kind, and derives the stored file name from
 * them. Loading from a path strips the kind's suffix from the name, and FullFileName adds that
 * suffix back with a .png extension. Identity rests only on ImageId, generated once per instance
 * at construction: Equals and GetHashCode compare it, and image lists use it to find duplicates.
 * IsValid requires both image data and a non-empty name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "View")]
    public sealed class ImageViewModel_t : ViewModelBase_t
    {
        private Image _imageFile;

        /// <summary>
        /// Gets/sets the Image Data of the imageentry
        /// </summary>
        public Image ImageFile
        {
            get => this._imageFile;
            set
            {
                _imageFile = value;
                OnPropertyChanged(nameof(ImageFile));
            }
        }

        private string _fileName;

        /// <summary>
        /// Gets/Sets the name of the image file. If the length is greater than 255, then an exception is thrown.
        /// </summary>
        public string FileName
        {
            get
            {
                return this._fileName;

            }
            // Null is accepted; a name of 256 or more characters throws before anything is stored.
            set
            {
                if ((value != null) && (value.Length > 255))
                {
                    throw new ArgumentOutOfRangeException(nameof(FileName), "File name length must be less than 255 character.");
                }

                _fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        /// <summary>
        /// Example: the base name "sensor" gives "sensor-icon.png" for an icon and
        /// "sensor-con-pic.png" for a communication symbol; types without a case return the base
        /// name unchanged.
        /// </summary>
        public string FullFileName
        {
            get
            {
                switch (_imageType)
                {
                    case ImageType.Logo:
                        return string.Format("{0}-logo.png", _fileName);
                    case ImageType.Icon:
                        return string.Format("{0}-icon.png", _fileName);

                    case ImageType.CommunicationSymbol:
                        return string.Format("{0}-con-pic.png", _fileName);

                    case ImageType.Symbol:
                        return string.Format("{0}-pic.png", _fileName);
                    default:
                        return _fileName;
                }
            }
        }

        private string _imageId;
        /// <summary>
        /// The setter raises no PropertyChanged. Changing the Id also changes Equals and
        /// GetHashCode, so it must stay fixed while the object is in a hashed collection.
        /// </summary>
        public string ImageId { get => _imageId; set => _imageId = value; }


        /// <summary>
        /// Gets/Sets the type of Image
        /// </summary>
        private readonly ImageType _imageType;

        /// <summary>
        /// Checks if both image and filename are present.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public bool IsValid()
        {
            return ImageFile != null && !String.IsNullOrEmpty(FileName);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact type, then compares only the Ids; image data and name play no
            // part.
            if (obj == null || obj.GetType() != typeof(ImageViewModel_t))
            {
                return false;
            }
            return ((ImageViewModel_t)obj).ImageId == this.ImageId;
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, consistent with Equals, under which two null Ids count as
            // equal.
            return this.ImageId?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="imageType"></param>
        public ImageViewModel_t(ImageType imageType)
        {
            // Every constructor chains here, so every instance gets a generated Id with the prefix
            // "T_".
            _imageType = imageType;
            this._imageId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
        }

        /// <summary>
        /// alternative constructor
        /// </summary>
        /// <param name="img"></param>
        /// <param name="fileName"></param>
        /// <param name="imageType"></param>
        public ImageViewModel_t(Image img, string fileName, ImageType imageType) : this(imageType)
        {
            this.ImageFile = img;
            this.FileName = fileName;
        }

        /// <summary>
        /// alternative constructor
        /// </summary>
        /// <param name="imagePath"></param>
        /// <param name="imageType"></param>
        public ImageViewModel_t(string imagePath, ImageType imageType) : this(imageType)
        {
            // A missing file throws, but a file that exists and fails to load leaves ImageFile
            // null, which makes IsValid return false.
            if (!File.Exists(imagePath))
            {
                throw new FileNotFoundException(imagePath);
            }

            try
            {
                this.ImageFile = Classes.Utility.OpenImage(imagePath);
            }
            catch
            {
                this.ImageFile = null;
            }

            // The length check in FileName applies to the name before the suffix is removed.
            // Replace removes every occurrence of the suffix, not only a trailing one; for
            // example, "sensor-con-pic.png" loaded as a communication symbol becomes "sensor".
            this.FileName = Path.GetFileNameWithoutExtension(imagePath);
            if (imageType == ImageType.Icon)
            {
                this.FileName = this.FileName.Replace("-icon", string.Empty);
            }
            else if (imageType == ImageType.Symbol)
            {
                this.FileName = this.FileName.Replace("-pic", string.Empty);
            }
            else if (imageType == ImageType.CommunicationSymbol)
            {
                this.FileName = this.FileName.Replace("-con-pic", string.Empty);
            }
            else if (imageType == ImageType.Logo)
            {
                this.FileName = this.FileName.Replace("-logo", string.Empty);
            }
        }

    }
}
