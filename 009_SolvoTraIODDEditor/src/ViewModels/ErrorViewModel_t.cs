using System;
using System.Globalization;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IOLink.IODD.Helper;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// ViewModel primarily used in device title page for displaying errors
    /// </summary>
    [Serializable]
    public sealed class ErrorViewModel_t : ViewModelBase_t, IComparable
    {
        #region Member variables

        /// <summary>
        /// All code, name and description properties read and write this model directly. It must
        /// not be null.
        /// </summary>
        private ErrorType_t _errorType;
        private bool _isIncluded;

        #endregion //Member variables

        #region Properties

        /// <summary>
        /// Determine if error is included for generating all tasks medium report.
        /// This check is performed when the error is the same as in one of the tasks, however error description differs.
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
        /// Error code as byte
        /// </summary>
        public byte Code
        {
            get
            {
                return _errorType.Code;
            }
            set
            {
                _errorType.Code = value;
                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String as decimal or hexadecimal depending on the selected format</returns>
        public string ErrorCode
        {
            get
            {
                // The format setting is read on every get, e.g. code 10 shows as "10" or "0x0A". A
                // changed setting shows only after Update or a reread.
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Decimal)
                {
                    return _errorType.Code.ToString();
                }
                else
                {
                    return string.Format("0x{0}", _errorType.Code.ToString("X2"));
                }
            }
            set
            {
                // Only a lowercase "0x" prefix selects hex, so "0X0A" goes to the decimal parse
                // and is rejected. Values above 255 fail in both branches.
                if (value.StartsWith("0x")) // hex format
                {
                    byte error = 0;
                    if (byte.TryParse(value.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out error))
                    {
                        _errorType.Code = error;
                    }
                    else
                    {
                        // On failure the code keeps its previous value and no notification is
                        // raised. The exception goes to the caller of the setter.
                        throw new System.Exception("Invalid format, the value can not be converted to a 8bit unsigned integer. (Input format: 0xFF or 255)");
                    }
                }
                else // decimal format
                {
                    byte error = 0;
                    if (byte.TryParse(value, out error))
                    {
                        _errorType.Code = error;
                    }
                    else
                    {
                        throw new System.Exception("Invalid format, the value can not be converted to a 8bit unsigned integer. (Input format: 0xFF or 255)");
                    }
                }

                // Only ErrorCode is notified here. Code reflects the change on its next read.
                OnPropertyChanged("ErrorCode");
            }
        }

        private bool _autogenerateTextRefIds = true;

        /// <summary>
        /// Determine if autogeneration of ids for textrefs whose values are non-empty is used.
        /// </summary>
        public bool AutogenerateTextRefIds
        {
            get
            {
                return _autogenerateTextRefIds;
            }
            set
            {
                if (value != _autogenerateTextRefIds)
                {
                    _autogenerateTextRefIds = value;

                    OnPropertyChanged("AutogenerateTextRefIds");
                    // Both edit flags are derived from this flag, so they must be notified with
                    // it.
                    OnPropertyChanged("TextRefNameEditEnabled");
                    OnPropertyChanged("TextRefDescriptionEditEnabled");
                }
            }
        }

        /// <summary>
        /// Determine if the textref name is edited manually (inverted AutogenerateTextRefIds)
        /// </summary>
        public bool TextRefNameEditEnabled
        {
            get
            {
                return !AutogenerateTextRefIds;
            }
        }

        /// <summary>
        /// Determine if the textref description is edited manually (inverted AutogenerateTextRefIds)
        /// </summary>
        public bool TextRefDescriptionEditEnabled
        {
            get
            {
                // The description follows the same flag as the name.
                return TextRefNameEditEnabled;
            }
        }

        /// <summary>
        /// Additional error code as byte
        /// </summary>
        public byte AdditionalCode
        {
            get
            {
                return _errorType.AdditionalCode;
            }
            set
            {
                _errorType.AdditionalCode = value;
                OnPropertyChanged("AdditionalCode");
            }
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>String as decimal or hexadecimal depending on the selected format</returns>
        public string ErrorAdditionalCode
        {
            get
            {
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Decimal)
                {
                    return _errorType.AdditionalCode.ToString();
                }
                else
                {
                    return string.Format("0x{0}", _errorType.AdditionalCode.ToString("X2"));
                }
            }
            set
            {
                if (value.StartsWith("0x")) // hex format
                {
                    byte error = 0;
                    if (byte.TryParse(value.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out error))
                    {
                        _errorType.AdditionalCode = error;
                    }
                    else
                    {
                        throw new System.Exception("Invalid format, the value can not be converted to a 8bit unsigned integer. (Input format: 0xFF or 255)");
                    }
                }
                else // decimal format
                {
                    byte error = 0;
                    if (byte.TryParse(value, out error))
                    {
                        _errorType.AdditionalCode = error;
                    }
                    else
                    {
                        throw new System.Exception("Invalid format, the value can not be converted to a 8bit unsigned integer. (Input format: 0xFF or 255)");
                    }
                }

                OnPropertyChanged("ErrorAdditionalCode");
            }
        }

        /// <summary>
        /// Additional error to string for datagrid (no check when hex)
        /// </summary>
        /// <returns>String as decimal or hexadecimal depending on the selected format</returns>
        public string ErrorAdditionalCodeDataGrid
        {
            get
            {
                if (ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Decimal)
                {
                    return _errorType.AdditionalCode.ToString();
                }
                else
                {
                    return string.Format("0x{0}", _errorType.AdditionalCode.ToString("X2"));
                }
            }
            set
            {
                // Unlike ErrorAdditionalCode, bad input is ignored instead of throwing. The
                // notification still fires, so the grid rereads the unchanged value.
                if (value.StartsWith("0x")) // hex format
                {
                    byte error = 0;
                    if (byte.TryParse(value.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out error))
                    {
                        _errorType.AdditionalCode = error;
                    }
                }
                else // decimal format
                {
                    byte error = 0;
                    if (byte.TryParse(value, out error))
                    {
                        _errorType.AdditionalCode = error;
                    }
                }

                OnPropertyChanged("ErrorAdditionalCodeDataGrid");
            }
        }

        /// <summary>
        /// Error name
        /// </summary>
        public string Name
        {
            get
            {
                // The model's Name must not be null. Only Description is handled as optional.
                return _errorType.Name.Value;
            }
            set
            {
                _errorType.Name.Value = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Error description
        /// </summary>
        public string Description
        {
            get
            {
                if (_errorType.Description == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _errorType.Description.Value;
                }
            }
            set
            {
                // Null or empty input removes the description instead of storing empty text. The
                // getter then returns an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    _errorType.Description = null;
                }
                else
                {
                    if (_errorType.Description == null)
                    {
                        _errorType.Description = new TextRef_t(value);
                    }
                    else
                    {
                        _errorType.Description.Value = value;
                    }
                }

                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Read only access to the error type object
        /// </summary>
        public ErrorType_t ErrorType
        {
            get
            {
                return _errorType;
            }
        }
        #endregion //Properties

        #region Update/Reset the viewmodel

        /// <summary>
        /// Update the binding.
        /// Needed for updating the binding after the external model has been changed (e.g. RefreshEditor)
        /// </summary>
        public override void Update()
        {
            OnPropertyChanged("IsIncluded");
            OnPropertyChanged("Code");
            OnPropertyChanged("ErrorCode");
            OnPropertyChanged("AdditionalCode");
            OnPropertyChanged("ErrorAdditionalCode");
            OnPropertyChanged("Name");
            OnPropertyChanged("Description");
            OnPropertyChanged("ErrorType");
        }

        #endregion //Update/Reset the viewmodel

        #region Object overrides

        /// <summary>
        /// Equals overried for case when code is readonly
        /// </summary>
        /// <param name="obj">Object to test for equality</param>
        /// <returns>Flag wether object is equal or not</returns>
        public override bool Equals(object obj)
        {
            if ((obj == null) || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                ErrorViewModel_t other = (ErrorViewModel_t)obj;
                // Equality uses AdditionalCode alone, so errors with different Code values but the
                // same additional code are equal. CompareTo sorts by the same field.
                return other.AdditionalCode == this.AdditionalCode;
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

        /// <summary>
        /// Compare this object with another (probably this type's) object
        /// </summary>
        /// <param name="obj">The otehr object</param>
        /// <returns>0 oif both are equal; -1 or 1 in other cases</returns>
        public int CompareTo(object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType()))
            {
                // Null or another type sorts as -1, i.e. this object is placed first.
                return -1;
            }

            ErrorViewModel_t other = (ErrorViewModel_t)obj;

            return this.AdditionalCode.CompareTo(other.AdditionalCode);
        }
        #endregion //Object overrides

        /// <summary>
        /// Autogenerate textref ids if enabled
        /// </summary>
        public void AutogenerateIdsIfNeeded()
        {
            if (AutogenerateTextRefIds)
            {
                string textRefNamePrefix = ApplicationSettings_t.GetInstance().UserSettings.TextRefNamePrefix;
                string textRefDescriptionPrefix = ApplicationSettings_t.GetInstance().UserSettings.TextRefDescriptionPrefix;

                // A non-blank value sets the id to the prefix plus the raw value, e.g. prefix
                // "TN_" and value "Overload" give "TN_Overload". With a blank value, an existing
                // id is kept.
                if (!string.IsNullOrWhiteSpace(this.ErrorType.Name.Value))
                {
                    this.ErrorType.Name.TextId = textRefNamePrefix + this.ErrorType.Name.Value;
                }
                else if (string.IsNullOrWhiteSpace(this.ErrorType.Name.TextId))
                {
                    // A unique "T_" id is created only when both the value and the id are blank.
                    this.ErrorType.Name.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                }

                // The description is optional. When it is null, no id is generated for it.
                if (this.ErrorType.Description != null)
                {
                    if (!string.IsNullOrWhiteSpace(this.ErrorType.Description.Value))
                    {
                        this.ErrorType.Description.TextId = textRefDescriptionPrefix + this.ErrorType.Description.Value;
                    }
                    else if (string.IsNullOrWhiteSpace(this.ErrorType.Description.TextId))
                    {
                        this.ErrorType.Description.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                    }
                }

                // Notify ErrorType so that bindings reread the changed text ids.
                OnPropertyChanged("ErrorType");
            }
        }

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorObject">ErrorType object</param>
        public ErrorViewModel_t(ErrorType_t errorObject)
        {
            // The error object must not be null, because almost every property dereferences it.
            _errorType = errorObject;
        }

        #endregion //Constructors
    }
}
