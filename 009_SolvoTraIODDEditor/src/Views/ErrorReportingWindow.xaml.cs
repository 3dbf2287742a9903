/*
 * Shows an error text in ErrorAvalon under a given title and lets the user copy that text to the
 * clipboard or close the window.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    ///     Interaction logic for ErrorReportingWindow.xaml
    /// </summary>
    public partial class ErrorReportingWindow
    {
        #region Constructors

        public ErrorReportingWindow()
        {
            InitializeComponent();
        }

        public ErrorReportingWindow(string errorMessage, string title = "Error report")
        {
            InitializeComponent();

            Title = title;

            // A blank or whitespace-only message is replaced by a placeholder, so this constructor
            // never shows an empty box.
            if (string.IsNullOrWhiteSpace(errorMessage)) errorMessage = "NO ERROR MESSAGE WAS PROVIDED";

            ErrorAvalon.Text = errorMessage;
        }

        #endregion

        #region Methods

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies whatever ErrorAvalon holds at that moment, the placeholder text included.
            Clipboard.SetText(ErrorAvalon.Text);
        }

        #endregion
    }
}
