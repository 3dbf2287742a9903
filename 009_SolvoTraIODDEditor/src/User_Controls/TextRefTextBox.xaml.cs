/*
 * Edits the value of a TextRef_t, a text id paired with a value, through a private view model
 * bound as DataContext. Callers load a reference with SetTextRef, which also updates the shared
 * TextRefCounter, or with InitializeDataContext, which does not, and read it back through TextRef.
 * IsNullable chooses which of two text boxes is used and lets an empty value stand for no
 * reference. When the value changes on losing focus and its id is shared, this reference gets a
 * new id and TextIdAndValueChanged is raised; otherwise TextValueChanged is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.User_Controls
{
    /// <summary>
    /// Interaktionslogik für TextRefTextBox.xaml
    /// </summary>
    public partial class TextRefTextBox : UserControl
    {
        /// <summary>
        /// Wraps one TextRef_t for binding; the TextValue setter writes straight into the wrapped
        /// object and raises PropertyChanged, so edits made in the box change the caller's
        /// instance.
        /// </summary>
        private sealed class TextRefViewModel_t : ViewModelBase_t
        {
            #region ======> Private Fields <==============================================================================================

            private TextRef_t _textRef;
            private bool _isNullable;
            #endregion

            #region ======> Public Properties <==========================================================================================
            public string TextValue

            {
                get { return _textRef.Value; }
                set
                {
                    _textRef.Value = value;
                    OnPropertyChanged("TextValue");
                }
            }
            public TextRef_t TextRef
            {
                get { return _textRef; }
            }

            public string TextId
            {
                get
                {
                    if (_textRef == null)
                    {
                        return String.Empty;
                    }
                    return _textRef.TextId;
                }
            }

            public bool IsNullable
            {
                get
                {
                    return _isNullable;
                }
                set
                {
                    if (_isNullable != value)
                    {
                        _isNullable = value;
                        OnPropertyChanged("IsNullable");
                    }
                }
            }

            /// <summary>
            /// False only for a nullable box with an empty value; a non-nullable box reports true
            /// even when its value is empty.
            /// </summary>
            public bool HasValue
            {
                get
                {
                    if (IsNullable && String.IsNullOrEmpty(TextValue))
                    {
                        return false;
                    }

                    return true;
                }
            }

            #endregion ======> Public Properties <=======================================================================================
            #region ======> Public methods <==============================================================================================

            /// <summary>
            /// Gives the wrapped reference a new id with prefix "T_" from Utility.CreateUniqueId,
            /// and does nothing when no reference is wrapped.
            /// </summary>
            public void CreateNewTextId()
            {
                if (_textRef != null)
                {
                    _textRef.TextId = SolvoTra.IOLink.IODD.Helper.Utility.CreateUniqueId("T_");
                }
            }

            #endregion ======> Public methods <========================================================================================================
            #region ======> Constructors <================================================================================================
            public TextRefViewModel_t()
            {
                _textRef = new TextRef_t();
            }

            public TextRefViewModel_t(String value)
            {
                _textRef = new TextRef_t(value);
            }
            /// <summary>
            /// Keeps the given instance rather than a copy; it may be null, in which case TextId
            /// returns an empty string.
            /// </summary>
            public TextRefViewModel_t(TextRef_t textRef)
            {
                _textRef = textRef;
            }

            #endregion ======> Constructors <==========================================================================================
        }

        /// <summary>
        /// Kept here as well as in the view model, so that view models created later by SetTextRef
        /// or InitializeDataContext receive the same setting.
        /// </summary>
        private bool _isNullable = false;
        private TextRefViewModel_t _textRefViewModel = new TextRefViewModel_t();
        private String _oldValue = String.Empty;
        private String _newValue = String.Empty;
        public event EventHandler<EventArgs> TextValueChanged;
        public event EventHandler TextIdAndValueChanged;

        #region ======> Public Properties <===============================================================================================
        public TextRef_t TextRef
        {
            get
            {
                // An empty value in a nullable box is reported as no reference. Example: with
                // IsNullable true and value "" this returns null, while with IsNullable false and
                // value "" it returns the wrapped object.
                if (IsNullable && String.IsNullOrEmpty(this._textRefViewModel.TextValue))
                {
                    return null;
                }
                return this._textRefViewModel.TextRef;
            }
        }

        public bool IsNullable
        {
            get
            {
                return this._isNullable;
            }
            set
            {
                // Also pushed into the current view model, so its IsNullable and HasValue change
                // at once.
                this._isNullable = value;
                this._textRefViewModel.IsNullable = value;
            }
        }

        public bool HasValue
        {
            get
            {
                // Stricter than the view model's HasValue, because it needs a non-empty value
                // whatever IsNullable is.
                return (this._textRefViewModel.TextRef != null) && !String.IsNullOrEmpty(this._textRefViewModel.TextRef.Value);
            }
        }

        #endregion ======> Public Properties <============================================================================================
        #region ======> Constructors <====================================================================================================

        public TextRefTextBox()
        {
            InitializeComponent();
            this.DataContext = _textRefViewModel;
        }

        static TextRefTextBox()
        {
        }

        #endregion ======> Constructors <=================================================================================================
        #region ======> Public Methods <==================================================================================================

        /// <summary>
        /// Rejects null unless IsNullable is set. When the new reference equals the one TextRef
        /// currently returns, nothing happens and the counters stay unchanged. A nullable box with
        /// an empty value reports null, so it is always replaced.
        /// </summary>
        public void SetTextRef(TextRef_t textRef)
        {
            if (this.IsNullable == false && textRef == null)
            {
                throw new ArgumentNullException("textRef");
            }
            if ((this.TextRef == null) || (textRef == null) || (this.TextRef.Equals(textRef) == false))
            {
                // The old id's count is lowered only while that id is shared by several
                // references.
                if (this._textRefViewModel.TextRef != null && Classes.TextRefCounter.HasMultiReference(_textRefViewModel.TextRef.TextId))
                {
                    Classes.TextRefCounter.DecreaseCounter(this._textRefViewModel.TextRef.TextId);
                }
                // A null reference is bound as an empty TextRef_t so the text boxes still have a
                // target, and it is not counted.
                this._textRefViewModel = new TextRefViewModel_t(textRef ?? new TextRef_t());
                this._textRefViewModel.IsNullable = this.IsNullable;

                if (textRef != null)
                {
                    Classes.TextRefCounter.IncreaseCounter(textRef.TextId);
                }
                this.DataContext = _textRefViewModel;
            }
        }

        /// <summary>
        /// Like SetTextRef, but it always rebinds, even for an equal reference, and leaves
        /// TextRefCounter unchanged.
        /// </summary>
        public void InitializeDataContext(TextRef_t textRef)
        {
            if (this.IsNullable == false && textRef == null)
            {
                throw new ArgumentNullException("textRef");
            }
            this._textRefViewModel = new TextRefViewModel_t(textRef ?? new TextRef_t());
            this._textRefViewModel.IsNullable = this.IsNullable;
            this.DataContext = _textRefViewModel;
        }

        /// <summary>
        /// WPF does not report a change when DataContext is set to the object it already holds, so
        /// clearing it first makes every binding read the view model again.
        /// </summary>
        public void UpdateBinding()
        {
            this.DataContext = null;
            this.DataContext = _textRefViewModel;
        }
        #endregion ======> Public Methods <==================================================================================================
        #region ======> Event Handler <======================================================================================================
        /// <summary>
        /// Nullable and non-nullable modes edit through different boxes, TextBoxValue and
        /// TextBoxValueValidation, and the text is read from the one in use.
        /// </summary>
        private void TextBoxValue_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.IsNullable == true)
            {
                this._oldValue = this.TextBoxValue.Text;
            }
            else
            {
                this._oldValue = this.TextBoxValueValidation.Text;
            }
        }

        private void TextBoxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.IsNullable == true)
            {
                this._newValue = this.TextBoxValue.Text;
            }
            else
            {
                this._newValue = this.TextBoxValueValidation.Text;
            }
            // Nothing is raised if the value is unchanged or no reference is wrapped.
            if ((this._oldValue.Equals(this._newValue) == false)
              && (this._textRefViewModel.TextRef != null))
            {
                // If the id is shared, its count is lowered, this reference gets a new id and only
                // TextIdAndValueChanged is raised; an unshared id keeps its id and only
                // TextValueChanged is raised.
                if (Classes.TextRefCounter.HasMultiReference(this._textRefViewModel.TextRef.TextId))
                {
                    Classes.TextRefCounter.DecreaseCounter(this._textRefViewModel.TextRef.TextId);
                    this._textRefViewModel.CreateNewTextId();
                    this.TextIdAndValueChanged?.Invoke(sender, e);
                    return;
                }
                this.TextValueChanged?.Invoke(sender, e);
            }
        }
        #endregion ======> Event Handler <============================================================================================

    }
}
