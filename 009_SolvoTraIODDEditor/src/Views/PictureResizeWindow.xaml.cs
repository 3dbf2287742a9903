/*
 * A modal dialog for picking a new picture size. Its width and height text boxes bind to a private
 * view model that is set as the DataContext. Each setter checks its bounds and then writes the
 * value to both dimensions, so the size stays square. Save closes with DialogResult true only when
 * both text-box bindings pass Classes.Utility.IsBindingValid. After that, the caller reads
 * NewSize.
 */
namespace SolvoTra.IODD_Editor.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Drawing;


    /// <summary>
    /// Interaktionslogik für PictureResizeWindow.xaml
    /// </summary>
    public partial class PictureResizeWindow : Window
    {
        /// <summary>
        /// View model for the dialog. Both fields always hold the last accepted value, starting
        /// from the minimums.
        /// </summary>
        [System.Serializable]
        private class WindowViewModel_t : ViewModels.ViewModelBase_t
        {
            private int _height;
            private int _width;

            public System.Drawing.Size Size
            {
                get
                {
                    return new System.Drawing.Size(Width, Height);
                }
            }

            public int MinWidth { get; }

            public int MaxWidth { get; }

            public int MinHeight { get; }

            public int MaxHeight { get; }

            /// <summary>
            /// Shows the allowed range, for example "[160..320]" with the default bounds.
            /// </summary>
            public string MinMaxWidthString
            {
                get
                {
                    return $"[{MinWidth.ToString()}..{MaxWidth.ToString()}]";
                }
            }

            public string MinMaxHeightString
            {
                get
                {
                    return $"[{MinHeight.ToString()}..{MaxHeight.ToString()}]";
                }
            }

            public int Height
            {
                get
                {
                    return _height;
                }
                set
                {
                    // A value outside the bounds throws before any field changes, so the previous
                    // size is kept.
                    if (value < MinHeight || value > MaxHeight)
                    {
                        throw new Exception($"The value must be between {MinHeight.ToString()}..{MaxHeight.ToString()}.");
                    }

                    // Width is set along with height, so entering 200 here gives a size of 200 x
                    // 200.
                    _height = value;
                    _width = value;

                    // Both names are raised so the other text box shows the mirrored value.
                    OnPropertyChanged(nameof(Width));
                    OnPropertyChanged(nameof(Height));
                }
            }

            public int Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    if (value < MinWidth || value > MaxWidth)
                    {
                        throw new Exception($"The value must be between {MinWidth.ToString()}..{MaxWidth.ToString()}.");
                    }

                    // Height is set along with width, the same as in the Height setter.
                    _height = value;
                    _width = value;

                    OnPropertyChanged(nameof(Width));
                    OnPropertyChanged(nameof(Height));
                }
            }

            public WindowViewModel_t(int minWidth, int maxWidth, int minHeight, int maxHeight )
            {
                // The initial size uses the minimums, for example 160 x 160 with the default
                // bounds.
                _width = minWidth;
                _height = minHeight;
                MinWidth = minWidth;
                MaxWidth = maxWidth;
                MinHeight = minHeight;
                MaxHeight = maxHeight;
            }
        }

        private WindowViewModel_t _viewModel;


        /// <summary>
        /// Built from the view model's current width and height, so it still holds the last
        /// accepted values even after Cancel.
        /// </summary>
        public System.Drawing.Size NewSize
        {
            get
            {
                return _viewModel.Size;
            }
        }

        
        public PictureResizeWindow(int minWidth = 160, int maxWidth = 320, int minHeight = 160, int maxHeight = 320 )
        {
            InitializeComponent();

            _viewModel = new WindowViewModel_t(minWidth, maxWidth, minHeight, maxHeight);

            // The DataContext must be set after InitializeComponent so the XAML bindings resolve
            // against the view model.
            this.DataContext = _viewModel;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // If either binding is invalid, a message is shown and the dialog stays open without
            // setting DialogResult.
            if(!Classes.Utility.IsBindingValid(TextBoxWidth) || !Classes.Utility.IsBindingValid(TextBoxHeight) )
            {
                MessageBox.Show("The width or height is not valid.", "Error");
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
