/*
 * Wraps one DeviceVariant_t model for binding: text properties write straight through to the
 * model, while icon and symbol are held as separate ImageViewModel_t objects. Those images reach
 * the model only when DeviceVariantModel is read, because that getter copies their file names
 * back. Images are looked up from an optional ImageDatabase at construction, or created lazily
 * when an Image is assigned. Update re-raises change notifications for every bound property after
 * outside code has altered the model.
 */
using System;
using System.Drawing;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// ViewModel for device variant.
    /// Take not that device variants are not based on InsertableViewModelBase_t because the job of
    /// inserting is done within its model by the device identity.
    /// </summary>
    [Serializable] // Needed for deep copy of object
    public sealed class DeviceVariantViewModel_t : ViewModelBase_t
    {
        #region Member variables

        /// <summary>
        /// Model that all text properties read and write directly; it is never replaced after
        /// construction.
        /// </summary>
        private readonly DeviceVariant_t _deviceVariant;
        /// <summary>
        /// Null when the variant had no icon name or no image database was given; the Variant*
        /// properties treat null as "no image".
        /// </summary>
        private ImageViewModel_t _icon;
        private ImageViewModel_t _symbol;
        private bool _isIncluded;

        #endregion //Member variables

        #region Properties

        /// <summary>
        /// Device variant model (readonly)
        /// </summary>
        public DeviceVariant_t DeviceVariantModel
        {
            // The getter also writes: it stores the current icon and symbol file names into the
            // model, or null when absent. For example, an icon whose FileName is "a.png" sets
            // DeviceIcon to "a.png", and a missing symbol sets DeviceSymbol to null, so callers
            // must read this property to get a model that is in step with the images.
            get
            {
                if (IconExists)
                {
                    _deviceVariant.DeviceIcon = Icon.FileName;
                }
                else
                {
                    _deviceVariant.DeviceIcon = null;
                }

                if (SymbolExists)
                {
                    _deviceVariant.DeviceSymbol = Symbol.FileName;
                }
                else
                {
                    _deviceVariant.DeviceSymbol = null;
                }


                return _deviceVariant;
            }
        }

        /// <summary>
        /// Device variant product id
        /// </summary>
        public string ProductId
        {
            get
            {
                return _deviceVariant.ProductId;
            }
            set
            {
                _deviceVariant.ProductId = value;
                OnPropertyChanged("ProductId");
            }
        }

        /// <summary>
        /// Device variant name
        /// </summary>
        public string Name
        {
            get
            {
                // Assumes the model's Name text reference is non-null; Description below relies on
                // the same rule.
                return _deviceVariant.Name.Value;
            }
            set
            {
                _deviceVariant.Name.Value = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Device variant description
        /// </summary>
        public string Description
        {
            get
            {
                return _deviceVariant.Description.Value;
            }
            set
            {
                _deviceVariant.Description.Value = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Device variant Icon file name
        /// </summary>
        public string VariantIconName
        {
            // Returns an empty string rather than null when no icon view model exists, so bindings
            // always receive text.
            get
            {
                if (_icon == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _icon.FileName;
                }
            }
            set
            {
                // With no icon view model the new name is dropped and no notification is raised;
                // assigning VariantIcon first creates one.
                if (_icon != null)
                {
                    _icon.FileName = value;
                    OnPropertyChanged("VariantIconName");
                }
            }
        }

        /// <summary>
        /// Device variant Symbol file name
        /// </summary>
        public string VariantSymbolName
        {
            get
            {
                if (_symbol == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _symbol.FileName;
                }
            }
            set
            {
                if (_symbol != null)
                {
                    _symbol.FileName = value;
                    OnPropertyChanged("VariantSymbolName");
                }
            }
        }

        /// <summary>
        /// Device variant icon
        /// </summary>
        public ImageViewModel_t Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                // Raises notifications for the dependent image, name and existence properties
                // because the view model behind all of them has changed.
                OnPropertyChanged("VariantIcon");
                OnPropertyChanged("VariantIconName");
                OnPropertyChanged("IconExists");
            }
        }

        /// <summary>
        /// Device variant symbol
        /// </summary>
        public ImageViewModel_t Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value;
                OnPropertyChanged("VariantSymbol");
                OnPropertyChanged("VariantSymbolName");
                OnPropertyChanged("SymbolExists");
            }
        }

        /// <summary>
        /// Device variant icon
        /// </summary>
        public Image VariantIcon
        {
            get
            {
                if (_icon == null)
                {
                    return null;
                }
                else
                {
                    return _icon.ImageFile;
                }
            }
            set
            {
                // Creates the icon view model on first assignment, so setting an image is enough
                // to make IconExists true even when the assigned Image is null.
                if (_icon == null)
                {
                    _icon = new ImageViewModel_t(ImageType.Icon);
                }

                _icon.ImageFile = value;
                OnPropertyChanged("VariantIcon");
                OnPropertyChanged("IconExists");
            }
        }

        /// <summary>
        /// Device variant symbol
        /// </summary>
        public Image VariantSymbol
        {
            get
            {
                if (_symbol == null)
                {
                    return null;
                }
                else
                {
                    return _symbol.ImageFile;
                }
            }
            set
            {
                if (_symbol == null)
                {
                    _symbol = new ImageViewModel_t(ImageType.Symbol);
                }

                _symbol.ImageFile = value;
                OnPropertyChanged("VariantSymbol");
                OnPropertyChanged("SymbolExists");
            }
        }

        /// <summary>
        /// Determine if device variant is included for generating all device variants measurement report
        /// </summary>
        public bool IsIncluded
        {
            get
            {
                return _isIncluded;
            }
            set
            {
                _isIncluded = value;
                OnPropertyChanged("IsIncluded");
            }
        }

        /// <summary>
        /// Determine if icon exists
        /// </summary>
        public bool IconExists
        {
            get
            {
                // VariantIcon is non-null only when Icon is non-null, so the result equals Icon !=
                // null; an icon view model without an image still counts as existing.
                if (Icon != null || VariantIcon != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Determine if symbol exists
        /// </summary>
        public bool SymbolExists
        {
            get
            {
                if (Symbol != null || VariantSymbol != null)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion //Properties

        #region Object overrides

        /// <summary>
        /// Equals overried for case when product id is readonly
        /// </summary>
        /// <param name="obj">Object to test for equality</param>
        /// <returns>Flag wether object is equal or not</returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a null or any other type never compares
            // equal.
            if ((obj == null) || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                DeviceVariantViewModel_t other = (DeviceVariantViewModel_t)obj;
                // Two variants are equal when their product ids match, regardless of name,
                // description or images.
                return other.ProductId == this.ProductId;
            }
        }

        /// <summary>
        /// Hash code
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion //Object overrides

        #region Update/Reset the viewmodel

        /// <summary>
        /// Update the binding.
        /// Needed for updating the binding after the external model has been changed (e.g. RefreshEditor)
        /// </summary>
        public override void Update()
        {
            // Covers every bound property, including the derived ones, so the view re-reads all of
            // them after the model changes elsewhere.
            OnPropertyChanged("ProductId");
            OnPropertyChanged("Name");
            OnPropertyChanged("Description");
            OnPropertyChanged("VariantIconName");
            OnPropertyChanged("VariantSymbolName");
            OnPropertyChanged("Icon");
            OnPropertyChanged("Symbol");
            OnPropertyChanged("VariantIcon");
            OnPropertyChanged("VariantSymbol");
            OnPropertyChanged("IsIncluded");
            OnPropertyChanged("IconExists");
            OnPropertyChanged("SymbolExists");
        }

        #endregion //Update/Reset the viewmodel

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceVariant">Model object of the given variant</param>
        public DeviceVariantViewModel_t(DeviceVariant_t deviceVariant, ImageDatabase imageDatabase = null)
        {
            // A null model yields a new empty variant with empty icon and symbol view models,
            // which makes IconExists and SymbolExists true from the start.
            if (deviceVariant == null)
            {
                _deviceVariant = new DeviceVariant_t();
                _icon = new ImageViewModel_t(ImageType.Icon);
                _symbol = new ImageViewModel_t(ImageType.Symbol);
                return;
            }

            _deviceVariant = deviceVariant;
            // Without an image database both images stay null, so a later read of
            // DeviceVariantModel writes null icon and symbol names into the model.
            if (imageDatabase != null)
            {
                if (!string.IsNullOrEmpty(_deviceVariant.DeviceIcon))
                {
                    _icon = imageDatabase.GetImage(_deviceVariant.DeviceIcon);
                }

                if (!string.IsNullOrEmpty(_deviceVariant.DeviceSymbol))
                {
                    _symbol = imageDatabase.GetImage(_deviceVariant.DeviceSymbol);
                }
            }
        }

        #endregion //Constructors
    }
}
